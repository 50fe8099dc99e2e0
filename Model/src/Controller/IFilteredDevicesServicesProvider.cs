namespace Model.Controller
{
    /// <summary>
    /// Hands out filtered views of the device list; each view holds on to its subscriptions until
    /// it is disposed.
    /// </summary>
    public interface IFilteredDevicesServicesProvider
    {
        /// <summary>
        /// Creates a <see cref="IFilteredDevicesService"/> to be used when only a subset of all devices is needed.
        /// </summary>
        /// <remarks>
        /// The caller is responsible for disposing the resulting service when it's not being used anymore.
        /// </remarks>
        /// <param name="filter">The filter to apply.</param>
        IFilteredDevicesService CreateFilteredDevicesService(DevicesFilter filter);
    }
}
