/*
 * Read-only handlers that turn the entity model into response messages. Single-entity lookups go
 * through TryGetAnyEntity and fail with NotFound. The list calls take everything
 * EntitiesController holds, with local and remote entities either merged into one list or kept in
 * separate fields.
 */
using ControllerGrpc.Exceptions;
using ControllerServiceModel.AecpCommands.Entity;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        public override Task<GetAvdeccEntityResponse> GetAvdeccEntity(GetAvdeccEntityRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // TryGetAnyEntity also returns the owning controller, which a read does not need,
                // hence the discard.
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out _))
                {
                    // HandleRequestSafe turns NotFoundException into StatusCode.NotFound and logs
                    // it at Debug level.
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                var details = CreateEntityDetails(entity);

                return Task.FromResult(new GetAvdeccEntityResponse
                {
                    Entity = details,
                });
            });
        }

        public override Task<GetNetworkEntitiesResponse> GetNetworkEntities(GetNetworkEntitiesRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Cast gives the local entities the IAvdeccEntity element type so they can be
                // concatenated with RemoteEntities; local entities come first. The query is lazy
                // and runs once, when the repeated field initializer adds it.
                var entities = EntitiesController.Entities
                    .Cast<IAvdeccEntity>()
                    .Concat(EntitiesController.RemoteEntities)
                    .Select(e => CreateEntityDetails(e));

                return Task.FromResult(new GetNetworkEntitiesResponse
                {
                    Entities = { entities }
                });
            });
        }

        public override Task<GetNetworkEntityMapResponse> GetNetworkEntityMap(GetNetworkEntityMapRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Unlike GetNetworkEntities, local and remote entities go into separate fields
                // here, and each one is built with CreateEntityMapDetails instead of
                // CreateEntityDetails.
                return Task.FromResult(new GetNetworkEntityMapResponse
                {
                    Identifier = intf_avdecc_imgui.Utils.Value,
                    Version = intf_avdecc_imgui.IntfAvdeccImgui.CurrentVersion,
                    HasUutComplaint = intf_avdecc_imgui.IntfAvdeccImgui.HasUutComplaint(),
                    HasControllerPropertyChanged = intf_avdecc_imgui.IntfAvdeccImgui.HasControllerPropertyChanged(),
                    MappedCities = ControllerController.ControllerGrpcApi.CreateNetworkEntityMapCityInfo(),
                    Entities =
                    {
                        EntitiesController.Entities.Select(e => CreateEntityMapDetails(e))
                    },
                    RemoteEntities =
                    {
                        EntitiesController.RemoteEntities.Select(e => CreateEntityMapDetails(e))
                    },
                });
            });
        }

        public override Task<GetNetworkControllersResponse> GetNetworkControllers(GetNetworkControllersRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // One entry per remote controller, carrying its MAC address bytes, its entity id
                // and name, and ControllerCapabilities as its numeric value cast to uint.
                return Task.FromResult(new GetNetworkControllersResponse
                {
                    Controllers =
                    {
                        EntitiesController.RemoteControllers.Select(c => new NetworkControllerDetails()
                        {
                            Network = new()
                            {
                                MacAddress = c.MacAddress.ToBytes(),
                            },
                            Entity = new()
                            {
                                EntityId = c.RemoteEntity.EntityID.EntityId,
                                EntityName = c.RemoteEntity.EntityName,
                            },
                            ControllerCapabilities = (uint)c.ControllerCapabilities,
                        })
                    },
                });
            });
        }
    }
}
