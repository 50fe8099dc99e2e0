using ViewModels.ChannelBasedRouting;
using ViewModels.Devices;
using ViewModels.Network;
using ViewModels.Overview;
using ViewModels.Routing;

namespace ViewModels.MainWindow;

/// <summary>
/// The main window's tabs: Overview, Routing, Devices, Network and Channel-based routing.
/// </summary>
public class AppTabsContainer
{
   public AppTabsContainer(IOverviewMainTabViewModel overviewTabViewModel,
      IRoutingMainTabViewModel routingTabViewModel,
      IDevicesMainTabViewModel devicesTabViewModel,
      INetworkMainTabViewModel networkTabViewModel,
      IChannelBasedRoutingMainTabViewModel channelBasedRoutingTabViewModel)
   {
      OverviewTabViewModel = overviewTabViewModel;
      RoutingTabViewModel = routingTabViewModel;
      DevicesTabViewModel = devicesTabViewModel;
      NetworkTabViewModel = networkTabViewModel;
      ChannelBasedRoutingTabViewModel = channelBasedRoutingTabViewModel;
   }

   public IOverviewMainTabViewModel OverviewTabViewModel { get; }
   public IRoutingMainTabViewModel RoutingTabViewModel { get; }
   public IDevicesMainTabViewModel DevicesTabViewModel { get; }
   public INetworkMainTabViewModel NetworkTabViewModel { get; }
   public IChannelBasedRoutingMainTabViewModel ChannelBasedRoutingTabViewModel { get; }
}
