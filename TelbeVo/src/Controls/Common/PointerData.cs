using Avalonia.Input;
using System;

using Avalonia;

namespace TelbeVo.Controls.Common
{
    /// <summary>
    /// A readonly struct describing pointer event data.
    /// </summary>
    /// <param name="Point">The pointer point relative to a visual.</param>
    /// <param name="KeyModifiers">The pointer's <see cref="Avalonia.Input.KeyModifiers"/>.</param>
    public readonly record struct PointerData(Point? Point, KeyModifiers KeyModifiers)
    {
        /// <summary>
        /// Gets the pointer point relative to a visual.
        /// </summary>
        public Point? Point { get; init; } = Point;

        /// <summary>
        /// Gets the pointer's <see cref="KeyModifiers"/>.
        /// </summary>
        public KeyModifiers KeyModifiers { get; init; } = KeyModifiers;

        /// <summary>
        /// Gets whether <see cref="KeyModifiers"/> contains <see cref="KeyModifiers.Control"/>
        /// or <see cref="KeyModifiers.Meta"/> on OS X.
        /// </summary>
        public bool HasControlOrCommandModifier => KeyModifiers.HasFlag(OperatingSystem.IsMacOS()
            ? KeyModifiers.Meta : KeyModifiers.Control);

        /// <summary>
        /// Gets whether <see cref="KeyModifiers"/> contains <see cref="KeyModifiers.Shift"/>.
        /// </summary>
        public bool HasShiftModifier => KeyModifiers.HasFlag(KeyModifiers.Shift);
    }
}
