/*
 * Tests where one visual sits relative to another on screen, using their device-pixel rectangles
 * and a tolerance. Each predicate gets both rectangles from GetVisualPixelRect and compares one
 * edge or centre coordinate of the first visual with one of the other. The comparison is offset by
 * a margin of threshold times the layout scale that ScaleUtils resolves for the first visual. The
 * margin therefore stays the same relative to the scaled layout.
 * VectorBetweenOnScreenRegardlessOfScreenSize returns the raw difference of the centres, with no
 * margin.
 */
using System;
using Avalonia;
using Avalonia.Controls;

namespace TelbeVo.Utils;

public static class LayoutUtils
{
    /// <summary>
    /// Tolerance in layout units; at a layout scale of 2 the default becomes a 10-pixel margin.
    /// </summary>
    public const double DefaultThreshold = 5;
    
    public static bool IsUnderRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's bottom Y is below the other's top Y minus the margin; with the
        // other's top at 100 and a margin of 10, the bottom must be under 90.
        return visual.GetVisualPixelRect().BottomRight.Y < other.GetVisualPixelRect().TopLeft.Y - threshold * layoutScale;
    }
    
    public static bool IsRightOfRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's right edge X is smaller than the other's left edge X minus the
        // margin.
        return visual.GetVisualPixelRect().TopRight.X < other.GetVisualPixelRect().TopLeft.X - threshold * layoutScale;
    }

    public static bool IsLeftOfRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's left edge X exceeds the other's right edge X plus the margin.
        return visual.GetVisualPixelRect().TopLeft.X > other.GetVisualPixelRect().TopRight.X + threshold * layoutScale;
    }
    
    public static bool IsLeftCenterOfRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // Compares the visual's left edge with the other's horizontal centre rather than its edge.
        return visual.GetVisualPixelRect().TopLeft.X > other.GetVisualPixelRect().Center.X + threshold * layoutScale;
    }

    public static PixelRect GetVisualPixelRect(this Visual visual)
    {
        // Maps the local origin and the far corner of Bounds to screen pixels, so the rectangle
        // covers the whole control in screen space.
        var topLeft = visual.PointToScreen(new Point());
        var bottomRight = visual.PointToScreen(new Point(visual.Bounds.Width, visual.Bounds.Height));
        return new(topLeft, bottomRight);
    }
    
    public static bool IsTopOfRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's top Y exceeds the other's bottom Y plus the margin.
        return visual.GetVisualPixelRect().TopLeft.Y > other.GetVisualPixelRect().BottomRight.Y + threshold * layoutScale;
    }

    public static bool IsSameLineCenterRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // A one-sided test: the visual's centre Y must exceed the other's by more than the margin,
        // not merely lie within it.
        return visual.GetVisualPixelRect().Center.Y > other.GetVisualPixelRect().Center.Y + threshold * layoutScale;
    }
    
    public static bool IsSameRowTopCenterRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // Centres within the margin vertically; with a margin of 5, centres at 100 and 104 match
        // and centres at 100 and 105 do not, because the test is strict.
        return Math.Abs(visual.GetVisualPixelRect().Center.Y - other.GetVisualPixelRect().Center.Y) < threshold * layoutScale;
    }
    
    public static bool IsSameColumnTopCenterRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // The same strict band test on the centres' X coordinates.
        return Math.Abs(visual.GetVisualPixelRect().Center.X - other.GetVisualPixelRect().Center.X) < threshold * layoutScale;
    }
    
    public static bool IsAlmostBehindRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's centre X is smaller than the other's centre X minus the margin.
        return visual.GetVisualPixelRect().Center.X < other.GetVisualPixelRect().Center.X + -threshold * layoutScale;
    }

    public static bool IsRightCenterOfRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // Compares the visual's right edge with the other's centre X minus the margin.
        return visual.GetVisualPixelRect().TopRight.X < other.GetVisualPixelRect().Center.X - threshold * layoutScale;
    }

    public static bool IsTopCenterOfRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's top Y exceeds the other's centre Y plus the margin.
        return visual.GetVisualPixelRect().TopLeft.Y > other.GetVisualPixelRect().Center.Y + threshold * layoutScale;
    }
    
    public static bool IsBottomOfRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's bottom Y is smaller than the other's centre Y minus the margin.
        return visual.GetVisualPixelRect().BottomLeft.Y < other.GetVisualPixelRect().Center.Y - threshold * layoutScale;
    }
    
    public static bool IsUnderHalfScreenRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's centre Y is smaller than the other's centre Y minus the margin.
        return visual.GetVisualPixelRect().Center.Y < other.GetVisualPixelRect().Center.Y - threshold * layoutScale;
    }
    
    public static Vector VectorBetweenOnScreenRegardlessOfScreenSize(Visual source, Visual target)
    {
        // Source minus target, so a positive X means the source centre lies at a larger screen X;
        // each rectangle is computed twice.
        var xDifference = source.GetVisualPixelRect().Center.X - target.GetVisualPixelRect().Center.X;
        var yDifference = source.GetVisualPixelRect().Center.Y - target.GetVisualPixelRect().Center.Y;

        return new(xDifference, yDifference);
    }

    public static bool IsLeftInSameLineRegardlessOfScreenSize(Visual visual, Visual other, double threshold = DefaultThreshold)
    {
        var layoutScale = ScaleUtils.ResolveLayoutScaleForControlBasedOnOS(visual);
        // True when the visual's centre X exceeds the other's centre X plus the margin.
        return visual.GetVisualPixelRect().Center.X > other.GetVisualPixelRect().Center.X + threshold * layoutScale;
    }
}
