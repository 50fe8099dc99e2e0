namespace ViewModels.Network.Diagram
{
    /// <summary>
    /// Information about single item.
    /// </summary>
    public class ItemLayoutInfo
    {
        /// <summary>
        /// Diagram item.
        /// </summary>
        private readonly DiagramItem _item;

        /// <summary>
        /// Width.
        /// </summary>
        private readonly double _width;

        /// <summary>
        /// Height.
        /// </summary>
        private readonly double _height;

        /// <summary>
        /// X position.
        /// </summary>
        private double _left;

        /// <summary>
        /// Y position.
        /// </summary>
        private double _top;

        /// <summary>
        /// Center.
        /// </summary>
        private Coords _center;
        /// <summary>
        /// Specifies device.
        /// </summary>
        public ItemLayoutInfo(DiagramItem item, double left, double top, double width, double height)
        {
            _item = item;
            _left = left;
            _top = top;
            _width = width;
            _height = height;
            _center = new Coords(left + width / 2, top + height / 2);
        }

        public DiagramItem Item => _item;

        /// <summary>
        /// Specifies item width.
        /// </summary>
        public double Width => _width;

        /// <summary>
        /// Specifies item height.
        /// </summary>
        public double Height => _height;

        /// <summary>
        /// Specifies X item position on diagram area..
        /// </summary>
        public double Left => _left;

        /// <summary>
        /// Specifies Y item position on diagram area.
        /// </summary>
        public double Top => _top;

        /// <summary>
        /// Specifies right X item position on diagram area.
        /// </summary>
        public double Right => Left + Width;

        /// <summary>
        /// Specifies bottom Y item position on diagram area.
        /// </summary>
        public double Bottom => Top + Height;


        /// <summary>
        /// Specifies center of item.
        /// </summary>
        public Coords Center => _center;

        /// <summary>
        /// Checks whether point lies within item bounds.
        /// </summary>
        /// <param name="point">Point to check.</param>
        /// <returns>True if point is inside item bounds.</returns>
        public bool Contains(Coords point)
            => point.X >= Left && point.X <= Right && point.Y >= Top && point.Y <= Bottom;

        /// <summary>
        /// Moves point by specified values.
        /// </summary>
        /// <param name="x">X increment.</param>
        /// <param name="y">Y increment.</param>
        public void ApplyOffset(double x, double y)
        {
            // Only the position fields change; Width and Height stay fixed. Right and Bottom are
            // computed from Left and Top, so they follow automatically. For example, Left 10 and
            // Width 30 give Right 40, and an offset of x = 5 gives Right 45. Center is a
            // separately stored value, so it is shifted here by the same offset.
            _left += x;
            _center = new Coords(_center.X + x, _center.Y + y);
            // Contains reads Left, Top, Right and Bottom live, so hit testing uses the shifted
            // bounds straight away. Its comparisons are inclusive, so a point lying exactly on an
            // edge, such as X equal to Right, counts as inside.
            _top += y;
        }
    }
}
