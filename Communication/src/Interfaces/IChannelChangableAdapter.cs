using Grpc.Net.Client;

namespace Communication.Interfaces;

/// <summary>
///     An adapter whose remote-call channel can be replaced.
/// </summary>
public interface IChannelChangableAdapter
{
    /// <summary>
    ///     Replaces the channel that the adapter's calls go through.
    /// </summary>
    void SetChannel(GrpcChannel channel);
}
