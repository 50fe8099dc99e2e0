/*
 * Draws an Avalonia routing grid that crosses channel groups (columns) with input streams (rows),
 * and turns clicks on its cells into command calls. UpdateDrawingPairs, an override of BaseMatrix
 * that receives pointer data, keeps only the groups and streams that fall inside the viewport. It
 * builds one DrawingPair for each group/stream combination and then marks the hovered stream and
 * group. Render and OnPointerReleased both read the resulting _drawingPairs list. Brush properties
 * are bundled into _styleData, and each pair receives the current bundle when it is built.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Platform;
using TelbeVo.Controls.Common;
using Model.DynamicMappings;
using ViewModels.CommandArgs;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix;
public sealed class RoutingMatrix : BaseMatrix
{
    /// <summary>
    /// Replaced as a whole on every UpdateDrawingPairs call that gets past its null check, so it
    /// always reflects the pointer data of the latest rebuild.
    /// </summary>
    private List<DrawingPair> _drawingPairs = [];
    /// <summary>
    /// Rebuilt whenever an IBrush property changes; pairs built earlier keep the instance they were
    /// given until the next rebuild.
    /// </summary>
    private RoutingMatrixStyleData _styleData;

    public static readonly StyledProperty<bool> IsEditableProperty =
        AvaloniaProperty.Register<RoutingMatrix, bool>(nameof(IsEditable));

    public static readonly StyledProperty<IReadOnlyList<LogicalClusterGroup>?> ChannelGroupsProperty =
        AvaloniaProperty.Register<RoutingMatrix, IReadOnlyList<LogicalClusterGroup>?>(nameof(ChannelGroups));

    public static readonly StyledProperty<ObservableCollection<IStreamItem>?> InputStreamsProperty =
        AvaloniaProperty.Register<RoutingMatrix, ObservableCollection<IStreamItem>?>(nameof(InputStreams));

    public static readonly StyledProperty<ChannelMappingMultiSet?> InputChannelMappingsProperty =
        AvaloniaProperty.Register<RoutingMatrix, ChannelMappingMultiSet?>(nameof(InputChannelMappings));

    public static readonly StyledProperty<IBrush?> ExpandedItemCuttingLineBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(ExpandedItemCuttingLineBrush));

    public static readonly StyledProperty<IBrush?> CollapsedItemCuttingLineBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(CollapsedItemCuttingLineBrush));

    public static readonly StyledProperty<IBrush?> ConnectionLineBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(ConnectionLineBrush));

    public static readonly StyledProperty<IBrush?> HoveredConnectionLineBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(HoveredConnectionLineBrush));

    public static readonly StyledProperty<IBrush?> MappingsOverviewCuttingLineBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(MappingsOverviewCuttingLineBrush));

    public static readonly StyledProperty<IBrush?> CollapsedItemBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(CollapsedItemBrush));

    public static readonly StyledProperty<IBrush?> ExpandedItemBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(ExpandedItemBrush));

    public static readonly StyledProperty<IBrush?> MappingMarkerBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(MappingMarkerBrush));

    public static readonly StyledProperty<IBrush?> HoveredMappingMarkerBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(HoveredMappingMarkerBrush));

    public static readonly StyledProperty<IBrush?> HoveredMappingBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(HoveredMappingBrush));

    public static readonly StyledProperty<IBrush?> CollapsedMappingsPlaceholderBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(CollapsedMappingsPlaceholderBrush));

    public static readonly StyledProperty<IBrush?> DifferentMappingBrushProperty =
        AvaloniaProperty.Register<RoutingMatrix, IBrush?>(nameof(DifferentMappingBrush));

    public static readonly StyledProperty<RoutingMatrixDimensions?> DimensionsProperty =
        AvaloniaProperty.Register<RoutingMatrix, RoutingMatrixDimensions?>(nameof(Dimensions));

    /// <summary>
    /// Registers the listed properties so that changing any of them invalidates the visual and
    /// triggers Render.
    /// </summary>
    static RoutingMatrix()
    {
        AffectsRender<RoutingMatrix>(
            CollapsedItemCuttingLineBrushProperty,
            ExpandedItemCuttingLineBrushProperty,
            ConnectionLineBrushProperty,
            HoveredConnectionLineBrushProperty,
            MappingsOverviewCuttingLineBrushProperty,
            CollapsedItemBrushProperty,
            ExpandedItemBrushProperty,
            MappingMarkerBrushProperty,
            CollapsedMappingsPlaceholderBrushProperty,
            DifferentMappingBrushProperty,
            BackgroundProperty);
    }

    /// <summary>
    /// Builds the style bundle from the current (possibly default) brush values, so _styleData is
    /// non-null before any property changes.
    /// </summary>
    public RoutingMatrix()
    {
        _styleData = CreateStyleData();
    }

    /// <summary>
    /// Handles at most one square per release: the first hovered square inside the first hovered
    /// pair, then returns. A read-only matrix ignores clicks on expanded squares but still lets
    /// collapsed ones request expansion.
    /// </summary>
    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        base.OnPointerReleased(e);

        foreach (var pair in _drawingPairs)
        {
            if (!pair.IsPointerOver) continue;

            foreach (var square in pair.Squares)
            {
                if (!square.IsPointerOver) continue;

                if (!IsEditable && square.IsExpanded) return;

                var stream = pair.DrawingStreamItem.CoreStreamItem;
                var group = pair.DrawingGroup.CoreGroup;

                // An expanded square maps single channels, so the click produces a remap. A
                // collapsed square stands for the whole stream/group block, so the click asks for
                // it to be expanded.
                if (square.IsExpanded)
                {
                    // The clicked square is prepended, so it always comes first, followed by every
                    // square in the pair flagged IsGroupPointerOver. Local indices are converted
                    // to global ones: LocalVerticalIndex selects the stream channel and
                    // LocalHorizontalIndex selects the group's channel item. For example, local
                    // (1, 2) becomes (stream.Index, StreamChannels[1].Index,
                    // ChannelItems[2].Index).
                    var mappings = pair.Squares
                        .Where(s => s.IsGroupPointerOver)
                        .Prepend(square)
                        .Select(s => new ChannelMapping(
                            (uint) stream.Index,
                            (uint) stream.StreamChannels[s.LocalVerticalIndex].Index,
                            (uint) group.ChannelItems[s.LocalHorizontalIndex].Index))
                        .ToList();

                    // Command is null-conditional, so with no command bound the click is dropped
                    // silently.
                    Command?.Execute(RoutingMatrixElementClickedCommandArgs.CreateRemap(mappings));
                    return;
                }

                Command?.Execute(RoutingMatrixElementClickedCommandArgs.CreateExpand(stream, group));

                return;
            }
        }
    }

    /// <summary>
    /// Each cell is drawn first. Connection lines come afterwards so they sit above every cell. The
    /// hovered pair's lines are held back and drawn last, which keeps them on top of the lines from
    /// neighbouring pairs.
    /// </summary>
    public override void Render(DrawingContext context)
    {
        foreach (var pair in _drawingPairs) pair.Draw(context);

        DrawingPair? hoveredPair = null;
        foreach (var pair in _drawingPairs)
        {
            if (pair.IsPointerOver)
            {
                hoveredPair = pair;
                continue;
            }
            pair.DrawConnectionLines(context);
        }

        hoveredPair?.DrawConnectionLines(context);
    }

    /// <summary>
    /// Comparing the property's type to IBrush catches every brush property, Background included,
    /// without listing them. Non-brush changes leave the bundle alone.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);
        if (e.Property.PropertyType == typeof(IBrush))
            _styleData = CreateStyleData();
    }

    /// <summary>
    /// If streams or groups are missing, the method returns early and leaves the previous pairs in
    /// place. Dimensions gets the current Bounds before the viewport queries and pair construction
    /// read from it, so it must be set by this point.
    /// </summary>
    protected override void UpdateDrawingPairs(PointerData pointerData)
    {
        if (InputStreams is null || ChannelGroups is null) return;
        Dimensions.ControlBounds = Bounds;

        var channelGroupsFittingViewport = GetChannelsGroupsFittingViewport();
        var streamInputsFittingViewport = GetStreamInputsFittingViewport();

        DrawingSquare? hoveredSquare = null;
        _drawingPairs = [];
        // Creates the cross product of visible groups and visible streams; for example, 3 groups
        // by 4 streams gives 12 pairs. Every pair shares the same snapshot of editability, styles,
        // dimensions, mappings and pointer data.
        foreach (var @group in channelGroupsFittingViewport)
        {
            foreach (var stream in streamInputsFittingViewport)
            {
                var pair = new DrawingPair(
                    drawingGroup: @group,
                    drawingStreamItem: stream,
                    new RoutingMatrixControlData(
                        IsEditable: IsEditable,
                        StyleData: _styleData,
                        Dimensions: Dimensions,
                        Mappings: InputChannelMappings,
                        PointerData: pointerData
                    ));
                _drawingPairs.Add(pair);

                // Only one square can be reported as hovered. If several pairs report one, the
                // last pair visited wins.
                if (pair.HoveredSquare is not null)
                {
                    hoveredSquare = pair.HoveredSquare;
                }
            }
        }

        HandleStreamInputsHover(streamInputsFittingViewport, hoveredSquare);
        HandleChannelGroupsHover(channelGroupsFittingViewport, hoveredSquare);
    }

    /// <summary>
    /// A stream is highlighted only if its Index matches the hovered square's StreamIndex; every
    /// other stream visited has its highlight cleared.
    /// </summary>
    private void HandleStreamInputsHover(List<DrawingStreamItem> drawingStreamItems, DrawingSquare? hoveredSquare)
    {
        var streamItemsFittingViewport = drawingStreamItems.Select(s => s.CoreStreamItem);

        foreach (var streamInput in streamItemsFittingViewport)
        {
            if (hoveredSquare is null || streamInput.Index != hoveredSquare.StreamIndex)
            {
                streamInput.ClearDistinction();
                continue;
            }

            // In a read-only matrix, a square expanded in both directions leads to no remap on
            // click, so the matching stream gets no highlight and the loop stops.
            if (!IsEditable && hoveredSquare.IsExpandedHorizontally && hoveredSquare.IsExpandedVertically)
            {
                streamInput.ClearDistinction();
                break;
            }

            // With vertical expansion, only the hovered channel inside the stream is highlighted;
            // otherwise the whole stream is.
            if (hoveredSquare.IsExpandedVertically)
                streamInput.SetDistinction(hoveredSquare.StreamChannelIndex);
            else
                streamInput.SetDistinction();
        }
    }

    private void HandleChannelGroupsHover(List<DrawingChannelGroup> drawingChannelGroups, DrawingSquare? hoveredSquare)
    {
        var groupsFittingViewport = drawingChannelGroups.Select(g => g.CoreGroup);

        foreach (var group in groupsFittingViewport)
        {
            // The range check is inclusive at both ends. For a group with StartIndex 8 and
            // EndIndex 15, a ClusterIndex of 8, 12 or 15 counts as hovered. The null-forgiving
            // operators further down rely on isHovered being true only when hoveredSquare is
            // non-null.
            var isHovered = hoveredSquare is not null
                            && hoveredSquare.ClusterIndex >= group.StartIndex
                            && hoveredSquare.ClusterIndex <= group.EndIndex;
            if (!isHovered)
            {
                group.ClearDistinction();
                continue;
            }

            if (!IsEditable && hoveredSquare!.IsExpandedHorizontally && hoveredSquare.IsExpandedVertically)
            {
                group.ClearDistinction();
                break;
            }

            // With horizontal expansion, only the hovered channel inside the group is highlighted;
            // otherwise the whole group is.
            if (hoveredSquare!.IsExpandedHorizontally)
                group.DistinctChannel(hoveredSquare.ClusterIndex);
            else
                group.DistinctGroup();
        }
    }

    /// <summary>
    /// Walks the groups from left to right, giving each one the span [x, x + width] and then
    /// advancing x by width plus spacing. Once x passes the right edge of the parent, every later
    /// group would start even further right, so the loop stops. Example: offset 10, widths 100,
    /// spacing 20, viewport 0 to 250 gives spans 10–110, 130–230 and 250–350, after which x becomes
    /// 370 and the loop ends.
    /// </summary>
    private List<DrawingChannelGroup> GetChannelsGroupsFittingViewport()
    {
        var viewportOffsetX = Offset.X;
        var parentRightEdgeX = Offset.X + ParentBounds.Width;

        var x = Dimensions.HorizontalDrawingOffset;
        var result = new List<DrawingChannelGroup>();
        foreach (var group in ChannelGroups!)
        {
            var groupWidth = Dimensions.GetChannelGroupWidth(group);
            var groupRightEdgeX = x + groupWidth;
            var groupIsInViewport = IsInViewport(
                drawingStart: x,
                drawingEnd: groupRightEdgeX,
                bufferStart: viewportOffsetX,
                bufferEnd: parentRightEdgeX);
            if (groupIsInViewport)
            {
                result.Add(new DrawingChannelGroup(group, x, groupRightEdgeX));
            }
            x += groupWidth + Dimensions.ChannelGroupSpacing;
            if (x > parentRightEdgeX) break;
        }

        return result;
    }

    /// <summary>
    /// Works like the group walk, but on the vertical axis. Each stream's body span leaves out its
    /// header: y starts below the first header, and each step adds the next stream's header height.
    /// Example: header 24, offset 0, height 60, spacing 8 gives spans 24–84 and 116–176.
    /// </summary>
    private List<DrawingStreamItem> GetStreamInputsFittingViewport()
    {
        var viewportOffsetY = Offset.Y;
        var parentBottomEdgeY = Offset.Y + ParentBounds.Height;

        var result = new List<DrawingStreamItem>();
        var y = Dimensions.StreamInputHeaderHeight + Dimensions.VerticalDrawingOffset;
        foreach (var streamInput in InputStreams!)
        {
            var streamInputHeight = Dimensions.GetStreamInputHeight(streamInput);
            var streamBottomEdgeY = y + streamInputHeight;
            var streamIsInViewport = IsInViewport(
                drawingStart: y,
                drawingEnd: streamBottomEdgeY,
                bufferStart: viewportOffsetY,
                bufferEnd: parentBottomEdgeY);
            if (streamIsInViewport)
            {
                result.Add(new DrawingStreamItem(streamInput, y, streamBottomEdgeY));
            }
            y += streamInputHeight + Dimensions.StreamInputsSpacing + Dimensions.StreamInputHeaderHeight;
            if (y > parentBottomEdgeY) break;
        }

        return result;
    }

    /// <summary>
    /// Arguments are positional, so their order has to match the parameter order of the
    /// RoutingMatrixStyleData constructor.
    /// </summary>
    private RoutingMatrixStyleData CreateStyleData()
    {
        return new RoutingMatrixStyleData(
            CollapsedItemCuttingLineBrush,
            ExpandedItemCuttingLineBrush,
            ConnectionLineBrush,
            HoveredConnectionLineBrush,
            MappingsOverviewCuttingLineBrush,
            CollapsedItemBrush,
            ExpandedItemBrush,
            MappingMarkerBrush,
            HoveredMappingMarkerBrush,
            HoveredMappingBrush,
            CollapsedMappingsPlaceholderBrush,
            DifferentMappingBrush,
            Background);
    }

    /// <summary>
    /// Not registered with AffectsRender. It takes effect on the next pair rebuild, in hover
    /// handling, and when a click is handled.
    /// </summary>
    public bool IsEditable
    {
        get => GetValue(IsEditableProperty);
        set => SetValue(IsEditableProperty, value);
    }

    public IReadOnlyList<LogicalClusterGroup>? ChannelGroups
    {
        get => GetValue(ChannelGroupsProperty);
        set => SetValue(ChannelGroupsProperty, value);
    }

    public ObservableCollection<IStreamItem>? InputStreams
    {
        get => GetValue(InputStreamsProperty);
        set => SetValue(InputStreamsProperty, value);
    }

    public ChannelMappingMultiSet? InputChannelMappings
    {
        get => GetValue(InputChannelMappingsProperty);
        set => SetValue(InputChannelMappingsProperty, value);
    }

    public IBrush? ExpandedItemCuttingLineBrush
    {
        get => GetValue(ExpandedItemCuttingLineBrushProperty);
        set => SetValue(ExpandedItemCuttingLineBrushProperty, value);
    }

    public IBrush? CollapsedItemCuttingLineBrush
    {
        get => GetValue(CollapsedItemCuttingLineBrushProperty);
        set => SetValue(CollapsedItemCuttingLineBrushProperty, value);
    }

    public IBrush? ConnectionLineBrush
    {
        get => GetValue(ConnectionLineBrushProperty);
        set => SetValue(ConnectionLineBrushProperty, value);
    }

    public IBrush? HoveredConnectionLineBrush
    {
        get => GetValue(HoveredConnectionLineBrushProperty);
        set => SetValue(HoveredConnectionLineBrushProperty, value);
    }

    public IBrush? MappingsOverviewCuttingLineBrush
    {
        get => GetValue(MappingsOverviewCuttingLineBrushProperty);
        set => SetValue(MappingsOverviewCuttingLineBrushProperty, value);
    }

    public IBrush? CollapsedItemBrush
    {
        get => GetValue(CollapsedItemBrushProperty);
        set => SetValue(CollapsedItemBrushProperty, value);
    }

    public IBrush? ExpandedItemBrush
    {
        get => GetValue(ExpandedItemBrushProperty);
        set => SetValue(ExpandedItemBrushProperty, value);
    }

    public IBrush? MappingMarkerBrush
    {
        get => GetValue(MappingMarkerBrushProperty);
        set => SetValue(MappingMarkerBrushProperty, value);
    }

    public IBrush? HoveredMappingMarkerBrush
    {
        get => GetValue(HoveredMappingMarkerBrushProperty);
        set => SetValue(HoveredMappingMarkerBrushProperty, value);
    }

    public IBrush? HoveredMappingBrush
    {
        get => GetValue(HoveredMappingBrushProperty);
        set => SetValue(HoveredMappingBrushProperty, value);
    }

    public IBrush? CollapsedMappingsPlaceholderBrush
    {
        get => GetValue(CollapsedMappingsPlaceholderBrushProperty);
        set => SetValue(CollapsedMappingsPlaceholderBrushProperty, value);
    }

    public IBrush? DifferentMappingBrush
    {
        get => GetValue(DifferentMappingBrushProperty);
        set => SetValue(DifferentMappingBrushProperty, value);
    }

    /// <summary>
    /// Declared nullable, but UpdateDrawingPairs dereferences it without a check once streams and
    /// groups are set.
    /// </summary>
    public RoutingMatrixDimensions? Dimensions
    {
        get => GetValue(DimensionsProperty);
        set => SetValue(DimensionsProperty, value);
    }
}
