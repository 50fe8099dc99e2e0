/*
 * Event data holding the new processing state, raised by PendingOperationService on each change.
 */
namespace Model.Controller;

public class ProcessingChangedEventArgs(bool isProcessing) : EventArgs
{
    private readonly bool _isProcessing = isProcessing;

    public bool IsProcessing => _isProcessing;
}
