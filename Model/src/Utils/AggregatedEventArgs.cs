/*
 * Event arguments that carry a read-only list of individual event arguments, exposed unchanged
 * through AggregatedEvents.
 */
namespace Model.Utils;

public class AggregatedEventArgs<TEventArgs> : EventArgs
{
    private readonly IReadOnlyList<TEventArgs> _aggregatedEvents;

    public AggregatedEventArgs(IReadOnlyList<TEventArgs> aggregatedEvents)
    {
        _aggregatedEvents = aggregatedEvents;
    }

    public IReadOnlyList<TEventArgs> AggregatedEvents => _aggregatedEvents;
}
