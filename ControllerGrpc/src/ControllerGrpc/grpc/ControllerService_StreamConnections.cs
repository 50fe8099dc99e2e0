/*
 * Lists talker and listener stream connection states in three scopes: every stream, remote streams
 * only, or the streams of one entity. For one entity, a specific port is used when EntityPortId is
 * given; otherwise the entity's primary port is found through TryGetAnyEntityPortQuad and paired
 * with its redundant port. The chosen port is viewed as talker or listener streams, and each
 * stream reports its own state. The two methods mirror each other, differing only in direction.
 */
using ControllerGrpc.Exceptions;
using ControllerGrpc.Extensions;
using ControllerServiceModel.Datastore;
using Grpc.Core;
using intf_avdecc_imgui;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        public override Task<GetTalkerStreamConnectionsResponse> GetTalkerStreamConnections(GetTalkerStreamConnectionsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                var talkerStreamConnectionStates = new List<TalkerStreamConnectionState>();
                switch (request.StreamConnectionResultType)
                {
                    // Both local and remote talker streams are included.
                    case StreamConnectionResultType.AllStreams:
                        var allTalkerStreams = EntitiesController.RemoteAndLocalTalkerStreams;
                        var allState = allTalkerStreams.Select(i => i.GetTalkerState());
                        talkerStreamConnectionStates.AddRange(allState);
                        break;
                    case StreamConnectionResultType.RemoteTalkerStreams:
                        var remoteTalkerStreams = EntitiesController.RemoteTalkerStreams;
                        var remoteState = remoteTalkerStreams.Select(i => i.GetTalkerState());
                        talkerStreamConnectionStates.AddRange(remoteState);
                        break;
                    case StreamConnectionResultType.EntityTalkerStreams:
                        // The null-forgiving operator only silences the compiler; PortId and its
                        // EntityId are read as given.
                        string entityId = request.PortId.EntityId!;

                        Port port = default!;
                        Port complementaryPort = null!;
                        // A given EntityPortId selects exactly that port, and no complementary
                        // port is attached.
                        if (request.PortId.EntityPortId is not null)
                        {
                            if (!EntitiesController.TryGetAnyEntityPort(entityId, request.PortId.EntityPortId, out var _, out port!))
                            {
                                // NotFoundException gives NotFound; the message names both the
                                // entity and the port id.
                                throw new NotFoundException($"Port not found: EntityId = {entityId}, PortId = {request.PortId.EntityPortId}");
                            }
                        }
                        else
                        {
                            Port? primaryPort;
                            Port? redundantPort;
                            // The quad lookup is tried with false first and with true only when
                            // that fails; whichever succeeds first supplies both ports.
                            if (!EntitiesController.TryGetAnyEntityPortQuad(entityId, false, out _, out primaryPort, out redundantPort) &&
                                !EntitiesController.TryGetAnyEntityPortQuad(entityId, true, out _, out primaryPort, out redundantPort))
                            {
                                throw new NotFoundException($"Port not found: EntityId = {entityId}");
                            }
                            // A lookup can succeed without a primary port, and that case is still
                            // refused with NotFound.
                            if (primaryPort is null)
                            {
                                throw new NotFoundException($"Invalid request. Entity {entityId} does not have primary port");
                            }
                            port = primaryPort;
                            // The redundant port may be null; it becomes the complementary port of
                            // the primary.
                            complementaryPort = redundantPort!;
                        }
                        // The complementary port is cast to the gRPC IEntityPort type and handed
                        // to AsTalker together with the chosen port.
                        var talkerStreams = port.AsTalker(complementaryPort: complementaryPort!.CastTo<ElleLio.GRPC.IEntityPort>());
                        var state = talkerStreams.Select(i => i.GetTalkerState());
                        talkerStreamConnectionStates.AddRange(state);
                        break;
                    // A result type meant for the other direction lands here as well; for example,
                    // RemoteListenerStreams sent to this method gives InvalidArgument.
                    default:
                        throw new ArgumentException($"Invalid request. Unknown type: {request.StreamConnectionResultType}");
                }

                var response = new GetTalkerStreamConnectionsResponse()
                {
                    TalkerStreamConnectionStates =
                    {
                        talkerStreamConnectionStates
                    }
                };
                return Task.FromResult(response);
            });
        }

        /// <summary>
        /// Same scopes and port selection as the talker method, using the listener collections,
        /// AsListener and GetListenerState.
        /// </summary>
        public override Task<GetListenerStreamConnectionsResponse> GetListenerStreamConnections(GetListenerStreamConnectionsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                var listenerStreamConnectionStates = new List<ListenerStreamConnectionState>();
                switch (request.StreamConnectionResultType)
                {
                    case StreamConnectionResultType.AllStreams:
                        var allListenerStreams = EntitiesController.RemoteAndLocalListenerStreams;
                        var allState = allListenerStreams.Select(i => i.GetListenerState());
                        listenerStreamConnectionStates.AddRange(allState);
                        break;
                    case StreamConnectionResultType.RemoteListenerStreams:
                        var remoteListenerStreams = EntitiesController.RemoteListenerStreams;
                        var remoteState = remoteListenerStreams.Select(i => i.GetListenerState());
                        listenerStreamConnectionStates.AddRange(remoteState);
                        break;
                    case StreamConnectionResultType.EntityListenerStreams:
                        string entityId = request.PortId.EntityId!;

                        Port port = default!;
                        Port complementaryPort = null!;
                        if (request.PortId.EntityPortId is not null)
                        {
                            if (!EntitiesController.TryGetAnyEntityPort(entityId, request.PortId.EntityPortId, out var _, out port!))
                            {
                                throw new NotFoundException($"Port not found: EntityId = {entityId}, PortId = {request.PortId.EntityPortId}");
                            }
                        }
                        else
                        {
                            Port? primaryPort;
                            Port? redundantPort;
                            if (!EntitiesController.TryGetAnyEntityPortQuad(entityId, false, out _, out primaryPort, out redundantPort) &&
                                !EntitiesController.TryGetAnyEntityPortQuad(entityId, true, out _, out primaryPort, out redundantPort))
                            {
                                throw new NotFoundException($"Port not found: EntityId = {entityId}");
                            }
                            if (primaryPort is null)
                            {
                                throw new NotFoundException($"Invalid request. Entity {entityId} does not have primary port");
                            }
                            port = primaryPort;
                            complementaryPort = redundantPort!;
                        }
                        var listenerStreams = port.AsListener(complementaryPort: complementaryPort!.CastTo<ElleLio.GRPC.IEntityPort>());
                        var state = listenerStreams.Select(i => i.GetListenerState());
                        listenerStreamConnectionStates.AddRange(state);
                        break;
                    // RemoteTalkerStreams or EntityTalkerStreams sent here fail with
                    // InvalidArgument.
                    default:
                        throw new ArgumentException($"Invalid request. Unknown type: {request.StreamConnectionResultType}");
                }

                var response = new GetListenerStreamConnectionsResponse()
                {
                    ListenerStreamConnectionStates =
                    {
                        listenerStreamConnectionStates
                    }
                };
                return Task.FromResult(response);
            });
        }
    }
}
