namespace Communication.Interfaces.MessageCenter;

/// <summary>
///     Adapter of the MessageCenter service: the notifications of the controller.
/// </summary>
public interface IMessageCenterAdapter : IBaseAdapter<NotificationReceivedEventArgs>
{
    /// <summary>Turns the debug logs of the controller on or off.</summary>
    Task SetupDebugLogs(bool enable);
}
