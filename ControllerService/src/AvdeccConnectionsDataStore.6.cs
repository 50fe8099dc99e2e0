/*
 * Breaks the connections data store's work into small static steps. Every step takes the store and
 * the working locals of one operation by ref, does one piece of work, and names its successor by
 * writing a number into nextState, or finishes through exitState and resumeState. Branches are
 * computed arithmetically from a 0 or 1 flag, so a step's two possible successors are a fixed
 * distance apart, such as 94 or 95 for a null check. The steps wire the store to a connections
 * provider and a stream info store, and tear it down on disposal. Others add or replace
 * connections in a list while raising handlers, walk connection lists with enumerators, and decide
 * a connection's status from its listener entity, probing state and error flags. Steps with a
 * return type hand back the type's default, apart from ConnectionStatusConnected, so their outcome
 * lives in the ref parameters and the chosen next state.
 */
using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

namespace ControllerService
{
    public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore
    {
        /// <summary>
        /// Chooses the next step of a per-stream connection lookup by whether the enumerator over
        /// connection lists has been created yet. A non-null enumerator gives branch 0 and state
        /// 94, and a null one gives state 95. The returned collection is only the type's default,
        /// so callers must act on nextState rather than on the return value.
        /// </summary>
        private static ICollection<IAvdeccConnection> ConnectionsByStreamCheckEnumerator(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref y closure, ref List<IAvdeccConnection> result, ref IEnumerator<List<AvdeccConnection>> listsEnumerator, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> predicate, ulong entityId, ushort streamIndex, AvdeccConnectionsDataStore store)
        {
            int branch;
            if (listsEnumerator!=null)
                branch=0;
            else
                branch=1;
            nextState=((branch*1) + 94);
            return default(ICollection<IAvdeccConnection>);
        }

        /// <summary>
        /// Branches a status computation on the listener entity kept from the earlier lookup. A
        /// null entity gives 0*1+197 = 197, and a found one gives 198. The returned status is the
        /// default; the meaningful status is written into the ref status parameter by steps such as
        /// StatusEntityNotFound.
        /// </summary>
        private static IAvdeccConnection.AvdeccConnectionStatus StatusBranchOnListenerEntity(ref int nextState, ref int exitState, ref int resumeState, ref bool isValid, ref MsrpFailureCode failureCode, ref IAvdeccConnection.AvdeccConnectionStatus status, ref IAvdeccConnection.AvdeccConnectionStatus? cachedStatus, ref int index, ref Span<IAvdeccConnection.AvdeccConnectionStatus> statuses, ref TimeSpan timeout, ref IAvdeccEntity listenerEntity, ref bool? msrpError, ref bool? latencyError, AvdeccConnectionsDataStore store, AvdeccConnection connection, StreamInputDynamicInfo dynamicInfo)
        {
            int branch;
            if (listenerEntity==null)
                branch=0;
            else
                branch=1;
            nextState=((branch*1) + 197);
            return default(IAvdeccConnection.AvdeccConnectionStatus);
        }

        private static IAvdeccConnection.AvdeccConnectionStatus StatusResetErrorFlags(ref int nextState, ref int exitState, ref int resumeState, ref bool isValid, ref MsrpFailureCode failureCode, ref IAvdeccConnection.AvdeccConnectionStatus status, ref IAvdeccConnection.AvdeccConnectionStatus? cachedStatus, ref int index, ref Span<IAvdeccConnection.AvdeccConnectionStatus> statuses, ref TimeSpan timeout, ref IAvdeccEntity listenerEntity, ref bool? msrpError, ref bool? latencyError, AvdeccConnectionsDataStore store, AvdeccConnection connection, StreamInputDynamicInfo dynamicInfo)
        {
            // Assigning msrpError and then copying it into latencyError leaves both flags null, so
            // whatever they held on entry is discarded before they are recomputed.
            msrpError=default;
            latencyError=msrpError;
            int branch;
            // latencyError was just cleared, so HasValue is false at this point and branch is 1,
            // giving nextState 1*6+199 = 205; a set flag would have given 199.
            if (latencyError.HasValue)
                branch=0;
            else
                branch=1;
            nextState=((branch*6) + 199);
            return default(IAvdeccConnection.AvdeccConnectionStatus);
        }

        /// <summary>
        /// Attaches the store to a stream info store so that dynamic info changes and MSRP error
        /// changes on input streams reach the store's handlers.
        /// </summary>
        private static void SetStreamInfoDataStoreBody(ref int nextState, ref int exitState, ref int resumeState, AvdeccConnectionsDataStore store, IAvdeccStreamInfoDataStore streamInfoDataStore)
        {
            // The field is assigned before subscribing, so the second subscription, made through
            // the field, targets the same object as the first, and a handler that reads the field
            // already sees the new store.
            store._streamInfoDataStore=streamInfoDataStore;
            streamInfoDataStore.InputStreamDynamicInfoChanged+=store.OnInputStreamDynamicInfoChanged;
            store._streamInfoDataStore.InputStreamMSRPErrorChanged+=store.OnInputStreamMsrpErrorChanged;
            exitState=0;
        }

        /// <summary>
        /// Looks up the connection's listener entity once and keeps it in the ref listenerEntity,
        /// so later status steps can test it without repeating the lookup.
        /// </summary>
        private static IAvdeccConnection.AvdeccConnectionStatus StatusLookupListenerEntity(ref int nextState, ref int exitState, ref int resumeState, ref bool isValid, ref MsrpFailureCode failureCode, ref IAvdeccConnection.AvdeccConnectionStatus status, ref IAvdeccConnection.AvdeccConnectionStatus? cachedStatus, ref int index, ref Span<IAvdeccConnection.AvdeccConnectionStatus> statuses, ref TimeSpan timeout, ref IAvdeccEntity listenerEntity, ref bool? msrpError, ref bool? latencyError, AvdeccConnectionsDataStore store, AvdeccConnection connection, StreamInputDynamicInfo dynamicInfo)
        {
            listenerEntity=store._entitiesDataStore.GetEntity(connection.ListenerEntityId);
            int branch;
            if (listenerEntity!=null)
                branch=0;
            else
                branch=1;
            // A found entity gives 0*9+196 = 196, and a missing one gives 1*9+196 = 205.
            nextState=((branch*9) + 196);
            return default(IAvdeccConnection.AvdeccConnectionStatus);
        }

        private static void DisposeReleaseResources(ref int nextState, ref int exitState, ref int resumeState, AvdeccConnectionsDataStore store, bool disposing)
        {
            // Cancel comes before Dispose because calling Cancel on a disposed
            // CancellationTokenSource throws ObjectDisposedException; cancelling first signals any
            // work that observes its token.
            store._cts.Cancel();
            store._cts.Dispose();
            // Detaching both entity handlers stops offline and discovery events from the entities
            // data store from reaching this store after teardown.
            store._entitiesDataStore.EntityOffline-=store.OnEntityOffline;
            store._entitiesDataStore.EntityDiscovered-=store.OnEntityOnline;
            int branch;
            // A provider field is set only through SetConnectionsProviderBody, so it can be null
            // here; non-null continues at 289 and null at 290.
            if (store._connectionsProvider!=null)
                branch=0;
            else
                branch=1;
            nextState=((branch*1) + 289);
        }

        /// <summary>
        /// Swaps an existing connection in a list for a new one and raises a handler for each side
        /// of the swap.
        /// </summary>
        private static void ConnectedReplaceConnection(ref int nextState, ref int exitState, ref int resumeState, ref AvdeccConnection connection, ref Dictionary<StreamInputCountersType, uint> counters, ref uint receivedCount, ref StreamInputDynamicInfo dynamicInfo, ref bool? isStreaming, ref DefaultInterpolatedStringHandler message, ref object boxedValue, ref bool? wasStreaming, ref DefaultInterpolatedStringHandler detailMessage, ref List<AvdeccConnection> connections, ref AvdeccConnection existingConnection, ref ConnectedEvent connectedEvent, AvdeccConnectionsDataStore store)
        {
            // Removing first means the list never holds the old and new connection at the same
            // time.
            connections.Remove(existingConnection);
            // The handler is copied into a local before the null test, so an unsubscribe on
            // another thread between the test and Invoke cannot leave a null to call.
            EventHandler<IAvdeccConnection>? updatedHandler=store.gd;
            if (updatedHandler==null)
            {
                // With no handler in gd, control moves to state 130 and this step returns before
                // the new connection is added or gc is raised here.
                nextState = 130;
                return;
            }
            // Subscribers receive the removed connection, with the store as sender, after it has
            // left the list.
            updatedHandler.Invoke(store, existingConnection);
            // The new connection is in the list before the gc handler runs, so a handler that
            // reads the list finds it.
            connections.Add(connection);
            EventHandler<IAvdeccConnection>? addedHandler=store.gc;
            if (addedHandler==null)
            {
                exitState=0;
                return;
            }
            addedHandler.Invoke(store, connection);
            exitState=0;
        }

        /// <summary>
        /// Branches a talker connection walk on whether the inner connection enumerator exists.
        /// Non-null gives 0*1+151 = 151, and null gives 152.
        /// </summary>
        private static void TalkerConnectionsCheckEnumerator(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref ab closure, ref IEnumerator<List<AvdeccConnection>> listsEnumerator, ref Func<AvdeccConnection, bool> predicate, ref IEnumerator<AvdeccConnection> connectionEnumerator, ref AvdeccConnection connection, ref IAvdeccConnection.AvdeccConnectionStatus status, ref bool? isStreaming, ref StreamInputDynamicInfo dynamicInfo, ulong entityId, AvdeccConnectionsDataStore store)
        {
            int branch;
            if (connectionEnumerator!=null)
                branch=0;
            else
                branch=1;
            nextState=((branch*1) + 151);
        }

        /// <summary>
        /// Leaves the listener status loop by storing exitState 4 and resumeState 279, and leaves
        /// nextState as it was.
        /// </summary>
        private static void ListenerStatusLeaveLoop(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref ad closure, ref Func<KeyValuePair<ulong, List<AvdeccConnection>>, bool> talkerFilter, ref IEnumerator<KeyValuePair<ulong, List<AvdeccConnection>>> talkerEnumerator, ref KeyValuePair<ulong, List<AvdeccConnection>> entry, ref ulong listenerEntityId, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> connectionFilter, ref IEnumerator<AvdeccConnection> connectionEnumerator, ref AvdeccConnection connection, ref IAvdeccConnection.AvdeccConnectionStatus status, AvdeccConnectionsDataStore store, ulong talkerEntityId)
        {
            exitState=4;
            resumeState=279;
        }

        /// <summary>
        /// Records ENTITY_NOFOUND and moves to state 188. The already-existing and
        /// invalid-connection outcomes move to the same state, so all three rejected statuses
        /// continue along one shared path.
        /// </summary>
        private static IAvdeccConnection.AvdeccConnectionStatus StatusEntityNotFound(ref int nextState, ref int exitState, ref int resumeState, ref bool isValid, ref MsrpFailureCode failureCode, ref IAvdeccConnection.AvdeccConnectionStatus status, ref IAvdeccConnection.AvdeccConnectionStatus? cachedStatus, ref int index, ref Span<IAvdeccConnection.AvdeccConnectionStatus> statuses, ref TimeSpan timeout, ref IAvdeccEntity listenerEntity, ref bool? msrpError, ref bool? latencyError, AvdeccConnectionsDataStore store, AvdeccConnection connection, StreamInputDynamicInfo dynamicInfo)
        {
            status = IAvdeccConnection.AvdeccConnectionStatus.ENTITY_NOFOUND;
            nextState=((188));
            return default(IAvdeccConnection.AvdeccConnectionStatus);
        }

        /// <summary>
        /// Starts a query over the store's listener connection lists for one talker entity.
        /// </summary>
        private static void ListenerStatusStartQuery(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref ad closure, ref Func<KeyValuePair<ulong, List<AvdeccConnection>>, bool> talkerFilter, ref IEnumerator<KeyValuePair<ulong, List<AvdeccConnection>>> talkerEnumerator, ref KeyValuePair<ulong, List<AvdeccConnection>> entry, ref ulong listenerEntityId, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> connectionFilter, ref IEnumerator<AvdeccConnection> connectionEnumerator, ref AvdeccConnection connection, ref IAvdeccConnection.AvdeccConnectionStatus status, AvdeccConnectionsDataStore store, ulong talkerEntityId)
        {
            // A fresh closure object per call keeps the store and talker id captured by this query
            // apart from those of any other call.
            ad newClosure = new ();
            closure=newClosure;
            closure.gz=store;
            closure.talkerEntityId=talkerEntityId;
            ConcurrentDictionary<ulong, List<AvdeccConnection>> listenerConnections=store._listenerConnections;
            Func<KeyValuePair<ulong, List<AvdeccConnection>>, bool>? filter=closure.ha;
            // The filter is created only once per closure: while ha is null, the delegate read
            // from hd is stored both in ha and in the ref talkerFilter, and later reads of ha
            // reuse it.
            if (filter==null)
            {
                ad owner=closure;
                Func<KeyValuePair<ulong, List<AvdeccConnection>>, bool> created=closure.hd;
                talkerFilter=created;
                owner.ha=created;
                filter=talkerFilter;
            }
            // Where is lazy, so the filter runs only as later steps advance the enumerator.
            // Enumerating a ConcurrentDictionary does not throw when entries are added or removed
            // meanwhile, though the walk may or may not see those changes.
            IEnumerator<KeyValuePair<ulong, List<AvdeccConnection>>> enumerator=listenerConnections.Where(filter).GetEnumerator();
            talkerEnumerator=enumerator;
            nextState=269;
        }

        /// <summary>
        /// Disposes the entity id enumerator and sets exitState 3. List&lt;ulong&gt;.Enumerator is
        /// a struct, so it is taken by ref and the caller's own enumerator is the one disposed, not
        /// a copy.
        /// </summary>
        private static void DisposeIdEnumerator(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref List<ulong>.Enumerator idEnumerator, ref ulong entityId, bool disposing, AvdeccConnectionsDataStore store)
        {
            idEnumerator.Dispose();
            exitState=3;
        }

        private static void MsrpErrorLookupConnection(ref int nextState, ref int exitState, ref int resumeState, ref AvdeccConnection connection, ref bool? hasError, ref StreamInputDynamicInfo dynamicInfo, ref bool? previousError, AvdeccConnectionsDataStore store, StreamMsrpLatencyErrorChangedEvent args)
        {
            // Finds the connection named by the event's entity id and stream index; the explicit
            // cast lets a null result through unchanged.
            AvdeccConnection? found=(AvdeccConnection?)store.GetConnection(args.EntityId, args.StreamIndex);
            connection=found;
            int branch;
            // A found connection gives 0*5+79 = 79, and no connection gives 84.
            if (connection!=null)
                branch=0;
            else
                branch=1;
            nextState=((branch*5) + 79);
        }

        /// <summary>
        /// Advances over the talker's connection lists. MoveNext returning true gives offset -2 and
        /// state 99, and the end of the sequence gives offset 0 and state 101.
        /// </summary>
        private static ICollection<IAvdeccConnection> TalkerConnectionsMoveNext(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref z closure, ref List<IAvdeccConnection> result, ref IEnumerator<List<AvdeccConnection>> listsEnumerator, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> predicate, ulong entityId, AvdeccConnectionsDataStore store)
        {
            int offset = ((listsEnumerator.MoveNext() ? 1 : 0) * -2);
            nextState=((offset) + 101);
            return default(ICollection<IAvdeccConnection>);
        }

        private static IAvdeccConnection.AvdeccConnectionStatus StatusCheckProbingComplete(ref int nextState, ref int exitState, ref int resumeState, ref bool isValid, ref MsrpFailureCode failureCode, ref IAvdeccConnection.AvdeccConnectionStatus status, ref IAvdeccConnection.AvdeccConnectionStatus? cachedStatus, ref int index, ref Span<IAvdeccConnection.AvdeccConnectionStatus> statuses, ref TimeSpan timeout, ref IAvdeccEntity listenerEntity, ref bool? msrpError, ref bool? latencyError, AvdeccConnectionsDataStore store, AvdeccConnection connection, StreamInputDynamicInfo dynamicInfo)
        {
            // isValid is cleared first, so it can only read true if a later step sets it during
            // this computation.
            isValid=false;
            int branch;
            // The flag is inverted compared with the null checks: PROBING_COMPLETE gives branch 1
            // and state 163, and any other probing status gives 162.
            if (dynamicInfo.ProbingStatus==ProbingStatus.PROBING_COMPLETE)
                branch=1;
            else
                branch=0;
            nextState=((branch*1) + 162);
            return default(IAvdeccConnection.AvdeccConnectionStatus);
        }

        private static void DisposeBody(ref int nextState, ref int exitState, ref int resumeState, AvdeccConnectionsDataStore store)
        {
            // Dispose(true) runs the managed cleanup, and GC.SuppressFinalize then keeps a
            // finalizer, if the type has one, from repeating that cleanup.
            store.Dispose(true);
            GC.SuppressFinalize(store);
            exitState=0;
        }

        /// <summary>
        /// Appends the connection and raises gc with it. Adding before the invoke means handlers
        /// that read the list see the new entry, and both paths end with exitState 0.
        /// </summary>
        private static void ConnectedAddConnection(ref int nextState, ref int exitState, ref int resumeState, ref AvdeccConnection connection, ref Dictionary<StreamInputCountersType, uint> counters, ref uint receivedCount, ref StreamInputDynamicInfo dynamicInfo, ref bool? isStreaming, ref DefaultInterpolatedStringHandler message, ref object boxedValue, ref bool? wasStreaming, ref DefaultInterpolatedStringHandler detailMessage, ref List<AvdeccConnection> connections, ref AvdeccConnection existingConnection, ref ConnectedEvent connectedEvent, AvdeccConnectionsDataStore store)
        {
            connections.Add(connection);
            EventHandler<IAvdeccConnection>? addedHandler=store.gc;
            if (addedHandler==null)
            {
                exitState=0;
                return;
            }
            addedHandler.Invoke(store, connection);
            exitState=0;
        }

        /// <summary>
        /// Advances the listener connection enumerator. Another element gives 1*-3+275 = 272, and
        /// exhaustion gives 275.
        /// </summary>
        private static void ListenerStatusNextConnection(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref ad closure, ref Func<KeyValuePair<ulong, List<AvdeccConnection>>, bool> talkerFilter, ref IEnumerator<KeyValuePair<ulong, List<AvdeccConnection>>> talkerEnumerator, ref KeyValuePair<ulong, List<AvdeccConnection>> entry, ref ulong listenerEntityId, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> connectionFilter, ref IEnumerator<AvdeccConnection> connectionEnumerator, ref AvdeccConnection connection, ref IAvdeccConnection.AvdeccConnectionStatus status, AvdeccConnectionsDataStore store, ulong talkerEntityId)
        {
            if (connectionEnumerator.MoveNext())
                nextState=((1*-3) + 275);
            else
                nextState=275;
        }

        /// <summary>
        /// Unlike the other status steps, returns CONNECTED as its actual result and sets exitState
        /// 0, ending the status decision here without writing status or found.
        /// </summary>
        private static IAvdeccConnection.AvdeccConnectionStatus ConnectionStatusConnected(ref int nextState, ref int exitState, ref int resumeState, ref IAvdeccConnection.AvdeccConnectionStatus status, ref bool found, IAvdeccConnection connection, AvdeccConnectionsDataStore store)
        {
            IAvdeccConnection.AvdeccConnectionStatus result = IAvdeccConnection.AvdeccConnectionStatus.CONNECTED;
            exitState=0;
            return result;
        }

        /// <summary>
        /// Advances to the next listener entry that passes the talker filter. A hit gives 1*-10+280
        /// = 270, and the end of the entries gives 280.
        /// </summary>
        private static void ListenerStatusNextTalker(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref ad closure, ref Func<KeyValuePair<ulong, List<AvdeccConnection>>, bool> talkerFilter, ref IEnumerator<KeyValuePair<ulong, List<AvdeccConnection>>> talkerEnumerator, ref KeyValuePair<ulong, List<AvdeccConnection>> entry, ref ulong listenerEntityId, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> connectionFilter, ref IEnumerator<AvdeccConnection> connectionEnumerator, ref AvdeccConnection connection, ref IAvdeccConnection.AvdeccConnectionStatus status, AvdeccConnectionsDataStore store, ulong talkerEntityId)
        {
            if (talkerEnumerator.MoveNext())
                nextState=((1*-10) + 280);
            else
                nextState=280;
        }

        private static IAvdeccConnection.AvdeccConnectionStatus StatusAlreadyExisting(ref int nextState, ref int exitState, ref int resumeState, ref bool isValid, ref MsrpFailureCode failureCode, ref IAvdeccConnection.AvdeccConnectionStatus status, ref IAvdeccConnection.AvdeccConnectionStatus? cachedStatus, ref int index, ref Span<IAvdeccConnection.AvdeccConnectionStatus> statuses, ref TimeSpan timeout, ref IAvdeccEntity listenerEntity, ref bool? msrpError, ref bool? latencyError, AvdeccConnectionsDataStore store, AvdeccConnection connection, StreamInputDynamicInfo dynamicInfo)
        {
            // Records ALREADY_EXISTING_CONNECTION and joins the shared state 188.
            status = IAvdeccConnection.AvdeccConnectionStatus.ALREADY_EXISTING_CONNECTION;
            nextState=((188));
            return default(IAvdeccConnection.AvdeccConnectionStatus);
        }

        private static void CountersCurrentConnection(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref uint count, ref List<AvdeccConnection>.Enumerator enumerator, ref AvdeccConnection connection, ref InputStreamCountersChangedEventArgs args, AvdeccConnectionsDataStore store)
        {
            // Takes the current element of the list walk and keeps it in the ref connection for
            // the steps that follow.
            AvdeccConnection current = enumerator.Current;
            connection=current;
            // matches is 0 when the event's stream index equals the listener stream index and -1
            // otherwise. So a match gives -0+50 = 50, and a mismatch gives -(-1)+50 = 51.
            int matches = ((((args.StreamIndex==connection.ListenerStreamIndex) ? 1 : 0)) + -1);
            nextState=((((((matches*-1)*1) + 50))));
        }

        private static ICollection<IAvdeccConnection> ConnectionsByStreamMoveNext(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref y closure, ref List<IAvdeccConnection> result, ref IEnumerator<List<AvdeccConnection>> listsEnumerator, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> predicate, ulong entityId, ushort streamIndex, AvdeccConnectionsDataStore store)
        {
            // Same advance pattern as the talker walk. MoveNext returning true gives offset -2 and
            // state 90, and the end of the lists gives 92.
            int offset = ((listsEnumerator.MoveNext() ? 1 : 0) * -2);
            nextState=((offset) + 92);
            return default(ICollection<IAvdeccConnection>);
        }

        private static void SetConnectionsProviderBody(ref int nextState, ref int exitState, ref int resumeState, AvdeccConnectionsDataStore store, IAvdeccConnectionsProvider connectionsProvider)
        {
            // Storing the provider first is what lets DisposeReleaseResources tell, by a null
            // check on the same field, whether a provider was ever attached.
            store._connectionsProvider=connectionsProvider;
            // Connect and disconnect notifications for input streams from the provider now reach
            // this store's handlers.
            connectionsProvider.InputStreamConnected+=store.OnInputStreamConnected;
            connectionsProvider.InputStreamDisconnected+=store.OnInputStreamDisconnected;
            exitState=0;
        }

        private static IAvdeccConnection.AvdeccConnectionStatus StatusInvalidConnection(ref int nextState, ref int exitState, ref int resumeState, ref bool isValid, ref MsrpFailureCode failureCode, ref IAvdeccConnection.AvdeccConnectionStatus status, ref IAvdeccConnection.AvdeccConnectionStatus? cachedStatus, ref int index, ref Span<IAvdeccConnection.AvdeccConnectionStatus> statuses, ref TimeSpan timeout, ref IAvdeccEntity listenerEntity, ref bool? msrpError, ref bool? latencyError, AvdeccConnectionsDataStore store, AvdeccConnection connection, StreamInputDynamicInfo dynamicInfo)
        {
            // Records INVALID_CONNECTION and joins the shared state 188.
            status = IAvdeccConnection.AvdeccConnectionStatus.INVALID_CONNECTION;
            nextState=((188));
            return default(IAvdeccConnection.AvdeccConnectionStatus);
        }

        /// <summary>
        /// Final step of an entity offline handler accessor; it only sets exitState 0.
        /// </summary>
        private static void EntityOfflineAccessorEnd(ref int nextState, ref int exitState, ref int resumeState, ref EventHandler<ConnectionDataStoreEntityOfflineEventArgs> previous, ref EventHandler<ConnectionDataStoreEntityOfflineEventArgs> current, ref EventHandler<ConnectionDataStoreEntityOfflineEventArgs> combined, AvdeccConnectionsDataStore store, EventHandler<ConnectionDataStoreEntityOfflineEventArgs> handler)
        {
            exitState=0;
        }

        private static void CountersReadReceived(ref int nextState, ref int exitState, ref int resumeState, ref AvdeccConnection connection, ref Dictionary<StreamInputCountersType, uint> counters, ref uint receivedCount, ref StreamInputDynamicInfo dynamicInfo, ref bool? isStreaming, ref DefaultInterpolatedStringHandler message, ref object boxedValue, ref bool? wasStreaming, ref DefaultInterpolatedStringHandler detailMessage, ref List<AvdeccConnection> connections, ref AvdeccConnection existingConnection, ref ConnectedEvent connectedEvent, AvdeccConnectionsDataStore store)
        {
            int branch;
            // TryGetValue writes receivedCount in both cases, leaving it 0 when no RECEIVED
            // counter is present. A present counter gives state 117, and an absent one gives 118.
            if (counters.TryGetValue(StreamInputCountersType.RECEIVED, out receivedCount))
                branch=0;
            else
                branch=1;
            nextState=((branch*1) + 117);
        }

        private static void ListenerStatusDisposeTalkers(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref ad closure, ref Func<KeyValuePair<ulong, List<AvdeccConnection>>, bool> talkerFilter, ref IEnumerator<KeyValuePair<ulong, List<AvdeccConnection>>> talkerEnumerator, ref KeyValuePair<ulong, List<AvdeccConnection>> entry, ref ulong listenerEntityId, ref List<AvdeccConnection> connections, ref Func<AvdeccConnection, bool> connectionFilter, ref IEnumerator<AvdeccConnection> connectionEnumerator, ref AvdeccConnection connection, ref IAvdeccConnection.AvdeccConnectionStatus status, AvdeccConnectionsDataStore store, ulong talkerEntityId)
        {
            // Releases the enumerator produced by the filtered query over the listener connection
            // dictionary, then sets exitState 3.
            talkerEnumerator.Dispose();
            exitState=3;
        }

        private static void EntityConnectionsLeaveLoop(ref int nextState, ref int exitState, ref int resumeState, Exception exception, ref List<AvdeccConnection> connections, ref List<AvdeccConnection>.Enumerator enumerator, ref AvdeccConnection connection, ref IAvdeccConnection.AvdeccConnectionStatus status, IAvdeccEntity entity, AvdeccConnectionsDataStore store)
        {
            // Leaves the per-entity connection loop by moving to state 260, with no other change
            // to the locals.
            nextState=260;
        }
    }
}
