/*
 * Builds channel-based connection configurations between one talker and a set of listeners, then
 * either previews them or binds them. DoConnectChannelsPreview runs PrepareConfigurations on a
 * worker thread. PrepareConfigurations fills each listener's clusters and channel mappings and
 * builds a TalkerState, and the preview reports whether the talker's mappings changed while it
 * already had stream connections. ProcessManualConnections takes those same outputs and hands
 * every entity configuration to the redundant entities controller. It then expands each manual
 * connection into AVDECC connections through the strategies and binds them. PrepareConfigurations
 * must run first, because its outputs are the inputs of ProcessManualConnections.
 */
using ControllerService.ChannelBased;
using ControllerService.Internal;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService;

public partial class ConnectChannelBasedOperation
{
    /// <summary>
    /// Only computes configurations: updatedEntities is built but dropped, so no configuration
    /// reaches the controller and nothing is bound.
    /// </summary>
    public Task<PreviewConnectChannelBasedResult> DoConnectChannelsPreview(IAvdeccEntity talker,
        IEnumerable<IAvdeccEntity> listeners, IDictionary<uint, uint> channelMappingOffset)
    {
        return Task.Run<PreviewConnectChannelBasedResult>(() =>
        {
            // Read before preparation and used only to test whether the talker has any existing
            // stream connection.
            var connections = _connectionsDataStore.GetTalkersStreamConnections(talker.EntityId);
            List<ChannelConnection>? manualConnections;
            Dictionary<IAvdeccEntity, IEntityConfiguration>? updatedEntities;
            TalkerState talkerState;
            PrepareConfigurations(talker, listeners, channelMappingOffset, out manualConnections, out updatedEntities,
                out talkerState);

            // The flag is true only when the talker has at least one existing connection and
            // preparation reported changed mappings.
            return new PreviewConnectChannelBasedResult(manualConnections,
                connections.Any() && talkerState.MappingsChanged);
        });
    }

    /// <summary>
    /// Callers must pass the non-null outputs of PrepareConfigurations, because all three
    /// parameters are dereferenced without checks.
    /// </summary>
    private IReadOnlyCollection<ChannelConnection> ProcessManualConnections(List<ChannelConnection>? manualConnections,
        Dictionary<IAvdeccEntity, IEntityConfiguration>? updatedEntities, TalkerState? talkerState)
    {
        List<IAvdeccConnection> connectionsForPackaging = new();

        // Written last, so the talker's own configuration replaces any entry for it. The
        // dictionary is then re-keyed by EntityId, and ToDictionary throws if two entities share
        // an id.
        updatedEntities[talkerState.Talker] = talkerState.EntityConfiguration;

        _redundantAvdeccEntitiesController.SetEntityConfigurations(updatedEntities.ToDictionary(
            x => x.Key.EntityId,
            x => x.Value));

        // Walks the list backwards, so the connections to bind are collected in reverse order of
        // the manual connections.
        for (int i = manualConnections.Count - 1; i >= 0; i--)
        {
            ChannelConnection connection = manualConnections[i];

            foreach (var strategy in _strategies)
            {
                // Each strategy decides how many AVDECC connections one talker/listener cluster
                // pair needs, and idx runs from 0 to that count minus one. The bound is asked
                // again on every iteration.
                for (uint idx = 0;
                     idx < strategy.GetNumberOfConnectionsRequiredToCreateConnection(connection.TalkerClusterIndex,
                         connection.ListenerClusterIndex);
                     ++idx)
                {
                    IAvdeccConnection[] newConnections =
                        strategy.CreateAvdeccConnection(connection.TalkerClusterIndex, connection.ListenerClusterIndex,
                            idx);

                    foreach (var newConnection in newConnections)
                    {
                        // Copies both stream indexes from the talker's first stored connection, so
                        // new connections reuse its current stream slots. When none exist, the
                        // strategy's indexes stay.
                        var existingConnectionCollection =
                            _connectionsDataStore.GetTalkersStreamConnections(newConnection.TalkerEntityId);
                        var existingConnection = existingConnectionCollection.FirstOrDefault();

                        if (existingConnection != null)
                        {
                            newConnection.TalkerStreamIndex = existingConnection.TalkerStreamIndex;
                            newConnection.ListenerStreamIndex = existingConnection.ListenerStreamIndex;
                        }

                        connectionsForPackaging.Add(newConnection);
                    }
                }
            }
        }

        // The created connections are bound; the input list is returned unchanged.
        _redundantAvdeccEntitiesController.Bind(connectionsForPackaging);
        return manualConnections;
    }

    /// <summary>
    /// Makes four passes over the listeners that have any talker stream source. It validates them,
    /// builds clusters and channel mappings, places the CRF timestamp cluster, and finally writes
    /// the talker-side audio mappings. The configuration taken from each listener is mutated after
    /// being stored in updatedEntities.
    /// </summary>
    private void PrepareConfigurations(IAvdeccEntity? talker, IEnumerable<IAvdeccEntity> listeners,
        IDictionary<uint, uint> channelMappingOffset, out List<ChannelConnection>? manualConnections,
        out Dictionary<IAvdeccEntity, IEntityConfiguration> updatedEntities, out TalkerState talkerState)
    {
        manualConnections = new();
        updatedEntities = new();

        talkerState = new TalkerState(talker);

        // Runs before any configuration is touched. For example, a listener with 4 input streams,
        // 1 of them with a nonzero ConnectionCount, gives alreadyConnectedStreams = 1 and aborts
        // the whole preparation.
        foreach (var (entity, config) in listeners.Select(x =>
                     {
                         var config = x.Configuration;
                         return (x, config);
                     })
                     .Where(x => x.config.TalkerStreamSources.Any()))
        {
            ICollection<IAvdeccStream> streamInputs = entity.InputStreams;
            ICollection<IAvdeccStream> openStreams =
                streamInputs.Where(x => x.ConnectionCount == 0).ToList();
            int alreadyConnectedStreams = streamInputs.Count - openStreams.Count;
            if (alreadyConnectedStreams > 0)
                throw new Exception($"Trying to connect already connected streams, will disconnect unwanted streams");
        }

        foreach (var (listenerEntity, listenerConfiguration) in listeners
                     .Select(x =>
                     {
                         var config = x.Configuration;
                         return (x, config);
                     })
                     .Where(x => x.config.TalkerStreamSources.Any()))
        {
            ICollection<IAvdeccConnection> existingConnections =
                _connectionsDataStore.GetListenersStreamConnections(listenerEntity.EntityId);

            ListenerState listenerState = new ListenerState(listenerEntity);

            // The same configuration object is modified below, so the stored entry sees every
            // later change.
            updatedEntities[listenerEntity] = listenerConfiguration;

            int index = 0;

            // The index advances by one per pair, and the loop ends when GetNextChannelMappingPair
            // returns null.
            for (var mappingPair = listenerState.GetNextChannelMappingPair(index);
                 mappingPair != null;
                 mappingPair = listenerState.GetNextChannelMappingPair(++index))
            {
                (int talkerIndex, int listenerIndex) = mappingPair.ChannelMapping;

                int addedClusters = 0;

                // Counts the manual connections whose listener is not this listener and runs
                // ProcessManualConnection on each one with the shared talker and listener state.
                foreach (ChannelConnection manualConnection in manualConnections.Where(x =>
                             !x.SameListenerExists(listenerState.Entity)))
                {
                    addedClusters++;
                    ProcessManualConnection(manualConnection,
                        talkerState,
                        listenerState);
                }

                if (addedClusters != 0)
                {

                    // Adds one dynamic input cluster covering EntityCount * addedClusters
                    // channels. For example, ClusterIndex 3, EntityCount 2 and addedClusters 1
                    // give a base cluster of (3, 4, 2, Input, 0, Four).
                    AudioClusterDynamic cluster = new AudioClusterDynamic(new[]
                    {
                        "Audio from " + listenerEntity.Name + " plane"
                    })
                    {
                        BaseCluster = new AudioClusterConfigModel((uint)mappingPair.Listener.RelativeChannelMapping
                            .ClusterIndex,
                            ((uint)(mappingPair.Listener.RelativeChannelMapping.ClusterIndex + 1)),
                            (uint)(listenerState.EntityCount * addedClusters),
                            StreamPortInputOutput.Input, 0, EntitiesCount.Four
                        )
                    };


                    listenerConfiguration.Clusters.Add(cluster);
                }

                // Among clusters with a non-empty matching FormatName, only the first is
                // considered, and it is set only if its MappingClusterIndex is still null, so the
                // earliest mapping pair wins.
                foreach ((string? name, _) in listenerState.GetParentMappings(mappingPair).Values)
                {
                    var value = listenerConfiguration.Clusters.FirstOrDefault(x =>
                        x.FormatName is { Length: > 0 } && x.FormatName == name);
                    if (value is { MappingClusterIndex: null })
                    {
                        value.MappingClusterIndex = (uint)listenerIndex;
                    }
                }

                foreach (ushort channelIndex in talkerState.GetChannelMappingsForClusterIndex(
                             mappingPair.Talker.RelativeChannelMapping.ClusterIndex).Select(x => x.ChannelIndex))
                {
                    for (int i = 0; i < listenerState.EntityCount; i++)
                    {
                        // The listener channel is offset by one block of talker channels per
                        // redundant entity, plus one. For example, channelIndex 2, ChannelCount 8
                        // and i = 1 look up channel 11.
                        var map = listenerState.GetChannelMappingForChannelIndex((ushort)((channelIndex +
                                                                                            (i *
                                                                                             talkerState
                                                                                                 .ChannelCount) +
                                                                                            1)));
                        // The copy is moved to the listener cluster index plus addedClusters minus
                        // 1 and tagged with redundant index i. The talker state records the
                        // unmodified map.
                        var updatedMap = map with
                        {
                            RelativeChannelMapping = map.RelativeChannelMapping with
                            {
                                ClusterIndex = (uint)((mappingPair.Listener.RelativeChannelMapping.ClusterIndex +
                                                       addedClusters -
                                                       1))
                            }
                        };
                        updatedMap.ListenerStreamRedundantIndex = (ushort)i;
                        listenerConfiguration.ChannelMappings.Add(updatedMap);
                        talkerState.AddListenerMapping(map);
                    }
                }

                // Shifts this pair's listener cluster index past the inserted channels. For
                // example, EntityCount 2 and addedClusters 1 add 2.
                mappingPair.Listener.RelativeChannelMapping.ClusterIndex +=
                    (uint)(listenerState.EntityCount * addedClusters);
            }
        }

        foreach (var (listenerEntity, listenerConfiguration) in listeners
                     .Select(x =>
                     {
                         var config = x.Configuration;
                         return (x, config);
                     })
                     .Where(x => x.config.TalkerStreamSources.Any()))
        {
            // Puts the "CRF timestamp" cluster one past the highest assigned MappingClusterIndex,
            // including its own value if set. Max throws when no cluster has an index.
            AudioClusterConfigModel? cluster = listenerConfiguration.Clusters.FirstOrDefault(x =>
                x.FormatName is { Length: > 0 } && x.FormatName == "CRF timestamp");

            if (cluster != null)
            {
                cluster.MappingClusterIndex = listenerConfiguration.Clusters
                    .Select(x => x.MappingClusterIndex)
                    .OfType<uint>()
                    .Max() + 1;
            }
        }

        // First throws if the talker configuration has no output stream whose Id matches the
        // source stream.
        foreach (var (stream, streamSource) in talkerState.TalkerStreamSources)
        {
            IOutputStream updatedStream = talkerState.EntityConfiguration.Streams.OfType<IOutputStream>()
                .First(x => x.DynamicModel.Id == stream.Id);
            foreach (var mappingPair in talkerState.GetChannelMappings())
            {
                // For talker channel 7, the offset whose key equals the listener cluster index
                // gives the redundant connection key: an offset of 3 yields 4. A missing key or a
                // zero offset makes the value null, and .Value then throws.
                if (mappingPair.Talker.ChannelIndex == 7)
                {
                    ushort listenerIndex = channelMappingOffset.FirstOrDefault(x =>
                        x.Key == mappingPair.Listener.RelativeChannelMapping.ClusterIndex).Value.Let(x =>
                        (ushort?)(x > 0
                            ? x + 1
                            : null))!.Value;
                    streamSource.RedundantConnections.AddOrUpdate(listenerIndex, (ushort)0, (_, _) => (ushort)0);
                }

                // Only mappings belonging to this stream are added as ClassAAudioMapping entries.
                if (mappingPair.Talker.StreamIndex == updatedStream.DynamicModel.Id)
                {
                    var audioMapping =
                        new ClassAAudioMapping(mappingPair.Talker.ChannelIndex,
                            mappingPair.Talker.RelativeChannelMapping.ClusterIndex,
                            (ushort)mappingPair.Talker.RelativeChannelMapping.ClusterOffset);

                    updatedStream.AudioMappings.Add(audioMapping);
                }
            }

            // Sets each talker cluster's AudioGroupCount to the number of mappings in the stream
            // for that cluster, for example 3 mappings in cluster 1 give a count of 3. First
            // throws if no cluster has that index.
            foreach ((uint? key, List<ClassAAudioMapping>? value) in updatedStream.AudioMappings.GroupBy(
                         x => (uint)x.ClusterIndex).ToDictionary(x => x.Key, x => x.ToList()))
            {
                talkerState.EntityConfiguration.Clusters.First(x =>
                    x.BaseCluster.ClusterIndex == key).BaseCluster.AudioGroupCount = (uint)value.Count;
            }
        }
    }

    public ConnectChannelBasedOperation(RedundantAvdeccEntitiesController redundantAvdeccEntitiesController,
        IInternalAvdeccConnectionsDataStore connectionsDataStore)
    {
        _redundantAvdeccEntitiesController = redundantAvdeccEntitiesController;
        _connectionsDataStore = connectionsDataStore;

        // ProcessManualConnections runs every manual connection through each strategy in list
        // order, and only the cluster-based strategy is registered.
        _strategies = new()
        {
            new ClusterBasedConnectionStrategy()
        };
    }
}
