using Communication.Dto.Controller;
using Model.SystemId;

namespace Model;

public record DeviceSystemInfo(DeviceSystemId Id, string Name, bool IsSupported)
{
    /// <summary>
    /// The info of a device that reported no system id: the default system, not supported.
    /// </summary>
    public static DeviceSystemInfo Default => new(DeviceSystemId.DefaultId, DeviceSystem.DefaultSystemName, false);

    public static DeviceSystemInfo FromDto(DeviceSystemIdDto deviceSystemIdDto)
    {
        ulong? id = deviceSystemIdDto.Id;
        var deviceSystemId = id.HasValue ? new DeviceSystemId(id.Value) : DeviceSystemId.DefaultId;
        // An explicit id equal to the default also gets the default system name, so the
        // transferred name is ignored for both missing and default ids.
        var name = deviceSystemId == DeviceSystemId.DefaultId
            ? DeviceSystem.DefaultSystemName
            : deviceSystemIdDto.Name ?? string.Empty;
        return new DeviceSystemInfo(deviceSystemId, name, deviceSystemIdDto.IsSupported);
    }
}
