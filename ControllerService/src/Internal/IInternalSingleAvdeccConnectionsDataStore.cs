/*
 * Extends the internal connections store with setter methods that supply its connections provider,
 * stream info store, interface info provider and counters store, and with an event raised for
 * offline entities.
 */
using System;
using ControllerServiceModel.Datastore;

namespace ControllerService.Internal
{
    internal interface IInternalSingleAvdeccConnectionsDataStore : IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
    {
        /// <summary>
        /// The (object sender, bool) signature matches an event handler, so this method can be
        /// subscribed directly to an online-status event.
        /// </summary>
        void OnOnlineStatusChanged(object sender, bool isOnline);

        void SetConnectionsProvider(IAvdeccConnectionsProvider connectionsProvider);

        void SetStreamInfoDataStore(IAvdeccStreamInfoDataStore streamInfoDataStore);

        void SetAvbInterfaceInfoProvider(IAvbInterfaceInfoProvider avbInterfaceInfoProvider);

        void SetCountersDatastore(IAvdeccCountersDataStore countersDataStore);

        event EventHandler<ConnectionDataStoreEntityOfflineEventArgs> EntityOffline;
    }
}
