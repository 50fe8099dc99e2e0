/*
 * Runs real adapters against two in-process servers. It checks that the adapters manager sends
 * calls to whichever address its channel was last created for, and that RefreshGrpcChannel returns
 * them to the online address given at construction. Both servers host the same recording service,
 * so the way the entity ids split between the two shows where each call went.
 */
using Communication.Interfaces;
using ElleLio.GRPC;
using Grpc.Core;
using GrpcAdapters;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace Tests.GrpcAdapters;

/// <summary>
/// Online/offline switch: the adapters follow the offline endpoint and come back to the online
/// controller service.
/// </summary>
public class GrpcAdaptersManagerTests
{
    /// <summary>
    /// Each instance keeps its own list of entity ids. The test server registers the given instance
    /// as a singleton, so the two servers record separately.
    /// </summary>
    private sealed class RecordingStreamsInfo : StreamsInfo.StreamsInfoBase
    {
        public List<ulong> PresentationTimeEntities { get; } = new();

        public override Task<SetPresentationTimeResponse> SetStreamPresentationTime(SetPresentationTimeRequest request, ServerCallContext context)
        {
            PresentationTimeEntities.Add(request.EntityId);
            return Task.FromResult(new SetPresentationTimeResponse());
        }
    }

    /// <summary>
    /// Builds the manager from fresh adapters. Only the network state, network interface and
    /// feature flags adapters take the online address directly.
    /// </summary>
    private static GrpcAdaptersManager CreateManager(string onlineAddress) => new(
        new GrpcControllerNetworkStateAdapter(onlineAddress),
        new GrpcNetworkInterfaceAdapter(onlineAddress),
        new GrpcControllerAdapter(),
        new GrpcStreamConnectionsAdapter(),
        new GrpcStreamInputNameAdapter(),
        new GrpcStreamOutputNameAdapter(),
        new GrpcStreamInputFormatAdapter(),
        new GrpcStreamOutputFormatAdapter(),
        new GrpcMessageCenterAdapter(),
        new GrpcInputAudioClusterAdapter(),
        new GrpcOutputAudioClusterAdapter(),
        new GrpcInputMappingsAdapter(),
        new GrpcOutputMappingsAdapter(),
        new GrpcInputStreamCountersAdapter(),
        new GrpcStreamOutputSignalingInfoAdapter(),
        new GrpcEntityCountersAdapter(),
        new GrpcStreamOutputDynamicInfoAdapter(),
        new GrpcStreamInputDynamicInfoAdapter(),
        new GrpcPendingOperationsAdapter(),
        new GrpcRemoteControllersAdapter(),
        new GrpcSystemsIdAdapter(),
        new GrpcFeatureFlagsAdapter(onlineAddress),
        string.Empty);

    [Fact]
    public async Task CallsGoToTheOfflineEndpointAndBackToTheOnlineService()
    {
        var onlineService = new RecordingStreamsInfo();
        var offlineService = new RecordingStreamsInfo();
        await using var online = await TestServer.StartAsync(app => app.MapGrpcService<RecordingStreamsInfo>(), onlineService);
        await using var offline = await TestServer.StartAsync(app => app.MapGrpcService<RecordingStreamsInfo>(), offlineService);
        IAdaptersManager manager = CreateManager(online.Address);

        // The three calls carry entity ids 1, 2 and 3, and are expected to land online, offline
        // and online in that order.
        manager.CreateGrpcChannel(online.Address);
        await manager.StreamOutputDynamicInfoAdapter.SetPresentationTime(1, 0, 2_000_000);
        manager.CreateGrpcChannel(offline.Address);
        await manager.StreamOutputDynamicInfoAdapter.SetPresentationTime(2, 0, 2_000_000);
        // Refresh must rebuild the channel on the online address and not on the offline one that
        // was created last.
        manager.RefreshGrpcChannel();
        await manager.StreamOutputDynamicInfoAdapter.SetPresentationTime(3, 0, 2_000_000);

        // OnlineAddress stays the construction address even after a channel to the offline address
        // was created.
        Assert.Equal(online.Address, manager.OnlineAddress);
        Assert.Equal(new ulong[] { 1, 3 }, onlineService.PresentationTimeEntities);
        Assert.Equal(new ulong[] { 2 }, offlineService.PresentationTimeEntities);
    }
}
