/*
 * Exposes AVDECC entity commands as gRPC methods. Each handler unpacks its protobuf request,
 * passes the values to EntitiesController, and answers with an empty response message once that
 * call returns. Every handler runs its whole body, including building the response, inside the
 * delegate given to RequestHandlerHelper.HandleRequestSafe. Protobuf repeated fields are copied
 * into plain Lists with ToList, and stream, configuration and clock indices are cast to ushort
 * before they reach the controller. The handlers keep no state of their own, and each one follows
 * the same order: convert, call, respond.
 */
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Entity = ControllerServiceModel.Datastore.Model.IAvdeccEntity;
using GrpcService = ElleLio.GRPC.Controller;
using Google.Protobuf.Collections;
using ElleLio.GRPC;
using Grpc.Core;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService : GrpcService.ControllerBase, IGrpcService
    {
        /// <summary>
        /// The entity id list and the duration in milliseconds are passed on unchanged, and the
        /// empty response is built only after EntitiesController.Identify returns.
        /// </summary>
        public override Task<IdentifyResponse> Identify(IdentifyRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                EntitiesController.Identify(request.EntityIdList.ToList(), request.DurationMS);
                return Task.FromResult(new IdentifyResponse());
            });
        }

        public override Task<BindFirstCommonStreamOfListenersResponse> BindFirstCommonStreamOfListeners(BindFirstCommonStreamOfListenersRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // The talker stream index is cast to ushort. In the default unchecked C# context,
                // a value above 65535 wraps, so 65537 reaches the controller as 1. The same cast
                // is used for the indices in the handlers below.
                EntitiesController.BindFirstCommonStreamOfListeners(request.ListenersEntityId.ToList(), request.TalkerEntityId, (ushort)request.TalkerStreamIndex);
                return Task.FromResult(new BindFirstCommonStreamOfListenersResponse());
            });
        }

        public override Task<UnbindStreamResponse> UnbindStream(UnbindStreamRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                EntitiesController.UnbindListener(request.ListenerEntityId, (ushort)request.ListenerStreamIndex);
                return Task.FromResult(new UnbindStreamResponse());
            });
        }

        public override Task<UnbindStreamsResponse> UnbindStreams(UnbindStreamsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Requests are grouped by listener entity so that the whole batch goes to the
                // controller in a single call.
                Dictionary<ulong, List<uint>> listenerStreamRequestsByEntity = new();

                foreach (ListenerStream item in request.ListenersStreams)
                {
                    // TryAdd leaves an existing list in place, so entries for the same entity
                    // build up: (5,0), (5,2), (7,1) becomes {5: [0, 2], 7: [1]}. A repeated pair
                    // is added twice. Indices stay uint here, unlike in the single-stream handler.
                    listenerStreamRequestsByEntity.TryAdd(item.ListenerEntityId, new());
                    listenerStreamRequestsByEntity[item.ListenerEntityId].Add(item.ListenerStreamIndex);
                }

                // An empty request produces an empty dictionary, and it is still passed on.
                EntitiesController.UnbindListeners(listenerStreamRequestsByEntity);

                return Task.FromResult(new UnbindStreamsResponse());
            });
        }

        public override Task<BindStreamResponse> BindStream(BindStreamRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // The single requested connection is put in a one-element list, so it goes through
                // the same Bind path as BindStreams and is tagged as a Command connection.
                var streams = new List<IAvdeccConnection>(1)
                 {
                    new AvdeccConnection(request.ListenerEntityId, (ushort)request.ListenerStreamIndex,
                        request.TalkerEntityId, (ushort)request.TalkerStreamIndex, AvdeccConnectionType.Command)
                 };

                EntitiesController.Bind(streams);

                return Task.FromResult(new BindStreamResponse());
            });
        }

        public override Task<BindStreamsResponse> BindStreams(BindStreamsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // All requests become one list and one Bind call. Each keeps its own listener and
                // talker pair and the Command type, and an empty request list is passed on as an
                // empty list.
                EntitiesController.Bind(request.Requests.Select<BindStreamRequest, IAvdeccConnection>(x => new AvdeccConnection(x.ListenerEntityId,
                        (ushort)x.ListenerStreamIndex, x.TalkerEntityId, (ushort)x.TalkerStreamIndex, AvdeccConnectionType.Command)).ToList());

                return Task.FromResult(new BindStreamsResponse());
            });
        }

        public override Task<SelectClockDomainReferenceResponse> SelectClockDomainReference(SelectClockDomainReferenceRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // 48 kHz is the starting value, and only the 44.1 kHz case replaces it.
                ControllerServiceModel.ClockSourceFreq clockSourceFreq = ControllerServiceModel.ClockSourceFreq.crf48_0;

                // An unset clock frequency is treated the same as an explicit 48 kHz value.
                switch (request.HasClockFrequency ? request.ClockFrequency : ElleLio.GRPC.ClockDomainReferenceClock.Crf480KHz)
                {
                    // Any enum value without its own case also leaves the frequency at 48 kHz.
                    case ElleLio.GRPC.ClockDomainReferenceClock.Crf480KHz:
                        break;
                    case ElleLio.GRPC.ClockDomainReferenceClock.Crf441KHz:
                        clockSourceFreq = ControllerServiceModel.ClockSourceFreq.crf44_1;
                        break;
                }

                EntitiesController.SelectClockDomainReference(request.ReferenceEntityId,
                    0,
                    request.FollowersEntityIdList.ToList(),
                    clockSourceFreq);

                return Task.FromResult(new SelectClockDomainReferenceResponse());
            });
        }

        public override Task<SelectClockSourceResponse> SelectClockSource(SelectClockSourceRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Both the clock domain index and the clock source index are cast to ushort before
                // SetClockSource is called.
                EntitiesController.SetClockSource(request.EntityId, (ushort)request.ClockDomainIndex,
                    (ushort)request.ClockSourceIndex);

                return Task.FromResult(new SelectClockSourceResponse());
            });
        }

        public override Task<SetConfigurationResponse> SetConfiguration(SetConfigurationRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                EntitiesController.SetConfiguration(request.EntityId, (ushort)request.ConfigurationIndex);
                return Task.FromResult(new SetConfigurationResponse());
            });
        }

        public override Task<SetEntityNameResponse> SetEntityName(SetEntityNameRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // The name string is forwarded as given, and this handler checks neither its
                // length nor its content.
                EntitiesController.SetName(request.EntityId, request.Name);
                return Task.FromResult(new SetEntityNameResponse());
            });
        }
    }
}
