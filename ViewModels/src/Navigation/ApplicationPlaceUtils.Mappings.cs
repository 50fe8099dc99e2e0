using Model.Analytics;
using ViewModels.ChannelBasedRouting;
using ViewModels.Devices;
using ViewModels.Network;
using ViewModels.Overview;
using ViewModels.Routing;
using ViewModels.Services.Interfaces;

namespace ViewModels.Navigation;

/// <summary>
/// The entry points of the place mappings: a tab to its place, a place to its tab type and to its
/// analytics value, and an abstract target to the place that shows it in the present view mode.
/// </summary>
public static partial class ApplicationPlaceUtils
{
    public static ApplicationPlace FromTab(IAppTab tab) => tab switch
    {
        IOverviewMainTabViewModel => ApplicationPlace.OverviewTab,
        IRoutingMainTabViewModel => ApplicationPlace.RoutingTab,
        IDevicesMainTabViewModel => ApplicationPlace.DevicesTab,
        INetworkMainTabViewModel => ApplicationPlace.NetworkTab,
        IChannelBasedRoutingMainTabViewModel => ApplicationPlace.ChannelBasedRoutingTab,
        _ => throw new ArgumentOutOfRangeException(nameof(tab), tab, $"No application place for the tab {tab.GetType()}")
    };

    /// <summary>
    /// The view-model type of the tab that shows the place; null for places outside the tabs.
    /// </summary>
    public static Type? ToTabType(this ApplicationPlace place) => place switch
    {
        ApplicationPlace.OverviewTab => typeof(IOverviewMainTabViewModel),
        ApplicationPlace.RoutingTab or ApplicationPlace.RoutingTabListeners or ApplicationPlace.RoutingTabTalkers => typeof(IRoutingMainTabViewModel),
        ApplicationPlace.DevicesTab => typeof(IDevicesMainTabViewModel),
        ApplicationPlace.NetworkTab => typeof(INetworkMainTabViewModel),
        ApplicationPlace.ChannelBasedRoutingTab or ApplicationPlace.ChannelBasedRoutingTabListeners or ApplicationPlace.ChannelBasedRoutingTabTalkers => typeof(IChannelBasedRoutingMainTabViewModel),
        _ => null
    };

    /// <summary>
    /// The analytics enum names every place alike.
    /// </summary>
    public static ApplicationPlaceAnalytics ToAnalytics(this ApplicationPlace place) => Enum.Parse<ApplicationPlaceAnalytics>(place.ToString());

    public static ApplicationPlaceAnalytics AnalyticsFromTab(this IAppTab tab) => FromTab(tab).ToAnalytics();

    /// <summary>
    /// Routing targets open the routing tab in the matrix view mode and the channel-based routing
    /// tab in the channels view mode.
    /// </summary>
    public static ApplicationPlace Resolve(NavigationRequest.AbstractPlace requestedPlace, AppViewMode viewMode)
    {
        var isChannels = viewMode == AppViewMode.Channels;
        return requestedPlace switch
        {
            NavigationRequest.AbstractPlace.Overview => ApplicationPlace.OverviewTab,
            NavigationRequest.AbstractPlace.Routing => isChannels ? ApplicationPlace.ChannelBasedRoutingTab : ApplicationPlace.RoutingTab,
            NavigationRequest.AbstractPlace.ListenerStream or NavigationRequest.AbstractPlace.ListenerChannel =>
                isChannels ? ApplicationPlace.ChannelBasedRoutingTabListeners : ApplicationPlace.RoutingTabListeners,
            NavigationRequest.AbstractPlace.TalkerStream or NavigationRequest.AbstractPlace.TalkerChannel =>
                isChannels ? ApplicationPlace.ChannelBasedRoutingTabTalkers : ApplicationPlace.RoutingTabTalkers,
            NavigationRequest.AbstractPlace.DevicesTab => ApplicationPlace.DevicesTab,
            NavigationRequest.AbstractPlace.NetworkTab => ApplicationPlace.NetworkTab,
            _ => throw new ArgumentOutOfRangeException(nameof(requestedPlace), requestedPlace, null)
        };
    }
}
