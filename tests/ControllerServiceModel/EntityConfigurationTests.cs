/*
 * Checks the data a reset builds for an entity, and the listener configuration's disconnect and
 * mapping rules, all against hand-built fakes. The reset tests feed one fake entity into
 * GetResetPreloadEntityData, together with a FakeClusterStore sized to that entity's clusters.
 * They then read the preview and the listener and talker configurations that come back. The
 * remaining tests build a ListenerConfiguration directly and check how DisconnectChannels and
 * AddChannelMapping change its connections and mappings in place.
 */
using ControllerService.Datastore.Model;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using Xunit;
using static Tests.ControllerServiceModel.Formats;

namespace Tests.ControllerServiceModel;

/// <summary>
/// The reset configuration (reset, load onto present devices) and the listener configuration
/// rules that channel routing rests on.
/// </summary>
public class EntityConfigurationTests
{
    /// <summary>
    /// Input stream 0 offers only 2-channel formats and stream 1 only 8-channel ones, at 48 and 96
    /// kHz, while the output stream offers both widths at 96 kHz. Configuration 3 is the only one
    /// built with true, the clock domain lists an external source before an internal one, and the
    /// audio unit runs at 48000 while also supporting 96000. Each reset expectation below therefore
    /// differs from the entity's current state.
    /// </summary>
    static FakeEntity Entity(int inputClusters, bool dynamicOutputMapping = true) => new()
    {
        InputStreams = new List<IAvdeccStream> { new FakeStream(0, Aaf(5, 2), Aaf(7, 2)), new FakeStream(1, Aaf(5, 8), Aaf(7, 8)) },
        OutputStreams = new List<IAvdeccStream> { new FakeStream(0, Aaf(5, 2), Aaf(7, 2), Aaf(7, 8)) },
        InputAudioClusters = Enumerable.Range(0, inputClusters).Select(i => new AudioClusterStatic((uint)i, (ushort)(100 + i), 0, "in")).ToList(),
        OutputAudioClusters = Enumerable.Range(0, 4).Select(i => new AudioClusterStatic((uint)i, (ushort)(100 + i), 0, "out")).ToList(),
        DynamicOutputMappingSupported = dynamicOutputMapping,
        ClockDomains = new List<ClockDomain> { new(0, null!) { ClockSources = new() { new ExternalClockSource(0, "ext"), new InternalClockSource(1, "int") } } },
        AvbInterfaces = new() { [0] = new FakeAvbInterface(0xAABBCC) },
        Configurations = new() { [0] = new Configuration("c0", false), [3] = new Configuration("c3", true) },
        AudioUnits = new() { [0] = new AudioUnit(0, 48000, new List<uint> { 48000, 96000 }, false, false) },
    };

    [Fact]
    public void Reset_MapsChannelsToClustersInOrder_AndDisconnectsEveryInput()
    {
        var entity = Entity(inputClusters: 5);
        // The store matches the entity's five input and four output clusters, so every global
        // index asked for resolves to a cluster whose own index is 100 + global.
        var data = PreloadEntityDataFactory.GetResetPreloadEntityData(entity, new ResetPreloadEntityDataOptions(), new FakeClusterStore(5, 4), null!);

        // The preview moves to 96000 and to configuration 3, though the unit runs at 48000 and
        // configuration 0 comes first.
        Assert.Equal(96000u, data.Preview.CurrentSamplingRate);
        Assert.Equal((ushort)3, data.Preview.CurrentConfigurationIndex);
        var listener = data.EntityConfiguration.ListenerConfiguration!;
        Assert.All(listener.Connections, c => Assert.Equal(IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT, c.Status));
        Assert.Equal(new ushort[] { 0, 1 }, listener.Connections.Select(c => c.ListenerStreamIndex));
        // Stream 0 takes 2 channels, stream 1 the 3 clusters left of its 8 channels.
        Assert.Equal(new (ushort, ushort, ushort, ushort)[] { (0, 0, 0, 100), (0, 1, 1, 101), (1, 0, 2, 102), (1, 1, 3, 103), (1, 2, 4, 104) },
            listener.ChannelMappings.Select(m => (m.StreamIndex, m.StreamChannel, m.ClusterIndex, m.AvbClusterIndex)));
        // While disconnected, stream 1 falls back to its 96 kHz 8-channel format. Its name is
        // numbered from one (Stream 2) rather than taken from FakeStream's DefaultName of s1.
        Assert.Equal(Aaf(7, 8), listener.DisconnectedStreamFormats[1]);
        Assert.Equal("Stream 2", listener.StreamNames[1]);

        var talker = data.EntityConfiguration.TalkerConfiguration!;
        // The talker's only stream gets the 8-channel 96 kHz format rather than the 2-channel one
        // it also offers, and only the four output clusters of its eight channels are mapped.
        Assert.Equal(Aaf(7, 8), talker.StreamFormats[0]);
        Assert.Equal(4, talker.ChannelMappings.Count); // 8 channels, 4 output clusters
        Assert.Equal(2000000u, talker.PresentationTimes[0]);

        // The internal source is chosen though the external one is listed first. The system id
        // becomes DeviceSystemId.Default instead of the fake's own, and with ResetEntityName unset
        // the name stays null.
        Assert.IsType<InternalClockSource>(data.EntityConfiguration.ClockSource);
        Assert.Same(DeviceSystemId.Default, data.EntityConfiguration.DeviceSystemId);
        Assert.Null(data.EntityConfiguration.EntityName);
        // Names are keyed by the cluster's own index, so key 100 (global 0) gets Cluster 101.
        Assert.Equal("Cluster 101", data.EntityConfiguration.ClusterNames[100]);
    }

    [Fact]
    public void Reset_OfANameOrOfATalkerWithoutDynamicMapping()
    {
        // With no input clusters there is nothing to map stream channels onto. Without dynamic
        // output mapping the talker gets no mappings either, even though four output clusters
        // exist.
        var entity = Entity(inputClusters: 0, dynamicOutputMapping: false);
        var configuration = PreloadEntityDataFactory.GetResetPreloadEntityData(entity, new ResetPreloadEntityDataOptions { ResetEntityName = true }, new FakeClusterStore(0, 4), null!).EntityConfiguration;

        // ResetEntityName turns the null name of the first reset into an empty string.
        Assert.Equal(string.Empty, configuration.EntityName);
        Assert.Empty(configuration.ListenerConfiguration!.ChannelMappings);
        Assert.Empty(configuration.TalkerConfiguration!.ChannelMappings);
    }

    [Fact]
    public void DisconnectChannels_ReleasesAStreamAndItsRedundantPartner_OnlyWhenNoMappingIsLeft()
    {
        var entity = new FakeEntity
        {
            InputStreams = new List<IAvdeccStream> { new FakeStream(0) { RedundantStreamIndexes = new List<ushort> { 4 } }, new FakeStream(1), new FakeStream(4) },
        };
        // Listener streams 0 and 4 form a redundant pair, declared only on stream 0; stream 1
        // carries clusters 11 and 12 on its two channels.
        var configuration = new ListenerConfiguration(
            new List<IAvdeccConnection> { new AvdeccConnection(entity.EntityId, 0, 0x99, 0), new AvdeccConnection(entity.EntityId, 4, 0x99, 0), new AvdeccConnection(entity.EntityId, 1, 0x99, 1) },
            new List<ChannelMapping> { new(0, 0, 10, 10), new(1, 0, 11, 11), new(1, 1, 12, 12) });

        // Freeing clusters 10 and 11 empties stream 0, so it and its partner 4 are released;
        // stream 1 keeps cluster 12 and stays connected.
        var result = configuration.DisconnectChannels(new uint[] { 10, 11 }, entity);

        Assert.Equal(new ushort[] { 0, 4 }, result.RemovedConnections.Select(c => c.ListenerStreamIndex).OrderBy(i => i));
        Assert.Equal(new ushort[] { 12 }, configuration.ChannelMappings.Select(m => m.ClusterIndex));
        // Released connections are told apart by status, so they may remain in the list marked
        // DISCONNECT.
        var left = configuration.Connections.Where(c => c.Status != IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT);
        Assert.Equal(new ushort[] { 1 }, left.Select(c => c.ListenerStreamIndex));
    }

    [Fact]
    public void DisconnectChannels_OfARedundantStream_ReleasesItsPrimaryOnce()
    {
        var entity = new FakeEntity
        {
            InputStreams = new List<IAvdeccStream> { new FakeStream(0) { RedundantStreamIndexes = new List<ushort> { 4 } }, new FakeStream(4) },
        };
        // The only mapping sits on secondary stream 4, and stream 4 lists no partner, so the
        // primary can only be found from stream 0's side.
        var configuration = new ListenerConfiguration(
            new List<IAvdeccConnection> { new AvdeccConnection(entity.EntityId, 0, 0x99, 0), new AvdeccConnection(entity.EntityId, 4, 0x99, 0) },
            new List<ChannelMapping> { new(4, 0, 10, 10) });

        var result = configuration.DisconnectChannels(new uint[] { 10 }, entity);

        // Each stream of the pair appears once in RemovedConnections, although both are reached,
        // one through the mapping and one through the redundancy link.
        Assert.Equal(new ushort[] { 0, 4 }, result.RemovedConnections.Select(c => c.ListenerStreamIndex).OrderBy(i => i));
        Assert.All(configuration.Connections, c => Assert.Equal(IAvdeccConnection.AvdeccConnectionStatus.DISCONNECT, c.Status));
    }

    [Fact]
    public void AddChannelMapping_ReplacesTheMappingOfTheSameCluster()
    {
        var configuration = new ListenerConfiguration(new List<IAvdeccConnection>(), new List<ChannelMapping> { new(0, 0, 10, 10) });

        // A cluster is fed from one stream channel only, so the new mapping replaces the old one
        // and hands it back through removed.
        configuration.AddChannelMapping(new ChannelMapping(1, 3, 10, 10), out var removed);

        Assert.Equal((ushort)0, removed.StreamIndex);
        Assert.Equal((ushort)1, Assert.Single(configuration.ChannelMappings).StreamIndex);
    }
}
