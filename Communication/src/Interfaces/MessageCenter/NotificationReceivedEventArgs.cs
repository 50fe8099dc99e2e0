/*
 * Carries one notification to event subscribers. Id, Timestamp, Type and LogLevel are set by the
 * constructor, and the optional payload fields are filled with object initializers. Because Id
 * also has an init accessor, an initializer runs after the constructor and can replace the id it
 * set.
 */
using Communication.Dto.StreamConnection;
using Communication.Interfaces.SystemId;

namespace Communication.Interfaces.MessageCenter;

/// <summary>
///     Event args for the notification received event.
/// </summary>
public class NotificationReceivedEventArgs : EventArgs
{
    public Guid Id { get; init; }
    public DateTimeOffset Timestamp { get; }
    public NotificationType Type { get; }
    public NotificationLogLevel LogLevel { get; }
    public List<Guid>? ResourceIds { get; init; }
    public ulong? MasterKey { get; init; }
    public List<uint>? StreamIds { get; init; }
    public StreamConnectionDto? StreamConnection { get; init; }
    public uint? ErrorCode { get; init; }
    public string? Message { get; init; }
    public AvailableSystemIdDto? SystemId { get; init; }
    public string? Title { get; init; }
    public string? Details { get; init; }
    public int? Count { get; init; }
    /// <summary>
    /// Unlike the other optional collections, this starts as an empty list rather than null.
    /// </summary>
    public List<Guid> ClearedMessageIds { get; init; } = [];
    public uint? AvbInterfaceIndex { get; init; }
    public string? ControllerName { get; init; }
    public uint? ControllerCount { get; init; }
    public string? ControllerGroup { get; init; }

    public NotificationReceivedEventArgs(Guid id, DateTimeOffset timestamp, NotificationType type, NotificationLogLevel logLevel)
    {
        Id = id;
        Timestamp = timestamp;
        Type = type;
        LogLevel = logLevel;
    }
}
