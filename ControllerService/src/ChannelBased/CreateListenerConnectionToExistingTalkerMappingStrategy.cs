/*
 * Connects a listener channel to a talker stream that already exists, instead of creating a new
 * one. It takes the listener's first free input stream and picks the talker cluster's first
 * mapping whose stream format that listener stream accepts. It then records the connection on the
 * talker state and rebinds the listener configuration. Finally it maps the talker's stream channel
 * into the listener's input cluster. Each failed step returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService.ChannelBased
{
    public class CreateListenerConnectionToExistingTalkerMappingStrategy(
        RedundantAvdeccEntitiesController redundantAvdeccEntitiesController,
        IAudioClusterDataStore audioClusterDataStore)
        : BaseConnectChannelsStrategy
    {
        private readonly RedundantAvdeccEntitiesController _redundantAvdeccEntitiesController =
            redundantAvdeccEntitiesController;

        private readonly IAudioClusterDataStore _audioClusterDataStore = audioClusterDataStore;

        public override bool Connect(
            ChannelConnection target,
            TalkerState talkerState,
            Dictionary<IAvdeccEntity, IEntityConfiguration> entityConfigurations)
        {
            IListenerConfiguration listenerConfiguration =
                entityConfigurations[target.listener].ListenerConfiguration;
            List<ChannelMapping> talkerMappings =
                talkerState.GetMappingsOfCluster(target.TalkerClusterIndex);

            ushort firstFreeStreamIndex = 0;
            // Any exception while finding a free listener stream index ends the attempt with
            // false, before any state is changed.
            try
            {
                firstFreeStreamIndex = GetFreeListenerStreamIndex(target.listener, listenerConfiguration);
            }
            catch (Exception)
            {
                return false;
            }

            ICollection<ulong> listenerFormats = target.listener.InputStreams
                .First(stream => stream.Index == firstFreeStreamIndex).Formats;
            // Null here means no talker stream in this cluster currently uses a format the
            // listener stream can take.
            ChannelMapping talkerMapping = talkerMappings.FirstOrDefault(
                mapping => listenerFormats.Contains(talkerState.GetStreamFormat(mapping.StreamIndex)));
            if (talkerMapping == null)
            {
                return false;
            }

            var connection = new AvdeccConnection(
                target.listener.EntityId,
                firstFreeStreamIndex,
                target.talker.EntityId,
                talkerMapping.StreamIndex,
                AvdeccConnectionType.ChannelBased);
            // The talker format is updated from the listener's formats before the channel check
            // below, so that check reads the updated format.
            talkerState.SetNewStreamFormat(talkerMapping.StreamIndex, listenerFormats);

            // With fixed output mappings, the channel must fit the stream: a 2-channel format
            // allows channels 0 and 1, so channel 2 fails.
            if (!talkerState.DynamicOutputMappingSupported &&
                StreamFormatHelper.GetChannels(talkerState.GetStreamFormat(talkerMapping.StreamIndex)) <=
                talkerMapping.StreamChannel)
            {
                return false;
            }

            talkerState.AddConnection(connection);
            listenerConfiguration =
                _redundantAvdeccEntitiesController.CreateBindListenerConfiguration(listenerConfiguration, connection);
            // Clears earlier mappings on this listener stream so only the mapping added below
            // points at it.
            listenerConfiguration.RemoveAllChannelMappingToStream(firstFreeStreamIndex);
            // Written back because the bind call returns the configuration to use from here on.
            entityConfigurations[target.listener].ListenerConfiguration = listenerConfiguration;

            AudioClusterDynamic inputCluster =
                _audioClusterDataStore.GetInputAudioClusterByGlobalIndex(target.listener.EntityId, target.ListenerClusterIndex);
            if (inputCluster == null)
            {
                return false;
            }

            // The listener stream channel equals the talker's stream channel, targeting the
            // listener cluster at the data store's AvbIndex.
            listenerConfiguration.AddChannelMapping(
                new ChannelMapping(
                    new RelativeChannelMapping(
                        connection.ListenerStreamIndex,
                        talkerMapping.StreamChannel,
                        (ushort)target.ListenerClusterIndex),
                    inputCluster.AvbIndex),
                out _);
            return true;
        }
    }
}
