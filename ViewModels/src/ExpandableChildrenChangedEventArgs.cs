/*
 * Immutable event data that pairs a child-change category with the collection change notification
 * behind it, both fixed in the constructor.
 */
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

        public ExpandableChildrenChangedEventArgs(ExpandableChildrenChangedEventType type, NotifyCollectionChangedEventArgs arg)
        {
            this.type = type;
            this.arg = arg;
        }

        public ExpandableChildrenChangedEventType ChangeType => type;

        /// <summary>
        /// Returns the collection change exactly as passed to the constructor, which does not check
        /// it for null.
        /// </summary>
        public NotifyCollectionChangedEventArgs AlterData => arg;
    }
}
