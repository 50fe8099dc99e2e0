/*
 * Part of a user control that maps origin items to target items by drawing connection lines on a
 * canvas. The wrapper properties read and write registered Avalonia properties. Mapping lines are
 * built from a template and placed at the origin item's connection point. Pressing on an enabled
 * origin item creates a pending line that follows the pointer until release, when port handling
 * runs and the click and hover state is reset. Target items are recolored depending on whether
 * their data reports connections.
 */
using System.Collections;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.VisualTree;
using Model.Utils;
using NLog;
using ViewModels.CommandArgs;
using Point = Avalonia.Point;
using Path = Avalonia.Controls.Shapes.Path;

namespace TelbeVo.Controls.Import;

public partial class NavigliMap : UserControl
{
    public IEnumerable? TargetItemsSource
    {
        get => GetValue(TargetItemsSourceProperty);
        set => SetValue(TargetItemsSourceProperty, value);
    }

    public DataTemplates OriginItemTemplates
    {
        get => GetValue(OriginItemTemplatesProperty);
        set => SetValue(OriginItemTemplatesProperty, value);
    }

    public ICommand? Command
    {
        get => GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    public double OriginPortMaxWidth
    {
        get => GetValue(OriginPortMaxWidthProperty);
        set => SetValue(OriginPortMaxWidthProperty, value);
    }

    public double CenterOffset
    {
        get => GetValue(CenterOffsetProperty);
        set => SetValue(CenterOffsetProperty, value);
    }

    public IList? SelectedOriginItems
    {
        get => GetValue(SelectedOriginItemsProperty);
        set => SetValue(SelectedOriginItemsProperty, value);
    }

    public SelectionMode OriginItemsSelectionMode
    {
        get => GetValue(OriginItemsSelectionModeProperty);
        set => SetValue(OriginItemsSelectionModeProperty, value);
    }

    /// <summary>
    /// Finds the origin and target items whose DataContext equals the line's Source and Target,
    /// then converts both connection points to canvas coordinates. Returns null when the origin
    /// item, the target item or either point is missing, so callers must check the result before
    /// adding it.
    /// </summary>
    private MappingLine CreateMappingLine(object mapping)
    {
        var line = MappingTemplate.Build(mapping) as MappingLine;
        line.DataContext = mapping;
        var originItem = xe_OriginItems.GetVisualDescendants().OfType<NavigliMapItem>()
            .FirstOrDefault(_ => _.DataContext == line.Source);
        var targetItem = xe_TargetItems.GetVisualDescendants().OfType<NavigliMapItem>()
            .FirstOrDefault(_ => _.DataContext == line.Target);

        if (originItem is null) return null!;

        //origin
        Point? p1 = originItem.GetConnectionPointRelativeToControl(xe_Canvas);
        Point? p2 = targetItem?.GetConnectionPointRelativeToControl(xe_Canvas);
        if (p1 is null || p2 is null) return null!;
        Point origin = p1.Value;
        var target = p2.Value;

        line.Data = CreateBezierGeometry(origin, target, true, ResolveBezierOffset());

        // The line is anchored on the canvas at the origin point.
        line.SetValue(Canvas.LeftProperty, origin.X);
        line.SetValue(Canvas.TopProperty, origin.Y);
        return line;
    }

    protected override void OnPointerMoved(PointerEventArgs e)
    {
        base.OnPointerMoved(e);

        // Only a pending connection is redrawn on move; the third argument tells the geometry
        // whether the pointer is over the target list.
        if (_pendingConnection is null) return;
        _pendingConnection.Geometry =
            CreatePendingLineGeometry(_pendingConnection.Origin.Point,
                e.GetPosition(xe_Canvas), IsPointerOverTargetItemsControl(e), ResolveBezierOffset());
    }

    protected override void OnPointerReleased(PointerReleasedEventArgs e)
    {
        // Port handling runs first so that it still sees the drag state before hover and the click
        // flags are cleared.
        HandlePortInvoked(e);
        ClearPortHoverWhileDragging(null);
        _isHoldingClick = false;
        _isPerfomingClick = false;
        _performingClickArgs = null;
    }

    private bool TryCreatePendingConnection(PointerEventArgs e)
    {
        // A drag starts only when the pointer is over an enabled origin item; otherwise this
        // returns false and nothing is drawn.
        var originItem = GetFlowIconFor(e, out bool performingDrag);
        if (originItem is null) return false;

        Point? connectionPoint = originItem.GetConnectionPointRelativeToControl(xe_Canvas);
        // A missing connection point falls back to (0,0) here.
        Point start = connectionPoint.GetValueOrDefault();
        Point end = e.GetPosition(xe_Canvas);

        var pendingLine = new Path
        {
            Data = CreatePendingLineGeometry(start, end, performingDrag, ResolveBezierOffset())
        };
        pendingLine.Classes.Add("PendingLine");
        _pendingConnection = new PendingConnection(originItem, pendingLine);

        pendingLine.SetValue(Canvas.LeftProperty, start.X);
        pendingLine.SetValue(Canvas.TopProperty, start.Y);
        xe_Canvas.Children.Add(pendingLine);

        SetPseudoclassesOnPendingLineCreate();
        SetPseudoclassesOnValidItems(originItem);
        IsDragging = true;

        // Tells the command that a pending connection exists for this origin's data, with no
        // target yet.
        Command?.Execute(new ImportConnectionEstablishedCommandArgs(NavigliMapInputActionType.PendingConnectionCreated,
            originItem.DataContext, null, true, NavigliMapDraggingStrategy.Default));
        return true;
    }

    /// <summary>
    /// For a tip at (100,50) with pointsLeft false this gives (105,46), (105,54), (100,50); with
    /// pointsLeft true the first two become (95,46) and (95,54).
    /// </summary>
    private static List<Point> CreateArrowHeadPoints(Point tip, bool pointsLeft)
    {
        var direction = pointsLeft ? -1 : 1;
        return new List<Point>(3)
        {
            tip + new Point(5 * direction, -4),
            tip + new Point(5 * direction, 4),
            tip
        };
    }

    private void SetupInitialLayout()
    {
        // The canvas spans both port columns plus the gap: for example 200 + 80 + 150 gives 430.
        xe_Canvas.Width = OriginPortMaxWidth + CenterOffset + TargetPortMaxWidth;

        // Origin column sizes to its content, the middle column is a fixed CenterOffset gap and
        // the target column takes the remaining width.
        xe_Grid.ColumnDefinitions
            .AddRange(new[]
            {
                new ColumnDefinition(1, GridUnitType.Auto),
                new ColumnDefinition(CenterOffset, GridUnitType.Pixel),
                new ColumnDefinition(1, GridUnitType.Star)
            });

        xe_ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
        xe_ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
    }

    private void UpdateTargetItemColors()
    {
        // Every target is first reset to the default colors, so an item that has lost its
        // connections goes back to them before the pass below.
        GetTargetNavigliMapItems().ToList().ForEach(tar =>
        {
            tar.RestingColor = App.FindResource<Color>("NavigliMap.Colors.Border.Default");
            tar.PointerOverColor = App.FindResource<Color>("NavigliMap.Colors.Border.PointerOver");
        });

        // Second pass overrides the defaults only for items whose NavigliItem reports connections.
        GetTargetNavigliMapItems()
            .Where(tar => tar.DataContext is NavigliItem item && item.HasConnections)
            .ToList()
            .ForEach(tar =>
            {
                tar.RestingColor = App.FindResource<Color>("NavigliMap.Colors.Connected");
                tar.PointerOverColor = App.FindResource<Color>("NavigliMap.Colors.Connected.PointerOver");
            });
    }

    /// <summary>
    /// Returns the first enabled origin item under the pointer, hit-testing with the position in
    /// each item's own coordinates; performingDrag is true exactly when an item is found.
    /// </summary>
    private NavigliMapItem? GetFlowIconFor(PointerEventArgs e, out bool performingDrag)
    {
        var origin = xe_OriginItems.GetVisualDescendants().OfType<NavigliMapItem>()
            .FirstOrDefault(_ => _.IsEffectivelyEnabled && _.IsPointerOverThisItem(e.GetPosition(_)));
        performingDrag = false;

        if (origin is not null)
        {
            performingDrag = true;
            return origin;
        }

        return null;
    }
}
