/*
 * Groups a set of screen descriptions into one record for logging.
 */
using System.Diagnostics.CodeAnalysis;

namespace Model.Logging;

public record DisplayInfo : IEquatable<DisplayInfo> {
    public IList<ScreenInfo> Screens { get; init; }
}
