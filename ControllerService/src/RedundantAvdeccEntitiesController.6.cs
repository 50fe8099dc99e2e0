/*
 * Holds the single-step helpers behind the redundant AVDECC entities controller. Each helper does
 * one small action on locals passed by reference, then records where work resumes through the
 * state, nextState and innerState codes. The actions include searching the controller list for an
 * entity, removing an event handler without a lock, and building a talker configuration from the
 * stream and channel-mapping data stores. Others compare stream formats with a sample rate,
 * rewrite listener and talker configurations, and start one task per entity. Steps that read an
 * enumerator's Current need that enumerator to have been obtained and advanced first, and the
 * disposal steps close loops that earlier steps opened.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        /// <summary>
        /// Produces no data. It sets nextState to 5 and innerState to 636 and returns a null
        /// dictionary, so the caller must act on those codes rather than on the return value. The
        /// pendingStates reference is left as it was.
        /// </summary>
        private static Dictionary<ulong, PendingOperationState> DefineUnmanagedResourcegetCounterSetSection(ref int state, ref int nextState, ref int innerState, Exception exception, ref Dictionary<ulong, PendingOperationState> pendingStates, ref HashSet<EntityPendingOperation>.Enumerator operationEnumerator, ref ulong entityId, ref string operationName, ref ulong otherEntityId, RedundantAvdeccEntitiesController self)
        {
            nextState = 5;
            innerState = 636;
            Dictionary<ulong, PendingOperationState> result = default;
            return result;
        }

        /// <summary>
        /// Reports a mismatch when the frequency taken from the talker's stream format differs from
        /// the wanted sample rate. For example, if GetFrequency yields 48000 and sampleRate is
        /// 44100, the method returns true; equal values return false. nextState is reset to 0
        /// either way.
        /// </summary>
        private static bool getResourceScopeLocalDataStoreElement(ref int state, ref int nextState, ref int innerState, IEnumerable<ulong> formats, ulong talkerFormat, uint sampleRate)
        {
            bool mismatch = ControllerServiceModel.StreamFormatHelper.GetFrequency(talkerFormat) != sampleRate;
            nextState = 0;
            return mismatch;
        }

        /// <summary>
        /// Appends the current connection to the list being built for one entity, then advances the
        /// connection enumerator. The state expression gives 590 while items remain (1 * -4 + 594)
        /// and 594 once the list is exhausted (0 * -4 + 594). connection must already hold the
        /// enumerator's current item.
        /// </summary>
        private static void UtcSortPatternPrinterShortcuts(ref int state, ref int nextState, ref int innerState, Exception exception, ref Dictionary<ulong, List<IAvdeccConnection>> connectionsByListener, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref List<IAvdeccConnection> entityConnections, ref Dictionary<ulong, List<IAvdeccConnection>>.Enumerator listenerEnumerator, ref KeyValuePair<ulong, List<IAvdeccConnection>> listenerEntry, ref ulong listenerId, ref List<IAvdeccConnection> listenerConnections, ref ulong entityId, ref List<IAvdeccConnection> connections, ref IAvdeccEntity entity, ref EntityConfiguration configuration, ref HashSet<ChannelMapping> channelMappings, List<IAvdeccConnection> foundListenerConnections, RedundantAvdeccEntitiesController self)
        {
            entityConnections.Add(connection);
            state = (connectionEnumerator.MoveNext() ? 1 : 0) * -4 + 594;
        }

        /// <summary>
        /// Removes a handler from the entity-offline event without taking a lock.
        /// </summary>
        private static void AuthenticatedUserSidCommonStartup(ref int state, ref int nextState, ref int innerState, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs> expected, ref EventHandler<EntityOfflineEventArgs> updated, RedundantAvdeccEntitiesController self, EventHandler<EntityOfflineEventArgs> handler)
        {
            // Snapshot of the field. Both the removal and the compare-and-swap work against this
            // value.
            current = self.rp;
            expected = current;
            // Delegate.Remove returns null when the handler was the only subscriber. If the
            // handler is not subscribed, the delegate comes back unchanged.
            updated = Delegate.Remove(expected, handler) as EventHandler<EntityOfflineEventArgs>;
            // The swap happens only if rp still equals the snapshot. If another thread changed the
            // event in the meantime, rp keeps that thread's value and current receives it.
            current = Interlocked.CompareExchange(ref self.rp, updated, expected);
            // 73 means the swap went through. 72 means another thread won the race, so the removal
            // has not been applied yet.
            state = ReferenceEquals(current, expected) ? 73 : 72;
        }

        /// <summary>
        /// Picks 720 when an entity-id enumerator exists and 721 when it is null. This lets the
        /// caller handle an enumerator that was never created.
        /// </summary>
        private static void setAsyncResultDecrement(ref int state, ref int nextState, ref int innerState, Exception exception, ref object lockObject, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref EntityConfiguration configuration, ref IListenerConfiguration listenerConfiguration, ref IEnumerator<RelativeChannelMapping> mappingEnumerator, ref RelativeChannelMapping relativeMapping, ref AudioClusterDynamic cluster, ref ChannelMapping channelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator streamEnumerator, ref KeyValuePair<ushort, TalkerStreamId> streamEntry, ref ushort streamIndex, ref TalkerStreamId talkerStream, ref ushort disconnectedIndex, ref TalkerStreamId disconnectedTalkerStream, RedundantAvdeccEntitiesController self, IEnumerable<ulong> entityIds, ref ListenerStateConfiguration listenerState) => state = (entityIdEnumerator != null ? 0 : 1) + 720;

        /// <summary>
        /// Drops the disconnected-stream format stored under disconnectedIndex from the listener
        /// configuration. It then advances the talker-stream enumerator: state becomes 711 while
        /// entries remain (1 * -3 + 714) and 714 when they run out.
        /// </summary>
        private static void IUnrestrictedsetEndInvokeCalled(ref int state, ref int nextState, ref int innerState, Exception exception, ref object lockObject, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref EntityConfiguration configuration, ref IListenerConfiguration listenerConfiguration, ref IEnumerator<RelativeChannelMapping> mappingEnumerator, ref RelativeChannelMapping relativeMapping, ref AudioClusterDynamic cluster, ref ChannelMapping channelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator streamEnumerator, ref KeyValuePair<ushort, TalkerStreamId> streamEntry, ref ushort streamIndex, ref TalkerStreamId talkerStream, ref ushort disconnectedIndex, ref TalkerStreamId disconnectedTalkerStream, RedundantAvdeccEntitiesController self, IEnumerable<ulong> entityIds, ref ListenerStateConfiguration listenerState)
        {
            listenerConfiguration.DisconnectedStreamFormats.Remove(disconnectedIndex);
            state = (streamEnumerator.MoveNext() ? 1 : 0) * -3 + 714;
        }

        /// <summary>
        /// Prepares a search over every underlying controller. The last recorded exception is
        /// cleared first, so an error from an earlier run cannot be mistaken for one from this
        /// pass.
        /// </summary>
        private static void getAceTypeTrackingServices(ref int state, ref int nextState, ref int innerState, Exception exception, ref Exception lastException, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, ref IAvdeccEntity entity, ref AvdeccOperationTimeoutException timeoutException, ref object lockObject, RedundantAvdeccEntitiesController self, ulong entityId, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
        {
            Exception noException = null;
            lastException = noException;
            // The list enumerator is a struct. Its position lives in the caller's variable, which
            // receives the copy on the next line, so later steps must advance that same variable.
            List<IAvdeccEntitiesController>.Enumerator enumerator = self._controllers.GetEnumerator();
            controllerEnumerator = enumerator;
            state = 136;
        }

        /// <summary>
        /// Releases the entity-id enumerator once the loop over entityIds is done, and sets
        /// nextState to 1.
        /// </summary>
        private static void SHAManagedGetType(ref int state, ref int nextState, ref int innerState, Exception exception, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, IEnumerable<ulong> entityIds, RedundantAvdeccEntitiesController self, ResetPreloadEntityDataOptions options)
        {
            entityIdEnumerator.Dispose();
            nextState = 1;
        }

        /// <summary>
        /// Starts walking the requested entity ids and moves to state 218. A null entityIds throws
        /// here, before any lock or controller is touched.
        /// </summary>
        private static void PreAllocatedOverlappedLatencyMode(ref int state, ref int nextState, ref int innerState, Exception exception, ref object lockObject, ref bool lockTaken, ref Dictionary<ulong, IAvdeccEntitiesController> controllersByEntity, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntitiesController controller, ref Dictionary<ulong, IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref KeyValuePair<ulong, IAvdeccEntitiesController> controllerEntry, ref ulong controllerEntityId, ref IAvdeccEntitiesController entryController, ref ulong unlockEntityId, bool flag, IEnumerable<ulong> entityIds, Action action, RedundantAvdeccEntitiesController self)
        {
            entityIdEnumerator = entityIds.GetEnumerator();
            state = 218;
        }

        /// <summary>
        /// Sets state to 734 and returns the default result. The real outcome is carried by the ref
        /// locals and the later steps.
        /// </summary>
        private static RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult GetTimeOfLastChangeChannelPriority(ref int state, ref int nextState, ref int innerState, Exception exception, ref List<IAvdeccConnection> connections, ref Dictionary<ulong, IEntityConfiguration> configurations, ref Dictionary<ulong, List<ChannelMapping>> channelMappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration configuration, ref ListenerConfiguration listenerConfiguration, ref DisconnectChannelsResult disconnectResult, IEnumerable<IAvdeccEntity> entities, RedundantAvdeccEntitiesController self, IEnumerable<uint> sampleRates)
        {
            state = 734;
            RedundantAvdeccEntitiesController.CalculateChannelsDisconnectedResult result = default;
            return result;
        }

        /// <summary>
        /// Tells whether any output stream of the entity fails the closure's test for the given
        /// sample rate.
        /// </summary>
        private static bool FindLastIndexCurrencyPositivePattern(ref int state, ref int nextState, ref int innerState, ref RedundantAvdeccEntitiesController.dy closure, ref IAudioUnit audioUnit, ref bool hasMismatch, RedundantAvdeccEntitiesController self, uint sampleRate, IAvdeccEntity entity)
        {
            bool result = false;
            // The closure's current formats are loaded before Any runs closure.wx, so the
            // predicate sees this entity's formats rather than stale ones.
            closure.currentFormats = self._streamInfoDataStore.GetOutputStreamFormats(entity.EntityId);
            // Any stops at the first stream that matches. An entity with no output streams yields
            // false.
            bool anyMismatch = entity.OutputStreams.Any(closure.wx);
            hasMismatch = anyMismatch;
            // result starts as false, so combined equals hasMismatch. hasMismatch also keeps the
            // answer for the caller through its reference.
            bool combined = result | hasMismatch;
            nextState = 0;
            return combined;
        }

        /// <summary>
        /// Closes the enumerator over the per-entity controller dictionary after it has been
        /// walked, and sets nextState to 3.
        /// </summary>
        private static void VtableLayoutMasksetHashValue(ref int state, ref int nextState, ref int innerState, Exception exception, ref object lockObject, ref bool lockTaken, ref Dictionary<ulong, IAvdeccEntitiesController> controllersByEntity, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntitiesController controller, ref Dictionary<ulong, IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref KeyValuePair<ulong, IAvdeccEntitiesController> controllerEntry, ref ulong controllerEntityId, ref IAvdeccEntitiesController entryController, ref ulong unlockEntityId, bool flag, IEnumerable<ulong> entityIds, Action action, RedundantAvdeccEntitiesController self)
        {
            controllerEnumerator.Dispose();
            nextState = 3;
        }

        /// <summary>
        /// Releases the lock that the given controller holds on entityId, and sets nextState to 0.
        /// </summary>
        private static void setContentTypeSuppressMergeCheckAttribute(ref int state, ref int nextState, ref int innerState, ref IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController self, ulong entityId)
        {
            controller.Unlock(entityId);
            nextState = 0;
        }

        /// <summary>
        /// Disposes the controller enumerator once the search over controllers ends. It sets
        /// nextState to 4 and returns null. Any entity found is passed back through the entity or
        /// result reference, not through the return value.
        /// </summary>
        private static IAvdeccEntity AllClipboardDoNotExpandEnvironmentNames(ref int state, ref int nextState, ref int innerState, Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntity entity, ref IAvdeccEntity result, RedundantAvdeccEntitiesController self, ulong entityId)
        {
            controllerEnumerator.Dispose();
            nextState = 4;
            IAvdeccEntity noEntity = default;
            return noEntity;
        }

        /// <summary>
        /// Advances over the affected stream indices. State becomes 530 while indices remain (1 *
        /// -2 + 532) and 532 when the set is exhausted.
        /// </summary>
        private static void setPositionPointerDTT(ref int state, ref int nextState, ref int innerState, Exception exception, ref RedundantAvdeccEntitiesController.dx closure, ref IAvdeccEntity entity, ref object lockObject, ref HashSet<ushort> affectedStreams, ref HashSet<ushort> streamIndices, ref HashSet<ushort>.Enumerator streamIndexEnumerator, ref ushort streamIndex, ref List<IAvdeccConnection> connections, ref ushort connectionStreamIndex, ref HashSet<ulong> talkerIds, ref IEntityConfiguration configuration, ref IAutomationLayer automationLayer, ref ulong talkerId, ref IEntityConfiguration talkerConfiguration, ref ulong listenerId, ref HashSet<ulong> listenerIds, ref int count, ref List<ulong> entityIds, ref Span<ulong> entityIdSpan, ref int index, ref HashSet<ulong>.Enumerator entityIdEnumerator, ref ulong currentEntityId, RedundantAvdeccEntitiesController self, ulong targetEntityId, IEnumerable<RelativeChannelMapping> mappings) => state = (streamIndexEnumerator.MoveNext() ? 1 : 0) * -2 + 532;

        /// <summary>
        /// Sets state to 103 and returns null. The collected entities travel through entitiesByKey
        /// and the caller's later steps.
        /// </summary>
        private static ReadOnlyCollection<IAvdeccEntity> GetApartmentStateParent(ref int state, ref int nextState, ref int innerState, Exception exception, ref Dictionary<string, IAvdeccEntity> entitiesByKey, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, RedundantAvdeccEntitiesController self)
        {
            state = 103;
            ReadOnlyCollection<IAvdeccEntity> result = default;
            return result;
        }

        /// <summary>
        /// Builds a talker configuration from what the data stores hold for the entity's outputs.
        /// The data stores are queried three times: for mappings, for dynamic info and for formats.
        /// </summary>
        private static ControllerServiceModel.Datastore.Model.TalkerConfiguration getIsMailNewsDisplayChangeWrapperHandleStrength(ref int state, ref int nextState, ref int innerState, ref IReadOnlyCollection<ChannelMapping> channelMappings, ref IDictionary<ushort, StreamOutputDynamicInfo> dynamicInfo, IAvdeccEntity entity, RedundantAvdeccEntitiesController self)
        {
            IReadOnlyCollection<ChannelMapping> outputMappings = self._channelMappingsDataStore.GetOutputMappingsForEntity(entity.EntityId);
            channelMappings = outputMappings;
            IDictionary<ushort, StreamOutputDynamicInfo> outputDynamicInfo = self._streamInfoDataStore.GetOutputStreamDynamicInfo(entity.EntityId);
            dynamicInfo = outputDynamicInfo;
            // new Dictionary and new HashSet copy the store's collections, so later edits to this
            // configuration do not reach the store's own collections. In the HashSet, mappings
            // that are equal under ChannelMapping's equality collapse into one entry.
            ControllerServiceModel.Datastore.Model.TalkerConfiguration talkerConfiguration = new ControllerServiceModel.Datastore.Model.TalkerConfiguration() { StreamFormats = new Dictionary<ushort, ulong>(self._streamInfoDataStore.GetOutputStreamFormats(entity.EntityId)), ChannelMappings = new HashSet<ChannelMapping>(channelMappings) };
            // Only the presentation time of each output stream is kept, keyed by stream index.
            // Because the source is a dictionary, its keys are unique and ToDictionary cannot meet
            // a duplicate key.
            talkerConfiguration.PresentationTimes = dynamicInfo.ToDictionary(entry => entry.Key, entry => entry.Value.PresentationTime);
            nextState = 0;
            return talkerConfiguration;
        }

        /// <summary>
        /// Makes no changes to the data. It only sets nextState to 5 and innerState to 411 for the
        /// caller to act on.
        /// </summary>
        private static void LocalSystemSidCALLCONV(ref int state, ref int nextState, ref int innerState, Exception exception, ref RedundantAvdeccEntitiesController.dv closure, ref object lockObject, ref IAvdeccEntity entity, ref List<IAvdeccEntity> entities, ref Func<ulong, bool> entityFilter, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity currentEntity, ref EntityConfiguration configuration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ClockDomain clockDomain, ref ITalkerConfiguration talkerConfiguration, ref IDictionary<ushort, ulong> streamFormats, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream stream, ref List<IAvdeccEntity>.Enumerator entityEnumerator, ref IAvdeccEntity changedEntity, ulong clockSourceEntityId, ushort clockSourceIndex, RedundantAvdeccEntitiesController self, ClockSourceFreq frequency, List<ulong> entityIds)
        {
            nextState = 5;
            innerState = 411;
        }

        /// <summary>
        /// Starts background work for the current entity and advances the entity enumerator.
        /// </summary>
        private static void ModifierSymbolpOctetString(ref int state, ref int nextState, ref int innerState, Exception exception, ref RedundantAvdeccEntitiesController.cu closure, ref DateTime timestamp, ref IEnumerator<IAvdeccEntity> entityEnumerator, RedundantAvdeccEntitiesController self)
        {
            // A fresh closure per entity makes each task capture its own entity. A shared closure
            // would let later iterations overwrite the entity before an earlier task reads it.
            RedundantAvdeccEntitiesController.cv entityClosure = new RedundantAvdeccEntitiesController.cv();
            entityClosure.ut = closure;
            entityClosure.entity = entityEnumerator.Current;
            // The task is neither awaited nor stored, so its exceptions and completion are not
            // seen by this step.
            Task.Run(entityClosure.uu);
            // State becomes 651 while entities remain (1 * -2 + 653) and 653 when the enumeration
            // ends.
            state = (entityEnumerator.MoveNext() ? 1 : 0) * -2 + 653;
        }

        /// <summary>
        /// Disposes the per-entity sample-rate dictionary enumerator after the walk over it has
        /// finished, and sets nextState to 4.
        /// </summary>
        private static void AllowPartiallyTrustedCallersAttributeIgnoreKanaType(ref int state, ref int nextState, ref int innerState, Exception exception, ref IEnumerable<string> messages, ref object lockObject, ref Dictionary<ulong, List<uint>>.Enumerator rateEnumerator, ref KeyValuePair<ulong, List<uint>> rateEntry, ref ulong entityId, ref List<uint> sampleRates, ref ulong currentEntityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator sampleRateEnumerator, ref RedundantAvdeccEntitiesController.dn rateClosure, ref ulong listenerEntityId, ref List<uint> listenerRates, ref IAvdeccEntity listenerEntity, ref EntityConfiguration configuration, ref RedundantAvdeccEntitiesController.dp streamClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, Dictionary<ulong, List<uint>> sampleRatesByEntity, RedundantAvdeccEntitiesController self)
        {
            rateEnumerator.Dispose();
            nextState = 4;
        }

        /// <summary>
        /// Only sets nextState to 0. The handler and the three delegate references are left
        /// untouched.
        /// </summary>
        private static void VTICount(ref int state, ref int nextState, ref int innerState, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity> expected, ref EventHandler<IAvdeccEntity> updated, RedundantAvdeccEntitiesController self, EventHandler<IAvdeccEntity> handler)
        {
            nextState = 0;
        }

        /// <summary>
        /// Moves to the next entity in sampleRatesByEntity. State becomes 317 while entries remain
        /// (1 * -8 + 325) and 325 when none are left.
        /// </summary>
        private static void LSATRUSTINFORMATIONValueAtReturn(ref int state, ref int nextState, ref int innerState, Exception exception, ref IEnumerable<string> messages, ref object lockObject, ref Dictionary<ulong, List<uint>>.Enumerator rateEnumerator, ref KeyValuePair<ulong, List<uint>> rateEntry, ref ulong entityId, ref List<uint> sampleRates, ref ulong currentEntityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator sampleRateEnumerator, ref RedundantAvdeccEntitiesController.dn rateClosure, ref ulong listenerEntityId, ref List<uint> listenerRates, ref IAvdeccEntity listenerEntity, ref EntityConfiguration configuration, ref RedundantAvdeccEntitiesController.dp streamClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, Dictionary<ulong, List<uint>> sampleRatesByEntity, RedundantAvdeccEntitiesController self)
        {
            state = (rateEnumerator.MoveNext() ? 1 : 0) * -8 + 325;
        }

        /// <summary>
        /// Binds the gathered connections through the controller's Bind method, then sets nextState
        /// to 0.
        /// </summary>
        private static void CompatibleComparerPss(ref int state, ref int nextState, ref int innerState, Exception exception, ref DefaultInterpolatedStringHandler messageBuilder, ref object lockObject, ref ushort streamIndex, ref List<IAvdeccConnection> connections, ref List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, RedundantAvdeccEntitiesController self, ulong talkerEntityId, ushort talkerStreamIndex, List<ulong> listenerEntityIds)
        {
            self.Bind(connections);
            nextState = 0;
        }

        /// <summary>
        /// Records a timed-out connection on the redundant input of the listener and returns the
        /// same configuration instance it changed.
        /// </summary>
        private static IListenerConfiguration GetMethodWait(ref int state, ref int nextState, ref int innerState, Exception exception, ref RedundantAvdeccEntitiesController.dl closure, ref object lockObject, ref IAvdeccEntity listenerEntity, ref IAvdeccStream inputStream, ref IAvdeccStream redundantStream, ref IAvdeccEntity talkerEntity, ref IAvdeccStream outputStream, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, IAvdeccConnection avdeccConnection, RedundantAvdeccEntitiesController self, IListenerConfiguration listenerConfiguration)
        {
            // The entry uses the listener entity id and the redundant input's index. The remaining
            // constructor arguments are zero and the default connection type. Setting Status to
            // Timeout marks the connection so it can be told apart from established ones.
            listenerConfiguration.Connections.Add(new AvdeccConnection(closure.avdeccConnection.ListenerEntityId, closure.redundantInput.Index, 0, 0, default(AvdeccConnectionType)) { Status = IAvdeccConnection.AvdeccConnectionStatus.Timeout });
            IListenerConfiguration result = listenerConfiguration;
            nextState = 0;
            return result;
        }

        /// <summary>
        /// Disposes the stream enumerator used for the sample-rate check, and sets nextState to 2.
        /// </summary>
        private static void IsInteropXmlElementFixedSize(ref int state, ref int nextState, ref int innerState, Exception exception, ref RedundantAvdeccEntitiesController.ec closure, ref IAudioUnit audioUnit, ref bool hasMismatch, ref Func<IAvdeccStream, bool> streamFilter, ref IEnumerator<IAvdeccStream> streamEnumerator, ref RedundantAvdeccEntitiesController.ed streamClosure, ref Func<ushort, bool> indexFilter, IAvdeccEntity entity, uint sampleRate, RedundantAvdeccEntitiesController self, IDictionary<ushort, ulong> streamFormats)
        {
            streamEnumerator.Dispose();
            nextState = 2;
        }

        /// <summary>
        /// Throws EntityNotFoundException for the entity id currently being processed. This ends
        /// the surrounding routine unless a caller catches it.
        /// </summary>
        private static void LocalTypeCollect(ref int state, ref int nextState, ref int innerState, Exception exception, ref List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, List<ulong> entityIds, RedundantAvdeccEntitiesController self) => throw new EntityNotFoundException(entityId);

        /// <summary>
        /// Only sets nextState to 4.
        /// </summary>
        private static void CreateEncryptorprimes(ref int state, ref int nextState, ref int innerState, Exception exception, ref object lockObject, ref bool lockTaken, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> groupEnumerator, ref IGrouping<ulong, IAvdeccConnection> listenerGroup, ref IAvdeccEntity listenerEntity, ref EntityConfiguration configuration, ref ListenerConfiguration listenerConfiguration, ref IEnumerator<IAvdeccConnection> groupConnectionEnumerator, ref IAvdeccConnection groupConnection, ref DefaultInterpolatedStringHandler messageBuilder, ref object logArgument, ref string message, List<IAvdeccConnection> connections, RedundantAvdeccEntitiesController self)
        {
            nextState = 4;
        }

        /// <summary>
        /// Asks the current controller's data store for the entity.
        /// </summary>
        private static IAvdeccEntity StageComponentSerializationObjectManager(ref int state, ref int nextState, ref int innerState, Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntity entity, ref IAvdeccEntity result, RedundantAvdeccEntitiesController self, ulong entityId)
        {
            // The controller is cast to IAvdeccEntitiesDataStore, so a controller that does not
            // implement that interface throws InvalidCastException.
            IAvdeccEntity foundEntity = ((IAvdeccEntitiesDataStore)controllerEnumerator.Current).GetEntity(entityId);
            entity = foundEntity;
            // State becomes 129 when this controller knows the entity and 130 when it returns
            // null, in which case the search goes on. The returned value is always null; the found
            // entity travels through the entity reference.
            state = (entity != null ? 0 : 1) + 129;
            IAvdeccEntity noEntity = default;
            return noEntity;
        }

        /// <summary>
        /// Reports a mismatch when the CRF format built from the sample rate is not the given CRF
        /// format. Equal formats return false, and nextState is reset to 0 either way.
        /// </summary>
        private static bool LeaveSReferenceMatchesDefinition(ref int state, ref int nextState, ref int innerState, IEnumerable<ulong> formats, ulong crfFormat, uint sampleRate)
        {
            bool mismatch = ControllerServiceModel.StreamFormatHelper.CRFFormatFromSamplingRate(sampleRate) != crfFormat;
            nextState = 0;
            return mismatch;
        }

        /// <summary>
        /// Sets the current stream's format in the talker configuration to the requested CRF
        /// format. The indexer adds the stream index if it is missing and replaces the value if it
        /// is present.
        /// </summary>
        private static void FaultStringManualResetEventSlim(ref int state, ref int nextState, ref int innerState, Exception exception, ref RedundantAvdeccEntitiesController.dv closure, ref object lockObject, ref IAvdeccEntity entity, ref List<IAvdeccEntity> entities, ref Func<ulong, bool> entityFilter, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity currentEntity, ref EntityConfiguration configuration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ClockDomain clockDomain, ref ITalkerConfiguration talkerConfiguration, ref IDictionary<ushort, ulong> streamFormats, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream stream, ref List<IAvdeccEntity>.Enumerator entityEnumerator, ref IAvdeccEntity changedEntity, ulong clockSourceEntityId, ushort clockSourceIndex, RedundantAvdeccEntitiesController self, ClockSourceFreq frequency, List<ulong> entityIds)
        {
            IAvdeccStream currentStream = streamEnumerator.Current;
            stream = currentStream;
            configuration.TalkerConfiguration.StreamFormats[stream.Index] = closure.requestedCRFFormat;
            // State becomes 405 while more streams remain (1 * -2 + 407) and 407 when the streams
            // are exhausted.
            state = (streamEnumerator.MoveNext() ? 1 : 0) * -2 + 407;
        }

        /// <summary>
        /// Sets nextState to 4 and returns null. The connections gathered for the entities are held
        /// in the closures passed by reference.
        /// </summary>
        private static List<IAvdeccConnection> GetEventToInt(ref int state, ref int nextState, ref int innerState, Exception exception, ref RedundantAvdeccEntitiesController.cm closure, ref IEnumerator<ulong> entityIdEnumerator, ref RedundantAvdeccEntitiesController.cn entityClosure, IEnumerable<IAvdeccEntity> entities, RedundantAvdeccEntitiesController self)
        {
            nextState = 4;
            List<IAvdeccConnection> result = default;
            return result;
        }
    }
}
