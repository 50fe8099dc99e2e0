/*
 * Connects one routing item to another through the channel connections manager, then records
 * analytics and reports the new connection when it succeeds. A device format mismatch or a
 * communication failure shows a dialog instead.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using Communication.Exceptions;
using Model;
using Model.Analytics;
using NLog;
using System;
using System.Threading.Tasks;
using ViewModels.Navigation;
using ViewModels.Utils;
using static System.FormattableString;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware,
    IScrollViewerAware<double>
{
    /// <summary>
    /// Takes the source as the first item and the target as the second. Any other count or item
    /// type does nothing.
    /// </summary>
    private async Task ConnectAsync(object[] items)
    {
        try
        {
            if (items.Length != 2)
            {
                return;
            }

            if (items[0] is IRoutingItem fromItem && items[1] is IRoutingItem toItem)
            {
                // The source is wrapped in a one-element list to match the list-based
                // CreateConnections call.
                ChannelOperationResult result = await _channelConnectionsManager.CreateConnections(
                    new SingleItemList<IRoutingItem>(fromItem), toItem);

                // Discard reasons other than these two end silently, with no analytics and no
                // dialog.
                switch (result.DiscardReason)
                {
                    case OperationDiscardReason.None:
                        _analyticsManager.AddChannelOverviewInputAction(ChannelOverviewInputActionType
                            .ChannelOverviewConnect);
                        ReportConnectionAdded(ChannelOverviewInputActionType.ChannelOverviewConnect, result);
                        break;
                    case OperationDiscardReason.DeviceFormatMismatch:
                        await ShowDeviceFormatMismatchDialog();
                        break;
                }
            }
        }
        catch (CommunicationException communicationException)
        {
            // Only communication failures are caught here. Other exceptions reach the caller.
            await ShowCouldNotConnectDialog(communicationException);
        }
    }
}
