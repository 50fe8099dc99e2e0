/*
 * Connects audio input cluster naming to a gRPC AudioClusters service. SetAudioClusterName sends a
 * rename for a cluster, together with the list of entities it applies to. Name updates arrive
 * through the stream that CreateEventStream opens, and HandleEvent turns each
 * AudioClusterNameUpdated message into event args. Both paths use the client that SetChannel
 * builds.
 */
using Communication.Interfaces;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Communication;
using Communication.Dto.DynamicMappings;
using Communication.Interfaces.AudioCluster;
using Communication.Interfaces.DynamicMappings;
using Grpc.Core;
using Grpc.Net.Client;
using ElleLio.GRPC;
using AudioClusterNameUpdatedReceivedEventArgs = Communication.Interfaces.AudioCluster.AudioClusterNameUpdatedReceivedEventArgs;

namespace GrpcAdapters;

public class GrpcInputAudioClusterAdapter
    : GrpcBaseAdapter<AudioClusterNameUpdated, AudioClusterNameUpdatedReceivedEventArgs>, IInputAudioClusterAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// This is null until SetChannel runs, so SetChannel must come before SetAudioClusterName and
    /// before the event stream is created.
    /// </summary>
    private AudioClusters.AudioClustersClient _client;
        
    public Task SetAudioClusterName(ushort clusterIndex, string name, IEnumerable<ulong> entityIdList)
    {
        return SafeClientCall(() =>
        {
            SetAudioClusterNameRequest setClusterNameRequest = new SetAudioClusterNameRequest
            {
                AudioClusterIndex = clusterIndex, 
                Name = name,
            };
            // EntityIdList is a repeated proto field with no setter, so it is filled with AddRange
            // after the initializer instead of inside it.
            setClusterNameRequest.EntityIdList.AddRange(entityIdList); 
            // Only the response task of the unary call is returned, so the caller awaits the
            // server's reply without handling the call object.
            return _client.SetAudioInputClusterNameAsync(setClusterNameRequest).ResponseAsync;
        });
    }

    public void SetChannel(GrpcChannel channel)
    {
        AssertNotRunning();
        _client = new AudioClusters.AudioClustersClient(channel);
    }

    protected override AsyncServerStreamingCall<AudioClusterNameUpdated> CreateEventStream(
        CancellationToken cancellationToken)
    {
        return _client.ObserveAudioInputClusterNames(new AudioClusterNameSubscription(), cancellationToken: cancellationToken);
    }

    protected override void HandleEvent(AudioClusterNameUpdated grpcEvent)
    {
        // The index from the message is cast to ushort, the same type that SetAudioClusterName
        // takes.
        OnEventReceived(new AudioClusterNameUpdatedReceivedEventArgs(grpcEvent.EntityId, (ushort)grpcEvent.AudioClusterIndex, grpcEvent.Name));
    }
}
