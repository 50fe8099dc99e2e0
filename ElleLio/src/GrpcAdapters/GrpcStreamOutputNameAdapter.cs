/*
 * Bridges output-stream names to gRPC: SetName sends a rename as a unary call, and a server stream
 * delivers name updates that HandleEvent re-raises as events. Both paths use the client that
 * SetChannel creates, so SetChannel has to come first. Apart from the RPC methods it calls, the
 * logic matches the input-name adapter.
 */
using Grpc.Core;
using Communication.Interfaces;
using Communication.Interfaces.StreamName;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters
{
    public class GrpcStreamOutputNameAdapter : GrpcBaseAdapter<StreamNameUpdate, StreamNameReceivedEventArgs>, IStreamOutputNameAdapter, IChannelChangableAdapter
    {
        #region IStreamOutputNameAdapter Interface

        public Task SetName(ulong entityId, uint streamIndex, string name, bool updateRedundant)
        {
            // Builds one SetStreamNameRequest from the four arguments and hands the call to
            // SafeClientCall. The response task is returned without awaiting, so completion is
            // left to the caller.
            return SafeClientCall(() => _client.SetOutputStreamNameAsync(new SetStreamNameRequest
            {
                EntityId        = entityId,
                StreamIndex     = streamIndex,
                Name            = name,
                UpdateRedundant = updateRedundant
            }).ResponseAsync);
        }

        public void SetChannel(GrpcChannel channel)
        {
            AssertNotRunning();

            // The new client only affects SetName calls and streams that are created after it is
            // set.
            _client = new StreamsInfo.StreamsInfoClient(channel);
        }

        #endregion

        #region GrpcBaseAdapter abstract

        protected override AsyncServerStreamingCall<StreamNameUpdate> CreateEventStream(CancellationToken token)
        {
            var streamInfo = new StreamInfoNameSubscription();

            // A subscription with no fields set opens the stream, and cancelling the token ends
            // it.
            return _client.ObserveOutputStreamsName(streamInfo, cancellationToken : token);
        }

        protected override void HandleEvent(StreamNameUpdate message)
        {
            // The uint index is narrowed to ushort, so in an unchecked context 65536 becomes 0.
            OnEventReceived(new(message.EntityId, (ushort)message.StreamIndex, message.Name));
        }

        #endregion

        #region Private members

        public GrpcStreamOutputNameAdapter()
        {
    
        }

        private StreamsInfo.StreamsInfoClient _client;

        #endregion
    }
}
