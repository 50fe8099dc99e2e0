/*
 * Two toolkit-generated commands each gather the listener stream ids of redundant connections
 * whose destination is the selected talker's endpoint, and hand that list to the controller to
 * unbind. Analytics are reported only after the unbind completes. Any exception is shown in an
 * OK-only dialog on the parent window, tagged with the matching ChannelRouting value.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
{
  [RelayCommand]
  private async Task RouteChannelAsync()
  {
    try
    {
      // Without a talker or at least one listener, the command quietly does nothing and reports no
      // analytics.
      if (SelectedTalker is null || SelectedListeners.Count == 0)
      {
        return;
      }

      // ToList materialises the ids before the await, so the controller receives a fixed snapshot
      // of the matching connections.
      var connectionsToClose = _redundantConnectionsService
        .Connections.Where(a => a.Destination == SelectedTalker.Endpoint.GetEndpoint).Select(a => a.ListenerStreamId).ToList();
      await _controllerService.UnbindStreams(connectionsToClose);
      _analyticsService.ReportButtonActionChannelsOverview(ChannelsOverviewButtonAnalytics.RouteChannel);
    }
    catch (Exception ex)
    {
      // The enum value cast to int identifies which command failed.
      await _torvimexDialogService.ShowDialog(b => b.ForExceptionWithOkOnly(ex, (int)ChannelRouting.RouteChannelAsync), _parentWindowTag);
    }
  }

  [RelayCommand]
  private async Task UnrouteChannelAsync()
  {
    try
    {
      var connectionsToClose = _redundantConnectionsService
        .Connections.Where(a => a.Destination == SelectedTalker.Endpoint.GetEndpoint).Select(a => a.ListenerStreamId).ToList();
      await _controllerService.UnbindStreams(connectionsToClose);
      _analyticsService.ReportButtonActionChannelsOverview(ChannelsOverviewButtonAnalytics.UnrouteChannel);
    }
    catch (Exception ex)
    {
      await _torvimexDialogService.ShowDialog(b => b.ForExceptionWithOkOnly(ex, (int)ChannelRouting.UnrouteChannelAsync), _parentWindowTag);
    }
  }
}
