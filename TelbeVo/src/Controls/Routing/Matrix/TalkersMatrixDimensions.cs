/*
 * Supplies fixed sizes for the talkers routing matrix. The constructor sets every size once, and
 * each override returns its stored value unchanged. Channel group width is computed here from the
 * group's expand state, by the same item-plus-gap rule the base class uses to measure stream
 * inputs.
 */
namespace TelbeVo.Controls.Routing.Matrix;

public sealed class TalkersMatrixDimensions : RoutingMatrixDimensions
{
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
    /// The sizes match the RoutingTalkers* resources that the talker views are laid out with.
    /// </summary>
    public TalkersMatrixDimensions()
    {
        // Row and column sizes match (item 24, gap 2, collapsed 32, group gap 8). An expanded
        // stream with n channels is therefore as tall as an expanded group with n channels is
        // wide.
        _mappingOverviewSquareLength = 6;
        _mappingOverviewSquareSpacing = 2;
        _streamInputCollapsedItemHeight = 32;
        _streamInputsSpacing = 8;
        _streamInputItemHeight = 24;
        _streamInputItemSpacing = 2;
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
    /// An expanded group lays its channels side by side with a gap between neighbours only; a
    /// collapsed one takes a fixed width whatever its size. With 4 channels: 24 × 4 + 3 × 2 = 102;
    /// collapsed: 32. Reading the fields directly gives the same values as the overridden
    /// properties, since the class is sealed.
    /// </summary>
    public override double GetChannelGroupWidth(ViewModels.Routing.LogicalClusterGroup group)
    {
        return group.IsExpanded
            ? _channelGroupItemWidth * group.ChannelItems.Count
              + (group.ChannelItems.Count - 1) * _channelGroupItemSpacing
            : _channelGroupCollapsedWidth;
    }
}
