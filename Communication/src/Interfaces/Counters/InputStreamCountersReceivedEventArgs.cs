using System;
using System.Collections.Generic;
using Communication.Dto.Counters;

namespace Communication.Interfaces.Counters;

/// <summary>
/// Event for input stream counters
/// </summary>
public class InputStreamCountersReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Input stream counters are uint, while entity counters are ulong; widening one type does not
    /// widen the other.
    /// </summary>
    private readonly Dictionary<InputStreamCountersType, uint> providedCounters;
    private readonly ulong providedCountersTimestampUtc;
    /// <summary>
    /// ushort caps the refresh period at 65535 ms, about 65.5 seconds.
    /// </summary>
    private readonly ushort providedCountersRefreshRate;

    public InputStreamCountersReceivedEventArgs(ulong entityId, ushort streamIndex, Dictionary<InputStreamCountersType, uint> counters)
    {
        EntityId = entityId;
        StreamIndex = streamIndex;
        providedCounters = counters;
    }

    /// <summary>
    /// Entity of the counters
    /// </summary>
    public ulong EntityId { get; }

    /// <summary>
    /// Input stream of the counters
    /// </summary>
    public ushort StreamIndex { get; }

    /// <summary>
    /// List of counters, Key: <see cref="InputStreamCountersType"/>, Value: <see cref="uint"/> counter
    /// </summary>
    public IReadOnlyDictionary<InputStreamCountersType, uint> ProvidedCounters => providedCounters;

    /// <summary>
    /// Timestamp of last counters update in milliseconds
    /// </summary>
    public ulong ProvidedCountersTimestampUtc => providedCountersTimestampUtc;

    /// <summary>
    /// Periodicity of send counters in milliseconds
    /// </summary>
    public ushort ProvidedCountersRefreshRate => providedCountersRefreshRate;
}
