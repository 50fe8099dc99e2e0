/*
 * Builds new MSAGL Rectangle values by moving, resizing, aligning or stacking a box relative to
 * itself or to a second box. Each public method creates three int locals set to zero and passes
 * them, with its arguments, to a private Step method that computes the new edges and writes one of
 * those ints through its ref parameter. The Step methods only read their rectangle arguments and
 * return a fresh Rectangle built from left, bottom, right and top, where y grows upward, so
 * "above" means larger y. Further Step methods with the same parameter shape cover copying a box
 * beside itself, aligning edges and centring on one axis.
 */
namespace TelbeVo.Services.NetworkDiagram
{
    public static partial class NetworkDiagramExtensions
    {

        static readonly nint[] etwLogsetAutoFlush;

        /// <summary>
        /// Keeps source's top-left corner and builds a width by height box hanging down from it.
        /// Height is passed before width because ResizeToTopLeftStep declares them in that order,
        /// and swapping them here would transpose the box.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToTopLeft(this Microsoft.Msagl.Core.Geometry.Rectangle source, double width, double height)
        {
            // The three counters start at zero. The Step method writes only the second, and this
            // wrapper returns the Rectangle without reading any of them.
            int state = 0, index = 0, next = 0;
            return ResizeToTopLeftStep(ref state, ref index, ref next, ref source, height, width);
        }

        /// <summary>
        /// Keeps source's centre but replaces its size with width by height. For example, source
        /// spanning x 0..10 with width 4 gives x 3..7. The Step takes the two sizes before the
        /// rectangle, unlike its neighbours.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToCenter(this Microsoft.Msagl.Core.Geometry.Rectangle source, double width, double height)
        {
            int state = 0, index = 0, next = 0;
            return ResizeToCenterStep(ref state, ref index, ref next, width, height, ref source);
        }

        /// <summary>
        /// The ref arguments point at this method's own parameters, and the Step only reads them,
        /// so the caller's rectangles are left as they were.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle AlignCenterWith(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            return AlignCenterWithStep(ref state, ref index, ref next, ref source, ref other);
        }

        /// <summary>
        /// Stacks source on top of other. The result keeps source's left, right and height, and its
        /// bottom edge sits on other.Top, so a source 4 tall with other.Top at 10 gives y 10..14.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveAbove(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            return MoveAboveStep(ref state, ref index, ref next, ref source, ref other);
        }

        /// <summary>
        /// Hangs source under other. Its top edge lands on other.Bottom and its horizontal span is
        /// unchanged, so other.Bottom 2 and a source 4 tall give y -2..2.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveBelow(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            return MoveBelowStep(ref state, ref index, ref next, ref source, ref other);
        }

        /// <summary>
        /// Places source, keeping its size and vertical span, against the left edge of other.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveBefore(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            // other is passed first on purpose: MoveBeforeStep reads the left edge from its first
            // rectangle and the size and vertical span from its second.
            return MoveBeforeStep(ref state, ref index, ref next, ref other, ref source);
        }

        /// <summary>
        /// Shifts source along y without resizing it. A positive offset raises it because y grows
        /// upward, and a negative offset lowers it.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveUp(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return MoveUpStep(ref state, ref index, ref next, ref source, offset);
        }

        /// <summary>
        /// The opposite of MoveUp: a positive offset lowers source by that amount, keeping its size
        /// and horizontal span.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveDown(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return MoveDownStep(ref state, ref index, ref next, ref source, offset);
        }

        /// <summary>
        /// Shifts source toward smaller x by offset, keeping its size and vertical span.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveLeft(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return MoveLeftStep(ref state, ref index, ref next, ref source, offset);
        }

        /// <summary>
        /// Shifts source toward larger x by offset, keeping its size and vertical span.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveRight(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return MoveRightStep(ref state, ref index, ref next, ref source, offset);
        }

        /// <summary>
        /// Builds a strip in the top-right corner of source: width wide, reaching height down
        /// from source.Top. The Rectangle arguments are in the order left, bottom, right, top, and
        /// y grows upward. Only index is reset; the two unnamed counters pass through unchanged.
        /// </summary>
        static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToTopRightStep(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double width,
            double height)
        {
            // Example: source with Right 10 and Top 20, width 4 and height 5 give x 6..10 and y
            // 15..20.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Right - width,
                source.Top - height,
                source.Right,
                source.Top);
            index = 0;
            return rect;
        }

        /// <summary>
        /// Keeps the size of source but moves its centre onto other's centre. Neither input is
        /// modified.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle AlignCenterWithStep(
            ref int _,
            ref int iterator,
            ref int ___,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(source.Size, other.Center);
            iterator = 0;
            return rect;
        }

        /// <summary>
        /// Returns a box of source's size directly above it, using source's top edge as its bottom.
        /// A source spanning y 0..4 gives y 4..8.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle CopyAboveStep(
            ref int _,
            ref int counter,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Top,
                source.Right,
                source.Top + source.Height);
            counter = 0;
            return rect;
        }

        /// <summary>
        /// Gives a box with target's width and vertical span whose right edge lines up with
        /// source.Right. source.Right 10 and target width 3 give x 7..10, and source contributes
        /// nothing else.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle AlignRightEdgeStep(
            ref int _,
            ref int x,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle target)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Right - target.Width,
                target.Bottom,
                source.Right,
                target.Top);
            x = 0;
            return rect;
        }

        /// <summary>
        /// Takes the width and vertical span of dimensionsSource and places that box so its right
        /// edge touches source.Left. The public MoveBefore passes its rectangles in reverse, so
        /// here source is that method's other. Example: source.Left 10 and a width of 3 give x
        /// 7..10.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveBeforeStep(
            ref int _,
            ref int i,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle dimensionsSource)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left - dimensionsSource.Width,
                dimensionsSource.Bottom,
                source.Left,
                dimensionsSource.Top);
            i = 0;
            return rect;
        }

        /// <summary>
        /// Returns a box of source's size immediately to its left, its right edge on source.Left. A
        /// source spanning x 5..8 gives x 2..5.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle CopyBeforeStep(
            ref int _,
            ref int i,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left - source.Width,
                source.Bottom,
                source.Left,
                source.Top);
            i = 0;
            return rect;
        }

        /// <summary>
        /// Builds a strip hanging below the bottom-right corner of source: width wide and height
        /// tall. Its top edge is source.Bottom.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle PlaceBelowBottomRightStep(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double width,
            double height)
        {
            // Example: source with Right 10 and Bottom 0, width 4 and height 3 give x 6..10 and y
            // -3..0.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Right - width,
                source.Bottom - height,
                source.Right,
                source.Bottom);
            index = 0;
            return rect;
        }

        /// <summary>
        /// Returns a box of source's size immediately to its right, its left edge on source.Right.
        /// A source spanning x 5..8 gives x 8..11.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle CopyAfterStep(
            ref int _,
            ref int n,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Right,
                source.Bottom,
                source.Right + source.Width,
                source.Top);
            n = 0;
            return rect;
        }

        /// <summary>
        /// Uses the same numbers as MoveBelowStep but hands parent.Bottom to the constructor's
        /// bottom slot and parent.Bottom minus source's height to the top slot. This is the reverse
        /// order, so the larger value is given as bottom.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveBelowEdgesSwappedStep(
            ref int _,
            ref int t,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle parent)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                parent.Bottom,
                source.Right,
                parent.Bottom - source.Height);
            t = 0;
            return rect;
        }

        /// <summary>
        /// Adding margin to both bottom and top moves the box without resizing it. y 0..4 with
        /// margin 2 becomes y 2..6.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveUpStep(
            ref int _,
            ref int r,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double margin)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Bottom + margin,
                source.Right,
                source.Top + margin);
            // Only the second counter is written here. The first and third keep whatever value the
            // caller passed in.
            r = 0;
            return rect;
        }

        /// <summary>
        /// Only children.Top is read from children; its width and height play no part in the
        /// result.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveAboveStep(
            ref int _,
            ref int r,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle children)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                children.Top,
                source.Right,
                children.Top + source.Height);
            r = 0;
            return rect;
        }

        /// <summary>
        /// Builds a strip in the top-left corner of source: width wide, reaching height down from
        /// source.Top.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToTopLeftStep(
            ref int _,
            ref int y,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double height,
            double width)
        {
            // Example: source with Left 0 and Top 20, height 5 and width 4 give x 0..4 and y
            // 15..20.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Top - height,
                source.Left + width,
                source.Top);
            y = 0;
            return rect;
        }

        /// <summary>
        /// Subtracting pad from both edges lowers the box and keeps its height. y 2..6 with pad 2
        /// becomes y 0..4, and a negative pad raises it instead.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveDownStep(
            ref int _,
            ref int u,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double pad)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Bottom - pad,
                source.Right,
                source.Top - pad);
            u = 0;
            return rect;
        }

        /// <summary>
        /// Gives a box with the width and vertical span of with whose left edge is source.Left.
        /// source.Left 5 and with.Width 3 give x 5..8.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle AlignLeftEdgeStep(
            ref int _,
            ref int i,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle with)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                with.Bottom,
                source.Left + with.Width,
                with.Top);
            i = 0;
            return rect;
        }

        /// <summary>
        /// Centres source's height inside larger's vertical span while keeping source's horizontal
        /// span. larger spanning y 0..10 and a source 4 tall give y 3..7. If source is taller than
        /// larger, the half-difference is negative and the box extends past larger equally at both
        /// ends.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle CenterVerticallyStep(
            ref int _,
            ref int y,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle larger)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                larger.Bottom + (larger.Height - source.Height) / 2,
                source.Right,
                larger.Top - (larger.Height - source.Height) / 2);
            y = 0;
            return rect;
        }

        /// <summary>
        /// The counterpart of MoveBeforeStep on the right side. It gives a box with
        /// dimensionsTarget's width and vertical span whose left edge sits on source.Right, so
        /// source.Right 10 and a width of 3 give x 10..13.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveAfterStep(
            ref int _,
            ref int r,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle dimensionsTarget)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Right,
                dimensionsTarget.Bottom,
                source.Right + dimensionsTarget.Width,
                dimensionsTarget.Top);
            r = 0;
            return rect;
        }

        /// <summary>
        /// Returns a box of source's size directly under it, its top on source.Bottom. A source
        /// spanning y 4..8 gives y 0..4.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle CopyBelowStep(
            ref int _,
            ref int i,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Bottom - source.Height,
                source.Right,
                source.Bottom);
            i = 0;
            return rect;
        }

        /// <summary>
        /// Subtracting pad from both horizontal edges shifts the box without resizing it. x 5..8
        /// with pad 2 becomes x 3..6.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveLeftStep(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double pad)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left - pad,
                source.Bottom,
                source.Right - pad,
                source.Top);
            index = 0;
            return rect;
        }

        /// <summary>
        /// The Size is built from width and height, and the Rectangle(Size, Point) constructor
        /// places that size around source.Center. Only the centre of source is used.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToCenterStep(
            ref int _,
            ref int i,
            ref int __,
            double width,
            double height,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                new Microsoft.Msagl.Core.DataStructures.Size(width, height),
                source.Center);
            i = 0;
            return rect;
        }

        /// <summary>
        /// Adding pad to both horizontal edges shifts the box without resizing it. x 5..8 with pad
        /// 2 becomes x 7..10.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveRightStep(
            ref int _,
            ref int i,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double pad)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left + pad,
                source.Bottom,
                source.Right + pad,
                source.Top);
            i = 1;
            return rect;
        }

        private static Microsoft.Msagl.Core.Geometry.Rectangle CenterHorizontallyStep(
            ref int _,
            ref int n,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            // Centres a box of other's width horizontally within source, taking other's vertical
            // span. For example, source spanning 0..10 and other.Width 4 give 3..7. If other is
            // wider than source, the box extends past both sides equally.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left + (source.Width - other.Width) / 2,
                other.Bottom,
                source.Right - (source.Width - other.Width) / 2,
                other.Top);
            n = 0;
            return rect;
        }

        /// <summary>
        /// Keeps source's width, height and horizontal span but puts its top edge level with
        /// list.Top, hanging down from there. list.Top 10 and a source 4 tall give y 6..10. Only
        /// list.Top is read from list.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle AlignTopStep(
            ref int _,
            ref int i,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle list)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                list.Top - source.Height,
                source.Right,
                list.Top);
            i = 0;
            return rect;
        }

        /// <summary>
        /// Only parent.Bottom is read from parent. The result's height equals source's, because its
        /// two vertical edges differ by exactly source.Height.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle MoveBelowStep(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle parent)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                parent.Bottom - source.Height,
                source.Right,
                parent.Bottom);
            index = 0;
            return rect;
        }


        /// <summary>
        /// Builds a width by height box whose bottom-left corner is at source's bottom-left
        /// corner. It extends right and up from there.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToBottomLeftStep(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double width,
            double height)
        {
            // Example: source with bottom-left corner (2, 3), width 4 and height 5 give x 2..6 and
            // y 3..8.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Bottom,
                source.Left + width,
                source.Bottom + height);
            index = 0;
            return rect;
        }
    }
}
