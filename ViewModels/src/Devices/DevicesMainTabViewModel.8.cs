/*
 * Handles three device-tab actions: confirming a configuration change through the update-firmware
 * dialog, picking one tail stream firmware file, and identifying all selected devices at once.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication.Exceptions;
using Model.Analytics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
	private async Task<List<ObservableDevice>> HandleCreateRanges(DeviceConfigurationChangedCommandArgs configChanged)
	{
		// Picking the configuration the device already has returns no device and shows no dialog.
		if (configChanged.Device.SelectedConfiguration?.Index == configChanged.Configuration.Index)
		{
			return [];
		}

		var dialogResult = await _torvimexDialogService.ShowDialog(dialogBuilder => dialogBuilder.UpdateFirmwareDialog(), null);
		// Only an explicit true returns the device; any other result, including null, returns an
		// empty list.
		if (dialogResult is true)
		{
			return [configChanged.Device];
		}

		return [];
	}

	private async Task<string> OnTailStreamSelector(string[] fileExtensions)
    {
        var create = StorageHelpers.CreateOpenFilePickerOptions(Title: @"Select Tail Stream Firmware", multiSelect: false, fileExtensions: fileExtensions);
        var selectedFile = await _storageProvider.OpenFilePickerAsync(create);
        // A cancelled picker yields an empty string rather than null.
        return selectedFile?.LocalPath ?? string.Empty;
    }

    [RelayCommand]
    private async Task IdentifySelectedDevices()
    {
        // ToList starts every identify call before any is awaited, so the devices are identified
        // concurrently.
        var identifyTasks = SelectedItems.Select(device => device.IdentifyAsync()).ToList();

        try
        {
            // Awaiting WhenAll rethrows only the first failure, so one dialog shows even if
            // several devices fail.
            await Task.WhenAll(identifyTasks);
        }
        catch (EntityLockedException)
        {
            await _torvimexDialogService.ShowDialog(dialogBuilder => dialogBuilder.DeviceLockedDialog(), null);
        }
        catch (CommunicationException ex)
        {
            await _torvimexDialogService.ShowDialog(dialogBuilder => dialogBuilder.CommunicationErrorDialog(ex), null);
        }

        // The number of attempted devices is reported even after a handled failure.
        _analyticsService.ReportIdentify(ApplicationPlaceAnalytics.DevicesTab, identifyTasks.Count);
    }
}
