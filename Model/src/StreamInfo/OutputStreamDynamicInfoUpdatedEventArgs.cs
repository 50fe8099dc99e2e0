/*
 * Event arguments that report new dynamic info for one output stream, identified by entity id and
 * stream index; all three values are fixed at construction.
 */
namespace Model.StreamInfo;

using Controller;

public class OutputStreamDynamicInfoUpdatedEventArgs: EventArgs
{
    public OutputStreamDynamicInfoUpdatedEventArgs(EntityId entityId, ushort streamIndex, OutputStreamDynamicInfo outputStreamDynamicInfo)
    {
        EntityId = entityId;
        StreamIndex = streamIndex;
        DynamicInfo = outputStreamDynamicInfo;
    }

    public EntityId EntityId { get; }

    public ushort StreamIndex { get; }

    public OutputStreamDynamicInfo DynamicInfo { get; }
}
