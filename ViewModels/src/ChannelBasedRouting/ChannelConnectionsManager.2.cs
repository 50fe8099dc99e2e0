/*
 * Holds static step functions for the channel-routing operations of ChannelConnectionsManager,
 * each of which reads and writes its operation's working state through ref parameters. Every step
 * does one of two things: it writes the number of the step to run next into nextState and returns
 * default, or it sets status to 0 and returns that operation's real result. The caller must
 * therefore read nextState and status after each call, and steps with the same parameter list
 * share one set of locals. Branches turn a condition into 0 or 1, then scale and offset it, so (x
 * ? 1 : 0) * 3 + 75 yields 78 when x holds and 75 otherwise.
 */
using ViewModels.RawView.Canvases;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Model.DynamicMappings;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelConnectionsManager : IChannelConnectionsManager
{
    /// <summary>
    /// Ends its operation at once: it sets status to 0 and returns false, and no ref local is
    /// changed, so the format and channel variables keep whatever earlier steps stored.
    /// </summary>
    private             static      bool        SetApplicationRunningStategetIsOut(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rr closure,
        ref IRoutingItem talkerItem,
        ref IRoutingItem listenerItem,
        ref MultitalkerCollapsableChannel talkerChannel,
        ref MultitalkerCluster talkerCluster,
        ref MultitalkerCollapsableStream talkerStream,
        ref List<StreamingFormat> talkerFormats,
        ref int formatCount,
        ref Span<StreamingFormat> formatSpan,
        ref List<StreamingFormat> listenerFormats,
        ref MultilistenerCollapsableChannel listenerChannel,
        ref MultilistenerCluster listenerCluster,
        ref MultilistenerCollapsableStream listenerStream,
        ref Dictionary<ObservableDevice, List<StreamingFormat>> deviceFormats,
        IEnumerable<RoutingItemPair> validPairs)
    {
        bool        result      = false;
        status                  = 0;

        return result;
    }

    /// <summary>
    /// Stores talkerItem as a MultitalkerCluster in the shared talkerCluster slot, so later steps
    /// can use it without casting again; for any other kind of item the slot becomes null.
    /// </summary>
    private             static      bool        HasSecurityGAC(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rr closure,
        ref IRoutingItem talkerItem,
        ref IRoutingItem listenerItem,
        ref MultitalkerCollapsableChannel talkerChannel,
        ref MultitalkerCluster talkerCluster,
        ref MultitalkerCollapsableStream talkerStream,
        ref List<StreamingFormat> talkerFormats,
        ref int formatCount,
        ref Span<StreamingFormat> formatSpan,
        ref List<StreamingFormat> listenerFormats,
        ref MultilistenerCollapsableChannel listenerChannel,
        ref MultilistenerCluster listenerCluster,
        ref MultilistenerCollapsableStream listenerStream,
        ref Dictionary<ObservableDevice, List<StreamingFormat>> deviceFormats,
        IEnumerable<RoutingItemPair> validPairs)
    {
        talkerCluster   = talkerItem as MultitalkerCluster;

        // A cluster gives 1 * 3 + 75 = 78; any other item gives 0 * 3 + 75 = 75.
        nextState       = (talkerCluster != null ? 1 : 0) * 3 + 75;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Closes the pair-building operation by returning the allPairs list with status 0. The
    /// returned object is the same list the caller holds through the ref, so pairs added to
    /// allPairs later appear in the result too.
    /// </summary>
    private             static      List<RoutingItemPair> getDefaultThreadCurrentCultureEndWrite(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        List<RoutingItemPair> result = allPairs;
        status = 0;

        return result;
    }

    /// <summary>
    /// Points listenerFormats at the talkerFormats list itself, not a copy, so both refs share one
    /// list and a change through either one shows in the other. It then casts listenerItem to
    /// MultilistenerCollapsableChannel and branches on whether that worked.
    /// </summary>
    private             static      bool        GetRectSafeTypeNameParserHandle(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rr closure,
        ref IRoutingItem talkerItem,
        ref IRoutingItem listenerItem,
        ref MultitalkerCollapsableChannel talkerChannel,
        ref MultitalkerCluster talkerCluster,
        ref MultitalkerCollapsableStream talkerStream,
        ref List<StreamingFormat> talkerFormats,
        ref int formatCount,
        ref Span<StreamingFormat> formatSpan,
        ref List<StreamingFormat> listenerFormats,
        ref MultilistenerCollapsableChannel listenerChannel,
        ref MultilistenerCluster listenerCluster,
        ref MultilistenerCollapsableStream listenerStream,
        ref Dictionary<ObservableDevice, List<StreamingFormat>> deviceFormats,
        IEnumerable<RoutingItemPair> validPairs)
    {
        listenerFormats = talkerFormats;
        listenerChannel = listenerItem as MultilistenerCollapsableChannel;

        // A listener channel gives 1 * 3 + 84 = 87; anything else gives 84.
        nextState       = (listenerChannel != null ? 1 : 0) * 3 + 84;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Starts an async operation on the sk value passed by ref and returns its Task with status 0.
    /// All fields are filled before Start, because Start runs the state machine's MoveNext on the
    /// current thread right away, up to the first await that has not finished.
    /// </summary>
    private             static      Task<ChannelOperationResult> FileOptionsopUnaryPlus(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref sk stateMachine,
        ChannelConnectionsManager manager,
        IRoutingItem routingItem,
        bool channelToChannel)
    {
        // A new builder is created for each call, so every call returns its own Task.
        stateMachine.dyn                = AsyncTaskMethodBuilder<ChannelOperationResult>.Create();
        stateMachine.dyo                = manager;
        stateMachine.routingItem        = routingItem;
        stateMachine.channelToChannel   = channelToChannel;
        stateMachine.dym                = -1;
        // Start takes the same ref, so the fields written above are the ones the running state
        // machine sees.
        stateMachine.dyn.Start(ref stateMachine);

        Task<ChannelOperationResult> task = stateMachine.dyn.Task;
        status = 0;

        return task;
    }

    /// <summary>
    /// Gives this operation a new rp closure, then asks ValidatePairs to split validPairs into
    /// talker streams and listener streams, which it writes straight into the two ref lists.
    /// </summary>
    private             static      Task        RoundSetAddOnMethod(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rp closure,
        ref IReadOnlyList<MultitalkerCollapsableStream> talkerStreams,
        ref IReadOnlyList<MultilistenerCollapsableStream> listenerStreams,
        IEnumerable<RoutingItemPair> validPairs,
        ChannelConnectionsManager manager)
    {
        closure = new rp();

        // A successful split moves to 1 * 1 + 66 = 67; a failed one moves to 66. On failure the
        // lists hold whatever ValidatePairs wrote to its out parameters.
        nextState = (ValidatePairs<MultitalkerCollapsableStream, MultilistenerCollapsableStream>(validPairs, out talkerStreams, out listenerStreams) ? 1 : 0) * 1 + 66;
        Task        result      = default;

        return result;
    }

    /// <summary>
    /// Ends its operation with false and status 0, and leaves devices and cluster unchanged.
    /// </summary>
    private             static      bool        GeneratedChars(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rv closure,
        ref IReadOnlyCollection<ObservableDevice> devices,
        ref MultideviceCluster cluster,
        ChannelConnectionsManager manager,
        MultideviceStreamChannel streamChannel,
        IRoutingItem routingItem)
    {
        bool        result      = false;
        status                  = 0;

        return result;
    }

    /// <summary>
    /// Answers whether more connections can be added: it counts the connections in
    /// _redundantConnectionsService that match the predicate in closure.dxj and compares that count
    /// with the number of devices of closure.listenersStream.
    /// </summary>
    private             static      bool        PortExecuteFile(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref ru closure,
        MultitalkerCollapsableStream talkerStream,
        IRoutingItem routingItem,
        ChannelConnectionsManager manager)
    {
        // Returns true only while the count is below the device count. With 3 devices, 2 matches
        // give true and 3 matches give false. The closure must already hold both values, or this
        // line throws.
        bool        result      = manager._redundantConnectionsService.Connections.Count(closure.dxj) < closure.listenersStream.Devices.Count;
        status                  = 0;

        return result;
    }

    /// <summary>
    /// Casts talkerItem to MultitalkerCollapsableStream into the shared talkerStream slot. A stream
    /// moves to 79 and anything else to 76.
    /// </summary>
    private             static      bool        IsolatedStorageScopeIListWrapper(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rr closure,
        ref IRoutingItem talkerItem,
        ref IRoutingItem listenerItem,
        ref MultitalkerCollapsableChannel talkerChannel,
        ref MultitalkerCluster talkerCluster,
        ref MultitalkerCollapsableStream talkerStream,
        ref List<StreamingFormat> talkerFormats,
        ref int formatCount,
        ref Span<StreamingFormat> formatSpan,
        ref List<StreamingFormat> listenerFormats,
        ref MultilistenerCollapsableChannel listenerChannel,
        ref MultilistenerCluster listenerCluster,
        ref MultilistenerCollapsableStream listenerStream,
        ref Dictionary<ObservableDevice, List<StreamingFormat>> deviceFormats,
        IEnumerable<RoutingItemPair> validPairs)
    {
        talkerStream    = talkerItem as MultitalkerCollapsableStream;

        nextState       = (talkerStream != null ? 1 : 0) * 3 + 76;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Starts talkerFormats as a new empty list, which later steps fill, and then always moves to
    /// state 83 with no condition.
    /// </summary>
    private             static      bool        IEnumReferenceIdentityCreateNodeCallback(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rr closure,
        ref IRoutingItem talkerItem,
        ref IRoutingItem listenerItem,
        ref MultitalkerCollapsableChannel talkerChannel,
        ref MultitalkerCluster talkerCluster,
        ref MultitalkerCollapsableStream talkerStream,
        ref List<StreamingFormat> talkerFormats,
        ref int formatCount,
        ref Span<StreamingFormat> formatSpan,
        ref List<StreamingFormat> listenerFormats,
        ref MultilistenerCollapsableChannel listenerChannel,
        ref MultilistenerCluster listenerCluster,
        ref MultilistenerCollapsableStream listenerStream,
        ref Dictionary<ObservableDevice, List<StreamingFormat>> deviceFormats,
        IEnumerable<RoutingItemPair> validPairs)
    {
        talkerFormats   = new List<StreamingFormat>();

        nextState       = 83;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Builds a dictionary from device to format list, using the key and value selectors held in
    /// rn.duq, and returns it with status 0.
    /// </summary>
    private             static      Dictionary<ObservableDevice, List<StreamingFormat>> DEFAULTFUNCDISPATCH(
        ref int nextState,
        ref int status,
        ref int reserved,
        IEnumerable<ObservableDevice> devices)
    {
        // ToDictionary throws ArgumentNullException when devices is null and ArgumentException
        // when the key selector yields the same key twice, so callers need a non-null sequence of
        // distinct keys.
        Dictionary<ObservableDevice, List<StreamingFormat>> result = devices.ToDictionary<ObservableDevice, ObservableDevice, List<StreamingFormat>>(rn.duq.dwd, rn.duq.dwf)
            ?? new Dictionary<ObservableDevice, List<StreamingFormat>>();
        status = 0;

        return result;
    }

    /// <summary>
    /// Always moves to state 103 without reading or writing any other argument.
    /// </summary>
    private             static      bool        TryOffsetMetadataSectionMvidValue(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref MultitalkerCluster talkerCluster,
        ref MultideviceStreamChannel streamChannel,
        ref MultitalkerCollapsableStream talkerStream,
        ref bool isConnected,
        IRoutingItem source,
        ChannelConnectionsManager manager,
        IRoutingItem sink,
        ICollection<ChannelConnection> connections)
    {
        nextState               = 103;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Branches on the kind of item most recently peeked from the queue. Note that the test is
    /// inverted: a MultitalkerCollapsableStream gives 0 * 2 + 27 = 27, and anything else, including
    /// null, gives 29.
    /// </summary>
    private             static      List<RoutingItemPair> ArraySegmentEnumeratordwTickCountDeadline(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        nextState = (peekedItem is MultitalkerCollapsableStream ? 0 : 1) * 2 + 27;
        List<RoutingItemPair> result = default;

        return result;
    }

    /// <summary>
    /// Builds deviceFormats from the devices of the first MultilistenerCluster child of
    /// listenerChannel, then moves to state 91.
    /// </summary>
    private             static      bool        getElementIndexTYPEFLAGFAPPOBJECT(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rr closure,
        ref IRoutingItem talkerItem,
        ref IRoutingItem listenerItem,
        ref MultitalkerCollapsableChannel talkerChannel,
        ref MultitalkerCluster talkerCluster,
        ref MultitalkerCollapsableStream talkerStream,
        ref List<StreamingFormat> talkerFormats,
        ref int formatCount,
        ref Span<StreamingFormat> formatSpan,
        ref List<StreamingFormat> listenerFormats,
        ref MultilistenerCollapsableChannel listenerChannel,
        ref MultilistenerCluster listenerCluster,
        ref MultilistenerCollapsableStream listenerStream,
        ref Dictionary<ObservableDevice, List<StreamingFormat>> deviceFormats,
        IEnumerable<RoutingItemPair> validPairs)
    {
        // listenerChannel must be non-null by this point, or this line throws. When it has no
        // children, dup receives null because of the ?. operator.
        deviceFormats   = dup(listenerChannel.ChildItems.FirstOrDefault<MultilistenerCluster>()?.Devices);

        nextState       = 91;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Prepares a new rt closure that holds the manager and the first device of talkerCluster. It
    /// then checks whether routingItem is a MultideviceStreamChannel.
    /// </summary>
    private             static      bool        UrlIdentityPermissionInvalidProgramException(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rt closure,
        ref MultideviceStreamChannel streamChannel,
        ref List<ChannelMapping> mappings,
        ref MultilistenerCluster listenerCluster,
        ChannelConnectionsManager manager,
        MultitalkerCluster talkerCluster,
        IRoutingItem routingItem,
        ICollection<ChannelConnection> connections)
    {
        closure         = new rt();
        closure.dxh     = manager;
        // Needs talkerCluster to have at least one device, because only index 0 is read.
        closure.talker  = talkerCluster.Devices[0];
        streamChannel   = routingItem as MultideviceStreamChannel;

        // The test is inverted: a stream channel gives 0 * 4 + 106 = 106, and anything else gives
        // 110.
        nextState       = (streamChannel != null ? 0 : 1) * 4 + 106;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Looks up the connection type for a (sourceType, targetType) pair in the static
    /// _connectionTypeMap and writes it into connectionType.
    /// </summary>
    private             static      ChannelBasedRoutingConnectionType DeserializeMethodResponseReadIntPtr(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref ChannelBasedRoutingConnectionType connectionType,
        Type sourceType,
        Type targetType)
    {
        // A known pair moves to 52 and an unknown pair to 53, and the flow continues in both
        // cases.
        nextState = (_connectionTypeMap.TryGetValue((sourceType, targetType), out connectionType) ? 0 : 1) * 1 + 52;
        ChannelBasedRoutingConnectionType result = default;

        return result;
    }

    /// <summary>
    /// Checks whether the enumerator exists. Non-null moves to 40 and null moves to 41, so a null
    /// enumerator takes its own path.
    /// </summary>
    private             static      List<RoutingItemPair> ControllerCommandEnumConnectionPoints(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        nextState = (enumerator != null ? 0 : 1) * 1 + 40;
        List<RoutingItemPair> result = default;

        return result;
    }

    /// <summary>
    /// Ends with false and status 0, and leaves the closure, the stream channel, the mappings and
    /// the listener cluster unchanged.
    /// </summary>
    private             static      bool        IContributeDynamicSinksetPrivateBinPathProbe(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rt closure,
        ref MultideviceStreamChannel streamChannel,
        ref List<ChannelMapping> mappings,
        ref MultilistenerCluster listenerCluster,
        ChannelConnectionsManager manager,
        MultitalkerCluster talkerCluster,
        IRoutingItem routingItem,
        ICollection<ChannelConnection> connections)
    {
        bool        result      = false;
        status                  = 0;

        return result;
    }

    /// <summary>
    /// Uses ValidatePairs to split validPairs into listener stream channels and listener clusters.
    /// Success moves to 70 and failure to 69, and devices and mappings are left for later steps.
    /// </summary>
    private             static      Task        StargSsetFilter(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref IReadOnlyList<MultilistenerStreamChannel> listenerChannels,
        ref IReadOnlyList<MultilistenerCluster> listenerClusters,
        ref IReadOnlyList<ObservableDevice> devices,
        ref List<ChannelMapping> mappings,
        IEnumerable<RoutingItemPair> validPairs,
        ChannelConnectionsManager manager)
    {
        nextState = (ValidatePairs<MultilistenerStreamChannel, MultilistenerCluster>(validPairs, out listenerChannels, out listenerClusters) ? 1 : 0) * 1 + 69;
        Task        result      = default;

        return result;
    }

    /// <summary>
    /// Records the current pair in both validPairs and allPairs, so a pair accepted here appears in
    /// both results, and then advances the enumerator.
    /// </summary>
    private             static      List<RoutingItemPair> RemoveAcegetMutex(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        validPairs.Add(pair);
        allPairs.Add(pair);

        // A further element gives 1 * -14 + 38 = 24, which loops back. An exhausted enumerator
        // gives 38.
        nextState = (enumerator.MoveNext() ? 1 : 0) * -14 + 38;
        List<RoutingItemPair> result = default;

        return result;
    }

    /// <summary>
    /// Reads the enumerator's current item, then looks at the front of itemQueue without removing
    /// it.
    /// </summary>
    private             static      List<RoutingItemPair> MEMORYSTATUSEXsetUIContext(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        currentItem = enumerator.Current;

        // A non-empty queue moves to 26 and an empty one to 25. When the queue is empty, TryPeek
        // leaves peekedItem as null, so later steps must not rely on it there.
        nextState = (itemQueue.TryPeek(out peekedItem) ? 1 : 0) * 1 + 25;
        List<RoutingItemPair> result = default;

        return result;
    }

    /// <summary>
    /// Ends its operation with status 0 and an already completed Task, so an await on it continues
    /// at once and does no mapping work.
    /// </summary>
    private             static      Task        BinaryFormatterRefreshed(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref IReadOnlyList<MultilistenerStreamChannel> listenerChannels,
        ref IReadOnlyList<MultilistenerCluster> listenerClusters,
        ref IReadOnlyList<ObservableDevice> devices,
        ref List<ChannelMapping> mappings,
        IEnumerable<RoutingItemPair> validPairs,
        ChannelConnectionsManager manager)
    {
        Task        result      = Task.CompletedTask;
        status                  = 0;

        return result;
    }

    /// <summary>
    /// Ends with status 0 and a null ChannelOperationResult, so a caller reading this path gets no
    /// result object.
    /// </summary>
    private             static      ChannelOperationResult GetConstructorTokengetFlags(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref Type sourceType,
        ref Type targetType,
        ref ChannelBasedRoutingConnectionType connectionType,
        ref bool clearPairs,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets,
        ref List<RoutingItemPair> allPairs,
        IEnumerable<IRoutingItem> routingItem,
        IRoutingItem target,
        ChannelConnectionsManager manager)
    {
        status = 0;

        return null;
    }

    /// <summary>
    /// Builds a list that holds exactly one ChannelMapping. The mapping uses the index of the
    /// stream channel's parent, the channel's own index and the index of deviceCluster, so an
    /// earlier step must have set deviceCluster.
    /// </summary>
    private             static      List<ChannelMapping> EndReadAddTask(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref MultideviceCluster deviceCluster,
        ref int count,
        ref Span<ChannelMapping> span,
        MultideviceStreamChannel streamChannel,
        ChannelConnectionsManager manager,
        CollapsableChannel channel)
    {
        count = 1;

        List<ChannelMapping> mappings = new List<ChannelMapping>(count);
        // SetCount makes Count 1 before the span is taken, so the span covers one slot that can be
        // written. Without it, AsSpan would return an empty span and index 0 would throw.
        CollectionsMarshal.SetCount(mappings, count);
        span = CollectionsMarshal.AsSpan(mappings);

        // The span writes straight into the list's backing array, and it stays valid only until
        // the list grows. The uint casts run unchecked by default, so an index of -1 would become
        // 4294967295.
        span[0] = new ChannelMapping((uint)streamChannel.Parent.Index, (uint)streamChannel.Index, (uint)deviceCluster.Index);
        status = 0;

        return mappings;
    }

    /// <summary>
    /// Casts source to MultideviceStreamChannel. A stream channel moves to 101 and anything else to
    /// 98.
    /// </summary>
    private             static      bool        WriteThroughgetAssemblyIsPrivate(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref MultitalkerCluster talkerCluster,
        ref MultideviceStreamChannel streamChannel,
        ref MultitalkerCollapsableStream talkerStream,
        ref bool isConnected,
        IRoutingItem source,
        ChannelConnectionsManager manager,
        IRoutingItem sink,
        ICollection<ChannelConnection> connections)
    {
        streamChannel   = source as MultideviceStreamChannel;

        nextState       = (streamChannel != null ? 1 : 0) * 3 + 98;
        bool        result      = default;

        return result;
    }

    /// <summary>
    /// Only advances the enumerator and adds no pair: it loops to 24 while items remain and moves
    /// to 38 when they run out.
    /// </summary>
    private             static      List<RoutingItemPair> ReadToEndCollectFromServerContext(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        nextState = (enumerator.MoveNext() ? 1 : 0) * -14 + 38;
        List<RoutingItemPair> result = default;

        return result;
    }

    /// <summary>
    /// Returns a new empty dictionary with status 0 whatever devices holds, null included.
    /// </summary>
    private             static      Dictionary<ObservableDevice, List<StreamingFormat>> getThreeLetterWindowsRegionNameSuppressFinalize(
        ref int nextState,
        ref int status,
        ref int reserved,
        IEnumerable<ObservableDevice>? devices)
    {
        Dictionary<ObservableDevice, List<StreamingFormat>> result = new Dictionary<ObservableDevice, List<StreamingFormat>>();
        status = 0;

        return result;
    }

    /// <summary>
    /// Returns a new empty format list with status 0, and the devices argument does not affect the
    /// result.
    /// </summary>
    private             static      List<StreamingFormat> GetTempPathIsSeparator(
        ref int nextState,
        ref int status,
        ref int reserved,
        IEnumerable<ObservableDevice>? devices)
    {
        List<StreamingFormat> result = new List<StreamingFormat>();
        status = 0;

        return result;
    }

    /// <summary>
    /// Always moves to state 21 and touches nothing else.
    /// </summary>
    private             static      List<RoutingItemPair> IEnumSTORECATEGORYSUBCATEGORYGetProgIdForType(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        nextState = 21;
        List<RoutingItemPair> result = default;

        return result;
    }

    /// <summary>
    /// Marks the current item as valid and always moves to state 33.
    /// </summary>
    private             static      List<RoutingItemPair> setWindowLeftTokenUIAccess(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        isValid     = true;

        nextState   = 33;
        List<RoutingItemPair> result = default;

        return result;
    }

    /// <summary>
    /// Builds the final ChannelOperationResult. It takes the preview pairs for sources and target
    /// from GetConnectionsPreviewPairs, which also writes validPairs and affectedTargets through
    /// out parameters. It then classifies the outcome and reports whether the source and target
    /// types are collapsable.
    /// </summary>
    private             static      ChannelOperationResult YearSecurityCriticalAttribute(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref Type sourceType,
        ref Type targetType,
        ref ChannelBasedRoutingConnectionType connectionType,
        ref bool clearPairs,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets,
        ref List<RoutingItemPair> allPairs,
        IEnumerable<IRoutingItem> sources,
        IRoutingItem target,
        ChannelConnectionsManager manager)
    {
        // ToList materializes the preview once, so allPairs is a separate list from the enumerable
        // that was returned. validPairs must come back non-null, because its Count is read below.
        List<RoutingItemPair> previewPairs  = manager.GetConnectionsPreviewPairs(sources, target, out validPairs, out affectedTargets).ToList();
        allPairs                            = previewPairs;

        // An empty validPairs gives NoValidChannelPairs. With pairs and clearPairs false the
        // result is NoDiscard. With clearPairs true, CheckStreamFormatsAreValid decides between
        // NoDiscard and NoValidStreamFormatPairs, so three pairs with mismatched formats give
        // NoValidStreamFormatPairs.
        ChannelOperationResult result = new ChannelOperationResult
        {
            DiscardReason           = validPairs.Count == 0 ? OperationDiscardReason.NoValidChannelPairs : clearPairs ?
                CheckStreamFormatsAreValid(validPairs) ? OperationDiscardReason.NoDiscard : OperationDiscardReason.NoValidStreamFormatPairs : OperationDiscardReason.NoDiscard,
            AffectedConnectionType  = connectionType,
            AllPairs                = allPairs,
            ValidPairs              = validPairs,
            AffectedTargets         = affectedTargets,
            IsSourceCollapsable     = typeof(ICollapsableRoutingItem).IsAssignableFrom(sourceType),
            IsTargetCollapsable     = typeof(ICollapsableRoutingItem).IsAssignableFrom(targetType),
        };
        status = 0;

        return result;
    }

    /// <summary>
    /// Ends with false and status 0, and leaves the closure, the devices and the cluster unchanged.
    /// </summary>
    private             static      bool        GetDefaultValueTrustManagerContext(
        ref int nextState,
        ref int status,
        ref int reserved,
        ref rv closure,
        ref IReadOnlyCollection<ObservableDevice> devices,
        ref MultideviceCluster cluster,
        ChannelConnectionsManager manager,
        MultideviceStreamChannel streamChannel,
        IRoutingItem routingItem)
    {
        bool        result      = false;
        status                  = 0;

        return result;
    }

    /// <summary>
    /// Branches on whether devices were given. A non-null sequence gives 1 * 1 + 137 = 138, and
    /// null gives 137.
    /// </summary>
    private             static      Dictionary<ObservableDevice, List<StreamingFormat>> RenewalTimeAsyncFlowControl(
        ref int nextState,
        ref int status,
        ref int reserved,
        IEnumerable<ObservableDevice>? devices)
    {
        nextState = (devices != null ? 1 : 0) * 1 + 137;
        Dictionary<ObservableDevice, List<StreamingFormat>> result = default;

        return result;
    }

    /// <summary>
    /// Loads the TalkerStreams collection from manager._channelRoutingViewModel into the shared
    /// talkerStreams slot. It stores the collection itself, not a snapshot, and then always moves
    /// to state 22.
    /// </summary>
    private             static      List<RoutingItemPair> SSoapParameterAttribute(
        ref int nextState,
        ref int status,
        ref int reserved,
        Exception? exception,
        ref ChannelConnectionsManager.sh closure,
        ref List<IRoutingItem> workingList,
        ref NavigliObservableCollection<IRoutingItem> talkerStreams,
        ref Queue<IRoutingItem> itemQueue,
        ref List<RoutingItemPair> allPairs,
        ref Func<IRoutingItem, bool> predicate,
        ref IEnumerator<IRoutingItem> enumerator,
        ref IRoutingItem currentItem,
        ref IRoutingItem peekedItem,
        ref bool isValid,
        ref RoutingItemPair pair,
        IRoutingItem target,
        IEnumerable<IRoutingItem> sources,
        ChannelConnectionsManager manager,
        ref List<RoutingItemPair> validPairs,
        ref List<IRoutingItem> affectedTargets)
    {
        talkerStreams   = manager._channelRoutingViewModel.TalkerStreams;

        nextState       = 22;
        List<RoutingItemPair> result = default;

        return result;
    }
}
