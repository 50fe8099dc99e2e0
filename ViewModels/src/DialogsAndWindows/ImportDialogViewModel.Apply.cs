/*
 * Reads the stored import file, sets one general sampling rate, then asks the controller service
 * to load that state onto the matched present devices. Success marks the dialog applied and closes
 * it. A communication failure shows an error dialog instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Communication.Exceptions;
using Model;
using Model.Import;
using Model.SamplingRate;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Import;

namespace ViewModels.DialogsAndWindows;

public partial class ImportDialogViewModel : ObservableObject, IImportDialogViewModel, IDisposable
{
    private async Task ImportForRegisteredDeviceAsync(){
        this._analyticsService.ReportImportAutoMatch(this._lastAutoMatch);

        // Requires import data to be loaded already, because the value is taken without a null
        // check.
        DeviceImportData data = this._deviceImportData.Value!;
        byte[] arr = await File.ReadAllBytesAsync(data.Path);

        // Falls back to Freq.Empty when no common sampling rate is found.
        Freq general = this.SelectCommonSamplingRate() ?? Freq.Empty;
        await this._samplingRateService.SetGeneralSamplingRate(general, Array.Empty<IDevice>());

        try{
            // Keys are the present (target) devices' ids, each given the configuration of its
            // saved device.
            await this._controllerService.SubmitLoadNetworkState(arr, this.Matchings.ToDictionary(m => m.TargetDevice.Id, m => m.SavedDevice.Id));
            this.IsApplied = true;
            this.Close();
        } catch (CommunicationException ex) {
            // The dialog stays open and IsApplied stays unchanged.
            await this._navigliDialogService.ShowDialog(builder => builder
                .UseOperationFailedDialogTemplate(ex, false)
                .Build(), null);
        }
    }
}
