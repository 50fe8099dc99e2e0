/*
 * Serves the controller over gRPC. Handlers across the partial files of this class look up
 * entities through EntitiesController, act through the controller that owns the entity or through
 * the injected aggregator, and run inside RequestHandlerHelper so that failures become gRPC
 * statuses. Three publishers carry entity, remote-controller and pending-operation events to
 * streaming subscribers. Each subscribe call first receives the current state as a snapshot
 * addressed only to it, then stays open for the live events that the handlers broadcast. Stop
 * undoes the event wiring and then stops the publishers.
 */
using ControllerGrpc.Exceptions;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using System.Buffers;
using System.Collections.Immutable;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService(IControllerAgregator controllerManager) : ElleLio.GRPC.Controller.ControllerBase, IGrpcService
    {
        private readonly IControllerAgregator _controllerManager = controllerManager;

        /// <summary>
        /// One publisher per event stream; the matching On* handlers feed them and Stop shuts them
        /// down.
        /// </summary>
        private readonly Publisher<EntityDiscoverEvent> _entityDiscoverPublisher = new();
        private readonly Publisher<PendingOperationStateEvent> _pendingOperationStatePublisher = new();
        private readonly Publisher<RemoteControllerDiscoverEvent> _remoteControllerDiscoverPublisher = new();

        /// <summary>
        /// A getter rather than a cached field, so every access reads the store the aggregator
        /// holds at that moment.
        /// </summary>
        private IPendingOperationDataStore PendingOperationDataStore => _controllerManager.PendingOperationsDataStore;

        /// <summary>
        /// Each event is detached before its publisher is stopped, so new data-store events no
        /// longer reach a publisher once it has stopped.
        /// </summary>
        public void Stop()
        {
            ((IAvdeccEntitiesDataStore)EntitiesController).EntityDiscovered -= OnEntityDiscovered;
            ((IAvdeccEntitiesDataStore)EntitiesController).EntityUpdated -= OnEntityUpdated;
            ((IAvdeccEntitiesDataStore)EntitiesController).EntityOffline -= OnEntityOffline;
            _entityDiscoverPublisher.Stop();

            PendingOperationDataStore.PendingOperationStateChanged -= OnPendingOperationStateChanged;
            _pendingOperationStatePublisher.Stop();

            ((IAvdeccEntitiesDataStore)EntitiesController).RemoteControllerOnline -= OnRemoteControllerOnline;
            ((IAvdeccEntitiesDataStore)EntitiesController).RemoteControllerOffline -= OnRemoteControllerOffline;
            _remoteControllerDiscoverPublisher.Stop();
        }

        public override async Task SubscribeEntityDiscoverEvents(EmptyRequest request, IServerStreamWriter<EntityDiscoverEvent> responseStream, ServerCallContext context)
        {
            // The observer wraps this call's response stream and context; its Task is what keeps
            // the call alive further down.
            var observer = new ObserverContext<EntityDiscoverEvent>(responseStream, context, logger, "EntityDiscoverEvent");
            foreach (var entity in EntitiesController.Entities)
            {
                // Publish addresses the snapshot event to this observer only, so existing
                // subscribers do not see it again; live changes come through NotifyObservers in
                // the event handlers.
                _entityDiscoverPublisher.Publish(new PublishEvent<EntityDiscoverEvent>(observer, CreateEntityOnlineEvent(entity)));
            }
            // Awaiting the observer holds the server-streaming call open until the observer's task
            // completes; returning earlier would end the stream.
            await observer.Task;
        }

        public override async Task SubscribeRemoteControllerDiscoverEvents(EmptyRequest request, IServerStreamWriter<RemoteControllerDiscoverEvent> responseStream, ServerCallContext context)
        {
            var observer = new ObserverContext<RemoteControllerDiscoverEvent>(responseStream, context, logger, "RemoteControllerDiscoverEvent");
            foreach (var controller in EntitiesController.RemoteControllers)
            {
                // Offline controllers are left out of the snapshot, so a new subscriber learns
                // only about the controllers that are online now.
                if (controller.IsOnline)
                    _remoteControllerDiscoverPublisher.Publish(new PublishEvent<RemoteControllerDiscoverEvent>(observer, CreateRemoteControllerDiscoverOnlineEvent(controller)));
            }
            await observer.Task;
        }

        public override async Task SubscribePendingOperationStateChangeEvents(EmptyRequest request, IServerStreamWriter<PendingOperationStateEvent> responseStream, ServerCallContext context)
        {
            var observer = new ObserverContext<PendingOperationStateEvent>(responseStream, context, logger, "PendingOperationStateEvent");
            foreach (var operation in PendingOperationDataStore.GetPendingOperationIds())
            {
                // The event carries only the operation id; caption, timeout and state are what
                // GetPendingOperation returns.
                _pendingOperationStatePublisher.Publish(new PublishEvent<PendingOperationStateEvent>(observer, new PendingOperationStateEvent() { OperationId = operation }));
            }
            await observer.Task;
        }

        public override Task<PendingOperationCancelResponse> CancelPendingOperation(PendingOperationCancelRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // RpcException keeps NotFound as the status, because HandleRequestSafe passes an
                // RpcException's status code through unchanged.
                if (!PendingOperationDataStore.Contains(request.OperationId))
                {
                    throw new RpcException(new Status(StatusCode.NotFound, $"Operation {request.OperationId} not found"));
                }

                _controllerManager.CancelOperation(request.OperationId);

                return Task.FromResult(new PendingOperationCancelResponse() { });
            });
        }
    }
}
