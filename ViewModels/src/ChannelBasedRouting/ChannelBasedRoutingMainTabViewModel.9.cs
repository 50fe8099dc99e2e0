/*
 * Runs a routing tab that shows listener and talker lists built from the browser's non-Milan
 * devices, filtered by the selected group, and a Connections collection that commands can connect,
 * disconnect, delete and retry. The constructor subscribes to mediator, teaching, processing,
 * device-collection and Connections change events, so that the filtered lists, header counts and
 * connection status are rebuilt whenever their sources move. Every connection operation wraps a
 * CConnectionsActions in a CForegroundProgressProcess, runs it through
 * PrepareAndStartProcessAsync, and then refreshes the header. Pending edits in the manage-dialog
 * view models are applied as undoable commands when leaving the tab, accepting a dialog, or when
 * the connection list changes. DoubleClickedConnections holds the target set shared by the
 * single-connection operations.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Model.Controller;
using System.Collections;
using System.Windows.Input;
using ViewModels.CommonObservables;
using ViewModels.Controls;
using ViewModels.Controls.Factories;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
    {

        #region properties
        /// <summary>
        /// Each get builds a new collection from the current NonMilanDevices, so the result is a
        /// snapshot: adding to it or removing from it does not touch the browser's list.
        /// </summary>
        public NavigliObservableCollection<ObservableCBRListener> Listeners => [
            .. _browser.NonMilanDevices,
            ];

        /// <summary>
        /// Declared nullable, but the getter always returns a newly built list, so callers'
        /// null-forgiving uses never see null from this getter.
        /// </summary>
        public List<ObservableCBRTalker>? Talkers => [
            .. _browser.NonMilanDevices,
            ];
        /// <summary>
        /// Written from the DeviceCollectionChanged handler on the UI thread, so the view sees the
        /// change notification on the thread that owns the binding.
        /// </summary>
        public int NonMilanDevicesCount { get => nonMilanDevicesCount; set => SetProperty(ref nonMilanDevicesCount, value); }
        /// <summary>
        /// Starts true; SetProperty raises change notification only when the value actually
        /// changes.
        /// </summary>
        public bool AreListenersVisible { get => areListenersVisible; set => SetProperty(ref areListenersVisible, value); }

        private bool areListenersVisible = true;

        public bool AreTalkersVisible { get => areTalkersVisible; set => SetProperty(ref areTalkersVisible, value); }

        private bool areTalkersVisible = true;

        public bool IsListenersTalkersVisibilityChangingEnabled => true;
        /// <summary>
        /// Mirrors the AppProcessingChanged event raised through the container-resolved
        /// MediatorMessages.
        /// </summary>
        public bool IsProcessing { get => isProcessing; set => SetProperty(ref isProcessing, value); }

        /// <summary>
        /// Set true when the RC device collection reported in RCDeviceCollectionChanged has at
        /// least one entry.
        /// </summary>
        public bool HasMilanDevicesInOtherSystems { get => hasMilanDevicesInOtherSystems; set => SetProperty(ref hasMilanDevicesInOtherSystems, value); }
        public bool ActiveTeachingTips { get; set; }

        public TeachingService TeachingService => _teachingService;

        #region observables

        /// <summary>
        /// These six instances are created with new, apart from the container-resolved view models
        /// below; OnConnectionsListChanged checks the dirty flags on the Manage*VM ones.
        /// </summary>
        public ManageListenersDialogContentViewModel ManageListenersVM { get; set; } = new();
        public ConnectionManager ConnectionManagerInstance { get; set; } = new();
        public ConnectionsPreloader ConnectionsPreloaderVM { get; set; } = new();
        public StreamsPreloader StreamsPreloaderVM { get; set; } = new();
        public ManageTalkersDialogContentViewModel ManageTalkersVM { get; set; } = new();
        public ManageGroupsDialogContentViewModel ManageGroupsVM { get; set; } = new();

        /// <summary>
        /// The field is never replaced; updates Reset its contents in place, so views bound to this
        /// one instance keep seeing the changes.
        /// </summary>
        private NavigliObservableCollection<ObservableCBRListener> _filteredListeners = [];
        public NavigliObservableCollection<ObservableCBRListener> FilteredListeners
        {
            get
            {
                return _filteredListeners;
            }
        }

        /// <summary>
        /// Reset replaces the whole content with the group filter's result, and that result is
        /// evaluated only at this point.
        /// </summary>
        public void UpdateFilteredListeners() => FilteredListeners.Reset(GetFilteredListeners());

        private NavigliObservableCollection<ObservableCBRTalker> _filteredTalkers = [];
        public NavigliObservableCollection<ObservableCBRTalker> FilteredTalkers
        {
            get
            {
                return _filteredTalkers;
            }
        }

        public void UpdateFilteredTalkers() => FilteredTalkers.Reset(GetFilteredTalkers());

        #endregion
        #endregion

        /// <summary>
        /// The toolkit generates a CurrentViewModel property from this field; NavigateFrom and the
        /// dialog accept commands read it to decide which dialog's changes to apply.
        /// </summary>
        [ObservableProperty]
        public ObservableObject? _currentViewModel;

        private bool _isFirstLaunch = true;
        private int nonMilanDevicesCount;
        private bool isProcessing;

        /// <summary>
        /// True only when the current view model is the listeners dialog and
        /// _isListenerVMInitialized is set; the flag starts false.
        /// </summary>
        public bool isListenerVM => CurrentViewModel is ManageListenersDialogContentViewModel && _isListenerVMInitialized;
        private bool _isListenerVMInitialized = false;

        [ObservableProperty]
        private List<ObservableCBRGroupData> _filteredGroupsList = [];

        [ObservableProperty]
        private NavigliObservableCollection<ConnectionData> _connections = [];

        /// <summary>
        /// Resolved from the service provider when the object is created, and used to marshal event
        /// handlers onto the UI thread.
        /// </summary>
        private IDispatcherService _dispatcherService = services.GetRequiredService<IDispatcherService>();
        private readonly ApplicationDataService _applicationDataService = services.GetRequiredService<ApplicationDataService>();
        public IList<ObservableCBRListener>? SelectedListenersByGroup { get; set; } = [];
        /// <summary>
        /// Starts as an empty list, not null; ConnectAsync, DisconnectAsync and DeleteAsync fill it
        /// from the clicked item only when it is null.
        /// </summary>
        private IList<ConnectionData>? DoubleClickedConnections { get; set; } = [];

        public LoopingTaskService LoopingTaskService { get; set; } = _loopingTaskService;

        public LoopingTaskMap LoopingTasks => LoopingTaskService.LoopingTasks;

        /// <summary>
        /// Multithreaded talker updating is allowed while the number of looping tasks is at or
        /// below the limit constant; one task over the limit turns it off.
        /// </summary>
        public bool IsMultithreadedTalkerUpdatingEnabled => LoopingTasks.Count <= CBR_MULTITHREADED_TALKERS_UPDATING_MAX_ALLOWED_TALKERS_LOOPING_TASKS;

        private bool hasMilanDevicesInOtherSystems = false;

        /// <summary>
        /// These come from the service container, unlike the Manage*VM instances created with new
        /// above.
        /// </summary>
        public ManageListenersDialogContentViewModel ListenersVMInstance { get; set; } = services.GetRequiredService<ManageListenersDialogContentViewModel>();
        public ManageTalkersDialogContentViewModel TalkersVMInstance { get; set; } = services.GetRequiredService<ManageTalkersDialogContentViewModel>();

        public ManageGroupsDialogContentViewModel GroupsVMInstance { get; set; } = services.GetRequiredService<ManageGroupsDialogContentViewModel>();

        public IConnectionsStatusViewModel ConnectionsStatusVM { get; set; }

        #region commands

        public AsyncRelayCommand? OnManageListenersCommand { get; set; }
        public AsyncRelayCommand<ConnectionData?>? ConnectCommand { get; set; }
        public AsyncRelayCommand? ConnectAllCommand { get; set; }
        public AsyncRelayCommand<ConnectionData?>? DisconnectCommand { get; set; }
        public AsyncRelayCommand? DisconnectAllCommand { get; set; }
        public AsyncRelayCommand<ConnectionData?>? DeleteCommand { get; set; }
        public AsyncRelayCommand? DeleteAllCommand { get; set; }
        public AsyncRelayCommand? RetryAllCommand { get; set; }
        public RelayCommand? OnGroupSelectCommand { get; set; }
        public RelayCommand? OnTalkerListChangedCommand { get; set; }
        public RelayCommand? OnListenerListChangedCommand { get; set; }
        public ICommand? ManageDialogAcceptCommand { get; set; }
        public ICommand? ManageDialogAcceptAndSaveCommand { get; set; }

        public AsyncRelayCommand<IList>? RemoveListenersFromSelectedGroup { get; set; }
        public AsyncRelayCommand<IList>? RemoveTalkersFromSelectedGroup { get; set; }
        #endregion

        /// <summary>
        /// ViewModel for Channel-Based Routing Main Tab
        /// </summary>
        public ChannelBasedRoutingMainTabViewModel(IConnectionsStatusViewModel connectionsViewModel)
        {
            // The status view model must be assigned before any Connections change, because the
            // CollectionChanged handler awaits its status update.
            ConnectionsStatusVM = connectionsViewModel;

            #region List update on Browser collection changed 
            // Any device update rebuilds both filtered lists from fresh Listeners and Talkers
            // snapshots.
            MediatorMessages.DevicesUpdated += (object? sender, DevicesUpdatedEventArgs e) =>
            {
                UpdateFilteredTalkers();
                UpdateFilteredListeners();
            };

            MediatorMessages.DeviceCollectionChanged += (object? sender, DeviceCollectionChangedEventArgs e) =>
            {
                // The event can arrive off the UI thread, so the count update is queued onto it.
                _dispatcherService.EnqueueOnUiThread(() => { NonMilanDevicesCount = e.UpdatedCollection.Count; });
            };

            MediatorMessages.RCDeviceCollectionChanged += (object? sender, DeviceCollectionChangedEventArgs e) =>
            {
                _dispatcherService.EnqueueOnUiThread(() => { HasMilanDevicesInOtherSystems = e.UpdatedCollection.Count > 0; });

            };

            #endregion

            // The handler is an async lambda on an event, so whoever changes Connections does not
            // wait for the status update; the lists and header are refreshed before that await.
            Connections.CollectionChanged += async (sender, e) =>
            {
                UpdateFilteredTalkers();
                UpdateFilteredListeners();
                UpdateHeaderConnctions();
                await ConnectionsStatusVM.UpdateConnectionsStatusMultithreaded();
            };

            //Update TeachingTips
            services.GetRequiredService<ITeachingService>().ShownTipsChanged += (object? sender, ShownTipsChangedEventArgs e) =>
            {
                // Only a change to the RoutingListenersSelectionGroups tip causes the teaching
                // tips to be re-evaluated.
                if (e.IsTipChanged(TeachingTip.RoutingListenersSelectionGroups))
                {
                    InvalidateTeachingTips();
                }
            };

            services.GetRequiredService<MediatorMessages>().AppProcessingChanged += (object? sender, AppProcessingChangedEventArgs e) =>
            {
                IsProcessing = e.IsProcessing;
            };

            ConnectionsStatusVM = connectionsViewModel;
            var connectionsStatusVMFactory = services.GetRequiredService<IConnectionsStatusViewModelFactory>();
            // The factory is resolved once here and captured by the handler below, so each device
            // change reuses it.
            _browser.NonMilanDevices.CollectionChanged += (sender, e) =>
            {
                // Unlike UpdateFilteredListeners, this wraps each device in a new
                // ObservableCBRListener and keeps it when no group is selected or the group's
                // SelectedDevices holds its key; for example, with no group all devices are kept.
                FilteredListeners.Reset(Browser.NonMilanDevices.Select(device => new ObservableCBRListener(device, connectionsStatusVMFactory))
                    .Where(c => Groups.SelectedGroup == null || Groups.SelectedGroup.SelectedDevices.Any(dev => dev == (DeviceUniqueKey)c)).ToList());
                InvalidateEmptyContent();
            };

            // Teaching tips are evaluated once at construction, and the commands exist only after
            // InitializeCommands, so command properties stay null until this point.
            InvalidateTeachingTips();
            InitializeCommands();
        }

        /// <summary>
        /// Pending dialog changes are applied before leaving, and if a talkers or listeners manage
        /// view was open, the helper is asked to go to the settings tab; SetNavigateFrom must have
        /// been called first or the null-forgiving call throws.
        /// </summary>
        public async Task NavigateFrom()
        {
            await ApplyDialogChangesAsync(CurrentViewModel as IDialogContentViewModelBase);
            if (CurrentViewModel is ManageTalkersDialogContentViewModel || CurrentViewModel is ManageListenersDialogContentViewModel)
            {
                // Find the Settings menu item to select the Manage Devices by default after exiting the tab.
                NavigateFromHelper!(typeof(SettingsTabViewModel));
            }
        }

        /// <summary>
        /// Returning null requests no redirect when the tab is entered.
        /// </summary>
        public Type? NavigateTo() => null;
        public void SetNavigateFrom(Action<Type?> navigateFrom) => NavigateFromHelper = navigateFrom;
        private Action<Type?>? NavigateFromHelper;

        #region updating/fetching the devices data
        /// <summary>
        /// Devices are queried one after another, not in parallel, and devices whose fetch fails
        /// are skipped; for example, three devices with one failing give two talkers.
        /// </summary>
        public async Task<IList<ObservableCBRTalker>> GetTalkersAsync()
        {
            var result = new List<ObservableCBRTalker>();
            foreach (var device in Browser.NonMilanDevices)
            {
                var talker = await GetTalkerAsync(device);
                if (talker != null)
                {
                    result.Add(talker);
                }
            }
            return result;
        }
        public async Task<ObservableCBRTalker?> GetTalkerAsync(ObservableDevice observableDevice)
        {
            try
            {
                // A null TalkerInfo or a failing GetInfoAsync ends in the catch below, so this
                // method reports failure as null instead of throwing.
                await observableDevice.TalkerInfo!.GetInfoAsync();
                return new ObservableCBRTalker(observableDevice, services.GetRequiredService<IConnectionsStatusViewModelFactory>());
            }
            catch (Exception ex)
            {
                // Logging happens only when a logger is present; the exception itself is
                // swallowed.
                Logger?.Error($"Error while fetching Talker's info from the following device {observableDevice.Name}: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Everything runs on the UI thread; removals match on AsStreamConnectionId and drop the
        /// first match for each removed entry, while additions skip ids already present, so
        /// duplicated ids in Added produce a single entry.
        /// </summary>
        public void OnRedundantConnectionsListChanged(object? sender, RedundantConnectionsConnectionsListChangedEventArgs e)
        {
            _dispatcherService.EnqueueOnUiThread(() =>
            {
                foreach (var removedConnection in e.Removed)
                {
                    // FindIndex needs a List, so the collection is copied for each removed
                    // connection.
                    int index = Connections.ToList().FindIndex(c => c.AsStreamConnectionId == removedConnection.AsStreamConnectionId);
                    if (index >= 0)
                        Connections.RemoveAt(index);
                }

                foreach (var addedConnection in e.Added)
                {
                    if (!Connections.Any(c => c.AsStreamConnectionId == addedConnection.AsStreamConnectionId))
                        Connections.Add(addedConnection);
                }

                // Each Add or RemoveAt above already raised CollectionChanged, which refreshes
                // these too; this final call refreshes once more after the whole batch.
                UpdateFilteredTalkers();
                UpdateFilteredListeners();
                UpdateHeaderConnctions();
            });
        }

        #endregion

        #region selecting groups
        /// <summary>
        /// Replaces the selection with the listeners whose key appears in the selected group's
        /// SelectedDevices; for example, group keys A and B with listeners A and C select only A.
        /// </summary>
        public void OnSelectingGroup()
        {
            SelectedListenersByGroup = [];

            // SelectedGroup is dereferenced without a null check, so this needs a group to be
            // selected.
            List<ObservableCBRListener> listenersToSelect = Listeners.Where(x => SelectedGroup.SelectedDevices.Any(sl => sl == (DeviceUniqueKey)x)).ToList();
            // The selection is replaced by the group's listeners, not added to.
            SelectedListeners.Clear();

            if (listenersToSelect.Count > 0)
            {
                var selectedListeners = listenersToSelect;
                SelectedListenersByGroup = selectedListeners;
                SelectedListeners.AddRange(selectedListeners);
            }
            else
            {
                SelectedListenersByGroup = [];
            }
        }
        #endregion

        #region removing/cleaning the appliaction data
        /// <summary>
        /// The removal acts on the selected group's SelectedListeners through a CListenersActions
        /// run as a foreground progress process.
        /// </summary>
        public async Task RemoveListenerFromSelectedGroup(IList listenersToRemoveFromGroup)
        {
            CForegroundProgressProcess cprocess = new(new CListenersActions(Groups.SelectedGroup.SelectedListeners, CActionType.RemoveListenerFromGroup));
            await cprocess.StartAsync();
        }
        /// <summary>
        /// Same flow as the listeners variant, acting on the selected group's SelectedTalkers.
        /// </summary>
        public async Task RemoveTalkerFromSelectedGroup(IList talkersToRemoveFromGroup)
        {
            CForegroundProgressProcess cprocess = new(new CTalkersActions(Groups.SelectedGroup.SelectedTalkers, CActionType.RemoveTalkerFromGroup));
            await cprocess.StartAsync();
        }
        /// <summary>
        /// A confirmation dialog appears only when more than one connection is targeted; a
        /// NotificationMessageException is shown as a dialog, while any other exception clears
        /// DoubleClickedConnections to null and is rethrown.
        /// </summary>
        public async Task DeleteAsync(ConnectionData? clickedConnectionData)
        {
            // A null list becomes a one-item list holding the clicked connection; a non-null list,
            // even an empty one, is used as it stands.
            DoubleClickedConnections ??= [clickedConnectionData!];

            if (DoubleClickedConnections.Count > 1)
                await ShowConnectionsDeletenDialog();

            try
            {
                CForegroundProgressProcess cprocess = new(new CConnectionsActions(DoubleClickedConnections, CActionType.DeleteConnection));
                bool isProcessFinished = await CForegroundProgressProcess.PrepareAndStartProcessAsync(cprocess);

                if (isProcessFinished)
                {
                    // Removal is chosen by IsSelected rather than by the target list, and
                    // connections that failed to delete are then added back.
                    await Connections.RemoveFiltered(c => c.IsSelected, _dispatcherService);
                    foreach (var connection in cprocess.FailedConnections)
                    {
                        Connections.Add(connection);
                    }
                }
            }
            catch (NotificationMessageException ex)
            {
                ex.ShowDialog();
            }
            catch (Exception)
            {
                DoubleClickedConnections = null;
                throw;
            }
        }
        /// <summary>
        /// The process result is not used; the header is refreshed whether or not the run finished.
        /// </summary>
        public async Task DisconnectAsync(ConnectionData? clickedConnection)
        {
            DoubleClickedConnections ??= [clickedConnection!];

            if (DoubleClickedConnections.Count > 1)
                await ShowConnectionsDisconnectDialog();

            CForegroundProgressProcess cprocess = new(new CConnectionsActions(DoubleClickedConnections, CActionType.DisconnectConnection));
            await CForegroundProgressProcess.PrepareAndStartProcessAsync(cprocess);

            UpdateHeaderConnctions();
        }
        /// <summary>
        /// Returns whether the foreground process reported it finished, after refreshing the
        /// header.
        /// </summary>
        public async Task<bool> ConnectAsync(ConnectionData? clickedConnection)
        {
            DoubleClickedConnections ??= [clickedConnection!];

            if (DoubleClickedConnections.Count > 1)
                await ShowConnectionsConnectDialog();

            CForegroundProgressProcess cprocess = new(new CConnectionsActions(DoubleClickedConnections, CActionType.ConnectConnection));
            bool isProccessFinished = await CForegroundProgressProcess.PrepareAndStartProcessAsync(cprocess);

            UpdateHeaderConnctions();
            return isProccessFinished;
        }
        public async Task DeleteAllAsync()
        {

            // Confirmation is asked only for more than one connection; with exactly one, the
            // delete goes ahead without a prompt.
            if (Connections.Count > 1)
                await ShowConnectionsDeletenDialog(true);
            // With no connections, an info dialog is shown and no process is started.
            if (Connections.Count < 1)
            {
                await _navigliDialogService.ShowDialog(builder => builder.SetModelType(typeof(NavigliOneLineInfoDialogViewModel))
                .WithContent(NavigliOneLineInfoDialogViewModel.Construct(Strings.DeleteConnectionsDialogTitle, Strings.NoConnectionsToDelete, Strings.BUTTON_Close))
                );
                return;
            }
            CForegroundProgressProcess cprocess = new(new CConnectionsActions(Connections, CActionType.DeleteConnection));
            bool isProcessFinished = await CForegroundProgressProcess.PrepareAndStartProcessAsync(cprocess);
            // With no failures the list is cleared; otherwise only failed connections stay, so
            // five connections with two failures leave those two.
            if (isProcessFinished)
            {
                if (cprocess.FailedConnections.Count == 0)
                {
                    Connections.Clear();
                }
                else
                    await Connections.RemoveFiltered(c => !cprocess.FailedConnections.Contains(c), _dispatcherService);
            }
        }
        public async Task<bool> DisconnectAllAsync()
        {

            if (Connections.Count > 1)
                await ShowConnectionsDisconnectDialog(true);

            // Only connections that report IsConnected are passed to the disconnect process.
            CForegroundProgressProcess cprocess = new(new CConnectionsActions(Connections.Where(c => c.IsConnected), CActionType.DisconnectConnection));
            bool isProccessFinished = await CForegroundProgressProcess.PrepareAndStartProcessAsync(cprocess);

            UpdateHeaderConnctions();
            return isProccessFinished;
        }
        public async Task<bool> ConnectAllAsync()
        {

            if (Connections.Count > 1)
                await ShowConnectionsConnectDialog(true);

            // Only connections that report IsDisconnected are passed to the connect process.
            CForegroundProgressProcess cprocess = new(new CConnectionsActions(Connections.Where(c => c.IsDisconnected), CActionType.ConnectConnection));
            bool isProccessFinished = await CForegroundProgressProcess.PrepareAndStartProcessAsync(cprocess);

            UpdateHeaderConnctions();
            return isProccessFinished;
        }
        public async Task<bool> RetryAllAsync()
        {

            if (Connections.Count > 1)
                await ShowConnectionsRetryDialog(true);

            // Retry targets every connection, whatever its state.
            CForegroundProgressProcess cprocess = new(new CConnectionsActions(Connections, CActionType.RetryConnection));
            bool isProccessFinished = await CForegroundProgressProcess.PrepareAndStartProcessAsync(cprocess);

            UpdateHeaderConnctions();
            return isProccessFinished;
        }
        #endregion
        #region helper methods
        /// <summary>
        /// The device must be a CTalker or the cast throws; its ConnectionData is replaced by the
        /// single given connection, and the stream's entity id is overwritten with the device's.
        /// </summary>
        private void BindConnectionDataToTalkerStream(ObservableDevice deviceToFind, TalkerStreamId talkerStream, ConnectionData connectionDataToBind)
        {
            CTalker Talker = (CTalker)deviceToFind;

            talkerStream.TalkerUniqueId.EntityId = deviceToFind.EntityId;

            Talker.ConnectionData.Clear();
            Talker.ConnectionData.Add(connectionDataToBind);
        }
        /// <summary>
        /// Listener counterpart: the cast to CListener must succeed, and its ConnectionData is left
        /// holding just this one connection.
        /// </summary>
        private void BindConnectionDataToListenerStream(ObservableDevice deviceToFind, ListenerStreamId listenerStream, ConnectionData connectionDataToBind)
        {
            CListener Listener = (CListener)deviceToFind;

            listenerStream.ListenerUniqueId.EntityId = deviceToFind.EntityId;

            Listener.ConnectionData.Clear();
            Listener.ConnectionData.Add(connectionDataToBind);
        }

        /// <summary>
        /// This function binds a ConnectionData class to appropriate TalkerStreamID and ListenerStreamID classes. It looks for devices on the device list and binds them to connection data
        /// Devices in connection list have one stream on each end.
        /// </summary>
        internal void BindConnectionDataToIOStreams(ConnectionData connection)
        {
            //get a list of talkers
            var listOfTalkers = Talkers!.Where(c => c.Status is { IsConnected: true, IsController: false, Has1772: false });
            // Only devices that are connected, are not controllers and lack Has1772 are candidates
            // for binding.
            var listOfListeners = Listeners.Where(c => c.Status is { IsConnected: true, IsController: false, Has1772: false });

            // Device lookup compares EntityId with the connection's ids cast to long; each search
            // runs as a task, but the Result reads below block the caller until they complete.
            var tskFindTalker = Task<ObservableCBRTalker?>.Factory.StartNew(() => { return (ObservableCBRTalker?)listOfTalkers.FirstOrDefault(a => a.EntityId == (long)connection.Talker.TalkerUniqueId.EntityId); }, TaskCreationOptions.RunContinuationsAsynchronously);
            var tskFindListener = Task<ObservableCBRListener?>.Factory.StartNew(() => { return (ObservableCBRListener?)listOfListeners.FirstOrDefault(a => a.EntityId == (long)connection.Listener.ListenerUniqueId.EntityId); }, TaskCreationOptions.RunContinuationsAsynchronously);

            // Each stream task waits on its device task's Result, so the stream is looked up only
            // after the device search is done, and is null when no device matched.
            var tskFindTalkerStream = Task<TalkerStreamId?>.Factory.StartNew(() => { return tskFindTalker.Result != null ? (TalkerStreamId?)tskFindTalker.Result!.TalkerStream : null; });
            var tskFindListenerStream = Task<ListenerStreamId?>.Factory.StartNew(() => { return tskFindListener.Result != null ? (ListenerStreamId?)tskFindListener.Result!.ListenerStream : null; });

            //bind results
            if (tskFindTalker.Result != null && tskFindTalkerStream.Result != null)
                ((CTalker)tskFindTalker.Result!).ConnectionData.Add(connection);

            // A connection is appended, not replacing earlier ones, and only when both the device
            // and its stream were found.
            if (tskFindListener.Result != null && tskFindListenerStream.Result != null)
                ((CListener)tskFindListener.Result!).ConnectionData.Add(connection);
        }

        /// <summary>
        /// The check runs against the full Talkers snapshot by EntityId, not against the
        /// group-filtered list.
        /// </summary>
        public bool IsDeviceInTalkersList(long entity_id) => Talkers!.Any(x => x.EntityId == entity_id);
        public bool IsDeviceInListenersList(long entity_id) => Listeners.Any(x => x.EntityId == entity_id);

        /// <summary>
        /// Only the three manage-dialog view model types are applied; null or any other type does
        /// nothing, and the changes run as a foreground progress process.
        /// </summary>
        private async Task ApplyDialogChangesAsync(IDialogContentViewModelBase? vm)
        {
            if (vm is ManageListenersDialogContentViewModel || vm is ManageTalkersDialogContentViewModel || vm is ManageGroupsDialogContentViewModel)
            {
                IUndoableCommand UndoableDialogChanges = vm.GetUndoableDialogChanges();
                await CForegroundProgressProcess.PrepareAndStartProcessAsync(new CForegroundProgressProcess(UndoableDialogChanges));
            }
        }
        /// <summary>
        /// Dirty dialogs are applied in a fixed order: listeners, then talkers, then groups.
        /// </summary>
        public async Task OnConnectionsListChanged()
        {
            if (ManageListenersVM.IsTempSettingsDirty)
            {
                await ApplyDialogChangesAsync((ManageListenersDialogContentViewModel)ManageListenersVM);
            }
            if (ManageTalkersVM.IsTempSettingsDirty)
            {
                await ApplyDialogChangesAsync((ManageTalkersDialogContentViewModel)ManageTalkersVM);
            }
            if (ManageGroupsVM.IsTempSettingsDirty)
            {
                await ApplyDialogChangesAsync((ManageGroupsDialogContentViewModel)ManageGroupsVM);
            }
        }
        /// <summary>
        /// FAILED and SUCCESS end processing; DESTROYED undoes the command and feeds the undo
        /// result back in, repeating while Undo keeps returning DESTROYED.
        /// </summary>
        private void ProcessCommandReturnValue(CommandOperationResult ret, IUndoableCommand command)
        {
            switch (ret)
            {
                case CommandOperationResult.FAILED:
                    break;
                case CommandOperationResult.SUCCESS:
                    break;
                case CommandOperationResult.DESTROYED:
                    ProcessCommandReturnValue(command.Undo(this), command);
                    break;
            }
        }
        #endregion

        #region commands
        /// <summary>
        /// All command properties are assigned here; until this runs, they are null.
        /// </summary>
        private void InitializeCommands()
        {

            ConnectCommand = new AsyncRelayCommand<ConnectionData?>(ConnectAsync);
            DisconnectCommand = new AsyncRelayCommand<ConnectionData?>(DisconnectAsync);
            DeleteCommand = new AsyncRelayCommand<ConnectionData?>(DeleteAsync);
            DeleteAllCommand = new AsyncRelayCommand(DeleteAllAsync);
            ConnectAllCommand = new AsyncRelayCommand(ConnectAllAsync);
            DisconnectAllCommand = new AsyncRelayCommand(DisconnectAllAsync);
            RetryAllCommand = new AsyncRelayCommand(RetryAllAsync);
            RemoveListenersFromSelectedGroup = new AsyncRelayCommand<IList>(RemoveListenerFromSelectedGroup);
            RemoveTalkersFromSelectedGroup = new AsyncRelayCommand<IList>(RemoveTalkerFromSelectedGroup);
            OnGroupSelectCommand = new RelayCommand(OnSelectingGroup);
            // Accept applies the current dialog's changes without saving them to the app data
            // files.
            ManageDialogAcceptCommand = new AsyncRelayCommand(async () => await ApplyDialogChangesAsync(CurrentViewModel as IDialogContentViewModelBase));
            // Saving comes after apply, so the saved files reflect the applied changes; the
            // command can execute only when the current view model is a dialog content view model.
            ManageDialogAcceptAndSaveCommand = new AsyncRelayCommand(async () =>
            {
                await ApplyDialogChangesAsync(CurrentViewModel as IDialogContentViewModelBase);
                await ApplicationDataService.SaveAppDataFilesAsync();
            }, () => CurrentViewModel is not null and IDialogContentViewModelBase);
        }

        /// <summary>
        /// The filter is deferred: it reads Groups.SelectedGroup each time the result is
        /// enumerated, and with no group selected every listener passes.
        /// </summary>
        public IEnumerable<ObservableCBRListener> GetFilteredListeners()
        {
            return Listeners.Where(c => {
                var ret_val = Groups.SelectedGroup == null || Groups.SelectedGroup.SelectedDevices.Any(dev => dev == (DeviceUniqueKey)c);
                return ret_val;
            });
            
        }

        public IEnumerable<ObservableCBRTalker> GetFilteredTalkers()
        {
            // Same group rule as for listeners, applied to a fresh Talkers snapshot and evaluated
            // only when enumerated.
            return Talkers!.Where(c => (Groups.SelectedGroup == null || Groups.SelectedGroup.SelectedDevices.Any(dev => dev == (DeviceUniqueKey)c)));
        }

        #endregion
    }
}
