/*
 * Runs a RedundantAvdeccEntitiesController over two fake entity controllers and a recording
 * automation layer. Each test discovers fake devices on one or both fakes, calls one controller
 * method, and then checks either the commands a fake recorded or the configurations the automation
 * layer received. Existing connections come from the primary fake alone, so setup wires
 * connections through _primary. The last tests build PendingOperationsDataStore,
 * ListenerNotLockedService and ControllerOnlineStateManager directly, feeding them fakes or raised
 * events.
 */
using ControllerService;
using ControllerService.MessageCenter;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;
using ControllerServiceModel.MessageCenter;
using Tests.ControllerServiceModel;
using Xunit;
using static Tests.ControllerServiceModel.Formats;

namespace Tests.ControllerService;

/// <summary>
/// The redundant controller as the gRPC services drive it (rename, sampling rate, bind and
/// unbind, channel routing): commands go to the controller that sees the entity,
/// connections and mappings go out as entity configurations of the automation layer.
/// </summary>
public class RedundantAvdeccEntitiesControllerTests
{
    /// <summary>
    /// Entity ids for the tests. The fakes print them in hex in recorded commands, so Listener 0xB
    /// shows up as "B" in the expected command strings.
    /// </summary>
    private const ulong Talker = 0xA;
    private const ulong Listener = 0xB;
    private const ulong OtherTalker = 0xC;

    private readonly FakeEntitiesController _primary = new(1);
    private readonly FakeEntitiesController _secondary = new(2);
    private readonly RecordingAutomationLayer _automation = new();
    private readonly RedundantAvdeccEntitiesController _controller;

    public RedundantAvdeccEntitiesControllerTests()
    {
        // The connections store reads the primary fake's connection provider, so only connections
        // made with _primary.Connect count as a listener's existing connections when Bind or
        // UnbindListener builds a configuration.
        var connections = new AvdeccConnectionsDataStore(_primary);
        connections.SetConnectionsProvider(_primary.ConnectionProvider);
        // Both fakes are passed as the controllers the redundant controller chooses between. Every
        // configuration it applies lands in _automation.Applied, which the assertions read.
        _controller = new RedundantAvdeccEntitiesController(new DummyNetworkInterfaceDataStore(), connections, new EmptyStreamInfoDataStore(),
            new FakeClusterStore(4, 8), new FeatureFlagsService(false), [_primary, _secondary], null, _automation);
    }

    /// <summary>
    /// Builds a device with input and output streams 0 and 1, four input and four output clusters,
    /// and audio units 0 and 1, each at 48000 and allowing 96000. A redundantPartner of 0 means no
    /// partner, so input stream 0 can never be paired with stream 0.
    /// </summary>
    private static FakeEntity Device(ulong entityId, ushort redundantPartner = 0) => new()
    {
        EntityId = entityId,
        InputStreams = new List<IAvdeccStream>
        {
            new FakeStream(0, Aaf(5, 2)) { RedundantStreamIndexes = redundantPartner == 0 ? new List<ushort>() : new List<ushort> { redundantPartner } },
            new FakeStream(1, Aaf(5, 2)),
        },
        OutputStreams = new List<IAvdeccStream> { new FakeStream(0, Aaf(5, 2)), new FakeStream(1, Aaf(5, 2)) },
        InputAudioClusters = Enumerable.Range(0, 4).Select(i => new AudioClusterStatic((uint)i, (ushort)(100 + i), 0, "in")).ToList(),
        OutputAudioClusters = Enumerable.Range(0, 4).Select(i => new AudioClusterStatic((uint)i, (ushort)(200 + i), 0, "out")).ToList(),
        AudioUnits = new() { [0] = new AudioUnit(0, 48000, new List<uint> { 48000, 96000 }, false, false), [1] = new AudioUnit(1, 48000, new List<uint> { 48000, 96000 }, false, false) },
    };

    /// <summary>
    /// Takes the most recent configuration applied to the entity. Last throws if none was applied,
    /// and the ! asserts that a listener part is present.
    /// </summary>
    private IListenerConfiguration LastListenerConfiguration(ulong entityId) =>
        _automation.Applied.Last(applied => applied.EntityId == entityId).Configuration.ListenerConfiguration!;

    /// <summary>
    /// The listener is discovered only on the secondary fake, so every command must reach the
    /// secondary and none the primary. The sampling rate is set once per audio unit: units 0 and 1
    /// give two commands. An entity neither fake has seen throws.
    /// </summary>
    [Fact]
    public void Commands_GoToTheControllerThatSeesTheEntity()
    {
        _secondary.Discover(Device(Listener));

        _controller.SetName(Listener, "stage left");
        _controller.SetSamplingRate(96000, [Listener]);

        Assert.Empty(_primary.Commands);
        Assert.Equal(new[] { "SetName B stage left", "SetAudioUnitSamplingRate B 0 96000", "SetAudioUnitSamplingRate B 1 96000" }, _secondary.Commands);
        Assert.Throws<EntityNotFoundException>(() => _controller.SetName(0xDEAD, "nobody"));
    }

    /// <summary>
    /// Two discoveries of one entity raise EntityDiscovered once. EntityOffline fires only after
    /// the second controller also loses the entity.
    /// </summary>
    [Fact]
    public void EntitySeenOnBothInterfaces_IsDiscoveredOnce_AndOfflineWhenBothLoseIt()
    {
        var discovered = new List<ulong>();
        var offline = new List<ulong>();
        _controller.EntityDiscovered += (_, entity) => discovered.Add(entity.EntityId);
        _controller.EntityOffline += (_, e) => offline.Add(e.EntityId);

        _primary.Discover(Device(Listener));
        _secondary.Discover(Device(Listener));
        _primary.Lose(Listener);
        // After the primary loses the listener, the secondary still sees it, so there is no
        // offline event and GetEntity still finds the entity.
        Assert.Empty(offline);
        Assert.NotNull(_controller.GetEntity(Listener));

        _secondary.Lose(Listener);
        Assert.Equal(new[] { Listener }, discovered);
        Assert.Equal(new[] { Listener }, offline);
    }

    /// <summary>
    /// The listener starts with stream 0 from OtherTalker:0 and stream 1 from OtherTalker:1.
    /// Binding stream 0 to Talker:1 must produce one configuration: stream 0 from Talker:1, stream
    /// 1 unchanged from OtherTalker:1, with Listener and Talker as the related entities.
    /// </summary>
    [Fact]
    public void Bind_KeepsTheListenersOtherConnections_AndReplacesTheBoundStream()
    {
        _primary.Discover(Device(Talker));
        _primary.Discover(Device(OtherTalker));
        _primary.Discover(Device(Listener));
        _primary.Connect(Listener, 0, OtherTalker, 0);
        _primary.Connect(Listener, 1, OtherTalker, 1);

        _controller.Bind([new AvdeccConnection(Listener, 0, Talker, 1, AvdeccConnectionType.Audio)]);

        var applied = _automation.Applied.Single();
        Assert.Equal(Listener, applied.EntityId);
        Assert.Equal(new[] { Listener, Talker }, applied.Related);
        // Ordered by listener stream, so the comparison does not depend on the order in which the
        // connections were emitted.
        var connections = applied.Configuration.ListenerConfiguration!.Connections.OrderBy(c => c.ListenerStreamIndex)
            .Select(c => (c.ListenerStreamIndex, c.TalkerEntityId, c.TalkerStreamIndex));
        Assert.Equal(new (ushort, ulong, ushort)[] { (0, Talker, 1), (1, OtherTalker, 1) }, connections);
    }

    /// <summary>
    /// Listener has input streams 0 and 1, while the second listener has only stream 1. Stream 1 is
    /// therefore the lowest stream common to both, and both listeners must be connected on it to
    /// Talker stream 0.
    /// </summary>
    [Fact]
    public void BindFirstCommonStreamOfListeners_TakesTheLowestStreamEveryListenerHas()
    {
        const ulong secondListener = 0xD;
        _primary.Discover(Device(Talker));
        _primary.Discover(Device(Listener));
        _primary.Discover(new FakeEntity { EntityId = secondListener, InputStreams = new List<IAvdeccStream> { new FakeStream(1, Aaf(5, 2)) } });

        _controller.BindFirstCommonStreamOfListeners([Listener, secondListener], Talker, 0);

        Assert.All(new[] { Listener, secondListener }, listener =>
            Assert.Contains(LastListenerConfiguration(listener).Connections, c => c.ListenerStreamIndex == 1 && c.TalkerEntityId == Talker && c.TalkerStreamIndex == 0));
    }

    /// <summary>
    /// Input stream 0 is given stream 1 as its redundant partner. Unbinding stream 0 must mark both
    /// streams DISCONNECT and leave neither still fed by Talker. Stream 9 does not exist on the
    /// device, so unbinding it throws.
    /// </summary>
    [Fact]
    public void UnbindListener_DisconnectsTheStreamAndItsRedundantPartner()
    {
        _primary.Discover(Device(Talker));
        _primary.Discover(Device(Listener, redundantPartner: 1));
        _primary.Connect(Listener, 0, Talker, 0);
        _primary.Connect(Listener, 1, Talker, 1);

        _controller.UnbindListener(Listener, 0);

        var connections = LastListenerConfiguration(Listener).Connections;
        Assert.All(new ushort[] { 0, 1 }, stream =>
        {
            Assert.Contains(connections, c => c.ListenerStreamIndex == stream && c.Status == IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT);
            Assert.DoesNotContain(connections, c => c.ListenerStreamIndex == stream && c.TalkerEntityId == Talker);
        });
        Assert.Throws<StreamNotFoundException>(() => _controller.UnbindListener(Listener, 9));
    }

    [Fact]
    public void ConnectChannelBased_EveryListenerClusterReceivesTheChannelThatCarriesItsTalkerCluster()
    {
        _primary.Discover(Device(Talker));
        _primary.Discover(Device(Listener));
        // Keys are listener clusters and values are talker clusters: listener cluster 1 takes
        // talker cluster 0, and listener cluster 2 takes talker cluster 3.
        var routes = new Dictionary<uint, uint> { [1] = 0, [2] = 3 };

        _controller.ConnectChannelBased(Talker, [Listener], routes);

        var talker = _automation.Applied.Single(applied => applied.EntityId == Talker).Configuration.TalkerConfiguration!;
        var listener = LastListenerConfiguration(Listener);
        // For the route 2 ← 3, the talker mapping at cluster 103 and the listener mapping at
        // cluster 102 must share a stream channel. The listener's connection on that mapping's
        // stream must also come from Talker on the talker mapping's stream.
        foreach (var (listenerCluster, talkerCluster) in routes)
        {
            // The fake cluster store gives cluster n the descriptor index 100 + n.
            var talkerMapping = talker.ChannelMappings.Single(m => m.AvbClusterIndex == 100 + talkerCluster);
            var listenerMapping = listener.ChannelMappings.Single(m => m.AvbClusterIndex == 100 + listenerCluster);
            Assert.Equal(talkerMapping.StreamChannel, listenerMapping.StreamChannel);
            var connection = listener.Connections.Single(c => c.ListenerStreamIndex == listenerMapping.StreamIndex);
            Assert.Equal((Talker, talkerMapping.StreamIndex), (connection.TalkerEntityId, connection.TalkerStreamIndex));
        }
        // Two talker clusters never share a stream channel.
        Assert.Equal(2, talker.ChannelMappings.Select(m => (m.StreamIndex, m.StreamChannel)).Distinct().Count());
    }

    /// <summary>
    /// A preview applies no configuration. It reports only the routes it could not place, here the
    /// single pair (4, 4).
    /// </summary>
    [Fact]
    public void PreviewConnectChannelBased_AppliesNothing_AndReportsClustersWithoutAFreeChannel()
    {
        _primary.Discover(Device(Talker));
        _primary.Discover(Device(Listener));

        // Two 2-channel talker streams carry four clusters; the fifth has no channel left.
        var preview = _controller.PreviewConnectChannelBased(Talker, [Listener],
            new Dictionary<uint, uint> { [0] = 0, [1] = 1, [2] = 2, [3] = 3, [4] = 4 });

        Assert.Empty(_automation.Applied);
        Assert.Equal(new[] { (4u, 4u) }, preview.NotPossibleToConect.Select(c => (c.TalkerClusterIndex, c.ListenerClusterIndex)));
    }

    /// <summary>
    /// Two controllers report operations on the same entity. The combined state stays Processing
    /// until both have finished. The changed event fires only on transitions, so four raised events
    /// give just Processing then Finished.
    /// </summary>
    [Fact]
    public void PendingOperations_AreProcessingFromTheFirstUntilTheLastOneFinishes()
    {
        var changes = new List<PendingOperationState>();
        _controller.PendingOperationStateChanged += (_, e) => changes.Add(e.Change.State);

        _primary.RaisePendingOperation(Listener, "load", PendingOperationState.Processing);
        _secondary.RaisePendingOperation(Listener, "rename", PendingOperationState.Processing);
        Assert.Equal(PendingOperationState.Processing, _controller.GetPendingOperationState(Listener));
        _primary.RaisePendingOperation(Listener, "load", PendingOperationState.Finished);
        Assert.Equal(PendingOperationState.Processing, _controller.GetPendingOperationState(Listener));
        _secondary.RaisePendingOperation(Listener, "rename", PendingOperationState.Finished);

        Assert.Equal(PendingOperationState.Finished, _controller.GetPendingOperationState(Listener));
        Assert.Equal(new[] { PendingOperationState.Processing, PendingOperationState.Finished }, changes);
    }

    /// <summary>
    /// After an entity's only operation finishes, a direct query still answers Finished, but the
    /// entity no longer appears among the tracked states.
    /// </summary>
    [Fact]
    public void PendingOperationsDataStore_AnEntityWhoseLastOperationFinished_IsNoLongerProcessing()
    {
        var store = new PendingOperationsDataStore("load");

        store.SetPendingOperationNotCompleted(new PendingOperationEvent(Listener, "load", PendingOperationState.Processing));
        store.SetPendingOperationNotCompleted(new PendingOperationEvent(Listener, "load", PendingOperationState.Finished));

        Assert.Equal(PendingOperationState.Finished, store.GetPendingOperationState(Listener));
        Assert.Empty(store.GetPendingOperationStates());
    }

    /// <summary>
    /// Once the entity's last operation finishes, the store raises a Finished change after the
    /// earlier Processing change.
    /// </summary>
    [Fact]
    public void PendingOperationsDataStore_TheEventForAnEntitysLastFinishedOperation_SaysFinished()
    {
        var store = new PendingOperationsDataStore("load");
        var changes = new List<PendingOperationState>();
        store.PendingOperationStateChanged += (_, e) => changes.Add(e.Change.State);

        store.SetPendingOperationNotCompleted(new PendingOperationEvent(Listener, "load", PendingOperationState.Processing));
        store.SetPendingOperationNotCompleted(new PendingOperationEvent(Listener, "load", PendingOperationState.Finished));

        Assert.Equal(new[] { PendingOperationState.Processing, PendingOperationState.Finished }, changes);
    }

    /// <summary>
    /// The fake connection store returns a Fast connection for GetConnection and null for every
    /// other call. A counters event with FramesRx changed and MediaLocked equal to MediaUnlocked (3
    /// and 3) must produce exactly one not-locked set log.
    /// </summary>
    [Fact]
    public void ListenerNotLocked_AConnectedFastStreamWithEqualLockedAndUnlockedCounts_IsReportedNotLocked()
    {
        var connections = Tests.Model.Fake<IAvdeccConnectionsDataStore>.Create();
        connections.Returns = (method, _) => method.Name == nameof(IAvdeccConnectionsDataStore.GetConnection)
            ? new AvdeccConnection(Listener, 0, Talker, 0, AvdeccConnectionType.Fast) : null;
        var counters = Tests.Model.Fake<IAvdeccCountersDataStore>.Create();
        var service = new ListenerNotLockedService(Tests.Model.Fake<IAvdeccEntitiesDataStore>.Create().Object, connections.Object, counters.Object);
        var logs = new List<MessageCenterLogWithStreamIndex>();
        service.MessageCenterLogChanged += (_, log) => logs.Add(log);

        counters.Raise("InputStreamCountersChanged", new InputStreamCountersChangedEventArgs(Listener, 0,
            new() { [StreamInputCountersType.FramesRx] = 100_000, [StreamInputCountersType.MediaLocked] = 3, [StreamInputCountersType.MediaUnlocked] = 3 },
            new HashSet<StreamInputCountersType> { StreamInputCountersType.FramesRx }));

        Assert.IsType<StreamInputNotLockedSetLog>(Assert.Single(logs));
    }

    [Fact]
    public void ListenerNotLocked_AStreamThatIsClearedAndLosesLockAgain_IsReportedAgain()
    {
        var fast = new AvdeccConnection(Listener, 0, Talker, 0, AvdeccConnectionType.Fast);
        var connections = Tests.Model.Fake<IAvdeccConnectionsDataStore>.Create();
        connections.Returns = (method, _) => method.Name == nameof(IAvdeccConnectionsDataStore.GetConnection) ? fast : null;
        var counters = Tests.Model.Fake<IAvdeccCountersDataStore>.Create();
        var service = new ListenerNotLockedService(Tests.Model.Fake<IAvdeccEntitiesDataStore>.Create().Object, connections.Object, counters.Object);
        // A concurrent queue is used because the test polls the log count while the service is
        // adding to it, and after the disconnect the logs are counted as they arrive rather than
        // read once at the end.
        var logs = new System.Collections.Concurrent.ConcurrentQueue<MessageCenterLogWithStreamIndex>();
        service.MessageCenterLogChanged += (_, log) => logs.Enqueue(log);
        void LoseLock() => counters.Raise("InputStreamCountersChanged", new InputStreamCountersChangedEventArgs(Listener, 0,
            new() { [StreamInputCountersType.FramesRx] = 100_000, [StreamInputCountersType.MediaLocked] = 3, [StreamInputCountersType.MediaUnlocked] = 3 },
            new HashSet<StreamInputCountersType> { StreamInputCountersType.FramesRx }));

        LoseLock();
        // Disconnecting the stream should clear the not-locked state, producing the cleared log
        // before the lock is lost again.
        connections.Raise<IAvdeccConnection>("AvdeccDisconnected", fast);
        // SpinUntil returns false after 5 seconds without throwing. A late cleared log then shows
        // up as a failure in the final assertion rather than here.
        SpinWait.SpinUntil(() => logs.Count == 2, TimeSpan.FromSeconds(5));
        LoseLock();

        Assert.Equal(new[] { typeof(StreamInputNotLockedSetLog), typeof(StreamInputNotLockedClearedLog), typeof(StreamInputNotLockedSetLog) },
            logs.Select(log => log.GetType()));
    }

    /// <summary>
    /// The interface is added first and only later updated with Enabled set, after the manager has
    /// been told to use it. The manager must go online then and report "eth0" exactly once.
    /// </summary>
    [Fact]
    public void OnlineStateManager_AChosenInterfaceThatComesUpLater_IsReportedOnceTheControllerIsOnlineOnIt()
    {
        var interfaces = new NetworkInterfacesDataStore(new DummyNetworkInterfaceDataStore());
        interfaces.add(new NetworkInterface("eth0", false, "00:11:22:33:44:55", NetworkInterface.InterfaceType.Ethernet, "eth0"));
        var manager = new ControllerOnlineStateManager(_primary, string.Empty, interfaces);
        var reported = new List<string>();
        manager.InterfaceIdChanged += (_, interfaceId) => reported.Add(interfaceId);

        manager.InterfaceId = "eth0";
        interfaces.update(new NetworkInterface("eth0", false, "00:11:22:33:44:55", NetworkInterface.InterfaceType.Ethernet, "eth0") { Enabled = true });

        Assert.True(manager.IsOnline);
        Assert.Equal(new[] { "eth0" }, reported);
    }
}
