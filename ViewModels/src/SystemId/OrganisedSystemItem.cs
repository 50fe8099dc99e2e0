/*
 * Presents one device system to the UI as an observable item, holding the system, its placement
 * text and its devices wrapped as ObservableDevice. The device list is replaced as a whole from a
 * collection change event, which also refreshes DevicesCount. Disposing the item disposes its
 * filtered devices service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ViewModels.CommonObservables;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Controller;
using Model.SystemId;

namespace ViewModels.SystemId
{
    public sealed partial class OrganisedSystemItem : ObservableObject, IDisposable
    {
        private readonly IFilteredDevicesService _filteredDevicesService;

        private readonly DevicesFilter _filter;

        public DeviceSystem System { get; }

        public string PlacementText { get; }

        /// <summary>
        /// The generated CorrespondingDevices setter also raises a change for DevicesCount, because
        /// that count is computed from this list.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(DevicesCount))]
        private IReadOnlyList<ObservableDevice> _correspondingDevices;

        public int DevicesCount => CorrespondingDevices.Count;

        public bool HasCustomSystem => System?.Id != DeviceSystemId.DefaultId;

        /// <summary>
        /// Returns false when System is null or devices is empty; otherwise it returns true as soon
        /// as one device has a different system Id.
        /// </summary>
        public bool ContainsDevicesOfOtherSystems(ICollection<ObservableDevice> devices)
        {
            if (System == null)
            {
                return false;
            }

            return devices.Any(device => device.SystemInfo.Id != System.Id);
        }

        private void UpdateCorrespondingDevices(DeviceCollectionChangedEventArgs e)
        {
            CorrespondingDevices = [.. e.All.Select(device => new ObservableDevice(device))];
        }

        public void Dispose()
        {
            _filteredDevicesService.Dispose();
        }
    }
}
