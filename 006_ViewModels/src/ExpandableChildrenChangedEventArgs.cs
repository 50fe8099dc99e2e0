using System;
using System.Collections.Specialized;

namespace ViewModels
{
    /// <summary>
    /// Pairs the kind of child change with the underlying collection change.
    /// </summary>
    public class ExpandableChildrenChangedEventArgs : System.EventArgs
    {
        private readonly ExpandableChildrenChangedEventType type;
        private readonly NotifyCollectionChangedEventArgs arg;
    }
}
