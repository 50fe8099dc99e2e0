/*
 * Sets up the organise-devices dialog. It keeps the services it is given and lists an all-devices
 * entry followed by one entry for each available system. It subscribes to the system service's
 * collection changes and sets SelectedItem to the all-devices entry. UpdateSelectedDevices copies
 * the selected entry's devices into a new collection each time that entry reports a new device
 * list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using Model.Controller;
using Model.SystemId;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Services.Interfaces.Dialogs;

namespace ViewModels.SystemId;

public partial class OrganiseDevicesDialogViewModel
{
    public OrganiseDevicesDialogViewModel(IGenericDialogService<IOrganiseDevicesDialogViewModel> dialogService, IDeviceSystemService systemService,
        IDevicesService devicesService, INavigliDialogService navigliDialogService, ILocalizationService localizationService)
    {
        _dialogService = dialogService;
        _systemService = systemService;
        _devicesService = devicesService;
        _navigliDialogService = navigliDialogService;
        _localizationService = localizationService;

        // The first entry holds all devices; one entry follows for each system.
        _allDevicesItem = new OrganisedSystemItem(null, devicesService, localizationService);
        OrganisedItems = [_allDevicesItem, .. systemService.AvailableSystems.Select(system => new OrganisedSystemItem(system, devicesService, localizationService))];
        _selectedDevices = [];
        _systemService.CollectionChanged += DeviceSystemsUpdated;
        SelectedItem = _allDevicesItem;
    }

    /// <summary>
    /// The devices of the selected system are followed as the item replaces its list.
    /// </summary>
    private void UpdateSelectedDevices(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(OrganisedSystemItem.CorrespondingDevices) && sender is OrganisedSystemItem item)
        {
            // The ObservableCollection constructor copies the items, so later changes to
            // SelectedDevices don't touch the item's own list.
            SelectedDevices = new ObservableCollection<ObservableDevice>(item.CorrespondingDevices);
        }
    }
}
