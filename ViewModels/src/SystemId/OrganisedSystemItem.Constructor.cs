using Model.Controller;
using Model.SystemId;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.SystemId;

/// <summary>
/// One system of the organise dialog with the devices in it; without a system it stands for all
/// devices.
/// </summary>
public sealed partial class OrganisedSystemItem
{
    private static readonly string _allDevicesKey = "MainMenuBar_SystemId_AllDevices";

    public OrganisedSystemItem(DeviceSystem? system, IDevicesService devicesService, ILocalizationService localizationService)
    {
        System = system;
        // The default system shows the shared default name, as the systems menu does.
        PlacementText = system?.Id == DeviceSystemId.DefaultId ? DeviceSystem.DefaultSystemName : system?.Name ?? localizationService.RetrieveLocalizedRawString(_allDevicesKey);
        _filter = system is null ? DevicesFilter.AllDevices : DevicesFilter.AllDevices with { Systems = DevicesFilterSystem.Create(system) };
        _filteredDevicesService = devicesService.CreateFilteredDevicesService(_filter);
        _correspondingDevices = [.. _filteredDevicesService.GetDevices().Select(device => new ObservableDevice(device))];
        _filteredDevicesService.DeviceCollectionChanged += (_, e) => UpdateCorrespondingDevices(e);
    }
}
