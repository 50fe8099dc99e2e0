namespace Model.StreamInfo;

using Controller;

/// <summary>
/// Carries new input stream timing; the channel is copied from the entity id at construction, so
/// both always agree.
/// </summary>
public class InputStreamDynamicInfoUpdatedEventArgs: EventArgs
{
    public InputStreamDynamicInfoUpdatedEventArgs(EntityId entityId, InputStreamDynamicInfo inputStreamDynamicInfo)
    {
        SelectorCorrelationId = entityId;
        ChannelId = entityId.ChannelId;
        InputStreamDynamicInfo = inputStreamDynamicInfo;
    }

    public EntityId SelectorCorrelationId { get; }

    public ushort ChannelId { get; }

    public InputStreamDynamicInfo InputStreamDynamicInfo { get; }
}
