using ControllerGrpc.grpc;
using ElleLio.GRPC;
using ControllerServiceModel;
using NLog;
using System.Runtime.CompilerServices;
using Google.Protobuf;
using Status = Grpc.Core.Status;
using Grpc.Core;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService : Controller.ControllerBase, IGrpcService
    {
        /// <summary>
        /// The uploaded content lives only in a temporary file under a random name. If either load
        /// call throws, File.Delete is skipped and the file is left behind.
        /// </summary>
        public override async Task<LoadVirtualEntitiesResponse> LoadVirtualEntities(LoadVirtualEntitiesRequest request, ServerCallContext context)
        {
            // Save the received protobuf content to a temporary file
            var tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            await File.WriteAllBytesAsync(tempFilePath, request.Content.ToByteArray());

            // Attempt to load the ANS file
            var loadResult = _controllerManager.RedundantAvdeccEntitiesController.LoadVirtualEntities(0, tempFilePath, true);

            // Only the Failed result triggers a second attempt, with the flag cleared; any other
            // error from the first attempt is returned as it is.
            if (loadResult.AnsFileReadError == ControllerServiceModel.AnsFileReadError.Failed)
            {
                // If the first attempt fails, try again with the flag cleared
                loadResult = _controllerManager.RedundantAvdeccEntitiesController.LoadVirtualEntities(0, tempFilePath, false);
            }

            // Clean up the temporary file
            File.Delete(tempFilePath);

            return new LoadVirtualEntitiesResponse
            {
                ErrorType = MapErrorType(loadResult.AnsFileReadError)
            };
        }

        /// <summary>
        /// When the request leaves out the count, one entity is loaded. A missing name is passed as
        /// null and a missing start index as a null uint?.
        /// </summary>
        public override async Task<LoadVirtualEntityModelResponse> LoadVirtualEntityModel(LoadVirtualEntityModelRequest request,
            ServerCallContext context)
        {
            // Save the received protobuf content to a temporary file
            var tempFilePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            // The loader reads from a path rather than from memory, so the bytes are written to
            // disk first. The file is removed only when the load call returns normally.
            await File.WriteAllBytesAsync(tempFilePath, request.Content.ToByteArray());

            // Load the entity model from the temporary file
            _controllerManager.RedundantAvdeccEntitiesController.LoadEntityFromEntityModelFile(
                tempFilePath,
                (ushort)(request.HasNumberOfEntities ? request.NumberOfEntities : 1),
                request.HasEntityName ? request.EntityName : null,
                request.ConfigurationIndex,
                request.HasStartIndex ? request.StartIndex : (uint?)null);

            // Clean up the temporary file
            File.Delete(tempFilePath);

            return new LoadVirtualEntityModelResponse();
        }

        public override Task<UnloadVirtualEntitiesResponse> UnloadVirtualEntities(UnloadVirtualEntitiesRequest request,
            ServerCallContext context)
        {
            // The entity list is copied into a new List before it is passed on.
            _controllerManager.RedundantAvdeccEntitiesController.UnloadVirtualEntities(
                0,
                request.EntityIdList.ToList(),
                request.UnbindAllStreams);

            return Task.FromResult(new UnloadVirtualEntitiesResponse());
        }

        /// <summary>
        /// The returned task completes when PerformFirmwareUpgrade and the progress writes it
        /// reported complete; progress values are copied from each report unchanged.
        /// </summary>
        public override async Task UploadFirmwareUpgrade(FirmwareUpgradeRequest request,
            IServerStreamWriter<FirmwareUpgradeResponse> responseStream, ServerCallContext context)
        {
            // The response stream takes one write at a time, and the call context is gone once
            // the call ends: each report's write is chained after the one before, and the token
            // is read while the call is alive.
            var cancellationToken = context.CancellationToken;
            var writes = Task.CompletedTask;
            try
            {
                await _controllerManager.RedundantAvdeccEntitiesController.PerformFirmwareUpgrade(
                    request.EntityId,
                    request.Content.ToByteArray(),
                    new OrderedProgress<FirmwareUpgradeProgressData>(progressData =>
                    {
                        lock (request)
                            writes = writes.ContinueWith(_ =>
                            {
                                // Stops writing progress once the call is cancelled, because writing
                                // to the response stream of a cancelled call fails.
                                if (cancellationToken.IsCancellationRequested)
                                    return Task.CompletedTask;
                                return responseStream.WriteAsync(new FirmwareUpgradeResponse
                                {
                                    EntityId = request.EntityId,
                                    Progress = (uint)progressData.Progress,
                                    State = MapProgressState(progressData.State)
                                });
                            }, TaskScheduler.Default).Unwrap();
                    }),
                    cancellationToken);
            }
            finally
            {
                // A failed upgrade still sends the progress it reported (its error state) first.
                await writes;
            }
        }

        /// <summary>
        /// Hands each report on at once, on the reporting thread, so reports keep their order.
        /// </summary>
        private sealed class OrderedProgress<T>(Action<T> report) : IProgress<T>
        {
            public void Report(T value) => report(value);
        }

        public override Task<ResetEntityStateResponse> ResetEntityState(ResetEntityStateRequest request,
            ServerCallContext context)
        {
            // Only the name reset option is taken from the request; every other
            // ResetPreloadEntityDataOptions member keeps its default.
            _controllerManager.RedundantAvdeccEntitiesController.ResetMilanConfiguration(
                request.EntityIdList.ToList(),
                new ResetPreloadEntityDataOptions
                {
                    ResetEntityName = request.ResetEntityName
                });

            return Task.FromResult(new ResetEntityStateResponse());
        }
    }
}
