/*
 * Drives a tab that routes channels between talker and listener devices. It covers filtered and
 * sortable device lists, listener selection groups, copying one listener's connections onto
 * others, identify requests and navigation to related channels. Changes to filter or sort
 * properties reach the generated partial `On…Changed` hooks. Those hooks save the sort choice
 * through the settings service and rebuild the filtered lists. `_selectedListeners` is the
 * listener selection shared by group creation, identify, paste and enlightening. Commands that do
 * real work set `IsProcessing` for their duration inside try/finally.
 */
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
using ViewModels.Teaching;
using Model.Utils;

namespace ViewModels.ChannelBasedRouting;
public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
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


    /// <summary>
    /// Backing store for `SelectionGroups`, which exposes the same instance typed as
    /// `IReadOnlyList` so bindings can observe changes but callers get no add or remove members.
    /// </summary>
    private readonly ObservableCollection<IDeviceSelectionGroup> _selectionGroups;
    public IReadOnlyList<IDeviceSelectionGroup> SelectionGroups => _selectionGroups;

    /// <summary>
    /// Every edit of the name re-raises `IsValidNewSelectionGroupName` and re-queries
    /// `AddSelectionGroupCommand`'s CanExecute, so the add button tracks the text as it is typed.
    /// </summary>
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

    /// <summary>
    /// Set by `EnlightenTalker` only for a talker other than `SelectedTalker`, and cleared by
    /// `ClearTalkerSelection`; `Identify` also includes it.
    /// </summary>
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

    /// <summary>
    /// The listeners currently selected; new selection groups are built from them,
    /// `EnlightenListener` skips them, and `Identify` and `PasteDeviceConnections` act on them.
    /// </summary>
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

    /// <summary>
    /// Becomes true on the first copy and nothing here sets it back, so once anything is copied the
    /// paste command stays enabled.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(PasteDeviceConnectionsCommand))]
    private bool _canPasteConnections;

    /// <summary>
    /// Shows the name of the listener whose connections were last copied.
    /// </summary>
    [ObservableProperty]
    private string _pasteConnectionsToolTip;

    [RelayCommand]
    private void ToggleRoutingOpen(HotKeyCommandArgs? hotKeyArgs)
    {
        // The hotkey only has an effect while the tab is visible, so a hidden tab's routing panel
        // is not toggled; the hotkey arguments are not read.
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
        // Acts only on the selected tab. Pressing the hotkey again closes an open flyout. Opening
        // it first clears the name and closes the remove flyout, so at most one of the two flyouts
        // is open from this path.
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

    /// <summary>
    /// The flyout closes even when the name is invalid. If `CreateGroup` throws, the finally block
    /// still clears `IsProcessing` but the flyout stays open.
    /// </summary>
    [RelayCommand(CanExecute = "CanInteract")]
    private void AddSelectionGroup()
    {
        try
        {
            IsProcessing = true;

            if (IsValidNewSelectionGroupName)
            {
                // The new group holds the unique keys of the currently selected listeners and
                // immediately becomes the selected group.
                SelectedGroup = _selectionGroupsService.CreateGroup(NewSelectionGroupName!, _selectedListeners.Select(l => l.DeviceUniqueKey));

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

            // Returning here still runs the finally block; with no group selected nothing is
            // removed and the remove flyout stays open.
            if (SelectedGroup is null) return;

            _selectionGroupsService.RemoveGroup(SelectedGroup);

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
        _navigationService.Navigate(NavigationRequest.From(this).ToDevicesTab());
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
        _teachingTipsService.Accept(TeachingTip.RoutingListenersSelectionGroups);
    }

    [RelayCommand]
    private void SortTalkers(int columnIndex)
    {
        // Clicking the current column flips the direction, while a different column starts
        // ascending: on column 0 ascending, clicking 0 gives descending and clicking 1 gives
        // column 1 ascending.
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
            // When switching columns from a descending sort, the index change hook runs first with
            // the old direction and then this assignment runs the direction hook. Settings are
            // saved and the list is rebuilt twice, ending ascending. If the direction was already
            // ascending, only the index hook runs.
            TalkerColumnSortDirection = ListSortDirection.Ascending;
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
            ListenerColumnSortDirection = ListSortDirection.Ascending;
        }
    }

    /// <summary>
    /// Returns a new list and leaves `originalList` untouched. Column 0 sorts by `Name` and any
    /// other index by `VendorAndType`. Example, ascending column 0 over unknown "A", known "c" and
    /// known "b": the result is b, c, A.
    /// </summary>
    private List<T> CreateSortedCopyForDevices<T>(IList<T> originalList, int columnIndex, ListSortDirection direction)
        where T : ObservableDevice
    {
        // known devices have priority over name and vendor/type
        IOrderedEnumerable<T> ordered = originalList.OrderByDescending(i => i.IsKnown);

        if (direction is ListSortDirection.Descending)
        {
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

    partial void OnTalkersSortColumnIndexChanged(int value)
    {
        // Both the index and the current direction are saved together, so the stored option always
        // pairs the column with the direction in effect at that moment.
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

    partial void OnFilteredTalkersChanging(NavigliObservableCollection<ObservableDevice> value)
    {
        // Detaching from the outgoing collection stops its changes from still reaching this view
        // model once a new collection replaces it.
        if (FilteredTalkers is not null)
        {
            FilteredTalkers.CollectionChanged -= OnFilteredTalkersCollectionChanged;
        }
    }

    partial void OnFilteredTalkersChanged(NavigliObservableCollection<ObservableDevice> value)
    {
        // The handler is attached before the collection is reset with a copy of its own items, so
        // the reset happens while the handler is already listening.
        value.CollectionChanged += OnFilteredTalkersCollectionChanged;
        value.Reset(value.ToList());

        DisplayTalkersPlaceholderContent();
    }

    partial void OnTalkersNameFilterChanged(string? value)
    {
        UpdateFilteredTalkers();
    }

    partial void OnTalkersVendorAndTypeFilterChanged(string? value)
    {
        UpdateFilteredTalkers();
    }

    partial void OnListenersSortColumnIndexChanged(int value)
    {
        // Mirrors the talker hooks: saves index and direction together, then rebuilds the filtered
        // listeners and reports the change.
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
        // Same detach-before-replace step as for talkers, so each listener collection has at most
        // one subscription from here.
        if (FilteredListeners is not null)
        {
            FilteredListeners.CollectionChanged -= OnFilteredListenersCollectionChanged;
        }
    }

    partial void OnFilteredListenersChanged(NavigliObservableCollection<ObservableCBRListener> value)
    {
        // Attached before the reset with the collection's own items, then the listener placeholder
        // text is refreshed.
        value.CollectionChanged += OnFilteredListenersCollectionChanged;
        value.Reset(value.ToList());

        DisplayListenersPlaceholderContent();
    }

    partial void OnListenersNameFilterChanged(string? value)
    {
        UpdateFilteredListeners();
    }

    partial void OnListenersVendorAndTypeFilterChanged(string? value)
    {
        UpdateFilteredListeners();
    }

    /// <summary>
    /// Called after a group is created or removed. It re-raises the computed group properties and
    /// then rebuilds both filtered lists.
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

    /// <summary>
    /// The arrow of a channel's connection to a talker that is not selected: the tab selects that
    /// talker and scrolls to the connection.
    /// </summary>
    [RelayCommand]
    private void NavigateToTalker(ChannelConnection connection) =>
        _navigationService.Navigate(NavigationRequest.From(this).ToTalkerChannel(connection.Connection.AsStreamConnectionId.Talker, connection.StreamChannel));

    /// <summary>
    /// The arrow of a channel's connection to a listener that is not selected: the tab selects that
    /// listener and scrolls to the connection.
    /// </summary>
    [RelayCommand]
    private void NavigateToListener(ChannelConnection connection) =>
        _navigationService.Navigate(NavigationRequest.From(this).ToListenerChannel(connection.Connection.AsStreamConnectionId.Listener, connection.StreamChannel));

    [RelayCommand]
    private void EnlightenTalker(ObservableDevice talker)
    {

        // Enlightening the talker that is already selected is ignored, so the enlightened talker
        // never duplicates the selection.
        if (SelectedTalker != talker)
            EnlightenedTalker = talker;
    }

    [RelayCommand]
    private void EnlightenListener(ObservableCBRListener listener)
    {
        // A listener already in the selection is not enlightened; the enlightened state is kept
        // for listeners outside the selection.
        if (!_selectedListeners.Contains(listener))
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

            // Combines devices from the command source, the selected listeners and any selected or
            // enlightened talker and listener. `OfType` drops the nulls and `Distinct` keeps each
            // device once. The query is deferred, so it is enumerated inside `Task.Run`.
            var devices = GetSelectedDevicesFromSource(source).Concat(_selectedListeners)
                .Concat(new ObservableDevice?[] { SelectedTalker, EnlightenedTalker, EnlightenedListener }.OfType<ObservableDevice>()).Distinct();

            // The work runs on the thread pool with each device identified in parallel. `Wait`
            // blocks only worker threads, and the await completes once every device has finished.
            // A failure surfaces through the await, and finally still clears `IsProcessing`.
            await Task.Run(() =>
            {
                devices.AsParallel()
                    .ForAll(l => l.Identify().Wait());
            });
        }
        finally
        {
            IsProcessing = false;
        }
    }

    #region context menu

    [RelayCommand]
    private void CopyDeviceConnections(ObservableCBRListener listener)
    {
        // Each copy replaces the previous snapshot, so only the most recent listener's socket
        // connections can be pasted.
        _copiedDeviceConnectionSnapshot = DeviceConnectionsSnapshot.FromDevice(listener, _redundantConnectionsService);
        CanPasteConnections = true;
        PasteConnectionsToolTip = listener.Name;
    }

    [RelayCommand(CanExecute = nameof(CanPasteConnections))]
    private async Task PasteDeviceConnections()
    {
        try
        {
            IsProcessing = true;

            // The early return still passes through finally, so IsProcessing is always cleared.
            if (_copiedDeviceConnectionSnapshot is null) return;
            // Only the listeners that the snapshot can be applied to take it.
            var listeners = _selectedListeners.Where(l => _copiedDeviceConnectionSnapshot.CanApplySnapshot(l, _redundantConnectionsService, out _));
            // `ToList` fixes the set of target ids before the snapshot is applied. The reason
            // returned by `CanApplySnapshot` is discarded, and listeners that fail the check are
            // silently skipped.
            await _copiedDeviceConnectionSnapshot.ApplyChangesTo(listeners.Select(l => l.EntityId).ToList(), _controllerService);
        }
        finally
        {
            IsProcessing = false;
        }
    }

    #endregion context menu

    partial void OnConnectionsChanged(NavigliObservableCollection<ConnectionData> value)
    {
        // Both properties now refer to the same collection instance, so any change made through
        // one is seen through the other.
        HeaderConnections = Connections;
    }

    #region Tap Switche

    partial void OnIsTabSelectedChanged(bool isSelected)
    {
        // Replays the listener-selection handling with the current selection whenever the tab
        // becomes selected; deselecting the tab does nothing here.
        if (isSelected)
        {
            Listeners_SelectionChanged(SelectedListeners);
        }
    }

    #endregion Tap Switche
}
