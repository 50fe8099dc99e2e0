namespace Communication.Interfaces.StreamFormat;

/// <summary>
///     Event args for the stream format update received event.
/// </summary>
public class StreamFormatUpdateReceivedEventArgs(ulong masterKey, ushort streamId, ulong hash) : EventArgs
{
    /// <summary>
    /// Stream ids are ushort, so they range from 0 to 65535.
    /// </summary>
    public ulong MasterKey { get; } = masterKey;
    public ushort StreamId { get; } = streamId;
    public ulong Hash { get; } = hash;
}
