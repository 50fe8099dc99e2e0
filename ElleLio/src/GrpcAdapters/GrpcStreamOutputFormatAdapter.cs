/*
 * Subscribes over gRPC to format updates for output streams and re-raises each message it receives
 * as a format event. It uses the same subscription and update message types as the input-format
 * adapter and differs only in the streaming RPC it calls. SetChannel supplies the client that
 * CreateEventStream depends on.
 */
using Grpc.Core;
using Communication.Interfaces;
using Communication.Interfaces.StreamFormat;
using Communication.Interfaces.StreamName;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters
{
    public class GrpcStreamOutputFormatAdapter : GrpcBaseAdapter<StreamFormatUpdate, StreamFormatUpdateReceivedEventArgs>, IStreamOutputFormatAdapter, IChannelChangableAdapter
    {
        #region IStreamOutputFormatAdapter Interface

        public void SetChannel(GrpcChannel channel)
        {
            AssertNotRunning();

            // _client is null until this runs, so this call has to come before the base adapter
            // opens a stream.
            _client = new StreamsInfo.StreamsInfoClient(channel);
        }

        #endregion

        #region GrpcBaseAdapter abstract

        protected override AsyncServerStreamingCall<StreamFormatUpdate> CreateEventStream(CancellationToken token)
        {
            var streamInfo = new StreamInfoFormatSubscription();

            // The empty subscription request opens the stream, and the token ends it when
            // cancelled.
            return _client.ObserveOutputStreamsFormat(streamInfo, cancellationToken : token);
        }

        protected override void HandleEvent(StreamFormatUpdate message)
        {
            // The index narrows to ushort, so in an unchecked context 65537 arrives as 1.
            OnEventReceived(new(message.EntityId, (ushort)message.StreamIndex, message.Format));
        }

        #endregion

        #region Private members

        public GrpcStreamOutputFormatAdapter()
        {
    
        }

        private StreamsInfo.StreamsInfoClient _client;

        #endregion
    }
}
