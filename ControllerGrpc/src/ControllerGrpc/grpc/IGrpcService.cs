/*
 * Lets a host bind a gRPC service, check for stream observers and stop it.
 */
using Grpc.Core;

namespace ControllerGrpc.grpc
{
    public interface IGrpcService
    {
        ServerServiceDefinition ServerServiceDefinition { get; }

        bool HasAnyObserver();

        void Stop();
    }
}
