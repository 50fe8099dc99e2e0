using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    /// <summary>
    /// Construction, teardown and the observers of the controller service: entity discovery,
    /// remote controllers and pending operations.
    /// </summary>
    internal partial class ControllerService : ElleLio.GRPC.Controller.ControllerBase, IGrpcService
    {
        public ControllerService(IControllerAgregator controllerManager)
        {
            _controllerManager = controllerManager;
            _entityDiscoverPublisher = new Publisher<EntityDiscoverEvent>();
            _pendingOperationStatePublisher = new Publisher<PendingOperationStateEvent>();
            _remoteControllerDiscoverPublisher = new Publisher<RemoteControllerDiscoverEvent>();

            EntitiesDataStore.EntityDiscovered += OnEntityDiscovered;
            EntitiesDataStore.EntityUpdated += OnEntityUpdated;
            EntitiesDataStore.EntityOffline += OnEntityOffline;
            EntitiesDataStore.RemoteControllerOnline += OnRemoteControllerOnline;
            EntitiesDataStore.RemoteControllerOffline += OnRemoteControllerOffline;
            PendingOperationDataStore.PendingOperationStateChanged += OnPendingOperationStateChanged;
        }

        private IRedundantAvdeccEntitiesController EntitiesController => _controllerManager.RedundantAvdeccEntitiesController;

        /// <summary>
        /// The redundant controller is also the data store that raises the entity events.
        /// </summary>
        private IAvdeccEntitiesDataStore EntitiesDataStore => (IAvdeccEntitiesDataStore)EntitiesController;

        private IPendingOperationDataStore PendingOperationDataStore => _controllerManager.PendingOperationsDataStore;

        public ServerServiceDefinition ServerServiceDefinition => ElleLio.GRPC.Controller.BindService(this);

        public bool HasAnyObserver() =>
            _entityDiscoverPublisher.NumberOfObservers + _pendingOperationStatePublisher.NumberOfObservers + _remoteControllerDiscoverPublisher.NumberOfObservers > 0;

        public void Stop()
        {
            EntitiesDataStore.EntityDiscovered -= OnEntityDiscovered;
            EntitiesDataStore.EntityUpdated -= OnEntityUpdated;
            EntitiesDataStore.EntityOffline -= OnEntityOffline;
            _entityDiscoverPublisher.Stop();

            PendingOperationDataStore.PendingOperationStateChanged -= OnPendingOperationStateChanged;
            _pendingOperationStatePublisher.Stop();

            EntitiesDataStore.RemoteControllerOnline -= OnRemoteControllerOnline;
            EntitiesDataStore.RemoteControllerOffline -= OnRemoteControllerOffline;
            _remoteControllerDiscoverPublisher.Stop();
        }
    }
}
