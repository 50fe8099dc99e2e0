namespace Communication.Interfaces.Controller;

/// <summary>
///     Adapter of the remote controllers discovery events.
/// </summary>
public interface IRemoteControllersAdapter : IBaseAdapter<RemoteControllerDiscoveryEventReceivedEventArgs>
{
}
