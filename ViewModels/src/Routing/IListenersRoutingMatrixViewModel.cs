/*
 * Defines the listener side of the routing matrix as a navigation-aware view model. It holds the
 * selected devices or a selection group and exposes commands that bind an output stream, unbind a
 * connected input stream, rename listener streams and clusters, expand or collapse by hot key, and
 * jump to a talker or talker channel. It also raises an event asking the view to scroll to a
 * stream.
 */
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Routing;

public interface IListenersRoutingMatrixViewModel : Navigation.INavigationAware
{
    /// <summary>
    /// Event raised when UI should scroll to a specific stream.
    /// View should listen to this event and perform scrolling.
    /// </summary>
    event EventHandler<RoutingTabListenerScrollToItemRequestEventArgs>? ScrollToStreamRequested;

    IList<ObservableDevice> SelectedDevices { get; set; }
    IDeviceSelectionGroup? SelectedSelectionGroup { get; set; }
    IMainAppStateService AppState { get; }

    IAsyncRelayCommand<object?> ChangeClusterNameCommand { get; }
    IAsyncRelayCommand<ObservableOutputStream?> BindCommand { get; }
    IAsyncRelayCommand<ConnectedInputStream?> UnbindCommand { get; }
    IAsyncRelayCommand<object?> RenameListenerStreamCommand { get; }
    IRelayCommand<HotKeyCommandArgs?> ExpandCollapseCommand { get; }
    IRelayCommand<object?> ShowTalkerCommand { get; }
    IRelayCommand<object?> ShowTalkerChannelCommand { get; }
    bool ShowPreviewFeatures { get; }
}
