/*
 * Immutable event record reporting that an entity's input stream lock state changed.
 */
#nullable enable
namespace ControllerServiceModel.Datastore;

public record StreamInputLockedStateChangedEvent(
    ulong EntityId,
    ushort StreamIndex,
    bool IsLocked)
{ }
