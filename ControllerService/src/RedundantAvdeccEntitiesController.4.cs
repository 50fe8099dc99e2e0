using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using Sentry;
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        #region Constructor/Private Fields

        /// <summary>
        /// Initializes a new instance of the <see cref="RedundantAvdeccEntitiesController"/> class.
        /// </summary>
        public RedundantAvdeccEntitiesController(
            IAudioClusterDataStore audioClusterDataStore,
            IAutomationLayer automationLayer,
            IAvdeccStreamInfoDataStore avdeccStreamInfoDataStore,
            INetworkInterfacesDataStore networkInterfacesDataStore,
            IFeatureFlagsService featureFlagsService,
            List<IAvdeccEntitiesController> controllers)
        {
            _logger = LogManager.GetCurrentClassLogger();
            _audioClusterDataStore = audioClusterDataStore;
            _automationLayer = automationLayer;
            _controllers = controllers;
            _loadEntityDataStateMachine = new LoadEntityDataStateMachine(audioClusterDataStore, avdeccStreamInfoDataStore, networkInterfacesDataStore, featureFlagsService);

            // Subscribe to all events
            foreach (var controller in _controllers)
            {
                // Every controller feeds the same handlers, so any controller can raise the merged
                // events.
                controller.EntityDiscovered += OnEntityDiscovered;
                controller.EntityUpdated += OnEntityUpdated;
                controller.EntityOffline += OnEntityOffline;
                controller.RemoteControllerOnline += OnRemoteControllerOnline;
                controller.RemoteControllerOffline += OnRemoteControllerOffline;
            }
        }

        #endregion

        public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOnline
        {
            add => rs += value;
            remove => rs -= value;
        }

        /// <summary>
        /// Forwards the RemoteControllerOnline event from any controller regardless of entity id
        /// </summary>
        private void OnRemoteControllerOnline(object? sender, AvdeccControllerEventArgs e)
            => rs?.Invoke(this, e);

        private void OnRemoteControllerOffline(object? sender, AvdeccControllerEventArgs e)
            => _remoteControllerOffline?.Invoke(this, e);

        /// <summary>
        /// Forwards the EntityUpdated event from any controller given that the entity hasn't been locked
        /// </summary>
        private void OnEntityUpdated(object? sender, EntityUpdatedEventArgs e)
        {
            var controller = sender as IAvdeccEntitiesController;

            // Events for an entity rejected by the lock check are not forwarded; the forwarded
            // sender is the original controller, not this object.
            if (!HandleLockingControllerEntityIdValue(e.Entity))
                return;

            _entityUpdated?.Invoke(controller, e);
        }

        /// <summary>
        /// Retains only those discovered entities that match the entity ids in <paramref name="entityIds"/>
        /// </summary>
        public void FilterDiscoveredEntitiesByEntityId(IEnumerable<ulong> entityIds)
        {
            var idsAsHs = entityIds.ToHashSet();

            foreach (var controller in _controllers)
            {
                // ToList takes the ids to remove first, because ProcessOfflineEntity may change
                // DiscoveredEntityIds during the loop.
                var toRemove = controller.DiscoveredEntityIds.Where(entityId => !idsAsHs.Contains(entityId)).ToList();
                foreach (var entityId in toRemove)
                {
                    controller.ProcessOfflineEntity(entityId);
                }
            }
        }

        /// <summary>
        /// Distributes the event across all controllers.
        /// </summary>
        public void QueryAllDynamicMappings()
        {
            foreach (var controller in _controllers)
            {
                controller.QueryAllDynamicMappings();
            }
        }

        /// <summary>
        /// Retains only those preload entities that match the entity ids in <paramref name="entityIds"/>
        /// </summary>
        public void FilterPreloadedEntitiesByEntityId(IEnumerable<ulong> entityIds)
        {
            var idsAsHs = entityIds.ToHashSet();
            // The ids are copied into a list before removal so the preload set is not changed
            // while it is being read.
            var toRemove = _loadEntityDataStateMachine.PreloadedEntityIds.Where(entityId => !idsAsHs.Contains(entityId)).ToList();
            foreach (var id in toRemove)
            {
                _loadEntityDataStateMachine.RemovePreloadEntity(id);
            }
        }

        /// <summary>
        /// Forwards the EntityOffline event from any controller given that the entity hasn't been locked
        /// </summary>
        private void OnEntityOffline(object? sender, EntityOfflineEventArgs e)
        {
            var controller = sender as IAvdeccEntitiesController;

            if (!HandleLockingControllerEntityIdValue(e.Entity))
                return;

            _entityOffline?.Invoke(controller, e);
        }

        /// <summary>
        /// Forwards the EntityDiscovered event from any controller given that the entity hasn't been locked
        /// </summary>
        private void OnEntityDiscovered(object? sender, IAvdeccEntity e)
        {
            var controller = sender as IAvdeccEntitiesController;

            if (!HandleLockingControllerEntityIdValue(e))
                return;

            _entityDiscovered?.Invoke(controller, e);
        }

        #region IRedundantAvdeccEntitiesController Members

        /// <summary>
        /// Retains only those discovered entities that are not in <paramref name="entityIds"/>
        /// </summary>
        public void FilterDiscoveredEntitiesByNotEntityId(IEnumerable<ulong> entityIds)
        {
            HashSet<ulong> idsAsHs = entityIds.ToHashSet();

            foreach (IAvdeccEntitiesController controller in _controllers)
            {
                // Opposite of FilterDiscoveredEntitiesByEntityId: ids found in the given set are
                // removed and all others are kept.
                List<ulong> toRemove = controller.DiscoveredEntityIds.Where(entityId => idsAsHs.Contains(entityId)).ToList();

                foreach (ulong entityId in toRemove)
                    controller.ProcessOfflineEntity(entityId);
            }
        }

        /// <summary>
        /// Retains only those preload entities that are not in <paramref name="entityIds"/>
        /// </summary>
        public void FilterPreloadedEntitiesByNotEntityId(IEnumerable<ulong> entityIds)
        {
            var idsAsHs = entityIds.ToHashSet();
            var toRemove = _loadEntityDataStateMachine.PreloadedEntityIds.Where(entityId => idsAsHs.Contains(entityId)).ToList();

            foreach (var id in toRemove)
                _loadEntityDataStateMachine.RemovePreloadEntity(id);
        }

        /// <summary>
        /// Only the handlers added in the constructor are removed; the controllers themselves are
        /// not disposed.
        /// </summary>
        public ValueTask DisposeAsync()
        {
            foreach (var controller in _controllers)
            {
                controller.EntityDiscovered -= OnEntityDiscovered;
                controller.EntityUpdated -= OnEntityUpdated;
                controller.EntityOffline -= OnEntityOffline;
                controller.RemoteControllerOnline -= OnRemoteControllerOnline;
                controller.RemoteControllerOffline -= OnRemoteControllerOffline;
            }

            return ValueTask.CompletedTask;
        }

        public void GetDynamicMappingConfigForStreamOutput(ulong entityId, ushort streamIndex, ulong streamFormat)
        {
            PerformActionForDiscoveredEntity(entityId, (controller, e) => controller.GetDynamicMappingConfigForStreamOutput(e.EntityId, streamIndex, streamFormat));
        }

        /// <summary>
        /// Join on list of all discovered entities
        /// </summary>
        /// <param name="filterDuplicatedEntityIdsForActiveTasks">
        /// Removes duplicate entity id occurences from active tasks list.
        /// </param>
        /// <remarks>
        /// Results may not be in a defined or consistent order.
        /// </remarks>
        public IEnumerable<IAvdeccEntity> GetEntities(bool filterDuplicatedEntityIdsForActiveTasks = false)
        {
            List<IAvdeccEntity> entities = new();
            HashSet<ulong> addedEntityIds = new();

            foreach (IAvdeccEntitiesController o in _controllers)
            {
                // Controllers without the Active flag are left out, so their entities never appear
                // even when no other controller has them.
                if (!o.State.HasFlag(ControllerState.Active))
                    continue;

                IEnumerable<IAvdeccEntity> newEntities = o.Entities;

                if (filterDuplicatedEntityIdsForActiveTasks)
                {
                    // ToList evaluates the filter here, before addedEntityIds is updated; a
                    // deferred query would check against the grown set and drop every entity.
                    newEntities = newEntities.Where(x => !addedEntityIds.Contains(x.EntityId)).ToList();
                    addedEntityIds.UnionWith(newEntities.Select(x => x.EntityId));
                }

                entities.AddRange(newEntities);
            }

            return entities;
        }

        /// <summary>
        /// Join on list by streams belonging to that entity, regardless of whether
        /// the should be redundant or not.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IAvdeccConnection> GetConnectionsForEntity(ulong entityId)
        {
            List<IAvdeccConnection> connections = new();
            HashSet<Guid> addedConnectionIds = new();

            foreach (var controller in _controllers)
            {
                IEnumerable<IAvdeccConnection> newConnections = controller.GetConnectionsForEntity(entityId);

                // Connections are deduplicated by ConnectionId across all controllers, and the
                // first controller to report a connection wins; ToList again makes the filter run
                // before the set grows.
                newConnections = newConnections.Where(o => !addedConnectionIds.Contains(o.ConnectionId)).ToList();
                addedConnectionIds.UnionWith(newConnections.Select(o => o.ConnectionId));

                connections.AddRange(newConnections);
            }

            return connections;
        }

        /// <summary>
        /// Gets the audio map of the talker entity from the controller that discovered it.
        /// </summary>
        public List<DynamicMapping> GetAudioMap(ulong talkerEntityId, uint getAudioMapFlags, [AllowNull] List<DynamicMapping>? dynamicAudioMap = default)
        {
            List<DynamicMapping> audioMapList = new();

            if (dynamicAudioMap != null)
                audioMapList = dynamicAudioMap;

            // The map found so far is passed into the controller and replaced by its result; if no
            // controller has discovered the talker, the default controller gets the default
            // entity.
            PerformActionForDiscoveredEntity(talkerEntityId, (controller, e) => audioMapList = controller.GetAudioMap(e.EntityId, getAudioMapFlags, audioMapList));

            return audioMapList;
        }

        public bool IgnoreDynamicMapping { get; set; }

        /// <summary>
        /// Begin preloading the entity from the automation layer, together with
        /// the entities associated with it.
        /// </summary>
        public void StartPreloadEntity(string id, Dictionary<ulong, ulong> entityAssociations)
        {
            // The id's own preload result is the base; each associated entity id not already in it
            // is loaded on its own and added under that id.
            var preloadedEntities = _automationLayer.PreloadEntities(id).PreloadedEntities.ToDictionary();

            foreach (var entityId in entityAssociations.Values)
            {
                if (preloadedEntities.ContainsKey(entityId))
                    continue;

                // The indexer throws KeyNotFoundException if the automation layer's answer for
                // this id does not contain the id itself.
                preloadedEntities[entityId] = _automationLayer.PreloadEntities(entityId.ToString()).PreloadedEntities[entityId];
            }

            // The whole dictionary is replaced, so earlier preloaded entities not in this result
            // are dropped.
            _loadEntityDataStateMachine.PreloadedEntities = preloadedEntities;
        }

        /// <summary>
        /// Applies the reset preload entity data to each of the given entities.
        /// </summary>
        public void ResetPreloadEntityData(IEnumerable<ulong> entityIds, ResetPreloadEntityDataOptions options)
        {
            foreach (var entityId in entityIds)
            {
                // A single unknown id throws, and ids earlier in the sequence have already had
                // reset data applied.
                var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
                _loadEntityDataStateMachine.ApplyEntityData(entityId, PreloadEntityDataFactory.GetResetPreloadEntityData(entity, options, _audioClusterDataStore, null));
            }
        }

        private EventHandler<AvdeccControllerEventArgs>? _remoteControllerOffline;
        public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOffline
        {
            add => _remoteControllerOffline += value;
            remove => _remoteControllerOffline -= value;
        }

        #endregion

        #region IAvdeccControllerDataStore Implementation

        private EventHandler<IAvdeccEntity>? _entityDiscovered;
        public event EventHandler<IAvdeccEntity>? EntityDiscovered
        {
            add => _entityDiscovered += value;
            remove => _entityDiscovered -= value;
        }

        private EventHandler<EntityUpdatedEventArgs>? _entityUpdated;
        public event EventHandler<EntityUpdatedEventArgs>? EntityUpdated
        {
            add => _entityUpdated += value;
            remove => _entityUpdated -= value;
        }

        private EventHandler<EntityOfflineEventArgs>? _entityOffline;
        public event EventHandler<EntityOfflineEventArgs>? EntityOffline
        {
            add => _entityOffline += value;
            remove => _entityOffline -= value;
        }

        /// <summary>
        /// Invokes the passed-in action for the matching controller and entity.
        /// If no matching entity can be found, a default controller and null entity will be passed to the action.
        /// </summary>
        private void PerformActionForDiscoveredEntity(ulong entityId, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
        {
            // Controllers are searched in list order and only the first that has discovered the
            // entity runs the action; the rest are never called.
            foreach (var controller in _controllers)
            {
                var entity = controller.GetDiscoveredEntity(entityId);

                if (entity is not null)
                {
                    action(controller, entity);
                    return;
                }
            }

            // If we got here then the entity doesn't match in either controller we'll expose the application to a default controller we won't be able to tell the difference
            // but thats unlikely to cause problems.
            action(Controller, DefaultEntityProvider.DefaultEntity);
        }

        /// <summary>
        /// Updates all of the state values on all of these controllers to perform a test using a specific entity id
        /// </summary>
        /// <param name="delay"></param>
        /// <param name="controllerStates"></param>
        /// <returns></returns>
        public KeyValuePair<string, IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<PrimaryStatePath, IEnumerable<KeyValuePair<int, (SubstituteCondition, long, long)>>>>>>>? SetTestEnvironment(
            string entityId,
            TimeSpan? delay,
            IEnumerable<KeyValuePair<string, KeyValuePair<string, IEnumerable<KeyValuePair<PrimaryStatePath, IEnumerable<KeyValuePair<int, KeyValuePair<SubstituteCondition, TimeSpan>>>>>>>>? controllerStates)
        {
            KeyValuePair<string, IEnumerable<KeyValuePair<string, IEnumerable<KeyValuePair<PrimaryStatePath, IEnumerable<KeyValuePair<int, (SubstituteCondition, long, long)>>>>>>>? response = null;
            foreach (var controller in _controllers)
            {
                var result = controller.SetTestEnvironment(entityId, delay, controllerStates);
                // The first non-null result in list order is returned, but SetTestEnvironment is
                // still called on every controller.
                if (result is not null && response is null)
                {
                    response = result;
                }
            }
            return response;
        }

        /// <summary>
        /// Offline entities with missing heartbeats, given all controllers agree its offline and the grace periods from both redundant controllers have expired
        /// </summary>
        public void PingForEntities()
        {
            // Controllers report heartbeat timeouts separately, so the events are first merged per
            // entity id; an entity is only taken offline once the whole set agrees.
            var eventsPerEntity = new Dictionary<ulong, List<IController.ProcessOfflineEntityEvent>>();

            // This is slightly clunky, but we need to gather a list of all offline entities across all controllers,
            // so we add all of each types events into their own list, and then we rezip into one single list.
            foreach (var controller in _controllers)
            {
                var events = controller.PingForEntities();

                foreach (var (entityId, entityEvents) in events)
                {
                    if (!eventsPerEntity.ContainsKey(entityId))
                        eventsPerEntity[entityId] = new();

                    eventsPerEntity[entityId].AddRange(entityEvents);
                }
            }

            foreach (var (entityId, events) in eventsPerEntity)
            {
                // An entity with an empty event list is skipped, so it is never taken offline on
                // that basis.
                if (events.Count == 0)
                    continue;

                // The longest timeout from any controller is the grace period; for example,
                // timeouts of 2000 and 5000 ticks give 5000, so each event must be older than 5000
                // ms.
                var endTickDelay = events.Select(o => o.Timeout).Max();

                // Every event must have passed the longest timeout, measured against
                // Environment.TickCount64; one recent event from either controller keeps the
                // entity online for another round.
                if (!events.All(event_ => Environment.TickCount64 - event_.Timestamp > endTickDelay))
                    continue;

                // Only controllers that still list the entity as discovered are told to process it
                // as offline.
                foreach (var controller in _controllers.Where(controller => controller.DiscoveredEntityIds.Contains(entityId)))
                    controller.ProcessOfflineEntity(entityId);
            }
        }

        /// <summary>
        /// Resets the device configuration in the given device controller
        /// </summary>
        /// <param name="entityId">The entity ID of the controller to reset the device configuration</param>
        public void ResetDeviceConfiguration(ulong entityId)
        {
            // The state machine is reset before the controllers so that none of them run against
            // old preload state.
            _loadEntityDataStateMachine.Reset();
            foreach (var controller in _controllers)
                controller.ResetDeviceConfiguration(entityId);
        }

        /// <summary>
        /// Restores the device power later in the given controller
        /// </summary>
        public void RestoreDevicePowerState(ulong controllerEntityId) => _controllers.ForEach(controller => controller.RestoreDevicePowerState(controllerEntityId));

        /// <summary>
        /// Updates the power state in the given controller
        /// </summary>
        public void UpdateDevicePowerState(ulong controllerEntityId, IAutomationEntityPowerState state)
            => _controllers.ForEach(controller => controller.UpdateDevicePowerState(controllerEntityId, state));

        /// <summary>
        /// Configures the entities based on the preloaded entity state
        /// </summary>
        /// <param name="flags">The flags detecting the status of retrieved device config</param>
        public void ConfigureEntities(ConfigureEntitiesFlags flags) => _controllers.ForEach(controller => controller.ConfigureEntities(flags));

        /// <summary>
        /// Updates the basic configuration (i.e. name) based on the preloaded entity state
        /// </summary>
        public void ConfigureEntitiesBasicConfig() => _controllers.ForEach(controller => controller.ConfigureEntitiesBasicConfig());

        #region Device State

        /// <summary>
        /// Apply the state on both the primary and alternate controllers so that there aren't any inconsistencies
        /// when the command is re-tried
        /// </summary>
        public async Task<bool> SetDeviceState(ulong controllerEntityId, string state, byte queryFlags, byte preEnableStatus)
        {
            var response = false;
            foreach (var controller in _controllers)
            {
                // Every controller is awaited in order, even after one succeeds, so both end up
                // with the same state; the result is true when at least one succeeded.
                response |= await controller.SetDeviceState(controllerEntityId, state, queryFlags, preEnableStatus);
            }
            return response;
        }

        /// <summary>
        /// Gets the pre-load-state that was configured.
        /// </summary>
        /// <param name="controllerEntityId"></param>
        /// <returns></returns>
        public (bool?, string, string) GetStateAfterPreload(ulong controllerEntityId)
            => _loadEntityDataStateMachine.PreloadedEntityState;

        #endregion

        /// <summary>
        /// Gets the journal event prong overrides for a given entity id.
        /// </summary>
        public IReadOnlyDictionary<string, object>? GetJournalEventProngOverrides(ulong entityId)
        {
            // The first controller in list order that returns overrides wins; null means no
            // controller had any.
            foreach (var controller in _controllers)
            {
                var overrides = controller.GetJournalEventProngOverrides(entityId);

                if (overrides is null)
                    continue;

                return overrides;
            }

            return null;
        }

        public string GetTransportCorrelationDeviceId(ulong entityId)
        {
            // Adapter names of all controllers that have discovered the entity are joined with no
            // separator; none gives an empty string.
            var deviceId = "";

            foreach (var controller in _controllers)
            {
                IAvdeccEntity? discoveredEntity = controller.GetDiscoveredEntity(entityId);
                if (discoveredEntity != null)
                    deviceId += $"{controller.AdapterName}";
            }
            return deviceId;
        }

        #endregion

        #region TryConnect API calls

        public bool ConfigureRedundantStreamInput(ulong controllerEntityId, [AllowNull] ulong talkerEntityId, ushort clusterIndex, ushort clusterChannel,
            ushort streamIndex, ushort numberOfChannels, List<ushort> audioMapIndexesList, ulong streamInputPropertiesFlags)
        {
            int index = 0;
            // The array length comes from numberOfChannels and not from the list, so a list with
            // more entries than numberOfChannels throws IndexOutOfRangeException; slots with no
            // entry stay 0.
            var indexesArray = new uint[numberOfChannels];

            foreach (var index16 in audioMapIndexesList)
            {
                indexesArray[index] = index16;
                ++index;
            }

            // Only Controller is called, not every controller in the list.
            return Controller.ConfigureRedundantStreamInput(controllerEntityId, talkerEntityId, clusterIndex, clusterChannel, streamIndex, numberOfChannels, indexesArray,
                streamInputPropertiesFlags);
        }

        /// <summary>
        /// Bind a UDP port to the avdecc stack.
        /// </summary>
        /// <remarks>This method must be called before connecting, but you probably don't need to call it manually.</remarks>
        public void StartPackets() => _controllers.ForEach(controller => controller.StartPackets());

        private static ReadOnlySpan<byte> MilanSiahGUID =>
            new[] {
                        (byte)0x91, (byte)0xE0, (byte)0xF0, (byte)0x01,
                        (byte)0x00, (byte)0x00
                   };

        /// <summary>
        /// Determine whether the supplied responding IEEE802.3 MAC address is equal to our SiAH GUID or not.
        /// </summary>
        /// <param name="res"></param>
        /// <returns></returns>
        private static bool IsSlotInUSByInformationOfMac(Span<byte> res)
        {
            // Only a six-byte value can match; any other length returns false without comparing
            // bytes.
            if (res.Length != 6) return false;

            return MilanSiahGUID.SequenceEqual(res);
        }

        #region Montior API calls

        /// <summary>
        /// Tries to workaround the Listener from grabbing VLAN TAG V2 and setting it on its primary stream input and also RedundantStreamInput objects.
        /// In addition to that since Milan DS7.7 the primary stream input objects are going to have onwire flags mismatch with redundant ones.
        /// Therefore to ignore VLAN TAGs this method is used.
        /// </summary>
        /// <param name="entity">IAvdeccEntity to workaround </param>
        /// <param name="talkerGID">Talker Unit GID to be used on ACMP talker GET stream info reply</param>
        /// <param name="talkerUID">Talker Unit UID to be used on ACMP talker GET stream info reply</param>
        /// <param name="talkerDestmac">Talker DestinationMAC to be used on ACMP talker GET stream info reply</param>
        /// <param name="talkerStreamId">Talker streamId to be used on ACMP talker GET stream info reply</param>
        /// <param name="srpVlanId">SRP Vlan ID to be used on ACMP talker GET stream info reply</param>
        private void GetMonitorConnection(IAvdeccEntity entity, ulong talkerGID, ushort talkerUID, Span<byte> talkerDestmac, ulong talkerStreamId, ushort srpVlanId)
        {
            IAvdeccConnection? connection = GetConnectionsForEntity(entity.EntityId).FirstOrDefault();
            if (connection is not null)
            {
                connection.TalkerGID = talkerGID;
                connection.TalkerUID = talkerUID;
                talkerDestmac.CopyTo(connection.TalkerDestmac);
                connection.TalkerStreamId = talkerStreamId;
                connection.SrpVlanId = srpVlanId;
            }
        }

        /// <summary>
        /// Invoked when any controller receives a PDU on its PacketListener thread
        /// </summary>
        public void PacketsHandleEvent()
        {
            foreach (var controller in _controllers)
            {
                controller.HandlePacketThreadEvent();
            }
        }

        #endregion

        #endregion

        #region LoadEntityDataStateMachine
        /// <summary>
        /// Starts the FSM for loading all of the entity data from the pre-load step.
        /// </summary>
        public void SetEntityData() => _loadEntityDataStateMachine.Begin(0);
        #endregion
        #region Milan Requirements

        /// <summary>
        /// Returns a snapshot of Milan connections between talkers and listeners,
        /// given the output stream's entity ID and stream index.
        /// </summary>
        /// <param name="entityId">The output stream's entity ID; this entity must have an enabled Milan controller</param>
        /// <param name="streamIndex">The index of that stream on the entity given by entity ID</param>
        public IEnumerable<ulong> GetUnsolicitedResponderIdOutputConnections(ulong entityId, ushort streamIndex)
        {
            // Listener ids from all controllers are merged in a set, so a listener seen by both
            // appears once.
            HashSet<ulong> listenerEntityIds = new();
            (_, string state, _) = GetStateAfterPreload(entityId);

            // It is possible to be sending a stream in the PRIMARY path but not actually connected to anything yet, so just return an empty list since talker is not connected on primary at the point it is trying to register stream in controller datastore
            if (state != PreloadEntityState.Operational)
                return listenerEntityIds;

            foreach (var controller in _controllers)
                listenerEntityIds.UnionWith(controller.GetUnsolicitedResponderIdOutputConnections(entityId, streamIndex));

            return listenerEntityIds;
        }

        /// <summary>
        /// Checks why the stream input cannot establiash a connection
        /// </summary>
        /// <returns></returns>
        public StreamInputNoMatchReason GetNoMatchReason(ulong listenerEntityId, ushort streamIndex)
        {
            // Only the first controller's reason is returned; the query is lazy, so the other
            // controllers are never asked.
            IEnumerable<StreamInputNoMatchReason> choices = _controllers.Select(o => o.GetNoMatchReason(listenerEntityId, streamIndex));
            Debug.Assert(choices.Any(), "All controllers should return a non-default value!");
            return choices.First();
        }

        /// <summary>
        /// Returns a list of all entities that are sinking a stream from the entire network for a particular talker unit
        /// </summary>
        /// <returns>A list of all entity IDs that are sinking a stream from the entire network</returns>
        public List<IAvdeccEntity> GetAllSinkEntitiesWithPossibleStreams()
        {
            var sinks = new Dictionary<ulong, List<IAvdeccConnection>>();

            foreach (var controller in _controllers)
                controller.EnvoyEntities.ForEach(entityId =>
                {
                    if (!sinks.TryGetValue(entityId, out var list))
                        sinks[entityId] = list = new();
                    list.AddRange(controller.GetConnectionsForEntity(entityId));
                });

            var foundEntities = new List<IAvdeccEntity>();

            // We do a look up for the discovered entity cause we want to grab the controller that's hosting it, and its possible for there to be a disagreement in the controllers
            _controllers.ForEach(controller => controller.Entities.ToList().ForEach(entity =>
            {
                if (!sinks.TryGetValue(entity.EntityId, out var connection))
                    return;

                // The discovered entity of the controller that lists the entity is used, because
                // controllers can disagree about whether it is present.
                var discoveredEntity = controller.GetDiscoveredEntity(entity.EntityId);

                if (discoveredEntity is null)
                    return;

                // This changes the discovered entity object itself, so its ConnectionIds stay set
                // after the method returns.
                discoveredEntity.EntityConfiguration.ConnectionIds = connection.Select(o => o.ConnectionId).ToHashSet();
                foundEntities.Add(discoveredEntity);
            }));

            return foundEntities;
        }

        #endregion

        public bool DiscoverySynchronizationAcquire(ushort id)
        {
            bool discoverySync = false;
            foreach (var controller in _controllers)
            {
                // The id is acquired on every controller; the result is true when at least one
                // acquired it.
                discoverySync |= controller.DiscoverySynchronizationAcquire(id);
            }

            return discoverySync;
        }

        public void DiscoverySynchronizationRelease()
        {
            foreach (var controller in _controllers)
            {
                controller.DiscoverySynchronizationRelease();
            }
        }

        public bool EvaluateControllerStateChanged(EventId eventId, ControllerState state)
        {
            var hasSynced = false;
            foreach (var controller in _controllers)
            {
                // Every controller evaluates the change; true means at least one synced.
                hasSynced |= controller.EvaluateControllerStateChanged(eventId, state);
            }

            return hasSynced;
        }

        /// <summary>
        /// Helper function for CorrelateAcmpMessages that provides the entity talker unique Id and
        /// listener unique whas based off the specified controller entity and the parsed acmp message type.
        /// </summary>
        /// <param name="acmpMessageType">The json parsed acmp message type. This describes if needed to be looking up talker unique id and the listener unique id.</param>
        /// <param name="controllerEntityId">The controller entity id.</param>
        /// <param name="controllerUnitId">The controller unit id.</param>
        /// <param name="acmpMessage">The incoming acmp message.</param>
        /// <param name="talkerUniqueWas">The found talker unique id for the entity and unit id.</param>
        /// <param name="listenerUniqueWas">The found listener unique id for the entity and unit id.</param>
        /// <returns>True is successful, false if unsuccessful.</returns>
        public bool FindTalkerSinkUniqueWas(
            AcmpMessageType acmpMessageType,
            ulong controllerEntityId,
            ushort controllerUnitId,
            Dictionary<string, object>? acmpMessage,
            out ushort talkerUniqueWas,
            out ushort listenerUniqueWas)
        {
            bool response = false;
            uint returnTalkerUniqueWas = 0;
            uint returnListenerUniqueWas = 0;

            // Format the output for when we are not in the process of looking up the unique id values
            talkerUniqueWas = 0;
            listenerUniqueWas = 0;

            // Attempt to look up the unique id values
            foreach (var controller in _controllers.Where(o => o.EntityId == controllerEntityId))
            {
                if (controller.FindTalkerSinkUniqueWas(
                    acmpMessageType,
                    controllerEntityId,
                    controllerUnitId,
                    acmpMessage,
                    out returnTalkerUniqueWas,
                    out returnListenerUniqueWas))
                {
                    response = true;
                    // The cast to ushort keeps only the low 16 bits of the value.
                    talkerUniqueWas = (ushort)returnTalkerUniqueWas;
                    listenerUniqueWas = (ushort)returnListenerUniqueWas;
                    break;
                }
            }
            return response;
        }

        public bool CheckFilters(ulong controllerEntityId, ushort controllerUnitId, ulong talkerEntityId, ushort talkerUnitId, ulong listenerEntityId, ushort listenerUnitId)
        {
            var isControllerSendingRequest = false;
            var processTalkerPackets = false;
            var processListenerPackets = false;

            foreach (var controller in _controllers)
            {
                // Only the first controller that accepts the filters decides; if none accepts, all
                // flags stay false and the result is false.
                if (controller.CheckFilters(
                    controllerEntityId,
                    controllerUnitId,
                    talkerEntityId,
                    talkerUnitId,
                    listenerEntityId,
                    listenerUnitId,
                    out var localIsControllerSendingRequest,
                    out var localProcessTalkerPackets,
                    out var localProcessListenerPackets))
                {
                    isControllerSendingRequest = localIsControllerSendingRequest;
                    processTalkerPackets = localProcessTalkerPackets;
                    processListenerPackets = localProcessListenerPackets;
                    break;
                }
            }

            // Lets honor what the request is regardless of the abstraction we expose we dont know whats meant to happen here
            if (isControllerSendingRequest)
            {
                return processTalkerPackets;
            }
            return processListenerPackets;
        }

        #region Preload Entities

        public List<IAvdeccEntity> PreloadEntities(string id)
        {
            return Application.PreloadEntities(_automationLayer, id).ToList();
        }

        #endregion

        #region Association Entity Data

        public bool ConfigureRedundantStreamOutput(ulong talkerEntityId, ushort streamIndex, ushort streamVlanId, ulong streamFormat)
        {
            int response = 0;

            foreach (var controller in _controllers)
            {
                // Every controller is asked, and one success is enough for true.
                if (controller.ConfigureRedundantStreamOutput(talkerEntityId, streamIndex, streamVlanId, streamFormat))
                {
                    response++;
                }
            }

            return response > 0;
        }

        public bool AssociationsExist(IEnumerable<ulong> talkerEntityIds, out IEnumerable<ulong> associateEntityIds, int timeoutMs = 120000)
        {
            HashSet<ulong> returnEntityIds = new();
            bool response = false;

            foreach (var controller in _controllers)
            {
                // Entity ids are only merged from controllers that report associations; a
                // controller reporting false adds nothing, even if its out set has entries.
                if (controller.AssociationsExist(talkerEntityIds, out var returnEntityIdPerController, timeoutMs))
                {
                    response = true;
                    returnEntityIds.UnionWith(returnEntityIdPerController);
                }
            }

            associateEntityIds = returnEntityIds;

            return response;
        }

        /// <summary>
        /// To lock the provided entity for specifed controller, this method will update the locking controller entity id with specified entity id to lock the avdecc controller.
        /// </summary>
        /// <param name="lockEntityId">The entity Id for the controller to lock</param>
        public void LockAvdeccController(ulong? lockEntityId)
        {
            // A null lockEntityId throws InvalidOperationException at Value before any controller
            // is locked.
            var connections = GetConnectionsForEntity(lockEntityId!.Value);

            foreach (var controller in _controllers)
                controller.LockAvdeccController(lockEntityId);

            // Connections are taken before the controllers are locked, then set up in parallel on
            // Controller for each talker.
            Parallel.ForEach(connections, connection => EstablishConnectionForOnlyFoundEntity(Controller, connection.TalkerEntityId));
        }

        /// <summary>
        /// To unlock the provided entity for given controller, this method will update the locking entity id with default value '0' to unlock the avdecc controller.
        /// </summary>
        public void UnlockAvdeccController()
        {
            foreach (var controller in _controllers)
                controller.UnlockAvdeccController();
        }

        #endregion

        public bool GetDiagnosticErrorCounters(ulong entityId, ulong mediaLockedErrorCounters, ulong mediaUnlockedErrorCounters, ulong streamResetsErrorCounters, ulong seqNumMismatchErrorCounters, ulong mediaResetsErrorCounters, ulong timestampUncertainErrorCounters, ulong timestampValidErrorCounters, ulong unsupportedFormatErrorCounters, ulong lateTimestampErrorCounters, ulong earlyTimestampErrorCounters, ulong framesRxErrorCounters, ulong framesTxErrorCounters, ulong rxFramesLostErrorCounters)
        {
            return GetControllerForDiscoveredEntity(entityId).GetDiagnosticErrorCounters(entityId, mediaLockedErrorCounters, mediaUnlockedErrorCounters, streamResetsErrorCounters, seqNumMismatchErrorCounters, mediaResetsErrorCounters, timestampUncertainErrorCounters, timestampValidErrorCounters, unsupportedFormatErrorCounters, lateTimestampErrorCounters, earlyTimestampErrorCounters, framesRxErrorCounters, framesTxErrorCounters, rxFramesLostErrorCounters);
        }

        #region Preloaded Entities
        public bool PreloadedEntityExists(ulong redundantEntityId, out ulong? primaryEntityId, out bool mismatch)
        {
            (bool fullyAssociated, mismatch) = _loadEntityDataStateMachine.PreloadParallelEntityExists(redundantEntityId, out primaryEntityId);
            return fullyAssociated;
        }

        /// <summary>
        /// This method will update the state of the load entity data state machine with the failed entity id.
        /// This will update the current state to error
        /// </summary>
        /// <param name="entityId">The ID of the entity that failed.</param>
        public void OnLoadEntityDataCommandFailed(ulong entityId) => _loadEntityDataStateMachine.OnCommandFailed(entityId);

        /// <summary>
        /// Clears the entity preload data when the load data has succeeded.
        /// </summary>
        public void ClearPreloadEntityData()
        {
            // Clear all of the preloaded entity data after the entities and connections have been successfully loaded
            _loadEntityDataStateMachine.PreloadedEntities = new();
        }

        /// <summary>
        /// Gets the preload entity configurations from the loaded preload entity data
        /// </summary>
        /// <param name="talkerEntityId">The entity ID to get the information</param>
        /// <returns>The retrieved entity configuration</returns>
        public IEntityConfiguration GetPreloadEntityConfigurations(ulong talkerEntityId)
        {
            IEntityConfiguration? configuration;
            if (_loadEntityDataStateMachine.PreloadedEntities.ContainsKey(talkerEntityId))
                configuration = _loadEntityDataStateMachine.PreloadedEntities[talkerEntityId].PreloadedEntityConfigurations;
            else if (_loadEntityDataStateMachine.PreloadedEntities.ContainsKey(EntityIdUtils.GetBaseEntityId(talkerEntityId)))
                configuration = _loadEntityDataStateMachine.PreloadedEntities[EntityIdUtils.GetBaseEntityId(talkerEntityId)].PreloadedEntityConfigurations;
            else
                throw new PreloadEntityNotFound(talkerEntityId.ToString());

            configuration.EntityId = talkerEntityId;
            return configuration;
        }

        /// <summary>
        /// Gets the preloaded audio unit data given the entity ID
        /// </summary>
        /// <param name="talkerEntityId">The entity ID to retrieve the information</param>
        /// <returns>The retrieved audio unit data, or null if it doesn't exist</returns>
        public IReadOnlyDictionary<ushort, string?>? GetPreloadedAudioUnitName(ulong talkerEntityId)
        {
            // Same order as the configuration lookup: exact id, then base id, and null when
            // neither is preloaded.
            if (_loadEntityDataStateMachine.PreloadedEntities.ContainsKey(talkerEntityId))
                return _loadEntityDataStateMachine.PreloadedEntities[talkerEntityId].PreloadedAudioUnitNames;
            else if (_loadEntityDataStateMachine.PreloadedEntities.ContainsKey(EntityIdUtils.GetBaseEntityId(talkerEntityId)))
                return _loadEntityDataStateMachine.PreloadedEntities[EntityIdUtils.GetBaseEntityId(talkerEntityId)].PreloadedAudioUnitNames;

            return null;
        }

        #endregion
    }
}
