using Avalonia.Input;

using Avalonia;
using Avalonia.VisualTree;

namespace TelbeVo.Controls.Common
{
    /// <summary>
    /// Extension methods for <see cref="PointerData"/>.
    /// </summary>
    public static class PointerDataExtensions
    {
        /// <summary>
        /// Gets an updated <see cref="PointerData"/> for a pointer event relative to a specified visual.
        /// </summary>
        /// <param name="pointerData">The previous <see cref="PointerData"/>.</param>
        /// <param name="e">The pointer event.</param>
        /// <param name="relativeTo">The visual to which the point data should be transformed.</param>
        public static PointerData For(this PointerData pointerData, PointerEventArgs e, Visual? relativeTo) =>
            new(e.GetPosition(relativeTo), e.KeyModifiers);

        /// <summary>
        /// Gets whether a <see cref="PointerData"/> is inside a rectangle.
        /// </summary>
        /// <param name="pointerData">The pointer data.</param>
        /// <param name="rect">The rectangle.</param>
        public static bool HasAnySupportedModifier(this PointerData pointerData) =>
            pointerData.HasControlOrCommandModifier || pointerData.HasShiftModifier;

        public static bool IsInRect(this PointerData pointerData, Rect rect) =>
            pointerData.Point.HasValue && rect.Contains(pointerData.Point.Value);
    }
}
