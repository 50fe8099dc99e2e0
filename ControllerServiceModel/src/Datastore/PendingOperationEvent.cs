/*
 * Immutable value record that pairs an entity id with a named operation and its state.
 */
namespace ControllerServiceModel.Datastore;

public record PendingOperationEvent(ulong EntityId, string Name, PendingOperationState State);
