/*
 * Splits a routine that connects talker channels to listener configurations into small static
 * steps of a state machine. Each step receives every local of its routine by ref and writes
 * nextState, and sometimes tryState and resumeState, so that state and enumerator positions carry
 * over between steps without any fields on the class. The methods fall into four parameter groups:
 * entity indexing, base configuration streams, connect strategies and connection mapping.
 * Enumerator steps depend on order: a MoveNext step must return true before a step reads Current,
 * and a dispose step runs before tryState is changed.
 */
using ControllerService.ChannelBased;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace ControllerService;

public partial class ConnectChannelBasedOperation
{
    /// <summary>
    /// Only sets the try and resume markers. The many ref arguments are passed so that this step
    /// has the same shape as the other entity-index steps, and none of them is read or changed
    /// here.
    /// </summary>
    private static void BeginEntityIndexTry(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref ao entityScope, ref ReadOnlyCollection<IAvdeccEntity> entities, ref Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> entitiesById, ref ulong entityId, ref IEnumerator<global::h<IAvdeccEntity, ulong>> indexedEntities, ref ap indexScope, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref aq configurationScope, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ulong clusterId, ref IAvdeccConnection currentConnection, ref object boxedValue, ConnectChannelBasedOperation operation, IAvdeccEntity entity, IEnumerable<IAvdeccEntity> talkers, IDictionary<uint, uint> usedClusters)
    {
        tryState = 5;
        resumeState = 109;
    }

    /// <summary>
    /// Resets tryState to 0 and leaves every other argument, including the base configuration
    /// enumerator, untouched.
    /// </summary>
    private static void BeginBaseConfigurationTry(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref ag streamScope, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity listener, ref IEntityConfiguration configuration, ref IAvdeccEntity entity, ref Func<IAvdeccStream, bool> streamFilter, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream stream, Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations)
    {
        tryState = 0;
    }

    /// <summary>
    /// Advances the strategy list and picks the next state from the result. It writes only
    /// nextState.
    /// </summary>
    private static void MoveNextStrategy(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref at connectScope, ref IEntityConfiguration configuration, ref List<IAvdeccConnection> connections, ref IReadOnlyCollection<ChannelMapping> mappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref int index, ref ChannelConnection channelConnection, ref List<IConnectChannelsStrategy>.Enumerator strategyEnumerator, IEnumerable<IAvdeccEntity> talkers, IAvdeccEntity talker, ref List<ChannelConnection> channelConnections, IDictionary<uint, uint> usedClusters, ref Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation, ref TalkerState talkerState)
    {
        // List<T>.Enumerator is a struct, so it has to come in by ref. If it were copied, the
        // advance would be lost and the next call would start from the same position again. True
        // goes to 25 and false, once the list is exhausted, goes to 28.
        nextState = strategyEnumerator.MoveNext() ? 25 : 28;
    }

    /// <summary>
    /// Disposes the dictionary enumerator before updating tryState, so the enumerator is released
    /// before the try marker moves on.
    /// </summary>
    private static void DisposeBaseConfigurationEnumerator(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref ag streamScope, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity listener, ref IEntityConfiguration configuration, ref IAvdeccEntity entity, ref Func<IAvdeccStream, bool> streamFilter, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream stream, Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations)
    {
        // Dictionary<TKey,TValue>.Enumerator is a struct that is held by ref. Disposing the
        // caller's copy here acts on the same enumerator that the base configuration steps
        // advanced.
        configurationEnumerator.Dispose();
        tryState = 1;
    }

    /// <summary>
    /// Asks the strategy under the enumerator for the current channel connection, together with the
    /// talker state and the base configurations. This is only valid after MoveNextStrategy has
    /// returned true, because Current is undefined before the first MoveNext and after the end.
    /// </summary>
    private static void ConnectWithCurrentStrategy(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref at connectScope, ref IEntityConfiguration configuration, ref List<IAvdeccConnection> connections, ref IReadOnlyCollection<ChannelMapping> mappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref int index, ref ChannelConnection channelConnection, ref List<IConnectChannelsStrategy>.Enumerator strategyEnumerator, IEnumerable<IAvdeccEntity> talkers, IAvdeccEntity talker, ref List<ChannelConnection> channelConnections, IDictionary<uint, uint> usedClusters, ref Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation, ref TalkerState talkerState)
    {
        // A true result from Connect leads to 26 and false leads to 27. Whether later strategies
        // get their turn depends on the step that state leads to.
        nextState = strategyEnumerator.Current.Connect(channelConnection, talkerState, baseConfigurations) ? 26 : 27;
    }

    /// <summary>
    /// Sets the try marker 2 and the resume point 84. Like every bool step in this file, it returns
    /// false and leaves the choice of the next step to nextState alone.
    /// </summary>
    private static bool BeginConnectionMappingTry(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref ai mappingScope, ref bool result, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref aj listenerScope, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity entity, ref IEntityConfiguration configuration, ref IEntityConfiguration listenerConfiguration, ref ICollection<IAvdeccConnection> connections, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> placeholderEnumerator, ref al connectionScope, ref List<ChannelConnection> channelConnections, ref List<ushort> streamIds, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping mapping, ref ChannelMapping selectedMapping, ref IEnumerator<ushort> streamIdEnumerator, ref ushort streamId, ref am clusterScope, ref int streamCount, ref Span<ushort> streamSpan, ref List<ChannelMapping> streamMappings, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref an channelScope, ref ChannelMapping channelMapping, ref AudioClusterDynamic audioCluster, ref ChannelMapping clusterMapping, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation)
    {
        tryState = 2;
        resumeState = 84;
        return false;
    }

    /// <summary>
    /// Looks up the mappings of the single current stream in the talker state held by the mapping
    /// scope and records their cluster ids in the cluster scope. It then tests every channel
    /// connection with the scope's predicate.
    /// </summary>
    private static bool CollectTalkerClusters(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref ai mappingScope, ref bool result, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref aj listenerScope, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity entity, ref IEntityConfiguration configuration, ref IEntityConfiguration listenerConfiguration, ref ICollection<IAvdeccConnection> connections, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> placeholderEnumerator, ref al connectionScope, ref List<ChannelConnection> channelConnections, ref List<ushort> streamIds, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping mapping, ref ChannelMapping selectedMapping, ref IEnumerator<ushort> streamIdEnumerator, ref ushort streamId, ref am clusterScope, ref int streamCount, ref Span<ushort> streamSpan, ref List<ChannelMapping> streamMappings, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref an channelScope, ref ChannelMapping channelMapping, ref AudioClusterDynamic audioCluster, ref ChannelMapping clusterMapping, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation)
    {
        var scopedTalkerState = mappingScope.talkerState;
        // The lookup takes a list of streams, so the single stream is wrapped in a list of exactly
        // one element.
        streamCount = 1;

        // The capacity is set equal to streamCount, so the SetCount call below does not need to
        // grow the list.
        var streams = new List<ushort>(streamCount);
        // SetCount makes Count 1 without adding an item. The new slot holds the default ushort
        // until the span write below fills it.
        CollectionsMarshal.SetCount(streams, streamCount);
        // The span is a view over the list's internal array. It stays valid only while the list is
        // not resized, which is why it is written to at once.
        streamSpan = CollectionsMarshal.AsSpan(streams);
        // For example, if streamId is 3, streams becomes [3] and only stream 3's mappings are
        // fetched.
        streamSpan[0] = streamId;

        // The result holds the talker state's mappings for the given streams and no others.
        streamMappings = scopedTalkerState.GetMappingsForStreams(streams);
        // Each mapping's ClusteId is converted to uint and the result is stored in the cluster
        // scope. For example, mappings with cluster ids 0 and 1 give clustersInStream [0, 1].
        clusterScope.clustersInStream = streamMappings.Select(a => (uint)a.ClusteId).Cast<uint>().ToList();

        // All returns true for an empty channelConnections list, so no connections at all also
        // leads to 66. A single connection that fails the predicate leads to 74.
        nextState = channelConnections.All(clusterScope.iw) ? 66 : 74;
        return false;
    }

    /// <summary>
    /// Sets the try marker 3 and the resume point 30. No strategy or connection data is changed.
    /// </summary>
    private static void BeginStrategyTry(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref at connectScope, ref IEntityConfiguration configuration, ref List<IAvdeccConnection> connections, ref IReadOnlyCollection<ChannelMapping> mappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref int index, ref ChannelConnection channelConnection, ref List<IConnectChannelsStrategy>.Enumerator strategyEnumerator, IEnumerable<IAvdeccEntity> talkers, IAvdeccEntity talker, ref List<ChannelConnection> channelConnections, IDictionary<uint, uint> usedClusters, ref Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation, ref TalkerState talkerState)
    {
        tryState = 3;
        resumeState = 30;
    }

    /// <summary>
    /// Calls Dispose on the connection enumerator and then moves the try marker to 4. Dispose is
    /// called with no null test, so a null enumerator must not reach this step.
    /// </summary>
    private static void DisposeConnectionEnumerator(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref ao entityScope, ref ReadOnlyCollection<IAvdeccEntity> entities, ref Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> entitiesById, ref ulong entityId, ref IEnumerator<global::h<IAvdeccEntity, ulong>> indexedEntities, ref ap indexScope, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref aq configurationScope, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ulong clusterId, ref IAvdeccConnection currentConnection, ref object boxedValue, ConnectChannelBasedOperation operation, IAvdeccEntity entity, IEnumerable<IAvdeccEntity> talkers, IDictionary<uint, uint> usedClusters)
    {
        connectionEnumerator.Dispose();
        tryState = 4;
    }

    /// <summary>
    /// The null test separates the case where the connection enumerator was created from the case
    /// where it was never assigned. A non-null enumerator leads to 117 and a null one leads to 118.
    /// </summary>
    private static void CheckConnectionEnumerator(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref ao entityScope, ref ReadOnlyCollection<IAvdeccEntity> entities, ref Dictionary<ulong, Tuple<IAvdeccEntity, IEntityConfiguration>> entitiesById, ref ulong entityId, ref IEnumerator<global::h<IAvdeccEntity, ulong>> indexedEntities, ref ap indexScope, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref aq configurationScope, ref EntityConfiguration entityConfiguration, ref IEnumerator<IAvdeccConnection> connectionEnumerator, ref IAvdeccConnection connection, ref ulong clusterId, ref IAvdeccConnection currentConnection, ref object boxedValue, ConnectChannelBasedOperation operation, IAvdeccEntity entity, IEnumerable<IAvdeccEntity> talkers, IDictionary<uint, uint> usedClusters)
    {
        nextState = connectionEnumerator != null ? 117 : 118;
    }

    /// <summary>
    /// Advances the stream enumerator for the listener in the base configuration group. True goes
    /// to 39 and false goes to 41, so the read of stream from Current belongs only to the true
    /// branch.
    /// </summary>
    private static void MoveNextStream(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref ag streamScope, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity listener, ref IEntityConfiguration configuration, ref IAvdeccEntity entity, ref Func<IAvdeccStream, bool> streamFilter, ref IEnumerator<IAvdeccStream> streamEnumerator, ref IAvdeccStream stream, Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations)
    {
        nextState = streamEnumerator.MoveNext() ? 39 : 41;
    }

    /// <summary>
    /// Moves the try marker to 4 and leaves the strategy enumerator and the connections untouched.
    /// </summary>
    private static void LeaveStrategyTry(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref at connectScope, ref IEntityConfiguration configuration, ref List<IAvdeccConnection> connections, ref IReadOnlyCollection<ChannelMapping> mappings, ref IEnumerator<IAvdeccEntity> entityEnumerator, ref IAvdeccEntity entity, ref IEntityConfiguration entityConfiguration, ref ListenerConfiguration listenerConfiguration, ref List<IAvdeccConnection>.Enumerator connectionEnumerator, ref IAvdeccConnection connection, ref int index, ref ChannelConnection channelConnection, ref List<IConnectChannelsStrategy>.Enumerator strategyEnumerator, IEnumerable<IAvdeccEntity> talkers, IAvdeccEntity talker, ref List<ChannelConnection> channelConnections, IDictionary<uint, uint> usedClusters, ref Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation, ref TalkerState talkerState)
    {
        tryState = 4;
    }

    /// <summary>
    /// Sets the same try marker 4 as the other Leave and Dispose steps, then returns false.
    /// </summary>
    private static bool LeaveConnectionMappingTry(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref ai mappingScope, ref bool result, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref aj listenerScope, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity entity, ref IEntityConfiguration configuration, ref IEntityConfiguration listenerConfiguration, ref ICollection<IAvdeccConnection> connections, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> placeholderEnumerator, ref al connectionScope, ref List<ChannelConnection> channelConnections, ref List<ushort> streamIds, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping mapping, ref ChannelMapping selectedMapping, ref IEnumerator<ushort> streamIdEnumerator, ref ushort streamId, ref am clusterScope, ref int streamCount, ref Span<ushort> streamSpan, ref List<ChannelMapping> streamMappings, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref an channelScope, ref ChannelMapping channelMapping, ref AudioClusterDynamic audioCluster, ref ChannelMapping clusterMapping, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation)
    {
        tryState = 4;
        return false;
    }

    /// <summary>
    /// Starts work on one listener entry of the configuration dictionary. It builds a lazy
    /// enumerator over that listener's connections, filtered twice, and hands control on to 52. The
    /// dictionary enumerator must already be on a valid entry, because Current is read at once.
    /// </summary>
    private static bool PrepareListenerConnections(ref int nextState, ref int tryState, ref int resumeState, Exception exception, ref ai mappingScope, ref bool result, ref Dictionary<IAvdeccEntity, IEntityConfiguration>.Enumerator configurationEnumerator, ref aj listenerScope, ref KeyValuePair<IAvdeccEntity, IEntityConfiguration> entry, ref IAvdeccEntity entity, ref IEntityConfiguration configuration, ref IEntityConfiguration listenerConfiguration, ref ICollection<IAvdeccConnection> connections, ref Func<IAvdeccConnection, bool> connectionFilter, ref IEnumerator<IAvdeccConnection> placeholderEnumerator, ref al connectionScope, ref List<ChannelConnection> channelConnections, ref List<ushort> streamIds, ref IEnumerator<ChannelMapping> mappingEnumerator, ref ChannelMapping mapping, ref ChannelMapping selectedMapping, ref IEnumerator<ushort> streamIdEnumerator, ref ushort streamId, ref am clusterScope, ref int streamCount, ref Span<ushort> streamSpan, ref List<ChannelMapping> streamMappings, ref List<ChannelConnection>.Enumerator channelConnectionEnumerator, ref an channelScope, ref ChannelMapping channelMapping, ref AudioClusterDynamic audioCluster, ref ChannelMapping clusterMapping, TalkerState talkerState, Dictionary<IAvdeccEntity, IEntityConfiguration> baseConfigurations, ConnectChannelBasedOperation operation)
    {
        // A fresh scope object is created for each listener, so the listener captured for the
        // second filter below is always the entry being processed now.
        listenerScope = new aj();
        entry = configurationEnumerator.Current;
        // Splits the key/value pair into the entity and its configuration through the ref out
        // parameters, so later steps can see both.
        entry.Deconstruct(out entity, out configuration);
        listenerScope.listener = entity;
        listenerConfiguration = configuration;

        // Ensure Listeners are initialized to the Configuration setting
        connections = listenerConfiguration.ListenerConfiguration?.Connections ?? new List<IAvdeccConnection>();

        // After the defaulting on the previous line, connections is never null here, so the Where
        // call below cannot fail on a missing list.
        var publishedPlaceholders = new List<IAvdeccConnection>();

        // The first filter delegate is built once from the mapping scope and cached in it, so
        // later listeners reuse the same instance. connectionFilter is assigned only when a new
        // delegate is built, and on the cached path it keeps its old value.
        var placeholderFilter = mappingScope.io;
        if (placeholderFilter == null)
        {
            placeholderFilter = new Func<IAvdeccConnection, bool>(mappingScope.ip);
            connectionFilter = placeholderFilter;
            mappingScope.io = placeholderFilter;
        }

        // Where runs at once inside AddRange, so publishedPlaceholders is a snapshot taken now and
        // does not reflect later changes to connections.
        publishedPlaceholders.AddRange(connections.Where(placeholderFilter));

        // Wraps the snapshot list before the second filter is applied.
        var placeholders = new global::o<IAvdeccConnection>(publishedPlaceholders);

        // The second filter is cached per listener scope. Because the scope is new for each entry,
        // it is built again for each listener.
        var listenerFilter = listenerScope.iq;
        if (listenerFilter == null)
        {
            listenerFilter = new Func<IAvdeccConnection, bool>(listenerScope.ir);
            connectionFilter = listenerFilter;
            listenerScope.iq = listenerFilter;
        }

        // Where is deferred, so the listener filter runs only as placeholderEnumerator advances in
        // later steps. The enumerator is stored by ref so those steps continue from its position.
        placeholderEnumerator = placeholders.Where(listenerFilter).GetEnumerator();
        // Always leads to 52 and never varies by input.
        nextState = 52;
        return false;
    }
}
