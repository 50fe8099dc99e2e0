/*
 * Groups the devices of a network diagram into units and lays out each unit as MSAGL nodes and
 * edges. A unit is a core device plus the leaf devices and daisy chains that hang under it.
 * Factory.CreateStandaloneNetwork builds the units and links each one to its peer and neighbor
 * units. CreateRootNode returns one rectangle sized for the whole unit. Once that rectangle has a
 * position, PlaceRootNode shrinks it to the core device and AssignUpstreamUnit picks a neighbor in
 * a lower layer; CreateLayoutNodes then adds the bandwidth box, children, chains, cable boxes and
 * lines relative to it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Microsoft.Msagl.Core.Geometry;
using Microsoft.Msagl.Core.Geometry.Curves;
using Microsoft.Msagl.Core.Layout;
using ViewModels.Network.Diagram;

namespace TelbeVo.Services.NetworkDiagram
{
    public sealed partial class StandaloneUnit
    {
        private readonly DiagramDevice _coreDevice;
        /// <summary>
        /// Direct leaf children come first, then the source device of each daisy chain; the layout
        /// stacks them top to bottom in this order.
        /// </summary>
        private readonly ImmutableList<DiagramDevice> _children;
        private readonly ImmutableList<DaisyChain> _daisyChains;

        /// <summary>
        /// Unit of CoreDevice.Peer. Stays null when the peer has no unit of its own, for example
        /// when the peer was taken in as a child.
        /// </summary>
        private StandaloneUnit _peerUnit;
        /// <summary>
        /// Set by AssignUpstreamUnit. While it is null, ShouldDisplayBandwidth is false and no
        /// bandwidth box is built.
        /// </summary>
        private StandaloneUnit _upstreamUnit;
        /// <summary>
        /// Units of those core-device neighbors that have units of their own; devices taken in as
        /// children or chain members are left out.
        /// </summary>
        private ImmutableList<StandaloneUnit> _neighborUnits;

        /// <summary>
        /// Holds the rectangle for the whole unit from CreateRootNode; PlaceRootNode later shrinks
        /// it to the core device alone.
        /// </summary>
        private Node _rootNode;
        private Node _bandwidthBoxNode;
        private DiagramBandwidthBox _bandwidthBox;
        private ImmutableList<Node> _dependentNodes;

        /// <summary>
        /// Total size from CreateRootNode, covering the bandwidth box band, the core device, the
        /// children and the daisy chains.
        /// </summary>
        private double _width;
        private double _height;

        private StandaloneUnit(DiagramDevice coreDevice, IEnumerable<DiagramDevice> children, IEnumerable<DaisyChain> daisyChains)
        {
            _coreDevice = coreDevice;
            _daisyChains = daisyChains.ToImmutableList();
            // A daisy chain hangs under the unit from the device linked to the switch, so that
            // device is one of the children.
            _children = children.Concat(_daisyChains.Select(chain => chain.SourceDevice)).ToImmutableList();
            // Starting empty keeps DependentNodes non-null, and CreateBottomConnectionObstacle
            // adds nothing until a CreateLayoutNodes call has stored nodes here.
            _dependentNodes = ImmutableList<Node>.Empty;
        }

        public static class Factory
        {
            public static ImmutableList<StandaloneUnit> CreateStandaloneNetwork(ICollection<DiagramDevice> connectedDevices)
            {
                // Holds each device placed inside a unit as owner, child, chain source or chain
                // member; any device not in it later gets a childless unit of its own.
                var processedDevice = new HashSet<DiagramDevice>();
                var childItems = new Dictionary<DiagramDevice, List<DiagramDevice>>();
                var daisyChainItems = new Dictionary<DiagramDevice, List<DaisyChain>>();

                // Each leaf joins a switch-like first neighbor or a daisy chain under the chain
                // owner. When DaisyChain.FromDevice yields nothing, the leaf stays unprocessed and
                // later becomes its own unit.
                foreach (var dev in connectedDevices.Where(static d => d.IsLeaf))
                {
                    // Every leaf needs at least one neighbor, because First throws on an empty
                    // sequence.
                    var ownerDevice = dev.Neighbors.First();
                    if (ownerDevice.IsActingLikeSwitch)
                    {
                        AddDeviceOrCreateList(childItems, ownerDevice, dev);
                        // The owner is marked here so it does not become a sibling unit as well;
                        // its unit comes from the childItems keys.
                        processedDevice.Add(ownerDevice);
                        processedDevice.Add(dev);
                        continue;
                    }

                    var daisyChain = DaisyChain.FromDevice(dev, out var chainOwner);
                    if (daisyChain is null || chainOwner is null) continue;
                    AddDeviceOrCreateList(daisyChainItems, chainOwner, daisyChain);
                    processedDevice.Add(chainOwner);
                    processedDevice.Add(daisyChain.SourceDevice);
                    daisyChain.RemoteDevices.ForEach(child => processedDevice.Add(child));
                }

                // Union keeps an owner that has both leaf children and daisy chains as one key, so
                // that owner yields a single unit holding both lists.
                var switchUnitPair = childItems.Keys
                    .Union(daisyChainItems.Keys)
                    .Select(d => GetStandaloneUnit(childItems, daisyChainItems, d));
                var switchUnit = switchUnitPair.ToImmutableList();
                // Devices that were never processed become units with no children, for example a
                // switch with no leaves attached.
                var siblingUnit = connectedDevices
                    .Except(processedDevice)
                    .Select(d => new StandaloneUnit(d, new List<DiagramDevice>(), new List<DaisyChain>()));
                var unitList = new List<StandaloneUnit>();
                unitList.AddRange(switchUnit);
                unitList.AddRange(siblingUnit);

                var finalUnitList = ImmutableList.Create(unitList.ToArray());
                // No core device repeats: each switch-unit key is in processedDevice, so Except
                // drops it from the siblings. Except also yields distinct items, so ToDictionary
                // meets no duplicate key.
                var deviceUnitPairs = finalUnitList.ToDictionary(static d => d.CoreDevice, static d => d);
                // Neighbor links need every unit to exist first, so they are set in a second pass
                // over the finished list.
                finalUnitList.ForEach(u => u.AssignStandaloneNeighbors(deviceUnitPairs));
                return finalUnitList;
            }

            private static void AddDeviceOrCreateList<T>(Dictionary<DiagramDevice, List<T>> dict,
                DiagramDevice switchDevice, T childDevice)
            {
                // Appends to the owner's list, and creates that list with the first item for a new
                // owner.
                if (dict.TryGetValue(switchDevice, out var rl))
                    rl.Add(childDevice);
                else dict[switchDevice] = [childDevice];
            }

            private static StandaloneUnit GetStandaloneUnit(Dictionary<DiagramDevice, List<DiagramDevice>> childItems,
                Dictionary<DiagramDevice, List<DaisyChain>> daisyChainItems, DiagramDevice device)
            {
                // An owner may appear in only one of the two dictionaries; the missing list
                // becomes an empty one.
                childItems.TryGetValue(device, out var remoteList);
                daisyChainItems.TryGetValue(device, out var daisyChainList);
                return new StandaloneUnit(device, remoteList ?? new List<DiagramDevice>(), daisyChainList ?? new List<DaisyChain>());
            }
        }

        /// <summary>
        /// Adds up the height of every stacked part and keeps the widest part as the width. Trace
        /// for a switch core whose one child starts a two-member chain: Height = bandwidth box
        /// height + BandwidthBoxOffset + core height + ChildrenVerticalOffset + child height + 2 ×
        /// (DaisyChainVerticalOffset + member height). CreateDependentNodes takes the same steps
        /// downward.
        /// </summary>
        public Node CreateRootNode()
        {
            // Resetting the size lets a repeated call compute it afresh instead of adding to the
            // previous result.
            _height = 0;
            _width = 0;

            if (_coreDevice.IsActingLikeSwitch)
            {
                // Any switch-like core reserves this band, whether or not an upstream unit exists.
                _height += DiagramDimensions.BandwidthBoxes.Height + DiagramDimensions.BandwidthBoxOffset;
                _width += DiagramDimensions.BandwidthBoxes.Width;
            }

            _height += DiagramDimensions.GetDimension(_coreDevice).Height;
            _width = Math.Max(_width, DiagramDimensions.GetDimension(_coreDevice).Width);

            var hasDaisyChain = false;
            var childrenWidth = 0d;
            foreach (var child in _children)
            {
                _height += DiagramDimensions.ChildrenVerticalOffset;
                _height += DiagramDimensions.GetDimension(child).Height;
                var childWidth = DiagramDimensions.GetDimension(child).Width;
                var daisyChain = TryGetDaisyChain(child);
                if (daisyChain is not null)
                {
                    foreach (var remoteDevice in daisyChain.RemoteDevices)
                    {
                        _height += DiagramDimensions.DaisyChainVerticalOffset;
                        _height += DiagramDimensions.GetDimension(remoteDevice).Height;
                        // Each chain member sits one step further right. A child 100 wide with two
                        // members and a step of 20 therefore counts as 140 wide.
                        childWidth += DiagramDimensions.DaisyChainHorizontalOffset;
                    }
                    hasDaisyChain = true;
                }
                childrenWidth = Math.Max(childrenWidth, childWidth);
            }

            // Children are indented by ChildrenHorizontalOffset. When any child starts a chain,
            // the indent is the cable-box width plus its gap instead, so the cable boxes fit on
            // the left.
            var horizontalOffset = hasDaisyChain
                ? DiagramDimensions.CableLengthsBoxes.Width + DiagramDimensions.CableBoxOffset
                : DiagramDimensions.ChildrenHorizontalOffset;
            _width = Math.Max(_width, childrenWidth + horizontalOffset);

            // CurveFactory.CreateRectangle centers the rectangle on the origin here; the node's
            // real position is set later through its bounding box.
            _rootNode = new Node(CurveFactory.CreateRectangle(Width, Height, new Point()), _coreDevice);
            return _rootNode;
        }

        /// <summary>
        /// Returns at once if CreateRootNode has not run. Otherwise it stores the node's whole
        /// current area in InitialRect, then shrinks the node to the core device's size at that
        /// area's top left.
        /// </summary>
        public void PlaceRootNode()
        {
            if (_rootNode is null) return;

            InitialRect = new Rectangle(_rootNode.BoundingBox.Left, _rootNode.BoundingBox.Bottom, new Point(Width, Height));
            var verticalOffset = ShouldDisplayBandwidth
                ? DiagramDimensions.BandwidthBoxOffset + DiagramDimensions.BandwidthBoxes.Height
                : 0d;
            // Children sit ChildrenHorizontalOffset right of the shifted core, so they land a
            // cable-box width plus gap in from the area's left edge. Example: box width 80, gap
            // 10, child indent 30. The core moves 60, the children sit 90 in, and the cable boxes
            // fill the first 80.
            var horizontalOffset = HasAnyChildrenWithCableLength()
                ? DiagramDimensions.CableLengthsBoxes.Width + DiagramDimensions.CableBoxOffset - DiagramDimensions.ChildrenHorizontalOffset
                : 0d;
            var coreDimension = DiagramDimensions.GetDimension(_coreDevice);
            // ResizeToTopLeft keeps the top-left corner fixed. The two moves then leave the top
            // band free for the bandwidth box and the left strip free for cable boxes.
            _rootNode.BoundingBox = _rootNode.BoundingBox
                .ResizeToTopLeft(coreDimension.Width, coreDimension.Height)
                .MoveRight(horizontalOffset)
                .MoveDown(verticalOffset);
        }

        /// <summary>
        /// The indexer throws for a missing key, so layeredUnits must hold this unit and every
        /// neighbor checked before a match. The first neighbor in a lower-numbered layer becomes
        /// upstream; with no such neighbor the result is null.
        /// </summary>
        public void AssignUpstreamUnit(Dictionary<StandaloneUnit, int> layeredUnits)
        {
            _upstreamUnit = NeighborUnits.FirstOrDefault(n => layeredUnits[n] < layeredUnits[this]);
        }

        /// <summary>
        /// Links this unit to its peer. The end in the higher-numbered layer attaches to its
        /// bandwidth box if it has one. Example: this unit in layer 2 and the peer in layer 1 give
        /// source = this unit's bandwidth box and target = the peer's root. Equal layers join root
        /// to root.
        /// </summary>
        public Edge CreatePeerEdge(Dictionary<StandaloneUnit, int> layeredUnits)
        {
            if (PeerUnit is null) return null;

            var sourceNode = layeredUnits[this] > layeredUnits[PeerUnit]
                ? BandwidthBoxNode ?? RootNode
                : RootNode;
            var targetNode = layeredUnits[this] < layeredUnits[PeerUnit]
                ? PeerUnit.BandwidthBoxNode ?? PeerUnit.RootNode
                : PeerUnit.RootNode;
            // Root nodes stay null until CreateRootNode runs on both units.
            if (sourceNode is null || targetNode is null) return null;
            return new Edge(sourceNode, targetNode);
        }

        /// <summary>
        /// Every node is placed from the root's bounding box, so PlaceRootNode should run first.
        /// AssignUpstreamUnit should run first too, because it decides whether a bandwidth box
        /// appears. Without a root node, both lists come back empty.
        /// </summary>
        public ImmutableList<Node> CreateLayoutNodes(out ImmutableList<EdgeLayoutInfo> edgeList)
        {
            if (_rootNode is null)
            {
                edgeList = ImmutableList.Create<EdgeLayoutInfo>();
                return ImmutableList.Create<Node>();
            }

            var nodes = new List<Node>();
            var edges = new List<EdgeLayoutInfo>();
            CreateBottomConnectionObstacle(nodes);
            CreateBandwidthBox(nodes, edges);
            CreateDependentNodes(nodes, edges);
            edgeList = ImmutableList.Create(edges.ToArray());
            // Stored so that DependentNodes and any later CreateBottomConnectionObstacle call can
            // see the new nodes.
            _dependentNodes = ImmutableList.Create(nodes.ToArray());
            return _dependentNodes;
        }

        public void CreateBottomConnectionObstacle(List<Node> nodes)
        {
            // This check reads nodes stored by an earlier CreateLayoutNodes call, because that
            // method fills _dependentNodes only after this step. The node carries a new plain
            // object, which ties it to no device or box.
            if (_dependentNodes.IsEmpty) return;

            // Small box below the root node that keeps the area for the connection line free
            nodes.Add(new Node(CurveFactory.CreateRectangle(_rootNode.BoundingBox
                .ResizeToCenter(1, 1)
                .MoveBelow(_rootNode.BoundingBox)
                .MoveDown(1)), new object()));
        }

        public void CreateBandwidthBox(List<Node> nodes, List<EdgeLayoutInfo> edges)
        {
            // ShouldDisplayBandwidth also ensures that UpstreamUnit is non-null for the code
            // below.
            if (!ShouldDisplayBandwidth) return;

            _bandwidthBox = new DiagramBandwidthBox(CoreDevice, UpstreamUnit.CoreDevice) {ExtraData = this};
            _bandwidthBox.CalculateBandwidth();
            
            // The box is centered above the core device with a BandwidthBoxOffset gap, which fills
            // the band that PlaceRootNode left free.
            _bandwidthBoxNode = new Node(CurveFactory.CreateRectangle(_rootNode.BoundingBox
                .ResizeToTopLeft(DiagramDimensions.BandwidthBoxes.Width, DiagramDimensions.BandwidthBoxes.Height)
                .AlignCenterWith(_rootNode.BoundingBox)
                .MoveAbove(_rootNode.BoundingBox)
                .MoveUp(DiagramDimensions.BandwidthBoxOffset)), _bandwidthBox);
            nodes.Add(_bandwidthBoxNode);
            // A single straight segment from the core's center to the box's center, keyed by the
            // core and upstream devices.
            edges.Add(new EdgeLayoutInfo(CoreDevice, UpstreamUnit.CoreDevice,
                [new EdgeCoordinates(PointToCoords(RootNode.Center), PointToCoords(BandwidthBoxNode.Center))]));
        }

        /// <summary>
        /// Places the children one under another below the root node, indented from it, each
        /// followed by the remote devices of its daisy chain, further indented step by step, with
        /// a cable-length box left of each child entity when the unit shows cable lengths, and the
        /// lines that link them.
        /// </summary>
        private void CreateDependentNodes(List<Node> nodes, List<EdgeLayoutInfo> edges)
        {
            var rootBox = _rootNode.BoundingBox;
            var showCableLengths = HasAnyChildrenWithCableLength();
            // The bottom edge keeps moving down (decreasing Y) as each entity is stacked, so no
            // two boxes overlap vertically.
            var bottom = rootBox.Bottom;
            foreach (var child in _children)
            {
                // The left edge resets for each child, so each chain's indent starts again from
                // the child column.
                var left = rootBox.Left + DiagramDimensions.ChildrenHorizontalOffset;
                bottom -= DiagramDimensions.ChildrenVerticalOffset;
                var childNode = CreateDependentNode(nodes, child, left, ref bottom);
                // Half the indent puts the vertical line midway between the core's left edge and
                // the child's left edge.
                edges.Add(CreateDependentEdge(CoreDevice, rootBox, child, childNode.BoundingBox,
                    DiagramDimensions.ChildrenHorizontalOffset / 2));
                // Once any child starts a chain, every child that is an entity gets a cable box,
                // not only the chain sources.
                if (showCableLengths && child is DiagramEntity entity)
                {
                    CreateCableLengthBox(nodes, childNode, entity);
                }

                var previousDevice = child;
                var previousBox = childNode.BoundingBox;
                // Each member links to the device just above it, so the chain draws as a
                // staircase.
                foreach (var remoteDevice in TryGetDaisyChain(child)?.RemoteDevices ?? ImmutableList<DiagramDevice>.Empty)
                {
                    left += DiagramDimensions.DaisyChainHorizontalOffset;
                    bottom -= DiagramDimensions.DaisyChainVerticalOffset;
                    var remoteNode = CreateDependentNode(nodes, remoteDevice, left, ref bottom);
                    edges.Add(CreateDependentEdge(previousDevice, previousBox, remoteDevice, remoteNode.BoundingBox,
                        DiagramDimensions.DaisyChainHorizontalOffset / 2));
                    previousDevice = remoteDevice;
                    previousBox = remoteNode.BoundingBox;
                }
            }
        }

        /// <summary>
        /// Lowers bottom by the device's height and places the box so it rests there. The caller's
        /// bottom then equals the new box's lower edge.
        /// </summary>
        private static Node CreateDependentNode(List<Node> nodes, DiagramDevice device, double left, ref double bottom)
        {
            var dimension = DiagramDimensions.GetDimension(device);
            bottom -= dimension.Height;
            var node = new Node(CurveFactory.CreateRectangle(new Rectangle(left, bottom, new Point(dimension.Width, dimension.Height))), device);
            nodes.Add(node);
            return node;
        }

        /// <summary>
        /// A line down from the upper box, lineOffset in from its left edge, to the middle of the
        /// lower box's height, then across to the lower box's left edge.
        /// </summary>
        private static EdgeLayoutInfo CreateDependentEdge(DiagramDevice upperDevice, Rectangle upperBox,
            DiagramDevice lowerDevice, Rectangle lowerBox, double lineOffset)
        {
            // Example: an upper box with left 0 and bottom 100, offset 10, and a lower box
            // centered at Y 60 with left 20 give segments (10,100)–(10,60) and (10,60)–(20,60).
            var corner = new Coords(upperBox.Left + lineOffset, lowerBox.Center.Y);
            return new EdgeLayoutInfo(upperDevice, lowerDevice,
            [
                new EdgeCoordinates(new Coords(corner.X, upperBox.Bottom), corner),
                new EdgeCoordinates(corner, new Coords(lowerBox.Left, corner.Y))
            ]);
        }

        /// <summary>
        /// The box is centered vertically on the child and placed to its left with a CableBoxOffset
        /// gap; it shows the entity's propagation delay.
        /// </summary>
        private static void CreateCableLengthBox(List<Node> nodes, Node parentNode, DiagramEntity entity)
        {
            var cableBox = new DiagramCableBox(entity.PropagationDelay);
            var cableBoxNode = new Node(CurveFactory.CreateRectangle(parentNode.BoundingBox
                .ResizeToCenter(DiagramDimensions.CableLengthsBoxes.Width, DiagramDimensions.CableLengthsBoxes.Height)
                .MoveBefore(parentNode.BoundingBox)
                .MoveLeft(DiagramDimensions.CableBoxOffset)), cableBox);
            nodes.Add(cableBoxNode);
        }

        private void AssignStandaloneNeighbors(Dictionary<DiagramDevice, StandaloneUnit> deviceUnitPairs)
        {
            if (CoreDevice.Peer is not null && deviceUnitPairs.TryGetValue(CoreDevice.Peer, out var peerUnit))
                _peerUnit = peerUnit;

            _neighborUnits = CoreDevice.Neighbors
                .Where(deviceUnitPairs.ContainsKey)
                .Select(d => deviceUnitPairs[d])
                .ToImmutableList();
        }

        /// <summary>
        /// Returns null when the device starts no chain; if several chains match, the first one
        /// wins.
        /// </summary>
        private DaisyChain TryGetDaisyChain(DiagramDevice device) =>
            _daisyChains.FirstOrDefault(d => d.SourceDevice.Equals(device));

        /// <summary>
        /// True when at least one child is the source of a daisy chain.
        /// </summary>
        private bool HasAnyChildrenWithCableLength() =>
            Children.Where(child => TryGetDaisyChain(child) is not null).Any();

        private static Coords PointToCoords(Point point) => new Coords(point.X, point.Y);

        /// <summary>
        /// Equality and the hash code use only the core device, so units with the same core device
        /// are the same dictionary key.
        /// </summary>
        public override bool Equals(object obj) =>
            obj is StandaloneUnit other && _coreDevice.Equals(other.CoreDevice);

        public override int GetHashCode() => HashCode.Combine(_coreDevice);

        public StandaloneUnit PeerUnit => _peerUnit;
        public StandaloneUnit UpstreamUnit => _upstreamUnit;
        public Node RootNode => _rootNode;
        public Node BandwidthBoxNode => _bandwidthBoxNode;
        public DiagramBandwidthBox BandwidthBox => _bandwidthBox;
        public ImmutableList<Node> DependentNodes => _dependentNodes;
        public IImmutableList<DiagramDevice> Children => _children;
        public IImmutableList<StandaloneUnit> NeighborUnits => _neighborUnits;
        public DiagramDevice CoreDevice => _coreDevice;
        public bool ShouldDisplayBandwidth => _coreDevice.IsActingLikeSwitch && UpstreamUnit is not null;
        public double Height => _height;
        public double Width => _width;
        
        /// <summary>
        /// Set by PlaceRootNode to the whole unit area, before the root node is shrunk to the core
        /// device.
        /// </summary>
        public Rectangle InitialRect { set; get; }
    }
}
