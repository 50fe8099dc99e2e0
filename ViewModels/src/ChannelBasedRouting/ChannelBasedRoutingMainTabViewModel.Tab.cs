/*
 * Sets up the channel-based routing tab and keeps its talker and listener tables up to date. The
 * constructor stores the services, wraps the service's talkers and listeners in observable
 * collections, restores the saved sort of each table, and subscribes to device-list, selection and
 * filtered-collection changes before it fills the filtered tables. Each filtered table is rebuilt
 * whole: the devices are filtered by name and vendor/type (listeners also by the chosen selection
 * group), then sorted into a copy. The selected talker and listeners are passed on to the channel
 * routing view model. Device-list changes are applied on the UI thread. Changes to the filtered
 * tables raise the placeholder properties.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Analytics;
using Model.Controller;
using Model.DynamicMappings;
using Model.SystemId;
using ViewModels.CommonObservables;
using ViewModels.Controls.Factories;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    public ChannelBasedRoutingMainTabViewModel(
        string tabNameKey,
        IDevicesService devicesService,
        IRedundantConnectionsService redundantConnectionsService,
        IDynamicMappingsService dynamicMappingsService,
        IControllerService controllerService,
        IDispatcherService dispatcherService,
        IChannelRoutingViewModel channelRoutingVM,
        ISelectionGroupsService selectionGroupsService,
        IAnalyticsService analyticsService,
        IAppSettingsService settingsService,
        IMainAppStateService mainAppStateService,
        IDeviceSystemService deviceSystemService,
        ILocalizationService localizationService,
        INavigationService navigationService,
        INavigliDialogService navigliDialogService,
        ITeachingTipsService teachingTipsService,
        IConnectionsStatusViewModelFactory connectionsStatusVMFactory,
        IFilteredDevicesService onlineNonMilanDevicesService,
        IFilteredDevicesService milanInOtherSystemsDevicesService)
    {
        _tabName = tabNameKey;
        _devicesService = devicesService;
        _redundantConnectionsService = redundantConnectionsService;
        _dynamicMappingsService = dynamicMappingsService;
        _controllerService = controllerService;
        _dispatcherService = dispatcherService;
        _channelRoutingVM = channelRoutingVM;
        _selectionGroupsService = selectionGroupsService;
        _analyticsService = analyticsService;
        _settingsService = settingsService;
        _mainAppStateService = mainAppStateService;
        _deviceSystemService = deviceSystemService;
        _localizationService = localizationService;
        _navigationService = navigationService;
        _navigliDialogService = navigliDialogService;
        _teachingTipsService = teachingTipsService;
        _connectionsStatusVMFactory = connectionsStatusVMFactory;
        _onlineNonMilanDevicesService = onlineNonMilanDevicesService;
        _milanInOtherSystemsDevicesService = milanInOtherSystemsDevicesService;

        _selectionGroups = selectionGroupsService.SelectionGroups;
        _selectedListeners = [];
        _connections = [];
        // The header starts out sharing the same list instance as the connections.
        _headerConnections = _connections;
        _emptyContent = string.Empty;
        _emptyContentNonMilan = string.Empty;
        _pasteConnectionsToolTip = string.Empty;
        _talkers = new NavigliObservableCollection<ObservableDevice>(redundantConnectionsService.Talkers);
        // Each service listener is wrapped in an ObservableCBRListener that is given the status
        // view-model factory; talkers are copied as they are.
        _listeners = new NavigliObservableCollection<ObservableCBRListener>(redundantConnectionsService.Listeners.Select(l => new ObservableCBRListener(l, connectionsStatusVMFactory)));
        _filteredTalkers = [];
        _filteredListeners = [];
        // These are subscribed before the first fill at the end of the constructor, so that fill
        // already raises the placeholder notifications.
        _filteredTalkers.CollectionChanged += OnFilteredTalkersCollectionChanged;
        _filteredListeners.CollectionChanged += OnFilteredListenersCollectionChanged;

        // The saved sorting is read back; a stored column outside the table falls back into range.
        var talkersSorting = settingsService.GetChannelBasedOverviewTalkersSortingSetting();
        // With no saved setting, the table sorts by column 0, ascending; a negative stored index
        // becomes 0.
        _talkersSortColumnIndex = Math.Clamp(talkersSorting?.Index ?? 0, 0, _maxDataTableColumnIndex);
        _talkerColumnSortDirection = talkersSorting?.Direction ?? ListSortDirection.Ascending;
        var listenersSorting = settingsService.GetChannelBasedOverviewListenersSortingSetting();
        _listenersSortColumnIndex = Math.Clamp(listenersSorting?.Index ?? 0, 0, _maxDataTableColumnIndex);
        _listenerColumnSortDirection = listenersSorting?.Direction ?? ListSortDirection.Ascending;
        _teachingTipRoutingListenersSelectionGroupsIsVisible = teachingTipsService.ShouldShow(TeachingTip.RoutingListenersSelectionGroups);

        redundantConnectionsService.DevicesCollectionChanged += OnDevicesCollectionChanged;
        // Any change to the selection passes the whole current selection on, not just the items
        // that changed.
        _selectedListeners.CollectionChanged += (_, _) => Listeners_SelectionChanged(SelectedListeners);
        RegisterEvents();

        // This runs last because it reads the filters and the sort column and direction restored
        // above.
        UpdateFilteredTalkers();
        UpdateFilteredListeners();
    }

    public string TabName => _tabName;

    /// <summary>
    /// The routing of the channels of the selected talker and listeners.
    /// </summary>
    public IChannelRoutingViewModel ChannelRoutingViewModel => _channelRoutingVM;

    /// <summary>
    /// The listeners selected in the listeners table; the channel routing shows them.
    /// </summary>
    public NavigliObservableCollection<ObservableCBRListener> SelectedListeners => _selectedListeners;

    /// <summary>
    /// Commands that change groups wait while another change is processed.
    /// </summary>
    private bool CanInteract() => !IsProcessing;

    /// <summary>
    /// The name must not be blank and must not equal any existing group name, compared
    /// case-sensitively with !=, so "Mix" is accepted next to "mix".
    /// </summary>
    public bool IsValidNewSelectionGroupName => !string.IsNullOrWhiteSpace(NewSelectionGroupName)
                                                && _selectionGroups.All(g => g.Name != NewSelectionGroupName);

    public bool CanCreateSelectionGroup => _selectedListeners.Count > 0;

    public bool IsSelectionGroupRoutingEnabled => _selectionGroups.Count > 0;

    public bool IsSelectionGroupRoutingGroupedByName => SelectedGroup is not null;

    public void ProcessNavigation(NavigationRequestedEventArgs args)
    {
        // The talker is handled for every request, the listener only when the target is the
        // listeners table. The channel routing view model gets the request last, after both
        // selections have been passed on to it.
        ProcessNavigationToTalker(args);
        if (args.TargetPlace == ApplicationPlace.ChannelBasedRoutingTabListeners)
        {
            ProcessNavigationToListener(args);
        }

        _channelRoutingVM.ProcessNavigation(args);
    }

    /// <summary>
    /// A request that names a listener stream selects that listener alone; without one the selection stays.
    /// </summary>
    private void ProcessNavigationToListener(NavigationRequestedEventArgs args)
    {
        // The listener is matched on EntityId only; the stream index plays no part.
        var listener = args.TargetListenerStream is { } stream ? Listeners.FirstOrDefault(l => l.EntityId == stream.EntityId) : null;
        if (listener is not null)
        {
            SelectedListeners.Reset([listener]);
        }
    }

    /// <summary>
    /// A request that names a talker stream selects its talker; without one the selection stays.
    /// </summary>
    private void ProcessNavigationToTalker(NavigationRequestedEventArgs args)
    {
        var talker = args.TargetTalkerStream is { } stream ? Talkers.FirstOrDefault(t => t.EntityId == stream.EntityId) : null;
        UpdateFilteredListeners();
        // When no talker matches, the current talker stays selected.
        SelectedTalker = talker ?? SelectedTalker;
    }

    partial void OnSelectedTalkerChanged(ObservableDevice? value) => _channelRoutingVM.SelectedTalker = value;

    private void Listeners_SelectionChanged(IEnumerable<ObservableCBRListener> listeners)
    {
        // A new list of the wrapped devices is built each time, so the channel routing view model
        // always receives a new value.
        _channelRoutingVM.SelectedListeners = listeners.Select(l => l.Device).ToList();
        OnPropertyChanged(nameof(CanCreateSelectionGroup));
    }

    private void OnDevicesCollectionChanged(object? sender, RedundantConnectionsDeviceListChangedEventArgs e)
    {
        // All of the collection work is queued on the UI thread, whatever thread raised the event.
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            RemoveDepartedDevices(sender, e);
            AddArrivedListeners(e);
            // The talkers are replaced whole from the service's current list.
            Talkers.Reset(_redundantConnectionsService.Talkers);
            UpdateFilteredTalkers();
            UpdateFilteredListeners();
        });
    }

    private void OnTipsToShowChanged(object? sender, ShownTipsChangedEventArgs e)
    {
        TeachingTipRoutingListenersSelectionGroupsIsVisible = _teachingTipsService.ShouldShow(TeachingTip.RoutingListenersSelectionGroups);
    }

    /// <summary>
    /// A blank filter matches every device. Otherwise the trimmed text must appear in the value,
    /// ignoring case, and both filters must match; for example, " mix " matches "Main Mixer".
    /// </summary>
    private static bool Matches(ObservableDevice device, string? name, string? vendorAndType) =>
        (string.IsNullOrWhiteSpace(name) || device.Name.Contains(name.Trim(), StringComparison.OrdinalIgnoreCase))
        && (string.IsNullOrWhiteSpace(vendorAndType) || device.VendorAndType.Contains(vendorAndType.Trim(), StringComparison.OrdinalIgnoreCase));

    private void UpdateFilteredTalkers()
    {
        // The talkers are filtered first, then a sorted copy of the result replaces the contents
        // of the filtered collection.
        FilteredTalkers.Reset(CreateSortedCopyForDevices(Talkers.Where(t => Matches(t, TalkersNameFilter, TalkersVendorAndTypeFilter)).ToList(),
            TalkersSortColumnIndex, TalkerColumnSortDirection));
    }

    /// <summary>
    /// With a selection group chosen, only its listeners are shown.
    /// </summary>
    private void UpdateFilteredListeners()
    {
        FilteredListeners.Reset(CreateSortedCopyForDevices(Listeners
                .Where(l => Matches(l, ListenersNameFilter, ListenersVendorAndTypeFilter))
                .Where(l => SelectedGroup is null || SelectedGroup.SelectedDevices.Contains(l.DeviceUniqueKey)).ToList(),
            ListenersSortColumnIndex, ListenerColumnSortDirection));
    }

    partial void OnSelectedGroupChanged(IDeviceSelectionGroup? value) => UpdateSelectionGroups();

    /// <summary>
    /// Column 0 reports as "Name"; every other index reports as "VendorAndType".
    /// </summary>
    private static string GetColumnName(int columnIndex) => columnIndex == 0 ? "Name" : "VendorAndType";

    private void ReportListenersSortingChanged()
    {
        // Analytics receives the column name and true for an ascending sort.
        _analyticsService.ReportCBRListenersSortingChange(GetColumnName(ListenersSortColumnIndex), ListenerColumnSortDirection == ListSortDirection.Ascending);
    }

    private void OnFilteredTalkersCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => DisplayTalkersPlaceholderContent();

    private void OnFilteredListenersCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) => DisplayListenersPlaceholderContent();

    /// <summary>
    /// The placeholder shows while no talker passes the filters.
    /// </summary>
    private void DisplayTalkersPlaceholderContent() => OnPropertyChanged(nameof(IsTalkersPlaceholderVisible));

    private void DisplayListenersPlaceholderContent() => OnPropertyChanged(nameof(IsListenersPlaceholderVisible));

    public bool IsTalkersPlaceholderVisible => FilteredTalkers.Count == 0;

    public bool IsListenersPlaceholderVisible => FilteredListeners.Count == 0;

    /// <summary>
    /// The listener cases are tested before the device cases, so a listener or a set of listeners
    /// always yields its devices. A null or unknown source yields no devices.
    /// </summary>
    private static IEnumerable<ObservableDevice> GetSelectedDevicesFromSource(object? source) => source switch
    {
        ObservableCBRListener listener => [listener.Device],
        ObservableDevice device => [device],
        IEnumerable<ObservableCBRListener> listeners => listeners.Select(l => l.Device),
        IEnumerable<ObservableDevice> devices => devices,
        _ => []
    };
}
