using Communication.Interfaces.PendingOperations;
using ElleLio.GRPC;
using Grpc.Core;
using Grpc.Net.Client;
using static ElleLio.GRPC.Controller;

namespace GrpcAdapters
{
    /// <summary>
    /// Forwards pending operation state and lets the caller simulate a pending state on the
    /// controller.
    /// </summary>
    public class GrpcPendingOperationsAdapter :
        GrpcBaseAdapter<PendingOperationStateEvent, PendingOperationReceivedEventArgs>, IPendingOperationsAdapter,
        IChannelChangableAdapter
    {
        private ControllerClient _client;

        protected override Task StartLocal(GrpcChannel grpcChannel)
        {
            AssertNotRunning();

            _client = new ControllerClient(grpcChannel);

            return Task.CompletedTask;
        }

        protected override AsyncServerStreamingCall<PendingOperationStateEvent> SubscribeLocal(CancellationToken hostCancellationToken)
        {
            return _client.ObservePendingOperations(new PendingOperationsSubscription(), deadline: null,
                cancellationToken: hostCancellationToken);
        }

        protected override void HandleMessageReceived(PendingOperationStateEvent response)
        {
            // Only the map's keys are passed on; values are ignored, and an empty map yields an
            // empty list.
            OnEventReceived(new PendingOperationReceivedEventArgs(
                response.PendingOperationsMap.Select(pair => pair.Key).ToList()));
        }

        public Task SimulatePendingOperations(bool isPending)
        {
            // Unlike the other commands this is not wrapped in SafeClientCall, so RPC failures
            // reach the caller directly.
            return _client.SimulatePendingOperationsAsync(new SimulatePendingOperationsRequest
            {
                IsPending = isPending
            }).ResponseAsync;
        }
    }
}
