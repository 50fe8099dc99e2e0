using System.Diagnostics.CodeAnalysis;

namespace Model.Logging;

/// <summary>
/// One screen of the machine; equal only when all four members match.
/// </summary>
public record ScreenInfo : IEquatable<ScreenInfo> {
    public Rectangle Bounds { get; init; }
    public Rectangle WorkingArea { get; init; }
    public double Scaling { get; init; }
    public bool IsPrimary { get; init; }
}
