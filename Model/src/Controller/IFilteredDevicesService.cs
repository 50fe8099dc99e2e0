/*
 * Disposable view over the devices chosen by a DevicesFilter, offering the same lookup and the
 * same change event types as the full devices service.
 */
using System;
using System.Collections.Generic;

namespace Model.Controller
{
    public interface IFilteredDevicesService : IDisposable
    {
        event EventHandler<DeviceCollectionChangedEventArgs> DeviceCollectionChanged;
        event EventHandler<DevicesUpdatedEventArgs> DevicesUpdated;
        DevicesFilter Filter { get; }
        IDevice GetDevice(EntityId entityId);
        IReadOnlyList<IDevice> GetDevices();
    }
}
