namespace Communication.Interfaces.Controller;

/// <summary>
///     Adapter of the ControllerNetworkState service: the interfaces the controller runs on, its
///     online state and the offline endpoint.
/// </summary>
public interface IControllerNetworkStateAdapter : IBaseAdapter<ControllerEventReceivedEventArgs>
{
    /// <summary>Starts an offline controller service and returns where it listens.</summary>
    Task<OfflineEndpointInfo> CreateOfflineEndpoint(bool loadCurrentDevices);

    /// <summary>Sets the network interfaces of the controller, interface index to interface id.</summary>
    Task SetInterfaces(Dictionary<uint, string> interfaces);
}
