/*
 * Immutable per-stream data: current and supported formats, interface index and redundant indexes,
 * compared by value.
 */
using System.Collections.Generic;

namespace ViewModels.Import
{
    public record ImportStreamInfo(
        ulong CurrentFormat,
        IReadOnlyCollection<ulong> SupportedFormats,
        uint AvbInterfaceIndex,
        IReadOnlyCollection<uint> RedundantIndexes);
}
