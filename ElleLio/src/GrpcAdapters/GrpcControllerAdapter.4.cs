/*
 * Sends controller commands over gRPC, with the base adapter given a factory that builds a
 * Controller.ControllerClient on the same channel. Each method builds a protobuf request from its
 * arguments, awaits one unary call on the shared client and returns the server's response message
 * as is. The methods share no state besides that client and need no call order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Communication.Interfaces.Controller;
using Google.Protobuf;
using Grpc.Core;
using ElleLio.GRPC;
using Controller = ElleLio.GRPC.Controller;
using EntityDiscoveryEvent = ElleLio.GRPC.EntityDiscoverEvent;
using EntityDiscoveryEventReceivedEventArgs = Communication.Interfaces.Controller.EntityDiscoveryEventReceivedEventArgs;

namespace GrpcAdapters;

public partial class GrpcControllerAdapter(Channel channel) : GrpcBaseAdapter<EntityDiscoveryEvent, EntityDiscoveryEventReceivedEventArgs>(channel, (_) => new Controller.ControllerClient(channel)),
                                                      IControllerAdapter
{
  public async Task<SetSamplingRateResponse> SetSamplingRate(uint samplingRate, IEnumerable<ulong> entityIdList)
  {
    var request = new SetSamplingRateRequest { SamplingRate = samplingRate };
    // Protobuf repeated fields have no setter, so ids are appended after construction, in
    // enumeration order.
    request.EntityIdList.AddRange(entityIdList);
    // ConfigureAwait(false) lets the continuation run without the caller's synchronization
    // context.
    return await _client.SetSamplingRateAsync(request).ResponseAsync.ConfigureAwait(false);
  }

  public async Task<IdentifyResponse> Identify(ulong entityId, uint durationMs)
  {
    var request = new IdentifyRequest { DurationMS = durationMs };
    // The single id is sent as a one-element entity list.
    request.EntityIdList.Add(entityId);
    return await _client.IdentifyAsync(request).ResponseAsync.ConfigureAwait(false);
  }

  public async Task<LoadVirtualEntityModelResponse> LoadVirtualEntityModel(byte[] bytes, uint numberOfDevices, uint configurationIndex, uint? startIndex, string name)
  {
    // ByteString.CopyFrom copies the array, so later changes to bytes don't reach the request.
    // startIndex.Value throws InvalidOperationException when startIndex is null.
    var request = new LoadVirtualEntityModelRequest
                  {
                    Bytes               = ByteString.CopyFrom(bytes),
                    NumberOfChDevices   = numberOfDevices,
                    ConfigurationIndex  = configurationIndex,
                    StartIndex          = startIndex.Value
                  };

    // Protobuf string setters reject null, so EntityName keeps its default unless a non-empty name
    // is given.
    if (name != null && name != string.Empty)
      request.EntityName = name;
    return await _client.LoadVirtualEntityModelAsync(request).ResponseAsync;
  }

  public async Task<RequestExclusiveAccessResponse> RequestExclusiveAccess(ulong entityId)
  {
    var request = new RequestExclusiveAccessRequest
                  {
                    EntityId = entityId
                  };
    // Awaiting the call object itself yields the response message, like ResponseAsync above.
    return await _client.RequestExclusiveAccessAsync(request);
  }

  public async Task<ReleaseExclusiveAccessResponse> ReleaseExclusiveAccess(ulong entityId)
  {
    var request = new ReleaseExclusiveAccessRequest
                  {
                    EntityId = entityId
                  };
    return await _client.ReleaseExclusiveAccessAsync(request);
  }

  public async Task<SetConfigurationResponse> SetConfiguration(ulong entityId, uint configurationIndex)
  {
    var request = new SetConfigurationRequest
                  {
                    EntityId           = entityId,
                    ConfigurationIndex = configurationIndex
                  };

    return await _client.SetConfigurationAsync(request);
  }
}
