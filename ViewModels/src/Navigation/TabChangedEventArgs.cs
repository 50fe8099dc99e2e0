/*
 * Carries the newly selected tab and the previous one, which may be null.
 */
namespace ViewModels.Navigation;

public class TabChangedEventArgs : EventArgs
{
    public TabChangedEventArgs(IAppTab newTab, IAppTab? oldTab)
    {
        NewTab = newTab;
        OldTab = oldTab;
    }

    public IAppTab NewTab { get; }

    public IAppTab? OldTab { get; }
}
