/*
 * Lists the states of an audio unit's sampling rate, from complying through SRC applied to not
 * supported.
 */
namespace ViewModels.Devices;

public enum AudioUnitSamplingRateState
{
   Complying,
   SrcApplied,
   SupportedButNotSelected,
   NotSupported
}
