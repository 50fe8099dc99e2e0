namespace Communication.Interfaces.MessageCenter;

/// <summary>
///     Severity of a message center notification, from the least to the most severe.
/// </summary>
public enum NotificationLogLevel
{
    Trace,
    Debug,
    Info,
    Warning,
    Error,
    Critical,
}
