/*
 * Hands out device views chosen by filter. AllDevices yields a pass-through wrapper; any other
 * filter yields a FilteredDevicesService that also uses the system service. Each call asks the
 * provider for its current devices service, so each view is bound to whatever service is current
 * when it is created.
 */
namespace Model.Controller;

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
    /// Exact equality with AllDevices picks the pass-through; every other value, including an empty
    /// filter, goes through FilteredDevicesService.
    /// </summary>
    public IFilteredDevicesService CreateFilteredDevicesService(DevicesFilter filter) =>
        filter == DevicesFilter.AllDevices ? UnfilteredDevicesServices() : FilteredDevicesServices(filter);

    /// <summary>
    /// Reads and event subscriptions go straight to the wrapped service. Once disposed, adding a
    /// handler throws ObjectDisposedException, but removing handlers and reading devices still
    /// work.
    /// </summary>
    private sealed class UnfilteredDevicesService(IDevicesService devicesService) : IFilteredDevicesService, IDisposable
    {
        private readonly IDevicesService _devicesService = devicesService;

        private bool _disposed = false;

        public event EventHandler<DevicesUpdatedEventArgs> DevicesUpdated
        {
            add
            {
                ObjectDisposedException.ThrowIf(_disposed, this);

                _devicesService.DevicesUpdated += value;
            }
            remove => _devicesService.DevicesUpdated -= value;
        }

        public IDevice? GetDevice(EntityId deviceId) => _devicesService.GetDevice(deviceId);

        public IReadOnlyList<IDevice> GetDevices() => _devicesService.GetDevices();

        public event EventHandler<DeviceCollectionChangedEventArgs> DeviceCollectionChanged
        {
            add
            {
                ObjectDisposedException.ThrowIf(_disposed, this);

                _devicesService.DeviceCollectionChanged += value;
            }
            remove => _devicesService.DeviceCollectionChanged -= value;
        }

        public DevicesFilter Filter => DevicesFilter.AllDevices;

        /// <summary>
        /// Only sets the flag: handlers already added stay on the wrapped service until their
        /// owners remove them.
        /// </summary>
        void IDisposable.Dispose() => _disposed = true;
    }
}
