/*
 * Supplies fixed sizes for the listeners routing matrix by overriding RoutingMatrixDimensions. The
 * constructor sets each underscore backing field once, and each override returns its field
 * unchanged. GetChannelGroupWidth is the one member that computes a value: it combines the channel
 * sizes with a group's expansion state and channel count. Because every field is readonly, the
 * sizes stay fixed for the instance's lifetime.
 */
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix
{
    public sealed class ListenersMatrixDimensions : RoutingMatrixDimensions
    {
        /// <summary>
        /// These fields are never set in the constructor. Only headerWidth, streamsRowHeight and
        /// listenersRowHeight are read, by the header properties at the end.
        /// </summary>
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

        /// <summary>
        /// Backing values for the base-class overrides below, set once in the constructor.
        /// </summary>
        private readonly double _mappingOverviewSquareLength;
        private readonly double _mappingOverviewSquareSpacing;
        private readonly double _streamInputCollapsedItemHeight;
        private readonly double _streamInputsSpacing;
        private readonly double _streamInputItemHeight;
        private readonly double _streamInputItemSpacing;
        private readonly double _horizontalDrawingOffset;
        private readonly double _verticalDrawingOffset;
        private readonly double _streamInputHeaderHeight;
        private readonly double _expandedMappingMarginValue;
        private readonly double _connectionLineOffset;
        private readonly double _channelGroupCollapsedWidth;
        private readonly double _channelGroupItemWidth;
        private readonly double _channelGroupItemSpacing;
        private readonly double _channelGroupSpacing;

        /// <summary>
        /// The sizes match the RoutingListeners* resources that the listener views are laid out with.
        /// </summary>
        public ListenersMatrixDimensions()
        {
            _mappingOverviewSquareLength = 6;
            _mappingOverviewSquareSpacing = 2;
            // A collapsed stream input (32) and an expanded input item (24 with 2 between) use the
            // same numbers as the collapsed channel group width and the channel item width and
            // spacing set below.
            _streamInputCollapsedItemHeight = 32;
            _streamInputsSpacing = 8;
            _streamInputItemHeight = 24;
            _streamInputItemSpacing = 2;
            // A horizontal offset of 0 means drawing is not shifted sideways, unlike the vertical
            // offset below.
            _horizontalDrawingOffset = 0;
            // The stream rows beside the matrix start below their list's top padding (5).
            _verticalDrawingOffset = 5;
            _streamInputHeaderHeight = 40;
            _expandedMappingMarginValue = 4;
            _connectionLineOffset = 4;
            _channelGroupCollapsedWidth = 32;
            _channelGroupItemWidth = 24;
            _channelGroupItemSpacing = 2;
            _channelGroupSpacing = 8;
        }

        /// <summary>
        /// Each override returns its backing field directly, so the base type's consumers see
        /// exactly the constructor's values.
        /// </summary>
        public override double MappingOverviewSquareLength => _mappingOverviewSquareLength;
        public override double MappingOverviewSquareSpacing => _mappingOverviewSquareSpacing;
        public override double StreamInputCollapsedItemHeight => _streamInputCollapsedItemHeight;
        public override double StreamInputsSpacing => _streamInputsSpacing;
        public override double StreamInputItemHeight => _streamInputItemHeight;
        public override double StreamInputItemSpacing => _streamInputItemSpacing;
        public override double HorizontalDrawingOffset => _horizontalDrawingOffset;
        public override double VerticalDrawingOffset => _verticalDrawingOffset;
        public override double StreamInputHeaderHeight => _streamInputHeaderHeight;
        public override double ExpandedMappingMarginValue => _expandedMappingMarginValue;
        public override double ConnectionLineOffset => _connectionLineOffset;
        public override double ChannelGroupCollapsedWidth => _channelGroupCollapsedWidth;
        public override double ChannelGroupItemWidth => _channelGroupItemWidth;
        public override double ChannelGroupItemSpacing => _channelGroupItemSpacing;
        public override double ChannelGroupSpacing => _channelGroupSpacing;

        /// <summary>
        /// Vertical counterpart of TalkersMatrixDimensions.GetChannelGroupWidth, with the same
        /// sizes: an expanded group takes its channels with one spacing between neighbours, a
        /// collapsed one ChannelGroupCollapsedWidth.
        /// </summary>
        public override double GetChannelGroupWidth(LogicalClusterGroup group)
        {
            // Worked example: an expanded group with 3 channels gives 24 * 3 + (3 - 1) * 2 = 76. A
            // collapsed group gives 32 whatever its channel count.
            return group.IsExpanded
                ? _channelGroupItemWidth * group.ChannelItems.Count
                  + (group.ChannelItems.Count - 1) * _channelGroupItemSpacing
                : _channelGroupCollapsedWidth;
        }

        /// <summary>
        /// The header values are read from the row fields: HeaderHeight returns streamsRowHeight,
        /// and HeaderBottomMargin returns listenersRowHeight.
        /// </summary>
        public double HeaderWidth => headerWidth;
        public double HeaderHeight => streamsRowHeight;
        public double HeaderBottomMargin => listenersRowHeight;
    }
}
