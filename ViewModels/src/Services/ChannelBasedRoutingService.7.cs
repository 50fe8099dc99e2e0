/*
 * Keeps channel connections in step with changes from dynamic mappings, the redundant connection
 * list and talkers that ask to be removed, by building ChannelConnection objects and calling
 * WireConnection on them. Shared state is _connectionsForTalker, a map from talker entity id to
 * the set of ConnectionData for that talker, and every handler that changes it does so under
 * _lock. Added mappings wire new connections and removed mappings wire connections with both
 * wanted flags cleared. Talker removal feeds the rest of that talker's connections back through
 * AddThese, which takes _lock again; Monitor is reentrant, so this nested lock on the same thread
 * does not deadlock.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Model;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;
public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
{
    #region Update After DynamicMappings have changed

    private void DynamicMappingsOnMappingsUpdated(object? sender, DynamicMappingsUpdatedEventArgs e)
    {
        lock (_lock)
        {
            // Where is lazy, so the online filter is evaluated again for each added mapping; an
            // unknown entity gives an empty set and nothing is wired.
            var affectedConnections = _connectionsForTalker.GetValueOrDefault(e.EntityId, new()).Where(x => x.Talker.IsOnline);//affecteds are loaded
            var addedMappings = e.AddedMappings.GetEnumerator();

            var entityId = e.EntityId;
            while (addedMappings.MoveNext())
            {
                var addedMapping = addedMappings.Current;//next affected_added_mapping

                foreach (var connection in affectedConnections)
                {
                    // The lookup result is ignored on purpose: a missing stream info leaves
                    // streamInfo null and the Input is built with StreamingFormat.None.
                    _ = connection.StreamInfos.TryGetValue(addedMapping.StreamIndex, out var streamInfo); //check a stream-info has been loaded for index

                    ObservableInputCluster? inputCluster = null;
                    // The input cluster is looked up only when this entity is the mapping's input
                    // side; otherwise it stays null and the mapping wires nothing for this
                    // connection.
                    if (entityId == addedMapping.InputEntityId)
                    {
                        var input = new Input(addedMapping.TalkerEntityId, addedMapping.StreamId, addedMapping.Input, addedMapping.StreamType, streamInfo?.StreamFormat is not { } f ? StreamingFormat.None : f);
                        connection.Inputs.TryGetValue(input, out inputCluster); //check that an observable cluster has been loaded for entity,stream,format combination
                    }

                    ObservableOutputCluster? outputCluster = null;
                    if (entityId == addedMapping.OutputEntityId)
                    {
                        _ = connection.Outputs.TryGetValue(addedMapping.Output, out outputCluster);
                    }

                    // One ChannelConnection per channel group of the input cluster, all with the
                    // mapping's stream channel; outputCluster may be null when this entity is not
                    // the output side.
                    var connectionsToAdd = new HashSet<ChannelConnection>();

                    if (inputCluster != null)
                    {
                        foreach (var channelGroup in inputCluster.GetChannelGroups())
                        {
                            connectionsToAdd.Add(new ChannelConnection(inputCluster, outputCluster, channelGroup, addedMapping.StreamChannel));
                        }
                    }

                    foreach (var channelConnection in connectionsToAdd)
                        _ = channelConnection.WireConnection(this);
                }
            }//while added mappings

            var removedMappings = e.RemovedMappings.GetEnumerator();
            while (removedMappings.MoveNext())//keep the same as above but for removal instead of addition
            {
                var removedMapping = removedMappings.Current;
                // Unlike the added case, connections are found by the mapping's talker id rather
                // than e.EntityId, and offline talkers are not filtered out.
                var connectionsWithEntityId = _connectionsForTalker.GetValueOrDefault(removedMapping.TalkerEntityId, new());
                ObservableOutputCluster? outputCluster = null;//calculate for all

                foreach (var connection in connectionsWithEntityId)
                {
                    // Keeps the first non-null output cluster found across the talker's
                    // connections; it stays null if no connection holds that output.
                    outputCluster ??= connection.Outputs.GetValueOrDefault(removedMapping.Output);
                }
                // If the mapping's output side is this entity, every connection for the talker is
                // searched. Otherwise only the first connection that holds the Input is used.
                // Lookups use each connection's loaded stream format, or StreamingFormat.None when
                // no stream info is loaded.
                Input RemovedInput(ConnectionData x) => new Input(removedMapping.TalkerEntityId, removedMapping.StreamId, removedMapping.Input, removedMapping.StreamType, x.StreamInfos.TryGetValue(removedMapping.StreamIndex, out var si) && si?.StreamFormat is { } f ? f : StreamingFormat.None);
                IEnumerable<ObservableInputCluster?> relevantInputClusters = entityId == removedMapping.OutputEntityId ? connectionsWithEntityId.Select(x => x.Inputs.GetValueOrDefault(RemovedInput(x)))
                    : new[] {connectionsWithEntityId.Select(x => x.Inputs.GetValueOrDefault(RemovedInput(x))).FirstOrDefault(y => y != null)};

                foreach (var inputCluster in relevantInputClusters)
                {
                    if (inputCluster == null) continue;
                    foreach (var channelGroup in inputCluster.GetChannelGroups())
                    {
                        // Wiring a connection with both wanted flags false is how the removal is
                        // expressed; no connection is deleted directly here.
                        var removeConnection = new ChannelConnection(inputCluster, outputCluster, channelGroup, removedMapping.StreamChannel);
                        removeConnection.IsListenerWanted = false;
                        removeConnection.IsTalkerWanted = false;
                        _ = removeConnection.WireConnection(this);
                    }
                }
            }//for mapping
        }
    }//on mappings
    #endregion

    #region LoadDataFromIRedundantConnectionsService
    private void ConnectionsList_OnConnectionsListChanged(object? sender, RedundantConnectionsConnectionsListChangedEventArgs e)
    {
        lock (_lock)
        {
            // Each removed ConnectionData is dropped from its talker's set; a talker id that is
            // not tracked is skipped, and an emptied set stays in the map.
            var removeAllIntersecting = e.Removed.GetEnumerator();

            while (removeAllIntersecting.MoveNext())
            {
                var connectionsToRemove = removeAllIntersecting.Current;
                if (_connectionsForTalker.TryGetValue(connectionsToRemove.Talker.EntityId, out var connections))
                    connections.Remove(connectionsToRemove);
            }
        }
    }
    #endregion

    #region Send ChannelConnections from / to Backend

    /// <summary>
    /// Does nothing for an empty sequence. Backend removal happens only when apply is true, but the
    /// collected connections are wired in both cases.
    /// </summary>
    internal void RemoveAll(IEnumerable<(EntityId entityId, HashSet<int> channels)> removed, bool apply)
    {
        if (!removed.Any()) return;

        var removeConnectionsList = CollectConnectionsToRemove(removed);
        //enumerate the set of stream-connections for these combinations of entities and channels
        if (apply)
        {
            RemoveConnectionsFromBackend(removeConnectionsList);//the ones which are affected, are to be removed from the backend
        }

        foreach (var connection in removeConnectionsList)//wire the connection
            _ = connection.WireConnection(this);
    }

    private void AddThese(ConnectionData talker, IEnumerable<ObservableInputCluster> inputClusters, IEnumerable<ObservableOutputCluster> outputClusters)
    {
        // GetTalker gives the key into _connectionsForTalker, so all of a talker's ConnectionData
        // share one set.
        var entityOutput = talker.GetTalker();
        lock (_lock)
        {
            _ = _connectionsForTalker.TryGetValue(entityOutput, out var connections);
            if (connections != null)
            {
                // An entry with the same Id is replaced: the old one is removed and its affected
                // connections are cleared before the new one is added.
                if (connections.Any(x => x.Id == talker.Id)) { _connectionsForTalker[entityOutput].Remove(talker); RemoveAllAffectedConnections(connections); }

                // Because the same Id was just removed, this lookup mostly misses and the talker
                // gets added. The CanRemove handler is attached below.
                var found = connections.TryGetValue(talker, out var actual);
                if (!found) { _connectionsForTalker[entityOutput].Add(talker); }
            }
            else _connectionsForTalker.Add(entityOutput, new HashSet<ConnectionData> { talker });

            // Detaching before attaching keeps exactly one CanRemove subscription even when
            // AddThese runs again for the same talker during rerouting.
            talker.CanRemove -= Connection_OnCanRemove;
            talker.CanRemove += Connection_OnCanRemove;

            var finalChannelConnections = new ChannelConnectionResolver(talker, inputClusters, outputClusters, talker.Outputs, this)?.GetCompleteChannelConnections(this);
            if (finalChannelConnections == null) return;

            // ToList forces WireConnection to run on every connection now, inside the lock, and
            // keeps the routing results for the matching step.
            var enumerator = finalChannelConnections.Select(c => c.WireConnection(this)).ToList();
            _ = _connectionsForTalker.TryGetValue(entityOutput, out var affectedConnections);//combine with affected connections
            if (affectedConnections != null) RemoveMatchingRoutingResults(enumerator, affectedConnections);
        }
    }

    /// <summary>
    /// Always answers true. The talker's remaining connections are rerouted from its inputs and
    /// outputs while the outputs of the other ConnectionData are offered as targets.
    /// </summary>
    private bool Connection_OnCanRemove(object? sender, ConnectionData connectionData)
    {
        lock (_lock)
        {
            var talker = connectionData.GetTalker();
            if (!_connectionsForTalker.TryGetValue(talker, out var connections)) return true;
            connections.Remove(connectionData);
            var affectedConnections = new ChannelConnectionResolver(connectionData, connectionData.Inputs.Values, connectionData.Outputs.Values, connections.SelectMany(c => c.Outputs.Values), this).GetCompleteChannelConnections(this);
            // RerouteAffectedConnections calls AddThese, which takes _lock again on this thread.
            RerouteAffectedConnections(affectedConnections, _connectionsForTalker[talker]);
            return true;
        }
    }

    private static void RemoveMatchingRoutingResults(List<ChannelConnection.RoutingResult> routingResult, HashSet<ConnectionData> affectedConnections)
    {
        bool Predicate(ChannelConnection.RoutingResult x) => routingResult.Any(y => y.IsMatch(x));

        foreach (var connectionData in affectedConnections)
        {
            _ = routingResult.RemoveAll(Predicate);
        }
    }

    /// <summary>
    /// This one needs to be run double-locked as it will lock indirectly
    /// </summary>
    /// <param name="affectedConnections"></param>
    /// <param name="connections"></param>
    private void RerouteAffectedConnections(List<ChannelConnection> affectedConnections, HashSet<ConnectionData> connections)
    {
        // Does nothing on an empty list. Affected connections are rerouted one group at a time
        // until none is left: for example, with three affected connections where the first has a
        // non-sole output cluster and the second shares its Output, those two are passed to
        // AddThese together and the third is rerouted in the next round.
        while (affectedConnections.Count != 0)
        { 
            var next = affectedConnections[0];
            List<ChannelConnection> routings = new();
            if (!next.IsOutputSoleCluster)
            {
                foreach (var routed in affectedConnections)
                {
                    if (routed.Output == next.Output)
                    {
                        routings.Add(routed);
                    }
                }
            }
            else routings.Add(next);//handle routing of all clusters at once
            // First throws InvalidOperationException if no tracked ConnectionData has the output's
            // entity id, so every affected output must belong to one of these connections.
            AddThese(connections.First(x => x.EntityId == next.Output.ConnectionData.EntityId), next.Input.Clusters, routings.Select(x => x.Output));
            // Removing the whole group, next included because its Output equals its own, is what
            // shrinks the list and ends the loop.
            affectedConnections.RemoveAll(routings.Contains);
        }
    }

    /// <summary>
    /// Builds one ChannelConnection per input cluster reachable from a matching output, per
    /// distinct stream channel of its inputs and per channel group. For example, channels {1, 2} on
    /// the same output select the same connections twice; the set keeps one of each as far as
    /// ChannelConnection equality treats them as equal.
    /// </summary>
    private List<ChannelConnection> CollectConnectionsToRemove(IEnumerable<(EntityId entityId, HashSet<int> channels)> removed)
    {
        var finalConnections = new HashSet<ChannelConnection>(); //calculate all the affected-entities and channels pairs plus streamChannel
        foreach (var (entityId, channels) in removed)
        {
            _ = _connectionsForTalker.TryGetValue(entityId, out var connectionData);//try to find an existing connection-data entry for the entityId
            foreach (var channel in channels)
            {
                //go all the way to the iteration of the input / output clusters / inputs and outputs 
                if (connectionData == null) continue;
                // Selects connections having any output that carries the channel, but all outputs
                // of those connections are then visited and filtered only by entity id.
                var haveType = connectionData.Where(x => x.Outputs.Any(y => y.Value.Channels.Contains(channel)));
                foreach (var output in haveType.SelectMany(x => x.Outputs, (_, output) => output.Value))
                {
                    if (output.ConnectionData.EntityId != entityId) continue;
                    foreach (var (streamId, observableInputCluster) in output.AvailableFromCluster.InputsForCluster)
                    {
                        var streamChannels = observableInputCluster.Inputs.Select(x => x.StreamChannel).Distinct();
                        foreach (var streamChannel in streamChannels)
                        {
                            foreach (var channelGroup in observableInputCluster.GetChannelGroups())
                            {
                                finalConnections.Add(new ChannelConnection(observableInputCluster, output, channelGroup, streamChannel));
                            }
                        }
                    }
                }
            }
        }
        return finalConnections.ToList();
    }

    /// <summary>
    /// Negative channels are dropped before the uint cast, since an unchecked cast turns -1 into
    /// 4294967295.
    /// </summary>
    private Task RemoveChannelConnections(IEnumerable<EntityId> entityIds, IEnumerable<int> channels) =>
        _controllerService.RemoveChannelConnections(entityIds, channels.Where(y => y >= 0).Select(x => (uint)x));

    private void StopRemovedConnections(List<ChannelConnection> finalRemovals, List<ChannelConnection> finalCreation)
    {
        var enumerator = finalRemovals.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var removal = enumerator.Current;
            // The indexer throws KeyNotFoundException and First throws InvalidOperationException
            // unless the removal's entity id is tracked and has a ConnectionData with that id; its
            // ChannelIds and false are passed to StartStopIt.
            removal.StartStopIt(this, _controllerService, _connectionsForTalker[removal.EntityId].First(x=>x.EntityId == removal.EntityId).ChannelIds, false);
        }
    }

    private void MarkTalkersRemovable(IOrderedEnumerable<(EntityId entityId, HashSet<int> channels)> sorted, List<ChannelConnection>? finalRemovals, List<ChannelConnection>? finalCreation)
    {
        // Entities that are not tracked are skipped. A talker is flagged removable only if some
        // removal has its entity id, but the CanRemove handler is detached from every tracked
        // talker in the sequence, and with null finalRemovals only the detach happens.
        foreach (var (entityId, _) in sorted)
        {
            if (!_connectionsForTalker.TryGetValue(entityId, out var connections)) continue;
            foreach (var connection in connections)
            {
                if (finalRemovals != null)
                    foreach (var removal in finalRemovals) if (removal.EntityId == entityId) connection.TalkerMayBeRemoved = true;
                connection.CanRemove -= Connection_OnCanRemove;
            }
        }
    }
    #endregion

    #region Register Changes

    private void Unsubscribe(IControllerService? controllerService, IRedundantConnectionsService? redundantConnectionsService, IDynamicMappingsService? dynamicMappingsService)
    {
        // Detaches CanRemove from every tracked ConnectionData so removal requests no longer reach
        // this service.
        foreach (var talker in _connectionsForTalker.Values.SelectMany(x=>x))
        {
            talker.CanRemove -= Connection_OnCanRemove;
        }
        // The controller events are detached through the _controllerService field, not the
        // parameter.
        _controllerService.Connecting -= Client_OnConnecting;
        _controllerService.ConnectedSignalled -= Client_OnConnectedSignalled;
        _controllerService.ConnectionLost -= Client_OnConnectionLost;
        // The null-forgiving operator only silences the compiler, so a null dynamicMappingsService
        // throws NullReferenceException here; callers must pass the service whose event was
        // subscribed.
        dynamicMappingsService!.MappingsUpdated -= DynamicMappingsOnMappingsUpdated;
    }

    #endregion
}
