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
