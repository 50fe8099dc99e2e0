/*
 * Subscribes over gRPC to signaling updates for output streams and re-raises each one as an event.
 * Each event carries a dictionary of signaling indicators keyed by ushort. SetChannel creates the
 * client that CreateEventStream needs, so it has to be called before the base adapter opens a
 * stream.
 */
using Grpc.Core;
using Communication.Interfaces;
using Communication.Interfaces.StreamSignaling;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters
{
    public class GrpcStreamOutputSignalingInfoAdapter : GrpcBaseAdapter<StreamOutputSignalingInfoUpdate, StreamSignalingUpdateReceivedEventArgs>, IOutputStreamSignalingAdapter, IChannelChangableAdapter
    {
        #region IOutputStreamSignalingAdapter Interface

        public void SetChannel(GrpcChannel channel)
        {
            AssertNotRunning();

            _client = new StreamsInfo.StreamsInfoClient(channel);
        }

        #endregion

        #region GrpcBaseAdapter abstract

        protected override AsyncServerStreamingCall<StreamOutputSignalingInfoUpdate> CreateEventStream(CancellationToken token)
        {
            var streamInfo = new StreamOutputSignalingSubscription();

            // The subscription request is empty, and the token lets the base adapter cancel the
            // stream.
            return _client.ObserveOutputStreamsSignaling(streamInfo, cancellationToken : token);
        }

        protected override void HandleEvent(StreamOutputSignalingInfoUpdate message)
        {
            // Each indicator key is narrowed to ushort when the dictionary is built. If two keys
            // end up equal after narrowing, for example 1 and 65537 in an unchecked context,
            // ToDictionary throws ArgumentException.
            OnEventReceived(new(message.EntityId, (ushort)message.StreamIndex, message.SignalingIndicators.ToDictionary(k => (ushort)k.Key, v => v.Value)));
        }

        #endregion

        #region Private members
        
        public GrpcStreamOutputSignalingInfoAdapter()
        {
        
        }

        private StreamsInfo.StreamsInfoClient _client;

        #endregion
    }
}
