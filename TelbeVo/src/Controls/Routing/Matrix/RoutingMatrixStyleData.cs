/*
 * Holds the brushes and pens a routing matrix is painted with, fixed at construction. The
 * constructor takes each brush as an optional argument and substitutes one shared transparent
 * brush for any left out. It then builds the connection, cutting-line and different-mapping pens
 * from the resolved brushes. Further brushes and pens are exposed through read-only properties
 * over private fields. GetDefaultMatrixStyle gives an instance in which no argument is passed, so
 * every constructor brush is transparent.
 */
using Media = Avalonia.Media;

namespace TelbeVo.Controls.Routing.Matrix;

public class RoutingMatrixStyleData
{
    /// <summary>
    /// One transparent brush instance, shared by all style objects, replaces every brush argument
    /// passed as null.
    /// </summary>
    private static readonly Media.IBrush _defaultBrush = Media.Brushes.Transparent;
    /// <summary>
    /// Static initializers run in declaration order, so this pen must stay below _defaultBrush;
    /// moved above it, the pen would be built with a null brush.
    /// </summary>
    private static readonly Media.IPen _defaultPen = new Media.Pen(
        _defaultBrush,
        thickness: 1,
        dashStyle: null,
        lineCap: Media.PenLineCap.Flat,
        lineJoin: Media.PenLineJoin.Miter,
        miterLimit: 10);

    private readonly double _defaultPenThickness;
    private readonly Media.IBrush _streamChannelSignalActiveBrush;
    private readonly Media.IBrush _streamChannelSignalActiveButUnusedBrush;
    private readonly Media.IBrush _streamChannelSignalInitializingBrush;
    private readonly Media.IBrush _channelItemSignalLockedAcquiredBrush;
    private readonly Media.IBrush _channelItemSignalLockedNotAcquiredBrush;
    private readonly Media.IBrush _channelItemSignalLockedUnknownBrush;
    private readonly Media.IBrush _streamGroupNameTextBrush;
    private readonly Media.IBrush _channelGroupNameTextBrush;
    private readonly Media.IBrush _streamInputMaxNumberTextBrush;
    private readonly Media.IBrush _channelItemNumberTextBrush;
    private readonly Media.IBrush _streamInputNumberTextBrush;
    private readonly Media.IBrush _streamInputHeaderBrush;
    private readonly Media.IBrush _channelGroupHeaderBrush;
    private readonly Media.IPen _mappingBoxStrokePen;
    private readonly Media.IPen _channelGroupStrokePen;
    private readonly Media.IPen _channelGroupHeaderStrokePen;
    private readonly Media.IPen _streamInputStrokePen;
    private readonly Media.IPen _streamInputCollapsedStrokePen;
    private readonly Media.IPen _streamInputHeaderStrokePen;

    /// <summary>
    /// The brushes of a routing matrix; a brush that is not set draws nothing (transparent). The
    /// pens are 1 wide and drawn with the matching line brush.
    /// </summary>
    public RoutingMatrixStyleData(
        Media.IBrush? collapsedItemCuttingLineBrush = null,
        Media.IBrush? expandedItemCuttingLineBrush = null,
        Media.IBrush? connectionLineBrush = null,
        Media.IBrush? hoveredConnectionLineBrush = null,
        Media.IBrush? mappingsOverviewCuttingLineBrush = null,
        Media.IBrush? collapsedItemBrush = null,
        Media.IBrush? expandedItemBrush = null,
        Media.IBrush? mappingMarkerBrush = null,
        Media.IBrush? hoveredMappingMarkerBrush = null,
        Media.IBrush? hoveredMappingBrush = null,
        Media.IBrush? collapsedMappingsPlaceholderBrush = null,
        Media.IBrush? differentMappingBrush = null,
        Media.IBrush? background = null)
    {
        // Each ?? keeps the caller's brush and falls back only when the argument is null, so
        // passing a transparent brush and omitting the argument look the same.
        CollapsedItemCuttingLineBrush = collapsedItemCuttingLineBrush ?? _defaultBrush;
        ExpandedItemCuttingLineBrush = expandedItemCuttingLineBrush ?? _defaultBrush;
        ConnectionLineBrush = connectionLineBrush ?? _defaultBrush;
        HoveredConnectionLineBrush = hoveredConnectionLineBrush ?? _defaultBrush;
        MappingsOverviewCuttingLineBrush = mappingsOverviewCuttingLineBrush ?? _defaultBrush;
        CollapsedItemBrush = collapsedItemBrush ?? _defaultBrush;
        ExpandedItemBrush = expandedItemBrush ?? _defaultBrush;
        MappingMarkerBrush = mappingMarkerBrush ?? _defaultBrush;
        HoveredMappingMarkerBrush = hoveredMappingMarkerBrush ?? _defaultBrush;
        HoveredMappingBrush = hoveredMappingBrush ?? _defaultBrush;
        CollapsedMappingsPlaceholderBrush = collapsedMappingsPlaceholderBrush ?? _defaultBrush;
        DifferentMappingBrush = differentMappingBrush ?? _defaultBrush;
        Background = background ?? _defaultBrush;
        // The pens are created after all brushes are resolved because they read the brush
        // properties; built earlier, they would receive null brushes. Only these five brushes get
        // a pen here.
        CollapsedItemCuttingLinePen = new Media.Pen(CollapsedItemCuttingLineBrush);
        ExpandedItemCuttingLinePen = new Media.Pen(ExpandedItemCuttingLineBrush);
        ConnectionLinePen = new Media.Pen(ConnectionLineBrush);
        HoveredConnectionLinePen = new Media.Pen(HoveredConnectionLineBrush);
        DifferentMappingPen = new Media.Pen(DifferentMappingBrush);
    }

    /// <summary>
    /// The brush properties are get-only, so a brush and the pen built from it can't drift apart
    /// after construction.
    /// </summary>
    public Media.IBrush CollapsedItemCuttingLineBrush { get; }

    public Media.IBrush ExpandedItemCuttingLineBrush { get; }

    public Media.IBrush ConnectionLineBrush { get; }

    public Media.IBrush HoveredConnectionLineBrush { get; }

    public Media.IBrush MappingsOverviewCuttingLineBrush { get; }

    public Media.IBrush CollapsedItemBrush { get; }

    public Media.IBrush ExpandedItemBrush { get; }

    public Media.IBrush MappingMarkerBrush { get; }

    public Media.IBrush HoveredMappingMarkerBrush { get; }

    public Media.IBrush HoveredMappingBrush { get; }

    public Media.IBrush CollapsedMappingsPlaceholderBrush { get; }

    public Media.IBrush DifferentMappingBrush { get; }

    public Media.IBrush Background { get; }

    /// <summary>
    /// Each pen wraps the brush of the same name, so changing how a line looks means passing a
    /// different brush to the constructor.
    /// </summary>
    public Media.IPen CollapsedItemCuttingLinePen { get; }

    public Media.IPen ExpandedItemCuttingLinePen { get; }

    public Media.IPen ConnectionLinePen { get; }

    public Media.IPen HoveredConnectionLinePen { get; }

    public Media.IPen DifferentMappingPen { get; }

    public Media.IBrush StreamChannelSignalActiveBrush => _streamChannelSignalActiveBrush;

    public Media.IBrush StreamChannelSignalActiveButUnusedBrush => _streamChannelSignalActiveButUnusedBrush;

    public Media.IBrush StreamChannelSignalInitializingBrush => _streamChannelSignalInitializingBrush;

    public Media.IBrush ChannelItemSignalLockedAcquiredBrush => _channelItemSignalLockedAcquiredBrush;

    public Media.IBrush ChannelItemSignalLockedNotAcquiredBrush => _channelItemSignalLockedNotAcquiredBrush;

    public Media.IBrush ChannelItemSignalLockedUnknownBrush => _channelItemSignalLockedUnknownBrush;

    public Media.IBrush StreamGroupNameTextBrush => _streamGroupNameTextBrush;

    public Media.IBrush ChannelGroupNameTextBrush => _channelGroupNameTextBrush;

    public Media.IBrush StreamInputMaxNumberTextBrush => _streamInputMaxNumberTextBrush;

    public Media.IBrush ChannelItemNumberTextBrush => _channelItemNumberTextBrush;

    public Media.IBrush StreamInputNumberTextBrush => _streamInputNumberTextBrush;

    public Media.IBrush StreamInputHeaderBrush => _streamInputHeaderBrush;

    public Media.IBrush ChannelGroupHeaderBrush => _channelGroupHeaderBrush;

    public Media.IPen MappingBoxStrokePen => _mappingBoxStrokePen;

    public Media.IPen ChannelGroupStrokePen => _channelGroupStrokePen;

    public Media.IPen ChannelGroupHeaderStrokePen => _channelGroupHeaderStrokePen;

    public Media.IPen StreamInputStrokePen => _streamInputStrokePen;

    public Media.IPen StreamInputCollapsedStrokePen => _streamInputCollapsedStrokePen;

    public Media.IPen StreamInputHeaderStrokePen => _streamInputHeaderStrokePen;

    /// <summary>
    /// A fresh instance with new pens is built on every call, with each constructor brush
    /// transparent, so callers never share one default object.
    /// </summary>
    public static RoutingMatrixStyleData GetDefaultMatrixStyle()
    {
        return new RoutingMatrixStyleData();
    }
}
