using System.Linq;

namespace ViewModels.Network.Diagram
{
    /// <summary>
    /// All data used for layouting.
    /// </summary>
    public class DiagramLayoutInfo
    {
        /// <summary>
        /// Enables positional deconstruction, e.g. var (items, edges, width, height, ignore) =
        /// info. The out order is fixed, so reordering these parameters silently swaps values at
        /// every call site that deconstructs. Width and height still exclude the IgnoreBounds
        /// elements.
        /// </summary>
        public void Deconstruct(out IReadOnlyList<ItemLayoutInfo> items, out IReadOnlyList<EdgeLayoutInfo> edges, out double width, out double height, out IReadOnlyList<object> ignoreBounds)
        {
            // Hands out the same list references, not copies, so callers see any offsets applied
            // later to the contained items and edges.
            items = Items;
            edges = Edges;
            width = Width;
            height = Height;
            ignoreBounds = IgnoreBounds;
        }

        /// <summary>
        /// All layouting objects: switches, devices, listeners and talkers.
        /// </summary>
        public IReadOnlyList<ItemLayoutInfo> Items { get; }

        public DiagramLayoutInfo(IReadOnlyList<ItemLayoutInfo> items, IReadOnlyList<EdgeLayoutInfo> edges, double width, double height, IReadOnlyList<object>? ignoreBounds = null)
        {
            Items = items;
            Edges = edges;
            Width = width;
            Height = height;
            IgnoreBounds = ignoreBounds ?? [];
        }

        /// <summary>
        /// What the layout service built the layout from, kept for debugging.
        /// </summary>
        public object? DebugUnits { get; init; }

        /// <summary>
        /// All links between all devices.
        /// </summary>
        public IReadOnlyList<EdgeLayoutInfo> Edges { get; }

        /// <summary>
        /// Total width of diagram. Does not include <see cref="IgnoreBounds"/> elements.
        /// </summary>
        public double Width { get; }

        /// <summary>
        /// Total height of diagram. Does not include <see cref="IgnoreBounds"/> elements.
        /// </summary>
        public double Height { get; }

        /// <summary>
        /// Elements which could be removed from diagram, while still being correct. Does not include them into computation of <see cref="Width"/> and <see cref="Height"/>.
        /// </summary>
        public IReadOnlyList<object> IgnoreBounds { get; }
    }
}
