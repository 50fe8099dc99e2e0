/*
 * Runs the offline controller end to end. The constructor builds a ControllerManager with its
 * configuration objects, creates an offline controller, and loads one stagebox and one amplifier
 * from entity-model files. Each test then drives commands through the Controller property and
 * checks the result in the entities themselves or in the offline controller's connection and
 * channel-mapping data stores. xUnit creates a new instance for every test, so each test starts
 * with freshly loaded entities, and Dispose stops the manager afterwards.
 */
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.MessageCenter;
using DrasaZa;
using Xunit;

namespace Tests.ControllerService;

/// <summary>
/// The redundant controller of an offline controller as the program builds it (controller
/// manager, DrasaZa's controller and automation layer over the AVDECC stand-in), on virtual
/// entities built from the shipped entity models: rename, sampling rate, bind and unbind
/// a listener, channel-based routing.
/// </summary>
public sealed class OfflineControllerTests : IDisposable
{
    private readonly ControllerManager _manager;
    private readonly IControllerAgregator _offline;
    private readonly IAvdeccEntity _stagebox;
    private readonly IAvdeccEntity _amplifier;

    public OfflineControllerTests()
    {
        // Feature flags are off. The same instance goes to the entities controller factory and to
        // the manager.
        var featureFlags = new FeatureFlagsService(false);
        _manager = new ControllerManager(new ControllerServiceConfig(new LaNetworkInterfacesProvider(), new LaAvdeccEntitiesControllerFactory(featureFlags), new SettingsManager()), featureFlags);
        // All later calls go through this offline controller's redundant controller.
        _offline = _manager.CreateOfflineController();
        // Loads one entity from the model with base name "Stagebox", configuration index 0 and
        // start index 1. The lookups below expect the resulting entity to be named "Stagebox 1".
        Controller.LoadEntityFromEntityModelFile(EntityModel("VirtualStagebox8x8.json"), 1, "Stagebox", 0, 1);
        Controller.LoadEntityFromEntityModelFile(EntityModel("VirtualAmplifier4.json"), 1, "Amplifier", 0, 1);
        // Single throws when a load produced no entity with the expected name, or more than one,
        // so a failed load fails in the constructor before any test body runs.
        _stagebox = Controller.GetDiscoveredAvdeccEntities().Single(e => e.Name == "Stagebox 1");
        _amplifier = Controller.GetDiscoveredAvdeccEntities().Single(e => e.Name == "Amplifier 1");
    }

    /// <summary>
    /// Runs after every test and stops the manager built for it.
    /// </summary>
    public void Dispose() => _manager.Stop();

    private IRedundantAvdeccEntitiesController Controller => _offline.RedundantAvdeccEntitiesController;

    private static string EntityModel(string fileName)
    {
        // Starts at the folder holding the test binaries and walks up until a folder contains
        // Avb.slnx, then points into its TelbeVo/EntityModels folder.
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        // If no ancestor folder holds the file, the loop ends with null and the path step below
        // throws.
        while (directory != null && !File.Exists(Path.Combine(directory.FullName, "Avb.slnx")))
            directory = directory.Parent;
        return Path.Combine(directory!.FullName, "TelbeVo", "EntityModels", fileName);
    }

    /// <summary>
    /// Picks the first stream that StreamFormatHelper does not classify as CRF, so clock-reference
    /// streams are never bound. First throws if every stream is CRF.
    /// </summary>
    private static IAvdeccStream AudioStream(ICollection<IAvdeccStream> streams) => streams.First(stream => !StreamFormatHelper.IsCRFStream(stream));

    [Fact]
    public void Rename_ReachesTheEntity()
    {
        var updated = new List<ulong>();
        // Collects the IDs of updated entities so the test can check that the rename raised
        // EntityUpdated for the amplifier.
        Controller.EntityUpdated += (_, e) => updated.Add(e.Entity.EntityId);

        Controller.SetName(_amplifier.EntityId, "Front fill");

        Assert.Equal("Front fill", Controller.GetEntity(_amplifier.EntityId)!.Name);
        Assert.Contains(_amplifier.EntityId, updated);
    }

    /// <summary>
    /// A grandmaster warning is resolved by the next update without it, and only once.
    /// </summary>
    [Fact]
    public void GrandmasterWarning_IsClearedOnce()
    {
        var logs = new List<MessageCenterLog>();
        // Captures every log the offline message center emits during the test.
        _offline.MessageCenter.NewLogEntry += (_, log) => logs.Add(log);

        // The flag is set before a rename so that the update the rename triggers carries the
        // warning. The later renames then produce updates without it.
        _amplifier.HasRedundancyWarning = true;
        Controller.SetName(_amplifier.EntityId, "Warned");
        _amplifier.HasRedundancyWarning = false;
        Controller.SetName(_amplifier.EntityId, "Resolved");
        // A second update without the warning must not add a second cleared log; Assert.Single
        // below checks this.
        Controller.SetName(_amplifier.EntityId, "Again");

        var warning = logs.OfType<RedundancySameGptpGrandleaderLog>().First();
        var cleared = Assert.Single(logs.OfType<RedundancySameGptpGrandleaderClearedLog>());
        // The cleared log must name the warning's message ID.
        Assert.Contains(warning.MessageId, cleared.ClearedMessageIds);
    }

    [Fact]
    public void SamplingRate_IsSetOnEveryAudioUnit()
    {
        // Only the stagebox is listed, and every one of its audio units must end at 96000.
        Controller.SetSamplingRate(96000, [_stagebox.EntityId]);

        Assert.All(Controller.GetEntity(_stagebox.EntityId)!.AudioUnits.Values, unit => Assert.Equal(96000u, unit.CurrentFrequency));
    }

    [Fact]
    public void BindThenUnbind_ConnectsAndDisconnectsTheListenerStream()
    {
        var talkerStream = AudioStream(_stagebox.OutputStreams);
        var listenerStream = AudioStream(_amplifier.InputStreams);

        // Binds the amplifier's first non-CRF input to the stagebox's first non-CRF output.
        Controller.Bind([new AvdeccConnection(_amplifier.EntityId, listenerStream.Index, _stagebox.EntityId, talkerStream.Index, AvdeccConnectionType.Audio)]);

        // The connection is read back from the offline controller's data store, not from the
        // entity.
        var connection = _offline.AvdeccConnectionsDataStore.GetConnection(_amplifier.EntityId, listenerStream.Index);
        Assert.NotNull(connection);
        Assert.Equal((_stagebox.EntityId, talkerStream.Index), (connection.TalkerEntityId, connection.TalkerStreamIndex));

        Controller.UnbindListener(_amplifier.EntityId, listenerStream.Index);

        // After the unbind, the store must hold no connection for that listener stream.
        Assert.Null(_offline.AvdeccConnectionsDataStore.GetConnection(_amplifier.EntityId, listenerStream.Index));
    }

    [Fact]
    public void ChannelBasedConnection_MapsTheTalkerClusterThroughAConnectedStream()
    {
        // The route map is keyed by listener cluster, with the talker cluster as value: amplifier
        // cluster 1 receives stagebox cluster 2.
        Controller.ConnectChannelBased(_stagebox.EntityId, [_amplifier.EntityId], new Dictionary<uint, uint> { [1] = 2 });

        // The route map uses GlobalIndex, while the mappings refer to AvbIndex, so these lookups
        // translate one into the other.
        var talkerCluster = _stagebox.OutputAudioClusters.Single(cluster => cluster.GlobalIndex == 2).AvbIndex;
        var listenerCluster = _amplifier.InputAudioClusters.Single(cluster => cluster.GlobalIndex == 1).AvbIndex;
        var talkerMapping = Assert.Single(_offline.ChannelMappingsDataStore.GetOutputMappingsForEntity(_stagebox.EntityId), mapping => mapping.AvbClusterIndex == talkerCluster);
        var listenerMapping = Assert.Single(_offline.ChannelMappingsDataStore.GetInputMappingsForEntity(_amplifier.EntityId), mapping => mapping.AvbClusterIndex == listenerCluster);
        // Both ends must use the same channel within their streams. The listener stream that
        // carries the channel must also be connected to the talker stream that carries the
        // cluster.
        Assert.Equal(talkerMapping.StreamChannel, listenerMapping.StreamChannel);
        var connection = _offline.AvdeccConnectionsDataStore.GetConnection(_amplifier.EntityId, listenerMapping.StreamIndex);
        Assert.NotNull(connection);
        Assert.Equal((_stagebox.EntityId, talkerMapping.StreamIndex), (connection.TalkerEntityId, connection.TalkerStreamIndex));
    }
}
