/*
 * Streams audio output cluster name changes from the AudioClusters service and sends renames back
 * to it. SetChannel must run before the stream starts or a rename is sent, since both use the
 * client it creates. HandleEvent forwards each update as event args.
 */
using Communication.Interfaces;
using Communication.Interfaces.AudioCluster;
using ElleLio.GRPC;
using Grpc.Core;
using Grpc.Net.Client;
using static ElleLio.GRPC.AudioClusters;

namespace GrpcAdapters
{
    public class GrpcOutputAudioClusterAdapter : GrpcBaseAdapter<AudioClusterNameUpdated, AudioClusterNameUpdatedReceivedEventArgs>,
        IOutputAudioClusterAdapter, IChannelChangableAdapter
    {
        private AudioClustersClient _client;

        public void SetChannel(GrpcChannel grpcChannel)
        {
            AssertNotRunning();

            _client = new AudioClustersClient(grpcChannel);
        }

        protected override AsyncServerStreamingCall<AudioClusterNameUpdated> CreateEventStream(CancellationToken hostCancellationToken)
        {
            return _client.ObserveAudioOutputClusterNames(new AudioClusterNameSubscription(),
                deadline: null, cancellationToken: hostCancellationToken);
        }

        protected override void HandleEvent(AudioClusterNameUpdated response)
        {
            // The cast to ushort keeps only the low 16 bits in an unchecked context, so an index
            // of 65537 would arrive as 1.
            OnEventReceived(new AudioClusterNameUpdatedReceivedEventArgs(
                response.EntityId, (ushort)response.AudioClusterIndex, response.Name));
        }

        public Task SetAudioClusterName(ushort clusterIndex, string name,
            IEnumerable<ulong> entityIdList)
        {
            return SafeClientCall(() =>
            {
                var request = new SetAudioClusterNameRequest
                {
                    AudioClusterIndex = clusterIndex,
                    Name = name
                };

                // Entity ids are added after construction because protobuf repeated fields have no
                // setter to assign in the object initializer.
                request.EntityIdList.AddRange(entityIdList);

                return _client.SetAudioOutputClusterNameAsync(request).ResponseAsync;
            });
        }
    }
}
