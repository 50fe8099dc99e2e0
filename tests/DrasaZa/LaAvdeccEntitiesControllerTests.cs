/*
 * Drives LaAvdeccEntitiesController end to end with virtual entities. One controller builds two
 * stageboxes and an amplifier from the entity-model files and exports them to a network-state
 * file. A fresh controller loads that file and is then renamed, reconfigured, clocked, identified
 * and unloaded through its public calls. Each test checks the outcome through GetEntity or a data
 * store and through the events raised, with handlers attached before the action so none is missed.
 * Connection and mapping changes go through an automation layer from
 * LaAvdeccEntitiesControllerFactory, which needs the controller added first.
 */
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using DrasaZa;
using Xunit;

namespace Tests.DrasaZa;

/// <summary>
/// The controller of virtual entities as the controller service drives it: entities built from
/// the shipped entity models, saved to a network-state file, loaded back as virtual entities.
/// </summary>
public sealed class LaAvdeccEntitiesControllerTests : IDisposable
{
    /// <summary>
    /// Each test gets its own temporary directory, so files saved by different tests never collide.
    /// </summary>
    private readonly string _directory = Directory.CreateTempSubdirectory("drasaza").FullName;
    /// <summary>
    /// Every controller created is recorded here so Dispose can release it even when an assertion
    /// fails.
    /// </summary>
    private readonly List<LaAvdeccEntitiesController> _controllers = new();

    public void Dispose()
    {
        // Controllers are disposed first; then the directory and every file saved in it are
        // deleted.
        foreach (var controller in _controllers)
            controller.Dispose();
        Directory.Delete(_directory, true);
    }

    private static string EntityModel(string fileName)
    {
        // Walks up from the test binaries' directory until one holds Avb.slnx, then resolves the
        // file under TelbeVo/EntityModels there, so the shipped models are used wherever the tests
        // are built.
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        while (directory != null && !File.Exists(Path.Combine(directory.FullName, "Avb.slnx")))
            directory = directory.Parent;
        return Path.Combine(directory!.FullName, "TelbeVo", "EntityModels", fileName);
    }

    private LaAvdeccEntitiesController CreateOnlineController()
    {
        // One feature-flag service, constructed with false, is shared by the offline controller
        // and the entities controller.
        var featureFlags = new FeatureFlagsService(false);
        var controller = new LaAvdeccEntitiesController(new LaOfflineController(1, new VirtualControllerInterfaceDelegate(), featureFlags), ControllerInterface.Offline, featureFlags);
        _controllers.Add(controller);
        // Every test calls into the controller only after it has been switched online here.
        controller.SetOnline("offline");
        return controller;
    }

    /// <summary>Two stageboxes and an amplifier, saved to a network-state file.</summary>
    private string SaveNetworkState()
    {
        var source = CreateOnlineController();
        // A count of 2 with the name Stagebox yields entities named Stagebox 1 and Stagebox 2, as
        // the tests below expect.
        source.LoadEntityFromEntityModelFile(EntityModel("VirtualStagebox8x8.json"), 2, "Stagebox", 0, 1);
        source.LoadEntityFromEntityModelFile(EntityModel("VirtualAmplifier4.json"), 1, "Amplifier", 0, 1);
        var path = Path.Combine(_directory, "network.json");
        // Export reports success as a bool. A separate controller writes the file, so each test
        // loads it into a fresh one.
        Assert.True(source.ExportFullNetworkState(path, false));
        return path;
    }

    [Fact]
    public void LoadingANetworkStateFileBringsItsEntitiesToTheDataStores()
    {
        var path = SaveNetworkState();
        var controller = CreateOnlineController();
        var discovered = new List<IAvdeccEntity>();
        // The handler is attached before loading so every entity announced during
        // LoadVirtualEntities is collected.
        controller.EntityDiscovered += (_, entity) => discovered.Add(entity);

        var result = controller.LoadVirtualEntities(path, false);

        Assert.Equal(AnsFileReadError.NoError, result.AnsFileReadError);
        // Names are sorted because the order of discovery is not asserted.
        Assert.Equal(new[] { "Amplifier 1", "Stagebox 1", "Stagebox 2" }, discovered.Select(e => e.Name).Order());
        Assert.Equal(3, controller.GetDiscoveredAvdeccEntities().Count);
        var stagebox = discovered.First(e => e.Name == "Stagebox 1");
        Assert.True(stagebox.IsVirtual);
        Assert.True(stagebox.IsTalker && stagebox.IsListener);
        Assert.Equal(2, stagebox.InputStreams.Count);
        Assert.Equal(8, stagebox.OutputAudioClusters.Count);
        // The stagebox model's eight output clusters also reach the controller's cluster store
        // under its entity id.
        Assert.Equal(8, controller.AudioClusterDataStore.GetOutputAudioClusterNames(stagebox.EntityId).Count);
    }

    [Fact]
    public void LoadingAFileThatIsNoNetworkStateReportsTheParseError()
    {
        var path = Path.Combine(_directory, "broken.json");
        // Text that is not JSON must yield ParseError and leave no entity discovered.
        File.WriteAllText(path, "{ not json");
        var controller = CreateOnlineController();

        var result = controller.LoadVirtualEntities(path, false);

        Assert.Equal(AnsFileReadError.ParseError, result.AnsFileReadError);
        Assert.Empty(controller.GetDiscoveredAvdeccEntities());
    }

    [Fact]
    public void RenamingAnEntityUpdatesTheStoredEntity()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Amplifier 1");
        var updated = new List<IAvdeccEntity>();
        controller.EntityUpdated += (_, e) => updated.Add(e.Entity);

        // The new name must show both in the stored entity and in an EntityUpdated event for that
        // entity.
        controller.SetName(entity.EntityId, "Front fill");

        Assert.Equal("Front fill", controller.GetEntity(entity.EntityId)!.Name);
        Assert.Contains(updated, e => e.EntityId == entity.EntityId);
    }

    [Fact]
    public void RenamingAStreamReachesTheStreamInfoProvider()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Stagebox 1");
        var names = new List<StreamNameChangedEvent>();
        controller.StreamInfoProvider.InputStreamNameChanged += (_, e) => names.Add(e);

        controller.SetInputStreamName(entity.EntityId, 0, "Stage left");

        Assert.Single(names);
        // After the change the stream's DefaultName carries the new name, and exactly one
        // name-changed event has been raised.
        Assert.Equal("Stage left", controller.GetEntity(entity.EntityId)!.InputStreams.Single(s => s.Index == 0).DefaultName);
    }

    [Fact]
    public void ExportedEntitiesLoadBackWithTheirChanges()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Stagebox 2");
        controller.SetName(entity.EntityId, "Monitor desk");
        var path = Path.Combine(_directory, "changed.json");
        // The rename is exported and read by a new controller, where the same entity id still
        // finds the entity, so ids survive the round trip.
        Assert.True(controller.ExportFullNetworkState(path, false));

        var reloaded = CreateOnlineController();
        reloaded.LoadVirtualEntities(path, false);

        Assert.Equal("Monitor desk", reloaded.GetEntity(entity.EntityId)!.Name);
        Assert.Equal(3, reloaded.GetDiscoveredAvdeccEntities().Count);
    }

    [Fact]
    public void AListenerStreamIsConnectedAndDisconnectedThroughItsEntityConfiguration()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        // Entity configurations are applied through an automation layer, which must have the
        // controller added before it can reach the listener.
        using var automation = new LaAvdeccEntitiesControllerFactory(new FeatureFlagsService(false)).CreateAutomationLayer();
        automation.AddController(controller);
        var talker = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Stagebox 1");
        var listener = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Amplifier 1");
        var connected = new List<ConnectedEvent>();
        var disconnected = new List<DisconnectedEvent>();
        controller.ConnectionProvider.InputStreamConnected += (_, e) => connected.Add(e);
        controller.ConnectionProvider.InputStreamDisconnected += (_, e) => disconnected.Add(e);
        var statuses = new List<EntityConfigurationStatusChanged>();
        automation.EntityConfigurationStatusChanged += (_, e) => statuses.Add(e);

        // Binds listener stream 0 of the amplifier to talker stream 0 of the stagebox, with no
        // channel mappings.
        var listenerConfiguration = new ListenerConfiguration(
            new List<IAvdeccConnection> { new AvdeccConnection(listener.EntityId, 0, talker.EntityId, 0) },
            new List<ChannelMapping>());
        automation.SetEntityConfiguration(listener.EntityId, new EntityConfiguration(listenerConfiguration, null));

        // The connection is checked as soon as SetEntityConfiguration returns: exactly one
        // connected event, and an Applied status for the listener.
        var connection = Assert.Single(connected);
        Assert.Equal((listener.EntityId, (ushort)0, talker.EntityId, (ushort)0),
            (connection.ListenerEntityId, connection.ListenerStreamIndex, connection.TalkerEntityId, connection.TalkerStreamIndex));
        Assert.Contains(statuses, e => e.EntityId == listener.EntityId && e.status == EntityConfigurationStatus.Applied);

        // The same configuration object is marked to unbind stream 0 and applied again, which must
        // raise a disconnect for that stream.
        listenerConfiguration.MarkToUnbind(listener.EntityId, 0);
        automation.SetEntityConfiguration(listener.EntityId, new EntityConfiguration(listenerConfiguration, null));

        Assert.Contains(disconnected, e => e.ListenerEntityId == listener.EntityId && e.ListenerStreamIndex == 0);
    }

    [Fact]
    public void TheSamplingRateChangesOnlyToARateTheAudioUnitSupports()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Stagebox 1");
        var before = entity.AudioUnits[0].CurrentFrequency;

        // 44100 is expected to be unsupported, so the frequency stays as it was.
        controller.SetAudioUnitSamplingRate(entity.EntityId, 0, 44100);
        Assert.Equal(before, controller.GetEntity(entity.EntityId)!.AudioUnits[0].CurrentFrequency);

        // Whichever of 48000 and 96000 differs from the current rate is requested, and the
        // frequency must then differ from its earlier value.
        controller.SetAudioUnitSamplingRate(entity.EntityId, 0, before == 96000 ? 48000u : 96000u);
        Assert.NotEqual(before, controller.GetEntity(entity.EntityId)!.AudioUnits[0].CurrentFrequency);
    }

    [Fact]
    public void SelectingAClockSourceUpdatesTheClockDomain()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Stagebox 1");
        var clockDomain = entity.ClockDomains.Single();
        // Any source other than the selected one is picked, so the change can be seen whatever the
        // model's default.
        var other = clockDomain.ClockSources.First(source => source != clockDomain.SelectedClockSource);

        controller.SetClockSource(entity.EntityId, clockDomain.Index, other.Index);

        Assert.Equal(other.Index, controller.GetEntity(entity.EntityId)!.ClockDomains.Single().SelectedClockSource!.Index);
    }

    [Fact]
    public void ChannelMappingsOfAnEntityConfigurationReachTheMappingStore()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        using var automation = new LaAvdeccEntitiesControllerFactory(new FeatureFlagsService(false)).CreateAutomationLayer();
        automation.AddController(controller);
        var listener = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Amplifier 1");

        // Maps stream channels 5 and 6 to clusters 2 and 3 without any connections, so only the
        // mapping store is affected.
        automation.SetEntityConfiguration(listener.EntityId, new EntityConfiguration(new ListenerConfiguration(
            new List<IAvdeccConnection>(), new List<ChannelMapping> { new(0, 5, 2, 2), new(0, 6, 3, 3) }), null));

        var mappings = controller.ChannelMappingsDataStore.GetInputMappingsForEntity(listener.EntityId);
        // Stored mappings are compared as sorted (stream channel, AVB cluster index) pairs, since
        // store order is not asserted.
        Assert.Equal(new[] { (5, 2), (6, 3) }, mappings.Select(m => ((int)m.StreamChannel, (int)m.AvbClusterIndex)).Order());
    }

    [Fact]
    public void PreloadingANetworkStateFileShowsItsEntitiesAndTheirConnections()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        using var automation = new LaAvdeccEntitiesControllerFactory(new FeatureFlagsService(false)).CreateAutomationLayer();
        automation.AddController(controller);
        var talker = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Stagebox 1");
        var listener = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Amplifier 1");
        // A connection is set up before exporting so the saved file records the talker bound to
        // the amplifier.
        automation.SetEntityConfiguration(listener.EntityId, new EntityConfiguration(new ListenerConfiguration(
            new List<IAvdeccConnection> { new AvdeccConnection(listener.EntityId, 0, talker.EntityId, 0) }, new List<ChannelMapping>()), null));
        var path = Path.Combine(_directory, "saved.json");
        controller.ExportFullNetworkState(path, false);

        // Preloading reads the saved file through the automation layer and returns a preview per
        // entity, keyed by entity id.
        var result = automation.PreloadEntities(path);

        Assert.Equal(AnsFileReadError.NoError, result.Error);
        Assert.Equal(3, result.PreloadedEntities.Count);
        var preview = result.PreloadedEntities[listener.EntityId].Preview;
        Assert.Equal("Amplifier 1", preview.Name);
        Assert.Contains(talker.EntityId, preview.BoundTalkers);
        // The first connection in the preview names the talker entity.
        Assert.Equal(talker.EntityId, preview.Connections[0].EntityId);
    }

    [Fact]
    public void IdentifyingAVirtualEntityShowsItIdentifyingForTheDuration()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Amplifier 1");
        var identifying = new List<bool>();
        controller.EntityUpdated += (_, e) => identifying.Add(e.Entity.IsIdentifying);

        // Identify is called with 50; IsIdentifying must be true at once and must return to false
        // within the five-second wait.
        controller.Identify(entity.EntityId, 50);

        Assert.True(controller.GetEntity(entity.EntityId)!.IsIdentifying);
        SpinWait.SpinUntil(() => !controller.GetEntity(entity.EntityId)!.IsIdentifying, TimeSpan.FromSeconds(5));
        Assert.False(controller.GetEntity(entity.EntityId)!.IsIdentifying);
        // Distinct keeps first-seen order, so the updates went from identifying to not
        // identifying, possibly with repeats.
        Assert.Equal(new[] { true, false }, identifying.Distinct());
    }

    [Fact]
    public void RenamingAnAudioClusterReachesTheClusterStore()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Stagebox 1");
        var renamed = new List<AudioChannelNameChangedEvent>();
        controller.AudioClusterDataStore.OutputAudioChannelNameChanged += (_, e) => renamed.Add(e);

        // Cluster 2 is renamed by its global index, the same index used to read it back from the
        // store; exactly one rename event must follow.
        controller.SetOutputAudioClusterName(entity.EntityId, 2, "Kick");

        Assert.Equal("Kick", controller.AudioClusterDataStore.GetOutputAudioClusterByGlobalIndex(entity.EntityId, 2).Name);
        Assert.Single(renamed);
    }

    [Fact]
    public void UnloadingAVirtualEntityTakesItOffline()
    {
        var controller = CreateOnlineController();
        controller.LoadVirtualEntities(SaveNetworkState(), false);
        var entity = controller.GetDiscoveredAvdeccEntities().First(e => e.Name == "Amplifier 1");
        var offline = new List<EntityOfflineEventArgs>();
        controller.EntityOffline += (_, e) => offline.Add(e);

        // Unloading removes the entity, so GetEntity returns null and EntityOffline is raised for
        // its id.
        controller.UnloadVirtualEntity(entity.EntityId);

        Assert.Null(controller.GetEntity(entity.EntityId));
        Assert.Contains(offline, e => e.EntityId == entity.EntityId);
    }
}
