/*
 * Computes a network diagram layout with MSAGL in two passes. Each standalone unit first enters
 * the graph as one root node, and edges re-rooted toward grandmaster clocks shape a layered
 * Sugiyama layout. Those positions feed the units, which then add their dependent nodes; the
 * first-pass edges are cleared, and depth-chosen peer edges are routed rectilinearly. Node boxes
 * and edge curves become item and edge records, and everything is shifted so the smallest left and
 * top become zero. The fields are rebuilt by each Arrange call and shared by the steps of that
 * call.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Msagl.Core.Geometry;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Core.Layout;
using Microsoft.Msagl.Core.Routing;
using Microsoft.Msagl.Layout.Layered;
using Microsoft.Msagl.Routing.Rectilinear;
using Model.Controller;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using Point = Microsoft.Msagl.Core.Geometry.Point;

namespace TelbeVo.Services.NetworkDiagram;

public class MsaglNetworkDiagramLayoutService : INetworkDiagramLayoutService
{
    private List<ItemLayoutInfo> _itemsLayout;
    private List<EdgeLayoutInfo> _edgesLayout;
    /// <summary>
    /// Kept after the call so FixOffset can shift each unit's InitialRect and the result can expose
    /// the units as DebugUnits.
    /// </summary>
    private List<StandaloneUnit> _units;
    private double _totalWidth;
    private double _totalHeight;

    /// <summary>
    /// Resets the item and edge lists before the pipeline runs; _units is replaced in
    /// ArrangeStandaloneUnits, and the result receives new collections spread from the lists.
    /// </summary>
    public DiagramLayoutInfo Arrange(List<DiagramDevice> devices)
    {
        _itemsLayout = new List<ItemLayoutInfo>();
        _edgesLayout = new List<EdgeLayoutInfo>();

        ArrangeItems(devices);

        return new DiagramLayoutInfo([.. _itemsLayout], [.. _edgesLayout], _totalWidth, _totalHeight)
        {
            DebugUnits = _units
        };
    }

    /// <summary>
    /// The steps depend on their order: the layered layout sees only root nodes and re-rooting
    /// edges, which are removed before dependent nodes and final edges are added and routed.
    /// </summary>
    private void ArrangeItems(List<DiagramDevice> devices)
    {
        GeometryGraph graph = new GeometryGraph();

        ArrangeStandaloneUnits(devices, graph, out ImmutableList<StandaloneUnit> units);

        AddEdgesToStandaloneUnits(graph, units);

        SetupInitialLayout(graph);

        PostprocessInitialLayout(units, out Dictionary<StandaloneUnit, int> depths);

        UpdateStandaloneUnitsSize(units);

        AddDependentNodesAndEdgesToStandaloneUnits(graph, units, out ImmutableList<EdgeLayoutInfo> dependentEdges);

        AddFinalEdges(graph, depths);

        HandleItemsLayout(graph);

        HandleEdgesLayout(graph, units, dependentEdges);

        FixOffset();

        // DefaultIfEmpty yields 0 when there are no items, so Max does not throw and an empty
        // diagram has size 0 by 0; edges are not considered.
        _totalWidth = _itemsLayout.Select(it => it.Left + it.Width).DefaultIfEmpty().Max();
        _totalHeight = _itemsLayout.Select(it => it.Top + it.Height).DefaultIfEmpty().Max();
    }

    private void ArrangeStandaloneUnits(List<DiagramDevice> devices, GeometryGraph graph,
        out ImmutableList<StandaloneUnit> units)
    {
        units = StandaloneUnit.Factory.CreateStandaloneNetwork(devices);

        // Each unit contributes exactly one root node to the first-pass graph.
        units.ForEach(it => graph.Nodes.Add(it.CreateRootNode()));
        _units = units.ToList();
    }

    private static void AddEdgesToStandaloneUnits(GeometryGraph graph, ImmutableList<StandaloneUnit> units)
    {
        TreeRerooting<StandaloneUnit> treeRerooting = new();

        // Top-of-path clock ids from all units; a unit counts as holding a grandmaster if its core
        // clock, second clock, internal switch clock or any child's clock is in this set.
        HashSet<ClockId> grandmastersClockId = new();

        foreach (StandaloneUnit unit in units)
        {
            grandmastersClockId.Add(unit.CoreDevice.TopOfAsPathClockId);

            treeRerooting.AddNode(unit);

            // Only peers that already have a root node are linked, so every tree edge joins two
            // nodes present in the graph.
            if (unit.PeerUnit?.RootNode != null)
            {
                treeRerooting.AddEdge(unit, unit.PeerUnit);
            }
        }

        foreach (StandaloneUnit unit in units.Where(it =>
                 {
                     DiagramEntity? entity = it.CoreDevice as DiagramEntity;
                     bool isGrandmaster = grandmastersClockId.Contains(it.CoreDevice.ClockIdentity);
                     bool isSecondClockGrandmaster = entity?.SecondClockIdentity is { } secondClockId &&
                                                     grandmastersClockId.Contains(secondClockId);
                     bool isInternalSwitchGrandmaster = entity != null &&
                                                        grandmastersClockId.Contains(entity.InternalSwitchClockId);
                     bool hasGrandmasterChild = it.Children.Any(child => grandmastersClockId.Contains(child.ClockIdentity));
                     return isGrandmaster || isSecondClockGrandmaster || isInternalSwitchGrandmaster || hasGrandmasterChild;
                 }))
        {
            StandaloneUnit newRoot = treeRerooting.GetNewRoot(unit);

            // Edges run from child to parent as given by GetParents for the root found from this
            // unit, which gives the layered layout its direction.
            foreach ((StandaloneUnit child, StandaloneUnit parent) in treeRerooting.GetParents(newRoot))
            {
                graph.Edges.Add(new Edge(child.RootNode, parent.RootNode));
            }
        }
    }

    private static void SetupInitialLayout(GeometryGraph graph)
    {
        // Only node positions from this pass are used later; its edges are cleared before final
        // routing.
        Microsoft.Msagl.Layout.Layered.SugiyamaLayoutSettings settings = new()
        {
            PackingMethod = PackingMethod.Compact,
            NodeSeparation = DiagramDimensions.NodeSeparation,
            LayerSeparation = 100,
            MaxNumberOfPassesInOrdering = 100,
            EdgeRoutingSettings = new EdgeRoutingSettings
            {
                EdgeRoutingMode = EdgeRoutingMode.Rectilinear,
                BundlingSettings = new BundlingSettings
                {
                    EdgeSeparation = 5
                },
                Padding = 5,
                PolylinePadding = 5
            }
        };
        new LayeredLayout(graph, settings).Run();
    }

    private void PostprocessInitialLayout(ImmutableList<StandaloneUnit> units, out Dictionary<StandaloneUnit, int> depths)
    {
        // The same depth map assigns upstream units here and later chooses which peer edges
        // AddFinalEdges creates.
        depths = NetworkDiagramHelper.SqrtRecursive(units);
        foreach (StandaloneUnit unit in units)
        {
            unit.AssignUpstreamUnit(depths);
        }
    }

    private static void UpdateStandaloneUnitsSize(ImmutableList<StandaloneUnit> units)
    {
        units.ForEach(it => it.PlaceRootNode());
    }

    private static void AddDependentNodesAndEdgesToStandaloneUnits(GeometryGraph graph,
        ImmutableList<StandaloneUnit> units, out ImmutableList<EdgeLayoutInfo> dependentEdges)
    {
        // Drops the first-pass edges, which existed only to shape the layout; nodes stay in the
        // graph.
        graph.Edges.Clear();
        List<EdgeLayoutInfo> dependentEdgesTemp = new();
        foreach (StandaloneUnit unit in units)
        {
            // Dependent edges come back already in layout form, bypass MSAGL routing, and are
            // appended to the output in HandleEdgesLayout.
            ImmutableList<Node> dependentNodes = unit.CreateLayoutNodes(out ImmutableList<EdgeLayoutInfo> dependentEdgesForNodes);
            dependentEdgesTemp.AddRange(dependentEdgesForNodes);

            foreach (Node dependentNode in dependentNodes)
            {
                graph.Nodes.Add(dependentNode);
            }
        }

        dependentEdges = ImmutableList.Create(dependentEdgesTemp.ToArray());
    }

    private static void AddFinalEdges(GeometryGraph graph, Dictionary<StandaloneUnit, int> depths)
    {
        // Only units with a depth entry are visited; a null edge means that unit has no peer edge.
        foreach (StandaloneUnit unit in depths.Keys)
        {
            Edge edge = unit.CreatePeerEdge(depths);
            if (edge != null)
            {
                graph.Edges.Add(edge);
            }
        }

        // Routes all current edges around the nodes with EdgeMargin as padding, a zero corner fit
        // radius and no sparse visibility graph.
        new RectilinearEdgeRouter(graph, DiagramDimensions.EdgeMargin, 0, false).Run();
    }

    private void HandleItemsLayout(GeometryGraph graph)
    {
        // Only nodes whose UserData is a DiagramItem become items.
        foreach (Node node in graph.Nodes.Where(it => it.UserData is DiagramItem))
        {
            Rectangle r = node.BoundingBox;
            // MSAGL's Bottom is the smaller Y value, and it is passed as the item's Top.
            _itemsLayout.Add(new ItemLayoutInfo((DiagramItem)node.UserData, r.Left, r.Bottom, r.Width, r.Height));
        }
    }

    private void HandleEdgesLayout(GeometryGraph graph, ImmutableList<StandaloneUnit> units,
        ImmutableList<EdgeLayoutInfo> dependentEdges)
    {
        foreach (Edge msaglEdge in graph.Edges)
        {
            // Edges whose ends resolve to no device are skipped entirely.
            if (!ResolveEdgeDevices(msaglEdge, out DiagramDevice beginDevice, out DiagramDevice endDevice))
            {
                continue;
            }

            List<EdgeCoordinates> coordinates = new();
            // A Curve of two line segments gives two entries; a cubic Bezier gives one entry with
            // start, control points B(1) and B(2), and end; any other curve keeps only its start
            // and end.
            switch (msaglEdge.Curve)
            {
                case LineSegment line:
                    coordinates.Add(new EdgeCoordinates(
                        PointToCoords(line.Start),
                        PointToCoords(line.End)
                    ));
                    break;
                case CubicBezierSegment cubicBezierSegment:
                    coordinates.Add(new EdgeCoordinates(
                        PointToCoords(cubicBezierSegment.Start),
                        PointToCoords(cubicBezierSegment.B(1)),
                        PointToCoords(cubicBezierSegment.B(2)),
                        PointToCoords(cubicBezierSegment.End)
                    ));
                    break;
                case Curve curve:
                    coordinates.AddRange(
                        curve.Segments.Select(segment => segment switch
                        {
                            LineSegment line => new EdgeCoordinates(
                                PointToCoords(line.Start),
                                PointToCoords(line.End)
                            ),
                            CubicBezierSegment cubicBezierSegment => new EdgeCoordinates(
                                PointToCoords(cubicBezierSegment.Start),
                                PointToCoords(cubicBezierSegment.B(1)),
                                PointToCoords(cubicBezierSegment.B(2)),
                                PointToCoords(cubicBezierSegment.End)
                            ),
                            _ => new EdgeCoordinates(PointToCoords(segment.Start), PointToCoords(segment.End))
                        }).ToList().AsReadOnly());
                    break;
                default:
                    coordinates.Add(new EdgeCoordinates(
                        PointToCoords(msaglEdge.Curve.Start),
                        PointToCoords(msaglEdge.Curve.End)
                    ));
                    break;
            }

            // Must run after the curve is converted, since it reads the first converted segment.
            AddLineFromEdgeToCenterOfBandwidthBox(msaglEdge, coordinates);

            _edgesLayout.Add(new EdgeLayoutInfo(beginDevice, endDevice, [.. coordinates]));
        }

        // Dependent edges follow the routed ones and receive the same offset in FixOffset.
        _edgesLayout.AddRange(dependentEdges);
    }

    private void FixOffset()
    {
        if (_itemsLayout.Count == 0)
        {
            return;
        }

        // Example: items with Left 40 and 75 and Top 10 and 30 are shifted by (-40, -10), putting
        // the leftmost at X 0 and the topmost at Y 0.
        double xOffset = _itemsLayout.Min(it => it.Left);
        double yOffset = _itemsLayout.Min(it => it.Top);
        _itemsLayout.ForEach(it => it.ApplyOffset(-xOffset, -yOffset));
        _edgesLayout.ForEach(it => it.ApplyOffset(-xOffset, -yOffset));
        // Unit rectangles get the same shift so debug boxes line up with the items; width and
        // height are unchanged.
        _units.ForEach(it => it.InitialRect = new Rectangle(it.InitialRect.Left - xOffset, it.InitialRect.Bottom - yOffset,
            new Point(it.InitialRect.Width, it.InitialRect.Height)));
    }

    private bool ResolveEdgeDevices(Edge edge, out DiagramDevice beginDevice, out DiagramDevice endDevice)
    {
        DiagramBandwidthBox beginBox;
        DiagramBandwidthBox endBox;
        // For a bandwidth box the device is the core device of the StandaloneUnit stored in
        // ExtraData; otherwise the node's UserData must itself be a DiagramDevice.
        beginDevice = (beginBox = (edge.Source).UserData as DiagramBandwidthBox) != null
            ? (beginBox.ExtraData as StandaloneUnit)?.CoreDevice
            : (edge.Source).UserData as DiagramDevice;
        endDevice = (endBox = (edge.Target).UserData as DiagramBandwidthBox) != null
            ? (endBox.ExtraData as StandaloneUnit)?.CoreDevice
            : (edge.Target).UserData as DiagramDevice;

        return beginDevice != null && endDevice != null;
    }

    private static void AddLineFromEdgeToCenterOfBandwidthBox(Edge edge, List<EdgeCoordinates> coordinates)
    {
        if ((edge.Source).UserData is DiagramBandwidthBox)
        {
            Rectangle sourceRect = (edge.Source).BoundingBox;
            // Prepends a segment from the box center to the start of the first segment, or a
            // zero-length one at the center when there are no segments; only the source end is
            // treated this way.
            coordinates.Insert(0, new EdgeCoordinates(PointToCoords(sourceRect.Center), coordinates.FirstOrDefault()?.P0 ?? PointToCoords(sourceRect.Center)));
        }
    }

    private static Coords PointToCoords(Point point)
    {
        // Copies X and Y as they are, without flipping any axis.
        return new Coords(point.X, point.Y);
    }
}
