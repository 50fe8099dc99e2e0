/*
 * Defines the talker side of the routing matrix around one selected device and whether any of its
 * output streams is connected. It offers commands to click matrix cells, apply or cancel an edit,
 * rename talker streams and clusters, expand or collapse, and jump to a listener. It also raises a
 * scroll request event for the view and has a call made when the view model is no longer visible.
 */
using CommunityToolkit.Mvvm.Input;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.Routing
{
    public interface ITalkersRoutingMatrixViewModel : Navigation.INavigationAware
    {
        /// <summary>
        /// Event raised when UI should scroll to a specific stream.
        /// View should listen to this event and perform scrolling.
        /// </summary>
        event EventHandler<RoutingTabTalkerScrollToItemRequestEventArgs>? ScrollRequest;

        ObservableDevice? SelectedDevice { get; set; }

        bool IsAnyStreamOutputConnected { get; }
        IMainAppStateService AppState { get; }

        IRelayCommand<HotKeyCommandArgs?> ExpandCollapseCommand { get; }
        IAsyncRelayCommand<object?> ChangeClusterNameCommand { get; }
        IAsyncRelayCommand ApplyEditCommand { get; }
        IRelayCommand CancelEditCommand { get; }
        IRelayCommand<RoutingMatrixElementClickedCommandArgs?> MatrixClickedCommand { get; }
        IRelayCommand<object?> ShowListenerCommand { get; }
        IAsyncRelayCommand<object?> RenameTalkerStreamCommand { get; }
        bool ShowPreviewFeatures { get; }

        void NotifyViewModelInvisible();
    }
}
