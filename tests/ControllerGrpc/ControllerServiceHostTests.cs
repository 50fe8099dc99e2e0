/*
 * Starts the controller service's RootServiceContainer, either from an argument list on
 * RootServiceContainer.DEFAULT_PORT or on a free localhost port, and drives it through generated
 * gRPC clients and the GrpcAdapters wrappers. Several tests ask the main server for an offline
 * endpoint, then talk to that second server on the returned port: they load shipped virtual entity
 * models and wait for the events the adapters raise. Each wait is bounded by a timeout or a
 * TaskCompletionSource, so a missing event fails the test instead of hanging it. One theory hosts
 * a single internal service on a test server with a fake data store.
 */
using System.Net;
using System.Net.Sockets;
using ElleLio.GRPC;
using Grpc.Core;
using Grpc.Net.Client;
using GrpcAdapters;
using Communication.Dto.Controller;
using Communication.Interfaces.MessageCenter;
using Communication.Dto.StreamConnection;
using Communication.Interfaces.StreamConnections;
using MilanManager;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Tests.ControllerGrpc;

/// <summary>
/// The controller service as the program starts it: RootServiceContainer on localhost, its gRPC
/// server answering the generated clients, and the offline endpoints it opens on request.
/// </summary>
[Collection(ControllerServicePortCollection.Name)]
public class ControllerServiceHostTests
{
    /// <summary>
    /// Tests that do not need the default port bind the container to this port on localhost.
    /// </summary>
    private static int FreePort() => Tests.Jobs.ProgramChain.FreePort();

    /// <summary>
    /// Unencrypted http to localhost; every caller disposes the channel with using.
    /// </summary>
    private static GrpcChannel Channel(int port) => GrpcChannel.ForAddress($"http://localhost:{port}");

    /// <summary>
    /// One of the entity models that the program ships beside itself.
    /// </summary>
    private static byte[] ShippedEntityModel(string name)
    {
        // Starts at the test output directory and climbs one parent at a time until an ancestor
        // holds TelbeVo/EntityModels.
        var directory = new DirectoryInfo(AppContext.BaseDirectory);
        // If no ancestor has the folder, Parent eventually becomes null and the FullName access
        // here throws.
        while (!Directory.Exists(Path.Combine(directory!.FullName, "TelbeVo", "EntityModels")))
            directory = directory.Parent;
        return File.ReadAllBytes(Path.Combine(directory.FullName, "TelbeVo", "EntityModels", name));
    }

    [Fact]
    public async Task StartServices_ServesTheControllerOnTheDefaultPort_AndDisposeStopsIt()
    {
        // Declared before the try, so the port handle is disposed at the end of the method, after
        // the finally block has disposed the container.
        using var defaultPort = await Tests.Jobs.ProgramChain.TakeDefaultPort();
        var container = new RootServiceContainer();
        try
        {
            // An empty argument list starts the container on DEFAULT_PORT, the port the channel
            // below connects to.
            await container.StartServices([]);
            using var channel = Channel(RootServiceContainer.DEFAULT_PORT);
            var client = new SystemIdService.SystemIdServiceClient(channel);
            var response = await client.AddNewSystemIdAsync(new AddNewSystemIdRequest { Name = "Stage" });
            Assert.Equal("Stage", response.CreatedSystemId.Name);

            // Starting an already started container again must throw InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => container.StartServices([]));

            // An observer still open must not hold the shutdown back.
            using var observer = client.ObserveSystemIds(new ObserveSystemIdsRequest());
            // Reading one message proves the observation stream is open on the server before the
            // shutdown starts.
            Assert.True(await observer.ResponseStream.MoveNext(CancellationToken.None));
            var stopwatch = System.Diagnostics.Stopwatch.StartNew();
            // Dispose must return in under 10 seconds even though the ObserveSystemIds call above
            // is still open.
            container.Dispose();
            // Clearing the variable makes the finally block's null-conditional call skip a second
            // Dispose once this one has run.
            container = null;
            Assert.True(stopwatch.Elapsed < TimeSpan.FromSeconds(10));
            // A new channel to the same port; its call must fail with Unavailable because nothing
            // listens there after Dispose.
            using var closedChannel = Channel(RootServiceContainer.DEFAULT_PORT);
            var closedClient = new SystemIdService.SystemIdServiceClient(closedChannel);
            var error = await Assert.ThrowsAsync<RpcException>(async () => await closedClient.AddNewSystemIdAsync(new AddNewSystemIdRequest { Name = "Late" }));
            Assert.Equal(StatusCode.Unavailable, error.StatusCode);
        }
        finally
        {
            // A failed step must not leave the default port held for the tests after it.
            container?.Dispose();
        }
    }

    [Fact]
    public async Task StartServices_WithDebugAndExtraInterfaces_ServesTheDebugFeatureFlags()
    {
        using var defaultPort = await Tests.Jobs.ProgramChain.TakeDefaultPort();
        using var container = new RootServiceContainer();
        // Started with the debug, wifi and loopback switches, the first feature flag message must
        // be non-empty with every flag on.
        await container.StartServices(["--debug", "--wifi", "--loopback"]);
        using var channel = Channel(RootServiceContainer.DEFAULT_PORT);
        var client = new FeatureFlagsGrpcService.FeatureFlagsGrpcServiceClient(channel);

        using var call = client.ObserveFeatureFlags(new ObserveFeatureFlagsRequest());
        // The first message of the observation carries the current flag states.
        Assert.True(await call.ResponseStream.MoveNext(CancellationToken.None));
        Assert.NotEmpty(call.ResponseStream.Current.FlagStates);
        Assert.All(call.ResponseStream.Current.FlagStates, entry => Assert.True(entry.State));
    }

    [Fact]
    public async Task ObserveNetworkInterfaces_WithLoopbackAllowed_ListsThisMachinesLoopback()
    {
        using var defaultPort = await Tests.Jobs.ProgramChain.TakeDefaultPort();
        using var container = new RootServiceContainer();
        await container.StartServices(["--debug", "--loopback"]);
        using var channel = Channel(RootServiceContainer.DEFAULT_PORT);
        var client = new NetworkInterfaces.NetworkInterfacesClient(channel);
        // The 10-second token bounds the whole call: if it fires, reading the stream throws an
        // RpcException with status Cancelled and the test fails.
        using var call = client.Observe(new NetworkInterfacesSubscription(), cancellationToken: new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token);

        NetworkInterfaceAddedEvent? loopback = null;
        // Reads until a loopback interface is seen or the server ends the stream; in the second
        // case loopback stays null and the assertion fails.
        while (loopback == null && await call.ResponseStream.MoveNext(CancellationToken.None))
        {
            // Only Added events are unpacked; events of other types are skipped.
            if (call.ResponseStream.Current.Type != NetworkInterfacesEventType.Added)
                continue;
            // The event payload is a protobuf Any, so it must be unpacked to the concrete type
            // before its addresses can be read.
            var added = call.ResponseStream.Current.Event.Unpack<NetworkInterfaceAddedEvent>();
            if (added.Details.IPAddresses.Contains("127.0.0.1"))
                loopback = added;
        }

        Assert.NotNull(loopback);
    }

    [Fact]
    public async Task LoadVirtualEntityModel_OnTheOfflineEndpoint_BringsTheDeviceOnlineThroughTheAdapters()
    {
        // The main server listens on a free port; the offline endpoint it creates on request
        // listens on the port returned in endpoint.Port.
        int port = FreePort();
        using var container = new RootServiceContainer();
        await container.StartServices("localhost", port);
        var networkState = new GrpcControllerNetworkStateAdapter($"http://localhost:{port}");
        var endpoint = await networkState.CreateOfflineEndpoint(false);
        using var channel = Channel(endpoint.Port);
        var adapter = new GrpcControllerAdapter();
        adapter.SetChannel(channel);
        // RunContinuationsAsynchronously keeps the awaiting test code from running inline on the
        // thread that raises the adapter event.
        var online = new TaskCompletionSource<EntityOnlineEventDto>(TaskCreationOptions.RunContinuationsAsynchronously);
        adapter.EventReceived += (_, e) =>
        {
            // Only online updates complete the source; TrySetResult ignores any later ones.
            if (e.ProvidedEntityOnlineUpdate is { } entity)
                online.TrySetResult(entity);
        };
        // The listening task is discarded and ended later through StopListening.
        _ = adapter.StartListening();

        await adapter.LoadVirtualEntityModel(ShippedEntityModel("VirtualStagebox8x8.json"), 1, 0, null, "Stage box");

        // WaitAsync throws TimeoutException if no online update arrives within 10 seconds.
        var device = await online.Task.WaitAsync(TimeSpan.FromSeconds(10));
        adapter.StopListening();
        // Only the prefix of the name is checked.
        Assert.StartsWith("Stage box", device.Name);
        Assert.NotEmpty(device.InputAudioStreams);
    }

    [Fact]
    public async Task MessageCenter_TellsTheMessageCenterAdapterOfADiscoveredDevice()
    {
        int port = FreePort();
        using var container = new RootServiceContainer();
        await container.StartServices("localhost", port);
        var endpoint = await new GrpcControllerNetworkStateAdapter($"http://localhost:{port}").CreateOfflineEndpoint(false);
        using var channel = Channel(endpoint.Port);
        var messages = new GrpcMessageCenterAdapter();
        messages.SetChannel(channel);
        var discovered = new TaskCompletionSource<NotificationReceivedEventArgs>(TaskCreationOptions.RunContinuationsAsynchronously);
        messages.EventReceived += (_, e) =>
        {
            // Notifications of other types are ignored; only the first EntityDiscovered completes
            // the source.
            if (e.Type == NotificationType.EntityDiscovered)
                discovered.TrySetResult(e);
        };
        _ = messages.StartListening();
        var controller = new GrpcControllerAdapter();
        controller.SetChannel(channel);

        // The stream may open after the first device is in: a message is only sent to the clients
        // observing at that moment, so another device is loaded until one is told.
        for (int attempt = 0; attempt < 3 && !discovered.Task.IsCompleted; attempt++)
        {
            await controller.LoadVirtualEntityModel(ShippedEntityModel("VirtualAmplifier4.json"), 1, 0, null, "Amplifier");
            await Task.WhenAny(discovered.Task, Task.Delay(TimeSpan.FromSeconds(3)));
        }

        // Throws TimeoutException if none of the attempts produced a discovery notification.
        var notification = await discovered.Task.WaitAsync(TimeSpan.FromSeconds(1));
        messages.StopListening();
        // The discovery notification must carry a non-empty Guid as its Id.
        Assert.NotEqual(Guid.Empty, notification.Id);
    }

    [Fact]
    public async Task BindStreams_BetweenTwoVirtualDevices_ReachesTheStreamConnectionsAdapter()
    {
        int port = FreePort();
        using var container = new RootServiceContainer();
        await container.StartServices("localhost", port);
        var endpoint = await new GrpcControllerNetworkStateAdapter($"http://localhost:{port}").CreateOfflineEndpoint(false);
        using var channel = Channel(endpoint.Port);
        var controller = new GrpcControllerAdapter();
        controller.SetChannel(channel);
        // Concurrent because the handler runs on the adapter's thread while the test polls; keyed
        // by name, so repeated online updates of one device overwrite its entry.
        var devices = new System.Collections.Concurrent.ConcurrentDictionary<string, EntityOnlineEventDto>();
        controller.EventReceived += (_, e) =>
        {
            if (e.ProvidedEntityOnlineUpdate is { } entity)
                devices[entity.Name!] = entity;
        };
        var connections = new GrpcStreamConnectionsAdapter();
        connections.SetChannel(channel);
        var connected = new TaskCompletionSource<StreamConnectionDto>(TaskCreationOptions.RunContinuationsAsynchronously);
        // The first stream connection event of any kind completes the source; later ones are
        // ignored.
        connections.EventReceived += (_, e) => connected.TrySetResult(e.StreamConnectionDto);
        _ = controller.StartListening();
        _ = connections.StartListening();
        await controller.LoadVirtualEntityModel(ShippedEntityModel("VirtualStagebox8x8.json"), 1, 0, null, "Talker");
        await controller.LoadVirtualEntityModel(ShippedEntityModel("VirtualAmplifier4.json"), 1, 0, null, "Listener");
        // Polls every 50 ms for up to 10 seconds until both devices are online.
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (devices.Count < 2 && DateTime.UtcNow < deadline)
            await Task.Delay(50);
        // Single throws if no device name, or more than one, starts with the prefix, which also
        // covers the poll timing out.
        var talker = devices.Values.Single(device => device.Name!.StartsWith("Talker"));
        var listener = devices.Values.Single(device => device.Name!.StartsWith("Listener"));

        // The identifier lists the listener's first input stream, then the talker's first output
        // stream.
        await controller.BindStreams([new StreamConnectionIdDto(listener.Id, (ushort)listener.InputAudioStreams.First().Index, talker.Id, (ushort)talker.OutputAudioStreams.First().Index)]);

        var connection = await connected.Task.WaitAsync(TimeSpan.FromSeconds(10));
        controller.StopListening();
        connections.StopListening();
        // The connection event must name both ends exactly as the bind request gave them.
        Assert.Equal(listener.Id, connection.listenerEntityId);
        Assert.Equal(talker.Id, connection.talkerEntityId);
    }

    [Theory]
    [InlineData(IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_EGRESS_PORT_NOT_AVB_CAPABLE, ConnectionStatus.MsrpErrorEgressPortNotAvbCapable)]
    [InlineData(IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_MAX_FRAME_SIZE_TOO_LARGE, ConnectionStatus.MsrpErrorMaxFrameSizeTooLarge)]
    public async Task ObserveAudioStreamConnections_SendsTheMsrpFailureOfAConnection(IAvdeccConnection.AvdeccConnectionStatus status, ConnectionStatus expected)
    {
        // The fake answers GetConnections with one connection carrying the status under test and
        // returns null for every other method.
        var store = Tests.Model.Fake<IAvdeccConnectionsDataStore>.Create();
        store.Returns = (method, _) => method.Name == nameof(IAvdeccConnectionsDataStore.GetConnections)
            ? new List<IAvdeccConnection> { new AvdeccConnection(0x2, 0, 0x1, 0) { Status = status } }
            : null;
        // The service is internal to the controller service, so it is mapped by its type.
        var type = typeof(global::ControllerGrpc.grpc.SystemIdService).Assembly.GetType("ControllerGrpc.grpc.StreamConnectionsService")!;
        // The service type is only reachable through reflection, so MapGrpcService is made generic
        // over it at run time.
        var map = typeof(GrpcEndpointRouteBuilderExtensions).GetMethod(nameof(GrpcEndpointRouteBuilderExtensions.MapGrpcService))!.MakeGenericMethod(type);
        // The service instance is built with the fake store as its constructor argument and handed
        // to the test server along with the mapping.
        await using var server = await Tests.GrpcAdapters.TestServer.StartAsync(app => map.Invoke(null, [app]), Activator.CreateInstance(type, store.Object)!);
        using var channel = GrpcChannel.ForAddress(server.Address);
        using var call = new StreamConnections.StreamConnectionsClient(channel).ObserveAudioStreamConnections(new StreamConnectionsSubscription());

        Assert.True(await call.ResponseStream.MoveNext(CancellationToken.None));
        // The first message must carry the gRPC status that matches the store's MSRP failure.
        Assert.Equal(expected, call.ResponseStream.Current.Status);
    }

    [Fact]
    public async Task SetFeatureFlags_ReachesTheObserversOfTheFlags()
    {
        int port = FreePort();
        using var container = new RootServiceContainer();
        await container.StartServices("localhost", port);
        using var channel = Channel(port);
        var client = new FeatureFlagsGrpcService.FeatureFlagsGrpcServiceClient(channel);
        using var call = client.ObserveFeatureFlags(new ObserveFeatureFlagsRequest());
        Assert.True(await call.ResponseStream.MoveNext(CancellationToken.None));
        // Without the debug switch, no flag is on in the first message.
        Assert.DoesNotContain(call.ResponseStream.Current.FlagStates, entry => entry.State);

        await client.SetFeatureFlagsAsync(new SetFeatureFlagsRequest
        {
            FlagStates = { new FeatureFlagStateEntry { Flag = FeatureFlagKind.Signaling, State = true } }
        });

        // Setting a flag must push a new message to an observer that is already open.
        Assert.True(await call.ResponseStream.MoveNext(CancellationToken.None));
        Assert.Contains(call.ResponseStream.Current.FlagStates, entry => entry.Flag == FeatureFlagKind.Signaling && entry.State);
    }

    [Fact]
    public async Task ObserveSystemIds_SendsTheKnownSystemsThenTheAddedOnes()
    {
        int port = FreePort();
        using var container = new RootServiceContainer();
        await container.StartServices("localhost", port);
        using var channel = Channel(port);
        var client = new SystemIdService.SystemIdServiceClient(channel);
        using var call = client.ObserveSystemIds(new ObserveSystemIdsRequest());
        // The first message carries the systems already known, before any is added.
        Assert.True(await call.ResponseStream.MoveNext(CancellationToken.None));

        var added = await client.AddNewSystemIdAsync(new AddNewSystemIdRequest { Name = "Front of house" });

        // The next message after the add must list the identifier the add call returned.
        Assert.True(await call.ResponseStream.MoveNext(CancellationToken.None));
        Assert.Contains(call.ResponseStream.Current.Added, system => system.Identifier == added.CreatedSystemId.Identifier);
    }

    [Fact]
    public async Task CreateOfflineEndpoint_OpensAnotherServerThatAnswers()
    {
        int port = FreePort();
        using var container = new RootServiceContainer();
        await container.StartServices("localhost", port);
        using var channel = Channel(port);
        var networkState = new ControllerNetworkState.ControllerNetworkStateClient(channel);

        var endpoint = await networkState.CreateOfflineEndpointAsync(new CreateOfflineEndpointRequest());

        // The offline endpoint listens on a port other than the main server's.
        Assert.NotEqual(port, endpoint.Port);
        using var offlineChannel = Channel(endpoint.Port);
        var offlineSystems = new SystemIdService.SystemIdServiceClient(offlineChannel);
        var response = await offlineSystems.AddNewSystemIdAsync(new AddNewSystemIdRequest { Name = "Offline" });
        Assert.Equal("Offline", response.CreatedSystemId.Name);
    }

    [Fact]
    public async Task CreateOfflineEndpoint_OnABusyPort_FailsWithTheEndpointAndFreesIt()
    {
        int port = FreePort();
        using var container = new RootServiceContainer();
        await container.StartServices("localhost", port);
        using var channel = Channel(port);
        var networkState = new ControllerNetworkState.ControllerNetworkStateClient(channel);
        // Occupies port + 1 on loopback, the port the offline endpoint is expected to take, as the
        // assertion on PortNumber below shows.
        var busy = new TcpListener(IPAddress.Loopback, port + 1);
        busy.Start();

        var error = await Assert.ThrowsAsync<RpcException>(async () => await networkState.CreateOfflineEndpointAsync(new CreateOfflineEndpointRequest()));

        // The failure comes back as FailedPrecondition with its details packed in the rich status.
        Assert.Equal(StatusCode.FailedPrecondition, error.StatusCode);
        // Single throws unless the status carries exactly one detail entry.
        var details = error.GetRpcStatus()!.Details.Single().Unpack<FailedPreconditionDetails>();
        Assert.Equal(FailedPreconditionType.CouldNotStartOfflineEndpoint, details.DetailsType);
        Assert.Equal(port + 1, (int)details.SpecificDetails.Unpack<CouldNotStartOfflineEndpoint>().PortNumber);
        // Once the port is freed, a second request must get port + 1, so the failed attempt must
        // not have kept the endpoint or the port.
        busy.Stop();
        var endpoint = await networkState.CreateOfflineEndpointAsync(new CreateOfflineEndpointRequest());
        Assert.Equal(port + 1, endpoint.Port);
    }
}

/// <summary>
/// Tests in this collection do not run in parallel with other collections.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class ControllerServicePortCollection
{
    /// <summary>
    /// The same name is given to the Collection attribute on the test class, which places its tests
    /// in this collection.
    /// </summary>
    public const string Name = "Controller service port";
}
