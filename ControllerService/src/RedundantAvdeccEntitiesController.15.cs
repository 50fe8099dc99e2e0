/*
 * Static step functions that each run one stage of a longer operation on a
 * RedundantAvdeccEntitiesController, passed in as self. Every working value is held in a ref
 * parameter, and each step's only job is to do a small piece of work and write the next step
 * number into state, or set resumeState and exitState on cleanup and exit paths. Data moves
 * between steps only through these refs and through self, so one operation's refs must be kept
 * together from call to call. An enumerator opened in one step is advanced, read and disposed in
 * other steps of the same operation. Where a step only changes state, its return value is a
 * default placeholder, not a result.
 */
using System.Runtime.CompilerServices;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;

namespace ControllerService;

/// <summary>
///     Provide a simple interface for controller to control connection states of Avdecc Entities.
/// </summary>
public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController
{
    /// <summary>
    /// Starts a search over the controllers for the given entityId. It opens the enumerator and
    /// moves to step 262 without reading any element yet. The returned controller is a default
    /// placeholder, so callers must not use it.
    /// </summary>
    private static IAvdeccEntitiesController StartControllerLookup(ref int state, ref int resumeState, ref int exitState, Exception? exception,
        ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, ref IAvdeccEntitiesController foundController,
        RedundantAvdeccEntitiesController self, ulong entityId)
    {
        // The enumerator is a struct, so it is stored through the ref; later steps then advance
        // this same copy rather than a fresh one.
        controllerEnumerator = self._controllers.GetEnumerator();
        state = 262;
        return default!;
    }

    /// <summary>
    /// Records where to continue after the connection-grouping operation ends: resumeState 3 and
    /// exitState 203. No locks, enumerators or messages are touched here.
    /// </summary>
    private static void SetConnectionGroupExitStates(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref object? lockObject, ref bool lockTaken,
        ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> groupEnumerator,
        ref IGrouping<ulong, IAvdeccConnection> group, ref IAvdeccEntity listener, ref EntityConfiguration listenerConfig, ref ListenerConfiguration listenerState,
        ref IEnumerator<IAvdeccConnection> groupConnectionEnumerator, ref IAvdeccConnection groupConnection, ref DefaultInterpolatedStringHandler messageHandler,
        ref object groupLockObject, ref string? message, List<IAvdeccConnection> connections, RedundantAvdeccEntitiesController self)
    {
        resumeState = 3;
        exitState = 203;
    }

    /// <summary>
    /// Closes the listener loop of the disconnected-channels calculation. The result returned here
    /// is a default placeholder.
    /// </summary>
    private static CalculateChannelsDisconnectedResult FinishListenerEnumeration(ref int state, ref int resumeState, ref int exitState, Exception? exception,
        ref List<IAvdeccConnection> connections, ref Dictionary<ulong, IEntityConfiguration> entityConfigurations, ref Dictionary<ulong, List<ChannelMapping>> channelMappings,
        ref IEnumerator<IAvdeccEntity> listenerEnumerator, ref IAvdeccEntity listener, ref IEntityConfiguration listenerConfig, ref ListenerConfiguration listenerState,
        ref DisconnectChannelsResult result, IEnumerable<IAvdeccEntity> listeners, RedundantAvdeccEntitiesController self, IEnumerable<uint> excludedFlags)
    {
        // Releases the listener enumerator before recording resumeState 3, so the loop cannot be
        // advanced again after this point.
        listenerEnumerator.Dispose();
        resumeState = 3;
        return default!;
    }

    /// <summary>
    /// Begins forwarding one controller event across all controllers. sender and eventArgs are not
    /// read in this step.
    /// </summary>
    private static void StartControllerEventForwarding(ref int state, ref int resumeState, ref int exitState, Exception? exception,
        ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController self, object sender,
        AvdeccControllerEventArgs eventArgs)
    {
        // Opens the enumerator over self._controllers and moves to step 39; no MoveNext is done
        // yet.
        controllerEnumerator = self._controllers.GetEnumerator();
        state = 39;
    }

    /// <summary>
    /// Decides whether a redundant stream index matches, branching to 573 on a match and 572
    /// otherwise.
    /// </summary>
    private static void CheckRedundantStreamIndexes(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref ec indexClosure, ref IAudioUnit audioUnit,
        ref bool found, ref Func<IAvdeccStream, bool> streamPredicate, ref IEnumerator<IAvdeccStream> streamEnumerator, ref ed streamClosure, ref Func<ushort, bool> indexPredicate,
        IAvdeccEntity entity, uint configurationIndex, RedundantAvdeccEntitiesController self, IDictionary<ushort, ulong> streamMap)
    {
        // Taken from the stream closure's streamOutput. If the collection is empty, Any below
        // returns false and the next step is 572.
        ICollection<ushort> redundantIndexes = streamClosure.streamOutput.RedundantStreamIndexes;
        Func<ushort, bool>? predicate = streamClosure.xm.xi;
        // The predicate stored on the closure may not be set yet, so it is checked for null before
        // use.
        if (predicate == null)
        {
            // On first use, the value read from the closure is written back to it and to
            // indexPredicate. Later passes over the same closure then find it already set.
            ec closure = streamClosure.xm;
            Func<ushort, bool> created = closure.xk;
            indexPredicate = created;
            closure.xi = created;
            predicate = indexPredicate;
        }

        // Any stops at the first index the predicate accepts. For example, indexes {0, 2} where
        // only 2 is accepted gives 573.
        state = redundantIndexes.Any(predicate) ? 573 : 572;
    }

    /// <summary>
    /// Advances the entity-id loop by one element. lockObject, flag and streamIndex are not read
    /// here.
    /// </summary>
    private static void AdvanceEntityIdEnumerator(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref object? lockObject,
        ref List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, RedundantAvdeccEntitiesController self, List<ulong> entityIds, bool flag, ushort streamIndex)
    {
        // 425 when another entity id is available in Current, 430 once the list is exhausted or
        // empty.
        state = entityIdEnumerator.MoveNext() ? 425 : 430;
    }

    /// <summary>
    /// Checks whether the current controller knows the entity a firmware image is meant for. The
    /// image, progress and token are only passed along.
    /// </summary>
    private static Task CheckControllerHasEntity(ref int state, ref int resumeState, ref int exitState, Exception? exception,
        ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, ref IAvdeccEntity? entity, ref Task task,
        RedundantAvdeccEntitiesController self, ulong entityId, byte[] image, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken token)
    {
        // Reading Current assumes an earlier step already got true from MoveNext on this
        // enumerator.
        controller = controllerEnumerator.Current;
        entity = controller.GetEntity(entityId);
        // 458 when this controller returns the entity, 460 when it returns null, presumably to try
        // the next controller.
        state = entity != null ? 458 : 460;
        return default!;
    }

    /// <summary>
    /// Only tests whether a stream-index enumerator exists; no element is read.
    /// </summary>
    private static IAvdeccEntity CheckStreamIndexEnumerator(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref bool flag,
        ref IAvdeccEntitiesController controller, ref IAvdeccEntity entity, ref List<uint> firstIndexes, ref int firstCount, ref List<uint> secondIndexes, ref Span<uint> firstSpan,
        ref int secondCount, ref IEnumerator<ushort>? streamIndexEnumerator, ref ushort streamIndex, ref List<uint> thirdIndexes, ref IAvdeccEntity streamEntity,
        ref ConnectedInterfaces primaryInterfaces, ref ConnectedInterfaces secondaryInterfaces, ref Span<uint> secondSpan, ref ConnectedInterfaces currentInterfaces,
        ref Span<uint> thirdSpan, IAvdeccEntitiesController sourceController, RedundantAvdeccEntitiesController self, IAvdeccEntity targetEntity)
    {
        // A null enumerator branches to 692 and skips the stream-index loop; otherwise 691.
        state = streamIndexEnumerator != null ? 691 : 692;
        return default!;
    }

    /// <summary>
    /// Loop body that subscribes self to each controller in turn while the controller service is
    /// being set up.
    /// </summary>
    private static void SubscribeNextController(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref da closure, ref object? lockObject,
        ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController self,
        INetworkInterfacesDataStore networkInterfacesDataStore, IFeatureFlagsService featureFlagsService, List<IAvdeccEntitiesController> controllers, string name,
        IAutomationLayer automationLayer, IAvdeccStreamInfoDataStore streamInfoDataStore, IAudioClusterDataStore audioClusterDataStore)
    {
        // Current is read before MoveNext, so this step requires the enumerator to be positioned
        // on a valid controller on entry.
        controller = controllerEnumerator.Current;
        // Subscription happens once per visited controller; a list holding the same controller
        // twice subscribes it twice.
        self.SubscribeController(controller);
        // 5 repeats this step for the next controller, and 7 leaves the loop once the list is
        // exhausted.
        state = controllerEnumerator.MoveNext() ? 5 : 7;
    }

    /// <summary>
    /// Prepares the shared state for a channel-based connection preview and picks the next step
    /// from the mapping values. previewFunc is not called here.
    /// </summary>
    private static PreviewConnectChannelBasedResult PrepareChannelBasedPreview(ref int state, ref int resumeState, ref int exitState, ref cy closure, ref object? lockObject,
        RedundantAvdeccEntitiesController self, ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> channelMappings,
        Func<IAvdeccEntity, IEnumerable<IAvdeccEntity>, IDictionary<uint, uint>, PreviewConnectChannelBasedResult> previewFunc)
    {
        // A fresh closure object is created for each preview, so values from an earlier preview
        // are never reused.
        cy m = new();
        closure = m;
        closure.ux = self;
        // A missing talker fails fast with EntityNotFoundException before any listener is looked
        // up.
        closure.talker = self.GetEntity(talkerEntityId) ?? throw new EntityNotFoundException(talkerEntityId);
        // ToList runs the listener lookup now, so any failure for an unknown listener id is raised
        // in this step rather than later.
        closure.listeners = listenerEntityIds.Select(closure.va).ToList();
        // Branches to 726 when any mapped value satisfies the closure's test, and to 727
        // otherwise; an empty mapping gives 727.
        state = channelMappings.Values.Any(closure.uy) ? 726 : 727;
        return default!;
    }

    /// <summary>
    /// Terminal step for the case where the requested output stream is missing. It always throws
    /// StreamNotFoundException and sets no state.
    /// </summary>
    private static void ThrowStreamNotFound(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref dr closure,
        ref DefaultInterpolatedStringHandler messageHandler, ref object? lockObject, ref DefaultInterpolatedStringHandler detailHandler, ref IAvdeccEntity entity,
        ref EntityConfiguration configuration, ref IAutomationLayer automationLayer, ref ulong talkerId, ref IEntityConfiguration talkerConfiguration, ref ulong listenerId,
        ref HashSet<ulong> listenerIds, ref int count, ref List<ulong> orderedIds, ref Span<ulong> idSpan, ref int index, ref HashSet<ulong>.Enumerator listenerIdEnumerator,
        ref ulong currentId, ushort streamIndex, RedundantAvdeccEntitiesController self, ulong entityId, uint flags) => throw new StreamNotFoundException();

    /// <summary>
    /// Looks up the talker entity and tests whether it has the requested output stream.
    /// </summary>
    private static void CheckOutputStreamExists(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref dr closure,
        ref DefaultInterpolatedStringHandler messageHandler, ref object? lockObject, ref DefaultInterpolatedStringHandler detailHandler, ref IAvdeccEntity entity,
        ref EntityConfiguration configuration, ref IAutomationLayer automationLayer, ref ulong talkerId, ref IEntityConfiguration talkerConfiguration, ref ulong listenerId,
        ref HashSet<ulong> listenerIds, ref int count, ref List<ulong> orderedIds, ref Span<ulong> idSpan, ref int index, ref HashSet<ulong>.Enumerator listenerIdEnumerator,
        ref ulong currentId, ushort streamIndex, RedundantAvdeccEntitiesController self, ulong entityId, uint flags)
    {
        // An unknown entityId throws EntityNotFoundException, so the stream test below never runs
        // on null.
        entity = self.GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
        // FirstOrDefault returning null means no output stream matched and leads to 363; a found
        // stream leads to 364.
        state = entity.OutputStreams.FirstOrDefault(closure.we) == null ? 363 : 364;
    }

    /// <summary>
    /// Replaces a listener's configuration with the values from stateConfiguration before its
    /// stream connections are copied in.
    /// </summary>
    private static void ApplyListenerStateConfiguration(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref object? lockObject,
        ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref EntityConfiguration configuration,
        ref IListenerConfiguration listenerConfiguration, ref IEnumerator<RelativeChannelMapping> mappingEnumerator, ref RelativeChannelMapping mapping,
        ref AudioClusterDynamic cluster, ref ChannelMapping channelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator streamConnectionEnumerator,
        ref KeyValuePair<ushort, TalkerStreamId> streamConnection, ref ushort listenerStreamIndex, ref TalkerStreamId talkerStream, ref ushort currentStreamIndex,
        ref TalkerStreamId currentTalkerStream, RedundantAvdeccEntitiesController self, IEnumerable<ulong> entityIds, ref ListenerStateConfiguration stateConfiguration)
    {
        // Disconnected stream formats are copied as a whole, so earlier values are replaced rather
        // than merged.
        listenerConfiguration.DisconnectedStreamFormats = stateConfiguration.NotConnectedStreamFormats;
        // Existing connections are cleared first. The entries added by the following loop then
        // make up the full set, with no stale connections kept.
        listenerConfiguration.Connections.Clear();
        // The dictionary enumerator is stored by ref so step 710 can walk the talker stream for
        // each listener stream index.
        streamConnectionEnumerator = stateConfiguration.StreamConnections.GetEnumerator();
        state = 710;
    }

    /// <summary>
    /// Begins the search for a stream index shared by all listed entities. The ushort returned here
    /// is a default placeholder.
    /// </summary>
    private static ushort StartCommonStreamIndexSearch(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref HashSet<ushort>? commonIndexes,
        ref List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref HashSet<ushort> entityIndexes, ref IEnumerator<ushort> indexEnumerator, ref ushort index,
        ref object? lockObject, List<ulong> entityIds, RedundantAvdeccEntitiesController self)
    {
        // Reset to null so the search does not start from a set left in this ref by an earlier
        // use.
        commonIndexes = null;
        // Opens the entity-id loop and moves to step 242 without advancing it.
        entityIdEnumerator = entityIds.GetEnumerator();
        state = 242;
        return default;
    }

    /// <summary>
    /// Advances the stream-index loop used when matching interfaces between source and target
    /// entities.
    /// </summary>
    private static IAvdeccEntity AdvanceStreamIndexEnumerator(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref bool flag,
        ref IAvdeccEntitiesController controller, ref IAvdeccEntity entity, ref List<uint> firstIndexes, ref int firstCount, ref List<uint> secondIndexes, ref Span<uint> firstSpan,
        ref int secondCount, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref List<uint> thirdIndexes, ref IAvdeccEntity streamEntity,
        ref ConnectedInterfaces primaryInterfaces, ref ConnectedInterfaces secondaryInterfaces, ref Span<uint> secondSpan, ref ConnectedInterfaces currentInterfaces,
        ref Span<uint> thirdSpan, IAvdeccEntitiesController sourceController, RedundantAvdeccEntitiesController self, IAvdeccEntity targetEntity)
    {
        // 678 when another stream index is available in Current, 680 when the indexes are
        // exhausted.
        state = streamIndexEnumerator.MoveNext() ? 678 : 680;
        return default!;
    }

    /// <summary>
    /// Advances the listener-id loop that builds a list of connections; the returned list is a
    /// default placeholder.
    /// </summary>
    private static List<IAvdeccConnection> AdvanceListenerIdEnumerator(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref cm closure,
        ref IEnumerator<ulong> listenerIdEnumerator, ref cn listenerClosure, IEnumerable<IAvdeccEntity> entities, RedundantAvdeccEntitiesController self)
    {
        // 581 with a new listener id in Current, 583 once all ids are visited.
        state = listenerIdEnumerator.MoveNext() ? 581 : 583;
        return default!;
    }

    /// <summary>
    /// Branches on whether the talker supports dynamic output mapping. The talkerId must already
    /// have been set by an earlier step.
    /// </summary>
    private static void CheckDynamicOutputMappingSupported(ref int state, ref int resumeState, ref int exitState, Exception? exception,
        ref IDictionary<ulong, PreloadedEntityData> preloadedData, ref Dictionary<ulong, ulong>.ValueCollection.Enumerator valueEnumerator, ref ulong value,
        ref DefaultInterpolatedStringHandler messageHandler, ref object? lockObject, ref Dictionary<ulong, ulong>.Enumerator pairEnumerator, ref KeyValuePair<ulong, ulong> pair,
        ref ulong sourceId, ref ulong targetId, ref ulong talkerId, ref ulong listenerId, ref PreloadedEntityData preloaded, ref ITalkerConfiguration talkerConfiguration,
        RedundantAvdeccEntitiesController self, string name, Dictionary<ulong, ulong> entityMap)
    {
        // The null check and ?? run before the conditional, so an unknown talker counts as
        // unsupported. A found entity with support gives 450; a missing one or one without support
        // gives 447.
        state = self.GetEntity(talkerId)?.DynamicOutputMappingSupported ?? false ? 450 : 447;
    }

    /// <summary>
    /// Branches on whether the selected clock source is kept when its entity is chosen as master.
    /// The clockDomain must already be loaded.
    /// </summary>
    private static void CheckKeepClockSourceWhenMaster(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref dv closure, ref object? lockObject,
        ref IAvdeccEntity masterEntity, ref List<IAvdeccEntity> entities, ref Func<ulong, bool> entityFilter, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId,
        ref IAvdeccEntity entity, ref EntityConfiguration configuration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection,
        ref ClockDomain clockDomain, ref ITalkerConfiguration talkerConfiguration, ref IDictionary<ushort, ulong> streamMap, ref IEnumerator<IAvdeccStream> streamEnumerator,
        ref IAvdeccStream stream, ref List<IAvdeccEntity>.Enumerator entityEnumerator, ref IAvdeccEntity currentEntity, ulong masterEntityId, ushort clockDomainIndex,
        RedundantAvdeccEntitiesController self, ClockSourceFreq frequency, List<ulong> entityIds)
    {
        // 400 when KeepWhenSelectingAsMaster is set, 399 otherwise.
        state = clockDomain.SelectedClockSource.KeepWhenSelectingAsMaster ? 400 : 399;
    }

    /// <summary>
    /// Closes one entity's channel loop and records resumeState 4 for where to continue.
    /// </summary>
    private static void DisposeChannelEnumerator(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref IEnumerable<string> messages,
        ref object? lockObject, ref Dictionary<ulong, List<uint>>.Enumerator mappingEnumerator, ref KeyValuePair<ulong, List<uint>> pair, ref ulong key, ref List<uint> value,
        ref ulong entityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator channelEnumerator, ref dn closure, ref ulong talkerId, ref List<uint> channels,
        ref IAvdeccEntity talker, ref EntityConfiguration configuration, ref dp streamClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> indexEnumerator,
        ref ushort index, Dictionary<ulong, List<uint>> channelsByEntity, RedundantAvdeccEntitiesController self)
    {
        // Disposing here ends this entity's channel loop; the outer mapping loop is left as it is.
        channelEnumerator.Dispose();
        resumeState = 4;
    }

    /// <summary>
    /// Loads the current entity of the master-clock operation and branches on its Milan
    /// conformance.
    /// </summary>
    private static void CheckEntityMilanConformance(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref dv closure, ref object? lockObject,
        ref IAvdeccEntity masterEntity, ref List<IAvdeccEntity> entities, ref Func<ulong, bool> entityFilter, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId,
        ref IAvdeccEntity entity, ref EntityConfiguration configuration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection,
        ref ClockDomain clockDomain, ref ITalkerConfiguration talkerConfiguration, ref IDictionary<ushort, ulong> streamMap, ref IEnumerator<IAvdeccStream> streamEnumerator,
        ref IAvdeccStream stream, ref List<IAvdeccEntity>.Enumerator entityEnumerator, ref IAvdeccEntity currentEntity, ulong masterEntityId, ushort clockDomainIndex,
        RedundantAvdeccEntitiesController self, ClockSourceFreq frequency, List<ulong> entityIds)
    {
        // Current assumes the entity-id enumerator was just advanced successfully.
        entityId = entityIdEnumerator.Current;
        // An unknown id throws EntityNotFoundException instead of letting a null entity reach the
        // Milan test.
        entity = self.GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
        // MilanConformance.None leads to 383; any other conformance level leads to 381.
        state = entity.Milan == MilanConformance.None ? 383 : 381;
    }

    /// <summary>
    /// Records where to continue after the controller subscription loop ends: resumeState 14 and
    /// exitState 9.
    /// </summary>
    private static void SetControllerSubscriptionExitStates(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref da closure, ref object? lockObject,
        ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController self,
        INetworkInterfacesDataStore networkInterfacesDataStore, IFeatureFlagsService featureFlagsService, List<IAvdeccEntitiesController> controllers, string name,
        IAutomationLayer automationLayer, IAvdeccStreamInfoDataStore streamInfoDataStore, IAudioClusterDataStore audioClusterDataStore)
    {
        resumeState = 14;
        exitState = 9;
    }

    /// <summary>
    /// Entry into the loop that runs an action on each controller holding the entity. It only moves
    /// to step 142; nothing else is touched.
    /// </summary>
    private static void EnterControllerActionLoop(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref Exception? lastException,
        ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, ref IAvdeccEntity entity,
        ref AvdeccOperationTimeoutException timeoutException, ref object? lockObject, RedundantAvdeccEntitiesController self, ulong entityId,
        Action<IAvdeccEntitiesController, IAvdeccEntity> action)
    {
        state = 142;
    }

    /// <summary>
    /// Entry into the channel-mapping loop; it only moves to step 336.
    /// </summary>
    private static void EnterChannelMappingLoop(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref IEnumerable<string> messages,
        ref object? lockObject, ref Dictionary<ulong, List<uint>>.Enumerator mappingEnumerator, ref KeyValuePair<ulong, List<uint>> pair, ref ulong key, ref List<uint> value,
        ref ulong entityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator channelEnumerator, ref dn closure, ref ulong talkerId, ref List<uint> channels,
        ref IAvdeccEntity talker, ref EntityConfiguration configuration, ref dp streamClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> indexEnumerator,
        ref ushort index, Dictionary<ulong, List<uint>> channelsByEntity, RedundantAvdeccEntitiesController self)
    {
        state = 336;
    }

    /// <summary>
    /// Closes the listener-id loop of connection building and records resumeState 4.
    /// </summary>
    private static void DisposeListenerIdEnumerator(ref int state, ref int resumeState, ref int exitState, Exception? exception,
        ref DefaultInterpolatedStringHandler messageHandler, ref object? lockObject, ref ushort streamIndex, ref List<IAvdeccConnection> connections,
        ref List<ulong>.Enumerator listenerIdEnumerator, ref ulong listenerId, RedundantAvdeccEntitiesController self, ulong talkerId, ushort talkerStreamIndex,
        List<ulong> listenerIds)
    {
        // The List enumerator is a struct held by ref, so this disposes the same copy the loop
        // advanced.
        listenerIdEnumerator.Dispose();
        resumeState = 4;
    }

    /// <summary>
    /// Unpacks the current entity-to-channels pair and opens the loop over that entity's channels.
    /// </summary>
    private static void BeginEntityChannelIteration(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref IEnumerable<string> messages,
        ref object? lockObject, ref Dictionary<ulong, List<uint>>.Enumerator mappingEnumerator, ref KeyValuePair<ulong, List<uint>> pair, ref ulong key, ref List<uint> value,
        ref ulong entityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator channelEnumerator, ref dn closure, ref ulong talkerId, ref List<uint> channels,
        ref IAvdeccEntity talker, ref EntityConfiguration configuration, ref dp streamClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> indexEnumerator,
        ref ushort index, Dictionary<ulong, List<uint>> channelsByEntity, RedundantAvdeccEntitiesController self)
    {
        // Current is read before any check, so the mapping enumerator must already be positioned
        // on an entry.
        pair = mappingEnumerator.Current;
        // Splits the pair into key and value refs, so later steps can read the entity id and its
        // channel list on their own.
        pair.Deconstruct(out key, out value);
        entityId = key;
        List<uint> entityChannels = value;
        // An unknown entity id throws EntityNotFoundException before its channels are visited.
        entity = self.GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
        // The channel loop runs over this entity's own list. Step 318 then reads channels for this
        // entity only.
        channelEnumerator = entityChannels.GetEnumerator();
        state = 318;
    }

    /// <summary>
    /// Entry into the loop over connections grouped by listener; it only moves to step 189.
    /// </summary>
    private static void EnterConnectionLoop(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref object? lockObject, ref bool lockTaken,
        ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> groupEnumerator,
        ref IGrouping<ulong, IAvdeccConnection> group, ref IAvdeccEntity listener, ref EntityConfiguration listenerConfig, ref ListenerConfiguration listenerState,
        ref IEnumerator<IAvdeccConnection> groupConnectionEnumerator, ref IAvdeccConnection groupConnection, ref DefaultInterpolatedStringHandler messageHandler,
        ref object groupLockObject, ref string? message, List<IAvdeccConnection> connections, RedundantAvdeccEntitiesController self)
    {
        state = 189;
    }

    /// <summary>
    /// Sets up building connections from one talker stream to several listeners.
    /// </summary>
    private static void StartConnectionBuild(ref int state, ref int resumeState, ref int exitState, Exception? exception,
        ref DefaultInterpolatedStringHandler messageHandler, ref object? lockObject, ref ushort streamIndex, ref List<IAvdeccConnection> connections,
        ref List<ulong>.Enumerator listenerIdEnumerator, ref ulong listenerId, RedundantAvdeccEntitiesController self, ulong talkerId, ushort talkerStreamIndex,
        List<ulong> listenerIds)
    {
        // The listener stream index is resolved once, before any listener is visited, from the
        // whole listener id list.
        streamIndex = self.ResolveFirstCommonBindableStreamIndex(listenerIds);
        // A new list is created for each run, so connections from an earlier run are not carried
        // over.
        connections = new List<IAvdeccConnection>();
        listenerIdEnumerator = listenerIds.GetEnumerator();
        // Opens the listener loop and moves to step 206 without advancing it.
        state = 206;
    }

    /// <summary>
    /// Records resumeState 3 for the report operation; values, flag and text are not read here.
    /// </summary>
    private static void SetReportExitState(ref int state, ref int resumeState, ref int exitState, Exception? exception, ref dz closure, ref object? lockObject,
        ref string text, ref DefaultInterpolatedStringHandler messageHandler, Dictionary<ulong, uint> values, RedundantAvdeccEntitiesController self, bool flag)
    {
        resumeState = 3;
    }
}
