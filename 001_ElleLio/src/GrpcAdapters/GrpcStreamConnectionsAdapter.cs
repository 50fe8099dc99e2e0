using System.Threading;
using Communication.Interfaces.StreamConnections;
using Grpc.Core;
using Grpc.Net.Client;
using ElleLio.GRPC.StreamConnections;
using GrpcConnection = ElleLio.GRPC.Connection;
using GrpcConnectionType = ElleLio.GRPC.ConnectionType;
using GrpcConnectionStatus = ElleLio.GRPC.ConnectionStatus;
using StreamConnectionEventType = Communication.Dto.StreamConnection.StreamConnectionEventType;
using StreamConnectionTypeDto = Communication.Dto.StreamConnection.StreamConnectionTypeDto;
using StreamConnectionDto = Communication.Dto.StreamConnection.StreamConnectionDto;

namespace GrpcAdapters;

/// <summary>
/// Adapter for listening to Connection events.
/// </summary>
public class GrpcStreamConnectionsAdapter : GrpcBaseAdapter<GrpcConnection, StreamConnectionReceivedEventArgs>, IStreamConnectionsAdapter
{
    /// <summary>
    /// Set only by Open; GetStream dereferences it, so Open must run before the stream is started.
    /// </summary>
    private StreamConnectionsClient _client;

    /// <inheritdoc />
    public override void Open(GrpcChannel channel)
    {
        // Replacing the client while a stream is active would leave the running call bound to the
        // old channel, so Open is rejected once the adapter is running.
        AssertNotRunning();

        _client = new StreamConnectionsClient(channel);
    }

    /// <inheritdoc />
    protected override AsyncServerStreamingCall<GrpcConnection> GetStream( CancellationTokenSource cts )
    {
        // The subscription message carries no filter, so every audio and clock stream connection
        // change the service reports arrives on this stream. Cancelling the token source ends the
        // call.
        return _client.ObserveAudioStreamConnections(
            new StreamConnectionsSubscription(),
            cancellationToken: cts.Token);
    }

    /// <inheritdoc />
    protected override void HandleValue( GrpcConnection value )
    {
        // The index fields are narrowed with an unchecked cast, so a value above 65535 wraps
        // instead of throwing. For example, 65536 becomes 0.
        OnEventReceived(new StreamConnectionReceivedEventArgs(new StreamConnectionDto(value.ListenerEntityId,
                (ushort)value.ListenerStreamIndex,
                value.TalkerEntityId,
                (ushort)value.TalkerStreamIndex, MapConnectionType(value.ConnectionType)),
            MapStreamConnectionType(value.Status)));
    }

    /// <summary>
    /// Any wire value other than Audio or Crf, including values added to the service later, maps to
    /// the DTO's default value rather than throwing. A consumer cannot tell an unknown type apart
    /// from whatever default stands for.
    /// </summary>
    private static StreamConnectionTypeDto MapConnectionType(GrpcConnectionType type)
    {
        return type switch
        {
            GrpcConnectionType.Audio => StreamConnectionTypeDto.Audio,
            GrpcConnectionType.Crf => StreamConnectionTypeDto.Crf,
            _ => default
        };
    }

    /// <summary>
    /// This is a one-to-one name mapping, with two exceptions: AcmpError folds into AcmpOther, and
    /// the two talker failures gain an Avdecc prefix. Any status without an arm, such as one added
    /// to the service later, becomes Undefined. A new status therefore needs an arm here and a
    /// matching DTO member, or it is silently reported as Undefined.
    /// </summary>
    private static StreamConnectionEventType MapStreamConnectionType(GrpcConnectionStatus status)
    {
        return status switch
        {
            GrpcConnectionStatus.Connected => StreamConnectionEventType.Connected,
            GrpcConnectionStatus.Disconnected => StreamConnectionEventType.Disconnected,
            GrpcConnectionStatus.DisconnectedRxError => StreamConnectionEventType.DisconnectedRxError,
            GrpcConnectionStatus.ListenerUnsupported => StreamConnectionEventType.ListenerUnsupported,
            GrpcConnectionStatus.ControllerUnsupported => StreamConnectionEventType.ControllerUnsupported,
            GrpcConnectionStatus.LeaveTimeout32 => StreamConnectionEventType.LeaveTimeout32,
            GrpcConnectionStatus.LeaveTimeout100 => StreamConnectionEventType.LeaveTimeout100,
            GrpcConnectionStatus.LeaveTimeout1000 => StreamConnectionEventType.LeaveTimeout1000,
            GrpcConnectionStatus.DestMacFull => StreamConnectionEventType.DestMacFull,
            GrpcConnectionStatus.ConnectTxError => StreamConnectionEventType.ConnectTxError,
            GrpcConnectionStatus.FastConnectTimeout => StreamConnectionEventType.FastConnectTimeout,
            GrpcConnectionStatus.InflightTimeout => StreamConnectionEventType.InflightTimeout,
            GrpcConnectionStatus.Departing => StreamConnectionEventType.Departing,
            GrpcConnectionStatus.TalkerExclusive => StreamConnectionEventType.TalkerExclusive,
            GrpcConnectionStatus.UnknownId => StreamConnectionEventType.UnknownId,
            GrpcConnectionStatus.StreamIdInUse => StreamConnectionEventType.StreamIdInUse,
            GrpcConnectionStatus.DestMacInUse => StreamConnectionEventType.DestMacInUse,
            GrpcConnectionStatus.DifferentStreamId => StreamConnectionEventType.DifferentStreamId,
            GrpcConnectionStatus.DifferentDestMac => StreamConnectionEventType.DifferentDestMac,
            GrpcConnectionStatus.TalkerFailedLatency => StreamConnectionEventType.TalkerFailedLatency,
            GrpcConnectionStatus.TalkerFailedBandwidth => StreamConnectionEventType.TalkerFailedBandwidth,
            GrpcConnectionStatus.TalkerFailedUnknownId => StreamConnectionEventType.TalkerFailedUnknownId,
            GrpcConnectionStatus.TalkerFailedStreamIdInUse => StreamConnectionEventType.TalkerFailedStreamIdInUse,
            GrpcConnectionStatus.TalkerFailedResources => StreamConnectionEventType.TalkerFailedResources,
            GrpcConnectionStatus.TalkerFailedTagged => StreamConnectionEventType.TalkerFailedTagged,
            GrpcConnectionStatus.TalkerFailedUntagged => StreamConnectionEventType.TalkerFailedUntagged,
            GrpcConnectionStatus.FastConnectBridgeTimeout => StreamConnectionEventType.FastConnectBridgeTimeout,
            GrpcConnectionStatus.FastConnectAddr => StreamConnectionEventType.FastConnectAddr,
            GrpcConnectionStatus.FastConnectRxError => StreamConnectionEventType.FastConnectRxError,
            GrpcConnectionStatus.MediaClockMismatch => StreamConnectionEventType.MediaClockMismatch,
            GrpcConnectionStatus.SendMismatch => StreamConnectionEventType.SendMismatch,
            GrpcConnectionStatus.RcvMismatch => StreamConnectionEventType.RcvMismatch,
            GrpcConnectionStatus.ChannelPhaseMismatch => StreamConnectionEventType.ChannelPhaseMismatch,
            GrpcConnectionStatus.HostUnsupported => StreamConnectionEventType.HostUnsupported,
            GrpcConnectionStatus.ConnectResponseTimeout => StreamConnectionEventType.ConnectResponseTimeout,
            GrpcConnectionStatus.BridgeSrpFailure => StreamConnectionEventType.BridgeSrpFailure,
            GrpcConnectionStatus.AacpTimeout => StreamConnectionEventType.AacpTimeout,
            GrpcConnectionStatus.AacpBusy => StreamConnectionEventType.AacpBusy,
            GrpcConnectionStatus.AacpSourceLabel => StreamConnectionEventType.AacpSourceLabel,
            GrpcConnectionStatus.AacpSourceDest => StreamConnectionEventType.AacpSourceDest,
            GrpcConnectionStatus.AacpPluginTimeout => StreamConnectionEventType.AacpPluginTimeout,
            GrpcConnectionStatus.AacpPluginUnsupport => StreamConnectionEventType.AacpPluginUnsupport,
            GrpcConnectionStatus.AacpPluginFailure => StreamConnectionEventType.AacpPluginFailure,
            GrpcConnectionStatus.AacpOther => StreamConnectionEventType.AacpOther,
            GrpcConnectionStatus.AcmpTimeout => StreamConnectionEventType.AcmpTimeout,
            GrpcConnectionStatus.AcmpTalkerUnknown => StreamConnectionEventType.AcmpTalkerUnknown,
            GrpcConnectionStatus.AcmpListenerUnknown => StreamConnectionEventType.AcmpListenerUnknown,
            GrpcConnectionStatus.AcmpSrpFailure => StreamConnectionEventType.AcmpSrpFailure,
            GrpcConnectionStatus.AcmpBusyChannel => StreamConnectionEventType.AcmpBusyChannel,
            GrpcConnectionStatus.AcmpOutOfResources => StreamConnectionEventType.AcmpOutOfResources,
            GrpcConnectionStatus.AcmpUnknownFormat => StreamConnectionEventType.AcmpUnknownFormat,
            GrpcConnectionStatus.AcmpUnknownState => StreamConnectionEventType.AcmpUnknownState,
            GrpcConnectionStatus.AcmpStreamIdInUseAddrChanged => StreamConnectionEventType.AcmpStreamIdInUseAddrChanged,
            GrpcConnectionStatus.AcmpStreamDestAddrInUse => StreamConnectionEventType.AcmpStreamDestAddrInUse,
            GrpcConnectionStatus.AcmpStreamConnectedRxOnly => StreamConnectionEventType.AcmpStreamConnectedRxOnly,
            GrpcConnectionStatus.AcmpStreamConnectedToAnother => StreamConnectionEventType.AcmpStreamConnectedToAnother,
            GrpcConnectionStatus.AcmpStreamConnectedNotAvailable => StreamConnectionEventType
                .AcmpStreamConnectedNotAvailable,
            GrpcConnectionStatus.AcmpFastConnectFailed => StreamConnectionEventType.AcmpFastConnectFailed,
            GrpcConnectionStatus.TalkerExclusiveFailed => StreamConnectionEventType.AvdeccTalkerExclusiveFailed,
            GrpcConnectionStatus.TalkerRestrictedFailed => StreamConnectionEventType.AvdeccTalkerRestrictedFailed,
            GrpcConnectionStatus.AcmpNotFactoryDefault => StreamConnectionEventType.AcmpNotFactoryDefault,
            GrpcConnectionStatus.AcmpAlreadyExist => StreamConnectionEventType.AcmpAlreadyExist,
            GrpcConnectionStatus.AcmpExceedMaxConnections => StreamConnectionEventType.AcmpExceedMaxConnections,
            GrpcConnectionStatus.AcmpError => StreamConnectionEventType.AcmpOther,
            GrpcConnectionStatus.AvdeccError => StreamConnectionEventType.AvdeccError,
            _ => StreamConnectionEventType.Undefined
        };
    }
}
