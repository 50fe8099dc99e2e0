/*
 * Small helpers for a channel-routing view model: selecting listener streams, applying filters,
 * caching per-device child items by entity id, rebuilding talker lists, previewing drops,
 * dispatching navigation and subscribing to listener changes. A nested highlight-state class holds
 * the hovered item and the items and connection lines tied to it. Refreshing talker items saves
 * the current talker's items before rebuilding from the selected talker.
 */
using ViewModels.RawView.Canvases;
using ViewModels.RawView.Visualization;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using Model.Analytics;
using Model.DynamicMappings;
using ViewModels.CommonObservables;
using ViewModels.Navigation;
using ViewModels.Services.Interfaces;
using ViewModels.Utils;

namespace ViewModels.ChannelBasedRouting
{
    public partial class ChannelRoutingViewModel : ObservableObject, IChannelRoutingViewModel, INavigationAware, IScrollViewerAware<double>
    {
        private sealed partial class ChannelBasedRoutingHighlightState
        {
            private readonly IChannelRoutingViewModel _routingVM;
            private readonly IDynamicMappingsService _dynamicMappingsService;
            /// <summary>
            /// Nullable, so null can stand for no highlight result, as distinct from an empty list.
            /// </summary>
            private List<IRoutingItem>? _currentConnectedToHovered;
            private List<MapChannelConnection>? _currentHighlightedLines;
            private IRoutingItem? _hoveredItem;

            /// <summary>
            /// The lists are passed by ref so the talker-stream routine can create or replace them,
            /// and the caller sees the new lists.
            /// </summary>
            private void HighlightFromDeviceStreamChannel(MultideviceStreamChannel deviceStreamChannel, MultitalkerCollapsableStream talkerStream, ref List<IRoutingItem>? lines, ref List<MapChannelConnection>? connections)
            {
                FindElementsToHighlightFromTalkerStreamChannel(deviceStreamChannel, talkerStream, ref lines, ref connections);
            }
        }

        private void SelectSingleListenerStream(IRoutingItem item)
        {
            // Replaces the whole selection with a one-element collection instead of adding to the
            // current one.
            SelectedTypedListenerStreams = [item];
        }

        private void UpdateTalkerStreamFilter(CollapsableItem item)
        {
            item.UpdateFilter(TalkerStreamFilter, AreFiltersOpen);
        }

        private static void AddItems(NavigliObservableCollection<IRoutingItem> channels, IEnumerable<IRoutingItem> items)
        {
            foreach (var item in items)
            {
                // Items are appended in enumeration order, and entries already in the collection
                // are kept.
                channels.Add(item);
            }
        }

        private void CacheListenerChannels(ObservableDevice listener, ItemsCacheInfo itemsChildChannelsCacheInfo)
        {
            // The cache is keyed by the device's EntityId rather than by the device object.
            _listenerChannelsCache[listener.EntityId] = itemsChildChannelsCacheInfo;
        }

        private void RefreshTalkerItems()
        {
            // This must run before the rebuild, so the previous talker's items are cached before
            // the lists are replaced with items for SelectedTalker.
            CacheCurrentItemsForTalker(_currentTalker);

            var talker = SelectedTalker;

            TalkerChannels.UpdateWith(CreateTalkerChannelItems(talker), true, null);
            TalkerStreams.UpdateWith(CreateTalkerStreamItems(talker), out _, out _, true, null);
        }

        private void ReportChannelsOverviewAnalytics(ChannelOverviewInputEventAnalyticsData data)
        {
            _analyticsService.ReportChangeListenerMappingsChannelsOverview(data);
        }

        private ChannelOperationResult GetDropPreview(IRoutingItem item)
        {
            // The source items come from GetSelectedItemsBasedOnDraggingType, so which selection
            // is checked against the target depends on what DraggingItem is.
            return _channelConnectionsManager.GetConnectionsPreview(GetSelectedItemsBasedOnDraggingType(DraggingItem), item);
        }

        private bool TryGetListenerStreamsCache(ObservableDevice talker, out ItemsCacheInfo? itemsChildChannelsCacheInfo)
        {
            return _listenerStreamsCache.TryGetValue(talker.EntityId, out itemsChildChannelsCacheInfo);
        }

        private static void SetConnectionsToNotSelected(MultideviceCluster cluster, List<ChannelConnection> streamsNotSelectedChannelConnections)
        {
            cluster.ConnectionsToNotSelected = streamsNotSelectedChannelConnections;
        }

        private void DispatchNavigation(NavigationRequestedEventArgs args, bool talker)
        {
            DispatchNavigationRequest(new CBRNavigationRequestData(args, talker));
        }

        private void SubscribeToSelectedListeners(IEnumerable<ObservableDevice> listeners)
        {
            foreach (var listener in listeners)
            {
                // C# events are multicast, so subscribing the same listener twice makes the
                // handler run twice for each change.
                listener.PropertyChanged += SelectedDevicePropertyChanged;
            }
        }

        private bool MatchesListenerChannelFilter(IRoutingItem item)
        {
            return FilterPredicate(item, ListenerChannelFilter);
        }
    }
}
