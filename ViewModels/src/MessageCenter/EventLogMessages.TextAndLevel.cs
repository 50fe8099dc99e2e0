using Communication.Interfaces.MessageCenter;
using Model.MessageCenter;

namespace ViewModels.MessageCenter;

/// <summary>
/// The event-log entry's text, whether it leads somewhere, and its level.
/// </summary>
public abstract partial class EventLogMessage
{
    /// <summary>
    /// An entry about a connection or a device leads to it when clicked.
    /// </summary>
    public bool Clickable => _logMessage.Connection is not null || _entityId.HasValue;

    /// <summary>
    /// The localized text of the entry's notification type, filled with the entry's own text.
    /// </summary>
    protected virtual string GetMessageString(LogMessage logMessage)
        => _localizationService.ResolveEventLogMessageLocalization(logMessage.Type, logMessage.Text);

    protected void UpdateMessage() => Message = GetMessageString(_logMessage);

    private static EventLogLevel ToEventLogLevel(NotificationLogLevel level) => level switch
    {
        NotificationLogLevel.Trace => EventLogLevel.Trace,
        NotificationLogLevel.Debug => EventLogLevel.Debug,
        NotificationLogLevel.Info => EventLogLevel.Info,
        NotificationLogLevel.Warning => EventLogLevel.Warning,
        _ => EventLogLevel.Error
    };
}
