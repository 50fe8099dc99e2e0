using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System.Collections.Generic;
using System.Linq;

namespace ControllerService.ChannelBased
{
    /// <summary>
    /// The state of the talker driver. This class shall be derived to implement device specific functionality.
    /// </summary>
    public partial class TalkerState
    {
        /// <summary>
        /// Represents the state of a single output stream of the talker.
        /// </summary>
        private partial class StreamState
        {
            /// <summary>
            /// The entity id of the talker.
            /// </summary>
            private ulong _entityId;

            /// <summary>
            /// Gets the index of the stream in the output stream list.
            /// </summary>
            private ushort _TalkerStreamIndex;

            /// <summary>
            /// Gets the configuration of the talker.
            /// </summary>
            private ITalkerConfiguration _talkerConfiguration;

            /// <summary>
            /// The connections of the stream.
            /// </summary>
            public IList<IAvdeccConnection> Connections;

            public StreamState(ulong entityId, ushort talkerStreamIndex, ITalkerConfiguration talkerConfiguration, IList<IAvdeccConnection> connections)
            {
                _entityId = entityId;
                _TalkerStreamIndex = talkerStreamIndex;
                _talkerConfiguration = talkerConfiguration;
                Connections = connections;
            }


            /// <summary>
            /// Removes all mappings of the stream from the configuration.
            /// </summary>
            public void RemoveMappings()
            {
                // Iterates a snapshot, because ChannelMappings builds a new list on each read, so
                // removing entries from the configuration inside this loop does not disturb the
                // enumeration.
                foreach (var mapping in ChannelMappings)
                {
                    _talkerConfiguration.ChannelMappings.Remove(mapping);
                }
            }

            /// <summary>
            /// Retrieves stream format from configuration.
            /// </summary>
            public ulong CurrentFormat
            {
                // The stream index is used directly as the position in the StreamFormats list, so
                // that list must hold an entry for every stream index kept in the state.
                get { return _talkerConfiguration.StreamFormats[_TalkerStreamIndex]; }
            }

            /// <summary>
            /// Gets the configured channel mappings of the stream.
            /// </summary>
            public IList<ChannelMapping> ChannelMappings =>
                [.. _talkerConfiguration.ChannelMappings.Where(_ => _.StreamIndex == _TalkerStreamIndex)];

            /// <summary>
            /// Adds the mapping.
            /// </summary>
            /// <param name="clusterIndex">Global index of the audio cluster.</param>
            /// <param name="streamIndex">Stream Index.</param>
            /// <param name="streamChannel">Stream Channel.</param>
            /// <param name="audioClusterDataStore">The audio cluster data store.</param>
            /// <returns>ChannelMapping with mapping settings.</returns>
            public ChannelMapping AddMapping(uint clusterIndex, ushort streamIndex, ushort streamChannel, IAudioClusterDataStore audioClusterDataStore)
            {
                // Returns null when the data store has no output cluster with this global index
                // for the talker, and in that case the configuration is left unchanged.
                AudioClusterDynamic cluster = audioClusterDataStore.GetOutputAudioClusterByGlobalIndex(_entityId, clusterIndex);
                if (cluster is null)
                    return null;
                // The global cluster index is narrowed to ushort here, so any index above 65535
                // wraps around. The AvbIndex of the cluster is kept next to the relative mapping.
                ChannelMapping channelMapping = new(new RelativeChannelMapping(streamIndex, streamChannel, (ushort)clusterIndex), cluster.AvbIndex);
                // No duplicate check is made here. Callers must make sure the stream channel is
                // still free.
                _talkerConfiguration.ChannelMappings.Add(channelMapping);
                return channelMapping;
            }

            /// <summary>
            /// Removes the mapping.
            /// </summary>
            /// <param name="streamChannel">Stream Channel.</param>
            public bool RemoveMapping(ushort streamChannel)
            {
                // Every mapping in the configuration is cast to RelativeChannelMapping, so an
                // entry of any other type throws here.
                var channelMapping = _talkerConfiguration.ChannelMappings.FirstOrDefault(_ =>
                    _.StreamIndex == _TalkerStreamIndex &&
                    _.StreamChannel == streamChannel);
                if (channelMapping is null)
                    return false;
                _talkerConfiguration.ChannelMappings.Remove(channelMapping);
                return true;
            }
        }

        /// <summary>
        /// The Avdecc entity.
        /// </summary>
        private IAvdeccEntity _talker;

        /// <summary>
        /// Gets the configuration of the entity.
        /// </summary>
        private readonly IEntityConfiguration _entityConfiguration;

        /// <summary>
        /// The list of (active and inactive) connections to this talker.
        /// </summary>
        private IList<IAvdeccConnection> _connections;

        /// <summary>
        /// The data store of audio cluster and channel mappings.
        /// </summary>
        private readonly IAudioClusterDataStore _audioClusterDataStore;

        /// <summary>
        /// The states of the streams.
        /// </summary>
        private Dictionary<ushort, StreamState> _streamStates;

        /// <summary>
        /// All config mappings available at start of driver.
        /// </summary>
        private IReadOnlyCollection<ChannelMapping> _initMappings;

        /// <summary>
        /// Gets a value indicating whether a new configuration is available.
        /// </summary>
        public bool WasModified { get; set; }

        /// <summary>
        /// Gets a value indicating if a mapping was modified. Some drivers may require reset to make change take effect.
        /// </summary>
        public bool MappingsChanged { get; set; }

        /// <summary>
        /// Gets the Avdecc entity.
        /// </summary>
        public IAvdeccEntity Talker => _talker;

        /// <summary>
        /// Gets the configuration of the entity.
        /// </summary>
        public IEntityConfiguration EntityConfiguration => _entityConfiguration;

        /// <summary>
        /// Gets the entity id of the talker.
        /// </summary>
        public ulong EntityId => _talker.EntityId;

        /// <summary>
        /// Gets a value indicating whether the talker supports dynamic output mappings.
        /// </summary>
        public bool DynamicOutputMappingSupported => _talker.DynamicOutputMappingSupported;

        /// <summary>
        /// Gets the indexes of all streams.
        /// </summary>
        public List<ushort> StreamIndexes => _streamStates.Keys.ToList();

        /// <summary>
        /// Adds a connection to the talker and its stream.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <summary>
        /// Gives every tracked stream that has no format in the configuration the first format it
        /// offers, so that the stream format can be read and matched.
        /// </summary>
        public void SetDefaultStreamFormat() {
            foreach (var stream in _talker.OutputStreams.Where(_ => _streamStates.ContainsKey(_.Index))) {
                if (!_entityConfiguration.TalkerConfiguration.StreamFormats.ContainsKey(stream.Index) && stream.Formats.Count > 0)
                    _entityConfiguration.TalkerConfiguration.StreamFormats[stream.Index] = stream.Formats.First();
            }
        }

        public void AddConnection(AvdeccConnection connection) {
            // The default format is applied only when the first connection arrives, before any
            // other connection is counted. A later connection never resets the format.
            if (_connections.Count == 0) {
            SetDefaultStreamFormat();
            }

            _connections.Add(connection);
            // Throws KeyNotFoundException when the stream index is not a tracked stream, after the
            // connection has already been added to the talker-wide list.
            _streamStates[connection.TalkerStreamIndex]
                .Connections.Add(connection);
        }

        /// <summary>
        /// Removes a connection from the talker and its stream.
        /// </summary>
        /// <param name="connection">The connection.</param>
        public void RemoveConnection(IAvdeccConnection connection) {
            // A connection that belongs to another talker is ignored. This keeps the talker-wide
            // list and the per-stream lists from diverging.
            if (connection.TalkerEntityId != _talker.EntityId)
                return;

            _connections.Remove(connection);
            if (_streamStates.TryGetValue(connection.TalkerStreamIndex, out StreamState streamState)) {
            streamState.Connections.Remove(connection);
            }
        }

        /// <summary>
        /// Constructs the entity state.
        /// </summary>
        /// <param name="talker">Avdecc entity.</param>
        /// <param name="entityConfiguration">Entity configuration.</param>
        /// <param name="connections">Entity connections.</param>
        /// <param name="audioClusterDataStore">Audio cluster data store.</param>
        /// <param name="initMappings">The current mappings.</param>
        public TalkerState(IAvdeccEntity talker, IEntityConfiguration entityConfiguration, IEnumerable<IAvdeccConnection> connections, IAudioClusterDataStore audioClusterDataStore, IReadOnlyCollection<ChannelMapping> initMappings) {
            this._talker = talker;
            this._entityConfiguration = entityConfiguration;
            _connections = new List<IAvdeccConnection>();
            this._audioClusterDataStore = audioClusterDataStore;
            this._initMappings = initMappings;
            _streamStates = new Dictionary<ushort, StreamState>();
            // Only streams on AVB interface 0 are tracked. Streams on other interfaces are unknown
            // to every method that looks up a stream index.
            foreach (var stream in _talker.OutputStreams
                .Where(_ => _.AvbInterfaceIndex == 0)) {
            // Each stream starts with only the given connections that name its index. The
            // talker-wide _connections list still starts empty, so the constructor's connections
            // are not counted by AddConnection.
            _streamStates[stream.Index] = new StreamState(
                talker.EntityId, stream.Index, entityConfiguration.TalkerConfiguration,
                connections.Where(_ => _.TalkerStreamIndex == stream.Index).ToList());
            }
        }

        /// <summary>
        /// Gets the channel mappings of the talker.
        /// </summary>
        /// <returns>The current configuration mappings if dynamic mapping is supported, otherwise the mappings available at start.</returns>
        public IReadOnlyCollection<ChannelMapping> GetMappings()
        {
            IReadOnlyCollection<ChannelMapping> mappings = _initMappings;
            // Without dynamic mapping support, the mappings captured at start are reported, even
            // if the configuration was edited later.
            if (_talker.DynamicOutputMappingSupported) {
                // Copied into a new collection so callers can enumerate it while the configuration
                // changes.
                mappings = [.. EntityConfiguration.TalkerConfiguration.ChannelMappings];
            }
            return mappings;
        }

        /// <summary>
        /// Gets all mappings of an audio cluster.
        /// </summary>
        /// <param name="clusterIndex">Index of the audio cluster.</param>
        public List<ChannelMapping> GetMappingsOfCluster(uint clusterIndex)
        {
            return GetMappings()
                .Where(_ => _.ClusterIndex == clusterIndex)
                .ToList();
        }

        /// <summary>
        /// Gets all mappings of the given streams.
        /// </summary>
        /// <param name="streamIndexes">Indexes of the streams.</param>
        public List<ChannelMapping> GetMappingsOfStreams(List<ushort> streamIndexes)
        {
            return GetMappings()
                .Where(_ => streamIndexes.Contains(_.StreamIndex))
                .ToList();
        }

        /// <summary>
        /// Gets the mapping of a stream channel.
        /// </summary>
        /// <param name="streamIndex">Stream Index.</param>
        /// <param name="streamChannel">Stream Channel.</param>
        public ChannelMapping GetMapping(ushort streamIndex, uint streamChannel)
        {
            return GetMappings().FirstOrDefault(_ =>
                _.StreamIndex == streamIndex &&
                _.StreamChannel == streamChannel);
        }

        /// <summary>
        /// Gets the current format of a stream.
        /// </summary>
        /// <param name="streamIndex">Stream Index.</param>
        /// <returns>The current format, or 0 if the stream is unknown.</returns>
        public ulong GetStreamFormat(ushort streamIndex)
        {
            _streamStates.TryGetValue(streamIndex, out StreamState streamState);
            // An unknown stream yields 0 rather than throwing.
            return streamState?.CurrentFormat ?? 0;
        }

        /// <summary>
        /// Gets the connections of a stream.
        /// </summary>
        /// <param name="streamIndex">Stream Index.</param>
        public IList<IAvdeccConnection> GetConnections(ushort streamIndex)
        {
            _streamStates.TryGetValue(streamIndex, out StreamState streamState);
            // An unknown stream yields a fresh empty list. Adding to that list does not attach
            // anything to the talker.
            return streamState?.Connections ?? new List<IAvdeccConnection>();
        }

        /// <summary>
        /// Removes the mapping of a stream channel.
        /// </summary>
        /// <param name="streamIndex">Stream Index.</param>
        /// <param name="streamChannel">Stream Channel.</param>
        /// <returns>True if a mapping was removed, otherwise false.</returns>
        public bool RemoveMapping(ushort streamIndex, ushort streamChannel)
        {
            var streamState = System.Collections.Generic.CollectionExtensions.GetValueOrDefault<ushort, StreamState>(_streamStates, streamIndex);
            if (streamState is null)
                return false;

            return streamState.RemoveMapping(streamChannel);
        }

        /// <summary>
        /// Tries to map an audio cluster to a free channel of a stream.
        /// </summary>
        /// <param name="streamIndex">Stream Index.</param>
        /// <param name="clusterIndex">Global index of the audio cluster.</param>
        /// <param name="preferredChannels">Stream channels to try first.</param>
        /// <returns>The new mapping, or null if none could be added.</returns>
        public ChannelMapping TryAddMapping(ushort streamIndex, uint clusterIndex, List<ushort> preferredChannels)
        {
            var streamState = System.Collections.Generic.CollectionExtensions.GetValueOrDefault<ushort, StreamState>(_streamStates, streamIndex);
            if (streamState is null)
                return null;

            uint channels = StreamFormatHelper.GetChannels(streamState.CurrentFormat);
            // Adding is attempted only while fewer mappings exist than the format has channels.
            // For example, a 2-channel format that already has 2 mappings returns null at once.
            if (channels > streamState.ChannelMappings.Count)
            {
                // Preferred channels are tried first, in the given order. They are not checked
                // against the channel count, so a preferred channel can lie outside the format's
                // range.
                foreach (ushort channelIndex in preferredChannels ?? new List<ushort>())
                {
                    if (streamState.ChannelMappings.Any(_ =>
                        _.StreamChannel == channelIndex))
                        continue;

                    var channelMapping = streamState.AddMapping(clusterIndex, streamIndex, channelIndex, _audioClusterDataStore);
                    // A null result means the cluster is not known to the data store. The next
                    // candidate channel is tried, although it will fail the same way.
                    if (channelMapping is not null)
                    {
                        WasModified = true;
                        MappingsChanged = true;
                        return channelMapping;
                    }
                }

                // The fallback takes the lowest free channel below the channel count. For example,
                // with 4 channels and channels 0 and 2 taken, channel 1 is chosen.
                for (ushort streamChannel = 0; streamChannel < channels; streamChannel++)
                {
                    if (streamState.ChannelMappings.Any(_ =>
                        _.StreamChannel == streamChannel))
                        continue;

                    var channelMapping = streamState.AddMapping(clusterIndex, streamIndex, streamChannel, _audioClusterDataStore);
                    if (channelMapping is not null)
                    {
                        WasModified = true;
                        MappingsChanged = true;
                        return channelMapping;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to map an audio cluster to a stream with one of the given formats.
        /// </summary>
        /// <param name="formats">The accepted stream formats.</param>
        /// <param name="clusterIndex">Global index of the audio cluster.</param>
        /// <returns>The new mapping, or null if none could be added.</returns>
        public ChannelMapping TryAddMappingToCompatibleStream(ICollection<ulong> formats, uint clusterIndex)
        {
            // Streams are tried in dictionary enumeration order, and the first stream that accepts
            // the mapping wins.
            foreach ((ushort streamIndex, StreamState streamState) in _streamStates)
            {
                if (!formats.Contains(streamState.CurrentFormat))
                    continue;

                // No preferred channels are passed, so the lowest free channel of the stream is
                // used.
                var channelMapping = TryAddMapping(streamIndex, clusterIndex, null);
                if (channelMapping is not null)
                    return channelMapping;
            }

            return null;
        }

        /// <summary>
        /// Sets a new format on all streams without connections.
        /// </summary>
        public void SetNewStreamFormatsOfUnconnectedStreams()
        {
            foreach ((ushort streamIndex, StreamState streamState) in _streamStates)
            {
                // Streams with connections keep their format, so active connections are not
                // disturbed.
                if (streamState.Connections.Count != 0)
                    continue;

                // The forced variant ignores any allowed-format list and takes the first format
                // that matches.
                bool changed = SetNewStreamFormatForeced(streamIndex);
                WasModified = WasModified | changed;
            }
        }

        public bool SetNewStreamFormat(ushort streamIndex, ICollection<ulong> formats)
        {
            return SetNewStreamFormat(streamIndex, formats, false);
        }

        public bool SetNewStreamFormatForeced(ushort streamIndex)
        {
            return SetNewStreamFormat(streamIndex, new List<ulong>(), true);
        }

        public bool SetNewStreamFormat(ushort streamIndex, ICollection<ulong> formats, bool forced)
        {
            var streamState = _streamStates[streamIndex];

            // A stream that has connections is changed only when the change is forced.
            if (streamState.Connections.Count == 0 || forced)
            {
                // Throws InvalidOperationException if the talker has no output stream with this
                // index.
                var stream = _talker.OutputStreams.First(_ => _.Index == streamIndex);

                // get current stream format
                var currentFormat = streamState.CurrentFormat;
                // The sample rate of the current format is kept, and only the channel count is
                // varied.
                var frequency = StreamFormatHelper.GetFrequency(currentFormat);

                // Channel counts are tried from largest to smallest, so the widest supported
                // format at the current frequency is chosen.
                foreach (uint channels in new List<uint>([8, 4, 2, 1]))
                {
                    var newFormat = StreamFormatHelper.FindStreamFormatMatchingChannels(stream.Formats, channels, frequency);
                    // A result of 0 means no format matched. Unless the change is forced, the
                    // match must also be in the allowed list, otherwise the next smaller channel
                    // count is tried.
                    if ((formats.Contains(newFormat) || forced) && newFormat != 0)
                    {
                        // The format is written even when it equals the current one. In that case
                        // only the returned flag and WasModified stay unchanged.
                        EntityConfiguration.TalkerConfiguration.StreamFormats[streamIndex] = newFormat;
                        bool changed = newFormat != currentFormat;
                        WasModified = WasModified | changed;
                        return changed;
                    }
                }

                // Nothing is written when no channel count gives an acceptable format, so the
                // current format stays.
                return false;
            }
            else
            {
                return false;
            }
        }
    }
}
