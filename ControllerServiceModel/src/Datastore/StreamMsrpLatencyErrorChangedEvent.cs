/*
 * Immutable event record reporting a change to a stream's MSRP latency error flag.
 */
#nullable enable
namespace ControllerServiceModel.Datastore;

public record StreamMsrpLatencyErrorChangedEvent(
    ulong EntityId,
    ushort StreamIndex,
    bool HasError)
{ }
