using Communication.Dto.StreamConnection;

namespace Communication.Interfaces.StreamConnections;

/// <summary>
///     Event args for the stream connection received event.
/// </summary>
/// <param name="streamConnectionDto">Connection specification</param>
/// <param name="streamConnectionEventType">Trigger to add/remove connection</param>
public class StreamConnectionReceivedEventArgs(
    StreamConnectionDto streamConnectionDto,
    StreamConnectionEventType streamConnectionEventType)
    : EventArgs
{
    /// <summary>
    /// The DTO and the event type are independent values; whether it is an add or a remove is read
    /// from the type.
    /// </summary>
    public StreamConnectionDto StreamConnectionDto { get; } = streamConnectionDto;
    public StreamConnectionEventType StreamConnectionEventType { get; } = streamConnectionEventType;
}
