/*
 * Event arguments that report new dynamic info for one input stream, identified by entity id and
 * stream index; all three values are fixed at construction.
 */
namespace Model.StreamInfo;

using Controller;

public class InputStreamDynamicInfoUpdatedEventArgs: EventArgs
{
    public InputStreamDynamicInfoUpdatedEventArgs(EntityId entityId, ushort streamIndex, InputStreamDynamicInfo inputStreamDynamicInfo)
    {
        EntityId = entityId;
        StreamIndex = streamIndex;
        DynamicInfo = inputStreamDynamicInfo;
    }

    public EntityId EntityId { get; }

    public ushort StreamIndex { get; }

    public InputStreamDynamicInfo DynamicInfo { get; }
}
