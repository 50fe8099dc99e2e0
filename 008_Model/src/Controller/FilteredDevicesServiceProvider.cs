namespace Model.Controller;

/// <summary>
/// Hands out device views per filter; AllDevices gets a pass-through wrapper, every other filter a
/// FilteredDevicesService that also consults the device system service.
/// </summary>
public class FilteredDevicesServiceProvider(
    IDevicesServiceProvider devicesServiceProvider,
    SystemId.IDeviceSystemService deviceSystemService
) : IFilteredDevicesServicesProvider
{
    private readonly IDevicesServiceProvider _devicesServiceProvider = devicesServiceProvider;
    private readonly SystemId.IDeviceSystemService _deviceSystemService = deviceSystemService;

    private IFilteredDevicesService UnfilteredDevicesServices() =>
        new UnfilteredDevicesService(_devicesServiceProvider.GetService());

    private IFilteredDevicesService FilteredDevicesServices(DevicesFilter filter) =>
        new FilteredDevicesService(filter, _devicesServiceProvider.GetService(), _deviceSystemService);

    /// <summary>
    /// Only AllDevices bypasses filtering; any other enum value, including ones added later, falls
    /// into the filtered branch.
    /// </summary>
    private IFilteredDevicesService _FilteredDevicesService(DevicesFilter filter) =>
        filter switch
        {
            DevicesFilter.AllDevices => UnfilteredDevicesServices(),
            _ => FilteredDevicesServices(filter),
        };

    /// <summary>
    /// Pass-through view over the shared devices service, so handlers attach directly to the
    /// underlying events.
    /// </summary>
    private sealed class UnfilteredDevicesService(IDevicesService devicesService) : IFilteredDevicesService, IDisposable
    {
        private readonly IDevicesService _devicesService = devicesService;

        private bool _disposed = false;

        void IDevicesService.AddDevicesUpdatedEventHandler(EventHandler<DevicesUpdatedEventArgs> handler)
        {
            // After disposal no new handlers may be attached, but removal still works so callers
            // can detach during cleanup.
            ObjectDisposedException.ThrowIf(_disposed, this);

            _devicesService.DevicesUpdated += handler;
        }

        IDevice? IDevicesService.GetDevice(EntityId deviceId) => _devicesService.GetDevice(deviceId);

        IReadOnlyList<IDevice> IDevicesService.GetDevices() => _devicesService.GetDevices();

        void IDevicesService.RemoveDevicesUpdatedEventHandler(EventHandler<DevicesUpdatedEventArgs> handler) =>
            _devicesService.DevicesUpdated -= handler;

        void IDevicesService.AddDeviceCollectionChangedEventHandler(
            EventHandler<DeviceCollectionChangedEventArgs> handler)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);

            _devicesService.DeviceCollectionChanged += handler;
        }

        void IDevicesService.RemoveDeviceCollectionChangedEventHandler(
            EventHandler<DeviceCollectionChangedEventArgs> handler) =>
            _devicesService.DeviceCollectionChanged -= handler;

        DevicesFilter IFilteredDevicesService.SourceFilter => DevicesFilter.AllDevices;

        /// <summary>
        /// Disposal only blocks further subscriptions; handlers already attached stay on the
        /// underlying service until removed.
        /// </summary>
        void IDisposable.Dispose() => _disposed = true;
    }
}
