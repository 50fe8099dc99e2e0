/*
 * Keeps one listener's AVDECC connections and channel mappings and edits the collections it was
 * given in place. Disconnecting channels removes their mappings. Any stream left with no mapping,
 * along with its primary and redundant streams, is then marked for unbinding: its stored
 * connection is swapped for a placeholder with DISCONNECT status. Other methods rewrite entity IDs
 * across all connections, or add and remove mappings by cluster index or stream index.
 */
namespace ControllerServiceModel.Datastore.Model
{
    public class ListenerConfiguration : IListenerConfiguration
    {
        public ListenerConfiguration(ICollection<IAvdeccConnection> connections, ICollection<ChannelMapping> channelMappings)
        {
            Connections = connections;
            ChannelMappings = channelMappings;
        }

        public ICollection<IAvdeccConnection> Connections { get; init; }

        public ICollection<ChannelMapping> ChannelMappings { get; init; }

        public Dictionary<ushort, string> StreamNames { get; set; }

        public Dictionary<ushort, ulong> DisconnectedStreamFormats { get; set; }

        /// <summary>
        /// Returns the removed mappings and the connections that were replaced. Example: channels 0
        /// and 1 map to stream 3, no other mapping uses stream 3, and input stream 3 lists
        /// redundant stream 5. Then both 3 and 5 are marked for unbinding.
        /// </summary>
        public DisconnectChannelsResult DisconnectChannels(
            IEnumerable<uint> listenerChannels,
            IAvdeccEntity entity)
        {
            var connections = new List<IAvdeccConnection>();

            var mappings = ChannelMappings
                .Where(m => listenerChannels.Contains(m.ClusterIndex))
                .ToList();

            var streams = mappings.Select(m => m.StreamIndex).ToHashSet();

            foreach (var mapping in mappings)
                ChannelMappings.Remove(mapping);

            var releasedStreamIndexes = new HashSet<ushort>();

            foreach (var streamIndex in streams)
            {
                // A stream still fed by a remaining mapping stays bound.
                if (ChannelMappings.Any(m => m.StreamIndex == streamIndex))
                    continue;

                // Matches on the primary index or any redundant index, so reaching a stream
                // through its redundant index also releases the primary.
                var inputStream = entity.InputStreams.FirstOrDefault(i => i.Index == streamIndex || i.RedundantStreamIndexes.Contains(streamIndex));
                var redundantStreamIndexes = inputStream?.RedundantStreamIndexes ?? new List<ushort>();
                // streamIndex and inputStream.Index can be equal; that repeat is skipped by the
                // release check below.
                var streamIndexes = new List<ushort>(2 + redundantStreamIndexes.Count);
                streamIndexes.Add(streamIndex);
                if (inputStream != null)
                    streamIndexes.Add(inputStream.Index);
                streamIndexes.AddRange(redundantStreamIndexes);

                foreach (var index in streamIndexes)
                {
                    // The set is shared across all streams, so a primary and redundant pair
                    // reached from both sides is marked only once.
                    if (!releasedStreamIndexes.Add(index))
                        continue;

                    var connection = MarkToUnbind(entity.EntityId, index);
                    if (connection != null)
                        connections.Add(connection);
                }
            }

            return new DisconnectChannelsResult(connections, mappings);
        }

        /// <summary>
        /// Returns the connection that was removed, or null. The DISCONNECT placeholder is added
        /// even when no connection existed.
        /// </summary>
        public IAvdeccConnection? MarkToUnbind(
             ulong entityId,
             ushort streamIndex)
        {
            var connection = Connections.FirstOrDefault(i => i.ListenerEntityId == entityId && i.ListenerStreamIndex == streamIndex);

            if (connection != null)
                Connections.Remove(connection);

            Connections.Add(new AvdeccConnection(entityId, streamIndex, 0ul, (ushort)0, AvdeccConnectionType.Unknown) { Status = IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT });

            return connection;
        }

        public void ReplaceListeners(
                    IDictionary<ulong, ulong> entityIdMap)
        {
            var connections = new List<IAvdeccConnection>();

            foreach (var connection in Connections)
            {
                // Talker IDs missing from the map are kept unchanged.
                if (!entityIdMap.TryGetValue(connection.TalkerEntityId, out var talkerEntityId))
                    talkerEntityId = connection.TalkerEntityId;

                // Every listener ID must be in the map, because the indexer throws
                // KeyNotFoundException otherwise.
                connections.Add(new AvdeccConnection(entityIdMap[connection.ListenerEntityId], connection.ListenerStreamIndex, talkerEntityId, connection.TalkerStreamIndex, connection.ConnectionType));
            }

            // The replacements were collected first because Connections cannot change while it is
            // being enumerated.
            Connections.Clear();

            foreach (var connection in connections)
                Connections.Add(connection);
        }

        public void AddChannelMapping(
            ChannelMapping channelMapping, out ChannelMapping removedMapping)
        {
            // Any mapping with the same cluster index is replaced; removedMapping is null when
            // there was none.
            removedMapping = RemoveChannelMapping(channelMapping.ClusterIndex);
            ChannelMappings.Add(channelMapping);
        }

        public ChannelMapping? RemoveChannelMapping(
            ushort clusterIndex)
        {
            var channelMapping = ChannelMappings.FirstOrDefault(i => i.ClusterIndex == clusterIndex);

            if (channelMapping != null)
                ChannelMappings.Remove(channelMapping);

            return channelMapping;
        }

        public void RemoveAllChannelMappingToStream(
            ushort streamIndex)
        {
            // ToList takes a copy so that items can be removed from ChannelMappings while
            // iterating.
            var channelMappings = ChannelMappings.Where(i => i.StreamIndex == streamIndex).ToList();

            channelMappings.ForEach(i => ChannelMappings.Remove(i));
        }
    }
}
