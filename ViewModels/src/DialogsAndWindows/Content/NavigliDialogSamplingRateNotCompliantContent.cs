using System.Collections.Generic;
using ViewModels.Devices;
using Model.SamplingRate;

namespace ViewModels.DialogsAndWindows.Content;

/// <summary>
/// ViewModel of a sampling rate not compliant content, containing a list of devices and the required target rate.
/// </summary>
public record NavigliDialogSamplingRateNotCompliantContent(IList<DevicesTabObservableDevice> Devices, Freq TargetRate);
