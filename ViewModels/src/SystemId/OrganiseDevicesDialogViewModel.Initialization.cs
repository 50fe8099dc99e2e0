/*
 * Reconciles OrganisedItems with the system service's change event by comparing the old and new
 * system lists by Id, adding an item for each new Id and removing and disposing the item of each
 * Id that vanished.
 */
using Model.SystemId;
using ViewModels.Utils;

namespace ViewModels.SystemId;

public partial class OrganiseDevicesDialogViewModel
{
    private void DeviceSystemsUpdated(object? sender, DeviceSystemsCollectionChanged e)
    {
        // Because only Id is compared, a system present in both lists with other changed fields is
        // neither added nor removed here.
        var addedSystems = e.NewDeviceSystems.Where(system => e.OldDeviceSystems.All(old => old.Id != system.Id));
        foreach (var system in addedSystems)
            OrganisedItems.Add(new OrganisedSystemItem(system, _devicesService, _localizationService));
            
        foreach (DeviceSystem removedSystem in e.OldDeviceSystems.Where(system => e.NewDeviceSystems.All(current => current.Id != system.Id)))
        {
            OrganisedSystemItem? systemItem = OrganisedItems.FirstOrDefault(item => item.System?.Id == removedSystem.Id);
            if (systemItem is not null)
            {
                OrganisedItems.Remove(systemItem);
                systemItem.Dispose();
            }
        }
    }
}
