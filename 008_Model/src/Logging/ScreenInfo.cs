using System.Diagnostics.CodeAnalysis;

namespace Model.Logging;

/// <summary>
/// Equal only when all five members match; null bezel differs from zero.
/// </summary>
public record ScreenInfo : IEquatable<ScreenInfo> {
    public string Path { get; init; }
    public bool? IndependentFileChoices { get; init; }
    public double? BezelThickness { get; init; }
    public string SignedBy { get; init; }
    public string InvalidProcessor { get; init; }
}
