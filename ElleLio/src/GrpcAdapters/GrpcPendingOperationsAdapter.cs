/*
 * Reports whether any controller operation is pending. Each event from the
 * ObservePendingOperations stream is reduced to a single flag, and SimulatePendingOperations asks
 * the service to report a chosen state. SetChannel must have supplied the client first.
 */
using Communication.Interfaces;
using Communication.Interfaces.PendingOperations;
using ElleLio.GRPC;
using Grpc.Core;
using Grpc.Net.Client;
using static ElleLio.GRPC.Controller;

namespace GrpcAdapters
{
    public class GrpcPendingOperationsAdapter :
        GrpcBaseAdapter<PendingOperationStateEvent, PendingOperationReceivedEventArgs>, IPendingOperationsAdapter,
        IChannelChangableAdapter
    {
        private ControllerClient _client;

        public void SetChannel(GrpcChannel grpcChannel)
        {
            AssertNotRunning();

            _client = new ControllerClient(grpcChannel);
        }

        protected override AsyncServerStreamingCall<PendingOperationStateEvent> CreateEventStream(CancellationToken hostCancellationToken)
        {
            return _client.ObservePendingOperations(new PendingOperationsSubscription(), deadline: null,
                cancellationToken: hostCancellationToken);
        }

        protected override void HandleEvent(PendingOperationStateEvent response)
        {
            // The map holds the entities with operations pending; an empty map means none is
            // awaited.
            OnEventReceived(new PendingOperationReceivedEventArgs(
                response.PendingOperationsMap.Count > 0));
        }

        public Task SimulatePendingOperations(bool isPending)
        {
            // The returned task is the unary call's response task, so awaiting it surfaces any
            // RpcException from the service directly.
            return _client.SimulatePendingOperationsAsync(new SimulatePendingOperationsRequest
            {
                IsPending = isPending
            }).ResponseAsync;
        }
    }
}
