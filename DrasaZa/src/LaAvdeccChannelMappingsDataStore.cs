/*
 * Keeps a per-entity store of audio channel mappings for AVDECC entities, filled from controller
 * observer callbacks and read through the channel mappings data store interface. When an entity
 * comes online, its stream ports on audio unit 0 are scanned and their mappings are stored. Later
 * change callbacks replace the stored mappings of one stream port. Each stored port entry is a
 * list of ChannelMapping values whose channel index is offset by the clusters of all preceding
 * ports of the same direction. Every update raises InputMappingsChanged or OutputMappingsChanged
 * with the entity's combined mappings. Going offline or being forgotten drops all stored state for
 * the entity.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity.model;
using NLog;

namespace DrasaZa
{
    public class LaAvdeccChannelMappingsDataStore : ControllerObserver, IChannelMappingsDataStore
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Maps entity ID to stream port index to that port's mappings; a port entry is replaced
        /// whole on each update and is never edited in place.
        /// </summary>
        private readonly ConcurrentDictionary<UInt64, ConcurrentDictionary<UInt16, ICollection<ChannelMapping>>> _inputMappings = new ConcurrentDictionary<UInt64, ConcurrentDictionary<UInt16, ICollection<ChannelMapping>>>();
        private readonly ConcurrentDictionary<UInt64, ConcurrentDictionary<UInt16, ICollection<ChannelMapping>>> _outputMappings = new ConcurrentDictionary<UInt64, ConcurrentDictionary<UInt16, ICollection<ChannelMapping>>>();
        /// <summary>
        /// Used as a set of online entity IDs; the byte value carries no meaning.
        /// </summary>
        private readonly ConcurrentDictionary<UInt64, byte> _onlineEntities = new ConcurrentDictionary<UInt64, byte>();

        public event EventHandler<IChannelMappingsDataStore.ChannelMappingsChangedEvent> InputMappingsChanged;
        public event EventHandler<IChannelMappingsDataStore.ChannelMappingsChangedEvent> OutputMappingsChanged;
        public event EventHandler<EntityOfflineEventArgs> EntityOffline;

        public override void onStreamPortInputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex)
        {
            UpdateInputAudioMappings(entity, streamPortIndex);
        }

        public override void onStreamPortOutputAudioMappingsChanged(Controller controller, ControlledEntity entity, ushort streamPortIndex)
        {
            UpdateOutputAudioMappings(entity, streamPortIndex);
        }

        /// <summary>
        /// Marks the entity online, then reads the mappings already present in the current
        /// configuration, since change callbacks only report later changes.
        /// </summary>
        public override void onEntityOnline(Controller controller, ControlledEntity entity)
        {
            var entityId = GetEntityId(entity);
            _onlineEntities.TryAdd(entityId, 0);

            foreach (var (audioUnitIndex, audioUnitNode) in entity.getCurrentConfigurationNode().audioUnits)
            {
                // Only the first audio unit is scanned; ports of other audio units are never read
                // here.
                if (audioUnitIndex != 0)
                {
                    continue;
                }

                foreach (var (streamPortIndex, streamPortNode) in audioUnitNode.streamPortInputs)
                {
                    if (streamPortNode.staticModel.hasDynamicAudioMap)
                    {
                        // Goes through the same path as a change notification, so each dynamic
                        // input port is stored and raises InputMappingsChanged.
                        onStreamPortInputAudioMappingsChanged(controller, entity, streamPortIndex);
                    }
                }

                foreach (var (streamPortIndex, streamPortNode) in audioUnitNode.streamPortOutputs)
                {
                    // Output ports with dynamic maps are read through the controller's
                    // non-redundant mappings.
                    if (streamPortNode.staticModel.hasDynamicAudioMap)
                    {
                        onStreamPortOutputAudioMappingsChanged(controller, entity, streamPortIndex);
                    }
                    else if (streamPortNode.audioMaps.Count > 0)
                    {
                        var mappings = new AudioMappingVector();
                        foreach (var (_, audioMapNode) in streamPortNode.audioMaps)
                        {
                            mappings.AddRange(audioMapNode.staticModel.mappings);
                        }

                        UpdateStreamPortOutputAudioMappings(entity, streamPortIndex, mappings);
                    }
                }
            }
        }

        public override void onEntityOffline(Controller controller, ControlledEntity entity)
        {
            var entityId = GetEntityId(entity);
            // The online marker and the stored input and output mappings are removed here, so the
            // getters no longer report this entity after it goes offline.
            ForgetEntity(entityId, null);
            // ForgetEntity was passed a null entity, so it raised no event, and EntityOffline is
            // raised exactly once here.
            EntityOffline?.Invoke(this, new EntityOfflineEventArgs(entityId, entity.isVirtual()));
        }

        /// <summary>
        /// Builds a new dictionary on each call, holding one combined list per entity that has
        /// stored output mappings. Entities with no stored output ports are absent rather than
        /// mapped to an empty list.
        /// </summary>
        public virtual IDictionary<UInt64, IReadOnlyCollection<ChannelMapping>> GetOutputMappings()
        {
            return _outputMappings.ToDictionary(x => x.Key, x => GetOutputMappingsForEntity(x.Key));
        }

        public virtual IDictionary<UInt64, IReadOnlyCollection<ChannelMapping>> GetInputMappings()
        {
            return _inputMappings.ToDictionary(x => x.Key, x => GetInputMappingsForEntity(x.Key));
        }

        public override void ForgetEntity(UInt64 entityId, AvdeccEntity entity)
        {
            // All three removals are independent and do nothing for an unknown ID, so forgetting
            // an entity twice is harmless.
            _onlineEntities.TryRemove(entityId, out _);
            _inputMappings.TryRemove(entityId, out _);
            _outputMappings.TryRemove(entityId, out _);
            // The event is raised only when the caller supplies the entity, because IsVirtual is
            // read from it.
            if (entity != null)
            {
                EntityOffline?.Invoke(this, new EntityOfflineEventArgs(entityId, entity.IsVirtual));
            }
        }

        public bool IsEntityOnline(UInt64 entityId)
        {
            return _onlineEntities.ContainsKey(entityId);
        }

        private void UpdateInputAudioMappings(ControlledEntity entity, UInt16 streamPortIndex)
        {
            // Entities for which IsMilanTalkerOrListener returns false are skipped entirely:
            // nothing is stored and no event is raised.
            if (!IsMilanTalkerOrListener(entity))
            {
                return;
            }

            var streamPortNode = entity.getStreamPortInputNode(entity.getCurrentConfigurationIndex(), streamPortIndex);
            var mappings = entity.getStreamPortInputAudioMappings(streamPortIndex);

            // The debug line is written only when the port reports no mappings at all.
            if (!mappings.Any())
            {
                _logger.Debug("Received input audiomappings. Entityid: {0} streamPortIndex: {1} mappingCount: {2}", entity.getEntity().getEntityID(), streamPortIndex, mappings.Count);
            }

            var adpId = entity.getEntity().getEntityID();

            if (!_inputMappings.TryGetValue(adpId, out var inputMappingsPorts))
            {
                inputMappingsPorts = new ConcurrentDictionary<UInt16, ICollection<ChannelMapping>>();
                _inputMappings[adpId] = inputMappingsPorts;
            }

            // Sums numberOfClusters over every input port with a lower index. For example, if
            // ports 0 and 1 have 8 and 4 clusters, port 2 starts at channel index 12.
            var globalChannelIndexOffset = 0;
            for (UInt16 index = 0; index < streamPortIndex; index++)
            {
                var precedingStreamPortNode = entity.getStreamPortInputNode(entity.getCurrentConfigurationIndex(), index);
                globalChannelIndexOffset += precedingStreamPortNode.staticModel.numberOfClusters;
            }

            var channelMappings = GenerateMappings(streamPortNode, globalChannelIndexOffset, mappings);
            // Overwrites any earlier list for this port, so mappings removed on the device also
            // disappear here.
            inputMappingsPorts[streamPortIndex] = channelMappings;

            // The event carries the combined mappings across all ports of the entity, not only the
            // port that changed.
            InputMappingsChanged?.Invoke(this, new IChannelMappingsDataStore.ChannelMappingsChangedEvent(adpId, GetInputMappingsForEntity(adpId)));
        }

        private void UpdateOutputAudioMappings(ControlledEntity entity, UInt16 streamPortIndex)
        {
            if (IsMilanTalkerOrListener(entity))
            {
                var mappings = entity.getStreamPortOutputNonRedundantAudioMappings(streamPortIndex);
                UpdateStreamPortOutputAudioMappings(entity, streamPortIndex, mappings);
            }
        }

        /// <summary>
        /// Updates audio mappings of an output stream port
        /// </summary>
        /// <param name="entity">The AVB entity being handled</param>
        /// <param name="streamPortIndex">The stream port whose mappings are stored</param>
        /// <param name="mappings">List of audio mappings on stream</param>
        private void UpdateStreamPortOutputAudioMappings(ControlledEntity entity, UInt16 streamPortIndex, AudioMappingVector mappings)
        {
            // As on the input side, the debug line is written only for an empty mapping vector; an
            // empty vector still replaces the port's stored entry with an empty list.
            if (!mappings.Any())
            {
                _logger.Debug("Received output audiomappings. Entityid: {0} streamPortIndex: {1} mappingCount: {2}", entity.getEntity().getEntityID(), streamPortIndex, mappings.Count);
            }

            var adpId = entity.getEntity().getEntityID();
            if (!_outputMappings.TryGetValue(adpId, out var outputMappingsPerStreamPort))
            {
                outputMappingsPerStreamPort = new ConcurrentDictionary<UInt16, ICollection<ChannelMapping>>();
                _outputMappings[adpId] = outputMappingsPerStreamPort;
            }

            // Same offset rule as for inputs, but counted over output stream ports.
            var globalChannelIndexOffset = 0;
            for (UInt16 index = 0; index < streamPortIndex; index++)
            {
                var precedingStreamPortNode = entity.getStreamPortOutputNode(entity.getCurrentConfigurationIndex(), index);
                globalChannelIndexOffset += precedingStreamPortNode.staticModel.numberOfClusters;
            }

            var streamPortNode = entity.getStreamPortOutputNode(entity.getCurrentConfigurationIndex(), streamPortIndex);
            outputMappingsPerStreamPort[streamPortIndex] = GenerateMappings(streamPortNode, globalChannelIndexOffset, mappings);

            OutputMappingsChanged?.Invoke(this, new IChannelMappingsDataStore.ChannelMappingsChangedEvent(adpId, GetOutputMappingsForEntity(adpId)));
        }

        /// <summary>
        /// Combined input mappings for all stream ports
        /// </summary>
        public IReadOnlyCollection<ChannelMapping> GetInputMappingsForEntity(UInt64 adpId)
        {
            // Concatenates the port lists in the dictionary's enumeration order, which is not
            // guaranteed to follow port index. An unknown ID yields an empty list rather than
            // null.
            if (_inputMappings.TryGetValue(adpId, out var dict))
            {
                var list = new List<ChannelMapping>();
                using var elements = dict.Values.GetEnumerator();
                while (elements.MoveNext())
                {
                    var mappings = elements.Current;
                    list.AddRange(mappings);
                }

                return list;
            }

            return new List<ChannelMapping>();
        }

        /// <summary>
        /// Combined output mappings for all stream ports
        /// </summary>
        public IReadOnlyCollection<ChannelMapping> GetOutputMappingsForEntity(UInt64 adpId)
        {
            // Same concatenation as the input getter, applied to output ports; an unknown ID
            // yields an empty list.
            if (_outputMappings.TryGetValue(adpId, out var dict))
            {
                var list = new List<ChannelMapping>();
                using var elements = dict.Values.GetEnumerator();
                while (elements.MoveNext())
                {
                    var mappings = elements.Current;
                    list.AddRange(mappings);
                }

                return list;
            }

            return new List<ChannelMapping>();
        }

        /// <param name="globalIndexOffset">
        /// The offset added to the global index.
        ///
        /// Because the mappings return the absolute input index
        /// of a cluster (not restrained to the stream the mapping is in)
        /// we need to keep track of which clusters came before this stream.
        /// </param>
        private ICollection<ChannelMapping> GenerateMappings(StreamPortNode streamPortNode, int globalIndexOffset, AudioMappingVector mappings)
        {
            var baseCluster = streamPortNode.staticModel.baseCluster;
            // Mappings whose clusterOffset is not below the port's audio cluster count are dropped
            // silently, so the result can be shorter than the input vector.
            return mappings
                .Where(mapping => mapping.clusterOffset < streamPortNode.audioClusters.Count)
                .Select(mapping =>
                {
                    // Channel index is counted across all ports of one direction, while the
                    // cluster index adds baseCluster instead. For example, with offset 12,
                    // clusterOffset 3 and baseCluster 16, the result is channel 15 and cluster 19.
                    // Both values are cast to UInt16, so sums above 65535 wrap.
                    var channelIndex = globalIndexOffset + mapping.clusterOffset;

                    var channelMapping = new ChannelMapping(
                        mapping.streamIndex,
                        mapping.streamChannel,
                        (UInt16)channelIndex,
                        (UInt16)(mapping.clusterOffset + baseCluster));

                    return channelMapping;
                }).ToList();
        }
    }
}
