namespace Communication.Interfaces.SystemId;

/// <summary>
///     Event args for the available systems id changed event.
/// </summary>
/// <param name="removed">Removed systems</param>
/// <param name="available">Available systems</param>
public class AvailableSystemsIdChangedEventArgs(
    IReadOnlyCollection<AvailableSystemIdDto> removed,
    IReadOnlyCollection<AvailableSystemIdDto> available)
    : EventArgs
{
    /// <summary>
    /// The collections are stored as given, not copied, so a later change by the raiser shows
    /// through to handlers.
    /// </summary>
    public IReadOnlyCollection<AvailableSystemIdDto> Removed { get; } = removed;
    public IReadOnlyCollection<AvailableSystemIdDto> Available { get; } = available;
}
