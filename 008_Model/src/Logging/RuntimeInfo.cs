using System.Diagnostics.CodeAnalysis;

namespace Model.Logging;

/// <summary>
/// Record equality compares Path by value; with-expressions copy it into new instances.
/// </summary>
public record RuntimeInfo : IEquatable<RuntimeInfo> {
    public string Path { get; init; }
}
