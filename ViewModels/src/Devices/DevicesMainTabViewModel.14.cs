/*
 * Removes virtual devices from the devices tab after the user confirms in a dialog. The removal
 * targets come from the selected virtual rows, or else from the row at SelectedIndex. After a
 * hotkey analytics report, a one-device or batch confirmation is built from localized strings. On
 * confirmation the device ids go to the devices service for unloading and the outcome is logged. A
 * CommunicationException is logged and reported to Sentry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Analytics;
using Model.Controller;
using NLog;
using Sentry;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.MainWindow;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
    [RelayCommand]
    private async Task Remove()
    {
        // Selected rows that are not virtual are skipped, so selecting two virtual devices and one
        // real one removes only the two virtual ones.
        var devicesToRemove =
            _devices.Where(item => item is { IsSelected: true, IsVirtual: true })
                .ToList();
        // With no selected virtual device, the command acts on the single row at SelectedIndex
        // instead, provided a row is selected and it is virtual.
        if (devicesToRemove.Count == 0)
        {
            if (SelectedIndex < 0 || !_devices[SelectedIndex].IsVirtual)
            {
                return;
            }
            // The selection is cleared before the dialog appears, so it stays cleared even if the
            // user then cancels.
            SelectedItems.Clear();
            devicesToRemove = new List<ObservableDevice>(1){_devices[SelectedIndex]};
        }

        // Analytics are reported before confirmation, so cancelled removals are also counted.
        _analyticsService.ReportHotkeyInteraction(HotkeyAction.DeviceRemove, IsCommandInvokedByShortcut);

        var builder = _navigliDialogService.GetViewModelBuilder()
            .SetPrimaryButtonText(CommonDialogButtons.Ok)
            .SetCancelButtonText(CommonDialogButtons.Cancel);
        // A single device is named in the title and content. Several devices show only their
        // count, for example 3.
        if (devicesToRemove.Count == 1)
        {
            var device = devicesToRemove[0];
            builder = builder
                .SetTitle(_loc["main.tabs.devices.remove-dialog.title.individual"])
                .SetContent(_loc["main.tabs.devices.remove-dialog.content.individual", device.Name]);
        }
        else
        {
            builder = builder
                .SetTitle(_loc["main.tabs.devices.remove-dialog.title.batch"])
                .SetContent(_loc["main.tabs.devices.remove-dialog.content.batch", devicesToRemove.Count]);
        }

        // Only the primary button (Ok) confirms; Cancel or closing the dialog removes nothing.
        if (await _navigliDialogService.ShowDialog(builder.Build()) is not true)
        {
            return;
        }

        try
        {
            // The devices are unloaded in one call with all their ids rather than one call per
            // device.
            await _devicesService.UnloadVirtualEntities(devicesToRemove.Select(item => item.Id), true);
            if (devicesToRemove.Count == 1)
            {
                var device = devicesToRemove[0];
                _logger.LogTransaction(string.Format(_loc["main.tabs.logs.remove-device-successfully"], device.Name), LogType.DeviceAction, tags: new []{device.Name});
            }
            else
            {
                _logger.LogTransaction(string.Format(_loc["main.tabs.logs.remove-devices-batch-successfully"], devicesToRemove.Count), LogType.DeviceAction);
            }
        }
        catch (CommunicationException e)
        {
            if (devicesToRemove.Count == 1)
            {
                var device = devicesToRemove[0];
                _logger.Log(
                    LogLevel.Error,
                    string.Format(_loc["main.tabs.logs.remove-device-error"], device.Name) + string.Format(_loc["main.tabs.logs.exception-caught"], e.Message)
                );
            }
            else
            {
                // For a batch, the exception type and message are passed as format arguments to
                // the localized error text instead of being concatenated.
                _logger.Log(
                    LogLevel.Error,
                    string.Format(_loc["main.tabs.logs.remove-devices-batch-error"], devicesToRemove.Count),
                    e.GetType(),
                    e.Message
                );
            }
            // Both the single and batch failure paths are sent to Sentry after they are logged.
            SentrySdk.CaptureException(e);
        }
    }
}
