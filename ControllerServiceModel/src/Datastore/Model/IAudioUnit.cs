/*
 * Describes one audio unit: its index, its settable current frequency and its supported sample
 * rates.
 */
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore.Model
{
	public interface IAudioUnit
	{
		uint CurrentFrequency { get; set; }
		ushort Index { get; }
		List<uint> SampleRates { get; }
		bool SupportsSamplingRateConverterForOutput { get; }
		bool SupportsSamplingRateConverterForInput { get; }
	}
}
