/*
 * Holds single steps of RedundantAvdeccEntitiesController's multi-step operations as static
 * methods that receive the controller, the call's arguments and the operation's working values by
 * ref, so every step reads and writes the same caller-owned variables. A step does one small piece
 * of work, such as looking up an entity or its configuration, starting or advancing an enumerator,
 * intersecting index sets or marking a listener stream for unbinding, and then writes the number
 * of the following step into nextState. Branches are arithmetic: a bool becomes 0 or 1, which is
 * scaled and offset, so true and false pick two different state numbers. Steps that end a sequence
 * write exitState instead of nextState, often after disposing an enumerator, and a few return the
 * finished value, such as a pending-operation map or a CalculateChannelsDisconnectedResult.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController
    {
        /// <summary>
        /// Starts a fresh walk over mappings by storing a new List enumerator into the shared
        /// mappingEnumerator and routing to state 502; every other ref value is left as it was.
        /// List&lt;T&gt;.Enumerator is a struct, so the enumerator's position lives in the caller's
        /// variable behind the ref, and later steps must advance that same variable, not a copy of
        /// it.
        /// </summary>
        private static void getArgumentsModeASCII(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref object syncRoot, ref System.Collections.Generic.List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref ControllerServiceModel.Datastore.Model.IListenerConfiguration listenerConfiguration, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping>.Enumerator mappingEnumerator, ref ControllerServiceModel.Datastore.Model.RelativeChannelMapping mapping, ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic audioCluster, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler errorHandler, ref ControllerServiceModel.Datastore.Model.ChannelMapping channelMapping, RedundantAvdeccEntitiesController controller, System.Collections.Generic.List<ulong> entityIds, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappings) {
            // List<T>.Enumerator records the list's version, so if mappings is added to or removed
            // from before this walk ends, the next MoveNext throws InvalidOperationException.
            System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping>.Enumerator enumerator = mappings.GetEnumerator();

            mappingEnumerator = enumerator;
            nextState = 502;
        }

        /// <summary>
        /// Ending step of a pending-operation gathering: hands back the shared states dictionary
        /// and reports exitState 0 without setting nextState. The dictionary is a reference type,
        /// so the caller receives the same instance the ref parameter points to, not a snapshot,
        /// and later changes to it are visible through the returned value.
        /// </summary>
        private static System.Collections.Generic.Dictionary<ulong, ControllerServiceModel.Datastore.PendingOperationState> millisecondsTimeoutObjectCloneHelper(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.Dictionary<ulong, ControllerServiceModel.Datastore.PendingOperationState> states, ref System.Collections.Generic.HashSet<RedundantAvdeccEntitiesController.EntityPendingOperation>.Enumerator operationEnumerator, ref ulong entityId, ref string operationName, ref ulong operationId, RedundantAvdeccEntitiesController controller) {
            System.Collections.Generic.Dictionary<ulong, ControllerServiceModel.Datastore.PendingOperationState> result = states;

            exitState = 0;
            return result;
        }

        /// <summary>
        /// Ends a loop over entityIds: disposes the shared List&lt;ulong&gt; enumerator so it is
        /// released once the walk is over, and reports exitState 1 instead of naming a next state.
        /// </summary>
        private static void EndOffsetGetLibStatistics(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref object syncRoot, ref System.Collections.Generic.List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping>.Enumerator mappingEnumerator, ref ControllerServiceModel.Datastore.Model.RelativeChannelMapping mapping, ref ControllerServiceModel.Datastore.Model.ChannelMapping channelMapping, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler errorHandler, RedundantAvdeccEntitiesController controller, System.Collections.Generic.List<ulong> entityIds, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappings) {
            entityIdEnumerator.Dispose();
            exitState = 1;
        }

        /// <summary>
        /// Reads slot 1 of controller._controllers into the shared secondaryController and branches
        /// on whether that slot holds a controller. The returned entity is always null; the step's
        /// whole effect is in secondaryController and nextState.
        /// </summary>
        private static ControllerServiceModel.Datastore.Model.IAvdeccEntity RemoveSpecificTokenOwner(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref bool found, ref IAvdeccEntitiesController secondaryController, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity secondaryEntity, ref System.Collections.Generic.List<uint> interfaces, ref int interfaceCount, ref System.Collections.Generic.List<uint> primaryInterfaces, ref System.Span<uint> primarySpan, ref int index, ref System.Collections.Generic.IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref System.Collections.Generic.List<uint> mergedInterfaces, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity mergedEntity, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces connectedInterfaces, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces primaryConnected, ref System.Span<uint> interfaceSpan, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces secondaryConnected, ref System.Span<uint> secondarySpan, IAvdeccEntitiesController sourceController, RedundantAvdeccEntitiesController controller, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity) {
            // Slot 1 must exist: with fewer than two entries in _controllers the indexer throws
            // before any state is chosen.
            IAvdeccEntitiesController secondary = controller._controllers[1];

            secondaryController = secondary;

            int isPresent;

            // The null test is turned into 0 or 1 so the next state can be computed with one
            // addition below.
            if (secondaryController == null) isPresent = 0; else {
                isPresent = 1;
            }

            // Worked: secondaryController null gives 0*1+663 = 663; a controller present gives
            // 1*1+663 = 664.
            int next = isPresent * 1 + 663;

            nextState = next;

            // default for an interface type is null, so callers get no entity from this step.
            ControllerServiceModel.Datastore.Model.IAvdeccEntity result = default;

            return result;
        }

        /// <summary>
        /// Advances the connection enumerator one element and picks the next state from the result;
        /// it does not read Current, leaving that to whichever step comes next.
        /// </summary>
        private static void GetRuntimeBaseDefinitionCOREFILENOTFOUND(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>> connectionsByEntity, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>.Enumerator connectionEnumerator, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection connection, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> entityConnections, ref System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>>.Enumerator entryEnumerator, ref System.Collections.Generic.KeyValuePair<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>> entry, ref ulong entityId, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connectionsOfEntity, ref ulong listenerEntityId, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> listenerConnections, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref System.Collections.Generic.HashSet<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connections, RedundantAvdeccEntitiesController controller) {
            // Worked: MoveNext true gives 1*-4+594 = 590; false, when the list is exhausted, gives
            // 0*-4+594 = 594.
            int next = (connectionEnumerator.MoveNext() ? 1 : 0) * -4 + 594;

            nextState = next;
        }

        /// <summary>
        /// Handles one element of a stream-index enumeration and then advances: the current index
        /// is copied into streamIndex, the entity's ListenerConfiguration is asked to mark the
        /// stream of talkerEntityId at that index for unbinding, and MoveNext decides whether
        /// another index follows.
        /// </summary>
        private static void CeilingActive(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.IEnumerable<string> messages, ref object syncRoot, ref System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<uint>>.Enumerator entryEnumerator, ref System.Collections.Generic.KeyValuePair<ulong, System.Collections.Generic.List<uint>> entry, ref ulong entityId, ref System.Collections.Generic.List<uint> channels, ref ulong listenerEntityId, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Collections.Generic.List<uint>.Enumerator channelEnumerator, ref RedundantAvdeccEntitiesController.dn channelClosure, ref ulong talkerEntityId, ref System.Collections.Generic.List<uint> talkerChannels, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity listenerEntity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref RedundantAvdeccEntitiesController.dp streamClosure, ref ControllerServiceModel.Datastore.Model.IAvdeccStream stream, ref System.Collections.Generic.IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<uint>> channelsByEntity, RedundantAvdeccEntitiesController controller) {
            // Current is read before the MoveNext below, so this step relies on a previous
            // MoveNext having returned true; IEnumerator<T>.Current is undefined before the first
            // MoveNext and after the last.
            ushort current = streamIndexEnumerator.Current;

            streamIndex = current;
            (configuration.ListenerConfiguration as ControllerServiceModel.Datastore.Model.ListenerConfiguration).MarkToUnbind(talkerEntityId, streamIndex);

            // Worked: another index waiting gives 1*-2+337 = 335; no index left gives 0*-2+337 =
            // 337. The unbind call has already run for the index read above in both cases.
            int next = (streamIndexEnumerator.MoveNext() ? 1 : 0) * -2 + 337;

            nextState = next;
        }

        /// <summary>
        /// Checks whether the shared mappingEnumerator reference has been set and routes
        /// accordingly; nothing else is read or written.
        /// </summary>
        private static void getIndexgetMaxCapacity(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref object syncRoot, ref System.Collections.Generic.IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref ControllerServiceModel.Datastore.Model.IListenerConfiguration listenerConfiguration, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappingEnumerator, ref ControllerServiceModel.Datastore.Model.RelativeChannelMapping mapping, ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic audioCluster, ref ControllerServiceModel.Datastore.Model.ChannelMapping channelMapping, ref System.Collections.Generic.Dictionary<ushort, ControllerServiceModel.TalkerStreamId>.Enumerator talkerEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.TalkerStreamId> talkerEntry, ref ushort streamIndex, ref ControllerServiceModel.TalkerStreamId talkerStreamId, ref ushort listenerStreamIndex, ref ControllerServiceModel.TalkerStreamId listenerTalkerStreamId, RedundantAvdeccEntitiesController controller, System.Collections.Generic.IEnumerable<ulong> entityIds, ref ControllerServiceModel.ListenerStateConfiguration listenerState) {
            int isMissing;

            // The flag is inverted: a non-null enumerator yields 0. Worked: non-null gives 0*1+707
            // = 707; null gives 1*1+707 = 708.
            if (mappingEnumerator != null) isMissing = 0; else {
                isMissing = 1;
            }

            int next = isMissing * 1 + 707;

            nextState = next;
        }

        /// <summary>
        /// Advances the enumerator over the key/value pairs of connectionsByEntity and branches on
        /// whether another pair exists; entry itself is not read here.
        /// </summary>
        private static void AdvisegetTargetTypeName(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>> connectionsByEntity, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>.Enumerator connectionEnumerator, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection connection, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> entityConnections, ref System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>>.Enumerator entryEnumerator, ref System.Collections.Generic.KeyValuePair<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection>> entry, ref ulong entityId, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connectionsOfEntity, ref ulong listenerEntityId, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> listenerConnections, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref System.Collections.Generic.HashSet<ControllerServiceModel.Datastore.Model.ChannelMapping> channelMappings, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connections, RedundantAvdeccEntitiesController controller) {
            // Worked: a pair remains gives 1*-3+601 = 598; the dictionary exhausted gives 601.
            // Dictionary enumeration order is not sorted by entity id, so later steps cannot
            // assume any id order.
            int next = (entryEnumerator.MoveNext() ? 1 : 0) * -3 + 601;

            nextState = next;
        }

        /// <summary>
        /// Branches on whether commonIndices still holds at least one index. The returned ushort is
        /// 0 and carries no stream index.
        /// </summary>
        private static ushort IsPersistentContextAttributeEntry(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.HashSet<ushort> commonIndices, ref System.Collections.Generic.List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref System.Collections.Generic.HashSet<ushort> entityIndices, ref System.Collections.Generic.IEnumerator<ushort> indexEnumerator, ref ushort index, ref object syncRoot, System.Collections.Generic.List<ulong> entityIds, RedundantAvdeccEntitiesController controller) {
            // The expression maps non-empty to 0 and empty to 1. Worked: Count 3 gives ((1)-1)*-1
            // = 0, so 259; Count 0 gives ((0)-1)*-1 = 1, so 260.
            int next = (((commonIndices.Count > 0 ? 1 : 0) + -1) * -1 * 1) + 259;

            nextState = next;

            // default(ushort) is 0, indistinguishable from a real index 0, so callers must not
            // read it as a result.
            ushort result = default;

            return result;
        }

        /// <summary>
        /// Opens an operation on one entity: creates a new dx, stores controller into its wu field
        /// and entityId into its entityId field, resolves the entity and branches on whether it
        /// supports dynamic output mapping.
        /// </summary>
        private static void EndNoGCRegionParallelForEach(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref RedundantAvdeccEntitiesController.dx closure, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref object syncRoot, ref System.Collections.Generic.HashSet<ushort> outputIndices, ref System.Collections.Generic.HashSet<ushort> changedIndices, ref System.Collections.Generic.HashSet<ushort>.Enumerator indexEnumerator, ref ushort index, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connections, ref ushort streamIndex, ref System.Collections.Generic.HashSet<ulong> affectedEntities, ref ControllerServiceModel.Datastore.Model.IEntityConfiguration configuration, ref ControllerServiceModel.IAutomationLayer automationLayer, ref ulong listenerEntityId, ref ControllerServiceModel.Datastore.Model.IEntityConfiguration listenerConfiguration, ref ulong affectedEntityId, ref System.Collections.Generic.HashSet<ulong> listenerEntityIds, ref int count, ref System.Collections.Generic.List<ulong> entityIdList, ref System.Span<ulong> entityIdSpan, ref int position, ref System.Collections.Generic.HashSet<ulong>.Enumerator entityIdEnumerator, ref ulong currentEntityId, RedundantAvdeccEntitiesController controller, ulong entityId, System.Collections.Generic.IEnumerable<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappings) {
            RedundantAvdeccEntitiesController.dx newClosure = new RedundantAvdeccEntitiesController.dx();

            closure = newClosure;
            closure.wu = controller;
            closure.entityId = entityId;

            // A missing entity stops the operation here: when GetEntity yields null,
            // EntityNotFoundException is thrown with the requested id and no nextState is written.
            ControllerServiceModel.Datastore.Model.IAvdeccEntity foundEntity = controller.GetEntity(closure.entityId) ?? throw new EntityNotFoundException(closure.entityId);

            entity = foundEntity;

            // Worked: DynamicOutputMappingSupported true gives 1*1+515 = 516; false gives 0*1+515
            // = 515.
            int next = ((entity.DynamicOutputMappingSupported ? 1 : 0) * 1) + 515;

            nextState = next;
        }

        /// <summary>
        /// Ending step of the channel-disconnect calculation: packages the shared connections,
        /// disconnectedMappings and configurations into a CalculateChannelsDisconnectedResult and
        /// reports exitState 0. The result holds references to those collections, so they are not
        /// copied.
        /// </summary>
        private static RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult IClientResponseChannelSinkStackVararg(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connections, ref System.Collections.Generic.Dictionary<ulong, ControllerServiceModel.Datastore.Model.IEntityConfiguration> configurations, ref System.Collections.Generic.Dictionary<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.ChannelMapping>> disconnectedMappings, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.IAvdeccEntity> entityEnumerator, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.IEntityConfiguration configuration, ref ControllerServiceModel.Datastore.Model.ListenerConfiguration listenerConfiguration, ref ControllerServiceModel.Datastore.Model.DisconnectChannelsResult disconnectResult, System.Collections.Generic.IEnumerable<ControllerServiceModel.Datastore.Model.IAvdeccEntity> entities, RedundantAvdeccEntitiesController controller, System.Collections.Generic.IEnumerable<uint> channels) {
            // Constructor arguments go in the order connections, disconnectedMappings,
            // configurations, which differs from the ref parameter order; the two dictionary types
            // differ, so a swap would fail to compile rather than mix them up silently.
            RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult result = new RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult(connections, disconnectedMappings, configurations);

            exitState = 0;

            return result;
        }

        /// <summary>
        /// Sets exitState 3 together with resumeState 542; unlike the other ending steps here, it
        /// also records a state number in resumeState and changes nothing else.
        /// </summary>
        private static void getInstancesEventName(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref RedundantAvdeccEntitiesController.dx closure, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref object syncRoot, ref System.Collections.Generic.HashSet<ushort> outputIndices, ref System.Collections.Generic.HashSet<ushort> changedIndices, ref System.Collections.Generic.HashSet<ushort>.Enumerator indexEnumerator, ref ushort index, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connections, ref ushort streamIndex, ref System.Collections.Generic.HashSet<ulong> affectedEntities, ref ControllerServiceModel.Datastore.Model.IEntityConfiguration configuration, ref ControllerServiceModel.IAutomationLayer automationLayer, ref ulong listenerEntityId, ref ControllerServiceModel.Datastore.Model.IEntityConfiguration listenerConfiguration, ref ulong affectedEntityId, ref System.Collections.Generic.HashSet<ulong> listenerEntityIds, ref int count, ref System.Collections.Generic.List<ulong> entityIdList, ref System.Span<ulong> entityIdSpan, ref int position, ref System.Collections.Generic.HashSet<ulong>.Enumerator entityIdEnumerator, ref ulong currentEntityId, RedundantAvdeccEntitiesController controller, ulong entityId, System.Collections.Generic.IEnumerable<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappings) {
            exitState = 3;
            resumeState = 542;
        }

        /// <summary>
        /// Ends with exitState 0 and nothing else: enabled, streamIndex, entityIds and the shared
        /// enumerator are not read or touched, and nextState keeps its old value.
        /// </summary>
        private static void FromHourssetParentWindowHandle(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref object syncRoot, ref System.Collections.Generic.List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, RedundantAvdeccEntitiesController controller, System.Collections.Generic.List<ulong> entityIds, bool enabled, ushort streamIndex) {
            exitState = 0;
        }

        /// <summary>
        /// Intersects the running commonIndices set with one entity's indices, then advances
        /// entityIdEnumerator to see whether another entity's indices must be intersected. The
        /// returned ushort is 0 and carries nothing.
        /// </summary>
        private static ushort HideBySiggetHostExecutionContextManager(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.HashSet<ushort> commonIndices, ref System.Collections.Generic.List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref System.Collections.Generic.HashSet<ushort> entityIndices, ref System.Collections.Generic.IEnumerator<ushort> indexEnumerator, ref ushort index, ref object syncRoot, System.Collections.Generic.List<ulong> entityIds, RedundantAvdeccEntitiesController controller) {
            // IntersectWith changes commonIndices in place, keeping only indices found in every
            // set intersected so far. Worked: {0,1,2} with {1,2,5} leaves {1,2}; an empty
            // entityIndices empties commonIndices, and it stays empty for any later entity.
            commonIndices.IntersectWith(entityIndices);

            // Worked: another entity id gives 1*-12+255 = 243; ids exhausted gives 0*-12+255 =
            // 255.
            int next = ((entityIdEnumerator.MoveNext() ? 1 : 0) * -12) + 255;

            nextState = next;

            ushort result = default;

            return result;
        }

        /// <summary>
        /// Branches on the shared handled flag and nothing else; value, entityIds and onCompleted
        /// are not used in this step.
        /// </summary>
        private static void ExchangeAuthorityEnumInstallerDeploymentProperties(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref object syncRoot, ref bool handled, ref System.Collections.Generic.Dictionary<ulong, IAvdeccEntitiesController> controllersByEntity, ref System.Collections.Generic.IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntitiesController entityController, ref System.Collections.Generic.Dictionary<ulong, IAvdeccEntitiesController>.Enumerator entryEnumerator, ref System.Collections.Generic.KeyValuePair<ulong, IAvdeccEntitiesController> entry, ref ulong targetEntityId, ref IAvdeccEntitiesController targetController, ref ulong currentEntityId, bool value, System.Collections.Generic.IEnumerable<ulong> entityIds, System.Action onCompleted, RedundantAvdeccEntitiesController controller) {
            int notHandled;

            // The flag is inverted. Worked: handled true gives 0*1+238 = 238; handled false gives
            // 1*1+238 = 239.
            if (handled) notHandled = 0; else {
                notHandled = 1;
            }

            int next = notHandled * 1 + 238;

            nextState = next;
        }

        /// <summary>
        /// For the controller under controllerEnumerator, starts a walk over the entities that
        /// controller reports as discovered, stores that enumerator in the shared entityEnumerator
        /// and routes to state 101.
        /// </summary>
        private static ReadOnlyCollection<IAvdeccEntity> MissingMemberExceptionFilterAttribute(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref Dictionary<string, IAvdeccEntity> entitiesByKey, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, RedundantAvdeccEntitiesController controller) {
            // The explicit cast to IAvdeccEntitiesDataStore throws InvalidCastException when the
            // current controller does not implement that interface, because
            // GetDiscoveredAvdeccEntities is reached only through it. A controller that is null
            // makes the call throw NullReferenceException.
            System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.IAvdeccEntity> enumerator = ((ControllerServiceModel.Datastore.IAvdeccEntitiesDataStore)controllerEnumerator.Current).GetDiscoveredAvdeccEntities().GetEnumerator();

            entityEnumerator = enumerator;
            nextState = 101;

            // The returned collection is null; the merged entity list is not produced in this
            // step.
            System.Collections.ObjectModel.ReadOnlyCollection<ControllerServiceModel.Datastore.Model.IAvdeccEntity> result = default;

            return result;
        }

        /// <summary>
        /// Ends a loop over entityIds by disposing the shared IEnumerator&lt;ulong&gt; and
        /// reporting exitState 4. Disposing matters because the enumerator comes from an arbitrary
        /// IEnumerable, which may hold resources or pending finally blocks until disposed.
        /// </summary>
        private static void GetConstructorTokenEnforceLegacyJapaneseDateParsing(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref object syncRoot, ref System.Collections.Generic.IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref ControllerServiceModel.Datastore.Model.IListenerConfiguration listenerConfiguration, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappingEnumerator, ref ControllerServiceModel.Datastore.Model.RelativeChannelMapping mapping, ref ControllerServiceModel.Datastore.Model.AudioClusterDynamic audioCluster, ref ControllerServiceModel.Datastore.Model.ChannelMapping channelMapping, ref System.Collections.Generic.Dictionary<ushort, ControllerServiceModel.TalkerStreamId>.Enumerator talkerEnumerator, ref System.Collections.Generic.KeyValuePair<ushort, ControllerServiceModel.TalkerStreamId> talkerEntry, ref ushort streamIndex, ref ControllerServiceModel.TalkerStreamId talkerStreamId, ref ushort listenerStreamIndex, ref ControllerServiceModel.TalkerStreamId listenerTalkerStreamId, RedundantAvdeccEntitiesController controller, System.Collections.Generic.IEnumerable<ulong> entityIds, ref ControllerServiceModel.ListenerStateConfiguration listenerState) {
            entityIdEnumerator.Dispose();
            exitState = 4;
        }

        /// <summary>
        /// Advances the HashSet&lt;ushort&gt; enumerator over indices. Worked: another index gives
        /// 1*-2+520 = 518; set exhausted gives 520. HashSet order is not ascending, so indices are
        /// visited in no particular order.
        /// </summary>
        private static void ArgumentInvalidOffLenTokenVirtualizationAllowed(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref RedundantAvdeccEntitiesController.dx closure, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref object syncRoot, ref System.Collections.Generic.HashSet<ushort> outputIndices, ref System.Collections.Generic.HashSet<ushort> changedIndices, ref System.Collections.Generic.HashSet<ushort>.Enumerator indexEnumerator, ref ushort index, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connections, ref ushort streamIndex, ref System.Collections.Generic.HashSet<ulong> affectedEntities, ref ControllerServiceModel.Datastore.Model.IEntityConfiguration configuration, ref ControllerServiceModel.IAutomationLayer automationLayer, ref ulong listenerEntityId, ref ControllerServiceModel.Datastore.Model.IEntityConfiguration listenerConfiguration, ref ulong affectedEntityId, ref System.Collections.Generic.HashSet<ulong> listenerEntityIds, ref int count, ref System.Collections.Generic.List<ulong> entityIdList, ref System.Span<ulong> entityIdSpan, ref int position, ref System.Collections.Generic.HashSet<ulong>.Enumerator entityIdEnumerator, ref ulong currentEntityId, RedundantAvdeccEntitiesController controller, ulong entityId, System.Collections.Generic.IEnumerable<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappings) {
            int next = ((indexEnumerator.MoveNext() ? 1 : 0) * -2) + 520;

            nextState = next;
        }

        /// <summary>
        /// Runs the channel-disconnect work in one step: maps each id through controller.ru into a
        /// list, calls CalculateChannelsDisconnected with those entities and the channels, stores
        /// the outcome in result, applies result.Configurations with SetEntityConfigurations and
        /// reports exitState 0.
        /// </summary>
        private static void GetTypeArraygetUniqueKeyContainerName(ref int nextState, ref int exitState, ref int resumeState, ref List<IAvdeccEntity> entities, ref RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult result, IEnumerable<ulong> entityIds, RedundantAvdeccEntitiesController controller, IEnumerable<uint> channels) {
            // ToList runs the Select at once, so each id is mapped exactly once here and the
            // calculation below sees a fixed list even if entityIds is a lazy sequence.
            List<ControllerServiceModel.Datastore.Model.IAvdeccEntity> foundEntities = entityIds.Select(controller.ru).ToList();

            entities = foundEntities;

            RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult calculated = controller.CalculateChannelsDisconnected(entities, channels);

            result = calculated;
            // Configurations are applied only after the calculation returns, so an exception from
            // CalculateChannelsDisconnected leaves them unapplied; result is assigned first, so
            // the caller already holds it if SetEntityConfigurations throws.
            controller.SetEntityConfigurations(result.Configurations);

            exitState = 0;
        }

        /// <summary>
        /// Puts a new empty List&lt;uint&gt; into the shared interfaces slot and routes to state
        /// 675; returns null, and the other ref values are left unchanged.
        /// </summary>
        private static ControllerServiceModel.Datastore.Model.IAvdeccEntity ResourceWriterComposeWith(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref bool found, ref IAvdeccEntitiesController secondaryController, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity secondaryEntity, ref System.Collections.Generic.List<uint> interfaces, ref int interfaceCount, ref System.Collections.Generic.List<uint> primaryInterfaces, ref System.Span<uint> primarySpan, ref int index, ref System.Collections.Generic.IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref System.Collections.Generic.List<uint> mergedInterfaces, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity mergedEntity, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces connectedInterfaces, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces primaryConnected, ref System.Span<uint> interfaceSpan, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces secondaryConnected, ref System.Span<uint> secondarySpan, IAvdeccEntitiesController sourceController, RedundantAvdeccEntitiesController controller, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity) {
            // A fresh list each run keeps interface values from an earlier run out of this one.
            System.Collections.Generic.List<uint> list = new System.Collections.Generic.List<uint>();

            interfaces = list;

            nextState = 675;

            ControllerServiceModel.Datastore.Model.IAvdeccEntity result = default;

            return result;
        }

        /// <summary>
        /// Branches on the shared found flag. Worked: found true gives 1*1+660 = 661; found false
        /// gives 660. The returned entity is null.
        /// </summary>
        private static ControllerServiceModel.Datastore.Model.IAvdeccEntity DenyOnlyPrimarySidInitialQuotePunctuation(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref bool found, ref IAvdeccEntitiesController secondaryController, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity secondaryEntity, ref System.Collections.Generic.List<uint> interfaces, ref int interfaceCount, ref System.Collections.Generic.List<uint> primaryInterfaces, ref System.Span<uint> primarySpan, ref int index, ref System.Collections.Generic.IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref System.Collections.Generic.List<uint> mergedInterfaces, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity mergedEntity, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces connectedInterfaces, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces primaryConnected, ref System.Span<uint> interfaceSpan, ref ControllerServiceModel.Datastore.Model.ConnectedInterfaces secondaryConnected, ref System.Span<uint> secondarySpan, IAvdeccEntitiesController sourceController, RedundantAvdeccEntitiesController controller, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity) {
            int next = ((found ? 1 : 0) * 1) + 660;

            nextState = next;

            ControllerServiceModel.Datastore.Model.IAvdeccEntity result = default;

            return result;
        }

        /// <summary>
        /// Stores entityId, streamIndex and streamFormat into a new cw, hands its uv method as an
        /// Action&lt;IAvdeccEntitiesController, IAvdeccEntity&gt; to
        /// PerformActionForDiscoveredEntity for that entity id, and ends with exitState 0.
        /// </summary>
        private static void coreNewLineIterator(ref int nextState, ref int exitState, ref int resumeState, ref RedundantAvdeccEntitiesController.cw closure, ulong entityId, ushort streamIndex, ulong streamFormat, RedundantAvdeccEntitiesController controller) {
            RedundantAvdeccEntitiesController.cw newClosure = new RedundantAvdeccEntitiesController.cw();

            closure = newClosure;
            closure.entityId = entityId;
            closure.streamIndex = streamIndex;
            closure.streamFormat = streamFormat;

            // All three fields are set before the call, so the Action sees the values of this
            // call; whether and how often it runs is up to PerformActionForDiscoveredEntity.
            controller.PerformActionForDiscoveredEntity(closure.entityId, new Action<IAvdeccEntitiesController, IAvdeccEntity>(closure.uv));

            exitState = 0;
        }

        /// <summary>
        /// Unconditional hop to state 169; currentController, the enumerator and value are not
        /// touched.
        /// </summary>
        private static void NumbergetChannelSinkChain(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController currentController, RedundantAvdeccEntitiesController controller, bool value) {
            nextState = 169;
        }

        /// <summary>
        /// Advances the enumerator over connections. Worked: another connection gives 1*-2+393 =
        /// 391; none left gives 393.
        /// </summary>
        private static void LunarCalendarSeparator(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref RedundantAvdeccEntitiesController.dv closure, ref object syncRoot, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccEntity> entities, ref System.Func<ulong, bool> entityFilter, ref System.Collections.Generic.IEnumerator<ulong> entityIdEnumerator, ref ulong currentEntityId, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity currentEntity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.IAvdeccConnection> connectionEnumerator, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection connection, ref ControllerServiceModel.Datastore.Model.ClockDomain clockDomain, ref ControllerServiceModel.Datastore.Model.ITalkerConfiguration talkerConfiguration, ref System.Collections.Generic.IDictionary<ushort, ulong> streamFormats, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.IAvdeccStream> streamEnumerator, ref ControllerServiceModel.Datastore.Model.IAvdeccStream stream, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccEntity>.Enumerator entityEnumerator, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity listedEntity, ulong entityId, ushort clockSourceIndex, RedundantAvdeccEntitiesController controller, ControllerServiceModel.ClockSourceFreq frequency, System.Collections.Generic.List<ulong> entityIds) {
            int next = (connectionEnumerator.MoveNext() ? 1 : 0) * -2 + 393;

            nextState = next;
        }

        /// <summary>
        /// Ends a loop over controllers: disposes the List enumerator and reports exitState 2
        /// instead of naming a next state.
        /// </summary>
        private static void getDefaultBinderThreadPoolWaitCallback(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Collections.Generic.List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController currentController, RedundantAvdeccEntitiesController controller, bool value) {
            controllerEnumerator.Dispose();
            exitState = 2;
        }

        /// <summary>
        /// Handles one id from entityIds: reads Current into entityId, resolves the entity and then
        /// its current configuration through the controller, starts a new walk over mappings and
        /// routes to state 488.
        /// </summary>
        private static void getIsSerializableContainerInherit(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler messageHandler, ref object syncRoot, ref System.Collections.Generic.List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping>.Enumerator mappingEnumerator, ref ControllerServiceModel.Datastore.Model.RelativeChannelMapping mapping, ref ControllerServiceModel.Datastore.Model.ChannelMapping channelMapping, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler errorHandler, RedundantAvdeccEntitiesController controller, System.Collections.Generic.List<ulong> entityIds, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping> mappings) {
            ulong currentId = entityIdEnumerator.Current;

            entityId = currentId;

            ControllerServiceModel.Datastore.Model.IAvdeccEntity foundEntity = controller.GetEntity(entityId);

            entity = foundEntity;

            ControllerServiceModel.Datastore.Model.EntityConfiguration currentConfiguration = controller.GetCurrentEntityConfiguration(entity);

            configuration = currentConfiguration;

            // The mappings enumerator is recreated for each entity id, so every entity walks the
            // full mappings list from its first element rather than continuing where the previous
            // entity stopped.
            System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.RelativeChannelMapping>.Enumerator enumerator = mappings.GetEnumerator();

            mappingEnumerator = enumerator;
            nextState = 488;
        }

        /// <summary>
        /// Advances the controllers enumerator during a lookup of entityId. Worked: another
        /// controller gives 1*-3+131 = 128; none left gives 131. The returned entity is null, and
        /// entity and foundEntity are left as they were.
        /// </summary>
        private static IAvdeccEntity addTracingStatusChangedLegacyEvidenceWrapper(ref int nextState, ref int exitState, ref int resumeState, System.Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntity entity, ref IAvdeccEntity foundEntity, RedundantAvdeccEntitiesController controller, ulong entityId) {
            int next = ((controllerEnumerator.MoveNext() ? 1 : 0) * -3) + 131;

            nextState = next;

            ControllerServiceModel.Datastore.Model.IAvdeccEntity result = default;

            return result;
        }
    }
}
