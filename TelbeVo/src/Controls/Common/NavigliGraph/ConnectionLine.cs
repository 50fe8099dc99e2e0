/*
 * Draws a connection between two points as an Avalonia path whose Data geometry is rebuilt from
 * stored start and end points, in one of four shapes: straight, a right-angle corner, a corner
 * rounded by a cubic curve, or a cubic Bezier curve. Callers supply the ends through SetStartPoint
 * and SetEndPoint, geometry is built only once both exist, and each build records a center point.
 * An optional ContentPresenter from CreateCenterContentContainer, which the caller adds to a
 * Canvas, is kept centered on that point through Canvas.Left and Canvas.Top. The shape helpers
 * share one direction choice (horizontal-first or vertical-first) and its sign rules, and four
 * pseudo-classes are toggled from outside so styles can react to hover and selection of either
 * end.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Media;
using Model.Utils;
using System;
using System.Linq;

namespace TelbeVo.Controls.Common.NavigliGraph
{
    [PseudoClasses(":isSourceHovered", ":isTargetHovered", ":isSourceSelected", ":isTargetSelected")]
    public partial class ConnectionLine : Avalonia.Controls.Shapes.Path
    {
        /// <summary>
        /// Arrowhead size handed to ResolveArrowheadPoints whenever DrawArrow is set.
        /// </summary>
        private static readonly double _arrowLength = 12;
        /// <summary>
        /// π/12 radians, that is 15 degrees, the other arrowhead input passed alongside the length.
        /// </summary>
        private static readonly double _arrowAngle = Math.PI / 12;

        /// <summary>
        /// Both ends are nullable so the first Set call can store its point without building
        /// geometry; a build needs both.
        /// </summary>
        private Point? _startPoint;
        /// <summary>
        /// Set by each geometry build: the midpoint for straight and Bezier shapes, the corner for
        /// Orto and Rounded shapes. It stays null until the first build.
        /// </summary>
        private Point? _centerPoint;
        private Point? _endPoint;

        /// <summary>
        /// Only the most recent presenter made by CreateCenterContentContainer is kept and
        /// repositioned.
        /// </summary>
        private ContentPresenter _centerContentContainer;

        public static readonly StyledProperty<object> OriginContextProperty 
            = AvaloniaProperty.Register<ConnectionLine, object>
                          (nameof(OriginContext), default, false, BindingMode.OneWay);

        public static readonly StyledProperty<object> TargetContextProperty 
            = AvaloniaProperty.Register<ConnectionLine, object>
                          (nameof(TargetContext), default, false, BindingMode.OneWay);

        public static readonly StyledProperty<object> CenterContentProperty
            = AvaloniaProperty.Register<ConnectionLine, object>
                          (nameof(CenterContent), default, false, BindingMode.OneWay);

        /// <summary>
        /// NaN is the default and tells ResolveBezierHandles to derive the handle offset from half
        /// the distance between the ends.
        /// </summary>
        public static readonly StyledProperty<double> BezierOffsetProperty 
            = AvaloniaProperty.Register<ConnectionLine, double>
                          (nameof(BezierOffset), double.NaN, false, BindingMode.OneWay);

        /// <summary>
        /// Distance from the corner at which the Rounded shape leaves the straight legs and starts
        /// its curve.
        /// </summary>
        public static readonly StyledProperty<double> OrtoRadiusProperty 
            = AvaloniaProperty.Register<ConnectionLine, double>
                          (nameof(OrtoRadius), 16, false, BindingMode.OneWay);

        public static readonly StyledProperty<ConnectionLineShapeType> ShapeTypeProperty 
            = AvaloniaProperty.Register<ConnectionLine, ConnectionLineShapeType>
                          (nameof(ShapeType), ConnectionLineShapeType.Straight, false, BindingMode.OneWay);

        public static readonly StyledProperty<ConnectionLineDrawingDirection> DrawingDirectionProperty
            = AvaloniaProperty.Register<ConnectionLine, ConnectionLineDrawingDirection>
                          (nameof(DrawingDirection), ConnectionLineDrawingDirection.Auto, false, BindingMode.OneWay);

        public static readonly StyledProperty<bool> DrawArrowProperty
            = AvaloniaProperty.Register<ConnectionLine, bool>
                          (nameof(DrawArrow), false, false, BindingMode.OneWay);


        public static readonly StyledProperty<int> CenterContentZIndexProperty
            = AvaloniaProperty.Register<ConnectionLine, int>
                          (nameof(CenterContentZIndex), 0, false, BindingMode.OneWay);

        public object OriginContext
        {
            get => GetValue(OriginContextProperty);
            set => SetValue(OriginContextProperty, value);
        }

        public object TargetContext
        {
            get => GetValue(TargetContextProperty);
            set => SetValue(TargetContextProperty, value);
        }

        public object CenterContent
        {
            get => GetValue(CenterContentProperty);
            set => SetValue(CenterContentProperty, value);
        }

        public double BezierOffset
        {
            get => GetValue(BezierOffsetProperty);
            set => SetValue(BezierOffsetProperty, value);
        }

        public double OrtoRadius
        {
            get => GetValue(OrtoRadiusProperty);
            set => SetValue(OrtoRadiusProperty, value);
        }

        public ConnectionLineShapeType ShapeType
        {
            get => GetValue(ShapeTypeProperty);
            set => SetValue(ShapeTypeProperty, value);
        }

        public ConnectionLineDrawingDirection DrawingDirection
        {
            get => GetValue(DrawingDirectionProperty);
            set => SetValue(DrawingDirectionProperty, value);
        }

        public bool DrawArrow
        {
            get => GetValue(DrawArrowProperty);
            set => SetValue(DrawArrowProperty, value);
        }

        public int CenterContentZIndex
        {
            get => GetValue(CenterContentZIndexProperty);
            set => SetValue(CenterContentZIndexProperty, value);
        }

        /// <summary>
        /// Exposes the last computed center, or null before any geometry has been built.
        /// </summary>
        public Point? CenterPoint => _centerPoint;

        public ContentPresenter CenterContentContainer => _centerContentContainer;

        /// <summary>
        /// The four setters only flip pseudo-classes, so styling on hover and selection is driven
        /// entirely by whoever calls them.
        /// </summary>
        public void SetIsSourceHovered(bool value)
        {
            PseudoClasses.Set(":isSourceHovered", value);
        }

        public void SetIsTargetHovered(bool value)
        {
            PseudoClasses.Set(":isTargetHovered", value);
        }

        public void SetIsSourceSelected(bool value)
        {
            PseudoClasses.Set(":isSourceSelected", value);
        }

        public void SetIsTargetSelected(bool value)
        {
            PseudoClasses.Set(":isTargetSelected", value);
        }

        public ContentPresenter CreateCenterContentContainer()
        {
            // With no CenterContent there is nothing to show, so no presenter is created and the
            // stored one is left as it was.
            if (CenterContent == null)
                return null;

            // Each call replaces the stored presenter, and from then on only this new one follows
            // the line.
            _centerContentContainer = new ContentPresenter() { Content = CenterContent };
            // The z-index is copied once here, so later changes to CenterContentZIndex do not
            // reach an existing presenter.
            _centerContentContainer.ZIndex = CenterContentZIndex;
            // Bounds are not meaningful until the presenter is loaded, so the first centering
            // waits for this event.
            _centerContentContainer.Loaded += OnCenterContentContainerLoaded;
            return _centerContentContainer;
        }

        private void OnCenterContentContainerLoaded(object sender, RoutedEventArgs e)
        {
            // Runs once: the presenter is centered with its real size, gets the line's
            // DataContext, and then unhooks itself so later loads do nothing.
            UpdateCenterContentPosition();
            _centerContentContainer.DataContext = DataContext;
            _centerContentContainer.Loaded -= OnCenterContentContainerLoaded;
        }

        /// <summary>
        /// The start point is stored here, and geometry is built once an end point also exists.
        /// </summary>
        public void SetStartPoint(Point startPoint)
        {
            // If this is the first end set, only the point is stored; the position update below
            // then uses the default center (0,0) when no geometry exists yet.
            _startPoint = startPoint;
            if (_endPoint != null)
                CreateGeometry(startPoint, (Point)_endPoint);
            UpdateCenterContentPosition();
        }

        /// <summary>
        /// The end point is stored here, and geometry is built once a start point also exists.
        /// </summary>
        public void SetEndPoint(Point endPoint)
        {
            // Mirrors SetStartPoint: geometry is built only when the start point already exists.
            _endPoint = endPoint;
            if (_startPoint != null)
                CreateGeometry((Point)_startPoint, endPoint);
            UpdateCenterContentPosition();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // Only a ShapeType change rebuilds right away; changes to DrawArrow, BezierOffset,
            // OrtoRadius or DrawingDirection apply on the next SetStartPoint or SetEndPoint call.
            if (change.Property == ShapeTypeProperty)
            {
                if (_startPoint != null && _endPoint != null)
                    CreateGeometry((Point)_startPoint, (Point)_endPoint);
            }
        }

        private Geometry CreateGeometry(Point startPoint, Point endPoint)
        {
            _startPoint = startPoint;
            _endPoint = endPoint;
            // Every shape builder writes centerPoint, including when the shape falls back to a
            // straight line, so the value is always assigned after the switch.
            var shapeType = ShapeType;
            Point centerPoint;
            var path = shapeType switch
            {
                ConnectionLineShapeType.Straight => CreateStraightGeometry(startPoint, endPoint, DrawArrow, out centerPoint),
                ConnectionLineShapeType.Orto => CreateOrtoGeometry(startPoint, endPoint, DrawArrow, out centerPoint),
                ConnectionLineShapeType.Rounded => CreateRoundedGeometry(startPoint, endPoint, DrawArrow, out centerPoint),
                ConnectionLineShapeType.Bezier => CreateBezierGeometry(startPoint, endPoint, DrawArrow, out centerPoint),
                _ => throw new ArgumentOutOfRangeException(nameof(shapeType))
            };
            // Assigning Data makes the path show the new geometry.
            Data = path;
            _centerPoint = centerPoint;
            UpdateCenterContentPosition();
            return path;
        }


        private void UpdateCenterContentPosition()
        {
            if (_centerContentContainer != null)
            {
                // A null center (no geometry yet) falls back to the point (0,0).
                var point = _centerPoint.GetValueOrDefault();

                // IMPORTANT! Mora se spet posodobiti Bounds.
                var centerBounds = _centerContentContainer.Bounds;
                // Half the width and half the height are subtracted so the content's middle sits
                // on the point; for center (50,25) and bounds 40x20 this gives Left 30 and Top 15.
                _centerContentContainer.SetValue(Canvas.LeftProperty, point.X - (centerBounds.Width / 2));
                centerBounds = _centerContentContainer.Bounds;
                _centerContentContainer.SetValue(Canvas.TopProperty, point.Y - (centerBounds.Height / 2));
            }
        }


        /// <summary>
        /// Resolves and returns center point of connection line, that will be used to show 
        /// CenterContent binded
        /// </summary>
        private static Point ResolveCenterPoint(Point startPoint, Point endPoint)
        {
            // Plain midpoint: start (0,0) and end (100,50) give (50,25).
            return new Point(startPoint.X + ((endPoint.X - startPoint.X) / 2), startPoint.Y + ((endPoint.Y - startPoint.Y) / 2));
        }

        private static void AppendArrowToGeometry(PathGeometry geometry, Point startPoint, Point endPoint)
        {
            var figures = geometry.Figures;
            if (figures != null)
            {
                // Only the two points passed in orient the arrowhead; every builder passes the
                // start of its last segment, or the last control handle, so the head follows the
                // line's final direction.
                ResolveArrowheadPoints(startPoint, endPoint, _arrowLength, _arrowAngle, out var arrowHeadPoints);
                figures.Add(CreateArrowhead(arrowHeadPoints));
            }
        }

        private static PathFigure CreateArrowhead(Point[] points)
        {
            var figure = new PathFigure()
            {
                StartPoint = points.Length != 0 ? points[0] : new Point(),
                IsClosed = true,
                IsFilled = true
            };
            var segments = new PathSegments();
            // One line segment per point, the first included; IsClosed then joins the last point
            // back to the first.
            foreach (var segment in points.Select(point => new LineSegment() { Point = point }))
                segments.Add(segment);
            figure.Segments = segments;
            return figure;
        }

        private static PathGeometry CreateStraightGeometry(Point startPoint, Point endPoint, bool drawArrow, out Point centerPoint)
        {
            var geometry = new PathGeometry()
            {
                Figures = new PathFigures()
                {
                    new PathFigure()
                    {
                        StartPoint = startPoint,
                        IsClosed = false,
                        IsFilled = false,
                        Segments = new PathSegments()
                        {
                            new LineSegment() {Point = endPoint}
                        }
                    }
                }
            };

            // The midpoint is used as the center both here and when the Orto, Rounded or Bezier
            // builders fall back to this method.
            centerPoint = ResolveCenterPoint(startPoint, endPoint);
            if (drawArrow)
                AppendArrowToGeometry(geometry, startPoint, endPoint);
            return geometry;
        }

        private PathGeometry CreateOrtoGeometry(Point startPoint, Point endPoint, bool drawArrow, out Point centerPoint)
        {
            // A horizontal or vertical pair needs no corner, so it is drawn as a straight line.
            if (!AreCollinear(startPoint, endPoint))
            {
                // The corner point is where the first leg turns; it also becomes the center for
                // the content.
                centerPoint = ResolveOrtoCenterPoint(startPoint, endPoint, DrawingDirection);

                var geometry = new PathGeometry()
                {
                    Figures = new PathFigures()
                    {
                        new PathFigure()
                        {
                            StartPoint = startPoint,
                            IsClosed = false,
                            IsFilled = false,
                            Segments = new PathSegments()
                            {
                                new LineSegment() {Point = centerPoint},
                                new LineSegment() {Point = endPoint }
                            }
                        }
                    }
                };
                if (drawArrow)
                    AppendArrowToGeometry(geometry, centerPoint, endPoint);
                return geometry;
            }

            return CreateStraightGeometry(startPoint, endPoint, drawArrow, out centerPoint);
        }

        private PathGeometry CreateRoundedGeometry(Point startPoint, Point endPoint, bool drawArrow, out Point centerPoint)
        {
            // Axis-aligned ends have no corner to round, so this falls back to a straight line.
            if (AreCollinear(startPoint, endPoint))
                return CreateStraightGeometry(startPoint, endPoint, drawArrow, out centerPoint);

            centerPoint = ResolveOrtoCenterPoint(startPoint, endPoint, DrawingDirection);
            // Example: start (0,0), end (100,50), radius 16, horizontal first: corner (100,0),
            // curve from (84,0) to (100,16).
            ResolveRoundedArcPoints(startPoint, endPoint, DrawingDirection, OrtoRadius, out var roundedPoint1, out var roundedPoint2);

            var geometry = new PathGeometry()
            {
                Figures = new PathFigures()
                {
                    new PathFigure()
                    {
                        StartPoint = startPoint,
                        IsClosed = false,
                        IsFilled = false,
                        Segments = new PathSegments()
                        {
                            new LineSegment() {Point = roundedPoint1},
                            new BezierSegment() {Point1 = centerPoint, Point2 = centerPoint, Point3 = roundedPoint2 },
                            new LineSegment() {Point = endPoint }
                        }
                    }
                }
            };
            if (drawArrow)
                AppendArrowToGeometry(geometry, roundedPoint2, endPoint);
            return geometry;
        }


        private PathGeometry CreateBezierGeometry(Point startPoint, Point endPoint, bool drawArrow, out Point centerPoint)
        {
            if (AreCollinear(startPoint, endPoint))
                return CreateStraightGeometry(startPoint, endPoint, drawArrow, out centerPoint);

            // Example: start (0,0), end (100,50), NaN offset: horizontal first gives handles
            // (50,0) and (50,50).
            ResolveBezierHandles(startPoint, endPoint, DrawingDirection, BezierOffset, out var handle1, out var handle2);
            var geometry = new PathGeometry()
            {
                Figures = new PathFigures()
                {
                    new PathFigure()
                    {
                        StartPoint = startPoint,
                        IsClosed = false,
                        IsFilled = false,
                        Segments = new PathSegments()
                        {
                            new BezierSegment() {Point1 = handle1, Point2 = handle2, Point3 = endPoint}
                        }
                    }
                }
            };
            if (drawArrow)
                AppendArrowToGeometry(geometry, handle2, endPoint);
            // The chord midpoint is used as the center, which is generally not a point on the
            // curve itself.
            centerPoint = ResolveCenterPoint(startPoint, endPoint);

            return geometry;
        }

        private static bool AreCollinear(Point startPoint, Point endPoint)
        {
            // True when the points share X or Y within 0.001, that is when the line is vertical or
            // horizontal.
            if (startPoint.X.IsCloseTo(endPoint.X, 0.001))
                return true;
            return startPoint.Y.IsCloseTo(endPoint.Y, 0.001);
        }

        private static ConnectionLineDrawingDirection ResolveDirection(Point startPoint, Point endPoint, ConnectionLineDrawingDirection drawingDirection)
        {
            // An explicit direction is returned unchanged; only Auto is resolved here.
            if (drawingDirection != ConnectionLineDrawingDirection.Auto)
                return drawingDirection;

            // The axis with the larger span is drawn first; equal spans give HorizontalFirst.
            // Example: (0,0) to (30,80) is VerticalFirst.
            return Math.Abs(startPoint.X - endPoint.X) < Math.Abs(startPoint.Y - endPoint.Y)
                ? ConnectionLineDrawingDirection.VerticalFirst
                : ConnectionLineDrawingDirection.HorizontalFirst;
        }

        private static bool AreReversed(Point startPoint, Point endPoint, ConnectionLineDrawingDirection drawingDirection)
        {
            var direction = ResolveDirection(startPoint, endPoint, drawingDirection);
            // Reversed means the first leg runs toward negative X for horizontal-first, or toward
            // negative Y for vertical-first.
            if (direction == ConnectionLineDrawingDirection.HorizontalFirst)
                return endPoint.X < startPoint.X;
            if (direction == ConnectionLineDrawingDirection.VerticalFirst)
                return startPoint.Y > endPoint.Y;
            // Any direction other than the two handled ones is never treated as reversed.
            return false;
        }

        private static Point ResolveOrtoCenterPoint(Point startPoint, Point endPoint, ConnectionLineDrawingDirection drawingDirection)
        {
            var direction = ResolveDirection(startPoint, endPoint, drawingDirection);
            // The corner keeps the start's row when going horizontal first and the start's column
            // when going vertical first.
            if (direction == ConnectionLineDrawingDirection.HorizontalFirst)
                return new Point(endPoint.X, startPoint.Y);
            if (direction == ConnectionLineDrawingDirection.VerticalFirst)
                return new Point(startPoint.X, endPoint.Y);
            // Any direction other than these two yields the origin (0,0).
            return new Point();
        }

        private static void ResolveRoundedArcPoints(Point startPoint, Point endPoint, ConnectionLineDrawingDirection drawingDirection, double orToRadius, out Point roundedPoint1, out Point roundedPoint2)
        {
            roundedPoint1 = new Point();
            roundedPoint2 = new Point();
            var direction = ResolveDirection(startPoint, endPoint, drawingDirection);
            var centerPoint = ResolveOrtoCenterPoint(startPoint, endPoint, direction);
            // Both signs are taken from explicit directions, so each is the true sign of its axis
            // whichever direction is chosen.
            int xSign = AreReversed(startPoint, endPoint, ConnectionLineDrawingDirection.HorizontalFirst) ? -1 : 1;
            int ySign = AreReversed(startPoint, endPoint, ConnectionLineDrawingDirection.VerticalFirst) ? -1 : 1;

            if (direction == ConnectionLineDrawingDirection.HorizontalFirst)
            {
                // The first curve point lies the radius short of the corner on the first leg, and
                // the second lies the radius past the corner on the second leg.
                roundedPoint1 = centerPoint - new Point(orToRadius * xSign, 0);
                roundedPoint2 = centerPoint + new Point(0, orToRadius * ySign);
            }
            else if (direction == ConnectionLineDrawingDirection.VerticalFirst)
            {
                // Vertical first: start (0,50), end (20,0), radius 16: corner (0,0), ySign -1,
                // xSign 1, so the curve runs from (0,16) to (16,0).
                roundedPoint1 = centerPoint - new Point(0, orToRadius * ySign);
                roundedPoint2 = centerPoint + new Point(orToRadius * xSign, 0);
            }
        }

        private static void ResolveBezierHandles(Point startPoint, Point endPoint, ConnectionLineDrawingDirection drawingDirection, double bezierOffset, out Point handle1, out Point handle2)
        {
            handle1 = new Point();
            handle2 = new Point();

            Point offset;
            // NaN asks for derived offsets: half of the absolute span on each axis.
            if (double.IsNaN(bezierOffset))
            {
                var delta = endPoint - startPoint;
                offset = new Point(Math.Abs(delta.X / 2), Math.Abs(delta.Y / 2));
            }
            else
            {
                // A set offset is applied to whichever axis the direction uses.
                offset = new Point(bezierOffset, bezierOffset);
            }

            var direction = ResolveDirection(startPoint, endPoint, drawingDirection);
            if (direction == ConnectionLineDrawingDirection.HorizontalFirst)
            {
                // Handles run along the first axis, outward from the start and back from the end,
                // with the sign turning them around when the end lies to the left.
                int sign = AreReversed(startPoint, endPoint, ConnectionLineDrawingDirection.HorizontalFirst) ? -1 : 1;
                handle1 = new Point(startPoint.X + (offset.X * sign), startPoint.Y);
                handle2 = new Point(endPoint.X - (offset.X * sign), endPoint.Y);
            }
            else if (direction == ConnectionLineDrawingDirection.VerticalFirst)
            {
                // Same rule on the Y axis; the sign is negative when the end lies above the start.
                int sign = AreReversed(startPoint, endPoint, ConnectionLineDrawingDirection.VerticalFirst) ? -1 : 1;
                handle1 = new Point(startPoint.X, startPoint.Y + (offset.Y * sign));
                handle2 = new Point(endPoint.X, endPoint.Y - (offset.Y * sign));
            }
        }
    }
}
