/*
 * Draws a decorator whose outline is a rectangle with optionally rounded corners and, on any of
 * its four sides, a centred triangle pointing outward (tooth) or inward (void). The shape is
 * filled with Background and stroked with a pen bound to BorderBrush and BorderThickness. Render
 * rebuilds the outline on every pass: CreateGeo walks the edges clockwise from the top-left,
 * alternating DrawCorner and DrawTriangle on one StreamGeometryContext. Signed per-side triangle
 * heights and per-corner radii are computed on first read and cached in nullable fields, which
 * OnPropertyChanged clears when the properties it checks change. Measure and arrange place the
 * single child inside Padding, grown by the absolute triangle heights and optionally by the border
 * thickness.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using System;
using System.Collections.Immutable;

namespace TelbeVo.Controls.Common
{
    public class NavigliBox : Decorator
    {
        /// <summary>
        /// Identifies one edge of the outline; GetThicknessOf maps each value to the matching
        /// Thickness component.
        /// </summary>
        private enum PathSide
        {
            Left,
            Top,
            Right,
            Bottom
        }

        /// <summary>
        /// Identifies one corner; GetRadiusOf maps it to a CornerRadius component and
        /// GetAdjacentSides to the two edges meeting there.
        /// </summary>
        private enum PathCorner
        {
            TopLeft,
            TopRight,
            BottomRight,
            BottomLeft
        }

        /// <summary>
        /// Created on the first read of BorderPen, which happens in Render; CreatePen yields null
        /// when there is no border, and DrawGeometry then receives a null pen.
        /// </summary>
        private readonly Lazy<Pen> _borderPen;
        /// <summary>
        /// These defaults are applied to all four sides through uniform Thickness values in the
        /// static constructor.
        /// </summary>
        private const double _defaultToothHeight = 10.0;
        private const double _defaultToothWidth = 22.0;

        public static readonly StyledProperty<IBrush> BackgroundProperty;
        public static readonly StyledProperty<IBrush> BorderBrushProperty;
        public static readonly StyledProperty<double> BorderThicknessProperty;
        public static readonly StyledProperty<bool> IsPaddingToBorderProperty;
        public static readonly StyledProperty<CornerRadius> CornerRadiusProperty;
        public static readonly StyledProperty<CornerRadius> CornerRadiusWithOutlineFeaturesProperty;
        public static readonly StyledProperty<NavigliBoxOutlineFeature> OutlineFeaturesProperty;
        public static readonly StyledProperty<Thickness> OutlineFeaturesWidthProperty;
        public static readonly StyledProperty<Thickness> OutlineFeaturesHeightProperty;
        public static readonly StyledProperty<bool> IsPaddingToOutlineFeaturesProperty;

        /// <summary>
        /// Cached signed per-side triangle heights and per-corner radii; null marks them stale, and
        /// the ActiveToothHeight and ActiveCornerRadius getters recompute them on the next read.
        /// </summary>
        private Thickness? _activeToothHeight = null;
        private CornerRadius? _activeCornerRadius = null;

        /// <summary>
        /// Reused container for the single geometry that Render draws; its child is replaced on
        /// every render.
        /// </summary>
        private readonly GeometryGroup _geos = new();

        static NavigliBox()
        {
            BackgroundProperty = AvaloniaProperty.Register<NavigliBox, IBrush>(nameof(Background));
            BorderBrushProperty = AvaloniaProperty.Register<NavigliBox, IBrush>(nameof(BorderBrush));
            BorderThicknessProperty = AvaloniaProperty.Register<NavigliBox, double>(nameof(BorderThickness), 1.0);
            IsPaddingToBorderProperty = AvaloniaProperty.Register<NavigliBox, bool>(nameof(IsPaddingToBorder), false);
            // Shares the same property object as Border.CornerRadius instead of registering a new
            // one.
            CornerRadiusProperty = Border.CornerRadiusProperty.AddOwner<NavigliBox>();
            CornerRadiusWithOutlineFeaturesProperty = AvaloniaProperty.Register<NavigliBox, CornerRadius>("CornerRadiusWithOutlineFeatures");
            OutlineFeaturesProperty = AvaloniaProperty.Register<NavigliBox, NavigliBoxOutlineFeature>(nameof(OutlineFeatures), NavigliBoxOutlineFeature.None);
            OutlineFeaturesWidthProperty = AvaloniaProperty.Register<NavigliBox, Thickness>(nameof(OutlineFeaturesWidth), new Thickness(_defaultToothWidth));
            OutlineFeaturesHeightProperty = AvaloniaProperty.Register<NavigliBox, Thickness>(nameof(OutlineFeaturesHeight), new Thickness(_defaultToothHeight));
            IsPaddingToOutlineFeaturesProperty = AvaloniaProperty.Register<NavigliBox, bool>(nameof(IsPaddingToOutlineFeatures), true);
            
            // OutlineFeaturesWidth appears only here because CalculateEffectivePadding uses
            // heights only, while IsPaddingToBorder changes layout but not the drawn shape.
            AffectsRender<NavigliBox>(OutlineFeaturesProperty, IsPaddingToOutlineFeaturesProperty, OutlineFeaturesHeightProperty, OutlineFeaturesWidthProperty, BackgroundProperty, CornerRadiusProperty, CornerRadiusWithOutlineFeaturesProperty, BorderBrushProperty, BorderThicknessProperty);
            AffectsArrange<NavigliBox>(OutlineFeaturesProperty, IsPaddingToOutlineFeaturesProperty, OutlineFeaturesHeightProperty, BorderBrushProperty, BorderThicknessProperty, IsPaddingToBorderProperty);
            AffectsMeasure<NavigliBox>(OutlineFeaturesProperty, IsPaddingToOutlineFeaturesProperty, OutlineFeaturesHeightProperty, BorderBrushProperty, BorderThicknessProperty, IsPaddingToBorderProperty);
        }

        public NavigliBox()
        {
            _borderPen = new Lazy<Pen>(CreatePen);
        }

        public IBrush Background
        {
            get => GetValue(BackgroundProperty);
            set => SetValue(BackgroundProperty, value);
        }

        /// <summary>
        /// See Border.BorderBrush
        /// </summary>
        public IBrush BorderBrush
        {
            get => GetValue(BorderBrushProperty);
            set => SetValue(BorderBrushProperty, value);
        }

        /// <summary>
        /// See Border.BorderThickness
        /// </summary>
        public double BorderThickness
        {
            get => GetValue(BorderThicknessProperty);
            set => SetValue(BorderThicknessProperty, value);
        }

        /// <summary>
        /// When true and a border exists, CalculateEffectivePadding adds BorderThickness on every
        /// side.
        /// </summary>
        public bool IsPaddingToBorder
        {
            get => GetValue(IsPaddingToBorderProperty);
            set => SetValue(IsPaddingToBorderProperty, value);
        }

        /// <summary>
        /// See Border.CornerRadius
        /// </summary>
        public CornerRadius CornerRadius
        {
            get => GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// Corner radius used for corners adjacent to a side with outline features.
        /// </summary>
        public CornerRadius CornerRadiusWithOutlineFeatures
        {
            get => GetValue(CornerRadiusWithOutlineFeaturesProperty);
            set => SetValue(CornerRadiusWithOutlineFeaturesProperty, value);
        }

        /// <summary>
        /// Add NavigliBox outline features.
        /// </summary>
        public NavigliBoxOutlineFeature OutlineFeatures
        {
            get => GetValue(OutlineFeaturesProperty);
            set => SetValue(OutlineFeaturesProperty, value);
        }

        /// <summary>
        /// Set width of individual tooth. Width is horizontal size, doesn't matter which side its applied to.
        /// </summary>
        public Thickness OutlineFeaturesWidth
        {
            get => GetValue(OutlineFeaturesWidthProperty);
            set => SetValue(OutlineFeaturesWidthProperty, value);
        }

        /// <summary>
        /// Set height of individual tooth. Height is vertical size, doesn't matter which side its applied to.
        /// </summary>
        public Thickness OutlineFeaturesHeight
        {
            get => GetValue(OutlineFeaturesHeightProperty);
            set => SetValue(OutlineFeaturesHeightProperty, value);
        }

        /// <summary>
        /// Automatically add outline features length to Padding of the NavigliBox with respect to the missing outline features.
        /// </summary>
        public bool IsPaddingToOutlineFeatures
        {
            get => GetValue(IsPaddingToOutlineFeaturesProperty);
            set => SetValue(IsPaddingToOutlineFeaturesProperty, value);
        }

        /// <summary>
        /// A border counts only when a brush is set and the thickness is positive; both the pen and
        /// the border padding depend on this.
        /// </summary>
        private bool HasBorder() => BorderBrush != null && BorderThickness > 0.0;

        private Pen BorderPen => _borderPen.Value;

        public override void Render(DrawingContext ctx)
        {
            base.Render(ctx);

            // Clearing first keeps exactly one geometry in the group, rebuilt from the current
            // Bounds each time.
            _geos.Children.Clear();
            _geos.Children.Add(CreateGeo());

            ctx.DrawGeometry(Background, BorderPen, _geos);
        }

        private Pen? CreatePen()
        {
            if (!HasBorder()) return null;
            // Binding the pen's brush and thickness to this control's properties lets later
            // changes to them reach the existing pen; the miter join keeps triangle apexes and
            // square corners sharp.
            return new Pen
            {
                [!Pen.BrushProperty] = this[!BorderBrushProperty],
                [!Pen.ThicknessProperty] = this[!BorderThicknessProperty],
                LineJoin = PenLineJoin.Miter
            };
        }

        protected override Size MeasureOverride(Size availableSize)
        {
            // The child is measured inside the effective padding; ArrangeOverride uses the same
            // padding so both passes agree.
            return LayoutHelper.MeasureChild(Child, availableSize, CalculateEffectivePadding());
        }

        /// <summary>
        /// Receives the final size despite the parameter name and arranges the child with the
        /// padding used in measure.
        /// </summary>
        protected override Size ArrangeOverride(Size availableSize)
        {
            return LayoutHelper.ArrangeChild(Child, availableSize, CalculateEffectivePadding());
        }

        /// <summary>
        /// Starts from Padding and adds the absolute triangle height on each side, so a void
        /// reserves as much space as a tooth, then the full border thickness on all sides. Example:
        /// Padding 4, a top tooth of height 10 and border 2 with IsPaddingToBorder give top 4 + 10
        /// + 2 = 16 and the other sides 4 + 0 + 2 = 6.
        /// </summary>
        protected Thickness CalculateEffectivePadding()
        {
            var result = Padding;

            if (IsPaddingToOutlineFeatures)
            {
                result += AbsThickness(ActiveToothHeight);
            }

            if (IsPaddingToBorder && HasBorder()) result += new Thickness(BorderThickness);

            return result;
        }

        /// <summary>
        /// Recomputed only after invalidation; padding, corner-radius choice and triangle drawing
        /// all read this cached value.
        /// </summary>
        protected Thickness ActiveToothHeight => _activeToothHeight ??= CalculateActiveToothHeight();

        /// <summary>
        /// Each component is the signed result of EffectiveToothHeight for that side: positive for
        /// a tooth, negative for a void, zero for none.
        /// </summary>
        protected Thickness CalculateActiveToothHeight()
        {
            return new Thickness(
                EffectiveToothHeight(PathSide.Left),
                EffectiveToothHeight(PathSide.Top),
                EffectiveToothHeight(PathSide.Right),
                EffectiveToothHeight(PathSide.Bottom));
        }

        /// <summary>
        /// Reads the side's component of OutlineFeaturesHeight; if both the tooth and the void flag
        /// are set, the tooth wins because it is tested first. Example: height 10 with only TopVoid
        /// gives -10 for the top.
        /// </summary>
        private double EffectiveToothHeight(PathSide side)
        {
            var height = GetThicknessOf(OutlineFeaturesHeight, side);
            var (tooth, notch) = GetFeatureEnumsForSide(side);

            if (HasOutlineFeature(tooth))
                return height;

            if (HasOutlineFeature(notch))
                return -height;

            return 0.0;
        }

        /// <summary>
        /// Masks OutlineFeatures with the given value and reports whether anything other than None
        /// remains.
        /// </summary>
        protected bool HasOutlineFeature(NavigliBoxOutlineFeature feature)
        {
            return (OutlineFeatures & feature) != NavigliBoxOutlineFeature.None;
        }

        /// <summary>
        /// Depends on ActiveToothHeight, so reading it may also fill that cache.
        /// </summary>
        protected CornerRadius ActiveCornerRadius => _activeCornerRadius ??= CalculateActiveCornerRadius();

        protected CornerRadius CalculateActiveCornerRadius()
        {
            return new CornerRadius(
                EffectiveCornerRadius(PathCorner.TopLeft),
                EffectiveCornerRadius(PathCorner.TopRight),
                EffectiveCornerRadius(PathCorner.BottomRight),
                EffectiveCornerRadius(PathCorner.BottomLeft));
        }

        /// <summary>
        /// A corner uses CornerRadius only when neither adjacent side has a triangle; otherwise it
        /// takes the same corner of CornerRadiusWithOutlineFeatures. Example: with only a top
        /// tooth, TopLeft and TopRight take the outline-feature radius while BottomLeft and
        /// BottomRight keep CornerRadius.
        /// </summary>
        private double EffectiveCornerRadius(PathCorner corner)
        {
            var (sideA, sideB) = GetAdjacentSides(corner);
            var activeToothheightForAdjacentSideA = GetThicknessOf(ActiveToothHeight, sideA);
            var activeToothheightForAdjacentSideB = GetThicknessOf(ActiveToothHeight, sideB);

            if (activeToothheightForAdjacentSideA.Equals(0.0) && activeToothheightForAdjacentSideB.Equals(0.0))
                return GetRadiusOf(CornerRadius, corner);

            return GetRadiusOf(CornerRadiusWithOutlineFeatures, corner);
        }

        protected Geometry CreateGeo()
        {
            var rect = new Rect(0.0, 0.0, Bounds.Width, Bounds.Height);
            // Pulling the path in by half the border thickness keeps a stroke centred on it within
            // the bounds along straight edges; a 2-wide border on a 100x50 control traces a
            // rectangle from (1,1) to (99,49).
            var borderRect = rect.Deflate(BorderThickness / 2.0);

            var streamGeometry = new StreamGeometry();
            using var context = streamGeometry.Open();

            // The figure starts on the left edge just below the top-left rounding, or at the
            // corner itself when it is square, so DrawCorner for TopLeft can begin its curve from
            // there.
            var radius = ActiveCornerRadius.TopLeft;
            if (radius > 0.0)
                context.BeginFigure(new Point(borderRect.Left, borderRect.Top + radius), true);
            else
                context.BeginFigure(borderRect.TopLeft, true);

            // Clockwise walk: each corner ends where the next side begins, and the left side's
            // triangle comes last because EndFigure closes the path back to the start point.
            DrawCorner(borderRect, context, PathCorner.TopLeft);
            DrawTriangle(borderRect, context, PathSide.Top);
            DrawCorner(borderRect, context, PathCorner.TopRight);
            DrawTriangle(borderRect, context, PathSide.Right);
            DrawCorner(borderRect, context, PathCorner.BottomRight);
            DrawTriangle(borderRect, context, PathSide.Bottom);
            DrawCorner(borderRect, context, PathCorner.BottomLeft);
            DrawTriangle(borderRect, context, PathSide.Left);

            context.EndFigure(true);

            return streamGeometry;
        }

        /// <summary>
        /// Without a radius the path goes straight to the corner point; TopLeft has no case because
        /// the figure already starts there. With a radius, a line runs to the point that distance
        /// before the corner, then a quadratic Bezier with its control point on the rectangle
        /// corner ends the same distance past it. Example: right 100, top 0, radius 10 gives a line
        /// to (90,0), control (100,0) and end (100,10).
        /// </summary>
        private void DrawCorner(Rect rect, StreamGeometryContext context, PathCorner corner)
        {
            var radius = GetRadiusOf(ActiveCornerRadius, corner);

            if (radius <= 0.0)
            {
                switch (corner)
                {
                    case PathCorner.TopRight:
                        context.LineTo(rect.TopRight);
                        break;
                    case PathCorner.BottomRight:
                        context.LineTo(rect.BottomRight);
                        break;
                    case PathCorner.BottomLeft:
                        context.LineTo(rect.BottomLeft);
                        break;
                }
                return;
            }

            var point = new MutablePoint();

            switch (corner)
            {
                case PathCorner.TopLeft:
                    // Arguments are evaluated left to right, so the control point is set first and
                    // By offsets the end point from it; swapping them would move the curve.
                    context.QuadraticBezierTo(point.To(rect.Left, rect.Top), point.By(radius, 0.0));
                    break;
                case PathCorner.TopRight:
                    context.LineTo(point.To(rect.Right - radius, rect.Top));
                    context.QuadraticBezierTo(point.ToX(rect.Right), point.By(0.0, radius));
                    break;
                case PathCorner.BottomRight:
                    context.LineTo(point.To(rect.Right, rect.Bottom - radius));
                    context.QuadraticBezierTo(point.ToY(rect.Bottom), point.By(-radius, 0.0));
                    break;
                case PathCorner.BottomLeft:
                    context.LineTo(point.To(rect.Left + radius, rect.Bottom));
                    context.QuadraticBezierTo(point.ToX(rect.Left), point.By(0.0, -radius));
                    break;
            }
        }

        /// <summary>
        /// A zero height leaves the side to the next corner's straight segment. The base is centred
        /// on the side, and a positive height puts the apex outside the edge while a negative one
        /// puts it inside. Example: a top side centred at x 100 with width 22 and height 10 gives
        /// points (89, top), (100, top - 10) and (111, top).
        /// </summary>
        private void DrawTriangle(Rect rect, StreamGeometryContext context, PathSide side)
        {
            var toothHeight = GetThicknessOf(ActiveToothHeight, side);
            if (toothHeight.Equals(0.0))
                return;

            var point = new MutablePoint();
            var halfWidth = 0.5;

            switch (side)
            {
                case PathSide.Left:
                    // For the left and right sides the tooth width runs along the vertical edge
                    // and is checked against the rectangle's height.
                    halfWidth *= ToothSize(OutlineFeaturesWidth.Left, rect.Height);
                    // A width of zero, or one not smaller than the side, yields a single line to
                    // the apex, so the triangle's base spans the whole stretch between the
                    // neighbouring corners.
                    if (halfWidth <= 0.0)
                    {
                        context.LineTo(point.To(rect.Left - toothHeight, rect.Center.Y));
                    }
                    else
                    {
                        context.LineTo(point.To(rect.Left, rect.Center.Y + halfWidth));
                        context.LineTo(point.By(-toothHeight, -halfWidth));
                        context.LineTo(point.By(toothHeight, -halfWidth));
                    }
                    break;
                case PathSide.Top:
                    halfWidth *= ToothSize(OutlineFeaturesWidth.Top, rect.Width);
                    if (halfWidth <= 0.0)
                    {
                        context.LineTo(point.To(rect.Center.X, rect.Top - toothHeight));
                    }
                    else
                    {
                        context.LineTo(point.To(rect.Center.X - halfWidth, rect.Top));
                        context.LineTo(point.By(halfWidth, -toothHeight));
                        context.LineTo(point.By(halfWidth, toothHeight));
                    }
                    break;
                case PathSide.Right:
                    halfWidth *= ToothSize(OutlineFeaturesWidth.Right, rect.Height);
                    if (halfWidth <= 0.0)
                    {
                        context.LineTo(point.To(rect.Right + toothHeight, rect.Center.Y));
                    }
                    else
                    {
                        context.LineTo(point.To(rect.Right, rect.Center.Y - halfWidth));
                        context.LineTo(point.By(toothHeight, halfWidth));
                        context.LineTo(point.By(-toothHeight, halfWidth));
                    }
                    break;
                case PathSide.Bottom:
                    halfWidth *= ToothSize(OutlineFeaturesWidth.Bottom, rect.Width);
                    if (halfWidth <= 0.0)
                    {
                        context.LineTo(point.To(rect.Center.X, rect.Bottom + toothHeight));
                    }
                    else
                    {
                        context.LineTo(point.To(rect.Center.X + halfWidth, rect.Bottom));
                        context.LineTo(point.By(-halfWidth, toothHeight));
                        context.LineTo(point.By(-halfWidth, -toothHeight));
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns the tooth width only when it is positive and shorter than the side; otherwise it
        /// returns 0, which DrawTriangle treats as a triangle spanning the side. Example: width 22
        /// on a side of 20 returns 0.
        /// </summary>
        private static double ToothSize(double toothWidth, double length)
        {
            if (toothWidth <= 0.0)
                return 0.0;
            if (toothWidth < length)
                return toothWidth;
            return 0.0;
        }

        /// <summary>
        /// Pairs follow the clockwise drawing order of CreateGeo; EffectiveCornerRadius only checks
        /// whether either side has a non-zero height.
        /// </summary>
        private static (PathSide, PathSide) GetAdjacentSides(PathCorner corner) => corner switch
        {
            PathCorner.TopRight => (PathSide.Top, PathSide.Right),
            PathCorner.BottomRight => (PathSide.Right, PathSide.Bottom),
            PathCorner.BottomLeft => (PathSide.Bottom, PathSide.Left),
            PathCorner.TopLeft => (PathSide.Left, PathSide.Top),
            _ => throw new ArgumentException($"invalid value: {corner}")
        };

        /// <summary>
        /// Returns the side's tooth flag first and its void flag second; EffectiveToothHeight
        /// relies on this order for precedence.
        /// </summary>
        private static (NavigliBoxOutlineFeature, NavigliBoxOutlineFeature) GetFeatureEnumsForSide(PathSide side) => side switch
        {
            PathSide.Left => (NavigliBoxOutlineFeature.LeftTooth, NavigliBoxOutlineFeature.LeftVoid),
            PathSide.Top => (NavigliBoxOutlineFeature.TopTooth, NavigliBoxOutlineFeature.TopVoid),
            PathSide.Right => (NavigliBoxOutlineFeature.RightTooth, NavigliBoxOutlineFeature.RightVoid),
            PathSide.Bottom => (NavigliBoxOutlineFeature.BottomTooth, NavigliBoxOutlineFeature.BottomVoid),
            _ => throw new ArgumentException($"invalid value: {side}")
        };

        /// <summary>
        /// Tracks the path's current point so each segment can be given in absolute (To, ToX, ToY)
        /// or relative (By) terms; every call stores the new point and returns it. As a struct held
        /// in a local, its state lasts for one DrawCorner or DrawTriangle call.
        /// </summary>
        private struct MutablePoint
        {
            private Point _value;

            public Point To(double x, double y)
            {
                _value = new Point(x, y);
                return _value;
            }

            public Point ToX(double x)
            {
                _value = new Point(x, _value.Y);
                return _value;
            }

            public Point ToY(double y)
            {
                _value = new Point(_value.X, y);
                return _value;
            }

            public Point By(double dx, double dy)
            {
                _value = new Point(_value.X + dx, _value.Y + dy);
                return _value;
            }
        }

        /// <summary>
        /// Clears the cached heights and radii so the next read recomputes them; OutlineFeatures
        /// clears both because it decides which sides have triangles and therefore which radius
        /// each corner uses.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == OutlineFeaturesHeightProperty ||
                change.Property == OutlineFeaturesProperty)
            {
                _activeToothHeight = null;
            }

            if (change.Property == CornerRadiusProperty ||
                change.Property == CornerRadiusWithOutlineFeaturesProperty ||
                change.Property == OutlineFeaturesProperty)
            {
                _activeCornerRadius = null;
            }
        }

        /// <summary>
        /// Maps a corner to its CornerRadius component; any value outside the four corners gives 0.
        /// </summary>
        private static double GetRadiusOf(CornerRadius _cornerRadius, PathCorner corner) => corner switch
        {
            PathCorner.TopLeft => _cornerRadius.TopLeft,
            PathCorner.TopRight => _cornerRadius.TopRight,
            PathCorner.BottomRight => _cornerRadius.BottomRight,
            PathCorner.BottomLeft => _cornerRadius.BottomLeft,
            _ => 0.0
        };

        /// <summary>
        /// Maps a side to its Thickness component; any value outside the four sides gives 0.
        /// </summary>
        private static double GetThicknessOf(Thickness _thickness, PathSide side) => side switch
        {
            PathSide.Left => _thickness.Left,
            PathSide.Top => _thickness.Top,
            PathSide.Right => _thickness.Right,
            PathSide.Bottom => _thickness.Bottom,
            _ => 0.0
        };

        /// <summary>
        /// Takes the absolute value per side, so voids with negative heights still add positive
        /// padding.
        /// </summary>
        private static Thickness AbsThickness(Thickness _thickness) => new Thickness(Math.Abs(_thickness.Left), Math.Abs(_thickness.Top), Math.Abs(_thickness.Right), Math.Abs(_thickness.Bottom));
    }
}
