using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix
{
    /// <summary>
    /// Sizes used to lay out the listeners routing grid. Many fields set here are not exposed by
    /// the members shown, so only the header values reach the base class.
    /// </summary>
    public sealed class ListenersMatrixDimensions : RoutingMatrixDimensions
    {
        private readonly double headerWidth;
        private readonly double streamsRowHeight;
        private readonly double listenersRowHeight;
        private readonly double streamColumnWidth;
        private readonly double listenerColumnWidth;
        private readonly double applyButtonsRowHeight;
        private readonly double margin;
        private readonly double leftMargin;
        private readonly double streamInfoHeight;
        private readonly double listenerInfoHeight;
        private readonly double listenerInfoWidth;
        private readonly double listenerInfoRightMargin;
        private readonly double streamInfoWidth;
        private readonly double streamInfoBottomMargin;
        private readonly double listenerInfoBottomMargin;

        public override double HeaderWidth => headerWidth;
        /// <summary>
        /// The header height is the streams row height, and the header bottom margin below is the
        /// listeners row height.
        /// </summary>
        public override double HeaderHeight => streamsRowHeight;
        public override double HeaderBottomMargin => listenersRowHeight;
    }
}
