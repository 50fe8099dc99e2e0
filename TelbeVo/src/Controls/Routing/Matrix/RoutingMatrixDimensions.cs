/*
 * Describes the layout sizes a routing matrix is drawn with. Each fixed size is left to a
 * subclass, while sizes that depend on expand state are computed from those values. Stream input
 * rows are measured here from the per-channel height and spacing; channel group widths are left to
 * the subclass. HighlightRect and ControlBounds are the only settable state, held for the drawing
 * code to read and update.
 */
using Avalonia;

namespace TelbeVo.Controls.Routing.Matrix;

public abstract class RoutingMatrixDimensions
{
    /// <summary>
    /// The setter stores the rectangle as given, with no validation and no change notification.
    /// </summary>
    private Rect _highlightRect;

    public Rect HighlightRect
    {
        get => _highlightRect;
        set => _highlightRect = value;
    }

    /// <summary>
    /// The bounds of the matrix control that draws with these dimensions; the matrix sets it on
    /// each update.
    /// </summary>
    public Rect ControlBounds { get; set; }

    public abstract double HorizontalDrawingOffset { get; }

    public abstract double GetChannelGroupWidth(ViewModels.Routing.LogicalClusterGroup group);

    /// <summary>
    /// An expanded stream stacks one item per channel with a gap between neighbours but none after
    /// the last; a collapsed one takes a fixed height whatever its channel count. With item height
    /// 24, spacing 2 and 3 channels: 3 × 24 + 2 × 2 = 76.
    /// </summary>
    public double GetStreamInputHeight(ViewModels.Routing.IStreamItem streamItem)
    {
        return streamItem.IsExpanded
            ? streamItem.StreamChannels.Count * StreamInputItemHeight
              + (streamItem.StreamChannels.Count - 1) * StreamInputItemSpacing
            : StreamInputCollapsedItemHeight;
    }

    public abstract double StreamInputHeaderHeight { get; }

    public abstract double ChannelGroupItemSpacing { get; }

    public abstract double ChannelGroupSpacing { get; }

    public abstract double StreamInputCollapsedItemHeight { get; }

    public abstract double ConnectionLineOffset { get; }

    public abstract double VerticalDrawingOffset { get; }

    public abstract double MappingOverviewSquareSpacing { get; }

    public abstract double StreamInputsSpacing { get; }

    public abstract double ChannelGroupItemWidth { get; }

    public abstract double StreamInputItemHeight { get; }

    public abstract double ChannelGroupCollapsedWidth { get; }

    public abstract double ExpandedMappingMarginValue { get; }

    public abstract double StreamInputItemSpacing { get; }

    public abstract double MappingOverviewSquareLength { get; }
}
