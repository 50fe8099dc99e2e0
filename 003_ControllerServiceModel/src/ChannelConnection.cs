namespace ControllerServiceModel
{
    /// <summary>
    /// A talker audio cluster routed to a listener audio cluster.
    /// </summary>
    public record ChannelConnection(uint TalkerClusterIndex, uint ListenerClusterIndex);
}
