/*
 * Pairs a stream view model with the span it occupies in the matrix, and hands both back to
 * drawing code through read-only properties.
 */
using Avalonia;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix
{
    public class DrawingStreamItem
    {
        private readonly IStreamItem streamItem;
        private readonly double streamRightBound;
        private readonly double streamLeftBound;
        private readonly double listenerRightBound;

        /// <param name="top">Where the stream starts on the matrix's y axis.</param>
        /// <param name="bottom">Where it ends.</param>
        public DrawingStreamItem(IStreamItem streamItem, double top, double bottom)
        {
            this.streamItem = streamItem;
            // The constructor's top goes into streamLeftBound and bottom into streamRightBound, so
            // MinimumX returns top and MaximumX returns bottom.
            streamLeftBound = top;
            streamRightBound = bottom;
        }

        /// <summary>
        /// Read from the stream item on each access, so it follows later expansion changes.
        /// </summary>
        public bool Expanded => CoreStreamItem.IsExpanded;
        public double MinimumX => streamLeftBound;
        public double MaximumX => streamRightBound;
        public IStreamItem CoreStreamItem => streamItem;
        public double ListenerRightBound => listenerRightBound;
    }
}
