/*
 * Keeps a per-entity cache of AVDECC stream state and re-publishes it through the same provider
 * interface it listens to. The cache holds stream names, current formats, dynamic info, MSRP error
 * flags and output signaling. The constructor subscribes to a source provider, and each incoming
 * event runs one static step while holding the lock on the entity dictionary. Online inserts a
 * fresh StreamInfo and offline removes it. Each stream change writes into the entity's per-stream
 * map and then raises this store's matching event. The Get methods copy one map under the same
 * lock, so a reader never sees an entity half-added or half-removed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Linq;
using ControllerServiceModel.Datastore;

namespace ControllerService;

internal partial class AvdeccStreamInfoDataStore : IAvdeccStreamInfoDataStore, IAvdeccStreamInfoProvider
{
    /// <summary>
    /// Stream state keyed by entity id, and also the lock object. Dictionary is not thread-safe, so
    /// Run, RunOnEntity, Select and GetEntityIds each take the lock on this instance before
    /// touching it. The static steps touch it without locking and rely on being called from inside
    /// one of those. An entry exists from an entity's online event until its offline event.
    /// </summary>
    private readonly Dictionary<ulong, StreamInfo> _entitiesStreamInfo;

    /// <summary>
    /// Subscribers of InputStreamNameChanged. StoreInputStreamName reads this field once into a
    /// local and invokes it after writing the name. It stays null while nobody is subscribed.
    /// </summary>
    private EventHandler<StreamNameChangedEvent> _inputStreamNameChanged;

    /// <summary>
    /// Subscribers of OutputStreamNameChanged, read and invoked by StoreOutputStreamName. It shares
    /// its event type with the input field, so which one fires depends on which provider event
    /// arrived, not on the args.
    /// </summary>
    private EventHandler<StreamNameChangedEvent> _outputStreamNameChanged;

    /// <summary>
    /// Subscribers of InputStreamFormatChanged, invoked by StoreInputStreamFormat after the format
    /// is written for the stream index.
    /// </summary>
    private EventHandler<StreamCurrentFormatChangedEvent> _inputStreamFormatChanged;

    /// <summary>
    /// Subscribers of OutputStreamFormatChanged, invoked by StoreOutputStreamFormat. The args type
    /// is the same as for input formats, so the direction is known only from which field is raised.
    /// </summary>
    private EventHandler<StreamCurrentFormatChangedEvent> _outputStreamFormatChanged;

    /// <summary>
    /// Subscribers of InputStreamDynamicInfoChanged, invoked by StoreInputStreamDynamicInfo on
    /// every report, whether or not the stored value changed.
    /// </summary>
    private EventHandler<StreamInputDynamicInfoChangedEvent> _inputStreamDynamicInfoChanged;

    /// <summary>
    /// Subscribers of OutputStreamDynamicInfoChanged, invoked by StoreOutputStreamDynamicInfo after
    /// the entity's OutputDynamicInfos entry is replaced.
    /// </summary>
    private EventHandler<StreamOutputDynamicInfoChangedEvent> _outputStreamDynamicInfoChanged;

    /// <summary>
    /// Subscribers of InputStreamMSRPErrorChanged. Unlike the other stream fields,
    /// RaiseMsrpErrorChanged invokes it only when the constructor's handler finds that the stored
    /// flag changed.
    /// </summary>
    private EventHandler<StreamMsrpLatencyErrorChangedEvent> _streamMsrpLatencyErrorChanged;

    /// <summary>
    /// Subscribers of StreamOutputSignalingInfoChanged, invoked by StoreOutputStreamSignalingInfo
    /// after the nested indicator map is stored.
    /// </summary>
    private EventHandler<StreamOutputSignalingInfoChangedEvent> _outputStreamSignalingInfoChanged;

    /// <summary>
    /// Subscribers of EntityOnline. The payload is only the entity id, and InsertEntityInfo raises
    /// it after the new StreamInfo is in the dictionary.
    /// </summary>
    private EventHandler<ulong> _entityOnline;

    /// <summary>
    /// Subscribers of EntityOffline. DropEntityInfo raises it with the provider's args after the
    /// entity's entry has been removed.
    /// </summary>
    private EventHandler<EntityOfflineEventArgs> _entityOffline;

    /// <summary>
    /// Assigned an empty array by the static constructor through InitializeStepTable.
    /// </summary>
    private static nint[] _stepTable;

    /// <summary>
    /// Runs once before the type is first used, so _stepTable is never null by the time an instance
    /// exists.
    /// </summary>
    static AvdeccStreamInfoDataStore() => InitializeStepTable();

    /// <summary>
    /// Ending step that sets exitCode to 0 and leaves nextState, reserved and all handler
    /// references as they were.
    /// </summary>
    private static void ExitNameHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Makes one more compare-and-swap attempt to take handler out of
    /// _streamMsrpLatencyErrorChanged. It starts from the value an earlier attempt left in current
    /// rather than reading the field again. Delegate.Remove returns expected unchanged when handler
    /// is not in the list, and null when handler was its only entry.
    /// </summary>
    private static void RemoveMsrpErrorHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> current, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> expected, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamMsrpLatencyErrorChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamMsrpLatencyErrorChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        // The field is replaced only if it still holds expected. Either way, the value found there
        // comes back and becomes current for a following attempt.
        var exchanged = Interlocked.CompareExchange(ref store._streamMsrpLatencyErrorChanged, updated, expected);
        current = exchanged;
        // Multiplying by -1 twice leaves (matched - 1) + 42. A swap that took effect gives 42, and
        // a field changed by another writer first gives 41.
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 42;
        nextState = state;
    }

    /// <summary>
    /// Ends an entity-offline handler update with exitCode 0 and touches nothing else.
    /// </summary>
    private static void ExitEntityOfflineHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs> expected, ref EventHandler<EntityOfflineEventArgs> updated, AvdeccStreamInfoDataStore store, EventHandler<EntityOfflineEventArgs> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Sets exitCode to 0 only. The name handler references passed in are left untouched.
    /// </summary>
    private static void ExitNameHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Looks up args.EntityId without locking, so the caller must already hold the lock on
    /// _entitiesStreamInfo. On a hit, streamInfo receives the stored value and nextState is 104. On
    /// a miss, TryGetValue sets streamInfo to its default and nextState is 105.
    /// </summary>
    private static void FindEntityForOutputDynamicInfoChange(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamOutputDynamicInfoChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 104;
        nextState = state;
    }

    /// <summary>
    /// First attempt at adding handler to _outputStreamDynamicInfoChanged without a lock. It
    /// snapshots the field, builds the combined list and publishes it only if the field still holds
    /// the snapshot. Delegate.Combine returns handler itself when the snapshot is null.
    /// </summary>
    private static void AddOutputDynamicInfoHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputDynamicInfoChangedEvent> current, ref EventHandler<StreamOutputDynamicInfoChangedEvent> expected, ref EventHandler<StreamOutputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputDynamicInfoChangedEvent> handler) {
        var snapshot = store._outputStreamDynamicInfoChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamOutputDynamicInfoChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        // If another thread added or removed a subscriber since the snapshot, the field keeps that
        // thread's value and the combined list built here is discarded.
        snapshot = Interlocked.CompareExchange(ref store._outputStreamDynamicInfoChanged, updated, expected);
        current = snapshot;
        // Reduces to matched + 32: 33 when this attempt's list was published, 32 when the field
        // had moved on.
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 33;
        nextState = state;
    }

    /// <summary>
    /// First lock-free attempt at adding handler to _inputStreamDynamicInfoChanged, with the same
    /// snapshot, combine and compare-exchange pattern as the output variant. nextState is 27 on
    /// success and 26 when the field changed underneath.
    /// </summary>
    private static void AddInputDynamicInfoHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamInputDynamicInfoChangedEvent> current, ref EventHandler<StreamInputDynamicInfoChangedEvent> expected, ref EventHandler<StreamInputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamInputDynamicInfoChangedEvent> handler) {
        var snapshot = store._inputStreamDynamicInfoChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamInputDynamicInfoChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._inputStreamDynamicInfoChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 27;
        nextState = state;
    }

    /// <summary>
    /// Entity lookup for an MSRP change report. Unlike the other lookups, missing is scaled by 4,
    /// so a hit gives nextState 107 and a miss gives 111. previousError and storedError are passed
    /// through untouched.
    /// </summary>
    private static void FindEntityForMsrpErrorChange(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, ref bool previousError, ref bool storedError, AvdeccStreamInfoDataStore store, StreamMsrpLatencyErrorChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 4 + 107;
        nextState = state;
    }

    /// <summary>
    /// Ends a format handler update by setting exitCode to 0.
    /// </summary>
    private static void ExitFormatHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Looks up the entity for an input dynamic-info report; the caller must hold the dictionary
    /// lock. nextState is 101 when found and 102 when the id is not present.
    /// </summary>
    private static void FindEntityForInputDynamicInfoChange(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamInputDynamicInfoChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 101;
        nextState = state;
    }

    /// <summary>
    /// Sets exitCode to 0 for an MSRP handler update. The delegate references are left as the
    /// previous step set them.
    /// </summary>
    private static void ExitMsrpErrorHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> current, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> expected, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamMsrpLatencyErrorChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Retry of the output dynamic-info add, using current from the previous compare-exchange as
    /// the new expected value instead of reading the field. nextState is 33 on success and 32 if
    /// the field moved again.
    /// </summary>
    private static void AddOutputDynamicInfoHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputDynamicInfoChangedEvent> current, ref EventHandler<StreamOutputDynamicInfoChangedEvent> expected, ref EventHandler<StreamOutputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputDynamicInfoChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamOutputDynamicInfoChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamDynamicInfoChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 33;
        nextState = state;
    }

    /// <summary>
    /// Retry of removing handler from _outputStreamDynamicInfoChanged, starting from the value the
    /// last exchange returned. Success gives 36, and another lost race gives 35.
    /// </summary>
    private static void RemoveOutputDynamicInfoHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputDynamicInfoChangedEvent> current, ref EventHandler<StreamOutputDynamicInfoChangedEvent> expected, ref EventHandler<StreamOutputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputDynamicInfoChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamOutputDynamicInfoChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamDynamicInfoChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 36;
        nextState = state;
    }

    /// <summary>
    /// Sets exitCode to 0 and ends an output dynamic-info handler update.
    /// </summary>
    private static void ExitOutputDynamicInfoHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputDynamicInfoChangedEvent> current, ref EventHandler<StreamOutputDynamicInfoChangedEvent> expected, ref EventHandler<StreamOutputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputDynamicInfoChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Ends an MSRP flag update with exitCode 0. The stored flag and both bool refs are not touched
    /// here.
    /// </summary>
    private static void ExitMsrpErrorUpdate(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, ref bool previousError, ref bool storedError, AvdeccStreamInfoDataStore store, StreamMsrpLatencyErrorChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Sets exitCode to 0 for an input dynamic-info handler update and changes nothing else.
    /// </summary>
    private static void ExitInputDynamicInfoHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamInputDynamicInfoChangedEvent> current, ref EventHandler<StreamInputDynamicInfoChangedEvent> expected, ref EventHandler<StreamInputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamInputDynamicInfoChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// First attempt at removing handler from _outputStreamDynamicInfoChanged. If handler is not
    /// subscribed, Remove yields the same list and the exchange still reports success. nextState is
    /// 36 on success and 35 otherwise.
    /// </summary>
    private static void RemoveOutputDynamicInfoHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputDynamicInfoChangedEvent> current, ref EventHandler<StreamOutputDynamicInfoChangedEvent> expected, ref EventHandler<StreamOutputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputDynamicInfoChangedEvent> handler) {
        var snapshot = store._outputStreamDynamicInfoChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamOutputDynamicInfoChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._outputStreamDynamicInfoChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 36;
        nextState = state;
    }

    /// <summary>
    /// Lookup for a format query. It returns null on both paths, so the lookup's outcome is carried
    /// only by streamInfo and by nextState: 75 when found, 76 when absent.
    /// </summary>
    private static IDictionary<ushort, ulong> FindEntityForFormatQuery1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 75;
        nextState = state;
        IDictionary<ushort, ulong> result = default;
        return result;
    }

    /// <summary>
    /// Returns a new empty map on each call, so a caller may change it without affecting any other
    /// result. streamInfo and entityId are not read.
    /// </summary>
    private static IDictionary<ushort, bool> EmptyMsrpErrors(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, bool> result = new Dictionary<ushort, bool>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// First lock-free attempt at adding handler to _outputStreamFormatChanged. nextState is 21
    /// when the compare-exchange published the combined list and 20 when the field had changed.
    /// </summary>
    private static void AddOutputFormatHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var snapshot = store._outputStreamFormatChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._outputStreamFormatChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 21;
        nextState = state;
    }

    /// <summary>
    /// Ends an output signaling handler update by setting exitCode to 0.
    /// </summary>
    private static void ExitOutputSignalingHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputSignalingInfoChangedEvent> current, ref EventHandler<StreamOutputSignalingInfoChangedEvent> expected, ref EventHandler<StreamOutputSignalingInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputSignalingInfoChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Retry of removing handler from _inputStreamDynamicInfoChanged, based on the value the
    /// previous exchange returned. Success gives 30, and another change by a concurrent writer
    /// gives 29.
    /// </summary>
    private static void RemoveInputDynamicInfoHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamInputDynamicInfoChangedEvent> current, ref EventHandler<StreamInputDynamicInfoChangedEvent> expected, ref EventHandler<StreamInputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamInputDynamicInfoChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamInputDynamicInfoChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._inputStreamDynamicInfoChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 30;
        nextState = state;
    }

    /// <summary>
    /// Retry of removing handler from _entityOnline. Begin and retry share the same 54 and 53
    /// results, so success from either attempt lands on the same next step.
    /// </summary>
    private static void RemoveEntityOnlineHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<ulong> current, ref EventHandler<ulong> expected, ref EventHandler<ulong> updated, AvdeccStreamInfoDataStore store, EventHandler<ulong> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<ulong>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._entityOnline, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 54;
        nextState = state;
    }

    /// <summary>
    /// New empty input dynamic-info map for an entity that was not found. Each call allocates its
    /// own map.
    /// </summary>
    private static IDictionary<ushort, StreamInputDynamicInfo> EmptyInputDynamicInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, StreamInputDynamicInfo> result = new Dictionary<ushort, StreamInputDynamicInfo>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Sets exitCode to 0 and leaves the format delegate references unchanged.
    /// </summary>
    private static void ExitFormatHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Lookup for an MSRP error query. It returns null, and nextState is 81 when the entity exists
    /// and 82 when it does not.
    /// </summary>
    private static IDictionary<ushort, bool> FindEntityForMsrpErrorQuery(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 81;
        nextState = state;
        IDictionary<ushort, bool> result = default;
        return result;
    }

    /// <summary>
    /// Ends another format handler path with exitCode 0.
    /// </summary>
    private static void ExitFormatHandlerUpdate3(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Entity lookup for a name change report, to be called with the dictionary lock held.
    /// nextState is 89 on a hit and 90 on a miss.
    /// </summary>
    private static void FindEntityForNameChange1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamNameChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 89;
        nextState = state;
    }

    /// <summary>
    /// Ends an input dynamic-info update with exitCode 0. The stored info is not touched.
    /// </summary>
    private static void ExitInputDynamicInfoUpdate(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamInputDynamicInfoChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Raises the MSRP event only; the flag was already stored by StoreMsrpErrorAfterRead. The
    /// constructor calls this step only when the new flag differs from previousError, so repeated
    /// identical reports stay silent.
    /// </summary>
    private static void RaiseMsrpErrorChanged(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, ref bool previousError, ref bool storedError, AvdeccStreamInfoDataStore store, StreamMsrpLatencyErrorChangedEvent args) {
        // The field is read once into a local, so a subscriber removed on another thread between
        // the null test and Invoke cannot leave a null to call.
        var handler = store._streamMsrpLatencyErrorChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        // Subscribers run on the provider's thread with the dictionary lock held. An exception
        // from one propagates out of Invoke, skips later subscribers in the multicast list, and
        // leaves exitCode unset.
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// Lookup for an output signaling query. It returns null, with nextState 84 for a known entity
    /// and 85 for an unknown one.
    /// </summary>
    private static IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> FindEntityForSignalingQuery(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 84;
        nextState = state;
        IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> result = default;
        return result;
    }

    /// <summary>
    /// Sets exitCode to 0 for the second MSRP handler path.
    /// </summary>
    private static void ExitMsrpErrorHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> current, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> expected, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamMsrpLatencyErrorChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Writes the name for args.StreamIndex, then re-raises the event with this store as sender and
    /// the provider's args unchanged. The event fires on every report, even when the name is the
    /// same as before.
    /// </summary>
    private static void StoreOutputStreamName(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamNameChangedEvent args) {
        // The ConcurrentDictionary indexer adds the key the first time a stream index is seen and
        // overwrites it afterwards. Neither case throws.
        streamInfo.OutputStreamNames[args.StreamIndex] = args.Name;
        var handler = store._outputStreamNameChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// First attempt at removing handler from _outputStreamNameChanged by snapshot, Remove and
    /// compare-exchange. nextState is 12 on success and 11 when the field changed first.
    /// </summary>
    private static void RemoveOutputNameHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var snapshot = store._outputStreamNameChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamNameChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._outputStreamNameChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 12;
        nextState = state;
    }

    /// <summary>
    /// First lock-free attempt at adding handler to _inputStreamNameChanged. A successful swap
    /// gives nextState 3, and a concurrent change gives 2.
    /// </summary>
    private static void AddInputNameHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var snapshot = store._inputStreamNameChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamNameChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._inputStreamNameChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 3;
        nextState = state;
    }

    /// <summary>
    /// Retry of adding handler to _outputStreamFormatChanged, combining onto the value the last
    /// exchange returned. nextState is 21 or 20, as in the first attempt.
    /// </summary>
    private static void AddOutputFormatHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamFormatChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 21;
        nextState = state;
    }

    /// <summary>
    /// Returns the dictionary's live key view rather than a copy, so its contents follow later
    /// online and offline changes; GetEntityIds returns a copy instead. This step sets exitCode to
    /// 1, where the other value-returning steps set 0.
    /// </summary>
    private static ICollection<ulong> SelectEntityIds(ref int nextState, ref int exitCode, ref int reserved, AvdeccStreamInfoDataStore store) {
        Dictionary<ulong, StreamInfo>.KeyCollection entityIds = store._entitiesStreamInfo.Keys;
        exitCode = 1;
        return entityIds;
    }

    /// <summary>
    /// First lock-free attempt at adding handler to _outputStreamSignalingInfoChanged. nextState is
    /// 45 on success and 44 when another writer got there first.
    /// </summary>
    private static void AddOutputSignalingHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputSignalingInfoChangedEvent> current, ref EventHandler<StreamOutputSignalingInfoChangedEvent> expected, ref EventHandler<StreamOutputSignalingInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputSignalingInfoChangedEvent> handler) {
        var snapshot = store._outputStreamSignalingInfoChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamOutputSignalingInfoChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._outputStreamSignalingInfoChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 45;
        nextState = state;
    }

    /// <summary>
    /// First attempt at adding handler to _entityOnline with the compare-exchange pattern. It
    /// yields 51 when published and 50 when the field changed.
    /// </summary>
    private static void AddEntityOnlineHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<ulong> current, ref EventHandler<ulong> expected, ref EventHandler<ulong> updated, AvdeccStreamInfoDataStore store, EventHandler<ulong> handler) {
        var snapshot = store._entityOnline;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<ulong>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._entityOnline, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 51;
        nextState = state;
    }

    /// <summary>
    /// First attempt at adding handler to _entityOffline. nextState is 57 on success and 56 when
    /// the snapshot was stale.
    /// </summary>
    private static void AddEntityOfflineHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs> expected, ref EventHandler<EntityOfflineEventArgs> updated, AvdeccStreamInfoDataStore store, EventHandler<EntityOfflineEventArgs> handler) {
        var snapshot = store._entityOffline;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<EntityOfflineEventArgs>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._entityOffline, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 57;
        nextState = state;
    }

    /// <summary>
    /// First attempt at removing handler from _entityOffline. Removing the last subscriber
    /// publishes null, so the raise in DropEntityInfo is skipped afterwards. nextState is 60 on
    /// success and 59 otherwise.
    /// </summary>
    private static void RemoveEntityOfflineHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs> expected, ref EventHandler<EntityOfflineEventArgs> updated, AvdeccStreamInfoDataStore store, EventHandler<EntityOfflineEventArgs> handler) {
        var snapshot = store._entityOffline;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<EntityOfflineEventArgs>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._entityOffline, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 60;
        nextState = state;
    }

    /// <summary>
    /// First attempt at removing handler from _entityOnline, giving 54 on success and 53 after a
    /// lost race.
    /// </summary>
    private static void RemoveEntityOnlineHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<ulong> current, ref EventHandler<ulong> expected, ref EventHandler<ulong> updated, AvdeccStreamInfoDataStore store, EventHandler<ulong> handler) {
        var snapshot = store._entityOnline;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<ulong>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._entityOnline, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 54;
        nextState = state;
    }

    /// <summary>
    /// Second entity lookup for a format change, with the dictionary lock held by the caller.
    /// nextState is 98 when found and 99 when not.
    /// </summary>
    private static void FindEntityForFormatChange2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamCurrentFormatChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 98;
        nextState = state;
    }

    /// <summary>
    /// Retry of removing handler from _outputStreamNameChanged, starting from current. It yields 12
    /// or 11, like the first attempt.
    /// </summary>
    private static void RemoveOutputNameHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamNameChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamNameChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 12;
        nextState = state;
    }

    /// <summary>
    /// Ends a format change update with exitCode 0 and leaves the stored formats as they are.
    /// </summary>
    private static void ExitFormatUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamCurrentFormatChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Retry of removing handler from _outputStreamSignalingInfoChanged. nextState is 48 when the
    /// swap succeeds and 47 when it is lost again.
    /// </summary>
    private static void RemoveOutputSignalingHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputSignalingInfoChangedEvent> current, ref EventHandler<StreamOutputSignalingInfoChangedEvent> expected, ref EventHandler<StreamOutputSignalingInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputSignalingInfoChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamOutputSignalingInfoChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamSignalingInfoChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 48;
        nextState = state;
    }

    /// <summary>
    /// Retry of adding handler to _inputStreamFormatChanged from the last observed value. nextState
    /// is 15 on success and 14 on another conflict.
    /// </summary>
    private static void AddInputFormatHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._inputStreamFormatChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 15;
        nextState = state;
    }

    /// <summary>
    /// Second entity lookup for a name change. nextState is 92 on a hit and 93 on a miss.
    /// </summary>
    private static void FindEntityForNameChange2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamNameChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 92;
        nextState = state;
    }

    /// <summary>
    /// Entity lookup for an output signaling report, to be called under the dictionary lock.
    /// nextState is 113 when found and 114 when the id is unknown.
    /// </summary>
    private static void FindEntityForOutputSignalingChange(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamOutputSignalingInfoChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 113;
        nextState = state;
    }

    /// <summary>
    /// Retry of adding handler to _inputStreamNameChanged, combining onto current. It gives 3 on
    /// success and 2 if the field changed again.
    /// </summary>
    private static void AddInputNameHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamNameChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._inputStreamNameChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 3;
        nextState = state;
    }

    /// <summary>
    /// First attempt at removing handler from _streamMsrpLatencyErrorChanged. nextState is 42 on
    /// success and 41 when the field changed, matching the retry step.
    /// </summary>
    private static void RemoveMsrpErrorHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> current, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> expected, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamMsrpLatencyErrorChangedEvent> handler) {
        var snapshot = store._streamMsrpLatencyErrorChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamMsrpLatencyErrorChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._streamMsrpLatencyErrorChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 42;
        nextState = state;
    }

    /// <summary>
    /// Retry of removing handler from _entityOffline from the last observed list, giving 60 or 59.
    /// </summary>
    private static void RemoveEntityOfflineHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs> expected, ref EventHandler<EntityOfflineEventArgs> updated, AvdeccStreamInfoDataStore store, EventHandler<EntityOfflineEventArgs> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<EntityOfflineEventArgs>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._entityOffline, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 60;
        nextState = state;
    }

    /// <summary>
    /// Retry of removing handler from _inputStreamFormatChanged. nextState is 18 on success and 17
    /// after another lost exchange.
    /// </summary>
    private static void RemoveInputFormatHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._inputStreamFormatChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 18;
        nextState = state;
    }

    /// <summary>
    /// Sets exitCode to 0 for an entity-online handler update.
    /// </summary>
    private static void ExitEntityOnlineHandlerUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<ulong> current, ref EventHandler<ulong> expected, ref EventHandler<ulong> updated, AvdeccStreamInfoDataStore store, EventHandler<ulong> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// New empty format map returned for an unknown entity, so no caller shares it with another.
    /// </summary>
    private static IDictionary<ushort, ulong> EmptyFormats1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, ulong> result = new Dictionary<ushort, ulong>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Lookup for an input dynamic-info query. It returns null, and nextState is 69 when the entity
    /// exists and 70 when it does not.
    /// </summary>
    private static IDictionary<ushort, StreamInputDynamicInfo> FindEntityForInputDynamicInfoQuery(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 69;
        nextState = state;
        IDictionary<ushort, StreamInputDynamicInfo> result = default;
        return result;
    }

    /// <summary>
    /// Sets exitCode to 0 on the second input dynamic-info handler path.
    /// </summary>
    private static void ExitInputDynamicInfoHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamInputDynamicInfoChangedEvent> current, ref EventHandler<StreamInputDynamicInfoChangedEvent> expected, ref EventHandler<StreamInputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamInputDynamicInfoChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Lookup for a name query. It returns null, with nextState 63 for a known entity and 64
    /// otherwise.
    /// </summary>
    private static IDictionary<ushort, string> FindEntityForNameQuery1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 63;
        nextState = state;
        IDictionary<ushort, string> result = default;
        return result;
    }

    /// <summary>
    /// Ends an output dynamic-info update with exitCode 0.
    /// </summary>
    private static void ExitOutputDynamicInfoUpdate(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamOutputDynamicInfoChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Returns the entity's own ConcurrentDictionary rather than a copy, so later name changes show
    /// up in it. GetOutputStreamNames copies instead. streamInfo must have been filled by a
    /// successful lookup first.
    /// </summary>
    private static IDictionary<ushort, string> SelectOutputStreamNames(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, string> result = streamInfo.OutputStreamNames;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// First lock-free attempt at adding handler to _outputStreamNameChanged. nextState is 9 on
    /// success and 8 when the snapshot was stale.
    /// </summary>
    private static void AddOutputNameHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var snapshot = store._outputStreamNameChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamNameChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._outputStreamNameChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 9;
        nextState = state;
    }

    /// <summary>
    /// First attempt at adding handler to _inputStreamFormatChanged, giving nextState 15 on success
    /// and 14 when another thread changed the field.
    /// </summary>
    private static void AddInputFormatHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var snapshot = store._inputStreamFormatChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._inputStreamFormatChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 15;
        nextState = state;
    }

    /// <summary>
    /// Second lookup for a name query. It returns null, with nextState 66 when found and 67 when
    /// not.
    /// </summary>
    private static IDictionary<ushort, string> FindEntityForNameQuery2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 66;
        nextState = state;
        IDictionary<ushort, string> result = default;
        return result;
    }

    /// <summary>
    /// Second MSRP step, run after ReadPreviousMsrpError. It copies the flag that step found into
    /// previousError, then overwrites the stored flag with args.HasError. Example: stored true,
    /// report false gives previousError true, the values differ, nextState is 110, and the
    /// constructor raises. Stored true, report true gives 111.
    /// </summary>
    private static void StoreMsrpErrorAfterRead(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, ref bool previousError, ref bool storedError, AvdeccStreamInfoDataStore store, StreamMsrpLatencyErrorChangedEvent args) {
        var stored = storedError;
        previousError = stored;
        streamInfo.HasMSRPError[args.StreamIndex] = args.HasError;
        // Equal flags give 111 and a change gives 110. The constructor's handler compares the
        // flags itself and does not read this value.
        int state = (((args.HasError == previousError) ? 1 : 0) * 1 + 110);
        nextState = state;
    }

    /// <summary>
    /// Writes the format value for args.StreamIndex into OutputStreamFormat, then re-raises
    /// OutputStreamFormatChanged with the same args. The event fires on every report, including
    /// unchanged formats.
    /// </summary>
    private static void StoreOutputStreamFormat(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamCurrentFormatChangedEvent args) {
        streamInfo.OutputStreamFormat[args.StreamIndex] = args.CurrentFormat;
        var handler = store._outputStreamFormatChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// First attempt at adding handler to _streamMsrpLatencyErrorChanged. nextState is 39 on
    /// success and 38 when the field changed first.
    /// </summary>
    private static void AddMsrpErrorHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> current, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> expected, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamMsrpLatencyErrorChangedEvent> handler) {
        var snapshot = store._streamMsrpLatencyErrorChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamMsrpLatencyErrorChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        snapshot = Interlocked.CompareExchange(ref store._streamMsrpLatencyErrorChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 39;
        nextState = state;
    }

    /// <summary>
    /// Same store and nextState as StoreMsrpErrorAfterRead, but without copying storedError into
    /// previousError first. The comparison therefore uses whatever previousError held when the step
    /// was called.
    /// </summary>
    private static void StoreMsrpError(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, ref bool previousError, ref bool storedError, AvdeccStreamInfoDataStore store, StreamMsrpLatencyErrorChangedEvent args) {
        streamInfo.HasMSRPError[args.StreamIndex] = args.HasError;
        int state = (((args.HasError == previousError) ? 1 : 0) * 1 + 110);
        nextState = state;
    }

    /// <summary>
    /// Retry of removing handler from _outputStreamFormatChanged. nextState is 24 on success and 23
    /// after another conflict.
    /// </summary>
    private static void RemoveOutputFormatHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamFormatChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 24;
        nextState = state;
    }

    /// <summary>
    /// Sets exitCode to 0 for an entity-offline handler update.
    /// </summary>
    private static void ExitEntityOfflineHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs> expected, ref EventHandler<EntityOfflineEventArgs> updated, AvdeccStreamInfoDataStore store, EventHandler<EntityOfflineEventArgs> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Hands back the entity's live InputStreamFormat map, not a copy, so its contents keep
    /// changing as reports arrive.
    /// </summary>
    private static IDictionary<ushort, ulong> SelectInputStreamFormats(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, ulong> result = streamInfo.InputStreamFormat;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Ends a name update with exitCode 0. The stored names are not touched here.
    /// </summary>
    private static void ExitNameUpdate1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamNameChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Returns the entity's live signaling map. Each value is the indicator map reference stored by
    /// StoreOutputStreamSignalingInfo.
    /// </summary>
    private static IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> SelectOutputStreamSignalingInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, IReadOnlyDictionary<ushort, bool>> result = streamInfo.OutputStreamSignalingInfo;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// First MSRP step: resets previousError to false and looks up the stream's stored flag.
    /// TryGetValue writes false into storedError on a miss, so a stream never seen and one stored
    /// as false read the same. nextState is 108 on a hit and 109 on a miss.
    /// </summary>
    private static void ReadPreviousMsrpError(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, ref bool previousError, ref bool storedError, AvdeccStreamInfoDataStore store, StreamMsrpLatencyErrorChangedEvent args) {
        var initial = false;
        var cleared = initial;
        previousError = cleared;
        int missing;
        if ((streamInfo.HasMSRPError.TryGetValue(args.StreamIndex, out storedError))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 108;
        nextState = state;
    }

    /// <summary>
    /// Removes the entity, then raises EntityOffline with the provider's args. Remove on an absent
    /// id returns false without throwing, and the event is still raised, so a repeated offline
    /// report reaches subscribers again. Later stream changes for the id are dropped by RunOnEntity
    /// until the entity comes online again.
    /// </summary>
    private static void DropEntityInfo(ref int nextState, ref int exitCode, ref int reserved, AvdeccStreamInfoDataStore store, EntityOfflineEventArgs args) {
        store._entitiesStreamInfo.Remove(args.EntityId);
        var handler = store._entityOffline;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// Replaces OutputDynamicInfos at args.StreamIndex with the reported value, then raises
    /// OutputStreamDynamicInfoChanged with the same args.
    /// </summary>
    private static void StoreOutputStreamDynamicInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamOutputDynamicInfoChangedEvent args) {
        streamInfo.OutputDynamicInfos[args.StreamIndex] = args.DynamicInfo;
        var handler = store._outputStreamDynamicInfoChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// Retry of adding handler to _outputStreamSignalingInfoChanged from the value the last
    /// exchange returned, giving 45 or 44.
    /// </summary>
    private static void AddOutputSignalingHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputSignalingInfoChangedEvent> current, ref EventHandler<StreamOutputSignalingInfoChangedEvent> expected, ref EventHandler<StreamOutputSignalingInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputSignalingInfoChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamOutputSignalingInfoChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamSignalingInfoChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 45;
        nextState = state;
    }

    /// <summary>
    /// Sets exitCode to 0 on the third name handler path.
    /// </summary>
    private static void ExitNameHandlerUpdate3(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Retry of adding handler to _entityOffline. nextState is 57 on success and 56 when the field
    /// moved again.
    /// </summary>
    private static void AddEntityOfflineHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<EntityOfflineEventArgs> current, ref EventHandler<EntityOfflineEventArgs> expected, ref EventHandler<EntityOfflineEventArgs> updated, AvdeccStreamInfoDataStore store, EventHandler<EntityOfflineEventArgs> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<EntityOfflineEventArgs>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._entityOffline, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 57;
        nextState = state;
    }

    /// <summary>
    /// Ends the second output signaling handler path with exitCode 0.
    /// </summary>
    private static void ExitOutputSignalingHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputSignalingInfoChangedEvent> current, ref EventHandler<StreamOutputSignalingInfoChangedEvent> expected, ref EventHandler<StreamOutputSignalingInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputSignalingInfoChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// New empty output dynamic-info map for an unknown entity, allocated on each call.
    /// </summary>
    private static IDictionary<ushort, StreamOutputDynamicInfo> EmptyOutputDynamicInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, StreamOutputDynamicInfo> result = new Dictionary<ushort, StreamOutputDynamicInfo>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Retry of removing handler from _inputStreamNameChanged. nextState is 6 on success and 5
    /// after another lost race.
    /// </summary>
    private static void RemoveInputNameHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamNameChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        var exchanged = Interlocked.CompareExchange(ref store._inputStreamNameChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 6;
        nextState = state;
    }

    /// <summary>
    /// Lookup for an output dynamic-info query. It returns null, and nextState is 72 when found and
    /// 73 when not.
    /// </summary>
    private static IDictionary<ushort, StreamOutputDynamicInfo> FindEntityForOutputDynamicInfoQuery(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 72;
        nextState = state;
        IDictionary<ushort, StreamOutputDynamicInfo> result = default;
        return result;
    }

    /// <summary>
    /// Retry of adding handler to _entityOnline, combining onto current. It gives 51 on success and
    /// 50 otherwise.
    /// </summary>
    private static void AddEntityOnlineHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<ulong> current, ref EventHandler<ulong> expected, ref EventHandler<ulong> updated, AvdeccStreamInfoDataStore store, EventHandler<ulong> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<ulong>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._entityOnline, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 51;
        nextState = state;
    }

    /// <summary>
    /// First attempt at removing handler from _inputStreamDynamicInfoChanged. nextState is 30 on
    /// success and 29 when the field had changed.
    /// </summary>
    private static void RemoveInputDynamicInfoHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamInputDynamicInfoChangedEvent> current, ref EventHandler<StreamInputDynamicInfoChangedEvent> expected, ref EventHandler<StreamInputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamInputDynamicInfoChangedEvent> handler) {
        var snapshot = store._inputStreamDynamicInfoChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamInputDynamicInfoChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._inputStreamDynamicInfoChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 30;
        nextState = state;
    }

    /// <summary>
    /// Retry of adding handler to _streamMsrpLatencyErrorChanged from the last observed list.
    /// nextState is 39 or 38.
    /// </summary>
    private static void AddMsrpErrorHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> current, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> expected, ref EventHandler<StreamMsrpLatencyErrorChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamMsrpLatencyErrorChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamMsrpLatencyErrorChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._streamMsrpLatencyErrorChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 39;
        nextState = state;
    }

    /// <summary>
    /// First entity lookup for a format change, with the caller holding the lock. nextState is 95
    /// on a hit and 96 on a miss.
    /// </summary>
    private static void FindEntityForFormatChange1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamCurrentFormatChangedEvent args) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(args.EntityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 95;
        nextState = state;
    }

    /// <summary>
    /// Ends the second format update path with exitCode 0.
    /// </summary>
    private static void ExitFormatUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamCurrentFormatChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Retry of adding handler to _inputStreamDynamicInfoChanged. nextState is 27 on success and 26
    /// when the exchange is lost again.
    /// </summary>
    private static void AddInputDynamicInfoHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamInputDynamicInfoChangedEvent> current, ref EventHandler<StreamInputDynamicInfoChangedEvent> expected, ref EventHandler<StreamInputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamInputDynamicInfoChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamInputDynamicInfoChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._inputStreamDynamicInfoChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 27;
        nextState = state;
    }

    /// <summary>
    /// Returns the entity's live InputDynamicInfos map, keyed by stream index, without copying.
    /// </summary>
    private static IDictionary<ushort, StreamInputDynamicInfo> SelectInputStreamDynamicInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, StreamInputDynamicInfo> result = streamInfo.InputDynamicInfos;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// First attempt at removing handler from _outputStreamSignalingInfoChanged. nextState is 48 on
    /// success and 47 if the snapshot was stale.
    /// </summary>
    private static void RemoveOutputSignalingHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputSignalingInfoChangedEvent> current, ref EventHandler<StreamOutputSignalingInfoChangedEvent> expected, ref EventHandler<StreamOutputSignalingInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputSignalingInfoChangedEvent> handler) {
        var snapshot = store._outputStreamSignalingInfoChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamOutputSignalingInfoChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._outputStreamSignalingInfoChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 48;
        nextState = state;
    }

    /// <summary>
    /// First attempt at removing handler from _inputStreamFormatChanged. nextState is 18 on success
    /// and 17 otherwise.
    /// </summary>
    private static void RemoveInputFormatHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var snapshot = store._inputStreamFormatChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._inputStreamFormatChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 18;
        nextState = state;
    }

    /// <summary>
    /// Sets exitCode to 0 on the fourth format handler path.
    /// </summary>
    private static void ExitFormatHandlerUpdate4(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// New empty name map for an entity that is not stored, so callers never receive null.
    /// </summary>
    private static IDictionary<ushort, string> EmptyNames1(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, string> result = new Dictionary<ushort, string>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Sets exitCode to 0 on the second entity-online handler path.
    /// </summary>
    private static void ExitEntityOnlineHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<ulong> current, ref EventHandler<ulong> expected, ref EventHandler<ulong> updated, AvdeccStreamInfoDataStore store, EventHandler<ulong> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Writes args.Name under args.StreamIndex in InputStreamNames, adding or replacing the entry,
    /// then raises InputStreamNameChanged with this store as sender.
    /// </summary>
    private static void StoreInputStreamName(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamNameChangedEvent args) {
        streamInfo.InputStreamNames[args.StreamIndex] = args.Name;
        var handler = store._inputStreamNameChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// First attempt at removing handler from _outputStreamFormatChanged. nextState is 24 on
    /// success and 23 when another writer changed the field.
    /// </summary>
    private static void RemoveOutputFormatHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamCurrentFormatChangedEvent> current, ref EventHandler<StreamCurrentFormatChangedEvent> expected, ref EventHandler<StreamCurrentFormatChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamCurrentFormatChangedEvent> handler) {
        var snapshot = store._outputStreamFormatChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamCurrentFormatChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._outputStreamFormatChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 24;
        nextState = state;
    }

    /// <summary>
    /// Returns the entity's live InputStreamNames map rather than a snapshot.
    /// </summary>
    private static IDictionary<ushort, string> SelectInputStreamNames(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, string> result = streamInfo.InputStreamNames;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Retry of adding handler to _outputStreamNameChanged, combining onto current. It gives 9 on
    /// success and 8 otherwise.
    /// </summary>
    private static void AddOutputNameHandlerRetry(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var previous = current;
        expected = previous;
        var combined = (EventHandler<StreamNameChangedEvent>)Delegate.Combine(expected, handler);
        updated = combined;
        var exchanged = Interlocked.CompareExchange(ref store._outputStreamNameChanged, updated, expected);
        current = exchanged;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 9;
        nextState = state;
    }

    /// <summary>
    /// Returns the entity's live HasMSRPError map, holding the latest flag per stream index as
    /// written by the MSRP steps.
    /// </summary>
    private static IDictionary<ushort, bool> SelectMsrpErrors(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, bool> result = streamInfo.HasMSRPError;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Writes the reported format under args.StreamIndex in InputStreamFormat, then raises
    /// InputStreamFormatChanged, even if the value is unchanged.
    /// </summary>
    private static void StoreInputStreamFormat(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamCurrentFormatChangedEvent args) {
        streamInfo.InputStreamFormat[args.StreamIndex] = args.CurrentFormat;
        var handler = store._inputStreamFormatChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// Second empty-format builder; it also allocates a new map on each call.
    /// </summary>
    private static IDictionary<ushort, ulong> EmptyFormats2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, ulong> result = new Dictionary<ushort, ulong>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// New empty signaling map for an unknown entity. Its value type is the nested indicator map,
    /// but none are created here.
    /// </summary>
    private static IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> EmptySignalingInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, IReadOnlyDictionary<ushort, bool>> result = new Dictionary<ushort, IReadOnlyDictionary<ushort, bool>>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Another empty-name builder, returning a new Dictionary each time.
    /// </summary>
    private static IDictionary<ushort, string> EmptyNames2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        Dictionary<ushort, string> result = new Dictionary<ushort, string>();
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Ends the second name update path with exitCode 0.
    /// </summary>
    private static void ExitNameUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamNameChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Sets exitCode to 0 on the fourth name handler path.
    /// </summary>
    private static void ExitNameHandlerUpdate4(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        exitCode = 0;
    }

    /// <summary>
    /// Ends an output signaling update with exitCode 0.
    /// </summary>
    private static void ExitOutputSignalingUpdate(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamOutputSignalingInfoChangedEvent args) {
        exitCode = 0;
    }

    /// <summary>
    /// Returns the entity's live OutputDynamicInfos map without copying.
    /// </summary>
    private static IDictionary<ushort, StreamOutputDynamicInfo> SelectOutputStreamDynamicInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, StreamOutputDynamicInfo> result = streamInfo.OutputDynamicInfos;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// Replaces InputDynamicInfos at args.StreamIndex with the reported value, then raises
    /// InputStreamDynamicInfoChanged with the same args.
    /// </summary>
    private static void StoreInputStreamDynamicInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamInputDynamicInfoChangedEvent args) {
        streamInfo.InputDynamicInfos[args.StreamIndex] = args.DynamicInfo;
        var handler = store._inputStreamDynamicInfoChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// Returns the entity's live OutputStreamFormat map.
    /// </summary>
    private static IDictionary<ushort, ulong> SelectOutputStreamFormats(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        ConcurrentDictionary<ushort, ulong> result = streamInfo.OutputStreamFormat;
        exitCode = 0;
        return result;
    }

    /// <summary>
    /// First attempt at removing handler from _inputStreamNameChanged. nextState is 6 on success
    /// and 5 when the field changed first.
    /// </summary>
    private static void RemoveInputNameHandlerBegin(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamNameChangedEvent> current, ref EventHandler<StreamNameChangedEvent> expected, ref EventHandler<StreamNameChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamNameChangedEvent> handler) {
        var snapshot = store._inputStreamNameChanged;
        current = snapshot;
        var previous = current;
        expected = previous;
        var reduced = (EventHandler<StreamNameChangedEvent>)Delegate.Remove(expected, handler);
        updated = reduced;
        snapshot = Interlocked.CompareExchange(ref store._inputStreamNameChanged, updated, expected);
        current = snapshot;
        int state = ((ReferenceEquals(current, expected) ? 1 : 0) + -1) * -1 * -1 + 6;
        nextState = state;
    }

    /// <summary>
    /// Stores the indicator map reference from args as it is, not copied, so the stored map and the
    /// event args refer to the same object. Then raises StreamOutputSignalingInfoChanged.
    /// </summary>
    private static void StoreOutputStreamSignalingInfo(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, StreamOutputSignalingInfoChangedEvent args) {
        streamInfo.OutputStreamSignalingInfo[args.StreamIndex] = args.SignalIndicators;
        var handler = store._outputStreamSignalingInfoChanged;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, args);
        exitCode = 0;
    }

    /// <summary>
    /// Second lookup for a format query. It returns null, with nextState 78 when found and 79 when
    /// not.
    /// </summary>
    private static IDictionary<ushort, ulong> FindEntityForFormatQuery2(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo, AvdeccStreamInfoDataStore store, ulong entityId) {
        int missing;
        if ((store._entitiesStreamInfo.TryGetValue(entityId, out streamInfo))) missing = 0; else {
            missing = 1;
        }
        int state = missing * 1 + 78;
        nextState = state;
        IDictionary<ushort, ulong> result = default;
        return result;
    }

    /// <summary>
    /// Creates a fresh StreamInfo and stores it under entityId, then raises EntityOnline. The
    /// indexer replaces any existing entry, so a repeated online report for the same id discards
    /// that entity's earlier stream data and raises the event again.
    /// </summary>
    private static void InsertEntityInfo(ref int nextState, ref int exitCode, ref int reserved, AvdeccStreamInfoDataStore store, ulong entityId) {
        var streamInfo = new StreamInfo();
        store._entitiesStreamInfo[entityId] = streamInfo;
        var handler = store._entityOnline;
        if ((handler == null)) {
            exitCode = 0;
            return;
        }
        handler.Invoke(store, entityId);
        exitCode = 0;
    }

    /// <summary>
    /// Sets exitCode to 0 on the second output dynamic-info handler path.
    /// </summary>
    private static void ExitOutputDynamicInfoHandlerUpdate2(ref int nextState, ref int exitCode, ref int reserved, ref EventHandler<StreamOutputDynamicInfoChangedEvent> current, ref EventHandler<StreamOutputDynamicInfoChangedEvent> expected, ref EventHandler<StreamOutputDynamicInfoChangedEvent> updated, AvdeccStreamInfoDataStore store, EventHandler<StreamOutputDynamicInfoChangedEvent> handler) {
        exitCode = 0;
    }

    // The members below drive the steps above plainly, one step after another.

    /// <summary>
    /// The steps are called directly by the members below, so no entry is kept in the table.
    /// </summary>
    private static void InitializeStepTable() => _stepTable = [];

    /// <summary>
    /// Attaches one lambda to each event of provider, and each lambda captures this and routes the
    /// change into one static step. The lambdas are not stored, so they stay attached for as long
    /// as provider holds them. Events provider raised before this constructor ran are not replayed,
    /// so an entity already online is unknown here until it reports online again.
    /// </summary>
    public AvdeccStreamInfoDataStore(IAvdeccStreamInfoProvider provider)
    {
        // Created before any subscription, so the first event to arrive always finds the
        // dictionary and its lock object.
        _entitiesStreamInfo = new Dictionary<ulong, StreamInfo>();

        // Online and offline change which entities exist, so they go through Run, which does not
        // need the entity to be present already.
        provider.EntityOnline += (_, entityId) => Run((ref int n, ref int e, ref int r) => InsertEntityInfo(ref n, ref e, ref r, this, entityId));
        provider.EntityOffline += (_, args) => Run((ref int n, ref int e, ref int r) => DropEntityInfo(ref n, ref e, ref r, this, args));
        // Each stream change goes through RunOnEntity. It finds the entity's StreamInfo under the
        // lock and skips the step when the entity is not stored.
        provider.InputStreamNameChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) => StoreInputStreamName(ref n, ref e, ref r, ref info, this, args));
        provider.OutputStreamNameChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) => StoreOutputStreamName(ref n, ref e, ref r, ref info, this, args));
        provider.InputStreamFormatChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) => StoreInputStreamFormat(ref n, ref e, ref r, ref info, this, args));
        provider.OutputStreamFormatChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) => StoreOutputStreamFormat(ref n, ref e, ref r, ref info, this, args));
        provider.InputStreamDynamicInfoChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) => StoreInputStreamDynamicInfo(ref n, ref e, ref r, ref info, this, args));
        provider.OutputStreamDynamicInfoChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) => StoreOutputStreamDynamicInfo(ref n, ref e, ref r, ref info, this, args));
        provider.StreamOutputSignalingInfoChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) => StoreOutputStreamSignalingInfo(ref n, ref e, ref r, ref info, this, args));
        // Built from three steps instead of one so the event is raised only on a change. All three
        // run inside one lock, so no other report for this store can come between the read, the
        // store and the raise.
        provider.InputStreamMSRPErrorChanged += (_, args) => RunOnEntity(args.EntityId, (ref int n, ref int e, ref int r, ref StreamInfo info) =>
        {
            // Only a change of the stored flag is passed on; the first report of a stream counts
            // as a change from no error.
            bool previousError = false, storedError = false;
            // Leaves in storedError the flag stored before this report, or false when the stream
            // has no entry yet.
            ReadPreviousMsrpError(ref n, ref e, ref r, ref info, ref previousError, ref storedError, this, args);
            // Writes args.HasError and copies the earlier flag into previousError for the test
            // below. The nextState this step sets is not consulted.
            StoreMsrpErrorAfterRead(ref n, ref e, ref r, ref info, ref previousError, ref storedError, this, args);
            // Example: stored false and report true raises the event. A second report of true then
            // finds true stored and stays silent.
            if (args.HasError != previousError)
                RaiseMsrpErrorChanged(ref n, ref e, ref r, ref info, ref previousError, ref storedError, this, args);
        });
    }

    /// <summary>
    /// Shape of a step that needs no entity. Run starts the three ints at zero and does not read
    /// them afterwards.
    /// </summary>
    private delegate void Step(ref int nextState, ref int exitCode, ref int reserved);
    /// <summary>
    /// Adds the entity's StreamInfo, passed by reference from the local that RunOnEntity filled.
    /// </summary>
    private delegate void EntityStep(ref int nextState, ref int exitCode, ref int reserved, ref StreamInfo streamInfo);

    /// <summary>
    /// Runs a step while holding the lock on _entitiesStreamInfo, which orders it against every
    /// other event and query of this store. The step's nextState and exitCode are ignored.
    /// </summary>
    private void Run(Step step)
    {
        int nextState = 0, exitCode = 0, reserved = 0;
        // The lock is still held while the step raises its event, so subscribers run inside it.
        // Monitor is reentrant, so a subscriber calling a Get method on the same thread proceeds,
        // while other threads wait until the handler returns.
        lock (_entitiesStreamInfo)
        {
            step(ref nextState, ref exitCode, ref reserved);
        }
    }

    /// <summary>
    /// Changes of an entity that is not online here are dropped.
    /// </summary>
    private void RunOnEntity(ulong entityId, EntityStep step)
    {
        int nextState = 0, exitCode = 0, reserved = 0;
        lock (_entitiesStreamInfo)
        {
            // Lookup and step share one lock, so the entity cannot be removed between being found
            // and being written.
            if (!_entitiesStreamInfo.TryGetValue(entityId, out var streamInfo))
                return;
            step(ref nextState, ref exitCode, ref reserved, ref streamInfo);
        }
    }

    /// <summary>
    /// Shared body of the per-stream getters. select picks one map from the entity's StreamInfo,
    /// and its entries are copied into a new Dictionary while the lock is held. An unknown entity
    /// gives an empty map, never null. The copy is shallow: reference values such as the nested
    /// signaling maps are the objects the store holds.
    /// </summary>
    private IDictionary<ushort, T> Select<T>(ulong entityId, Func<StreamInfo, IDictionary<ushort, T>> select)
    {
        lock (_entitiesStreamInfo)
        {
            // A copy, so later changes do not show in what the caller holds.
            return _entitiesStreamInfo.TryGetValue(entityId, out var streamInfo)
                ? new Dictionary<ushort, T>(select(streamInfo))
                : new Dictionary<ushort, T>();
        }
    }

    public ICollection<ulong> GetEntityIds()
    {
        lock (_entitiesStreamInfo)
        {
            // ToList takes a snapshot of the ids under the lock, so the caller can enumerate it
            // while entities come and go.
            return _entitiesStreamInfo.Keys.ToList();
        }
    }

    /// <summary>
    /// Each getter names one StreamInfo map. Its keys are the stream indexes taken from the event
    /// args that filled it.
    /// </summary>
    public IDictionary<ushort, string> GetInputStreamNames(ulong entityId) => Select(entityId, info => info.InputStreamNames);
    public IDictionary<ushort, string> GetOutputStreamNames(ulong entityId) => Select(entityId, info => info.OutputStreamNames);
    public IDictionary<ushort, StreamInputDynamicInfo> GetInputStreamDynamicInfo(ulong entityId) => Select(entityId, info => info.InputDynamicInfos);
    public IDictionary<ushort, StreamOutputDynamicInfo> GetOutputStreamDynamicInfo(ulong entityId) => Select(entityId, info => info.OutputDynamicInfos);
    public IDictionary<ushort, ulong> GetInputStreamFormats(ulong entityId) => Select(entityId, info => info.InputStreamFormat);
    public IDictionary<ushort, ulong> GetOutputStreamFormats(ulong entityId) => Select(entityId, info => info.OutputStreamFormat);
    public IDictionary<ushort, bool> GetInputStreamMSRPErrors(ulong entityId) => Select(entityId, info => info.HasMSRPError);
    public IDictionary<ushort, IReadOnlyDictionary<ushort, bool>> GetOutputStreamSignaling(ulong entityId) => Select(entityId, info => info.OutputStreamSignalingInfo);

    /// <summary>
    /// Adding a handler combines it into the backing field that the store and raise steps read;
    /// with no subscribers the field is null and those steps skip the raise. These accessors do not
    /// take the entity lock.
    /// </summary>
    public event EventHandler<ulong> EntityOnline { add => _entityOnline += value; remove => _entityOnline -= value; }
    public event EventHandler<EntityOfflineEventArgs> EntityOffline { add => _entityOffline += value; remove => _entityOffline -= value; }
    public event EventHandler<StreamNameChangedEvent> InputStreamNameChanged { add => _inputStreamNameChanged += value; remove => _inputStreamNameChanged -= value; }
    public event EventHandler<StreamNameChangedEvent> OutputStreamNameChanged { add => _outputStreamNameChanged += value; remove => _outputStreamNameChanged -= value; }
    public event EventHandler<StreamCurrentFormatChangedEvent> InputStreamFormatChanged { add => _inputStreamFormatChanged += value; remove => _inputStreamFormatChanged -= value; }
    public event EventHandler<StreamCurrentFormatChangedEvent> OutputStreamFormatChanged { add => _outputStreamFormatChanged += value; remove => _outputStreamFormatChanged -= value; }
    public event EventHandler<StreamInputDynamicInfoChangedEvent> InputStreamDynamicInfoChanged { add => _inputStreamDynamicInfoChanged += value; remove => _inputStreamDynamicInfoChanged -= value; }
    public event EventHandler<StreamOutputDynamicInfoChangedEvent> OutputStreamDynamicInfoChanged { add => _outputStreamDynamicInfoChanged += value; remove => _outputStreamDynamicInfoChanged -= value; }
    /// <summary>
    /// Backed by _streamMsrpLatencyErrorChanged. It fires only when a stream's flag changes, while
    /// the other stream events fire on every report.
    /// </summary>
    public event EventHandler<StreamMsrpLatencyErrorChangedEvent> InputStreamMSRPErrorChanged { add => _streamMsrpLatencyErrorChanged += value; remove => _streamMsrpLatencyErrorChanged -= value; }
    public event EventHandler<StreamOutputSignalingInfoChangedEvent> StreamOutputSignalingInfoChanged { add => _outputStreamSignalingInfoChanged += value; remove => _outputStreamSignalingInfoChanged -= value; }
}
