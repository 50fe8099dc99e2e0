/*
 * Carries an audio unit's current sampling rate, its supported rates and SRC flags for input and
 * output. The constructor and Deconstruct take the same four values in the same order, so an
 * instance can be built positionally and split back into variables.
 */
using System.Collections.Generic;

namespace Communication.Dto.Controller;

/// <summary>State of Audio Unit.</summary>
public record AudioUnitDto
{
    public AudioUnitDto(uint CurrentSamplingRate, List<uint> SupportedSamplingRates, bool SupportsSRCForInput, bool SupportSRCForOutput)
    {
        this.CurrentSamplingRate = CurrentSamplingRate;
        this.SupportedSamplingRates = SupportedSamplingRates;
        this.SupportsSRCForInput = SupportsSRCForInput;
        this.SupportSRCForOutput = SupportSRCForOutput;
    }

    public uint CurrentSamplingRate { get; init; }
    /// <summary>
    /// The constructor keeps the caller's list itself, not a copy, and record equality compares it
    /// by reference.
    /// </summary>
    public List<uint> SupportedSamplingRates { get; init; }
    public bool SupportsSRCForInput { get; init; }
    public bool SupportSRCForOutput { get; init; }

    public void Deconstruct(out uint CurrentSamplingRate, out List<uint> SupportedSamplingRates, out bool SupportsSRCForInput, out bool SupportSRCForOutput)
    {
        CurrentSamplingRate = this.CurrentSamplingRate;
        SupportedSamplingRates = this.SupportedSamplingRates;
        SupportsSRCForInput = this.SupportsSRCForInput;
        SupportSRCForOutput = this.SupportSRCForOutput;
    }
}
