/*
 * Handles a client-streamed firmware upgrade. Messages are read in order: RequestId 1 validates
 * the image and target and starts the upgrade through the resolved controller, RequestId 2 with
 * Cancel set ends the call with a refusal, and any other id fails the call. Progress goes back on
 * the response stream through the callback adapter. Once the client finishes sending, the call
 * waits for the adapter's completion and reports its error, if any; thrown exceptions become an
 * unsuccessful response, not an RPC error.
 */
using ControllerServiceModel;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        public override Task<FirmwareUpgradeResponse> FirmwareUpgrade(IAsyncStreamReader<FirmwareUpgradeRequest> requestStream, IServerStreamWriter<FirmwareUpgradeProgressResponse> responseStream, ServerCallContext context)
        {
            // One adapter serves the whole call: it writes progress to responseStream, and its
            // Completion and ErrorMessage give the final result.
            FirmwareUpgradeProgressCallbackAdapter callback = new(responseStream, context, logger);
            return RequestHandlerHelper.HandleFirmwareUpgradeRequestSafe(
            async () =>
            {
                while (await requestStream.MoveNext())
                {
                    var request = requestStream.Current;
                    if (request.RequestId == 1) // Initial request
                    {
                        // Both a missing and a zero-length image are refused;
                        // HandleFirmwareUpgradeRequestSafe turns the ArgumentException into an
                        // InvalidArgument response.
                        if (request.Firmware == null || request.Firmware.ToByteArray().Length == 0)
                        {
                            throw new ArgumentException("Firmware data is empty or not provided");
                        }
                        // Either an entity id or a MAC address is enough; the request is refused
                        // only when both are empty.
                        if (string.IsNullOrEmpty(request.Entity?.EntityId) && string.IsNullOrEmpty(request.Network?.MacAddress))
                        {
                            throw new ArgumentException("Target entity or network is not specified");
                        }
                        // When a network target is given its bytes become a MacAddress; otherwise
                        // it is null and only the entity id takes part in the lookup.
                        MacAddress? macAddress = request.Network?.MacAddress is not null ? new(request.Network.MacAddress.ToByteArray()) : null;
                        if (!EntitiesController.TryGetFirstController(request.Entity?.EntityId, macAddress, out var controller, out var entity))
                        {
                            throw new ArgumentException($"Entity or controller not found. EntityId={request.Entity?.EntityId}, MacAddress={request.Network?.MacAddress}");
                        }
                        var firmware = request.Firmware.ToByteArray();
                        var firmwareStream = new MemoryStream(firmware);
                        var options = new FirmwareUpgradeOptions(
                                UpgradeFirmware: true, // Always true for the initial request
                                Description: request.Description,
                                Version: request.Version,
                                fwFileHeaderOptions: request.FwFileHeaderOptions switch
                                {
                                    FwFileHeaderOptions.CurrentFwVersionDowngradeRegistrationCountUpdateRequest => FwFileHeaderUpdateOptions.CurrentFwVersionDowngradeRegistrationCountUpdateRequest,
                                    _ => FwFileHeaderUpdateOptions.None
                                }
                        );

                        // entity is set when the lookup matched an entity, and the upgrade then
                        // targets that entity id; otherwise it targets the network interface by
                        // its MAC address bytes.
                        if (entity is not null)
                        {
                            controller.UpgradeFirmwareForEntityID(request.Entity!.EntityId, firmwareStream, options, callback);
                        }
                        else
                        {
                            controller.UpgradeFirmwareForNetworkInterface(request.Network!.MacAddress.ToByteArray(), firmwareStream, options, callback);
                        }
                    }
                    else if (request.RequestId == 2) // Cancel request
                    {
                        // No support cancel firmware upgrade
                        // If request.Cancel is true, return error response.
                        if (request.Cancel)
                        {
                            // Reached only when Cancel is set; a cancel message without it is
                            // ignored and reading continues with the next message.
                            return new()
                            {
                                IsSuccessful = false,
                                ErrorCode = "-1",
                                ErrorMessage = "Cancel firmware upgrade is not supported.",
                            };
                        }
                    }
                    else
                    {
                        // Any id other than 1 or 2 ends the call with InvalidArgument.
                        throw new ArgumentException("Invalid request ID");
                    }
                }

                // Reached after the client closes its request stream; waits until the upgrade
                // finishes. Success is reported when the adapter holds no error message.
                await callback.Completion;

                return new()
                {
                    IsSuccessful = callback.ErrorMessage is null,
                    ErrorMessage = callback.ErrorMessage,
                };
            });
        }
    }
}
