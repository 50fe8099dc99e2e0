/*
 * Carries a dynamic info update for one input stream, identified by master key and stream id, with
 * values fixed at construction.
 */
namespace Communication.Interfaces.StreamDynamicInfo;

public class InputStreamDynamicInfoUpdateReceivedEventArgs(
    ulong masterKey,
    ushort streamId,
    uint secondsSinceLastUpdate,
    bool selfDestructive)
    : EventArgs
{
    public ulong MasterKey { get; } = masterKey;
    public ushort StreamId { get; } = streamId;
    public uint SecondsSinceLastUpdate { get; } = secondsSinceLastUpdate;
    public bool SelfDestructive { get; } = selfDestructive;
}
