/*
 * Offsets popups from their placement target using theme resources, and works out which side of
 * the target an opened popup actually landed on. The three ApplyOffsets overloads chain down to
 * the full one, filling in the cached default offsets and then the default shadow margin. That
 * overload shifts the popup by the shadow margin, then by the main and side offsets.
 * ResolveActualPlacement compares screen positions of the popup child and its target.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using System;

namespace TelbeVo.Utils
{
    public static partial class PopupUtils
    {
        /// <summary>
        /// Each Lazy reads its resource from App.Current once, on first access, so the application
        /// and its resources must exist by then; later resource changes are not seen. A null result
        /// becomes 0.
        /// </summary>
        private static readonly Lazy<double> _defaultShadowMargin = new Lazy<double>(() =>
            (double?)Avalonia.Controls.ResourceNodeExtensions.FindResource(App.Current, "DefaultFlyoutShadowMargin") ?? 0);

        private static readonly Lazy<double> _defaultFlyoutMainOffset = new Lazy<double>(() =>
            (double?)Avalonia.Controls.ResourceNodeExtensions.FindResource(App.Current, "DefaultFlyoutMainOffset") ?? 0);

        private static readonly Lazy<double> _defaultFlyoutSideOffset = new Lazy<double>(() =>
            (double?)Avalonia.Controls.ResourceNodeExtensions.FindResource(App.Current, "DefaultFlyoutSideOffset") ?? 0);

        /// <summary>
        /// Pairs the main and side offsets; reading it forces both of their Lazy values.
        /// </summary>
        private static readonly Lazy<PopupOffsetData> _defaultFlyoutOffsets = new Lazy<PopupOffsetData>(() =>
            new PopupOffsetData(_defaultFlyoutMainOffset.Value, _defaultFlyoutSideOffset.Value));

        public static double DefaultShadowMargin => _defaultShadowMargin.Value;
        private static double DefaultMainOffset => _defaultFlyoutMainOffset.Value;
        private static double DefaultSideOffset => _defaultFlyoutSideOffset.Value;
        public static PopupOffsetData DefaultOffsets => _defaultFlyoutOffsets.Value;
        /// <summary>
        /// Builds a new zero pair on each read.
        /// </summary>
        public static PopupOffsetData ZeroOffsets => new(0d, 0d);

        /// <summary>
        /// Applies the placement offsets and updates the popup positioning, if necessary
        /// </summary>
        public static void ApplyOffsets(this Popup popup, PlacementMode placement)
        {
            // Each call adds to the popup's current offsets, so calling it twice on the same popup
            // shifts it twice.
            popup.ApplyOffsets(placement, DefaultOffsets);
        }

        /// <summary>
        /// Applies the placement offsets and updates the popup positioning, if necessary
        /// </summary>
        public static void ApplyOffsets(this Popup popup, PlacementMode placement, PopupOffsetData data)
        {
            popup.ApplyOffsets(placement, data, DefaultShadowMargin);
        }

        /// <summary>
        /// Applies the placement offsets and updates the popup positioning, if necessary
        /// </summary>
        public static void ApplyOffsets(this Popup popup, PlacementMode placement, PopupOffsetData data, double shadowMargin)
        {
            (Vector MainAxis, bool IsSideAdjusted) adjustments = placement switch
            {
                PlacementMode.Bottom => (new Vector(0d, -1d), true),
                PlacementMode.Top => (new Vector(0d, 1d), true),
                PlacementMode.Right => (new Vector(-1d, 0d), false),
                PlacementMode.Left => (new Vector(1d, 0d), false),
                PlacementMode.BottomEdgeAlignedLeft => (new Vector(-1d, -1d), true),
                PlacementMode.BottomEdgeAlignedRight => (new Vector(1d, -1d), true),
                PlacementMode.TopEdgeAlignedLeft => (new Vector(-1d, 1d), true),
                PlacementMode.TopEdgeAlignedRight => (new Vector(1d, 1d), true),
                PlacementMode.LeftEdgeAlignedTop => (new Vector(1d, -1d), false),
                PlacementMode.LeftEdgeAlignedBottom => (new Vector(1d, 1d), false),
                PlacementMode.RightEdgeAlignedTop => (new Vector(-1d, -1d), false),
                PlacementMode.RightEdgeAlignedBottom => (new Vector(-1d, 1d), false),
                _ => (Vector.Zero, false)
            };
            // Direction holds the sign of the shift on each axis; sideAdjusted is true for the Top
            // and Bottom families. Unmatched placements get a zero vector, so nothing moves.
            var (direction, sideAdjusted) = adjustments;
            // The shadow margin moves against the placement side, e.g. Bottom with margin 8 adds
            // -8 to VerticalOffset.
            popup.HorizontalOffset += shadowMargin * direction.X;
            popup.VerticalOffset += shadowMargin * direction.Y;

            // Only the main and side offsets are skipped here; the shadow shift above has already
            // been applied.
            if (data.MainOffset == 0 && data.SideOffset == 0)
                return;

            // For Top and Bottom, the main offset goes on the vertical axis and the side offset on
            // the horizontal axis; for Left and Right they swap. Example: Bottom (0,-1) with main
            // 4 and side 2 gives vertical 4*-1*-1 = +4 and horizontal 0, so with margin 8 the net
            // vertical change is -4.
            var horizontalSign = sideAdjusted ? 1d : -1d;
            var horizontalOffset = sideAdjusted ? data.SideOffset : data.MainOffset;
            var verticalSign = sideAdjusted ? -1d : 1d;
            var verticalOffset = sideAdjusted ? data.MainOffset : data.SideOffset;

            // Example: RightEdgeAlignedTop (-1,-1) with main 4 and side 2 gives horizontal 4*-1*-1
            // = +4 and vertical 2*-1*1 = -2.
            popup.HorizontalOffset += horizontalOffset * direction.X * horizontalSign;
            popup.VerticalOffset += verticalOffset * direction.Y * verticalSign;
        }

        /// <summary>
        /// Determines the placement the popup actually ended up with
        /// </summary>
        public static PlacementMode ResolveActualPlacement(this Popup popup)
        {
            return ResolveActualPlacement(popup, DefaultShadowMargin);
        }

        /// <summary>
        /// The requested placement, flipped to the other side of the target when the opened popup
        /// (less its shadow margin) lies there because the screen had no room.
        /// </summary>
        public static PlacementMode ResolveActualPlacement(this Popup popup, double shadowMargin)
        {
            // If the child or target is not a Visual or not attached to a TopLevel, the requested
            // placement is returned unchanged.
            var placement = popup.Placement;
            if (popup.Child is not Visual child || popup.PlacementTarget is not Visual target
                || TopLevel.GetTopLevel(child) == null || TopLevel.GetTopLevel(target) == null)
                return placement;

            var childOrigin = child.PointToScreen(default);
            var targetOrigin = target.PointToScreen(default);

            // Pixel positions are divided by the target's render scaling, falling back to 1, to
            // get device-independent units. Adding the shadow margin to the child's edges skips
            // the transparent shadow area.
            var scaling = TopLevel.GetTopLevel(target)?.RenderScaling ?? 1d;
            var childTop = childOrigin.Y / scaling + shadowMargin;
            var childLeft = childOrigin.X / scaling + shadowMargin;
            var targetTop = targetOrigin.Y / scaling;
            var targetLeft = targetOrigin.X / scaling;
            // Example: target at 200 px and child at 40 px with scaling 2 and margin 8 gives 28 <
            // 100, so the child is above.
            var isAbove = childTop < targetTop;
            var isLeft = childLeft < targetLeft;

            // Only the side along the placement axis is resolved; the edge alignment is kept.
            // Other modes pass through.
            return placement switch
            {
                PlacementMode.Bottom or PlacementMode.Top => isAbove ? PlacementMode.Top : PlacementMode.Bottom,
                PlacementMode.BottomEdgeAlignedLeft or PlacementMode.TopEdgeAlignedLeft =>
                    isAbove ? PlacementMode.TopEdgeAlignedLeft : PlacementMode.BottomEdgeAlignedLeft,
                PlacementMode.BottomEdgeAlignedRight or PlacementMode.TopEdgeAlignedRight =>
                    isAbove ? PlacementMode.TopEdgeAlignedRight : PlacementMode.BottomEdgeAlignedRight,
                PlacementMode.Left or PlacementMode.Right => isLeft ? PlacementMode.Left : PlacementMode.Right,
                PlacementMode.LeftEdgeAlignedTop or PlacementMode.RightEdgeAlignedTop =>
                    isLeft ? PlacementMode.LeftEdgeAlignedTop : PlacementMode.RightEdgeAlignedTop,
                PlacementMode.LeftEdgeAlignedBottom or PlacementMode.RightEdgeAlignedBottom =>
                    isLeft ? PlacementMode.LeftEdgeAlignedBottom : PlacementMode.RightEdgeAlignedBottom,
                _ => placement
            };
        }
    }
}
