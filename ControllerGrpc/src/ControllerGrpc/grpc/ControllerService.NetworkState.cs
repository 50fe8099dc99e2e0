/*
 * Serves controller gRPC calls by passing entity access, sampling-rate and program-id requests on
 * to controllers, and by moving saved network state between the client and the redundant entities
 * controller. That controller only accepts file paths, so every state call goes through a randomly
 * named file in the temp folder. Dump has the controller write the file, then returns its bytes.
 * Load and Apply write the received bytes to the file, pass its path on, and delete it in a
 * finally block. Load also turns the preview result into the response message through
 * CreateResponseFromPreloadResult.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Google.Protobuf;
using Grpc.Core;
using ElleLio.GRPC;
using System.Text.Json;

namespace ControllerGrpc.grpc
{
    partial class ControllerService: ElleLio.GRPC.Controller.ControllerBase, IGrpcService
    {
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
            // The id list becomes a set, so an entity id sent twice is only passed once.
            EntitiesController.SetSamplingRate(request.SamplingRate, request.EntityIdList.ToHashSet());
            return Task.FromResult(new SetSamplingRateResponse());
        }

        /// <summary>
        /// ushort.Parse throws for text that is not a whole number from 0 to 65535, so "70000"
        /// fails the call before any program id is set.
        /// </summary>
        public override Task<SetProgIdResponse> SetControllerProgId(SetProgIdRequest request, Grpc.Core.ServerCallContext context)
        {
            // The program id travels as text and is parsed into a 16-bit number.
            _controllerManager.SetProgId(request.Index, ushort.Parse(request.ProgId));
            return Task.FromResult(new SetProgIdResponse());
        }

        public override Task<DumpNetworkEntitiesResponse> DumpNetworkEntities(DumpNetworkEntitiesRequest request, ServerCallContext _)
        {
            var tmpFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // A false result means another full network state operation is already running, and
            // the client gets an Aborted status instead of a partial dump.
            if (!_controllerManager.RedundantAvdeccEntitiesController.ExportFullNetworkState(0, tmpFile, request.Binary))
            {
                throw new RpcException(new Grpc.Core.Status(StatusCode.Aborted, "A full network state operation is already in progress"));
            }
            var response = new DumpNetworkEntitiesResponse
            {
                Content = ByteString.CopyFrom(File.ReadAllBytes(tmpFile))
            };
            // The bytes are already copied into the response, so the file can be deleted before
            // returning.
            File.Delete(tmpFile);
            return Task.FromResult(response);
        }

        public override async Task<LoadNetworkEntitiesResponse> LoadNetworkEntities(LoadNetworkEntitiesRequest request, ServerCallContext _)
        {
            var tmpFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                await File.WriteAllBytesAsync(tmpFile, request.Content.ToByteArray());
                // The preload runs synchronously on the path, so the finally block removes the
                // file only after the previews have been built.
                return CreateResponseFromPreloadResult(_controllerManager.RedundantAvdeccEntitiesController.PreloadNetworkState(0, tmpFile));
            }
            finally
            {
                // The finally block removes the file even when the write or the preload throws.
                File.Delete(tmpFile);
            }
        }

        public override async Task<ApplyNetworkConfigurationsResponse> ApplyNetworkConfigurations(ApplyNetworkConfigurationsRequest request, ServerCallContext _)
        {
            var tmpFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                await File.WriteAllBytesAsync(tmpFile, request.Content.ToByteArray());
                // The protobuf map is copied into a plain dictionary keyed by entity id, with the
                // matching configuration entity id as the value.
                _controllerManager.RedundantAvdeccEntitiesController.SubmitLoadNetworkState(0, tmpFile, request.EntityIdToConfigurationEntityId.ToDictionary(e => e.Key, e => e.Value));
                return new ApplyNetworkConfigurationsResponse();
            }
            finally
            {
                File.Delete(tmpFile);
            }
        }

        /// <summary>
        /// One entity per preview of the saved state, with the error of reading the file.
        /// </summary>
        private static LoadNetworkEntitiesResponse CreateResponseFromPreloadResult(ControllerServiceModel.PreloadEntitiesResult preloadResult)
        {
            // The error type is set before the loop, so a response with no previews still reports
            // why reading failed.
            var result = new LoadNetworkEntitiesResponse { ErrorType = MapErrorType(preloadResult.Error) };
            foreach (var preview in preloadResult.EntityPreviews)
            {
                var entity = new DumpNetworkEntity
                {
                    EntityId = preview.EntityId,
                    Name = preview.Name ?? string.Empty,
                    Vendor = preview.VendorName ?? string.Empty,
                    ModelType = preview.ModelType ?? string.Empty,
                    MacAddress = preview.MacAddress,
                    IsMilanCompilant = preview.IsMilanCompilant,
                    IsRedundant = preview.IsRedundant,
                    EntityModelId = preview.EntityModelId,
                    AudioUnitSamplingRate = preview.CurrentSamplingRate,
                    ConfigurationIndex = preview.CurrentConfigurationIndex
                };
                entity.BoundTalkers.AddRange(preview.BoundTalkers);
                // Cluster indexes are cast to uint to fill the message's repeated fields, and the
                // same cast is used for redundant stream indexes below.
                entity.InputAudioClustersIndexes.AddRange(preview.InputClusterIndexes.Select(index => (uint)index));
                entity.OutputAudioClustersIndexes.AddRange(preview.OutputClusterIndexes.Select(index => (uint)index));
                foreach (var (streamIndex, input) in preview.InputStreamInfos)
                {
                    var inputInfo = new DumpStreamInputInfo { CurrentFormat = input.CurrentFormat, AvbInterfaceIndex = input.AvbInterfaceIndex };
                    inputInfo.RedundantIndexes.AddRange(input.RedundantStreamIndexes.Select(index => (uint)index));
                    // Assignment through the indexer means a repeated stream index overwrites the
                    // earlier entry instead of throwing.
                    entity.StreamInputInfos[streamIndex] = inputInfo;
                }
                foreach (var (streamIndex, output) in preview.OutputStreamInfos)
                {
                    var outputInfo = new DumpStreamOutputInfo { CurrentFormat = output.CurrentFormat, AvbInterfaceIndex = output.AvbInterfaceIndex };
                    outputInfo.RedundantIndexes.AddRange(output.RedundantStreamIndexes.Select(index => (uint)index));
                    entity.StreamOutputInfos[streamIndex] = outputInfo;
                }
                foreach (var (listenerStreamIndex, talkerStream) in preview.Connections)
                {
                    // Each listener stream index maps to exactly one talker entity and stream, so
                    // a later connection for the same listener stream replaces an earlier one.
                    entity.BoundConnections[listenerStreamIndex] = new DumpConnection { TalkerEntityId = talkerStream.EntityId, TalkerStreamIndex = talkerStream.StreamIndex };
                }
                result.Entites.Add(entity);
            }
            return result;
        }
    }
}
