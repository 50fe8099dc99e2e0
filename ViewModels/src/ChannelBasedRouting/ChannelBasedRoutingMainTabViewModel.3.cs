/*
 * Static step helpers carry out the channel-based routing tab's work on the view model instance
 * passed in. The work covers loading and saving talker and listener sort settings, writing backing
 * fields between property-changing and property-changed notifications, lazily creating relay
 * commands, reporting analytics and queuing work on the UI thread. Every helper takes three
 * integers by reference. Branching steps write the first integer as a fixed base plus a 0/1 (or
 * 0/2) outcome, and many linear steps set the second to zero. Data passed between steps goes
 * through the instance's fields and through objects such as qw, rf, rl and rj that are shared by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using CommunityToolkit.Mvvm.Input;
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

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
    {
        /// <summary>
        /// Reads both stored sort settings and applies them to the talker and listener tables, also
        /// handing the loaded options back through d and e. A null setting falls back to column 0,
        /// ascending. A stored index is clamped into 0.._maxDataTableColumnIndex, so a stale index
        /// above the maximum becomes the maximum and a negative one becomes 0.
        /// </summary>
        private static void getScheduledExclusivesetLevel(ref int a, ref int b, ref int c, ref SortColumnOption d, ref SortColumnOption e, ChannelBasedRoutingMainTabViewModel f)
        {
            d = f._settingsService.GetChannelBasedOverviewTalkersSortingSetting();
            f.TalkersSortColumnIndex = Math.Clamp(d?.Index ?? 0, 0, _maxDataTableColumnIndex);
            f.TalkerColumnSortDirection = d?.Direction ?? ListSortDirection.Ascending;
            e = f._settingsService.GetChannelBasedOverviewListenersSortingSetting();
            f.ListenersSortColumnIndex = Math.Clamp(e?.Index ?? 0, 0, _maxDataTableColumnIndex);
            f.ListenerColumnSortDirection = e?.Direction ?? ListSortDirection.Ascending;
            b = 0;
        }
        private static void SetImplementationFlagsXMLUtil(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ref HotKeyCommandArgs? e)
        {
            // Reports whether the hotkey arguments were supplied, then branches on the same fact:
            // a becomes 27 when e has a value and 28 when it is null.
            d._analyticsService.ReportHotkeyInteraction(HotkeyAction.CreateNewRoutingGroup, e.HasValue);
            a = (e.HasValue ? 0 : 1) + 27;
        }
        private static string TokenIsAppContainergetTask(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            // Reads the backing field directly, so no notification or change hook runs.
            string listenersNameFilter;
            listenersNameFilter = d._listenersNameFilter;
            b = 0;
            return listenersNameFilter;
        }
        private static void DateOfBirthCCPASCAL(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, bool e)
        {
            // Compares the stored flag with the incoming value: a is 164 when they are equal and
            // 163 when they differ, so the following step depends on whether the value would
            // change.
            a = (d._hasMilanDevicesInOtherSystems == e ? 1 : 0) + 163;
        }
        private static void BitArrayTextToDefinition(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ObservableDevice e)
        {
            // The enlightened listener is cleared first, so after this step only the talker can be
            // enlightened. The talker assignment toggles: passing the device that is already
            // enlightened sets it to null, and any other device becomes the enlightened talker.
            d.EnlightenedListener = null;
            d.EnlightenedTalker = d.EnlightenedTalker == e ? null : e;
            b = 0;
        }
        private static IRelayCommand<ObservableDevice> ParamNameSurrogate(ref int a, ref int b, ref int c, ref RelayCommand<ObservableDevice> d, ChannelBasedRoutingMainTabViewModel e)
        {
            // Lazy creation: the command is built once and cached in the field, and later calls
            // return the cached instance. d receives the new instance only on the call that
            // creates it.
            if (e.enlightenTalkerCommand == null)
            {
                e.enlightenTalkerCommand = d = new RelayCommand<ObservableDevice>(e.EnlightenTalker);
            }
            b = 0;
            return e.enlightenTalkerCommand;
        }
        private static string getCurrentInfoModeInvalidEscape(ref int a, ref int b, ref int c, ref DeviceSnapshotApplyFailureReason d, ref DeviceSnapshotApplyFailureReason e, ref string f, ref DeviceSnapshotApplyFailureReason g, ref DeviceSnapshotApplyFailureReason i, ref DeviceSnapshotApplyFailureReason l, DeviceSnapshotApplyFailureReason m, ChannelBasedRoutingMainTabViewModel n)
        {
            // Copies the incoming reason into d and e. The next state is 93 when HasFeedbackLoop
            // is set and 94 otherwise. The returned string is always null.
            d = m;
            e = d;
            a = (e.HasFlag(DeviceSnapshotApplyFailureReason.HasFeedbackLoop) ? 0 : 1) + 93;
            return default;
        }
        private static void ConcurrentBagTryTakeStealsClientWellKnownEntry(ref int a, ref int b, ref int c, Exception d, ref bool e, ref HashSet<DeviceUniqueKey> f, ref IEnumerator<DeviceUniqueKey> g, ref DeviceUniqueKey i, ref HashSet<DeviceUniqueKey> l, ref IImmutableSet<DeviceUniqueKey> m, ref IDeviceSelectionGroup n, ref object? o, ChannelBasedRoutingMainTabViewModel p)
        {
            // Clears the flag held by the caller and sets the next state to 329, whatever
            // exception or enumeration values were passed in.
            e = false;
            a = 329;
        }
        private static string getSandboxInteropMethodImplAttribute(ref int a, ref int b, ref int c, ref DeviceSnapshotApplyFailureReason d, ref DeviceSnapshotApplyFailureReason e, ref string f, ref DeviceSnapshotApplyFailureReason g, ref DeviceSnapshotApplyFailureReason i, ref DeviceSnapshotApplyFailureReason l, DeviceSnapshotApplyFailureReason m, ChannelBasedRoutingMainTabViewModel n)
        {
            // Tests the reason held in d, not the m parameter: the next state is 99 when
            // DeviceLocked is set and 100 otherwise.
            l = d;
            a = (l.HasFlag(DeviceSnapshotApplyFailureReason.DeviceLocked) ? 0 : 1) + 99;
            return default;
        }
        private static Task getPrivateBinPathAddCount(ref int a, ref int b, ref int c, ref ChannelBasedRoutingMainTabViewModel.rl d, ChannelBasedRoutingMainTabViewModel e, object f)
        {
            // Fills the state machine struct with a fresh builder, the instance, the argument and
            // a state of -1 before Start runs it. Start executes the struct's first step on the
            // calling thread. The builder's Task is returned, so the caller can await the whole
            // operation.
            d.dty = AsyncTaskMethodBuilder.Create();
            d.dtz = e;
            d.arg = f;
            d.dtx = -1;
            d.dty.Start(ref d);
            Task task = d.dty.Task;
            b = 0;
            return task;
        }
        private static void AsyncgetMDStreamVersion(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, int e)
        {
            // ListSortDirection has Ascending as 0 and Descending as 1, so XOR with Descending
            // flips the direction: Ascending (0) ^ 1 gives Descending (1), and Descending (1) ^ 1
            // gives Ascending (0). Setting the property runs its change hook and notifications.
            d.TalkerColumnSortDirection = d.TalkerColumnSortDirection ^ ListSortDirection.Descending;
            b = 0;
        }
        private static void ToUniversalTimeLocalVariableInfo(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ObservableDevice e)
        {
            // Queues the stored dqv delegate through the dispatcher service, then records the
            // talker-enlightened analytics event.
            d._dispatcherService.EnqueueOnUiThread(d.dqv);
            d._analyticsService.ReportCBRTalkerEnlightened();
            b = 0;
        }
        private static void BlockSizeValueFUNCFLAGFDEFAULTBIND(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, int e)
        {
            // Follows the setter order used throughout: changing is raised while the old value is
            // still stored, then the field is written. The partial change hook sees the new value
            // before changed listeners are notified.
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.ListenersSortColumnIndex);
            d._listenersSortColumnIndex = e;
            d.OnListenersSortColumnIndexChanged(e);
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.ListenersSortColumnIndex);
            b = 0;
        }
        private static void CreateManifestTYPEATTR(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ObservableDevice e)
        {
            // Only resets the second counter; the instance and device are not touched.
            b = 0;
        }
        private static void WhenAllDisableFilter(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, string e)
        {
            // string.Equals compares ordinally, and two nulls count as equal. a is 264 when the
            // tooltip is unchanged and 263 when it differs.
            a = (string.Equals(d._pasteConnectionsToolTip, e) ? 1 : 0) + 263;
        }
        private static void UnsafeRegisterWaitForSingleObjectgetCapsLock(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            // Clears the selection through the property, so its notifications and change handling
            // still run.
            d.SelectedTalker = null;
            b = 0;
        }
        private static void CMSSECTIONIDSTRINGSECTIONAccessAllowedObject(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, NavigliObservableCollection<ObservableCBRListener> e)
        {
            // Replaces the whole collection reference instead of editing its contents, so bindings
            // are notified once for the new instance.
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.FilteredListeners);
            d._filteredListeners = e;
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.FilteredListeners);
            b = 0;
        }
        private static void IIDENTITYAUTHORITYDOESDEFINITIONMATCHREFERENCEFLAGEXACTMATCHREQUIREDInterface(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, string e)
        {
            b = 0;
        }
        private static void setFormatTraceGuidQueryInfo(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            // Builds a request whose source is this view model and sends it to the navigation
            // service with the devices tab as the target.
            d._navigationService.Navigate(NavigationRequest.From(d).ToDevicesTab());
            b = 0;
        }
        private static void CodePageEncodingOnDeserializingAttribute(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, string e)
        {
            // Both the name and the derived validity property are notified, because validity
            // depends on the name. The add command's can-execute state is then refreshed, so its
            // enabled state follows the new name.
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.NewSelectionGroupName);
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsValidNewSelectionGroupName);
            d._newSelectionGroupName = e;
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.NewSelectionGroupName);
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsValidNewSelectionGroupName);
            d.AddSelectionGroupCommand.NotifyCanExecuteChanged();
            b = 0;
        }
        private static void getAuditFlagsEmptyCAHolder(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ref HotKeyCommandArgs? e)
        {
            // Only resets the second counter; the hotkey arguments are not read.
            b = 0;
        }
        private static void CreateValueCallbackResourceManagerLookingForResourceSet(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, bool e)
        {
            b = 0;
        }
        private static void addUnhandledExceptionCondition(ref int a, ref int b, ref int c, Exception d, ref bool e, ref DeviceSnapshotApplyFailureReason f, ref IEnumerator<ObservableCBRListener> g, ref ObservableCBRListener i, ref DeviceSnapshotApplyFailureReason l, ChannelBasedRoutingMainTabViewModel m)
        {
            // The 0/1 outcome is doubled, so the next state is 85 when DifferentCapabilities is
            // set in l and 83 otherwise; 84 is never produced here.
            a = (l.HasFlag(DeviceSnapshotApplyFailureReason.DifferentCapabilities) ? 1 : 0) * 2 + 83;
        }
        private static void ClaimsPrincipalSecurityException(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, int e)
        {
            b = 0;
        }
        private static IRelayCommand<int> ToBaseCharArrayStageComponentFile(ref int a, ref int b, ref int c, ref RelayCommand<int> d, ChannelBasedRoutingMainTabViewModel e)
        {
            // Same lazy pattern as the other commands: the sort command is created on first
            // access, then reused.
            if (e.sortTalkersCommand == null)
            {
                e.sortTalkersCommand = d = new RelayCommand<int>(e.SortTalkers);
            }
            b = 0;
            return e.sortTalkersCommand;
        }
        private static void TypeLoadExceptionHolderPermissionRequest(ref int a, ref int b, ref int c, NavigationRequestedEventArgs d, ChannelBasedRoutingMainTabViewModel e)
        {
            // Hands the request to the talker navigation handling first. It then branches on the
            // target: 44 when the listeners place is requested, 45 otherwise.
            e.ProcessNavigationToTalker(d);
            a = (d.TargetPlace == ApplicationPlace.ChannelBasedRoutingTabListeners ? 0 : 1) + 44;
        }
        private static void getIssuerCopyToAsyncInternald(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, NavigliObservableCollection<ObservableDevice> e)
        {
            b = 0;
        }
        private static void InternalAssemblyBuildergrfFlags(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, bool e)
        {
            // a is 148 when the routing-open flag already equals e and 147 when it would change.
            a = (d._isRoutingOpen == e ? 1 : 0) + 147;
        }
        private static void ExpirationConfigNode(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, NavigliObservableCollection<ConnectionData> e)
        {
            // Swaps the header collection reference between the changing and changed
            // notifications; there is no equality check here.
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.HeaderConnections);
            d._headerConnections = e;
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.HeaderConnections);
            b = 0;
        }
        private static void GetOtherMethodsSetSecurityDescriptorBinaryForm(ref int a, ref int b, ref int c, ref qw d, ref List<ObservableDevice> e, ChannelBasedRoutingMainTabViewModel f)
        {
            // Maps the matching connections to devices with the stored selector, then removes
            // duplicates using the device type's equality. This way a device that appears in
            // several connections is listed once before sorting.
            e = f.Connections.Where(d.dsm).Select(qs.dqx.drn).Distinct().ToList();
            // Sorts a copy using the current talker column and direction, so the list order
            // follows the persisted sort choice.
            e = f.CreateSortedCopyForDevices(e, f.TalkersSortColumnIndex, f.TalkerColumnSortDirection);
            // While the filter panel is open, only devices that pass the dsn predicate reach
            // FilteredTalkers; otherwise the whole sorted list is used.
            f.FilteredTalkers.UpdateWith(f.IsFilterOpen ? e.Where(d.dsn).ToList() : e, true, null);
            f._dispatcherService.EnqueueOnUiThread(d.dso);
            b = 0;
        }
        private static void AtRequiredSXX(ref int a, ref int b, ref int c, Exception d, ref bool e, ref DeviceSnapshotApplyFailureReason f, ref IEnumerator<ObservableCBRListener> g, ref ObservableCBRListener i, ref DeviceSnapshotApplyFailureReason l, ChannelBasedRoutingMainTabViewModel m)
        {
            // Paste availability and its tooltip are reset together, so the UI never offers paste
            // while showing a leftover explanation.
            m.CanPasteConnections = false;
            m.PasteConnectionsToolTip = null;
            b = 0;
        }
        private static string CalendarAlgorithmTypeCCMkeys(ref int a, ref int b, ref int c, ref DeviceSnapshotApplyFailureReason d, ref DeviceSnapshotApplyFailureReason e, ref string f, ref DeviceSnapshotApplyFailureReason g, ref DeviceSnapshotApplyFailureReason i, ref DeviceSnapshotApplyFailureReason l, DeviceSnapshotApplyFailureReason m, ChannelBasedRoutingMainTabViewModel n)
        {
            // Like the sibling helpers, this tests the reason held in d: the next state is 95 when
            // DifferentCapabilities is set and 96 otherwise.
            g = d;
            a = (g.HasFlag(DeviceSnapshotApplyFailureReason.DifferentCapabilities) ? 0 : 1) + 95;
            return default;
        }
        private static void HexaddProgressChanged(ref int a, ref int b, ref int c, ref qw d, ref List<ObservableDevice> e, ChannelBasedRoutingMainTabViewModel f)
        {
            // The shared object records the instance and the talker selected at this moment. Later
            // steps that read it therefore use this snapshot even if the selection changes
            // meanwhile.
            d = new qw();
            d.dsl = f;
            d.selectedTalker = f.SelectedTalker;
            // a is 107 when a listener is enlightened and 108 when none is.
            a = (f.EnlightenedListener != null ? 0 : 1) + 107;
        }
        private static void getIsMulticastCleanUpNativeData(ref int a, ref int b, ref int c, NavigationRequestedEventArgs d, ChannelBasedRoutingMainTabViewModel e)
        {
            // Checks the same target place as the navigation handler above but processes nothing:
            // 44 for the listeners place, 45 otherwise.
            a = (d.TargetPlace == ApplicationPlace.ChannelBasedRoutingTabListeners ? 0 : 1) + 44;
        }
        private static void getTypesAccessDeniedObject(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ObservableDevice e)
        {
            // Listeners are refreshed before the selection is written. A null device keeps the
            // current selection, and the next state is 281 for a non-null device and 282 for null.
            d.UpdateFilteredListeners();
            d.SelectedTalker = e ?? d.SelectedTalker;
            a = (e != null ? 0 : 1) + 281;
        }
        private static void CriticalHandleActivate(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, string e)
        {
            // The vendor-and-type filter goes through its partial change hook between the two
            // notifications, so the hook sees the new text.
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.TalkersVendorAndTypeFilter);
            d._talkersVendorAndTypeFilter = e;
            d.OnTalkersVendorAndTypeFilterChanged(e);
            d.OnPropertyChanged(
                __KnownINotifyPropertyChangedArgs.TalkersVendorAndTypeFilter);
            b = 0;
        }
        private static void ReflectionContextgetDeclaredMethods(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, bool e)
        {
            // Plain notifying setter for tab visibility, with no change hook.
            d.OnPropertyChanging(
                __KnownINotifyPropertyChangingArgs.IsTabVisible);
            d._isTabVisible = e;
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsTabVisible);
            b = 0;
        }
        private static void getMutexRightsRemoveAccessRule(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ListSortDirection e)
        {
            // Sort direction changes run their hook after the field is written, so the hook reads
            // the new direction.
            d.OnPropertyChanging(
                __KnownINotifyPropertyChangingArgs.ListenerColumnSortDirection);
            d._listenerColumnSortDirection = e;
            d.OnListenerColumnSortDirectionChanged(e);
            d.OnPropertyChanged(
                __KnownINotifyPropertyChangedArgs.ListenerColumnSortDirection);
            b = 0;
        }
        private static void getFlowControlMissingSatelliteAssemblyException(ref int a, ref int b, ref int c, Exception d, ref bool e, ref HashSet<DeviceUniqueKey> f, ref IEnumerator<DeviceUniqueKey> g, ref DeviceUniqueKey i, ref HashSet<DeviceUniqueKey> l, ref IImmutableSet<DeviceUniqueKey> m, ref IDeviceSelectionGroup n, ref object? o, ChannelBasedRoutingMainTabViewModel p)
        {
            // Loop body over an enumerator that has already been advanced. It adds the current key
            // to the set (duplicates are ignored by HashSet) and then advances: 319 to repeat, 321
            // when the sequence is exhausted.
            i = g.Current;
            f.Add(i);
            a = g.MoveNext() ? 319 : 321;
        }
        private static IRelayCommand AccessTokenReflectionOnlyGetAssemblies(ref int a, ref int b, ref int c, ref RelayCommand d, ChannelBasedRoutingMainTabViewModel e)
        {
            // Close-routing command, created once and cached like the others.
            if (e.closeRoutingCommand == null)
            {
                e.closeRoutingCommand = d = new RelayCommand(e.CloseRouting);
            }
            b = 0;
            return e.closeRoutingCommand;
        }
        private static void EventCacheKeygetMaxDegreeOfParallelism(ref int a, ref int b, ref int c, ref object d, ref rg e, ChannelBasedRoutingMainTabViewModel f, IConnectionsStatusViewModelFactory g, ILocalizationService i, IDevicesService l, IRedundantConnectionsService m, IDynamicMappingsService n, IControllerService o, IDispatcherService p, IChannelRoutingViewModel s, ISelectionGroupsService t, IAnalyticsService v, IAppSettingsService x, IMainAppStateService y, IDeviceSystemService @as, INavigationService bs, INavigliDialogService by, ITeachingTipsService cc)
        {
            // Dismisses the selection-groups tip without an analytics report, then subscribes dtq
            // so that later changes to the tips to show reach the instance.
            f._teachingTipsService.Dismiss(TeachingTip.RoutingListenersSelectionGroups, TeachingTipAnalyticsBehavior.Silent);
            f._teachingTipsService.TipsToShowChanged += e.dtq;
            b = 0;
        }
        private static void GetPathRootreserved(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, ObservableDevice e)
        {
            // The enlightened talker setter runs its change hook before listeners receive the
            // changed notification.
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.EnlightenedTalker);
            d._enlightenedTalker = e;
            d.OnEnlightenedTalkerChanged(e);
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.EnlightenedTalker);
            b = 0;
        }
        private static void RuntimeMethodInfoIsNeutralCulture(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, string e)
        {
            b = 0;
        }
        private static void FUNCFLAGFREQUESTEDITIIdentity(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, NavigliObservableCollection<ConnectionData> e)
        {
            // The connections collection is replaced whole, with notifications around the write.
            d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.Connections);
            d._connections = e;
            d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.Connections);
            b = 0;
        }
        private static void NameInfomhandle(ref int a, ref int b, ref int c, ref rf d, DevicesUpdatedEventArgs e, ChannelBasedRoutingMainTabViewModel f)
        {
            // The event arguments and the instance are packed into a new shared object. The update
            // is then handled through the dispatcher instead of directly on the thread that raised
            // the event.
            d = new rf();
            d.e = e;
            d.dti = f;
            f._dispatcherService.EnqueueOnUiThread(d.dtj);
            b = 0;
        }
        private static void ZeroNumOverflow(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, bool e)
        {
            b = 0;
        }
        private static bool CDBurningSinkProviderData(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            // Always returns true.
            b = 0;
            return true;
        }
        private static void SetRangeASCIIEncoding(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, string e)
        {
            // Ordinal comparison of the listeners vendor filter: a is 244 when the value is
            // unchanged and 243 when it differs.
            a = (string.Equals(d._listenersVendorAndTypeFilter, e) ? 1 : 0) + 243;
        }
        private static bool ToStringEndgetDateTime(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            b = 0;
            // Returns the backing field without any side effects.
            return d._isRoutingOpen;
        }
        private static void BodyEndgetMemberAccess(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, bool e)
        {
            // a is 188 when the filter-open flag is unchanged and 187 when it would change.
            a = (d._isFilterOpen == e ? 1 : 0) + 187;
        }
        private static string FieldMetadataAppDomainManagerAssembly(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            string talkersNameFilter;
            // Reads the talkers name filter field directly, without notifications.
            talkersNameFilter = d._talkersNameFilter;
            b = 0;
            return talkersNameFilter;
        }
        private static void DuplicateTokenMandatoryPolicy(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, bool e)
        {
            // a is 176 when the remove-group flyout flag is unchanged and 175 when it differs.
            a = (d._isRemoveSelectionGroupFlyoutOpen == e ? 1 : 0) + 175;
        }
        private static void getLargestWindowWidthEnvoySinks(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            // Saves the current talker column and direction, which the loader above reads back and
            // clamps. The talkers list is then rebuilt in the new order, and the change is
            // reported to analytics.
            d._settingsService.SetChannelBasedOverviewTalkersSortingSettings(
                new SortColumnOption(d.TalkersSortColumnIndex,
                    d.TalkerColumnSortDirection));
            d.UpdateFilteredTalkers();
            d.ReportTalkersSortingChanged();
            b = 0;
        }
        private static void MuiResourceTypeIdStringStringIdsFileStatusFlags(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d, NavigationRequestedEventArgs e)
        {
            // a is 48 when the request selected a talker and 47 when it did not.
            a = (d.TrySelectTalkerFromRequest(e) ? 1 : 0) + 47;
        }
        private static ObservableCollection<IDeviceSelectionGroup> setWriteTimeoutSetSize(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            b = 0;
            // Returns the dqr collection instance itself, not a copy.
            return d.dqr;
        }
        private static void setPersistKeyInCspNotHebrewDigit(ref int a, ref int b, ref int c, ref object d, ChannelBasedRoutingMainTabViewModel e)
        {
            // a is 269 while a selection group is selected and 270 when none is.
            a = (e.SelectedGroup != null ? 0 : 1) + 269;
        }
        private static NavigliObservableCollection<ConnectionData> InvalidOperationExceptiongetVisualizerObjectSourceTypeName(ref int a, ref int b, ref int c, ChannelBasedRoutingMainTabViewModel d)
        {
            NavigliObservableCollection<ConnectionData> headerConnections;
            // Returns the stored header collection reference as is.
            headerConnections = d._headerConnections;
            b = 0;
            return headerConnections;
        }
        private static bool SoapMethodAttributeCollect(ref int a, ref int b, ref int c, ref rj d, ref TalkerStreamId? e, ref ObservableDevice f, NavigationRequestedEventArgs g, ChannelBasedRoutingMainTabViewModel i)
        {
            // Prepares a new shared object and reads the requested talker stream. The doubled
            // outcome gives 53 when a stream is present and 55 when it is absent. The returned
            // bool is always false.
            d = new rj();
            e = g.TargetTalkerStream;
            a = (e.HasValue ? 0 : 1) * 2 + 53;
            return default;
        }
    }
}
