using System.Diagnostics.CodeAnalysis;

namespace Model.Logging;

/// <summary>
/// Two instances are equal only when both Path and IndependentFileChoices match.
/// </summary>
public record SystemInfo : IEquatable<SystemInfo> {
    public string Path { get; init; }
    public bool? IndependentFileChoices { get; init; }
}
