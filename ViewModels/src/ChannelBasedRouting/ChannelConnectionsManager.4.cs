/*
 * Holds single-step routines for the connection manager's routing checks, mapping builds and pair
 * searches: each static method runs one small piece of logic over state passed by reference, then
 * either sets nextBlock to choose the following step or sets exitCode to 0 and returns the final
 * value. Steps that share a parameter list share one set of locals, so a value one step stores (a
 * cast target, a shared format list, a dequeued candidate) is what a later step reads. Branching
 * is arithmetic: a condition becomes 0 or 1 and is scaled and offset into the next step number.
 * Steps that only set nextBlock return default or null, so their return value is not the outcome.
 */
using ViewModels.RawView.Canvases;
using Model;
using Model.DynamicMappings;
using Model.StreamInfo;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System;
using System.Threading.Tasks;
using System.Linq;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;
using ViewModels.CommonObservables;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelConnectionsManager : IChannelConnectionsManager
{
    /// <summary>
    /// Finishing step for the connection check: it reports "not possible" through both the
    /// isPossible reference and the return value, so the two always agree, and exitCode 0 ends the
    /// run.
    /// </summary>
    private static bool ToShortTimeStringgetEnumName(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref MultitalkerCluster talkerCluster, ref MultideviceStreamChannel streamChannel, ref MultitalkerCollapsableStream talkerStream, ref bool isPossible, IRoutingItem sourceItem, ChannelConnectionsManager manager, IRoutingItem targetItem, ICollection<ChannelConnection> connections)
    {
        bool notPossible =
            false;
        isPossible = notPossible;
        bool result =
            isPossible;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Asks the manager whether the talker cluster held in talkerCluster can connect to targetItem
    /// given the existing connections, then continues at step 104. The returned default is not the
    /// answer; the answer travels only through isPossible, which the step at 104 is expected to
    /// read.
    /// </summary>
    private static bool MutexHebrewToken(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref MultitalkerCluster talkerCluster, ref MultideviceStreamChannel streamChannel, ref MultitalkerCollapsableStream talkerStream, ref bool isPossible, IRoutingItem sourceItem, ChannelConnectionsManager manager, IRoutingItem targetItem, ICollection<ChannelConnection> connections)
    {
        bool possible = manager.IsConnectionPossible(talkerCluster, targetItem, connections);
        isPossible = possible;
        nextBlock = 104;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Same as the talker-cluster variant above, but tests the stream channel held in
    /// streamChannel; both variants store into isPossible and join at step 104, so whichever one
    /// ran decides the value seen there.
    /// </summary>
    private static bool InlineStringPopref(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref MultitalkerCluster talkerCluster, ref MultideviceStreamChannel streamChannel, ref MultitalkerCollapsableStream talkerStream, ref bool isPossible, IRoutingItem sourceItem, ChannelConnectionsManager manager, IRoutingItem targetItem, ICollection<ChannelConnection> connections)
    {
        bool possible = manager.IsConnectionPossible(streamChannel, targetItem, connections);
        isPossible = possible;
        nextBlock = 104;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Ends with whether any device in devices satisfies the predicate carried in deviceInfo. Any
    /// returns false for an empty collection, so no devices means false. deviceInfo.devicePredicate
    /// must have been set by an earlier step, because this step only reads it.
    /// </summary>
    private static bool IsWellKnownSetAttributes(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref StreamChannelDeviceInfo deviceInfo, ref IReadOnlyCollection<ObservableDevice> devices, ref MultideviceCluster cluster, ChannelConnectionsManager manager, MultideviceStreamChannel streamChannel, IRoutingItem targetItem)
    {
        bool anyDevice = devices.Any(deviceInfo.devicePredicate);
        exitCode = 0;
        return anyDevice;
    }

    /// <summary>
    /// Tries to treat the destination as a listener stream; the as cast yields null both when
    /// destination is null and when it is another item type. The result is kept in listenerStream
    /// for later steps and picks the next step: null gives 0*3+86 = 86, a listener stream gives
    /// 1*3+86 = 89.
    /// </summary>
    private static bool RuntimeClassgetCalendar(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref CheckConnectionInfo checkInfo, ref IRoutingItem source, ref IRoutingItem destination, ref MultitalkerCollapsableChannel talkerChannel, ref MultitalkerCluster talkerCluster, ref MultitalkerCollapsableStream talkerStream, ref List<StreamingFormat> targetSupportedFormats, ref int formatCount, ref Span<StreamingFormat> formatSpan, ref List<StreamingFormat> supportedFormats, ref MultilistenerCollapsableChannel listenerChannel, ref MultilistenerCluster listenerCluster, ref MultilistenerCollapsableStream listenerStream, ref Dictionary<ObservableDevice, List<StreamingFormat>> formatsByDevice, IEnumerable<RoutingItemPair> pairs)
    {
        MultilistenerCollapsableStream destinationStream =
            destination as MultilistenerCollapsableStream;
        listenerStream = destinationStream;
        int branch =
            listenerStream == null ? 0 : 1;
        int next = branch * 3 + 86;
        nextBlock = next;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Ends with true when the listener cluster's check of whether all its clusters connect to
    /// talkerCluster, given connections, returns false; the negation inverts that check's result
    /// before it is returned.
    /// </summary>
    private static bool EscapeMetadataSectionRuntimeImageVersion(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref ListenerClusterCheckInfo checkInfo, ref MultideviceStreamChannel streamChannel, ref List<ChannelMapping> mappings, ref MultilistenerCluster listenerCluster, ChannelConnectionsManager manager, MultitalkerCluster talkerCluster, IRoutingItem targetItem, ICollection<ChannelConnection> connections)
    {
        bool notAllConnected =
            !listenerCluster.CheckAllListenersClustersConnectedToTalkerCluster(talkerCluster, connections);
        exitCode = 0;
        return notAllConnected;
    }

    /// <summary>
    /// Finishing step that always returns true with exitCode 0, regardless of any of the shared
    /// state.
    /// </summary>
    private static bool CMSSECTIONIDCOMPATIBLEFRAMEWORKSSECTIONSetError(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref CheckConnectionInfo checkInfo, ref IRoutingItem source, ref IRoutingItem destination, ref MultitalkerCollapsableChannel talkerChannel, ref MultitalkerCluster talkerCluster, ref MultitalkerCollapsableStream talkerStream, ref List<StreamingFormat> targetSupportedFormats, ref int formatCount, ref Span<StreamingFormat> formatSpan, ref List<StreamingFormat> supportedFormats, ref MultilistenerCollapsableChannel listenerChannel, ref MultilistenerCluster listenerCluster, ref MultilistenerCollapsableStream listenerStream, ref Dictionary<ObservableDevice, List<StreamingFormat>> formatsByDevice, IEnumerable<RoutingItemPair> pairs)
    {
        bool checkResult = true;
        exitCode = 0;
        return checkResult;
    }

    /// <summary>
    /// Ends with whether any collected mapping matches the predicate carried in checkInfo; an empty
    /// mappings list gives false, and the predicate must already be set on checkInfo.
    /// </summary>
    private static bool getHashgetForegroundColor(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref ListenerClusterCheckInfo checkInfo, ref MultideviceStreamChannel streamChannel, ref List<ChannelMapping> mappings, ref MultilistenerCluster listenerCluster, ChannelConnectionsManager manager, MultitalkerCluster talkerCluster, IRoutingItem targetItem, ICollection<ChannelConnection> connections)
    {
        bool anyMapping =
            mappings.Any(checkInfo.channelMappingPredicate);
        exitCode = 0;
        return anyMapping;
    }

    /// <summary>
    /// Creates one new format list and stores the same instance in both targetSupportedFormats and
    /// supportedFormats, so formats added through either reference are visible through the other.
    /// Then tries to treat the destination as a listener channel: null gives 0*3+84 = 84, a
    /// listener channel gives 1*3+84 = 87.
    /// </summary>
    private static bool CMSSCHEMAVERSIONVSoapMessage(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref CheckConnectionInfo checkInfo, ref IRoutingItem source, ref IRoutingItem destination, ref MultitalkerCollapsableChannel talkerChannel, ref MultitalkerCluster talkerCluster, ref MultitalkerCollapsableStream talkerStream, ref List<StreamingFormat> targetSupportedFormats, ref int formatCount, ref Span<StreamingFormat> formatSpan, ref List<StreamingFormat> supportedFormats, ref MultilistenerCollapsableChannel listenerChannel, ref MultilistenerCluster listenerCluster, ref MultilistenerCollapsableStream listenerStream, ref Dictionary<ObservableDevice, List<StreamingFormat>> formatsByDevice, IEnumerable<RoutingItemPair> pairs)
    {
        List<StreamingFormat> newFormats =
            new();
        targetSupportedFormats = newFormats;
        List<StreamingFormat> formats =
            targetSupportedFormats;
        supportedFormats = formats;
        MultilistenerCollapsableChannel destinationChannel =
            destination as MultilistenerCollapsableChannel;
        listenerChannel = destinationChannel;
        int branch =
            listenerChannel == null ? 0 : 1;
        int next =
            branch * 3 + 84;
        nextBlock = next;
        bool result =
            default;
        return result;
    }

    /// <summary>
    /// Reads the device list of the first listener cluster, so listenerClusters must hold at least
    /// one element or the indexer throws.
    /// </summary>
    private static Task GetPrimaryInteropAssemblyApplicationData(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref IReadOnlyList<MultilistenerStreamChannel> listenerChannels, ref IReadOnlyList<MultilistenerCluster> listenerClusters, ref IReadOnlyList<ObservableDevice> listenerDevices, ref List<ChannelMapping> mappings, IEnumerable<RoutingItemPair> pairs, ChannelConnectionsManager manager)
    {
        IReadOnlyList<ObservableDevice> devices =
            listenerClusters[0].Devices;
        listenerDevices = devices;
        // Pairs each listener channel with the cluster at the same position; Zip stops at the
        // shorter list, so surplus channels or clusters are ignored. Each pair is turned into its
        // mappings by the manager and the per-pair results are flattened into one list.
        List<ChannelMapping> receivedMappings =
            listenerChannels.Zip(listenerClusters).Select(static pair => (pair.First, pair.Second)).Select(manager.GetListenerPairMappings).SelectMany(static x => x).ToList();
        mappings = receivedMappings;
        // An empty mapping list gives 1*1+71 = 72; any mappings give 0*1+71 = 71.
        int branch =
            mappings.Count == 0 ? 1 : 0;
        int next =
            branch * 1 + 71;
        nextBlock = next;
        Task result = default;
        return result;
    }

    /// <summary>
    /// ValidatePairs fills talkerClusters and talkerChannels through out parameters, so these
    /// references are assigned here even on the failing path. A successful validation continues at
    /// 59, a failed one at 58.
    /// </summary>
    private static Task TagsSiteMembershipCondition(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref IReadOnlyList<MultitalkerCluster> talkerClusters, ref IReadOnlyList<MultitalkerStreamChannel> talkerChannels, ref ObservableDevice talkerDevice, ref List<ChannelMapping> mappings, IEnumerable<RoutingItemPair> pairs, ChannelConnectionsManager manager)
    {
        int branch =
            ValidatePairs(pairs, out talkerClusters, out talkerChannels) ? 1 : 0;
        int next =
            branch * 1 + 58;
        nextBlock = next;
        Task result = default;
        return result;
    }

    /// <summary>
    /// Finishing step of an asynchronous path: returns an already completed task and ends with
    /// exitCode 0, touching none of the shared references.
    /// </summary>
    private static Task IChannelSenderWinapi(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref IReadOnlyList<MultitalkerCluster> talkerClusters, ref IReadOnlyList<MultilistenerCluster> listenerClusters, ref ObservableDevice talkerDevice, ref IReadOnlyList<ObservableDevice> listenerDevices, ref Dictionary<int, int> indexMap, IEnumerable<RoutingItemPair> pairs, ChannelConnectionsManager manager)
    {
        Task completed = Task.CompletedTask;
        exitCode = 0;
        return completed;
    }

    /// <summary>
    /// Finishing step for the stream-connect path: it returns an already completed task with
    /// exitCode 0 and leaves connectInfo and both stream lists unchanged.
    /// </summary>
    private static Task GetCachedSoapAttributeRequiresStringComparison(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref StreamsConnectInfo connectInfo, ref IReadOnlyList<MultitalkerCollapsableStream> talkerStreams, ref IReadOnlyList<MultilistenerCollapsableStream> listenerStreams, IEnumerable<RoutingItemPair> pairs, ChannelConnectionsManager manager)
    {
        Task completed = Task.CompletedTask;
        exitCode = 0;
        return completed;
    }

    /// <summary>
    /// Finishing step for the listener-mapping path, reached with the same shared references as the
    /// mapping collector above; it ends with an already completed task and exitCode 0.
    /// </summary>
    private static Task ToDecimalArrayList(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref IReadOnlyList<MultilistenerStreamChannel> listenerChannels, ref IReadOnlyList<MultilistenerCluster> listenerClusters, ref IReadOnlyList<ObservableDevice> listenerDevices, ref List<ChannelMapping> mappings, IEnumerable<RoutingItemPair> pairs, ChannelConnectionsManager manager)
    {
        Task completed = Task.CompletedTask;
        exitCode = 0;
        return completed;
    }

    /// <summary>
    /// Publishes the per-device format dictionary on checkInfo before branching, so it is attached
    /// whichever way the branch goes. An empty supportedFormats gives 1*3+92 = 95; a non-empty one
    /// gives 0*3+92 = 92.
    /// </summary>
    private static bool UniqueTaskStatus(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref CheckConnectionInfo checkInfo, ref IRoutingItem source, ref IRoutingItem destination, ref MultitalkerCollapsableChannel talkerChannel, ref MultitalkerCluster talkerCluster, ref MultitalkerCollapsableStream talkerStream, ref List<StreamingFormat> targetSupportedFormats, ref int formatCount, ref Span<StreamingFormat> formatSpan, ref List<StreamingFormat> supportedFormats, ref MultilistenerCollapsableChannel listenerChannel, ref MultilistenerCluster listenerCluster, ref MultilistenerCollapsableStream listenerStream, ref Dictionary<ObservableDevice, List<StreamingFormat>> formatsByDevice, IEnumerable<RoutingItemPair> pairs)
    {
        checkInfo.targetSupportedFormatsDict = formatsByDevice;
        int branch =
            supportedFormats.Count == 0 ? 1 : 0;
        int next =
            branch * 3 + 92;
        nextBlock = next;
        bool result =
            default;
        return result;
    }

    /// <summary>
    /// Branches on the item currently being examined: a listener stream gives 0*9+28 = 28, any
    /// other item gives 1*9+28 = 37.
    /// </summary>
    private static List<RoutingItemPair> GetFilterAsTupleCMSTIMEUNITTYPEMONTHS(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        int branch =
            currentItem is MultilistenerCollapsableStream ? 0 : 1;
        int next =
            branch * 9 + 28;
        nextBlock = next;
        List<RoutingItemPair> result = default;
        return result;
    }

    /// <summary>
    /// Selects the view model's listener streams as the collection to search and jumps to step 22,
    /// which works from whatever sourceCollection now holds. The null return is not a result.
    /// </summary>
    private static List<RoutingItemPair> getTwoLetterISOLanguageNameSynchronize(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        sourceCollection = manager._channelRoutingViewModel.ListenerStreams;
        nextBlock = 22;
        return null;
    }

    /// <summary>
    /// Finishing step that reports no connection type, ignoring the source and target types and the
    /// connectionType reference.
    /// </summary>
    private static ChannelBasedRoutingConnectionType InternetSiteAuthorityActivate(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref ChannelBasedRoutingConnectionType connectionType, Type sourceType, Type targetType)
    {
        ChannelBasedRoutingConnectionType noConnection =
            ChannelBasedRoutingConnectionType.None;
        exitCode = 0;
        return noConnection;
    }

    /// <summary>
    /// Finishing step that returns the connection type already worked out by earlier steps and held
    /// in connectionType.
    /// </summary>
    private static ChannelBasedRoutingConnectionType LocationLongPathDirectory(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref ChannelBasedRoutingConnectionType connectionType, Type sourceType, Type targetType)
    {
        ChannelBasedRoutingConnectionType resultType =
            connectionType;
        exitCode = 0;
        return resultType;
    }

    /// <summary>
    /// Finishing step that ends the operation with a null result and exitCode 0; none of the shared
    /// references are changed.
    /// </summary>
    private static ChannelOperationResult IDispatchImplAttributeInfrastructure(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref Type sourceType, ref Type targetType, ref ChannelBasedRoutingConnectionType connectionType, ref bool isStreamToStream, ref List<RoutingItemPair> pairs, ref List<IRoutingItem> items, ref List<RoutingItemPair> resultPairs, IEnumerable<IRoutingItem> targets, IRoutingItem item, ChannelConnectionsManager manager)
    {
        exitCode = 0;
        return null;
    }

    /// <summary>
    /// Records whether the connection type is stream-to-stream before testing for None, so
    /// isStreamToStream is set on both paths (false when the type is None). None gives 1*1+49 = 50,
    /// any other type gives 0*1+49 = 49.
    /// </summary>
    private static ChannelOperationResult CMSFILEWRITABLETYPEPack(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref Type sourceType, ref Type targetType, ref ChannelBasedRoutingConnectionType connectionType, ref bool isStreamToStream, ref List<RoutingItemPair> pairs, ref List<IRoutingItem> items, ref List<RoutingItemPair> resultPairs, IEnumerable<IRoutingItem> targets, IRoutingItem item, ChannelConnectionsManager manager)
    {
        bool streamToStream = connectionType == ChannelBasedRoutingConnectionType.StreamToStream;
        isStreamToStream = streamToStream;
        int branch =
            connectionType == ChannelBasedRoutingConnectionType.None ? 1 : 0;
        int next =
            branch * 1 + 49;
        nextBlock = next;
        ChannelOperationResult result = default;
        return result;
    }

    /// <summary>
    /// Ends with the dynamic input mappings the mapping service holds for the device's EntityId,
    /// returned as a plain sequence of mappings.
    /// </summary>
    private static IEnumerable<ChannelMapping> ApplicationActivatorMda(ref int nextBlock, ref int exitCode, ref int resumeBlock, ChannelConnectionsManager manager, ObservableDevice device)
    {
        IReadOnlySet<ChannelMapping> inputMappings = manager._dynamicMappingsService.GetDynamicInputMappings(device.EntityId);
        exitCode = 0;
        return inputMappings;
    }

    /// <summary>
    /// Builds a list holding exactly one mapping. new(1) only reserves capacity; SetCount then
    /// raises Count to 1 so AsSpan covers that slot, and the mapping is written through the span
    /// instead of Add. SetCount must come before AsSpan, otherwise the span is empty and writing
    /// index 0 throws.
    /// </summary>
    private static List<ChannelMapping> MTAThreadAttributeLastWriteTimeUtc(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref TalkerStreamMappingInfo mappingInfo, ref ObservableDevice talkerDevice, ref MultideviceStreamChannel streamChannel, ref int mappingCount, ref Span<ChannelMapping> mappingSpan, MultitalkerCollapsableStream talkerStream, ChannelConnectionsManager manager, MultitalkerCluster talkerCluster)
    {
        int count = 1;
        mappingCount = count;
        List<ChannelMapping> mappings = new(mappingCount);
        CollectionsMarshal.SetCount(mappings, mappingCount);
        Span<ChannelMapping> span = CollectionsMarshal.AsSpan(mappings);
        mappingSpan = span;
        // The mapping is built from the index of the talker stream stored in mappingInfo (not the
        // talkerStream parameter), the stream channel's index and the talker cluster's index, each
        // cast to uint.
        mappingSpan[0] = new ChannelMapping((uint)mappingInfo.talkerStream.Index, (uint)streamChannel.Index, (uint)talkerCluster.Index);
        exitCode = 0;
        return mappings;
    }

    /// <summary>
    /// Starts a fresh sort-parameter record for a talker stream and a target item.
    /// </summary>
    private static bool getMonitoringTotalAllocatedMemorySizeCLRIPropertyValueImpl(ref int nextBlock, ref int exitCode, ref int resumeBlock, ref CollapsableSortParams sortParams, MultitalkerCollapsableStream talkerStream, IRoutingItem target, ChannelConnectionsManager manager)
    {
        CollapsableSortParams newParams =
            new();
        sortParams = newParams;
        sortParams.multitalkerCollapsableStream = talkerStream;
        // First throws when the talker stream has no devices, so the stream must hold at least one
        // device; the talker is its first device.
        sortParams.talker =
            sortParams.multitalkerCollapsableStream.Devices.First();
        // A target that is not a listener stream leaves listenersStream null and gives 1*1+114 =
        // 115; a listener stream gives 0*1+114 = 114.
        sortParams.listenersStream = target as MultilistenerCollapsableStream;
        int branch =
            sortParams.listenersStream == null ? 1 : 0;
        int next =
            branch * 1 + 114;
        nextBlock = next;
        bool result =
            default;
        return result;
    }

    /// <summary>
    /// Like the listener-stream selector above: it points sourceCollection at the view model's
    /// listener streams and continues the search at step 22.
    /// </summary>
    private static List<RoutingItemPair> CaptureIServerChannelSinkStack(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        sourceCollection = manager._channelRoutingViewModel.ListenerStreams;
        nextBlock = 22;
        return null;
    }

    /// <summary>
    /// Points sourceCollection at the view model's listener channels and continues the shared
    /// search at step 22.
    /// </summary>
    private static List<RoutingItemPair> setLeaseManagerPollTimeNameInfo(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        sourceCollection = manager._channelRoutingViewModel.ListenerChannels;
        nextBlock = 22;
        return null;
    }

    /// <summary>
    /// Points sourceCollection at the view model's talker streams and continues the shared search
    /// at step 22.
    /// </summary>
    private static List<RoutingItemPair> GetHashFromFileVTBLOB(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        sourceCollection = manager._channelRoutingViewModel.TalkerStreams;
        nextBlock = 22;
        return null;
    }

    /// <summary>
    /// Takes the next queued item as the candidate; Dequeue throws on an empty queue, so the queue
    /// must be non-empty when this step runs.
    /// </summary>
    private static List<RoutingItemPair> removeUnobservedTaskExceptionOutputEncoding(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        IRoutingItem dequeuedItem = pendingItems.Dequeue();
        candidateItem = dequeuedItem;
        // The candidate is checked as the source and currentItem as the target against the view
        // model's current channel connections.
        bool isConnectionPossible = manager.IsConnectionPossible(candidateItem, currentItem, manager._channelRoutingViewModel.ChannelConnections);
        // The pair is created whether or not the connection is possible, so pair always holds the
        // latest candidate; a possible connection continues at 35, an impossible one at 36.
        RoutingItemPair newPair = new(candidateItem, currentItem);
        pair = newPair;
        int branch = isConnectionPossible ? 0 : 1;
        int next = branch * 1 + 35;
        nextBlock = next;
        return null;
    }

    /// <summary>
    /// Branches on the loop's target item: a talker stream gives 1*8+7 = 15, anything else gives
    /// 0*8+7 = 7.
    /// </summary>
    private static List<RoutingItemPair> AutoLayoutOwnerDefaulted(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        int branch = loopState.targetItem is MultitalkerCollapsableStream ? 1 : 0;
        int next = (branch * 8) + 7;
        nextBlock = next;
        return null;
    }

    private static List<RoutingItemPair> AppendAllTextGetCurFile(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        // A found match continues at 1*3+34 = 37, no match at 0*3+34 = 34.
        int next = (found ? 1 : 0) * 3 + 34;
        nextBlock = next;
        return null;
    }

    /// <summary>
    /// Unlike the other finishing steps, this one sets a nonzero exitCode of 46 together with
    /// resumeBlock 42 and leaves nextBlock unchanged, returning null.
    /// </summary>
    private static List<RoutingItemPair> CORESERVERIContributeClientContextSink(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        exitCode = 46;
        resumeBlock = 42;
        return null;
    }

    /// <summary>
    /// A loop target that is a listener stream gives 1*8+9 = 17, anything else gives 0*8+9 = 9.
    /// </summary>
    private static List<RoutingItemPair> CharSetAnsiPROCESSORIDARRAY(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        int branch =
            loopState.targetItem is MultilistenerCollapsableStream ? 1 : 0;
        int next =
            branch * 8 + 9;
        nextBlock = next;
        return null;
    }

    /// <summary>
    /// A loop target that is a talker stream channel gives 1*8+8 = 16, anything else gives 0*8+8 =
    /// 8.
    /// </summary>
    private static List<RoutingItemPair> getAreAccessRulesCanonicalShortInlineVar(ref int nextBlock, ref int exitCode, ref int resumeBlock, Exception exception, ref PairLoopStateVariables loopState, ref List<IRoutingItem> itemList, ref NavigliObservableCollection<IRoutingItem> sourceCollection, ref Queue<IRoutingItem> pendingItems, ref List<RoutingItemPair> pairs, ref Func<IRoutingItem, bool> itemFilter, ref IEnumerator<IRoutingItem> enumerator, ref IRoutingItem currentItem, ref IRoutingItem candidateItem, ref bool found, ref RoutingItemPair pair, IRoutingItem item, IEnumerable<IRoutingItem> items, ChannelConnectionsManager manager, ref List<RoutingItemPair> resultPairs, ref List<IRoutingItem> collectedItems)
    {
        int branch =
            loopState.targetItem is MultitalkerStreamChannel ? 1 : 0;
        int next =
            branch * 8 + 8;
        nextBlock = next;
        return null;
    }
}
