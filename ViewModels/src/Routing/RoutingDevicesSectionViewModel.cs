/*
 * Keeps the routing tab's talker and listener lists in step with the online devices of the current
 * system, and links the user's listener selection to saved selection groups. Device events arrive
 * through a filtered devices service and are applied on the UI thread. After each change the
 * requested selection is applied again. A requested key set sits between a group and the visible
 * selection, so a group whose members are partly offline stays selected. A reentrancy flag stops
 * the selection handlers and group handlers from setting each other off in a loop. Sorting choices
 * are saved to app settings, and a teaching tip about selection groups is shown only when a group
 * could be created.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model;
using Model.Analytics;
using Model.Controller;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.Routing {
    public partial class RoutingDevicesSectionViewModel : ObservableObject, IRoutingDevicesSectionViewModel, INavigationAware {
        /// <summary>
        /// Upper bound for the stored sort column index; larger saved values are clamped to it.
        /// </summary>
        private static readonly int _maxDataTableColumnIndex = 1;

        private readonly INavigliDialogService _navigliDialogService;
        private readonly IFilteredDevicesService _onlineForCurrentSystemDevicesService;
        private readonly IDispatcherService _dispatcherService;
        private readonly IAnalyticsService _analyticsService;
        private readonly IAppSettingsService _settingsService;
        private readonly ISelectionGroupsService _selectionGroupsService;
        private readonly ITeachingTipsService _teachingTipsService;
        private readonly ObservableCollection<ObservableDevice> _talkers;
        private readonly ObservableCollection<ObservableDevice> _listeners;
        /// <summary>
        /// The listeners currently selected, all drawn from the online listeners in _listeners.
        /// </summary>
        private readonly ObservableCollection<ObservableDevice> _selectedListeners = new();
        private readonly ObservableCollection<IDeviceSelectionGroup> _selectionGroups;
        /// <summary>
        /// Set only while TryInvokeSelectionGroupAction runs an action; nested calls made during
        /// that time do nothing, which breaks the loop between selection changes and group changes.
        /// </summary>
        private bool _isInSelectionGroupAction;
        private bool _isTabSelected;
        /// <summary>
        /// Keys the selection should cover, from the chosen group or the user's last selection; it
        /// can hold keys of offline devices, which are added back to the selection when they come
        /// online.
        /// </summary>
        private IImmutableSet<DeviceUniqueKey> _requestedSelectedListeners;

        [ObservableProperty]
        private bool _showTalkers;
        [ObservableProperty]
        private ObservableDevice? _selectedTalker;
        [ObservableProperty]
        private IDeviceSelectionGroup? _selectedSelectionGroup;
        [ObservableProperty]
        private string _newSelectionGroupName;
        [ObservableProperty]
        private bool _isAddSelectionGroupFlyoutOpen;
        [ObservableProperty]
        private bool _isRemoveSelectionGroupFlyoutOpen;
        [ObservableProperty]
        private bool _canAddNewGroup;
        [ObservableProperty]
        private int _listenersCount;
        [ObservableProperty]
        private int _talkersCount;
        [ObservableProperty]
        private bool _isFilterOpen;
        [ObservableProperty]
        private string? _nameFilter;
        [ObservableProperty]
        private string? _vendorTypeFilter;
        [ObservableProperty]
        private int _sortingIndex;
        [ObservableProperty]
        private System.ComponentModel.ListSortDirection _sortingDirection;
        [ObservableProperty]
        private bool _teachingTipRoutingListenersSelectionGroupsIsVisible;

        public RoutingDevicesSectionViewModel(
            INavigationService navigationService,
            INavigliDialogService navigliDialogService,
            IDispatcherService dispatcherService,
            IAnalyticsService analyticsService,
            IMainAppStateService mainAppStateService,
            IAppSettingsService settingsService,
            ITeachingTipsService teachingTipsService,
            ISelectionGroupsService selectionGroupsService,
            IDevicesService devicesService) {
            _navigliDialogService = navigliDialogService;
            _dispatcherService = dispatcherService;
            _analyticsService = analyticsService;
            AppState = mainAppStateService;
            _settingsService = settingsService;
            _teachingTipsService = teachingTipsService;
            _selectionGroupsService = selectionGroupsService;
            // Only devices online for the current system are listed, and their arrival and removal
            // events drive AddDevice and RemoveDevice.
            _onlineForCurrentSystemDevicesService = devicesService.CreateFilteredDevicesService(DevicesFilter.OnlineForCurrentSystem);
            _requestedSelectedListeners = ImmutableHashSet.Create<DeviceUniqueKey>();

            // Takes an initial snapshot before subscribing; a device that is both talker and
            // listener gets a separate wrapper in each list.
            IReadOnlyList<IDevice> devices = _onlineForCurrentSystemDevicesService.GetDevices();
            _listeners = [.. devices.Where(d => d.IsListener).Select(d => new ObservableDevice(d))];
            _talkers = [.. devices.Where(d => d.IsTalker).Select(d => new ObservableDevice(d))];
            ListenersCount = _listeners.Count;
            TalkersCount = _talkers.Count;
            _onlineForCurrentSystemDevicesService.DeviceCollectionChanged += OnlineForCurrentSystemDeviceCollectionChanged;

            // The teaching tip may be visible only while the routing tab is the selected tab, so
            // the flag is kept current on every tab change.
            _isTabSelected = navigationService.SelectedTab is IRoutingMainTabViewModel;
            navigationService.TabChanged += (sender, e) => {
                _isTabSelected = navigationService.SelectedTab is IRoutingMainTabViewModel;
                InvalidateShownTeachingTips();
            };

            _selectionGroups = _selectionGroupsService.SelectionGroups;
            _selectionGroups.CollectionChanged += SelectionGroups_CollectionChanged;
            _selectedListeners.CollectionChanged += SelectedListeners_CollectionChanged;

            // A user who already has groups does not need the tip, so it is dismissed without
            // reporting.
            if (_selectionGroups.Count > 0) {
                _teachingTipsService.Dismiss(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Silent);
            }
            // Reacts only when the set of tips to show includes this tip.
            _teachingTipsService.TipsToShowChanged += (sender, e) => {
                if (e.ContainsTip(TeachingTip.RoutingListenersSelectionGroups)) {
                    InvalidateShownTeachingTips();
                }
            };
            InvalidateShownTeachingTips();
            SetupDataTableSorting();
        }

        public IMainAppStateService AppState { get; }

        /// <summary>
        /// Another name for AppState that returns the same service.
        /// </summary>
        public IMainAppStateService Session => AppState;

        public ObservableCollection<ObservableDevice> Talkers => _talkers;

        public ObservableCollection<ObservableDevice> Listeners => _listeners;

        public ObservableCollection<ObservableDevice> SelectedListeners => _selectedListeners;

        public ObservableCollection<IDeviceSelectionGroup> SelectionGroups => _selectionGroups;

        public void ProcessNavigation(NavigationRequestedEventArgs args) {
            ApplicationPlace targetPlace = args.TargetPlace;
            if (targetPlace == ApplicationPlace.RoutingTabTalkers) {
                ShowTalkerFromNavigationRequest(args);
            } else if (targetPlace == ApplicationPlace.RoutingTabListeners) {
                ShowListenerFromNavigationRequest(args);
            }
        }

        [RelayCommand]
        private void TeachingTipRoutingListenersSelectionGroupsRemindLater() {
            _teachingTipsService.RemindLater(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Default);
        }

        [RelayCommand]
        private void TeachingTipRoutingListenersSelectionGroupsAccept() {
            _teachingTipsService.Accept(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Default);
        }

        private void InvalidateShownTeachingTips() {
            // Shown only when the tab is active, a new group can be made (CanAddNewGroup) and the
            // tips service still wants to show this tip.
            TeachingTipRoutingListenersSelectionGroupsIsVisible = _isTabSelected && CanAddNewGroup && _teachingTipsService.ShouldShow(TeachingTip.RoutingListenersSelectionGroups);
        }

        private void SetupDataTableSorting() {
            SortColumnOption? sortingSetting = _settingsService.GetRoutingTabSortingSetting();
            // A missing setting gives index 0 and Ascending; a stored index of 3 is clamped to 1.
            // An assignment that changes a value writes the pair back through the hooks below.
            SortingIndex = Math.Clamp(sortingSetting?.Index ?? 0, 0, _maxDataTableColumnIndex);
            SortingDirection = sortingSetting?.Direction ?? System.ComponentModel.ListSortDirection.Ascending;
        }

        partial void OnSortingIndexChanged(int value) {
            // Both hooks save the index and the direction together, so either change keeps the
            // stored pair complete.
            _settingsService.SetRoutingTabSortingSetting(new SortColumnOption(SortingIndex, SortingDirection));
        }

        partial void OnSortingDirectionChanged(System.ComponentModel.ListSortDirection value) {
            _settingsService.SetRoutingTabSortingSetting(new SortColumnOption(SortingIndex, SortingDirection));
        }

        partial void OnCanAddNewGroupChanged(bool value) {
            InvalidateShownTeachingTips();
        }

        /// <summary>
        /// Carries the selection across views: switching to talkers selects the first selected
        /// listener that is also a talker, and switching back replaces the listener selection with
        /// the selected talker if it is also a listener.
        /// </summary>
        partial void OnShowTalkersChanged(bool value) {
            if (value) {
                SelectedTalker = SelectedListeners.FirstOrDefault(l => Talkers.Contains(l));
            } else {
                SelectedListeners.Clear();
                if (SelectedTalker != null && Listeners.Contains(SelectedTalker)) {
                    SelectedListeners.Add(SelectedTalker);
                }
            }
        }

        partial void OnSelectedSelectionGroupChanged(IDeviceSelectionGroup? value) {
            AlignSelectedListenersToSelectionGroup(value);
        }

        [RelayCommand]
        private async Task Identify(ObservableDevice? device) {
            if (device is null) {
                return;
            }

            try {
                await device.CoreDevice.Identify();
            } catch (EntityLockedException) {
                await _navigliDialogService.ShowDialog((INavigliDialogBuilder builder) => builder.UseEntityLockedDialogTemplate().Build());
            } catch (CommunicationException ex) {
                await _navigliDialogService.ShowDialog((INavigliDialogBuilder builder) => builder.UseOperationFailedDialogTemplate(ex, false).Build());
            }

            _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.RoutingTab, 1);
        }

        public void ShowListenerFromNavigationRequest(NavigationRequestedEventArgs args) {
            // Setting ShowTalkers to false may add the selected talker to the selection, so the
            // Clear that follows is needed to leave only the target listener. If no listener has
            // the target's EntityId, the selection stays empty.
            ShowTalkers = false;
            SelectedListeners.Clear();
            ObservableDevice? observableDevice = Listeners.FirstOrDefault((ObservableDevice l) => l.CoreDevice.EntityId == args.TargetListenerStream?.EntityId);

            if (observableDevice != null) {
                SelectedListeners.Add(observableDevice);
            }
        }

        public void ShowTalkerFromNavigationRequest(NavigationRequestedEventArgs args) {
            ShowTalkers = true;
            // Becomes null when no talker has the target stream's EntityId.
            SelectedTalker = Talkers.FirstOrDefault((ObservableDevice t) => t.CoreDevice.EntityId == args.TargetTalkerStream?.EntityId);
        }

        public void AddDevice(IDevice device) {
            ObservableDevice observableDevice = new ObservableDevice(device);
            if (device.IsTalker) {
                Talkers.Add(observableDevice);
            }
            if (device.IsListener) {
                Listeners.Add(observableDevice);
            }
        }

        public void RemoveDevice(IDevice device) {
            // Collection.Remove matches by ObservableDevice equality, not by the wrapper AddDevice
            // created, so a fresh wrapper is passed.
            ObservableDevice observableDevice = new ObservableDevice(device);
            if (device.IsTalker) {
                Talkers.Remove(observableDevice);
            }
            if (device.IsListener) {
                Listeners.Remove(observableDevice);
            }
        }

        private void OnlineForCurrentSystemDeviceCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e) {
            // Runs through the dispatcher's UI-thread queue. Removals go before additions, and
            // then the counts are refreshed and the requested keys applied again, so a device that
            // comes back online rejoins the selection.
            _dispatcherService.EnqueueOnUiThread(delegate {
                foreach (IDevice item2 in e.RemovedDevices) {
                    this.RemoveDevice(item2);
                }
                foreach (IDevice item in e.AddedDevices) {
                    this.AddDevice(item);
                }
                ListenersCount = Listeners.Count;
                TalkersCount = Talkers.Count;
                AlignSelectedListenersToRequestedSelectedListeners();
            });
        }

        private void AlignSelectedListenersToRequestedSelectedListeners() {
            TryInvokeSelectionGroupAction(() => ApplyRequestedSelectedDevices());
        }

        private void AlignSelectedListenersToSelectionGroup(IDeviceSelectionGroup? selectionGroup) {
            TryInvokeSelectionGroupAction(delegate {
                // A null group asks for an empty selection.
                _requestedSelectedListeners = selectionGroup?.SelectedDevices ?? ImmutableHashSet.Create<DeviceUniqueKey>();
                ApplyRequestedSelectedDevices();
                if (selectionGroup != null) {
                    // The second value counts group members that could not be selected: a group of
                    // 3 with 2 online members reports 3 and 1.
                    _analyticsService.ReportSelectionGroupSelected(selectionGroup.Size, selectionGroup.Size - SelectedListeners.Count);
                }
            });
        }

        /// <summary>
        /// Replaces the selection with the online listeners whose keys are requested. The resulting
        /// collection events arrive while the guard flag is set, so they go straight to
        /// AlignSelectionGroupToSelectedListeners.
        /// </summary>
        private void ApplyRequestedSelectedDevices() {
            if (_requestedSelectedListeners.Count > 0) {
                SelectedListeners.UpdateWith(Listeners.IntersectBy(_requestedSelectedListeners, l => l.DeviceUniqueKey), false);
            } else {
                SelectedListeners.Clear();
            }
        }

        private void AlignSelectionGroupToSelectedListeners() {
            // Decides whether the current selection still stands for the requested keys or becomes
            // the new request. Example: group {A,B,C} with C offline gives selection {A,B}, a
            // strict subset with a group chosen, so the method returns and the group stays.
            ImmutableHashSet<DeviceUniqueKey> selectedKeys = ImmutableHashSet.Create(SelectedListeners.Select(l => l.DeviceUniqueKey).ToArray());

            if (selectedKeys.Count > 0 && selectedKeys.IsSubsetOf(_requestedSelectedListeners)) {
                // A partial match while a group is chosen keeps both the request and the group.
                if (selectedKeys.Count != _requestedSelectedListeners.Count && SelectedSelectionGroup != null) {
                    return;
                }

                IImmutableSet<DeviceUniqueKey> missingKeys = _requestedSelectedListeners.Except(selectedKeys);
                // With no group chosen, the request is kept if every missing key belongs to a
                // device that is not online. If a missing device is online, the user deselected
                // it, and the request is replaced.
                if (missingKeys.Count > 0 && !Listeners.IntersectBy(missingKeys, l => l.DeviceUniqueKey).Any()) {
                    return;
                }
            }

            _requestedSelectedListeners = selectedKeys;
            // Picks the first group that matches the new keys, or none; a change here goes to
            // OnSelectedSelectionGroupChanged, but that handler does nothing while the guard is
            // set.
            SelectedSelectionGroup = SelectionGroups.FirstOrDefault(g => g.Matches(selectedKeys));
        }

        private void SelectedListeners_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            // Changes made inside a group action are compared against the current request. A
            // direct user change first empties the request, so any non-empty selection becomes the
            // new request.
            if (_isInSelectionGroupAction) {
                AlignSelectionGroupToSelectedListeners();
            } else {
                TryInvokeSelectionGroupAction(delegate {
                    _requestedSelectedListeners = ImmutableHashSet.Create<DeviceUniqueKey>();
                    AlignSelectionGroupToSelectedListeners();
                });
            }
        }

        private void SelectionGroups_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            // While no group is chosen, an added or removed group may now match the current
            // selection, so matching runs again.
            if (SelectedSelectionGroup == null) {
                TryInvokeSelectionGroupAction(() => AlignSelectionGroupToSelectedListeners());
            }
        }

        [RelayCommand]
        private void AddSelectionGroup() {
            // Accepting the tip silently marks it handled once the user has made a group.
            AddSelectionGroupCore(NewSelectionGroupName);
            IsAddSelectionGroupFlyoutOpen = false;
            NewSelectionGroupName = string.Empty;
            _teachingTipsService.Accept(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Silent);
        }

        private void AddSelectionGroupCore(string newGroupName) {
            TryInvokeSelectionGroupAction(delegate {
                // Blank or whitespace-only names are ignored. The group is built from the
                // requested keys, so offline members are kept, and it becomes the chosen group.
                string groupName = newGroupName.Trim();
                if (string.IsNullOrEmpty(groupName)) {
                    return;
                }
                SelectedSelectionGroup = _selectionGroupsService.CreateGroup(groupName, _requestedSelectedListeners);
            });
        }

        [RelayCommand]
        private void RemoveSelectedSelectionGroup() {
            RemoveSelectionGroup(SelectedSelectionGroup);
            IsRemoveSelectionGroupFlyoutOpen = false;
        }

        private void RemoveSelectionGroup(IDeviceSelectionGroup? group) {
            TryInvokeSelectionGroupAction(delegate {
                // The chosen group is cleared first while the guard is set, so the selected
                // listeners stay as they are.
                if (group == SelectedSelectionGroup) {
                    SelectedSelectionGroup = null;
                }
                _selectionGroupsService.RemoveGroup(group);
                SelectionGroups.Remove(group);
            });
        }

        /// <summary>
        /// Re-entrant calls return at once. After the outermost action, CanAddNewGroup needs at
        /// least two selected listeners and no chosen group: 3 selected with no group gives true,
        /// and 1 selected gives false.
        /// </summary>
        private void TryInvokeSelectionGroupAction(Action act) {
            if (_isInSelectionGroupAction) {
                return;
            }
            _isInSelectionGroupAction = true;
            act();
            _isInSelectionGroupAction = false;
            CanAddNewGroup = SelectedListeners.Count > 1 && SelectedSelectionGroup == null;
        }

        [RelayCommand]
        private void ToggleIsAddSelectionGroupFlyoutOpenHotKey(HotKeyCommandArgs? args) {
            // A null args is reported as a non-hotkey call and does not toggle the flyout, but the
            // tip is still put off as a follow-up action.
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Routing_QuickSelectGroup_Create, args != null);

            if (args != null) {
                IsAddSelectionGroupFlyoutOpen = !IsAddSelectionGroupFlyoutOpen;
            }

            _teachingTipsService.RemindLater(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.AsFollowedAction);
        }

        [RelayCommand]
        private void ToggleIsFilterOpenHotKey(HotKeyCommandArgs? args) {
            // Same pattern as the group hotkey: the filter panel is toggled only when hotkey args
            // are given, and the interaction is reported either way.
            _analyticsService.ReportHotkeyInteraction(HotkeyAction.Routing_Filter, args != null);
            if (args != null) {
                IsFilterOpen = !IsFilterOpen;
            }
        }
    }
}
