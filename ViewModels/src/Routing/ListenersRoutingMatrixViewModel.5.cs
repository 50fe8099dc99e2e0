using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication;
using Communication.Exceptions;
using Model;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using NLog;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Navigation;

namespace ViewModels.Routing;

public partial class ListenersRoutingMatrixViewModel : ObservableObject, IListenersRoutingMatrixViewModel, INavigationAware
{
    #region Commands

    /// <summary>
    /// Binds the same stream to every selected device in turn; a null stream is passed through to
    /// each device unchanged.
    /// </summary>
    [RelayCommand] private async Task Bind(ObservableOutputStream? stream)
    {
        // With no selection there is nothing to bind, so the command returns before any device is
        // touched.
        if (SelectedDevices is null || SelectedDevices.Count <= 0) return;

        foreach (var device in SelectedDevices)
        {
            // Devices are bound one after another, never in parallel, so an exception from one
            // device stops the devices after it from being bound.
            await BindDevice(device, stream);
        }
    }

    #endregion

    /// <summary>
    /// Selects all devices in the matrix.
    /// </summary>
    private async Task SelectAllDevices()
    {
        // An empty matrix leaves the current selection unchanged instead of replacing it with an
        // empty collection.
        if (_matrixStateContainer.DeviceCount == 0)
        {
            LOG.Info("Cannot select all devices: device list is empty");
            return;
        }

        LOG.Info("Selecting all devices");
        // The selection becomes the container's device collection itself, not a copy of it.
        SelectedDevices = _matrixStateContainer.DeviceObservables;
        await Task.CompletedTask; // No async work needed, but method is async for consistency
    }

    /// <summary>
    /// Clears all device selections in the matrix.
    /// </summary>
    private void ClearSelection()
    {
        LOG.Info("Clearing device selection");
        // Null, not an empty collection, is the cleared state; Bind treats both as nothing
        // selected.
        SelectedDevices = null;
    }

    /// <summary>
    /// Handles device collection changes by updating devices and notification mappings.
    /// Processes both added and removed devices, ensuring proper state management.
    /// </summary>
    /// <param name="devices">Colection of devices that have been changed.</param>
    /// <param name="e">Description of what changed, as added/removed devices.</param>
    private void deviceCollectionChanged(IDeviceCollection devices, DeviceCollectionChangedEventArgs e)
    {
        LOG.Info($"Device collection changes detected in {devices.Name}");
        LOG.Debug($"{e.AddedDevices.Count()} devices added, {e.RemovedDevices.Count()} devices removed");
        // The count and device list are only built into the message when debug logging is on,
        // because enumerating the network devices costs time.
        if (LOG.IsDebugEnabled) LOG.Debug($"Total network devices {devices.NetworkDevices.Count()}, device count {DeviceCount} from {_networkDevices}");
        
        // Handle removed devices first
        _matrixStateContainer.NotifyDevicesRemoved(e.RemovedDevices);

        // Removals are always applied, but additions are skipped while the database is loading.
        if (ModelState.LoadingDatabaseLock)
        {
            if (LOG.IsTraceEnabled) LOG.Trace($"Skipping {nameof(deviceCollectionChanged)} due to database lock");
        }
        else NotifyDeviceOutputsAdded(e.AddedDevices);
    }

    /// <summary>
    /// Handles dynamic mapping updates with proper validation.
    /// </summary>
    private void dynamicMappingNotificationsUpdated(IDynamicMappingComponent sender, DynamicMappingsUpdatedEventArgs e)
    {
        LOG.Info("Dynamic mapping update detected");
        LOG.Debug($"Dynamic mappings added for {e.EntityId} on {e.Type} ({e.ContentType})");

        // Only process updates for listener devices with audio outputs
        if (e.Type == EntityType.Network && e.ContentType == "HDADA70")
        {
            // Devices are matched by entity id and only the first match is refreshed; an id with
            // no matching device is ignored.
            var targetDevice = _networkDevices.FirstOrDefault(d => d.CoreDevice.EntityId == e.EntityId);
            if (targetDevice != null)
            {
                LOG.Info($"Processing {e.Mappings.Count} new dynamic mappings for device {targetDevice.Name}");
                targetDevice.RefreshAllAddressableDevices();
            }
        }
    }
}
