/*
 * Provides the data-store, query and command side of a controller that spreads AVDECC entities
 * over several controllers. Per-entity talker and listener configurations are read through
 * GetEntity and GetEntityConfiguration, and edits go through SetEntityConfiguration,
 * SetEntityConfigurationActiveForClount or UploadedDataUpdatedForEntityLocked. Listener
 * disconnection runs DisconnectListener, then DisconnectTalkerStream, then the private
 * DisconnectListenerStream, which checks IsTalkerStillConnected before asking a controller to
 * MarkInactive. Work on locked entities is tracked in _pendingOperations under _lockObject, or
 * deferred through _entityLockObservers. GetPendingOperationStates merges that work with the state
 * machine that the constructor creates, so the constructor must run before either is used.
 */
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        #region IAvdeccEntitiesDataStore implementation
        /// <summary>
        /// Maps every available entity id that GetEntity still resolves to the value 0, so each
        /// value is 0 and only key membership carries information; ids that no longer resolve are
        /// logged at debug level and left out.
        /// </summary>
        public Dictionary<ulong, uint> GetEntitiesLastSeenTimes()
        {
            var resultDictionary = new Dictionary<ulong, uint>();


            // AvailableEntityIds and GetEntity are checked separately, so an id can be listed yet
            // have no entity object; those ids are skipped rather than failing the whole map.
            foreach (var availableEntityId in AvailableEntityIds)
                if (GetEntity(availableEntityId) != null)
                    resultDictionary.Add(availableEntityId, 0);
                else 
                    Logger.Debug($"Entity not found id - {availableEntityId}");

            return resultDictionary;

        }

        /// <summary>
        /// Returns null when either the entity or its stored configuration is missing, so callers
        /// cannot tell the two cases apart; no logging happens here, unlike GetTalkerConfiguration.
        /// </summary>
        public IListenerConfiguration? GetListenerConfiguration(ulong entityId)
        {
            IAvdeccEntity? entity = GetEntity(entityId);

            if (entity == null)
                return null;

            EntityConfiguration? entityConfiguration = GetEntityConfiguration(entityId);

            if (entityConfiguration == null)
                return null;

            return entityConfiguration.ListenerConfiguration;
        }

        /// <summary>
        /// Refuses the update, returning false, for unknown entities and for entities that report
        /// no dynamic mapping support; otherwise it hands a setter lambda to SetEntityConfiguration
        /// and reports true without waiting on the outcome of that call.
        /// </summary>
        public bool SetListenerConfiguration(ulong entityId, IListenerConfiguration listenerConfiguration)
        {
            IAvdeccEntity? entity = GetEntity(entityId);

            if (entity == null)
                return false;

            if (entity.DynamicMappingSupported == false)
                return false;

            SetEntityConfiguration(entityId, configuration => configuration.ListenerConfiguration = listenerConfiguration);
            
            return true;
        }

        /// <inheritdoc />
        public ITalkerConfiguration? GetTalkerConfiguration(ulong entityId)
        {
            // Both lookups must succeed; a warning is logged for whichever one fails first before
            // null is returned.
            IAvdeccEntity? entity = GetEntity(entityId);
            if (entity == null)
            {
                Logger.Warn($"Cannot find entity {entityId} in list");
                return null;
            }

            EntityConfiguration? entityConfiguration = GetEntityConfiguration(entityId);
            if (entityConfiguration == null)
            {
                Logger.Warn($"Cannot find entity configuration {entity?.EntityId} in list");
                return null;
            }
            return entityConfiguration.TalkerConfiguration;
        }

        /// <summary>
        /// Collects every connection of every output stream mapping of every known entity into one
        /// flat list, so a connection shared by several mappings appears once per mapping.
        /// </summary>
        public List<IAvdeccConnection> GetAllTalkerConnections()
        {
            var avdeccConnections = new List<IAvdeccConnection>();

            // A null result from GetEntities yields an empty list rather than null.
            var entityIds = GetEntities();
            if (entityIds != null)
            {
                var enumerator = entityIds.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var entity = GetEntity(enumerator.Current);
                    var entityConfiguration = GetEntityConfiguration(enumerator.Current);
                    // Entities missing either the entity object or its configuration are skipped
                    // silently.
                    if (entity != null && entityConfiguration != null)
                    {
                        // Only indexes below MapOutputsCount are read, so OutputStreamMappings is
                        // expected to hold at least that many slots; empty slots (null) are
                        // skipped.
                        for (int i = 0; i < entity.MapOutputsCount; i++)
                        {
                            var talkerConfiguration = entityConfiguration.TalkerConfiguration.OutputStreamMappings[i];
                            if (talkerConfiguration != null)
                            {
                                avdeccConnections.AddRange(talkerConfiguration.Connections);
                            }
                        }
                    }
                }
            }

            return avdeccConnections;
        }

        #endregion

        #region constructors and setup methods
        /// <summary>
        /// The state machine gets this instance as its data store; GetPendingOperationStates and
        /// LoadEntityData both depend on it existing.
        /// </summary>
        public RedundantAvdeccEntitiesController()
        {
            _loadEntityDataStateMachine = new LoadEntityDataStateMachine(Logger, this);
        }

        #endregion constructor

        #region Queries

        /// <summary>
        /// Returns null for a null input; otherwise returns the talker entity ids found in talker
        /// connections that also appear in ids, without duplicates, because Intersect yields
        /// distinct values. Example: talkers from connections A, B, A with ids {A, C} gives [A].
        /// </summary>
        public List<ulong> GetAllExpectedTalkerEntityID(IEnumerable<ulong> ids)
        {
            if (ids is null)
                return null;
            
            var allTalkerConnections = GetAllTalkerConnections();
            return allTalkerConnections
                .Select(x => x.TalkerStreamId.EntityId)
                .Intersect(ids)
                .ToList();
        }

        /// <inheritdoc/>
        public List<IListenerConfiguration> GetAllListenerConfigurations()
        {
            // The list starts empty, so callers get an empty list rather than null when
            // GetEntities returns null.
            var listenerConfigurations = new List<IListenerConfiguration>();

            IEnumerable<ulong>? entities = GetEntities();
            if (entities == null)
            {
                return listenerConfigurations;
            }

            foreach (var entityId in entities)
            {
                // GetListenerConfiguration returns null for missing entities or configurations,
                // and those entries are simply omitted.
                IListenerConfiguration? listenerConfig = GetListenerConfiguration(entityId);
                if (listenerConfig != null)
                {
                    listenerConfigurations.Add(listenerConfig);
                }
            }
            return listenerConfigurations;
        }

        /// <inheritdoc/>
        public ConnectedInterfaces GetClusterAndMapIndexes(ulong listenerEntityId, ulong talkerEntityId, ushort outputStreamIndex, ushort count)
        {
            // Returns a default ConnectedInterfaces when the listener has no configuration or no
            // matching connection, so callers must distinguish "not connected" by the default
            // field values.
            ConnectedInterfaces connectedInterfaces = new ConnectedInterfaces();
            EntityConfiguration? listenerEntityConfig = GetEntityConfiguration(listenerEntityId);
            if (listenerEntityConfig == null)
                return connectedInterfaces;
             
            // Matches connections on both talker entity and talker stream index; the lambda runs
            // lazily inside the foreach below.
            var connections = listenerEntityConfig.ListenerConfiguration.GetAllConnections.Where(x => x.TalkerStreamId.EntityId == talkerEntityId && x.TalkerStreamId.StreamIndex == outputStreamIndex);

            // Each match overwrites every field, so when several connections match, the result
            // describes only the last one enumerated.
            foreach (IAvdeccConnection connection in connections)
            {
                connectedInterfaces.ListenerClusterIndex = connection.ListenerInterface.ClusterIndex;
                connectedInterfaces.ListenerMapIndex = connection.ListenerInterface.MapIndex;
                connectedInterfaces.TalkerMapIndex = connection.TalkerInterface.MapIndex;
                connectedInterfaces.SampleRate = connection.SampleRate;
                // ActiveForClount is read from the listener configuration for the matched listener
                // cluster and map, not from the connection object.
                connectedInterfaces.ActiveForClount = listenerEntityConfig.IfActiveForClount(connection.ListenerInterface.ClusterIndex,connection.ListenerInterface.MapIndex);
            }

            return connectedInterfaces;
        }

        /// <inheritdoc/>
        public bool TryGetAudioClusterDynamicConfigurations(ushort listenerClusterIndex, ushort listenerMapIndex,
            ulong listenerEntityId, out List<(AudioClusterDynamic, ushort)> talkerClustersAndCounts)
        {
            // The out list is created up front, so it is never null even on a false return.
            talkerClustersAndCounts = new List<(AudioClusterDynamic, ushort)>();
            var rv = false;

            // AvailableEntityIds is checked before GetEntity, so an unlisted id fails with its own
            // warning even if an entity object exists.
            if (!AvailableEntityIds.Contains(listenerEntityId))
            {
                Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, cannot find entity ({listenerEntityId}) in AvailableEntityIds list!");
                return false;
            }

            // Both the entity and its configuration are fetched before either is checked; a
            // missing configuration returns false without logging.
            var listenerEntity = GetEntity(listenerEntityId);
            var listenerEntityConfig = GetEntityConfiguration(listenerEntityId);
            if(listenerEntityConfig == null)
            {
                return false;
            }

            var listenerConfig = listenerEntityConfig.ListenerConfiguration;
            if (listenerEntity == null)
            {
                Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, cannot find listener entity or listener configuration for given listenerEntityId ({listenerEntityId})");
                return false;
            }

            // The map index must be below MapInputsCount; the cluster index is bounded only by
            // what the InputStreamMappings indexer accepts.
            if (listenerMapIndex < 0 || listenerMapIndex >= listenerEntity.MapInputsCount)
            {
                Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, invalid listenerMapIndex ({listenerMapIndex}) for listenerEntity.MapInputsCount ({listenerEntity.MapInputsCount})");
                return false;
            }
            
            // The looked-up controller is not used afterwards; the lookup only requires that the
            // listener has an entry in _avdeccControllersDictionary.
            if (_avdeccControllersDictionary.TryGetValue(listenerEntityId, out var listedCon) == false)
            {
                Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, cannot find listenerEntityId ({listenerEntityId}) in _avdeccControllersDictionary");
                return false;
            }
            // InputStreamMappings is indexed map first, then cluster; a null slot means nothing is
            // mapped there and the method fails.
            var listenerInput = listenerConfig.InputStreamMappings[listenerMapIndex, listenerClusterIndex];
            if (listenerInput == null)
            {
                Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, cannot find listenerMapIndex ({listenerMapIndex} and listenerClusterIndex {listenerClusterIndex}) in listenerEntityId inputs ({listenerEntityId})");
                return false;
            }
            foreach (var connection in listenerInput.Connections)
            {
                // A missing talker entity or configuration ends the whole loop (break), keeping
                // pairs already gathered, while a missing talker stream below only skips that
                // connection (continue).
                var talkerEntity = GetEntity(connection.TalkerStreamId.EntityId);
                var talkerEntityConfig = GetEntityConfiguration(connection.TalkerStreamId.EntityId);
                if (talkerEntity == null || talkerEntityConfig == null)
                {
                    Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, cannot find entity and/or entity configuration corresponding to connection.TalkerStreamId.EntityId ({connection.TalkerStreamId.EntityId}) in AvailableEntityIds!");
                    break;
                }

                var talkerStream =
                    talkerEntityConfig.TalkerConfiguration.OutputStreamMappings[connection.TalkerStreamId.StreamIndex];
                if (talkerStream == null)
                {
                    Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, cannot find talker stream config corresponding to connection.TalkerStreamId.StreamIndex ({connection.TalkerStreamId.StreamIndex})");
                    continue;
                }

                // Walks connection.Count consecutive clusters starting at the talker's cluster
                // index, pairing each with the listener cluster at the same offset. Example:
                // talker cluster 2, listener cluster 5, Count 3, ClusterCount 4 gives (talker 2,
                // listener 5) and (talker 3, listener 6); offset 2 reaches talker cluster 4 and is
                // skipped.
                for (ushort index = 0; index < connection.Count; index++)
                {
                    if (connection.TalkerInterface.ClusterIndex + index >= talkerStream.ClusterCount)
                    {
                        Logger.Warn($"{nameof(TryGetAudioClusterDynamicConfigurations)}, index goes outside of talkerStream.ClusterCount ({talkerStream.ClusterCount}) - {connection.TalkerInterface.ClusterIndex + index}");
                        continue;
                    }
                    var talkerInterfaceCluster =
                        talkerStream.ClusterMappings[connection.TalkerInterface.MapIndex, connection.TalkerInterface.ClusterIndex + index];
                    // The result turns true as soon as one pair is added, so a partial result
                    // still reports success.
                    rv = true;
                    talkerClustersAndCounts.Add((talkerInterfaceCluster, (ushort)(connection.ListenerInterface.ClusterIndex + index)));
                }
            }

            return rv;
        }

        /// <summary>
        /// Created empty with the instance and never reassigned, so callers always get the same
        /// list object.
        /// </summary>
        public LinkedList<IAvdeccEntity> RedundantEntities { get; } = new LinkedList<IAvdeccEntity>();

        #endregion
        #region Commands
        //startup
        public void SetGptpDomains(List<ClockDomain> gptpDomains)
        {
            // Forwards to the overload that takes the gPTP domain holder GptpDomainsCrtl as its
            // first argument.
            SetGptpDomains(GptpDomainsCrtl, gptpDomains);
        }

        /// <summary>
        /// Forwards the entity to every controller that GetControllers returns for its id and
        /// reports true whatever those calls do; with no controllers it does nothing.
        /// </summary>
        public bool populateStreamFormats(IAvdeccEntity entity)
        {
            foreach (IAvdeccEntitiesController controller in GetControllers(entity.EntityId))
                controller.populateStreamFormats(entity);

            return true;
        }

        /// <summary>
        /// The whole merge runs under _lockObject so _pendingOperations cannot change while it is
        /// enumerated.
        /// </summary>
        public Dictionary<ulong, ControllerServiceModel.Datastore.PendingOperationState> GetPendingOperationStates()
        {
            lock (_lockObject)
            {
                // Each locally tracked operation counts as Processing; entries from both sources
                // are grouped by key so a key present in both ends up as a single dictionary
                // entry.
                var operationStates = _loadEntityDataStateMachine.GetPendingOperationStates()
                    .Concat(_pendingOperations.Select(op => new KeyValuePair<ulong, ControllerServiceModel.Datastore.PendingOperationState>(op.GetKey(), ControllerServiceModel.Datastore.PendingOperationState.Processing)))
                    .GroupBy(kvp => kvp.Key)
                    .ToDictionary(
                        group => group.Key,
                        group =>
                        {
                            // Precedence per key is Processing, then Pending, then Error, then
                            // Success. Example: a key reported Error by the state machine and also
                            // found in _pendingOperations resolves to Processing.
                            if (group.Any(kvp => kvp.Value == ControllerServiceModel.Datastore.PendingOperationState.Processing))
                            {
                                return ControllerServiceModel.Datastore.PendingOperationState.Processing;
                            }
                            if (group.Any(kvp => kvp.Value == ControllerServiceModel.Datastore.PendingOperationState.Pending))
                            {
                                return ControllerServiceModel.Datastore.PendingOperationState.Pending;
                            }
                            if (group.Any(kvp => kvp.Value == ControllerServiceModel.Datastore.PendingOperationState.Error))
                            {
                                return ControllerServiceModel.Datastore.PendingOperationState.Error;
                            }

                            return ControllerServiceModel.Datastore.PendingOperationState.Success;
                        }
                    );
                return operationStates;
            }
        }

        public IAutomationLayer? GetRootLayerForProtocol(ProtocolType protocol)
        {
            // Chooses the controller with the greatest LastSeen; OrderBy is stable, so among equal
            // LastSeen values the one enumerated last wins. With no controllers the method returns
            // null.
            IAvdeccEntitiesController? targetController = GetControllers().OrderBy(t => t.LastSeen).LastOrDefault();
            if (targetController == null)
                return null;
            var result = targetController.GetRootLayerForProtocol(protocol);
            return result;
        }

        /// <inheritdoc/>
        public bool SetTalkerConfiguration(ulong entityId, ITalkerConfiguration talkerConfiguration, Action? callbackOnError)
        {
            // Same gatekeeping as SetListenerConfiguration, but on DynamicOutputMappingSupported;
            // callbackOnError is passed on to SetEntityConfiguration.
            IAvdeccEntity? entity = GetEntity(entityId);
            if (entity == null)
                return false;

            if (entity.DynamicOutputMappingSupported == false)
                return false;

            SetEntityConfiguration(entityId, configuration => configuration.TalkerConfiguration = talkerConfiguration, callbackOnError);
            return true;
        }

        public bool SetMappingsForTalkerStream(ulong talkerEntityId, ushort streamIndex, IReadOnlyCollection<ChannelMapping> mappings)
        {
            // For an unsigned id this test only rejects 0.
            if(talkerEntityId <= 0)
            {
                Logger.Error($"Invalid entity id {talkerEntityId:X}");
                return false;
            }
            var talkerEntity = GetEntity(talkerEntityId);
            if (talkerEntity == null)
            {
                Logger.Warn($"Cannot find entity {talkerEntityId} in list");
                return false;
            }

            // streamIndex must lie below both MapOutputsCount and the number of TalkerStreams,
            // because it indexes OutputStreamMappings inside the lambda and TalkerStreams just
            // below.
            if(streamIndex >= talkerEntity.MapOutputsCount)
            {
                Logger.Error($"streamIndex {streamIndex} greater than MapOutputsCount {talkerEntity.MapOutputsCount} for entity {talkerEntityId:X}");
                return false;
            }

            if(streamIndex >= talkerEntity.TalkerStreams.Count)
            {
                Logger.Error($"streamIndex {streamIndex} out of range for TalkerStreams in {talkerEntityId:X}");
                return false;
            }

            // The talker stream is read before the lambda so its ClusterCount can size the reset
            // mapping.
            var talkerStream = talkerEntity.TalkerStreams[streamIndex];
            SetEntityConfiguration(talkerEntityId, configuration =>
            {
                // The output is flagged as acquired in the same update that replaces the stream's
                // mappings, so no update carries one change without the other.
                configuration.TalkerConfiguration.OutputAcquired = true;
                configuration.TalkerConfiguration.OutputStreamMappings[streamIndex].Reset(mappings.ToList(), talkerStream.ClusterCount);
            });

            return true;
        }

        public bool SetStreamConnectionForTalker(ulong talkerEntityId, ushort outputStreamIndex,
            IReadOnlyCollection<ChannelMapping> channelMappings,
            IReadOnlyCollection<ulong> listenerEntityIds,
            IDictionary<ushort, StreamOutputDynamicInfo> streamOutputDynamicInfo)
        {
            // A null listener list is treated as empty, so SetConnections is still called.
            listenerEntityIds = listenerEntityIds ?? Array.Empty<ulong>();

            if (talkerEntityId <= 0)
            {
                Logger.Error($"Invalid entity id {talkerEntityId:X}");
                return false;
            }
            IAvdeccEntity talkerEntity = GetEntity(talkerEntityId);
            if (talkerEntity == null)
            {
                Logger.Warn($"Cannot find entity {talkerEntityId} in list");
                return false;
            }

            if (outputStreamIndex >= talkerEntity.MapOutputsCount)
            {
                Logger.Error($"streamIndex {outputStreamIndex} greater than MapOutputsCount {talkerEntity.MapOutputsCount} for entity {talkerEntityId:X}");
                return false;
            }

            // Each listener id becomes a TalkerStreamId that carries that id and the output stream
            // index; when the talker lacks dynamic output mapping support, an empty dictionary
            // replaces streamOutputDynamicInfo.
            SetEntityConfiguration(talkerEntityId, configuration =>
                configuration.TalkerConfiguration.SetConnections(
                    outputStreamIndex,
                    listenerEntityIds.Select(id => new TalkerStreamId
                    {
                        EntityId = id,
                        StreamIndex = outputStreamIndex
                    }).ToList(),
                    channelMappings.ToList(),
                    talkerEntity.DynamicOutputMappingSupported == false ? new Dictionary<ushort, StreamOutputDynamicInfo>() : streamOutputDynamicInfo)
                    );
            return true;
        }

        /// <summary>
        /// Checks that the listener, the talker and the talker stream exist before storing
        /// anything, so a failed call leaves the configuration unchanged.
        /// </summary>
        public bool SetListenerStreamConnection(ulong listenerEntityId, ConnectedInterfaces connectedInterfaces)
        {
            var listenerEntity = GetEntity(listenerEntityId);
            if (listenerEntity == null)
            {
                Logger.Warn($"Cannot find entity {listenerEntityId} in list");
                return false;
            }

            var talkerEntity = GetEntity(connectedInterfaces.TalkerStreamId.EntityId);
            if (talkerEntity == null)
            {
                Logger.Warn($"Cannot find entity {connectedInterfaces.TalkerStreamId.EntityId} in list");
                return false;
            }

            // The talker stream is matched by its Index property, not by position, and a null
            // TalkerStreams collection is treated like a missing stream.
            var talkerStreamConfig = talkerEntity.TalkerStreams?.FirstOrDefault(t => t.Index == connectedInterfaces.TalkerStreamId.StreamIndex);
            if (talkerStreamConfig == null)
            {
                Logger.Warn($"Cannot find talker entity {talkerEntity?.EntityId} stream {connectedInterfaces.TalkerStreamId.StreamIndex} in list");
                return false;
            }

            var conn = new StreamEntityConnection(talkerEntity, connectedInterfaces.TalkerStreamId.StreamIndex, listenerEntity, connectedInterfaces.ListenerClusterIndex, connectedInterfaces.ListenerMapIndex);
            // The connection and the ActiveForClount flag are stored by two separate calls,
            // connection first.
            SetEntityConfiguration(listenerEntityId, configuration => configuration.ListenerConfiguration.SetConnection(listenerEntity, conn, sampleRate: connectedInterfaces.SampleRate));
            SetEntityConfigurationActiveForClount(connectedInterfaces.ListenerClusterIndex, connectedInterfaces.ListenerMapIndex, connectedInterfaces.ActiveForClount, listenerEntityId);
            return true;
        }

        public bool DisconnectListenerStream(ulong entityId)
        {            
            var entity = GetEntity(entityId);
            var entityConfig = GetEntityConfiguration(entityId);
            if (entity == null || entityConfig == null)
            {
                Logger.Warn($"Cannot find listener entity {entityId:X}");
                return false;
            }

            // The connections are copied because the private overload removes them from this same
            // configuration and then iterates the collection it was given.
            List<IAvdeccConnection> entityConnections = new List<IAvdeccConnection>(entityConfig.ListenerConfiguration.GetAllConnections);

            return DisconnectListenerStream(entityId, entityConnections);
        }

        /// <summary>
        /// Disconnects every listener connection one at a time and always returns true, even when
        /// individual talker lookups or talker-side removals fail.
        /// </summary>
        public bool DisconnectListener(ulong entityId)
        {
            var entity = GetEntity(entityId);
            var entityConfig = GetEntityConfiguration(entityId);
            if (entity == null || entityConfig == null)
            {
                Logger.Warn($"Cannot find listener entity {entityId:X}");
                return false;
            }

            Logger.Info($"Disconnection listener {entityId:x}");

            // A snapshot array is iterated because each successful step removes the connection
            // from the live listener configuration.
            var connectionsToDisconnect =
                new List<IAvdeccConnection>(entityConfig.ListenerConfiguration.GetAllConnections)
                .ToArray();
            
            foreach (var connection in connectionsToDisconnect)
            {
                Logger.Debug($"Disconnection listener {entityId:x}");
                var talkerEntity = GetEntity(connection.TalkerStreamId.EntityId);
                if (talkerEntity is null)
                {
                    Logger.Warn($"Cannot find talker entity {connection.TalkerStreamId.EntityId}");
                    continue;
                }

                // The talker side is removed first; the listener side of a connection is removed
                // only when the talker side succeeded, so a failed talker removal leaves both
                // sides in place.
                if (DisconnectTalkerStream(talkerEntity.EntityId, connection))
                {
                    DisconnectListenerStream(entityId, new IAvdeccConnection[] { connection });    
                }
            }

            return true;
        }

        /// <summary>
        /// Brackets the unload with a named pending operation and an entity lock; the order start,
        /// lock, work, unlock, finish lets GetPendingOperationStates report the work while it runs.
        /// </summary>
        public bool UnloadVirtualDevices()
        {
            StartPerformOnLockedPendingOperation(_performUnloadVirtualDevicesOperationName);

            LockEntities();
            // MultipleUnsubscribers is given the per-entity overload below and its result is
            // returned unchanged.
            bool result = MultipleUnsubscribers(UnloadVirtualDevices);

            UnlockEntities();

            FinishPerformOnLockedPendingOperation(_performUnloadVirtualDevicesOperationName);
            return result;
        }

        /// <summary>
        /// Non-virtual entities count as success and are left alone; only virtual ones are removed
        /// from the entity list.
        /// </summary>
        private bool UnloadVirtualDevices(IAvdeccEntity entity)
        {
            if (!entity.IsVirtual)
            {
                Logger.Debug($"Not uninit'ing IAvdeccEntity (id={entity.EntityId:X}) - it wasn't created by us");
                return true;
            }

            Logger.Debug($"Unloading virtual IAvdeccEntity (id={entity.EntityId:X} name={entity.EntityName})");
            RemoveEntity(entity.EntityId);
            return true;
        }

        /// <summary>
        /// Removes the pair built from the connection from the talker configuration and publishes a
        /// TalkerConfiguration delta; fails without change when the entity, its configuration or
        /// its talker configuration is missing.
        /// </summary>
        private bool DisconnectTalkerStream(ulong entityId, IAvdeccConnection connection)
        {
            var entity = GetEntity(entityId);
            var entityConfig = GetEntityConfiguration(entityId);
            if (entity == null || entityConfig == null)
            {
                Logger.Warn($"Cannot find entity {entityId:X}");
                return false;
            }

            Logger.Info($"Disconnection talker {entityId:x}");
            var talkerConfiguration = entityConfig.TalkerConfiguration;
            if (talkerConfiguration == null)
            {
                Logger.Warn($"Cannot find talker entity {entityId}");
                return false;
            }

            talkerConfiguration.RemoveConnections(new ConnectionPair(connection));
            UploadedDataUpdatedForEntityLocked(entityId, DataDelta.TalkerConfiguration);
            return true;
        }

        /// <summary>
        /// Removes the given connections from the listener, publishes a ListenerConfiguration
        /// delta, then for each removed connection marks the listener channel inactive unless
        /// another listener still receives the same talker stream there.
        /// </summary>
        private bool DisconnectListenerStream(ulong entityId, IReadOnlyCollection<IAvdeccConnection> toDisconnect)
        {            
            var entity = GetEntity(entityId);
            var entityConfig = GetEntityConfiguration(entityId);
            if (entity == null || entityConfig == null)
            {
                Logger.Warn($"Cannot find listener entity {entityId:X}");
                return false;
            }

            // This call only logs; toDisconnect is passed on unchanged.
            FilterAndLogListenerConnectionsForDisconnection(entityId, entityConfig, toDisconnect);

            entityConfig.ListenerConfiguration.RemoveConnections(toDisconnect);

            UploadedDataUpdatedForEntityLocked(entityId, DataDelta.ListenerConfiguration);

            foreach (var connection in toDisconnect)
            {
                var talkerEntity = GetEntity(connection.TalkerStreamId.EntityId);
                if (talkerEntity is null)
                {
                    Logger.Warn($"Cannot find talker entity {connection.TalkerStreamId.EntityId}");
                    continue;
                }
                var isTalkerStillConnected = IsTalkerStillConnected(
                    entityId,
                    talkerEntity.EntityId,
                    (ushort)connection.ListenerInterface.MapIndex,
                    (ushort)connection.ListenerInterface.ClusterIndex,
                    (ushort)connection.TalkerStreamId.StreamIndex);
                // Only when no other entity still holds a matching connection is a controller
                // asked to deactivate the channel.
                if (isTalkerStillConnected == false)
                {
                    Logger.Debug($"Marking channel as inactive on Listener {IdFormat(entityId)} from Talker {IdFormat(talkerEntity.EntityId)} for cluster {connection.TalkerInterface} , map {connection.TalkerStreamId}");
                    //Mark the listener as inactive...
                    var controller = GetControllers(entityId).FirstOrDefault();
                    if (controller != null)
                    {
                        // A missing or non-numeric clock source leaves freq at 0 before it is
                        // converted to a ClockSourceFreq.
                        int.TryParse(entity.CurrentClockSource?.Value, out int freq);
                        ClockSourceFreq frequency = ConfigurationHelper.GetFrequencyFromRate(freq);
                        // Only the first controller for the listener is asked; a false result is
                        // logged and the method still returns true.
                        bool setInActive = controller.MarkInactive((ushort)connection.ListenerInterface.MapIndex, (ushort)connection.ListenerInterface.ClusterIndex, frequency);
                        if(setInActive == false)
                        {
                            Logger.Error($"Failed to mark channel inactive for listener {IdFormat(entityId)}");
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Runs only for batches of more than one connection, and logs every connection in the
        /// batch each time a connection's existing listener-interface match differs, by reference,
        /// from the batch's first element.
        /// </summary>
        private void FilterAndLogListenerConnectionsForDisconnection(ulong entityId, EntityConfiguration entityConfig, IReadOnlyCollection<IAvdeccConnection> toDisconnect)
        {
            //Detect attempts to disconnect multiple listeners at the same time. This is not supported.
            if (toDisconnect.Count > 1)
            {
                foreach (var connection in toDisconnect)
                {
                    var existingConnection = FindListenerStreamConnectionForListenerSingleInterface(entityId, connection.ListenerInterface);
                    if (existingConnection != toDisconnect.First())
                    {
                        var logMessage = new System.Text.StringBuilder("Cannot disconnect multiple listeners at the same time\r\n");
                        foreach (var con in toDisconnect)
                        {
                            logMessage.AppendLine(ListenerToStringForLogging(con, entityConfig?.ListenerConfiguration?.ListenerStreamConfigurations));
                        }
                        logMessage.AppendLine($"Existing: {ListenerToStringForLogging(existingConnection, entityConfig?.ListenerConfiguration?.ListenerStreamConfigurations)}");

                        Logger.Warn(logMessage.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Scans every entity except the listener being disconnected and returns true at the first
        /// one whose listener configuration has connections for the given map, cluster, talker and
        /// stream index; a null entity list or no match returns false.
        /// </summary>
        protected bool IsTalkerStillConnected(ulong listnerEntityId, ulong talkerEntityId, ushort mapIndex, ushort clusterIndex, ushort index)
        {
            var entityIds = GetEntities();
            if (entityIds == null)
            {
                return false;
            }

            foreach (var entityId in entityIds)
            {
                var entity = GetEntity(entityId);
                var entityConfig = GetEntityConfiguration(entityId);
                // Entities without an object or a configuration cannot hold connections and are
                // skipped.
                if (entity == null || entityConfig == null)
                {
                    continue;
                }

                if (entityId != listnerEntityId)
                {
                    var conf = entityConfig.ListenerConfiguration;

                    var otherConnections = conf?.GetConnections(mapIndex, clusterIndex, talkerEntityId, index);

                    if (otherConnections != null && otherConnections.Any())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Replaces the listener configuration with a fresh one initialised for the entity, writing
        /// the field directly instead of using SetEntityConfiguration or publishing a delta.
        /// </summary>
        public bool DisconnectListenerWithoutPublishingEvents(ulong entityId)
        {
            var entity = GetEntity(entityId);
            var entityConfig = GetEntityConfiguration(entityId);
            if (entity == null || entityConfig == null)
            {
                return false;
            }

            IListenerConfiguration listenerConfig = new ListenerConfiguration();
            listenerConfig.EnsureListenerStreamConfigurationsInitialized(entity);

            entityConfig.ListenerConfiguration = listenerConfig;

            return true;
        }
        /// <summary>
        /// Talker counterpart of the method above: a freshly initialised talker configuration
        /// replaces the old one with no change notification.
        /// </summary>
        public bool DisconnectTalkerWithoutPublishingEvents(ulong entityId)
        {
            var entity = GetEntity(entityId);
            var entityConfig = GetEntityConfiguration(entityId);
            if (entity == null || entityConfig == null)
            {
                return false;
            }

            ITalkerConfiguration talkerConfiguration = new TalkerConfiguration();
            talkerConfiguration.EnsureOutputsConfigInitialized(entity);
            
            entityConfig.TalkerConfiguration = talkerConfiguration;

            return true;
        }
        #endregion

        #region pending operations

        /// <summary>
        /// executing control commands on a locked virtual entity have to be postponed
        /// </summary>
        public bool PerformOnLocked(ulong id, bool pendingOperationOngoing, Action action)
        {
            // Always returns true; whether the action ran now or was deferred is not reported.
            ExecuteOperationWithEntityLockOrAddToPendingOperation(id, pendingOperationOngoing, action);
            return true;
        }

        public bool PerformOnLocked(IEnumerable<ulong> ids, bool pendingOperationOngoing, Action action)
        {
            // The pending operation is keyed by a comma-separated list of the ids in hexadecimal,
            // for example "0x1A, 0x2B".
            StartPerformOnLockedPendingOperation(string.Join(", ", ids.Select(i => $"0x{i:X}")));

            PostponeActionsUntilEntitiesAreNotLocked(ids, action);

            FinishPerformOnLockedPendingOperation(string.Join(", ", ids.Select(i => $"0x{i:X}")));

            return true;
        }

        /// <summary>
        /// Tries LockEntity on each id in order; at the first id that yields a controller the
        /// action is deferred to that entity's unlock and the loop stops, so the action runs once,
        /// either deferred or, when no id yields a controller, immediately.
        /// </summary>
        private void PostponeActionsUntilEntitiesAreNotLocked(IEnumerable<ulong> entityIds, Action action)
        {
            foreach (ulong entityId in entityIds)
            {
                IAvdeccEntitiesController? controllerIsLocked = LockEntity(entityId);

                if (controllerIsLocked != null)
                {
                    ExecuteOrAddToPendingOperationWhenEntityUnlocked(entityId, action);
                    return;
                }
            }

            action();
        }

        /// <summary>
        /// When pendingOperationOngoing is true the caller already tracks the operation, so no
        /// second start and finish entry is added for this id.
        /// </summary>
        private void ExecuteOperationWithEntityLockOrAddToPendingOperation(ulong entityId, bool pendingOperationOngoing, Action action)
        {
            if (pendingOperationOngoing == false) 
                StartPerformOnLockedPendingOperation(entityId);
            
            IAvdeccEntitiesController? controllerIsLocked = LockEntity(entityId);
            if (controllerIsLocked != null)
            {
                ExecuteOrAddToPendingOperationWhenEntityUnlocked(entityId, action);
            }
            else
            {
                action();
            }

            if (pendingOperationOngoing == false) 
                FinishPerformOnLockedPendingOperation(entityId);
        }

        /// <summary>
        /// Additions happen under _lockObject because GetPendingOperationStates enumerates
        /// _pendingOperations under the same lock.
        /// </summary>
        private void StartPerformOnLockedPendingOperation(ulong entityId)
        {
            var pendingOperation = new EntityPendingOperation(entityId);
            lock (_lockObject)
            {
                _pendingOperations.Add(pendingOperation);
            }
        }


        private void StartPerformOnLockedPendingOperation(string entitiesIdList)
        {
            var pendingOperation = new EntityPendingOperation(entitiesIdList);
            lock (_lockObject)
            {
                _pendingOperations.Add(pendingOperation);
            }
        }

        private void FinishPerformOnLockedPendingOperation(ulong entityId)
        {
            // A new EntityPendingOperation for the same id is handed to Remove to take out the
            // entry that the start call added.
            var pendingOperation = new EntityPendingOperation(entityId);
            lock (_lockObject)
            {
                _pendingOperations.Remove(pendingOperation);
            }
        }


        public void FinishPerformOnLockedPendingOperation(string entitiesIdList)
        {
            // Holding _lockObject keeps this removal from interleaving with the enumeration in
            // GetPendingOperationStates.
            lock (_lockObject)
            {
                //While the entity list is really a string, the pending operations use a ulong
                //Just find the first pending operation 
                var pendingOperation = _pendingOperations.FirstOrDefault();
                if(pendingOperation != null)
                {
                    _pendingOperations.Remove(pendingOperation);
                }
            }
        }


        #endregion

        /// <summary>
        /// when a endpoint gets online we have to preinitialize most of the entity values
        /// </summary>
        public void UploadedDataUpdated(ulong entityId)
        {
            // The whole-entity delta is first published through
            // UploadedDataUpdatedForEntityLocked, then the same delta is passed to the state
            // machine to reload entity data.
            DataDelta dataDelta = DataDelta.EntireEntity;
            UploadedDataUpdatedForEntityLocked(entityId, dataDelta);
            LoadEntityData(entityId, dataDelta);
        }

        /// <summary>
        /// The state machine receives every controller currently serving the entity together with
        /// the requested delta, and its result is returned as is.
        /// </summary>
        public bool LoadEntityData(ulong entityId, DataDelta dataDelta) => _loadEntityDataStateMachine.LoadEntityData(entityId, GetControllers(entityId), dataDelta);

        private void ExecuteOrAddToPendingOperationWhenEntityUnlocked(ulong entityId, Action action)
        {
            // The observer is registered with a null pending operation under the shared observer
            // name, so the action is tied only to the entity id.
            EntityPendingOperation? entityPendingOperation = null;
            _entityLockObservers.AddObserver(entityId, _performOnLockedPendingOperationName, entityPendingOperation, action);
        }

        private void setName(ulong entityId, string name)
        {
#pragma warning disable CS0618
            // The warning suppression covers the obsolete members used in this block; an unknown
            // entity id makes the method return without doing anything.
            IAvdeccEntity? sourceEntity = GetEntity(entityId);
            if (sourceEntity == null)
                return;

            // For each discovered instance, the local entity name is updated before the controller
            // is told the new name.
            PerformActionForDiscoveredEntity(entityId, (controller, e) =>
            {
                e.EntityName.Name = name;
                controller.SetEntityName(entityId, name);
            });
#pragma warning restore CS0618
        }
    }
}
