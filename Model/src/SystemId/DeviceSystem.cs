/*
 * Describes a device system as an id and name pair, with a shared default system and conversion
 * from the adapter's DTO.
 */
using Communication.Interfaces.SystemId;

namespace Model.SystemId;

public record DeviceSystem(DeviceSystemId Id, string Name)
{
    public static readonly string DefaultSystemName = "Default system";

    public static DeviceSystem DefaultSystem => new DeviceSystem(DeviceSystemId.DefaultId, DefaultSystemName);

    public static DeviceSystem FromDto(AvailableSystemIdDto dto) => new DeviceSystem(new DeviceSystemId(dto.Id), dto.Name);
}
