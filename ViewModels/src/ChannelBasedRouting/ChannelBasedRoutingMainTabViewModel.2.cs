/*
 * Holds the property accessors, commands and routing, sorting, paste-check and selection-group
 * logic of the channel-based routing tab view model as small static step functions. Each step gets
 * `state`, `result` and `scratch` by reference plus the instance as `self`, and none here reads
 * `scratch`. A step either writes the index of the next step into `state`, often computed from a
 * condition as `flag * k + base`, or finishes by writing a code into `result`. The paste-check and
 * remove-from-group steps also share their working variables (flags, key sets, enumerators)
 * through `ref` parameters, so a value set in one step is seen by the next. Property setters
 * follow the CommunityToolkit pattern: changing event, field write, optional change hook, then
 * changed event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.Controller;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    /// <summary>
    /// Getter step: returns the backing field unchanged and ends with result 0; the other Get*
    /// field steps below work the same way.
    /// </summary>
    private static string GetEmptyContentNonMilan(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        string value = self._emptyContentNonMilan;
        result = 0;
        return value;
    }
    /// <summary>
    /// Loop step of the paste check. It clears `canPaste` and ORs `listenerReason` into
    /// `failureReason`, so flags from several listeners add up rather than overwrite each other. It
    /// then advances the enumerator: 80 when another listener exists (1 * -7 + 87), 87 when the
    /// sequence is exhausted.
    /// </summary>
    private static void PasteCheckAccumulate(ref int state, ref int result, ref int scratch, Exception exception, ref bool canPaste, ref DeviceSnapshotApplyFailureReason failureReason, ref IEnumerator<ObservableCBRListener> enumerator, ref ObservableCBRListener listener, ref DeviceSnapshotApplyFailureReason listenerReason, ChannelBasedRoutingMainTabViewModel self)
    {
        bool flag = false;
        canPaste = flag;
        DeviceSnapshotApplyFailureReason combined = failureReason | listenerReason;
        failureReason = combined;
        int next = (enumerator.MoveNext()?1:0)*(-7)+87;
        state = next;
    }
    /// <summary>
    /// Cleanup step of the remove-from-group sequence: disposes the key enumerator and ends with
    /// result 1, which differs from the 0 used by ordinary completion.
    /// </summary>
    private static void RemoveFromGroupDisposeEnumerator(ref int state, ref int result, ref int scratch, Exception exception, ref bool flag, ref HashSet<DeviceUniqueKey> selectedKeys, ref IEnumerator<DeviceUniqueKey> keyEnumerator, ref DeviceUniqueKey key, ref HashSet<DeviceUniqueKey> keysToRemove, ref IImmutableSet<DeviceUniqueKey> remainingKeys, ref IDeviceSelectionGroup group, ref object syncRoot, ChannelBasedRoutingMainTabViewModel self)
    {
        keyEnumerator.Dispose();
        result = 1;
    }
    /// <summary>
    /// Finishes with result 0 and changes nothing; the other Skip* steps work the same way,
    /// whatever value type they receive.
    /// </summary>
    private static void SkipListenersValue(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, NavigliObservableCollection<ObservableCBRListener> value)
    {
        result = 0;
    }
    /// <summary>
    /// Start of the paste check. It assumes pasting is allowed with no failure reasons, then takes
    /// an enumerator over SelectedListeners for the loop steps. Flags found later can only be added
    /// to `failureReason` by OR, never removed, so this reset to None must run first.
    /// </summary>
    private static void PasteCheckBegin(ref int state, ref int result, ref int scratch, Exception exception, ref bool canPaste, ref DeviceSnapshotApplyFailureReason failureReason, ref IEnumerator<ObservableCBRListener> enumerator, ref ObservableCBRListener listener, ref DeviceSnapshotApplyFailureReason listenerReason, ChannelBasedRoutingMainTabViewModel self)
    {
        bool flag = true;
        canPaste = flag;
        DeviceSnapshotApplyFailureReason none = DeviceSnapshotApplyFailureReason.None;
        failureReason = none;
        IEnumerator<ObservableCBRListener> selected = self.SelectedListeners.GetEnumerator();
        enumerator = selected;
        state = 79;
    }
    /// <summary>
    /// Refreshes the filtered talker list before testing the listener, so the refresh happens even
    /// when the listener is null. The next step is 292 for a non-null listener and 293 for null.
    /// </summary>
    private static void RefreshTalkersForListener(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, ObservableCBRListener listener)
    {
        self.UpdateFilteredTalkers();
        int isNull;
        if(listener!=null)isNull=0;
        else{
            isNull=1;
            }
        int next = isNull*1+292;
        state = next;
    }
    /// <summary>
    /// Change test used before a setter: equal values give 220 and a different value gives 219.
    /// Every Check*Changed step below has this shape, with its own base number.
    /// </summary>
    private static void CheckEnlightenedTalkerChanged(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, ObservableDevice value)
    {
        int next = (EqualityComparer<ObservableDevice>.Default.Equals(self._enlightenedTalker, value)?1:0)*1+219;
        state = next;
    }
    /// <summary>
    /// Uses EqualityComparer default equality, so two different group instances that compare equal
    /// count as unchanged; this gives 171 for a new group and 172 for the same one.
    /// </summary>
    private static void CheckSelectedGroupChanged(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, IDeviceSelectionGroup value)
    {
        int next = (EqualityComparer<IDeviceSelectionGroup>.Default.Equals(self._selectedGroup, value)?1:0)*1+171;
        state = next;
    }
    private static void SkipBoolValueA(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        result = 0;
    }
    /// <summary>
    /// The arithmetic turns a match into 0 and a mismatch into 1: ((1 - 1) * -1) = 0 when the
    /// column is already the sort column, giving 63. A different column gives ((0 - 1) * -1) = 1,
    /// giving 64.
    /// </summary>
    private static void CheckTalkersSortColumnSame(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, int columnIndex)
    {
        int next = (((self.TalkersSortColumnIndex==columnIndex?1:0)+(-1))*(-1))*1+63;
        state = next;
    }
    /// <summary>
    /// Builds a selection group from the selected listeners' keys, in the order SelectedListeners
    /// enumerates them. The name is read before NewSelectionGroupName is reset to null, because the
    /// reset would otherwise pass null to CreateGroup. The group returned by the service becomes
    /// SelectedGroup, and the teaching tip is accepted silently.
    /// </summary>
    private static void CreateSelectionGroupFromSelection(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        ChannelBasedRoutingMainTabViewModel target = self;
        ISelectionGroupsService service = self._selectionGroupsService;
        string name = self.NewSelectionGroupName;
        List<DeviceUniqueKey> keys = new List<DeviceUniqueKey>();
        keys.AddRange(self.SelectedListeners.Select(static listener=>listener.DeviceUniqueKey));
        target.SelectedGroup = service.CreateGroup(name, new Sequence<DeviceUniqueKey>(keys));
        self._teachingTipsService.Accept(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Silent);
        self.NewSelectionGroupName = null;
        result = 0;
    }
    /// <summary>
    /// First remove-from-group test: clears the shared flag, then goes to 316 when a group is
    /// selected and to 328 (1 * 12 + 316) when SelectedGroup is null.
    /// </summary>
    private static void RemoveFromGroupCheckSelected(ref int state, ref int result, ref int scratch, Exception exception, ref bool flag, ref HashSet<DeviceUniqueKey> selectedKeys, ref IEnumerator<DeviceUniqueKey> keyEnumerator, ref DeviceUniqueKey key, ref HashSet<DeviceUniqueKey> keysToRemove, ref IImmutableSet<DeviceUniqueKey> remainingKeys, ref IDeviceSelectionGroup group, ref object syncRoot, ChannelBasedRoutingMainTabViewModel self)
    {
        bool cleared = false;
        flag = cleared;
        int isNull;
        if(self.SelectedGroup!=null)isNull=0;
        else{
            isNull=1;
            }
        int next = isNull*12+316;
        state = next;
    }
    /// <summary>
    /// Works out the keys the group keeps: the group's SelectedDevices minus the selected keys, as
    /// an immutable set. It also checks whether every key to remove is in the group. Example: group
    /// {A,B,C} and keys {B} leave {A,C} and go to 326, while keys {B,D} are not a subset and go to
    /// 327.
    /// </summary>
    private static void RemoveFromGroupComputeRemaining(ref int state, ref int result, ref int scratch, Exception exception, ref bool flag, ref HashSet<DeviceUniqueKey> selectedKeys, ref IEnumerator<DeviceUniqueKey> keyEnumerator, ref DeviceUniqueKey key, ref HashSet<DeviceUniqueKey> keysToRemove, ref IImmutableSet<DeviceUniqueKey> remainingKeys, ref IDeviceSelectionGroup group, ref object syncRoot, ChannelBasedRoutingMainTabViewModel self)
    {
        HashSet<DeviceUniqueKey> keys = selectedKeys;
        keysToRemove=keys;
        IImmutableSet<DeviceUniqueKey> remaining = self.SelectedGroup.SelectedDevices.Except(keysToRemove);
        remainingKeys = remaining;
        int notSubset;
        if(keysToRemove.IsSubsetOf(self.SelectedGroup.SelectedDevices))notSubset=0;
        else{
            notSubset=1;
            }
        int next = notSubset*1+326;
        state = next;
    }
    private static bool GetIsTabSelectable(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        bool value = self._isTabSelectable;
        result = 0;
        return value;
    }
    private static void SkipBoolValueB(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        result = 0;
    }
    private static void CheckTeachingTipVisibilityChanged(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        int next = (EqualityComparer<bool>.Default.Equals(self._teachingTipRoutingListenersSelectionGroupsIsVisible, value)?1:0)*1+183;
        state = next;
    }
    /// <summary>
    /// XOR with Descending flips the direction: Ascending (0) ^ 1 gives Descending (1), and
    /// Descending (1) ^ 1 gives Ascending (0). The column index is not read here; it only decides
    /// when this step runs.
    /// </summary>
    private static void ToggleListenerSortDirection(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, int columnIndex)
    {
        self.ListenerColumnSortDirection=self.ListenerColumnSortDirection^ListSortDirection.Descending;
        result = 0;
    }
    private static void SkipConnectionsValue(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, NavigliObservableCollection<ConnectionData> value)
    {
        result = 0;
    }
    /// <summary>
    /// Lazily creates the command on first access and caches it in the field, so every later call
    /// returns the same RelayCommand. The new instance is also written to `created`; the other
    /// command getters below follow this pattern.
    /// </summary>
    private static IRelayCommand<ObservableCBRListener> GetEnlightenListenerCommand(ref int state, ref int result, ref int scratch, ref RelayCommand<ObservableCBRListener> created, ChannelBasedRoutingMainTabViewModel self)
    {
        RelayCommand<ObservableCBRListener> command = self.enlightenListenerCommand;
        if(command==null){
            ChannelBasedRoutingMainTabViewModel target = self;
            RelayCommand<ObservableCBRListener> newCommand = new RelayCommand<ObservableCBRListener>(self.EnlightenListener);
            RelayCommand<ObservableCBRListener> assigned = newCommand;
            created = assigned;
            target.enlightenListenerCommand=newCommand;
            command = created;
        }
        result = 0;
        return command;
    }
    private static IRelayCommand GetOpenRoutingCommand(ref int state, ref int result, ref int scratch, ref RelayCommand created, ChannelBasedRoutingMainTabViewModel self)
    {
        RelayCommand command = self.openRoutingCommand;
        if(command==null){
            ChannelBasedRoutingMainTabViewModel target = self;
            RelayCommand newCommand = new RelayCommand(self.OpenRouting);
            RelayCommand assigned = newCommand;
            created = assigned;
            target.openRoutingCommand=newCommand;
            command = created;
        }
        result = 0;
        return command;
    }
    /// <summary>
    /// Reports the listeners' current sort column by name plus a bool that is true only for
    /// Ascending, so analytics always see the state after the change.
    /// </summary>
    private static void ReportListenersSortingChange(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        self._analyticsService.ReportCBRListenersSortingChange(self.GetColumnName(self.ListenersSortColumnIndex),self.ListenerColumnSortDirection==ListSortDirection.Ascending);
        result = 0;
    }
    private static void SkipBoolValueC(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        result = 0;
    }
    private static void CheckHeaderConnectionsChanged(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, NavigliObservableCollection<ConnectionData> value)
    {
        int next = (EqualityComparer<NavigliObservableCollection<ConnectionData>>.Default.Equals(self._headerConnections, value)?1:0)*1+255;
        state = next;
    }
    /// <summary>
    /// Goes to 323 when a key enumerator exists and to 324 when it is null, so the dispose step is
    /// reached only with an enumerator that can be disposed.
    /// </summary>
    private static void RemoveFromGroupCheckEnumerator(ref int state, ref int result, ref int scratch, Exception exception, ref bool flag, ref HashSet<DeviceUniqueKey> selectedKeys, ref IEnumerator<DeviceUniqueKey> keyEnumerator, ref DeviceUniqueKey key, ref HashSet<DeviceUniqueKey> keysToRemove, ref IImmutableSet<DeviceUniqueKey> remainingKeys, ref IDeviceSelectionGroup group, ref object syncRoot, ChannelBasedRoutingMainTabViewModel self)
    {
        int isNull;
        if(keyEnumerator!=null)isNull=0;
        else{
            isNull=1;
            }
        int next = isNull*1+323;
        state = next;
    }
    private static void SkipBoolValueD(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        result = 0;
    }
    /// <summary>
    /// Unconditional jump to step 320 of the remove-from-group sequence.
    /// </summary>
    private static void RemoveFromGroupContinue(ref int state, ref int result, ref int scratch, Exception exception, ref bool flag, ref HashSet<DeviceUniqueKey> selectedKeys, ref IEnumerator<DeviceUniqueKey> keyEnumerator, ref DeviceUniqueKey key, ref HashSet<DeviceUniqueKey> keysToRemove, ref IImmutableSet<DeviceUniqueKey> remainingKeys, ref IDeviceSelectionGroup group, ref object syncRoot, ChannelBasedRoutingMainTabViewModel self)
    {
        state = 320;
    }
    private static void SkipStringValueA(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, string value)
    {
        result = 0;
    }
    /// <summary>
    /// Goes to 78 when at least one listener is selected and to 77 when the selection is empty. An
    /// empty selection and a missing snapshot therefore share index 77.
    /// </summary>
    private static void PasteCheckHasSelection(ref int state, ref int result, ref int scratch, Exception exception, ref bool canPaste, ref DeviceSnapshotApplyFailureReason failureReason, ref IEnumerator<ObservableCBRListener> enumerator, ref ObservableCBRListener listener, ref DeviceSnapshotApplyFailureReason listenerReason, ChannelBasedRoutingMainTabViewModel self)
    {
        int next = (self.SelectedListeners.Any()?1:0)*1+77;
        state = next;
    }
    /// <summary>
    /// Raises the changing event before the field write and the changed event after it.
    /// OnTalkerColumnSortDirectionChanged runs in between, so the hook already sees the new value
    /// before listeners are told.
    /// </summary>
    private static void SetTalkerColumnSortDirection(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, ListSortDirection value)
    {
        self.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.TalkerColumnSortDirection);
        self._talkerColumnSortDirection=value;
        self.OnTalkerColumnSortDirectionChanged(value);
        self.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.TalkerColumnSortDirection);
        result = 0;
    }
    private static void CheckTalkerColumnSortDirectionChanged(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, ListSortDirection value)
    {
        int next = (EqualityComparer<ListSortDirection>.Default.Equals(self._talkerColumnSortDirection, value)?1:0)*1+195;
        state = next;
    }
    /// <summary>
    /// Final step of the paste check, ending with result 2 instead of the usual 0.
    /// </summary>
    private static void PasteCheckEndFinally(ref int state, ref int result, ref int scratch, Exception exception, ref bool canPaste, ref DeviceSnapshotApplyFailureReason failureReason, ref IEnumerator<ObservableCBRListener> enumerator, ref ObservableCBRListener listener, ref DeviceSnapshotApplyFailureReason listenerReason, ChannelBasedRoutingMainTabViewModel self)
    {
        result = 2;
    }
    private static NavigliObservableCollection<ConnectionData> GetConnections(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        NavigliObservableCollection<ConnectionData> value = self._connections;
        result = 0;
        return value;
    }
    /// <summary>
    /// Sets the direction to Ascending before assigning the new column index, so the direction is
    /// already Ascending when the index changes.
    /// </summary>
    private static void SortTalkersByNewColumn(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, int columnIndex)
    {
        self.TalkerColumnSortDirection=ListSortDirection.Ascending;
        self.TalkersSortColumnIndex=columnIndex;
        result = 0;
    }
    /// <summary>
    /// Goes to 76 when a copied connection snapshot exists and to 77 when there is nothing to
    /// paste.
    /// </summary>
    private static void PasteCheckHasSnapshot(ref int state, ref int result, ref int scratch, Exception exception, ref bool canPaste, ref DeviceSnapshotApplyFailureReason failureReason, ref IEnumerator<ObservableCBRListener> enumerator, ref ObservableCBRListener listener, ref DeviceSnapshotApplyFailureReason listenerReason, ChannelBasedRoutingMainTabViewModel self)
    {
        int isNull;
        if(self._copiedDeviceConnectionSnapshot!=null)isNull=0;
        else{
            isNull=1;
            }
        int next = isNull*1+76;
        state = next;
    }
    private static void SkipStringValueB(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, string value)
    {
        result = 0;
    }
    /// <summary>
    /// Unconditional jump to step 86 of the paste check.
    /// </summary>
    private static void PasteCheckContinue(ref int state, ref int result, ref int scratch, Exception exception, ref bool canPaste, ref DeviceSnapshotApplyFailureReason failureReason, ref IEnumerator<ObservableCBRListener> enumerator, ref ObservableCBRListener listener, ref DeviceSnapshotApplyFailureReason listenerReason, ChannelBasedRoutingMainTabViewModel self)
    {
        state = 86;
    }
    /// <summary>
    /// Plain setter with no change hook: only the two notifications surround the field write.
    /// </summary>
    private static void SetEmptyContentNonMilan(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, string value)
    {
        self.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.EmptyContentNonMilan);
        self._emptyContentNonMilan=value;
        self.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.EmptyContentNonMilan);
        result = 0;
    }
    private static IRelayCommand GetListenerContextMenuOpenedCommand(ref int state, ref int result, ref int scratch, ref RelayCommand created, ChannelBasedRoutingMainTabViewModel self)
    {
        RelayCommand command = self.listenerContextMenuOpenedCommand;
        if(command==null){
            ChannelBasedRoutingMainTabViewModel target = self;
            RelayCommand newCommand = new RelayCommand(self.ListenerContextMenuOpened);
            RelayCommand assigned = newCommand;
            created = assigned;
            target.listenerContextMenuOpenedCommand=newCommand;
            command = created;
        }
        result = 0;
        return command;
    }
    /// <summary>
    /// The changing and changed notifications surround the write, so bound views see the old value
    /// during the changing event and the new value afterwards.
    /// </summary>
    private static void SetSelectedTalker(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, ObservableDevice value)
    {
        self.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.SelectedTalker);
        self._selectedTalker=value;
        self.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.SelectedTalker);
        result = 0;
    }
    /// <summary>
    /// Publishes the outcome of the paste check: the accumulated `canPaste` flag, and a tooltip
    /// resolved from the combined failure flags.
    /// </summary>
    private static void PasteCheckApply(ref int state, ref int result, ref int scratch, Exception exception, ref bool canPaste, ref DeviceSnapshotApplyFailureReason failureReason, ref IEnumerator<ObservableCBRListener> enumerator, ref ObservableCBRListener listener, ref DeviceSnapshotApplyFailureReason listenerReason, ChannelBasedRoutingMainTabViewModel self)
    {
        self.CanPasteConnections=canPaste;
        self.PasteConnectionsToolTip=self.ResolvePasteConnectionsTooltip(failureReason);
        result = 0;
    }
    private static void CheckTalkersSortColumnIndexChanged(ref int state, ref int result, ref int scratch,ChannelBasedRoutingMainTabViewModel self, int value)
    {
        int next = (EqualityComparer<int>.Default.Equals(self._talkersSortColumnIndex, value)?1:0)*1+191;
        state = next;
    }
    private static bool GetIsRemoveSelectionGroupFlyoutOpen(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        bool value = self._isRemoveSelectionGroupFlyoutOpen;
        result = 0;
        return value;
    }
    private static void SkipNavigationA(ref int state, ref int result, ref int scratch, NavigationRequestedEventArgs args, ChannelBasedRoutingMainTabViewModel self)
    {
        result = 0;
    }
    private static void CloseRoutingAndRefresh(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        self.IsRoutingOpen=false;
        self.UpdateFilteredListeners();
        self.UpdateFilteredTalkers();
        self._analyticsService.ReportButtonActionChannelsOverview(ChannelsOverviewButtonAnalytics.ChannelBasedRouting);
        result = 0;
    }
    private static IDeviceSelectionGroup GetSelectedGroup(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        IDeviceSelectionGroup value = self._selectedGroup;
        result = 0;
        return value;
    }
    private static bool GetTeachingTipRoutingListenersSelectionGroupsIsVisible(ref int state, ref int result,ref int scratch,ChannelBasedRoutingMainTabViewModel self)
    {
        bool value = self._teachingTipRoutingListenersSelectionGroupsIsVisible;
        result = 0;
        return value;
    }
    private static void SkipBoolValueE(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        result = 0;
    }
    /// <summary>
    /// Returns the tooltip that earlier resolve steps left in the shared `tooltip` variable, rather
    /// than computing one.
    /// </summary>
    private static string GetResolvedPasteTooltip(ref int state, ref int result, ref int scratch, ref DeviceSnapshotApplyFailureReason remainingFlags, ref DeviceSnapshotApplyFailureReason currentFlag, ref string tooltip, ref DeviceSnapshotApplyFailureReason firstFlag, ref DeviceSnapshotApplyFailureReason secondFlag, ref DeviceSnapshotApplyFailureReason thirdFlag, DeviceSnapshotApplyFailureReason reason, ChannelBasedRoutingMainTabViewModel self)
    {
        string value = tooltip;
        result = 0;
        return value;
    }
    /// <summary>
    /// The same 0/1 inversion as the sort-column test: 42 when the navigation target is the talkers
    /// place, 43 for any other target.
    /// </summary>
    private static void CheckNavigationTargetIsTalkers(ref int state, ref int result, ref int scratch, NavigationRequestedEventArgs args, ChannelBasedRoutingMainTabViewModel self)
    {
        int next = (((args.TargetPlace==ApplicationPlace.ChannelBasedRoutingTabTalkers?1:0)+(-1))*(-1))*1+42;
        state = next;
    }
    /// <summary>
    /// Step that only rebuilds the empty-content state and ends with result 0.
    /// </summary>
    private static void InvalidateEmptyContentStep(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        self.InvalidateEmptyContent();
        result = 0;
    }
    private static void SkipNavigationB(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, NavigationRequestedEventArgs args)
    {
        result = 0;
    }
    private static void SetIsProcessing(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        self.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.IsProcessing);
        self._isProcessing=value;
        self.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.IsProcessing);
        result = 0;
    }
    private static void CheckNewSelectionGroupNameChanged(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, string value)
    {
        int next = (EqualityComparer<string>.Default.Equals(self._newSelectionGroupName, value)?1:0)*1+179;
        state = next;
    }
    private static string GetListenersVendorAndTypeFilter(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        string value = self._listenersVendorAndTypeFilter;
        result = 0;
        return value;
    }
    /// <summary>
    /// Copies the current IsRoutingOpen value into the CBR settings, so the stored setting follows
    /// the property only when this step runs.
    /// </summary>
    private static void SaveRoutingOpenSetting(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        self._settingsService.CbrSettings.IsRoutingOpen=self.IsRoutingOpen;
        result = 0;
    }
    private static int GetNonMilanDevicesCount(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        int value = self._nonMilanDevicesCount;
        result = 0;
        return value;
    }
    private static string GetNewSelectionGroupName(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        string value = self._newSelectionGroupName;
        result = 0;
        return value;
    }
    private static bool GetIsFilterOpen(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        bool value = self._isFilterOpen;
        result = 0;
        return value;
    }
    /// <summary>
    /// Forwards the hotkey, with its possibly null args, to the channel routing view model's
    /// ToggleFilterOpenHotkeyCommand.
    /// </summary>
    private static void ToggleFilterOpenHotkey(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, ref HotKeyCommandArgs? args)
    {
        self._channelRoutingVM.ToggleFilterOpenHotkeyCommand.Execute(args);
        result = 0;
    }
    /// <summary>
    /// Accepts the selection-groups teaching tip with Default analytics, whereas group creation
    /// accepts it with Silent.
    /// </summary>
    private static void AcceptSelectionGroupsTeachingTip(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        self._teachingTipsService.Accept(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Default);
        result = 0;
    }
    private static void SkipGroupValue(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, IDeviceSelectionGroup value)
    {
        result = 0;
    }
    private static IRelayCommand GetClearListenerSelectionCommand(ref int state, ref int result, ref int scratch, ref RelayCommand created, ChannelBasedRoutingMainTabViewModel self)
    {
        RelayCommand command = self.clearListenerSelectionCommand;
        if(command==null){
            ChannelBasedRoutingMainTabViewModel target = self;
            RelayCommand newCommand = new RelayCommand(self.ClearListenerSelection);
            RelayCommand assigned = newCommand;
            created = assigned;
            target.clearListenerSelectionCommand=newCommand;
            command = created;
        }
        result = 0;
        return command;
    }
    /// <summary>
    /// Stores the localized FormatMismatch text in the shared `tooltip` variable and moves to step
    /// 101. The value this method returns is default, i.e. null, so callers must read `tooltip`
    /// instead.
    /// </summary>
    private static string ResolveFormatMismatchTooltip(ref int state, ref int result, ref int scratch, ref DeviceSnapshotApplyFailureReason remainingFlags, ref DeviceSnapshotApplyFailureReason currentFlag, ref string tooltip, ref DeviceSnapshotApplyFailureReason firstFlag, ref DeviceSnapshotApplyFailureReason secondFlag, ref DeviceSnapshotApplyFailureReason thirdFlag, DeviceSnapshotApplyFailureReason reason, ChannelBasedRoutingMainTabViewModel self)
    {
        string text = self._localizationService.ResolveCopyPasteFailureReasonLocalization(DeviceSnapshotApplyFailureReason.FormatMismatch);
        tooltip = text;
        state = 101;
        string none = default;
        return none;
    }
    /// <summary>
    /// Works on a copy of Listeners, so sorting never reorders the source collection. The filter
    /// predicate from `context` applies only while IsFilterOpen is true; otherwise every sorted
    /// listener is shown. After the update, OnListenersUpdated is queued on the UI thread, not
    /// called inline.
    /// </summary>
    private static void UpdateFilteredListenersCore(ref int state, ref int result, ref int scratch, ref ListenersUpdateContext context, ref List<ObservableCBRListener> listeners, ChannelBasedRoutingMainTabViewModel self)
    {
        List<ObservableCBRListener> copy = self.Listeners.ToList();
        listeners = copy;
        copy = self.CreateSortedCopyForDevices(listeners, self.ListenersSortColumnIndex, self.ListenerColumnSortDirection);
        listeners = copy;
        self.FilteredListeners.UpdateWith(self.IsFilterOpen?listeners.Where(context.MatchesFilter).ToList():listeners, true, null);
        self._dispatcherService.EnqueueOnUiThread(context.OnListenersUpdated);
        result = 0;
    }
    private static void CheckAddSelectionGroupFlyoutOpenChanged(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        int next = (EqualityComparer<bool>.Default.Equals(self._isAddSelectionGroupFlyoutOpen, value)?1:0)*1+167;
        state = next;
    }
    private static void SkipSortDirectionValue(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, ListSortDirection value)
    {
        result = 0;
    }
    /// <summary>
    /// Setter with a hook: OnIsFilterOpenChanged runs after the field write and before
    /// PropertyChanged is raised.
    /// </summary>
    private static void SetIsFilterOpen(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self, bool value)
    {
        self.OnPropertyChanging(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangingArgs.IsFilterOpen);
        self._isFilterOpen=value;
        self.OnIsFilterOpenChanged(value);
        self.OnPropertyChanged(global::CommunityToolkit.Mvvm.ComponentModel.__Internals.__KnownINotifyPropertyChangedArgs.IsFilterOpen);
        result = 0;
    }
    /// <summary>
    /// Refreshes talkers first and then listeners.
    /// </summary>
    private static void RefreshFilteredDevices(ref int state, ref int result, ref int scratch, ChannelBasedRoutingMainTabViewModel self)
    {
        self.UpdateFilteredTalkers();
        self.UpdateFilteredListeners();
        result = 0;
    }
}
