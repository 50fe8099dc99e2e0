using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel
{
    /// <summary>
    /// A talker audio cluster routed to a listener audio cluster, with the two entities when the
    /// connection is being made.
    /// </summary>
    public record ChannelConnection(uint TalkerClusterIndex, uint ListenerClusterIndex)
    {
        public IAvdeccEntity talker { get; init; }

        public IAvdeccEntity listener { get; init; }
    }
}
