/*
 * Event data whose cancel flag is fixed when the instance is created.
 */
namespace Model.Controller;

public class PreviewBindEventArgs(bool isCanceled) : EventArgs
{
    private bool _isCanceled = isCanceled;

    public bool IsCanceled => _isCanceled;
}
