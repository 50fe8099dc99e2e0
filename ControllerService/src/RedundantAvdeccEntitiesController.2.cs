/*
 * Static step routines of RedundantAvdeccEntitiesController. Each one does a small slice of a
 * larger operation on AVDECC entities, connections, channel mappings, stream indexes and
 * connected-interface lists across the controller's set of entity controllers. Every routine gets
 * the running operation's locals by ref, along with a state, branch and step counter triple, and
 * passes control on only by writing those counters, so the dispatching caller decides what runs
 * next. Apart from the ProgId lookup, any directly returned value is a default or zero, and real
 * output goes back through the ref locals. Locks, enumerators and closures are created in one
 * routine and used or disposed in later ones, so the order in which the dispatcher runs the steps
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;

namespace ControllerService
{
	public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
	{
		/// <summary>
		/// Does no work on the entity, interface lists or spans: it only sets branch to 6 and step
		/// to 674 and returns a null entity, leaving every ref local, including lockTaken, as it
		/// was, so any lock or enumerator opened earlier is still held for a later step.
		/// </summary>
		private static IAvdeccEntity WindowsBuiltInRoleidldesc(ref int state, ref int branch, ref int step, Exception error, ref bool lockTaken, ref IAvdeccEntitiesController entitiesController, ref IAvdeccEntity entity, ref List<uint> primaryInterfaces, ref int primaryCount, ref List<uint> unavailableInterfaces, ref Span<uint> primarySpan, ref int secondaryCount, ref IEnumerator<ushort> interfaceEnumerator, ref ushort interfaceIndex, ref List<uint> secondaryInterfaces, ref IAvdeccEntity currentEntity, ref ConnectedInterfaces secondaryConnected, ref ConnectedInterfaces primaryConnected, ref Span<uint> secondarySpan, ref ConnectedInterfaces mergedInterfaces, ref Span<uint> unavailableSpan, IAvdeccEntitiesController sourceController, RedundantAvdeccEntitiesController controller, IAvdeccEntity sourceEntity)
		{
			branch = 6;
			step = 674;
			return default(IAvdeccEntity);
		}

		/// <summary>
		/// Returns the ProgId of the entity controller held at controllerIndex in _controllers,
		/// then resets branch to 0 so the dispatcher takes its default path. The uint index is cast
		/// to int before indexing, so a value above int.MaxValue becomes negative and the index
		/// must already be within range.
		/// </summary>
		private static ushort HandlerLengthDefaultRoleClaimType(ref int state, ref int branch, ref int step, ref object lockObject, uint controllerIndex, RedundantAvdeccEntitiesController controller)
		{
			ushort result = controller._controllers[(int)controllerIndex].ProgId;
			branch = 0;
			return result;
		}

		/// <summary>
		/// Guards a pass over stream indexes for unavailable entity ids: when the streamIndexes set
		/// exists, state becomes 258, and when it is null, state becomes 260, so a step that would
		/// use a null set can be bypassed. The ushort result is always 0 and carries no data.
		/// </summary>
		private static ushort getPreviousApplicationIdentitysetVersionAdded(ref int state, ref int branch, ref int step, Exception error, ref HashSet<ushort> streamIndexes, ref List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref HashSet<ushort> otherStreamIndexes, ref IEnumerator<ushort> streamIndexEnumerator, ref ushort streamIndex, ref object lockObject, List<ulong> unavailableEntityIds, RedundantAvdeccEntitiesController controller)
		{
			state = ((streamIndexes != null) ? 258 : 260);
			return 0;
		}

		/// <summary>
		/// Builds the merged connected-interfaces value from the primary-side and secondary-side
		/// interface lists that earlier steps filled. The returned entity is always null, so the
		/// caller has to read mergedInterfaces rather than the return value.
		/// </summary>
		private static IAvdeccEntity ToOACurrencyIgnore(ref int state, ref int branch, ref int step, Exception error, ref bool lockTaken, ref IAvdeccEntitiesController entitiesController, ref IAvdeccEntity entity, ref List<uint> primaryInterfaces, ref int primaryCount, ref List<uint> unavailableInterfaces, ref Span<uint> primarySpan, ref int secondaryCount, ref IEnumerator<ushort> interfaceEnumerator, ref ushort interfaceIndex, ref List<uint> secondaryInterfaces, ref IAvdeccEntity currentEntity, ref ConnectedInterfaces secondaryConnected, ref ConnectedInterfaces primaryConnected, ref Span<uint> secondarySpan, ref ConnectedInterfaces mergedInterfaces, ref Span<uint> unavailableSpan, IAvdeccEntitiesController sourceController, RedundantAvdeccEntitiesController controller, IAvdeccEntity sourceEntity)
		{
			// Both sides' interface lists are placed on the secondary-side record before the
			// merged value is chosen.
			secondaryConnected.PrimaryController = primaryInterfaces;
			secondaryConnected.SecondaryController = secondaryInterfaces;
			// The merged value is taken from secondaryConnected only after both of its controller
			// lists have been assigned, so mergedInterfaces already holds both lists.
			ConnectedInterfaces connectedInterfaces = secondaryConnected;
			mergedInterfaces = connectedInterfaces;
			// Moves on to state 694 once mergedInterfaces is set, so the next step can rely on it.
			state = 694;
			return default(IAvdeccEntity);
		}

		/// <summary>
		/// Closes the walk over the entity controllers by disposing controllerEnumerator, then sets
		/// branch 3. Because disposal happens here, this step must run after the last MoveNext on
		/// that enumerator and not before it.
		/// </summary>
		private static void ComposedOfAllVirtualMethodsGetUrlsForObject(ref int state, ref int branch, ref int step, Exception error, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController entitiesController, RedundantAvdeccEntitiesController controller, object sender, AvdeccControllerEventArgs eventArgs)
		{
			controllerEnumerator.Dispose();
			branch = 3;
		}

		/// <summary>
		/// One iteration of adding relative channel mappings to a listener configuration. The
		/// current mapping is paired with the AVB index of the current audio cluster to form a
		/// ChannelMapping, and then the mapping enumerator is advanced.
		/// </summary>
		private static void FileAttributesRaiseMethod(ref int state, ref int branch, ref int step, Exception error, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref IListenerConfiguration listenerConfiguration, ref List<RelativeChannelMapping>.Enumerator mappingEnumerator, ref RelativeChannelMapping mapping, ref AudioClusterDynamic cluster, ref DefaultInterpolatedStringHandler detail, ref ChannelMapping channelMapping, RedundantAvdeccEntitiesController controller, List<ulong> entityIds, List<RelativeChannelMapping> mappings)
		{
			// The cluster is cast to AudioCluster to read its AvbIndex, and the ref channelMapping
			// argument lets AddChannelMapping write a value back into that shared local.
			listenerConfiguration.AddChannelMapping(new ChannelMapping(mapping, ((AudioCluster)cluster).AvbIndex), ref channelMapping);
			// Worked example: if MoveNext returns true, state is 1 * -4 + 507 = 503; if the list
			// is exhausted, state is 0 * -4 + 507 = 507. Here, state 503 is chosen while another
			// mapping remains.
			state = ((mappingEnumerator.MoveNext() ? 1 : 0) * -4 + 507);
		}

		/// <summary>
		/// Guards the listener loop of the channel-disconnect calculation: a non-null
		/// listenerEnumerator gives 737 and a null one gives 738. The returned result is a default
		/// value, and the real result is produced by other steps.
		/// </summary>
		private static CalculateChannelsDisconnectedResult ADAsyncWorkItemgetIsAsync(ref int state, ref int branch, ref int step, Exception error, ref List<IAvdeccConnection> connections, ref Dictionary<ulong, IEntityConfiguration> configurations, ref Dictionary<ulong, List<ChannelMapping>> channelMappings, ref IEnumerator<IAvdeccEntity> listenerEnumerator, ref IAvdeccEntity currentListenerEntity, ref IEntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref DisconnectChannelsResult disconnectResult, IEnumerable<IAvdeccEntity> listenerEntities, RedundantAvdeccEntitiesController controller, IEnumerable<uint> channels)
		{
			state = ((listenerEnumerator != null) ? 737 : 738);
			return default(CalculateChannelsDisconnectedResult);
		}

		/// <summary>
		/// Acquires the monitor on lockObject and starts enumerating the connections list. Passing
		/// lockTaken by ref means the flag becomes true only when the lock was actually taken, so a
		/// later releasing step can test it before calling Monitor.Exit.
		/// </summary>
		private static void InlineBrTargetDS(ref int state, ref int branch, ref int step, Exception error, ref object lockObject, ref bool lockTaken, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> groupEnumerator, ref IGrouping<ulong, IAvdeccConnection> group, ref IAvdeccEntity listenerEntity, ref EntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref IEnumerator<IAvdeccConnection> groupConnectionEnumerator, ref IAvdeccConnection groupConnection, ref DefaultInterpolatedStringHandler message, ref object logArgument, ref string logMessage, List<IAvdeccConnection> connections, RedundantAvdeccEntitiesController controller)
		{
			Monitor.Enter(lockObject, ref lockTaken);
			// The enumerator is obtained after the lock is held, so the steps that walk the
			// connections run under that lock, and it is stored in connectionEnumerator for the
			// step at state 179.
			List<IAvdeccConnection>.Enumerator enumerator2 = connections.GetEnumerator();
			connectionEnumerator = enumerator2;
			state = 179;
		}

		/// <summary>
		/// Only clears branch to 0, and every shared local, including the stream-index sets and the
		/// talker id collections, keeps its current value.
		/// </summary>
		private static void IClientResponseChannelSinkStackBleS(ref int state, ref int branch, ref int step, Exception error, ref dx closure, ref IAvdeccEntity entity, ref object lockObject, ref HashSet<ushort> streamIndexes, ref HashSet<ushort> otherStreamIndexes, ref HashSet<ushort>.Enumerator streamIndexEnumerator, ref ushort streamIndex, ref List<IAvdeccConnection> connections, ref ushort currentStreamIndex, ref HashSet<ulong> talkerEntityIds, ref IEntityConfiguration entityConfiguration, ref IAutomationLayer automationLayer, ref ulong talkerEntityId, ref IEntityConfiguration otherConfiguration, ref ulong currentTalkerEntityId, ref HashSet<ulong> handledEntityIds, ref int count, ref List<ulong> entityIdList, ref Span<ulong> entityIdSpan, ref int index, ref HashSet<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, RedundantAvdeccEntitiesController controller, ulong listenerEntityId, IEnumerable<RelativeChannelMapping> mappings)
		{
			branch = 0;
		}

		/// <summary>
		/// Routes on whether an earlier step stored an exception: a non-null caughtException leads
		/// to state 146, and null leads to 147, so the error and success paths split here.
		/// </summary>
		private static void getStringFire(ref int state, ref int branch, ref int step, Exception error, ref Exception caughtException, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController entitiesController, ref IAvdeccEntity entity, ref AvdeccOperationTimeoutException timeoutException, ref object lockObject, RedundantAvdeccEntitiesController controller, ulong entityId, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
		{
			state = ((caughtException != null) ? 146 : 147);
		}

		/// <summary>
		/// Adds one redundant connection to the listener configuration. The listener side uses the
		/// closure's connection listener id and the redundant input's index, and the talker side
		/// uses the closure's talker id and redundantOutput's index. It always returns null, so the
		/// caller keeps its own reference to listenerConfiguration.
		/// </summary>
		private static IListenerConfiguration getMillisecondInTypeCountMask(ref int state, ref int branch, ref int step, Exception error, ref dl closure, ref object lockObject, ref IAvdeccEntity talkerEntity, ref IAvdeccStream talkerStream, ref IAvdeccStream redundantOutput, ref IAvdeccEntity listenerEntity, ref IAvdeccStream listenerStream, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, IAvdeccConnection sourceConnection, RedundantAvdeccEntitiesController controller, IListenerConfiguration listenerConfiguration)
		{
			// closure.avdeccConnection, closure.redundantInput and redundantOutput must all have
			// been set by earlier steps, because any of them being null throws here before the
			// connection is added.
			listenerConfiguration.Connections.Add(new AvdeccConnection(closure.avdeccConnection.ListenerEntityId, closure.redundantInput.Index, closure.avdeccConnection.TalkerEntityId, redundantOutput.Index, AvdeccConnectionType.Redundant));
			state = 299;
			return default(IListenerConfiguration);
		}

		/// <summary>
		/// Adds the entity resolved for the current id to the entities list, then advances the id
		/// enumerator. The entity is added exactly as resolved, with no null or duplicate check.
		/// </summary>
		private static void setDetailSurname(ref int state, ref int branch, ref int step, Exception error, ref dv closure, ref object lockObject, ref IAvdeccEntity entity, ref List<IAvdeccEntity> entities, ref Func<ulong, bool> entityFilter, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity currentEntity, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ClockDomain clockDomain, ref ITalkerConfiguration talkerConfiguration, ref IDictionary<ushort, ulong> streamMap, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream stream, ref List<IAvdeccEntity>.Enumerator entityEnumerator, ref IAvdeccEntity listedEntity, ulong sourceEntityId, ushort clockDomainIndex, RedundantAvdeccEntitiesController controller, ClockSourceFreq clockSourceFrequency, List<ulong> entityIds)
		{
			entities.Add(currentEntity);
			// Worked example: MoveNext true gives 1 * -4 + 384 = 380, and false gives 384, so
			// state 380 is chosen while more ids remain.
			state = ((entityIdEnumerator.MoveNext() ? 1 : 0) * -4 + 384);
		}

		/// <summary>
		/// Only sets branch 4 and step 513, leaving the mapping enumerator and the listener
		/// configuration as they are.
		/// </summary>
		private static void outStringBuildersetUnicodeEncoded(ref int state, ref int branch, ref int step, Exception error, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref List<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref IListenerConfiguration listenerConfiguration, ref List<RelativeChannelMapping>.Enumerator mappingEnumerator, ref RelativeChannelMapping mapping, ref AudioClusterDynamic cluster, ref DefaultInterpolatedStringHandler detail, ref ChannelMapping channelMapping, RedundantAvdeccEntitiesController controller, List<ulong> entityIds, List<RelativeChannelMapping> mappings)
		{
			branch = 4;
			step = 513;
		}

		/// <summary>
		/// Only sets branch 5 and step 57, leaving controllerEnumerator undisposed for whichever
		/// step comes next.
		/// </summary>
		private static void BindToNameSerializedStreamHeaderEnd(ref int state, ref int branch, ref int step, Exception error, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController entitiesController, RedundantAvdeccEntitiesController controller, object sender, AvdeccControllerEventArgs eventArgs)
		{
			branch = 5;
			step = 57;
		}

		/// <summary>
		/// Handles one group of connections keyed by entity id. It resolves the entity for the key
		/// and fetches its current entity configuration and current listener configuration, then
		/// opens an enumerator over the group's connections for the step at state 187.
		/// </summary>
		private static void VTBLOBContractRuntimeIgnoredAttribute(ref int state, ref int branch, ref int step, Exception error, ref object lockObject, ref bool lockTaken, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref IEnumerator<IGrouping<ulong, IAvdeccConnection>> groupEnumerator, ref IGrouping<ulong, IAvdeccConnection> group, ref IAvdeccEntity listenerEntity, ref EntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref IEnumerator<IAvdeccConnection> groupConnectionEnumerator, ref IAvdeccConnection groupConnection, ref DefaultInterpolatedStringHandler message, ref object logArgument, ref string logMessage, List<IAvdeccConnection> connections, RedundantAvdeccEntitiesController controller)
		{
			IGrouping<ulong, IAvdeccConnection> current = groupEnumerator.Current;
			group = current;
			// The group key is passed to GetEntity. The following listener-configuration lookup
			// uses the resolved entity's EntityId rather than the key, so a null entity throws
			// there.
			IAvdeccEntity entity = controller.GetEntity(group.Key);
			listenerEntity = entity;
			EntityConfiguration currentEntityConfiguration = controller.GetCurrentEntityConfiguration(listenerEntity);
			entityConfiguration = currentEntityConfiguration;
			ListenerConfiguration currentListenerConfiguration = controller.GetCurrentListenerConfiguration(listenerEntity.EntityId);
			listenerConfiguration = currentListenerConfiguration;
			// The per-group enumerator is kept in groupConnectionEnumerator so later steps can
			// walk the group's connections against the configurations fetched just above.
			IEnumerator<IAvdeccConnection> enumerator = group.GetEnumerator();
			groupConnectionEnumerator = enumerator;
			state = 187;
		}

		/// <summary>
		/// Only advances state to 367, leaving every other local, including the talker id set and
		/// the span, unchanged.
		/// </summary>
		private static void NullableComparerSetMarshal(ref int state, ref int branch, ref int step, Exception error, ref dr closure, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref DefaultInterpolatedStringHandler detail, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref IAutomationLayer automationLayer, ref ulong entityId, ref IEntityConfiguration currentConfiguration, ref ulong talkerEntityId, ref HashSet<ulong> talkerEntityIds, ref int count, ref List<ulong> entityIdList, ref Span<ulong> entityIdSpan, ref int index, ref HashSet<ulong>.Enumerator talkerEnumerator, ref ulong currentTalkerEntityId, ushort streamIndex, RedundantAvdeccEntitiesController controller, ulong listenerEntityId, uint channel)
		{
			state = 367;
		}

		/// <summary>
		/// Only sets branch 6 and step 709, and leaves listenerState and the open enumerators
		/// unchanged.
		/// </summary>
		private static void DefineTypeInitializerUserCustomCulture(ref int state, ref int branch, ref int step, Exception error, ref object lockObject, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref IListenerConfiguration listenerConfiguration, ref IEnumerator<RelativeChannelMapping> mappingEnumerator, ref RelativeChannelMapping mapping, ref AudioClusterDynamic cluster, ref ChannelMapping channelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator streamEnumerator, ref KeyValuePair<ushort, TalkerStreamId> streamEntry, ref ushort streamIndex, ref TalkerStreamId talkerStream, ref ushort currentStreamIndex, ref TalkerStreamId currentTalkerStream, RedundantAvdeccEntitiesController controller, IEnumerable<ulong> entityIds, ref ListenerStateConfiguration listenerState)
		{
			branch = 6;
			step = 709;
		}

		/// <summary>
		/// Same per-mapping step as the List-based variant, but for an IEnumerable of mappings
		/// inside the listener-state loop: the mapping is paired with the cluster's AVB index and
		/// added to the listener configuration.
		/// </summary>
		private static void MatchNumberDelegateBindableVectorToCollectionAdapter(ref int state, ref int branch, ref int step, Exception error, ref object lockObject, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, ref IAvdeccEntity entity, ref EntityConfiguration entityConfiguration, ref IListenerConfiguration listenerConfiguration, ref IEnumerator<RelativeChannelMapping> mappingEnumerator, ref RelativeChannelMapping mapping, ref AudioClusterDynamic cluster, ref ChannelMapping channelMapping, ref Dictionary<ushort, TalkerStreamId>.Enumerator streamEnumerator, ref KeyValuePair<ushort, TalkerStreamId> streamEntry, ref ushort streamIndex, ref TalkerStreamId talkerStream, ref ushort currentStreamIndex, ref TalkerStreamId currentTalkerStream, RedundantAvdeccEntitiesController controller, IEnumerable<ulong> entityIds, ref ListenerStateConfiguration listenerState)
		{
			listenerConfiguration.AddChannelMapping(new ChannelMapping(mapping, ((AudioCluster)cluster).AvbIndex), ref channelMapping);
			// Worked example: MoveNext true gives 1 * -3 + 705 = 702, and false gives 705, which
			// leaves the mapping loop state.
			state = ((mappingEnumerator.MoveNext() ? 1 : 0) * -3 + 705);
		}

		/// <summary>
		/// Only clears branch to 0, leaving caughtException and timeoutException as they are for
		/// later routing.
		/// </summary>
		private static void PrefixrefCapsLock(ref int state, ref int branch, ref int step, Exception error, ref Exception caughtException, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController entitiesController, ref IAvdeccEntity entity, ref AvdeccOperationTimeoutException timeoutException, ref object lockObject, RedundantAvdeccEntitiesController controller, ulong entityId, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
		{
			branch = 0;
		}

		/// <summary>
		/// Sets branch 3 and step 122 and returns a null dictionary, and the subscribed-entities
		/// map is still being built in the ref locals.
		/// </summary>
		private static ReadOnlyDictionary<ulong, AvdeccController> getOSXDebugMessage(ref int state, ref int branch, ref int step, Exception error, ref Dictionary<ulong, AvdeccController> subscribedEntities, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IEnumerator<KeyValuePair<ulong, AvdeccController>> entryEnumerator, ref KeyValuePair<ulong, AvdeccController> entry, ref ulong entityId, ref AvdeccController avdeccController, ref ulong currentEntityId, ref AvdeccController currentController, RedundantAvdeccEntitiesController controller)
		{
			branch = 3;
			step = 122;
			return default(ReadOnlyDictionary<ulong, AvdeccController>);
		}

		/// <summary>
		/// Only sets state to 53, leaving controllerEnumerator and entitiesController untouched.
		/// </summary>
		private static void outMaxSizePadLeft(ref int state, ref int branch, ref int step, Exception error, ref List<IAvdeccEntitiesController>.Enumerator controllerEnumerator, ref IAvdeccEntitiesController entitiesController, RedundantAvdeccEntitiesController controller, object sender, AvdeccControllerEventArgs eventArgs)
		{
			state = 53;
		}

		/// <summary>
		/// Advances the stream index enumerator for the current entity: true gives 1 * -3 + 322 =
		/// 319 and false gives 322, once the entity's indexes run out.
		/// </summary>
		private static void EncoderNLSEnter(ref int state, ref int branch, ref int step, Exception error, ref IEnumerable<string> messages, ref object lockObject, ref Dictionary<ulong, List<uint>>.Enumerator entryEnumerator, ref KeyValuePair<ulong, List<uint>> entry, ref ulong entityId, ref List<uint> streamIndexes, ref ulong currentEntityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator streamIndexEnumerator, ref dn streamClosure, ref ulong talkerEntityId, ref List<uint> unavailableStreams, ref IAvdeccEntity talkerEntity, ref EntityConfiguration entityConfiguration, ref dp entityClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> indexEnumerator, ref ushort index, Dictionary<ulong, List<uint>> streamsByEntity, RedundantAvdeccEntitiesController controller)
		{
			state = ((streamIndexEnumerator.MoveNext() ? 1 : 0) * -3 + 322);
		}

		/// <summary>
		/// Applies preloaded data to one entity. The talker configuration's ChannelMappings are set
		/// to null before entityData is handed to the load-entity-data state machine for entityId,
		/// and then the id map enumerator is advanced.
		/// </summary>
		private static void ParallelForReplicaTaskByValTStr(ref int state, ref int branch, ref int step, Exception error, ref IDictionary<ulong, PreloadedEntityData> preloadedData, ref Dictionary<ulong, ulong>.ValueCollection.Enumerator valueEnumerator, ref ulong value, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref Dictionary<ulong, ulong>.Enumerator entryEnumerator, ref KeyValuePair<ulong, ulong> entry, ref ulong key, ref ulong mappedKey, ref ulong entityId, ref ulong otherEntityId, ref PreloadedEntityData entityData, ref ITalkerConfiguration talkerConfiguration, RedundantAvdeccEntitiesController controller, string reason, Dictionary<ulong, ulong> entityIdMap)
		{
			talkerConfiguration.ChannelMappings = null;
			controller._loadEntityDataStateMachine.ApplyEntityData(entityId, entityData);
			// Worked example: MoveNext true gives 1 * -7 + 452 = 445, and false gives 452, which
			// ends the pass over the id map.
			state = ((entryEnumerator.MoveNext() ? 1 : 0) * -7 + 452);
		}

		/// <summary>
		/// Only sets branch 5 and step 627, and leaves the entity id enumerator open for a later
		/// step.
		/// </summary>
		private static void ObfuscationAttributeConstructorName(ref int state, ref int branch, ref int step, Exception error, ref IEnumerator<ulong> entityIdEnumerator, ref ulong entityId, IEnumerable<ulong> entityIds, bool flag, RedundantAvdeccEntitiesController controller, string reason)
		{
			branch = 5;
			step = 627;
		}

		/// <summary>
		/// A new dn instance is created for each stream index, and its streamIndex is set before
		/// its wb member is used as the FirstOrDefault predicate over the entity's input streams.
		/// This gives each lookup its own captured index.
		/// </summary>
		private static void HasFieldRVAConvOvfUUn(ref int state, ref int branch, ref int step, Exception error, ref IEnumerable<string> messages, ref object lockObject, ref Dictionary<ulong, List<uint>>.Enumerator entryEnumerator, ref KeyValuePair<ulong, List<uint>> entry, ref ulong entityId, ref List<uint> streamIndexes, ref ulong currentEntityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator streamIndexEnumerator, ref dn streamClosure, ref ulong talkerEntityId, ref List<uint> unavailableStreams, ref IAvdeccEntity talkerEntity, ref EntityConfiguration entityConfiguration, ref dp entityClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> indexEnumerator, ref ushort index, Dictionary<ulong, List<uint>> streamsByEntity, RedundantAvdeccEntitiesController controller)
		{
			dn closure = new dn();
			streamClosure = closure;
			streamClosure.streamIndex = streamIndexEnumerator.Current;
			// No matching input stream gives 0 + 320 = 320, and a match gives 321, so streams
			// missing from the entity are routed apart from the ones it has.
			state = ((entity.InputStreams.FirstOrDefault(streamClosure.wb) == null) ? 0 : 1) + 320;
		}

		/// <summary>
		/// Only sets branch 4 and leaves streamIndexEnumerator positioned where the previous step
		/// left it.
		/// </summary>
		private static void getAsUiCommonMusic(ref int state, ref int branch, ref int step, Exception error, ref IEnumerable<string> messages, ref object lockObject, ref Dictionary<ulong, List<uint>>.Enumerator entryEnumerator, ref KeyValuePair<ulong, List<uint>> entry, ref ulong entityId, ref List<uint> streamIndexes, ref ulong currentEntityId, ref IAvdeccEntity entity, ref List<uint>.Enumerator streamIndexEnumerator, ref dn streamClosure, ref ulong talkerEntityId, ref List<uint> unavailableStreams, ref IAvdeccEntity talkerEntity, ref EntityConfiguration entityConfiguration, ref dp entityClosure, ref IAvdeccStream stream, ref IEnumerator<ushort> indexEnumerator, ref ushort index, Dictionary<ulong, List<uint>> streamsByEntity, RedundantAvdeccEntitiesController controller)
		{
			branch = 4;
		}

		/// <summary>
		/// Collects the distinct ids that cl.sg.tv projects from the listener's connections into a
		/// HashSet, so duplicates from several connections collapse into one entry. It then loads
		/// the entity's current configuration and branches on whether it has a talker
		/// configuration.
		/// </summary>
		private static void AddRulegetContextAttributes(ref int state, ref int branch, ref int step, Exception error, ref dx closure, ref IAvdeccEntity entity, ref object lockObject, ref HashSet<ushort> streamIndexes, ref HashSet<ushort> otherStreamIndexes, ref HashSet<ushort>.Enumerator streamIndexEnumerator, ref ushort streamIndex, ref List<IAvdeccConnection> connections, ref ushort currentStreamIndex, ref HashSet<ulong> talkerEntityIds, ref IEntityConfiguration entityConfiguration, ref IAutomationLayer automationLayer, ref ulong talkerEntityId, ref IEntityConfiguration otherConfiguration, ref ulong currentTalkerEntityId, ref HashSet<ulong> handledEntityIds, ref int count, ref List<ulong> entityIdList, ref Span<ulong> entityIdSpan, ref int index, ref HashSet<ulong>.Enumerator entityIdEnumerator, ref ulong entityId, RedundantAvdeccEntitiesController controller, ulong listenerEntityId, IEnumerable<RelativeChannelMapping> mappings)
		{
			HashSet<ulong> connectedEntityIds = connections.Select(cl.sg.tv).ToHashSet();
			talkerEntityIds = connectedEntityIds;
			IEntityConfiguration configuration = controller.GetCurrentEntityConfiguration(entity);
			entityConfiguration = configuration;
			// A null TalkerConfiguration gives 0 + 535 = 535, and a present one gives 536, so only
			// configurations with a talker side reach the talker-side step.
			state = ((entityConfiguration.TalkerConfiguration == null) ? 0 : 1) + 535;
		}
	}
}
