/*
 * Builds a diagram of the network for one AVB interface from the end stations held by
 * AvbEndStationService. BuildFromNodesAsync first creates one DiagramDevice per clock identity,
 * then walks each station's AsPath to set port peers on the closest talker and on the intermediate
 * hops. The private helpers all read and change the dictionary it builds, so they run only after
 * it is filled. Peers set during the AsPath pass are then read by the grandleader, error,
 * AsCapable and certified steps, and bandwidth and latency are applied last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.Network.Diagram;
using CommunityToolkit.Mvvm.ComponentModel;
using ViewModels.Services.Interfaces;
using Model.Counters;
using Model.Controller;
using Model;


namespace ViewModels.Services
{
    public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
    {
        /// <summary>
        /// Returns null when there is no end-station service, otherwise the devices keyed by
        /// ClockId. avbInterfaceIndex selects the AvbInterfaces entry used on every station, so it
        /// must be in range for each of them.
        /// </summary>
        public async Task<Dictionary<ClockId, DiagramDevice>?> BuildFromNodesAsync(ushort avbInterfaceIndex)
        {
            var deviceDictionary = new Dictionary<ClockId, DiagramDevice>();

            if (AvbEndStationService == null)
                return null;

            foreach (var device in AvbEndStationService.AvbEndStations)
            {
                // Stations for which BuildDiagramEntity gives null are left out, so the dictionary
                // indexer lookups below throw KeyNotFoundException if a hop's clock was skipped
                // here.
                var deviceEntity = BuildDiagramEntity(device, avbInterfaceIndex);

                if (deviceEntity == null)
                    continue;

                // A second station with the same ClockIdentity overwrites the first entry.
                deviceDictionary[deviceEntity.ClockIdentity] = (DiagramDevice)deviceEntity;
            }

            // Loop through inter-switch links
            foreach (var device in AvbEndStationService.AvbEndStations)
            {

                // Access a specific Interface
                var avbInterface = device.AvbInterfaces[avbInterfaceIndex];

                // Use the AsPath Collection to determine the hops
                // Fill in the additional hops on a clock
                var hops = avbInterface.AsPath;
                // A path of zero or one element has no talker to link back to, so the station is
                // skipped.
                if (hops.Count <= 1)
                    continue;

                // The last AsPath element is taken as the closest talker.
                var closestTalker = deviceDictionary[hops.Last()];

                // Starts from every non-sink port. When all of them have a synced peer, the list
                // is narrowed to the port whose Index equals the interface index, e.g. ports 0 and
                // 1 with interface 1 leave only port 1. Otherwise only ports with a real peer are
                // kept.
                var closestTalkerPorts = closestTalker.Ports.Where(p => p.Node != Node.StreamSink).ToList();
                if (closestTalkerPorts.Any() == true)
                {
                    if (closestTalkerPorts.All(x => x.Peer != PortId.UnSyncedPeerId))
                    {
                        closestTalkerPorts = closestTalkerPorts.Where(p => p.Index == avbInterfaceIndex).ToList();
                    }
                    else
                    {
                        // Filter entries first with valid peers
                        closestTalkerPorts = closestTalkerPorts
                                                .Where(p => p.Peer != PortId.UnSyncedPeerId)
                                                .ToList();
                    }

                    // More than one candidate is ambiguous, so each still-unsynced relay port
                    // (neither source nor sink), in index order, is handed to
                    // FillInIncompletePortDetails to try to pair it.
                    if (closestTalkerPorts.Count() > 1)
                    {
                        // This means we have an UNSYNCED peer somewhere
                        // Due to the ordering of devices, we may not be populated before our neighbor
                        // Look thought he collection again and attempt to fill it in
                        // This algorithm shouldn't last long as each nieghbor will get expanded in order and discover their nieghbors
                        var lettyPorts = closestTalker.Ports
                            .Where(p => p.Node != Node.StreamSource && p.Node != Node.StreamSink)
                            .OrderBy(p => p.Index)
                            .ToList();

                        foreach (var potentialPeer in lettyPorts)
                        {
                            // we can only fill in the ports with one edge node
                            if (potentialPeer.Peer == PortId.UnSyncedPeerId)
                            {
                                FillInIncompletePortDetails(deviceDictionary, closestTalker, potentialPeer);
                            }
                        }
                    }
                }

                // This port represents the closest talker
                // This will have already been populated if the closest talker has already been expanded
                var closestTalkerPort = closestTalkerPorts.FirstOrDefault();

                // See if we are the immediate neighbor of the closeset talker
                if (hops.Count == 2)
                {
                    // With exactly two elements this station sits right next to the talker, so the
                    // talker's sink port peer is reset to unsynced and no intermediate hops are
                    // processed.
                    var cedgeTalkerPort = closestTalker.Ports.FirstOrDefault(p => p.Node == Node.StreamSink);
                    cedgeTalkerPort.Peer = PortId.UnSyncedPeerId;
                    continue;
                }

                // Determine the number of haops between the last AsPathElement and the Talker
                for (int i = 1; i < hops.Count - 1; i++)
                {
                    var deviceEntity = BuildDiagramEntity(hops[i], avbInterfaceIndex);

                    if (deviceEntity == null)
                        continue;

                    var endNodePortCollection = deviceEntity.Ports
                                                            .Where(p => p.Node != Node.StreamSource && p.Node != Node.StreamSink)
                                                            .OrderBy(p => p.Index)
                                                            .ToList();
                    
                   
                    // Relay ports are ordered by index, so port is the lowest and port2 the
                    // highest. With a single relay port both names refer to the same object, and
                    // with none First throws.
                    var port = endNodePortCollection.First();
                    var port2 = endNodePortCollection.Last();

                    // Only sync white box switches to clock found on opposite port of AsPath
                    if (deviceEntity.MacAddressVersion != DiagramDevice.AvbMacAddressVersion.V1722a)
                    {
                        port.Peer = hops[i - 1];
                        port2.Peer = hops[i + 1];
                    }
                    else
                    {
                        // Device with multiple interfaces may not have the AsPath Populated
                        var sync2Device = deviceDictionary[hops[i - 1]];
                        var powerOfTwoPeer = sync2Device.Ports.FirstOrDefault(p => p.Node != Node.StreamSink);
                        if (powerOfTwoPeer != null)
                        {
                            port.Peer = powerOfTwoPeer.NodeId;
                        }
                        else
                        {
                            port.Peer = hops[i - 1];
                        }

                        // When the next hop is the closest talker, the downstream peer becomes the
                        // talker port chosen above, which is null if no candidate was left.
                        // Otherwise it stays unsynced until a later step sets it.
                        if (i + 1 == hops.Count - 1)
                        {
                            port2.Peer = closestTalkerPort?.NodeId;
                        }
                        else
                        {
                            port2.Peer = PortId.UnSyncedPeerId;
                        }                        
                    }

                    // Finished with the AsPath Iteration
                    if (i + 1 == hops.Count - 1)
                    {
                        break;
                    }

                    // The break above has already handled the hop next to the talker, so
                    // remainingHops here is at least 2, e.g. Count 5 and i 1 give 3.
                    int remainingHops = hops.Count - (i + 1);
                    if (remainingHops > 0)
                    {
                        // we are one off from determining the downstream port 
                        var stream = hops[i + 1];
                        // Looks one hop ahead. For a non-V1722a next device, port2's peer set
                        // earlier is replaced by that device's first non-sink port; for V1722a it
                        // is reset to unsynced.
                        var nextDevice = BuildDiagramEntity(stream, avbInterfaceIndex);
                        if (nextDevice == null)
                        {
                            continue;
                        }

                        if (nextDevice.MacAddressVersion != DiagramDevice.AvbMacAddressVersion.V1722a)
                        {
                            var otherPort = nextDevice.Ports.FirstOrDefault(p => p.Node != Node.StreamSink);
                            if (otherPort != null)
                            {
                                port2.Peer = otherPort?.NodeId;
                            }
                        }
                        else
                        {
                            port2.Peer = PortId.UnSyncedPeerId;
                        }
                    }                
                }
            }

            // Must follow the peer pass and precede the per-port loop, since grandleader colours
            // are written onto the ports it processes.
            MarkGPTPGrandleaders(deviceDictionary);

            // Only interfaces 0 and 1 map to an error context; any other index gives null.
            ErrorContext? error = AvbInterfaceIndexToErrorInterface(avbInterfaceIndex);

            foreach (var device in AvbEndStationService.AvbEndStations)
            {

                if (device == null)
                    continue;

                deviceDictionary.TryGetValue(device.ClockId, out DiagramDevice? diagramDevice);

                if (diagramDevice == null)
                    continue;

                foreach (var port in diagramDevice.Ports)
                {                    
                    // A port is flagged as able to source Rx or Tx out-of-order errors when
                    // GetErrorType returns a value for this context. Both limits are set on every
                    // port regardless.
                    ErrorOutOfOrderRxType? rxError = port.GetErrorType(error);
                    if (rxError != null)
                        port.CanSourceErrorRx = true;
                    
                    ErrorOutOfOrderTxType? txError = port.GetErrorType(error);
                    if (txError != null)
                        port.CanSourceErrorTx = true;

                    port.ErrorOutOfOrderRxLimit = DeviceData.ErrorOutOfRxTxLimit;
                    port.ErrorOutOfOrderTxLimit = DeviceData.ErrorOutOfRxTxLimit;

                    // Uses the final peer values from the AsPath pass.
                    port.ConnectClosestTalkerPort(port.Peer);
                    port.ConnectClosestTalkerToNeighborPort(port.Peer);
                }

                // AsCapable is taken from the first known neighbour before
                // SetCertifiedForPeeredPorts writes asCapable for the same device.
                diagramDevice.AsCapable = GetAsCapableForNeighbors(deviceDictionary, diagramDevice);
                SetCertifiedForPeeredPorts(deviceDictionary, diagramDevice);
            }

            // Runs after all devices exist, because it looks up stream sources by clock id.
            SetBandwidth(deviceDictionary, avbInterfaceIndex);

            return deviceDictionary;
        }

        /// <summary>
        /// For each port with a synced peer, copies the neighbour's asCapable onto this device, or
        /// CertifiedColor when the peer's clock is not in the dictionary. Each port overwrites the
        /// last, so the last synced port decides: a known neighbour followed by an unknown one
        /// yields CertifiedColor. With no synced ports the value is unchanged.
        /// </summary>
        private void SetCertifiedForPeeredPorts(Dictionary<ClockId, DiagramDevice> deviceDictionary, DiagramDevice diagramDevice)
        {
            foreach (var port in diagramDevice.Ports)
            {
                if (port.Peer == Globals.UnSyncedPeer)
                    continue;
                var neighborClockId = port.Peer.ClockIdentity;

                if (deviceDictionary.TryGetValue(neighborClockId, out DiagramDevice? neighborDevice))
                {
                    diagramDevice.asCapable = neighborDevice.asCapable;
                }
                else
                {
                    // If the neighbor device is not found, we can assume it is an EDGE device
                    diagramDevice.asCapable = Globals.CertifiedColor;
                }
            }
        }

        /// <summary>
        /// Returns asCapable of the first synced port whose peer clock is in the dictionary,
        /// scanning ports in their stored order, or null when none matches.
        /// </summary>
        private IConvertTo? GetAsCapableForNeighbors(Dictionary<ClockId, DiagramDevice> deviceDictionary, DiagramDevice diagramDevice)
        {

            foreach (var port in diagramDevice.Ports)
            {

                if (port.Peer == Globals.UnSyncedPeer)
                    continue;
                // Determine which port is connected to this device
                var neighborClockId = port.Peer.ClockIdentity;

                if (deviceDictionary.TryGetValue(neighborClockId, out DiagramDevice? neighborDevice))
                    return neighborDevice.asCapable;
            }

            // If no neighbor is found, return a default value (e.g., null or a specific ConvertTo instance)
            return null;
        }

        /// <summary>
        /// A station is treated as a grandleader when neither interface 0 nor 1 reports AsCapable
        /// true, so false and null both qualify. Each station therefore needs at least two
        /// AvbInterfaces.
        /// </summary>
        private void MarkGPTPGrandleaders(Dictionary<ClockId, DiagramDevice> deviceDictionary)
        {

            IDevice? grandLeaderDevice = null;
            // interfaceIndex is not reset per station, so a station with no talker bandwidth keeps
            // the previous station's value. When both interfaces carry bandwidth, 1 wins because
            // it is checked last.
            ushort interfaceIndex = 0;

            if (AvbEndStationService == null)
                return;

            foreach (var device in AvbEndStationService.AvbEndStations)
            {
                if (device.AvbInterfaces[0].AsCapable == true || device.AvbInterfaces[1].AsCapable == true)
                {
                    continue;
                }

                grandLeaderDevice = device;

                if (device.AvbInterfaces[0].TalkerBandwidthUtilization > 0)
                {
                    interfaceIndex = 0;
                }

                if (device.AvbInterfaces[1].TalkerBandwidthUtilization > 0)
                {
                    interfaceIndex = 1;
                }

                // Indexer lookup: throws if the grandleader's clock was left out when the
                // dictionary was built.
                DiagramDevice diagramDevice = deviceDictionary[device.ClockId];
                diagramDevice.DomainStatus.IsGrandleader = true;

                DiagramDevice.ProcessPorts(diagramDevice, interfaceIndex);
            }

            // Apply the Grandleader settings to every place else
            if (grandLeaderDevice == null)
                return;

            // grandLeaderDevice holds the last qualifying station, and its colour is applied to
            // every port of every device.
            foreach (var device in AvbEndStationService.AvbEndStations)
            {
                if (device == null)
                    continue;

                if (!deviceDictionary.TryGetValue(device.ClockId, out DiagramDevice? diagramDevice))
                    continue;
                foreach (var port in diagramDevice.Ports)
                {
                    // The same hashed address colour fills the grandleader, propagation-delay and
                    // talker-lead colours.
                    port.pdelayStatus.GrandleaderColor = grandLeaderDevice.AvbInterfaces[interfaceIndex].EntityAddress.HashedAddressColor;
                    port.pdelayStatus.PropDelayColor = grandLeaderDevice.AvbInterfaces[interfaceIndex].EntityAddress.HashedAddressColor;
                    port.pdelayStatus.TalkerLeadColor = grandLeaderDevice.AvbInterfaces[interfaceIndex].EntityAddress.HashedAddressColor;
                }
            }
        }

        /// <summary>
        /// Maps interface 0 and 1 to their out-of-order-frames error contexts and returns null for
        /// any other index.
        /// </summary>
        private static ErrorContext? AvbInterfaceIndexToErrorInterface(ushort avbInterfaceIndex)
        {
            switch (avbInterfaceIndex)
            {
                case 0:
                    return ErrorContext.AVnu_ProvideOutOfOrderFramesOne;
                case 1:
                    return ErrorContext.AVnu_ProvideOutOfOrderFramesTwo;
                default:
                    return null;
            }
        }

        /// <summary>
        /// For each station with nonzero talker bandwidth on this interface, finds its StreamSource
        /// parent and that device's source port, then copies availability and latency onto it.
        /// </summary>
        private void SetBandwidth(
            Dictionary<ClockId, DiagramDevice> diagramDevices,
            ushort avbInterfaceIndex)
        {
            // Set the Bandwith on the interface where we had a talker
            if (AvbEndStationService == null)
                return;

            foreach (var device in AvbEndStationService.AvbEndStations)
            {

                var avbInterface = device.AvbInterfaces[avbInterfaceIndex];
                if (avbInterface.TalkerBandwidthUtilization == 0)
                    continue;

                var streamSource = avbInterface.NodeParents.FirstOrDefault(p => p.Node ==Node.StreamSource);
                if (streamSource == null)
                    continue;

                diagramDevices.TryGetValue(streamSource.ClockId, out DiagramDevice? streamInterface);
                if (streamInterface == null)
                    continue;

                var streamSourceInterface = streamInterface.Ports.FirstOrDefault(p => p.Node ==Node.StreamSource);
                if (streamSourceInterface == null)
                    continue;

                // Availability is written before the delay lookup, so it stays set even when no
                // delay is found below.
                streamSourceInterface.BandwidthAvailability = avbInterface.TalkerBandwidthAvaliability;
                
                // It really doesn't matter which interface this was bound to since talkers are not changing ports
                // No Naming Convention Implementation here
                var stream = streamSourceInterface.Streams.First();

                avbInterface.EnvironmentalPropagationDelays.TryGetValue(streamSource.NodeId, out PropagationDelay? streamSourceDelay);
                if (streamSourceDelay == null)
                    continue;
                var environmentalLatency = streamSourceDelay;
                streamSourceInterface.environmentalLatency = environmentalLatency.NanoSeconds;

                // The port was chosen by Node == StreamSource, so this branch is taken every time.
                // A 2500 ns delay gives a port latency of 3500, while the stream keeps 2500.
                if (streamSourceInterface.Node == Node.StreamSource)
                {
                    streamSourceInterface.environmentalLatency+=1000;
                }

                stream.PropogationDelayAbsolute = environmentalLatency.NanoSeconds;

            }
        }


        /// <summary>
        /// Tries to pair an unsynced relay port on the closest talker with a port on a neighbouring
        /// device. It acts only when the talker has exactly two synced relay ports.
        /// </summary>
        private void FillInIncompletePortDetails(
            Dictionary<ClockId,DiagramDevice> deviceDictionary,
            DiagramDevice closestTalker,
            DiagramPort potentialPeer)
        {
            // time to figure out what is behind this port
            // Since this is a switch, we should be able to filter will our two neighbors
            var neighbors = closestTalker.Ports
                .Where(p => p.Node != Node.StreamSource && p.Node != Node.StreamSink)
                .Where(p => p.Peer != PortId.UnSyncedPeerId)
                .ToList();

            if (neighbors.Count != 2)
            {
                // Got to do it the hard way                
                return;
            }

            // Follows the first synced neighbour's PeerAddress to the device that owns it.
            var neighbor = neighbors.FirstOrDefault()?.PeerAddress;

            DiagramDevice? ownerOfStorage;
            deviceDictionary.TryGetValue(neighbor.ClockIdentity, out ownerOfStorage);

            if (ownerOfStorage != null)
            {
                // Good, this is where we started

                var localNeighbors = ownerOfStorage.Ports
                    .Where(p => p.Node != Node.StreamSource && p.Node != Node.StreamSink)
                    .Where(p => p.Peer != PortId.UnSyncedPeerId)
                    .OrderBy(p => p.Index)
                    .ToList();

                // Nothing changes unless that device has at least one synced relay port of its
                // own.
                if (localNeighbors.Any())
                {
                    var chosenNeighbor = neighbors.FirstOrDefault();
                    if (chosenNeighbor == null)
                        return;

                    // When the chosen neighbour already points at the clock behind potentialPeer,
                    // the two ports are linked to each other in both directions.
                    if (chosenNeighbor.Peer.ClockIdentity == potentialPeer.PeerAddress.ClockIdentity)
                    {
                        chosenNeighbor.Peer = potentialPeer.NodeId;
                        potentialPeer.Peer = chosenNeighbor.NodeId;
                    }
                    else
                    {
                        // Otherwise the other local port is used: index 1 when index 0 matches the
                        // chosen neighbour, else index 0. This needs at least two local neighbours
                        // when the first one matches.
                        DiagramPort localPeer;
                        if (localNeighbors[0].NodeId == chosenNeighbor.NodeId)
                        {
                            localPeer = localNeighbors[1];
                        }
                        else
                        {
                            localPeer = localNeighbors[0];
                        }

                        localPeer.Peer = potentialPeer.NodeId;
                        potentialPeer.Peer = localPeer.NodeId;
                    }
                }
            }
        }
    }
}
