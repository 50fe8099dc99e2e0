using System;
using System.Linq;
using System.Threading.Tasks;
using Model.DynamicMappings;
using Sentry;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.ChannelBasedRouting
{
    /// <summary>
    /// Handles connections to and from channels.
    /// SelectionGroups (essentially UI components) call these methods to move data from place to place.
    /// </summary>
    public partial class ChannelConnectionsManager : IChannelConnectionsManager
    {
        /// <summary>
        /// Connects and disconnects devices that a routing target might be able to accept.
        /// </summary>
        public async Task<ChannelOperationResult> InternalResolve(IRoutingItem routingItem)
        {
            // Every branch that does not throw assigns this, so it is definitely assigned at the
            // return without a default.
            ChannelBasedRoutingConnectionType connectionType;
            bool changeOccurred = false;

            // The type checks run in this order and the first match wins. A type that derives from
            // more than one of these would be handled by the earliest branch.
            if (routingItem is MultilistenerCluster listenerCluster)
            {
                // Connect 'multiple' ChannelClusters to 'multiple' ListenerDevices, by creating up to
                // 4 x DynamicMappings for every individual ChannelDevice-ListenerDevice connection
                connectionType = ChannelBasedRoutingConnectionType.ChannelToListener;

                // Get the selected channel/s
                var channelCluster = listenerCluster.Selection.SelectedChannelCluster;

                // A null selection means the listeners in this cluster end up with no listener
                // mappings.
                if (channelCluster is null)
                {
                    // If no channels are selected in any of the channel clusters, disconnect all of the listeners
                    await _channelBasedRoutingService.RemoveListenerMappings(listenerCluster.Devices.Select(device => device.EntityId));
                    // This is reported as a change even when the listeners had no mappings to
                    // remove.
                    changeOccurred = true;
                }
                else
                {
                    // ie. 'multiple to multiple' or  'single to multiple'
                    var selectedChannelDevices = channelCluster.Devices;

                    // if the selected cluster is not the stream 'all' cluster
                    if (channelCluster is not StreamChannelClusterAll)
                    {
                        // Get the existing dynamic mappings
                        var existingDynamicMappings =
                            from listenersInCluster in from listenersClusters in listenerCluster.ChildItems.Cast<MultilistenerCluster>()
                                                       from listenersClusters2 in listenersClusters.ChildItems
                                                       select listenersClusters2.Devices
                            from listenersInCluster2 in listenersInCluster
                            from dynamicMapping in listenersInCluster2.DynamicInputMappings
                            select dynamicMapping;

                        // And append them to the create/update list, except for the specified device input being revised
                        foreach (ChannelMapping? existingDynamicMapping in existingDynamicMappings)
                        {
                            // If the ListenerDevice input is different from the one being revised, extend (add to) the mappings array
                            if (existingDynamicMapping.Address != ListenerDevice.Address)
                                selectedChannelDevices = selectedChannelDevices.Concat(new[] {existingDynamicMapping.ChannelDevice}).ToArray();
                        }
                    }

                    // Creates a mapping for each of the selected channels in the cluster
                    await _channelBasedRoutingService.CreateListenerDynamicInputMappings(listenerCluster.ChildItems.Cast<MultilistenerCluster>()
                                                                                                        .SelectMany(l => l.ChildItems)
                                                                                                        .Select(l => l.EntityId),
                                                                                         selectedChannelDevices);
                    // After the existing-mapping loop, selectedChannelDevices holds the selected
                    // cluster's devices followed by one extra device for each kept mapping. For
                    // example, 2 selected devices and 3 kept mappings give an array of 5, passed
                    // together in one create call.
                    changeOccurred = true;
                }
            }
            else if (routingItem is StreamCluster streamCluster)
            {
                // Connects and disconnects stream-specific clusters
                connectionType = ChannelBasedRoutingConnectionType.StreamToStream;

                // Disconnect the (inputs of) the listener stream's devices first
                await _controllerService.UnbindStreams(streamCluster.listenerStream.Devices.Select(device => device.StreamId));
                // The change is flagged right after the unbind, so the result reports a change
                // even if no rebind follows.
                changeOccurred = true;

                // Now try to make new connections for the listener stream's inputs
                var preExistingChannelMapping = streamCluster.listenerStream.Devices
                                                             .Where(x => x.MappedChannelDevice is not null)
                                                             .Select(x => x.MappedChannelDevice!).FirstOrDefault();

                // A rebind happens only if at least one listener-stream device already had a
                // mapped channel device. Otherwise the streams stay unbound.
                if (preExistingChannelMapping is not null)
                {
                    // The channel devices are cast to the concrete stream device type matching the
                    // cluster type. An unlisted ClusterType throws, leaving the listener streams
                    // already unbound. The casts are lazy, so a device of the wrong type fails
                    // only when the sequence is enumerated.
                    await _controllerService.BindStreams(streamCluster.listenerStream.Devices.Select(device => device.StreamId),
                                                         streamCluster.channelStream.ClusterType switch
                                                         {
                                                             ClusterType.StreamAnalog => streamCluster.channelStream.Devices.Cast<AnalogStreamDevice>(),
                                                             ClusterType.StreamAmxCddc => streamCluster.channelStream.Devices.Cast<AmxCddcStreamDevice>(),
                                                             ClusterType.StreamAudio => streamCluster.channelStream.Devices.Cast<AudioStreamDevice>(),
                                                             ClusterType.StreamContact => streamCluster.channelStream.Devices.Cast<ContactStreamDevice>(),
                                                             ClusterType.StreamIr => streamCluster.channelStream.Devices.Cast<IrStreamDevice>(),
                                                             ClusterType.StreamRs232 => streamCluster.channelStream.Devices.Cast<Rs232StreamDevice>(),
                                                             ClusterType.StreamUsbRelay => streamCluster.channelStream.Devices.Cast<UsbRelayStreamDevice>(),
                                                             _ => throw new NotImplementedException($"Unexpected ChannelCluster type: {streamCluster.channelStream.ClusterType}")
                                                         });
                }
            }
            else if (routingItem is ListenerStreamClustersGroup listenerClustersGroup)
            {
                // Connects and disconnects listener-specific cluster inputs
                connectionType = ChannelBasedRoutingConnectionType.ListenerMapping;

                // Disconnect all channels first
                var listener = listenerClustersGroup.ChildItems.First().Devices;

                // Only the first child item's devices are used. First() throws
                // InvalidOperationException if the group has no child items.
                await _dynamicMappingsService.RemoveDynamicInputMappings(listener.Select(x => x.EntityId),
                                                                         listener.SelectMany(l => l.DynamicInputMappings));
                // This branch only removes mappings. Any new mappings are not created here.
                changeOccurred = true;
            }
            else if (routingItem is CollapsableChannel collapsableChannel)
            {
                // As in the listener branch, First() throws if there are no child items. The
                // channels of the first child are disconnected from every MultilistenerCluster
                // child's ClusterId.
                connectionType = ChannelBasedRoutingConnectionType.ChannelToChannel;
                // Only the devices of the first child item are treated as the listening channels.
                var listeningChannels = collapsableChannel.ChildItems.First().Devices;
                // Children that are not MultilistenerCluster are filtered out before the cast, so
                // the cast cannot fail.
                await _channelBasedRoutingService.RemoveChannelConnections(listeningChannels.Select(x => x.EntityId),
                                                                           collapsableChannel.ChildItems.Where(x => x is MultilistenerCluster).Cast<MultilistenerCluster>().Select(x => x.ClusterId));
                changeOccurred = true;
            }
            else
            {
                // An unrecognised routing item throws before any service call, so nothing is
                // changed.
                throw new NotImplementedException($"Type not recognized in ViewModels {nameof(ChannelConnectionsManager)}");
            }

            // The connection type is returned along with the flag so callers can tell which kind
            // of connection changed.
            return new ChannelOperationResult(connectionType, changeOccurred);
        }
    }
}
