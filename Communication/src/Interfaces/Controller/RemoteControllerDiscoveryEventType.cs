namespace Communication.Interfaces.Controller;

/// <summary>
/// Kind of a remote controller discovery event
/// </summary>
public enum RemoteControllerDiscoveryEventType
{
    DiscoveredOrUpdated,
    Lost,
}
