using Communication.Interfaces.StreamName;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters
{
    /// <summary>
    /// Relays input stream name changes as events and sends name changes back through the same
    /// client.
    /// </summary>
    public class GrpcStreamInputNameAdapter : GrpcBaseAdapter<StreamNameUpdate, StreamNameReceivedEventArgs>, IStreamInputNameAdapter, IChannelChangableAdapter
    {
        #region IStreamInputNameAdapter Interface

        public Task SetName(ulong entityId, uint streamIndex, string name, bool updateRedundant)
        {
            // SafeClientCall wraps the unary call. Whatever it does with RPC errors, callers of
            // SetName see it.
            return SafeClientCall(() => _client.SetInputStreamNameAsync(new SetStreamNameRequest
            {
                EntityId        = entityId,
                StreamIndex     = streamIndex,
                Name            = name,
                UpdateRedundant = updateRedundant
            }).ResponseAsync);
        }

        public void SetChannel(GrpcChannel channel)
        {
            // Changing the client mid-loop would leave the subscription on the old channel while
            // SetName used the new one.
            AssertNotRunning();

            _client = new StreamsInfo.StreamsInfoClient(channel);
        }

        #endregion

        #region GrpcBaseAdapter abstract

        protected override async Task GrpcLoopImplementation(CancellationToken token)
        {
            var streamInfo = new StreamInfoNameSubscription();

            using var streaming = _client.ObserveInputStreamsName(streamInfo, cancellationToken : token);

            // Cancellation is checked before each read, and the token is also passed to the call,
            // so MoveNext can end with an RpcException instead of false.
            while (!token.IsCancellationRequested && await streaming.ResponseStream.MoveNext()) {
                var message = streaming.ResponseStream.Current;
                // The ushort cast wraps indexes above 65535. For example, 65536 becomes 0.
                OnEventReceived(new(message.EntityId, (ushort)message.StreamIndex, message.Name));
            }
        }

        #endregion

        #region Private members

        private GrpcStreamInputNameAdapter()
        {
    
        }

        private StreamsInfo.StreamsInfoClient _client;

        #endregion
    }
}
