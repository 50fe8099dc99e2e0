/*
 * Event data that carries a stream item, a logical cluster group and an observable audio cluster
 * item. All three are set once in the constructor and exposed read-only as Stream, ChannelGroup
 * and Channel.
 */
using System;

namespace ViewModels.Routing
{
    public class RoutingTabTalkerScrollToItemRequestEventArgs : EventArgs
    {
        private readonly IStreamItem _item;
        private readonly LogicalClusterGroup _logicalGroup;
        private readonly ObservableAudioClusterItem _observableItem;

        public RoutingTabTalkerScrollToItemRequestEventArgs(IStreamItem item, LogicalClusterGroup logicalGroup, ObservableAudioClusterItem observableItem)
        {
            _item = item;
            _logicalGroup = logicalGroup;
            _observableItem = observableItem;
        }

        public IStreamItem Stream => _item;

        public LogicalClusterGroup ChannelGroup => _logicalGroup;

        public ObservableAudioClusterItem Channel => _observableItem;
    }
}
