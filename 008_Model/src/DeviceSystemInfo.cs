using Communication.Dto.Controller;
using Model.SystemId;

namespace Model;

public record DeviceSystemInfo(DeviceSystemId Id, string Name, bool IsSupported)
{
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
