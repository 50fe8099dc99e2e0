/*
 * Immutable value that pairs a stream channel with a cluster index and converts it to its DTO.
 */
using System;
using Communication.Dto.DynamicMappings;

namespace Model.DynamicMappings
{
    /// <summary>
    /// Equality compares all three indices.
    /// </summary>
    public readonly record struct ChannelMapping(uint StreamIndex, uint StreamChannel, uint ClusterIndex) : IEquatable<ChannelMapping>
    {
        public DynamicMappingsDto ToDto()
        {
            return new DynamicMappingsDto(StreamIndex, StreamChannel, ClusterIndex);
        }
    }
}
