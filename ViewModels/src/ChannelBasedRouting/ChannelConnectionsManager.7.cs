/*
 * Classifies a routing item into a channel-based routing connection type and wraps it in an
 * operation result without changing any connections. Classification happens only when the caller
 * asks for channel-to-channel handling: each candidate item type is tested in turn by a type cast,
 * and the result carries the chosen type, a target-collapsable flag and empty pair lists.
 */
using Model;
using Model.DynamicMappings;
using ViewModels.CommonObservables;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelConnectionsManager : IChannelConnectionsManager
{
    /// <summary>
    /// Returns a result even when nothing matches. With channelToChannel false, or an item of none
    /// of the tested types, the type stays None and the target is not collapsable.
    /// </summary>
    public async Task<ChannelOperationResult> UpdateVolumesForItemAsync(IRoutingItem routingItem, bool channelToChannel = false)
    {
        ChannelOperationResult retVal;

        var connectionType = ChannelBasedRoutingConnectionType.None;
        var isTargetCollapsable = false;

        // The type tests below are independent ifs, not else-ifs, so when an item matches more
        // than one, the last matching block decides the connection type.
        if (channelToChannel)
        {
            var streamChannel = routingItem as MultideviceStreamChannel;

            if (streamChannel is not null)
            {
                var isCorrectDevice = ProjectReferencesHelper.GetXmlType(streamChannel?.multideviceCollapseGroup?.receive?.device) == InteropTypes.Device;
                var isCorrectIndex = streamChannel?.multideviceCollapseGroup?.receive.DeviceIndex == streamChannel?.multideviceCollapseGroup?.receive.DeviceIndex;

                if (isCorrectDevice && isCorrectIndex)
                {
                    connectionType = ChannelBasedRoutingConnectionType.MultiListener;
                }
            }

            var collapsableStream = routingItem as MultitalkerCollapsableStream;

            if (collapsableStream is not null)
            {
                // A multitalker stream counts only if its multi-receive endpoint resolves to a
                // device and has the same device index as its receive endpoint.
                var isCorrectDevice = ProjectReferencesHelper.GetXmlType(collapsableStream?.multiReceiveDevice?.device) == InteropTypes.Device;
                var isCorrectIndex = collapsableStream?.multiReceiveDevice?.DeviceIndex == collapsableStream?.receive.DeviceIndex;

                if (isCorrectDevice && isCorrectIndex)
                {
                    connectionType = ChannelBasedRoutingConnectionType.MultiTalker;
                }
            }

            var listenerClustersGroup = routingItem as CollapsableChannel;
            if (listenerClustersGroup is not null)
            {
                var isCorrectDevice = ProjectReferencesHelper.GetXmlType(listenerClustersGroup.collapsedChannel?.device) == InteropTypes.Device;
                var isCorrectIndex = listenerClustersGroup.collapsedChannel.DeviceIndex == listenerClustersGroup.collapsedChannel.DeviceIndex;

                if (isCorrectDevice && isCorrectIndex)
                {
                    // Only this branch sets the flag; later blocks may replace the connection type
                    // but leave the flag set.
                    isTargetCollapsable = true;
                    
                    connectionType = ChannelBasedRoutingConnectionType.MultiListener;
                }
            }

            var monoListenerCluster = routingItem as MonolistenerCluster;
            if (monoListenerCluster is not null)
            {
                connectionType = ChannelBasedRoutingConnectionType.LogicalFolder;
            }
            var multilistenerCluster = routingItem as MultilistenerCluster;
            if (multilistenerCluster is not null)
            {
                // Hybrid maps to Hybrid, Multidevice to MultiStream and Monodevice to
                // LogicalFolder; any other channel type resets the type to None, overriding
                // earlier matches.
                if (multilistenerCluster.channelType == ListenerClusterChannelType.Hybrid)
                {
                    connectionType = ChannelBasedRoutingConnectionType.Hybrid;
                }
                else if (multilistenerCluster.channelType == ListenerClusterChannelType.Multidevice)
                {
                    connectionType = ChannelBasedRoutingConnectionType.MultiStream;
                }
                else if (multilistenerCluster.channelType == ListenerClusterChannelType.Monodevice)
                {
                    connectionType = ChannelBasedRoutingConnectionType.LogicalFolder;
                }
                else
                {
                    connectionType = ChannelBasedRoutingConnectionType.None;
                }
            }
        }

        // WasExecuted is always true and both pair arrays are empty, so the type and collapsable
        // flags are the only information here; the source is never reported as collapsable.
        retVal = new ChannelOperationResult
        {
            WasExecuted = true,
            AffectedConnectionType = connectionType,
            AllPairs = Array.Empty<RoutingItemPair>(),
            ValidPairs = Array.Empty<RoutingItemPair>(),
            IsSourceCollapsable = false,
            IsTargetCollapsable = isTargetCollapsable
        };

        return retVal;
    }
}
