/*
 * Changes the sampling rate for every listed device. The new rate is selected right away, then the
 * user confirms any devices it would interrupt and any that would become non-compliant. Declining
 * either dialog restores the previous rate. Once both are confirmed, the rate is sent to the
 * sampling-rate service, and any listed exception raised by that call is reported in a failure
 * dialog.
 */
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.SamplingRate;
using System.Linq;
using System.Threading.Tasks;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
    #region Private Methods

    private async Task ChangeSamplingRateAsync(Freq newValue)
    {
        // Kept so that declining either confirmation dialog can restore the earlier selection.
        var previousSamplingRate = SelectedSamplingRate;
        var nonCompliantDevices = ResolveNonCompliantDevices(newValue);
        SelectedSamplingRate = newValue;

        if (_samplingRateService.ResolveInterruptedDevices(Devices.Select(device => device.CoreDevice), newValue).Any())
        {
            var result = await _navigliDialogService.ShowDialog(BuildInterruptedDevicesDialog());
            // A null or non-bool dialog result counts as declining, the same as false.
            if (result is not bool confirmed || !confirmed)
            {
                SelectedSamplingRate = previousSamplingRate;
                return;
            }
        }

        if (nonCompliantDevices.Any())
        {
            var result = await _navigliDialogService.ShowDialog(BuildNonCompliantDevicesDialog(nonCompliantDevices));
            if (result is not bool confirmed || !confirmed)
            {
                SelectedSamplingRate = previousSamplingRate;
                return;
            }
        }

        // Set only after both confirmations, so a declined change leaves the flag as it was.
        IsAnyDeviceNotCompliant = nonCompliantDevices.Any();

        try
        {
            await _samplingRateService.SetGeneralSamplingRate(newValue, Devices.Select(device => device.CoreDevice));
        }
        catch (EntityLockedException ex)
        {
            // The selected rate is not reverted here; only the failure dialog is shown.
            await _navigliDialogService.ShowDialog(_navigliDialogService.GetViewModelBuilder().UseOperationFailedDialogTemplate(ex, false).Build());
        }
        catch (StreamIsRunningException ex)
        {
            // The exception names no device here, so the failure dialog is shown as for the other
            // communication errors.
            await _navigliDialogService.ShowDialog(_navigliDialogService.GetViewModelBuilder().UseOperationFailedDialogTemplate(ex, false).Build());
        }
        catch (CommunicationException ex)
        {
            await _navigliDialogService.ShowDialog(_navigliDialogService.GetViewModelBuilder().UseOperationFailedDialogTemplate(ex, false).Build());
        }
    }

    #endregion
}
