/*
 * Startable service that holds the devices, looks one up by EntityId and lists them all. It raises
 * events when the device collection or its devices change, creates filtered views, and loads or
 * unloads virtual entities from a path.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Model.Controller
{
    public interface IDevicesService : IStartableService
    {
        event EventHandler<DeviceCollectionChangedEventArgs> DeviceCollectionChanged;
        event EventHandler<DevicesUpdatedEventArgs> DevicesUpdated;
        IDevice GetDevice(EntityId entityId);
        IReadOnlyList<IDevice> GetDevices();
        IFilteredDevicesService CreateFilteredDevicesService(DevicesFilter filter);
        Task LoadVirtualEntities(string path);
        /// <summary>
        /// By default this loads one entity from configuration index zero with no start index.
        /// </summary>
        Task LoadVirtualEntityModel(string path, string name, uint numberOfEntities = 1, uint configurationIndex = 0, uint? startIndex = null);
        Task UnloadAllVirtualEntities();
        Task UnloadVirtualEntities(IEnumerable<EntityId> entityIdList, bool unbindAllStreams);
    }
}
