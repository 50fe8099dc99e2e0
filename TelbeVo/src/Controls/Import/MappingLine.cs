namespace TelbeVo.Controls.Import;
using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

/// <summary>
/// Represents a line used to mark the mapping of an origin to a target
/// </summary>
[PseudoClasses(":isSourceHovered", ":isTargetHovered", ":isSourceSelected", ":isTargetSelected")]
public partial class MappingLine : Path {
    /// <summary>
    /// Context of the origin end of the line
    /// </summary>
    public static readonly StyledProperty<object> OriginContextProperty =
        AvaloniaProperty.Register<MappingLine, object>(
            name: nameof(OriginContext),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Context of the target end of the line
    /// </summary>
    public static readonly StyledProperty<object> TargetContextProperty =
        AvaloniaProperty.Register<MappingLine, object>(
            name: nameof(TargetContext),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWay);

    /// <summary>
    /// Raised when a pseudo class of the line is set
    /// </summary>
    public event EventHandler<PseudoClassesChangedEventArgs>? PseudoClassesChanged;

    /// <summary>
    /// Initializes a new line
    /// </summary>
    public MappingLine () {
        // Loads the markup, which declares only a bare Path, so geometry and styling come from
        // whoever places the line.
        InitializeComponent();
    }

    /// <summary>
    /// A line between two map items: both items list it, so their hover and selection show on it
    /// </summary>
    public MappingLine (NavigliMapItem origin, NavigliMapItem target) : this() {
        Origin = origin;
        Target = target;
        origin.AddMappingLine(this);
        target.AddMappingLine(this);
    }

    public NavigliMapItem? Origin { get; set; }

    public NavigliMapItem? Target { get; set; }

    /// <summary>
    /// The items whose lines these are
    /// </summary>
    public IEnumerable<Control> ReferencedContainers => new Control?[] { Origin, Target }.OfType<Control>();

    /// <summary>
    /// The two control points of the curve, set by SetPath
    /// </summary>
    public BezierControlPoints? ControlPoints { get; private set; }

    public record BezierControlPoints(Point Cp1, Point Cp2);

    /// <summary>
    /// Start of the line on the canvas; the line is placed there and drawn relative to it
    /// </summary>
    public Point StartPoint {
        get => _startPoint;
        set { if (_startPoint == value) return; _startPoint = value; SetPath(default, _endPoint - value, true, Math.Abs(_endPoint.X - value.X) / 2); }
    }

    /// <summary>
    /// End of the line on the canvas
    /// </summary>
    public Point EndPoint {
        get => _endPoint;
        set { if (_endPoint == value) return; _endPoint = value; SetPath(default, value - _startPoint, true, Math.Abs(value.X - _startPoint.X) / 2); }
    }

    private Point _startPoint;
    private Point _endPoint;

    /// <summary>
    /// Draws a horizontal-tangent bezier from start to end (the first figure) and an empty arrow
    /// figure at the end that the map fills (the second figure)
    /// </summary>
    public void SetPath (Point start, Point end, bool portOnLeft, double offset) {
        var direction = portOnLeft ? 1 : -1;
        ControlPoints = new BezierControlPoints(start + new Point(offset * direction, 0), end - new Point(offset * direction, 0));
        var curve = new PathFigure { StartPoint = start, IsClosed = false, IsFilled = false, Segments = new PathSegments {
            new BezierSegment { Point1 = ControlPoints.Cp1, Point2 = ControlPoints.Cp2, Point3 = end } } };
        var arrow = new PathFigure { StartPoint = end, IsClosed = true, IsFilled = true, Segments = new PathSegments() };
        Data = new PathGeometry { Figures = new PathFigures { curve, arrow } };
    }

    /// <summary>
    /// Takes the line off its two items
    /// </summary>
    public void DetachEvents () {
        Origin?.ClearMappingLines();
        Target?.ClearMappingLines();
    }

    /// <summary>
    /// Gets or sets the context of the origin
    /// </summary>
    public object? OriginContext {
        get {
            return this.GetValue(OriginContextProperty);
        }
        set {
            this.SetValue(OriginContextProperty, value);
        }
    }

    /// <summary>
    /// Gets or sets the context of the target
    /// </summary>
    public object? TargetContext {
        get {
            return this.GetValue(TargetContextProperty);
        }
        set {
            this.SetValue(TargetContextProperty, value);
        }
    }

    /// <summary>
    /// Sets or clears a pseudo class and notifies listeners
    /// </summary>
    /// <param name="key">The pseudo class</param>
    /// <param name="value">Whether the pseudo class is set</param>
    public void SetPseudoClass (string key, bool value) {
        // The pseudo class is updated before listeners run, so a handler calling HasPseudoClass
        // already sees the new state.
        PseudoClasses.Set(key, value);
        // Copying the delegate to a local keeps a handler removed on another thread from causing a
        // null call between the check and the invoke.
        System.EventHandler<PseudoClassesChangedEventArgs>? handler = PseudoClassesChanged;
        if (handler != null) {
            // Listeners are told even when the value did not change, so setting an already set
            // class still raises the event with a one-entry map.
            handler(this, new PseudoClassesChangedEventArgs(
                new Dictionary<string, bool>
                {
                    {key, value},
                }));
        }
    }

    /// <summary>
    /// Checks whether a pseudo class is set
    /// </summary>
    /// <param name="pseudoClass">The pseudo class</param>
    /// <returns>True if the pseudo class is set</returns>
    public bool HasPseudoClass (string pseudoClass) {
        // Reflects both classes set through SetPseudoClass and any set directly on PseudoClasses.
        return PseudoClasses.Contains(pseudoClass);
    }
}
