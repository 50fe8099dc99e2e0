namespace ViewModels.ChannelBasedRouting;

/// <summary>
/// A row of a routing column that is neither dragged nor dropped on, such as a stream's status row.
/// </summary>
public interface IStaticRoutingItem : IRoutingItem
{
}
