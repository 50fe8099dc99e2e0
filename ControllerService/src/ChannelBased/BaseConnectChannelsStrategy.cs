/*
 * Provides shared helpers for channel-connection strategies, whose subclasses implement Connect.
 * The static methods find a talker's channel mappings that no connected listener consumes yet,
 * look up an entity's configuration with pending entries from the supplied dictionary taking
 * precedence, and pick the lowest free listener input stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel;

namespace ControllerService.ChannelBased
{
    using Datastore = ControllerServiceModel.Datastore;

    public abstract class BaseConnectChannelsStrategy : IConnectChannelsStrategy
    {
        public abstract bool Connect(
            ChannelConnection target,
            TalkerState talkerState,
            Dictionary<Datastore.Model.IAvdeccEntity, Datastore.Model.IEntityConfiguration> configurations
            );

        /// <summary>
        /// Returns the talker mappings of the given streams, or of all talker streams when none are
        /// given, minus those whose channel a connected listener maps on its connected stream.
        /// </summary>
        protected static List<Datastore.Model.ChannelMapping> GetUnusedTalkerMappings(
            TalkerState talkerState,
            Func<ulong, Datastore.Model.IEntityConfiguration?> getListenerConfig,
            List<ushort>? streamIndexes = null)
        {
            if (streamIndexes == null)
            {
                streamIndexes = talkerState.StreamIndexes;
            }
            var talkerMappings = talkerState.GetMappingsOfStreams(streamIndexes);
            foreach (var streamIndex in streamIndexes)
            {
                var connections = talkerState.GetConnections(streamIndex);
                foreach (var connection in connections)
                {
                    // A listener with no configuration or no listener configuration removes
                    // nothing.
                    var cms = getListenerConfig(connection.ListenerEntityId)?.ListenerConfiguration?.ChannelMappings ?? new List<Datastore.Model.ChannelMapping>();
                    foreach (var listenerMapping in cms.Where(m => m.StreamIndex == connection.ListenerStreamIndex))
                    {
                        // Matching is by stream channel. For example, if talker stream 1 feeds
                        // listener stream 0 and the listener maps channel 3 on stream 0, the
                        // talker mapping for stream 1, channel 3 is dropped.
                        talkerMappings.RemoveAll(m => m.StreamIndex == connection.TalkerStreamIndex && m.StreamChannel == listenerMapping.StreamChannel);
                    }
                }
            }
            return talkerMappings;
        }

        protected static Datastore.Model.IEntityConfiguration? GetConfig(
            RedundantAvdeccEntitiesController controller,
            ulong entityId,
            IDictionary<Datastore.Model.IAvdeccEntity, Datastore.Model.IEntityConfiguration> configurations
        )
        {
            var entity = controller.GetEntity(entityId);
            if (entity == null)
            {
                return null;
            }
            // A configuration in the dictionary wins over the controller's current one.
            if (configurations.TryGetValue(entity, out var currentConfig))
            {
                return currentConfig;
            }
            return controller.GetCurrentEntityConfiguration(entity);
        }

        protected static ushort GetFreeListenerStreamIndex(
            Datastore.Model.IAvdeccEntity entity,
            Datastore.Model.IListenerConfiguration listenerConfig
        )
        {
            // Candidates are audio inputs that are either non-redundant or on interface 0, so a
            // redundant pair is considered only once.
            var availableStreamIndexes = new HashSet<ushort>(entity.InputStreams
                .Where(s => StreamFormatHelper.IsAudioStream(s) && (s.RedundantStreamIndexes.Count == 0 || s.AvbInterfaceIndex == 0))
                .Select(s => s.Index));
            // A talker id of 0 marks a connection as unused, so its stream stays free.
            var streams = listenerConfig
                .Connections
                .Where(c => c.TalkerEntityId != 0)
                .Select(c => c.ListenerStreamIndex);
            foreach (var stream in streams)
            {
                availableStreamIndexes.Remove(stream);
            }
            if (availableStreamIndexes.Count == 0)
            {
                // Returns 0 when every candidate stream is taken; otherwise the lowest free index
                // is returned.
                return 0;
            }
            return availableStreamIndexes.Min();
        }
    }
}
