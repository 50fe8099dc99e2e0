using System;
using System.Collections.Generic;
using Communication.Dto.Counters;

namespace Communication.Interfaces.Counters;

/// <summary>
/// Event for entity counters
/// </summary>
public class EntityCountersReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Kept as a concrete Dictionary but exposed through IReadOnlyDictionary, so handlers read
    /// counters by type and cannot add or remove entries through the property.
    /// </summary>
    private readonly Dictionary<EntityCountersType, ulong> providedCounters;
    /// <summary>
    /// Milliseconds held as ulong, so the timestamp cannot go negative.
    /// </summary>
    private readonly ulong providedCountersTimestampUtc;

    public EntityCountersReceivedEventArgs(ulong entityId, Dictionary<EntityCountersType, ulong> counters)
    {
        EntityId = entityId;
        providedCounters = counters;
    }

    /// <summary>
    /// Entity of the counters
    /// </summary>
    public ulong EntityId { get; }

    /// <summary>
    /// List of counters, Key: <see cref="EntityCountersType"/>, Value: <see cref="ulong"/> counter
    /// </summary>
    public IReadOnlyDictionary<EntityCountersType, ulong> ProvidedCounters => providedCounters;

    /// <summary>
    /// Timestamp of last counters update in milliseconds
    /// </summary>
    public ulong ProvidedCountersTimestampUtc => providedCountersTimestampUtc;
}
