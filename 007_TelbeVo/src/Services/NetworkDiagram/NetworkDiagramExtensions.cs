namespace TelbeVo.Services.NetworkDiagram
{
    public static partial class NetworkDiagramExtensions
    {

        static readonly nint[] etwLogsetAutoFlush;

        public static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToTopLeft(this Microsoft.Msagl.Core.Geometry.Rectangle source, double width, double height)
        {
            int state = 0, index = 0, next = 0;
            return LdlenLineNumberInfo(ref state, ref index, ref next, ref source, height, width);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle ResizeToCenter(this Microsoft.Msagl.Core.Geometry.Rectangle source, double width, double height)
        {
            int state = 0, index = 0, next = 0;
            return SerializedStreamHeaderGetUIntArray(ref state, ref index, ref next, width, height, ref source);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle AlignCenterWith(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            return ObjectNullMultiplegetLargestWindowHeight(ref state, ref index, ref next, ref source, ref other);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveAbove(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            return IIDIManifestInformationApplicationName(ref state, ref index, ref next, ref source, ref other);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveBelow(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            return CheckAccessOnOverrideRoot(ref state, ref index, ref next, ref source, ref other);
        }

        /// <summary>
        /// Places source, keeping its size and vertical span, against the left edge of other.
        /// </summary>
        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveBefore(this Microsoft.Msagl.Core.Geometry.Rectangle source, Microsoft.Msagl.Core.Geometry.Rectangle other)
        {
            int state = 0, index = 0, next = 0;
            return dwHighDateTimeSingleOffset(ref state, ref index, ref next, ref other, ref source);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveUp(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return SafeCompressedStackHandleOrdinal(ref state, ref index, ref next, ref source, offset);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveDown(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return SetSafeWaitHandleBeginInvoke(ref state, ref index, ref next, ref source, offset);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveLeft(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return IEnumSTORECATEGORYgetMonitoringSurvivedMemorySize(ref state, ref index, ref next, ref source, offset);
        }

        public static Microsoft.Msagl.Core.Geometry.Rectangle MoveRight(this Microsoft.Msagl.Core.Geometry.Rectangle source, double offset)
        {
            int state = 0, index = 0, next = 0;
            return getDeploymentIdValueTypeFixupInfo(ref state, ref index, ref next, ref source, offset);
        }

        /// <summary>
        /// Builds a strip in the top-right corner of source: rawSkip wide, reaching skipValue down
        /// from source.Top. The Rectangle arguments are in the order left, bottom, right, top, and
        /// y grows upward. Only index is reset; the two unnamed counters pass through unchanged.
        /// </summary>
        static Microsoft.Msagl.Core.Geometry.Rectangle KeysNormalizedFullTrust(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double rawSkip,
            double skipValue)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Right - rawSkip,
                source.Top - skipValue,
                source.Right,
                source.Top);
            index = 0;
            return rect;
        }

        /// <summary>
        /// Keeps the size of source but moves its centre onto backup's centre. Neither input is
        /// modified.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle ObjectNullMultiplegetLargestWindowHeight(
            ref int _,
            ref int iterator,
            ref int ___,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle backup)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(source.Size, backup.Center);
            iterator = 0;
            return rect;
        }

        /// <summary>
        /// The new rectangle sits directly on top of source, with the same width and height. Its
        /// bottom edge is source.Top.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle ToStringHelperFuncSelfReplicating(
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
        /// Right-aligns a box of target's width with source's right edge, using target's vertical
        /// span. For example, source.Right 100 and target.Width 30 give x from 70 to 100.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle millisecondsTimeoutIdManager(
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
        /// Places a box of dimensionsSource's width against the left edge of source. The two share
        /// an edge at source.Left, and the box takes dimensionsSource's vertical span.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle dwHighDateTimeSingleOffset(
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
        /// Mirrors source across its left edge. The result has the same size and ends where source
        /// begins.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle SoapNcNameBrfalse(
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
        /// Builds a strip hanging below the bottom-right corner of source: pad wide and margin
        /// tall. Its top edge is source.Bottom.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle HardwareDeviceEncodedArgument(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double pad,
            double margin)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Right - pad,
                source.Bottom - margin,
                source.Right,
                source.Bottom);
            index = 0;
            return rect;
        }

        /// <summary>
        /// Mirrors source across its right edge. The result has the same size and starts where
        /// source ends.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle SortedListEnumeratorgetKeyStore(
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

        private static Microsoft.Msagl.Core.Geometry.Rectangle GetLeapMonthPropertyInArray(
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
        /// Moves source up by margin, keeping its size. A negative margin moves it down.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle SafeCompressedStackHandleOrdinal(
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
            r = 0;
            return rect;
        }

        /// <summary>
        /// Aligns the bottom of a source-sized box with children.Top, so the box sits directly
        /// above children. The horizontal extent of source is kept.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle IIDIManifestInformationApplicationName(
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
        /// Builds a strip in the top-left corner of source: margin wide, reaching pad down from
        /// source.Top.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle LdlenLineNumberInfo(
            ref int _,
            ref int y,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double pad,
            double margin)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Top - pad,
                source.Left + margin,
                source.Top);
            y = 0;
            return rect;
        }

        /// <summary>
        /// Moves source down by pad, keeping its size.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle SetSafeWaitHandleBeginInvoke(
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
        /// Left-aligns a box of with's size at source.Left, using with's vertical span.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle setCharsControllerCommand(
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

        private static Microsoft.Msagl.Core.Geometry.Rectangle SortKeyDomainManager(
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
        /// Places a box of dimensionsTarget's width against the right edge of source. The two share
        /// an edge at source.Right, and the box takes dimensionsTarget's vertical span.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle SETDEFAULTVALUESEndNoGCRegionStatus(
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
        /// Places a source-sized box directly below source. Its top edge is source.Bottom.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle CookiePatherr(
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
        /// Moves source left by pad without changing its size.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle IEnumSTORECATEGORYgetMonitoringSurvivedMemorySize(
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
        /// The size is given as raw width and height rather than taken from a rectangle. For
        /// example, a size of 20 by 10 centred at (5,5) spans 0..10 in x and 0..10 in y.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle SerializedStreamHeaderGetUIntArray(
            ref int _,
            ref int i,
            ref int __,
            double size,
            double dimensionsSource,
            ref Microsoft.Msagl.Core.Geometry.Rectangle d)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                new Microsoft.Msagl.Core.DataStructures.Size(size, dimensionsSource),
                d.Center);
            i = 0;
            return rect;
        }

        /// <summary>
        /// Moves source right by pad without changing its size.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle getDeploymentIdValueTypeFixupInfo(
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

        private static Microsoft.Msagl.Core.Geometry.Rectangle XMLSnippetFaulted(
            ref int _,
            ref int n,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle anyWho)
        {
            // Centres a box of anyWho's width horizontally within source, taking anyWho's vertical
            // span. For example, source spanning 0..10 and anyWho.Width 4 give 3..7. If anyWho is
            // wider than source, the box extends past both sides equally.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left + (source.Width - anyWho.Width) / 2,
                anyWho.Bottom,
                source.Right - (source.Width - anyWho.Width) / 2,
                anyWho.Top);
            n = 0;
            return rect;
        }

        private static Microsoft.Msagl.Core.Geometry.Rectangle IsRunninggetApplicationIdentity(
            ref int _,
            ref int i,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle list)
        {
            // Keeps source's horizontal extent and aligns its top with list.Top. The box then lies
            // inside list's upper edge rather than above it.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                list.Top - source.Height,
                source.Right,
                list.Top);
            i = 0;
            return rect;
        }

        private static Microsoft.Msagl.Core.Geometry.Rectangle CheckAccessOnOverrideRoot(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            ref Microsoft.Msagl.Core.Geometry.Rectangle parent)
        {
            // Keeps source's horizontal extent and rests the box on parent.Bottom, so it occupies
            // the strip directly below parent.
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                parent.Bottom - source.Height,
                source.Right,
                parent.Bottom);
            index = 0;
            return rect;
        }


        /// <summary>
        /// Builds a rawPad by beforePad box whose bottom-left corner is at source's bottom-left
        /// corner. It extends right and up from there.
        /// </summary>
        private static Microsoft.Msagl.Core.Geometry.Rectangle LongEnumEqualityComparerGetToken(
            ref int _,
            ref int index,
            ref int __,
            ref Microsoft.Msagl.Core.Geometry.Rectangle source,
            double rawPad,
            double beforePad)
        {
            var rect = new Microsoft.Msagl.Core.Geometry.Rectangle(
                source.Left,
                source.Bottom,
                source.Left + rawPad,
                source.Bottom + beforePad);
            index = 0;
            return rect;
        }
    }
}
