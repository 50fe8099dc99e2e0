using ViewModels.ChannelBasedRouting;
using ViewModels.Devices;
using ViewModels.Navigation;
using ViewModels.Network;
using ViewModels.Overview;
using ViewModels.Routing;
using ViewModels.Services.Interfaces;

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
      IChannelBasedRoutingMainTabViewModel channelBasedRoutingTabViewModel,
      IAppViewModeService viewModeService,
      INavigationService navigationService)
   {
      OverviewTabViewModel = overviewTabViewModel;
      RoutingTabViewModel = routingTabViewModel;
      DevicesTabViewModel = devicesTabViewModel;
      NetworkTabViewModel = networkTabViewModel;
      ChannelBasedRoutingTabViewModel = channelBasedRoutingTabViewModel;

      // The Network tab is always there; the view mode shows either the Routing (matrix) or the
      // Channel-based routing (channels) tab.
      networkTabViewModel.IsTabVisible = networkTabViewModel.IsTabSelectable = true;
      routingTabViewModel.IsTabSelectable = channelBasedRoutingTabViewModel.IsTabSelectable = true;
      ShowViewModeTabs(viewModeService.AppViewMode);
      viewModeService.AppViewModeChanged += (_, args) =>
      {
         ShowViewModeTabs(args.Mode);
         // A routing tab that the new view mode hides gives the selection to the one it shows.
         IAppTab shown = args.Mode == AppViewMode.Matrix ? RoutingTabViewModel : ChannelBasedRoutingTabViewModel;
         IAppTab hidden = args.Mode == AppViewMode.Matrix ? ChannelBasedRoutingTabViewModel : RoutingTabViewModel;
         if (hidden.IsTabSelected)
            navigationService.Navigate(NavigationRequest.From(hidden).ToExplicitTab(shown));
      };
   }

   private void ShowViewModeTabs(AppViewMode viewMode)
   {
      RoutingTabViewModel.IsTabVisible = viewMode == AppViewMode.Matrix;
      ChannelBasedRoutingTabViewModel.IsTabVisible = viewMode == AppViewMode.Channels;
   }

   public IOverviewMainTabViewModel OverviewTabViewModel { get; }
   public IRoutingMainTabViewModel RoutingTabViewModel { get; }
   public IDevicesMainTabViewModel DevicesTabViewModel { get; }
   public INetworkMainTabViewModel NetworkTabViewModel { get; }
   public IChannelBasedRoutingMainTabViewModel ChannelBasedRoutingTabViewModel { get; }
}
