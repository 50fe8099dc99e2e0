/*
 * Checks how the network state adapter maps the outcomes of CreateOfflineEndpoint from a fake
 * service. Success returns the new endpoint's port. A status whose details say the endpoint could
 * not start becomes OfflineModeServiceCreationException with host and port. Any other failure
 * becomes CommunicationException wrapping the RpcException.
 */
using Communication.Exceptions;
using ElleLio.GRPC;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using GrpcAdapters;
using Microsoft.AspNetCore.Builder;
using Xunit;
using RpcStatus = Google.Rpc.Status;

namespace Tests.GrpcAdapters;

/// <summary>
/// Going offline: the offline endpoint is created by the online controller service, and its
/// failure reaches the window as OfflineModeServiceCreationException.
/// </summary>
public class GrpcControllerNetworkStateAdapterTests
{
    /// <summary>
    /// Init-only properties choose the failure mode for each server instance. With both unset, the
    /// call succeeds.
    /// </summary>
    private sealed class FakeNetworkState : ControllerNetworkState.ControllerNetworkStateBase
    {
        public int? FailingPort { get; init; }

        public bool FailsInHandler { get; init; }

        /// <summary>
        /// FailsInHandler is checked first, so it wins when both options are set.
        /// </summary>
        public override Task<CreateOfflineEndpointResponse> CreateOfflineEndpoint(CreateOfflineEndpointRequest request, ServerCallContext context)
        {
            if (FailsInHandler)
            {
                // What the server gives any other exception of a handler.
                throw new RpcException(new Status(StatusCode.Unknown, "Exception was thrown by handler."));
            }

            if (FailingPort is { } port)
            {
                // The shape the controller service gives this failure (RequestHandlerHelper).
                throw new RpcStatus
                {
                    Code = (int)StatusCode.FailedPrecondition,
                    Message = "Unable to start offline endpoint",
                    Details =
                    {
                        Any.Pack(new FailedPreconditionDetails
                        {
                            DetailsType = FailedPreconditionType.CouldNotStartOfflineEndpoint,
                            SpecificDetails = Any.Pack(new CouldNotStartOfflineEndpoint { HostName = "localhost", PortNumber = port })
                        })
                    }
                }.ToRpcException();
            }

            // The two flag values give distinct ports, so the caller can tell that
            // LoadCurrentDevices reached the server: true yields 60071 and false yields 60072.
            return Task.FromResult(new CreateOfflineEndpointResponse { Port = request.LoadCurrentDevices ? 60071 : 60072 });
        }
    }

    [Fact]
    public async Task CreateOfflineEndpointReturnsThePortOfTheNewEndpoint()
    {
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<FakeNetworkState>(), new FakeNetworkState());
        var adapter = new GrpcControllerNetworkStateAdapter(server.Address);

        var endpoint = await adapter.CreateOfflineEndpoint(loadCurrentDevices: true);

        Assert.Equal(60071, endpoint.Port);
    }

    [Fact]
    public async Task AnEndpointThatCannotStartIsReportedWithItsPort()
    {
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<FakeNetworkState>(), new FakeNetworkState { FailingPort = 60075 });
        var adapter = new GrpcControllerNetworkStateAdapter(server.Address);

        var exception = await Assert.ThrowsAsync<OfflineModeServiceCreationException>(() => adapter.CreateOfflineEndpoint(false));

        // The port and host come from the innermost details, here 60075 and localhost.
        Assert.Equal(60075, exception.PortNumber);
        Assert.Equal("localhost", exception.HostName);
    }

    [Fact]
    public async Task AnyOtherFailureReachesTheCallerAsACommunicationException()
    {
        await using var server = await TestServer.StartAsync(app => app.MapGrpcService<FakeNetworkState>(), new FakeNetworkState { FailsInHandler = true });
        var adapter = new GrpcControllerNetworkStateAdapter(server.Address);

        var exception = await Assert.ThrowsAsync<CommunicationException>(() => adapter.CreateOfflineEndpoint(false));

        // The RpcException raised by the call is kept as the inner exception.
        Assert.IsType<RpcException>(exception.InnerException);
    }
}
