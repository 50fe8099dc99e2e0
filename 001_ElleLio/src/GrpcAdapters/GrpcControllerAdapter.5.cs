using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using Utilities;
using ElleLio.GRPC;
using Uri = Communication.Interfaces.Entity.Uri;
using Google.Protobuf;
using Grpc.Net.Client;

namespace GrpcAdapters;

/// <summary>
/// Adapter for the remote network controller: each method builds one protobuf request, awaits the
/// matching RPC on _client and converts the reply into application types.
/// </summary>
public class GrpcControllerAdapter : GrpcBaseAdapter<EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>, IControllerAdapter
{
    public async Task<byte[]> DumpNetworkEntitiesAsync(bool binary, CancellationToken cancellationToken)
    {
        var res = await _client.DumpNetworkEntitiesAsync(new(){Binary = binary}, cancellationToken: cancellationToken);
        return res.Content.ToArray();
    }
    
    public async Task<List<PreloadEntityDto>> LoadNetworkEntities(byte[] bytes, CancellationToken cancellationToken)
    {
        // ByteString.CopyFrom copies the array, so later changes to bytes by the caller do not
        // alter the request.
        var request = new LoadNetworkEntitiesRequest{Content = ByteString.CopyFrom(bytes)};
        // The cancellation token is not forwarded here, so cancelling does not abort this call.
        var res = await _client.LoadNetworkEntitiesAsync(request);
        return res.Entites.Select(x => x.ForApplication()).ToList();
    }
    
    public async Task<List<PreloadEntityDto>> LoadVirtualEntities(byte[] bytes, CancellationToken cancellationToken)
    {
        var request = new LoadVirtualEntitiesRequest{Content = ByteString.CopyFrom(bytes)};
        var res = await _client.LoadVirtualEntitiesAsync(request);
        return res.Entites.Select(x => x.ForApplication()).ToList();
    }
    
    public async Task<List<ushort>> LoadVirtualEntityModelAsync(byte[] bytes, uint numberOfDevices, uint configurationIndex, uint? startIndex, string name, CancellationToken cancellationToken)
    {
        var request = new LoadVirtualEntityModelRequest{Content = ByteString.CopyFrom(bytes), NumberOfEntities = numberOfDevices, ConfigurationIndex = configurationIndex};
        // Protobuf scalar fields cannot hold null; leaving StartIndex unset sends its default (0
        // for uint), so null and 0 look the same to the server.
        if (startIndex != null)
            request.StartIndex = startIndex.Value;
        // Assigning null to a protobuf string field throws, hence the guard; an unset Name is sent
        // as the default empty string.
        if (name != null)
            request.Name = name;
        var res = await _client.LoadVirtualEntityModelAsync(request);
        return res.Content.ToList();
    }
    
    public async Task ApplyNetworkConfigurationsAsync(Dictionary<ulong, ulong> entityIdToConfiguration, byte[] bytes, CancellationToken cancellationToken)
    {
        var request = new ApplyNetworkConfigurationsRequest {Content = ByteString.CopyFrom(bytes)};
        // Protobuf map Add throws on a duplicate key, but Dictionary keys are already unique.
        foreach(var e in entityIdToConfiguration)
            request.EntityIdToConfigurationEntityId.Add(e.Key, e.Value);
        _ = await _client.ApplyNetworkConfigurationsAsync(request, cancellationToken: cancellationToken);
    }

    public async Task XXUnloadVirtualEntitiesAsync(bool unbindAllStreams, IEnumerable<ulong> entityIdList, CancellationToken cancellationToken = default)
    {
        var request = new UnloadVirtualEntitiesRequest{UnbindAllStreams = unbindAllStreams};
        request.EntityIdList.AddRange(entityIdList);
        _ = await _client.UnloadVirtualEntitiesAsync(request);
    }
}
