/*
 * Follows discovery of remote controllers through the Controller service. It turns each discovery
 * event into args that carry the entity id, whether it is online, and its name. The client must be
 * set through SetChannel before the stream is created.
 */
using Communication.Interfaces;
using Communication.Interfaces.Controller;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using ElleLio.GRPC;
using Grpc.Core;
using Grpc.Net.Client;
using static ElleLio.GRPC.Controller;

namespace GrpcAdapters
{
    public class GrpcRemoteControllersAdapter :
        GrpcBaseAdapter<RemoteControllerDiscoverEvent, RemoteControllerDiscoveryEventReceivedEventArgs>
        , IRemoteControllersAdapter, IChannelChangableAdapter
    {
        private ControllerClient _client;

        public void SetChannel(GrpcChannel grpcChannel)
        {
            AssertNotRunning();

            _client = new ControllerClient(grpcChannel);
        }

        protected override AsyncServerStreamingCall<RemoteControllerDiscoverEvent> CreateEventStream(CancellationToken hostCancellationToken)
        {
            return _client.ObserveRemoteControllersDiscovery(
                new ControllerSubscription(), deadline: null, cancellationToken: hostCancellationToken);
        }

        protected override void HandleEvent(RemoteControllerDiscoverEvent response)
        {
            OnEventReceived(new RemoteControllerDiscoveryEventReceivedEventArgs(
                response.EntityId, response.IsOnline, response.HasName ? response.Name : null));
        }
    }
}
