using System.Diagnostics.CodeAnalysis;

namespace Model.Logging;

/// <summary>
/// The runtime the program runs on; record equality compares ClrVersion by value.
/// </summary>
public record RuntimeInfo : IEquatable<RuntimeInfo> {
    public string ClrVersion { get; init; }
}
