/*
 * Bridges input-stream names to gRPC in both directions: SetName sends a rename as a unary call,
 * and an observed server stream delivers name updates. SetChannel creates the client that both
 * paths share, so it has to run before either one. The base adapter opens the stream through
 * CreateEventStream and passes each StreamNameUpdate to HandleEvent, which raises it as a name
 * event.
 */
using Grpc.Core;
using Communication.Interfaces;
using Communication.Interfaces.StreamName;
using Grpc.Net.Client;
using ElleLio.GRPC;

namespace GrpcAdapters
{
    public class GrpcStreamInputNameAdapter : GrpcBaseAdapter<StreamNameUpdate, StreamNameReceivedEventArgs>, IStreamInputNameAdapter, IChannelChangableAdapter
    {
        #region IStreamInputNameAdapter Interface

        public Task SetName(ulong entityId, uint streamIndex, string name, bool updateRedundant)
        {
            // Builds one request from the arguments and passes the unary call to SafeClientCall.
            // It returns the task for the response instead of awaiting it here, so the caller
            // observes completion.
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
            AssertNotRunning();

            // Replacing the client changes which channel later SetName calls and newly created
            // streams use.
            _client = new StreamsInfo.StreamsInfoClient(channel);
        }

        #endregion

        #region GrpcBaseAdapter abstract

        protected override AsyncServerStreamingCall<StreamNameUpdate> CreateEventStream(CancellationToken token)
        {
            var streamInfo = new StreamInfoNameSubscription();

            // An empty subscription message opens the stream, and the token lets the base adapter
            // cancel it.
            return _client.ObserveInputStreamsName(streamInfo, cancellationToken : token);
        }

        protected override void HandleEvent(StreamNameUpdate message)
        {
            // The uint index is narrowed to ushort, so in an unchecked context 65536 becomes 0.
            OnEventReceived(new(message.EntityId, (ushort)message.StreamIndex, message.Name));
        }

        #endregion

        #region Private members

        public GrpcStreamInputNameAdapter()
        {
    
        }

        private StreamsInfo.StreamsInfoClient _client;

        #endregion
    }
}
