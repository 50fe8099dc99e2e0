/*
 * Reports a change to redundant-connection device lists as four collections: listeners added and
 * removed, and talkers added and removed. The constructor stores the references it receives, and
 * two flags summarize each side.
 */
using System;
using System.Collections.Generic;
using ViewModels.CommonObservables;

namespace ViewModels.Services.Interfaces
{
    public class RedundantConnectionsDeviceListChangedEventArgs : EventArgs
    {
        private readonly IReadOnlyCollection<ObservableDevice> _addedListeners;

        private readonly IReadOnlyCollection<ObservableDevice> _removedListeners;

        private readonly IReadOnlyCollection<ObservableDevice> _addedTalkers;

        private readonly IReadOnlyCollection<ObservableDevice> _removedTalkers;

        /// <summary>
        /// Every argument must be non-null, because HasListenerChanges and HasTalkerChanges read
        /// Count on each one. Pass an empty collection for a side with no changes.
        /// </summary>
        public RedundantConnectionsDeviceListChangedEventArgs(
            IReadOnlyCollection<ObservableDevice> addedListeners,
            IReadOnlyCollection<ObservableDevice> removedListeners,
            IReadOnlyCollection<ObservableDevice> addedTalkers,
            IReadOnlyCollection<ObservableDevice> removedTalkers)
        {
            _addedListeners = addedListeners;
            _removedListeners = removedListeners;
            _addedTalkers = addedTalkers;
            _removedTalkers = removedTalkers;
        }

        public IReadOnlyCollection<ObservableDevice> AddedListeners => _addedListeners;

        public IReadOnlyCollection<ObservableDevice> RemovedListeners => _removedListeners;

        public IReadOnlyCollection<ObservableDevice> AddedTalkers => _addedTalkers;

        public IReadOnlyCollection<ObservableDevice> RemovedTalkers => _removedTalkers;

        /// <summary>
        /// True when any listener was added or removed. For example, zero added and two removed
        /// gives true.
        /// </summary>
        public bool HasListenerChanges => _addedListeners.Count > 0 || _removedListeners.Count > 0;

        public bool HasTalkerChanges => _addedTalkers.Count > 0 || _removedTalkers.Count > 0;
    }
}
