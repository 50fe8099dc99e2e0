using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using Model.Analytics;
using NLog;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using Model.DynamicMappings;
using Model.SystemId;
using ViewModels.Controls.Factories;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Utils;
using Model.Utils;

namespace ViewModels.ChannelBasedRouting;
public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    private static readonly string _tabNameKey = LocalizationKeys.CHANNELBASED;

    private static readonly int _maxDataTableColumnIndex = 14;
    private readonly IDevicesService _devicesService;
    private readonly IRedundantConnectionsService _redundantConnectionsService;
    private readonly IDynamicMappingsService _dynamicMappingsService;
    private readonly IControllerService _controllerService;
    private readonly IDispatcherService _dispatcherService;
    private readonly IChannelRoutingViewModel _channelRoutingVM;
    private readonly ISelectionGroupsService _selectionGroupsService;
    private readonly IAnalyticsService _analyticsService;
    private readonly IAppSettingsService _settingsService;
    private readonly IMainAppStateService _mainAppStateService;
    private readonly IDeviceSystemService _deviceSystemService;
    private readonly ILocalizationService _localizationService;
    private readonly INavigationService _navigationService;
    private readonly INavigliDialogService _navigliDialogService;
    private readonly ITeachingTipsService _teachingTipsService;
    private readonly IConnectionsStatusViewModelFactory _connectionsStatusVMFactory;
    private readonly IFilteredDevicesService _onlineNonMilanDevicesService;
    private readonly IFilteredDevicesService _milanInOtherSystemsDevicesService;
    private readonly string _tabName;

    [ObservableProperty]
    private bool _isTabSelected;
    [ObservableProperty]
    private bool _isTabSelectable;

    [ObservableProperty]
    private bool _isTabVisible;

    [ObservableProperty]
    private bool _isProcessing;

    [ObservableProperty]
    private bool _isRoutingOpen;

    [ObservableProperty]
    private string _emptyContent;

    [ObservableProperty]
    private string _emptyContentNonMilan;

    [ObservableProperty]
    private int _nonMilanDevicesCount;

    [ObservableProperty]
    private bool _hasMilanDevicesInOtherSystems;

    [ObservableProperty]
    private bool _isAddSelectionGroupFlyoutOpen;

    [ObservableProperty]
    private IDeviceSelectionGroup? _selectedGroup;

    [ObservableProperty]
    private bool _isRemoveSelectionGroupFlyoutOpen;


    private readonly ObservableCollection<IDeviceSelectionGroup> _selectionGroups;
    public IReadOnlyList<IDeviceSelectionGroup> SelectionGroups => _selectionGroups;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IsValidNewSelectionGroupName))]
    [NotifyCanExecuteChangedFor(nameof(AddSelectionGroupCommand))]
    private string? _newSelectionGroupName;

    [ObservableProperty]
    private bool _teachingTipRoutingListenersSelectionGroupsIsVisible;

    [ObservableProperty]
    private bool _isFilterOpen;

    #region Talkers

    [ObservableProperty]
    private int _talkersSortColumnIndex;

    [ObservableProperty]
    private ListSortDirection _talkerColumnSortDirection;

    [ObservableProperty]
    private NavigliObservableCollection<ObservableDevice> _talkers;

    [ObservableProperty]
    private NavigliObservableCollection<ObservableDevice> _filteredTalkers;

    [ObservableProperty]
    private string? _talkersNameFilter;

    [ObservableProperty]
    private string? _talkersVendorAndTypeFilter;

    [ObservableProperty]
    private ObservableDevice? _selectedTalker;

    [ObservableProperty]
    private ObservableDevice? _enlightenedTalker;

    #endregion Talkers

    #region Listeners

    [ObservableProperty]
    private int _listenersSortColumnIndex;

    [ObservableProperty]
    private ListSortDirection _listenerColumnSortDirection;

    [ObservableProperty]
    private NavigliObservableCollection<ObservableCBRListener> _listeners;

    [ObservableProperty]
    private NavigliObservableCollection<ObservableCBRListener> _filteredListeners;

    [ObservableProperty]
    private string? _listenersNameFilter;

    [ObservableProperty]
    private string? _listenersVendorAndTypeFilter;

    [ObservableProperty]
    private ObservableCBRListener? _enlightenedListener;

    private readonly NavigliObservableCollection<ObservableCBRListener> _selectedListeners;

    #endregion Listeners

    [ObservableProperty]
    private NavigliObservableCollection<ConnectionData> _connections;

    [ObservableProperty]
    private NavigliObservableCollection<ConnectionData> _headerConnections;

    /// <summary>
    /// Holds the last copied device's socket connections for switching destinations
    /// </summary>
    private DeviceConnectionsSnapshot? _copiedDeviceConnectionSnapshot;

    [ObservableProperty]
    private bool _canPasteConnections;

    [ObservableProperty]
    private string _pasteConnectionsToolTip;

    [RelayCommand]
    private void ToggleRoutingOpen(HotKeyCommandArgs? hotKeyArgs)
    {
        // Routing toggles only while the tab is visible.
        if (IsTabVisible)
            IsRoutingOpen = !IsRoutingOpen;
    }

    [RelayCommand]
    private void ToggleFilterOpen(HotKeyCommandArgs? hotKeyArgs)
    {
        IsFilterOpen = !IsFilterOpen;
    }

    [RelayCommand]
    private void ToggleIsAddSelectionGroupFlyoutOpenHotKey(HotKeyCommandArgs? hotKeyArgs)
    {
        // The hotkey acts only on the selected tab. Opening the add flyout clears the previous
        // name and closes the remove flyout, so the two flyouts are never open together.
        if (IsTabSelected)
        {
            if (IsAddSelectionGroupFlyoutOpen)
            {
                IsAddSelectionGroupFlyoutOpen = false;
            }
            else
            {
                NewSelectionGroupName = null;
                IsRemoveSelectionGroupFlyoutOpen = false;
                IsAddSelectionGroupFlyoutOpen = true;
            }
        }
    }

    [RelayCommand(CanExecute = "CanInteract")]
    private void AddSelectionGroup()
    {
        try
        {
            IsProcessing = true;

            // An invalid name closes the flyout without adding anything.
            if (IsValidNewSelectionGroupName)
            {
                _selectionGroupsService.AddSelectionGroup(NewSelectionGroupName);

                UpdateSelectionGroups();
            }

            IsAddSelectionGroupFlyoutOpen = false;
        }
        finally
        {
            IsProcessing = false;
        }
    }

    [RelayCommand(CanExecute = "CanInteract")]
    private void RemoveSelectionGroup()
    {
        try
        {
            IsProcessing = true;

            // With no group selected, the remove flyout stays open. IsProcessing is still cleared
            // by finally.
            if (SelectedGroup is null) return;

            _selectionGroupsService.RemoveSelectionGroup(SelectedGroup);

            UpdateSelectionGroups();
            IsRemoveSelectionGroupFlyoutOpen = false;
        }
        finally
        {
            IsProcessing = false;
        }
    }

    [RelayCommand]
    private void ShowDevicesTab()
    {
        var args = new NavigationRequestedEventArgs(this, LocalizationKeys.DEVICES, loadRemainingScreensAfterStartup: false);
        _navigationService.NavigateTo(args);
    }

    [RelayCommand]
    private void TeachingTipRoutingListenersSelectionGroupsRemindLater()
    {
        TeachingTipRoutingListenersSelectionGroupsIsVisible = false;
    }

    [RelayCommand]
    private void TeachingTipRoutingListenersSelectionGroupsAccept()
    {
        TeachingTipRoutingListenersSelectionGroupsIsVisible = false;
        // Accepting the tip records it as shown. Remind-later only hides it, so it can appear
        // again.
        _settingsService.SetTeachingTipShown(_settingsService.Settings.Id, IAppSettings.TeachingTips.ROUTING_LISTENERS_SELECTION_GROUPS_CHANNEL_BASED);
    }

    [RelayCommand]
    private void SortTalkers(int columnIndex)
    {
        // Clicking the active column flips its direction. Clicking any other column switches to it
        // and applies that collection's default direction.
        if (TalkersSortColumnIndex == columnIndex)
        {
            // toggle existing order
            TalkerColumnSortDirection = TalkerColumnSortDirection is ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
        }
        else
        {
            // apply default sort direction for column
            TalkersSortColumnIndex = columnIndex;
            // When both column and direction change, this raises a second Changed callback, so the
            // settings save and the list update run twice.
            TalkerColumnSortDirection = Talkers.DefaultSortDirection;
        }
    }

    [RelayCommand]
    private void SortListeners(int columnIndex)
    {
        if (ListenersSortColumnIndex == columnIndex)
        {
            // toggle existing order
            ListenerColumnSortDirection = ListenerColumnSortDirection is ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
        }
        else
        {
            // apply default sort direction for column
            ListenersSortColumnIndex = columnIndex;
            ListenerColumnSortDirection = Listeners.DefaultSortDirection;
        }
    }

    /// <summary>
    /// Builds a new sorted list and never reorders originalList. Known devices always come first,
    /// then devices are ordered by Name when columnIndex is 0 and by VendorAndType for any other
    /// index. For example, with Descending on column 0, known devices "Amp 10" and "Amp 2" come out
    /// as "Amp 10", "Amp 2", and every unknown device follows them, whatever its name.
    /// </summary>
    private List<T> CreateSortedCopyForDevices<T>(IList<T> originalList, int columnIndex, ListSortDirection direction)
        where T : ObservableDevice
    {
        // known devices have priority over name and vendor/type
        IOrderedEnumerable<T> ordered = originalList.OrderByDescending(i => i.IsKnown);

        if (direction is ListSortDirection.Descending)
        {
            // Only the secondary key follows the chosen direction; the IsKnown ordering stays
            // descending in both branches.
            ordered = columnIndex == 0
                ? ordered.ThenByDescending(l => l.Name, Comparers.NaturalSortComparer)
                : ordered.ThenByDescending(l => l.VendorAndType, Comparers.NaturalSortComparer);
            return ordered.ToList();
        }

        ordered = columnIndex == 0
            ? ordered.ThenBy(l => l.Name, Comparers.NaturalSortComparer)
            : ordered.ThenBy(l => l.VendorAndType, Comparers.NaturalSortComparer);
        return ordered.ToList();
    }

    /// <summary>
    /// Sorting is persisted on every change of column or direction. Both values are read back from
    /// the properties, so the saved option always holds the current pair.
    /// </summary>
    partial void OnTalkersSortColumnIndexChanged(int value)
    {
        _settingsService.SetChannelBasedOverviewTalkersSortingSettings(new SortColumnOption(TalkersSortColumnIndex, TalkerColumnSortDirection));

        UpdateFilteredTalkers();
        ReportTalkersSortingChanged();
    }

    partial void OnTalkerColumnSortDirectionChanged(ListSortDirection value)
    {
        _settingsService.SetChannelBasedOverviewTalkersSortingSettings(new SortColumnOption(TalkersSortColumnIndex, TalkerColumnSortDirection));

        UpdateFilteredTalkers();
        ReportTalkersSortingChanged();
    }

    /// <summary>
    /// Unhooks the outgoing collection before the swap, so replaced collections never keep raising
    /// events into this view-model.
    /// </summary>
    partial void OnFilteredTalkersChanging(NavigliObservableCollection<ObservableDevice> value)
    {
        if (value is not null)
        {
            value.CollectionChanged -= OnFilteredTalkersCollectionChanged;
        }
    }

    /// <summary>
    /// The new collection is hooked and then reset, so bound views rebuild from its current
    /// contents. The placeholder is updated after the reset so it reflects the new count.
    /// </summary>
    partial void OnFilteredTalkersChanged(NavigliObservableCollection<ObservableDevice> value)
    {
        value.CollectionChanged += OnFilteredTalkersCollectionChanged;
        value.NotifyCollectionReset();

        DisplayTalkersPlaceholderContent();
    }

    /// <summary>
    /// When talker routing is filtered, events are already batched. Ending and reopening the batch
    /// flushes the pending changes before the list is rebuilt for the new filter text.
    /// </summary>
    partial void OnTalkersNameFilterChanged(string? value)
    {
        // reset evently, so it is reset after replacing with negative list entries
        if (IsTalkerRoutingFiltered)
        {
            FilteredTalkers.EndBatchChangeEvents();
            FilteredTalkers.BeginBatchChangeEvents();
        }

        UpdateFilteredTalkers();
    }

    partial void OnTalkersVendorAndTypeFilterChanged(string? value)
    {
        UpdateFilteredTalkers();
    }

    partial void OnListenersSortColumnIndexChanged(int value)
    {
        _settingsService.SetChannelBasedOverviewListenersSortingSettings(new SortColumnOption(ListenersSortColumnIndex, ListenerColumnSortDirection));

        UpdateFilteredListeners();
        ReportListenersSortingChanged();
    }

    partial void OnListenerColumnSortDirectionChanged(ListSortDirection value)
    {
        _settingsService.SetChannelBasedOverviewListenersSortingSettings(new SortColumnOption(ListenersSortColumnIndex, ListenerColumnSortDirection));

        UpdateFilteredListeners();
        ReportListenersSortingChanged();
    }

    partial void OnFilteredListenersChanging(NavigliObservableCollection<ObservableCBRListener> value)
    {
        if (value is not null)
        {
            value.CollectionChanged -= OnFilteredListenersCollectionChanged;
        }
    }

    partial void OnFilteredListenersChanged(NavigliObservableCollection<ObservableCBRListener> value)
    {
        value.CollectionChanged += OnFilteredListenersCollectionChanged;
        value.NotifyCollectionReset();

        DisplayListenersPlaceholderContent();
    }

    /// <summary>
    /// Same flush as for talkers, but a filter on known listeners also counts as an active batch
    /// here.
    /// </summary>
    partial void OnListenersNameFilterChanged(string? value)
    {
        // reset evently, so it is reset after replacing with negative list entries
        if (IsListenerRoutingFiltered || IsKnownListenersRoutingFiltered)
        {
            FilteredListeners.EndBatchChangeEvents();
            FilteredListeners.BeginBatchChangeEvents();
        }

        UpdateFilteredListeners();
    }

    partial void OnListenersVendorAndTypeFilterChanged(string? value)
    {
        UpdateFilteredListeners();
    }

    /// <summary>
    /// Raises change notifications for the computed selection-group properties, then refilters both
    /// lists, since groups affect what is shown.
    /// </summary>
    private void UpdateSelectionGroups()
    {
        // trigger update of computation properties
        OnPropertyChanged(nameof(CanCreateSelectionGroup));
        OnPropertyChanged(nameof(IsSelectionGroupRoutingEnabled));
        OnPropertyChanged(nameof(IsSelectionGroupRoutingGroupedByName));

        UpdateFilteredTalkers();
        UpdateFilteredListeners();
    }

    [RelayCommand]
    private void ClearListenerSelection() => EnlightenedListener = null;

    [RelayCommand]
    private void ClearTalkerSelection() => EnlightenedTalker = null;

    [RelayCommand]
    private void EnlightenTalker(ObservableDevice talker)
    {

        // A device that is already selected is never enlightened.
        if (!TalkerSelection.IsSelected(talker))
            EnlightenedTalker = talker;
    }

    [RelayCommand]
    private void EnlightenListener(ObservableCBRListener listener)
    {
        if (!ListenerSelection.IsSelected(listener))
            EnlightenedListener = listener;
    }

    [RelayCommand]
    private void OpenRouting()
    {
        IsRoutingOpen = true;
    }

    [RelayCommand]
    private void CloseRouting()
    {
        IsRoutingOpen = false;
    }

    [RelayCommand]
    private async Task Identify(object? source)
    {
        try
        {
            IsProcessing = true;

            // Gathers devices from the clicked source, the selection on the opposite side, and the
            // enlightened devices. It runs Distinct so a device reached through several of these
            // is identified only once. Null enlightened entries are handled by ConcatSelfIfNull.
            var devices =
                IsListenerSelection
                    ? GetSelectedDevicesFromSource(source).Concat(SelectedTalkers).ConcatSelfIfNull(EnlightenedListener).ConcatSelfIfNull(EnlightenedTalker).Distinct()
                    : GetSelectedDevicesFromSource(source).Concat(SelectedListeners).ConcatSelfIfNull(EnlightenedTalker).ConcatSelfIfNull(EnlightenedListener).Distinct();

            // Identify commands are sent in parallel off the UI thread. IsProcessing stays true
            // until every send returns, because the finally block runs after the await.
            await Task.Run(() =>
            {
                devices.AsParallel()
                    .ForAll(l => l.SendIdentifyCommand());
            });
        }
        finally
        {
            IsProcessing = false;
        }
    }

    #region context menu

    [RelayCommand]
    private void ListenerContextMenuOpened()
    {
        // The menu is rebuilt from scratch every time it opens, so enabled states reflect the
        // selection and paste state at that moment.
        var items = _channelRoutingVM.ListenerRouting;

        items.ClearMenuItems();

        items.AddMenuItem(new Utils.MenuItem(_localizationService.ResolveCopyPasteMenuItemLocalization(CopyPasteActionType.COPY), CopyDeviceConnectionsCommand, SelectedListener));
        // Paste is enabled only when something was copied and connections can be controlled. The
        // tooltip names the copied source device.
        items.AddMenuItem(new Utils.MenuItem(_localizationService.ResolveCopyPasteMenuItemLocalization(CopyPasteActionType.PASTE), PasteDeviceConnectionsCommand, SelectedListener) { IsEnabled = CanPasteConnections && _redundantConnectionsService.CanControlConnections(), Button = CanPasteConnections ? PasteConnectionsToolTip : null });
        items.AddMenuSeparator();
        items.AddMenuItem(IsLeafSelection ?
            new Utils.MenuItem(_localizationService[LocalizationKeys.DISABLE_ROUTING], ToggleDeviceRoutingCommand)
            : new Utils.MenuItem(_localizationService[LocalizationKeys.ENABLE_ROUTING], ToggleDeviceRoutingCommand));
        items.AddMenuItem(new Utils.MenuItem(_localizationService[LocalizationKeys.REMOVE_UNRESPONSIVE_CONNECTIONS], RemoveDeadConnectionsCommand, SelectedListeners));
        items.AddMenuSeparator();
        items.AddMenuItem(new Utils.MenuItem(_localizationService[LocalizationKeys.IDENTIFY_DEVICE], IdentifyCommand, SelectedListeners, []));

        // Group entries appear only when at least one selection group exists.
        if (_channelRoutingVM.SelectionGroupGroups.Any())
        {
            items.AddMenuSeparator();
            items.AddMenuItem(new Utils.MenuItem(_localizationService[LocalizationKeys.ADD_TO_GROUP]) { IsEnabled = IsLeafSelection && IsSelectionGroupRoutingEnabled && CanCreateSelectionGroup });
            items.AddMenuItem(new Utils.MenuItem(_localizationService[LocalizationKeys.REMOVE_FROM_GROUP]) { IsEnabled = IsLeafSelection });
        }
    }

    [RelayCommand]
    private void CopyDeviceConnections(ObservableCBRListener listener)
    {
        // The snapshot is taken at copy time. Later changes on the source listener are not
        // reflected when it is pasted.
        _copiedDeviceConnectionSnapshot = new DeviceConnectionsSnapshot(listener);
        CanPasteConnections = true;
        PasteConnectionsToolTip = _localizationService.ResolveCopyPasteMenuItemLocalizationWithAppendix(CopyPasteActionType.PASTE, _copiedDeviceConnectionSnapshot.SourceDevice.Device.Name);
    }

    [RelayCommand(CanExecute = nameof(CanPasteConnections))]
    private async Task PasteDeviceConnections()
    {
        try
        {
            IsProcessing = true;

            // The early return still passes through finally, so IsProcessing is always cleared.
            // Pasting needs both a copied snapshot and permission to control connections.
            if (_copiedDeviceConnectionSnapshot is null || !_redundantConnectionsService.CanControlConnections()) return;
            await Task.Run(() =>
            {
                // Only the first error is shown, briefly, as a teaching tip. Any other errors are
                // dropped.
                var errors = _copiedDeviceConnectionSnapshot.ApplyTo(SelectedListeners);

                if (errors.Any())
                {
                    var failureText = _localizationService.ResolveCopyPasteFailureReasonLocalization(errors[0].Error);
                    _teachingTipsService.ShowTeachingTipForOneSecond(failureText);
                }
            });
        }
        finally
        {
            IsProcessing = false;
        }
    }

    #endregion context menu

    public void OnNavigation(NavigationRequestedEventArgs args)
    {
        // A drag of listeners from the header within the channel-based tabs only triggers
        // validation and never reloads the tab.
        if (args is {
            Tab: ListeningViewChannelBasedViewModel or ChannelBasedRoutingMainTabViewModel,
            ControlTelemetryType: HeaderControlTelemetryType.Header,
                DragState: DragSoutce.Listeners
        })
        {
            ValidateHasNoConnectionsFromHeader();
            return;
        }

        // Reloads only when the navigation comes from the header toward a different target while
        // this tab is visible.
        if (args.Target == _tabNameKey || args.ControlTelemetryType != HeaderControlTelemetryType.Header || !IsTabVisible)
            return;

        // Keeps the page transparent until loading finishes. The load is fire-and-forget, so its
        // exceptions are not observed here.
        _navigationService.KeepTransparentUntilPageLoaded();
        _ = LoadOrUpdateAsync();
    }

    #region Message receiver

    private void OnRedundantConnectionsDeviceListChanged(RedundantConnectionsDeviceListChangedEventArgs e)
    {
        // Device list events can arrive off the UI thread. All collection updates are marshalled
        // onto the UI thread.
        _dispatcherService.EnqueueOnUiThread(() =>
        {
            bool hasTalkerConnections = e.CbrEvents.TryGetValue(RoutingReceiverType.Talker, out var _);
            bool hasListenerConnections = e.CbrEvents.TryGetValue(RoutingReceiverType.Listener, out var _);

            // Events with no channel-based talker or listener entries are ignored entirely.
            if (!hasTalkerConnections && !hasListenerConnections)
                return;

            if (hasTalkerConnections)
            {
                // Replaces the whole collection instead of editing it. This fires
                // OnFilteredTalkersChanging and OnFilteredTalkersChanged only if the filtered list
                // is derived from it elsewhere.
                Talkers = _channelRoutingVM.Talkers.ToNavigliObservableCollection();
            }

            if (hasListenerConnections)
            {
                Listeners = _channelRoutingVM.Listeners.ToNavigliObservableCollection();
            }

            // Both selections are marked for a count refresh, even when only one side changed.
            UpdateListenerRoutingIssues();
            (TalkerSelection.IsFilteredCountUpdateRequired, ListenerSelection.IsFilteredCountUpdateRequired) = (true, true);

            // Tells enlightened connections that pending device tasks have finished, now that
            // fresh device lists are in place.
            foreach (var enlightened in EnlightenedListenerConnections)
            {
                enlightened.DmpTasksFinished();
            }
            foreach (var enlightened in EnlightenedTalkerConnections)
            {
                enlightened.DmpTasksFinished();
            }
        });
    }

    #endregion Message receiver

    /// <summary>
    /// The header always shares the same collection instance as Connections.
    /// </summary>
    partial void OnConnectionsChanged(NavigliObservableCollection<ConnectionData> value)
    {
        HeaderConnections = Connections;
    }

    private void OnMainAppStateChanged(MainAppState mainAppState)
    {
        // Pushes the device-system state only when it differs, which avoids redundant change
        // notifications on the routing view-model.
        var isDS = DeviceSystem is not null;
        if (_channelRoutingVM.IsDs != isDS)
        {
            _channelRoutingVM.IsDs = isDS;
        }

        // If the app connects while this tab is hidden, the routing hint is marked as shown
        // without being displayed.
        if (mainAppState == MainAppState.Connecting && !IsTabVisible && !_settingsService.ChannelRoutingHintHasBeenShown)
        {
            _settingsService.ChannelRoutingHintHasBeenShown = true;
        }
    }

    /// <summary>
    /// Syncs the filter flag only on a difference, for the same reason.
    /// </summary>
    private void UpdateRoutingFilterState()
    {
        if (_channelRoutingVM.IsRoutingFiltered != IsRoutingFiltered)
        {
            _channelRoutingVM.IsRoutingFiltered = IsRoutingFiltered;
        }
    }

    private void OnKnownListenersFilterChanged(bool e) => OnPropertyChanged(nameof(IsKnownListenersRoutingFiltered));

    #region Tap Switche

    /// <summary>
    /// Reapplies the listener selection when the tab becomes selected, so the routing state follows
    /// the current selection.
    /// </summary>
    partial void OnIsTabSelectedChanged(bool isSelected)
    {
        if (isSelected)
        {
            Listeners_SelectionChanged(SelectedListeners);
        }
    }

    #endregion Tap Switche
}
