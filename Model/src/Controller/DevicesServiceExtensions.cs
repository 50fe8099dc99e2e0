/*
 * Extension methods that build a filtered view of the devices service for the given filter and
 * query it once for a list or a single device.
 */
namespace Model.Controller;

public static class DevicesServiceExtensions
{
    public static IReadOnlyList<IDevice> GetDevices(this IDevicesService devicesService, DevicesFilter filter) =>
        devicesService.CreateFilteredDevicesService(filter).GetDevices();

    public static IDevice? GetDevice(this IDevicesService devicesService, DevicesFilter filter, EntityId deviceId) =>
        devicesService.CreateFilteredDevicesService(filter).GetDevice(deviceId);
}
