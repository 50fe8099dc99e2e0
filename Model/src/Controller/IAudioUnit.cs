/*
 * Sampling-rate capabilities of an audio unit: the current Freq, the supported list, and separate
 * input and output conversion flags.
 */
using System.Collections.Generic;
using Model.SamplingRate;

namespace Model.Controller;

public interface IAudioUnit
{
	Freq CurrentSamplingRate { get; }

	List<Freq> SupportedSamplingRates { get; }

	bool SupportsSamplingRateConvertionForInput { get; }

	bool SupportsSamplingRateConvertionForOutput { get; }
}
