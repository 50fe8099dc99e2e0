namespace ControllerServiceModel;

/// <summary>
/// An identifier for a stream that a Talker may produce.
/// </summary>
/// <param name="EntityId">
/// The ID of the Talker entity that produces the stream.
///
/// This ID is unique across all Talkers on the network.
/// </param>
/// <param name="StreamIndex">
/// The index of this stream out of all streams produced by the Talker entity.
///
/// This is a zero-indexed count of the stream's position in the list of streams output by the producer. So, a Talker
/// that outputs two streams will have a stream at index 0 and a stream at index 1.
/// </param>
public record struct TalkerStreamId(ulong EntityId, ushort StreamIndex)
{
}
