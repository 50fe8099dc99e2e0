using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ViewModels.Network.Diagram;

namespace TelbeVo.Services.NetworkDiagram;

public sealed partial class DaisyChain
{
    private readonly DiagramDevice _root;
    private readonly ImmutableList<DiagramDevice> _devices;

    public DiagramDevice Root => _root;

    public ImmutableList<DiagramDevice> Devices => _devices;

    /// <summary>
    /// The device of the chain that is linked to the switch.
    /// </summary>
    public DiagramDevice SourceDevice => _root;

    /// <summary>
    /// The other devices of the chain, from the one next to the source device to the far end.
    /// </summary>
    public ImmutableList<DiagramDevice> RemoteDevices => _devices.Remove(_root).Reverse();

    /// <param name="devices">The chain's devices from its far end (a leaf) to the device next to the switch.</param>
    private DaisyChain(IEnumerable<DiagramDevice> devices)
    {
        _devices = devices.ToImmutableList();
        _root = _devices.Last();
    }

    /// <summary>
    /// The chain that ends in device, and the switch that owns it; both null when the walk from
    /// device meets no switch.
    /// </summary>
    public static DaisyChain FromDevice(DiagramDevice device, out DiagramDevice owner)
    {
        DaisyChain chain = Execute(device);
        owner = chain?.Root.Neighbors.FirstOrDefault(neighbor => neighbor.IsActingLikeSwitch);
        return chain;
    }

    public static DaisyChain Execute(DiagramDevice device)
    {
        if (!device.IsLeaf)
        {
            return null;
        }

        HashSet<DiagramDevice> visitedNodes = new HashSet<DiagramDevice>();
        DiagramDevice diagramDevice = device;
        while (diagramDevice != null)
        {
            if (diagramDevice.IsActingLikeSwitch)
            {
                // The switch itself is never added, so the chain holds only the devices passed
                // before reaching it.
                return new DaisyChain(visitedNodes);
            }

            visitedNodes.Add(diagramDevice);
            // Takes the first unvisited neighbour only, so at a branch the walk follows one
            // arbitrary path. The visited set stops it from stepping back along the chain.
            diagramDevice = diagramDevice.Neighbors.Where((DiagramDevice e) => !visitedNodes.Contains(e)).FirstOrDefault();
        }

        // Reached when the walk runs out of unvisited neighbours without meeting a switch.
        return null;
    }
}
