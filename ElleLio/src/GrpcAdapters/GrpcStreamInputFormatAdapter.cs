/*
 * Subscribes over gRPC to a server stream of input-stream format updates and re-raises each
 * message it receives as a format event. SetChannel builds the StreamsInfo client that
 * CreateEventStream later uses to open the subscription with the base adapter's cancellation
 * token. HandleEvent then turns each incoming StreamFormatUpdate into event arguments.
 */
using Grpc.Core;
using Communication.Interfaces;
using Communication.Interfaces.StreamFormat;
using Communication.Interfaces.StreamName;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters
{
    public class GrpcStreamInputFormatAdapter : GrpcBaseAdapter<StreamFormatUpdate, StreamFormatUpdateReceivedEventArgs>, IStreamInputFormatAdapter, IChannelChangableAdapter
    {
        #region IStreamInputFormatAdapter Interface

        public void SetChannel(GrpcChannel channel)
        {
            AssertNotRunning();

            // Until this runs, _client is null, so the channel has to be set before any stream is
            // created.
            _client = new StreamsInfo.StreamsInfoClient(channel);
        }

        #endregion

        #region GrpcBaseAdapter abstract

        protected override AsyncServerStreamingCall<StreamFormatUpdate> CreateEventStream(CancellationToken token)
        {
            var streamInfo = new StreamInfoFormatSubscription();

            // The subscription request is sent with no fields set, and cancelling the token ends
            // the server stream.
            return _client.ObserveInputStreamsFormat(streamInfo, cancellationToken : token);
        }

        protected override void HandleEvent(StreamFormatUpdate message)
        {
            // The index is narrowed to ushort; in an unchecked context 65537 keeps only its low 16
            // bits and becomes 1.
            OnEventReceived(new(message.EntityId, (ushort)message.StreamIndex, message.Format));
        }

        #endregion

        #region Private members

        public GrpcStreamInputFormatAdapter()
        {
    
        }

        private StreamsInfo.StreamsInfoClient _client;

        #endregion
    }
}
