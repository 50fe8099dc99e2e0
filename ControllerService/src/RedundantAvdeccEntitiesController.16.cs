#nullable disable

using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using ControllerService.Internal;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;

namespace ControllerService
{
    /// <summary>
    /// This class takes care of managing the online states of controllers and the mapping of entities to controllers.
    /// This is slightly different from the ControllerManager as it keep track of all actions that are reaching any AVDECC entity with respect to the API invoked.
    /// This is a centralized class that should be the only way to acquire references to the controllers.
    /// </summary>
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        #region IAvdeccEntitiesDataStore
        /// <summary>
        /// Register for notification about changes to AVDECC entities.
        /// </summary>
        public event EventHandler<AvdeccControllerEventArgs> AvdeccEntitiesChanged
        {
            // Subscribers are kept in the delegate field rs; since delegates are immutable, each
            // add or remove publishes a whole new instance.
            add
            {
                EventHandler<AvdeccControllerEventArgs> current = rs;
                EventHandler<AvdeccControllerEventArgs> previous;
                // Lock-free retry: read the current list, build a new one, and swap it in only if
                // no other thread changed the field meanwhile; otherwise retry with the value that
                // won.
                do
                {
                    previous = current;
                    EventHandler<AvdeccControllerEventArgs> combined = (EventHandler<AvdeccControllerEventArgs>)Delegate.Combine(previous, value);
                    // CompareExchange returns the value it found, so equality with previous means
                    // the swap took effect and the loop can end.
                    current = Interlocked.CompareExchange(ref rs, combined, previous);
                }
                while (current != previous);
            }
            remove
            {
                // Same compare-and-swap loop as add, so concurrent subscribe and unsubscribe calls
                // never lose each other's changes.
                EventHandler<AvdeccControllerEventArgs> current = rs;
                EventHandler<AvdeccControllerEventArgs> previous;
                do
                {
                    previous = current;
                    // Removing a handler that was never added, or removing null, leaves the list
                    // unchanged, so the swap still succeeds and the loop ends.
                    EventHandler<AvdeccControllerEventArgs> reduced = (EventHandler<AvdeccControllerEventArgs>)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref rs, reduced, previous);
                }
                while (current != previous);
            }
        }
        #endregion

        /// <summary>
        /// Set the data store that keeps track of the connections between AVDECC entities.
        /// </summary>
        /// <param name="connectionsDataStore">The connections data store</param>
        internal void SetConnectionsDataStore(IInternalAvdeccConnectionsDataStore connectionsDataStore)
        {
            // Plain assignment with no null check, so a null store is accepted as given.
            _connectionsDataStore = connectionsDataStore;
        }

        #region (Connection management : low level)
        /// <summary>
        /// Connect channels of multiple streams, using a preview
        /// </summary>
        /// <param name="talkerEntityId">The talker entity Id</param>
        /// <param name="talkerStreamIndexes">The relative indexes of the talker streams</param>
        /// <param name="listenerClusterToChannelCountMapping">The number of channels to connect for each listener cluster</param>
        /// <returns>The connection result if any, null in any other cases</returns>
        public PreviewConnectChannelBasedResult PreviewConnectChannelBased(
            ulong talkerEntityId,
            IEnumerable<ulong> talkerStreamIndexes,
            IDictionary<uint, uint> listenerClusterToChannelCountMapping)
        {
            // The preview itself is done by rv, which receives the talker, the listeners and the
            // cluster-to-channel-count map.
            return CallConnectChannelBasedOperationMethod(talkerEntityId, talkerStreamIndexes, listenerClusterToChannelCountMapping, new Func<IAvdeccEntity, IEnumerable<IAvdeccEntity>, IDictionary<uint, uint>, PreviewConnectChannelBasedResult>(rv));
        }
        #endregion
    }
}
