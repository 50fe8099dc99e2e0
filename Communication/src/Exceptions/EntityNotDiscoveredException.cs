namespace Communication.Exceptions;

/// <summary>
/// Thrown when an entity has not been discovered. It carries the time of its last update in ms.
/// </summary>
public class EntityNotDiscoveredException : CommunicationException
{
    private readonly ulong providedLastUpdater;

    /// <summary>
    /// Timestamp of last update in milliseconds
    /// </summary>
    public ulong ProvidedLastUpdater => providedLastUpdater;
}
