/*
 * Record carrying an entity ID and its configuration status; the property is named lowercase
 * status.
 */
namespace ControllerServiceModel
{
    public record EntityConfigurationStatusChanged(ulong EntityId, EntityConfigurationStatus status);

}
