using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel;

/// <summary>
/// Represents the state of a listener in the context of stream connections and channel mappings.
/// </summary>
/// <remarks>
/// <see cref="ListenerStateConfiguration"/> is a record containing information about the current
/// configuration of a listener: which streams are connected to which channels, the channel mappings within those
/// streams, and the stream formats of streams that are not currently connected.
/// </remarks>
/// <param name="StreamConnections">Mapping of a listener's channel IDs to the stream IDs of the streams that are
/// assigned to those channels</param>
/// <param name="Mappings">Mappings of a single stream's audio channels to a listener's audio channels</param>
/// <param name="NotConnectedStreamFormats">The stream formats of the streams that are available to connect to this
/// listener. The mapping is from StreamID (the key) to Producer's preferred media data format. The producer for the
/// corresponding stream that is connected must use this format.</param>
public record struct ListenerStateConfiguration(
    Dictionary<ushort, TalkerStreamId> StreamConnections,
    IEnumerable<RelativeChannelMapping> Mappings,
    Dictionary<ushort, ulong> NotConnectedStreamFormats
)
{
}
