/*
 * Supplies the step helpers behind ChannelBasedRoutingMainTabViewModel's channel-based routing
 * tab: commands built on first use, property getters, setters that raise change notifications, and
 * actions for routing, sorting, selection groups, teaching tips and copying device connections.
 * Each static step method receives target, status and spare by reference; most finish by setting
 * status, while branch helpers set target to one of two numbers picked by a condition. Setters
 * always raise PropertyChanging, store the field, run any change hook, then raise PropertyChanged.
 * The nested classes qs and qt keep one shared instance plus delegate fields, while qu, qv, qw and
 * qx carry captured values such as an exception, the view model or a selected talker into dialog
 * builders, filters and connection checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelBasedRoutingMainTabViewModel : ObservableObject, IChannelBasedRoutingMainTabViewModel, IAppTab, INavigationAware
{
    /// <summary>
    /// Returns the command cached in toggleIsAddSelectionGroupFlyoutOpenHotKeyCommand, building it
    /// on the first call so every later call hands back the same instance.
    /// </summary>
    private static IRelayCommand<HotKeyCommandArgs?> CMSUSAGEPATTERNSCOPEAPPLICATIONInitialQuotePunctuation(ref int target, ref int status, ref int spare, ref RelayCommand<HotKeyCommandArgs?> created, ChannelBasedRoutingMainTabViewModel viewModel)
    {
        RelayCommand<HotKeyCommandArgs?> command = viewModel.toggleIsAddSelectionGroupFlyoutOpenHotKeyCommand;
        if (command is null)
        {
            // created is written only on the call that builds the command; calls that find the
            // cached field leave it untouched.
            created = new RelayCommand<HotKeyCommandArgs?>(viewModel.ToggleIsAddSelectionGroupFlyoutOpenHotKey);
            // Storing into the field before returning is what makes later calls skip the null
            // branch and reuse this instance.
            viewModel.toggleIsAddSelectionGroupFlyoutOpenHotKeyCommand = created;
            command = created;
        }
        status = 0;
        return command;
    }
    private static void CryptDeriveKeyB(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        viewModel.UpdateSelectionGroups();
        status = 0;
    }
    private static void MoveNextTable(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        viewModel.UpdateCopyPasteConnectionsState();
        status = 0;
    }
    /// <summary>
    /// Returns the view model's dqs collection object itself, so callers see later changes made to
    /// that same collection.
    /// </summary>
    private static NavigliObservableCollection<ObservableCBRListener> FromGlobalAccessCacheUTFDecoder(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        NavigliObservableCollection<ObservableCBRListener> listeners = viewModel.dqs;
        status = 0;
        return listeners;
    }
    private static bool getTypeInfoDeclaredEvents(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        bool isOpen = viewModel._isAddSelectionGroupFlyoutOpen;
        status = 0;
        return isOpen;
    }
    private static void PowRevokeObjectParam(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, ObservableCBRListener listener) {
        // Takes the listener's current connections, including those known to the redundant
        // connections service, and keeps them as the one pending copy, replacing any earlier
        // snapshot.
        viewModel._copiedDeviceConnectionSnapshot = DeviceConnectionsSnapshot.FromDevice(listener, viewModel._redundantConnectionsService);
        // The analytics event is raised only after the snapshot is stored, so a FromDevice
        // exception skips the report.
        viewModel._analyticsService.ReportCopyDeviceConnections(ApplicationPlaceAnalytics.ChannelBasedOverview);
        status = 0;
    }
    private static void GetTypeHandleTaskToApm(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        // IsRoutingOpen is set before both lists are refiltered; the talker filter step in qw
        // branches on IsRoutingOpen, so filtering that uses it sees the open state.
        viewModel.IsRoutingOpen = true;
        viewModel.UpdateFilteredListeners();
        viewModel.UpdateFilteredTalkers();
        viewModel._analyticsService.ReportButtonActionChannelsOverview(ChannelsOverviewButtonAnalytics.Routing);
        status = 0;
    }
    private static void IsUsedUpASCIIEncoding(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, bool value) {
        // PropertyChanging is raised before the store so handlers can still read the old value;
        // PropertyChanged follows once the field holds the new one.
        viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsTabSelectable);
        viewModel._isTabSelectable = value;
        viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsTabSelectable);
        status = 0;
    }
    private static bool GacMembershipConditionAddProperty(ref int target, ref int status, ref int spare, ref rj closure, ref TalkerStreamId? talkerStreamId, ref ObservableDevice? talker, NavigationRequestedEventArgs navigationEventArgs, ChannelBasedRoutingMainTabViewModel viewModel) {
        status = 0;
        return false;
    }
    private static void BuiltinBackupOperatorsSidCleanupCode(ref int target, ref int status, ref int spare, Exception ex, ref bool lockTaken, ref HashSet<DeviceUniqueKey> keys, ref IEnumerator<DeviceUniqueKey> enumerator, ref DeviceUniqueKey key, ref HashSet<DeviceUniqueKey> groupKeys, ref IImmutableSet<DeviceUniqueKey> immutableKeys, ref IDeviceSelectionGroup group, ref object lockObject, ChannelBasedRoutingMainTabViewModel viewModel) {
        // Branch helper: with at least one selected listener target becomes 317, with an empty
        // selection 328; status is left as it was.
        target = viewModel.SelectedListeners.Count > 0 ? 317 : 328;
    }
    private static void setPercentNegativePatternAddAuditRule(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, ref HotKeyCommandArgs? args) {
        // Postpones the selection-groups teaching tip and counts it as a followed action, without
        // changing the flyout state.
        viewModel._teachingTipsService.RemindLater(TeachingTip.RoutingListenersSelectionGroups, Services.Interfaces.TeachingTipAnalyticsBehavior.AsFollowedAction);
        status = 0;
    }
    private static void EndExceptionBlockProcessID(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, int value) {
        // Order matters: OnTalkersSortColumnIndexChanged runs after the field is stored, so the
        // hook reads the new index, and before PropertyChanged, so bound views see any state the
        // hook changes in the same update.
        viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.TalkersSortColumnIndex);
        viewModel._talkersSortColumnIndex = value;
        viewModel.OnTalkersSortColumnIndexChanged(value);
        viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.TalkersSortColumnIndex);
        status = 0;
    }
    private static void ApplicationIsolationByMachinegetRaiseMethod(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        viewModel.SaveCurrentState();
        status = 0;
    }
    private static string EnumerateSubKeysIEnumUnknown(ref int target, ref int status, ref int spare, ref DeviceSnapshotApplyFailureReason currentReason, ref DeviceSnapshotApplyFailureReason reason, ref string text, ref DeviceSnapshotApplyFailureReason matchedReason, ref DeviceSnapshotApplyFailureReason switchReason, ref DeviceSnapshotApplyFailureReason otherReason, DeviceSnapshotApplyFailureReason failureReason, ChannelBasedRoutingMainTabViewModel viewModel) {
        // The localized message for DifferentCapabilities is written into the ref text and target
        // is set to 101; the return value is default, so the message travels only through text.
        text = viewModel._localizationService.ResolveCopyPasteFailureReasonLocalization(DeviceSnapshotApplyFailureReason.DifferentCapabilities);
        target = 101;
        return default;
    }
    private static void PartialTrustVisibilityLevelFUsesGetLastError(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        viewModel.SelectedListeners.UpdateWith(viewModel.FilteredListeners, true);
        status = 0;
    }
    private static void PARAMFLAGFOPTEraInfo(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        // Saves the talker sort column and direction in settings first, then refilters talkers and
        // reports the sort change, so the stored settings already match the order the list is
        // rebuilt with.
        viewModel._settingsService.SetChannelBasedOverviewTalkersSortingSettings(new Services.Interfaces.SortColumnOption((int)viewModel.TalkersSortColumnIndex, viewModel.TalkerColumnSortDirection));
        viewModel.UpdateFilteredTalkers();
        viewModel.ReportTalkersSortingChanged();
        status = 0;
    }
    private static void StartDTDSubsetCreateInstance(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, ref HotKeyCommandArgs? args) {
        // Toggles the flyout from its current value, so two calls in a row return it to where it
        // started; the teaching tip is postponed either way.
        viewModel.IsAddSelectionGroupFlyoutOpen = !viewModel.IsAddSelectionGroupFlyoutOpen;
        viewModel._teachingTipsService.RemindLater(TeachingTip.RoutingListenersSelectionGroups, Services.Interfaces.TeachingTipAnalyticsBehavior.AsFollowedAction);
        status = 0;
    }
    private static void ThreadTransferReceiveEnumNestedTypes(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        viewModel.InvalidateTeachingTips();
        status = 0;
    }
    private static IAsyncRelayCommand MemoryBarrierReturnXmlElementName(ref int target, ref int status, ref int spare, ref AsyncRelayCommand created, ChannelBasedRoutingMainTabViewModel viewModel)
    {
        // Lazily builds the async paste command around PasteDeviceConnections and caches it like
        // the synchronous commands above.
        AsyncRelayCommand command = viewModel.pasteDeviceConnectionsCommand;
        if (command is null)
        {
            created = new AsyncRelayCommand(viewModel.PasteDeviceConnections);
            viewModel.pasteDeviceConnectionsCommand = created;
            command = created;
        }
        status = 0;
        return command;
    }
    private static void getPathsStrongNameSignatureVerification(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, ObservableDevice value) {
        // Branch helper for the selected talker: EqualityComparer.Default copes with null on
        // either side, so a null field compared with a null value picks 216, and any mismatch
        // picks 215.
        target = EqualityComparer<ObservableDevice>.Default.Equals(viewModel._selectedTalker, value) ? 216 : 215;
    }
    private static IRelayCommand LSATRANSLATEDNAMEApplications(ref int target, ref int status, ref int spare, ref RelayCommand created, ChannelBasedRoutingMainTabViewModel viewModel)
    {
        // Builds the command for postponing the selection-groups teaching tip once and reuses it
        // afterwards.
        RelayCommand command = viewModel.teachingTipRoutingListenersSelectionGroupsRemindLaterCommand;
        if (command is null)
        {
            created = new RelayCommand(viewModel.TeachingTipRoutingListenersSelectionGroupsRemindLater);
            viewModel.teachingTipRoutingListenersSelectionGroupsRemindLaterCommand = created;
            command = created;
        }
        status = 0;
        return command;
    }
    private static void SystemEnvironmentInnerException(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, ObservableCBRListener value) {
        // Same two-way branch for the enlightened listener: equal to the current field picks 248,
        // different picks 247.
        target = EqualityComparer<ObservableCBRListener>.Default.Equals(viewModel._enlightenedListener, value) ? 248 : 247;
    }
    private static void getCustomAttributeTypeParallel(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, bool value) {
        status = 0;
    }
    private static void getHeadersPersist(ref int target, ref int status, ref int spare, ref object state, ref string property, ChannelBasedRoutingMainTabViewModel viewModel) {
        // Looks up the localized raw string under the key held in property and shows it as the
        // empty-content text; state is not read.
        viewModel.EmptyContent = viewModel._localizationService.RetrieveLocalizedRawString(property);
        status = 0;
    }
    private static void NotImplementedExceptionRetargetable(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, string value) {
        // String comparison here is ordinal and case-sensitive: with _emptyContent "No devices" a
        // new value "no devices" picks 151, an identical string picks 152.
        target = EqualityComparer<string>.Default.Equals(viewModel._emptyContent, value) ? 152 : 151;
    }
    private static ObservableCBRListener BeforeFieldInitsetAbbreviatedDayNames(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        ObservableCBRListener listener = viewModel._enlightenedListener;
        status = 0;
        return listener;
    }
    private static string ContextAttributeGetEqualityComparerForSerialization(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        // Unlike the sibling getters, this one ends with status 1 rather than 0.
        string text = viewModel.dqq;
        status = 1;
        return text;
    }
    private static void ToStringEndGlobalResourceContextBestFitCultureInfo(ref int target, ref int status, ref int spare, Exception ex, ref bool lockTaken, ref HashSet<DeviceUniqueKey> keys, ref IEnumerator<DeviceUniqueKey> enumerator, ref DeviceUniqueKey key, ref HashSet<DeviceUniqueKey> groupKeys, ref IImmutableSet<DeviceUniqueKey> immutableKeys, ref IDeviceSelectionGroup group, ref object lockObject, ChannelBasedRoutingMainTabViewModel viewModel) {
        // Sets status 4 and spare 325 and leaves target as it was.
        status = 4;
        spare = 325;
    }
    private static void ShrUnIsVisible(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, int value) {
        status = 0;
    }
    private static void ArchiveGetILGenerator(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, NavigliObservableCollection<ObservableDevice> value) {
        // Branch on whether the new talkers collection equals the current _talkers by the type's
        // default equality: 200 when equal, 199 otherwise.
        target = EqualityComparer<NavigliObservableCollection<ObservableDevice>>.Default.Equals(viewModel._talkers, value) ? 200 : 199;
    }
    private static bool HasShutdownStartedgetNow(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        // Reads the processing flag straight from the backing field, so no change notification is
        // raised.
        bool isProcessing = viewModel._isProcessing;
        status = 0;
        return isProcessing;
    }
    private static void GetNestedTypeFileSystemRights(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, int columnIndex) {
        // Direction is reset to Ascending before the column index changes, so anything reacting to
        // the new column already sees ascending order; choosing a new listener column therefore
        // always starts ascending.
        viewModel.ListenerColumnSortDirection = ListSortDirection.Ascending;
        viewModel.ListenersSortColumnIndex = columnIndex;
        status = 0;
    }
    private static void getUserDomainNameGetOptionalCustomModifiers(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, string value) {
        // Records a listener filter change in analytics under CbrFilterType.Listener.
        viewModel._analyticsService.ReportCBRFilterChanged(CbrFilterType.Listener);
        status = 0;
    }
    private static void getClassTypeLocalApplicationData(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, IDeviceSelectionGroup? value) {
        // Same notify order as the other setters, with OnSelectedGroupChanged running between the
        // store and PropertyChanged; a null group is stored like any other value.
        viewModel.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.SelectedGroup);
        viewModel._selectedGroup = value;
        viewModel.OnSelectedGroupChanged(value);
        viewModel.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.SelectedGroup);
        status = 0;
    }
    private static ListSortDirection ReadBlockAsyncInternaldPersistence(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel) {
        ListSortDirection direction = viewModel._listenerColumnSortDirection;
        status = 0;
        return direction;
    }
    private static void ReleaseBoundObjectsSetLengthToFirstNull(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, NavigliObservableCollection<ObservableDevice> value) {
        status = 0;
    }
    private static bool ReleaseWriterLockUIntArray(ref int target, ref int status, ref int spare, ref rk closure, ref ListenerStreamId? listenerStreamId, ref ObservableCBRListener? listener, NavigationRequestedEventArgs navigationEventArgs, ChannelBasedRoutingMainTabViewModel viewModel) {
        // A fresh rk instance is stored in closure on every call, so nothing carries over from an
        // earlier navigation.
        rk created = new();
        closure = created;
        ListenerStreamId? targetListenerStream = navigationEventArgs.TargetListenerStream;
        listenerStreamId = targetListenerStream;
        // Branches on the navigation target: when TargetListenerStream has a value target is 57,
        // without one 59; the bool result is default and not the outcome.
        target = listenerStreamId.HasValue ? 57 : 59;
        return default;
    }
    private static void ContractFailureKindTraceSynchronousWorkBegin(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, ref HotKeyCommandArgs? args) {
        // Toggles routing open or closed through the IsRoutingOpen property, so its notifications
        // fire; unlike the button path above, no refiltering or analytics happen here.
        viewModel.IsRoutingOpen = !viewModel.IsRoutingOpen;
        status = 0;
    }
    private static IRelayCommand<ObservableCBRListener> IsNaNIIDENTITYAUTHORITYREFERENCEIDENTITYTOTEXTFLAGS(ref int target, ref int status, ref int spare, ref RelayCommand<ObservableCBRListener> created, ChannelBasedRoutingMainTabViewModel viewModel)
    {
        // Lazily builds the copy command; its parameter is the listener whose connections
        // CopyDeviceConnections handles.
        RelayCommand<ObservableCBRListener> command = viewModel.copyDeviceConnectionsCommand;
        if (command is null)
        {
            created = new RelayCommand<ObservableCBRListener>(viewModel.CopyDeviceConnections);
            viewModel.copyDeviceConnectionsCommand = created;
            command = created;
        }
        status = 0;
        return command;
    }
    private static void getActionTimerHolder(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, string value) {
        // Ordinal comparison of the vendor-and-type filter text: equal strings pick 212, anything
        // else 211.
        target = EqualityComparer<string>.Default.Equals(viewModel._talkersVendorAndTypeFilter, value) ? 212 : 211;
    }
    private static void OpenSubKeyToken(ref int target, ref int status, ref int spare, ChannelBasedRoutingMainTabViewModel viewModel, string value) {
        status = 0;
    }
    /// <summary>
    /// Holds one shared instance in dqx, created by ITuplegetEntryPoint, plus delegate fields and
    /// small projection methods over connections, listeners, devices and dialog builders.
    /// </summary>
    [Serializable]
    private sealed class qs
    {
        public static qs dqx;

        /// <summary>
        /// Each delegate field is typed by its input and output: ConnectionData to connection ids
        /// or talker, listener to DeviceUniqueKey or EntityId, device to Task, and dialog builder
        /// to dialog.
        /// </summary>
        public static Func<ConnectionData, StreamConnectionId> dqy;

        public static Func<ObservableCBRListener, DeviceUniqueKey> dqz;

        public static Func<ObservableCBRListener, DeviceUniqueKey> dra;

        public static Func<ObservableCBRListener, DeviceUniqueKey> drb;

        public static Func<ObservableCBRListener, DeviceUniqueKey> drc;

        public static Func<ObservableDevice, Task> drd;

        public static Func<INavigliDialogBuilder, INavigliDialogViewModel> dre;

        public static Func<ObservableCBRListener, EntityId> drf;

        public static Func<ConnectionData, ObservableDevice> drg;

        public static Func<ConnectionData, HeaderConnectionId> drh;

        public static Func<ObservableCBRListener, DeviceUniqueKey> dri;

        public static Func<ObservableCBRListener, DeviceUniqueKey> drj;

        private static nint[] LibrarygetDeploymentManifestBytes;

        /// <summary>
        /// Projects a connection onto its talker device.
        /// </summary>
        private static ObservableDevice UtcTicksNegate(ref int target, ref int status, ref int spare, ConnectionData connection)
        {
            ObservableDevice talker = connection.Talker;
            status = 0;
            return talker;
        }

        private static EntityId NoScrubDataEuropeanNumberSeparator(ref int target, ref int status, ref int spare, ObservableCBRListener listener)
        {
            EntityId entityId = listener.EntityId;
            status = 0;
            return entityId;
        }

        private static DeviceUniqueKey ArraySegmentEnumeratorsetPrimaryIdentitySelector(ref int target, ref int status, ref int spare, ObservableCBRListener listener)
        {
            // Projects a listener onto its DeviceUniqueKey; the methods below built the same way
            // return the same key for the same listener.
            DeviceUniqueKey key = listener.DeviceUniqueKey;
            status = 0;
            return key;
        }

        private static StreamConnectionId NoGCRegiongetPermissionSet(ref int target, ref int status, ref int spare, ConnectionData connection)
        {
            // Projects a connection onto its stream-level id, while the method further down gives
            // the header-level id of the same connection.
            StreamConnectionId connectionId = connection.AsStreamConnectionId;
            status = 0;
            return connectionId;
        }

        private static Task setPercentGroupSizesCLAIMSECURITYATTRIBUTESINFORMATION(ref int target, ref int status, ref int spare, ObservableDevice device)
        {
            // The Identify task is returned without awaiting, so its completion and any exception
            // surface only where the caller awaits it.
            Task identifyTask = device.CoreDevice.Identify();
            status = 0;
            return identifyTask;
        }

        private static INavigliDialogViewModel Bufferguid(ref int target, ref int status, ref int spare, INavigliDialogBuilder builder)
        {
            // Builds a dialog from the entity-locked template; the builder is configured before
            // Build is called.
            INavigliDialogViewModel dialog = builder.UseEntityLockedDialogTemplate().Build();
            status = 0;
            return dialog;
        }

        private static DeviceUniqueKey StelemIArgumentInvalidType(ref int target, ref int status, ref int spare, ObservableCBRListener listener)
        {
            DeviceUniqueKey key = listener.DeviceUniqueKey;
            status = 0;
            return key;
        }

        private static DeviceUniqueKey UIPermissionWindowAssemblyName(ref int target, ref int status, ref int spare, ObservableCBRListener listener)
        {
            DeviceUniqueKey key = listener.DeviceUniqueKey;
            status = 0;
            return key;
        }

        private static HeaderConnectionId OtherNotAssignedContractClassForAttribute(ref int target, ref int status, ref int spare, ConnectionData connection)
        {
            HeaderConnectionId connectionId = connection.AsHeaderConnectionId;
            status = 0;
            return connectionId;
        }

        private static DeviceUniqueKey ConstructorCallMessagegetResourceScope(ref int target, ref int status, ref int spare, ObservableCBRListener listener)
        {
            DeviceUniqueKey key = listener.DeviceUniqueKey;
            status = 0;
            return key;
        }

        private static DeviceUniqueKey OpenSubKeyChangeAcl(ref int target, ref int status, ref int spare, ObservableCBRListener listener)
        {
            DeviceUniqueKey key = listener.DeviceUniqueKey;
            status = 0;
            return key;
        }

        private static DeviceUniqueKey ResourceWriterRSAEncryptionPaddingMode(ref int target, ref int status, ref int spare, ObservableCBRListener listener)
        {
            DeviceUniqueKey key = listener.DeviceUniqueKey;
            status = 0;
            return key;
        }

        static void ITuplegetEntryPoint(ref int target, ref int status, ref int spare)
        {
            // Creates the shared dqx instance; status 1 is set afterwards, where most helpers here
            // set 0.
            dqx = new qs();
            status = 1;
        }
    }

    /// <summary>
    /// Generic over ObservableDevice subtypes: each closed type, such as
    /// qt&lt;ObservableCBRListener&gt;, gets its own drw instance and its own set of delegate
    /// fields.
    /// </summary>
    [Serializable]
    private sealed class qt<T> where T : ObservableDevice
    {
        public static readonly qt<T> drw;

        /// <summary>
        /// drx is a device-to-bool test and dry through dsc map a device to a string.
        /// </summary>
        public static Func<T, bool> drx;

        public static Func<T, string> dry;

        public static Func<T, string> drz;

        public static Func<T, string> dsa;

        public static Func<T, string> dsb;

        public static Func<T, string> dsc;


        /// <summary>
        /// Runs once per closed type T and ends with drw assigned exactly once.
        /// </summary>
        static qt()
        {
            int index = 7;
            int state = 7;
            int resetState = 7;
            int[] states = new int[8];
            // Trace: states[7] starts at 1 and state at 7; the first pass finds state nonzero and
            // current 1, creates drw and sets state to 0; the second pass sees state 0, resets
            // resetState to 7 and leaves the loop.
            for (states[index + 0] = 1; ; )
            {
                if (state == 0)
                {
                    resetState = 7;
                    break;
                }
                int current = states[index + 0];
                if (current == 0)
                {
                    break;
                }

                switch (current)
                {
                    case 1:
                        break;
                }

                drw = new qt<T>();
                state = 0;
            }
        }
    }

    /// <summary>
    /// Carries a CommunicationException so a dialog built later can report that failure.
    /// </summary>
    private sealed class qu
    {
        public Communication.Exceptions.CommunicationException ex;

        private static nint[] WaitingForChildrenToCompleteGetAssemblies;

        private static INavigliDialogViewModel DecimalAddToken(ref int target, ref int status, ref int spare, INavigliDialogBuilder builder, qu closure)
        {
            // Builds an operation-failed dialog from the captured exception, passing false as the
            // template's second argument.
            INavigliDialogViewModel dialog = builder.UseOperationFailedDialogTemplate(closure.ex, false).Build();
            status = 0;
            return dialog;
        }
        static qu() => IsNewCaptureApplicationBasePath();
    }

    /// <summary>
    /// Built the same way as qu: a captured CommunicationException turned into an operation-failed
    /// dialog.
    /// </summary>
    private sealed class qv
    {
        public Communication.Exceptions.CommunicationException ex;

        private static nint[] LanguagesetEnvoyInfo;

        private static INavigliDialogViewModel WarningLevelChannelServices(ref int target, ref int status, ref int spare, INavigliDialogBuilder builder, qv closure)
        {
            INavigliDialogViewModel dialog = builder.UseOperationFailedDialogTemplate(closure.ex, false).Build();
            status = 0;
            return dialog;
        }
        static qv() => VarEnumgetMajorRevision();
    }

    /// <summary>
    /// Captures the view model in dsl and a selected talker, so the talker filter steps and the
    /// reselection step read current filter text and state through them.
    /// </summary>
    private sealed class qw
    {
        public ChannelBasedRoutingMainTabViewModel dsl;

        public ObservableDevice selectedTalker;

        private static nint[] InvokegetManifestModule;

        private static bool DefineConstructorStoreOperationUninstallDeployment(ref int target, ref int status, ref int spare, ObservableDevice device, qw closure)
        {
            status = 0;
            return false;
        }

        private static void ReadIntSendCommand(ref int target, ref int status, ref int spare, qw closure)
        {
            status = 0;
        }

        private static void SystemAclProtectedAMDesignator(ref int target, ref int status, ref int spare, qw closure)
        {
            // After the null check, a selected talker still in FilteredTalkers picks 9, one
            // dropped by the filter picks 10.
            target = closure.dsl.FilteredTalkers.Contains(closure.selectedTalker) ? 9 : 10;
        }

        private static bool ParamNamesAsR(ref int target, ref int status, ref int spare, ObservableDevice device, qw closure)
        {
            // A null name filter counts as empty and an empty string is contained in every name,
            // so every device matches; otherwise the check ignores case, e.g. name "Stage Mixer"
            // with filter "MIX" picks 3, and a miss picks 6.
            target = device.Name.Contains(closure.dsl.TalkersNameFilter ?? string.Empty, StringComparison.InvariantCultureIgnoreCase) ? 3 : 6;
            return default;
        }

        private static void PermissionTokenKeyComparerClearShadowCopyPath(ref int target, ref int status, ref int spare, qw closure)
        {
            // Writes the captured talker back through the SelectedTalker property, so its setter
            // and notifications run.
            closure.dsl.SelectedTalker = closure.selectedTalker;
            status = 0;
        }

        private static bool NullableMarshalerTypeDependencyAttribute(ref int target, ref int status, ref int spare, ObservableDevice device, qw closure)
        {
            // Branch on the routing panel: open picks 5, closed picks 4; the device is not
            // examined.
            target = closure.dsl.IsRoutingOpen ? 5 : 4;
            return default;
        }

        private static bool XmlTypeNameCreateServerChannelSinkChain(ref int target, ref int status, ref int spare, ObservableDevice device, qw closure)
        {
            status = 0;
            return true;
        }

        private static bool UnhandledExceptionEventHandlerSignatureHelper(ref int target, ref int status, ref int spare, ConnectionData connection, qw closure)
        {
            status = 0;
            // Compares through the listener's virtual Equals, so connection.Listener must be
            // non-null; a match means the connection leads to the currently enlightened listener.
            return ((object)(connection.Listener)).Equals((object)(closure.dsl.EnlightenedListener));
        }

        private static void RSACryptoServiceProvidersetIsBackground(ref int target, ref int status, ref int spare, qw closure)
        {
            // A missing selected talker goes straight to 10, skipping the FilteredTalkers check
            // that 8 leads to.
            target = closure.selectedTalker is not null ? 8 : 10;
        }

        private static bool ToEvenPoprefpopipopref(ref int target, ref int status, ref int spare, ObservableDevice device, qw closure)
        {
            status = 0;
            // Same null-as-empty and ignore-case rule as the name filter, applied to
            // VendorAndType, so a null or empty vendor filter keeps every device.
            return device.VendorAndType.Contains(closure.dsl.TalkersVendorAndTypeFilter ?? string.Empty, StringComparison.InvariantCultureIgnoreCase);
        }
        static qw() => CompareInfogetTreatControlCAsInput();
    }

    private sealed partial class qx
    {
        /// <summary>
        /// Captures the view model in dsp, a list of selected listeners and a per-listener action
        /// for the listener selection steps.
        /// </summary>
        public ChannelBasedRoutingMainTabViewModel dsp;

        public List<ObservableCBRListener> selectedListeners;

        public Action<ObservableCBRListener> dsq;

        private static nint[] GetInterfaceMapUseSpacesInMonthNames;

        private static void UtfXmlHostProtectionPermission(ref int target, ref int status, ref int spare, qx closure, ObservableCBRListener listener)
        {
            // Branch on whether the listener is already selected: selected picks 12, not selected
            // 10.
            target = closure.dsp.SelectedListeners.Contains(listener) ? 12 : 10;
        }

        private static void PermissionSetEntryFieldIdsetScope(ref int target, ref int status, ref int spare, qx closure, ObservableCBRListener listener)
        {
            // Branch on whether the listener passes the current filter: visible picks 11, filtered
            // out 12.
            target = closure.dsp.FilteredListeners.Contains(listener) ? 11 : 12;
        }

        private static bool XmlgetConstructorArguments(ref int target, ref int status, ref int spare, ConnectionData connection, qx closure)
        {
            status = 0;
            // Uses reference identity rather than Equals, so only the very talker object held as
            // EnlightenedTalker matches, not an equal copy.
            return ReferenceEquals(connection.Talker, closure.dsp.EnlightenedTalker);
        }

        private static bool CounterSectionSystemAcl(ref int target, ref int status, ref int spare, ObservableCBRListener listener, qx closure)
        {
            status = 0;
            return false;
        }
    }
}
