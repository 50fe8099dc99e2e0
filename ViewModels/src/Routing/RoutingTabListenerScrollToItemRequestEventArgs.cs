/*
 * Event data that holds one stream item, set at construction and read back through Item.
 */
using System;

namespace ViewModels.Routing
{
    public class RoutingTabListenerScrollToItemRequestEventArgs : EventArgs
    {
        private readonly IStreamItem _item;

        public RoutingTabListenerScrollToItemRequestEventArgs(IStreamItem item)
        {
            _item = item;
        }

        public IStreamItem Item => _item;
    }
}
