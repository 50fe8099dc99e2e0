namespace Communication.Interfaces.StreamSignaling;

/// <summary>
///     Event args for the stream signalling update received event.
/// </summary>
public class StreamSignalingUpdateReceivedEventArgs(
    ulong DynamicMappingsHash,
    ushort InputStreamId,
    IReadOnlyDictionary<ushort, bool> InputStates)
    : EventArgs
{
    /// <summary>
    /// Read-only dictionary keyed by ushort; values are stored as received, and the hash travels
    /// with them unchanged.
    /// </summary>
    public ulong DynamicMappingsHash { get; } = DynamicMappingsHash;
    public ushort InputStreamId { get; } = InputStreamId;
    public IReadOnlyDictionary<ushort, bool> InputStates { get; } = InputStates;
}
