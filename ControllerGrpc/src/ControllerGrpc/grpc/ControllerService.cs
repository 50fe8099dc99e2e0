using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Google.Protobuf;
using Grpc.Core;
using Sentry;
using DataModel = global::ControllerServiceModel.Datastore.Model;
using GrpcDataModel = ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService : ElleLio.GRPC.Controller.ControllerBase, IGrpcService
    {
        private readonly IControllerAgregator _controllerManager;

        /// <summary>
        /// Each publisher delivers one event type to subscribed clients, and they are separate so
        /// that clients can subscribe to each kind of event on its own.
        /// </summary>
        private readonly Publisher<ElleLio.GRPC.EntityDiscoverEvent> _entityDiscoverPublisher;

        /// <summary>
        ///     Names of the entity properties that should be ignored when comparing old and updated entity.
        ///     Those are entity's properties that are only set locally and are related
        ///     to internal controller operations, not to real state of entity.
        /// </summary>
        private static readonly List<string> _ignoredUpdateProperties = ["Streams", "SamplingRates", "Locale"];
        private readonly Publisher<GrpcDataModel.PendingOperationStateEvent> _pendingOperationStatePublisher;
        private readonly Publisher<GrpcDataModel.RemoteControllerDiscoverEvent> _remoteControllerDiscoverPublisher;

        /// <summary>
        ///     Creates discover event announcing that a remote controller is online.
        /// </summary>
        /// <param name="controller"></param>
        private static GrpcDataModel.RemoteControllerDiscoverEvent CreateRemoteControllerDiscoverEvent(
            DataModel.AvdeccController controller)
        {
            var remoteControllerEvent = new GrpcDataModel.RemoteControllerDiscoverEvent();
            remoteControllerEvent.EntityId = controller.EntityId;
            // IsOnline is always true here; this event only announces a controller that is online.
            remoteControllerEvent.IsOnline = true;
            remoteControllerEvent.Name = controller.Name;
            return remoteControllerEvent;
        }

        /// <summary>
        ///     Builds grpc configuration from the datastore configuration.
        /// </summary>
        /// <param name="configuration"></param>
        private static GrpcDataModel.Configuration BuildGrpcConfiguration(DataModel.IConfiguration configuration)
        {
            // Only the name and the selection flag are copied into the grpc configuration.
            var grpcConfiguration = new GrpcDataModel.Configuration();
            grpcConfiguration.Name = configuration.Name;
            grpcConfiguration.IsSelected = configuration.IsSelected;
            return grpcConfiguration;
        }

        /// <summary>
        ///     Creates discover event announcing that an entity went offline.
        /// </summary>
        /// <param name="entityId"></param>
        private static ElleLio.GRPC.EntityDiscoverEvent CreateEntityOfflineEvent(ulong entityId)
        {
            // Only the entity ID is sent, because nothing else about an offline entity is
            // reported.
            var entityOfflineEvent = new GrpcDataModel.EntityOfflineEvent { EntityId = entityId };
            var discoverEvent = new ElleLio.GRPC.EntityDiscoverEvent();
            discoverEvent.Type = GrpcDataModel.EntityDiscoverEventType.EntityOffline;
            // The offline payload is packed into Any, so the client must check Type before
            // unpacking it as EntityOfflineEvent.
            discoverEvent.Event = Google.Protobuf.WellKnownTypes.Any.Pack(entityOfflineEvent);
            return discoverEvent;
        }

        /// <summary>
        ///     Sends the current pending operation states to the given observer.
        /// </summary>
        /// <param name="context"></param>
        private void PublishPendingOperationStates(ObserverContext<GrpcDataModel.PendingOperationStateEvent> context)
        {
            // Publishes to the given observer context only, with the state of every pending
            // operation currently held in the datastore. Subscribers get the current snapshot this
            // way rather than waiting for the next change.
            _pendingOperationStatePublisher.Publish(new PublishEvent<GrpcDataModel.PendingOperationStateEvent>(
                context,
                GetPendingOperationStateEvent(PendingOperationDataStore.GetPendingOperationStates().Keys)));
        }
    }
}
