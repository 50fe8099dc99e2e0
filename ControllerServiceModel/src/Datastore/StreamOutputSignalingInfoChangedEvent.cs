/*
 * Immutable event record carrying an output stream's boolean signal indicators, keyed by ushort.
 */
#nullable enable

using System.Collections.Generic;

namespace ControllerServiceModel.Datastore;

/// <summary>
/// Record equality compares SignalIndicators with the dictionary's own Equals, which for a plain
/// Dictionary is by reference, not by entries.
/// </summary>
public record StreamOutputSignalingInfoChangedEvent(
    ulong EntityId,
    ushort StreamIndex,
    IReadOnlyDictionary<ushort, bool> SignalIndicators)
{ }
