namespace Communication.Interfaces.StreamName;

/// <summary>
///     Event args for the stream name received event.
/// </summary>
public class StreamNameReceivedEventArgs(ulong masterKey, ushort streamId, string streamName) : EventArgs
{
    /// <summary>
    /// The name is held as given; nothing here checks it for null or empty.
    /// </summary>
    public ulong MasterKey { get; } = masterKey;
    public ushort StreamId { get; } = streamId;
    public string StreamName { get; } = streamName;
}
