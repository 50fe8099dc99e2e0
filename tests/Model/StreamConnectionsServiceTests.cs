/*
 * Feeds connection events through a faked adapter into a StreamConnectionsService and checks the
 * connections it keeps and the change events it raises. It also checks the online subset, whose
 * listener and talker are both found through the faked online-devices service, and the unbinding
 * of audio connections sent to the faked controller. Later events for the same listener and talker
 * streams change the kept connection rather than add another.
 */
using Communication.Dto.StreamConnection;
using Communication.Interfaces.StreamConnections;
using Model;
using Model.Analytics;
using Model.Controller;
using Model.StreamConnections;
using Xunit;

namespace Tests.Model;

/// <summary>
/// The stream connections the overview and routing tabs show, from the controller's connection
/// events, and the online subset whose two ends are both present.
/// </summary>
public class StreamConnectionsServiceTests
{
    private readonly Fake<IStreamConnectionsAdapter> _adapter = Fake<IStreamConnectionsAdapter>.Create();
    private readonly Fake<IFilteredDevicesService> _onlineDevices = Fake<IFilteredDevicesService>.Create();
    private readonly Fake<IControllerService> _controller = Fake<IControllerService>.Create();
    private readonly Dictionary<EntityId, IDevice> _devices = new();
    private readonly StreamConnectionsService _service;

    public StreamConnectionsServiceTests()
    {
        // GetDevice answers from _devices; a device absent there counts as not online.
        _onlineDevices.Returns = (method, args) => method.Name == nameof(IFilteredDevicesService.GetDevice)
            ? _devices.GetValueOrDefault((EntityId)args[0]!)
            : null;
        _service = new StreamConnectionsService(_adapter.Object, _onlineDevices.Object, _controller.Object, new LogAnalyticsService());
        _service.Start();
    }

    /// <summary>
    /// The DTO is built as listener, listener stream, talker, talker stream and type, which is
    /// audio unless given.
    /// </summary>
    private void Receive(ulong listener, ushort listenerStream, ulong talker, ushort talkerStream, StreamConnectionEventType type,
        StreamConnectionTypeDto connectionType = StreamConnectionTypeDto.Audio) =>
        _adapter.Raise("EventReceived", new StreamConnectionReceivedEventArgs(
            new StreamConnectionDto(listener, listenerStream, talker, talkerStream, connectionType), type));

    [Fact]
    public void ConnectionIsAddedUpdatedAndRemoved()
    {
        var updates = new List<StreamConnectionUpdatedType>();
        _service.StreamConnectionUpdated += (_, e) => updates.Add(e.UpdatedPropertyType);

        // Listener 0x1 stream 0 is fed by talker 0x2 stream 1.
        Receive(0x1, 0, 0x2, 1, StreamConnectionEventType.Connected);
        var connection = Assert.Single(_service.GetAvailableConnections());
        Assert.True(connection.IsConnected);
        Assert.Equal(new EntityId(0x2), connection.TalkerEntityId);

        // A later status of the same connection updates its state instead of adding it again.
        Receive(0x1, 0, 0x2, 1, StreamConnectionEventType.TalkerOffline);
        connection = Assert.Single(_service.GetAvailableConnections());
        Assert.Equal(StreamConnectionErrorType.TalkerOffline, connection.Error);
        Assert.False(connection.IsConnected);

        // Disconnected removes the connection instead of recording a state.
        Receive(0x1, 0, 0x2, 1, StreamConnectionEventType.Disconnected);
        Assert.Empty(_service.GetAvailableConnections());
        // One event of each kind, in order: added, state updated, removed.
        Assert.Equal(new[] { StreamConnectionUpdatedType.Added, StreamConnectionUpdatedType.StateUpdated, StreamConnectionUpdatedType.Removed }, updates);
    }

    [Fact]
    public void ConnectionIsOnlineOnlyWhileBothDevicesArePresent()
    {
        var talker = Entities.Device(Entities.Online(0x2));
        var listener = Entities.Device(Entities.Online(0x1));
        _devices[talker.EntityId] = talker;

        Receive(0x1, 0, 0x2, 0, StreamConnectionEventType.Connected);
        // The listener is not in _devices yet, so the known connection is not online.
        Assert.Empty(_service.GetOnlineStreamConnections());

        // The listener comes online later: the known connection becomes online.
        _devices[listener.EntityId] = listener;
        // After the collection change, the kept connection resolves to the listener now present.
        _onlineDevices.Raise("DeviceCollectionChanged", new DeviceCollectionChangedEventArgs(null, _devices.Values.ToList(), new[] { listener }, Array.Empty<IDevice>()));
        var online = Assert.Single(_service.GetOnlineStreamConnections());
        Assert.Same(listener, online.Listener);
        // The talker side is the very output stream 0 object the talker device returns.
        Assert.Same(talker.GetOutputStream(0), online.TalkerStream);

        _devices.Remove(talker.EntityId);
        _onlineDevices.Raise("DeviceCollectionChanged", new DeviceCollectionChangedEventArgs(null, _devices.Values.ToList(), Array.Empty<IDevice>(), new[] { talker }));
        Assert.Empty(_service.GetOnlineStreamConnections());
        // Losing the talker takes the connection out of the online set but not out of the known
        // ones.
        Assert.Single(_service.GetAvailableConnections());
    }

    [Fact]
    public async Task UnbindAllAudioConnectionsUnbindsTheAudioListenersOnly()
    {
        Receive(0x1, 0, 0x2, 0, StreamConnectionEventType.Connected);
        Receive(0x3, 2, 0x2, 1, StreamConnectionEventType.Connected);
        // The third connection is CRF, not audio, so unbinding must leave it.
        Receive(0x4, 5, 0x2, 7, StreamConnectionEventType.Connected, StreamConnectionTypeDto.CRF);

        Assert.True(_service.HasAnyAudioConnection());
        // True because listener 0x3 stream 2 is fed by talker 0x2 stream 1; the other stream ids
        // given have no connection.
        Assert.True(_service.HasAnyConnection(new EntityId(0x2), new List<int> { 1 }, new EntityId(0x3), new List<int> { 0, 2 }));
        await _service.UnbindAllAudioConnections();

        // All audio listener streams go in one UnbindStreams call.
        var listeners = (IEnumerable<ListenerStreamId>)Assert.Single(_controller.CallsTo(nameof(IControllerService.UnbindStreams)))[0]!;
        // Sorted by entity id before comparing, so the order of the call's list does not matter.
        Assert.Equal(new[] { new ListenerStreamId(new EntityId(0x1), 0), new ListenerStreamId(new EntityId(0x3), 2) },
            listeners.OrderBy(l => l.EntityId.Value));
    }
}
