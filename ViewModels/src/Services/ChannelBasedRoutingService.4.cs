/*
 * Keeps channel connections between tracked controllers in step with changes to the redundant
 * connections list and to dynamic mappings. The constructor subscribes to both services and to
 * each tracked connection's ConnectionChanged event. Redundancy changes are turned into removed
 * and added connections and reported in one OnChannelConnectionsChanged call. Mapping updates go
 * through GetChannelConnections, which pairs each mapping's input cluster with output clusters of
 * the same reference name. For each resolved pair with a matching mapping, a create request is
 * sent through the controller service, and the outcome is reported once all requests have ended.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
{
    /// <summary>
    /// Used both to look up tracked connections and to send channel connection create requests.
    /// </summary>
    private readonly IControllerService _controllerService;

    /// <summary>
    /// The loop below hooks only the connections present in GetTrackedConnections when the
    /// constructor runs.
    /// </summary>
    public ChannelBasedRoutingService(IControllerService controllerService, IRedundantConnectionsService redundantConnectionsService, IDynamicMappingsService dynamicMappingsService)
    {
        _controllerService = controllerService;
        redundantConnectionsService.RedundantConnectionsListChanged += OnRedundantConnectionsChanged;
        dynamicMappingsService.DynamicMappingsUpdated += OnMappingsUpdated;

        foreach (var trackedConnection in controllerService.GetTrackedConnections)
            trackedConnection.ConnectionChanged += (_, _) => ConnectionDataAdded(trackedConnection);
    }

    /// <summary>
    /// Removals are processed before additions. Results from removals are passed as changed and
    /// results from additions as added, both in a single notification.
    /// </summary>
    private void OnRedundantConnectionsChanged(object? sender, RedundantConnectionsConnectionsListChangedEventArgs e)
    {
        var changed = new List<ChannelConnection>();
        var added = new List<ChannelConnection>();
        foreach (var connectionData in e.RemovedConnections)
        {
            changed.AddRange(RemoveChannelConnectionForConnectionData(connectionData));
        }

        foreach (var connectionData in e.AddedConnections)
        {
            var changedFoundChannels = ConnectionDataAdded(connectionData);
            added.AddRange(changedFoundChannels);
        }

        OnChannelConnectionsChanged(added, changed);
    }

    /// <summary>
    /// Resolves the added mappings into channel connections, then starts one create request per
    /// usable primary or backup path and collects which requests fail.
    /// </summary>
    private void OnMappingsUpdated(object? sender, DynamicMappingsUpdatedEventArgs e)
    {
        var changed = new List<ChannelConnection>();
        var added = new List<ChannelConnection>();
        var failedChannels = new HashSet<ChannelConnection>();
        var creations = new List<Task>();

        var clusterResolved = GetChannelConnections(e.AddedMappings);
        foreach (var channelConnection in clusterResolved)
        {
            var clusterIndex = channelConnection.ListenerCluster.Index;
            var input = channelConnection.Input;
            var output = channelConnection.Output;

            // The primary path is used only when the input has a primary output clip and the
            // output has a primary input clip.
            if (input.PrimaryOutput != null && output.PrimaryInput != null)
            {
                // Casting to the nullable struct makes FirstOrDefault return null when nothing
                // matches, instead of a default-valued mapping, so the null check below can tell
                // "no match" apart.
                var matchingCluster =
                    e.AddedMappings
                        .Cast<ChannelMapping?>()
                        .FirstOrDefault(m => m!.Value.ClusterIndex == clusterIndex && m.Value.ChannelIndex == input.PrimaryOutput,
                            default);
                if (matchingCluster != null && matchingCluster.Value.InputMode != null)
                {
                    // InputMode is read with .Value below, so a matching mapping without an input
                    // mode is skipped.
                    var inputMode = matchingCluster.Value.InputMode;


                        Console.WriteLine(
                            $"Create connection for mapping {matchingCluster} between {input.MainConnectionData.Controller.Name} Output {input.PrimaryOutput!.Value.ChannelIndex.Index + 1} to {output.MainConnectionData.Controller.Name} Input {input.PrimaryOutput!.Value.ChannelIndex.Index + 1}");
                    added.Add(channelConnection);
                    // The connection is added to the added list before its request finishes. A
                    // failed request puts it in failedChannels, which removes it from the report
                    // later.
                    creations.Add(CreateChannelConnections(channelConnection.ListenerCluster.MainConnectionData.Id,
                            channelConnection.GetConnectionDataForChannelConnection().Select(x => x.Id),
                            channelConnection.GetRoutingMappings(inputMode!.Value))
                        .ContinueWith(task =>
                        {
                            // Continuations can run concurrently on the thread pool, hence the
                            // lock on failedChannels. Because the continuation task is what goes
                            // into creations, WhenAll also waits until any failure has been
                            // recorded.
                            if (task.IsCompletedSuccessfully)
                            {
                                Console.WriteLine("Applied successfully");
                            }
                            else
                            {
                                Console.WriteLine($"Applying failed: {task.Exception?.GetBaseException().Message}");
                                lock (failedChannels)
                                    failedChannels.Add(channelConnection);
                            }
                        }));
                }
            }

            // The backup path needs both a backup output on the input side and a backup input on
            // the output side.
            if (input.BackupOutput != null && output.BackupInput != null)
            {
                var matchingCluster =
                    e.AddedMappings
                        .Cast<ChannelMapping?>()
                        .FirstOrDefault(m => m!.Value.ClusterIndex == clusterIndex && m.Value.ChannelIndex == input.PrimaryOutput,
                            default);
                if (matchingCluster != null && matchingCluster.Value.InputMode != null)
                {
                    var inputMode = matchingCluster.Value.InputMode;

                    Console.WriteLine(
                        $"Create connection for mapping {matchingCluster} between {input.MainConnectionData.Controller.Name} Output {input.PrimaryOutput!.Value.ChannelIndex.Index + 1} to {output.MainConnectionData.Controller.Name} Input {input.BackupOutput!.Value.ChannelIndex.Index + 1}");
                    // The same channel connection can be added here and in the primary block. For
                    // example, if both requests succeed, added holds it twice and Except yields it
                    // once. If either request fails, Except drops it entirely.
                    added.Add(channelConnection);
                    creations.Add(CreateChannelConnections(channelConnection.ListenerCluster.MainConnectionData.Id,
                            channelConnection.GetConnectionDataForChannelConnection().Select(x => x.Id),
                            channelConnection.GetRoutingMappings(inputMode!.Value))
                        .ContinueWith(task =>
                        {
                            if (task.IsCompletedSuccessfully)
                            {
                                Console.WriteLine("Applied successfully");
                            }
                            else
                            {
                                Console.WriteLine($"Applying failed: {task.Exception?.GetBaseException().Message}");
                                lock (failedChannels)
                                    failedChannels.Add(channelConnection);
                            }
                        }));
                }
            }
        }

        // Reported once every create call has ended; a channel connection whose creation failed
        // is not reported as added.
        Task.WhenAll(creations).ContinueWith(_ => OnChannelConnectionsChanged(added.Except(failedChannels).ToList(), changed));
        return;

        // Returns a new array of the connections stored under the cluster id in _dynamicMappings,
        // or an empty array when the id has no entry.
        IReadOnlyList<ChannelConnection> GetConnectionsForMapping(Model.Controller.EntityId clusterId)
        {
            if (_dynamicMappings.TryGetValue(clusterId, out var foundMapping))
            {
                return foundMapping.ToArray();
            }

            return Array.Empty<ChannelConnection>();
        }
    }

    /// <summary>
    /// Keys and values are cast from int to uint. In an unchecked context, a negative value such as
    /// -1 becomes 4294967295.
    /// </summary>
    private Task CreateChannelConnections(EntityId listenerId, IEnumerable<EntityId> connectionIds, IDictionary<int, int> routingMappings)
    {
        return _controllerService.CreateChannelConnections(listenerId, connectionIds,
            routingMappings.ToDictionary(mapping => (uint)mapping.Key, mapping => (uint)mapping.Value));
    }

    /// <summary>
    /// Builds one ChannelConnection per distinct input controller, output connection and listener
    /// index, pairing IP clips whose streaming formats are compatible.
    /// </summary>
    private List<ChannelConnection> GetChannelConnections(IEnumerable<ChannelMapping> dynamicMappingChannelMappings)
    {
        List<ChannelConnection> updatedResolutions = new();
        Dictionary<uint, ConnectionData> connectionDataMapping = new();

        //First step is find a Controller that the cluster id refers to
        ReadOnlySpan<ChannelMapping> span = dynamicMappingChannelMappings.ToArray();
        var enumerator = span.GetEnumerator();

        while (enumerator.MoveNext())
        {
            //find all input clusters for the given mapping
            var input = enumerator.Current;
            //Find Controller matching the input cluster
            var inputController = _controllerService.GetTrackedConnections
                .FirstOrDefault(connectionData => connectionData.Controller.InputClusters.ContainsKey(input.ClusterIndex));
            if (inputController != null)
            {
                // Every output cluster on any tracked controller whose Name equals the mapping's
                // ReferenceName is a candidate, including clusters on the input controller itself.
                foreach (var cluster in _controllerService.GetTrackedConnections
                             .SelectMany(x => x.Controller.OutputClusters
                                 .Where(y => y.Value.Name == input.ReferenceName)
                                 .Select(y => (ConnectionData: x, OutputCluster: y.Value))))
                {
                    //Once we have found our two endpoints (determined by the reference name of the given mapping) we can assure some things:
                    //1.The output and input are of the same stream format(x-ip -> hdmi from ProAV is not possible)
                    //2.They should either be 2110 or 2022-7, but has to be the same protocol otherwise (2110 to 2022-7) but not (2110 Prim to 2022-7)
                    //Next to do is to find out what the matching redundancy node is, since the orchestrator doesn't know which one to take
                    var controllerCluster = cluster.OutputCluster;

                    // First throws InvalidOperationException if no redundant path holds a clip
                    // with the mapping's ArcControllerIndex. The same holds for the input side
                    // below.
                    var matchingControllerRedundantPath = controllerCluster.RedundantPath.First(clip =>
                        clip.Clips.Any(iic =>
                            iic.ChannelIndex.ArcControllerIndex == input.ChannelIndex.ArcControllerIndex));
                    if (inputController.Controller.InputClusters.TryGetValue(input.ClusterIndex, out var matchingInputCluster))
                    {
                        var matchingRedundantPath = matchingInputCluster.RedundantPath.First(clip =>
                            clip.Clips.Any(iic =>
                                iic.ChannelIndex.ArcControllerIndex == input.ChannelIndex.ArcControllerIndex));
                        // An IP clip is required on both sides, because First throws without one.
                        // The non-IP clips are optional and may come back as default.
                        var matchingInputIp = matchingRedundantPath.Clips.First(i => StreamingFormatHelper.IsStreamingFormatIp(i.StreamingFormat));
                        var matchingInputNonIp = matchingRedundantPath.Clips.FirstOrDefault(i => !StreamingFormatHelper.IsStreamingFormatIp(i.StreamingFormat));
                        var matchingOutputIp = matchingControllerRedundantPath.Clips.First(i => StreamingFormatHelper.IsStreamingFormatIp(i.StreamingFormat));
                        var matchingOutputNonIp = matchingControllerRedundantPath.Clips.FirstOrDefault(i => !StreamingFormatHelper.IsStreamingFormatIp(i.StreamingFormat));

                        // Only the IP clips' formats are compared. The non-IP clips are carried
                        // along without a compatibility check.
                        if (matchingInputIp.StreamingFormat.IsCompatibleWith(matchingOutputIp.StreamingFormat))
                        {
                            // The key for an existing chain is the same input controller, the same
                            // output connection data and the same listener index.
                            var foundChain = updatedResolutions.FirstOrDefault(chain =>
                                chain.Input.MainConnectionData.Equals(inputController) &&
                                chain.Output.MainConnectionData.Equals(cluster.ConnectionData) &&
                                chain.ListenerCluster.Index.Equals(input.ChannelIndex.ArcControllerIndex));
                            if (foundChain != null)
                            {
                                // A later match for the same chain only fills backup clips that
                                // are still missing. The IP clips chosen by the first match stay
                                // as they are.
                                foundChain.PrimaryBackupInput ??= matchingInputNonIp;
                                foundChain.PrimaryBackupOutput ??= matchingOutputNonIp;
                                continue;
                            }

                            // The last constructor argument is passed as its default value. The
                            // listener cluster is built from the mapping's ArcControllerIndex and
                            // the service's DeviceController.
                            ChannelConnection newChannelConnection = new(inputController, cluster.ConnectionData,
                                input.ClusterIndex, matchingInputIp, matchingInputNonIp, matchingOutputIp,
                                matchingOutputNonIp, default)
                            {
                                ListenerCluster = new(input.ChannelIndex.ArcControllerIndex,
                                    _controllerService.DeviceController)
                            };

                            updatedResolutions.Add(newChannelConnection);
                            Console.WriteLine($"New channel connection for Mapping found: {newChannelConnection}");
                        }
                    }
                }
            }
        }

        // Chains appear in the order their first matching mapping was seen.
        return updatedResolutions;
    }
}
