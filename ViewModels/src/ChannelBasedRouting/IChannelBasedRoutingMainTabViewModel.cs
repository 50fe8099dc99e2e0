using ViewModels.Navigation;

namespace ViewModels.ChannelBasedRouting;

/// <summary>
/// The channel-based routing tab.
/// </summary>
public interface IChannelBasedRoutingMainTabViewModel : IAppTab, INavigationAware
{
}
