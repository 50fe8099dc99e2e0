using System;
using Communication.Dto.Controller;

namespace Communication.Interfaces.Controller;

/// <summary>
/// Event for controller status
/// </summary>
public class ControllerEventReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Both payloads are nullable. Check the event type first, then read only the payload that
    /// matches it.
    /// </summary>
    private readonly ControllerEventType providedControllerEventType;
    private readonly OnlineStatusChangedEventDto? providedOnlineStatusChanged;
    private readonly SelectedInterfaceChangedEventDto? providedSelectedInterfaceChanged;

    /// <summary>
    /// Event of an unknown type, with no payload
    /// </summary>
    public static ControllerEventReceivedEventArgs Unknown { get; } = new();

    private ControllerEventReceivedEventArgs()
    {
    }

    public ControllerEventReceivedEventArgs(OnlineStatusChangedEventDto onlineStatusChanged)
    {
        providedControllerEventType = ControllerEventType.OnlineStatusChanged;
        providedOnlineStatusChanged = onlineStatusChanged;
    }

    public ControllerEventReceivedEventArgs(SelectedInterfaceChangedEventDto selectedInterfaceChanged)
    {
        providedControllerEventType = ControllerEventType.SelectedInterfaceChanged;
        providedSelectedInterfaceChanged = selectedInterfaceChanged;
    }

    /// <summary>
    /// Controller event type
    /// </summary>
    public ControllerEventType ProvidedControllerEventType => providedControllerEventType;

    /// <summary>
    /// Online status changed event
    /// </summary>
    public OnlineStatusChangedEventDto? ProvidedOnlineStatusChanged => providedOnlineStatusChanged;

    /// <summary>
    /// Selected interface changed event
    /// </summary>
    public SelectedInterfaceChangedEventDto? ProvidedSelectedInterfaceChanged => providedSelectedInterfaceChanged;
}
