/*
 * Exercises the controller adapter's entity discovery subscription against in-process controller
 * services. It covers the conversion of online and offline events into discovery event arguments,
 * and the reopening of a stream the server has ended. It also covers cancellation on stop and the
 * rule that the channel cannot be replaced while listening. Each test sets the channel before
 * StartListening and collects EventReceived callbacks. Waits are bounded to ten seconds, so a
 * stuck stream fails the test instead of hanging it.
 */
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using ElleLio.GRPC;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using Grpc.Net.Client;
using GrpcAdapters;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Tests.GrpcAdapters;

/// <summary>
/// Devices appear and leave: the entity discovery stream of the controller service becomes the
/// discovery events that the devices service consumes.
/// </summary>
public class GrpcControllerAdapterTests
{
    /// <summary>
    /// Sends one online event with full details and then an offline event for the same entity. It
    /// then keeps the stream open until the call is cancelled.
    /// </summary>
    private sealed class DiscoveringController : ElleLio.GRPC.Controller.ControllerBase
    {
        public override async Task ObserveEntityDiscovery(ControllerSubscription request, IServerStreamWriter<EntityDiscoverEvent> responseStream, ServerCallContext context)
        {
            var details = new EntityDetails
            {
                Name = "Stage box",
                Vendor = "Vendor",
                ModelType = "Model",
                MilanCompliance = ElleLio.GRPC.MilanCompliance.Certified,
                SystemId = new DeviceSystemID { IsSupported = true, Id = 7, Name = "Main" },
                ClockDomains = { new ClockDomain { Index = 0, MediaClockReference = 0x10, SelectedClockSourceIndex = 1, ClockSources = { new ClockSource { Index = 1, Name = "CRF", Type = ClockSourceType.ClockInputStream, StreamIndex = 0 } } } },
                AudioInputStreams = { new ElleLio.GRPC.Stream { Index = 0, AvbInterface = 0, DefaultName = "In 1", StreamFormats = { 0x0205022000406000UL } } },
                InputAudioClusters = { new ElleLio.GRPC.AudioCluster { Index = 3, DefaultName = "Ch 4", AvbDescriptorIndex = 0, StreamPortIndex = 0 } },
                Configurations = { [0] = new Configuration { Name = "Default", IsSelected = true } },
                AudioUnits = { [0] = new AudioUnit { CurrentSamplingRate = 48000, SupportedSamplingRates = { 48000, 96000 } } },
            };
            // Entity id 0x42 is expected back as 0x42UL in both converted events.
            await responseStream.WriteAsync(new EntityDiscoverEvent { Type = EntityDiscoverEventType.EntityOnline, Event = Any.Pack(new EntityOnlineEvent { EntityId = 0x42, Details = details }) });
            await responseStream.WriteAsync(new EntityDiscoverEvent { Type = EntityDiscoverEventType.EntityOffline, Event = Any.Pack(new EntityOfflineEvent { EntityId = 0x42 }) });
            // ContinueWith absorbs the cancellation, so the handler returns normally when the
            // client stops instead of ending faulted.
            await Task.Delay(Timeout.Infinite, context.CancellationToken).ContinueWith(_ => { });
        }
    }

    /// <summary>
    /// Writes a single offline event and returns, which ends the server stream after one message.
    /// </summary>
    private sealed class OneEventController : ElleLio.GRPC.Controller.ControllerBase
    {
        public override Task ObserveEntityDiscovery(ControllerSubscription request, IServerStreamWriter<EntityDiscoverEvent> responseStream, ServerCallContext context) =>
            responseStream.WriteAsync(new EntityDiscoverEvent { Type = EntityDiscoverEventType.EntityOffline, Event = Any.Pack(new EntityOfflineEvent { EntityId = 0x42 }) });
    }

    /// <summary>
    /// Each StartListening completes once the server ends its stream after one event. Two events in
    /// total therefore show that the second call opened a new stream.
    /// </summary>
    [Fact]
    public async Task AStreamThatTheServerEnded_IsOpenedAgainByTheNextStart()
    {
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<OneEventController>(), new OneEventController());
        var adapter = new GrpcControllerAdapter();
        adapter.SetChannel(GrpcChannel.ForAddress(server.Address));
        var received = 0;
        adapter.EventReceived += (_, _) => Interlocked.Increment(ref received);

        await adapter.StartListening().WaitAsync(TimeSpan.FromSeconds(10));
        await adapter.StartListening().WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal(2, received);
    }

    [Fact]
    public async Task DiscoveredEntitiesArriveWithTheirDetailsAndLeave()
    {
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<DiscoveringController>(), new DiscoveringController());
        var adapter = new GrpcControllerAdapter();
        adapter.SetChannel(GrpcChannel.ForAddress(server.Address));
        var received = new List<EntityDiscoveryEventReceivedEventArgs>();
        // Completed on the second event, so the test awaits both events without polling.
        var bothArrived = new TaskCompletionSource();
        adapter.EventReceived += (_, e) =>
        {
            received.Add(e);
            if (received.Count == 2) bothArrived.TrySetResult();
        };

        _ = adapter.StartListening();
        await bothArrived.Task.WaitAsync(TimeSpan.FromSeconds(10));
        adapter.StopListening();

        // The first event is expected to be the online one. The null-forgiving access throws here
        // if the conversion dropped its payload.
        var online = received[0].ProvidedEntityOnlineUpdate!;
        Assert.Equal(EntityDiscoveryEventType.EntityOnline, received[0].ProvidedEntityDiscoveryEventType);
        // The proto and DTO enums share the name MilanCompliance, so the DTO one is fully
        // qualified.
        Assert.Equal((0x42UL, "Stage box", Communication.Dto.Controller.MilanCompliance.Certified), (online.Id, online.Name, online.Milan));
        Assert.Equal(new DeviceSystemIdDto(true, 7, "Main"), online.SystemId);
        var clockSource = Assert.Single(Assert.Single(online.ClockDomains).ClockSources);
        Assert.Equal(new ClockSourceDto(1, "CRF", ClockSourceTypeDto.ClockInputStream, 0), clockSource);
        Assert.Equal("In 1", Assert.Single(online.InputAudioStreams).DefaultName);
        // The cluster is looked up by its index 3 and is expected with one channel, a count that
        // the sent message does not carry.
        Assert.Equal(("Ch 4", 1u), (online.InputClusters[3].DefaultName, online.InputClusters[3].ChannelCount));
        Assert.True(online.Configurations[0].isSelected);
        Assert.Equal(new uint[] { 48000, 96000 }, online.AudioUnits[0].SupportedSamplingRates);
        Assert.Equal(EntityDiscoveryEventType.EntityOffline, received[1].ProvidedEntityDiscoveryEventType);
        Assert.Equal(0x42UL, received[1].ProvidedEntityOfflineUpdate!.Id);
    }

    [Fact]
    public async Task StoppingTheDiscoveryStreamEndsItsLoopCancelledNotFaulted()
    {
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<DiscoveringController>(), new DiscoveringController());
        var adapter = new GrpcControllerAdapter();
        adapter.SetChannel(GrpcChannel.ForAddress(server.Address));
        var arrived = new TaskCompletionSource();
        adapter.EventReceived += (_, _) => arrived.TrySetResult();
        var loop = adapter.StartListening();
        await arrived.Task.WaitAsync(TimeSpan.FromSeconds(10));

        adapter.StopListening();

        // A faulted loop is what SafeAdapterStarter reports; a stopped one must end cancelled.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => loop.WaitAsync(TimeSpan.FromSeconds(10)));
    }

    /// <summary>
    /// SetChannel is rejected with InvalidOperationException while the stream runs, and accepted
    /// again once StopListening has returned.
    /// </summary>
    [Fact]
    public async Task TheChannelCannotChangeWhileTheDiscoveryStreamRuns()
    {
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<DiscoveringController>(), new DiscoveringController());
        var adapter = new GrpcControllerAdapter();
        adapter.SetChannel(GrpcChannel.ForAddress(server.Address));
        _ = adapter.StartListening();

        Assert.Throws<InvalidOperationException>(() => adapter.SetChannel(GrpcChannel.ForAddress(server.Address)));

        adapter.StopListening();
        adapter.SetChannel(GrpcChannel.ForAddress(server.Address));
    }
}
