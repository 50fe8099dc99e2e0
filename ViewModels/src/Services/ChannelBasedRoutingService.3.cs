/*
 * Holds single-step helpers for ChannelBasedRoutingService, each of which moves a numbered state
 * forward through ref parameters. The caller passes the same set of locals into every step:
 * enumerators, the lock object and lockTaken flag, the added, removed and changed lists, and
 * closure objects. Each step either writes the next state number into state or writes a completion
 * value into result, and some failure steps also write a number into code. The steps cover
 * building channel connections for one ConnectionData, scanning listeners' connections against
 * their input mappings after a dynamic-mappings update, walking redundant-connection changes,
 * reading a listener's channels, and adding an event handler. Enumerators are advanced by MoveNext
 * steps, and separate branch steps decide by a null check whether they reach their disposal state.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
{
    /// <summary>
    /// Picks the cleanup branch of the redundant-connections loop. State 109 is chosen when the
    /// connections enumerator was assigned, and 110 when it is still null, so a path that never
    /// created the enumerator skips that branch.
    /// </summary>
    private static void SetStateForConnectionEnumeratorDisposal(ref int state, ref int result, ref int code, Exception exception, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ConnectionData> connections, ref ConnectionData current, ref ConnectionData connection, ref List<ChannelConnection> changed, ChannelBasedRoutingService owner, RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        state = connections != null ? 109 : 110;
    }

    /// <summary>
    /// Advances the redundant-connections enumerator. State 113 handles the item now in Current,
    /// and 115 leaves the loop once MoveNext returns false. MoveNext is called without a null
    /// check, so connections must already be assigned before this step runs.
    /// </summary>
    private static void AdvanceConnectionEnumerator(ref int state, ref int result, ref int code, Exception exception, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ConnectionData> connections, ref ConnectionData current, ref ConnectionData connection, ref List<ChannelConnection> changed, ChannelBasedRoutingService owner, RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        state = connections.MoveNext() ? 113 : 115;
    }

    /// <summary>
    /// Ends a mapping test with result 0 and always returns false. Any mapping it is applied to
    /// counts as not matching, whatever the connection is.
    /// </summary>
    private static bool RejectMapping(ref int state, ref int result, ref int code, ref ChannelMapping mapping, ChannelConnection connection)
    {
        result = 0;
        return false;
    }

    /// <summary>
    /// Entry step of the build sequence. It reads none of its arguments and only moves to state
    /// 136, returning default because the list being built is held in the connections ref argument.
    /// </summary>
    private static List<ChannelConnection> EnterBuildConnectionsState(ref int state, ref int result, ref int code, Exception exception, ref bh closure, ref List<ChannelConnection> connections, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerable<ChannelMapping> mappings, ref StreamingFormat streamingFormat, ref HashSet<ChannelConnection> listenerSet, ref IEnumerator<ChannelMapping> mappingEnumerator, ref bi mappingClosure, ref ChannelMapping? talkerMapping, ref ChannelMapping? listenerMapping, ref ObservableInputCluster inputCluster, ref ChannelMapping mapping, ref ObservableOutputCluster outputCluster, ref ChannelConnection channelConnection, ConnectionData connectionData, ChannelBasedRoutingService owner)
    {
        state = 136;
        return default;
    }

    /// <summary>
    /// Advances the filtered enumerator that BeginConnectionMappingScan creates. State 46 processes
    /// the next matching mapping, and 49 leaves the inner loop once the listener's filtered
    /// mappings are exhausted.
    /// </summary>
    private static void AdvanceMatchingMappingEnumerator(ref int state, ref int result, ref int code, Exception exception, ref az updateClosure, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ChannelMapping> mappings, ref ba listenerClosure, ref DefaultInterpolatedStringHandler message, ref object listenerLockObject, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator listenerSets, ref HashSet<ChannelConnection> listenerSet, ref Func<ChannelConnection, bool> connectionFilter, ref Predicate<ChannelConnection> removalFilter, ref IEnumerable<ConnectionData> connectionData, ref bb connectionsClosure, ref DefaultInterpolatedStringHandler connectionMessage, ref Func<ConnectionData, bool> connectionDataFilter, ref IEnumerator<ConnectionData> connectionEnumerator, ref bc connectionClosure, ref HashSet<ChannelConnection> channelConnections, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerator<ChannelMapping> matchingMappings, ref ChannelMapping mapping, ref ChannelConnection channelConnection, DynamicMappingsUpdatedEventArgs args, ChannelBasedRoutingService owner)
    {
        state = matchingMappings.MoveNext() ? 46 : 49;
    }

    /// <summary>
    /// Final step of the build sequence. It writes result 3, returns default and leaves state and
    /// every ref local untouched.
    /// </summary>
    private static List<ChannelConnection> ExitBuildConnections(ref int state, ref int result, ref int code, Exception exception, ref bh closure, ref List<ChannelConnection> connections, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerable<ChannelMapping> mappings, ref StreamingFormat streamingFormat, ref HashSet<ChannelConnection> listenerSet, ref IEnumerator<ChannelMapping> mappingEnumerator, ref bi mappingClosure, ref ChannelMapping? talkerMapping, ref ChannelMapping? listenerMapping, ref ObservableInputCluster inputCluster, ref ChannelMapping mapping, ref ObservableOutputCluster outputCluster, ref ChannelConnection channelConnection, ConnectionData connectionData, ChannelBasedRoutingService owner)
    {
        result = 3;
        return default;
    }

    /// <summary>
    /// Returns true only when the mapping and the connection carry equal StreamChannel values;
    /// listenerId is not part of the comparison. It also writes result 0, which marks the
    /// evaluation as finished. Example: mapping channel 4 against connection channel 4 gives true,
    /// and channel 4 against channel 5 gives false.
    /// </summary>
    private static bool MatchesStreamChannel(ref int state, ref int result, ref int code, ChannelConnection connection, EntityId listenerId, ref ChannelMapping mapping)
    {
        bool matches = mapping.StreamChannel == connection.StreamChannel;
        result = 0;
        return matches;
    }

    /// <summary>
    /// Exit step of the per-listener part of the mappings update. It only writes result 3, and the
    /// lists, enumerators and lock arguments passed in are left as they are.
    /// </summary>
    private static void ExitMappingsUpdate(ref int state, ref int result, ref int code, Exception exception, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref HashSet<ChannelConnection> listenerSet, ref IEnumerator<ChannelMapping> mappings, ref bd listenerClosure, ref DefaultInterpolatedStringHandler message, ref object listenerLockObject, ref be mappingClosure, ref DefaultInterpolatedStringHandler mappingMessage, ref Dictionary<uint, ConnectionData> listenerConnections, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerable<ChannelMapping> listenerMappings, ref ChannelMapping mapping, ref ChannelConnection channelConnection, ChannelBasedRoutingService owner, DynamicMappingsUpdatedEventArgs args)
    {
        result = 3;
    }

    /// <summary>
    /// Advances the connection-data enumerator in the mappings-update scan. State 44 moves on to
    /// the next connection, and 54 ends the outer scan.
    /// </summary>
    private static void AdvanceAddedConnectionEnumerator(ref int state, ref int result, ref int code, Exception exception, ref az updateClosure, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ChannelMapping> mappings, ref ba listenerClosure, ref DefaultInterpolatedStringHandler message, ref object listenerLockObject, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator listenerSets, ref HashSet<ChannelConnection> listenerSet, ref Func<ChannelConnection, bool> connectionFilter, ref Predicate<ChannelConnection> removalFilter, ref IEnumerable<ConnectionData> connectionData, ref bb connectionsClosure, ref DefaultInterpolatedStringHandler connectionMessage, ref Func<ConnectionData, bool> connectionDataFilter, ref IEnumerator<ConnectionData> connectionEnumerator, ref bc connectionClosure, ref HashSet<ChannelConnection> channelConnections, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerator<ChannelMapping> matchingMappings, ref ChannelMapping mapping, ref ChannelConnection channelConnection, DynamicMappingsUpdatedEventArgs args, ChannelBasedRoutingService owner)
    {
        state = connectionEnumerator.MoveNext() ? 44 : 54;
    }

    /// <summary>
    /// Compares the mapping's StreamIndex with the index of the connection's listener stream. State
    /// 100 is chosen on equality and 101 otherwise. The bool return is always default (false), so
    /// the outcome is carried only by state.
    /// </summary>
    private static bool SetStateForListenerStreamMatch(ref int state, ref int result, ref int code, ref ChannelMapping mapping, ChannelConnection connection)
    {
        state = mapping.StreamIndex == connection.Connection.ListenerStream.Index ? 100 : 101;
        return default;
    }

    /// <summary>
    /// Prepares the inner scan for the connection now in Current. It creates a new bc linked to
    /// connectionsClosure through aar, fetches that listener's channel-connection set, and builds
    /// an enumerator over the listener's input mappings filtered through the closure's aas
    /// function.
    /// </summary>
    private static void BeginConnectionMappingScan(ref int state, ref int result, ref int code, Exception exception, ref az updateClosure, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ChannelMapping> mappings, ref ba listenerClosure, ref DefaultInterpolatedStringHandler message, ref object listenerLockObject, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator listenerSets, ref HashSet<ChannelConnection> listenerSet, ref Func<ChannelConnection, bool> connectionFilter, ref Predicate<ChannelConnection> removalFilter, ref IEnumerable<ConnectionData> connectionData, ref bb connectionsClosure, ref DefaultInterpolatedStringHandler connectionMessage, ref Func<ConnectionData, bool> connectionDataFilter, ref IEnumerator<ConnectionData> connectionEnumerator, ref bc connectionClosure, ref HashSet<ChannelConnection> channelConnections, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerator<ChannelMapping> matchingMappings, ref ChannelMapping mapping, ref ChannelConnection channelConnection, DynamicMappingsUpdatedEventArgs args, ChannelBasedRoutingService owner)
    {
        connectionClosure = new bc();
        connectionClosure.aar = connectionsClosure;
        connectionClosure.connection = connectionEnumerator.Current;
        // The set is fetched through GetOrCreate, keyed by the listener's EntityId, before any
        // mapping is tested. channelConnections is therefore assigned even when no mapping passes
        // the filter.
        channelConnections = owner._channelConnectionsForListeners.GetOrCreate(connectionClosure.connection.Listener.EntityId);
        var inputMappings = owner._inputMappings;
        var listenerId = connectionClosure.connection.Listener.EntityId;
        // The default span is empty, so the fallback is an empty immutable set. A listener with no
        // entry in _inputMappings gives an enumerator with no items rather than a missing-key
        // failure.
        emptyMappings = default;
        matchingMappings = inputMappings
            .GetValueOrDefault(listenerId, ImmutableHashSet.Create(emptyMappings))
            .Where(connectionClosure.aas)
            .GetEnumerator();
        state = 45;
    }

    /// <summary>
    /// Decides whether the outer mappings enumerator goes down its disposal path. State 38 is
    /// chosen when mappings is non-null, and 39 when it was never assigned.
    /// </summary>
    private static void SetStateForMappingEnumeratorDisposal(ref int state, ref int result, ref int code, Exception exception, ref az updateClosure, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ChannelMapping> mappings, ref ba listenerClosure, ref DefaultInterpolatedStringHandler message, ref object listenerLockObject, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator listenerSets, ref HashSet<ChannelConnection> listenerSet, ref Func<ChannelConnection, bool> connectionFilter, ref Predicate<ChannelConnection> removalFilter, ref IEnumerable<ConnectionData> connectionData, ref bb connectionsClosure, ref DefaultInterpolatedStringHandler connectionMessage, ref Func<ConnectionData, bool> connectionDataFilter, ref IEnumerator<ConnectionData> connectionEnumerator, ref bc connectionClosure, ref HashSet<ChannelConnection> channelConnections, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerator<ChannelMapping> matchingMappings, ref ChannelMapping mapping, ref ChannelConnection channelConnection, DynamicMappingsUpdatedEventArgs args, ChannelBasedRoutingService owner)
    {
        state = mappings != null ? 38 : 39;
    }

    /// <summary>
    /// Advances the same connections ref as AdvanceConnectionEnumerator but with different targets:
    /// 105 for another item and 107 at the end. The caller selects this step or the other according
    /// to which loop it is in.
    /// </summary>
    private static void AdvanceRemovedConnectionEnumerator(ref int state, ref int result, ref int code, Exception exception, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ConnectionData> connections, ref ConnectionData current, ref ConnectionData connection, ref List<ChannelConnection> changed, ChannelBasedRoutingService owner, RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        state = connections.MoveNext() ? 105 : 107;
    }

    /// <summary>
    /// Releases the filtered mapping enumerator and reports result 2. Dispose is called directly,
    /// so matchingMappings has to be non-null when this step runs.
    /// </summary>
    private static void DisposeMatchingMappingEnumerator(ref int state, ref int result, ref int code, Exception exception, ref az updateClosure, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ChannelMapping> mappings, ref ba listenerClosure, ref DefaultInterpolatedStringHandler message, ref object listenerLockObject, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator listenerSets, ref HashSet<ChannelConnection> listenerSet, ref Func<ChannelConnection, bool> connectionFilter, ref Predicate<ChannelConnection> removalFilter, ref IEnumerable<ConnectionData> connectionData, ref bb connectionsClosure, ref DefaultInterpolatedStringHandler connectionMessage, ref Func<ConnectionData, bool> connectionDataFilter, ref IEnumerator<ConnectionData> connectionEnumerator, ref bc connectionClosure, ref HashSet<ChannelConnection> channelConnections, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerator<ChannelMapping> matchingMappings, ref ChannelMapping mapping, ref ChannelConnection channelConnection, DynamicMappingsUpdatedEventArgs args, ChannelBasedRoutingService owner)
    {
        matchingMappings.Dispose();
        result = 2;
    }

    /// <summary>
    /// Advances the struct enumerator over the dictionary's value sets: state 31 for the next set,
    /// 33 when none remain. Because the enumerator is a struct passed by ref, MoveNext advances the
    /// caller's copy, whereas a by-value copy would lose the progress. Modifying the dictionary
    /// between steps makes MoveNext throw InvalidOperationException.
    /// </summary>
    private static void AdvanceListenerSetEnumerator(ref int state, ref int result, ref int code, Exception exception, ref az updateClosure, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ChannelMapping> mappings, ref ba listenerClosure, ref DefaultInterpolatedStringHandler message, ref object listenerLockObject, ref Dictionary<EntityId, HashSet<ChannelConnection>>.ValueCollection.Enumerator listenerSets, ref HashSet<ChannelConnection> listenerSet, ref Func<ChannelConnection, bool> connectionFilter, ref Predicate<ChannelConnection> removalFilter, ref IEnumerable<ConnectionData> connectionData, ref bb connectionsClosure, ref DefaultInterpolatedStringHandler connectionMessage, ref Func<ConnectionData, bool> connectionDataFilter, ref IEnumerator<ConnectionData> connectionEnumerator, ref bc connectionClosure, ref HashSet<ChannelConnection> channelConnections, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerator<ChannelMapping> matchingMappings, ref ChannelMapping mapping, ref ChannelConnection channelConnection, DynamicMappingsUpdatedEventArgs args, ChannelBasedRoutingService owner)
    {
        state = listenerSets.MoveNext() ? 31 : 33;
    }

    /// <summary>
    /// Disposal branch for the connection enumerator in the sequence that receives the controller,
    /// redundant-connections and dynamic-mappings services. State 12 is chosen when connections was
    /// assigned, and 13 when it is null.
    /// </summary>
    private static void SetStateForInitialConnectionEnumeratorDisposal(ref int state, ref int result, ref int code, Exception exception, ref IEnumerator<ConnectionData> connections, ref ConnectionData connection, ChannelBasedRoutingService owner, IControllerService controllerService, IRedundantConnectionsService redundantConnectionsService, IDynamicMappingsService dynamicMappingsService)
    {
        state = connections != null ? 12 : 13;
    }

    /// <summary>
    /// First step of reading a listener's channels. It captures owner._lock into lockObject and
    /// clears lockTaken before moving to state 16, so the flag reflects only an acquisition made
    /// after this point.
    /// </summary>
    private static IReadOnlyList<ChannelConnection> EnterChannelsForListenerLock(ref int state, ref int result, ref int code, Exception exception, ref object lockObject, ref bool lockTaken, ref HashSet<ChannelConnection> channelConnections, ref IReadOnlyList<ChannelConnection> channels, ChannelBasedRoutingService owner, EntityId listenerId)
    {
        lockObject = owner._lock;
        lockTaken = false;
        state = 16;
        return default;
    }

    /// <summary>
    /// Starts building channel connections for one ConnectionData. It stores the data in c and the
    /// owner in aay of a new bh, creates the empty result list, and registers the data under the
    /// listener's EntityId, keyed by the listener stream index cast to uint. TryAdd returns false
    /// when that listener already holds an entry for the same index. Example: a second
    /// ConnectionData for one listener with stream index 2 finds key 2 present, so the step goes to
    /// state 128 instead of 129.
    /// </summary>
    private static List<ChannelConnection> BeginBuildConnections(ref int state, ref int result, ref int code, Exception exception, ref bh closure, ref List<ChannelConnection> connections, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref ReadOnlySpan<ChannelMapping> emptyMappings, ref IEnumerable<ChannelMapping> mappings, ref StreamingFormat streamingFormat, ref HashSet<ChannelConnection> listenerSet, ref IEnumerator<ChannelMapping> mappingEnumerator, ref bi mappingClosure, ref ChannelMapping? talkerMapping, ref ChannelMapping? listenerMapping, ref ObservableInputCluster inputCluster, ref ChannelMapping mapping, ref ObservableOutputCluster outputCluster, ref ChannelConnection channelConnection, ConnectionData connectionData, ChannelBasedRoutingService owner)
    {
        closure = new bh();
        closure.c = connectionData;
        closure.aay = owner;
        connections = new List<ChannelConnection>();
        bool added = owner._connectionsForListeners
            .GetOrCreate(closure.c.Listener.EntityId)
            .TryAdd((uint)closure.c.ListenerStream.Index, closure.c);
        state = added ? 129 : 128;
        return default;
    }

    /// <summary>
    /// Disposal branch for the connections enumerator after the second redundant-connections loop.
    /// State 117 is chosen when connections is non-null, and 118 when it is null.
    /// </summary>
    private static void SetStateForRemovedEnumeratorDisposal(ref int state, ref int result, ref int code, Exception exception, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ConnectionData> connections, ref ConnectionData current, ref ConnectionData connection, ref List<ChannelConnection> changed, ChannelBasedRoutingService owner, RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        state = connections != null ? 117 : 118;
    }

    /// <summary>
    /// Failure path of the redundant-connections handler. It writes result 3 and puts 111 into code
    /// rather than into state, and it does not inspect the exception argument.
    /// </summary>
    private static void FailRedundantConnectionsUpdate(ref int state, ref int result, ref int code, Exception exception, ref List<ChannelConnection> added, ref List<ChannelConnection> removed, ref object lockObject, ref bool lockTaken, ref IEnumerator<ConnectionData> connections, ref ConnectionData current, ref ConnectionData connection, ref List<ChannelConnection> changed, ChannelBasedRoutingService owner, RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        result = 3;
        code = 111;
    }

    /// <summary>
    /// Failure path of the channels-for-listener read. It sets result 3 and code 22 and returns
    /// default, so this path yields no channel list.
    /// </summary>
    private static IReadOnlyList<ChannelConnection> FailChannelsForListener(ref int state, ref int result, ref int code, Exception exception, ref object lockObject, ref bool lockTaken, ref HashSet<ChannelConnection> channelConnections, ref IReadOnlyList<ChannelConnection> channels, ChannelBasedRoutingService owner, EntityId listenerId)
    {
        result = 3;
        code = 22;
        return default;
    }

    /// <summary>
    /// Compares the mapping's StreamIndex with the index of the connection's talker stream. State
    /// 69 is chosen on equality and 70 otherwise, and the returned bool is always default (false).
    /// </summary>
    private static bool SetStateForTalkerStreamMatch(ref int state, ref int result, ref int code, ChannelConnection connection, EntityId listenerId, ref ChannelMapping mapping)
    {
        state = mapping.StreamIndex == connection.Connection.TalkerStream.Index ? 69 : 70;
        return default;
    }

    /// <summary>
    /// Adds handler to the owner's zo field without a lock, using compare-and-swap. It reads zo,
    /// builds a combined delegate, and swaps it in only if zo still holds the value that was read;
    /// when zo is null, Combine returns handler itself. If another thread replaced zo in between,
    /// CompareExchange returns that newer delegate, the references differ and state becomes 1.
    /// State 2 means the swap succeeded. Combine builds a new delegate instance, so the delegate
    /// that was read is left unchanged.
    /// </summary>
    private static void AddChannelConnectionsChangedHandler(ref int state, ref int result, ref int code, ref EventHandler<ChannelConnectionsChangedEventArgs> observed, ref EventHandler<ChannelConnectionsChangedEventArgs> expected, ref EventHandler<ChannelConnectionsChangedEventArgs> combined, ChannelBasedRoutingService owner, EventHandler<ChannelConnectionsChangedEventArgs> handler)
    {
        observed = owner.zo;
        expected = observed;
        combined = (EventHandler<ChannelConnectionsChangedEventArgs>)Delegate.Combine(expected, handler);
        observed = Interlocked.CompareExchange(ref owner.zo, combined, expected);
        state = ReferenceEquals(observed, expected) ? 2 : 1;
    }

    /// <summary>
    /// Branches on whether any connections were added. State 144 is chosen when added has at least
    /// one item, and 143 when it is empty; removed is not consulted in this step.
    /// </summary>
    private static void SetStateForAddedConnections(ref int state, ref int result, ref int code, Exception exception, ref List<ChannelConnection>.Enumerator connectionEnumerator, ref ChannelConnection current, ref DefaultInterpolatedStringHandler message, ref object lockObject, ref ChannelConnection connection, ref DefaultInterpolatedStringHandler connectionMessage, List<ChannelConnection> added, List<ChannelConnection> removed, ChannelBasedRoutingService owner)
    {
        state = added.Count > 0 ? 144 : 143;
    }
}
