namespace Communication.Interfaces.Counters;

/// <summary>
///     Adapter of the entity counters.
/// </summary>
public interface IEntityCountersAdapter : IBaseAdapter<EntityCountersReceivedEventArgs>
{
}
