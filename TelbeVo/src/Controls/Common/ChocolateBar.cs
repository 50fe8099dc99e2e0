/*
 * Draws a grid of square pieces, one for each item in ItemsSource. Each piece is coloured by
 * whether its item counts as selected, deselected or partially selected, and leftover cells are
 * filled as empty pieces. Each item is paired by position with a pooled ItemObserver, whose
 * IsSelected comes from ItemIsSelectedBinding or, when there is no binding, from the item value
 * itself. Changes to ItemsSource, to its collection or to the binding are merged into one
 * BindItemObservers call posted to the UI dispatcher, which then requests a re-measure or just a
 * redraw. MeasureOverride works out the column and row counts, then the piece size and spacing,
 * and fills the rectangle list that Render walks to draw each piece.
 */
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Threading;

namespace TelbeVo.Controls.Common;

/// <summary>
/// Observers exist only while the control is loaded, so an unloaded bar has no items and would draw
/// every cell as empty.
/// </summary>
public class ChocolateBar : Control
{
    /// <summary>
    /// Number of diagonal stripes that hatch a partially selected piece. The piece width is split
    /// into this many units, so a 40-wide piece gets 10-unit units.
    /// </summary>
    private static readonly int _partiallySelectedClipLines;
    /// <summary>
    /// Cell rectangles in row-major order, rebuilt on every measure. Index i pairs with
    /// _itemObservers[i], and indexes past the observer count draw as empty pieces.
    /// </summary>
    private readonly List<Rect> _pieces;
    /// <summary>
    /// Reused across rebinds by position. Its count equals the number of items enumerated in the
    /// last bind while loaded, and is zero otherwise.
    /// </summary>
    private readonly List<ItemObserver> _itemObservers;
    /// <summary>
    /// True while a rebind is queued on the dispatcher. It blocks duplicate posts and makes
    /// observer change events be ignored until the rebind runs.
    /// </summary>
    private bool _bindingResetPending;
    /// <summary>
    /// Created on the first partial-selection draw. Its brush is bound to SelectedPieceBrush, so
    /// later brush changes reach the pen without rebuilding it.
    /// </summary>
    private readonly Lazy<Pen> _selectedPieceBrushPen;

    public static readonly StyledProperty<IBrush?> BackgroundProperty;
    public static readonly StyledProperty<IBrush?> DeselectedPieceBrushProperty;
    public static readonly StyledProperty<IBrush?> SelectedPieceBrushProperty;
    public static readonly StyledProperty<IBrush?> EmptyPieceBrushProperty;
    public static readonly StyledProperty<double> DeselectedPieceScaleProperty;
    public static readonly StyledProperty<double> SelectedPieceScaleProperty;
    public static readonly StyledProperty<double> EmptyPieceScaleProperty;
    public static readonly StyledProperty<int> ColumnsProperty;
    public static readonly StyledProperty<int> MinColumnsProperty;
    public static readonly StyledProperty<int> MaxColumnsProperty;
    public static readonly StyledProperty<int> RowsProperty;
    public static readonly StyledProperty<int> MaxRowsProperty;
    public static readonly StyledProperty<double> PieceSizeProperty;
    public static readonly StyledProperty<double> MaxPieceSizeProperty;
    public static readonly StyledProperty<double> PieceDistanceProperty;
    public static readonly StyledProperty<double> PieceDistanceRatioProperty;
    public static readonly StyledProperty<bool> PieceBorderEnabledProperty;
    public static readonly StyledProperty<bool> IsPartialSelectionSupportedProperty;
    public static readonly StyledProperty<IEnumerable?> ItemsSourceProperty;
    public static readonly StyledProperty<BindingBase?> ItemIsSelectedBindingProperty;

    static ChocolateBar()
    {
        _partiallySelectedClipLines = 4;
        BackgroundProperty = Border.BackgroundProperty.AddOwner<ChocolateBar>();
        DeselectedPieceBrushProperty = AvaloniaProperty.Register<ChocolateBar, IBrush?>(nameof(DeselectedPieceBrush));
        SelectedPieceBrushProperty = AvaloniaProperty.Register<ChocolateBar, IBrush?>(nameof(SelectedPieceBrush));
        EmptyPieceBrushProperty = AvaloniaProperty.Register<ChocolateBar, IBrush?>(nameof(EmptyPieceBrush));
        // Scales are kept at or above 0.01, so Rescale always leaves a piece with a positive size.
        DeselectedPieceScaleProperty = AvaloniaProperty.Register<ChocolateBar, double>(nameof(DeselectedPieceScale), 1d,
            coerce: (_, value) => Math.Max(value, 0.01));
        SelectedPieceScaleProperty = AvaloniaProperty.Register<ChocolateBar, double>(nameof(SelectedPieceScale), 1d,
            coerce: (_, value) => Math.Max(value, 0.01));
        EmptyPieceScaleProperty = AvaloniaProperty.Register<ChocolateBar, double>(nameof(EmptyPieceScale), 1d,
            coerce: (_, value) => Math.Max(value, 0.01));
        ColumnsProperty = AvaloniaProperty.Register<ChocolateBar, int>(nameof(Columns));
        // MinColumns and MaxColumns are kept at 1 or more, so the automatic column count is never
        // zero and the row division in CalculateColumnAndRowCount cannot divide by zero.
        MinColumnsProperty = AvaloniaProperty.Register<ChocolateBar, int>(nameof(MinColumns), 1, coerce: (_, value) => Math.Max(value, 1));
        MaxColumnsProperty = AvaloniaProperty.Register<ChocolateBar, int>(nameof(MaxColumns), 8, coerce: (_, value) => Math.Max(value, 1));
        RowsProperty = AvaloniaProperty.Register<ChocolateBar, int>(nameof(Rows));
        MaxRowsProperty = AvaloniaProperty.Register<ChocolateBar, int>(nameof(MaxRows), int.MaxValue, coerce: (_, value) => Math.Max(value, 1));
        // NaN means unset. CalculatePieceSizeAndDistance picks its case from which of PieceSize
        // and PieceDistance are NaN.
        PieceSizeProperty = AvaloniaProperty.Register<ChocolateBar, double>(nameof(PieceSize), double.NaN);
        MaxPieceSizeProperty = AvaloniaProperty.Register<ChocolateBar, double>(nameof(MaxPieceSize), double.MaxValue);
        PieceDistanceProperty = AvaloniaProperty.Register<ChocolateBar, double>(nameof(PieceDistance), double.NaN);
        PieceDistanceRatioProperty = AvaloniaProperty.Register<ChocolateBar, double>(nameof(PieceDistanceRatio), 0.2, coerce: (_, value) => Math.Max(value, 0.01));
        PieceBorderEnabledProperty = AvaloniaProperty.Register<ChocolateBar, bool>(nameof(PieceBorderEnabled));
        IsPartialSelectionSupportedProperty = AvaloniaProperty.Register<ChocolateBar, bool>(nameof(IsPartialSelectionSupported));
        ItemsSourceProperty = AvaloniaProperty.Register<ChocolateBar, IEnumerable?>(nameof(ItemsSource));
        ItemIsSelectedBindingProperty = AvaloniaProperty.Register<ChocolateBar, BindingBase?>(nameof(ItemIsSelectedBinding));
        // Only settings that change the grid shape invalidate measure. Brushes, scales, background
        // and partial-selection support leave the piece rectangles unchanged, so they only trigger
        // a redraw.
        AffectsMeasure<ChocolateBar>(ColumnsProperty, RowsProperty, MaxRowsProperty, PieceSizeProperty, MaxPieceSizeProperty, PieceDistanceProperty,
            PieceBorderEnabledProperty, MinColumnsProperty, MaxColumnsProperty, PieceDistanceRatioProperty);
        AffectsRender<ChocolateBar>(ColumnsProperty, RowsProperty, MaxRowsProperty, PieceSizeProperty, MaxPieceSizeProperty, PieceDistanceProperty,
            MinColumnsProperty, MaxColumnsProperty, PieceDistanceRatioProperty,
            PieceBorderEnabledProperty, DeselectedPieceBrushProperty, SelectedPieceBrushProperty, EmptyPieceBrushProperty, DeselectedPieceScaleProperty,
            SelectedPieceScaleProperty, EmptyPieceScaleProperty, BackgroundProperty, IsPartialSelectionSupportedProperty);
    }

    public ChocolateBar()
    {
        _pieces = new List<Rect>();
        _itemObservers = new List<ItemObserver>();
        _bindingResetPending = false;
        _selectedPieceBrushPen = new Lazy<Pen>(() => new Pen
        {
            [!Pen.BrushProperty] = this[!SelectedPieceBrushProperty],
        });
    }

    /// <summary>
    /// The collection-change subscription follows the loaded state, so a control that is not loaded
    /// keeps no handler on the source collection.
    /// </summary>
    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        if (ItemsSource is INotifyCollectionChanged incc)
            incc.CollectionChanged += OnItemsSourceCollectionChanged;

        // Binds directly instead of posting, because BindItemObservers only fills observers once
        // IsLoaded is true.
        BindItemObservers(ItemsSource, ItemIsSelectedBinding);
    }

    protected override void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);

        if (ItemsSource is INotifyCollectionChanged incc)
            incc.CollectionChanged -= OnItemsSourceCollectionChanged;

        // Unbinding clears each observer's binding and data context, so the control stops
        // referencing the items while it is unloaded.
        UnbindItemObservers();
    }

    public IBrush? Background
    {
        get => GetValue(BackgroundProperty);
        set => SetValue(BackgroundProperty, value);
    }

    public IBrush? DeselectedPieceBrush
    {
        get => GetValue(DeselectedPieceBrushProperty);
        set => SetValue(DeselectedPieceBrushProperty, value);
    }

    public IBrush? SelectedPieceBrush
    {
        get => GetValue(SelectedPieceBrushProperty);
        set => SetValue(SelectedPieceBrushProperty, value);
    }

    public IBrush? EmptyPieceBrush
    {
        get => GetValue(EmptyPieceBrushProperty);
        set => SetValue(EmptyPieceBrushProperty, value);
    }

    public double DeselectedPieceScale
    {
        get => GetValue(DeselectedPieceScaleProperty);
        set => SetValue(DeselectedPieceScaleProperty, value);
    }

    public double SelectedPieceScale
    {
        get => GetValue(SelectedPieceScaleProperty);
        set => SetValue(SelectedPieceScaleProperty, value);
    }

    public double EmptyPieceScale
    {
        get => GetValue(EmptyPieceScaleProperty);
        set => SetValue(EmptyPieceScaleProperty, value);
    }

    public int Columns
    {
        get => GetValue(ColumnsProperty);
        set => SetValue(ColumnsProperty, value);
    }

    public int MinColumns
    {
        get => GetValue(MinColumnsProperty);
        set => SetValue(MinColumnsProperty, value);
    }

    public int MaxColumns
    {
        get => GetValue(MaxColumnsProperty);
        set => SetValue(MaxColumnsProperty, value);
    }

    public int Rows
    {
        get => GetValue(RowsProperty);
        set => SetValue(RowsProperty, value);
    }

    public int MaxRows
    {
        get => GetValue(MaxRowsProperty);
        set => SetValue(MaxRowsProperty, value);
    }

    public double PieceSize
    {
        get => GetValue(PieceSizeProperty);
        set => SetValue(PieceSizeProperty, value);
    }

    public double MaxPieceSize
    {
        get => GetValue(MaxPieceSizeProperty);
        set => SetValue(MaxPieceSizeProperty, value);
    }

    public double PieceDistance
    {
        get => GetValue(PieceDistanceProperty);
        set => SetValue(PieceDistanceProperty, value);
    }

    public double PieceDistanceRatio
    {
        get => GetValue(PieceDistanceRatioProperty);
        set => SetValue(PieceDistanceRatioProperty, value);
    }

    public bool PieceBorderEnabled
    {
        get => GetValue(PieceBorderEnabledProperty);
        set => SetValue(PieceBorderEnabledProperty, value);
    }

    public bool IsPartialSelectionSupported
    {
        get => GetValue(IsPartialSelectionSupportedProperty);
        set => SetValue(IsPartialSelectionSupportedProperty, value);
    }

    public IEnumerable? ItemsSource
    {
        get => GetValue(ItemsSourceProperty);
        set => SetValue(ItemsSourceProperty, value);
    }

    [AssignBinding]
    public BindingBase? ItemIsSelectedBinding
    {
        get => GetValue(ItemIsSelectedBindingProperty);
        set => SetValue(ItemIsSelectedBindingProperty, value);
    }

    /// <summary>
    /// The order matters: the counts depend on the item count, the size depends on the counts, and
    /// the rectangles depend on both.
    /// </summary>
    protected override Size MeasureOverride(Size availableSize)
    {
        CalculateColumnAndRowCount(out int columns, out int rows);
        CalculatePieceSizeAndDistance(availableSize, columns, rows, out double pieceSize, out double pieceDistance);
        InvalidatePieces(columns, rows, pieceSize, pieceDistance);

        // The last rectangle is the bottom-right cell, so its far edges plus the border gap give
        // the desired size. Example: 3 columns, size 10, distance 2, border on: the lefts are 2,
        // 14 and 26, the right edge is 36, and the width is 38.
        var lastPiece = _pieces[^1];
        return new Size(lastPiece.Right + (PieceBorderEnabled ? pieceDistance : 0), lastPiece.Bottom + (PieceBorderEnabled ? pieceDistance : 0));
    }

    public override void Render(DrawingContext context)
    {
        var bounds = Bounds;
        // The background covers the whole bounds and is drawn first, so the pieces sit on top of
        // it.
        if (Background is not null)
            context.FillRectangle(Background, new Rect(bounds.Size));

        int pieceCount = _pieces.Count;
        for (var i = 0; i < pieceCount; i++)
            DrawPiece(context, i);
    }

    /// <summary>
    /// Compares the states captured before a rebind with the current ones; an equal sequence means
    /// nothing visible changed. A redraw alone is enough when Columns and Rows fix the grid or the
    /// item count is unchanged. Otherwise the automatic row or column count may move, so measure is
    /// invalidated too.
    /// </summary>
    private void InvalidateControlAfterBindingUpdate(List<bool?> oldItemsSelected)
    {
        var newItemsSelected = _itemObservers.Select(static x => x.IsSelected);
        if (oldItemsSelected.SequenceEqual(newItemsSelected))
            return;

        if ((Columns > 0 && Rows > 0) || oldItemsSelected.Count == _itemObservers.Count)
        {
            InvalidateVisual();
            return;
        }

        InvalidateMeasure();
        InvalidateVisual();
    }

    /// <summary>
    /// Any collection change, whatever its action, queues a full rebind rather than patching single
    /// observers.
    /// </summary>
    private void OnItemsSourceCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        InvalidateItemBindings();
    }

    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e)
    {
        base.OnPropertyChanged(e);

        if (e.Property == ItemsSourceProperty)
        {
            // The handler moves to the new collection only while loaded; before loading, OnLoaded
            // subscribes instead.
            if (IsLoaded && e.OldValue is INotifyCollectionChanged oldIncc)
                oldIncc.CollectionChanged -= OnItemsSourceCollectionChanged;

            if (IsLoaded && e.NewValue is INotifyCollectionChanged newIncc)
                newIncc.CollectionChanged += OnItemsSourceCollectionChanged;

            InvalidateItemBindings();
        }
        else if (e.Property == ItemIsSelectedBindingProperty)
        {
            InvalidateItemBindings();
        }
    }

    /// <summary>
    /// Maps the i-th item to the i-th observer, appending new observers as needed and unbinding and
    /// removing surplus ones from the end. The old states are captured first so
    /// InvalidateControlAfterBindingUpdate can decide what to invalidate.
    /// </summary>
    private void BindItemObservers(IEnumerable? items, BindingBase? binding)
    {
        // Cleared at the start, so any change arriving from here on can queue another rebind.
        _bindingResetPending = false;
        var oldItemsSelected = _itemObservers.Select(static x => x.IsSelected).ToList();
        // With no source or while not loaded, every observer is released and the item count
        // becomes zero, so every cell draws as empty.
        if (items is null || !IsLoaded)
        {
            UnbindItemObservers();
            InvalidateControlAfterBindingUpdate(oldItemsSelected);
            return;
        }

        int i = 0;
        foreach (object? item in items)
        {
            if (_itemObservers.Count == i)
            {
                var observer = new ItemObserver();
                _itemObservers.Add(observer);
            }

            var itemObserver = _itemObservers[i];
            // The handler is detached while the context and binding change, so those updates do
            // not each cause a redraw; the single invalidation at the end covers them.
            itemObserver.PropertyChanged -= OnItemObserverPropertyChanged;
            itemObserver.DataContext = item;
            // Passing the same binding instance keeps the existing expression, so only the new
            // DataContext is applied to it.
            itemObserver.BindIsSelected(binding);
            if (binding is null)
            {
                // Without a binding, the item itself is read as the state. A bool is used as is;
                // an int is true when non-zero (0 gives false, 5 gives true); a string goes
                // through bool.TryParse ("True" gives true, "yes" gives false); any other non-null
                // object is true; a null item gives null.
                itemObserver.IsSelected = item switch
                {
                    bool boolean => boolean,
                    int @int => @int != 0,
                    string @string => bool.TryParse(@string, out bool @bool) && @bool,
                    not null => true,
                    _ => null,
                };
            }

            itemObserver.PropertyChanged += OnItemObserverPropertyChanged;
            ++i;
        }

        // Removes the observers for items that no longer exist, from the end of the list.
        while (_itemObservers.Count > i)
        {
            UnbindPieceObserver(_itemObservers[i]);
            _itemObservers.RemoveAt(i);
        }

        InvalidateControlAfterBindingUpdate(oldItemsSelected);
    }

    /// <summary>
    /// Only IsSelected changes matter, and since the piece count is unchanged they need just a
    /// redraw. While a rebind is queued the event is dropped, because that rebind invalidates
    /// anyway.
    /// </summary>
    private void OnItemObserverPropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e)
    {
        if (_bindingResetPending)
            return;

        if (e.Property != ItemObserver.IsSelectedProperty)
            return;

        InvalidateVisual();
    }

    /// <summary>
    /// Must run on the UI thread, since VerifyAccess throws otherwise. Several changes made before
    /// the post runs collapse into one rebind, which reads ItemsSource and the binding at run time
    /// and so uses their latest values.
    /// </summary>
    private void InvalidateItemBindings()
    {
        Dispatcher.UIThread.VerifyAccess();
        if (_bindingResetPending)
            return;

        _bindingResetPending = true;
        Dispatcher.UIThread.Post(() => BindItemObservers(ItemsSource, ItemIsSelectedBinding), DispatcherPriority.Render);
    }

    private void UnbindItemObservers()
    {
        foreach (var observer in _itemObservers)
            UnbindPieceObserver(observer);

        _itemObservers.Clear();
    }

    /// <summary>
    /// Releases the binding, the change handler and the item reference, then resets the state to
    /// null. The handler is removed before IsSelected is reset, so the reset does not cause a
    /// redraw.
    /// </summary>
    private void UnbindPieceObserver(ItemObserver observer)
    {
        observer.BindIsSelected(null);
        observer.PropertyChanged -= OnItemObserverPropertyChanged;
        observer.DataContext = null;
        observer.IsSelected = null;
    }

    /// <summary>
    /// Columns and Rows values above zero are used as given. Otherwise the column count follows the
    /// item count within MinColumns..MaxColumns, and the row count is the item count divided by the
    /// columns, rounded up and at least 1. Example: 10 items with the defaults 1..8 give 8 columns,
    /// and DivRem gives 1 remainder 2, so 2 rows. MaxRows then caps the rows, and items beyond the
    /// last cell are not drawn.
    /// </summary>
    private void CalculateColumnAndRowCount(out int columns, out int rows)
    {
        columns = Columns;
        rows = Rows;
        var itemCount = _itemObservers.Count;
        if (columns <= 0)
            columns = Math.Clamp(itemCount, MinColumns, MaxColumns);

        if (rows <= 0)
        {
            (int fullRows, int remainder) = int.DivRem(itemCount, columns);
            rows = Math.Max(fullRows + int.Sign(remainder), 1);
        }

        rows = Math.Min(rows, MaxRows);
    }

    private void CalculatePieceSizeAndDistance(Size availableSize, int columns, int rows, out double pieceSize, out double pieceDistance)
    {
        // There is one gap between each pair of neighbouring cells, plus two edge gaps per
        // direction when the border is on.
        int horizontalGaps = columns - 1;
        int verticalGaps = rows - 1;
        if (PieceBorderEnabled)
        {
            horizontalGaps += 2;
            verticalGaps += 2;
        }

        switch (PieceSize, PieceDistance)
        {
            // With neither value set, size and gap both scale with the available space at the
            // ratio. Example: width 100, 4 columns, no border, ratio 0.2 gives 100/(4+3*0.2) ≈
            // 21.74 and a gap of ≈ 4.35. The smaller of the width and height results wins, capped
            // by MaxPieceSize.
            case (double.NaN, double.NaN):
                double pieceDistanceRatio = PieceDistanceRatio;
                double ratioWidth = availableSize.Width / (columns + horizontalGaps * pieceDistanceRatio);
                double ratioHeight = availableSize.Height / (rows + verticalGaps * pieceDistanceRatio);
                pieceSize = Math.Min(Math.Min(ratioWidth, ratioHeight), MaxPieceSize);
                pieceDistance = pieceSize * pieceDistanceRatio;
                break;
            // With a fixed gap, pieces take the space left after the gaps. Example: width 100, 4
            // columns, gap 4, no border gives (100-12)/4 = 22.
            case (double.NaN, _):
                double fitWidth = (availableSize.Width - horizontalGaps * PieceDistance) / columns;
                double fitHeight = (availableSize.Height - verticalGaps * PieceDistance) / rows;
                pieceSize = Math.Min(Math.Min(fitWidth, fitHeight), MaxPieceSize);
                pieceDistance = PieceDistance;
                break;
            // With a fixed size, the gap is the size times the ratio, shrunk to whatever space
            // remains when the row or column would otherwise overflow.
            case (_, double.NaN):
                double @ratio = PieceSize * PieceDistanceRatio;
                // With one column and no border horizontalGaps is 0, so there is no gap to fit
                // in that direction and the ratio is used as is. The same holds for one row.
                double @horizontalDistance = horizontalGaps == 0 ? @ratio : Math.Min((availableSize.Width - columns * PieceSize) / horizontalGaps, @ratio);
                double @verticalDistance = verticalGaps == 0 ? @ratio : Math.Min((availableSize.Height - rows * PieceSize) / verticalGaps, @ratio);
                pieceSize = Math.Min(PieceSize, MaxPieceSize);
                pieceDistance = Math.Min(@horizontalDistance, @verticalDistance);
                break;
            // With both set, the values are used as given, except that the size is capped by
            // MaxPieceSize.
            default:
                pieceSize = Math.Min(PieceSize, MaxPieceSize);
                pieceDistance = PieceDistance;
                break;
        }

        // These floors keep pieces at least 1 unit wide and gaps non-negative, for example when
        // the gaps alone exceed the available width.
        pieceSize = Math.Max(pieceSize, 1);
        pieceDistance = Math.Max(pieceDistance, 0);
    }

    /// <summary>
    /// The stride is size plus gap, starting one gap in from the edges when the border is on, so
    /// index y*columns+x is the cell at row y, column x.
    /// </summary>
    private void InvalidatePieces(int columns, int rows, double pieceSize, double pieceDistance)
    {
        _pieces.Clear();

        double h = pieceSize + pieceDistance;
        double @top = PieceBorderEnabled ? pieceDistance : 0;
        for (int y = 0; y < rows; ++y)
        {
            double @left = PieceBorderEnabled ? pieceDistance : 0;
            for (int x = 0; x < columns; ++x)
            {
                var bounds = new Rect(@left, @top, pieceSize, pieceSize);
                _pieces.Add(bounds);
                @left += h;
            }

            @top += h;
        }
    }

    /// <summary>
    /// Cells past the item count draw as empty pieces. A true state draws selected; false, or null
    /// without partial support, draws deselected.
    /// </summary>
    private void DrawPiece(DrawingContext context, int index)
    {
        if (index >= _itemObservers.Count)
        {
            context.DrawRectangle(EmptyPieceBrush, null, Rescale(_pieces[index], EmptyPieceScale));
            return;
        }

        var observer = _itemObservers[index];
        if (observer.IsSelected == true)
        {
            context.DrawRectangle(SelectedPieceBrush, null, Rescale(_pieces[index], SelectedPieceScale));
        }
        else if (observer.IsSelected is null && IsPartialSelectionSupported)
        {
            // A partial piece uses the selected scale for both its deselected fill and its hatch.
            var piece = Rescale(_pieces[index], SelectedPieceScale);
            context.DrawRectangle(DeselectedPieceBrush, null, piece);
            DrawPartiallySelectedRect(context, piece);
        }
        else
        {
            context.DrawRectangle(DeselectedPieceBrush, null, Rescale(_pieces[index], DeselectedPieceScale));
        }
    }

    /// <summary>
    /// Shrinks a square about its centre: deflating each side by width*(1-scale)/2 leaves a width
    /// of width*scale. Example: width 20 and scale 0.5 deflate by 5 per side, leaving 10. A scale
    /// above 1 gives a negative deflate, which grows the rectangle.
    /// </summary>
    private static Rect Rescale(Rect rect, double scale)
    {
        // An exact scale of 1 returns the rectangle unchanged and skips the arithmetic.
        if (scale.Equals(1d))
            return rect;

        return rect.Deflate(rect.Width * (1d - scale) / 2d);
    }

    /// <summary>
    /// Draws parallel 45° stripes clipped to the piece. Each stripe is the bottom-left to top-right
    /// diagonal of a square that starts shifted left and inflated by one unit, and the square moves
    /// right two units per stripe. Example: width 40 with 4 lines gives a unit of 10, a starting
    /// shift of -30 and stripes 20 apart horizontally.
    /// </summary>
    private void DrawPartiallySelectedRect(DrawingContext context, Rect piece)
    {
        var pen = _selectedPieceBrushPen.Value;
        double @base = piece.Width / _partiallySelectedClipLines;
        // The pen is shared, so its thickness is set again for each piece. At 45° a thickness of
        // unit/√2 spans one unit horizontally, so stripes and the gaps between them are equally
        // wide.
        pen.Thickness = @base / Math.Sqrt(2);
        var rect = piece
            .Translate(new Vector(-@base * (_partiallySelectedClipLines - 1), 0))
            .Inflate(@base);
        // The clip stays pushed until the method returns, which trims the overhanging stripe ends
        // to the piece.
        using var clip = context.PushClip(piece);
        for (int i = 0; i < _partiallySelectedClipLines; ++i)
        {
            context.DrawLine(pen, rect.BottomLeft, rect.TopRight);
            rect = rect.Translate(new Vector(@base * 2, 0));
        }
    }

    /// <summary>
    /// Holds one item as its DataContext so ItemIsSelectedBinding can be evaluated against it,
    /// exposing the result as IsSelected: true draws selected, false deselected, and null partial.
    /// </summary>
    private sealed class ItemObserver : StyledElement
    {
        /// <summary>
        /// The active binding expression, kept so it can be disposed when the binding is replaced
        /// or cleared.
        /// </summary>
        private BindingExpressionBase? _bindingDisposable = null;
        private BindingBase? _currentBinding = null;
        private bool? _isSelected = null;

        /// <summary>
        /// A direct property, so SetAndRaise raises PropertyChanged, which the bar listens to for
        /// redraws.
        /// </summary>
        public static readonly DirectProperty<ItemObserver, bool?> IsSelectedProperty
            = AvaloniaProperty.RegisterDirect<ItemObserver, bool?>(nameof(IsSelected),
                static x => x.IsSelected,
                static (x, v) => x.IsSelected = v);

        public bool? IsSelected
        {
            get => _isSelected;
            set => SetAndRaise(IsSelectedProperty, ref _isSelected, value);
        }

        /// <summary>
        /// A different binding disposes the previous expression before the new one is applied; null
        /// only disposes it.
        /// </summary>
        public void BindIsSelected(BindingBase? value)
        {
            if (ReferenceEquals(_currentBinding, value))
                return;

            _bindingDisposable?.Dispose();
            _currentBinding = value;
            _bindingDisposable = value is null ? null : Bind(IsSelectedProperty, value);
        }
    }
}
