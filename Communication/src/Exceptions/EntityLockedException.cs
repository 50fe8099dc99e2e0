namespace Communication.Exceptions;

/// <summary>
/// Thrown when an entity is locked. It carries the time of its last online update.
/// </summary>
public class EntityLockedException : CommunicationException
{
    private readonly ulong providedLastOnLineUpdate;

    /// <summary>
    /// Timestamp of last update in milliseconds
    /// </summary>
    public ulong ProvidedLastOnLineUpdate => providedLastOnLineUpdate;
}
