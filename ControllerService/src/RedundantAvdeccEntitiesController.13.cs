/*
 * Holds single steps of the controller's longer routines, each written as a static method. A step
 * receives that routine's working variables by ref and the controller instance as owner. Each step
 * does one small piece of work, such as advancing or disposing an enumerator, finding CRF streams,
 * adding an event handler, collecting connections or pushing an entity configuration. It then
 * writes nextState to pick the step that follows, or sets exitKind (and sometimes exitTarget) to
 * leave. State carries between steps only through the ref variables, the scope objects and owner's
 * fields (_controllers, _connectionsDataStore, _loadEntityDataStateMachine). Non-void steps that
 * only choose the next step return default.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService
{
	public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
	{
		/// <summary>
		/// Gets the enumerator over streamIdsByEntity and stores it in the caller's
		/// entityEnumerator, so later steps can walk each entity id with its list of stream ids. It
		/// does not call MoveNext; the step chosen by nextState advances it. Most parameters are
		/// not touched here and only pass the routine's shared variables along. Enumerating a
		/// Dictionary throws if the dictionary is changed before the walk ends, so
		/// streamIdsByEntity must stay unchanged while the mapped-stream steps run.
		/// </summary>
		private static void BeginMappedStreamEnumeration(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerable<string> errors, ref object capturedObject, ref Dictionary<ulong, List<uint>>.Enumerator entityEnumerator, ref KeyValuePair<ulong, List<uint>> entityEntry, ref ulong entityId, ref List<uint> streamIds, ref ulong currentEntityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator streamIdEnumerator, ref MappedStreamsScope entityScope, ref ulong streamEntityId, ref List<uint> pendingStreamIds, ref IAvdeccEntity streamEntity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref MappedStreamScope streamScope, ref IAvdeccStream stream, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, Dictionary<ulong, List<uint>> streamIdsByEntity, RedundantAvdeccEntitiesController owner)
		{
			entityEnumerator = streamIdsByEntity.GetEnumerator();
			nextState = 328;
		}

		/// <summary>
		/// Sets exitKind to 0 and nothing else. The handler-combine variables (current, comparand,
		/// combined) are left as the earlier compare-exchange steps wrote them, and nextState is
		/// not changed.
		/// </summary>
		private static void CompleteControllerHandlerUpdate(ref int nextState, ref int exitKind, ref int exitTarget, ref EventHandler<AvdeccControllerEventArgs> current, ref EventHandler<AvdeccControllerEventArgs> comparand, ref EventHandler<AvdeccControllerEventArgs> combined, RedundantAvdeccEntitiesController owner, EventHandler<AvdeccControllerEventArgs> handler)
		{
			exitKind = 0;
		}

		/// <summary>
		/// Chooses between two next steps by whether entityEnumerator was ever obtained. This keeps
		/// the following step from calling Dispose on a null reference when the routine left before
		/// the enumerator was created. It returns default because the collection result is built
		/// elsewhere in the routine.
		/// </summary>
		private static ReadOnlyCollection<IAvdeccEntity> SelectEntityEnumeratorDisposal(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref Dictionary<string, IAvdeccEntity> entitiesById, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, RedundantAvdeccEntitiesController owner)
		{
			nextState = entityEnumerator != null ? 106 : 107;
			return default;
		}

		/// <summary>
		/// Takes the current controller from the walk over owner's controllers and compares it with
		/// the event sender using the controller's own Equals. A match and a non-match lead to
		/// different next steps. The enumerator must already have been advanced by MoveNext
		/// returning true, or Current holds no controller.
		/// </summary>
		private static void MatchSenderController(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController owner, object sender, AvdeccControllerEventArgs args)
		{
			controller = controllerEnumerator.Current;
			nextState = controller.Equals(sender) ? 43 : 41;
		}

		/// <summary>
		/// Finds two CRF streams in one pass: the first talker output stream accepted by
		/// scope.MatchesTalkerCrfStream, and the first listener input stream accepted by
		/// scope.MatchesListenerCrfStream. FirstOrDefault yields null when no stream matches. The
		/// listener's stream is kept in scope.followerCrfStream, not in a ref local, so anything
		/// else holding the scope can read it. Only a missing talker stream sends the routine to
		/// the alternate step; a null follower stream does not change the branch here.
		/// </summary>
		private static void FindCrfStreams(ref int nextState, ref int exitKind, ref int exitTarget, ref CrfStreamScope scope, ref DefaultInterpolatedStringHandler message, ref object capturedObject, ref IAvdeccStream talkerCrfStream, ref DefaultInterpolatedStringHandler secondMessage, ref AvdeccConnection connection, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref string description, ref DefaultInterpolatedStringHandler thirdMessage, RedundantAvdeccEntitiesController owner, IAvdeccEntity listenerEntity, IAvdeccEntity talkerEntity)
		{
			talkerCrfStream = talkerEntity.OutputStreams.FirstOrDefault(new Func<IAvdeccStream, bool>(scope.MatchesTalkerCrfStream));
			scope.followerCrfStream = listenerEntity.InputStreams.FirstOrDefault(new Func<IAvdeccStream, bool>(scope.MatchesListenerCrfStream));
			nextState = talkerCrfStream == null ? 473 : 474;
		}

		/// <summary>
		/// Advances the walk over entityIdMap's key/value pairs. A true result goes on to handle
		/// the next pair, and a false result goes to the step after the loop. The map must not
		/// change during the walk, because the dictionary enumerator throws on the next MoveNext
		/// after any change.
		/// </summary>
		private static void AdvancePreloadedEntityIds(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IDictionary<ulong, PreloadedEntityData> preloadedData, ref Dictionary<ulong, ulong>.ValueCollection.Enumerator valueEnumerator, ref ulong value, ref DefaultInterpolatedStringHandler message, ref object capturedObject, ref Dictionary<ulong, ulong>.Enumerator entityIdPairs, ref KeyValuePair<ulong, ulong> entry, ref ulong key, ref ulong mappedId, ref ulong sourceId, ref ulong targetId, ref PreloadedEntityData entityData, ref ITalkerConfiguration talkerConfiguration, RedundantAvdeccEntitiesController owner, string path, Dictionary<ulong, ulong> entityIdMap)
		{
			nextState = entityIdPairs.MoveNext() ? 445 : 452;
		}

		/// <summary>
		/// Sets exitKind to 3 and exitTarget to 295, which lets the dispatcher leave the
		/// listener-configuration lookup. The returned default is a placeholder; the result
		/// parameter itself is not written here.
		/// </summary>
		private static IListenerConfiguration LeaveListenerConfigurationLookup(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref ListenerConfigurationScope scope, ref object capturedObject, ref IAvdeccEntity entity, ref IAvdeccStream stream, ref IAvdeccStream talkerStream, ref IAvdeccEntity talkerEntity, ref IAvdeccStream listenerStream, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, IAvdeccConnection sourceConnection, RedundantAvdeccEntitiesController owner, IListenerConfiguration result)
		{
			exitKind = 3;
			exitTarget = 295;
			return default;
		}

		/// <summary>
		/// Ends the mapped-stream update by setting exitKind to 0. Enumerators held in the ref
		/// locals are not disposed by this step.
		/// </summary>
		private static void CompleteMappedStreamUpdate(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref IEnumerable<string> errors, ref object capturedObject, ref Dictionary<ulong, List<uint>>.Enumerator entityEnumerator, ref KeyValuePair<ulong, List<uint>> entityEntry, ref ulong entityId, ref List<uint> streamIds, ref ulong currentEntityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator streamIdEnumerator, ref MappedStreamsScope entityScope, ref ulong streamEntityId, ref List<uint> pendingStreamIds, ref IAvdeccEntity streamEntity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref MappedStreamScope streamScope, ref IAvdeccStream stream, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, Dictionary<ulong, List<uint>> streamIdsByEntity, RedundantAvdeccEntitiesController owner)
		{
			exitKind = 0;
		}

		/// <summary>
		/// Stores the secondary stream list on secondaryInterfaces, then assigns updatedInterfaces
		/// to connectedInterfaces and connectedInterfaces to targetEntity.ConnectedInterfaces.
		/// Whether the secondary list reaches the entity depends on secondaryInterfaces and
		/// updatedInterfaces having been linked by an earlier step. It returns the entity passed
		/// in, with exitKind set to 0.
		/// </summary>
		private static IAvdeccEntity AssignSecondaryConnectedInterfaces(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref bool found, ref IAvdeccEntitiesController currentController, ref IAvdeccEntity currentEntity, ref List<uint> secondaryStreams, ref int count, ref List<uint> listenerStreams, ref Span<uint> streamIndices, ref int position, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref List<uint> talkerStreams, ref IAvdeccEntity targetEntity, ref ConnectedInterfaces secondaryInterfaces, ref ConnectedInterfaces updatedInterfaces, ref Span<uint> listenerIndices, ref ConnectedInterfaces connectedInterfaces, ref Span<uint> talkerIndices, IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController owner, IAvdeccEntity entity)
		{
			secondaryInterfaces.SecondaryController = secondaryStreams;
			connectedInterfaces = updatedInterfaces;
			targetEntity.ConnectedInterfaces = connectedInterfaces;
			exitKind = 0;
			return entity;
		}

		/// <summary>
		/// Sets exitKind to 4 and exitTarget to 236 to leave the controller-assignment routine.
		/// None of the assignment variables are changed.
		/// </summary>
		private static void LeaveControllerAssignment(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref object capturedObject, ref bool changed, ref Dictionary<ulong, IAvdeccEntitiesController> controllersByEntity, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntitiesController controller, ref Dictionary<ulong, IAvdeccEntitiesController>.Enumerator assignmentEnumerator, ref KeyValuePair<ulong, IAvdeccEntitiesController> assignment, ref ulong assignedEntityId, ref IAvdeccEntitiesController assignedController, ref ulong currentEntityId, bool notify, IEnumerable<ulong> entityIds, Action onCompleted, RedundantAvdeccEntitiesController owner)
		{
			exitKind = 4;
			exitTarget = 236;
		}

		/// <summary>
		/// Reads the current stream index and appends every connection the connections data store
		/// reports for that index on scope.entityId. AddRange appends, so connections gathers
		/// results across all indices and any duplicates stay. The loop repeats while MoveNext is
		/// true. For example, with indices {0, 2}, one connection on 0 and two on 2 give three
		/// entries.
		/// </summary>
		private static void CollectTalkerStreamConnections(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref TalkerConnectionsScope scope, ref IAvdeccEntity entity, ref object capturedObject, ref HashSet<ushort> listenerStreamIndices, ref HashSet<ushort> talkerStreamIndices, ref HashSet<ushort>.Enumerator streamIndexEnumerator, ref ushort listenerStreamIndex, ref List<IAvdeccConnection> connections, ref ushort streamIndex, ref HashSet<ulong> entityIds, ref IEntityConfiguration entityConfiguration, ref IAutomationLayer automationLayer, ref ulong targetEntityId, ref IEntityConfiguration targetConfiguration, ref ulong sourceEntityId, ref HashSet<ulong> affectedEntityIds, ref int count, ref List<ulong> entityIdList, ref Span<ulong> entityIdSpan, ref int position, ref HashSet<ulong>.Enumerator entityIdEnumerator, ref ulong currentEntityId, RedundantAvdeccEntitiesController owner, ulong streamId, IEnumerable<RelativeChannelMapping> mappings)
		{
			streamIndex = streamIndexEnumerator.Current;
			connections.AddRange(owner._connectionsDataStore.GetTalkersStreamConnections(scope.entityId, streamIndex));
			nextState = streamIndexEnumerator.MoveNext() ? 530 : 532;
		}

		/// <summary>
		/// Advances the walk over the talker stream id dictionary. A true result goes on to process
		/// the next listener-index/talker-id pair, and a false result moves past the loop.
		/// </summary>
		private static void AdvanceTalkerStreamIds(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref object capturedObject, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref IListenerConfiguration listenerConfiguration, ref IEnumerator<RelativeChannelMapping> mappingEnumerator, ref RelativeChannelMapping mapping, ref AudioClusterDynamic cluster, ref ControllerServiceModel.Datastore.Model.ChannelMapping channelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator talkerStreamEnumerator, ref KeyValuePair<ushort, TalkerStreamId> talkerStreamEntry, ref ushort listenerStreamIndex, ref TalkerStreamId talkerStreamId, ref ushort streamIndex, ref TalkerStreamId currentTalkerStreamId, RedundantAvdeccEntitiesController owner, IEnumerable<ulong> entityIds, ref ListenerStateConfiguration stateConfiguration)
		{
			nextState = talkerStreamEnumerator.MoveNext() ? 711 : 714;
		}

		/// <summary>
		/// Clears the listener's existing channel mappings before the new ones are read. Mappings
		/// from stateConfiguration therefore replace the old set instead of adding to it. The
		/// enumerator over stateConfiguration.Mappings is created here, and the next step advances
		/// it.
		/// </summary>
		private static void ResetListenerChannelMappings(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref object capturedObject, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref IListenerConfiguration listenerConfiguration, ref IEnumerator<RelativeChannelMapping> mappingEnumerator, ref RelativeChannelMapping mapping, ref AudioClusterDynamic cluster, ref ControllerServiceModel.Datastore.Model.ChannelMapping channelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator talkerStreamEnumerator, ref KeyValuePair<ushort, TalkerStreamId> talkerStreamEntry, ref ushort listenerStreamIndex, ref TalkerStreamId talkerStreamId, ref ushort streamIndex, ref TalkerStreamId currentTalkerStreamId, RedundantAvdeccEntitiesController owner, IEnumerable<ulong> entityIds, ref ListenerStateConfiguration stateConfiguration)
		{
			listenerConfiguration.ChannelMappings.Clear();
			mappingEnumerator = stateConfiguration.Mappings.GetEnumerator();
			nextState = 701;
		}

		/// <summary>
		/// Disposes the connection list enumerator once the walk is over, then sets exitKind to 4
		/// so the dispatcher can carry on past the loop.
		/// </summary>
		private static void DisposeConnectionEnumerator(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref object capturedObject, ref bool found, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> groupEnumerator, ref IGrouping<ulong, IAvdeccConnection> group, ref IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref ListenerConfiguration listenerConfiguration, ref IEnumerator<IAvdeccConnection> groupConnectionEnumerator, ref IAvdeccConnection groupConnection, ref DefaultInterpolatedStringHandler message, ref object messageArgument, ref string description, List<IAvdeccConnection> connections, RedundantAvdeccEntitiesController owner)
		{
			connectionEnumerator.Dispose();
			exitKind = 4;
		}

		/// <summary>
		/// Starts a walk over owner._controllers for the requested entity id. The next step calls
		/// MoveNext before any controller is read. The returned default is not the routine's entity
		/// result.
		/// </summary>
		private static IAvdeccEntity BeginControllerEnumeration(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntity entity, ref IAvdeccEntity foundEntity, RedundantAvdeccEntitiesController owner, ulong entityId)
		{
			controllerEnumerator = owner._controllers.GetEnumerator();
			nextState = 127;
			return default;
		}

		/// <summary>
		/// Asks the load-entity state machine for the pending operation state and returns it with
		/// exitKind set to 0. The value looked up is scope.id, not the id parameter.
		/// </summary>
		private static PendingOperationState ReadPendingOperationState(ref int nextState, ref int exitKind, ref int exitTarget, ref PendingOperationScope scope, ulong id, RedundantAvdeccEntitiesController owner)
		{
			PendingOperationState state = owner._loadEntityDataStateMachine.GetPendingOperationState(scope.id);
			exitKind = 0;
			return state;
		}

		/// <summary>
		/// Advances the stream-index enumerator, choosing to copy another index or to move on once
		/// the indices run out.
		/// </summary>
		private static IAvdeccEntity AdvanceStreamIndices(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref bool found, ref IAvdeccEntitiesController currentController, ref IAvdeccEntity currentEntity, ref List<uint> secondaryStreams, ref int count, ref List<uint> listenerStreams, ref Span<uint> streamIndices, ref int position, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref List<uint> talkerStreams, ref IAvdeccEntity targetEntity, ref ConnectedInterfaces secondaryInterfaces, ref ConnectedInterfaces updatedInterfaces, ref Span<uint> listenerIndices, ref ConnectedInterfaces connectedInterfaces, ref Span<uint> talkerIndices, IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController owner, IAvdeccEntity entity)
		{
			nextState = streamIndexEnumerator.MoveNext() ? 687 : 689;
			return default;
		}

		/// <summary>
		/// Sends the built configuration for targetEntityId to the automation layer together with
		/// the collected entity ids. The callback is null, so no completion action is asked for
		/// from this call. exitKind is set to 0 afterwards, so the routine ends once the call
		/// returns.
		/// </summary>
		private static void ApplyEntityConfiguration(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref EntityConfigurationScope scope, ref DefaultInterpolatedStringHandler message, ref object capturedObject, ref DefaultInterpolatedStringHandler secondMessage, ref IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref IAutomationLayer automationLayer, ref ulong targetEntityId, ref IEntityConfiguration entityConfiguration, ref ulong sourceEntityId, ref HashSet<ulong> entityIdSet, ref int count, ref List<ulong> entityIds, ref Span<ulong> entityIdSpan, ref int position, ref HashSet<ulong>.Enumerator entityIdSetEnumerator, ref ulong currentEntityId, ushort streamIndex, RedundantAvdeccEntitiesController owner, ulong entityId, uint samplingRate)
		{
			automationLayer.SetEntityConfiguration(targetEntityId, entityConfiguration, entityIds, (Action)null);
			exitKind = 0;
		}

		/// <summary>
		/// Disposes the controller enumerator and sets exitKind to 1. The default return value is
		/// not the controller found, which stays in foundController.
		/// </summary>
		private static IAvdeccEntitiesController DisposeControllerEnumerator(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, ref IAvdeccEntitiesController foundController, RedundantAvdeccEntitiesController owner, ulong entityId)
		{
			controllerEnumerator.Dispose();
			exitKind = 1;
			return default;
		}

		/// <summary>
		/// Advances over the entity id list and chooses between handling the next id and the step
		/// after the loop.
		/// </summary>
		private static void AdvanceEntityIds(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref DefaultInterpolatedStringHandler message, ref object capturedObject, ref ushort streamIndex, ref List<IAvdeccConnection> connections, ref List<ulong>.Enumerator entityIdEnumerator, ref ulong currentEntityId, RedundantAvdeccEntitiesController owner, ulong entityId, ushort talkerStreamIndex, List<ulong> entityIds)
		{
			nextState = entityIdEnumerator.MoveNext() ? 207 : 209;
		}

		/// <summary>
		/// Sets exitKind to 2 to leave the audio-unit lookup. The found flag and the enumerators
		/// are left unchanged.
		/// </summary>
		private static void LeaveAudioUnitLookup(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref AudioUnitScope scope, ref IAudioUnit audioUnit, ref bool found, ref Func<IAvdeccStream, bool> streamFilter, ref IEnumerator<IAvdeccStream> streamEnumerator, ref AudioUnitStreamScope streamScope, ref Func<ushort, bool> indexFilter, IAvdeccEntity entity, uint samplingRate, RedundantAvdeccEntitiesController owner, IDictionary<ushort, ulong> streamIdsByIndex)
		{
			exitKind = 2;
		}

		/// <summary>
		/// Copies the current stream index into streamIndices at position and then moves position
		/// forward. The ushort widens to uint without loss. Example: with position 2 and index 5,
		/// streamIndices[2] becomes 5 and position becomes 3. The span must be longer than the
		/// number of indices, because a Span write past its length throws IndexOutOfRangeException.
		/// The loop repeats while MoveNext is true.
		/// </summary>
		private static IAvdeccEntity CopyStreamIndex(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref bool found, ref IAvdeccEntitiesController currentController, ref IAvdeccEntity currentEntity, ref List<uint> secondaryStreams, ref int count, ref List<uint> listenerStreams, ref Span<uint> streamIndices, ref int position, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref List<uint> talkerStreams, ref IAvdeccEntity targetEntity, ref ConnectedInterfaces secondaryInterfaces, ref ConnectedInterfaces updatedInterfaces, ref Span<uint> listenerIndices, ref ConnectedInterfaces connectedInterfaces, ref Span<uint> talkerIndices, IAvdeccEntitiesController controller, RedundantAvdeccEntitiesController owner, IAvdeccEntity entity)
		{
			streamIndex = streamIndexEnumerator.Current;
			streamIndices[position] = streamIndex;
			position = position + 1;
			nextState = streamIndexEnumerator.MoveNext() ? 668 : 670;
			return default;
		}

		/// <summary>
		/// Sets exitKind to 0 to finish the controller walk. The enumerator itself is not touched
		/// here.
		/// </summary>
		private static void CompleteControllerIteration(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, RedundantAvdeccEntitiesController owner)
		{
			exitKind = 0;
		}

		/// <summary>
		/// Advances over owner's controllers during the firmware upgrade, choosing between the next
		/// controller and the step after the loop. The returned default is not the upgrade task,
		/// which is held in upgradeTask.
		/// </summary>
		private static Task AdvanceFirmwareUpgradeControllers(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, ref IAvdeccEntity entity, ref Task upgradeTask, RedundantAvdeccEntitiesController owner, ulong entityId, byte[] firmwareImage, IProgress<FirmwareUpgradeProgressData> progress, CancellationToken cancellationToken)
		{
			nextState = controllerEnumerator.MoveNext() ? 457 : 461;
			return default;
		}

		/// <summary>
		/// Stores the entity's id for later steps and tests whether the event sender is an
		/// IAvdeccEntitiesController. The as cast yields null for a null sender or one of another
		/// type, and that sends the routine to the other branch.
		/// </summary>
		private static void ResolveEntitySender(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref ulong entityId, ref IAvdeccEntitiesController senderController, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController controller, ref object capturedObject, IAvdeccEntity entity, object sender, RedundantAvdeccEntitiesController owner)
		{
			entityId = entity.EntityId;
			senderController = sender as IAvdeccEntitiesController;
			nextState = senderController != null ? 11 : 20;
		}

		/// <summary>
		/// Builds the enumerator over the entity's output streams that
		/// StreamFormatHelper.IsCRFStream accepts. Where is lazy, so the filter runs only as later
		/// steps call MoveNext, and it sees the stream list as it is at that time.
		/// </summary>
		private static void BeginCrfOutputStreamEnumeration(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref ClockDomainScope scope, ref object capturedObject, ref IAvdeccEntity entity, ref List<IAvdeccEntity> entities, ref Func<ulong, bool> entityFilter, ref IEnumerator<ulong> entityIdEnumerator, ref ulong currentEntityId, ref IAvdeccEntity currentEntity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ClockDomain clockDomain, ref ITalkerConfiguration talkerConfiguration, ref IDictionary<ushort, ulong> streamIdsByIndex, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream stream, ref List<IAvdeccEntity>.Enumerator entityEnumerator, ref IAvdeccEntity listenerEntity, ulong entityId, ushort clockDomainIndex, RedundantAvdeccEntitiesController owner, ClockSourceFreq frequency, List<ulong> listenerEntityIds)
		{
			streamEnumerator = entity.OutputStreams.Where(new Func<IAvdeccStream, bool>(StreamFormatHelper.IsCRFStream)).GetEnumerator();
			nextState = 404;
		}

		/// <summary>
		/// Runs scope.ApplyToEntity through owner.PerformActionForDiscoveredEntity for
		/// scope.entityId, which passes each controller and entity pair to the action. It then sets
		/// exitKind to 0. The entityId and name parameters are not read; the scope copies are used
		/// instead.
		/// </summary>
		private static void RunForDiscoveredEntity(ref int nextState, ref int exitKind, ref int exitTarget, ref DiscoveredEntityScope scope, ref object capturedObject, ulong entityId, string name, RedundantAvdeccEntitiesController owner)
		{
			owner.PerformActionForDiscoveredEntity(scope.entityId, new Action<IAvdeccEntitiesController, IAvdeccEntity>(scope.ApplyToEntity));
			exitKind = 0;
		}

		/// <summary>
		/// Adds handler to the delegate in owner.ro without a lock. It reads the field, builds the
		/// combined delegate, then stores it with Interlocked.CompareExchange only if the field
		/// still holds the value it read. If another thread changed the field in between,
		/// CompareExchange returns that other value, the reference check fails, and the other next
		/// state is chosen so the steps can try again. For example, if A was read but A+X is now
		/// stored, the write is skipped and the add runs against A+X.
		/// </summary>
		private static void TryAddEntityHandler(ref int nextState, ref int exitKind, ref int exitTarget, ref EventHandler<IAvdeccEntity> current, ref EventHandler<IAvdeccEntity> comparand, ref EventHandler<IAvdeccEntity> combined, RedundantAvdeccEntitiesController owner, EventHandler<IAvdeccEntity> handler)
		{
			current = owner.ro;
			comparand = current;
			combined = (EventHandler<IAvdeccEntity>)Delegate.Combine(comparand, handler);
			current = Interlocked.CompareExchange(ref owner.ro, combined, comparand);
			nextState = ReferenceEquals(current, comparand) ? 64 : 63;
		}

		/// <summary>
		/// Advances the walk over the connection list, choosing between handling the next
		/// connection and the step that disposes the enumerator.
		/// </summary>
		private static void AdvanceConnections(ref int nextState, ref int exitKind, ref int exitTarget, Exception exception, ref object capturedObject, ref bool found, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> groupEnumerator, ref IGrouping<ulong, IAvdeccConnection> group, ref IAvdeccEntity entity, ref ControllerServiceModel.Datastore.Model.EntityConfiguration configuration, ref ListenerConfiguration listenerConfiguration, ref IEnumerator<IAvdeccConnection> groupConnectionEnumerator, ref IAvdeccConnection groupConnection, ref DefaultInterpolatedStringHandler message, ref object messageArgument, ref string description, List<IAvdeccConnection> connections, RedundantAvdeccEntitiesController owner)
		{
			nextState = connectionEnumerator.MoveNext() ? 180 : 182;
		}
	}
}
