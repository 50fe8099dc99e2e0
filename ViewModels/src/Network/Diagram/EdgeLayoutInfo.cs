using System.Collections.Immutable;

namespace ViewModels.Network.Diagram
{
    /// <summary>
    /// Information about single edge.
    /// </summary>
    public class EdgeLayoutInfo
    {
        /// <summary>
        /// Start device.
        /// </summary>
        private readonly DiagramDevice first;

        /// <summary>
        /// End device.
        /// </summary>
        private readonly DiagramDevice second;

        /// <summary>
        /// Places where specified edge start/end.
        /// </summary>
        private readonly ImmutableList<EdgeCoordinates> edgeDefinition;

        /// <summary>
        /// Start device.
        /// </summary>
        public DiagramDevice CauseDevice => first;

        public EdgeLayoutInfo(DiagramDevice first, DiagramDevice second, ImmutableList<EdgeCoordinates> edgeDefinition)
        {
            this.first = first;
            this.second = second;
            this.edgeDefinition = edgeDefinition;
        }

        /// <summary>
        /// End device.
        /// </summary>
        public DiagramDevice AffectedDevice => second;

        /// <summary>
        /// Places where specified edge start/end.
        /// </summary>
        public ImmutableList<EdgeCoordinates> EdgeDefinition => edgeDefinition;

        /// <summary>
        /// Moves point by specified values.
        /// </summary>
        /// <param name="x">X increment.</param>
        /// <param name="y">Y increment.</param>
        public void ApplyOffset(double x, double y) => EdgeDefinition.ForEach(item => item.ApplyOffset(x, y));
    }
}
