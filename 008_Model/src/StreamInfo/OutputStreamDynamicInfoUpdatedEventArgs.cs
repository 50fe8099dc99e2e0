namespace Model.StreamInfo;

using Controller;

/// <summary>
/// Carries new output stream timing; the channel is copied from the entity id at construction, so
/// both always agree.
/// </summary>
public class OutputStreamDynamicInfoUpdatedEventArgs: EventArgs
{
    public OutputStreamDynamicInfoUpdatedEventArgs(EntityId entityId, OutputStreamDynamicInfo outputStreamDynamicInfo)
    {
        SelectorCorrelationId = entityId;
        ChannelId = entityId.ChannelId;
        OutputStreamDynamicInfo = outputStreamDynamicInfo;
    }

    public EntityId SelectorCorrelationId { get; }

    public ushort ChannelId { get; }

    public OutputStreamDynamicInfo OutputStreamDynamicInfo { get; }
}
