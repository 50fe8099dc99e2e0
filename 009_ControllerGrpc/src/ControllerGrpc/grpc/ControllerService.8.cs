using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using ElleLio.GRPC;
using MilanControllerManager;
using Avdecc = MilanControllerManager.Avdecc;
using System.Text.Json;

namespace ControllerGrpc.grpc
{
    partial class ControllerService: ElleLio.GRPC.Controller.ControllerBase, IGrpcService
    {
        YieldingManager _controllerManager;

        public ControllerService(YieldingManager controllerManager)
        {
            _controllerManager = controllerManager;
        }

        public override Task<UnbindStreamsResponse> UnbindStreams(UnbindStreamsRequest request, ServerCallContext context)
        {
            var streamTargetIndexes = new Dictionary<ulong, List<uint>>();
            foreach(var listenerStream in request.ListenersStreams)
            {
                // Stream indexes are grouped per entity id. A repeated index for the same entity
                // is kept twice, because the list does not drop duplicates.
                if (!streamTargetIndexes.ContainsKey(listenerStream.EntityId)) streamTargetIndexes.Add(listenerStream.EntityId, new List<uint>());
                streamTargetIndexes[listenerStream.EntityId].Add(listenerStream.StreamIndex);
            }
            return Task.FromResult(new UnbindStreamsResponse
            {
                Result = _controllerManager.WireEntities.ForceUnbindStreams(streamTargetIndexes)
            });
        }

        public override Task<RequestExclusiveAccessResponse> RequestExclusiveAccess(RequestExclusiveAccessRequest request, Grpc.Core.ServerCallContext context)
        {
            EntitiesController.RequestExclusiveAccess(request.EntityId);
            return Task.FromResult(new RequestExclusiveAccessResponse());
        }

        public override Task<ReleaseExclusiveAccessResponse> ReleaseExclusiveAccess(ReleaseExclusiveAccessRequest request, Grpc.Core.ServerCallContext context)
        {
            EntitiesController.ReleaseExclusiveAccess(request.EntityId);
            return Task.FromResult(new ReleaseExclusiveAccessResponse());
        }

        public override Task<SetSamplingRateResponse> SetSamplingRate(SetSamplingRateRequest request, Grpc.Core.ServerCallContext context)
        {
            // ToHashSet collapses repeated entity ids, so each entity is named only once in the
            // sampling-rate request.
            EntitiesController.SetSamplingRate(request.SamplingRate, request.EntityIdList.ToHashSet());
            return Task.FromResult(new SetSamplingRateResponse());
        }

        public override Task<SetProgIdResponse> SetProgId(SetProgIdRequest request, Grpc.Core.ServerCallContext context)
        {
            // The cast keeps only the low 16 bits, so a ProgId of 65537 arrives as 1.
            _controllerManager.SetProgId(request.Index, (ushort)request.ProgId);
            return Task.FromResult(new SetProgIdResponse());
        }

        public override Task<DumpNetworkEntitiesResponse> DumpNetworkEntities(DumpNetworkEntitiesRequest request, ServerCallContext _)
        {
            // A random file name in the temp directory keeps concurrent calls from writing to the
            // same file.
            var tmpFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A false return means another full network state export is already running, and the
            // call fails with Aborted rather than waiting for it.
            if (!_controllerManager.RedundantAvdeccEntitiesController.ExportFullNetworkState((ushort)0, tmpFile, request.Binary))
            {
                throw new RpcException(new Grpc.Core.Status(StatusCode.Aborted, "A full network state operation is already in progress"));
            }
            var response = new DumpNetworkEntitiesResponse
            {
                Content = ByteString.CopyFrom(File.ReadAllBytes(tmpFile))
            };
            File.Delete(tmpFile);
            return Task.FromResult(response);
        }

        public override async Task<LoadNetworkEntitiesResponse> LoadNetworkEntities(LoadNetworkEntitiesRequest request, ServerCallContext _)
        {
            var tmpFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                // The controller reads the snapshot from a path, so the request bytes are first
                // written to a temp file that the finally block removes.
                await File.WriteAllBytesAsync(tmpFile, request.Content.ToByteArray());
                return CreateResponseFromPreloadResult(_controllerManager.RedundantAvdeccEntitiesController.PreloadNetworkState((ushort)0, tmpFile));
            }
            finally
            {
                File.Delete(tmpFile);
            }
        }

        public override async Task<ApplyNetworkConfigurationsResponse> ApplyNetworkConfigurations(ApplyNetworkConfigurationsRequest request, ServerCallContext _)
        {
            var tmpFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                await File.WriteAllBytesAsync(tmpFile, request.Content.ToByteArray());
                // The protobuf map is copied into a plain Dictionary, which keeps its entity id to
                // configuration entity id pairs, before being handed to the controller.
                _controllerManager.RedundantAvdeccEntitiesController.SubmitLoadNetworkState(0, tmpFile, request.EntityIdToConfigurationEntityId.ToDictionary(e => e.Key, e => e.Value));
                return new ApplyNetworkConfigurationsResponse();
            }
            finally
            {
                File.Delete(tmpFile);
            }
        }

        public override async Task<LoadVirtualEntitiesResponse> LoadVirtualEntities(LoadVirtualEntitiesRequest request, ServerCallContext _)
        {
            var tmpFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                await File.WriteAllBytesAsync(tmpFile, request.Content.ToByteArray());
                var controller = _controllerManager.GetVirtualEntitiesController(request.VirtualEntitiesControllerId);
                // An unknown controller id is reported inside the response instead of as an
                // RpcException; the finally block still deletes the temp file.
                if (controller == null) return new LoadVirtualEntitiesResponse { PreloadResult = new PreloadResult { ExceptionMessage = "Unknown virtual entities controller ID" } };
                // This reuses the real-network mapping and keeps only its PreloadResult, so both
                // RPCs report outcomes in the same shape.
                return new LoadVirtualEntitiesResponse { PreloadResult = CreateResponseFromPreloadResult(controller.PreloadNetworkState(tmpFile)).PreloadResult };
            }
            finally
            {
                File.Delete(tmpFile);
            }
        }

        private static LoadNetworkEntitiesResponse CreateResponseFromPreloadResult(ControllerManager.PreloadNetworkStateResult preloadResult)
        {
            var result = new LoadNetworkEntitiesResponse();
            switch (preloadResult)
            {
                // Success leaves PreloadResult unset, so a client can tell success from failure
                // only by that field being absent.
                case ControllerManager.PreloadNetworkStateResult.Success: return result;
                case ControllerManager.PreloadNetworkStateResult.NetworkBusy:
                    result.PreloadResult = new PreloadResult { NetworkBusy = true };
                    return result;
                case ControllerManager.PreloadNetworkStateResult.EntityIdMismatch:
                    result.PreloadResult = new PreloadResult { EntityIdMismatch = true };
                    return result;
                // This case matches the result subtype that carries an exception, and its message
                // is passed to the client as text instead of failing the call.
                case ControllerManager.PreloadNetworkStateResult.PreloadException ex:
                    result.PreloadResult = new PreloadResult { ExceptionMessage = ex.Message };
                    return result;
                // Any result kind not listed above fails the call rather than being reported as
                // success.
                default: throw new Exception("Unexpected preload result");
            }
        }
    }
}
