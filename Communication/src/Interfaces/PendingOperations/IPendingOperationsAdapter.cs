namespace Communication.Interfaces.PendingOperations;

/// <summary>
///     Adapter of the pending operations events.
/// </summary>
public interface IPendingOperationsAdapter : IBaseAdapter<PendingOperationReceivedEventArgs>
{
    /// <summary>Makes the controller report pending operations or not (debug).</summary>
    Task SimulatePendingOperations(bool isPending);
}
