/*
 * Wraps one network interface event. Each public constructor sets EventType together with its one
 * matching payload and leaves the other two null, so consumers check EventType to know which
 * payload to read.
 */
using Communication.Dto.NetworkInterfaces;

namespace Communication.Interfaces.NetworkInterfaces;

/// <summary>
///     Event args for the network interface received event.
/// </summary>
public class NetworkInterfaceEventReceivedEventArgs : EventArgs
{
    public NetworkInterfaceEventType EventType { get; private init; }
    public InterfaceAddedEventDto? InterfaceAdded { get; private init; }
    public InterfaceUpdatedEventDto? InterfaceUpdated { get; private init; }
    public InterfaceRemovedEventDto? InterfaceRemoved { get; private init; }

    /// <summary>
    /// Event of an unknown type, with no payload
    /// </summary>
    public static NetworkInterfaceEventReceivedEventArgs Unknown { get; } = new();

    /// <summary>
    /// Leaves EventType at its enum default and all payloads null. It is reachable only inside the
    /// class and backs the shared Unknown instance.
    /// </summary>
    private NetworkInterfaceEventReceivedEventArgs()
    {
    }

    public NetworkInterfaceEventReceivedEventArgs(InterfaceAddedEventDto interfaceAdded)
    {
        EventType = NetworkInterfaceEventType.InterfaceAdded;
        InterfaceAdded = interfaceAdded;
    }

    public NetworkInterfaceEventReceivedEventArgs(InterfaceUpdatedEventDto interfaceUpdated)
    {
        EventType = NetworkInterfaceEventType.InterfaceUpdated;
        InterfaceUpdated = interfaceUpdated;
    }

    public NetworkInterfaceEventReceivedEventArgs(InterfaceRemovedEventDto interfaceRemoved)
    {
        EventType = NetworkInterfaceEventType.InterfaceRemoved;
        InterfaceRemoved = interfaceRemoved;
    }
}
