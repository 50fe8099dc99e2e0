/*
 * Shows the overview tab: the talkers and listeners known to the redundant connections service
 * appear as two filtered, sorted lists next to a connection matrix. Every change to a filter, the
 * hide toggle, the sorting or a device name goes through UpdateTalkersAndListeners, which rebuilds
 * both collections from the service's current lists. Events from the service and the controller
 * are queued onto the UI thread before they touch the device container, ConnectionsMap or dialogs.
 * Commands rename streams, identify devices, navigate, toggle bindings from matrix clicks and show
 * an operation failed dialog when communication fails.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model.Analytics;
using Model.Controller;
using Model.SystemId;
using NLog;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;

namespace ViewModels.Overview
{
    public partial class OverviewMainTabViewModel : ObservableObject, IOverviewMainTabViewModel, IAppTab
    {
        private readonly string _tabNameKey;

        private readonly IControllerService _controllerService;

        private readonly IDevicesService _devicesService;
        private readonly IMainAppStateService _mainAppStateService;
        private readonly INavigliDialogService _navigliDialogService;
        private readonly INavigationService _navigationService;
        private readonly IRedundantConnectionsService _redundantConnectionsService;
        private readonly IAppSettingsService _settingsService;
        private readonly IAnalyticsService _analyticsService;
        private readonly ILocalizationService _localizationService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IDeviceSystemService _deviceSystemService;
        private readonly IDifferentClockDomainsDialogService _differentClockDomainsDialogService;

        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds the view objects for the service's devices, looked up per device during a rebuild
        /// and dropped by EntityId when the service reports removed devices.
        /// </summary>
        private readonly ViewDevicesContainer _viewDevicesContainer;

        private readonly string _tabTitle;

        [ObservableProperty]
        private bool _isTabSelected;

        [ObservableProperty]
        private bool _isTabSelectable = true;

        [ObservableProperty]
        private bool _isTabVisible = true;

        [ObservableProperty]
        private bool _isFilteringFlyoutOpen;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(TalkerFilterTrimmed))]
        private string _talkerFilterRaw;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(ListenerFilterTrimmed))]
        private string _listenerFilterRaw;

        [ObservableProperty]
        private bool _hideNotConnectedDevices;

        /// <summary>
        /// The list is fixed, so when no option is checked SelectSortingOption falls back to
        /// AlphabeticalSorting, the first entry.
        /// </summary>
        private List<OverviewMainTabSorting> _sortingOptions = [new AlphabeticalSorting(), new ModelAndTypeSorting(), new StreamNumberSorting()];

        [ObservableProperty]
        private string _emptyContent;

        [ObservableProperty]
        private string _emptyContentNonMilan;

        [ObservableProperty]
        private ObservableCollection<ViewListener> _listeners;

        [ObservableProperty]
        private ObservableCollection<ViewTalker> _talkers;

        /// <summary>
        /// Passed to the selected sorting's Compare on every rebuild, so a new direction shows up
        /// in the lists at the next rebuild.
        /// </summary>
        [ObservableProperty]
        private bool _sortingAscending;

        [ObservableProperty]
        private OverviewMainTabSorting _selectedSorting;

        [ObservableProperty]
        private int _nonMilanDevicesCount;

        [ObservableProperty]
        private bool _hasMilanDevicesInOtherSystems;

        /// <summary>
        /// Any talker or listener is there, before the filters.
        /// </summary>
        [ObservableProperty]
        private bool _isAnyDeviceAvailable;

        /// <summary>
        /// Devices are there, but the filters leave no talker and no listener.
        /// </summary>
        [ObservableProperty]
        private bool _areMockSourcesHidden;

        public IMainAppStateService Session => _mainAppStateService;

        public string TabName => _tabNameKey;

        /// <summary>
        /// The hint shown while there is no device at all.
        /// </summary>
        public string MissingDeviceType => _localizationService.RetrieveLocalizedRawString("OverviewMainTab_NoDevicesHint");

        /// <summary>
        /// The edited stream is the text box's data context; the rename goes to the device.
        /// </summary>
        [RelayCommand]
        private async Task ChangeStreamName(NameChangedCommandArgs args)
        {
            // Any other sender is ignored, and nothing is reported to analytics for it.
            if (args.Sender is not ViewStream stream)
            {
                return;
            }

            // Input streams and output streams go to different analytics reports, each with a
            // count of one. The report is sent before the rename is tried, so a failed rename is
            // reported too.
            if (stream is ViewInputStream)
            {
                _analyticsService.ReportInputStreamNameChanged(1, ApplicationPlaceAnalytics.OverviewTab);
            }
            else
            {
                _analyticsService.ReportOutputStreamNameChanged(1, ApplicationPlaceAnalytics.OverviewTab);
            }

            try
            {
                // A null name is sent as an empty string rather than skipped.
                await stream.ChangeName(args.Name ?? string.Empty);
            }
            catch (CommunicationException e)
            {
                // Only communication failures become a dialog. Any other exception leaves the
                // command unhandled.
                await _navigliDialogService.ShowDialog(builder => builder.UseOperationFailedDialogTemplate(e, false).Build());
            }
        }

        [RelayCommand]
        private async Task Identify(object device)
        {
            if (device is not ObservableDevice observableDevice)
            {
                return;
            }

            try
            {
                await observableDevice.Identify();
            }
            catch (CommunicationException e)
            {
                await _navigliDialogService.ShowDialog(builder => builder.UseOperationFailedDialogTemplate(e, false).Build());
            }

            // This runs after the try block, so the identify is reported whether it succeeded or
            // ended in the failure dialog.
            _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.OverviewTab, 1);
        }

        [RelayCommand]
        private void ShowListenerStream(object parameter)
        {
            // Only input streams lead to a listener stream page. Any other parameter does nothing.
            if (parameter is ViewInputStream viewInputStream)
            {
                _navigationService.Navigate(NavigationRequest
                    .From(this, null)
                    .ToListenerStream(viewInputStream.StreamId));
            }
        }

        [RelayCommand]
        private void ShowDevicesTab() => _navigationService.Navigate(NavigationRequest.From(this).ToDevicesTab());

        /// <summary>
        /// A click on the matrix connects the clicked streams, or disconnects them when they are
        /// connected already.
        /// </summary>
        [RelayCommand]
        private Task UpdateStreamBindings(OverviewMatrixElementClickedCommandArgs args) => HandleMatrixElementClicked(args);

        [RelayCommand]
        private void TrimFilters()
        {
            // A null filter becomes an empty string. Each setter raises its change handler only
            // when the trimmed value differs, so this rebuilds the lists at most twice and not at
            // all when both filters were already trimmed.
            ListenerFilterRaw = ListenerFilterRaw?.Trim() ?? "";
            TalkerFilterRaw = TalkerFilterRaw?.Trim() ?? "";
        }

        [RelayCommand]
        private void OpenFilterDialog(HotKeyCommandArgs? hotkeyArg)
        {
            // HasValue tells a hotkey call apart from a call made without hotkey arguments.
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Overview_Filter, hotkeyArg.HasValue);
            IsFilteringFlyoutOpen = true;
        }

        [RelayCommand]
        private void ExpandCollapse(HotKeyCommandArgs? hotkeyArg)
        {
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Overview_ExpandCollapse, hotkeyArg.HasValue);

            // This lazy sequence reads the current collections each time it is enumerated. It is
            // enumerated up to twice below.
            IEnumerable<ViewDevice> enumerable = Listeners.Concat<ViewDevice>(Talkers);
            // If even one device is expanded, all of them collapse. Otherwise all of them expand.
            // For example, with three devices and one expanded, the first call collapses all three
            // and the next call expands all three.
            if (enumerable.Any(device => device.IsExpanded))
            {
                foreach (ViewDevice device in enumerable)
                {
                    device.IsExpanded = false;
                }
                return;
            }
            foreach (ViewDevice device in enumerable)
            {
                device.IsExpanded = true;
            }
        }

        [RelayCommand]
        private void HideNotConnected() => HideNotConnectedDevices = !HideNotConnectedDevices;

        [RelayCommand]
        private void SelectSortingOption()
        {
            // Takes the option that the user checked and falls back to the first option only when
            // none has been selected, then rebuilds the lists with that sorting.
            SelectedSorting = _sortingOptions.FirstOrDefault(option => option.IsSelected) ?? _sortingOptions.First();
            UpdateTalkersAndListeners();
        }

        /// <summary>
        /// These handlers run on every change of the filter text, so each keystroke rebuilds both
        /// lists.
        /// </summary>
        partial void OnTalkerFilterRawChanged(string value) => UpdateTalkersAndListeners();

        partial void OnListenerFilterRawChanged(string value) => UpdateTalkersAndListeners();

        partial void OnHideNotConnectedDevicesChanged(bool value) => UpdateTalkersAndListeners();

        /// <summary>
        /// The connections reach the map on the UI thread, where the matrix reads it; a bind
        /// that joins devices of different clock domains brings up that warning.
        /// </summary>
        private void SetupRedundantConnectionsService_Listeners()
        {
            _redundantConnectionsService.DevicesCollectionChanged += OnRedundantConnectionsDevicesCollectionChanged;
            // Adding the handler replays the connections that the service found before.
            _redundantConnectionsService.ConnectionsChanged += (sender, e) =>
                _dispatcherService.EnqueueOnUiThread(() => ConnectionsMap.OnRedundantConnectionsListChanged(sender!, e));
            // The preview bind handler reacts only to canceled binds.
            _controllerService.PreviewBind += OnControllerPreviewBind;
        }

        private void OnControllerPreviewBind(object? sender, PreviewBindEventArgs e)
        {
            if (e.IsCanceled)
            {
                // The dialog is queued onto the UI thread instead of being shown from the event's
                // thread. TryShowDialog decides whether it actually appears.
                _dispatcherService.EnqueueOnUiThread(() => _differentClockDomainsDialogService.TryShowDialog());
            }
        }

        private void OnRedundantConnectionsDevicesCollectionChanged(object? sender, RedundantConnectionsDeviceListChangedEventArgs e)
        {
            _dispatcherService.EnqueueOnUiThread(() =>
            {
                // Cached view objects of removed devices are dropped by EntityId before the
                // rebuild, which then takes devices only from the service's current lists.
                _viewDevicesContainer.RemoveTalkers(e.RemovedTalkers.Select(device => device.EntityId));
                _viewDevicesContainer.RemoveListeners(e.RemovedListeners.Select(device => device.EntityId));
                UpdateTalkersAndListeners();
            });
        }

        /// <summary>
        /// The matrix is drawn again from the map; with not connected devices hidden, the lists
        /// change too.
        /// </summary>
        private void OnConnectionsMapStateChanged(object? sender, EventArgs e)
        {
            // Raising the change for the same ConnectionsMap instance makes the bindings read the
            // map again.
            OnPropertyChanged(nameof(ConnectionsMap));
            // Connection state changes list membership only while not connected devices are
            // hidden, so otherwise the rebuild is skipped.
            if (HideNotConnectedDevices)
            {
                UpdateTalkersAndListeners();
            }
        }

        /// <summary>
        /// A renamed device may take another place in the sorted lists.
        /// </summary>
        private void ViewDevicePropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Other property changes on a device do not affect order or filtering, so they do not
            // trigger a rebuild.
            if (e.PropertyName == nameof(ObservableDevice.Name))
            {
                UpdateTalkersAndListeners();
            }
        }

        /// <summary>
        /// Builds both lists from the service's talkers and listeners: filtered by name (the
        /// device's or one of its streams'), without the not connected devices when they are
        /// hidden, and sorted by the selected option.
        /// </summary>
        private void UpdateTalkersAndListeners()
        {
            // The same comparison, built once from the selected option and direction, sorts both
            // lists.
            Comparison<ViewDevice> comparison = SelectedSorting.Compare(SortingAscending);

            List<ViewTalker> talkers = _redundantConnectionsService.Talkers
                .Select(_viewDevicesContainer.GetOrCreateViewTalker)
                .Where(talker => MatchesFilter(talker, TalkerFilterTrimmed)
                                 && (!HideNotConnectedDevices || ConnectionsMap.TalkerIsConnected(talker)))
                .ToList();
            // List.Sort is not stable, so devices that compare equal may change order between
            // rebuilds.
            talkers.Sort(comparison);

            List<ViewListener> listeners = _redundantConnectionsService.Listeners
                .Select(_viewDevicesContainer.GetOrCreateViewListener)
                .Where(listener => MatchesFilter(listener, ListenerFilterTrimmed)
                                   && (!HideNotConnectedDevices || ConnectionsMap.ListenerIsConnected(listener)))
                .ToList();
            listeners.Sort(comparison);

            // Fresh collections replace the old ones instead of being edited in place, so bindings
            // see a property change for Talkers and Listeners.
            Talkers = new ObservableCollection<ViewTalker>(talkers);
            Listeners = new ObservableCollection<ViewListener>(listeners);
            // These counts use only the filtered talkers. Listeners and filtered-out talkers are
            // not counted.
            NonMilanDevicesCount = talkers.Count(talker => !talker.IsMilan);
            HasMilanDevicesInOtherSystems = talkers.Any(talker => talker.IsMilan && talker.IsFromDifferentSystem);
            // This uses the unfiltered service lists, so it stays true while a filter hides
            // everything.
            IsAnyDeviceAvailable = _redundantConnectionsService.Talkers.Count > 0 || _redundantConnectionsService.Listeners.Count > 0;
            // For example, with five talkers, no listeners and a filter that matches none of them,
            // IsAnyDeviceAvailable is true and this is true. With no devices at all, both are
            // false.
            AreMockSourcesHidden = IsAnyDeviceAvailable && talkers.Count == 0 && listeners.Count == 0;
        }

        /// <summary>
        /// An empty filter matches every device. Otherwise the filter must appear, ignoring case,
        /// in the device name or in the current name of any of its streams. For example, "mix"
        /// matches a device named "Main Mixer" or one with a stream named "MIX L". A null device
        /// name counts only through its streams.
        /// </summary>
        private static bool MatchesFilter(ViewDevice device, string? filter) =>
            string.IsNullOrEmpty(filter)
            || device.Name?.Contains(filter, StringComparison.OrdinalIgnoreCase) == true
            || device.ViewStreams.Any(stream => stream.CurrentName.Contains(filter, StringComparison.OrdinalIgnoreCase));
    }
}
