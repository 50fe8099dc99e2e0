/*
 * Turns byte payloads and ids into gRPC requests for the controller's network and virtual entity
 * operations, and turns the replies back into application types. Each method copies its input
 * bytes into a ByteString request field and awaits one call on the shared _client; the public
 * methods also map the result inside SafeClientCall. The private helpers return the raw protobuf
 * responses without that wrapper, so gRPC errors reach their callers unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using GrpcAdapters.Converters;
using ElleLio.GRPC;
using Google.Protobuf;
using Grpc.Net.Client;

namespace GrpcAdapters;

public partial class GrpcControllerAdapter : GrpcBaseAdapter<EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>, IControllerAdapter
{
    // The three calls below fail as CommunicationException (SafeClientCall), which their callers catch.
    public Task<byte[]> DumpNetworkEntitiesAsync(bool binary, CancellationToken cancellationToken)
    {
        return SafeClientCall(async () =>
        {
            // ToArray copies the reply's ByteString into a new byte array, so the caller owns the
            // returned buffer.
            return (await _client.DumpNetworkEntitiesAsync(new(){Binary = binary}, cancellationToken: cancellationToken)).Content.ToArray();
        });
    }
    
    public Task<List<PreloadEntityDto>> LoadNetworkEntities(byte[] bytes, CancellationToken cancellationToken)
    {
        var request = new LoadNetworkEntitiesRequest{Content = ByteString.CopyFrom(bytes)};
        // Each protobuf entity in Entites is mapped through ForApplication, and the resulting list
        // keeps the order the server sent.
        return SafeClientCall(async () => (await _client.LoadNetworkEntitiesAsync(request)).Entites.Select(x => x.ForApplication()).ToList());
    }
    
    public Task<List<PreloadEntityDto>> LoadVirtualEntities(byte[] bytes, CancellationToken cancellationToken)
    {
        var request = new LoadVirtualEntitiesRequest{Content = ByteString.CopyFrom(bytes)};
        return SafeClientCall(async () => (await _client.LoadVirtualEntitiesAsync(request)).Entites.Select(x => x.ForApplication()).ToList());
    }
    
    private async Task<LoadVirtualEntityModelResponse> LoadVirtualEntityModelAsync(byte[] bytes, uint numberOfDevices, uint configurationIndex, uint? startIndex, string name, CancellationToken cancellationToken = default)
    {
        var request = new LoadVirtualEntityModelRequest{Content = ByteString.CopyFrom(bytes), NumberOfEntities = numberOfDevices, ConfigurationIndex = configurationIndex};
        // StartIndex is only written when a value is given; a null leaves the field at its
        // protobuf default in the request.
        if (startIndex != null)
            request.StartIndex = startIndex.Value;
        // Assigning null to a protobuf string field throws, hence the guard; an unset EntityName is
        // sent as the default empty string.
        if (name != null)
            request.EntityName = name;
        return await _client.LoadVirtualEntityModelAsync(request, cancellationToken: cancellationToken);
    }
    
    private async Task<ApplyNetworkConfigurationsResponse> ApplyNetworkConfigurationsAsync(byte[] bytes, Dictionary<ulong, ulong> entityIdToConfiguration, CancellationToken cancellationToken = default)
    {
        var request = new ApplyNetworkConfigurationsRequest {Content = ByteString.CopyFrom(bytes)};
        // Copies each pair into the request's map field. For example, {7→3, 9→3} sends entities 7
        // and 9, both mapped to configuration 3. The keys are already unique because they come
        // from a Dictionary.
        foreach(var e in entityIdToConfiguration)
            request.EntityIdToConfigurationEntityId.Add(e.Key, e.Value);
        return await _client.ApplyNetworkConfigurationsAsync(request, cancellationToken: cancellationToken);
    }

    private async Task<UnloadVirtualEntitiesResponse> UnloadVirtualEntitiesAsync(bool unbindAllStreams, IEnumerable<ulong> entityIdList, CancellationToken cancellationToken = default)
    {
        var request = new UnloadVirtualEntitiesRequest{UnbindAllStreams = unbindAllStreams};
        // AddRange enumerates entityIdList once here, so a lazy sequence is evaluated before the
        // call is sent.
        request.EntityIdList.AddRange(entityIdList);
        return await _client.UnloadVirtualEntitiesAsync(request);
    }
}
