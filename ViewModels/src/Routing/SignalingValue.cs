/*
 * Gives a signal's state: not supported, present or not present.
 */
namespace ViewModels.Routing;

public enum SignalingValue
{
    NotSupported,
    SignalPresent,
    SignalNotPresent
}
