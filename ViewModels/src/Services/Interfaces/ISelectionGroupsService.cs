/*
 * Keeps an observable list of device selection groups, creates a group from a name and device
 * keys, and removes groups.
 */
using Model.Controller;
using System.Collections.ObjectModel;

namespace ViewModels.Services.Interfaces;

public interface ISelectionGroupsService
{
    ObservableCollection<IDeviceSelectionGroup> SelectionGroups { get; }
    IDeviceSelectionGroup CreateGroup(string name, IEnumerable<DeviceUniqueKey> selectedDevices);
    void RemoveGroup(IDeviceSelectionGroup group);
}
