/*
 * Drives the listener side of the routing matrix. Setting SelectedDevices splits the input
 * clusters that the selected listeners share into groups of SelectedChannelsGrouping and rebuilds
 * the rows of connected streams. Connection and mapping changes from the model rebuild those rows
 * again, always on the UI thread. The commands bind and unbind streams, expand or collapse all
 * rows, and navigate to the feeding talker stream or channel. ProcessNavigation opens the row that
 * a navigation request points at and asks the view to scroll to it.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.AudioClusters;
using Model.SystemId;
using ViewModels.Controls.Factories;
using CommunityToolkit.Mvvm.Messaging;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamConnections;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.Routing
{
    public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
    {
        private readonly IControllerService _controllerService;
        private readonly IRedundantConnectionsService _redundantConnectionsService;
        private readonly IConnectionsStatusViewModelFactory _connectionsStatusVMFactory;
        private readonly IDynamicMappingsService _mappingsService;
        private readonly IDeviceSystemService _deviceSystemService;
        private readonly ILocalizationService _localizationService;
        private readonly INavigliDialogService _navigliDialogService;
        private readonly IAnalyticsService _analyticsService;
        private readonly INavigationService _navigationService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IAudioClustersService _audioClustersService;
        /// <summary>
        /// Holds the expanded streams and channel groups per device so they survive changes of
        /// selection; see RoutingMatrixStateContainer.
        /// </summary>
        private readonly RoutingMatrixStateContainer _matrixStateContainer = new();

        [ObservableProperty]
        private IList<ObservableDevice> _selectedDevices = [];

        [ObservableProperty]
        private ObservableCollection<IStreamItem> _connectedStreamInputs = [];

        /// <summary>
        /// The talker streams that the "connect to stream" flyout offers.
        /// </summary>
        [ObservableProperty]
        private ICollection<ObservableOutputStream> _bindableStreamOutputs = [];

        [ObservableProperty]
        private int _selectedDeviceMaxStreams;

        [ObservableProperty]
        private bool _isConnectStreamFlyoutOpen;

        /// <summary>
        /// The input clusters of the selected listeners, in groups of <see cref="SelectedChannelsGrouping"/>.
        /// </summary>
        [ObservableProperty]
        private IReadOnlyList<LogicalClusterGroup> _channelGroups = [];

        [ObservableProperty]
        private ChannelMappingMultiSet _inputChannelMappings = new();

        /// <summary>
        /// Sets the number of clusters per channel group, which is also the capacity passed to each
        /// LogicalClusterGroup.
        /// </summary>
        public int SelectedChannelsGrouping { get; } = 8;

        public ListenersRoutingMatrixViewModel(IControllerService controllerService, IRedundantConnectionsService redundantConnectionsService,
            IConnectionsStatusViewModelFactory connectionsStatusVMFactory, IDynamicMappingsService mappingsService,
            IDeviceSystemService deviceSystemService, ILocalizationService localizationService, INavigliDialogService navigliDialogService,
            IAnalyticsService analyticsService, INavigationService navigationService, IDispatcherService dispatcherService,
            IMainAppStateService mainAppStateService, IAppSettingsService settingsService, IAudioClustersService audioClustersService)
        {
            _controllerService = controllerService;
            _redundantConnectionsService = redundantConnectionsService;
            _connectionsStatusVMFactory = connectionsStatusVMFactory;
            _mappingsService = mappingsService;
            _deviceSystemService = deviceSystemService;
            _localizationService = localizationService;
            _navigliDialogService = navigliDialogService;
            _analyticsService = analyticsService;
            _navigationService = navigationService;
            _dispatcherService = dispatcherService;
            _audioClustersService = audioClustersService;
            AppState = mainAppStateService;
            _showPreviewFeatures = settingsService.ShowPreviewFeatures;
            // Connections change on the model's threads; the rows are rebuilt on the UI thread.
            _redundantConnectionsService.ConnectionsChanged += (_, _) => _dispatcherService.EnqueueOnUiThread(UpdateConnectedStreamInputs);
            // Mapping updates for devices that are not selected leave the rows alone, and the
            // check runs on the UI thread against the selection as it is at that moment.
            _mappingsService.InputMappingsUpdated += (_, e) => _dispatcherService.EnqueueOnUiThread(() =>
            {
                if (SelectedDevices.Any(device => device.EntityId == e.EntityId))
                    UpdateConnectedStreamInputs();
            });
        }

        public IMainAppStateService AppState { get; }

        partial void OnSelectedDevicesChanged(IList<ObservableDevice> value)
        {
            // The clusters that every selected listener has, from the first one on.
            var devices = value ?? [];
            // Only the clusters that all selected listeners have are grouped. For example,
            // listeners with 20 and 12 clusters give 12, so (12 + 7) / 8 = 2 groups: the first
            // starts at index 0 with 8 clusters and the second starts at index 8 with 12 - 8 = 4.
            // No listeners gives 0 groups.
            var clustersCount = devices.Count == 0 ? 0 : devices.Min(device => device.InputClusters.Count);
            ChannelGroups = Enumerable.Range(0, (clustersCount + SelectedChannelsGrouping - 1) / SelectedChannelsGrouping)
                .Select(i => new LogicalClusterGroup(_audioClustersService, devices, i * SelectedChannelsGrouping,
                    Math.Min(SelectedChannelsGrouping, clustersCount - i * SelectedChannelsGrouping), SelectedChannelsGrouping, false))
                .ToList();
            UpdateConnectedStreamInputs();
        }

        /// <summary>
        /// One row for each listener stream index of the selected listeners that has a connection,
        /// holding the connections of every selected listener on that index.
        /// </summary>
        private void UpdateConnectedStreamInputs()
        {
            // The old rows are disposed before new ones replace them, and no row is ever reused.
            foreach (var item in ConnectedStreamInputs)
            {
                item.Dispose();
            }

            var selectedDevices = SelectedDevices ?? [];
            // Connections of different listeners on the same stream index share one row, and rows
            // come in ascending index order. Connections of listeners outside the selection are
            // left out.
            var rows = _redundantConnectionsService.Connections
                .Where(connection => selectedDevices.Contains(connection.Listener))
                .GroupBy(connection => connection.ListenerStream.Index)
                .OrderBy(group => group.Key)
                .Select(group => (IStreamItem)new ConnectedInputStream(_connectionsStatusVMFactory, _mappingsService,
                    _deviceSystemService, _localizationService, group.ToArray(), group.Select(connection => connection.ListenerStream).ToList()));
            // The collection is replaced rather than edited, which raises a single
            // ConnectedStreamInputs change.
            ConnectedStreamInputs = new ObservableCollection<IStreamItem>(rows);
            // A copy of the service's mappings, as the talkers' matrix takes them.
            InputChannelMappings = new ChannelMappingMultiSet(
                _mappingsService.InputMappings.ToDictionary(pair => pair.Key, pair => pair.Value.ToHashSet()), selectedDevices);

            // Another stream can be connected while the first selected listener has a free one.
            SelectedDeviceMaxStreams = selectedDevices.FirstOrDefault()?.BindableInputAudioStreams.Count ?? 0;
            // For example, a first listener with 4 bindable input streams and 3 rows enables
            // connecting, while a fourth row disables it. With no selection both counts are 0, so
            // connecting stays off.
            ConnectStreamIsEnabled = SelectedDeviceMaxStreams > ConnectedStreamInputs.Count;
            var outputs = _redundantConnectionsService.Talkers.SelectMany(talker => talker.BindableOutputAudioStreams).ToList();
            // The list is replaced only when the talker streams differ in content or order, so no
            // property change is raised while it stays the same.
            if (!BindableStreamOutputs.SequenceEqual(outputs))
                BindableStreamOutputs = outputs;
        }

        /// <summary>
        /// Both this command and Unbind ignore a null parameter and return a completed task.
        /// </summary>
        [RelayCommand]
        private Task Bind(ObservableOutputStream? stream) => stream is null ? Task.CompletedTask : BindAllStreamsFromListenersExcept(stream);

        [RelayCommand]
        private Task Unbind(ConnectedInputStream? inputStream) => inputStream is null ? Task.CompletedTask : UnbindInputStream(inputStream);

        /// <summary>
        /// Collapses every row when one is expanded, else expands them all.
        /// </summary>
        [RelayCommand]
        private void ExpandCollapse(HotKeyCommandArgs? hotKeyArgs)
        {
            // The report records whether the command came from a hotkey, which is the case when
            // hotKeyArgs is set.
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Routing_Listeners_ExpandCollapse, hotKeyArgs is not null);
            // If any row is expanded, the command collapses all rows; only when none is expanded
            // does it expand them all.
            var isExpanded = ConnectedStreamInputs.Any(stream => stream.IsExpanded);
            foreach (var stream in ConnectedStreamInputs)
            {
                stream.IsExpanded = !isExpanded;
            }
        }

        [RelayCommand]
        private void ShowTalker(object? item)
        {
            // Only a connected row with a bound talker stream navigates; other items, and rows
            // without a talker, do nothing.
            if (item is ConnectedInputStream { BoundTalkerStream: { } talkerStream })
            {
                _navigationService.Navigate(NavigationRequest.From(ApplicationPlace.RoutingTabListeners, null)
                    .ToTalkerStream(talkerStream.GetTalkerStreamId()));
            }
        }

        /// <summary>
        /// Goes to the talker channel that feeds the given channel row of a connected stream.
        /// </summary>
        [RelayCommand]
        private void ShowTalkerChannel(object? item)
        {
            if (item is not StreamChannel channel)
            {
                return;
            }

            // The row is found by the channel object it holds, and that channel's index becomes
            // the talker channel number.
            var stream = ConnectedStreamInputs.OfType<ConnectedInputStream>().FirstOrDefault(s => s.StreamChannels.Contains(channel));
            if (stream?.BoundTalkerStream is { } talkerStream)
            {
                _navigationService.Navigate(NavigationRequest.From(ApplicationPlace.RoutingTabListeners, null)
                    .ToTalkerChannel(talkerStream.GetTalkerStreamId(), (uint)channel.Index));
            }
        }

        public void ProcessNavigation(NavigationRequestedEventArgs args)
        {
            // Requests for other places, or requests without a target listener stream, are not
            // meant for this view.
            if (args.TargetPlace != ApplicationPlace.RoutingTabListeners || args.TargetListenerStream is not { } target)
            {
                return;
            }

            // Looks for the first row that holds a connection of the target listener whose
            // listener stream has the requested index. If no such row is shown, nothing happens.
            var stream = ConnectedStreamInputs.OfType<ConnectedInputStream>().FirstOrDefault(s => s.ConnectionDatas.Any(
                data => data.Listener.EntityId == target.EntityId && data.ListenerStream.HasIndex(target.StreamIndex)));
            if (stream is null)
            {
                return;
            }

            // The row is expanded first, and then the view is asked through
            // ScrollToStreamRequested to bring it into sight.
            stream.IsExpanded = true;
            ScrollToStreamRequested?.Invoke(this, new RoutingTabListenerScrollToItemRequestEventArgs(stream));
        }
    }
}
