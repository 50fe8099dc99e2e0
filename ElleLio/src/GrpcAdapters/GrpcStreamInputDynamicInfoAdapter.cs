using Communication.Interfaces;
using System.Threading;
using Communication.Interfaces.StreamDynamicInfo;
using Grpc.Core;
using Grpc.Net.Client;
using static ElleLio.GRPC.StreamsInfo;

namespace GrpcAdapters;

/// <summary>
/// Adapter for listening to input stream dynamic info updates.
/// </summary>
public class GrpcStreamInputDynamicInfoAdapter : GrpcBaseAdapter<ElleLio.GRPC.StreamInputDynamicInfoUpdate, InputStreamDynamicInfoUpdateReceivedEventArgs>, IStreamInputDynamicInfoAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// Set only by SetChannel; CreateEventStream dereferences it, so SetChannel must run before the stream is started.
    /// </summary>
    private StreamsInfoClient _client;

    /// <inheritdoc />
    public void SetChannel(GrpcChannel channel)
    {
        // Reopening while a stream is active is rejected, so the running call keeps a consistent
        // client.
        AssertNotRunning();

        _client = new StreamsInfoClient(channel);
    }

    /// <inheritdoc />
    protected override AsyncServerStreamingCall<ElleLio.GRPC.StreamInputDynamicInfoUpdate> CreateEventStream( CancellationToken token )
    {
        // The subscription carries no filter, so updates for all input streams are received.
        return _client.ObserveInputStreamsDynamicInfo(
            new ElleLio.GRPC.StreamInputDynamicInfoSubscription(),
            cancellationToken: token);
    }

    /// <inheritdoc />
    protected override void HandleEvent( ElleLio.GRPC.StreamInputDynamicInfoUpdate value )
    {
        // The stream index is narrowed with an unchecked cast, so values above 65535 wrap. Latency
        // and the over-latency flag are passed through unchanged.
        OnEventReceived(new InputStreamDynamicInfoUpdateReceivedEventArgs(value.EntityId, (ushort) value.StreamIndex, value.MsrpAccumulatedLatency, value.IsMsrpOverLatency));
    } }
