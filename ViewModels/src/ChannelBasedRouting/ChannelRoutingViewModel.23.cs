using ViewModels.RawView.Canvases;
using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using Model;
using Model.Analytics;
using ViewModels.CommandArgs;
using ViewModels.CommonObservables;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    /// <summary>
    /// View model for routing configuration in channel-based mode.
    /// Provides collapsible tree structure grouped by channels and displays explicit connections.
    /// </summary>
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        /// <summary>
        /// Applies a name change to every cluster of a multi-device cluster.
        /// </summary>
        public async Task UpdateNameChoose(object? args)
        {
            // Arguments of any other type are ignored, and nothing is reported.
            if (args is not NameChangedCommandArgs nameChanged)
                return;

            try
            {
                if (nameChanged.DataContext is not MultideviceCluster mux)
                    return;

                // Input clusters report their actual sub-cluster count, while every other cluster
                // type always reports a count of 1.
                if (mux is MultilistenerCluster)
                    _analyticsService.ReportInputClusterNameChanged(mux.Clusters.Count, ApplicationPlaceAnalytics.ChannelRouting);
                else
                    _analyticsService.ReportOutputClusterNameChanged(1, ApplicationPlaceAnalytics.ChannelRouting);

                // Runs every cluster's rename concurrently and waits for all of them; if any one
                // fails, the exception reaches the catch below, so the dialog can appear even
                // though other clusters were already renamed.
                await Task.WhenAll(mux.Clusters
                    .Select(x => channelConnectionsManager.UpdateChannelNames(x, nameChanged.Names))
                    .ToArray());
            }
            catch (Exception)
            {
                // Any exception from reporting or renaming lands here and only opens the dialog;
                // nothing is rethrown to the caller.
                await _navigliDialogService.ShowDialog(_ => new ChangeNameDialogViewModel(), null);
            }
        }
    }
}
