/*
 * Helpers for a partial channel routing view model that manage stream and channel connections
 * between talkers and listeners. The largest helper rebuilds the map connections from two sources:
 * media clock channel mappings resolved against a flat list of routing items, and the entries held
 * by the redundant connections service. It first resets the selection state of the stream and
 * channel collections, then passes one combined read-only list to UpdateMapConnections. Other
 * helpers find child items by index, collapse drag items that are no longer affected, and refresh
 * the default talker when navigation arrives without request data.
 */
using ViewModels.RawView.Visualization;
using static ViewModels.CommonObservables.ObservableDevice;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Communication;
using CommunityToolkit.Mvvm.Messaging;
using Model;
using Model.DynamicMappings;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Settings;
using ViewModels.Teaching;
using ViewModels.Utils;
using System.Net.NetworkInformation;
using NLog;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject,
                                           IChannelRoutingViewModel,
                                           INavigationAware,
                                           IScrollViewerAware<double>
    {
        public NavigliObservableCollection<IRoutingItem> AllRoutingItems => czo;

        private void CollapseExpandListenerStreams()
        {
            CollapseExpandCollection(ListenerStreams);
        }

        private void DismissStreamConnectionTeachingTip() => _teachingTipsService.Dismiss(TeachingTip.CbrStreamsStreamConnection, TeachingTipAnalyticsBehavior.Default);

        private void InvalidateDataStateAndRefresh(string cbrNavigationRequestData)
        {
            InvalidateDataState();
            // With non-empty request data the state is still invalidated, but no talker is
            // refreshed or selected here.
            if (string.IsNullOrEmpty(cbrNavigationRequestData))
            {
                RefreshAndSelectDefaultTalker();
            }
        }

        private void UpdateMediaClockAndRedundantMapConnections(IEnumerable<IRoutingItem> smallResult)
        {
            const string mediaClockChannelNumber = "MC";
            var mappingsForCluster = SelectedListeners.SelectMany(x => x.GetChannelMappings().Where(x => x.ChType == mediaClockChannelNumber)).GroupBy(x => x.DestinationIndex).ToDictionary(x => x.Key, x => x.ToList());
            // Each media clock mapping becomes a pair of items taken from smallResult by one-based
            // position: for example, InputOffset 8 and DestinationIndex 2 give index 9 for the
            // listener side. If there is no current talker, or either index is out of range, the
            // pair is dropped. Duplicate pairs are reduced to the first one, so that one supplies
            // IsSelected.
            var mcMapConnection = SelectedListeners.SelectMany(listener => listener.GetChannelMappings().Where(mapping => mapping.ChType == mediaClockChannelNumber)
                                                                                                        .Select(mapping => (smallResult.ElementAtOrDefault((int)(listener.InputOffset + mapping.DestinationIndex - 1)), _currentTalker is null ? null : smallResult.ElementAtOrDefault((int)(_currentTalker.OutputOffset + mapping.SourceIndex - 1)), mapping.IsSelected))
                                                                                                        .Where(streamData => streamData.Item1 is not null && streamData.Item2 is not null))
                                                   .GroupBy(streamData => (streamData.Item1, streamData.Item2))
                                                   .Select(streamData => streamData.First())
                                                   .Select(streamData => new MapChannelConnection(streamData.Item1, streamData.Item2, streamData.IsSelected))
                                                   .ToList();

            //Redundant Connection Checks
            var addedConnections = _redundantConnectionsService.Connections.Where(request => request.AdvChannel != TRChannel.Stream && request.AdvChannel != TRChannel.Device);
            // Redundant connections whose talker differs from SelectedTalker are grouped by
            // TalkerEntityId and applied to TalkerStreams. Those matching SelectedTalker are
            // applied to ListenerStreams.
            var lowAndHighConnections = addedConnections.Where(request => request.Talker != null && request.Talker.EntityId != SelectedTalker?.EntityId);
            var connPerTalkerStream = lowAndHighConnections.GroupBy(request => request.TalkerEntityId).ToDictionary(group => group.Key, group => group.ToList());
            var notSelectedLowAndHighConnections = addedConnections.Where(request => request.Talker != null && request.Talker.EntityId == SelectedTalker?.EntityId);
            var connPerTalkerStreamNotSelected = notSelectedLowAndHighConnections.GroupBy(request => request.TalkerEntityId).ToDictionary(group => group.Key, group => group.ToList());

            SetStreamConnectionsToNotSelected(TalkerStreams, connPerTalkerStream);
            SetStreamConnectionsToNotSelected(ListenerStreams, connPerTalkerStreamNotSelected);

            // Empty collections are passed so that no channel connection is kept as selected.
            SetChannelConnectionsToNotSelected(TalkerChannels, []);
            SetChannelConnectionsToNotSelected(ListenerChannels, []);

            // Media clock connections come first in the combined list, followed by
            // mapChannelConnection and then lowAndHighConnectionService.
            List<MapChannelConnection> mapConnections = [.. mcMapConnection];

            mapConnections.AddRange([.. mapChannelConnection]);
            mapConnections.AddRange([.. lowAndHighConnectionService]);

            UpdateMapConnections(new ReadOnlyCollection<MapChannelConnection>([.. mapConnections]));
        }

        /// <summary>
        /// Returns null when no child has the given item index.
        /// </summary>
        private IRoutingItem FindClusterByIndex(CollapsableChannel collapsableChannel, int indexInList) => collapsableChannel.ChildItems.FirstOrDefault(x => x.GetItemIndex() == indexInList);

        private void SetAffectedDragItems(HashSet<IRoutingItem> affectedDragItems)
        {
            // Items in the previous set but not in the new one are collapsed before the set is
            // replaced. Items present in both keep their expansion state.
            _affectedDragItems.Except(affectedDragItems).ToList().ForEach(x => x.IsExpanded = false);
            _affectedDragItems = affectedDragItems;
        }

        private bool IsSelectedTalkerConnection(ConnectionData data)
        {
            // Throws if data.Talker or SelectedTalker is null.
            return data.Talker.EntityId == SelectedTalker.EntityId;
        }

        private IRoutingItem FindStreamChannelByIndex(MultideviceCollapsableStream multideviceCollapsableStream, int sourceChannelNumber, int targetIndex, bool isSameStream)
        {
            // Only targetIndex is used for the match, and the result is null when no channel item
            // has that ChildIndex.
            return multideviceCollapsableStream.ChannelItems.FirstOrDefault(x => x.ChildIndex == targetIndex);
        }
    }
}
