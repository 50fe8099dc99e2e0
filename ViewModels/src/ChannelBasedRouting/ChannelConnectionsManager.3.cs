/*
 * Holds the single steps of several routines that pair routing items, check whether a talker and a
 * listener share a streaming format, and build channel mappings or pass them to the dynamic
 * mappings service. Each step takes the routine's working variables by ref, does one small piece
 * of work, and then writes nextState to pick the following step or writes exitState to end the
 * run. Steps that set exitState to 0 return the routine's answer: a mapping list, the add task, or
 * false; the other steps return null or false, and their output is what they leave in the ref
 * variables. The pair-collection steps end through exitState 44 instead. A routine's scope object
 * has to be created by its opening step, as BeginCollectPairs and ResolveTalkerStreamChannel do,
 * before later steps read fields from it.
 */
#pragma warning disable S1168

using ViewModels.RawView.Canvases;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelConnectionsManager : IChannelConnectionsManager
    {
        #region Methods

        /// <summary>
        /// Loads the source formats for a talker collapsable channel from the devices of its first
        /// child item, then moves on to step 83.
        /// </summary>
        private static bool CollectTalkerChannelFormats(ref int nextState, ref int exitState, ref int spareState,
            ref FormatSupportScope scope,
            ref IRoutingItem sourceItem,
            ref IRoutingItem targetItem,
            ref MultitalkerCollapsableChannel talkerCollapsableChannel,
            ref MultitalkerCluster talkerCluster,
            ref MultitalkerCollapsableStream talkerCollapsableStream,
            ref List<StreamingFormat> sourceFormats,
            ref int formatCount,
            ref Span<StreamingFormat> formatSpan,
            ref List<StreamingFormat> targetFormats,
            ref MultilistenerCollapsableChannel listenerCollapsableChannel,
            ref MultilistenerCluster listenerCluster,
            ref MultilistenerCollapsableStream listenerCollapsableStream,
            ref Dictionary<ObservableDevice, List<StreamingFormat>> targetSupportedFormats,
            IEnumerable<RoutingItemPair> pairs)
        {
            // With no child items, FirstOrDefault gives null and the null-conditional passes null
            // devices on to GetSupportedFormats.
            sourceFormats = GetSupportedFormats(talkerCollapsableChannel.ChildItems.FirstOrDefault()?.Devices);
            nextState = 83;
            return false;
        }

        /// <summary>
        /// Branches the pair collection on the target recorded by BeginCollectPairs: a
        /// MultilistenerCluster goes to step 20, anything else goes to step 12. A null target also
        /// goes to 12, because `is` is false for null.
        /// </summary>
        private static List<RoutingItemPair> CheckPairTargetIsListenerCluster(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            nextState = scope.targetItem is MultilistenerCluster ? 20 : 12;
            return null;
        }

        /// <summary>
        /// Unconditional jump to step 37. No working variable is changed.
        /// </summary>
        private static List<RoutingItemPair> AdvanceToPairCollection(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            nextState = 37;
            return null;
        }

        /// <summary>
        /// Opening step for a collapsable source channel. It gathers the output mappings of every
        /// device under the source channel's parent and groups them by key. It then picks the
        /// cluster that mappings will target.
        /// </summary>
        private static List<ChannelMapping> ResolveCollapsableSourceCluster(ref int nextState, ref int exitState, ref int spareState,
            ref MultideviceCluster targetCluster,
            ref int mapSrcIndex,
            ref Span<ChannelMapping> singleElementSpan,
            MultideviceStreamChannel sourceChannel,
            ChannelConnectionsManager manager,
            CollapsableChannel collapsableSourceChannel)
        {
            // ToList snapshots the parent's devices before they are enumerated. ToDictionary
            // throws if two groups produce the same GetGroupKey value.
            sourceChannel.Parent.Devices.ToList()
                .SelectMany(device => manager.GetDeviceOutputMappings(device))
                .GroupBy(mapping => GetMappingGroupKey(mapping))
                .ToDictionary(group => GetGroupKey(group), group => GroupToList(group));
            // The first child of the collapsable channel becomes the target cluster. A channel
            // with no children gives null and goes to step 128, otherwise the run goes to step
            // 127.
            targetCluster = collapsableSourceChannel.ChildItems.FirstOrDefault();
            nextState = targetCluster != null ? 127 : 128;
            return null;
        }

        /// <summary>
        /// Ends the run with a list that holds exactly one mapping, from the channel's parent
        /// stream and channel to the cluster's index.
        /// </summary>
        private static List<ChannelMapping> CreateSingleMapping(ref int nextState, ref int exitState, ref int spareState,
            ref int numMappings,
            ref Span<ChannelMapping> singleElementSpan,
            MultideviceStreamChannel channel,
            MultideviceCluster device)
        {
            numMappings = 1;
            var mappings = new List<ChannelMapping>(numMappings);
            // SetCount grows Count to 1 without adding an element. AsSpan then exposes that one
            // default slot so it can be written in place.
            CollectionsMarshal.SetCount(mappings, numMappings);
            // singleElementSpan is left pointing into the returned list's backing array. It stays
            // valid only while that list is not resized.
            singleElementSpan = CollectionsMarshal.AsSpan(mappings);
            // Example: parent index 2, channel index 5 and cluster index 1 give ChannelMapping(2,
            // 5, 1). The uint casts are unchecked by default, so a negative Index would wrap to a
            // large unsigned value.
            singleElementSpan[0] = new ChannelMapping((uint)channel.Parent.Index, (uint)channel.Index, (uint)device.Index);
            exitState = 0;
            return mappings;
        }

        /// <summary>
        /// Checks that every pair is a talker cluster to listener cluster pair and fills the two
        /// typed lists through ValidatePairs' out parameters. A successful check goes to step 56,
        /// otherwise the run goes to step 55.
        /// </summary>
        private static Task ValidateClusterPairs(ref int nextState, ref int exitState, ref int spareState,
            ref IReadOnlyList<MultitalkerCluster> talkerMultideviceClusters,
            ref IReadOnlyList<MultilistenerCluster> listenerMultideviceClusters,
            ref ObservableDevice activeDynamicDevice,
            ref IReadOnlyList<ObservableDevice> candidateDynamicDevices,
            ref Dictionary<int, int> formatIndexMap,
            IEnumerable<RoutingItemPair> pairs,
            ChannelConnectionsManager manager)
        {
            nextState = ValidatePairs<MultitalkerCluster, MultilistenerCluster>(pairs, out talkerMultideviceClusters, out listenerMultideviceClusters) ? 56 : 55;
            return null;
        }

        /// <summary>
        /// Opening step of pair collection. It creates the PairCollectionScope that the later pair
        /// steps read, and records the target in it.
        /// </summary>
        private static List<RoutingItemPair> BeginCollectPairs(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            scope = new PairCollectionScope();
            scope.targetItem = targetItem;
            // Each active item is flattened and the result is materialised once. Later steps
            // therefore work on a fixed list even if activeItems changes.
            sourceItems = activeItems.SelectMany(item => FlattenRoutingItem(item)).ToList();
            // A MultitalkerCollapsableChannel target takes the branch at step 13. Every other
            // target, null included, goes to step 5.
            nextState = scope.targetItem is MultitalkerCollapsableChannel ? 13 : 5;
            return null;
        }

        /// <summary>
        /// Records the current item as unmatched and continues at step 34. unmatchedItems must
        /// already exist from InitializePairCollection. The list does not reject duplicates, so an
        /// item reached twice is recorded twice.
        /// </summary>
        private static List<RoutingItemPair> AddUnmatchedItem(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            unmatchedItems.Add(currentItem);
            nextState = 34;
            return null;
        }

        /// <summary>
        /// Disposes the candidate enumerator built in InitializePairCollection and ends the
        /// collection with exitState 44. The enumerator must have been created first, or the
        /// Dispose call throws on null.
        /// </summary>
        private static List<RoutingItemPair> DisposeItemEnumerator(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            enumerator.Dispose();
            exitState = 44;
            return null;
        }

        /// <summary>
        /// Opening step for a talker stream. It creates the TalkerStreamScope and reads the dynamic
        /// output mappings of the stream's first device through the manager's mappings service.
        /// </summary>
        private static List<ChannelMapping> ResolveTalkerStreamChannel(ref int nextState, ref int exitState, ref int spareState,
            ref TalkerStreamScope scope,
            ref ObservableDevice device,
            ref MultideviceStreamChannel talkerStreamChannel,
            ref int numMappings,
            ref Span<ChannelMapping> singleElementSpan,
            MultitalkerCollapsableStream talkerStream,
            ChannelConnectionsManager manager,
            MultitalkerCluster talkerCluster)
        {
            scope = new TalkerStreamScope();
            scope.talkerStream = talkerStream;
            // First throws InvalidOperationException when the stream has no devices, so the stream
            // needs at least one device.
            device = scope.talkerStream.Devices.First();
            manager._dynamicMappingsService.GetDynamicOutputMappings(device.EntityId).Where(scope.IsTalkerStreamMapping);
            talkerStreamChannel = scope.talkerStream.ChannelItems.FirstOrDefault();
            // The first channel item is the one that gets mapped. A stream with no channel items
            // goes to step 124, otherwise the run goes to step 123.
            nextState = talkerStreamChannel != null ? 123 : 124;
            return null;
        }

        /// <summary>
        /// Checks whether any target format passes the scope's IsSupportedFormat test. Any stops at
        /// the first match and goes to step 95. An empty targetFormats list, or one with no match,
        /// goes to step 94.
        /// </summary>
        private static bool CheckTargetFormatsSupported(ref int nextState, ref int exitState, ref int spareState,
            ref FormatSupportScope scope,
            ref IRoutingItem sourceItem,
            ref IRoutingItem targetItem,
            ref MultitalkerCollapsableChannel talkerCollapsableChannel,
            ref MultitalkerCluster talkerCluster,
            ref MultitalkerCollapsableStream talkerCollapsableStream,
            ref List<StreamingFormat> sourceFormats,
            ref int formatCount,
            ref Span<StreamingFormat> formatSpan,
            ref List<StreamingFormat> targetFormats,
            ref MultilistenerCollapsableChannel listenerCollapsableChannel,
            ref MultilistenerCluster listenerCluster,
            ref MultilistenerCollapsableStream listenerCollapsableStream,
            ref Dictionary<ObservableDevice, List<StreamingFormat>> targetSupportedFormats,
            IEnumerable<RoutingItemPair> pairs)
        {
            nextState = targetFormats.Any(scope.IsSupportedFormat) ? 95 : 94;
            return false;
        }

        /// <summary>
        /// Splits connection handling on the source type. A MultitalkerCluster source continues at
        /// step 100. Any other source, or a null one, fails the `as` cast and goes to step 97.
        /// </summary>
        private static bool CheckSourceIsTalkerCluster(ref int nextState, ref int exitState, ref int spareState,
            ref MultitalkerCluster talkerCluster,
            ref MultideviceStreamChannel talkerStreamChannel,
            ref MultitalkerCollapsableStream talkerCollapsableStream,
            ref bool connected,
            IRoutingItem sourceItem,
            ChannelConnectionsManager manager,
            IRoutingItem targetItem,
            ICollection<ChannelConnection> connections)
        {
            talkerCluster = sourceItem as MultitalkerCluster;
            nextState = talkerCluster == null ? 97 : 100;
            return false;
        }

        /// <summary>
        /// Ends the run and returns the list that the manager's GetMappings builds for the listener
        /// stream channel and cluster in the pair.
        /// </summary>
        private static List<ChannelMapping> GetListenerMappings(ref int nextState, ref int exitState, ref int spareState,
            ChannelConnectionsManager manager,
            (MultilistenerStreamChannel, MultilistenerCluster) listenerPair)
        {
            List<ChannelMapping> mappings = manager.GetMappings((MultideviceStreamChannel)listenerPair.Item1, (MultideviceCluster)listenerPair.Item2);
            exitState = 0;
            return mappings;
        }

        /// <summary>
        /// Splits the format check on the target type. A MultilistenerCluster target goes to step
        /// 88. A target of any other type, or a null target, goes to step 85.
        /// </summary>
        private static bool CastTargetToListenerCluster(ref int nextState, ref int exitState, ref int spareState,
            ref FormatSupportScope scope,
            ref IRoutingItem sourceItem,
            ref IRoutingItem targetItem,
            ref MultitalkerCollapsableChannel talkerCollapsableChannel,
            ref MultitalkerCluster talkerCluster,
            ref MultitalkerCollapsableStream talkerCollapsableStream,
            ref List<StreamingFormat> sourceFormats,
            ref int formatCount,
            ref Span<StreamingFormat> formatSpan,
            ref List<StreamingFormat> targetFormats,
            ref MultilistenerCollapsableChannel listenerCollapsableChannel,
            ref MultilistenerCluster listenerCluster,
            ref MultilistenerCollapsableStream listenerCollapsableStream,
            ref Dictionary<ObservableDevice, List<StreamingFormat>> targetSupportedFormats,
            IEnumerable<RoutingItemPair> pairs)
        {
            listenerCluster = targetItem as MultilistenerCluster;
            nextState = listenerCluster == null ? 85 : 88;
            return false;
        }

        /// <summary>
        /// Ends the run by handing the built mappings to the dynamic mappings service for every
        /// listener device.
        /// </summary>
        private static Task AddListenerInputMappings(ref int nextState, ref int exitState, ref int spareState,
            ref IReadOnlyList<MultilistenerStreamChannel> listenerStreamChannels,
            ref IReadOnlyList<MultilistenerCluster> listenerClusters,
            ref IReadOnlyList<ObservableDevice> listenerDevices,
            ref List<ChannelMapping> mappings,
            IEnumerable<RoutingItemPair> pairs,
            ChannelConnectionsManager manager)
        {
            // Select is lazy, so the entity ids are read only when the service enumerates them.
            // The task is returned without being awaited, so its completion and any error surface
            // to whoever awaits it.
            Task addTask = manager._dynamicMappingsService.AddDynamicInputMappings(listenerDevices.Select(device => GetDeviceEntityId(device)), mappings);
            exitState = 0;
            return addTask;
        }

        /// <summary>
        /// Ends pair collection with exitState 44, the same exit code DisposeItemEnumerator uses,
        /// but it does not touch the enumerator.
        /// </summary>
        private static List<RoutingItemPair> FinishCollectPairs(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            exitState = 44;
            return null;
        }

        /// <summary>
        /// Ends the run with false, so a collapsable stream reaching this step yields no
        /// connection.
        /// </summary>
        private static bool RejectCollapsableStream(ref int nextState, ref int exitState, ref int spareState,
            ref CollapsableStreamScope scope,
            MultitalkerCollapsableStream talkerCollapsableStream,
            IRoutingItem targetItem,
            ChannelConnectionsManager manager)
        {
            exitState = 0;
            return false;
        }

        /// <summary>
        /// A talker collapsable stream that holds at least one stream goes to step 80, and an empty
        /// one goes to step 81. Streams must not be null.
        /// </summary>
        private static bool CheckTalkerStreamHasStreams(ref int nextState, ref int exitState, ref int spareState,
            ref FormatSupportScope scope,
            ref IRoutingItem sourceItem,
            ref IRoutingItem targetItem,
            ref MultitalkerCollapsableChannel talkerCollapsableChannel,
            ref MultitalkerCluster talkerCluster,
            ref MultitalkerCollapsableStream talkerCollapsableStream,
            ref List<StreamingFormat> sourceFormats,
            ref int formatCount,
            ref Span<StreamingFormat> formatSpan,
            ref List<StreamingFormat> targetFormats,
            ref MultilistenerCollapsableChannel listenerCollapsableChannel,
            ref MultilistenerCluster listenerCluster,
            ref MultilistenerCollapsableStream listenerCollapsableStream,
            ref Dictionary<ObservableDevice, List<StreamingFormat>> targetSupportedFormats,
            IEnumerable<RoutingItemPair> pairs)
        {
            nextState = talkerCollapsableStream.Streams.Count != 0 ? 80 : 81;
            return false;
        }

        /// <summary>
        /// Makes the view model's ListenerChannels the set of pair candidates, then continues at
        /// step 22.
        /// </summary>
        private static List<RoutingItemPair> LoadListenerChannels(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            NavigliObservableCollection<IRoutingItem> listenerChannels = manager._channelRoutingViewModel.ListenerChannels;
            // This is a reference assignment, so later enumeration sees the live collection rather
            // than a copy. Because targetItems is then non-null, InitializePairCollection keeps
            // it.
            targetItems = listenerChannels;
            nextState = 22;
            return null;
        }

        /// <summary>
        /// Static routing items (IStaticRoutingItem) go to step 31, and all other items go to step
        /// 32.
        /// </summary>
        private static List<RoutingItemPair> CheckCurrentItemIsStatic(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            nextState = currentItem is IStaticRoutingItem ? 31 : 32;
            return null;
        }

        /// <summary>
        /// A non-empty targetSupportedFormatsDict goes to step 93 for closer checking. An empty one
        /// jumps straight to step 95, the same step that CheckTargetFormatsSupported reaches on a
        /// match.
        /// </summary>
        private static bool CheckTargetFormatsAvailable(ref int nextState, ref int exitState, ref int spareState,
            ref FormatSupportScope scope,
            ref IRoutingItem sourceItem,
            ref IRoutingItem targetItem,
            ref MultitalkerCollapsableChannel talkerCollapsableChannel,
            ref MultitalkerCluster talkerCluster,
            ref MultitalkerCollapsableStream talkerCollapsableStream,
            ref List<StreamingFormat> sourceFormats,
            ref int formatCount,
            ref Span<StreamingFormat> formatSpan,
            ref List<StreamingFormat> targetFormats,
            ref MultilistenerCollapsableChannel listenerCollapsableChannel,
            ref MultilistenerCluster listenerCluster,
            ref MultilistenerCollapsableStream listenerCollapsableStream,
            ref Dictionary<ObservableDevice, List<StreamingFormat>> targetSupportedFormats,
            IEnumerable<RoutingItemPair> pairs)
        {
            nextState = scope.targetSupportedFormatsDict.Count != 0 ? 93 : 95;
            return false;
        }

        private static List<RoutingItemPair> InitializePairCollection(ref int nextState, ref int exitState, ref int spareState,
            Exception exception,
            ref PairCollectionScope scope,
            ref List<IRoutingItem> sourceItems,
            ref NavigliObservableCollection<IRoutingItem> targetItems,
            ref Queue<IRoutingItem> pendingItems,
            ref List<RoutingItemPair> result,
            ref Func<IRoutingItem, bool> skipPredicate,
            ref IEnumerator<IRoutingItem> enumerator,
            ref IRoutingItem currentItem,
            ref IRoutingItem candidateItem,
            ref bool found,
            ref RoutingItemPair pair,
            IRoutingItem targetItem,
            IEnumerable<IRoutingItem> activeItems,
            ChannelConnectionsManager manager,
            ref List<RoutingItemPair> pairs,
            ref List<IRoutingItem> unmatchedItems)
        {
            // The pair and unmatched lists are created fresh here, so a run never sees pairs or
            // unmatched items left over from an earlier run. Loaded target items are kept.
            targetItems ??= new NavigliObservableCollection<IRoutingItem>();
            // ??= supplies an empty collection only when no step has loaded target items. In that
            // case the enumerator below yields nothing.
            NavigliObservableCollection<IRoutingItem> candidates = targetItems;
            pairs = new List<RoutingItemPair>();
            unmatchedItems = new List<IRoutingItem>();
            // The queue is seeded with the flattened source items in their list order, so they are
            // processed in that order.
            pendingItems = new Queue<IRoutingItem>(sourceItems);
            result = new List<RoutingItemPair>();
            // The skip predicate is cached on the scope. Every later run that uses the same scope
            // reuses that delegate, and skipPredicate is only assigned when the delegate is first
            // created.
            Func<IRoutingItem, bool> predicate = scope.SkipPredicate;
            if (predicate == null)
            {
                skipPredicate = scope.SkipItem;
                scope.SkipPredicate = skipPredicate;
                predicate = skipPredicate;
            }

            // SkipWhile drops only the leading candidates the predicate accepts; after the first
            // rejected one, every later item passes. Example: [A skip, B keep, C skip] yields B
            // and C, each expanded into its child items. Nothing runs until the enumerator is
            // first advanced.
            enumerator = candidates.SkipWhile(predicate)
                .SelectMany(item => ExpandChildItems(item))
                .GetEnumerator();
            // Continues at step 23.
            nextState = 23;
            return null;
        }

        /// <summary>
        /// Unconditional jump to step 90, where the format check goes on.
        /// </summary>
        private static bool ContinueFormatCheck(ref int nextState, ref int exitState, ref int spareState,
            ref FormatSupportScope scope,
            ref IRoutingItem sourceItem,
            ref IRoutingItem targetItem,
            ref MultitalkerCollapsableChannel talkerCollapsableChannel,
            ref MultitalkerCluster talkerCluster,
            ref MultitalkerCollapsableStream talkerCollapsableStream,
            ref List<StreamingFormat> sourceFormats,
            ref int formatCount,
            ref Span<StreamingFormat> formatSpan,
            ref List<StreamingFormat> targetFormats,
            ref MultilistenerCollapsableChannel listenerCollapsableChannel,
            ref MultilistenerCluster listenerCluster,
            ref MultilistenerCollapsableStream listenerCollapsableStream,
            ref Dictionary<ObservableDevice, List<StreamingFormat>> targetSupportedFormats,
            IEnumerable<RoutingItemPair> pairs)
        {
            nextState = 90;
            return false;
        }

        /// <summary>
        /// Found mappings go to step 108, and an empty list goes to step 109. mappings must not be
        /// null here.
        /// </summary>
        private static bool CheckMappingsFound(ref int nextState, ref int exitState, ref int spareState,
            ref ListenerClusterScope scope,
            ref MultideviceStreamChannel talkerStreamChannel,
            ref List<ChannelMapping> mappings,
            ref MultilistenerCluster listenerCluster,
            ChannelConnectionsManager manager,
            MultitalkerCluster talkerCluster,
            IRoutingItem targetItem,
            ICollection<ChannelConnection> connections)
        {
            nextState = mappings.Count > 0 ? 108 : 109;
            return false;
        }

        /// <summary>
        /// Ends the run with false and adds nothing to connections.
        /// </summary>
        private static bool ReturnNoConnection(ref int nextState, ref int exitState, ref int spareState,
            ref ListenerClusterScope scope,
            ref MultideviceStreamChannel talkerStreamChannel,
            ref List<ChannelMapping> mappings,
            ref MultilistenerCluster listenerCluster,
            ChannelConnectionsManager manager,
            MultitalkerCluster talkerCluster,
            IRoutingItem targetItem,
            ICollection<ChannelConnection> connections)
        {
            exitState = 0;
            return false;
        }

        #endregion Methods
    }
}
