namespace ViewModels.Network.Diagram
{

    /// <summary>
    /// Coordinates of edge. Only <see cref="P0"/> and <see cref="P1"/> are always defined. Status of <see cref="P2"/> and <see cref="P3"/> depends on <see cref="DiagramDevice"/> that is connected on end of edge.
    /// </summary>
    public class EdgeCoordinates
    {
        /// <summary>
        /// Coordinates of edge, one (P0) or near first (P1).
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> always defined, center of ellipse.
        /// For <see cref="DiagramEntity"/> always defined, center of React.
        /// </remarks>
        private Coords _p0;

        /// <summary>
        /// Coordinates of edge, near on P0.
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> always defined, border of ellipse.
        /// For <see cref="DiagramEntity"/> always defined, border of React.
        /// </remarks>
        private Coords _p1;

        /// <summary>
        /// Coordinates of edge, near on P1.
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> __before__ line is aligned to center, always defined.
        /// For <see cref="DiagramEntity"/> always null.
        /// </remarks>
        private Coords? _p2;

        /// <summary>
        /// Coordinates of edge, near on P2.
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> __after__ line is aligned to center, always defined.
        /// For <see cref="DiagramEntity"/> always null.
        /// </remarks>
        private Coords? _p3;

        /// <summary>
        /// Coordinates of edge, one (P0) or near first (P1).
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> always defined, center of ellipse.
        /// For <see cref="DiagramEntity"/> always defined, center of React.
        /// </remarks>
        /// <summary>
        /// A straight edge: no bend points.
        /// </summary>
        public EdgeCoordinates(Coords p0, Coords p1)
        {
            _p0 = p0;
            _p1 = p1;
        }

        public EdgeCoordinates(Coords p0, Coords p1, Coords p2, Coords p3)
        {
            _p0 = p0;
            _p1 = p1;
            _p2 = p2;
            _p3 = p3;
        }

        public Coords P0 => _p0;

        /// <summary>
        /// Coordinates of edge, near on P0.
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> always defined, border of ellipse.
        /// For <see cref="DiagramEntity"/> always defined, border of React.
        /// </remarks>
        public Coords P1 => _p1;

        /// <summary>
        /// Coordinates of edge, near on P1.
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> always defined, line to center of ellipse.
        /// For <see cref="DiagramEntity"/> always null.
        /// </remarks>
        public Coords? P2 => _p2;

        /// <summary>
        /// Coordinates of edge, near on P2.
        /// </summary>
        /// <remarks>
        /// For <see cref="DiagramSwitch"/> always defined, line to center of ellipse.
        /// For <see cref="DiagramEntity"/> always null.
        /// </remarks>
        public Coords? P3 => _p3;

        /// <summary>
        /// Set of available lines.
        /// </summary>
        public IEnumerable<(Coords? Start, Coords? End)> Lines
        {
            // Each enumeration rebuilds the segments from the current points, so results reflect
            // any offset applied in between.
            get
            {
                // Both bend points must be present to split the edge. If either is null, the edge
                // is drawn as one straight segment from P0 to P1.
                if (P2 is not Coords p2|| P3 is not Coords p3)
                    yield return (P0, P1);
                else
                {
                    // With bend points, the span between P2 and P3 is not emitted. For example, P0
                    // (0,0), P2 (10,0), P3 (10,5) and P1 (20,5) yield (0,0)-(10,0) and
                    // (10,5)-(20,5).
                    yield return (P0, p2);
                    yield return (p3, P1);
                }
            }
        }

        /// <summary>
        /// Moves point by specified values.
        /// </summary>
        /// <param name="x">X increment.</param>
        /// <param name="y">Y increment.</param>
        public void ApplyOffset(double x, double y)
        {
            // Coords is an immutable record struct, so each point is replaced rather than mutated.
            // Offsetting by (5,-2) turns (1,1) into (6,-1).
            _p0 = new Coords(_p0.X + x, _p0.Y + y);
            _p1 = new Coords(_p1.X + x, _p1.Y + y);
            // A missing bend point stays null, so an edge without bend points keeps producing a
            // single segment after the shift.
            _p2 = _p2 is not Coords p2 ? _p2 : new Coords(p2.X + x, p2.Y + y);
            _p3 = _p3 is not Coords p3 ? _p3 : new Coords(p3.X + x, p3.Y + y);
        }
    }
}
