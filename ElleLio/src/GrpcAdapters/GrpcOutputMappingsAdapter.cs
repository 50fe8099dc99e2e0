/*
 * Mirrors the dynamic output mappings of each entity. It subscribes through DynamicMappings,
 * converts every changed event into a list of stream-index, stream-channel and cluster-index DTOs,
 * and sends new mappings for one entity back in the same shape. The client comes from SetChannel
 * and is shared by the stream and the setter.
 */
using Communication.Interfaces;
using Communication.Interfaces.DynamicMappings;
using ElleLio.GRPC;
using Grpc.Core;
using Grpc.Net.Client;
using static ElleLio.GRPC.DynamicMappings;
using Communication.Dto.DynamicMappings;

namespace GrpcAdapters
{
    public class GrpcOutputMappingsAdapter :
        GrpcBaseAdapter<DynamicMappingsChangedEvent, DynamicOutputMappingsReceivedEventArgs>, IDynamicOutputMappingsAdapter,
        IChannelChangableAdapter
    {
        private DynamicMappingsClient _client;

        public void SetChannel(GrpcChannel grpcChannel)
        {
            AssertNotRunning();

            _client = new DynamicMappingsClient(grpcChannel);
        }

        protected override AsyncServerStreamingCall<DynamicMappingsChangedEvent> CreateEventStream(CancellationToken hostCancellationToken)
        {
            return _client.ObserveDynamicOutputMappings(new DynamicMappingsSubscription(),
                deadline: null, cancellationToken: hostCancellationToken);
        }

        protected override void HandleEvent(DynamicMappingsChangedEvent response)
        {
            // The mapping list is materialised with ToList, so listeners get a fixed copy rather
            // than a lazy query over the protobuf message.
            OnEventReceived(new DynamicOutputMappingsReceivedEventArgs(response.EntityId,
                response.Mappings.Select(m => new DynamicMappingsDto(m.StreamIndex, m.StreamChannel, m.ClusterIndex)).ToList()));
        }

        public Task SetDynamicMappings(ulong entityId, IEnumerable<DynamicMappingsDto> mappings)
        {
            return SafeClientCall(() =>
            {
                var request = new SetDynamicMappingRequest
                {
                    EntityId = entityId,
                };

                // Add enumerates the caller's sequence here, inside the lambda passed to
                // SafeClientCall, so a sequence that fails on enumeration fails at this point.
                request.Mappings.Add(mappings.Select(m => new ChannelMapping
                {
                    StreamIndex = m.StreamIndex,
                    StreamChannel = m.StreamChannel,
                    ClusterIndex = m.ClusterIndex
                }));

                return _client.SetDynamicOutputMappingAsync(request).ResponseAsync;
            });
        }
    }
}
