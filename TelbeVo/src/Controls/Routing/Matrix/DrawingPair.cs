/*
 * Draws one cell of a routing matrix, where a channel group's columns meet a stream's rows. The
 * constructor fixes the bounds, the pointer state, the mapping-difference flag and the grid of
 * DrawingSquare objects from the shared control data, and nothing updates them afterwards. Draw
 * paints the background, fill, separator lines, squares and an optional outline, in that order.
 * DrawConnectionLines is a separate pass that paints each square's connection lines, holding back
 * the hovered square.
 */
using Avalonia.Media;
using Avalonia;
using TelbeVo.Controls.Common;
using System.Collections.Generic;
using ViewModels.Routing;

namespace TelbeVo.Controls.Routing.Matrix;

public sealed class DrawingPair
{
    private readonly RoutingMatrixControlData _controlData;
    private readonly RoutingMatrixStyleData _styleData;
    private readonly RoutingMatrixDimensions _dimensions;
    private readonly bool _isEditable;

    /// <summary>
    /// Set only inside CreateSquares: the last square that reported the pointer over it, or null.
    /// </summary>
    private DrawingSquare? _hoveredSquare;

    public DrawingPair(DrawingChannelGroup drawingGroup, DrawingStreamItem drawingStreamItem,
        RoutingMatrixControlData controlData)
    {
        _controlData = controlData;
        _styleData = controlData.StyleData;
        _dimensions = controlData.Dimensions;
        _isEditable = controlData.IsEditable;
        DrawingGroup = drawingGroup;
        DrawingStreamItem = drawingStreamItem;
        // The pair spans its group's columns and its stream's rows.
        Bounds = new Rect(new Point(drawingGroup.MinimumX, drawingStreamItem.MinimumX),
            new Point(drawingGroup.MaximumX, drawingStreamItem.MaximumX));
        // This must come after Bounds is assigned, because the pointer is tested against it.
        IsPointerOver = controlData.PointerData.IsInRect(Bounds);
        AreMappingsDifferent = CalculateAreMappingsDifferent(controlData.Mappings, drawingStreamItem, drawingGroup);
        // This runs last because CreateSquares reads DrawingGroup and DrawingStreamItem through
        // the expansion and count properties, and it fills _hoveredSquare as a side effect.
        Squares = CreateSquares(controlData.PointerData);
    }

    public bool IsPointerOver { get; }

    /// <summary>
    /// Specifies the area available on the matrix drawing surface associated with the
    /// current DrawingPair, instance.
    /// </summary>
    public Rect Bounds { get; }

    private bool HasAnyMappings { get; }

    public DrawingSquare? HoveredSquare => _hoveredSquare;

    private bool IsExpandedHorizontally => DrawingGroup.IsExpanded;

    private bool IsExpandedVertically => DrawingStreamItem.Expanded;

    private int StreamChannelsCount => DrawingStreamItem.CoreStreamItem.StreamChannels.Count;

    public DrawingChannelGroup DrawingGroup { get; }
    public DrawingStreamItem DrawingStreamItem { get; }
    public List<DrawingSquare> Squares { get; }

    private int GroupChannelsCount => DrawingGroup.CoreGroup.ChannelItems.Count;

    private bool AreMappingsDifferent { get; }

    public bool IsFullyExpanded() => IsExpandedHorizontally && IsExpandedVertically;

    /// <summary>
    /// Queries the block covering every stream channel from channel 0 against the group's channels
    /// from its StartIndex. If GetMappingsSet returns false, the pair counts as not different;
    /// otherwise it is different exactly when hasEqualMappings comes back false.
    /// </summary>
    private static bool CalculateAreMappingsDifferent(ChannelMappingMultiSet mappings,
        DrawingStreamItem streamItem, DrawingChannelGroup group)
    {
        if (!mappings.GetMappingsSet(streamItem.CoreStreamItem.Index, 0,
                streamItem.CoreStreamItem.StreamChannels.Count, group.CoreGroup.StartIndex,
                group.CoreGroup.ChannelItems.Count, out var hasEqualMappings))
        {
            return false;
        }

        return !hasEqualMappings;
    }

    private List<DrawingSquare> CreateSquares(PointerData pointerData)
    {
        _hoveredSquare = null;

        // A collapsed axis gets a single square that covers all its channels.
        var columnsCount = IsExpandedHorizontally ? GroupChannelsCount : 1;

        var rowsCount = IsExpandedVertically ? StreamChannelsCount : 1;

        var hoveredIndex = -1;

        var squares = new List<DrawingSquare>(columnsCount * rowsCount);

        // The loops run in column-major order, so column c, row r lands at index c * rowsCount +
        // r. For example, 3 columns by 4 rows puts column 1, row 2 at index 6, and hoveredIndex is
        // passed to CalculateMultiSelection in that layout.
        for (var groupChannel = 0
             ; groupChannel < columnsCount
             ; groupChannel++)
        {
            for (var streamChannel = 0
                 ; streamChannel < rowsCount
                 ; streamChannel++)
            {
                var square = CreateSquare(groupChannel, streamChannel, pointerData);

                squares.Add(square);

                if (square.IsPointerOver)
                {
                    _hoveredSquare = square;

                    // If more than one square reports the pointer, the last one in loop order
                    // wins.
                    hoveredIndex = squares.Count - 1;
                }
            }
        }

        // Group highlighting needs a hovered square, both axes expanded and a supported modifier
        // key; otherwise only the single hovered square is marked.
        if (hoveredIndex < 0 || !IsFullyExpanded() || !pointerData.HasAnySupportedModifier())
        {
            return squares;
        }

        var isInputGroup = !DrawingGroup.CoreGroup.IsTransmitter;

        // Shift affects the selection only for non-transmitter groups. Each returned index is a
        // position in squares.
        foreach (var index in BaseMatrix.CalculateMultiSelection(columnsCount, rowsCount,
                     hoveredIndex, isInputGroup && pointerData.HasShiftModifier))
        {
            squares[index].SetGroupPointerOver();
        }

        return squares;
    }

    /// <summary>
    /// The square of a column and row of this pair: on an expanded axis it stands for one stream
    /// channel or one cluster, on a collapsed one for all of them.
    /// </summary>
    private DrawingSquare CreateSquare(int column, int row, PointerData pointerData)
    {
        var stream = DrawingStreamItem.CoreStreamItem;
        var group = DrawingGroup.CoreGroup;
        // The square is built in a local function so that it can be created twice with only the
        // pointer flag changed. A collapsed row passes stream channel 0, and a collapsed column
        // passes the group's StartIndex.
        DrawingSquare Create(bool isPointerOver) => new DrawingSquare(
            _controlData.Mappings,
            _styleData,
            _dimensions,
            this,
            column,
            row,
            stream.Index,
            IsExpandedVertically ? stream.StreamChannels[row].Index : 0,
            StreamChannelsCount,
            IsExpandedHorizontally ? group.ChannelItems[column].Index : group.StartIndex,
            group.StartIndex,
            GroupChannelsCount,
            GroupChannelsCount,
            IsExpandedHorizontally,
            IsExpandedVertically,
            isPointerOver,
            _isEditable,
            GetMappingOverviewSquareLength());

        // The square works out its own bounds, so the pointer is checked against them.
        var square = Create(false);
        return pointerData.IsInRect(square.Bounds) ? Create(true) : square;
    }

    /// <summary>
    /// The length of a square's overview marks: at most the dimensions' length, and small enough
    /// that the marks of a collapsed axis, one spacing apart, fit in the square's width and height.
    /// </summary>
    private double GetMappingOverviewSquareLength()
    {
        // Fit solves count * L + (count - 1) * spacing = side for L. For example, a side of 30, a
        // spacing of 2 and 4 channels give (30 + 2) / 4 - 2 = 6, and 4 * 6 + 3 * 2 = 30.
        double Fit(double side, int count) => (side + _dimensions.MappingOverviewSquareSpacing) / count - _dimensions.MappingOverviewSquareSpacing;
        return System.Math.Min(_dimensions.MappingOverviewSquareLength, System.Math.Min(
            IsExpandedHorizontally ? _dimensions.ChannelGroupItemWidth : Fit(_dimensions.ChannelGroupCollapsedWidth, GroupChannelsCount),
            IsExpandedVertically ? _dimensions.StreamInputItemHeight : Fit(_dimensions.StreamInputCollapsedItemHeight, StreamChannelsCount)));
    }

    public void Draw(DrawingContext context)
    {
        // The collapsed brush and pen are used unless the pair is both fully expanded and
        // editable.
        var brush = _styleData.CollapsedItemBrush;

        var pen = _styleData.CollapsedItemCuttingLinePen;

        if (IsExpandedHorizontally && IsExpandedVertically)
        {
            brush = _isEditable
                ? _styleData.ExpandedItemBrush
                : _styleData.CollapsedItemBrush;

            pen = _isEditable
                ? _styleData.ExpandedItemCuttingLinePen
                : _styleData.CollapsedItemCuttingLinePen;
        }

        // Drawing order decides stacking: the background, inflated by ConnectionLineOffset, goes
        // first. The fill, grid lines, squares and difference outline are each painted over what
        // came before.
        context.FillRectangle(_styleData.Background,
            Bounds.Inflate(_dimensions.ConnectionLineOffset));

        context.FillRectangle(brush, Bounds);

        HandleVerticalLines(context, pen);

        HandleHorizontalLines(context, pen);

        foreach (var square in Squares)
        {
            square.Draw(context);
        }

        // The outline comes last so that the squares do not cover it.
        if (AreMappingsDifferent)
        {
            context.DrawRectangle(_styleData.DifferentMappingPen, Bounds);
        }
    }

    public void DrawConnectionLines(DrawingContext context)
    {
        // Squares that report the pointer are skipped in the loop. The last of them is drawn after
        // the others, so its lines lie on top.
        DrawingSquare? hoveredSquare = null;

        foreach (var square in Squares)
        {
            if (square.IsPointerOver)
            {
                hoveredSquare = square;

                continue;
            }

            square.DrawConnectionLines(context);
        }

        // When the pair is read-only and fully expanded, the hovered square's lines are not drawn
        // at all.
        if (!_isEditable && IsExpandedHorizontally && IsExpandedVertically)
        {
            return;
        }

        hoveredSquare?.DrawConnectionLines(context);
    }

    private void HandleVerticalLines(DrawingContext context, IPen pen)
    {
        if (!IsExpandedHorizontally)
        {
            return;
        }

        // Only count - 1 separators are drawn between columns, so a single-channel group gets
        // none.
        for (var groupChannel = 1
            ; groupChannel < GroupChannelsCount
            ; groupChannel++)
        {
            // x = Left + width * i + spacing * (i - 1) + 1, plus 1 more for non-transmitter
            // groups. For example, with a width of 20, a spacing of 2 and i = 2 in a receiver
            // group, this gives Left + 40 + 2 + 1 + 1 = Left + 44.
            context.DrawLine(pen,
                new Point(Bounds.Left + _dimensions.ChannelGroupItemWidth * groupChannel +
                    _dimensions.ChannelGroupItemSpacing * (groupChannel - 1) + 1 +
                    (DrawingGroup.CoreGroup.IsTransmitter ? 0 : 1),
                        Bounds.Top),
                new Point(Bounds.Left + _dimensions.ChannelGroupItemWidth * groupChannel +
                    _dimensions.ChannelGroupItemSpacing * (groupChannel - 1) +
                        1 + (DrawingGroup.CoreGroup.IsTransmitter ? 0 : 1),
                            Bounds.Bottom));
        }
    }

    private void HandleHorizontalLines(DrawingContext context, IPen pen)
    {
        if (!IsExpandedVertically)
        {
            return;
        }

        for (var streamChannel = 1
            ; streamChannel < StreamChannelsCount
            ; streamChannel++)
        {
            // y = Top + height * i + spacing * (i - 1) + 1. For example, a height of 16 and i = 1
            // put the first separator at Top + 17.
            context.DrawLine(pen,
                new Point(Bounds.Left,
                    Bounds.Top + _dimensions.StreamInputItemHeight * streamChannel +
                        _dimensions.StreamInputItemSpacing * (streamChannel - 1) +
                            1),
                new Point(Bounds.Right,
                    Bounds.Top + _dimensions.StreamInputItemHeight * streamChannel +
                        _dimensions.StreamInputItemSpacing * (streamChannel - 1) +
                            1));
        }
    }
}
