namespace ViewModels.Devices;

/// <summary>
/// Stores whether sample rate settings are supported and currently selected for the selected device.
/// </summary>
/// <param name="AudioUnitState">Whether settings have been successfully applied for selected audio unit and sample rate</param>
/// <param name="StreamsState">Whether settings have been successfully applied for selected stream format</param>
public record DeviceSamplingRateState(AudioUnitSamplingRateState AudioUnitState, StreamsSamplingRateState StreamsState)
{
    /// <summary>
    /// Default state where settings are complying
    /// </summary>
    public static readonly DeviceSamplingRateState Default
        = new(AudioUnitSamplingRateState.Complying, StreamsSamplingRateState.Complying);
}
