/*
 * Keeps the redundant controller's AVDECC entity configurations in step with the connection data
 * store. It loads talker and listener configurations at startup, renews them during handle
 * rotation, and writes each result through SetEntityConfiguration, which compares, stores and
 * announces the change. RenewHandles and IsHandlePreparationInProgress share the
 * _inProgressHandleRotation map, keyed by talker entity id, so a rotation recorded for a talker is
 * visible while listener connections are traced. PreloadDataModel runs LoadEntityConfiguration for
 * each requested entity through PerformOnLockedEntities. That method can lock the entities on this
 * controller, or ask other available controllers to lock them, before running its callback.
 * GetEntitiesForLock narrows a set of configurations to those whose automation layer locks at
 * least one mapped channel.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using NLog;
using System.Collections.Concurrent;

namespace ControllerService
{
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController,
        IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        /// <summary>
        /// Builds a fresh configuration from the entity's current listener state and, for talkers
        /// only, its current talker state; non-talkers get a null talker configuration. The entity
        /// name is copied so the result can stand in for a stored configuration as a whole.
        /// </summary>
        private EntityConfiguration CreateCurrentEntityConfiguration(IAvdeccEntity entity)
        {
            var listenerConfiguration = GetCurrentListenerConfiguration(entity.EntityId);

            var talkerConfiguration = entity.IsTalker ? GetCurrentTalkerConfiguration(entity) : null;

            return new(listenerConfiguration, talkerConfiguration)
            {
                EntityName = entity.Name
            };
        }

        /// <summary>
        /// For each given entity, records the given configuration as the in-progress handle
        /// rotation of every talker feeding one of its audio listener streams, and traces the
        /// established connections. It then rebuilds the entity configuration from current state
        /// and stores it through SetEntityConfiguration with the given automation layer. The passed
        /// configuration is only kept in _inProgressHandleRotation; the stored result comes from
        /// GetCurrentEntityConfiguration and GetCurrentTalkerConfiguration.
        /// </summary>
        public void RenewHandles(IDictionary<ulong, IEntityConfiguration> entityConfigurations,
            IAutomationLayer currentAutomationLayer)
        {
            // Iterates over a copied list of the pairs, so the loop does not enumerate the
            // caller's dictionary directly.
            foreach (var (entityId, entityConfig) in entityConfigurations.ToList())
            {
                var entity = GetEntity(entityId);
                var currentEntityConfiguration = GetCurrentEntityConfiguration(entity);

                var listenerConfiguration = currentEntityConfiguration.ListenerConfiguration;
                // Entities without a listener configuration skip registration and tracing and only
                // get their talker part refreshed.
                if (listenerConfiguration is not null)
                {
                    // Materialized once because it is searched per stream index below and again
                    // inside TraceConnections.
                    var connections = _avdeccConnectionDataStore.GetAvdeccConnectionsWithEntityAsListener(entityId).ToList();

                    var talkerEntitiesPlayingGraphId = new HashSet<ulong>();
                    // Only stream indices whose format passes StreamFormatHelper.IsAudioFormat
                    // take part, so other listener streams never register their talker.
                    foreach (var streamIndex in listenerConfiguration.GetStreamIndizes()
                                                                      .Where(StreamFormatHelper.IsAudioFormat))
                    {
                        // Only the first connection on a listener stream index is used; an index
                        // with no connection is skipped.
                        var connection = connections.FirstOrDefault(conn => conn.ListenerStreamIndex == streamIndex);
                        if (connection is not null)
                        {
                            var stream = connection.GetListenerStream();
                            if (stream is not null)
                            {
                                // An existing entry for the talker is only logged and does not
                                // stop the overwrite below, so the last listener processed for a
                                // talker wins.
                                if (_inProgressHandleRotation.TryGetValue(connection.TalkerEntityId, out _))
                                {
                                    _logService.LogDebug($"_inProgressHandleRotation is blocking handle rotation for AVDECC entity {entity} " +
                                                                 $"because talker entity {AvdeccFormatter.ToEntityIdString(connection.TalkerEntityId)} " +
                                                                 $"is currently preparing handle rotation.");
                                }

                                // Keyed by talker id: several listeners fed by one talker share
                                // one entry, holding whichever configuration was written last.
                                _inProgressHandleRotation[connection.TalkerEntityId] = entityConfig;

                                talkerEntitiesPlayingGraphId.Add(connection.TalkerEntityId);
                            }
                        }
                    }

                    // Local function that only logs; it returns listenerConfiguration unchanged,
                    // so the assignment after it leaves the value as it was.
                    IListenerConfiguration TraceConnections()
                    {
                        // Formats each talker id as uppercase hex with at least four digits, e.g.
                        // 0x1A2B3C gives "1A2B3C" and 0x2A gives "002A".
                        var talkerEntitiesPlayingGraphIdBySuffix = talkerEntitiesPlayingGraphId
                                                                    .Select(x => x.ToString("X4"));

                        _logService.LogTrace($"Talker entities of connections playing graph: " +
                                                     $"{string.Join(" ", talkerEntitiesPlayingGraphIdBySuffix)}");

                        // Only established connections are traced, across all listener streams,
                        // not just the audio ones handled above.
                        var avdeccConnections = connections.Where(conn => conn.State.IsEstablished);

                        foreach (var avdeccConnection in avdeccConnections)
                        {
                            // Placeholder printed instead of a near-term id when no handle
                            // preparation is found for the talker and listener pair.
                            const string notUsed = "FF";
                            // Looks up the in-progress configuration for this connection's talker,
                            // then the listener stream configuration at the connection's listener
                            // stream index, and takes its near-term id. When any step yields
                            // nothing, TalkerNearTermStreamId.DefaultValue is used.
                            var inProgressTalkerNearTermStreamId
                                = _inProgressHandleRotation.MapNotNull(inProg => inProg.TryGetValue(avdeccConnection.TalkerEntityId, out var listenerConfigurations)
                                                                                  ? listenerConfigurations.ListenerConfiguration
                                                                                  : null)
                                                           .MapNotNull(lc => lc.GetListenerStreamConfiguration(avdeccConnection.ListenerStreamIndex))
                                                           .Select(ls => ls.EntityNearTermStreamId)
                                                           .FirstOrDefault(TalkerNearTermStreamId.DefaultValue);

                            // The looked-up id is shown only when IsHandlePreparationInProgress
                            // confirms a matching established connection; otherwise the
                            // placeholder is printed.
                            var nearTermStreamIdText = IsHandlePreparationInProgress(
                                                            avdeccConnection.TalkerEntityId,
                                                            avdeccConnection.ListenerEntityId)
                                ? inProgressTalkerNearTermStreamId.ToString()
                                : notUsed;

                            // Logged once per established connection, with both ends' entity ids,
                            // identities, graph or group ids, stream indices, the listener's
                            // readiness and the locking controller.
                            _logService.LogSigExit("Connection: " +
                                                           $"Talker entity '{AvdeccFormatter.ToEntityIdString(avdeccConnection.TalkerEntityId)}' " +
                                                           $"(Neart. ID { avdeccConnection.TalkerUniqueId}, " +
                                                           $"Grouth ID: {avdeccConnection.TalkerGraphId}, " +
                                                           $"Nearterm ID: {nearTermStreamIdText}): " +
                                                           $"Stream Index {avdeccConnection.TalkerStreamIndex} --> " +
                                                           $"Listener entity '{AvdeccFormatter.ToEntityIdString(avdeccConnection.ListenerEntityId)}' " +
                                                           $"(Ready: {avdeccConnection.ListenerConfigured}) " +
                                                           $"(GED: {AvdeccFormatter.ToEntityIdString(avdeccConnection.LockingControllerEntityId)}) " +
                                                           $"(Neart.ID {avdeccConnection.ListenerUniqueId}, " +
                                                           $"Grouth ID: {avdeccConnection.ListenerGroupId}, " +
                                                           $"Nearterm ID: {avdeccConnection.ListenerNearTermStreamId}): " +
                                                           $"Stream Index {avdeccConnection.ListenerStreamIndex}.",
                                displayName: LoggingDisplayName);
                        }

                        return listenerConfiguration;
                    }
                    listenerConfiguration = TraceConnections();
                }

                // The talker part is read fresh after the listener loop and is null for entities
                // that are not talkers.
                var talkerConfiguration = entity.IsTalker ? GetCurrentTalkerConfiguration(entity) : null;
                var asyncState = new EntityConfiguration(listenerConfiguration, talkerConfiguration)
                {
                    EntityName = currentEntityConfiguration.EntityName
                };

                // Passing a non-null automation layer lets SetEntityConfiguration skip storing and
                // notifying when nothing changed.
                SetEntityConfiguration(entityId, asyncState, currentAutomationLayer);

                // Removes only the entry keyed by this entity's own id, which exists when the
                // entity was recorded as a talker for an earlier listener; entries added for its
                // talkers in this iteration stay in the map.
                _inProgressHandleRotation.Remove(entityId);
            }
        }

        /// <summary>
        /// Loads the stored configuration of every requested entity from the current connection
        /// data store. Only the dictionary keys select entities, and lockEntities is false, so no
        /// lock is taken and the callback runs directly.
        /// </summary>
        private void PreloadDataModel(Dictionary<ulong, uint> preloadEntities)
        {
            var requestedEntities = GetEntities(ids: preloadEntities.Keys.ToList()).ToList();

            PerformOnLockedEntities(requestedEntities.Select(entity => entity.EntityId),
                () => 
                {
                    foreach (var entity in requestedEntities)
                    {
                        _logService.LogDebug($"[REC]Loading entity {entity}...");

                        // Zero means no controller holds the entity; a non-zero owner is only
                        // logged, and loading still proceeds.
                        if (entity.LockingControllerEntityId != 0)
                        {
                            _logService.LogDebug($"AVDECC entity [{AvdeccFormatter.ToEntityIdString(entity.EntityId)}] is locked " +
                                              $"by [{AvdeccFormatter.ToEntityIdString(entity.LockingControllerEntityId)}].");
                        }

                        // Regrouped by listener entity id on every iteration, so each entity sees
                        // the connection store as it stands at its turn; only listeners with at
                        // least one connection appear as keys.
                        var avdeccConnections
                            = _avdeccConnectionDataStore
                                    .GetAvdeccConnections()
                                    .GroupBy(conn => conn.ListenerEntityId)
                                    .ToDictionary(grp => grp.Key, grp => grp.ToList());

                        LoadEntityConfiguration(entity, avdeccConnections);
                    }
                },
                false);

            _logService.LogDebug($"[REC]Finished initial entity network scan.");
        }

        /// <summary>
        /// Builds one entity's configuration, adding a talker configuration derived from its talker
        /// connections when needed. It stores the result, updates signal in and out near-term ids
        /// from the connections, and optionally requests a media clock stream start. The dictionary
        /// maps listener entity ids to their connections, as built in PreloadDataModel.
        /// </summary>
        private void LoadEntityConfiguration(IAvdeccEntity entity, Dictionary<ulong, List<IAvdeccConnection>> avdeccConnections)
        {
            EntityConfiguration entityConfig = GetCurrentEntityConfiguration(entity);

            var avdeccConnection = avdeccConnections.GetValueOrDefault(entity.EntityId,
                defaultValue: new List<IAvdeccConnection>());

            // A talker configuration is only rebuilt when none exists, the entity is a talker, and
            // there is at least one connection with this entity as talker.
            if (entityConfig.TalkerConfiguration is null
                && avdeccConnections.Values.Any(conns => conns.Any(c => c.TalkerEntityId == entity.EntityId))
                && entity.IsTalker)
            {
                // Same object as the collection iterated below; matching topology ids are written
                // into it, and its aggregate near-term id is read after the loop.
                var talkerStreamIds = entity.AvdeccTalkerStreamInfos;
                // Starts from the default near-term id, so a talker with no matching connection on
                // any stream still gets a defined value.
                var talkerConfiguration = new TalkerConfiguration(entity.VendorId) { EntityNearTermStreamId = TalkerNearTermStreamId.DefaultValue };
                foreach (var talkerStreamInfo in entity.AvdeccTalkerStreamInfos)
                {
                    // Searches the connections of every listener for those fed by this talker
                    // stream, so one talker stream can match several listeners.
                    var connections = avdeccConnections.SelectMany(c => c.Value)
                        .Where(c => c.TalkerEntityId == entity.EntityId && c.TalkerStreamIndex == talkerStreamInfo.Key);

                    // Only the first match supplies the logged details, the near-term id and the
                    // topology comparison; the rest count only in the established check.
                    var talkerConn = connections.FirstOrDefault();

                    if (talkerConn != null)
                    {
                        _logService.LogDebug(@$"Talker entity '{AvdeccFormatter.ToEntityIdString(entity.EntityId)}' " +
                                             $"(Nearterm ID: {talkerConn.TalkerIdentity}, " +
                                             $"Grouth ID: {talkerConn.TalkerGraphId}): " +
                                             $"Stream Index {talkerConn.TalkerStreamIndex} ──► ");
                        _logService.LogDebug(@$"Listener entity '{AvdeccFormatter.ToEntityIdString(talkerConn.ListenerEntityId)}' " +
                                             $"(Nearterm ID: {talkerConn.ListenerIdentity}, " +
                                             $"Grouth ID: {talkerConn.ListenerGraphId}): " +
                                             $"Stream Index {talkerConn.ListenerStreamIndex}.");

                        // Temporary value: it is overwritten by the aggregate near-term id after
                        // the loop.
                        talkerConfiguration.EntityNearTermStreamId = talkerConn.TalkerIdentity;

                        //Only set ANCC, if connection is established
                        bool connEstablished = connections.All(c => c.State.IsEstablished);
                        // All re-runs the lazy query and is true only when every connection from
                        // this talker stream is established; talkerConn being non-null rules out
                        // the empty case.
                        if (connEstablished)
                        {
                            // Built from the application settings and the id of the first audio
                            // unit in the data store, so at least one audio unit must exist; a
                            // Channel of 0 skips the topology check.
                            var audioMapService = new AudioMapService(_applicationSettings, _audioUnitDataStore.GetAudioUnits()[0].Id);
                            if (audioMapService.Channel != 0)
                            {
                                // One id is derived from the connection and the other from the
                                // talker stream index alone; they must agree before the stream
                                // info is updated.
                                var listenerTopologyId = ControllerTopologyId.CreateTopologyId(
                                    entity, talkerConn);

                                var talkerTopologyId = ControllerTopologyId.CreateTopologyId(
                                    entity,
                                    talkerStreamInfo.Key);

                                // On mismatch the talker stream info is left as it was, and the
                                // mismatch is reported as a warning and as a telemetry event keyed
                                // by entity and talker stream index.
                                if (listenerTopologyId != talkerTopologyId)
                                {
                                    _logService.LogWarning($"Detected ANCC configuration mismatch between talker and listener for stream: " +
                                                           $"Talker({talkerConn.TalkerUniqueId}, {talkerConn.TalkerStreamIndex}) " +
                                                           $"↔ Listener({talkerConn.ListenerUniqueId}, " + $"{talkerConn.ListenerStreamIndex}) " +
                                                           $"Listener expected: '{listenerTopologyId}'. " +
                                                           $"Talker actual: '{talkerTopologyId}'.");

                                    ControllerServiceTelemetry.Instance.ListenerTalkerConfigMismatchDetected(entity.EntityId, talkerConn.TalkerStreamIndex);
                                }
                                else
                                {
                                    // With matching ids, the stream info is replaced by a copy
                                    // carrying the listener topology id value.
                                    talkerStreamIds.TrySetTalkerInformation(talkerStreamInfo.Key,
                                        talkerStreamInfo.Value.With(listenerTopologyId.Value));
                                }
                            }
                        }
                    }
                }

                // Replaces the per-connection value set in the loop with the aggregate over all
                // talker stream infos of the entity.
                talkerConfiguration.EntityNearTermStreamId =
                    talkerStreamIds.GetAggregateEntityNearTermStreamId().EntityNearTermStreamId;

                // Keeps the existing listener configuration and name and only adds the new talker
                // part.
                entityConfig
                    = new(entityConfig.ListenerConfiguration, talkerConfiguration)
                    {
                        EntityName = entityConfig.EntityName
                    };
            }

            // A null automation layer disables the unchanged-configuration shortcut, so the
            // configuration is always stored and its change notified here.
            SetEntityConfiguration(entity.EntityId, entityConfig, currentAutomationLayer: null);

            //update SIGNAL OUT and SIGNAL IN (all streams connected to the entity) channel nearterm stream ids from connections
            UpdateSignalOut(avdeccConnections, entityConfig, entity.EntityId);
            // Both updates get the full connection dictionary and the configuration just stored.
            UpdateSignalIn(avdeccConnections, entityConfig, entity.EntityId);

            // When StartupMediaClockStreams is set, each loaded entity gets a StartStreamInput
            // pending operation, requested after its configuration is stored.
            if (_applicationSettings.StartupMediaClockStreams)
            {
                MediaClockStreamPendingOperation myMediaClockStreamPendingOperation =
                    new(entity.EntityId, OperationType.StartStreamInput);
                RequestPendingOperation(myMediaClockStreamPendingOperation);
            }
        }

        /// <summary>
        /// Runs callback, optionally inside an entity lock. When lockEntities is true and the
        /// facade cannot lock all ids within AVDECC_ENTITY_LOCK_TIMEOUT, each other available
        /// controller that is not a RedundantAvdeccEntitiesController is asked to lock them, and
        /// the call waits for the shared operation. The callback runs whether or not a lock was
        /// obtained. The finally block asks the facade to unlock even if the callback throws, and
        /// discards the result.
        /// </summary>
        private void PerformOnLockedEntities(IEnumerable<ulong> entityIds, Action callback, bool lockEntities)
        {
            _logService.LogDebug($"Executing operation while attempting entity locking...");
            try
            {
                if (lockEntities)
                {
                    // entityIds is enumerated for logging, locking and unlocking, so a lazy
                    // sequence is evaluated each time.
                    _logService.LogDebug($"Attempting to lock entities [{string.Join(",", entityIds.Select(AvdeccFormatter.ToEntityIdString))}] for exclusive access...");
                    if (!_avdeccFacade.TryLockEntities(entityIds, AVDECC_ENTITY_LOCK_TIMEOUT))
                    {
                        IList<IAvdeccEntitiesController> availableControllers;
                        if ((availableControllers = _avdeccFacade.GetAvailableControllers()
                    .Where(c => c is not RedundantAvdeccEntitiesController)
                    .ToList()).Count > 0)
                        {
                            // A single operation, created with a destructor that disposes it, is
                            // shared by all controllers through the state tuple.
                            var operation = this.BeginOperation();
                            foreach (var avdeccController in availableControllers)
                            {
                                // The static lambda gets the ids through the state tuple and
                                // blocks on Lock with Wait; retryCount is 0.
                                avdeccController.PerformOperation(entityIds,
                                    static (avdeccEntitiesController, state) =>
                                        avdeccEntitiesController.Lock(state.entityIds).Wait(),
                                    (entityIds, controller: this, operation),
                                    retryCount: 0);
                            }

                            // With a 2-second lock timeout the wait would be 6 seconds; its result
                            // is not checked, so the callback still runs afterwards.
                            var timeout = AVDECC_ENTITY_LOCK_TIMEOUT * 3;
                            _asyncOperationService.WaitOperation(operation, timeout);
                        }
                    }
                }

                callback();
            }
            finally
            {
                if (lockEntities)
                {
                    _logService.LogDebug($"Unlocking entities [{string.Join(",", entityIds.Select(AvdeccFormatter.ToEntityIdString))}]...");
                    _ = _avdeccFacade.UnlockEntities(entityIds, AVDECC_ENTITY_LOCK_TIMEOUT);
                }
            }
        }

        /// <summary>
        /// Gets the entities of the given configurations that have to be locked.
        /// </summary>
        private IEnumerable<IAvdeccEntity> GetEntitiesForLock(
            IEnumerable<IEntityConfiguration> entityConfigurations)
        {
            List<ulong> filteredEntityIds = new();

            try
            {
                // Each configuration is visited by its EntityId. With duplicate ids the entity is
                // checked, and can be added, once per duplicate, while its listener configuration
                // always comes from the first match.
                foreach (var entityId in entityConfigurations.Select(x => x.EntityId))
                {
                    ControllerServiceModel.IAutomationLayer? featureMask = GetCurrentAutomationLayer(entityId);
                    // Checks if any feature automation layer further down the traversal is having an entity configuration.
                    if (featureMask is not null)
                    {
                        var areChannelsRequested = false;
                        var listenerConfiguration = entityConfigurations.FirstOrDefault(x => x.EntityId == entityId)?
                            .ListenerConfiguration;
                        if (listenerConfiguration is not null)
                        {
                            var channelDict = listenerConfiguration.ChannelMappings;

                            // A channel mapping counts only if its cluster index resolves to an
                            // input audio cluster of this entity; unresolved mappings are skipped.
                            foreach (var relMapping in channelDict)
                            {
                                var channelMapping = listenerConfiguration.GetChannelMapping(relMapping);
                                var cluster = _audioClusterDataStore.GetInputAudioClusterByGlobalIndex((entityId), (uint)relMapping.ClusterIndex);

                                if (cluster is not null)
                                {
                                    // The channel index is narrowed to ushort before asking the
                                    // automation layer whether that channel is locked; the first
                                    // locked channel ends the search.
                                    areChannelsRequested |=
                                        featureMask.IsChannelLocked(entityId, (ushort)channelMapping.ChannelIndex);

                                    if (areChannelsRequested)
                                        break;
                                }
                            }
                        }

                        // Only lock the entity if desired otherwise keep the feature mask state.
                        if (areChannelsRequested)
                        {
                            filteredEntityIds.Add(entityId);
                        }
                        else
                        {
                            // An entity whose automation layer locks none of its mapped channels,
                            // or that has no listener configuration, is left out of the lock set.
                            _logService.LogDebug($"GetEntitesForLock - feature mask set for AVDECC entity [{AvdeccFormatter.ToEntityIdString(entityId)}]", displayName: LoggingDisplayName);
                        }
                    }
                    else
                    {
                        // Entities with no automation layer are never locked.
                        _logService.LogDebug($"GetEntitesForLock - no feature mask set for AVDECC entity [{AvdeccFormatter.ToEntityIdString(entityId)}]", displayName: LoggingDisplayName);
                    }
                }
            }
            finally
            {
                // Logs the ids collected so far, also when the loop throws.
                _logService.LogDebug($"GetEntitesForLock behavior was overridden for AVDECC entity [{string.Join(",", filteredEntityIds.Select(AvdeccFormatter.ToEntityIdString))}]", displayName: LoggingDisplayName);
            }

            // Resolves the kept ids back to entities; an empty list is passed when no entity
            // qualified.
            var avdeccEntitiesForLock = GetEntities(ids: filteredEntityIds);

            return avdeccEntitiesForLock;
        }

        /// <summary>
        /// Stores an entity configuration and announces it. It logs the entity's listener and
        /// talker connection states and clears the AVDECC near-term flag on the incoming
        /// configuration. It then gets the previous configuration through SetAudioUnitVersion,
        /// ignoring its return value.
        /// </summary>
        private void SetEntityConfiguration(ulong entityId, ControllerServiceModel.Datastore.Model.IEntityConfiguration entityConfiguration, IAutomationLayer? currentAutomationLayer)
        {
            var entity = GetEntity(entityId);

            LogListenerConnections(entity.ListenerStatus, entity.Name, entity.EntityId);

            LogTalkerConnections(entity.TalkerStreamStates, entity.Name, entity.EntityId);

            // Runs before the equality check, so the comparison sees the configuration after the
            // flag is cleared.
            ClearAvdeccNearTermFlag(entityConfiguration);

            _ = SetAudioUnitVersion(entityId,
                out var oldConfiguration);

            // The shortcut applies only with a non-null automation layer; callers passing null,
            // such as LoadEntityConfiguration, always reach the update and notification.
            if (currentAutomationLayer is not null && oldConfiguration.IsEqual(entityConfiguration))
            {
                // Since no configuration changes were applied, there is no need to update bookkeeping on nearterm stream ids
                // or update the config via REST PATCH.
                _logService.LogDebug($"No entity configuration changes during SetEntityConfiguration: AVDECC entity [{AvdeccFormatter.ToEntityIdString(entityId)}]",
                    displayName: LoggingDisplayName);
                return;
            }

            _logService.LogDebug($"Setting entity configuration for AVDECC entity [{AvdeccFormatter.ToEntityIdString(entityId)}]");

            UpdateEntityConfiguration(entity, entityConfiguration);

            // The new value is read back from _entityConfigurations after
            // UpdateEntityConfiguration, so the notification carries the stored configuration
            // rather than the argument.
            NotifyEntityConfigurationChanged(entityId, oldConfiguration, _entityConfigurations[entityId], currentAutomationLayer);
        }

        /// <summary>
        /// Starts an async operation whose destructor disposes the value it is given;
        /// PerformOnLockedEntities waits on it after handing it to other controllers.
        /// </summary>
        private ImmutableOperation BeginOperation()
        {
            return _asyncOperationService.BeginOperation(destructor: static x => x.Dispose());
        }

        /// <summary>
        /// Reports whether a handle rotation recorded for the talker is visible on an established
        /// connection of the listener. The stream configuration at the connection's listener index
        /// must exist, and its near-term id must equal the connection's TalkerIdentity. All
        /// connections with this listener are checked, not only those from the talker. A missing
        /// entry, a null listener configuration, no match or any exception gives false.
        /// </summary>
        bool IsHandlePreparationInProgress(ulong talkerEntityId, ulong listenerEntityId)
        {
            try
            {
                var preparation = _inProgressHandleRotation.TryGetValue(talkerEntityId, out var configurations);
                if (!preparation)
                {
                    // preparation is false here, so this returns false.
                    return preparation;
                }

                var configuration = configurations.ListenerConfiguration;
                if (configuration is null)
                {
                    _logService.LogDebug($"Listener configuration was null for talker {talkerEntityId}.");
                    return false;
                }

                var connections = _avdeccConnectionDataStore.GetAvdeccConnectionsWithEntityAsListener(listenerEntityId);
                foreach (var connection in connections)
                {
                    _logService.LogDebug($"Checking connection from {AvdeccFormatter.ToEntityIdString(talkerEntityId)} to {AvdeccFormatter.ToEntityIdString(listenerEntityId)}...");
                    // The stream configuration comes from the rotation's listener configuration,
                    // looked up by this connection's listener stream index.
                    var streamInfo = configuration.GetListenerStreamConfiguration(connection.ListenerStreamIndex);
                    if (streamInfo is not null)
                    {
                        _logService.LogDebug($"Stream info found {AvdeccFormatter.ToEntityIdString(talkerEntityId)} --> {AvdeccFormatter.ToEntityIdString(listenerEntityId)} stream {connection.ListenerStreamIndex}");
                        var neartermIdInProgress = streamInfo.EntityNearTermStreamId.EntityNearTermStreamId;
                        if (connection.State.IsEstablished)
                        {
                            _logService.LogDebug($"Nearterm Id in progress: {neartermIdInProgress}.");
                            _logService.LogDebug($"Stream info: {talkerEntityId} --> {listenerEntityId} on connection where stream info nearterm id {connection.TalkerIdentity} and {connection.TalkerUniqueId}.");
                            // For example, TalkerIdentity 5 matches only when the recorded stream
                            // configuration holds near-term id 5; connections that are not
                            // established are never compared.
                            var preparationInProgress = connection.TalkerIdentity == neartermIdInProgress;
                            if (preparationInProgress)
                            {
                                return true;
                            }
                        }
                    }
                    else
                    {
                        _logService.LogDebug($"Stream info not found for {AvdeccFormatter.ToEntityIdString(talkerEntityId)} --> {AvdeccFormatter.ToEntityIdString(listenerEntityId)} at stream {connection.ListenerStreamIndex}");
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                // Exceptions are logged by message only and reported as no preparation, so
                // TraceConnections falls back to its placeholder text.
                _logService.LogSigExit("Error detecting handle preparation state: " + ex.Message,
                    displayName: LoggingDisplayName);
                return false;
            }
        }

        /// <summary>
        /// Registers the newly announced controller; any exception is logged by message and does
        /// not propagate to the code raising the event.
        /// </summary>
        public void ObserveControllerAdded(object? model, AvdeccControllerEventArgs eventArgs)
        {
            try
            {
                // Add target controller...
                AddController(eventArgs.Controller);
            }
            catch (Exception ex)
            {
                _logService.LogError($"Error while observing controller addition: {ex.Message}", displayName: LoggingDisplayName);
            }
        }
    }
}
