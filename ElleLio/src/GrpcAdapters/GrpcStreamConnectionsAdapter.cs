/*
 * Relays the service's stream connection events to local subscribers as
 * StreamConnectionReceivedEventArgs. SetChannel builds the generated StreamConnectionsClient from
 * a channel. The base adapter's overridden hooks then use that client: CreateEventStream opens one
 * unfiltered server-streaming subscription, and HandleEvent converts each received Connection
 * message. Conversion copies the listener and talker identities and stream indices into a
 * StreamConnectionDto. It also translates the two service enums, connection type and status,
 * through private static mappers that hold no state. The only shared state is the client field,
 * written by SetChannel and read when the stream is created.
 */
using Communication.Interfaces;
using System.Threading;
using Communication.Interfaces.StreamConnections;
using Grpc.Core;
using Grpc.Net.Client;
using static ElleLio.GRPC.StreamConnections;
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
public class GrpcStreamConnectionsAdapter : GrpcBaseAdapter<GrpcConnection, StreamConnectionReceivedEventArgs>, IStreamConnectionsAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// Set only by SetChannel; CreateEventStream dereferences it, so SetChannel must run before the stream is started.
    /// </summary>
    private StreamConnectionsClient _client;

    /// <inheritdoc />
    public void SetChannel(GrpcChannel channel)
    {
        // Replacing the client while a stream is active would leave the running call bound to the
        // old channel, so SetChannel is rejected once the adapter is running.
        AssertNotRunning();

        // Each call builds a fresh client over the given channel and drops the previous client.
        // The channel itself is neither disposed nor kept here, so its lifetime stays with the
        // caller. A stream started afterwards uses whichever channel was set last, so repeated
        // calls before starting are harmless.
        _client = new StreamConnectionsClient(channel);
    }

    /// <inheritdoc />
    protected override AsyncServerStreamingCall<GrpcConnection> CreateEventStream( CancellationToken token )
    {
        // The subscription message carries no filter, so every audio and clock stream connection
        // change the service reports arrives on this stream. Cancelling the token ends the call.
        return _client.ObserveAudioStreamConnections(
            new ElleLio.GRPC.StreamConnectionsSubscription(),
            cancellationToken: token);
    }

    /// <inheritdoc />
    protected override void HandleEvent( GrpcConnection value )
    {
        // Argument order matters here. The DTO takes the listener entity and index first, then the
        // talker entity and index, then the mapped connection type. The status travels separately
        // as the event args' second argument. The stream indices are narrowed to ushort by
        // explicit casts. Outside a checked context, a value above 65535 keeps only its low 16
        // bits, so an index of 65537 would arrive as 1.
        OnEventReceived(new StreamConnectionReceivedEventArgs(new StreamConnectionDto(value.ListenerEntityId,
                (ushort)value.ListenerStreamIndex,
                value.TalkerEntityId,
                (ushort)value.TalkerStreamIndex, MapConnectionType(value.ConnectionType)),
            MapStreamConnectionType(value.Status)));
    }

    /// <summary>
    /// Only the audio and CRF connection types have arms here. Any other value, including one the
    /// service adds later, becomes default(StreamConnectionTypeDto), which is the enum's zero
    /// value. This differs from the status mapping below, which sends unlisted values to a distinct
    /// Unknown member.
    /// </summary>
    private static StreamConnectionTypeDto MapConnectionType(GrpcConnectionType type)
    {
        return type switch
        {
            GrpcConnectionType.Audio => StreamConnectionTypeDto.Audio,
            GrpcConnectionType.Crf => StreamConnectionTypeDto.CRF,
            _ => default
        };
    }

    /// <summary>
    /// One-to-one name mapping of the service's connection status. Any status without an arm,
    /// UnknownError or one added to the service later, becomes Unknown.
    /// </summary>
    private static StreamConnectionEventType MapStreamConnectionType(GrpcConnectionStatus status)
    {
        // Because of the discard arm, this switch expression never throws for an unlisted value,
        // so an event with an unrecognised status is still raised rather than ending the stream.
        // Disconnected arrives through the same stream as the connection errors, so subscribers
        // can tell a teardown from a failure only by this value. Adding a status on the service
        // side therefore needs both an arm here and a matching DTO member to surface as anything
        // other than Unknown.
        return status switch
        {
            GrpcConnectionStatus.Connected => StreamConnectionEventType.Connected,
            GrpcConnectionStatus.TalkerOffline => StreamConnectionEventType.TalkerOffline,
            GrpcConnectionStatus.FormatError => StreamConnectionEventType.FormatError,
            GrpcConnectionStatus.DifferentAvbInterfacesError => StreamConnectionEventType.DifferentAvbInterfacesError,
            GrpcConnectionStatus.AvbInterfaceDownError => StreamConnectionEventType.AvbInterfaceDownError,
            GrpcConnectionStatus.DifferentGrandmastersError => StreamConnectionEventType.DifferentGrandmastersError,
            GrpcConnectionStatus.TalkerAndListenerAvbInterfaceDown => StreamConnectionEventType.TalkerAndListenerAvbInterfaceDown,
            GrpcConnectionStatus.TalkerAvbInterfaceDown => StreamConnectionEventType.TalkerAvbInterfaceDown,
            GrpcConnectionStatus.ListenerAvbInterfaceDown => StreamConnectionEventType.ListenerAvbInterfaceDown,
            GrpcConnectionStatus.PacketsStoppedArrivingToListener => StreamConnectionEventType.PacketsStoppedArrivingToListener,
            GrpcConnectionStatus.NoPacketArrivedToListener => StreamConnectionEventType.NoPacketArrivedToListener,
            GrpcConnectionStatus.PresentationTimeOverMsrpLatencyError => StreamConnectionEventType.PresentationTimeOverMsrpLatencyError,
            GrpcConnectionStatus.MsrpErrorUnknown => StreamConnectionEventType.MsrpErrorUnknown,
            GrpcConnectionStatus.MsrpErrorInsufficientBandwidth => StreamConnectionEventType.MsrpErrorInsufficientBandwidth,
            GrpcConnectionStatus.MsrpErrorInsufficientResources => StreamConnectionEventType.MsrpErrorInsufficientResources,
            GrpcConnectionStatus.MsrpErrorInsufficientTrafficClassBandwidth => StreamConnectionEventType.MsrpErrorInsufficientTrafficClassBandwidth,
            GrpcConnectionStatus.MsrpErrorStreamIdInUse => StreamConnectionEventType.MsrpErrorStreamIdInUse,
            GrpcConnectionStatus.MsrpErrorStreamDestinationAddressInUse => StreamConnectionEventType.MsrpErrorStreamDestinationAddressInUse,
            GrpcConnectionStatus.MsrpErrorStreamPreemptedByHigherRank => StreamConnectionEventType.MsrpErrormStreamPreemptedByHigherRank,
            GrpcConnectionStatus.MsrpErrorLatencyHasChanged => StreamConnectionEventType.MsrpErrorLatencyHasChanged,
            GrpcConnectionStatus.MsrpErrorEgressPortNotAvbCapable => StreamConnectionEventType.MsrpErrorEgressPortNotAvbCapable,
            GrpcConnectionStatus.MsrpErrorUseDifferentDestinationAddress => StreamConnectionEventType.MsrpErrorUseDifferentDestinationAddress,
            GrpcConnectionStatus.MsrpErrorOutOfMsrpResources => StreamConnectionEventType.MsrpErrorOutOfMsrpResources,
            GrpcConnectionStatus.MsrpErrorOutOfMmrpResources => StreamConnectionEventType.MsrpErrorOutOfMmrpResources,
            GrpcConnectionStatus.MsrpErrorCannotStoreDestinationAddress => StreamConnectionEventType.MsrpErrorCannotStoreDestinationAddress,
            GrpcConnectionStatus.MsrpErrorPriorityIsNotAnSrClass => StreamConnectionEventType.MsrpErrorPriorityIsNotAnSrClass,
            GrpcConnectionStatus.MsrpErrorMaxFrameSizeTooLarge => StreamConnectionEventType.MsrpErrorMaxFrameSizeTooLarge,
            GrpcConnectionStatus.MsrpErrorMaxFanInPortsLimitReached => StreamConnectionEventType.MsrpErrorMaxFanInPortsLimitReached,
            GrpcConnectionStatus.MsrpErrorFirstValueChangedForStreamId => StreamConnectionEventType.MsrpErrorFirstValueChangedForStreamId,
            GrpcConnectionStatus.MsrpErrorVlanBlockedOnEgress => StreamConnectionEventType.MsrpErrorVlanBlockedOnEgress,
            GrpcConnectionStatus.MsrpErrorVlanTaggingDisabledOnEgress => StreamConnectionEventType.MsrpErrorVlanTaggingDisabledOnEgress,
            GrpcConnectionStatus.MsrpErrorSrClassPriorityMismatch => StreamConnectionEventType.MsrpErrorSrClassPriorityMismatch,
            GrpcConnectionStatus.AcmpError => StreamConnectionEventType.AcmpError,
            GrpcConnectionStatus.Disconnected => StreamConnectionEventType.Disconnected,
            _ => StreamConnectionEventType.Unknown
        };
    }
}
