/*
 * Routing actions for channel-based routing. EnableRoutingForStreams previews the connections
 * between the sources and a target, stops if the preview has a discard reason, and otherwise
 * creates the connections with the creator that matches the previewed connection type.
 * EnableRouting takes a single routing item, removes the dynamic output or input mappings tied to
 * it through the dynamic mappings service, and reports which connection type that item belongs to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Model;
using Model.Controller;
using Model.DynamicMappings;
using NLog;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelConnectionsManager : IChannelConnectionsManager
{
    public async Task<ChannelOperationResult> EnableRoutingForStreams(IEnumerable<IRoutingItem> sourceItems, IRoutingItem targetItem)
    {
        var result = GetConnectionsPreview(sourceItems, targetItem);

        // Returns the preview unchanged, so the caller sees why nothing was created.
        if (result.DiscardReason != OperationResult.None) return result;

        switch (result.AffectedConnectionType)
        {
            case ChannelBasedRoutingConnectionType.ChannelToChannel:
                await CreateChannelToChannelConnections(result.ValidPairs);
                break;
            case ChannelBasedRoutingConnectionType.TalkerMapping:
                await CreateConnectionsForTalkerMappings(result.ValidPairs);
                break;
            case ChannelBasedRoutingConnectionType.ListenerMapping:
                await CreateConnectionForListenersMappings(result.ValidPairs);
                break;
            case ChannelBasedRoutingConnectionType.StreamToStream:
                await CreateConnectionForStreams(result.ValidPairs);
                break;
            // An unhandled connection type returns the preview without AsExecuted, so it is never
            // reported as executed.
            default:
                return result;
        }

        // Reached only after one of the four creators has finished awaiting.
        return result.AsExecuted;
    }

    /// <summary>
    /// Picks a mapping-removal path by the runtime type of routingItem. Output mappings are
    /// rewritten with the matching entries filtered out, while input mappings are removed directly.
    /// </summary>
    private async Task<ChannelOperationResult> EnableRouting(bool channelToChannel, IRoutingItem routingItem)
    {
        // This stays the value for unmatched items, so a PairMismatch result carries
        // TalkerMapping.
        var connectionType = ChannelBasedRoutingConnectionType.TalkerMapping;
        var validConnectionPair = true;

        switch (routingItem)
        {
            case MultideviceStreamChannel streamChannel:
            {
                connectionType = ChannelBasedRoutingConnectionType.StreamToStream;

                // Only the first device's output mappings are rewritten.
                var device = streamChannel.Devices.First();
                // An entry is dropped only when both the parent stream index and the channel index
                // match. For example, with stream 2 and channel 3, the entry (2,3) is removed but
                // (2,4) is kept. The remainder then replaces the device's mappings.
                var newMappings = _dynamicMappingsService.GetDynamicOutputMappings(device.EntityId).Where(
                    mapping => mapping.StreamIndex != streamChannel.Parent.Index
                               || mapping.StreamChannel != streamChannel.Index);

                await _dynamicMappingsService.SetDynamicOutputMappings(device.EntityId, newMappings);
                break;
            }
            case MultitalkerCollapsableStream collapsableStream:
            {
                connectionType = ChannelBasedRoutingConnectionType.TalkerMapping;
                validConnectionPair = true;

                var device = collapsableStream.Devices.First();
                // Drops every mapping of this stream, whatever its channel.
                var newMappings = _dynamicMappingsService.GetDynamicOutputMappings(device.EntityId).Where(
                    mapping => mapping.StreamIndex != collapsableStream.Index);

                await _dynamicMappingsService.SetDynamicOutputMappings(device.EntityId, newMappings);
                break;
            }
            case MultilistenerCluster listenerCluster:
            {
                connectionType = ChannelBasedRoutingConnectionType.ListenerMapping;

                var devices = listenerCluster.Devices;
                // Collects, across all devices in the cluster, the input mappings whose cluster
                // index equals this cluster's index.
                var difference = devices.SelectMany(device => _dynamicMappingsService
                    .GetDynamicInputMappings(device.EntityId)
                    .Where(mapping => mapping.ClusterIndex == listenerCluster.Index));

                await _dynamicMappingsService.RemoveDynamicInputMappings(difference);
                break;
            }
            case CollapsableChannel listenerClustersGroup:
            {
                connectionType = ChannelBasedRoutingConnectionType.ListenerMapping;

                var devices = listenerClustersGroup.Devices;
                // A mapping is removed when its cluster index matches any child cluster of the
                // group.
                var difference = devices.SelectMany(device => _dynamicMappingsService
                    .GetDynamicInputMappings(device.EntityId)
                    .Where(mapping => listenerClustersGroup.ChildItems
                        .Any(cluster => cluster.Index == mapping.ClusterIndex)));

                await _dynamicMappingsService.RemoveDynamicInputMappings(difference);
                break;
            }
            case MultilistenerCollapsableStream listenerStream:
            {
                connectionType = ChannelBasedRoutingConnectionType.StreamToStream;

                var devices = listenerStream.Devices;
                // Builds one identifier per device, each paired with this stream's index, and
                // removes by those identifiers.
                var listenerStreamIds = devices
                    .Select(device => new ListenerStreamId(device.EntityId, listenerStream.Index));

                await _dynamicMappingsService.RemoveDynamicInputMappings(listenerStreamIds);
                break;
            }
            default:
                validConnectionPair = false;
                break;
        }

        // Only the default branch clears the flag.
        if (!validConnectionPair)
        {
            return new ChannelOperationResult(OperationResult.PairMismatch, connectionType);
        }

        // A successful removal returns ChannelRelation when channelToChannel is true and None
        // otherwise.
        return new ChannelOperationResult(channelToChannel
            ? OperationResult.ChannelRelation
            : OperationResult.None, connectionType);
    }
}
