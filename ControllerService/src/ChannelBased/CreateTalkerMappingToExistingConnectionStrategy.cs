/*
 * Routes a talker channel to a listener channel over a stream connection that the listener already
 * has from that talker, instead of making a new stream. Connect picks the listener's connections
 * from the target talker and tries them in turn, returning true on the first success.
 * TryCreateChannelConnectionUsingConnection asks talkerState for a mapping on the connection's
 * talker stream and then adds the matching channel mapping to the listener configuration. With
 * dynamic output mapping, an unused talker mapping on each stream is removed before trying.
 * Without it, the default stream format is set first.
 */
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService.ChannelBased
{
    public class CreateTalkerMappingToExistingConnectionStrategy : BaseConnectChannelsStrategy
    {
        private readonly RedundantAvdeccEntitiesController _redundantAvdeccEntitiesController;
        private readonly IAudioClusterDataStore _audioClusterDataStore;

        public CreateTalkerMappingToExistingConnectionStrategy(RedundantAvdeccEntitiesController redundantAvdeccEntitiesController, IAudioClusterDataStore audioClusterDataStore)
        {
            _redundantAvdeccEntitiesController = redundantAvdeccEntitiesController;
            _audioClusterDataStore = audioClusterDataStore;
        }

        /// <summary>
        /// Returns false if talkerState yields no mapping or the listener's input audio cluster is
        /// not found. Returns true if the listener already routes the chosen stream channel, or
        /// once the new listener mapping is added.
        /// </summary>
        private bool TryCreateChannelConnectionUsingConnection(ChannelConnection target,
                                                               IAvdeccConnection connection, TalkerState talkerState,
                                                               IListenerConfiguration listenerConfiguration)
        {
            // Mappings of this stream that already feed the target listener channel
            var channelMappings =
                listenerConfiguration.ChannelMappings.Where(mapping => mapping.StreamIndex == connection.ListenerStreamIndex &&
                                                                       mapping.ClusterIndex == target.ListenerClusterIndex);

            // Receives the stream channels the listener already maps from this stream to the
            // target cluster. A null result means no mapping could be made on this stream.
            var talkerMapping = talkerState.TryAddMapping(connection.TalkerStreamIndex, target.TalkerClusterIndex,
                channelMappings.Select(static mapping => mapping.StreamChannel).ToList());

            if (talkerMapping == null)
            {
                return false;
            }

            // The listener already routes this stream channel to the target channel
            if (channelMappings.Any(mapping => mapping.StreamChannel == talkerMapping.StreamChannel))
            {
                return true;
            }

            var audioCluster =
                _audioClusterDataStore.GetInputAudioClusterByGlobalIndex(target.listener.EntityId, target.ListenerClusterIndex);
            if (audioCluster == null)
            {
                return false;
            }

            // The listener mapping uses the stream channel chosen by the talker and the cluster's
            // AvbIndex. Any mapping it displaces comes back in oldMapping, which is not used.
            listenerConfiguration.AddChannelMapping(new ChannelMapping(new RelativeChannelMapping(connection.ListenerStreamIndex,
                    talkerMapping.StreamChannel, (ushort)target.ListenerClusterIndex), audioCluster.AvbIndex), out var oldMapping);
            return true;
        }

        public override bool Connect(ChannelConnection target,
                                     TalkerState talkerState,
                                     Dictionary<IAvdeccEntity, IEntityConfiguration> configurations)
        {
            // The dictionary indexer throws KeyNotFoundException if the listener has no
            // configuration entry.
            var listenerConfiguration = configurations[target.listener].ListenerConfiguration;

            // The query is lazy, so it is evaluated again each time it is enumerated below.
            var connections =
                listenerConfiguration.Connections.Where(
                    x => x.TalkerEntityId == target.talker.EntityId);

            // Without dynamic output mapping, the talker's default stream format is set and each
            // connection is tried as is.
            if (!talkerState.DynamicOutputMappingSupported)
            {
                talkerState.SetDefaultStreamFormat();
                foreach (var connectionTemp in connections)
                {
                    if (TryCreateChannelConnectionUsingConnection(target, connectionTemp, talkerState, listenerConfiguration))
                    {
                        return true;
                    }
                }
                return false;
            }

            foreach (var connectionTemp in connections)
            {
                // Free an unused talker mapping of this stream so that it can be reused
                var unusedMappings = GetUnusedTalkerMappings(talkerState,
                    entityId => GetConfig(_redundantAvdeccEntitiesController, entityId, configurations),
                    new List<ushort> { connectionTemp.TalkerStreamIndex });
                if (unusedMappings.Count > 0)
                {
                    // Only the first unused mapping is removed per connection. If the retry then
                    // fails, it stays removed and the loop moves on.
                    talkerState.RemoveMapping(unusedMappings[0].StreamIndex, unusedMappings[0].StreamChannel);
                    if (TryCreateChannelConnectionUsingConnection(target, connectionTemp, talkerState, listenerConfiguration))
                    {
                        return true;
                    }
                }
            }
            // Reached when the talker has no connection to this listener, or no connection
            // produced a mapping.
            return false;
        }
    }
}
