/*
 * Carries the client count of one output stream, keyed by master key and stream id.
 */
namespace Communication.Interfaces.StreamDynamicInfo;

public class OutputStreamDynamicInfoUpdateReceivedEventArgs(ulong masterKey, ushort streamId, uint clients)
    : EventArgs
{
    public ulong MasterKey { get; } = masterKey;
    public ushort StreamId { get; } = streamId;
    public uint Clients { get; } = clients;
}
