using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.SamplingRate;
using System.Linq;
using System.Threading.Tasks;

namespace ViewModels.Devices;

public partial class DevicesMainTabViewModel : ObservableObject, IDevicesMainTabViewModel, IAppTab
{
    #region Private Methods

    /// <summary>
    /// Applies a new general sampling rate to all listed devices, asking first when running
    /// acquisitions would be interrupted or some devices do not support the rate; a declined dialog
    /// restores the previous rate and stops.
    /// </summary>
    private async Task ChangeSamplingRateAsync(Freq newValue)
    {
        var previousSamplingRate = SelectedSamplingRate;
        // Resolved before SelectedSamplingRate changes, so the check sees the state from before
        // the switch.
        var nonCompliantDevices = ResolveNonCompliantDevices(newValue);
        SelectedSamplingRate = newValue;

        if (_samplingRateService.ResolveInterruptedDevices(Devices.Select(device => device.Device), newValue).Any())
        {
            var result = await _torvimexDialogService.ShowDialogAsync(BuildInterruptedDevicesDialog());
            // A null or non-bool dialog result counts as a refusal, the same as false.
            if (result is not bool confirmed || !confirmed)
            {
                SelectedSamplingRate = previousSamplingRate;
                return;
            }
        }

        if (nonCompliantDevices.Any())
        {
            var result = await _torvimexDialogService.ShowDialogAsync(BuildNonCompliantDevicesDialog(nonCompliantDevices));
            if (result is not bool confirmed || !confirmed)
            {
                SelectedSamplingRate = previousSamplingRate;
                return;
            }
        }

        // Set only after both confirmations, so a declined change leaves the flag untouched.
        IsAnyDeviceNotCompliant = nonCompliantDevices.Any();

        try
        {
            await _samplingRateService.SetGeneralSamplingRate(newValue, Devices.Select(device => device.Device));
        }
        catch (EntityLockedException ex)
        {
            await _torvimexDialogService.ShowDialogAsync(_torvimexDialogService.GetViewModelBuilder().UseOperationFailedDialogTemplate(ex, false).Build());
        }
        catch (StreamIsRunningException ex)
        {
            // The failure dialog is only shown when the reported device is one of this tab's
            // devices.
            var device = Devices.FirstOrDefault(observableDevice => observableDevice.Device.Equals(ex.Device));
            var dialog = _torvimexDialogService.GetViewModelBuilder().UseOperationFailedDialogTemplate(ex, false).Build();
            if (device is not null)
            {
                await _torvimexDialogService.ShowDialogAsync(dialog);
            }
        }
        catch (CommunicationException ex)
        {
            await _torvimexDialogService.ShowDialogAsync(_torvimexDialogService.GetViewModelBuilder().UseOperationFailedDialogTemplate(ex, false).Build());
        }
    }

    #endregion
}
