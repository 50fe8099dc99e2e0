using Communication.Dto.StreamConnection;
using Communication.Interfaces.SystemId;

namespace Communication.Interfaces.MessageCenter;

/// <summary>
///     Event args for the notification received event.
/// </summary>
public class NotificationReceivedEventArgs : EventArgs
{
    /// <summary>
    /// Only Timestamp, Type and LogLevel are get-only with no setter at all, so outside a
    /// constructor they keep their default values.
    /// </summary>
    public Guid Id { get; private init; }
    public DateTimeOffset Timestamp { get; }
    public NotificationType Type { get; }
    public NotificationLogLevel LogLevel { get; }
    /// <summary>
    /// ResourceIds and StreamIds are mutable lists, so handlers can change what other handlers see.
    /// </summary>
    public List<Guid>? ResourceIds { get; private init; }
    public ulong? MasterKey { get; private init; }
    public List<uint>? StreamIds { get; private init; }
    public StreamConnectionDto? StreamConnection { get; private init; }
    public uint? ErrorCode { get; private init; }
    public string? Message { get; private init; }
    public AvailableSystemIdDto? SystemId { get; private init; }
    public string? Title { get; private init; }
    public string? Details { get; private init; }
    public int? Count { get; private init; }
}
