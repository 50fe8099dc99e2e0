/*
 * Backs the channel-based routing screen, where talker and listener devices are shown in channel
 * and stream columns and the user connects, disconnects, renames and navigates routing items. User
 * actions arrive as relay commands, and those that change routing wrap an awaited routing-service
 * call in a ScopedOperation that drives IsProcessing, then pass the returned report to a result
 * handler. Navigation to an item asks the highlight state for a request, has the scroll
 * coordinator recalculate, raises RequestsScrollToItem and then applies the talker or listener
 * selection. During a drag, the dragged source context and the set of affected items decide each
 * item's hover style, and that drag state is reset after every drop.
 */
namespace ViewModels.ChannelBasedRouting
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.Immutable;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Net.NetworkInformation;
    using System.Threading.Tasks;

    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;

    using Model;
    using Model.Analytics;
    using Model.Controller;
    using Model.DynamicMappings;
    using Model.Utils;

    using ViewModels.CommonObservables;
    using ViewModels.Configuration;
    using ViewModels.Controls.Factories;
    using ViewModels.Localization;
    using ViewModels.Navigation;
    using ViewModels.Services.Interfaces;
    using ViewModels.Services.Interfaces.Dialogs;
    using ViewModels.Teaching;
    using ViewModels.Utils;

    /// <inheritdoc cref="IChannelRoutingViewModel" />
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        /// <summary>
        /// Name of the talker channels column.
        /// </summary>
        public static readonly string TalkerChannelsColumnTag = "TalkerChannels";

        /// <summary>
        /// Name of the talker streams column.
        /// </summary>
        public static readonly string TalkerStreamsColumnTag = "TalkerStreams";

        /// <summary>
        /// Name of the listener channels column.
        /// </summary>
        public static readonly string ListenerChannelsColumnTag = "ListenerChannels";

        /// <summary>
        /// Name of the listener streams column.
        /// </summary>
        public static readonly string ListenerStreamsColumnTag = "ListenerStreams";

        /// <summary>
        /// Passed as the parent window identifier to the rename dialog and to the auto-confirm
        /// dialog shown during drag submission.
        /// </summary>
        private static readonly string _parentWindowTag = "ChannelBasedRoutingWindow";

        /// <summary>
        /// Injected services and factories, each assigned once in the constructor and never
        /// replaced.
        /// </summary>
        private readonly IChannelBasedRoutingService _channelBasedRoutingService;
        private readonly IDispatcherService _dispatcherService;
        private readonly INavigliDialogService _navigliDialogService;
        private readonly INavigationService _navigationService;
        private readonly ITeachingTipsService _teachingTipsService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IDynamicMappingsService _dynamicMappingsService;
        private readonly ChannelConnectionsManager _channelConnectionsManager;
        private readonly IRedundantConnectionsService _redundantConnectionsService;
        private readonly IControllerService _controllerService;
        private readonly IMainAppStateService _mainAppStateService;
        private readonly IPresentationTimeControlViewModelFactory _presentationTimeControlVMFactory;
        private readonly IConnectionsStatusViewModelFactory _connectionsStatusVMFactory;
        private readonly IAppSettingsService _settingsService;

        /// <summary>
        /// One cache per column, keyed by EntityId, each created empty in the constructor.
        /// </summary>
        private readonly Dictionary<EntityId, ItemsCacheInfo> _listenerChannelsCache;
        private readonly Dictionary<EntityId, ItemsCacheInfo> _talkerChannelsCache;
        private readonly Dictionary<EntityId, ItemsCacheInfo> _listenerStreamsCache;
        private readonly Dictionary<EntityId, ItemsCacheInfo> _talkerStreamsCache;

        /// <summary>
        /// Turns a navigation target into a CBRNavigationRequestData for NavigateToItem, which
        /// passes this view model along with the item.
        /// </summary>
        private readonly ChannelBasedRoutingHighlightState _highlightState;
        /// <summary>
        /// Not readonly and not set in the constructor; ExecuteProcessNavigation dereferences it
        /// whenever a request has actions, so it must be assigned before such a navigation.
        /// </summary>
        private IScrollViewerCoordinator<double> _scrollOffsetCoordinator;
        /// <summary>
        /// Every state refresh is routed through this handler, built around UpdateStateWorker, so
        /// UpdateStateAsync callers do not call the worker directly.
        /// </summary>
        private readonly UpdateHandler<CBRUpdateStateData> _updateHandler;

        private ObservableDevice _currentTalker;
        /// <summary>
        /// Created empty in the constructor, like the selected listener list.
        /// </summary>
        private List<ObservableDevice> _currentListeners;

        /// <inheritdoc />
        public event EventHandler TearingDown;

        /// <inheritdoc />
        public event EventHandler<ChannelRoutingScrollToItemRequestEventArgs> RequestsScrollToItem;

        #region Observable properties

        /// <summary>
        /// Set through ScopedOperation instances that receive a setter for this property; each
        /// routing command keeps one in a using scope around its awaited service call.
        /// </summary>
        [ObservableProperty]
        private bool _isProcessing;

        /// <summary>
        /// While this is Loading, OnSelectedTalkerChanged returns without touching the selection.
        /// </summary>
        [ObservableProperty]
        private ChannelRoutingState _state;

        /// <summary>
        /// Flipped by the advanced-view hotkey, which also clears highlight and selection.
        /// </summary>
        [ObservableProperty]
        private bool _showStreams;

        /// <summary>
        /// Filled by AddSelectedListener and cleared whenever the talker changes or becomes null;
        /// DisconnectChannelsFromSelectedTalker does nothing while it is empty.
        /// </summary>
        [ObservableProperty]
        private List<ObservableDevice> _selectedListeners;

        /// <summary>
        /// Assigned by OnSelectedTalkerChanged; a null value makes the listener-side handlers clear
        /// listener selection and connections.
        /// </summary>
        [ObservableProperty]
        private ObservableDevice _selectedTalker;

        /// <summary>
        /// Flipped by the filter hotkey command.
        /// </summary>
        [ObservableProperty]
        private bool _areFiltersOpen;

        /// <summary>
        /// One filter string per column: talker channels, listener channels, talker streams and
        /// listener streams.
        /// </summary>
        [ObservableProperty]
        private string _talkerChannelFilter;

        [ObservableProperty]
        private string _listenerChannelFilter;

        [ObservableProperty]
        private string _talkerStreamFilter;

        [ObservableProperty]
        private string _listenerStreamFilter;

        /// <summary>
        /// Read by PseudoClassesChanged, which handles two shapes: a single IRoutingItem or a
        /// List&lt;object&gt; of selected items; any other value leaves styles untouched.
        /// </summary>
        [ObservableProperty]
        private object _draggedSourceContext;

        /// <summary>
        /// Null until OnSelectedListenersChanged assigns it for a talker audio device, which is why
        /// ChangeClusterName checks it for null.
        /// </summary>
        [ObservableProperty]
        private List<object> _selectedTypedTalkerClusters;

        /// <summary>
        /// Rebuilt by OnSelectedTalkerChanged as a new list holding the same streams as
        /// _typedTalkerStreams, ordered by SortNumber.
        /// </summary>
        [ObservableProperty]
        private List<object> _selectedTypedTalkerStreams;

        /// <summary>
        /// Rebuilt by AddSelectedListener from the outputs of every selected listener.
        /// </summary>
        [ObservableProperty]
        private List<object> _selectedTypedListenerStreams;

        private bool _isViewVisible = true;

        #region CBR Streams Teaching Tips

        /// <summary>
        /// Welcome and stream-connection tips start visible, the talker-channel and
        /// listener-channel tips start hidden, and each tip command only sets its flag to false.
        /// </summary>
        [ObservableProperty]
        private bool _teachingTipCbrStreamsWelcomeIsVisible = true;

        [ObservableProperty]
        private bool _teachingTipCbrStreamsTalkerChannelIsVisible;

        [ObservableProperty]
        private bool _teachingTipCbrStreamsStreamConnectionIsVisible = true;

        [ObservableProperty]
        private bool _teachingTipCbrStreamsListenerChannelIsVisible;
        #endregion

        [ObservableProperty]
        private bool _isAnySelectedDeviceLocked;

        [ObservableProperty]
        private bool _isAnySelectedListenerLocked;

        /// <summary>
        /// Column contents; the collapse and expand commands iterate these four collections.
        /// </summary>
        private readonly NavigliObservableCollection<IRoutingItem> _talkerChannels;
        private readonly NavigliObservableCollection<IRoutingItem> _listenerChannels;
        private readonly NavigliObservableCollection<IRoutingItem> _talkerStreams;
        private readonly NavigliObservableCollection<IRoutingItem> _listenerStreams;

        /// <summary>
        /// Talker-side typed collections are refilled by OnSelectedTalkerChanged and cleared when
        /// the talker becomes null.
        /// </summary>
        private readonly NavigliObservableCollection<IRoutingItem> _typedTalkerClusters;
        private readonly NavigliObservableCollection<IRoutingItem> _typedTalkerStreams;
        private readonly NavigliObservableCollection<IRoutingItem> _typedListenerStreams;
        private readonly NavigliObservableCollection<IRoutingItem> _typedListenerClusters;

        /// <summary>
        /// DisconnectChannelsFromConnectedTalkers reads the Listener of each connection here; the
        /// selection handlers clear it when no talker is selected.
        /// </summary>
        private readonly NavigliObservableCollection<ChannelConnection> _advancedViewConnections;
        private readonly NavigliObservableCollection<MapChannelConnection> _mapViewConnections;
        /// <summary>
        /// Created in the constructor as copies of the typed collections, so later changes to those
        /// collections do not reach these.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<object> _advancedViewFilteredTalkerClusters;
        private readonly System.Collections.ObjectModel.ObservableCollection<object> _advancedViewFilteredTalkerStreams;
        private readonly System.Collections.ObjectModel.ObservableCollection<object> _advancedViewFilteredListenerStreams;

        /// <summary>
        /// Drag state: every drop, whatever its indicator style, resets these properties to zero,
        /// false or null.
        /// </summary>
        [ObservableProperty]
        private int _draggingCount;

        [ObservableProperty]
        private bool _isIndicatorValid;

        [ObservableProperty]
        private IRoutingItem _draggingItem;
        /// <summary>
        /// The item currently under the pointer during a drag, cleared after each drop.
        /// </summary>
        [ObservableProperty]

        private IRoutingItem _dragHoveredItem;
        /// <summary>
        /// Items whose DragHoverCompatible was set during the current drag; PseudoClassesChanged
        /// tests membership to judge validity, and DragDropped resets each to None and empties the
        /// set.
        /// </summary>
        private HashSet<IRoutingItem> _affectedDragItems = new HashSet<IRoutingItem>();

        #endregion

        /// <summary>
        /// Stores the services, creates every cache and collection empty and wires the update
        /// handler; it loads no routing data.
        /// </summary>
        public ChannelRoutingViewModel(
            IChannelBasedRoutingService channelBasedRoutingService,
            IDispatcherService dispatcherService,
            INavigliDialogService navigliDialogService,
            INavigationService navigationService,
            ITeachingTipsService teachingTipsService,
            IAnalyticsService analyticsService,
            IDynamicMappingsService dynamicMappingsService,
            ChannelConnectionsManager channelConnectionsManager,
            IRedundantConnectionsService redundantConnectionsService,
            IControllerService controllerService,
            IMainAppStateService mainAppStateService,
            IPresentationTimeControlViewModelFactory presentationTimeControlVMFactory,
            IConnectionsStatusViewModelFactory connectionsStatusVMFactory,
            IAppSettingsService settingsService)
        {
            _channelBasedRoutingService = channelBasedRoutingService;
            _dispatcherService = dispatcherService;
            _navigliDialogService = navigliDialogService;
            _navigationService = navigationService;
            _teachingTipsService = teachingTipsService;
            _analyticsService = analyticsService;
            _dynamicMappingsService = dynamicMappingsService;
            _channelConnectionsManager = channelConnectionsManager;
            _redundantConnectionsService = redundantConnectionsService;
            _controllerService = controllerService;
            _mainAppStateService = mainAppStateService;
            _presentationTimeControlVMFactory = presentationTimeControlVMFactory;
            _connectionsStatusVMFactory = connectionsStatusVMFactory;
            _settingsService = settingsService;

            _listenerChannelsCache = new Dictionary<EntityId, ItemsCacheInfo>();
            _talkerChannelsCache = new Dictionary<EntityId, ItemsCacheInfo>();
            _listenerStreamsCache = new Dictionary<EntityId, ItemsCacheInfo>();
            _talkerStreamsCache = new Dictionary<EntityId, ItemsCacheInfo>();

            _selectedListeners = new List<ObservableDevice>();
            _currentListeners = new List<ObservableDevice>();
            _highlightState = new ChannelBasedRoutingHighlightState();

            _talkerChannels = new NavigliObservableCollection<IRoutingItem>();
            _listenerChannels = new NavigliObservableCollection<IRoutingItem>();
            _talkerStreams = new NavigliObservableCollection<IRoutingItem>();
            _listenerStreams = new NavigliObservableCollection<IRoutingItem>();

            _typedTalkerClusters = new NavigliObservableCollection<IRoutingItem>();
            _typedTalkerStreams = new NavigliObservableCollection<IRoutingItem>();
            _typedListenerStreams = new NavigliObservableCollection<IRoutingItem>();
            _typedListenerClusters = new NavigliObservableCollection<IRoutingItem>();

            _advancedViewConnections = new NavigliObservableCollection<ChannelConnection>();
            _mapViewConnections = new NavigliObservableCollection<MapChannelConnection>();
            // ObservableCollection copies the source items at construction; the typed collections
            // are still empty here, so these start empty.
            _advancedViewFilteredTalkerClusters = new System.Collections.ObjectModel.ObservableCollection<object>(_typedTalkerClusters);
            _advancedViewFilteredTalkerStreams = new System.Collections.ObjectModel.ObservableCollection<object>(_typedTalkerStreams);
            _advancedViewFilteredListenerStreams = new System.Collections.ObjectModel.ObservableCollection<object>(_typedListenerStreams);

            _updateHandler = new UpdateHandler<CBRUpdateStateData>(UpdateStateWorker);
            // Set through the property so it is non-null before the selection handlers call Clear
            // on it.
            SelectedTypedListenerStreams = new List<object>();
        }

        #region Public methods

        /// <inheritdoc />
        /// <remarks>
        /// Requests the current connection state from the controller. This worker also updates the filtered views of the data.
        /// <para> The update requests scheduled using this method are double buffered - the queue is never larger than 1 - only
        /// the newest update is stored.</para>
        /// </remarks>
        public async Task UpdateStateAsync(CBRUpdateStateData updateData = null)
        {
            // Per the remarks, a newer pending update replaces an older one, so rapid calls may
            // skip intermediate states.
            await _updateHandler.UpdateDataAsync(updateData);
        }

        /// <inheritdoc />
        public async Task NavigateToItem(IRoutingItem item)
        {
            // Runs before the highlight state is asked for a request, so that call sees the state
            // left by this one.
            StopHighlightAndClearSelection();

            // The item may be null, as when OnSelectedListenersChanged passes null after a
            // listener change.
            CBRNavigationRequestData navRequest = _highlightState.HandleNavigationRequest(item, this);
            await ExecuteProcessNavigation(navRequest);
        }

        #endregion
        #region Navigation
        /// <summary>
        /// Forwards navigation arguments into the same update queue used by UpdateStateAsync.
        /// </summary>
        private async Task OnNavigatedToWorker(CBRUpdateStateData navArgs)
        {
            await UpdateStateAsync(navArgs);
        }

        /// <summary>
        /// Applies a navigation request in a fixed order: coordinate recalculation, scroll event,
        /// then selection.
        /// </summary>
        private async Task ExecuteProcessNavigation(CBRNavigationRequestData navRequest)
        {
            // If nothing needs to be done return early
            if (navRequest.HasNoActionsToDo)
            {
                return;
            }

            // Recalculated before the event is raised, so subscribers scrolling to the item act on
            // current coordinates.
            await _scrollOffsetCoordinator.RecalculateCoordinatesPreservingPosition();

            var scrollEventArgs = new ChannelRoutingScrollToItemRequestEventArgs(
                navRequest.HighlightItemColumnEnum,
                navRequest.HighlightItem,
                navRequest.SelectItemColumnEnum,
                navRequest.SelectedItem,
                navRequest.AutoClearSelectionBehavior);
            // Raised only when there are subscribers; the event carries both the highlight target
            // and the selection target with their columns.
            RequestsScrollToItem?.Invoke(this, scrollEventArgs);

            #region Item select
            // Only audio devices change selection: the talker column replaces the talker, the
            // listener column adds a listener, and other columns only scroll and highlight.
            if (navRequest.SelectedItem is ObservableAudioDevice selectedAudioDevice)
            {
                if (navRequest.SelectItemColumnEnum == ChannelBasedRoutingColumnEnum.TalkerChannels)
                {
                    OnSelectedTalkerChanged(selectedAudioDevice);
                }
                else if (navRequest.SelectItemColumnEnum == ChannelBasedRoutingColumnEnum.ListenerChannels)
                {
                    AddSelectedListener(selectedAudioDevice);
                }
            }
            #endregion
        }

        #endregion

        #region Commands
        /// <summary>
        /// Requests a navigation to the talker this channel is connected to in a <b>previous window</b>.
        /// </summary>
        /// <remarks>Do not use in this viewmodel. Use <see cref="NavigateToItem(IRoutingItem)"/> method to navigate to an item in this viewmodel instead.</remarks>
        /// <param name="parameter">An <see cref="ObservableChannel"/> to navigate to the talker of.</param>
        [RelayCommand]
        private void NavigateToTalker(object parameter)
        {
            // Any parameter that is not an ObservableChannel is ignored; otherwise the streams
            // page is pushed for the channel's physical device, just as NavigateToListener does,
            // with only the analytics interaction type differing.
            if (parameter is ObservableChannel channel)
            {
                var talker = channel.PhysicalAudioDevice;

                _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.TalkerChannelNextWindowNavigation);
                _navigationService.GoTo(PageKeys.ChannelBasedRoutingStreams, talker.EntityId, NavigationStackMode.Push);
            }
        }

        /// <summary>
        /// Requests a navigation to the listener this channel is connected to in a <b>previous window</b>.
        /// </summary>
        /// <remarks>Do not use in this viewmodel. Use <see cref="NavigateToItem(IRoutingItem)"/> method to navigate to an item in this viewmodel instead.</remarks>
        /// <param name="parameter">An <see cref="ObservableChannel"/> to navigate to the listener of.</param>
        [RelayCommand]
        private void NavigateToListener(object parameter)
        {
            if (parameter is ObservableChannel channel)
            {
                var listener = channel.PhysicalAudioDevice;

                _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.ListenerChannelNextWindowNavigation);
                _navigationService.GoTo(PageKeys.ChannelBasedRoutingStreams, listener.EntityId, NavigationStackMode.Push);
            }
        }
        #endregion

        #region Hotkey commands

        /// <summary>
        /// Analytics receives whether hotkey arguments were supplied, through parameter.HasValue.
        /// </summary>
        [RelayCommand]
        private void ToggleAdvancedViewHotkey(HotKeyCommandArgs? parameter)
        {
            ShowStreams = !ShowStreams;
            StopHighlightAndClearSelection();
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.ChannelBasedRoutingToggleStreams, parameter.HasValue);
        }

        /// <summary>
        /// Only flips the filter panel, without clearing highlight or selection.
        /// </summary>
        [RelayCommand]
        private void ToggleFilterOpenHotkey(HotKeyCommandArgs? parameter)
        {
            AreFiltersOpen = !AreFiltersOpen;
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.ChannelBasedRoutingOpenFilters, parameter.HasValue);
        }

        #endregion

        #region CBR Streams Teaching Tips commands

        /// <summary>
        /// Accept and dismiss commands for a tip do the same thing: each hides its tip.
        /// </summary>
        [RelayCommand]
        private void TeachingTipCbrStreamsWelcomeDismiss()
        {
            TeachingTipCbrStreamsWelcomeIsVisible = false;
        }

        [RelayCommand]
        private void TeachingTipCbrStreamsWelcomeAccept()
        {
            TeachingTipCbrStreamsWelcomeIsVisible = false;
        }

        [RelayCommand]
        private void TeachingTipCbrStreamsTalkerChannelDismiss()
        {
            TeachingTipCbrStreamsTalkerChannelIsVisible = false;
        }

        [RelayCommand]
        private void TeachingTipCbrStreamsTalkerChannelAccept()
        {
            TeachingTipCbrStreamsTalkerChannelIsVisible = false;
        }

        [RelayCommand]
        private void TeachingTipCbrStreamsStreamConnectionDismiss()
        {
            TeachingTipCbrStreamsStreamConnectionIsVisible = false;
        }

        [RelayCommand]
        private void TeachingTipCbrStreamsStreamConnectionAccept()
        {
            TeachingTipCbrStreamsStreamConnectionIsVisible = false;
        }

        [RelayCommand]
        private void TeachingTipCbrStreamsListenerChannelAccept()
        {
            TeachingTipCbrStreamsListenerChannelIsVisible = false;
        }

        #endregion

        #region Cluster commands
        /// <summary>
        /// Returns when no talker is selected or the typed cluster list is null; the parameter is
        /// not read.
        /// </summary>
        [RelayCommand]
        private async Task ChangeClusterName(object parameter)
        {
            if (SelectedTalker == null || SelectedTypedTalkerClusters == null)
            {
                return;
            }

            IRoutingItem selectedRoutingItem;
            // Exactly one selected cluster is used directly; a count of 0 or 2 or more falls back
            // to the name search below.
            if (SelectedTypedTalkerClusters.Count == 1)
            {
                selectedRoutingItem = SelectedTypedTalkerClusters.First() as IRoutingItem;
            }
            else
            {
                // FirstOrDefault returns null when no output has a cluster with that name, and no
                // dialog is shown then.
                selectedRoutingItem = SelectedTalker.Outputs.FirstOrDefault(ots => ots.Clusters.Any(c => c.Name == SelectedTempMultideviceCluster))?.Clusters.FirstOrDefault(c => c.Name == SelectedTempMultideviceCluster);
            }

            if (selectedRoutingItem == null)
            {
                return;
            }

            // The dialog is seeded with the current display name and parented to this window.
            var renameResult = await _navigliDialogService.ShowRenameItemDialogAsync(selectedRoutingItem.DisplayName, _parentWindowTag, RenamableType.Cluster);

            // Any result other than Primary ends the command without a service call or analytics
            // report.
            if (renameResult.Result == DialogContentResult.Primary)
            {
                // The item is converted with as, so an item that is not a MultideviceCluster
                // becomes a null list entry.
                var renameSingleResult = await _channelBasedRoutingService.RenameClustersAsync(
                    new List<MultideviceCluster> { selectedRoutingItem as MultideviceCluster },
                    renameResult.NewName);

                if (renameSingleResult.IsSuccessful)
                {
                    // The filter is updated only on success, but analytics below is reported for
                    // both outcomes.
                    TalkerOutputClusterFilter = renameResult.NewName;
                }

                _analyticsService.ReportChannelBasedRoutingClusterRename(renameSingleResult, RenamableType.Cluster);
            }
        }
        #endregion

        #region Callable User Actions
        /// <summary>
        /// Routes each selected listener's audio channels and mute-action items to an empty target
        /// list through ChangeRoutingAsync.
        /// </summary>
        [RelayCommand]
        private async Task DisconnectChannelsFromSelectedTalker()
        {
            // Returns before IsProcessing changes when nothing is selected.
            if (!SelectedListeners.Any())
            {
                return;
            }

            // The query is deferred, so it is enumerated when the service reads it, after
            // IsProcessing has been set.
            var disconnectTalkerRoutingActions = SelectedListeners.SelectMany(l => l.RoutingItems).Where(i => i is ObservableAudioChannel or IMuteActionsDevice);
            using var isProcessingDisposable = new ScopedOperation(b => IsProcessing = b);
            var unrouteReport = await _channelBasedRoutingService.ChangeRoutingAsync(disconnectTalkerRoutingActions, new List<IRoutingItem>());
            await HandleUnrouteResult(unrouteReport);

        }

        /// <summary>
        /// Unlike the selected-talker variant, this has no empty check and calls the service even
        /// with no connections.
        /// </summary>
        [RelayCommand]
        private async Task DisconnectChannelsFromConnectedTalkers()
        {
            // Disconnect only the item types that make sense to disconnect. Leave out connected clusters.
            var listeners = AdvancedViewConnections.Select(c => c.Listener).Where(item => item is ObservableAudioChannel or ObservableOutputStream or IMuteAllAction);

            // IsProcessing stays set until the scope ends after HandleUnrouteResult completes.
            using var _ = new ScopedOperation(b => IsProcessing = b);
            var report = await _channelBasedRoutingService.ChangeRoutingAsync(listeners, new List<IRoutingItem>());
            await HandleUnrouteResult(report);
        }

        #endregion

        #region Tree item related commands

        /// <summary>
        /// Expands everything unless every collapsable item in all four columns is already
        /// expanded, in which case it collapses everything.
        /// </summary>
        [RelayCommand]
        private void CollapseExpandAllElements(HotKeyCommandArgs? hotkeyArgs)
        {
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.ChannelBasedRoutingToggleAllCollapsableItems, hotkeyArgs.HasValue);
            // All is true for an empty sequence; with 3 expanded and 1 collapsed it is false, so
            // all items become expanded.
            bool allExpanded = _talkerChannels.OfType<CollapsableItem>()
                .Concat(_listenerChannels.OfType<CollapsableItem>())
                .Concat(_talkerStreams.OfType<CollapsableItem>())
                .Concat(_listenerStreams.OfType<CollapsableItem>())
                .All(p => p.IsExpanded);

            foreach (var item in _talkerChannels)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }

            foreach (var item in _listenerChannels)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }

            foreach (var item in _talkerStreams)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }

            foreach (var item in _listenerStreams)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }
        }

        /// <summary>
        /// Flips a single item after reporting the interaction to analytics.
        /// </summary>
        [RelayCommand]
        private void ToggleItem(CollapsableItem item)
        {
            _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.CollapsableItemToggle);
            item.IsExpanded = !item.IsExpanded;
        }

        /// <summary>
        /// Same rule as the all-columns command, limited to the talker channel column: one
        /// collapsed item makes the whole column expand.
        /// </summary>
        [RelayCommand]
        private void CollapseExpandTalkerChannels()
        {
            _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.ToggleCollapseExpandAllCollapsableItemsInColumn);
            bool allExpanded = _talkerChannels.OfType<CollapsableItem>().All(p => p.IsExpanded);
            foreach (IRoutingItem item in _talkerChannels)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }
        }

        /// <summary>
        /// Same toggle rule, limited to talker streams.
        /// </summary>
        [RelayCommand]
        private void CollapseExpandTalkerStreams()
        {
            _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.ToggleCollapseExpandAllCollapsableItemsInColumn);
            bool allExpanded = _talkerStreams.OfType<CollapsableItem>().All(p => p.IsExpanded);
            foreach (IRoutingItem item in _talkerStreams)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }
        }

        /// <summary>
        /// Same toggle rule, limited to listener channels.
        /// </summary>
        [RelayCommand]
        private void CollapseExpandListenerChannels()
        {
            _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.ToggleCollapseExpandAllCollapsableItemsInColumn);
            bool allExpanded = _listenerChannels.OfType<CollapsableItem>().All(p => p.IsExpanded);
            foreach (IRoutingItem item in _listenerChannels)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }
        }

        /// <summary>
        /// Same toggle rule, limited to listener streams.
        /// </summary>
        [RelayCommand]
        private void CollapseExpandListenersStreams()
        {
            _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.ToggleCollapseExpandAllCollapsableItemsInColumn);
            bool allExpanded = _listenerStreams.OfType<CollapsableItem>().All(p => p.IsExpanded);
            foreach (IRoutingItem item in _listenerStreams)
            {
                if (item is CollapsableItem parent)
                {
                    parent.IsExpanded = !allExpanded;
                }
            }
        }
        #endregion

        #region Drag and drop
        /// <summary>
        /// Expects exactly [source, target] routing items and throws ArgumentException for any
        /// other shape.
        /// </summary>
        [RelayCommand]
        private async Task DragSubmitted(object[] routingItems)
        {
            if (routingItems.Length != 2)
            {
                throw new ArgumentException("Expected two arguments.", nameof(routingItems));
            }

            if (routingItems[0] is not IRoutingItem sourceItem)
            {
                throw new ArgumentException("First element is not a routing item.", nameof(routingItems));
            }

            if (routingItems[1] is not IRoutingItem targetItem)
            {
                throw new ArgumentException("Second element is not a routing item.", nameof(routingItems));
            }

            // Arms are tested in order, so an item matching both IMuteAllAction and IMuteAction
            // takes the first arm; a channel or output stream expands to every channel or output
            // stream on its physical device.
            var talkerIoPairs = sourceItem switch
            {
                IMuteAllAction action => action.MuteAllOnDevices.Cast<IRoutingItem>().ToQuad(targetItem, hasForceHLA: false),
                IMuteAction action => action.MuteOnDevices.Cast<IRoutingItem>().ToQuad(targetItem, hasForceHLA: false),
                ObservableAudioChannel ac => ac.PhysicalAudioDevice.Channels.Cast<IRoutingItem>().ToQuad(targetItem, hasForceHLA: false),
                ObservableOutputStream os => os.PhysicalAudioDevice.OutputStreams.Cast<IRoutingItem>().ToQuad(targetItem, hasForceHLA: false),
                _ => Enumerable.Empty<IRoutingItem>().ToQuad(targetItem, hasForceHLA: false)
            };
            // Only mute-action targets produce listener pairs, and they carry the action's
            // HasForceHLAState; any other target yields an empty set.
            var listenerIoPairs = targetItem switch
            {
                IMuteAllAction action => action.MuteAllOnDevices.Cast<IRoutingItem>().ToQuad(sourceItem, action.HasForceHLAState),
                IMuteAction action => action.MuteOnDevices.Cast<IRoutingItem>().ToQuad(sourceItem, action.HasForceHLAState),
                _ => Enumerable.Empty<IRoutingItem>().ToQuad(sourceItem, hasForceHLA: false)
            };

            // The && short-circuits, so the dialog appears only when the preview of talker pairs
            // reports a prohibited channel; analytics gets true only when the dialog also returns
            // Primary.
            if (_channelConnectionsManager.GetConnectionsPreview(talkerIoPairs.ValidPairs).AnyHad<RoutingProhibitedChannelMessage>()
                && await _navigliDialogService.ShowAutoConfirmDialogAsync(_parentWindowTag) == DialogContentResult.Primary)
            {
                _analyticsService.ReportChannelBasedRoutingDragAndDrop(true);
                // Marks the legacy drag-and-drop tip as shown only in the confirmed branch.
                _teachingTipsService.SetTipShown(TeachingTips.CbrStreamsCommandLegacyChannelRoutingDragAndDrop);
            }
            else
            {
                _analyticsService.ReportChannelBasedRoutingDragAndDrop(false);
            }

            using var _ = new ScopedOperation(b => IsProcessing = b);

            // NOTE: Drag and drop can be used to mute/unmute so we should follow both mute and talk actions
            var connectionReport = await _channelBasedRoutingService.ConnectAsync(talkerIoPairs.ValidPairs.Concat(listenerIoPairs.ValidPairs));
            await HandleConnectResult(connectionReport, false);
        }

        [RelayCommand]
        private async Task RemoveConnection(IRoutingItem item)
        {
            using var isProcessingDisposable = new ScopedOperation(b => IsProcessing = b);
            // For an ObservableIOStream the stream's own Connections is used; if that is null, ??
            // falls back to the IRoutingItem Connections.
            var unrouteReport = await _channelBasedRoutingService.DisconnectAsync((item as ObservableIOStream)?.Connections ?? item.Connections);
            await HandleUnrouteResult(unrouteReport);
        }
        #endregion

        #region Color Indication

        /// <summary>
        /// Sets the drag-hover style of one item while the view reports a pseudo-class change;
        /// returns unless the data context is selected and an inputs style exists.
        /// </summary>
        [RelayCommand]
        private void PseudoClassesChanged(RoutingItemStyleChangedCommandArgs args)
        {
            if (!args.IsDataContextSelected || args.InputsFoundStyle is null)
            {
                return;
            }

            // Returns true when every bit set in targetStyle is also set in style: bits 0b0110
            // against 0b0010 give true, against 0b0011 give false; a target with no bits set
            // always matches.
            bool startsAt(DragHoverIndicatorStyle style, DragHoverIndicatorStyle targetStyle) => (style & targetStyle) == targetStyle;
            switch (_draggedSourceContext)
            {
                case IRoutingItem routingItem:
                    // Input-side match is tested first and breaks out, so an item matching both
                    // styles is judged as an input.
                    if (startsAt(routingItem.DragHoverCompatible, args.InputsFoundStyle.Value))
                    {
                        // Compatible marks the item Source, otherwise NoDrop, both clearing
                        // earlier compatible and source flags; the last argument tells
                        // GetIsCompatible which side matched.
                        if (GetIsCompatible(args.ItemData, routingItem, _affectedDragItems, true))
                        {
                            args.UpdateStyle(DragHoverIndicatorStyle.Source, clearNonCompatibleAndSource: true);
                        }
                        else
                        {
                            args.UpdateStyle(DragHoverIndicatorStyle.NoDrop, clearNonCompatibleAndSource: true);
                        }

                        break;
                    }

                    // A null OutputsFoundStyle matches nothing here. The early return above only
                    // checks the inputs style.
                    if (args.OutputsFoundStyle is { } outputsStyle && startsAt(routingItem.DragHoverCompatible, outputsStyle))
                    {
                        if (GetIsCompatible(args.ItemData, routingItem, _affectedDragItems, false))
                        {
                            args.UpdateStyle(DragHoverIndicatorStyle.Source, clearNonCompatibleAndSource: true);
                        }
                        else
                        {
                            args.UpdateStyle(DragHoverIndicatorStyle.NoDrop, clearNonCompatibleAndSource: true);
                        }

                        break;
                    }

                    break;
                case List<object> selectedItems:
                    {
                        // Non-routing objects in the selection are dropped before the loop.
                        List<IRoutingItem> routingItemTable = selectedItems.OfType<IRoutingItem>().ToList();

                        foreach (var item in routingItemTable)
                        {
                            bool atSelectedSource = item == args.ItemData;
                            // Listener-side types, including channels only when IsSink is true,
                            // are judged against the inputs style; everything else against the
                            // outputs style.
                            if (item is ObservableListeningDevice or ObservableChannel { IsSink: true }or ObservableInputStream
                                or MultilistenerCollapsableStream or ObservableListeningRoutingAction)
                            {
                                // Both branches compute the same membership test; the input side
                                // treats a hit as valid, the output side treats a hit as invalid.
                                bool selectedListenersContainsInput = routingItemTable.Any(_affectedDragItems.Contains);
                                if (startsAt(item.DragHoverCompatible, args.InputsFoundStyle.Value))
                                {
                                    if (atSelectedSource)
                                    {
                                        args.UpdateStyle(DragHoverIndicatorStyle.Source, clearNonCompatibleAndSource: true);
                                        // These breaks leave the foreach, so only the first
                                        // selected item whose style matches sets a style; items
                                        // that do not match are skipped.
                                        break;
                                    }

                                    bool valid = selectedListenersContainsInput;
                                    // The clear flag is true only for NoDrop, so a Compatible
                                    // result keeps earlier styles.
                                    args.UpdateStyle(valid ? DragHoverIndicatorStyle.Compatible : DragHoverIndicatorStyle.NoDrop, clearNonCompatibleAndSource: !valid);
                                    break;
                                }
                            }
                            else
                            {
                                bool selectedListenersContainsOutput = routingItemTable.Any(_affectedDragItems.Contains);
                                if (args.OutputsFoundStyle is { } itemOutputsStyle && startsAt(item.DragHoverCompatible, itemOutputsStyle))
                                {
                                    if (atSelectedSource)
                                    {
                                        args.UpdateStyle(DragHoverIndicatorStyle.Source, clearNonCompatibleAndSource: true);
                                        break;
                                    }

                                    // Valid when no selected item is in the affected set, the
                                    // reverse of the input side.
                                    bool valid = !selectedListenersContainsOutput;
                                    args.UpdateStyle(valid ? DragHoverIndicatorStyle.Compatible : DragHoverIndicatorStyle.NoDrop, clearNonCompatibleAndSource: !valid);
                                    break;
                                }
                            }
                        }

                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        #region Drag Drop
        /// <summary>
        /// Applies a drop and then always resets drag state, unless the guard reports the parameter
        /// invalid, in which case it returns before any reset.
        /// </summary>
        [RelayCommand]
        private async Task DragDropped(object dropParam)
        {
            if (Guard.Against.RecordOutOfRange(dropParam, out DropData dropData, nameof(dropParam)))
            {
                return;
            }

            switch (dropData.DragIndicator)
            {
                // SignedSole, Source and NoDrop drops do no routing work and go straight to the
                // reset.
                case DragHoverIndicatorStyle.SignedSole:
                    break;
                case DragHoverIndicatorStyle.Source:
                    break;
                case DragHoverIndicatorStyle.NoDrop:
                    break;
                case DragHoverIndicatorStyle.Compatible:
                    _analyticsService.ReportCBRInteraction(ChannelBasedRoutingInteractionType.DragAndDropToggle);
                    // IsProcessing stays set until every drop handler and result handler in the
                    // block has finished.
                    using (new ScopedOperation(b => IsProcessing = b))
                    {
                        switch (dropData.SelectedItems)
                        {
                            case IRoutingItem item:
                                // A single item's handler result is discarded; only the list path
                                // passes results to HandleConnectResult.
                                await LockUnlockDropHandler(item, dropData.Item, false);
                                break;
                            case List<IRoutingItem> dragItems:
                                // Grouping uses the result as a dictionary key, so items share a
                                // group only when their results compare equal.
                                var groupedConnectResult = new Dictionary<ChannelOperationResult, List<IRoutingItem>>();
                                foreach (IRoutingItem entity in dragItems)
                                {
                                    // Handlers are awaited one after another, so each drop
                                    // completes before the next starts; a null result is left out
                                    // of every group.
                                    var result = await LockUnlockDropHandler(entity, dropData.Item, false);
                                    if (result is null)
                                    {
                                        continue;
                                    }

                                    if (groupedConnectResult.TryGetValue(result, out var list))
                                    {
                                        list.Add(entity);
                                    }
                                    else
                                    {
                                        groupedConnectResult[result] = new List<IRoutingItem>() { entity };
                                    }
                                }

                                foreach (var groupPair in groupedConnectResult)
                                {
                                    // One result-handling call per distinct result, carrying every
                                    // item that produced it.
                                    await HandleConnectResult(groupPair.Key, groupPair.Value, false);
                                }

                                break;
                        }
                    }

                    break;
            }

            // Iterates a copy, so the loop is unaffected if setting DragHoverCompatible changes
            // the set.
            foreach (var item in new List<IRoutingItem>(_affectedDragItems))
            {
                item.DragHoverCompatible = DragHoverIndicatorStyle.None;
            }

            IsIndicatorValid = false;
            DraggingCount = 0;
            DraggingItem = null;
            DragHoveredItem = null;
            _affectedDragItems.Clear();
        }
        #endregion

        /// <summary>
        /// Being async void, callers cannot await it, and an exception after the await is raised on
        /// the synchronization context rather than returned; the selectedItems argument is not
        /// read.
        /// </summary>
        private async void OnSelectedListenersChanged(IEnumerable<object> selectedItems)
        {
            if (SelectedTalker == null)
            {
                AdvancedViewConnections.Clear();
            }

            switch (SelectedTalker)
            {
                case null:
                    SelectedListeners.Clear();
                    SelectedTypedListenerStreams.Clear();
                    AdvancedViewConnections.Clear();
                    break;
                case { } talker:
                    // Only audio devices whose type is neither Unknown nor NAC2600 refresh the
                    // cluster list; an Unknown device keeps the previous list.
                    if (talker is ObservableAudioDevice ad && (ad.AudioDeviceType != AudioDeviceType.Unknown && ad.AudioDeviceType != AudioDeviceType.NAC2600))
                    {
                        SelectedTypedTalkerClusters = ad.Outputs.SelectMany(o => o.Clusters).Cast<object>().ToList();
                    }

                    // Passing null asks the highlight state for a request with no target item.
                    await NavigateToItem(null);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Ignored while loading; reads the backing field, so no change notification is involved.
        /// </summary>
        private void OnSelectedTalkerChanged(ObservableAudioDevice? selectedTalker)
        {
            if (_state == ChannelRoutingState.Loading)
            {
                return;
            }

            // Listener selection and connections are cleared before the new talker is set, so no
            // listener data from the previous talker remains.
            SelectedListeners.Clear();
            SelectedTypedListenerStreams.Clear();
            AdvancedViewConnections.Clear();

            SelectedTalker = selectedTalker;
            if (SelectedTalker != null)
            {
                // Streams are ordered by SortNumber, so values 3, 1, 2 become 1, 2, 3; clusters
                // below keep output order and are not sorted.
                List<IRoutingItem> typedTalkerStreams = System.Linq.Enumerable.ToList<IRoutingItem>(System.Linq.Enumerable.OrderBy(SelectedTalker.Outputs.OfType<MultideviceCollapsableStream>(), x => x.SortNumber));
                SelectedTypedTalkerStreams = typedTalkerStreams.ToList<object>();
                _typedTalkerClusters.Clear();
                _typedTalkerClusters.AddRange(System.Linq.Enumerable.ToList(System.Linq.Enumerable.OfType<MultideviceCluster>(System.Linq.Enumerable.SelectMany(SelectedTalker.Outputs, x => x.Clusters))));
                _typedTalkerStreams.Clear();
                _typedTalkerStreams.AddRange(typedTalkerStreams);
            }
            else
            {
                // A null talker leaves an empty stream list and empty talker-side collections.
                SelectedTypedTalkerStreams = new List<object>();
                _typedTalkerClusters.Clear();
                _typedTalkerStreams.Clear();
            }
        }

        /// <summary>
        /// A null listener adds nothing but still rebuilds the typed listener stream list and runs
        /// the connection check below.
        /// </summary>
        private void AddSelectedListener(ObservableAudioDevice? selectedListener)
        {
            if (selectedListener != null)
            {
                foreach (var output in selectedListener.Outputs)
                {
                    // Every output of the added device is flagged selected before the device joins
                    // the list.
                    output.IsSelected = true;
                }
                SelectedListeners.Add(selectedListener);
            }


            // OrderBy is stable, so streams with equal SortNumber keep listener order: listener
            // A's stream 2 and listener B's stream 1 give B's first.
            SelectedTypedListenerStreams = System.Linq.Enumerable.ToList<object>(System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.OfType<MultilistenerCollapsableStream>(SelectedListeners.SelectMany(l => l.Outputs)), x => x.SortNumber));

            // Connections are cleared only when no talker is selected; with a talker selected they
            // are left as they are.
            switch (SelectedTalker)
            {
                case null:
                    AdvancedViewConnections.Clear();
                    break;
                case { } talker:
                    break;
            }
        }
    }
}
