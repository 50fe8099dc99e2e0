/*
 * Write handlers that change entity settings. Each one resolves the entity together with the
 * controller that owns it, checks as much of the descriptor path as it uses against the local
 * model, and then issues the command through that controller. A missing entity gives NotFound; a
 * missing configuration, audio unit, stream port or stream throws its own exception type, whose
 * status follows the mapping in RequestHandlerHelper. Responses are empty, so success means only
 * that the controller call returned without throwing.
 */
using ControllerGrpc.Exceptions;
using ControllerServiceModel.AecpCommands.Entity;
using ControllerServiceModel.Datastore;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        public override Task<SetEntityNameResponse> SetEntityName(SetEntityNameRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // The set command goes through the controller returned together with the entity,
                // not through any other controller.
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                controller.SetEntityName(request.EntityId, request.EntityName);

                return Task.FromResult(new SetEntityNameResponse());
            });
        }

        public override Task<SetSamplingRateResponse> SetSamplingRate(SetSamplingRateRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                // Configuration and audio unit are looked up in the local model first, so a bad
                // index fails here before any command is sent.
                if (!entity.TryGetConfiguration(request.ConfigurationIndex, out var config))
                {
                    throw new ConfigurationNotFoundException($"Configuration not found: {request.ConfigurationIndex}");
                }
                if (!config.TryGetAudioUnit(request.AudioUnitDescriptorIndex, out var audioUnit))
                {
                    throw new AudioUnitNotFoundException($"AudioUnit not found: {request.AudioUnitDescriptorIndex}");
                }
                // The local model is updated before the command is issued; if the controller call
                // then throws, the local audio unit already holds the new rate.
                audioUnit.SetSamplingRate(request.SamplingRate);
                controller.SetSamplingRate(request.EntityId, request.ConfigurationIndex, request.AudioUnitDescriptorIndex, request.SamplingRate);

                return Task.FromResult(new SetSamplingRateResponse());
            });
        }

        public override Task<SetStreamInfoResponse> SetStreamInfo(SetStreamInfoRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                if (!entity.TryGetConfiguration(request.ConfigurationIndex, out var config))
                {
                    throw new ConfigurationNotFoundException($"Configuration not found: {request.ConfigurationIndex}");
                }
                // Lookup follows the descriptor path configuration, then stream port, then stream;
                // each level is looked up on the one before.
                if (!config.TryGetStreamPort(request.StreamPortIndex, out var streamPort))
                {
                    throw new StreamPortNotFoundException($"StreamPort not found: {request.StreamPortIndex}");
                }
                if (!streamPort.TryGetStream(request.StreamIndex, out var stream))
                {
                    throw new StreamNotFoundException($"Stream not found: {request.StreamIndex}");
                }
                // The change is applied to the stream and then written back up the path, stream
                // into its port and port into the configuration, before the command goes out with
                // the same flags and latency.
                stream.SetStreamInfo(request.Flags, request.MsrpAccumulatedLatency);
                streamPort.Stream = stream;
                config.SetStreamPort(request.StreamPortIndex, streamPort);
                controller.SetStreamInfo(request.EntityId, request.ConfigurationIndex, request.StreamPortIndex, request.StreamIndex, request.Flags, request.MsrpAccumulatedLatency);

                return Task.FromResult(new SetStreamInfoResponse());
            });
        }

        public override Task<SetClockSourceResponse> SetClockSource(SetClockSourceRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                // Only the configuration is checked locally; the clock source index and source id
                // go to the controller without a local check.
                if (!entity.TryGetConfiguration(request.ConfigurationIndex, out var config))
                {
                    throw new ConfigurationNotFoundException($"Configuration not found: {request.ConfigurationIndex}");
                }

                // The wire enum is cast by number to the model's ClockSourceType, so both enums
                // must keep the same numeric values; a value with no model member is passed on as
                // that bare number.
                controller.SetClockSource(request.EntityId, request.ConfigurationIndex, request.ClockSourceConfigIndex, (ControllerServiceModel.Datastore.Model.ClockSourceType)request.SourceType, request.SourceId);

                return Task.FromResult(new SetClockSourceResponse());
            });
        }

        public override Task<SetControlValuesResponse> SetControlValues(SetControlValuesRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                if (!entity.TryGetConfiguration(request.ConfigurationIndex, out var config))
                {
                    throw new ConfigurationNotFoundException($"Configuration not found: {request.ConfigurationIndex}");
                }

                // ControlIndex is narrowed to ushort, so in an unchecked context an index of 65536
                // becomes 0. The repeated values are copied into an array for the controller.
                controller.SetControlValues(request.EntityId, request.ConfigurationIndex, (ushort)request.ControlIndex, request.Values.ToArray());

                return Task.FromResult(new SetControlValuesResponse());
            });
        }

        public override Task<SetConfigurationResponse> SetConfiguration(SetConfigurationRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                // No local configuration check here; the index is narrowed to ushort and sent as
                // it is.
                controller.SendSetConfiguration(request.EntityId, (ushort)request.ConfigurationIndex);

                return Task.FromResult(new SetConfigurationResponse());
            });
        }

        public override Task<SetProgIdResponse> SetProgId(SetProgIdRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                // ProgID is cast to uint before it reaches the controller.
                controller.SetProgId(request.EntityId, (uint)request.ProgID);

                return Task.FromResult(new SetProgIdResponse());
            });
        }

        public override Task<DiscoverRemoteEntitiesResponse> DiscoverRemoteEntities(DiscoverRemoteEntitiesRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // The controller is found by entity id or MAC address; a missing MAC becomes null
                // through the null-conditional call. The error text names only the entity id, even
                // when the MAC was the key.
                if (!EntitiesController.TryGetFirstController(request.ControllerEntityId, request.ControllerMacAddress?.ToMacAddress(), out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.ControllerEntityId}");
                }

                controller.DiscoverRemoteEntities();

                return Task.FromResult(new DiscoverRemoteEntitiesResponse());
            });
        }

        public override Task<GetEntityResponse> GetEntity(GetEntityRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Same lookup and mapping as GetAvdeccEntity, answered with a GetEntityResponse.
                if (!EntitiesController.TryGetAnyEntity(request.EntityId, out var entity, out var controller))
                {
                    throw new NotFoundException($"Entity not found: {request.EntityId}");
                }

                var details = CreateEntityDetails(entity);

                return Task.FromResult(new GetEntityResponse
                {
                    Entity = details,
                });
            });
        }
    }
}
