/*
 * Resolves the device at one position of a clock-identity path. It reuses a device already known
 * on either interface, and otherwise creates a switch whose peer chain is built recursively toward
 * the path's first entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
{
    private async Task<DiagramDevice?> GetPeerOrCreateSwitchAsync(List<ClockId> asPath, int index, Dictionary<ClockId, DiagramDevice> devices, Dictionary<ClockId, DiagramDevice> devicesOnOtherInterface)
    {
        // A negative index means the walk has passed the first entry, so the chain ends without a
        // peer.
        if (index < 0)
        {
            return null;
        }

        var peerId = asPath[index];
        if (devices.TryGetValue(peerId, out var existingDevice))
        {
            return existingDevice;
        }

        if (devicesOnOtherInterface.TryGetValue(peerId, out var otherInterfaceDevice))
        {
            return otherInterfaceDevice;
        }

        var vendorName = await MapClockIdentityToVendorName(peerId) ?? string.Empty;
        var diagramSwitch = new DiagramSwitch(vendorName, peerId, asPath.First()) { GrandmasterIdentity = asPath.First() };
        // Registering before recursing lets a repeated identity later in the walk reuse this
        // switch.
        devices[peerId] = diagramSwitch;
        // For path A,B,C at index 2 with nothing known, C links to B, B links to A, and A gets no
        // peer.
        diagramSwitch.Peer = await GetPeerOrCreateSwitchAsync(asPath, index - 1, devices, devicesOnOtherInterface);
        return diagramSwitch;
    }
}
