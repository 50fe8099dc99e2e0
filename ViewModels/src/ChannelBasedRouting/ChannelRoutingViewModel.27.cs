/*
 * Removes the input connection of a routing item through the connection manager, then sends the
 * analytics event that matches the kind of connection removed. Removal is skipped while a drag is
 * in progress. A communication failure is shown to the user as an error dialog.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Communication;
using Communication.Exceptions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using NLog;
using ViewModels.DialogsAndWindows.Interfaces;
using ViewModels.Navigation;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        private async Task DoRemove(IRoutingItem routingItem)
        {
            // Returns without removing or reporting anything while a drag source is set or when
            // the item has no input connection.
            if (DraggedSourceContext != null || !HasAnyInputConnection(routingItem))
            {
                return;
            }

            try
            {
                // ShowStreams is passed on to the manager, and the result tells which connection
                // type was affected.
                ChannelOperationResult result = await _channelConnectionsManager.RemoveConnection(routingItem, ShowStreams);

                // Each connection type has its own analytics event, and a type not matched here is
                // not reported.
                if (result.AffectedConnectionType == ChannelBasedRoutingConnectionType.ChannelToChannel)
                {
                    _analyticsService.ReportDisconnectChannelChannelsOverview(result.IsTargetCollapsable, SelectedListeners.Count);
                }
                else if (result.AffectedConnectionType == ChannelBasedRoutingConnectionType.TalkerMapping)
                {
                    _analyticsService.ReportClearTalkerMappingChannelsOverview(result.IsTargetCollapsable);
                }
                else if (result.AffectedConnectionType == ChannelBasedRoutingConnectionType.ListenerMapping)
                {
                    _analyticsService.ReportClearListenerMappingChannelsOverview(result.IsTargetCollapsable, SelectedListeners.Count);
                }
                else if (result.AffectedConnectionType == ChannelBasedRoutingConnectionType.StreamToStream)
                {
                    // Stream removal reports only the listener count, with no collapsable flag.
                    _analyticsService.ReportRemoveStreamConnectionChannelsOverview(SelectedListeners.Count);
                }
            }
            catch (CommunicationException ex)
            {
                // Only CommunicationException is caught, and it is shown as an Ok-only dialog on
                // the parent window.
                await _navigliDialogService.ShowDialog(_ => new CommunicationErrorDialogViewModel(
                        _,
                        ex,
                        new CommonDialogViewModelArguments(WindowStartupTypes.Regular, DialogButtons.Ok)),
                    _parentWindowTag);
            }
        }
    }
}
