/*
 * Shows a bitmap picture of the control being dragged inside a drag indicator. On attach it looks
 * up the nearest DragIndicator ancestor, renders that indicator's ParentEmitter at its laid-out
 * size and the window's scaling, and sizes itself to match; on detach the image source is dropped.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media.Imaging;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common.NavigliDragDrop
{
    ///<summary>
    /// Displays a rendered snapshot of the dragged DragEmitter inside a drag indicator.
    ///</summary>
    public partial class DragItemSnapshot : Image
    {
        protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnAttachedToVisualTree(e);
            // Without an indicator ancestor or a ParentEmitter nothing is rendered and the image
            // stays empty.
            var emitter = this.FindAncestorOfType<DragIndicator>()?.ParentEmitter;
            if (emitter != null)
            {
                var renderBitmap = RenderItemBitmapSnapshot(emitter, out var bitmapSize);
                // Width and Height come from the emitter's bounds, not the bitmap's pixels, so the
                // snapshot appears at the emitter's on-screen size at any scaling.
                Width = bitmapSize.Width;
                Height = bitmapSize.Height;
                Source = renderBitmap;
            }
        }

        protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e)
        {
            base.OnDetachedFromVisualTree(e);
            Source = null;
        }

        /// <summary>
        /// Renders the item at its laid-out size and the window's scaling.
        /// </summary>
        private static RenderTargetBitmap RenderItemBitmapSnapshot(Visual item, out Size size)
        {
            size = item.Bounds.Size;
            // Falls back to 1.0 when the item is not in a top level.
            var scaling = TopLevel.GetTopLevel(item)?.RenderScaling ?? 1.0;
            // Rounds up and never drops below 1 pixel: bounds of 100.5 by 0 at scaling 1.5 give
            // 151 by 1 pixels.
            var pixelSize = new PixelSize(Math.Max(1, (int)Math.Ceiling(size.Width * scaling)), Math.Max(1, (int)Math.Ceiling(size.Height * scaling)));
            // A DPI of 96 times the scaling keeps the bitmap's logical size equal to the bounds,
            // for example 144 DPI at scaling 1.5.
            var bitmap = new RenderTargetBitmap(pixelSize, new Vector(96 * scaling, 96 * scaling));
            bitmap.Render(item);
            return bitmap;
        }
    }
}
