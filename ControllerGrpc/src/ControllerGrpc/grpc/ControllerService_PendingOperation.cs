/*
 * Answers queries about pending operations from the aggregator's pending operation store: one call
 * returns an operation's details together with its current state, the other lists the ids of all
 * pending operations.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using Grpc.Core;
using ElleLio.GRPC;
using System.Buffers;
using System.Text.Json;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        public override Task<GetPendingOperationResponse> GetPendingOperation(GetPendingOperationRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // A missing id is raised as RpcException, so the client gets NotFound unchanged.
                if (PendingOperationDataStore.TryGet(request.OperationId, out var pendingOperation) == false)
                {
                    throw new RpcException(new Status(StatusCode.NotFound, $"Operation {request.OperationId} not found"));
                }

                // The state is read once, so every state field in the response comes from the same
                // reading.
                var state = pendingOperation.GetCurrentState();
                // The retry policy is built from a fixed type and the static RegistryRetryPolicy
                // durations, so it is the same for every operation. The cast truncates
                // TotalMilliseconds, so a timeout of 1500.7 ms is sent as 1500.
                var operationDetails = new PendingOperationDetails()
                {
                    OperationId = pendingOperation.OperationId,
                    Caption = pendingOperation.Caption,
                    Description = pendingOperation.Description,
                    RetryPolicy = new()
                    {
                        Type = RegistryRetryPolicyType.NonRetryOnSuccess,
                        BackOffDurationMsec = RegistryRetryPolicy.BackOffDuration.ToBackOffDurationMs,
                        ToleranceDurationMsec = RegistryRetryPolicy.BackOffToleranceDuration.ToUint32ToleranceMs,
                    },
                    TimeoutMsec = (uint)pendingOperation.Timeout.TotalMilliseconds,
                };
                // State and Result are cast by number into the wire enums, which must keep the
                // model's numeric values. A null message or AEM status becomes an empty string and
                // a null retry time becomes 0, because the message fields take no null.
                var operationState = new PendingOperationState()
                {
                    State = (PendingOperationRetryState)state.State,
                    Message = state.Message ?? "",
                    Result = (UnsolicitedResult)state.Result,
                    AemStatus = state.AemStatus ?? "",
                    RetryElapsedMsec = (uint)(state.RetryElapsed?.TotalMilliseconds ?? 0),
                };
                return Task.FromResult(new GetPendingOperationResponse
                {
                    OperationDetails = operationDetails,
                    OperationState = operationState,
                });
            });
        }

        public override Task<ListPendingOperationsResponse> ListPendingOperations(ListPendingOperationsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // The ids are copied into a list before the response is built.
                var operationIds = PendingOperationDataStore.GetPendingOperationIds().ToList();
                var response = new ListPendingOperationsResponse()
                {
                    OperationIds =
                    {
                        operationIds
                    }
                };
                return Task.FromResult(response);
            });
        }
    }
}
