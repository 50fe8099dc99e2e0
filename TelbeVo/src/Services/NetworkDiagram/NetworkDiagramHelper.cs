/*
 * Arranges diagram units after layout by grouping them into horizontal layers by where their
 * vertical centres fall, recording each unit's layer index, then moving boxes in place.
 * SqrtRecursive runs the steps in order: build layers, shift odd layers right, give each layer a
 * common Bottom, then pack unconnected first-layer units to the left. Every move replaces
 * RootNode.BoundingBox on the StandaloneUnit instances passed in.
 */
using Microsoft.Msagl.Core.Geometry;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.Layout.Layered;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ViewModels.Network.Diagram;

namespace TelbeVo.Services.NetworkDiagram;

public static class NetworkDiagramHelper
{
    /// <summary>
    /// Each unplaced unit, taken in Bottom-then-Left order, seeds a layer spanning Bottom to Bottom
    /// plus Height and claims every unplaced unit whose centre falls in that span, itself included.
    /// For example, a seed at Bottom 0 with Height 10 takes a unit at Bottom 4 with Height 8
    /// (centre 8), but not one at Bottom 12 with Height 4 (centre 14). The excluded set keeps each
    /// unit in at most one layer.
    /// </summary>
    private static ImmutableList<ImmutableList<StandaloneUnit>> GroupItemsByLayers(ICollection<StandaloneUnit> allNodes)
    {
        IOrderedEnumerable<StandaloneUnit> orderedNodes = allNodes.OrderBy(node => node.RootNode.BoundingBox.Bottom).ThenBy(node => node.RootNode.BoundingBox.Left);
        // Add nodes at a similar vertical position to the same layer
        List<StandaloneUnit> orderedNodesList = orderedNodes.ToList();
        HashSet<StandaloneUnit> excludedNodes = new HashSet<StandaloneUnit>();
        List<ImmutableList<StandaloneUnit>> listRows = new List<ImmutableList<StandaloneUnit>>();

        foreach (StandaloneUnit node in orderedNodesList)
        {
            if (!excludedNodes.Contains((node)))
            {
                // Every node whose vertical centre lies within the span of this node
                // goes into the same layer.
                double center = node.RootNode.BoundingBox.Bottom + node.Height / 2d;
                double halfHeight = node.Height / 2d;
                double lowerBound = center - halfHeight;
                double upperBound = center + halfHeight;
                List<StandaloneUnit> rowNodes = new List<StandaloneUnit>();

                foreach (StandaloneUnit candidate in orderedNodesList)
                {
                    if (excludedNodes.Contains(candidate))
                    {
                        continue;
                    }

                    double candidateCenter = candidate.RootNode.BoundingBox.Bottom + candidate.Height / 2d;
                    if (candidateCenter >= lowerBound && candidateCenter <= upperBound)
                    {
                        rowNodes.Add(candidate);
                        excludedNodes.Add(candidate);
                    }
                }

                listRows.Add(rowNodes.OrderBy(rowNode => rowNode.RootNode.BoundingBox.Left).ToImmutableList());
            }
        }

        return listRows.ToImmutableList();
    }

    public static Dictionary<StandaloneUnit, int> SqrtRecursive(ICollection<StandaloneUnit> allNodes)
    {
        ImmutableList<ImmutableList<StandaloneUnit>> layers = GroupItemsByLayers(allNodes);

        // Layer indices are read before any box moves, so they reflect the original grouping.
        Dictionary<StandaloneUnit, int> relativePositions = layers.Select((nodes, index) => nodes
            .ToDictionary(node => node, _ => index)).SelectMany(dict => dict).ToDictionary(x => x.Key, x => x.Value);


        // The first layer has index 0, so the shift never moves it, and the left packing measures
        // against its unshifted boxes.
        ShuffleLayers(layers);
        AlignUnitsTop(layers);

        ImmutableList<StandaloneUnit> firstLayer = layers.FirstOrDefault() ?? ImmutableList<StandaloneUnit>.Empty;
        MoveEmptyGptpDomainsToFarLeft(firstLayer);
        return relativePositions;
    }

    private static void MoveEmptyGptpDomainsToFarLeft(ImmutableList<StandaloneUnit> firstLayer)
    {
        StandaloneUnit leftmostConnectedNode = firstLayer.Where(node => node.NeighborUnits.Any())
            .OrderBy(node => node.RootNode.BoundingBox.Left).FirstOrDefault();
        // With no connected unit to anchor to, the first layer is left as it is.
        if (leftmostConnectedNode == null)
        {
            return;
        }

        List<StandaloneUnit> emptyGptpDomains = firstLayer.Where(node => node.NeighborUnits.Any() == false).ToList();
        double legitSpacing = DiagramDimensions.NodeSeparation;
        // Each unconnected unit reserves its width plus one separation. With connected Left 100,
        // widths 20 and 30 and separation 10, the total is 70 and the start is 30. The boxes land
        // at 30–50 and 60–90, leaving one separation before 100.
        double widthsOfEmptyGptpDomains = emptyGptpDomains.Sum(node => node.Width + legitSpacing);
        double startOfLayer = leftmostConnectedNode.RootNode.BoundingBox.Left - widthsOfEmptyGptpDomains;
        using IEnumerator<StandaloneUnit> iterator = emptyGptpDomains.OrderBy(node => node.DependentNodes.Count)
            .GetEnumerator();
        while (iterator.MoveNext())
        {
            StandaloneUnit node = iterator.Current;
            node.RootNode.BoundingBox = new Rectangle(startOfLayer,
                node.RootNode.BoundingBox.Top, startOfLayer + node.Width,
                node.RootNode.BoundingBox.Bottom);
            startOfLayer += node.Width + legitSpacing;
        }
    }

    public static void AlignUnitsTop(ImmutableList<ImmutableList<StandaloneUnit>> rowImmutableLists)
    {
        foreach (var currentRow in rowImmutableLists)
        {
            // Min throws InvalidOperationException on a row with no unit that has a RootNode.
            double layerCelling = currentRow.Where(node => node.RootNode != null)
                .Min(node => node.RootNode.BoundingBox.Bottom);

            // Left, Right and height are kept. Only the vertical position changes, to start at the
            // row's smallest Bottom.
            currentRow.Where(node => node.RootNode != null).ToList().ForEach(node =>
                node.RootNode.BoundingBox = new Rectangle(
                    node.RootNode.BoundingBox.Left,
                    layerCelling,
                    node.RootNode.BoundingBox.Right,
                    layerCelling + node.RootNode.BoundingBox.Height));
        }
    }

    private static void ShuffleLayers(
        ImmutableList<ImmutableList<StandaloneUnit>> readOnlyLists)
    {
        // Even-indexed rows become empty lists, so only rows 1, 3, 5 and so on move right by the
        // switch width plus cable box width plus offset.
        readOnlyLists.Select((currentRow, index) => index % 2 == 1 ? currentRow : ImmutableList<StandaloneUnit>.Empty)
            .ToList()
            .ForEach(currentRow => currentRow.ForEach(node =>
                node.RootNode.BoundingBox = NetworkDiagramExtensions.MoveRight(node.RootNode.BoundingBox,
                    DiagramDimensions.Switches.Width + DiagramDimensions.CableLengthsBoxes.Width +
                    DiagramDimensions.CableBoxOffset)));
    }
}
