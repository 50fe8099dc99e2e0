/*
 * Turns each entity discovery message streamed from the gRPC service into its DTO form and raises
 * it through the base adapter's event.
 */
using Communication.Interfaces;
using Communication.Interfaces.Controller;
using GrpcAdapters.Converters;
using ElleLio.GRPC;
using EntityDiscoverEvent = ElleLio.GRPC.EntityDiscoverEvent;

namespace GrpcAdapters
{
    public partial class GrpcControllerAdapter :
        GrpcBaseAdapter<EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>,
        IControllerAdapter,
        IChannelChangableAdapter
    {
        protected override void HandleEvent(EntityDiscoverEvent grpcModel)
        {
            OnEventReceived(grpcModel.ToDto());
        }
    }
}
