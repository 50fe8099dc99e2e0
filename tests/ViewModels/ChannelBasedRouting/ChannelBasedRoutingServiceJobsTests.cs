/*
 * Exercises ChannelBasedRoutingService against a live offline chain. Each test builds a
 * RedundantConnectionsService over the chain, then builds the routing service over the chain's
 * controller, that connections service and the dynamic mappings, and creates and removes channel
 * routes through it. Results are checked from two sides: the chain's stream connections and
 * dynamic mappings, and the service's own GetConnectionsForListener view. Each check is awaited
 * with ProgramChain.Until because the updates arrive asynchronously. Cluster indexes come from the
 * devices' cluster dictionaries.
 */
using Tests.ControllerGrpc;
using Tests.Jobs;
using Model.Controller;
using Model.StreamConnections;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.Services;
using ViewModels.Services.Interfaces;
using Xunit;

namespace Tests.ViewModels.ChannelBasedRouting;

/// <summary>
/// Route and unroute a channel: the channel-based routing service over the model's controller
/// and dynamic-mappings services, down to the AVDECC stand-in, in offline mode on virtual devices.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ChannelBasedRoutingServiceJobsTests
{
    /// <summary>
    /// True when some available connection is connected from this talker's entity to this
    /// listener's entity.
    /// </summary>
    private static bool IsConnected(ProgramChain chain, global::Model.IDevice talker, global::Model.IDevice listener) =>
        chain.StreamConnections.GetAvailableConnections().Any(c => c.IsConnected && c.TalkerEntityId == talker.EntityId && c.ListenerEntityId == listener.EntityId);

    [Fact]
    public async Task J27_ChannelRoutedThenUnrouted_TheStreamConnectionMappingAndChannelStatusComeThenGo()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listener = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        var service = new ChannelBasedRoutingService(chain.Controller, connections, chain.DynamicMappings);
        // Takes the lowest listener input cluster key and the lowest talker output cluster key.
        // The route map below is keyed by listener cluster, with the talker cluster as the value.
        uint listenerCluster = listener.InputClusters.Keys.Min(), talkerCluster = talker.OutputClusters.Keys.Min();

        await service.CreateChannelConnections(talker.EntityId, [listener.EntityId], new Dictionary<int, int> { [(int)listenerCluster] = (int)talkerCluster });

        // The stream connection and a mapping on the chosen listener cluster must both appear
        // before the per-channel view is checked.
        await ProgramChain.Until(() => IsConnected(chain, talker, listener)
                                       && chain.DynamicMappings.GetDynamicInputMappings(listener.EntityId).Any(m => m.ClusterIndex == listenerCluster));
        // The per-channel status: the listener's cluster shows the talker's cluster feeding it.
        await ProgramChain.Until(() => service.GetConnectionsForListener(listener.EntityId)
            .Any(c => c.ListenerCluster.Index == listenerCluster && c.TalkerCluster.Index == talkerCluster && c.Connection.Talker.EntityId == talker.EntityId));
        // Removal takes listener ids and listener cluster indexes, with no talker argument. The
        // wait needs both the stream to be gone and the service to report no connections for the
        // listener.
        await service.RemoveChannelConnections([listener.EntityId], [(int)listenerCluster]);
        await ProgramChain.Until(() => !IsConnected(chain, talker, listener) && service.GetConnectionsForListener(listener.EntityId).Count == 0);
    }

    /// <summary>
    /// Unrouting the only routed channel of a listener removes its mapping, so connecting the
    /// stream again (the Overview's square) brings no channel route back.
    /// </summary>
    [Fact]
    public async Task J27_LastChannelUnrouted_ItsMappingGoes_AndTheStreamConnectedAgainRoutesNoChannel()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 1)).Single();
        var listener = (await chain.AddVirtualDevices("VirtualAmplifier4.json", "Amp", 1)).Single();
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        var service = new ChannelBasedRoutingService(chain.Controller, connections, chain.DynamicMappings);
        // Uses the stagebox's highest output cluster key, so the talker side is not simply its
        // first cluster.
        int listenerCluster = (int)listener.InputClusters.Keys.Min(), talkerCluster = (int)talker.OutputClusters.Keys.Max();

        await service.CreateChannelConnections(talker.EntityId, [listener.EntityId], new Dictionary<int, int> { [listenerCluster] = talkerCluster });
        // Exactly one dynamic mapping must exist before removal, so reaching a count of zero later
        // shows that removal took it away.
        await ProgramChain.Until(() => service.GetConnectionsForListener(listener.EntityId).Any(c => c.TalkerCluster.Index == talkerCluster)
                                       && chain.DynamicMappings.GetDynamicInputMappings(listener.EntityId).Count == 1);
        await service.RemoveChannelConnections([listener.EntityId], [listenerCluster]);
        await ProgramChain.Until(() => !IsConnected(chain, talker, listener) && chain.DynamicMappings.GetDynamicInputMappings(listener.EntityId).Count == 0);

        // Binds listener stream 0 to talker stream 0 straight through the controller, with no
        // channel map.
        await chain.Controller.BindStreams([new StreamConnectionId(new ListenerStreamId(listener.EntityId, 0), new TalkerStreamId(talker.EntityId, 0))]);
        await ProgramChain.Until(() => IsConnected(chain, talker, listener));
        // Checked once, right after the stream is seen connected. The mapping removed earlier is
        // not restored, so the service reports no channel route.
        Assert.Empty(service.GetConnectionsForListener(listener.EntityId));
    }

    [Fact]
    public async Task J27_TwoMicrophoneChannelsRoutedOneAfterTheOtherOntoTwoStageboxes_EachStageboxGetsBoth()
    {
        using var queue = new CommandQueue();
        using var chain = await ProgramChain.StartOffline();
        var talker = (await chain.AddVirtualDevices("VirtualMicrophone2.json", "Mic", 1)).Single();
        var listeners = await chain.AddVirtualDevices("VirtualStagebox8x8.json", "Box", 2);
        var connections = new RedundantConnectionsService(chain.Devices, chain.StreamConnections, queue);
        var service = new ChannelBasedRoutingService(chain.Controller, connections, chain.DynamicMappings);
        // Both key lists are sorted, so position i pairs the i-th talker cluster with the i-th
        // listener cluster. Listener clusters are read from the first box only; both boxes come
        // from the same device file.
        var talkerClusters = talker.OutputClusters.Keys.Order().ToList();
        var listenerClusters = listeners[0].InputClusters.Keys.Order().ToList();
        // Each stagebox's routes are exactly the first channels routed so far: microphone A on channel A, B on B.
        bool Routed(int count) => listeners.All(l => service.GetConnectionsForListener(l.EntityId)
            .Select(c => (c.TalkerCluster.Index, c.ListenerCluster.Index)).Order().SequenceEqual(talkerClusters.Zip(listenerClusters).Take(count)));

        // Round 1 routes the first talker cluster onto the first listener cluster of both boxes,
        // and Routed(1) checks that pair. Round 2 adds the second pair, and Routed(2) needs both
        // pairs on each box, so the second call must add to the first route, not replace it.
        foreach (var count in new[] { 1, 2 })
        {
            // Each call sends a one-entry map to both listeners at once.
            await service.CreateChannelConnections(talker.EntityId, listeners.Select(l => l.EntityId),
                new Dictionary<int, int> { [(int)listenerClusters[count - 1]] = (int)talkerClusters[count - 1] });
            await ProgramChain.Until(() => Routed(count));
        }
    }
}
