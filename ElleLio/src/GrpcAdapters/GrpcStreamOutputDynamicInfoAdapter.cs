/*
 * Tracks the dynamic information of output streams over gRPC. SetPresentationTime pushes a
 * presentation time as a unary call, and a server stream reports updates that HandleEvent
 * re-raises as events carrying the accumulated MSRP latency. SetChannel creates the shared client
 * and has to be called before either path is used, because _client starts out null.
 */
using Grpc.Core;
using Communication.Interfaces;
using Communication.Interfaces.StreamDynamicInfo;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters
{
    public class GrpcStreamOutputDynamicInfoAdapter : GrpcBaseAdapter<StreamOutputDynamicInfoUpdate, OutputStreamDynamicInfoUpdateReceivedEventArgs>, IStreamOutputDynamicInfoAdapter, IChannelChangableAdapter
    {
        #region IStreamOutputDynamicInfoAdapter Interface

        public Task SetPresentationTime(ulong entityId, ushort index, uint presentationTime)
        {
            // The ushort index converts implicitly into the request, so any value from 0 to 65535
            // reaches the server unchanged. SafeClientCall receives the response task, and that
            // task is returned to the caller.
            return SafeClientCall(() => _client.SetStreamPresentationTimeAsync(new SetPresentationTimeRequest
            {
                EntityId           = entityId,
                StreamIndex        = index,
                PresentationTime   = presentationTime
            }).ResponseAsync);
        }

        public void SetChannel(GrpcChannel channel)
        {
            AssertNotRunning();

            // Only a newly created stream picks up this client; the base adapter controls when
            // that happens.
            _client = new StreamsInfo.StreamsInfoClient(channel);
        }

        #endregion

        #region GrpcBaseAdapter abstract

        protected override AsyncServerStreamingCall<StreamOutputDynamicInfoUpdate> CreateEventStream(CancellationToken token)
        {
            var streamInfo = new StreamOutputDynamicInfoSubscription();

            // The subscription carries no filter fields, and cancelling the token stops the
            // stream.
            return _client.ObserveOutputStreamsDynamicInfo(streamInfo, cancellationToken : token);
        }

        protected override void HandleEvent(StreamOutputDynamicInfoUpdate message)
        {
            // Only the entity id, the narrowed index and MsrpAccumulatedLatency go into the event.
            // An index above 65535 wraps in an unchecked context, for example 70000 becomes 4464.
            OnEventReceived(new(message.EntityId, (ushort)message.StreamIndex, message.MsrpAccumulatedLatency));
        }

        #endregion

        #region Private members
        
        public GrpcStreamOutputDynamicInfoAdapter()
        {
        
        }

        private StreamsInfo.StreamsInfoClient _client;

        #endregion
    }
}
