/*
 * Handles a drop in the channel routing view by connecting the dropped items to the item under the
 * cursor. The selected items of the dropped kind are passed to the connection manager. On full
 * success, selections are cleared and the action is reported. A format mismatch or a communication
 * error shows a dialog instead.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model;
using Model.Analytics;
using Model.Controller;
using ViewModels.Navigation;
using ViewModels.Routing;
using ViewModels.Utils;
using Communication.Exceptions;
using ViewModels.Devices;

namespace ViewModels.ChannelBasedRouting;

public partial class ChannelRoutingViewModel :
    ObservableObject,
    IChannelRoutingViewModel,
    INavigationAware,
    IScrollViewerAware<double>
{
    #region Drag drop handling

    private async Task HandleDroppingRoutingItems(object droppedItem)
    {
        // Drops of non-routing objects, or drops with no hovered target, are ignored silently.
        if (droppedItem is not IRoutingItem routingItem || DragHoveredItem == null)
        {
            // There is no item we can handle dragging with.
            return;
        }

        List<IRoutingItem> selectedItems = GetSelectedItemsBasedOnDraggingType(routingItem);

        try
        {
            // Try to connect them
            ChannelOperationResult result = await _channelConnectionsManager.CreateConnections(
                selectedItems, DragHoveredItem);

            // Selections are kept unless nothing was discarded, so the user can retry after a
            // partial or failed connect.
            if (result.DiscardReason == OperationDiscardReason.NothingDiscarded)
            {
                // Only the talker selection matching the dropped item's type is cleared, while
                // both listener selections are always cleared.
                switch (routingItem)
                {
                    case TalkerStreamDto:
                        SelectedTypedTalkerStreams.Clear();
                        SelectedTalkerStreams.Clear();
                        break;
                    case TalkerClusterDto:
                        SelectedTalkerClusters.Clear();
                        SelectedTypedTalkerClusters.Clear();
                        break;
                }

                SelectedListenerStreamItems.Clear();
                SelectedTypedListenerStreams.Clear();
                ReportConnectionAdded(ChannelOverviewInputActionType.DragAndDrop, result);
            }

            // Other discard reasons end here without any feedback.
            if (result.DiscardReason == OperationDiscardReason.DeviceFormatMismatch)
            {
                await ShowDeviceFormatMismatchDialog();
            }
        }
        catch (CommunicationException e)
        {
            await ShowCouldNotConnectDialog(e);
        }
    }

    #endregion
}
