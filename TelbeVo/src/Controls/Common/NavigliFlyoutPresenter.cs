/*
 * Lets the user resize a flyout from eight edge and corner thumbs, and move it with either a
 * built-in move grip or a content control marked with NavigliFlyout.IsDragThumbProperty.
 * OnApplyTemplate looks up the template parts and wires the resize thumbs. OnLoaded then records
 * the container's first size, optionally resets FlyoutWidth and FlyoutHeight to it, and searches
 * the content for a custom grip. Every resize handler goes through HandleDragging, which switches
 * the parent popup's Placement to one matching the dragged edge, shifts the popup to cancel the
 * jump this causes, and writes the new size. Moving only adds deltas to the popup's
 * HorizontalOffset and VerticalOffset.
 */
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common;

public class NavigliFlyoutPresenter : FlyoutPresenter
{
    private readonly Popup _parentPopup;
    /// <summary>
    /// Pointer position relative to this presenter, stored when a custom grip that is not a Thumb
    /// is pressed; null when no such drag is active.
    /// </summary>
    private Point? _lastPoint;
    /// <summary>
    /// NaN means the default size has not been captured yet; the first load with CanResize fills
    /// both from the container's bounds.
    /// </summary>
    private double _defaultWidth = double.NaN;
    private double _defaultHeight = double.NaN;

    private Control _container;
    private ContentPresenter _presenter;
    /// <summary>
    /// Custom grip found in the content during OnLoaded; it stays null if there is none or CanDrag
    /// was false at load.
    /// </summary>
    private Control _foundGrip;
    private Thumb _gripDragDefault;
    
    public NavigliFlyoutPresenter(Popup parentPopup)
    {
        _parentPopup = parentPopup;
    }

    public static readonly StyledProperty<bool> CanResizeProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, bool>(nameof(CanResize));

    public static readonly StyledProperty<bool> CanDragProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, bool>(nameof(CanDrag));

    public static readonly StyledProperty<double> FlyoutWidthProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, double>(nameof(FlyoutWidth));

    public static readonly StyledProperty<double> FlyoutHeightProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, double>(nameof(FlyoutHeight));

    public static readonly StyledProperty<double> FlyoutMaxWidthProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, double>(nameof(FlyoutMaxWidth));

    public static readonly StyledProperty<double> FlyoutMaxHeightProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, double>(nameof(FlyoutMaxHeight));

    public static readonly StyledProperty<double> FlyoutMinWidthProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, double>(nameof(FlyoutMinWidth));

    public static readonly StyledProperty<double> FlyoutMinHeightProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, double>(nameof(FlyoutMinHeight));

    public static readonly StyledProperty<bool> PreserveFlyoutDimensionsProperty =
        AvaloniaProperty.Register<NavigliFlyoutPresenter, bool>(nameof(PreserveFlyoutDimensions));

    /// <summary>
    /// Per-axis sign that turns a thumb delta into a size change for a placement. For Left,
    /// dragging the left edge 10 units left (X = -10) times -1 adds 10 to the width. Any unlisted
    /// placement gives Zero, which leaves the size at the presenter's current bounds.
    /// </summary>
    protected static Vector ResolveDragVector(PlacementMode popupPlacement) => popupPlacement switch
    {
        PlacementMode.Bottom => new Vector(1, 1),
        PlacementMode.Right => new Vector(1, 1),
        PlacementMode.Left => new Vector(-1, 1),
        PlacementMode.Top => new Vector(1, -1),
        PlacementMode.TopEdgeAlignedLeft => new Vector(1, -1),
        PlacementMode.TopEdgeAlignedRight => new Vector(-1, -1),
        PlacementMode.BottomEdgeAlignedLeft => new Vector(1, 1),
        PlacementMode.BottomEdgeAlignedRight => new Vector(-1, 1),
        PlacementMode.LeftEdgeAlignedTop => new Vector(-1, 1),
        PlacementMode.LeftEdgeAlignedBottom => new Vector(-1, -1),
        PlacementMode.RightEdgeAlignedTop => new Vector(1, 1),
        PlacementMode.RightEdgeAlignedBottom => new Vector(1, -1),
        _ => Vector.Zero
    };

    /// <summary>
    /// Keeps the popup's current placement when it is an edge-aligned mode on the requested side,
    /// instead of switching to the plain side mode. For example, a request for Top while the popup
    /// is at TopEdgeAlignedRight stays TopEdgeAlignedRight. Any other combination yields the
    /// requested placement.
    /// </summary>
    protected static PlacementMode OptimizePlacement(PlacementMode popupPlacement, PlacementMode testedMode)
    {
        return popupPlacement switch
        {
            PlacementMode.Left when testedMode == PlacementMode.TopEdgeAlignedRight
                || testedMode == PlacementMode.BottomEdgeAlignedRight => testedMode,
            PlacementMode.Right when testedMode == PlacementMode.TopEdgeAlignedLeft
                || testedMode == PlacementMode.BottomEdgeAlignedLeft => testedMode,
            PlacementMode.Top when testedMode == PlacementMode.TopEdgeAlignedLeft
                || testedMode == PlacementMode.TopEdgeAlignedRight => testedMode,
            PlacementMode.Bottom when testedMode == PlacementMode.BottomEdgeAlignedLeft
                || testedMode == PlacementMode.BottomEdgeAlignedRight => testedMode,
            _ => popupPlacement
        };
    }

    public bool CanResize
    {
        get => GetValue(CanResizeProperty);
        set => SetValue(CanResizeProperty, value);
    }

    public bool CanDrag
    {
        get => GetValue(CanDragProperty);
        set => SetValue(CanDragProperty, value);
    }

    public double FlyoutWidth
    {
        get => GetValue(FlyoutWidthProperty);
        set => SetValue(FlyoutWidthProperty, value);
    }

    public double FlyoutHeight
    {
        get => GetValue(FlyoutHeightProperty);
        set => SetValue(FlyoutHeightProperty, value);
    }

    public double FlyoutMaxWidth
    {
        get => GetValue(FlyoutMaxWidthProperty);
        set => SetValue(FlyoutMaxWidthProperty, value);
    }

    public double FlyoutMaxHeight
    {
        get => GetValue(FlyoutMaxHeightProperty);
        set => SetValue(FlyoutMaxHeightProperty, value);
    }

    public double FlyoutMinWidth
    {
        get => GetValue(FlyoutMinWidthProperty);
        set => SetValue(FlyoutMinWidthProperty, value);
    }

    public double FlyoutMinHeight
    {
        get => GetValue(FlyoutMinHeightProperty);
        set => SetValue(FlyoutMinHeightProperty, value);
    }

    public bool PreserveFlyoutDimensions
    {
        get => GetValue(PreserveFlyoutDimensionsProperty);
        set => SetValue(PreserveFlyoutDimensionsProperty, value);
    }

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Every part looked up here is used without a null check, so the template must supply all
        // of them.
        _container = e.NameScope.Get<Control>("PART_ContentContainer");
        _presenter = e.NameScope.Get<ContentPresenter>("PART_ContentPresenter");
        _gripDragDefault = e.NameScope.Get<Thumb>("PART_MoveGrip");
        var resizeBottomRight = e.NameScope.Get<Thumb>("PART_ResizeGripBottomRight");
        var resizeBottomLeft = e.NameScope.Get<Thumb>("PART_ResizeGripBottomLeft");
        var resizeTopRight = e.NameScope.Get<Thumb>("PART_ResizeGripTopRight");
        var resizeTopLeft = e.NameScope.Get<Thumb>("PART_ResizeGripTopLeft");
        var resizeTop = e.NameScope.Get<Thumb>("PART_ResizeGripTop");
        var resizeBottom = e.NameScope.Get<Thumb>("PART_ResizeGripBottom");
        var resizeLeft = e.NameScope.Get<Thumb>("PART_ResizeGripLeft");
        var resizeRight = e.NameScope.Get<Thumb>("PART_ResizeGripRight");

        resizeBottomRight.DragDelta += OnResizeBottomRightDragDelta;
        resizeBottomLeft.DragDelta += OnResizeBottomLeftDragDelta;
        resizeTopRight.DragDelta += OnResizeTopRightDragDelta;
        resizeTopLeft.DragDelta += OnResizeTopLeftDragDelta;
        resizeTop.DragDelta += OnResizeTopDragDelta;
        resizeBottom.DragDelta += OnResizeBottomDragDelta;
        resizeLeft.DragDelta += OnResizeLeftDragDelta;
        resizeRight.DragDelta += OnResizeRightDragDelta;
        
        // CanDrag is read here only when the template is applied, so setting it later does not
        // attach this handler; the grip's visibility is decided separately in OnLoaded.
        if (CanDrag)
        {
            _gripDragDefault.DragDelta += OnMoveDragDelta;
        }
    }

    protected void HandleDragging(PlacementMode placement, Vector offset)
    {
        // Without the presenter there are no bounds to compute a new size from.
        if (_presenter is null)
        {
            return;
        }

        // The requested placement is passed first and the popup's current placement second.
        placement = OptimizePlacement(placement, _parentPopup.Placement);
        
        // Calculate placement to screen change delta
        var newMousePoint = this.PointToScreen(new Point(0, 0));
        // The presenter's screen origin is read into newMousePoint before the placement change and
        // into oldMousePoint after it. Adding back their difference (before minus after) keeps the
        // flyout from jumping on screen when the popup repositions for the new mode.
        _parentPopup.Placement = placement;
        var oldMousePoint = this.PointToScreen(new Point(0,0));

        // Calculate the drag modifier based on requested drag placement. More
        // robust than dealing with every placement option separately.
        var dragModifier = ResolveDragVector(placement);

        // Calculate the mouse vs flyout movement delta
        var deltaDifference = newMousePoint - oldMousePoint;

        // The screen difference is in device pixels, so it is divided by the layout scale to get
        // offset units; at scale 1.5 a 30-pixel jump becomes 20.
        _parentPopup.HorizontalOffset += deltaDifference.X / LayoutHelper.GetLayoutScale(this);
        _parentPopup.VerticalOffset += deltaDifference.Y / LayoutHelper.GetLayoutScale(this);

        // Size is the current rendered size plus the signed delta. For the Bottom grip with vector
        // (1,1) and delta (0,12), a 300x200 presenter gets width 300 and height 212.
        FlyoutWidth = _presenter.Bounds.Width + offset.X * dragModifier.X;
        FlyoutHeight = _presenter.Bounds.Height + offset.Y * dragModifier.Y;
    }

    /// <summary>
    /// Custom Thumb grip: its DragDelta is added straight to the popup offsets.
    /// </summary>
    private void HandleDrag(object? sender, VectorEventArgs e)
    {
        _parentPopup.HorizontalOffset += e.Vector.X;
        _parentPopup.VerticalOffset += e.Vector.Y;
    }

    /// <summary>
    /// Edge grips zero the cross axis, so the left and right grips change only the width; the Left
    /// or Right placement decides its sign.
    /// </summary>
    private void OnResizeLeftDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.Left, e.Vector.WithY(0));
    }
    private void OnResizeRightDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.Right, e.Vector.WithY(0));
    }

    private void OnResizeBottomDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.Bottom, e.Vector.WithX(0));
    }
    
    private void OnResizeTopDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.Top, e.Vector.WithX(0));
    }

    /// <summary>
    /// Each corner grip uses the edge-aligned mode named for the opposite corner. Here
    /// TopEdgeAlignedRight gives vector (-1,-1), so a drag of (-5,-5) adds 5 to both width and
    /// height.
    /// </summary>
    private void OnResizeTopLeftDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.TopEdgeAlignedRight, e.Vector);
    }
    private void OnResizeTopRightDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.TopEdgeAlignedLeft, e.Vector);
    }

    private void OnResizeBottomLeftDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.BottomEdgeAlignedRight, e.Vector);
    }
    private void OnResizeBottomRightDragDelta(object? sender, VectorEventArgs e)
    {
        HandleDragging(PlacementMode.BottomEdgeAlignedLeft, e.Vector);
    }

    /// <summary>
    /// Built-in move grip: the thumb's delta is added unchanged to both offsets.
    /// </summary>
    private void OnMoveDragDelta(object? sender, VectorEventArgs e)
    {
        _parentPopup.HorizontalOffset += e.Vector.X;
        _parentPopup.VerticalOffset += e.Vector.Y;
    }

    private void DragHandlePointerPressed(object? sender, PointerPressedEventArgs e)
    {
        _lastPoint = e.GetPosition(this);
    }

    private void DragHandlePointerMoved(object? sender, PointerEventArgs e)
    {
        if (!_lastPoint.HasValue) return;

        // _lastPoint stays at the press position. Because the popup follows the pointer, the
        // pointer's position relative to this presenter moves back toward that point, so the
        // difference is the movement not yet applied.
        var offset = e.GetPosition(this) - _lastPoint.Value;

        _parentPopup.HorizontalOffset += offset.X;
        _parentPopup.VerticalOffset += offset.Y;
    }

    private void DragHandlePointerReleased(object? sender, PointerReleasedEventArgs e)
    {
        _lastPoint = null;
    }
    
    /// <summary>
    /// Losing capture ends the drag like a release, so later moves without a new press are ignored.
    /// </summary>
    private void DragHandlePointerLost(object? sender, PointerCaptureLostEventArgs e)
    {
        _lastPoint = null;
    }

    protected override void OnLoaded(RoutedEventArgs e)
    {
        base.OnLoaded(e);

        if (CanResize)
        {
            // The default size is captured once, from the container's bounds on the first load,
            // and reused on later loads.
            if (double.IsNaN(_defaultWidth) || double.IsNaN(_defaultHeight))
            {
                _defaultWidth = _container.Bounds.Width;
                _defaultHeight = _container.Bounds.Height;
            }

            // Unless dimensions are preserved, every load resets the size to the first captured
            // size, discarding earlier resizing.
            if (!PreserveFlyoutDimensions)
            {
                FlyoutWidth = _defaultWidth;
                FlyoutHeight = _defaultHeight;
            }
        }
        
        if (CanDrag)
        {
            // The grip is the first control with NavigliFlyout.IsDragThumbProperty set to true, in
            // the order GetVisualDescendants yields them.
            _foundGrip = _presenter
                .GetVisualDescendants()
                .Where(v => v is Control)
                .Cast<Control>()
                .FirstOrDefault(c => c.GetValue(NavigliFlyout.IsDragThumbProperty));
            
            if (_foundGrip is not null)
            {
                // A Thumb already reports drag deltas, so only DragDelta is needed; other controls
                // are tracked through raw pointer events.
                if (_foundGrip is Thumb thumb)
                {
                    thumb.DragDelta += HandleDrag;
                }
                else
                {
                    _foundGrip.PointerPressed += DragHandlePointerPressed;
                    _foundGrip.PointerMoved += DragHandlePointerMoved;
                    _foundGrip.PointerReleased += DragHandlePointerReleased;
                    _foundGrip.PointerCaptureLost += DragHandlePointerLost;
                }
            }
        }
            
        // The built-in grip is shown only when dragging is enabled and no custom grip takes its
        // place.
        _gripDragDefault.IsVisible = CanDrag && _foundGrip is null;
    }

    protected override void OnUnloaded(RoutedEventArgs e)
    {
        base.OnUnloaded(e);

        // Detaches the handlers OnLoaded attached, choosing them with the same Thumb check.
        if (_foundGrip is Thumb thumb)
        {
            thumb.DragDelta -= HandleDrag;
        }
        else if (_foundGrip is not null)
        {
            _foundGrip.PointerPressed -= DragHandlePointerPressed;
            _foundGrip.PointerMoved -= DragHandlePointerMoved;
            _foundGrip.PointerReleased -= DragHandlePointerReleased;
            _foundGrip.PointerCaptureLost -= DragHandlePointerLost;
        }
    }

    /// <summary>
    /// Clears any pointer drag in progress when this presenter itself loses capture, alongside the
    /// grip's own capture-lost handler.
    /// </summary>
    protected override void OnPointerCaptureLost(PointerCaptureLostEventArgs e)
    {
        _lastPoint = null;
        base.OnPointerCaptureLost(e);
    }
}
