/*
 * Handlers that turn pending-operation and remote-controller events into messages for their
 * publishers, plus two calls that act on an entity's media locking redundancy configuration
 * through the controller that owns the entity. Both calls treat an empty
 * TargetMediaLockingRedundancyConfigurationPrimaryKey as no key and pass null.
 */
using ControllerGrpc.Exceptions;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Grpc.Core;
using ElleLio.GRPC;
using System.Buffers;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        private void OnPendingOperationStateChanged(object? sender, PendingOperationStateChangeEvent eventArg)
        {
            _pendingOperationStatePublisher.NotifyObservers(new()
            {
                OperationId = eventArg.OperationId
            });
        }

        private void OnRemoteControllerOnline(object? sender, AvdeccControllerEventArgs eventArg)
        {
            // Online events use the same builder as the subscription snapshot, so live and
            // snapshot messages have the same shape.
            _remoteControllerDiscoverPublisher.NotifyObservers(CreateRemoteControllerDiscoverOnlineEvent(eventArg.Controller));
        }

        private void OnRemoteControllerOffline(object? sender, AvdeccControllerEventArgs eventArg)
        {
            // The offline message carries only the MAC address and the entity id.
            _remoteControllerDiscoverPublisher.NotifyObservers(new()
            {
                Type = RemoteControllerDiscoverEventType.RemoteControllerOffline,
                Network = new()
                {
                    MacAddress = eventArg.Controller.MacAddress.ToBytes(),
                },
                Entity = new()
                {
                    EntityId = eventArg.Controller.RemoteEntity.EntityID.EntityId,
                },
            });
        }

        // LoadVirtualEntityModel methods

        public override Task<LoadVirtualEntityModelResponse> LoadVirtualEntityModel(LoadVirtualEntityModelRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // An empty byte field means no target key, so null is passed instead of an empty
                // buffer; a non-empty key is converted with ToBytes.
                Memory<byte>? targetMediaLockingRedundancyConfigurationPrimaryKey = request.TargetMediaLockingRedundancyConfigurationPrimaryKey.Length > 0 ? request.TargetMediaLockingRedundancyConfigurationPrimaryKey.ToBytes() : null;

                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var firstController))
                {
                    throw new RpcException(new Status(StatusCode.NotFound, $"Entity {request.EntityId} not found"));
                }

                // Only FirstCommitCommit with a Registered model does any work; Virtual models and
                // Edit mode fail with Unimplemented.
                switch (request.EditMode)
                {
                    case EditMode.FirstCommitCommit:
                        {
                            switch (request.ModelType)
                            {
                                case ModelType.Registered:
                                    {
                                        firstController.LoadRegisteredAvdeccEntityModel(
                                            request.EntityId,
                                            targetMediaLockingBindingPrimaryKey: targetMediaLockingRedundancyConfigurationPrimaryKey,
                                            dontUsePersistedValue: request.DontUsePersistedValue,
                                            saveDump: request.SaveDump);
                                        break;
                                    }
                                case ModelType.Virtual:

                                    throw new RpcException(new Status(StatusCode.Unimplemented, "To be implemented"));
                            }

                            break;
                        }

                    case EditMode.Edit:

                        throw new RpcException(new Status(StatusCode.Unimplemented, "To be implemented"));

                    default:

                        // ArgumentOutOfRangeException is an ArgumentException, so an unknown
                        // EditMode reaches the client as InvalidArgument.
                        throw new ArgumentOutOfRangeException(nameof(request), $"Invalid edit mode: {request.EditMode}");
                }

                return Task.FromResult(new LoadVirtualEntityModelResponse() { });
            });
        }

        public override Task<PrepareAndReadyToConnectResponse> PrepareAndReadyToConnect(PrepareAndReadyToConnectRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                Memory<byte>? targetMediaLockingRedundancyConfigurationPrimaryKey = request.TargetMediaLockingRedundancyConfigurationPrimaryKey.Length > 0 ? request.TargetMediaLockingRedundancyConfigurationPrimaryKey.ToBytes() : null;

                // Only the owning controller is needed; the entity itself is discarded.
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out _, out var firstController))
                {
                    throw new RpcException(new Status(StatusCode.NotFound, $"Entity {request.EntityId} not found"));
                }

                // The network configuration index is narrowed to ushort before the controller
                // prepares the switch.
                firstController.PrepareForMediaLockingRedundancyConfigurationSwitching(
                    request.EntityId,
                    configurationIndex: (ushort)request.NetworkConfigurationIndex,
                    targetMediaLockingBindingPrimaryKey: targetMediaLockingRedundancyConfigurationPrimaryKey);

                return Task.FromResult(new PrepareAndReadyToConnectResponse() { });
            });
        }
    }
}
