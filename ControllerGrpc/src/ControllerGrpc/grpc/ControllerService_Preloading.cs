/*
 * Implements the gRPC handlers that preload entity definitions and bind, unbind, preview and
 * create stream connections, as part of the partial ControllerService. Each handler turns protobuf
 * request fields into model types, checks every entity/stream index through
 * EntityPortHelper.TryCreateEntityPortPair, hands the checked values to ControllerController or
 * _controllerManager, and maps the model results back into protobuf responses. All of the work
 * runs inside RequestHandlerHelper.HandleRequestSafe, except BindStreams, which parses its
 * requests before entering it. Invalid entity ports come back as unsuccessful responses carrying
 * an error code and message rather than as exceptions.
 */
using ControllerGrpc.Exceptions;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Grpc.Core;
using ElleLio.GRPC;
using Sentry;
using System.Collections.Immutable;

namespace ControllerGrpc.grpc
{
    internal partial class ControllerService
    {
        /// <summary>
        /// Loads preloaded entities from inline JSON or from a file path, then reports per-entity
        /// load results and ANS file read statuses.
        /// </summary>
        public override Task<PreloadEntitiesResponse> PreloadEntities(PreloadEntitiesDefinition request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Stays null on the JSON path, so PreLoadEntities receives a file path only when
                // the entities came from a file.
                string? filePath = null;
                // The default! placeholder is never read: each branch below either assigns it or
                // throws.
                intf_avdecc_imgui.IPreloadedEntityList preloadedEntities = default!;

                // Inline JSON takes precedence: when JsonDef is non-empty, any FilePath in the
                // same request is ignored.
                if (!request.JsonDef.IsEmpty)
                {
                    var utf8 = System.Text.Encoding.UTF8;
                    // The request bytes are decoded as UTF-8 before being parsed into an entity
                    // list.
                    var json = utf8.GetString(request.JsonDef.ToArray());
                    preloadedEntities = intf_avdecc_imgui.PreloadedEntityList.Create(json);
                }
                else if (request.HasFilePath)
                {
                    filePath = request.FilePath;
                    preloadedEntities = ControllerController.IntfAvdeccImgui.LoadFileFromPath(filePath);
                }
                else
                {
                    // A request with neither an inline definition nor a file path is rejected with
                    // InvalidArgument.
                    throw new RpcException(new Status(StatusCode.InvalidArgument, $"Only {nameof(request.FilePath)} and {nameof(request.JsonDef)} are supported"));
                }

                // The wire policy value is cast straight to ControllerFwVersionPolicy, so the
                // numeric values of the two enums must match.
                var result = ControllerController.ControllerGrpcApi.PreLoadEntities(preloadedEntities, (ControllerFwVersionPolicy)request.ControllerFwVersionPolicy, filePath);

                // The top-level VirtualEntityLoaded is a count, not a flag: three entity details
                // with two PreloadErrorType.Success entries give 2. ANS read errors other than
                // ParseError, EmbeddedEntityNumError and MissingKey all map to InternalError.
                var response = new PreloadEntitiesResponse()
                {
                    FilePath = result.FilePath,
                    VirtualEntityLoaded = result.EntityDetails.Count(d => d.PreloadedVirtualEntity.PreloadErrorType == PreloadErrorType.Success),
                    Entity =
                    {
                        result.EntityDetails.Select(d => new PreloadedEntity()
                        {
                            EntityId = d.EntityID,
                            ModelCRC = d.PreloadedVirtualEntity.ModelCrc,
                            VirtualEntityLoaded = d.PreloadedVirtualEntity.PreloadErrorType == PreloadErrorType.Success,
                            SkipPowerOnCycling = d.SkipPowerOnCycling,
                            Error = new PreloadEntityError()
                            {
                                ErrorCode = (uint)d.PreloadedVirtualEntity.PreloadErrorType,
                                ErrorValue = d.PreloadedVirtualEntity.PreloadErrorCodeValue,
                                Message = d.PreloadedVirtualEntity.PreloadErrorMessage,
                            },
                        })
                    },
                    AnsFilereadStatus =
                    {
                        result.EntityDetails.Select(d => new AnsFilereadStatus()
                        {
                            SerialNumber = 0,
                            ModelID = 0,
                            EntityId = d.AnsFileReadStatus.EntityId,
                            ErrorType = d.AnsFileReadStatus.ErrorType switch
                            {
                                AnsFileReadError.ParseError => EntityLoadErrorType.ParseError,
                                AnsFileReadError.EmbeddedEntityNumError => EntityLoadErrorType.EmbeddedEntityNumError,
                                AnsFileReadError.MissingKey => EntityLoadErrorType.MissingKey,
                                _ => EntityLoadErrorType.InternalError,
                            }
                        })
                    },
                };

                // The work is synchronous, so the response is wrapped in an already completed
                // task.
                return Task.FromResult(response);
            });
        }

        /// <summary>
        /// Parses every binding request before touching the controller manager, so one invalid
        /// request means nothing is bound.
        /// </summary>
        public override Task<BindStreamsResponse> BindStreams(BindStreamsRequest request, ServerCallContext context)
        {
            // Assigned at the start of the try block; the placeholder only satisfies definite
            // assignment for the later lambda.
            List<ControllerServiceModel.ConnectStreamDetails> connectStreamDetails = default!;
            try
            {
                // Presized to the request count because at most one detail is added per request.
                connectStreamDetails = new(request.Requests.Count);
                foreach (var r in request.Requests)
                {
                    // The first request that fails to parse ends the call with that request's
                    // error code and message; later requests are not examined.
                    if (!ConnectStreamDetails.TryCreate(r, out var connectStreamDetail, out var errorCode, out var errorMessage))
                    {
                        logger.Warn("Invalid request {0}", r);
                        return Task.FromResult(new BindStreamsResponse
                        {
                            IsSuccessful = false,
                            ErrorCode = errorCode,
                            ErrorMessage = errorMessage
                        });
                    }

                    connectStreamDetails.Add(connectStreamDetail);
                }
            }
            catch (Exception ex)
            {
                // Any exception while parsing is reported with the fixed code "1" and the message
                // "Parse error: " followed by the exception text, instead of propagating.
                logger.Debug(ex, "BindStreams");
                return Task.FromResult(new BindStreamsResponse
                {
                    IsSuccessful = false,
                    ErrorCode = "1",
                    ErrorMessage = "Parse error: " + ex.Message
                });
            }

            // Reached only when every request parsed, so the manager gets the complete list in one
            // BindStream call.
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                _controllerManager.BindStream(connectStreamDetails.ToImmutableArray());

                return Task.FromResult(new BindStreamsResponse { IsSuccessful = true });
            });
        }

        /// <summary>
        /// Removes the single connection between one talker stream and one listener stream.
        /// </summary>
        public override Task<UnbindStreamResponse> UnbindStream(UnbindStreamRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(
                 () =>
                 {
                     // The request is logged through its ToString output before validation, so
                     // rejected requests are also recorded.
                     logger.Debug($"Received {nameof(UnbindStreamRequest)}, {request}");
                     // The talker side is checked first. The response takes the talker's error
                     // when there is one, otherwise the listener's.
                     if (!EntityPortHelper.TryCreateEntityPortPair(request.TalkerEntityId, request.TalkerStreamIndex, out var talkerEntityPort, out var talkerError) ||
                         !EntityPortHelper.TryCreateEntityPortPair(request.ListenerEntityId, request.ListenerStreamIndex, out var listenerEntityPort, out var listenerError))
                     {
                         return Task.FromResult(new UnbindStreamResponse
                         {
                             IsSuccessful = false,
                             ErrorCode = talkerError?.Code.ToString() ?? listenerError?.Code.ToString(),
                             ErrorMessage = talkerError?.Message ?? listenerError?.Message,
                         });
                     }

                     // Both TryCreateEntityPortPair calls succeeded here, so reading .Value on the
                     // port pairs is expected to hold a value.
                     _controllerManager.UnbindStream(talkerEntityPort.Value, listenerEntityPort.Value);

                     return Task.FromResult(new UnbindStreamResponse
                     {
                         IsSuccessful = true,
                     });
                 }
            );
        }

        /// <summary>
        /// Removes several talker/listener connections in one manager call built from two parallel
        /// lists.
        /// </summary>
        public override Task<UnbindStreamsResponse> UnbindStreams(UnbindStreamsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(
                 () =>
                 {
                     logger.Debug($"Received {nameof(UnbindStreamsRequest)}, {request}");

                     List<EntityPortPair> talkerChannels = default!;
                     List<EntityPortPair> listenerChannels = default!;
                     try
                     {
                         // Both lists are presized to the binding count. Entry i of each list
                         // comes from binding i, so the manager can pair them by index.
                         talkerChannels = new(request.Bindings.Count);
                         listenerChannels = new(request.Bindings.Count);
                         foreach (var binding in request.Bindings)
                         {
                             // The stream indexes are cast to ushort before validation.
                             if (!EntityPortHelper.TryCreateEntityPortPair(binding.TalkerEntityId, (ushort)binding.TalkerStreamIndex, out var talkerEntityPortPair, out var talkerError) ||
                                !EntityPortHelper.TryCreateEntityPortPair(binding.ListenerEntityId, (ushort)binding.ListenerStreamIndex, out var listenerEntityPortPair, out var listenerError))
                             {
                                 // A single invalid binding rejects the whole request before
                                 // anything is unbound.
                                 return Task.FromResult(new UnbindStreamsResponse
                                 {
                                     IsSuccessful = false,
                                     ErrorCode = talkerError?.Code.ToString() ?? listenerError?.Code.ToString(),
                                     ErrorMessage = talkerError?.Message ?? listenerError?.Message,
                                 });
                             }

                             talkerChannels.Add(talkerEntityPortPair.Value);
                             listenerChannels.Add(listenerEntityPortPair.Value);
                         }
                     }
                     catch(Exception ex)
                     {                        
                         // The exception is logged, with the list counts gathered so far, and not
                         // rethrown. Execution then continues to the unbind call below with
                         // whatever pairs were collected.
                         logger.Warn($"{nameof(UnbindStreamsRequest)}, talkerChannels={talkerChannels?.Count}, listenerChannels={listenerChannels?.Count}, {ex}");
                     }

                     // Both lists are passed together as immutable arrays, preserving the index
                     // pairing built above.
                     _controllerManager.UnbindStreams(talkerChannels.ToImmutableArray(), listenerChannels.ToImmutableArray());
                     
                     return Task.FromResult(new UnbindStreamsResponse
                     {
                         IsSuccessful = true
                     });
                 }
            );
        }

        /// <summary>
        /// Builds one preview entry per requested stream. An invalid stream gives an error entry
        /// without stopping the others.
        /// </summary>
        public override Task<PreviewCreateChannelConnectionsResponse> PreviewCreateChannelConnections(PreviewCreateChannelConnectionsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                var previews = new PreviewCreateChannelConnectionsResponse.Types.Preview();
                foreach (var stream in request.Streams)
                {
                    // Entity ids are copied before validation so that even a failed entry tells
                    // the caller which stream it describes.
                    var preview = new PreviewCreateChannelConnectionsResponse.Types.Preview.Types.Response()
                    {
                        TalkerEntityId = stream.TalkerEntityId,
                        ListenerEntityId = stream.ListenerEntityId,
                    };
                    // The manager is asked for a preview only when both the talker and the
                    // listener port pairs are valid.
                    if (EntityPortHelper.TryCreateEntityPortPair(stream.TalkerEntityId, (ushort)stream.TalkerStreamIndex, out var talkerEntityPortPair, out var talkerError) &&
                       EntityPortHelper.TryCreateEntityPortPair(stream.ListenerEntityId, (ushort)stream.ListenerStreamIndex, out var listenerEntityPortPair, out var listenerError))
                    {
                        (var connections, var modify, var isSuccessful, var errorSpec) = _controllerManager.PreviewCreateStreamConnections(talkerEntityPortPair.Value, listenerEntityPortPair.Value);
                        // Status reflects only the manager's success flag; connections and
                        // modifications are still listed either way.
                        preview.Status = isSuccessful
                            ? PreviewCreateChannelConnectionsStatus.StatusOk
                            : PreviewCreateChannelConnectionsStatus.StatusError;
                        // Each previewed channel connection is copied field by field into the
                        // protobuf type.
                        preview.Connections.AddRange(connections.Select(c => new PreviewCreateChannelConnectionsResponse.Types.Preview.Types.Connection()
                        {
                            TalkerEntityId = c.TalkerEntityId,
                            TalkerChannelIndex = c.TalkerChannelIndex,
                            ListenerEntityId = c.ListenerEntityId,
                            ListenerChannelIndex = c.ListenerChannelIndex,
                        }));
                        // An unknown ModifyType throws ArgumentOutOfRangeException, and
                        // ulong.Parse throws on non-numeric strings, so either fault ends the
                        // whole call inside HandleRequestSafe rather than just this entry. For
                        // example, a BeforeValue of "42" becomes 42.
                        preview.Modifies.AddRange(modify.Select(m => new PreviewCreateChannelConnectionsResponse.Types.Preview.Types.Modify()
                        {
                            TalkerEntityId = m.TalkerEntityId,
                            TalkerChannelIndex = m.TalkerChannelIndex,
                            ListenerEntityId = m.ListenerEntityId,
                            ListenerChannelIndex = m.ListenerChannelIndex,
                            ModifyType = m.ModifyType switch
                            {
                                ControllerServiceModel.ModifyType.TalkerIdentChange => Modify.Types.Type.TalkerIdentChange,
                                ControllerServiceModel.ModifyType.ListenerIdentChange => Modify.Types.Type.ListenerIdentChange,
                                ControllerServiceModel.ModifyType.ConnectedTalkerChange => Modify.Types.Type.ConnectedTalkerChange,
                                _ => throw new ArgumentOutOfRangeException(nameof(m.ModifyType), @$"Unknown modify type: {m.ModifyType}"),
                            },
                            OldValue = ulong.Parse(m.BeforeValue),
                            NewValue = ulong.Parse(m.AfterValue),
                        }));
                        // Only ErrorNoValidStreamConnection sets an error code and message here;
                        // other error specs leave both unset.
                        switch (errorSpec)
                        {
                            case ConnectStreamErrorSpec.ErrorNoValidStreamConnection:
                                {
                                    // The error code is the numeric value of the enum written as a
                                    // decimal string.
                                    preview.ErrorCode = ((uint)PreviewErrorCode.NoValidStreamConnection).ToString();
                                    preview.ErrorMessage = $"{talkerEntityPortPair.Value.Id} and {listenerEntityPortPair.Value.Id} does not have any valid stream connections";
                                    break;
                                }
                        }
                    }
                    else
                    {
                        // Validation failed, so the talker's error is used when present, otherwise
                        // the listener's.
                        preview.Status = PreviewCreateChannelConnectionsStatus.StatusError;
                        preview.ErrorCode = talkerError?.Code.ToString() ?? listenerError?.Code.ToString();
                        preview.ErrorMessage = talkerError?.Message ?? listenerError?.Message;
                    }

                    // Entries are added in request order, one per requested stream, whatever their
                    // outcome.
                    previews.Results.Add(preview);
                }

                // All entries are returned together in a single Preview object.
                return Task.FromResult(new PreviewCreateChannelConnectionsResponse() { Preview = previews });
            });
        }

        /// <summary>
        /// Validates every connection first and creates connections only if all of them pass, then
        /// merges the manager's results into the per-connection responses.
        /// </summary>
        public override Task<CreateChannelConnectionsResponse> CreateChannelConnections(CreateChannelConnectionsRequest request, ServerCallContext context)
        {
            return RequestHandlerHelper.HandleRequestSafe(() =>
            {
                // Holds exactly one response per requested connection, in request order.
                var results = new List<CreateChannelConnectionsResponse.Types.Response>();
                foreach (var connection in request.Connections)
                {
                    // Each response starts as successful and is cleared by any validation failure
                    // that follows.
                    var result = new CreateChannelConnectionsResponse.Types.Response()
                    {
                        IsSuccessful = true,
                    };
                    // Added before validation so that results[i] always belongs to
                    // request.Connections[i], which the merge loop below relies on.
                    results.Add(result);

                    // The created pair is discarded; this call only checks validity. Talker and
                    // listener are both checked, and a listener error overwrites the talker's code
                    // and message.
                    if (!EntityPortHelper.TryCreateEntityPortPair(connection.TalkerEntityId, (ushort)connection.TalkerStream.StreamIndex, out var _, out var talkerError))
                    {
                        result.IsSuccessful = false;
                        result.ErrorCode = talkerError?.Code.ToString() ?? result.ErrorCode;
                        result.ErrorMessage = talkerError?.Message ?? result.ErrorMessage;
                    }
                    if (!EntityPortHelper.TryCreateEntityPortPair(connection.ListenerEntityId, (ushort)connection.ListenerStream.StreamIndex, out var _, out var listenerError))
                    {
                        result.IsSuccessful = false;
                        result.ErrorCode = listenerError?.Code.ToString() ?? result.ErrorCode;
                        result.ErrorMessage = listenerError?.Message ?? result.ErrorMessage;
                    }
                }
                // One invalid connection blocks creation for all of them. The returned results
                // still mark the valid connections as successful.
                if (results.Any(r => !r.IsSuccessful))
                {
                    return Task.FromResult(new CreateChannelConnectionsResponse { Results = { results } });
                }

                // Ports are built from the raw StreamIndex values rather than the ushort-cast ones
                // used in validation.
                var connections = request.Connections
                    .Select(c => new StreamConnectionPair(
                        new MediaEntityPort(c.TalkerEntityId, c.TalkerStream.StreamIndex),
                        new MediaEntityPort(c.ListenerEntityId, c.ListenerStream.StreamIndex)))
                    .ToArray();
                // Creation happens in one call for the whole batch of validated connections.
                var createResults = _controllerManager.CreateStreamConnections(connections);

                // Results are matched by position, on the basis that createResults follows the
                // order of the connections array built above.
                for (int i = 0; i < createResults.Length; i++)
                {
                    var result = results[i];
                    var createResult = createResults[i];
                    // Only ConnectStreamState.Success counts as success; every other state marks
                    // the connection as failed.
                    result.IsSuccessful = createResult.Status == ConnectStreamState.Success;
                    // A null code or message from the manager keeps the value already set; after a
                    // fully valid validation pass, that value is the protobuf default.
                    result.ErrorCode = createResult.ErrorCode ?? result.ErrorCode;
                    result.ErrorMessage = createResult.ErrorMessage ?? result.ErrorMessage;
                }

                return Task.FromResult(new CreateChannelConnectionsResponse { Results = { results } });
            });
        }
    }
}
