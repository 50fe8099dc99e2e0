/*
 * Lets a grid splitter push a column's width past the point where the base GridSplitter stops.
 * Each drag or Left/Right key press first records the target column's actual width and then lets
 * the base class run. If the base class left that width unchanged, the delta is applied directly
 * as a pixel width, clamped only to the column's own MinWidth and MaxWidth. During a drag, the
 * target column is cached in _editedDefinition from drag start until completion, Escape or loss of
 * focus.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Model.Utils;

namespace TelbeVo.Controls.Common;

/// <summary>
///     GridSplitter that makes it unbound. Supports:
///     * Regular column resizings to bigger then max
///     * Column resizing using keyboard (unbound)
/// </summary>
public class SizeUnboundGridSplitter : GridSplitter
{
    /// <summary>
    /// Added to the splitter's own grid column to pick the column to resize; an offset of -1
    /// resizes the column to its left.
    /// </summary>
    private readonly int resizedColumnIndexOffset;
    private ColumnDefinition? _editedDefinition;

    public int ResizedColumnIndexOffset
    {
        get => resizedColumnIndexOffset;
        init => resizedColumnIndexOffset = value;
    }

    protected override Type StyleKeyOverride => typeof(GridSplitter);

    protected override void OnKeyDown(KeyEventArgs e)
    {
        // Looked up and measured before base.OnKeyDown so the width from before the base class's
        // own resize can be compared afterwards.
        ColumnDefinition? definition = GetParentGrid()?.ColumnDefinitions[Grid.GetColumn(this) + ResizedColumnIndexOffset];
        var oldColumnWidth = definition?.ActualWidth ?? 0d;
        base.OnKeyDown(e);

        // Escape handled by the base class ends the drag here, so no forced resize follows and the
        // cached column is dropped.
        if (e.Key == Key.Escape && e.Handled)
        {
            _editedDefinition = null;
            return;
        }

        if (definition is null)
            return;

        switch (e.Key)
        {
            case Key.Left:
                TryForceMoveSplitter(definition, oldColumnWidth, -KeyboardIncrement);
                break;
            case Key.Right:
                TryForceMoveSplitter(definition, oldColumnWidth, KeyboardIncrement);
                break;
        }
    }

    /// <summary>
    /// Without a cached column from OnDragStarted the base result is kept unchanged.
    /// </summary>
    protected override void OnDragDelta(VectorEventArgs e)
    {
        var oldColumnWidth = 0d;
        if (_editedDefinition != null)
            oldColumnWidth = _editedDefinition.ActualWidth;
        base.OnDragDelta(e);
        
        if (_editedDefinition == null)
            return;
        
        var delta = e.Vector.X;

        TryForceMoveSplitter(_editedDefinition, oldColumnWidth, delta);
    }
    
    /// <summary>
    /// Acts only when the base step left the width unchanged (per IsCloseTo); e.g. width 300, delta
    /// 20, MinWidth 0 and MaxWidth infinite gives a 320-pixel width.
    /// </summary>
    public void TryForceMoveSplitter(ColumnDefinition newDefinition, double oldColumnWidth, double delta)
    {
        var currentColumnWidth = newDefinition.ActualWidth;
        if (!NumericExtensions.IsCloseTo(oldColumnWidth, currentColumnWidth))
            return;

        var newColumnWidth = Math.Clamp(currentColumnWidth + delta, newDefinition.MinWidth,
            newDefinition.MaxWidth);
        // Skips results of zero or less and changes too small to matter, leaving the width as it
        // was.
        if (newColumnWidth <= 0d || NumericExtensions.IsCloseTo(newColumnWidth, currentColumnWidth))
            return;

        newDefinition.Width = new GridLength(newColumnWidth, GridUnitType.Pixel);
    }

    protected override void OnLostFocus(RoutedEventArgs e)
    {
        base.OnLostFocus(e);
        _editedDefinition = null;
    }

    protected override void OnDragStarted(VectorEventArgs e)
    {
        if (GetParentGrid() is { } parentGrid)
        {
            // Cached for the whole drag so every OnDragDelta works on the same column.
            _editedDefinition =
                parentGrid.ColumnDefinitions[(Grid.GetColumn(this) + ResizedColumnIndexOffset)];
        }

        base.OnDragStarted(e);
    }

    protected override void OnDragCompleted(VectorEventArgs e)
    {
        base.OnDragCompleted(e);
        _editedDefinition = null;
    }
}
