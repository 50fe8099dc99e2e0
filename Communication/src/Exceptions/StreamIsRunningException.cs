namespace Communication.Exceptions;

/// <summary>
/// Represents the exceptions thrown by the communication component.
/// </summary>
public class StreamIsRunningException : CommunicationException
{
    /// <summary>
    /// Thrown when an operation needs the stream to be stopped. It carries the last update time in
    /// ms.
    /// </summary>
    private readonly ulong providedLastUpdateTimeStamp;

    /// <summary>
    /// Timestamp of last update in milliseconds
    /// </summary>
    public ulong ProvidedLastUpdateTimeStamp => providedLastUpdateTimeStamp;
}
