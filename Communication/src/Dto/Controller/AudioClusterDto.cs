/*
 * Immutable record carrying a cluster's default name, channel count and two index values.
 */
using System.Net.NetworkInformation;

namespace Communication.Dto.Controller
{
    public record AudioClusterDto(
        string DefaultName,
        uint ChannelCount,
        uint AvbDescriptorIndex,
        uint StreamPortIndex);
}
