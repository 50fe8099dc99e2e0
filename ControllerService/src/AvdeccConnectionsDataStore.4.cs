/*
 * Each static method here is one step of a larger routine on AvdeccConnectionsDataStore. It
 * receives that routine's shared `state`, `exitState` and `catchState` counters and its locals by
 * ref, does one action, and then either writes the next state number or sets `exitState` to leave.
 * Two-way branches are arithmetic: a bool becomes 0 or 1, which is scaled and offset so that each
 * outcome lands on a different state number. The steps set connection statuses, filter connection
 * lists into a result, remove event handlers without a lock, look up stream dynamic info, trigger
 * status recalculation, and raise offline events. Values written to ref locals, such as
 * `dynamicInfo`, `status` or the enumerators, are read by later steps, so the same variables must
 * flow through every call.
 */
namespace ControllerService
{
public partial class AvdeccConnectionsDataStore : ControllerService.Internal.IInternalSingleAvdeccConnectionsDataStore, ControllerService.Internal.IInternalAvdeccConnectionsDataStore, ControllerServiceModel.Datastore.IAvdeccConnectionsDataStore, System.IDisposable
{
/// <summary>
/// Terminal step of the status evaluation. It stores status value 8 in the nullable `status`,
/// returns true and sets `exitState` 0. The entity, stream and connected-flag locals stay as
/// earlier steps left them.
/// </summary>
private static bool TypeTokenCalendarType(ref int state, ref int exitState, ref int catchState, ref AvdeccConnectionsDataStore.ac closure, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity inputEntity, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity outputEntity, ref System.Nullable<bool> primaryConnected, ref System.Nullable<bool> secondaryConnected, ref ControllerServiceModel.Datastore.Model.IAvdeccStream talkerStream, ref ControllerServiceModel.Datastore.Model.IAvdeccStream listenerStream, ref System.Nullable<bool> redundantStreamAvailable, ref System.Nullable<bool> isRedundantConnection, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> status, AvdeccConnectionsDataStore store)
{
status = new System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus>((ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)8);
bool statusSet = true;
exitState = 0;
return statusSet;
}
/// <summary>
/// Looks up the listener stream's dynamic info for `connectedEvent` and branches on whether it was
/// found. The result stays in `dynamicInfo` and `found` for the steps that follow.
/// </summary>
private static void IDictionaryEnumeratorFileAssociationParameter(ref int state, ref int exitState, ref int catchState, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref System.Collections.Generic.Dictionary<ControllerServiceModel.Datastore.Model.StreamInputCountersType, uint> counters, ref uint counterValue, ref ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo, ref System.Nullable<bool> found, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler message, ref object lockObject, ref System.Nullable<bool> flag, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondMessage, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> connections, ref ControllerServiceModel.Datastore.Model.AvdeccConnection currentConnection, ref ControllerServiceModel.Datastore.ConnectedEvent connectedEvent, AvdeccConnectionsDataStore store)
{
// `dynamicInfo` is reset to a fresh instance before the lookup. When the lookup fails or stops on
// a null, later steps then read this new value rather than one left over from an earlier
// connection.
dynamicInfo = new ControllerServiceModel.Datastore.StreamInputDynamicInfo();
// In the null-conditional chain, `found` becomes null, not false, when `_streamInfoDataStore` is
// null or `GetInputStreamDynamicInfo` returns null for the listener entity. Only a real
// `TryGetValue` on the listener stream index produces true or false.
found = store._streamInfoDataStore?.GetInputStreamDynamicInfo(connectedEvent.ListenerEntityId)?.TryGetValue(connectedEvent.ListenerStreamIndex, out dynamicInfo);
// Only `found == true` gives 0*1+119 = 119. A false or a null `found` both give 1*1+119 = 120, so
// "store missing" and "index missing" take the same path.
state = (((found == true) ? 0 : 1) * 1 + 119);
}
/// <summary>
/// Exit step that only sets `exitState` 0. The exception, enumerator, counter and event-args locals
/// are not touched, so any cleanup of them must happen in other steps.
/// </summary>
private static void getAsUiAsin(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref uint counterValue, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>.Enumerator enumerator, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref ControllerServiceModel.Datastore.InputStreamCountersChangedEventArgs eventArgs, AvdeccConnectionsDataStore store)
{
exitState = 0;
}
/// <summary>
/// Dispose-time step that branches on the store's `_disposedValue` flag before any release work.
/// </summary>
private static void FUsesGetLastErrorTextWriter(ref int state, ref int exitState, ref int catchState, AvdeccConnectionsDataStore store, bool disposing)
{
// An already-disposed store gives 1*8+287 = 295. A store not yet disposed gives 0*8+287 = 287, so
// a repeated Dispose is routed away from the first-time path.
int nextState = (store._disposedValue ? 1 : 0) * 8 + 287;
state = nextState;
}
/// <summary>
/// Advances the outer enumerator over the lists of connections. Nothing else is read or changed.
/// </summary>
private static void DeleteKeysetVariantWrapper(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref AvdeccConnectionsDataStore.ab closure, ref System.Collections.Generic.IEnumerator<System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>> listEnumerator, ref System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> predicate, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.AvdeccConnection> connectionEnumerator, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<bool> found, ref ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo, ulong entityId, AvdeccConnectionsDataStore store)
{
// If another list exists, the result is 1*-11+154 = 143. At the end of the sequence it is
// 0*-11+154 = 154. The list just moved to is available through `listEnumerator.Current` to the
// step at 143.
int nextState = (listEnumerator.MoveNext() ? 1 : 0) * -11 + 154;
state = nextState;
}
/// <summary>
/// Cleanup step that releases the inner connection enumerator and leaves with `exitState` 3.
/// </summary>
private static void TKINDALIASArgumentOutOfRangeBiggerThanCollection(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref AvdeccConnectionsDataStore.ab closure, ref System.Collections.Generic.IEnumerator<System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>> listEnumerator, ref System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> predicate, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.AvdeccConnection> connectionEnumerator, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<bool> found, ref ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo, ulong entityId, AvdeccConnectionsDataStore store)
{
// This step calls `Dispose` with no null check, so it must be reached only after
// `connectionEnumerator` has been assigned.
connectionEnumerator.Dispose();
exitState = 3;
}
/// <summary>
/// Null guard on the connection enumerator, typical of the clean-up path around a foreach over each
/// key's list.
/// </summary>
private static void PreferredBitIsJitIntrinsic(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref AvdeccConnectionsDataStore.ad closure, ref System.Func<System.Collections.Generic.KeyValuePair<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>>, bool> pairPredicate, ref System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>>> pairEnumerator, ref System.Collections.Generic.KeyValuePair<ulong, System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>> pair, ref ulong key, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> connections, ref System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> predicate, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.AvdeccConnection> connectionEnumerator, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, AvdeccConnectionsDataStore store, ulong entityId)
{
// A null enumerator gives 1*1+277 = 278. A live one gives 277, which is where disposal can happen
// without a `NullReferenceException`.
int nextState = ((connectionEnumerator == null) ? 1 : 0) * 1 + 277;
state = nextState;
}
/// <summary>
/// Terminal step of the status evaluation. It stores status value 6 in the nullable `status`,
/// returns true and sets `exitState` 0, like the step that stores value 8.
/// </summary>
private static bool GetTokenForToChar(ref int state, ref int exitState, ref int catchState, ref AvdeccConnectionsDataStore.ac closure, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity inputEntity, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity outputEntity, ref System.Nullable<bool> primaryConnected, ref System.Nullable<bool> secondaryConnected, ref ControllerServiceModel.Datastore.Model.IAvdeccStream talkerStream, ref ControllerServiceModel.Datastore.Model.IAvdeccStream listenerStream, ref System.Nullable<bool> redundantStreamAvailable, ref System.Nullable<bool> isRedundantConnection, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> status, AvdeccConnectionsDataStore store)
{
status = new System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus>((ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)6);
bool availableGood = true;
exitState = 0;
return availableGood;
}
/// <summary>
/// Loop-body step for collecting matching connections. It takes the current list, appends the
/// connections that pass the cached predicate to `result`, then advances the list enumerator.
/// </summary>
private static System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection> UnsafeInterfacesJitImmediate(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref AvdeccConnectionsDataStore.y closure, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> result, ref System.Collections.Generic.IEnumerator<System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>> listEnumerator, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> connections, ref System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> predicate, ulong entityId, ushort streamIndex, AvdeccConnectionsDataStore store)
{
System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> current = listEnumerator.Current;
connections = current;
// The predicate is cached in `closure.gq`. The first time it is null, so a delegate over
// `closure.gr` is built once and written back to both `gq` and the `predicate` local. Later
// iterations reuse that same instance instead of allocating a new one per list.
System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> filter = closure.gq;
if (filter == null) {
AvdeccConnectionsDataStore.y owner = closure;
System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> func = new System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool>(closure.gr);
filter = func;
predicate = func;
owner.gq = func;
}
// `Where` is lazy, but `AddRange` enumerates it at once, so the filter runs against the list's
// contents at this moment. The cast to `IEnumerable<IAvdeccConnection>` relies on `IEnumerable<T>`
// covariance. An empty list adds nothing.
result.AddRange((System.Collections.Generic.IEnumerable<ControllerServiceModel.Datastore.Model.IAvdeccConnection>)System.Linq.Enumerable.Where<ControllerServiceModel.Datastore.Model.AvdeccConnection>((System.Collections.Generic.IEnumerable<ControllerServiceModel.Datastore.Model.AvdeccConnection>)connections, filter));
// With more lists the result is 1*-2+92 = 90. When the outer enumerator is exhausted it is 0*-2+92
// = 92.
state = ((listEnumerator.MoveNext() ? 1 : 0) * -2 + 92);
// The return value here is null. This step passes on its outcome only through `state` and the
// appended entries in `result`.
System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection> collection = default(System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection>);
return collection;
}
/// <summary>
/// Exit step of the collecting routine. It sets `exitState` 6 and returns null, leaving `result` as
/// the earlier steps built it.
/// </summary>
private static System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection> InsertLineBreaksEtwSelfDescribingEventFormat(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref AvdeccConnectionsDataStore.y closure, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> result, ref System.Collections.Generic.IEnumerator<System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>> listEnumerator, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> connections, ref System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> predicate, ulong entityId, ushort streamIndex, AvdeccConnectionsDataStore store)
{
exitState = 6;
System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection> collection = default(System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection>);
return collection;
}
/// <summary>
/// Removes `value` from the handler list in `store.gf` without taking a lock. It snapshots the
/// field, builds the reduced delegate and publishes it only if the field still holds the snapshot.
/// </summary>
private static void StatusopBitwiseOr(ref int state, ref int exitState, ref int catchState, ref System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> current, ref System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> expected, ref System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> updated, AvdeccConnectionsDataStore store, System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> value)
{
current = store.gf;
expected = current;
// `Delegate.Remove` returns null when the last handler is removed. It returns the original
// delegate unchanged when `value` is null or was never subscribed.
updated = (System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs>)(object)System.Delegate.Remove((System.Delegate)expected, (System.Delegate)value);
// `CompareExchange` writes `updated` only if `store.gf` still equals `expected`, and it always
// returns the value that was there before the call. Comparing that value with `expected` tells
// whether this thread's write went in.
current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs>>(ref store.gf, updated, expected);
// The expression reduces to (x-1)+23, where x is 1 on reference equality. A successful exchange
// gives 0+23 = 23. If another thread changed the field between the read and the exchange, it gives
// -1+23 = 22.
state = (((((object)current == (object)expected)?1 :0 )+ -1)* -1*-1)+ 23;
}
/// <summary>
/// Exit step of the offline-handler removal. It sets `exitState` 0 and leaves the `current`,
/// `expected` and `updated` locals as they were.
/// </summary>
private static void CustomPropertyImplCreateAttributeCallback(ref int state, ref int exitState, ref int catchState, ref System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> current, ref System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> expected, ref System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> updated, AvdeccConnectionsDataStore store, System.EventHandler<ControllerService.Internal.ConnectionDataStoreEntityOfflineEventArgs> value)
{
exitState = 0;
}
/// <summary>
/// Exit step for the connection-handler variant of the lock-free update. It only sets `exitState`
/// 0.
/// </summary>
private static void setTypeInformationgetIsLcid(ref int state, ref int exitState, ref int catchState, ref System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> current, ref System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> expected, ref System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> updated, AvdeccConnectionsDataStore store, System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> value)
{
exitState = 0;
}
/// <summary>
/// Disposal loop body. For the entity id under the enumerator it raises the offline notification
/// through the store, then advances the enumerator.
/// </summary>
private static void IConnectionPointContainerContextBoundObject(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref System.Collections.Generic.List<ulong>.Enumerator enumerator, ref ulong entityId, bool disposing, AvdeccConnectionsDataStore store)
{
// `List<ulong>.Enumerator` is a struct. Passing it by ref is what lets `MoveNext` below advance
// the caller's enumerator rather than a copy.
entityId = enumerator.Current;
// `OnEntityOffline` runs while the id list is still being enumerated. If it changes that same
// list, the next `MoveNext` throws `InvalidOperationException`.
store.OnEntityOffline(store, new ControllerServiceModel.Datastore.EntityOfflineEventArgs(entityId, false));
// With another id the result is 1*-2+30 = 28. At the end it is 0*-2+30 = 30.
state = ((enumerator.MoveNext() ? 1 : 0) * -2 + 30);
}
/// <summary>
/// Exit step for another connection-handler update. It only sets `exitState` 0 and touches none of
/// the handler locals.
/// </summary>
private static void HostSecurityManagerOptionsIEvidenceFactory(ref int state, ref int exitState, ref int catchState, ref System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> current, ref System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> expected, ref System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> updated, AvdeccConnectionsDataStore store, System.EventHandler<ControllerServiceModel.Datastore.Model.IAvdeccConnection> value)
{
exitState = 0;
}
/// <summary>
/// Reacts to an AVB interface info status by recalculating every connection of the entity named in
/// `interfaceStatus.EntityID`, then exits. The `wasPresent` and `removed` flags are not consulted
/// here.
/// </summary>
private static void getCertificateCategoryMembershipEntry(ref int state, ref int exitState, ref int catchState, ref System.Nullable<bool> wasPresent, ref System.Nullable<bool> removed, AvdeccConnectionsDataStore store, ref ControllerServiceModel.Datastore.AvbInterfaceInfoStatus interfaceStatus)
{
store.RecalculateStatusOfAllConnectionsForEntityId(interfaceStatus.EntityID);
exitState = 0;
}
/// <summary>
/// Same recalculation for an AVB grandmaster status, keyed by `grandmasterStatus.EntityID`,
/// followed by exit 0.
/// </summary>
private static void IidParameterIndexAttributeUsageAttribute(ref int state, ref int exitState, ref int catchState, ref System.Nullable<bool> wasPresent, ref System.Nullable<bool> removed, AvdeccConnectionsDataStore store, ref ControllerServiceModel.Datastore.AvbInterfaceGrandmasterStatus grandmasterStatus)
{
store.RecalculateStatusOfAllConnectionsForEntityId(grandmasterStatus.EntityID);
exitState = 0;
}
/// <summary>
/// First step of a status update for one connection. It clears `updated` and then branches on it.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus GetResultIEnumerator(ref int state, ref int exitState, ref int catchState, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref bool updated, ControllerServiceModel.Datastore.Model.IAvdeccConnection connection, AvdeccConnectionsDataStore store)
{
updated = false;
// `updated` was just set to false, so this always yields 1*3+69 = 72. The step returns the default
// status because the result is decided later.
state = (((updated ? 0 : 1) * 3) + 69);
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = default(ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus);
return result;
}
/// <summary>
/// Removes one connection from an entity's list and branches on whether it was present.
/// </summary>
private static void ItemDebugFacilityMessage(ref int state, ref int exitState, ref int catchState, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> connections, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler message, ref object lockObject, AvdeccConnectionsDataStore store, ulong entityId, uint counter)
{
// `List.Remove` deletes only the first element equal to `connection`. If that element was removed,
// the result is 112. If the list did not contain it, the result is 113 and the list is unchanged.
state = 112 + ((connections.Remove(connection) ? 0 : 1) * 1);
}
/// <summary>
/// Recomputes the connection's status from the dynamic info gathered earlier, writes it to
/// `connection.Status`, then moves to 121. If the lookup failed, `dynamicInfo` is the fresh default
/// instance set at the start of the lookup.
/// </summary>
private static void LongPathHelperRemoveType(ref int state, ref int exitState, ref int catchState, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref System.Collections.Generic.Dictionary<ControllerServiceModel.Datastore.Model.StreamInputCountersType, uint> counters, ref uint counterValue, ref ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo, ref System.Nullable<bool> found, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler message, ref object lockObject, ref System.Nullable<bool> flag, ref System.Runtime.CompilerServices.DefaultInterpolatedStringHandler secondMessage, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> connections, ref ControllerServiceModel.Datastore.Model.AvdeccConnection currentConnection, ref ControllerServiceModel.Datastore.ConnectedEvent connectedEvent, AvdeccConnectionsDataStore store)
{
connection.Status = store.CalculateConnectionStatus(connection, dynamicInfo);
state = 121;
}
/// <summary>
/// Branches on whether a talker stream was resolved: null goes to 251, present goes to 236. The
/// bool returned is default false and is not the evaluation's result.
/// </summary>
private static bool ValueTypeCountedMbcsJson(ref int state, ref int exitState, ref int catchState, ref AvdeccConnectionsDataStore.ac closure, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity inputEntity, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity outputEntity, ref System.Nullable<bool> primaryConnected, ref System.Nullable<bool> secondaryConnected, ref ControllerServiceModel.Datastore.Model.IAvdeccStream talkerStream, ref ControllerServiceModel.Datastore.Model.IAvdeccStream listenerStream, ref System.Nullable<bool> redundantStreamAvailable, ref System.Nullable<bool> isRedundantConnection, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> status, AvdeccConnectionsDataStore store)
{
state = (talkerStream == null) ? 251 : 236;
bool result = default(bool);
return result;
}
/// <summary>
/// Terminal step of the status calculation that returns status value 11 directly with `exitState`
/// 0. It writes neither `status` nor `connection`.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus RemoveAccessRuleSelectMethod(ref int state, ref int exitState, ref int catchState, ref bool locked, ref ControllerServiceModel.Datastore.MsrpFailureCode failureCode, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> previousStatus, ref int index, ref System.Span<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> statuses, ref System.TimeSpan elapsed, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Nullable<bool> primaryAvailable, ref System.Nullable<bool> redundantAvailable, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = (ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)11;
exitState = 0;
return result;
}
/// <summary>
/// Branches on the `locked` local: true gives 0*1+190 = 190, false gives 1*1+190 = 191. The status
/// returned here is the default.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus VolumeMuteexceptionQ(ref int state, ref int exitState, ref int catchState, ref bool locked, ref ControllerServiceModel.Datastore.MsrpFailureCode failureCode, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> previousStatus, ref int index, ref System.Span<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> statuses, ref System.TimeSpan elapsed, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Nullable<bool> primaryAvailable, ref System.Nullable<bool> redundantAvailable, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo)
{
int nextState = 190 + ((int)(locked ? 0 : 1)* 1 );
state = nextState;
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = default(ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus);
return result;
}
/// <summary>
/// Exit step of the per-entity connection walk. It sets `exitState` 0 and leaves both enumerators,
/// `status` and `dynamicInfo` untouched.
/// </summary>
private static void PhoneDaylightBias(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref AvdeccConnectionsDataStore.ab closure, ref System.Collections.Generic.IEnumerator<System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>> listEnumerator, ref System.Func<ControllerServiceModel.Datastore.Model.AvdeccConnection, bool> predicate, ref System.Collections.Generic.IEnumerator<ControllerServiceModel.Datastore.Model.AvdeccConnection> connectionEnumerator, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<bool> found, ref ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo, ulong entityId, AvdeccConnectionsDataStore store)
{
exitState = 0;
}
/// <summary>
/// Branches on `removed` after a grandmaster status change.
/// </summary>
private static void CMSENTRYPOINTFLAGCUSTOMHOSTSPECIFIEDgetCurrentId(ref int state, ref int exitState, ref int catchState, ref System.Nullable<bool> wasPresent, ref System.Nullable<bool> removed, AvdeccConnectionsDataStore store, ref ControllerServiceModel.Datastore.AvbInterfaceGrandmasterStatus grandmasterStatus)
{
// `GetValueOrDefault` treats a null `removed` like false. Only a real true gives 136, while false
// or null gives 135.
int nextState = (removed.GetValueOrDefault() ? 1 : 0) * 1 + 135;
state = nextState;
}
/// <summary>
/// Exit step that sets `exitState` 3 and returns null. Any list collected so far stays in `result`.
/// </summary>
private static System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection> FalseToLowerInvariant(ref int state, ref int exitState, ref int catchState, System.Exception exception, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.IAvdeccConnection> result, ref System.Collections.Generic.IEnumerator<System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection>> listEnumerator, ref System.Collections.Generic.List<ControllerServiceModel.Datastore.Model.AvdeccConnection> connections, AvdeccConnectionsDataStore store)
{
exitState = 3;
System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection> collection = default(System.Collections.Generic.ICollection<ControllerServiceModel.Datastore.Model.IAvdeccConnection>);
return collection;
}
/// <summary>
/// Returns the connection's current `Status` unchanged and exits. This is the outcome when no new
/// status is computed.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus MemberPrimitiveTypedEventTooBig(ref int state, ref int exitState, ref int catchState, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref bool updated, ControllerServiceModel.Datastore.Model.IAvdeccConnection connection, AvdeccConnectionsDataStore store)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = connection.Status;
exitState = 0;
return result;
}
/// <summary>
/// Stores status value 217 in `status` and jumps to 188. The default return is not the outcome; the
/// step at 188 reads the chosen value through the shared `status` local.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus VtableLayoutMaskBindDefinitions(ref int state, ref int exitState, ref int catchState, ref bool locked, ref ControllerServiceModel.Datastore.MsrpFailureCode failureCode, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> previousStatus, ref int index, ref System.Span<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> statuses, ref System.TimeSpan elapsed, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Nullable<bool> primaryAvailable, ref System.Nullable<bool> redundantAvailable, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus newStatus = (ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)217;
status = newStatus;
state = 188;
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = default(ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus);
return result;
}
/// <summary>
/// Stores status value 202 and jumps to the same state 188. Only the stored value distinguishes
/// this branch from its sibling branches.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus GetTypeInfoCodeBase(ref int state, ref int exitState, ref int catchState, ref bool locked, ref ControllerServiceModel.Datastore.MsrpFailureCode failureCode, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> previousStatus, ref int index, ref System.Span<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> statuses, ref System.TimeSpan elapsed, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Nullable<bool> primaryAvailable, ref System.Nullable<bool> redundantAvailable, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus newStatus = (ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)202;
status = newStatus;
state = 188;
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = default(ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus);
return result;
}
/// <summary>
/// Returns status value 0 directly and exits, without writing the shared `status` local.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus DarkCyanTypeAttributes(ref int state, ref int exitState, ref int catchState, ref bool locked, ref ControllerServiceModel.Datastore.MsrpFailureCode failureCode, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> previousStatus, ref int index, ref System.Span<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> statuses, ref System.TimeSpan elapsed, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Nullable<bool> primaryAvailable, ref System.Nullable<bool> redundantAvailable, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = (ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)0;
exitState = 0;
return result;
}
/// <summary>
/// Ends the status update by returning status value 0, leaving `updated` and `status` as they are.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus EndfilterGetSingle(ref int state, ref int exitState, ref int catchState, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref bool updated, ControllerServiceModel.Datastore.Model.IAvdeccConnection connection, AvdeccConnectionsDataStore store)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = (ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)0;
exitState = 0;
return result;
}
/// <summary>
/// Stores status value 215 and continues at 188, like the other branches that choose a status
/// before the common step.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus ExtensibleClassFactoryTotalFreeSpace(ref int state, ref int exitState, ref int catchState, ref bool locked, ref ControllerServiceModel.Datastore.MsrpFailureCode failureCode, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> previousStatus, ref int index, ref System.Span<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> statuses, ref System.TimeSpan elapsed, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Nullable<bool> primaryAvailable, ref System.Nullable<bool> redundantAvailable, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus newStatus = (ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)215;
status = newStatus;
state = 188;
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = default(ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus);
return result;
}
/// <summary>
/// Stores status value 209 and continues at 188, so all of these branches converge on one step that
/// sees only the value left in `status`.
/// </summary>
private static ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus ProcessorValidCheckOpenSubKeyPermission(ref int state, ref int exitState, ref int catchState, ref bool locked, ref ControllerServiceModel.Datastore.MsrpFailureCode failureCode, ref ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus status, ref System.Nullable<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> previousStatus, ref int index, ref System.Span<ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus> statuses, ref System.TimeSpan elapsed, ref ControllerServiceModel.Datastore.Model.IAvdeccEntity entity, ref System.Nullable<bool> primaryAvailable, ref System.Nullable<bool> redundantAvailable, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo)
{
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus newStatus = (ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus)209;
status = newStatus;
state = 188;
ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus result = default(ControllerServiceModel.Datastore.Model.IAvdeccConnection.AvdeccConnectionStatus);
return result;
}
/// <summary>
/// After a stream MSRP latency error change, notifies listeners that this connection was updated
/// and exits with `exitState` 0.
/// </summary>
private static void ApplicationActivatorsetChannelData(ref int state, ref int exitState, ref int catchState, ref ControllerServiceModel.Datastore.Model.AvdeccConnection connection, ref System.Nullable<bool> found, ref ControllerServiceModel.Datastore.StreamInputDynamicInfo dynamicInfo, ref System.Nullable<bool> updated, AvdeccConnectionsDataStore store, ControllerServiceModel.Datastore.StreamMsrpLatencyErrorChangedEvent latencyEvent)
{
store.TriggerAvdeccConnectionUpdated(connection);
exitState = 0;
}
}
}
