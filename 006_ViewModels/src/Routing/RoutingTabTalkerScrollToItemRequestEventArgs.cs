using System;

namespace ViewModels.Routing
{
    /// <summary>
    /// Carries the stream item with its logical cluster group and observable cluster item, so the
    /// talker list can locate it.
    /// </summary>
    public class RoutingTabTalkerScrollToItemRequestEventArgs : EventArgs
    {
        private readonly IStreamItem _item;
        private readonly LogicalClusterGroup _logicalGroup;
        private readonly ObservableAudioClusterItem _observableItem;

        public IStreamItem Item => _item;

        public LogicalClusterGroup LogicalGroup => _logicalGroup;

        public ObservableAudioClusterItem ObservableItem => _observableItem;
    }
}
