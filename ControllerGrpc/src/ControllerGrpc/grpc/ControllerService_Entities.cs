/*
 * Turns entity events from the data store into EntityDiscoverEvent messages and broadcasts them to
 * every subscriber of the entity discovery stream.
 */
using ControllerGrpc.Exceptions;
using ControllerServiceModel.Datastore;
using Grpc.Core;
using ElleLio.GRPC;
using System.Collections.Immutable;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        // Discovery event handling
        private void OnEntityDiscovered(object? sender, ControllerServiceModel.Datastore.Model.IAvdeccEntity entity)
        {
            _entityDiscoverPublisher.NotifyObservers(CreateEntityOnlineEvent(entity));
        }

        private void OnEntityUpdated(object? sender, EntityUpdatedEventArgs eventArg)
        {
            // Only descriptor updates are forwarded; every other UpdateType raises no event for
            // subscribers.
            if (eventArg.UpdateType == UpdateType.EntityDescriptorUpdated)
            {
                _entityDiscoverPublisher.NotifyObservers(new()
                {
                    Type = EntityDiscoverEventType.EntityUpdated,
                    Entity = CreateEntityDetails(eventArg.Entity),
                });
            }
        }

        private void OnEntityOffline(object? sender, EntityOfflineEventArgs eventArg)
        {
            // The offline event still carries full entity details, built from the entity named in
            // the event arguments.
            _entityDiscoverPublisher.NotifyObservers(new()
            {
                Type = EntityDiscoverEventType.EntityOffline,
                Entity = CreateEntityDetails(eventArg.Entity),
            });
        }
    }
}
