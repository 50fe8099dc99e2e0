using System.Diagnostics.CodeAnalysis;

namespace Model.Logging;

/// <summary>
/// The operating system; two instances are equal only when both Is64Bit and OsVersion match.
/// </summary>
public record SystemInfo : IEquatable<SystemInfo> {
    public bool Is64Bit { get; init; }
    public string OsVersion { get; init; }
}
