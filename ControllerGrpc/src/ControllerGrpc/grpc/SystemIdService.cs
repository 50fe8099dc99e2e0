/*
 * Serves the system-ID gRPC API on top of a controller: each unary call converts its protobuf
 * request into a controller call inside RequestHandlerHelper.HandleRequestSafe and wraps the
 * result in a response. The controller's added and removed events become ObserveSystemIdsEvent
 * messages broadcast through one shared publisher, while each new observer first gets a snapshot
 * of all current systems sent to it alone. Stop detaches from the controller and stops the
 * publisher.
 */
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using static ElleLio.GRPC.SystemIdService;
using ControllerServiceModel;

namespace ControllerGrpc.grpc
{
    public class SystemIdService : SystemIdServiceBase, IGrpcService
    {
        /// <summary>
        /// One publisher fans events out to all open ObserveSystemIds streams; HasAnyObserver and
        /// Stop both act on it.
        /// </summary>
        private readonly Publisher<ObserveSystemIdsEvent> _systemIdPublisher;
        private readonly ISystemIdController _controller;

        /// <summary>
        /// Subscribing here ties the controller's events to this instance until Stop removes the
        /// handlers.
        /// </summary>
        public SystemIdService(ISystemIdController controller)
        {
            _controller = controller;
            _systemIdPublisher = new Publisher<ObserveSystemIdsEvent>();
            _controller.SystemIDRemoved += SystemRemoved;
            _controller.SystemIDAdded += SystemAdded;
        }

        public override Task<SetSystemIdForEntitiesResponse> SetSystemIdForEntities(SetSystemIdForEntitiesRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Each entity key maps to a model SystemId built from the request's identifier and
                // name; protobuf map keys are unique, so ToDictionary cannot meet a duplicate key.
                _controller.SetSystemForEntities(request.NewSystemIdForEntities.ToDictionary(x => x.Key, x => new ControllerServiceModel.SystemId(x.Value.Identifier, x.Value.Name)));
                return Task.FromResult(new SetSystemIdForEntitiesResponse());
            });
        }

        public override Task<ReplaceSystemIdResponse> ReplaceSystemId(ReplaceSystemIdRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                var replacedIdentier = _controller.ReplaceSystem(request.IdentifierToReplace, request.NewName);
                // The response pairs the identifier the controller returns with the requested
                // name, rather than reading the name back from the controller.
                return Task.FromResult(new ReplaceSystemIdResponse() { NewStystemID = new SystemID { Identifier = replacedIdentier, Name = request.NewName }});
            });
        }

        public override Task<AddNewSystemIdResponse> AddNewSystemId(AddNewSystemIdRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                var newIdentifier = _controller.AddSystem(request.Name);
                return Task.FromResult(new AddNewSystemIdResponse() { CreatedSystemId = new SystemID { Identifier = newIdentifier, Name = request.Name } });
            });
        }

        public override Task<RemoveSystemIdResponse> RemoveSystemId(RemoveSystemIdRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                _controller.RemoveSystem(request.Identifier);
                return Task.FromResult(new RemoveSystemIdResponse());
            });
        }

        /// <summary>
        /// The observer is registered before its snapshot is sent; the publisher's task is returned
        /// as is, and gRPC keeps the stream open until that task completes.
        /// </summary>
        public override Task ObserveSystemIds(ObserveSystemIdsRequest request, IServerStreamWriter<ObserveSystemIdsEvent> responseStream, ServerCallContext context)
        {
            var observer = new ObserverContext<ObserveSystemIdsEvent>(responseStream, context);
            var task = _systemIdPublisher.AddObserver(observer);
            PostInitialObserveSystemId(observer);
            return task;
        }

        /// <summary>
        /// Broadcasts a removal as an event carrying exactly one entry in Removed.
        /// </summary>
        private void SystemRemoved(object? sender, SystemIdRemovedEventArgs e)
        {
            var observeSystemIdsEvent = new ObserveSystemIdsEvent();
            var systemID = new SystemID { Identifier = e.SystemId, Name = e.SystemName };
            observeSystemIdsEvent.Removed.Add(systemID);
            _systemIdPublisher.NotifyObservers(observeSystemIdsEvent);
        }

        /// <summary>
        /// Collects every current system into the Added list of a single event and publishes it
        /// only to this observer; with no systems the event still goes out with an empty list.
        /// </summary>
        private void PostInitialObserveSystemId(ObserverContext<ObserveSystemIdsEvent> observer)
        {
            var observeSystemIdsEvent = new ObserveSystemIdsEvent();
            using (var systemIdEnumerator = _controller.Systems.GetEnumerator())
            {
                while (systemIdEnumerator.MoveNext())
                {
                    var (id, name) = systemIdEnumerator.Current;
                    observeSystemIdsEvent.Added.Add(new SystemID { Identifier = id, Name = name });
                }
            }
            _systemIdPublisher.Publish(new PublishEvent<ObserveSystemIdsEvent>(observer, observeSystemIdsEvent));
        }

        private void SystemAdded(object? sender, SystemIdAddedEventArgs e)
        {
            var observeSystemIdsEvent = new ObserveSystemIdsEvent();
            var systemID = new SystemID { Identifier = e.SystemId, Name = e.SystemName };
            observeSystemIdsEvent.Added.Add(systemID);
            _systemIdPublisher.NotifyObservers(observeSystemIdsEvent);
        }

        /// <summary>
        /// BindService builds a fresh definition from this instance on every read.
        /// </summary>
        public ServerServiceDefinition ServerServiceDefinition => BindService(this);

        public bool HasAnyObserver()
        {
            return _systemIdPublisher.NumberOfObservers > 0;
        }

        public void Stop()
        {
            // Removing both handlers stops the controller from calling into a stopped service.
            _controller.SystemIDRemoved -= SystemRemoved;
            _controller.SystemIDAdded -= SystemAdded;

            _systemIdPublisher?.Stop();
        }
    }
}
