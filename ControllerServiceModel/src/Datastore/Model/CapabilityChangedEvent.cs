/*
 * Record carrying one message string, equal when the messages match.
 */
namespace ControllerServiceModel.Datastore.Model
{
    public record CapabilityChangedEvent(string Message);
}
