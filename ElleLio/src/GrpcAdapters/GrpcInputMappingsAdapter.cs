/*
 * Connects dynamic input channel mappings to a gRPC DynamicMappings service. Add and remove
 * requests are built the same way: each DynamicMappingsDto becomes a ChannelMapping that carries
 * the stream index, stream channel and cluster index, and then the entity id list is attached.
 * Change notifications arrive through the stream that CreateEventStream opens, and HandleEvent
 * turns their mappings back into DTOs. All calls use the client that SetChannel creates.
 */
using Communication.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communication;
using Communication.Dto.DynamicMappings;
using Communication.Interfaces.DynamicMappings;
using Grpc.Core;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters;

public class GrpcInputMappingsAdapter
    : GrpcBaseAdapter<DynamicMappingsChangedEvent, DynamicInputMappingsReceivedEventArgs>, IDynamicInputMappingsAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// Only SetChannel assigns this, so until it runs, both request methods and CreateEventStream
    /// would use a null client.
    /// </summary>
    private DynamicMappings.DynamicMappingsClient _client;
        
    public Task AddInputDynamicMappings(IEnumerable<DynamicMappingsDto> mappings, IEnumerable<ulong> entityIdList)
    {
        return SafeClientCall(() =>
        {
            AddDynamicMappingsRequest mappingRequest = new AddDynamicMappingsRequest();
            // An empty mappings sequence still produces a request, carrying no mappings and only
            // the entity ids.
            foreach (DynamicMappingsDto dynamicMappings in mappings)
            {
                mappingRequest.Mappings.Add(new ChannelMapping { StreamIndex = dynamicMappings.StreamIndex, StreamChannel = dynamicMappings.StreamChannel, ClusterIndex = dynamicMappings.ClusterIndex });
            }
            // The entity ids are copied as given, in order, and duplicates are not removed here.
            mappingRequest.EntityIdList.AddRange(entityIdList); 
            return _client.AddDynamicInputMappingsAsync(mappingRequest).ResponseAsync;
        });
    }

    public Task RemoveInputDynamicMappings(IEnumerable<DynamicMappingsDto> mappings, IEnumerable<ulong> entityIdList)
    {
        return SafeClientCall(() =>
        {
            RemoveDynamicMappingsRequest mappingRequest = new RemoveDynamicMappingsRequest();
            foreach (DynamicMappingsDto dynamicMappings in mappings)
            {
                // This is the same field copy as in AddInputDynamicMappings, so if ChannelMapping
                // gains a field, both places must change together.
                mappingRequest.Mappings.Add(new ChannelMapping { StreamIndex = dynamicMappings.StreamIndex, StreamChannel = dynamicMappings.StreamChannel, ClusterIndex = dynamicMappings.ClusterIndex });
            }
            mappingRequest.EntityIdList.AddRange(entityIdList); 
            return _client.RemoveDynamicInputMappingsAsync(mappingRequest).ResponseAsync;
        });
    }

    public void SetChannel(GrpcChannel channel)
    {
        AssertNotRunning();
        _client = new DynamicMappings.DynamicMappingsClient(channel);
    }

    protected override AsyncServerStreamingCall<DynamicMappingsChangedEvent> CreateEventStream(
        CancellationToken cancellationToken)
    {
        // The subscription message carries no fields, and cancelling the token cancels this
        // streaming call.
        return _client.ObserveDynamicInputMappings(new DynamicMappingsSubscription(), cancellationToken: cancellationToken);
    }

    protected override void HandleEvent(DynamicMappingsChangedEvent grpcEvent)
    {
        // ToList converts the mappings at once, so the event args hold a finished list and not a
        // deferred query over the gRPC message.
        OnEventReceived(new DynamicInputMappingsReceivedEventArgs(grpcEvent.EntityId, grpcEvent.Mappings.Select(x => new DynamicMappingsDto(x.StreamIndex, x.StreamChannel, x.ClusterIndex)).ToList()));
    }
}
