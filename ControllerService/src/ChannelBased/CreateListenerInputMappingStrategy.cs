/*
 * Connects a talker cluster to a listener cluster by reusing a stream connection the listener
 * already has from that talker. Connect takes the first talker mapping whose stream is already
 * connected, finds the listener's input audio cluster in the data store, and adds a listener
 * channel mapping on that stream. It returns false if either lookup fails.
 */
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;

namespace ControllerService.ChannelBased
{
    public class CreateListenerInputMappingStrategy : IConnectChannelsStrategy
    {
        private readonly IAudioClusterDataStore _audioClusterDataStore;

        public CreateListenerInputMappingStrategy(IAudioClusterDataStore audioClusterDataStore)
        {
            _audioClusterDataStore = audioClusterDataStore;
        }

        public bool Connect(ChannelConnection target, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> entities)
        {
            // The dictionary indexer throws if the listener entity has no configuration entry.
            IListenerConfiguration listenerConfig = entities[target.listener].ListenerConfiguration;

            var existingListenerMappings = listenerConfig.Connections.Where(conn => conn.TalkerEntityId == target.talker.EntityId);

            var talkerMaps = talkerState.GetMappingsOfCluster(target.TalkerClusterIndex);

            ChannelMapping? existingMapping = null;
            IAvdeccConnection? existingConn = null;

            foreach (ChannelMapping talkerMapping in talkerMaps)
            {
                // A mapping is usable when the talker can remap outputs, or when its channel fits
                // the stream format; for example, an 8-channel stream accepts StreamChannel 0 to 7
                // but not 8.
                if (talkerState.DynamicOutputMappingSupported
                    || StreamFormatHelper.GetChannels(talkerState.GetStreamFormat(talkerMapping.StreamIndex)) > talkerMapping.StreamChannel)
                {
                    existingConn = listenerConfig.Connections.FirstOrDefault(conn => talkerMapping.StreamIndex == conn.TalkerStreamIndex && conn.TalkerEntityId == target.talker.EntityId);

                    // The first match wins, so mapping order decides which talker stream is
                    // reused.
                    if (existingConn != null)
                    {
                        existingMapping = talkerMapping;
                        break;
                    }
                }
            }

            if (existingMapping == null || existingConn == null)
            {
                return false;
            }

            AudioCluster dynamicListenerMapping = _audioClusterDataStore.GetInputAudioClusterByGlobalIndex(target.listener.EntityId, target.ListenerClusterIndex);

            if (dynamicListenerMapping == null)
            {
                return false;
            }

            // The listener index comes from the connected stream and the channel number from the
            // talker mapping, so both ends use the same channel position.
            listenerConfig.AddChannelMapping(new ChannelMapping(new RelativeChannelMapping(existingConn.ListenerStreamIndex, existingMapping.StreamChannel, (ushort)target.ListenerClusterIndex), dynamicListenerMapping.AvbIndex), out ChannelMapping? addedMapping);

            return true;
        }
    }
}
