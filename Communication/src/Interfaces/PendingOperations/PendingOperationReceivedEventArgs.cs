namespace Communication.Interfaces.PendingOperations;

/// <summary>
///     Event args for the pending operation received event.
/// </summary>
public class PendingOperationReceivedEventArgs(bool awaited) : EventArgs
{
    /// <summary>
    /// A single flag holds all the state of the event.
    /// </summary>
    public bool Awaited { get; } = awaited;
}
