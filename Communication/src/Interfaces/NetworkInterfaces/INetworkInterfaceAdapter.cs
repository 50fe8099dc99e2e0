namespace Communication.Interfaces.NetworkInterfaces;

/// <summary>
///     Adapter of the NetworkInterfaces service: interfaces added, updated and removed.
/// </summary>
public interface INetworkInterfaceAdapter : IBaseAdapter<NetworkInterfaceEventReceivedEventArgs>
{
}
