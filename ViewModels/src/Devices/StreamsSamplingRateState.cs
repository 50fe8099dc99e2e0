/*
 * Lists where the streams' sampling rate stands, including the case where only some streams
 * support it.
 */
namespace ViewModels.Devices;

public enum StreamsSamplingRateState
{
   Complying,
   SupportedButNotSelected,
   SupportedButNotForAllStreams,
   NotSupported
}
