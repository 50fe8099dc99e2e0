/*
 * Private static step helpers for LaController that each do one small piece of work and, apart
 * from the two that rethrow a stored exception, write an integer into one of the shared ref
 * parameters c, e or f so the caller can choose what runs next. The caller's locals travel in and
 * out through the other ref parameters, so one helper can fetch an entity guard or a flags object,
 * another advance a stream enumerator, and another dispose a guard, all on the caller's own
 * variables. Many helpers pick their code from a single test, writing a base value when the test
 * holds and base plus a step when it does not. The work touches the controller in _controller, the
 * observer list _controllerObservers and the handler field acf: registering and unregistering
 * observers, adding and removing online-status handlers without a lock, building processing flags,
 * reading stream output counters, and renaming a stream input and then blocking until its wait
 * handle is signalled.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using la.atdeccAutomation.AutomationController;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity;
using la.avdecc.entity.model;
using la.avdecc.entity.model.jsonSerializer;
using NLog;

namespace DrasaZa;

public abstract partial class LaController : Observer, IOnlineStatus, ILaController, IDisposable
{
    /// <summary>
    /// Has no effect besides clearing e to 0, and returns true; none of the other arguments are
    /// read or changed.
    /// </summary>
    private static bool InteropXmlElementEntrygetProcessorArchitecture(ref int c, ref int e, ref int f, ref Flags i,
        ref DeserializationError m, ref string p, ref DeserializationError s, ref string t,
        ref DefaultInterpolatedStringHandler v, ref object ac, LaController am, bool @as, string by)
    {
        bool cd = true;
        e = 0;
        return cd;
    }

    /// <summary>
    /// Hands the EntityLockedException in t back to the caller through i as a plain Exception and
    /// returns null, so the caller must read i rather than the return value.
    /// </summary>
    private static Exception FormatBadDateTimeCalendarBgt(ref int c, ref int e, ref int f, ref Exception i,
        ref DefaultInterpolatedStringHandler m, ref object p, ref DefaultInterpolatedStringHandler s,
        ref EntityLockedException t, LocalEntity.MvuCommandStatus v, LaController ac, string am, ulong @as,
        AutoResetEvent by)
    {
        Exception mn = t;
        i = mn;
        int @do;
        if (by != null) @do = 0;
        else
        {
            @do = 1;
        }

        // A non-null AutoResetEvent gives 0 + 277 = 277, and a null one gives 1 + 277 = 278.
        int cm = @do * 1 + 277;
        c = cm;
        Exception cs = default;
        return cs;
    }

    /// <summary>
    /// Builds a new flag set in i with eight processing categories enabled, from ADP through
    /// diagnostics. The populated set goes back only through i, because the method itself returns
    /// the default value.
    /// </summary>
    private static Flags AssemblyAttributesGoHereSIResourceWriter(ref int c, ref int e, ref int f, ref Flags i, bool m)
    {
        Flags p = new();
        i = p;
        i.set(Flag.ProcessADP);
        i.set(Flag.ProcessCompatibility);
        i.set(Flag.ProcessDynamicModel);
        i.set(Flag.ProcessMilan);
        i.set(Flag.ProcessState);
        i.set(Flag.ProcessStaticModel);
        i.set(Flag.ProcessStatistics);
        i.set(Flag.ProcessDiagnostics);
        int v;
        if (m) v = 0;
        else
        {
            v = 1;
        }

        // When m is true, c = 0 + 125 = 125; when it is false, c = 1 + 125 = 126.
        int s = v * 1 + 125;
        c = s;
        Flags t = default;
        return t;
    }

    /// <summary>
    /// Checks whether the wrapped observer i is already registered with the controller. A null
    /// _controller counts as not registered, because the null-conditional call yields null and ??
    /// turns that into false.
    /// </summary>
    private static void SignDatagetTaskScheduler(ref int c, ref int e, ref int f, ref SafeControllerObserver i,
        ControllerObserver m, LaController p)
    {
        int ac;
        if (p._controller?.isObserverRegistered(i) ?? false) ac = 0;
        else
        {
            ac = 1;
        }

        // A registered observer gives c = 54; an unregistered one, or a missing controller, gives
        // 55.
        int s = ac * 1 + 54;
        c = s;
    }

    /// <summary>
    /// Classifies exception i. Only an ApplicationException is copied into v, and the test then
    /// checks whether it is also a ControllerException.
    /// </summary>
    private static void getKeyHandleSETDEFAULTVALUES(ref int c, ref int e, ref int f, Exception i, ref bool? m,
        ref bool? p, ref List<SafeControllerObserver>.Enumerator s, ref ControllerObserver t, ref ApplicationException v,
        LaController ac, string am)
    {
        ApplicationException cd = i as ApplicationException;
        ApplicationException @as;
        bool cm;
        if (!(i is ApplicationException))
        {
            cm = false;
        }
        else
        {
            @as = cd;
            v = @as;
            cm = v is ControllerException != false;
        }

        // For a ControllerException, cm is true and e = 0 + 1 = 1. For any other
        // ApplicationException, any other exception type, or a null i (the is test fails on null),
        // cm is false and e = 1 + 1 = 2.
        int by = (!cm ? 1 : 0) * 1 + 1;
        e = by;
    }

    /// <summary>
    /// Chooses the next step from whether the entity guard in s is valid. The step size here is 16,
    /// so a valid guard gives c = 146 and an invalid one gives 1 * 16 + 146 = 162.
    /// </summary>
    private static IEnumerable<IAvdeccConnection>
        AwaitTaskContinuationGetGeneration(ref int c, ref int e, ref int f, Exception i, ref fh m,
            ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>> p,
            ref ControlledEntityGuard s, ref ushort t,
            ref StreamInputConnectionInfo v, ref ulong ac, ref ushort am, ref ulong @as,
            ref StreamIdentificationSet.StreamIdentificationSetEnumerator by,
            ref StreamIdentification cd,
            ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>.Enumerator cm,
            ref StreamIdentification cs,
            ref StreamIdentification @do, ref AvdeccConnectionType ex, ref StreamIdentification @if,
            ref StreamIdentification @in, ref Action<ControlledEntity, ushort, LocalEntity.ControlStatus> @is,
            ref object la, LaController mo, ulong on, Controller @or, bool si)
    {
        int amb;
        if (s.isValid()) amb = 0;
        else
        {
            amb = 1;
        }

        int sr = amb * 16 + 146;
        c = sr;
        IEnumerable<IAvdeccConnection> @add = default;
        return @add;
    }

    /// <summary>
    /// Advances the stream enumerator by. Because by is passed by ref, the move happens on the
    /// caller's enumerator variable, and the position carries over between calls.
    /// </summary>
    private static IEnumerable<IAvdeccConnection> CMSHASHTRANSFORMMANIFESTINVARIANTBleUn(ref int c, ref int e, ref int f, Exception i,
        ref fh m, ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>> p,
        ref ControlledEntityGuard s, ref ushort t,
        ref StreamInputConnectionInfo v, ref ulong ac, ref ushort am, ref ulong @as,
        ref StreamIdentificationSet.StreamIdentificationSetEnumerator by,
        ref StreamIdentification cd,
        ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>.Enumerator cm,
        ref StreamIdentification cs,
        ref StreamIdentification @do, ref AvdeccConnectionType ex, ref StreamIdentification @if,
        ref StreamIdentification @in, ref Action<ControlledEntity, ushort, LocalEntity.ControlStatus> @is,
        ref object la, LaController mo, ulong on, Controller @or, bool si)
    {
        // Another element gives 1 * -2 + 156 = 154; an exhausted enumerator gives 156.
        int sr = (by.MoveNext() ? 1 : 0) * -2 + 156;
        c = sr;
        IEnumerable<IAvdeccConnection> @add = default;
        return @add;
    }

    /// <summary>
    /// Has no effect besides clearing e to 0.
    /// </summary>
    private static void BeginFaultBlockGetSharedStringMaker(ref int c, ref int e, ref int f, Exception i, ref bool m,
        LaController p,
        ulong s, Action t)
    {
        e = 0;
    }

    private static bool getObjectAceFlagssetIdentityObject(ref int c, ref int e, ref int f, Exception i,
        ref ControlledEntityGuard m, ref bool p, ref ushort s, ref DefaultInterpolatedStringHandler t,
        ref object v, ref ushort ac, ref StreamOutputCounters am, ref bool @as,
        ref StreamOutputCounters.CounterType by, ref StreamOutputCountersMilan12 cd, ref uint cm, ref uint cs,
        ref StreamOutputCounters17221 @do, ref uint ex, ref uint @if, ref StreamOutputCountersMilanSignalPresence @in,
        ref uint @is, ref uint la, ref DefaultInterpolatedStringHandler mo, Controller on, ulong @or, LaController si)
    {
        int amb;
        if (@in.TryGetValue(StreamOutputCounterValidFlagMilanSignalPresence.StreamStop, out la)) amb = 0;
        else
        {
            amb = 1;
        }

        // A counter that is present gives c = 203; a missing one gives 204.
        int sr = amb * 1 + 203;
        c = sr;
        bool @add = default;
        return @add;
    }

    private static bool IsinstPolicyException(ref int c, ref int e, ref int f, Exception i, ref ControlledEntityGuard m,
        ref bool p, ref ushort s, ref DefaultInterpolatedStringHandler t,
        ref object v, ref ushort ac, ref StreamOutputCounters am, ref bool @as,
        ref StreamOutputCounters.CounterType by, ref StreamOutputCountersMilan12 cd, ref uint cm, ref uint cs,
        ref StreamOutputCounters17221 @do, ref uint ex, ref uint @if, ref StreamOutputCountersMilanSignalPresence @in,
        ref uint @is, ref uint la, ref DefaultInterpolatedStringHandler mo, Controller on, ulong @or, LaController si)
    {
        bool sr = true;
        @as = sr;
        StreamOutputCounters.CounterType @add = am.getCounterType();
        by = @add;
        // Shifts the type down by one, so types 1, 2 and 3 become 0, 1 and 2.
        int amb = (int)by - 1;
        // The unsigned comparison treats a negative amb as huge, so every type outside 1..3 is
        // clamped to 3. Traced: type 1 gives 214, type 2 gives 215, type 3 gives 216, and type 0
        // gives amb = -1, which is clamped to 3 and yields 217, as does any type of 4 or more.
        amb = amb - (amb - 3) * ((uint)amb > 2U ? 1 : 0) + 214;
        c = amb;
        bool amc = default;
        return amc;
    }

    /// <summary>
    /// Returns the caller's flag p unchanged and clears e to 0.
    /// </summary>
    private static bool NativeCppClassAttributeIStream(ref int c, ref int e, ref int f, Exception i,
        ref ControlledEntityGuard m, ref bool p, ref ushort s, ref DefaultInterpolatedStringHandler t,
        ref object v, ref ushort ac, ref StreamOutputCounters am, ref bool @as,
        ref StreamOutputCounters.CounterType by, ref StreamOutputCountersMilan12 cd, ref uint cm, ref uint cs,
        ref StreamOutputCounters17221 @do, ref uint ex, ref uint @if, ref StreamOutputCountersMilanSignalPresence @in,
        ref uint @is, ref uint la, ref DefaultInterpolatedStringHandler mo, Controller on, ulong @or, LaController si)
    {
        bool sr = p;
        e = 0;
        return sr;
    }

    /// <summary>
    /// Detaches observer i from the controller. _controller is dereferenced without a check, so it
    /// must be non-null when this step runs.
    /// </summary>
    private static void RegistryPermissionAccessEnableEvents(ref int c, ref int e, ref int f, ref SafeControllerObserver i,
        ControllerObserver m, LaController p)
    {
        p._controller.unregisterObserver(i);
        e = 0;
    }

    /// <summary>
    /// Packs the arguments for a firmware upgrade into a new fm state object held in i: this
    /// controller, the entity id, the memory descriptor, the image bytes, the progress reporter and
    /// the cancellation token. It returns no task itself.
    /// </summary>
    private static System.Threading.Tasks.Task getUnrestrictedCreateAnySchemeAccess(ref int c, ref int e, ref int f,
        ref fm i,
        ref fo m, ref UniqueIdentifier p, ref int s, ref object t, LaController v, ulong ac,
        FirmwareUpgradeMemoryObject am, byte[] @as, IProgress<FirmwareUpgradeProgressData> by,
        System.Threading.CancellationToken cd)
    {
        fm cm = new();
        i = cm;
        i.adn = v;
        i.entityId = ac;
        i.descriptor = am;
        i.bytes = @as;
        i.progressHandle = by;
        i.cancellationToken = cd;
        int ex;
        if (v._controller != null) ex = 0;
        else
        {
            ex = 1;
        }

        // With a controller present, c = 243; without one, c = 1 * 7 + 243 = 250.
        int cs = ex * 7 + 243;
        c = cs;
        System.Threading.Tasks.Task @do = default;
        return @do;
    }

    /// <summary>
    /// Wraps the deserialization error s and its message t in a VirtualEntityLoadResult, returns
    /// it, and clears e to 0.
    /// </summary>
    private static ControllerServiceModel.VirtualEntityLoadResult RemoveAuditSpecificWindowsBuiltInRole(ref int c,
        ref int e, ref int f, ref Flags i, ref DeserializationError m, ref string p,
        ref DeserializationError s, ref string t, ref DefaultInterpolatedStringHandler v, ref object ac,
        LaController am, bool @as, string by)
    {
        ControllerServiceModel.VirtualEntityLoadResult cd = new(s, t);
        e = 0;
        return cd;
    }

    /// <summary>
    /// Removes handler t from the online-status handlers in acf without a lock. It snapshots acf
    /// into m, builds the reduced delegate in p, and swaps p in only if acf still equals m.
    /// Delegate.Remove returns m unchanged when t is absent, and returns null when t was the only
    /// handler.
    /// </summary>
    private static void TraceOperationEndSystemEnvironment(ref int c, ref int e, ref int f,
        ref EventHandler<OnlineStatusChangedEventArgs> i, ref EventHandler<OnlineStatusChangedEventArgs> m,
        ref EventHandler<OnlineStatusChangedEventArgs> p, LaController s, EventHandler<OnlineStatusChangedEventArgs> t)
    {
        EventHandler<OnlineStatusChangedEventArgs> v = s.acf;
        i = v;
        EventHandler<OnlineStatusChangedEventArgs> ac = i;
        m = ac;
        EventHandler<OnlineStatusChangedEventArgs> am = (EventHandler<OnlineStatusChangedEventArgs>)Delegate.Remove(m, t);
        p = am;
        v = Interlocked.CompareExchange(ref s.acf, p, m);
        i = v;
        // A successful swap (i == m) gives (0 - 1 + 1) + 5 = 5. If another thread changed acf
        // between the read and the swap, acf keeps that thread's value, i holds it, and c = 4.
        int @as = (((i == m ? 1 : 0) + -1) * -1 * -1) + 5;
        c = @as;
    }

    /// <summary>
    /// Has no effect besides clearing e to 0.
    /// </summary>
    private static void DestroyScoutTypeLibImporterFlags(ref int c, ref int e, ref int f, ref fg i, ref object m,
        LaController p,
        ulong s, ushort t, ushort v)
    {
        e = 0;
    }

    /// <summary>
    /// Resets the caller's counter i to 0 and sets c to 121; no other argument is read.
    /// </summary>
    private static void DigestValueSizeLaunchApp(ref int c, ref int e, ref int f, ref int i, ref uint? m, ref uint p,
        ref uint? s,
        ref EntityBuilder? t, ref Tuple_DeserializationError_String v, ref DefaultInterpolatedStringHandler ac,
        ref object am, LaController @as, ref uint? by, uint cd, string cm, ushort cs, string @do)
    {
        int ex = 0;
        i = ex;
        c = 121;
    }

    /// <summary>
    /// Sets c from the AEM command status only: LockedByOther gives 1 * 5 + 283 = 288, and every
    /// other status gives 283. It returns null.
    /// </summary>
    private static Exception ObjectArrayPassesActivityFilter(ref int c, ref int e, ref int f, ref Exception i,
        ref DefaultInterpolatedStringHandler m, ref object p, ref DefaultInterpolatedStringHandler s, ref Exception t,
        LocalEntity.AemCommandStatus v, LaController ac, string am, ulong @as, AutoResetEvent by)
    {
        int cd = (v == LocalEntity.AemCommandStatus.LockedByOther ? 1 : 0) * 5 + 283;
        c = cd;
        Exception cm = default;
        return cm;
    }

    /// <summary>
    /// Writes Fast into i and returns it. The entity id m does not affect the result.
    /// </summary>
    private static AvdeccConnectionType AllButOverflowwVarFlags(ref int c, ref int e, ref int f,
        ref AvdeccConnectionType i, ulong m)
    {
        var mn = AvdeccConnectionType.Fast;
        i = mn;
        AvdeccConnectionType s = i;
        e = 0;
        return s;
    }

    /// <summary>
    /// Returns the exception already held in i, which may be null, and clears e to 0.
    /// </summary>
    private static Exception setStringgetIsMetric(ref int c, ref int e, ref int f, ref Exception i,
        ref DefaultInterpolatedStringHandler m, ref object p, ref DefaultInterpolatedStringHandler s,
        ref Exception t, LocalEntity.AemCommandStatus v, LaController ac, string am, ulong @as, AutoResetEvent by)
    {
        Exception cd = i;
        e = 0;
        return cd;
    }

    private static bool CCSYSCALLSETDEFAULTVALUES(ref int c, ref int e, ref int f, Exception i, ref ControlledEntityGuard m,
        ref bool p, ref ushort s, ref DefaultInterpolatedStringHandler t,
        ref object v, ref ushort ac, ref StreamOutputCounters am, ref bool @as,
        ref StreamOutputCounters.CounterType by, ref StreamOutputCountersMilan12 cd, ref uint cm, ref uint cs,
        ref StreamOutputCounters17221 @do, ref uint ex, ref uint @if, ref StreamOutputCountersMilanSignalPresence @in,
        ref uint @is, ref uint la, ref DefaultInterpolatedStringHandler mo, Controller on, ulong @or, LaController si)
    {
        int sr = (@as ? 1 : 0) * 1 + 206;
        c = sr;
        bool @add = default;
        return @add;
    }

    /// <summary>
    /// A non-null wait handle am gives c = 268; a null one gives 269.
    /// </summary>
    private static void ISymbolBinderEventSourceSettings(ref int c, ref int e, ref int f,
        ref DefaultInterpolatedStringHandler i, ref object m, ref DefaultInterpolatedStringHandler p,
        LocalEntity.AaCommandStatus s, LaController t, string v, ulong ac, AutoResetEvent am)
    {
        int by;
        if (am != null) by = 0;
        else
        {
            by = 1;
        }

        int @as = by * 1 + 268;
        c = @as;
    }

    /// <summary>
    /// Throws the exception stored in the fl state object. If i.ex is null, the throw raises a
    /// NullReferenceException instead.
    /// </summary>
    private static void AccountPolicyAdminsSidgetNoAsyncCurrentCulture(ref int c, ref int e,
        ref int f, ref fl i,
        ref DefaultInterpolatedStringHandler m, ref object p, LaController s, ulong t, ushort v, ulong ac) => throw i.ex;

    /// <summary>
    /// Releases the stream enumerator by and sets e to 1.
    /// </summary>
    private static IEnumerable<IAvdeccConnection> PinvokeOLETokenAuditPolicy(ref int c, ref int e, ref int f, Exception i,
        ref fh m, ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>> p,
        ref ControlledEntityGuard s, ref ushort t,
        ref StreamInputConnectionInfo v, ref ulong ac, ref ushort am, ref ulong @as,
        ref StreamIdentificationSet.StreamIdentificationSetEnumerator by,
        ref StreamIdentification cd,
        ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>.Enumerator cm,
        ref StreamIdentification cs,
        ref StreamIdentification @do, ref AvdeccConnectionType ex, ref StreamIdentification @if,
        ref StreamIdentification @in, ref Action<ControlledEntity, ushort, LocalEntity.ControlStatus> @is,
        ref object la, LaController mo, ulong on, Controller @or, bool si)
    {
        by.Dispose();
        e = 1;
        IEnumerable<IAvdeccConnection> sr = default;
        return sr;
    }

    /// <summary>
    /// Fetches the guard for entity v from the controller into the caller's m, which leaves the
    /// caller holding a guard it has to dispose. _controller must be non-null; c becomes 80 and the
    /// method returns null.
    /// </summary>
    private static ushort? AbandonedMutexExceptionAssemblyFullName(ref int c, ref int e, ref int f, Exception i,
        ref ControlledEntityGuard m,
        ref ushort? p, ref ushort? s, LaController t, ulong v)
    {
        ControlledEntityGuard ac = t._controller.getControlledEntityGuard(new UniqueIdentifier(v));
        m = ac;
        c = 80;
        ushort? am = default;
        return am;
    }

    /// <summary>
    /// p counts as true only when it holds the value true, so both null and false give c = 40,
    /// while true gives 39.
    /// </summary>
    private static void SurrogateWriteEventErrorCode(ref int c, ref int e, ref int f, Exception i, ref bool? m,
        ref bool? p,
        ref List<SafeControllerObserver>.Enumerator s, ref ControllerObserver t, ref ApplicationException v,
        LaController ac, string am)
    {
        int by;
        if (p.GetValueOrDefault()) by = 0;
        else
        {
            by = 1;
        }

        int @as = by * 1 + 39;
        c = @as;
    }

    /// <summary>
    /// Throws the exception stored in the fq state object, with the same null behaviour as the fl
    /// case above.
    /// </summary>
    private static void ERRORMRMMAPNOTFOUNDBuiltInPermissionSets(ref int c, ref int e, ref int f, ref fq i,
        ref DefaultInterpolatedStringHandler m, ref object p, LaController s, ulong t, ulong v, string ac) =>
        throw i.ex;

    /// <summary>
    /// Adds handler t to acf with the same snapshot, combine and compare-exchange steps used for
    /// removal.
    /// </summary>
    private static void CoClassIStoreBindingResultBoundVersion(ref int c, ref int e, ref int f, ref EventHandler<OnlineStatusChangedEventArgs> i,
        ref EventHandler<OnlineStatusChangedEventArgs> m, ref EventHandler<OnlineStatusChangedEventArgs> p, LaController s,
        EventHandler<OnlineStatusChangedEventArgs> t)
    {
        EventHandler<OnlineStatusChangedEventArgs> v = s.acf;
        i = v;
        EventHandler<OnlineStatusChangedEventArgs> ac = i;
        m = ac;
        EventHandler<OnlineStatusChangedEventArgs> am = (EventHandler<OnlineStatusChangedEventArgs>)Delegate.Combine(m, t);
        p = am;
        v = Interlocked.CompareExchange(ref s.acf, p, m);
        i = v;
        // A successful swap gives c = 2; a lost race gives 1, with i holding the value another
        // thread stored.
        int @as = (((i == m ? 1 : 0) + -1) * -1 * -1) + 2;
        c = @as;
    }

    /// <summary>
    /// Sets c to 170 without reading or changing anything else.
    /// </summary>
    private static IEnumerable<IAvdeccConnection> ArrayValueDomainMask(ref int c, ref int e, ref int f,
        Exception i, ref fh m, ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>> p,
        ref ControlledEntityGuard s, ref ushort t, ref StreamInputConnectionInfo v, ref ulong ac,
        ref ushort am, ref ulong @as, ref StreamIdentificationSet.StreamIdentificationSetEnumerator by,
        ref StreamIdentification cd,
        ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>.Enumerator cm,
        ref StreamIdentification cs, ref StreamIdentification @do, ref AvdeccConnectionType ex, ref StreamIdentification @if,
        ref StreamIdentification @in, ref Action<ControlledEntity, ushort, LocalEntity.ControlStatus> @is,
        ref object la, LaController mo, ulong on, Controller @or, bool si)
    {
        c = 170;
        IEnumerable<IAvdeccConnection> sr = default;
        return sr;
    }

    /// <summary>
    /// Clears the caller's flag p to false and sets two codes, e to 4 and f to 213.
    /// </summary>
    private static bool GetPropertiesForNewContextsetReadTimeout(ref int c, ref int e, ref int f, Exception i,
        ref ControlledEntityGuard m, ref bool p, ref ushort s, ref DefaultInterpolatedStringHandler t,
        ref object v, ref ushort ac, ref StreamOutputCounters am, ref bool @as,
        ref StreamOutputCounters.CounterType by, ref StreamOutputCountersMilan12 cd, ref uint cm, ref uint cs,
        ref StreamOutputCounters17221 @do, ref uint ex, ref uint @if, ref StreamOutputCountersMilanSignalPresence @in,
        ref uint @is, ref uint la, ref DefaultInterpolatedStringHandler mo, Controller on, ulong @or, LaController si)
    {
        bool sr = false;
        p = sr;
        e = 4;
        f = 213;
        bool @add = default;
        return @add;
    }

    /// <summary>
    /// Has no effect besides clearing e to 0, and returns true.
    /// </summary>
    private static bool DirectoryStringGetHashFromBlob(ref int c, ref int e, ref int f, ref Flags i,
        ref DefaultInterpolatedStringHandler m, ref object p, ref SerializationError s, ref string t,
        ref SerializationError v,
        ref string ac, ref DefaultInterpolatedStringHandler am, LaController @as, bool by, string cd)
    {
        bool cm = true;
        e = 0;
        return cm;
    }

    /// <summary>
    /// Wraps observer m in a SafeControllerObserver and records the wrapper in
    /// _controllerObservers, even when no controller exists yet. The wrapper is registered with the
    /// controller only when one is present, and e becomes 0 on both paths.
    /// </summary>
    private static void ICustomFormatterEventSourceAttribute(ref int c, ref int e, ref int f, ref SafeControllerObserver i,
        ControllerObserver m, LaController p)
    {
        SafeControllerObserver s = new(m);
        i = s;
        p._controllerObservers.Add(i);
        Controller t = p._controller;
        if (t == null)
        {
            e = 0;
            return;
        }

        t.registerObserver(i);
        e = 0;
    }

    /// <summary>
    /// Resets the caller's ushort ac to 0 and sets c to 208.
    /// </summary>
    private static bool RemoveAceEnsureCurrentThreadHasQueue(ref int c, ref int e, ref int f, Exception i,
        ref ControlledEntityGuard m, ref bool p, ref ushort s, ref DefaultInterpolatedStringHandler t,
        ref object v, ref ushort ac, ref StreamOutputCounters am, ref bool @as,
        ref StreamOutputCounters.CounterType by, ref StreamOutputCountersMilan12 cd, ref uint cm, ref uint cs,
        ref StreamOutputCounters17221 @do, ref uint ex, ref uint @if, ref StreamOutputCountersMilanSignalPresence @in,
        ref uint @is, ref uint la, ref DefaultInterpolatedStringHandler mo, Controller on, ulong @or, LaController si)
    {
        var mn = (ushort)0;
        ac = mn;
        c = 208;
        bool @add = default;
        return @add;
    }

    /// <summary>
    /// Releases the entity guard held in m and sets e to 3.
    /// </summary>
    private static bool getClassTypegetUIFamilyCodePage(ref int c, ref int e, ref int f, Exception i,
        ref ControlledEntityGuard m, ref bool p, ref ushort s, ref DefaultInterpolatedStringHandler t,
        ref object v, ref ushort ac, ref StreamOutputCounters am, ref bool @as,
        ref StreamOutputCounters.CounterType by, ref StreamOutputCountersMilan12 cd, ref uint cm, ref uint cs,
        ref StreamOutputCounters17221 @do, ref uint ex, ref uint @if, ref StreamOutputCountersMilanSignalPresence @in,
        ref uint @is, ref uint la, ref DefaultInterpolatedStringHandler mo, Controller on, ulong @or, LaController si)
    {
        m.Dispose();
        e = 3;
        bool sr = default;
        return sr;
    }

    /// <summary>
    /// Has no effect besides clearing e to 0.
    /// </summary>
    private static void SmuggledObjRefEnumRunning(ref int c, ref int e, ref int f, ref fk i,
        ref DefaultInterpolatedStringHandler m, ref object p, LaController s, ulong t, ushort v, ulong ac)
    {
        e = 0;
    }

    /// <summary>
    /// Releases the entity guard held in s and sets e to 1.
    /// </summary>
    private static IEnumerable<IAvdeccConnection> UrtUserIsOSPlatform(ref int c, ref int e, ref int f, Exception i,
        ref fh m, ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>> p,
        ref ControlledEntityGuard s, ref ushort t, ref StreamInputConnectionInfo v, ref ulong ac,
        ref ushort am, ref ulong @as, ref StreamIdentificationSet.StreamIdentificationSetEnumerator by,
        ref StreamIdentification cd,
        ref List<Tuple<StreamIdentification, StreamIdentification, AvdeccConnectionType>>.Enumerator cm,
        ref StreamIdentification cs, ref StreamIdentification @do, ref AvdeccConnectionType ex, ref StreamIdentification @if,
        ref StreamIdentification @in, ref Action<ControlledEntity, ushort, LocalEntity.ControlStatus> @is,
        ref object la, LaController mo, ulong on, Controller @or, bool si)
    {
        s.Dispose();
        e = 1;
        IEnumerable<IAvdeccConnection> sr = default;
        return sr;
    }

    /// <summary>
    /// Asks the controller to rename a stream input on entity i.entityId. It passes the index in m,
    /// which must have a value or .Value throws, the ushort t, the name v as an AvdeccFixedString,
    /// and the handler i.acr.
    /// </summary>
    private static void InteropXmlTypeEntryThursday(ref int c, ref int e, ref int f, ref fc i, ref ushort? m,
        LaController p, ulong s, ushort t, string v)
    {
        p._controller.setStreamInputName(new UniqueIdentifier(i.entityId), m.Value, t, new AvdeccFixedString(v),
            i.acr);
        // WaitOne has no timeout, so this thread blocks until i.waitHandle is signalled; the
        // failure check only happens after that.
        i.waitHandle.WaitOne();
        int am;
        if (i.ex != null) am = 0;
        else
        {
            am = 1;
        }

        // A stored exception in i.ex gives c = 91; none gives 92.
        int ac = am * 1 + 91;
        c = ac;
    }

    /// <summary>
    /// Sets c to 25 without reading or changing anything else.
    /// </summary>
    private static void TimeSpanTokenStoreOperationPinDeployment(ref int c, ref int e, ref int f, Exception i,
        ref IEnumerator<SafeControllerObserver> m, ref ControllerObserver p, LaController s)
    {
        c = 25;
    }

    /// <summary>
    /// Clears the caller's exception slot i to null before branching on the AEM command status.
    /// </summary>
    private static Exception WritePaddingFor(ref int c, ref int e, ref int f, ref Exception i,
        ref DefaultInterpolatedStringHandler m, ref object p, ref DefaultInterpolatedStringHandler s,
        ref Exception t, LocalEntity.AemCommandStatus v, LaController ac, string am, ulong @as, AutoResetEvent by)
    {
        Exception? cd = null;
        i = cd!;
        int @do;
        if (v == LocalEntity.AemCommandStatus.Success) @do = 0;
        else
        {
            @do = 1;
        }

        // Success gives c = 280; any other status gives 281.
        int cm = @do * 1 + 280;
        c = cm;
        Exception cs = default;
        return cs;
    }
}
