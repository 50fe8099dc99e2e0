/*
 * Command handlers that CommunityToolkit's RelayCommand attribute turns into generated commands.
 * They start a firmware upgrade from a chosen file, copy parameters into every device after a
 * given one, ask to apply or restore a configuration, copy parameters for one device, and clear
 * the selection. Each handler hands its work to the helpers on the same class.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Model;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;

namespace ViewModels.Devices
{
    public partial class DevicesMainTabViewModel
    {
        [RelayCommand]
        private async Task OpenFile(object? args)
        {
            if (args is not ObservableDevice observableDevice)
                return;

            // Only a device that is both selected and not NotCompliant gets a file dialog. Any
            // other argument does nothing.
            if (SelectedItems.Contains(observableDevice) &&
                observableDevice.MilanCompliance != MilanCompliance.NotCompliant)
            {
                var filePath = await _navigliDialogService.ShowOpenFileDialog();

                // A null path means no file was chosen.
                if (filePath is null)
                    return;

                var firmwareFileBytes = await File.ReadAllBytesAsync(filePath);
                // Example: a 2,000,000-byte file against a FirmwareUpgradeMaxLength of 1,048,576
                // shows the too-large message, and no upgrade starts.
                var dropMaxLength = (ulong)firmwareFileBytes.Length > observableDevice.FirmwareUpgradeMaxLength;

                if (dropMaxLength)
                {
                    await _navigliDialogService.ShowDialog(@options =>
                    {
                        options.Message = Messages.FirmwareFileTooLarge;
                        return options.Build();
                    });
                    return;
                }

                await startFirmwareUpgradeAsync(observableDevice, firmwareFileBytes);
            }
        }

        [RelayCommand]
        private async Task MirrorNextDevicesParams(object? args)
        {
            if (args is not ObservableDevice observableDevice)
                return;

            // Targets devices by list position. Given the device at index 3, the devices at index
            // 4 onward are updated.
            var subsequentDevices = devicesTabObservableDevices
                .Where(d => devicesTabObservableDevices.IndexOf(d) > devicesTabObservableDevices.IndexOf(observableDevice));

            foreach (var device in subsequentDevices)
                copyAllParameters(device);
        }

        [RelayCommand]
        private async Task DeviceConfigurationChanged(DeviceConfigurationChangedCommandArgs? configChanged)
        {
            // ConfigureAwait(false) lets the rest of this method run off the calling context.
            var configuredDevices = await applyConfigurationAsync(configChanged!).ConfigureAwait(false);
        }

        [RelayCommand]
        private void CopyAllParameters(object? args)
        {
            copyAllParameters(args as ObservableDevice);
        }

        [RelayCommand]
        private void ResetSelection()
        {
            // Clearing the indexes leaves GetSelectedItems with nothing to return.
            SelectedIndexes.Clear();
        }
    }
}
