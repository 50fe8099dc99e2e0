/*
 * Startable service managing named device systems. It lists them and tracks one selected system.
 * Adding, deleting, replacing a system with a new name and assigning devices run asynchronously,
 * while selecting is synchronous, and events report selection and collection changes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Model.SystemId
{
    public interface IDeviceSystemService : IStartableService
    {
        DeviceSystem SelectedSystem { get; }
        IReadOnlyList<DeviceSystem> AvailableSystems { get; }
        event EventHandler<SelectedDeviceSystemChangedEventArgs> SelectedSystemChanged;
        event EventHandler<SelectedDeviceSystemChangedEventArgs> WeakSelectedSystemChanged;
        event EventHandler<DeviceSystemsCollectionChanged> CollectionChanged;
        Task AddSystem(string name);
        Task DeleteSystem(DeviceSystem system);
        Task ReplaceSystem(DeviceSystem systemId, string newName);
        Task AssignToSystem(DeviceSystem system, ICollection<IDevice> devices);
        void SelectSystem(DeviceSystem systemId);
        /// <summary>
        /// Two overloads check containment against either a DeviceSystemInfo or a DeviceSystem.
        /// </summary>
        bool IsSelectedSystemContainsSystem(DeviceSystemInfo system);
        bool IsSelectedSystemContainsSystem(DeviceSystem system);
    }
}
