/*
 * Builds the overview tab's view model. The constructor stores the injected services and creates a
 * container that caches one talker or listener view per entity id. It then subscribes to that
 * container's and the connections map's change events and fills talkers and listeners once. A
 * cached talker view is kept while its core device stays the same and is rebuilt when the device
 * changes. Whenever the container drops a view, it first detaches its handler from that view. A
 * command opens a talker stream page when it is given a stream view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Model.Analytics;
using Model.Controller;
using Model.SystemId;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.Overview;

public partial class OverviewMainTabViewModel : ObservableObject, IOverviewMainTabViewModel, IAppTab
{
    public OverviewMainTabViewModel(string tabNameKey, IControllerService controllerService, IMainAppStateService mainAppStateService,
        IRedundantConnectionsService redundantConnectionsService, IAppSettingsService appSettingsService,
        INavigliDialogService dialogService, INavigationService navigationService, IAnalyticsService analyticsService,
        ILocalizationService localizationService, IDeviceSystemService deviceSystemService,
        IDispatcherService dispatcherService, IDevicesService DevicesService,
        IDifferentClockDomainsDialogService differentClockDomainsDialogService)
    {
        _tabNameKey = tabNameKey;
        _controllerService = controllerService;
        _mainAppStateService = mainAppStateService;
        _redundantConnectionsService = redundantConnectionsService;
        _settingsService = appSettingsService;
        _navigliDialogService = dialogService;
        _navigationService = navigationService;
        _analyticsService = analyticsService;
        _localizationService = localizationService;
        _deviceSystemService = deviceSystemService;
        _dispatcherService = dispatcherService;
        _devicesService = DevicesService;
        _differentClockDomainsDialogService = differentClockDomainsDialogService;
        // Every talker view this container builds gets this same device system service.
        _viewDevicesContainer = new ViewDevicesContainer(deviceSystemService);

        // The first option, ascending, until the user picks another.
        _selectedSorting = SortingOptions.First();
        _selectedSorting.IsSelected = true;
        _sortingAscending = true;
        // Both collections start empty; the UpdateTalkersAndListeners call at the end of the
        // constructor is what fills them first.
        _talkers = [];
        _listeners = [];

        // Changes on any cached talker or listener view reach this tab through this one event.
        _viewDevicesContainer.ViewDevicePropertyChanged += ViewDevicePropertyChanged;

        ConnectionsMap = new ConnectionsMap();
        ConnectionsMap.ConnectionsChanged += OnConnectionsMapStateChanged;

        SetupRedundantConnectionsService_Listeners();

        // Runs last, after every field, the connections map and all subscriptions above are set.
        UpdateTalkersAndListeners();
    }

    public ConnectionsMap ConnectionsMap { get; }

    /// <summary>
    /// Null when the raw filter is null; otherwise the text without outer whitespace, so "  mic "
    /// gives "mic".
    /// </summary>
    public String? TalkerFilterTrimmed => TalkerFilterRaw?.Trim();

    #region Commands

    [RelayCommand]
    private void ShowTalkerStream(object? parameter)
    {
        // Null or any parameter that is not a stream view does nothing.
        if (parameter is not ViewOutputStream viewTalkerStream)
        {
            return;
        }
        // The request starts from this tab with a null second argument and targets the stream by
        // its id.
        _navigationService.Navigate(NavigationRequest.From(this, null).ToTalkerStream(viewTalkerStream.StreamId));
    }

    #endregion

    private sealed partial class ViewDevicesContainer
    {
        private readonly IDeviceSystemService _deviceSystemService;
        private readonly Dictionary<EntityId, ViewListener> _listeners;
        private readonly HashSet<EntityId> _expandedListeners;
        private readonly HashSet<EntityId> _expandedTalkers;
        private readonly Dictionary<EntityId, ViewTalker> _talkers;

        public event PropertyChangedEventHandler? ViewDevicePropertyChanged;

        public ViewDevicesContainer(IDeviceSystemService deviceSystemService)
        {
            _deviceSystemService = deviceSystemService;
            _listeners = new Dictionary<EntityId, ViewListener>();
            _expandedListeners = new HashSet<EntityId>();
            _expandedTalkers = new HashSet<EntityId>();
            _talkers = new Dictionary<EntityId, ViewTalker>();
        }

        public ViewTalker GetOrCreateViewTalker(ObservableDevice device)
        {
            // A cached view is returned only if it still wraps the same core device; a view for
            // another device is dropped and unsubscribed, so it stops raising changes here.
            if (_talkers.TryGetValue(device.EntityId, out var existingTalker))
            {
                if (existingTalker.CoreDevice == device.CoreDevice)
                {
                    return existingTalker;
                }
                _talkers.Remove(device.EntityId);
                existingTalker.PropertyChanged -= Talker_PropertyChanged;
            }

            // The expanded set decides the initial state, so a view rebuilt for an id that is in
            // the set starts expanded.
            var talker = new ViewTalker(device.CoreDevice, _deviceSystemService)
            {
                IsExpanded = _expandedTalkers.Contains(device.EntityId)
            };
            _talkers.Add(device.EntityId, talker);
            talker.PropertyChanged += Talker_PropertyChanged;
            return talker;
        }

        public void RemoveTalkers(IEnumerable<EntityId> entityIds)
        {
            foreach (var entityId in entityIds)
            {
                // Ids with no cached talker are skipped, and a repeated id finds nothing the
                // second time, so each view is unsubscribed once.
                if (_talkers.Remove(entityId, out var talker))
                {
                    talker.PropertyChanged -= Talker_PropertyChanged;
                }
            }
        }

        public void RemoveListeners(IEnumerable<EntityId> entityIds)
        {
            foreach (var entityId in entityIds)
            {
                // Mirrors RemoveTalkers: unknown ids are ignored and only a view actually removed
                // is unsubscribed.
                if (_listeners.Remove(entityId, out var listener))
                {
                    listener.PropertyChanged -= Listener_PropertyChanged;
                }
            }
        }
    }
}
