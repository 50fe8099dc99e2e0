/*
 * Handles three device-tab actions: opening the entity model picker after navigation, applying a
 * configuration change to one device or to the whole selection, and keeping the device list in
 * sync with the core device collection. The last two both end by rebuilding the clock domain map
 * and recomputing whether any device fails the selected sampling rate.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.SamplingRate;
using Communication.Exceptions;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows;
using ViewModels.DialogsAndWindows.Content;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Services.Interfaces;
using ViewModels.Teaching;
using ILogger = NLog.ILogger;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
    public async Task ShowServicePageHintAfterNavigation()
    {
        // Following the offline add-devices hint counts as accepting that teaching tip.
        if (TeachingTipOfflineAddDevicesIsVisible)
        {
            _teachingTipsService.Accept(TeachingTip.OfflineAddDevices,
                TeachingTipAnalyticsBehavior.AsFollowedAction);
        }

        _analyticsService.ReportOpenEntityModelPickerDialog();
        await _entityModelPickerDialogService.ShowDialog();
    }

    public async Task<bool> ChangeDeviceConfiguration(DeviceConfigurationChangedCommandArgs configChanged)
    {
        List<ObservableDevice> devicesToChangeConfig = [configChanged.Device];
        // A running device cannot change configuration, so only a dialog is shown and its result
        // is returned. No configuration is applied on this path.
        if (configChanged.Device.CoreDevice.IsRunning)
        {
            var vm = _dialogViewModelFactory.Make(_appTab, _window);
            vm.DescriptionSource = ResStrings.PleaseStopMeasurementToChangeConfiguration;
            // special handling if the device that tries to change its configuration is part of group
            if (SelectedItems.Contains(configChanged.Device))
            {
                vm.HeaderSource = ResStrings.StopAllDevicesAndUpdateConfiguration;
                vm.Buttons = new()
                {
                    TorvimexDialogButtons.OkButton(_localizationService),
                    new(ResStrings.StopAllDevicesAndUpdateConfiguration_Button,
                        (_) =>
                        {
                            devicesToChangeConfig = SelectedItems.ToList();
                            vm.CloseDialogWithResult(true);
                            return Task.CompletedTask;
                        }, true)
                };
            }
            else
            {
                vm.HeaderSource = ResStrings.StopDeviceAndUpdateConfiguration;
                vm.Buttons = new()
                {
                    TorvimexDialogButtons.OkButton(_localizationService),
                    new(ResStrings.StopDeviceAndUpdateConfiguration_Button,
                        (_) =>
                        {
                            devicesToChangeConfig = [configChanged.Device];
                            vm.CloseDialogWithResult(true);
                            return Task.CompletedTask;
                        }, true)
                };
            }

            return await _window.ShowDialog(vm);
        }
        // Only other selected devices are added. The comparison with the triggering device's own
        // index always matches itself, so the device is never listed twice.
        if (SelectedItems.Contains(configChanged.Device))
        {
            // Example: selection A(1), B(1), C(2), with A triggering. Only C is added, because B
            // already has A's index.
            var skipped =
                from device in SelectedItems
                where !configChanged.Device.SelectedConfiguration!.Index.Equals(device.SelectedConfiguration!.Index)
                select device;
            foreach (var device in skipped)
            {
                devicesToChangeConfig.Add(device);
            }
        }

        // Configurations are set concurrently, and the map and compliance are refreshed only after
        // all of them finish.
        var tasks = devicesToChangeConfig.Select(device => device.SetConfiguration(configChanged.Configuration));
        await Task.WhenAll(tasks);
        UpdateClockDomainsMap();
        IsAnyDeviceNotCompliant = ResolveNonCompliantDevices(SelectedSamplingRate).Any();

        // False means no dialog was shown.
        return false;
    }

    public void DeviceCollectionChanged(object? _, DeviceCollectionChangedEventArgs e)
    {
        foreach (var removed in e.RemovedDevices)
        {
            // ToList copies the matches first, so Devices can be modified inside the loop. Removed
            // wrappers are disposed.
            foreach (var device in Devices.Where(device
                         => ((DevicesTabObservableDevice)device).CoreDevice.Equals(removed)).ToList())
            {
                Devices.Remove(device);
                device.Dispose();
            }
        }

        foreach (var iDevice in e.NewDevices)
        {
            var device = new DevicesTabObservableDevice(iDevice, _samplingRateService);
            Devices.Add(device);

            UpdateAvailableSamplingRates(device);
            // First throws if the core device's selected index has no matching configuration.
            device.SelectedConfiguration = device.Configurations
                .First(cfg => cfg.Index == (device.CoreDevice.SelectedConfiguration!.Index));
        }

        UpdateClockDomainsMap();
        IsAnyDeviceNotCompliant = ResolveNonCompliantDevices(SelectedSamplingRate).Any();
        // Runs after every add and remove, so the warning reflects the final device set.
        HandleDifferentFirmwareWarning();
    }
}
