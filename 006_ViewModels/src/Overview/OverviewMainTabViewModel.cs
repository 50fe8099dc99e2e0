using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.Controller;
using Model.SystemId;
using NLog;
using ViewModels.CommandArgs;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.Overview
{
    public partial class OverviewMainTabViewModel : ObservableObject, IOverviewMainTabViewModel, IAppTab
    {
        private readonly string _tabNameKey;

        private readonly string _sortingOptionTag;

        /// <summary>
        /// Shared by every instance: counts Milan devices in other systems, excluding private
        /// devices, with no requirement that RD be enabled.
        /// </summary>
        private static readonly DevicesFilter _milanInOtherSystemsFilter = new()
        {
            DevicePrivateFilter = DevicePrivateFilter.ExcludePrivateDevices,
            IncludeMilanDevices = true,
            IncludeOnlyRdEnabledDevices = false
        };

        private readonly IControllerService _controllerService;

        private readonly IFilteredDevicesService _allOnlineDevicesService;
        private readonly IFilteredDevicesService _milanInOtherSystemsDevicesService;
        private readonly IMainAppStateService _mainAppStateService;
        private readonly INavigliDialogService _navigliDialogService;
        private readonly INavigationService _navigationService;
        private readonly IRedundantConnectionsService _redundantConnectionsService;
        private readonly IAppSettingsService _settingsService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILocalizationService _localizationService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IDeviceSystemService _deviceSystemService;

        private static readonly NLog.Logger _logger = AppLogger.Logger;

        private readonly ViewDevicesContainer _viewDevicesContainer;

        private readonly string _tabTitle;

        [ObservableProperty]
        private bool _isTabSelected;

        [ObservableProperty]
        private bool _isTabSelectable;

        [ObservableProperty]
        private bool _isTabVisible;

        [ObservableProperty]
        private bool _isFilteringFlyoutOpen;

        [ObservableProperty]
        private string _talkerFilterRaw;

        [ObservableProperty]
        private string _listenerFilterRaw;

        [ObservableProperty]
        private bool _hideNotConnectedDevices;

        private List<OverviewMainTabSorting> _sortingOptions;

        [ObservableProperty]
        private string _emptyContent;

        [ObservableProperty]
        private string _emptyContentNonMilan;

        [ObservableProperty]
        private ObservableCollection<ViewListener> _listeners;

        [ObservableProperty]
        private ObservableCollection<ViewTalker> _talkers;

        [ObservableProperty]
        private bool _sortingAscending;

        [ObservableProperty]
        private OverviewMainTabSorting _selectedSorting;

        [ObservableProperty]
        private int _nonMilanDevicesCount;

        [ObservableProperty]
        private bool _hasMilanDevicesInOtherSystems;

        private readonly ConnectionsMap _connectionsMap;

        [RelayCommand]
        private async Task ChangeStreamName(object streamDeviceId)
        {
            // The command parameter must be a DeviceId; any other type throws InvalidCastException
            // before the dialog opens.
            var deviceId = (DeviceId)streamDeviceId;
            await _navigliDialogService.OpenStreamRenameDialog(deviceId);
        }

        [RelayCommand]
        private async Task Identify(object deviceId) => await _controllerService.IdentifyDevice((DeviceId)deviceId);

        [RelayCommand]
        private void ShowTalkerStream(object viewSomethingData)
        {
            // Parameters of any other type are ignored silently, with neither analytics nor
            // navigation.
            if (viewSomethingData is ViewOutputStream viewOutputStream)
            {
                _analyticsService.ReportDeviceInteraction(DeviceAction2.ShowTalkerStream);
                _navigationService.Navigate(NavigationRequest
                    .From(this, null)
                    .ToTalkerStream(viewOutputStream.StreamId));
            }
        }

        [RelayCommand]
        private void ShowListenerStream(object viewSomethingData)
        {
            if (viewSomethingData is ViewInputStream viewInputStream)
            {
                _analyticsService.ReportDeviceInteraction(DeviceAction2.ShowListenerStream);
                _navigationService.Navigate(NavigationRequest
                    .From(this, null)
                    .ToListenerStream(viewInputStream.StreamId));
            }
        }

        [RelayCommand]
        private void ShowDevicesTab() => _navigationService.Navigate(NavigationRequest.From(this).ToDevicesTab());

        [RelayCommand]
        private async Task UpdateStreamBindings(OverviewMatrixElementClickedCommandArgs args)
        {
            ViewOutputStream talker = args.Talker;
            ViewInputStream listener = args.Listener;
            bool connect = args.Connect;

            string canDisconnectWarning = null;
            // The warning text is prepared only for disconnects of a redundant connection and only
            // when both streams are given; in every other case null is passed on and no checkbox
            // text is shown.
            if (!connect
                && talker != null && listener != null
                && _redundantConnectionsService.IsRedundantRedundantConnection(new ConnectionBase(talker.StreamId, listener.StreamId)))
            {
                canDisconnectWarning = _localizationService.RetrieveLocalizedRawString(LocalizationKeyNames.OverviewTab_RedundandBreakWarningCheckbox);
            }

            // Always false here, so the dialog branch below is reached whenever a Milan connection
            // is possible; it only becomes true after the user accepts the warning.
            bool confirmMilanNonMilan = false;
            // The mixed-network check runs for both connect and disconnect requests, so a
            // disconnect can also raise the warning dialog.
            bool milanOverAvb = await _redundantConnectionsService.IsMilanConnectionPossible(talker, listener);
            // The warning is raised only when at least one panel reports a non-Milan switch type;
            // panels without a type count as Milan.
            if (milanOverAvb && !confirmMilanNonMilan)
            {
                bool avbSwitchExists = false;
                List<ViewController?> controllers = _deviceSystemService.GetViewPanels();
                // The scan stops at the first non-Milan panel, so at most one AVB entry is logged
                // per request.
                foreach (ViewController viewController in controllers)
                {
                    // The list type allows null entries; skipping them keeps the BbtType access
                    // below from throwing.
                    if (viewController is null) continue;
                    if (viewController.BbtType is null)
                    {
                        _logger.Debug("Device has no aggr ID. Assuming milan.");
                        continue;
                    }
                    if (viewController.BbtType == BbtSwitchIdentifier.GenericMilan)
                    {
                        _logger.Debug($"Is Milan: {viewController.Name}.");
                        continue;
                    }
                    _logger.Debug($"Is AVB: {viewController.Name}, {viewController.BbtType.Id}.");
                    avbSwitchExists = true;
                    break;
                }
                if (avbSwitchExists)
                {
                    // Cancel aborts the whole request, so no connect or disconnect is sent and no
                    // analytics are reported.
                    if (await _navigliDialogService.ShowBbtMilanWarningAsNeeded() == ButtonResult.Cancel)
                    {
                        return;
                    }

                    confirmMilanNonMilan = true;
                }
            }

            // Analytics are reported only when the service reports success; a false result leaves
            // no trace here.
            if (await _redundantConnectionsService.CreateDisconnect(talker, listener, connect, canDisconnectWarning))
            {
                _analyticsService.ReportDeviceInteraction(DeviceAction2.UpdateStreamBindings);
            }
        }

        public OverviewMainTabViewModel(string tabNameKey, string sortingOptionTag, IControllerService controllerService, IFilteredDevicesService allOnlineDevicesService, IFilteredDevicesService milanInOtherSystemsDevicesService, IMainAppStateService mainAppStateService, INavigliDialogService navigliDialogService, INavigationService navigationService, IRedundantConnectionsService redundantConnectionsService, IAppSettingsService settingsService, IAnalyticsService analyticsService, ILocalizationService localizationService, IDispatcherService dispatcherService, IDeviceSystemService deviceSystemService)
        {
            _tabNameKey = tabNameKey;
            _sortingOptionTag = sortingOptionTag;
            _controllerService = controllerService;
            _allOnlineDevicesService = allOnlineDevicesService;
            _milanInOtherSystemsDevicesService = milanInOtherSystemsDevicesService;
            _mainAppStateService = mainAppStateService;
            _navigliDialogService = navigliDialogService;
            _navigationService = navigationService;
            _redundantConnectionsService = redundantConnectionsService;
            _settingsService = settingsService;
            _analyticsService = analyticsService;
            _localizationService = localizationService;
            _dispatcherService = dispatcherService;
            _deviceSystemService = deviceSystemService;
            _viewDevicesContainer = new ViewDevicesContainer();

            // Every option starts ascending; the first entry is the fallback when no sorting has
            // been selected.
            _sortingOptions = new List<OverviewMainTabSorting>()
            {
                new OverviewMainTabSorting { Localization = LocalizationKeys.NameAndSerial, Descending = false },
                new OverviewMainTabSorting { Localization = LocalizationKeys.NetworkAddress, Descending = false },
                new OverviewMainTabSorting { Localization = LocalizationKeys.RedundancyPartner, Descending = false },
                new OverviewMainTabSorting { Localization = LocalizationKeys.Registration, Descending = false },
                new OverviewMainTabSorting { Localization = LocalizationKeys.VendorModel, Descending = false },
            };
            _connectionsMap = new ConnectionsMap();
            // The handler stays subscribed for the lifetime of the service, which keeps this view
            // model reachable from it.
            _redundantConnectionsService.DevicesCollectionChanged += OnRedundantConnectionsDevicesCollectionChanged;
        }

        [RelayCommand]
        private void ClearListenerFilter() => ListenerFilterRaw = "";

        [RelayCommand]
        private void ClearTalkerFilter() => TalkerFilterRaw = "";

        [RelayCommand]
        private void TrimFilters()
        {
            string textA = ListenerFilterRaw;
            // A null filter is normalised to an empty string, so later filtering never receives
            // null.
            ListenerFilterRaw = textA?.Trim() ?? "";
            string textB = TalkerFilterRaw;
            TalkerFilterRaw = textB?.Trim() ?? "";
        }

        [RelayCommand]
        private void ExpandCollapse(HotKeyCommandArgs? hotkeyArg)
        {
            // The flag tells a hotkey trigger (argument present) apart from a button trigger
            // (null).
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.ExpandCollapse, hotkeyArg.HasValue);

            // Listeners come first; the lazy sequence is enumerated again by Any and by each loop,
            // so it reflects the collections as they are at that moment.
            IEnumerable<ViewDevice> enumerable = Listeners.Concat(Talkers);
            // If even one device is expanded, everything collapses; everything expands only when
            // all are already collapsed. Two expanded and three collapsed gives five collapsed.
            // With no devices, the expand loop runs over nothing.
            if (enumerable.Any(device => !device.Collapsed))
            {
                foreach (ViewDevice device in enumerable)
                {
                    device.Collapsed = true;
                }
                return;
            }
            foreach (ViewDevice device in enumerable)
            {
                device.Collapsed = false;
            }
        }

        [RelayCommand]
        private void HideNotConnected() => HideNotConnectedDevices = !HideNotConnectedDevices;

        [RelayCommand]
        private void SelectSortingOption()
        {
            // Keeps an existing choice and falls back to the first option only when none has been
            // selected, then rebuilds the lists with that sorting.
            SelectedSorting = SelectedSorting ?? _sortingOptions.First();
            UpdateTalkersAndListeners();
        }

        [RelayCommand]
        private void ChangeSortingOrder()
        {
            // Flipping the order rebuilds the lists right away instead of waiting for the next
            // device update.
            SortingAscending = !SortingAscending;
            UpdateTalkersAndListeners();
        }
    }
}
