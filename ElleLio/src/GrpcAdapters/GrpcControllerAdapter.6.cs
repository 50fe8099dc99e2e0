/*
 * Maps controller operations onto calls of the generated gRPC client: it starts the
 * entity-discovery stream, reads, sets and resets per-service log levels, applies network
 * configurations, and runs and cancels firmware upgrades. The three log-level calls share one
 * pattern: a token source linked to the caller's token is cancelled after Timeout, and that token
 * bounds both the blocking RPC and the Task.Run that wraps it. A firmware upgrade passes progress
 * to the caller's IProgress until the server ends the stream, and cancelling it is a separate
 * unary call keyed by entity id.
 */
using Communication.Interfaces.Controller;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Net.Client;
using GrpcAdapters.ProtoConverters;
using ElleLio.GRPC;
using Utilities;

namespace GrpcAdapters;

public partial class GrpcControllerAdapter : GrpcBaseAdapter<EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>,
        IControllerAdapter
{
    /// <summary>
    /// The handler wraps the server stream and its Start runs on the thread pool without being
    /// awaited. The handler itself is returned, so disposing it is how the caller stops the
    /// subscription. The token passed to Task.Run only prevents Start from being scheduled if the
    /// token is already cancelled.
    /// </summary>
    protected async override Task<IDisposable?> StartServerSideStreaming(CancellationToken cancellationToken)
    {
        var subscriber = new GrpcPushEntityDiscoveryEventSubscriptionHandler(Logger, this, _client.DiscoverEntities(
            new Empty()));
        _ = Task.Run(subscriber.Start, cancellationToken);

        return await Task.FromResult(subscriber);
    }

    public async Task<IEnumerable<LogLevelMapping>> GetLogLevels(IEnumerable<string> services, CancellationToken cancellationToken)
    {
        // Linking means that either the caller cancelling or Timeout elapsing cancels the call,
        // and the using statement disposes the source when the method returns.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        cts.CancelAfter(Timeout);
        // The synchronous client call blocks, so it runs on the thread pool, and the
        // ServiceLogLevels from the reply are returned without conversion.
        return
        await Task.Run(() => _client.GetLogLevels(new GetLogLevelsRequest { Services = { services } }, cancellationToken: cts.Token).ServiceLogLevels, cts.Token);
    }

    public async Task RevertToDefaults(IEnumerable<string> services, CancellationToken cancellationToken)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        cts.CancelAfter(Timeout);
        await Task.Run(() => _client.RevertLogLevelsToDefaults(new RevertLogLevelsToDefaultsRequest { Services = { services } }, cancellationToken: cts.Token), cts.Token);
    }

    public async Task SetLogLevels(IEnumerable<LogLevelMapping> logLevelMappings, CancellationToken cancellationToken)
    {
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        cts.CancelAfter(Timeout);
        await Task.Run(() => _client.SetLogLevels(new SetLogLevelsRequest { LogLevelMapping = { logLevelMappings } }, cancellationToken: cts.Token), cts.Token);
    }

    public async Task<ApplyNetworkConfigurationsResponseModel> ApplyNetworkConfigurations(ApplyNetworkConfigurationsRequestModel requestModel, CancellationToken cancellationToken)
    {
        // The entity ids are always copied. Each of the three optional lists below is added only
        // when it is non-null, so a null list leaves that repeated field empty.
        var request = new ApplyNetworkConfigurationsRequest
        {
            EntityId = { requestModel.EntityIds.Value }
        };

        if (requestModel.EntityModeConfigurations != null)
            request.EntityModeConfigurations.AddRange(
                requestModel.EntityModeConfigurations.Select(x => x.MapToProtoEntityModeConfiguration()));

        if (requestModel.NetworkConfigurationSettings != null)
            request.NetworkConfigurationSettings.AddRange(
                requestModel.NetworkConfigurationSettings.Select(x => x.MapToProtoNetworkConfigurationSettings()));

        if(requestModel.EntityVlan != null)
            request.EntityVlans.AddRange(requestModel.EntityVlan.Select(x => x.MapToProtoEntityVlan()));

        // The caller's token reaches only Task.Run, not the RPC, so this method sets no deadline
        // on the call once it has started.
        var result = await Task.Run(() => _client.ApplyNetworkConfigurationsAsync(request).ResponseAsync, cancellationToken);

        // A null reply is turned into ApplyNetworkConfigurationsException instead of being mapped.
        if (result == null)
        {
            throw new ApplyNetworkConfigurationsException();
        }

        return result.MapToApplyNetworkConfigurationResponse();
    }

#pragma warning disable CS8974 // Converting method group to non-delegate type
    public async Task<bool> FirmwareUpgrade(IProgress<FirmwareUpdateProgressData> progressHandler, ulong entityId, byte[] bytes, CancellationToken cancellationToken)
    {
        return await Task.Run(async () =>
        {
            // The whole image is copied into one ByteString in a single request, and disposing the
            // call when the lambda ends releases the response stream.
            using var response = _client.UploadFirmwareUpgrade(new FirmwareUpgradeRequest() { EntityId = entityId, Content = ByteString.CopyFrom(bytes) }, cancellationToken: cancellationToken);

            // Each non-null message is reported with its state mapped and its progress value. True
            // is returned once the server completes the stream, so a failure or cancellation
            // surfaces as an exception, never as false.
            await foreach (var item in response.ResponseStream.ReadAllAsync())
            {
                if (item != null)
                {
                    progressHandler.Report(new FirmwareUpdateProgressData(MapFirmwareUpgradeState(item.State), item.Progress));
                }
            }

            return true;
        }, cancellationToken);
    }
#pragma warning restore CS8974 // Converting method group to non-delegate type

    /// <summary>
    /// Each listed state maps one-to-one. Any other value throws ArgumentOutOfRangeException, which
    /// escapes the progress loop and faults FirmwareUpgrade.
    /// </summary>
    private static FirmwareUpgradeProgressState MapFirmwareUpgradeState(FirmwareUpdateState updateState)
    {
        return updateState switch
        {
            FirmwareUpdateState.Undefined => FirmwareUpgradeProgressState.Undefined,
            FirmwareUpdateState.Downloading => FirmwareUpgradeProgressState.Downloading,
            FirmwareUpdateState.Extracting => FirmwareUpgradeProgressState.Extracting,
            FirmwareUpdateState.ValidatingFiles => FirmwareUpgradeProgressState.ValidatingFiles,
            FirmwareUpdateState.ExecutingPreScript => FirmwareUpgradeProgressState.ExecutingPreScript,
            FirmwareUpdateState.UploadingFirmwareOnEntity => FirmwareUpgradeProgressState.UploadingFirmwareOnEntity,
            FirmwareUpdateState.UploadingFilesOnEntity => FirmwareUpgradeProgressState.UploadingFilesOnEntity,
            FirmwareUpdateState.ValidatingFilesOnEntity => FirmwareUpgradeProgressState.ValidatingFilesOnEntity,
            FirmwareUpdateState.ExecutingPostScript => FirmwareUpgradeProgressState.ExecutingPostScript,
            FirmwareUpdateState.UpdateCompleted => FirmwareUpgradeProgressState.UpdateCompleted,
            _ => throw new ArgumentOutOfRangeException(nameof(updateState), updateState, null)
        };
    }

    /// <summary>
    /// The cancel request is sent as its own call, takes no cancellation token, and works apart
    /// from the running upload stream.
    /// </summary>
    public async Task CancelFirmwareUpgrade(ulong entityId)
    {
        await _client.CancelFirmwareUpgradeAsync(new CancelFirmwareUpgradeRequest()
        {
            EntityId = entityId
        });
    }
}
