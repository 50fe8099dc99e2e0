/*
 * Wraps a device for the devices tab and grades how well its first audio unit and its output
 * streams match the sampling rate shared through the sampling-rate service. The state is
 * recomputed on each update, which runs at construction, when the general rate changes and from
 * stream property handlers. Dispose detaches the same handlers the constructor attaches.
 */
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Controller;
using Model.SamplingRate;
using Model.StreamInfo;
using ViewModels.CommonObservables;

namespace ViewModels.Devices;

[DebuggerDisplay("{Name}; IsVirtual={IsVirtual}")]
public sealed partial class DevicesTabObservableDevice : ObservableDevice, IDisposable
{
	private readonly ISamplingRateService _samplingRateService;
	[ObservableProperty]
	private bool _hasCRFMatchingGeneralSamplingRate;
	[ObservableProperty]
	private DeviceSamplingRateState _samplingRateState;
	[ObservableProperty]
	private bool _hasFirmwareWarning;
	/// <summary>
	/// Two instances are equal only if the base comparison and the EntityId both agree.
	/// </summary>
	public override bool Equals(object? obj) => obj is DevicesTabObservableDevice d && base.Equals(obj) && d.EntityId.Equals(EntityId);
	public override int GetHashCode() => HashCode.Combine(base.GetHashCode(), EntityId);
	protected override void OnUpdate()
	{
		base.OnUpdate();
		// The base constructor updates before this class has its service; the constructor below
		// updates again once it is set.
		if (_samplingRateService is null) return;
		SamplingRateState = ResolveSamplingRateState();
		HasCRFMatchingGeneralSamplingRate = CanBeALeaderForSamplingRate(_samplingRateService.GeneralSamplingRate);
	}
	
	public DeviceSamplingRateState ResolveSamplingRateState()
	{
		var freq = _samplingRateService.GeneralSamplingRate;

		// With no general rate chosen, the device is not inspected and the default state is used.
		if (freq == Freq.Empty) return DeviceSamplingRateState.Default;
		return ResolveSamplingRateStateCore(freq);
	}
	
	private AudioUnitSamplingRateState ResolveAudioUnitSampligRate(Freq freq)
	{
		// Only the first audio unit is graded.
		var audioUnit = CoreDevice.AudioUnits[0];
		if (audioUnit.CurrentSamplingRate == freq) return AudioUnitSamplingRateState.Complying;
		// The checks run in order, so without input SRC any mismatch reads as
		// supported-but-not-selected, whatever the unit supports.
		if (!HasInputSRC) return AudioUnitSamplingRateState.SupportedButNotSelected;
		// Example: unit at 48 kHz, general 44.1 kHz, SRC present and 44.1 kHz supported, giving
		// SrcApplied.
		if (audioUnit.SupportedSamplingRates.Contains(freq)) return AudioUnitSamplingRateState.SrcApplied;
		return AudioUnitSamplingRateState.NotSupported;
	}
	
	private DeviceSamplingRateState ResolveSamplingRateStateCore(Freq freq) =>
		new DeviceSamplingRateState(ResolveAudioUnitSampligRate(freq), ResolveStreamSamplingRate(freq));

	private StreamsSamplingRateState ResolveStreamSamplingRate(Freq freq)
	{
		// A device with no output streams counts as complying.
		if (OutputStreams == null || OutputStreams.Count == 0) return StreamsSamplingRateState.Complying;
		var targetOutputStreams = OutputStreams.Where(x => x.CurrentFormat.Rate == freq);
		if (!targetOutputStreams.Any()) return StreamsSamplingRateState.SupportedButNotSelected;
		
		if (targetOutputStreams.All(s => s.SupportedFormats.Any(f => f.Rate == freq)))
		{
			// Example: three streams, two already at the rate and supporting it, giving
			// SupportedButNotForAllStreams.
			if (OutputStreams.Count > targetOutputStreams.Count()) return StreamsSamplingRateState.SupportedButNotForAllStreams;
			return StreamsSamplingRateState.Complying;
		}

		return StreamsSamplingRateState.NotSupported;
	}

	private void GeneralSamplingRateChanged(object? sender, GeneralSamplingRateChangedEventArgs e)
	{
		Update();
	}
	
	/// <summary>
	/// Handlers are attached before the final Update so later changes recompute the state.
	/// </summary>
	public DevicesTabObservableDevice(IDevice device, ISamplingRateService samplingRateService) : base(device)
	{
		_samplingRateService = samplingRateService;
		_samplingRateService.GeneralSamplingRateChanged += GeneralSamplingRateChanged;
		
		foreach (var item in OutputStreams)
		{
			item.PropertyChanged += OutputStreamPropertyChanged;
		}
		Update();
	}

	public void Dispose()
	{
		_samplingRateService.GeneralSamplingRateChanged -= GeneralSamplingRateChanged;
		foreach (var item in OutputStreams)
		{
			item.PropertyChanged -= OutputStreamPropertyChanged;
		}
	}
}
