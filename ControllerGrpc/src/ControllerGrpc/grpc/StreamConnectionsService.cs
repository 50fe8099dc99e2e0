/*
 * Streams connection changes from the connections datastore to gRPC clients that subscribe to
 * them. The constructor hooks three datastore events, and each handler turns the datastore record
 * into a Connection message and broadcasts it through one shared publisher. When a client
 * subscribes, its observer is registered first, then sent the datastore's current connections one
 * by one, and the call stays open until the task from registration completes. Stop must be called
 * to detach the event handlers; the two mapping functions translate device enums and fall back to
 * an unknown code instead of throwing.
 */
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc;

/// <summary>
/// One instance serves every subscriber, because all of them share the single publisher built in
/// the constructor.
/// </summary>
internal class StreamConnectionsService : StreamConnections.StreamConnectionsBase, IGrpcService
{
    /// <summary>
    /// Read on each new subscription for the snapshot and subscribed to for live changes; the
    /// datastore owns the connection records.
    /// </summary>
    private readonly IAvdeccConnectionsDataStore _dataStore;

    /// <summary>
    /// Holds every open subscriber; live events go to all of them, while snapshot events are
    /// addressed to one.
    /// </summary>
    private readonly Publisher<Connection>
        _publisher;


    /// <summary>
    /// The request message is not read, so every subscriber gets the same stream.
    /// </summary>
    public override async Task ObserveAudioStreamConnections(StreamConnectionsSubscription request, IServerStreamWriter<Connection> responseStream,
        ServerCallContext context)
    {
        var observer = new ObserverContext<Connection>(responseStream, context);
        // Registration happens before the snapshot is read, so events the datastore raises while
        // the snapshot is being sent are routed to this observer as well, and a client may see a
        // connection both in its snapshot and as a live event.
        var task = _publisher.AddObserver(observer);
        PostInitialObserveStateEvents(observer);
        // Awaiting only after the snapshot keeps the server-streaming call open; the RPC ends when
        // the publisher completes this observer's task.
        await task;
    }

    /// <summary>
    /// Runs on the datastore's event thread and sends the full connection state to every
    /// subscriber.
    /// </summary>
    private void OnConnected(object? sender, IAvdeccConnection newConnection)
    {
        _publisher.NotifyObservers(CreateGRPCConnection(newConnection));
    }

    /// <summary>
    /// The status is forced to Disconnected whatever the record holds, and ConnectionType is not
    /// set, so it stays at the message default.
    /// </summary>
    private void OnDisconnected(object? sender, IAvdeccConnection disconnected)
    {
        _publisher.NotifyObservers(new Connection
        {
            ListenerEntityId = disconnected.ListenerEntityId,
            ListenerStreamIndex = disconnected.ListenerStreamIndex,
            TalkerEntityId = disconnected.TalkerEntityId,
            TalkerStreamIndex = disconnected.TalkerStreamIndex,
            Status = ConnectionStatus.Disconnected
        });
    }

    /// <summary>
    /// Produces the same message shape as OnConnected, so subscribers see the full current state
    /// and cannot tell a new connection from an update by the message alone.
    /// </summary>
    private void OnUpdated(object? sender, IAvdeccConnection newConnection)
    {
        _publisher.NotifyObservers(CreateGRPCConnection(newConnection));
    }

    /// <summary>
    /// The handlers subscribed here keep this service referenced by the datastore until Stop
    /// removes them.
    /// </summary>
    public StreamConnectionsService(IAvdeccConnectionsDataStore dataStore)
    {
        _dataStore = dataStore;
        _publisher = new Publisher<Connection>();
        _dataStore.AvdeccConnected += OnConnected;
        _dataStore.AvdeccConnectionUpdated += OnUpdated;
        _dataStore.AvdeccDisconnected += OnDisconnected;
    }

    public ServerServiceDefinition BindService()
    {
        return StreamConnections.BindService(this);
    }

    /// <summary>
    /// Calls BindService on every read, so each access builds a new service definition.
    /// </summary>
    public ServerServiceDefinition ServerServiceDefinition => BindService();

    /// <summary>
    /// True while at least one subscriber is still registered with the publisher.
    /// </summary>
    public bool HasAnyObserver()
    {
        return _publisher.NumberOfObservers > 0;
    }

    /// <summary>
    /// The publisher is stopped before the handlers are removed.
    /// </summary>
    public void Stop()
    {
        _publisher.Stop();
        _dataStore.AvdeccConnected -= OnConnected;
        _dataStore.AvdeccConnectionUpdated -= OnUpdated;
        _dataStore.AvdeccDisconnected -= OnDisconnected;
    }

    /// <summary>
    /// An empty datastore sends nothing, and the client then sees only live events.
    /// </summary>
    private void PostInitialObserveStateEvents(ObserverContext<Connection> observer)
    {
        // Publish with a PublishEvent targets this one observer, unlike NotifyObservers, which
        // reaches every subscriber.
        foreach (var connection in _dataStore.GetConnections())
            _publisher.Publish(new PublishEvent<Connection>(observer, CreateGRPCConnection(connection)));
    }

    /// <summary>
    /// Copies the four talker and listener identifiers unchanged and maps both enums, so the caller
    /// gets a complete message including ConnectionType.
    /// </summary>
    private static Connection CreateGRPCConnection(IAvdeccConnection connection)
    {
        return new Connection
        {
            ListenerEntityId = connection.ListenerEntityId,
            ListenerStreamIndex = connection.ListenerStreamIndex,
            TalkerEntityId = connection.TalkerEntityId,
            TalkerStreamIndex = connection.TalkerStreamIndex,
            Status = MapConnectionStatus(connection.Status),
            ConnectionType = MapConnectionType(connection.ConnectionType)
        };
    }

    /// <summary>
    /// Only CRF and Audio have their own codes. Any other device type, including values added
    /// later, becomes Unknown rather than failing.
    /// </summary>
    private static ConnectionType MapConnectionType(
        AvdeccConnectionType connectionType)
    {
        // For example, AvdeccConnectionType.Audio yields ConnectionType.Audio, and any value other
        // than CRF or Audio yields ConnectionType.Unknown.
        return connectionType switch
        {
            AvdeccConnectionType.CRF => ConnectionType.Crf,
            AvdeccConnectionType.Audio => ConnectionType.Audio,
            _ => ConnectionType.Unknown
        };
    }

    /// <summary>
    /// Translates device-side statuses into the service's own codes.
    /// Any status not listed becomes UnknownError, so a new device status never throws here.
    /// </summary>
    private static ConnectionStatus MapConnectionStatus(
        IAvdeccConnection.AvdeccConnectionStatus status)
    {
        // Each listed device status maps to the service status with the matching name; no case
        // yields ConnectionStatus.Disconnected, which only OnDisconnected sets.
        return status switch
        {
            IAvdeccConnection.AvdeccConnectionStatus.CONNECTED => ConnectionStatus.Connected,

            IAvdeccConnection.AvdeccConnectionStatus.TALKER_AVB_INTERFACE_DOWN => ConnectionStatus.TalkerAvbInterfaceDown,
            IAvdeccConnection.AvdeccConnectionStatus.TALKER_OFFLINE => ConnectionStatus.TalkerOffline,
            IAvdeccConnection.AvdeccConnectionStatus.LISTENER_AVB_INTERFACE_DOWN => ConnectionStatus
                .ListenerAvbInterfaceDown,
            IAvdeccConnection.AvdeccConnectionStatus.TALKER_AND_LISTENER_AVB_INTERFACE_DOWN => ConnectionStatus
                .TalkerAndListenerAvbInterfaceDown,
            IAvdeccConnection.AvdeccConnectionStatus.DIFFERENT_AVB_INTERFACES_ERROR => ConnectionStatus
                .DifferentAvbInterfacesError,
            IAvdeccConnection.AvdeccConnectionStatus.NO_PACKET_ARRIVED_TO_LISTENER => ConnectionStatus
                .NoPacketArrivedToListener,
            IAvdeccConnection.AvdeccConnectionStatus.PACKETS_STOPPED_ARRIVING_TO_LISTENER => ConnectionStatus
                .PacketsStoppedArrivingToListener,
            IAvdeccConnection.AvdeccConnectionStatus.DIFFERENT_GRANDMASTERS_ERROR => ConnectionStatus
                .DifferentGrandmastersError,
            IAvdeccConnection.AvdeccConnectionStatus.PRESENTATION_TIME_OVER_MSRP_LATENCY_ERROR => ConnectionStatus
                .PresentationTimeOverMsrpLatencyError,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_INSUFFICIENT_BANDWIDTH => ConnectionStatus
                .MsrpErrorInsufficientBandwidth,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_MAX_FAN_IN_PORTS_LIMIT_REACHED => ConnectionStatus
                .MsrpErrorMaxFanInPortsLimitReached,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_STREAM_ID_IN_USE => ConnectionStatus.MsrpErrorStreamIdInUse,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_STREAM_DESTINATION_ADDRESS_IN_USE => ConnectionStatus
                .MsrpErrorStreamDestinationAddressInUse,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_STREAM_PREEMPTED_BY_HIGHER_RANK => ConnectionStatus
                .MsrpErrorStreamPreemptedByHigherRank,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_LATENCY_HAS_CHANGED => ConnectionStatus
                .MsrpErrorLatencyHasChanged,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_EGRESS_PORT_NOT_AVB_CAPABLE => ConnectionStatus
                .MsrpErrorEgressPortNotAvbCapable,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_USE_DIFFERENT_DESTINATION_ADDRESS => ConnectionStatus
                .MsrpErrorUseDifferentDestinationAddress,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_OUT_OF_MSRP_RESOURCES => ConnectionStatus
                .MsrpErrorOutOfMsrpResources,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_OUT_OF_MMRP_RESOURCES => ConnectionStatus
                .MsrpErrorOutOfMmrpResources,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_CANNOT_STORE_DESTINATION_ADDRESS => ConnectionStatus
                .MsrpErrorCannotStoreDestinationAddress,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_PRIORITY_IS_NOT_AN_SR_CLASS => ConnectionStatus
                .MsrpErrorPriorityIsNotAnSrClass,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_MAX_FRAME_SIZE_TOO_LARGE => ConnectionStatus
                .MsrpErrorMaxFrameSizeTooLarge,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_SR_CLASS_PRIORITY_MISMATCH => ConnectionStatus
                .MsrpErrorSrClassPriorityMismatch,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_VLAN_BLOCKED_ON_EGRESS => ConnectionStatus
                .MsrpErrorVlanBlockedOnEgress,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_VLAN_TAGGING_DISABLED_ON_EGRESS => ConnectionStatus
                .MsrpErrorVlanTaggingDisabledOnEgress,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_INSUFFICIENT_RESOURCES => ConnectionStatus
                .MsrpErrorInsufficientResources,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_INSUFFICIENT_TRAFFIC_CLASS_BANDWIDTH => ConnectionStatus
                .MsrpErrorInsufficientTrafficClassBandwidth,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_FIRST_VALUE_CHANGED_FOR_STREAM_ID => ConnectionStatus
                .MsrpErrorFirstValueChangedForStreamId,
            IAvdeccConnection.AvdeccConnectionStatus.MSRP_ERROR_UNKNOWN => ConnectionStatus.MsrpErrorUnknown,
            IAvdeccConnection.AvdeccConnectionStatus.ACMP_ERROR => ConnectionStatus.AcmpError,
            _ => ConnectionStatus.UnknownError
        };
    }
}
