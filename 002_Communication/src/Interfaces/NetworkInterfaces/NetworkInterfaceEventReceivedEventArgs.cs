using Communication.Dto.NetworkInterfaces;

namespace Communication.Interfaces.NetworkInterfaces;

/// <summary>
///     Event args for the network interface received event.
/// </summary>
public class NetworkInterfaceEventReceivedEventArgs : EventArgs
{
    /// <summary>
    /// The setters are private init, so these properties can only be set from inside this class;
    /// the three DTOs are nullable.
    /// </summary>
    public NetworkInterfaceEventType EventType { get; private init; }
    public InterfaceAddedEventDto? InterfaceAdded { get; private init; }
    public InterfaceUpdatedEventDto? InterfaceUpdated { get; private init; }
    public InterfaceRemovedEventDto? InterfaceRemoved { get; private init; }
}
