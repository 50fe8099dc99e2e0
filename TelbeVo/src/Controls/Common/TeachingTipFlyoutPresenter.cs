/*
 * Presents a flyout whose template holds a named Path and keeps that path's geometry in step with
 * the presenter. The path is captured when the template is applied. Its Data is then rebuilt by
 * CreateGeometry from PlacementMode, both at that point and on every size change.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Shapes;
using Avalonia.Media;
using Path = Avalonia.Controls.Shapes.Path;

namespace TelbeVo.Controls.Common;

public partial class TeachingTipFlyoutPresenter : FlyoutPresenter
{
    /// <summary>
    /// Reused as ChevronHeight's default, so an unset chevron height is 12.
    /// </summary>
    private static readonly double _defaultBorderPadding = 12;
    /// <summary>
    /// Stays null until a template that supplies the named Path is applied. Resizes before then, or
    /// with a template lacking that path, update nothing.
    /// </summary>
    private Path _path;

    public static readonly StyledProperty<PlacementMode> PlacementModeProperty =
        AvaloniaProperty.Register<TeachingTipFlyoutPresenter, PlacementMode>(nameof(PlacementMode));

    public static readonly StyledProperty<double> ChevronHeightProperty =
        AvaloniaProperty.Register<TeachingTipFlyoutPresenter, double>(nameof(ChevronHeight), defaultValue: _defaultBorderPadding);

    protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
    {
        base.OnApplyTemplate(e);

        // Get the Path instance from ControlTemplate
        var path = e.NameScope.Find("xe_Path") as Path;

        // Set the path data for the CalloutFromPlacementMode
        if (path != null)
        {
            _path = path;
            _path.Data = CreateGeometry(PlacementMode);
        }
    }

    /// <summary>
    /// Gets or sets the callout position.
    /// </summary>
    public PlacementMode PlacementMode
    {
        get { return GetValue(PlacementModeProperty); }
        set { SetValue(PlacementModeProperty, value); }
    }

    /// <summary>
    /// Gets or sets the height of the callout, which point to the target.
    /// </summary>
    public double ChevronHeight
    {
        get { return GetValue(ChevronHeightProperty); }
        set { SetValue(ChevronHeightProperty, value); }
    }

    /// <inheritdoc />
    protected override void OnSizeChanged(SizeChangedEventArgs e)
    {
        base.OnSizeChanged(e);
        if (_path != null)
        {
            // Rebuilt after the base handler runs, using whatever PlacementMode holds at resize
            // time.
            _path.Data = CreateGeometry(PlacementMode);
        }
    }

    /// <summary>
    /// Value-type cursor: MoveTo sets an absolute position and MoveBy offsets the stored one, and
    /// each stores and returns the new point. For example, starting at (10,5), MoveBy(2,-3) yields
    /// (12,2). Because it is a struct, a copy moves independently of the value it came from.
    /// </summary>
    private struct MutablePoint
    {
        private Point _point;

        public Point Point
        {
            set
            {
                _point = value;
            }
            get
            {
                return _point;
            }
        }

        public Point MoveTo(double x, double y)
        {
            Point result = new Point(x, y);
            _point = result;
            return result;
        }

        public Point MoveBy(double dX, double dY)
        {
            Point result = new Point(_point.X + dX, _point.Y + dY);
            _point = result;
            return result;
        }
    }
}
