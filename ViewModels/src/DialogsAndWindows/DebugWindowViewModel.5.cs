/*
 * Holds static step helpers for DebugWindowViewModel, each doing one small unit of the view
 * model's work. The work covers lazily building and caching its relay commands, writing observable
 * fields between changing and changed notifications, reading fields back, testing conditions,
 * walking enumerators and starting async work. Results come back through the ref int parameters: a
 * test turns its yes/no answer into a number written to a, and a finished step writes a status to
 * b, usually 0. Some helpers share state through ref arguments, such as the ChocoPieces enumerator
 * that one helper creates, another advances and others null-check and dispose, so that order must
 * hold.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel.__Internals;
using Communication.Interfaces.MessageCenter;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Controller;
using Model.Counters;
using Model.FeatureFlags;
using Model.MessageCenter;
using Model.StreamConnections;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;
using Model.SystemId;
using Model.Logging;

namespace ViewModels.DialogsAndWindows;

public partial class DebugWindowViewModel : ObservableObject, IDebugWindowViewModel
{
    /// <summary>
    /// Casts i to ObservableDevice and stores the result in d even when the cast fails, leaving d
    /// null. a gets 42 when i is an ObservableDevice (0 * 4 + 42) and 46 otherwise (1 * 4 + 42).
    /// </summary>
    private static void FormKCDisallowUnassignedDefineByValArray(ref int a, ref int b, ref int c, ref ObservableDevice d, ref IErrorCountersServiceTestHelper e, ref ObservableInputStream f, ref ObservableInputStream g, object i, DebugWindowViewModel l)
    {
        var m = i as ObservableDevice;
        d = m;
        int o;
        if (d != null) o = 0; else
        {
            o = 1;
        }

        int n = o * 4 + 42;
        a = n;
    }

    /// <summary>
    /// Fills d with a new AsyncTaskMethodBuilder, the view model and the argument f, sets byg to
    /// -1, then starts d and returns the builder's Task. The fields must be set before Start,
    /// because AsyncTaskMethodBuilder.Start runs d's MoveNext synchronously on the calling thread
    /// and d reads them at once.
    /// </summary>
    private static Task getControlThreadcImplTypes(ref int a, ref int b, ref int c, ref jz d, DebugWindowViewModel e, object f)
    {
        d.byh = AsyncTaskMethodBuilder.Create();
        d.byi = e;
        d.arg = f;
        d.byg = -1;
        d.byh.Start(ref d);
        Task g = d.byh.Task;
        b = 0;
        return g;
    }

    /// <summary>
    /// Applies the action held in jg.but to each event that GetAffectedEvents yields for d.
    /// </summary>
    private static void GetConstructorTokenStatics(ref int a, ref int b, ref int c, DebugDnDEvent d, DebugWindowViewModel e)
    {
        // The delegate is built from jg.btr.bvu only on the first call and stored in jg.but. Later
        // calls reuse it, so repeated calls allocate no new Action.
        e.GetAffectedEvents(d).ForEach(jg.but ?? (jg.but = new Action<DebugDnDEvent>(jg.btr.bvu)));
        b = 0;
    }

    /// <summary>
    /// a gets 424 when the enumerator e exists and 425 when it is null.
    /// DateTimeKindGetCustomAttributesData calls e.Dispose() without a null test, so a null e has
    /// to be ruled out here first.
    /// </summary>
    private static void SystemAuditCallbackgetDisplayName(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<ChocoPiece> e, DebugWindowViewModel f)
    {
        int i;
        if (e != null) i = 0; else
        {
            i = 1;
        }

        int g = i * 1 + 424;
        a = g;
    }

    /// <summary>
    /// Returns the view model's single EnableSimulatePendingOperation command, creating it on first
    /// use. Only a creating call writes the new command to both d and the cached field. Later calls
    /// return the cached instance and leave d untouched, so d is meaningful only after a creating
    /// call.
    /// </summary>
    private static IAsyncRelayCommand<object> TwoPathsPInvokeMap(ref int a, ref int b, ref int c, ref AsyncRelayCommand<object> d, DebugWindowViewModel e)
    {
        AsyncRelayCommand<object>? l = e.enableSimulatePendingOperationCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            AsyncRelayCommand<object> i = new AsyncRelayCommand<object>(new Func<object, Task>(e.EnableSimulatePendingOperation));
            AsyncRelayCommand<object> f = i;
            d = f;
            g.enableSimulatePendingOperationCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    /// <summary>
    /// Starts d in the same order as getControlThreadcImplTypes, but passes the string f through
    /// d.path. Every field is filled before Start, because Start begins running d immediately.
    /// </summary>
    private static Task ArrayTypeInfoIsRemotelyActivatedClientType(ref int a, ref int b, ref int c, ref jv d, DebugWindowViewModel e, string f)
    {
        d.bxn = AsyncTaskMethodBuilder.Create();
        d.bxo = e;
        d.path = f;
        d.bxm = -1;
        d.bxn.Start(ref d);
        Task g = d.bxn.Task;
        b = 0;
        return g;
    }

    /// <summary>
    /// a gets 111 for a non-null connection and 112 for null. The returned bool is always false, so
    /// only a carries the result.
    /// </summary>
    private static bool GetMonthNameSyncProcessMessage(ref int a, ref int b, ref int c, ObservedConnection d, DebugWindowViewModel e)
    {
        int i;
        if (d != null) i = 0; else
        {
            i = 1;
        }

        int f = i * 1 + 111;
        a = f;
        bool g = default;
        return g;
    }

    /// <summary>
    /// Setter for ShowTeachingTipDetails. PropertyChanging fires while the old value is still
    /// stored and PropertyChanged fires after the write, so listeners see the old value and then
    /// the new one. No equality test happens here, so both events fire even when the value does not
    /// change.
    /// </summary>
    private static void getIsBitOperatingSystemsetInvocationList(ref int a, ref int b, ref int c, DebugWindowViewModel d, bool e)
    {
        d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.ShowTeachingTipDetails);
        d._showTeachingTipDetails = e;
        d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.ShowTeachingTipDetails);
        b = 0;
    }

    /// <summary>
    /// Casts l to string into d. a gets 56 when l is a string (0 * 2 + 56) and 58 when l is null or
    /// any other type.
    /// </summary>
    private static void OIEncoderFallbackBuffer(ref int a, ref int b, ref int c, ref string d, ref int e, ref NotificationLogLevel f, ref DefaultInterpolatedStringHandler g, ref object i, object l, DebugWindowViewModel m)
    {
        string n = l as string;
        d = n;
        int p;
        if (d != null) p = 0; else
        {
            p = 1;
        }

        int o = p * 2 + 56;
        a = o;
    }

    private static bool OriginPortError(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        bool e = d.CanRestoreColumns;
        b = 0;
        return e;
    }

    /// <summary>
    /// Same lazy pattern for AddSomeItems: one RelayCommand per view model, created on the first
    /// request and returned from addSomeItemsCommand afterwards.
    /// </summary>
    private static IRelayCommand LeaseLifeTimeServicePropertySetImplementationFlags(ref int a, ref int b, ref int c, ref RelayCommand d, DebugWindowViewModel e)
    {
        RelayCommand? l = e.addSomeItemsCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            RelayCommand i = new RelayCommand(new Action(e.AddSomeItems));
            RelayCommand f = i;
            d = f;
            g.addSomeItemsCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    /// <summary>
    /// Reads e.Current, so e must already have been advanced by a MoveNext that returned true. f
    /// receives the element as a PeopleGroup, or null. a gets 177 for a group and 180 for anything
    /// else (1 * 3 + 177).
    /// </summary>
    private static void getIsPinnedIsInteropXmlElement(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<object> e, ref PeopleGroup f, DebugWindowViewModel g)
    {
        var i = e.Current as PeopleGroup;
        f = i;
        int m;
        if (f != null) m = 0; else
        {
            m = 1;
        }

        int l = m * 3 + 177;
        a = l;
    }

    private static void SerializationFieldInfoTimeout(ref int a, ref int b, ref int c, ref string[] d, object e, DebugWindowViewModel f)
    {
        b = 0;
    }

    /// <summary>
    /// Compares the stored _selectedItem with e using the default object comparer, which calls
    /// Equals and treats two nulls as equal. a is 326 when they match and 325 when they differ.
    /// </summary>
    private static void ProcessorValidgetReflectedType(ref int a, ref int b, ref int c, DebugWindowViewModel d, object e)
    {
        int f = (EqualityComparer<object?>.Default.Equals(d._selectedItem, e) ? 1 : 0) * 1 + 325;
        a = f;
    }

    /// <summary>
    /// Lazily creates and caches the Test command in testCommand, so every request returns the same
    /// instance.
    /// </summary>
    private static IRelayCommand setSizegetAsyncWaitHandle(ref int a, ref int b, ref int c, ref RelayCommand d, DebugWindowViewModel e)
    {
        RelayCommand? l = e.testCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            RelayCommand i = new RelayCommand(new Action(e.Test));
            RelayCommand f = i;
            d = f;
            g.testCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    /// <summary>
    /// Lazily creates and caches the UpdateSomeItemsWithMove command in
    /// updateSomeItemsWithMoveCommand.
    /// </summary>
    private static IRelayCommand
        IsolatedStorageSecurityOptionsgetAccessEntries(ref int a, ref int b, ref int c, ref RelayCommand d, DebugWindowViewModel e)
    {
        RelayCommand? l = e.updateSomeItemsWithMoveCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            RelayCommand i = new RelayCommand(new Action(e.UpdateSomeItemsWithMove));
            RelayCommand f = i;
            d = f;
            g.updateSomeItemsWithMoveCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    /// <summary>
    /// Appends the next 100 consecutive integers to SomeItems and advances _lastsomething by 100,
    /// so each run continues where the last one stopped. Starting from 0, the first call adds 0 to
    /// 99 and leaves 100; the second call adds 100 to 199.
    /// </summary>
    private static void getAsDecimalLineNumberInfo(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        d.SomeItems.AddRange(Enumerable.Range(d._lastsomething, 100));
        d._lastsomething = d._lastsomething + 100;
        b = 0;
    }

    private static void
        SetCurrentDirectoryStringToCoTaskMemUni(ref int a, ref int b, ref int c, DebugWindowViewModel d, List<double> e)
    {
        b = 0;
    }

    /// <summary>
    /// a is 207 while d is below 10000 (1 * -2 + 209) and 209 once d reaches 10000. d itself is not
    /// changed here.
    /// </summary>
    private static void StackBasedReturnMessagesetNext(ref int a, ref int b, ref int c, ref int d, DebugWindowViewModel e)
    {
        int f = (d < 10000 ? 1 : 0) * -2 + 209;
        a = f;
    }

    private static void ReserveProcessorgetSynchronization(ref int a, ref int b, ref int c, DebugWindowViewModel d, int e)
    {
        b = 0;
    }

    private static string getProxyTypeNameGetRuntimeField(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        string e = d._addOccupation;
        b = 0;
        return e;
    }

    /// <summary>
    /// m is taken by ref because List&lt;int&gt;.Enumerator is a struct, and disposing a copy would
    /// act on the copy instead of the caller's enumerator. b is set to 3 afterwards.
    /// </summary>
    private static void DictionaryValueCollectionBindableVectorToCollectionAdapter(ref int a, ref int b, ref int c, Exception d, ref object e, ref List<int> f, ref string[] g, ref int i, ref int l, ref List<int>.Enumerator m, ref int n, DebugWindowViewModel o)
    {
        m.Dispose();
        b = 3;
    }

    /// <summary>
    /// Adds the person g to the list e, which SetCodeBaseEventWaitHandleSecurity fills from a
    /// group's Children. That helper's null test has to run first.
    /// </summary>
    private static void
        RevertDenySynchronizationContextAwaitTaskContinuation(ref int a, ref int b, ref int c, ref PeopleGroup d, ref IList e, DebugWindowViewModel f, Person g)
    {
        e.Add(g);
        b = 0;
    }

    /// <summary>
    /// Copies HoveredItem into e. a gets 144 when an item is hovered and 153 when none is (1 * 9 +
    /// 144).
    /// </summary>
    private static Task
        getInnerExceptionsgetPort(ref int a, ref int b, ref int c, Exception d, ref DebugDnDEvent e, ref List<DebugDnDEvent> f, ref IEnumerator<(DebugDnDDate, DebugDnDEvent)> g, ref DebugDnDDate i, DebugWindowViewModel l, object m)
    {
        DebugDnDEvent? n = l.HoveredItem;
        e = n;
        int s;
        if (e != null) s = 0; else
        {
            s = 1;
        }

        int o = s * 9 + 144;
        a = o;
        // The returned Task is the default null value, so the caller has to act on a and must not
        // await this result.
        Task p = default;
        return p;
    }

    /// <summary>
    /// Disposes the ChocoPieces enumerator obtained from IApplicationTrustManagergetEras, then sets
    /// b to 6.
    /// </summary>
    private static void DateTimeKindGetCustomAttributesData(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<ChocoPiece> e, DebugWindowViewModel f)
    {
        e.Dispose();
        b = 6;
    }

    private static void
        StargsetLastAccessTime(ref int a, ref int b, ref int c, ref ObservableDevice d, ref IErrorCountersServiceTestHelper e, ref ObservableInputStream f, ref ObservableInputStream g, object i, DebugWindowViewModel l)
    {
        b = 0;
    }

    /// <summary>
    /// Of the long parameter list, only t is used. a is 18 while t yields another
    /// ObservedConnection (1 * -2 + 20) and 20 once t is exhausted.
    /// </summary>
    private static void
        IsSystemMonikerToTitleCase(ref int a, ref int b, ref int c, Exception d, ref object e, ref ObservableCollection<ChocoPiece> f, ref IEnumerator<ChocoPiece> g, ref ChocoPiece i, ref jh l, ref IFilteredDevicesService m, ref ObservableCollection<ObservableDevice> n, ref IEnumerator<ObservableDevice> o, ref ObservableDevice p, ref ObservableCollection<ObservedConnection> s, ref IEnumerator<ObservedConnection> t, ref ObservedConnection v, DebugWindowViewModel x, IDispatcherService y, IDevicesService @as, IControllerService bs, IFilePickerDialogService by, INavigliDialogService cc, IMessageCenterService cg, IAppSettingsService ch, IPendingOperationService cl, IGenericDialogService<IAppUpdateDialogViewModel, object, AppUpdateDialogResponse?> cm, IGenericDialogService<IEntityModelPickerDialogViewModel> cs, IDifferentClockDomainsDialogService @do, ITeachingTipsService ev, IProcessLaunchService ex, ILocalLogsService fi, IAppTabErrorsNotificationService fs, IErrorCountersService id, IDeviceSystemService @if, IFeatureFlagsService @in, INativeSystemFunctionsService @is, IAppThemeService ls, IStreamConnectionsService mc)
    {
        int ni = (t.MoveNext() ? 1 : 0) * -2 + 20;
        a = ni;
    }

    /// <summary>
    /// Returns _addIsNonMilan as stored.
    /// </summary>
    private static bool TYPEFLAGFREVERSEBINDKeyContainerPermissionFlags(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        bool e = d._addIsNonMilan;
        b = 0;
        return e;
    }

    /// <summary>
    /// Looks up the connection's id in _raisedMsrpErrors. On a hit, d receives the stored Guid and
    /// a is 105. On a miss, d gets the default Guid and a is 104.
    /// </summary>
    private static void
        SZArrayEnumeratorGetCurrent(ref int a, ref int b, ref int c, ref Guid d, DebugWindowViewModel e, ObservedConnection f)
    {
        int g = (e._raisedMsrpErrors.TryGetValue(f.Connection.Id, out d) ? 1 : 0) * 1 + 104;
        a = g;
    }

    /// <summary>
    /// Creates a fresh enumerator over ChocoPieces and stores it in e, where
    /// removeFirstChanceExceptionTop advances it and DateTimeKindGetCustomAttributesData disposes
    /// it. a is set to 419.
    /// </summary>
    private static void IApplicationTrustManagergetEras(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<ChocoPiece> e, DebugWindowViewModel f)
    {
        IEnumerator<ChocoPiece> g = f.ChocoPieces.GetEnumerator();
        e = g;
        a = 419;
    }

    /// <summary>
    /// Setter for AddOccupation, using the same changing, write and changed order as the other
    /// setters here.
    /// </summary>
    private static void
        IsSynchronizedsetSecurityEnabled(ref int a, ref int b, ref int c, DebugWindowViewModel d, string e)
    {
        d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.AddOccupation);
        d._addOccupation = e;
        d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.AddOccupation);
        b = 0;
    }

    /// <summary>
    /// Lazily creates and caches the Remove command in removeCommand.
    /// </summary>
    private static IRelayCommand CodeGroupStackFrameArrayEnumerator(ref int a, ref int b, ref int c, ref RelayCommand d, DebugWindowViewModel e)
    {
        RelayCommand? l = e.removeCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            RelayCommand i = new RelayCommand(new Action(e.Remove));
            RelayCommand f = i;
            d = f;
            g.removeCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    /// <summary>
    /// a is 234 when _isAemCacheFeatureEnabled already equals e and 233 when the value would
    /// change.
    /// </summary>
    private static void AttachedToParentsetItem(ref int a, ref int b, ref int c, DebugWindowViewModel d, bool e)
    {
        int f = (EqualityComparer<bool>.Default.Equals(d._isAemCacheFeatureEnabled, e) ? 1 : 0) * 1 + 233;
        a = f;
    }

    /// <summary>
    /// Lazily creates and caches the RemoveSomeItemsEven command in removeSomeItemsEvenCommand.
    /// </summary>
    private static IRelayCommand CheckSecuritySettingssetKeepAlive(ref int a, ref int b, ref int c, ref RelayCommand d, DebugWindowViewModel e)
    {
        RelayCommand? l = e.removeSomeItemsEvenCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            RelayCommand i = new RelayCommand(new Action(e.RemoveSomeItemsEven));
            RelayCommand f = i;
            d = f;
            g.removeSomeItemsEvenCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    private static void
        GetDocumentsIDLFLAGFRETVAL(ref int a, ref int b, ref int c, DebugWindowViewModel d, ObservableCollection<ChocoPiece> e)
    {
        b = 0;
    }

    private static bool CanBeOrphanGetMops(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        bool e = d._debugLogsEnabled;
        b = 0;
        return e;
    }

    /// <summary>
    /// Setter for UseItalicNames. It also calls OnUseItalicNamesChanged with the new value after
    /// the field is written and before PropertyChanged fires, so that hook sees the stored value
    /// and its effects happen before listeners are told.
    /// </summary>
    private static void
        AesDataMisalignedException(ref int a, ref int b, ref int c, DebugWindowViewModel d, bool e)
    {
        d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.UseItalicNames);
        d._useItalicNames = e;
        d.OnUseItalicNamesChanged(e);
        d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.UseItalicNames);
        b = 0;
    }

    /// <summary>
    /// a is 246 when _simulatePendingOperation already equals e and 245 otherwise.
    /// </summary>
    private static void SignIVectorView(ref int a, ref int b, ref int c, DebugWindowViewModel d, bool e)
    {
        int f = (EqualityComparer<bool>.Default.Equals(d._simulatePendingOperation, e) ? 1 : 0) * 1 + 245;
        a = f;
    }

    private static void
        getSettingTargetTypeName(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<ChocoPiece> e, DebugWindowViewModel f)
    {
        b = 6;
    }

    private static Func<object, object, object?>
        ApplicationSecurityInfoAllowTrailingWhite(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        Func<object, object, object?> e = d.bsz;
        b = 0;
        return e;
    }

    /// <summary>
    /// Hands out the view model's own list held in bsx rather than a copy, so changes the caller
    /// makes show through the view model.
    /// </summary>
    private static List<DebugDnDEvent> SerializableAttributeArgMapper(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        List<DebugDnDEvent> e = d.bsx;
        b = 0;
        return e;
    }

    /// <summary>
    /// Returns true only while the connection's id has no entry in _raisedMsrpErrors. Once
    /// getIsDynamicPackageSimpleName has added that entry for a connection, this returns false for
    /// it.
    /// </summary>
    private static bool
        IsEqualOrSupersetOfNativeBuffer(ref int a, ref int b, ref int c, ObservedConnection d, DebugWindowViewModel e)
    {
        bool f = !e._raisedMsrpErrors.ContainsKey(d.Connection.Id);
        b = 0;
        return f;
    }

    /// <summary>
    /// Adds the person to the top-level Items rather than to a group's children.
    /// </summary>
    private static void UrlAttributeTypeUnion(ref int a, ref int b, ref int c, ref PeopleGroup d, ref IList e, DebugWindowViewModel f, Person g)
    {
        f.Items.Add(g);
        b = 0;
    }

    /// <summary>
    /// Returns the collection held in bss itself, so the caller works on the same instance as the
    /// view model.
    /// </summary>
    private static ObservableCollection<ObservedConnection>
        ISecurityPolicyEncodablegetChannelUris(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        ObservableCollection<ObservedConnection> e = d.bss;
        b = 0;
        return e;
    }

    /// <summary>
    /// Asks the local logs service for the current logs folder and passes that folder to
    /// TryOpenFileOrFolder.
    /// </summary>
    private static void liveSessionListBaseBinary(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        d.TryOpenFileOrFolder(d._localLogsService.GetCurrentLogsFolder());
        b = 0;
    }

    /// <summary>
    /// Lazily creates the RestoreColumns command. Unlike the other commands here, it takes e.btd as
    /// its CanExecute delegate, which the command calls whenever CanExecute is queried.
    /// </summary>
    private static IRelayCommand SetCallContextsetApplicationUrl(ref int a, ref int b, ref int c, ref RelayCommand d, DebugWindowViewModel e)
    {
        RelayCommand? l = e.restoreColumnsCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            RelayCommand i = new RelayCommand(new Action(e.RestoreColumns), new Func<bool>(e.btd));
            RelayCommand f = i;
            d = f;
            g.restoreColumnsCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    /// <summary>
    /// Takes the group's Children as a non-generic IList into e. a is 212 when Children is an IList
    /// and 213 when it is not; in the second case e is null, and
    /// RevertDenySynchronizationContextAwaitTaskContinuation must not run.
    /// </summary>
    private static void
        SetCodeBaseEventWaitHandleSecurity(ref int a, ref int b, ref int c, ref PeopleGroup d, ref IList e, DebugWindowViewModel f, Person g)
    {
        IList? i = d.Children as IList;
        e = i;
        int m;
        if (e != null) m = 0; else
        {
            m = 1;
        }

        int l = m * 1 + 212;
        a = l;
    }

    /// <summary>
    /// Schedules d.btc to run after about six seconds and returns at once. Because btc returns a
    /// Task, ContinueWith produces a Task&lt;Task&gt;, which is not kept, so nothing here waits for
    /// btc to finish.
    /// </summary>
    private static void GetClientContextSinkGetRootObject(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        Task.Delay(TimeSpan.FromSeconds(6)).ContinueWith(new Func<Task, Task>(d.btc));
        b = 0;
    }

    /// <summary>
    /// a is 173 when Items contains SelectedItem and 174 otherwise.
    /// </summary>
    private static void
        AllowTrailingWhiteIsWellKnownEqualityComparer(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<object> e, ref PeopleGroup f, DebugWindowViewModel g)
    {
        int l;
        if (g.Items.Contains(g.SelectedItem)) l = 0; else
        {
            l = 1;
        }

        int i = l * 1 + 173;
        a = i;
    }

    private static bool MapToDictionaryAdapterPOLICYGETPRIVATEINFORMATION(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        bool e = d._isFeatureFlagsProcessing;
        b = 0;
        return e;
    }

    /// <summary>
    /// Raises one Info log message for the connection's listener entity, AVB interface and core
    /// connection, flagged to display immediately. It then records the connection id against the
    /// message's Guid in _raisedMsrpErrors.
    /// </summary>
    private static void
        getIsDynamicPackageSimpleName(ref int a, ref int b, ref int c, ref Guid d, DebugWindowViewModel e, ObservedConnection f)
    {
        // One Guid serves as the message id, the map value and the value handed back through d, so
        // the recorded entry points at the message that was raised.
        var g = Guid.NewGuid();
        d = g;
        e._messageCenterService.AddMessage(new LogMessage(d, DateTimeOffset.Now, NotificationType.Log, NotificationLogLevel.Info, new HashSet<Guid>())
        {
            EntityId = f.Connection.Listener.EntityId,
            AvbInterfaceIndex = f.Connection.AvbInterface,
            Connection = f.Connection.Core,
            DisplayImmediately = true
        });
        // This runs after AddMessage. If AddMessage throws, no entry is recorded, and
        // IsEqualOrSupersetOfNativeBuffer still returns true for this connection.
        e._raisedMsrpErrors.Add(f.Connection.Id, d);
        b = 0;
    }

    /// <summary>
    /// a is 183 when the enumerator e was created and 184 when it is null.
    /// </summary>
    private static void BinaryCompatibilityEmbedded(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<object> e, ref PeopleGroup f, DebugWindowViewModel g)
    {
        int l;
        if (e != null) l = 0; else
        {
            l = 1;
        }

        int i = l * 1 + 183;
        a = i;
    }

    private static void
        ComponentCountLimitgetDeclaredMembers(ref int a, ref int b, ref int c, DebugWindowViewModel d, ObservableCollection<object> e)
    {
        b = 0;
    }

    /// <summary>
    /// Builds a reordered copy of 1 to 100 and hands it to SomeItems.UpdateWith. The result holds
    /// the same hundred values with only 1 moved.
    /// </summary>
    private static void
        PreviousValueCountedMbcsString(ref int a, ref int b, ref int c, ref List<int> d, DebugWindowViewModel e)
    {
        List<int> f = Enumerable.Range(1, 100).ToList();
        d = f;
        // Remove(1) removes the value 1, not the item at index 1, which leaves 2 to 100, with 50
        // at index 48 and 51 at index 49.
        d.Remove(1);
        // Inserting at index 49 places 1 between 50 and 51, giving the order 2 to 50, then 1, then
        // 51 to 100.
        d.Insert(49, 1);
        e.SomeItems.UpdateWith(d, true, null);
        b = 0;
    }

    /// <summary>
    /// Advances the ChocoPieces enumerator. a is 420 while an element is available and 422 once it
    /// is exhausted. e must come from IApplicationTrustManagergetEras first.
    /// </summary>
    private static void
        removeFirstChanceExceptionTop(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<ChocoPiece> e, DebugWindowViewModel f)
    {
        int g = (e.MoveNext() ? 1 : 0) * -2 + 422;
        a = g;
    }

    private static void
        MoveNextRunnerGetTimeSpan(ref int a, ref int b, ref int c, Exception d, ref int e, ref ObservableCollection<ChocoPiece> f, ref IEnumerator<ChocoPiece> g, ref ChocoPiece i, ref ObservableCollection<ChocoPiece> l, DebugWindowViewModel m)
    {
        a = 116;
    }

    /// <summary>
    /// Lazily creates and caches the asynchronous FeatureFlagCheckedChanged command in
    /// featureFlagCheckedChangedCommand.
    /// </summary>
    private static IAsyncRelayCommand
        IIDENTITYAUTHORITYDEFINITIONIDENTITYTOTEXTFLAGSJoin(ref int a, ref int b, ref int c, ref AsyncRelayCommand d, DebugWindowViewModel e)
    {
        AsyncRelayCommand? l = e.featureFlagCheckedChangedCommand;
        if (l == null)
        {
            DebugWindowViewModel g = e;
            AsyncRelayCommand i = new AsyncRelayCommand(new Func<Task>(e.FeatureFlagCheckedChanged));
            AsyncRelayCommand f = i;
            d = f;
            g.featureFlagCheckedChangedCommand = i;
            l = d;
        }

        b = 0;
        return l;
    }

    private static void BindToNameSucceeded(ref int a, ref int b, ref int c, DebugWindowViewModel d, ListSortDirection e)
    {
        b = 0;
    }

    private static void getActionpValue(ref int a, ref int b, ref int c, Exception d, ref int e, ref ObservableCollection<ChocoPiece> f, ref IEnumerator<ChocoPiece> g, ref ChocoPiece i, ref ObservableCollection<ChocoPiece> l, DebugWindowViewModel m)
    {
        b = 5;
        c = 121;
    }

    /// <summary>
    /// Sets b to 1 and returns a null Task, which must not be awaited.
    /// </summary>
    private static Task
        NotifyDsaKeyValue(ref int a, ref int b, ref int c, Exception d, ref DebugDnDEvent e, ref List<DebugDnDEvent> f, ref IEnumerator<(DebugDnDDate, DebugDnDEvent)> g, ref DebugDnDDate i, DebugWindowViewModel l, object m)
    {
        b = 1;
        Task n = default;
        return n;
    }

    /// <summary>
    /// a is 179 when the group f's Children include SelectedItem and 180 otherwise.
    /// Cast&lt;object&gt; turns Children into the IEnumerable&lt;object&gt; that LINQ's Contains
    /// needs, and that overload compares using default object equality.
    /// </summary>
    private static void
        PolicyHierarchygetIsConstructedGenericType(ref int a, ref int b, ref int c, Exception d, ref IEnumerator<object> e, ref PeopleGroup f, DebugWindowViewModel g)
    {
        int l;
        if (f.Children.Cast<object>().Contains(g.SelectedItem)) l = 0; else
        {
            l = 1;
        }

        int i = l * 1 + 179;
        a = i;
    }

    private static DebugDnDDate HMACRIPEMDManageVolume(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        DebugDnDDate e = d._draggingItem;
        b = 0;
        return e;
    }

    /// <summary>
    /// Setter for IsSystemIdFeatureEnabled, using the usual changing, write and changed order.
    /// </summary>
    private static void
        mcultureEncodeHexString(ref int a, ref int b, ref int c, DebugWindowViewModel d, bool e)
    {
        d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.IsSystemIdFeatureEnabled);
        d._isSystemIdFeatureEnabled = e;
        d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.IsSystemIdFeatureEnabled);
        b = 0;
    }

    /// <summary>
    /// Resets the settings service to its defaults through _settingsService.RestoreDefaults.
    /// </summary>
    private static void sUseRandomizedStringHashingTokenInformationClass(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        d._settingsService.RestoreDefaults();
        b = 0;
    }

    private static void
        FromBaseTransformWindowsAccountType(ref int a, ref int b, ref int c, ref int d, DebugWindowViewModel e)
    {
        b = 0;
    }

    /// <summary>
    /// Returns _hoveredItem, which can be null even though the return type is not marked nullable,
    /// so callers must check it.
    /// </summary>
    private static DebugDnDEvent AssemblyTrademarkAttributegetCursorSize(ref int a, ref int b, ref int c, DebugWindowViewModel d)
    {
        DebugDnDEvent? e = d._hoveredItem;
        b = 0;
        return e;
    }

    /// <summary>
    /// Stores the list e itself as ColumnsWidth, so the caller and the view model share that list
    /// afterwards. PropertyChanged fires only when this setter runs, not when the list's contents
    /// change.
    /// </summary>
    private static void
        GetUnmanagedThunkForManagedMethodPtrSecurityControlPrincipal(ref int a, ref int b, ref int c, DebugWindowViewModel d, List<double> e)
    {
        d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.ColumnsWidth);
        d._columnsWidth = e;
        d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.ColumnsWidth);
        b = 0;
    }

    /// <summary>
    /// Setter for SelectionMode, storing the int as given with no range check.
    /// </summary>
    private static void
        GetMethodBaseFromMethodMessageNullTextWriter(ref int a, ref int b, ref int c, DebugWindowViewModel d, int e)
    {
        d.OnPropertyChanging(__KnownINotifyPropertyChangingArgs.SelectionMode);
        d._selectionMode = e;
        d.OnPropertyChanged(__KnownINotifyPropertyChangedArgs.SelectionMode);
        b = 0;
    }

    /// <summary>
    /// Returns an already completed Task with b = 0, unlike the helpers that return a null Task, so
    /// awaiting this result finishes at once.
    /// </summary>
    private static Task
        FormatPtrOldValue(ref int a, ref int b, ref int c, Exception d, ref DebugDnDEvent e, ref List<DebugDnDEvent> f, ref IEnumerator<(DebugDnDDate, DebugDnDEvent)> g, ref DebugDnDDate i, DebugWindowViewModel l, object m)
    {
        Task n = Task.CompletedTask;
        b = 0;
        return n;
    }
}
