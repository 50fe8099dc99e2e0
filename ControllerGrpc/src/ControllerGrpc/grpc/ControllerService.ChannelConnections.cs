/*
 * Serves the channel-connection, listener-state, observation and ProgId gRPC calls by handing each
 * request to the controller manager. The unary handlers copy protobuf repeated and map fields into
 * arrays and dictionaries, call the RedundantAvdeccEntitiesController synchronously, and return an
 * already completed task. The streaming handlers register an observer with a publisher, post the
 * initial events to it, and then await the registration task, which keeps the stream open.
 */
using ControllerServiceModel;
using Google.Protobuf;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService : Controller.ControllerBase, IGrpcService
    {
        public override Task<PreviewCreateChannelConnectionsResponse> PreviewCreateChannelConnections(
       PreviewCreateChannelConnectionsRequest request,
       ServerCallContext context)
        {
            // The preview call gets the same three arguments as CreateChannelConnections. It
            // reports the outcome without this handler applying any connection.
            var result = _controllerManager.RedundantAvdeccEntitiesController.PreviewConnectChannelBased(
                request.TalkerEntityId,
                request.ListenersEntityId.ToArray(),
                request.ListenerClusterToTalkerClusterConnections.ToDictionary());

            // AbleToProcess is true only when no requested pair is impossible. For example, with
            // three requested pairs of which one fails, it is false and NotAbleToConnect holds one
            // entry. The stream-interruption flag is passed through unchanged.
            var response = new PreviewCreateChannelConnectionsResponse
            {
                AbleToProcess = result.NotPossibleToConect.Count == 0,
                InteruptionOfStreams = result.StreamInteruption
            };

            // Each impossible pair becomes a gRPC ChannelConnection carrying only its talker and
            // listener cluster indexes.
            response.NotAbleToConnect.AddRange(result.NotPossibleToConect.Select(connection => new ElleLio.GRPC.ChannelConnection
            {
                TalkerCluster = connection.TalkerClusterIndex,
                ListenerCluster = connection.ListenerClusterIndex
            }));

            return Task.FromResult(response);
        }

        public override Task<CreateChannelConnectionsResponse> CreateChannelConnections(
            CreateChannelConnectionsRequest request,
            ServerCallContext context)
        {
            // Nothing is returned from the connect call, so the response is always empty. A
            // failure reaches the client only as an exception thrown by this call.
            _controllerManager.RedundantAvdeccEntitiesController.ConnectChannelBased(
                request.TalkerEntityId,
                request.ListenersEntityId.ToArray(),
                request.ListenerClusterToTalkerClusterConnections.ToDictionary());

            return Task.FromResult(new CreateChannelConnectionsResponse());
        }

        public override Task<CreateChannelConnectionsResponse> RemoveChannelConnections(
            RemoveChannelConnectionsRequest request, ServerCallContext context)
        {
            // Listener ids and cluster indexes go in as two separate arrays. How they pair up is
            // decided inside DisconnectListenersChannels.
            _controllerManager.RedundantAvdeccEntitiesController.DisconnectListenersChannels(
                    request.ListenersEntityId.ToArray(),
                    request.ClusterIndexes.ToArray());

            return Task.FromResult(new CreateChannelConnectionsResponse());
        }

        public override Task<SetListenersStateResponse> SetListenersState(SetListenersStateRequest request, ServerCallContext context)
        {
            // Keys, stream indexes, channels and clusters are cast to ushort, so out-of-range
            // values wrap in an unchecked context. For example, 65536 becomes 0. Mappings is a
            // lazy Select that is rebuilt each time the consumer enumerates it.
            ListenerStateConfiguration listenerStateConfiguration = new ListenerStateConfiguration
            {
                StreamConnections = request.StreamConnections.ToDictionary(kvp => (ushort)kvp.Key, kvp => new ControllerServiceModel.TalkerStreamId(
                    kvp.Value.TalkerEntityId,
                    (ushort)kvp.Value.TalkerStreamIndex)),
                Mappings = request.Mappings.Select(mapping => new ControllerServiceModel.Datastore.Model.RelativeChannelMapping(
                    (ushort)mapping.StreamIndex,
                    (ushort)mapping.StreamChannel,
                    (ushort)mapping.ClusterIndex)),
                NotConnectedStreamFormats = request.NotConnectedStreamFormats.ToDictionary(kvp => (ushort)kvp.Key, kvp => kvp.Value),
            };

            // The same configuration is applied to every listener id in the request.
            this._controllerManager.RedundantAvdeccEntitiesController.SetListenersState(
                request.ListenersEntityIds.ToArray(),
                listenerStateConfiguration);

            return Task.FromResult(new SetListenersStateResponse());
        }

        public override async Task ObserveEntityDiscovery(
            ControllerSubscription request,
            IServerStreamWriter<EntityDiscoverEvent> responseStream,
            ServerCallContext context)
        {
            var observer = new ObserverContext<EntityDiscoverEvent>(responseStream, context);
            // The observer is added before the initial events are posted, so events the publisher
            // sends during that posting can also reach it. Awaiting the add task last keeps the
            // server stream alive, because the stream ends when this method returns.
            var addObserverTask = _entityDiscoverPublisher.AddObserver(observer);

            PostInitialObserveEntityDiscoveryEvents(observer);

            await addObserverTask;
        }

        public override async Task ObservePendingOperations(
            PendingOperationsSubscription request,
            IServerStreamWriter<PendingOperationStateEvent> responseStream,
            ServerCallContext context)
        {
            var observer = new ObserverContext<PendingOperationStateEvent>(responseStream, context);
            // Pending operations use the same order: register, post the current state, then await
            // registration.
            var addObserverTask = _pendingOperationStatePublisher.AddObserver(observer);

            PostInitialPendingOperationsEvents(observer);

            await addObserverTask;
        }

        public override async Task ObserveRemoteControllersDiscovery(
            ControllerSubscription request,
            IServerStreamWriter<RemoteControllerDiscoverEvent> responseStream,
            ServerCallContext context)
        {
            var observer = new ObserverContext<RemoteControllerDiscoverEvent>(responseStream, context);
            // Remote controllers use the same register-post-await order as entity discovery.
            var addObserverTask = _remoteControllerDiscoverPublisher.AddObserver(observer);

            PostInitialObserveRemoteControllersEvents(observer);

            await addObserverTask;
        }

        public override Task<GetProgIdResponse> GetControllerProgId(GetProgIdRequest request, ServerCallContext context)
        {
            // The ProgId result is turned into a string with ToString, and the request index is
            // echoed back with it.
            string jsonResult = this._controllerManager.GetProgId(request.Index).ToString();

            return Task.FromResult(new GetProgIdResponse()
            {
                Index = request.Index,
                ProgId = jsonResult,
            });
        }
    }
}
