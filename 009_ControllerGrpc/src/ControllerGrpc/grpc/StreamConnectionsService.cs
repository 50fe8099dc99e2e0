using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc;

internal class StreamConnectionsService : StreamConnections.StreamConnectionsBase, IGrpcService
{
    private readonly IAvdeccConnectionsDataStore _dataStore;

    private readonly Publisher<Connection>
        _publisher;


    public override async Task ObserveAudioStreamConnections(StreamConnectionsSubscription request, IServerStreamWriter<Connection> responseStream,
        ServerCallContext context)
    {
        var observer = new ObserverContext<Connection>(responseStream, context);
        // Registering before the snapshot is read means a connect or update raised in between
        // still reaches this client. The cost is that one connection may arrive twice, so clients
        // must treat messages as upserts keyed by talker and listener entity and stream index.
        var task = _publisher.AddObserver(observer);
        PostInitialObserveStateEvents(observer);
        // The awaited task keeps the server stream open. The call ends only when the publisher
        // completes it for this observer.
        await task;
    }

    /// <summary>
    /// Runs on the datastore's event thread. The message is sent to every current observer.
    /// </summary>
    private void OnConnected(object? sender, IAvdeccConnection newConnection)
    {
        _publisher.NotifyObservers(CreateGRPCConnection(newConnection));
    }

    /// <summary>
    /// Only the four key fields and the status are sent. ConnectionType is left unset, so clients
    /// receive its protobuf default and must not read a type from a disconnect.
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

    private void OnUpdated(object? sender, IAvdeccConnection newConnection)
    {
        _publisher.NotifyObservers(CreateGRPCConnection(newConnection));
    }

    /// <summary>
    /// Handlers are attached for the service's whole lifetime. Without Stop, the datastore keeps
    /// referring to this instance and keeps firing into the publisher.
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
    /// True while at least one Get stream is registered with the publisher.
    /// </summary>
    public ServerServiceDefinition ServerServiceDefinition => BindService();

    public bool HasAnyObserver()
    {
        return _publisher.NumberOfObservers > 0;
    }

    /// <summary>
    /// The publisher is stopped before the handlers are detached, so an event raised during
    /// shutdown still finds a publisher to deliver to.
    /// </summary>
    public void Stop()
    {
        _publisher.Stop();
        _dataStore.AvdeccConnected -= OnConnected;
        _dataStore.AvdeccConnectionUpdated -= OnUpdated;
        _dataStore.AvdeccDisconnected -= OnDisconnected;
    }

    /// <summary>
    /// Publish with a specific observer delivers the snapshot to the new subscriber only, so
    /// existing clients get no repeats. If the datastore holds no connections, nothing is sent and
    /// the client sees only later events.
    /// </summary>
    private void PostInitialObserveStateEvents(ObserverContext<Connection> observer)
    {
        foreach (var connection in _dataStore.GetConnections())
            _publisher.Publish(new PublishEvent<Connection>(observer, CreateGRPCConnection(connection)));
    }

    /// <summary>
    /// Builds a full connection message, including type and mapped status. It is used for the
    /// snapshot, connect and update events alike.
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
    /// Only CrfMedia and Audio have their own codes. Any other device type, including values added
    /// later, becomes Unknown rather than failing.
    /// </summary>
    private static ConnectionType MapConnectionType(
        AvdeccConnectionType connectionType)
    {
        return connectionType switch
        {
            AvdeccConnectionType.CrfMedia => ConnectionType.Crf,
            AvdeccConnectionType.Audio => ConnectionType.Audio,
            _ => ConnectionType.Unknown
        };
    }

    /// <summary>
    /// Translates device-side statuses into the service's own codes. Connected and AcmpSuccess are
    /// both reported as Connected, so clients cannot tell them apart. A few names differ between
    /// the two enums, for example DestinationAddressAlreadyInUse maps to DestinationAddressInUse.
    /// Any status not listed becomes UnknownError, so a new device status never throws here.
    /// </summary>
    private static ConnectionStatus MapConnectionStatus(
        IAvdeccConnection.AvdeccConnectionStatus status)
    {
        return status switch
        {
            IAvdeccConnection.AvdeccConnectionStatus.Connected
                or IAvdeccConnection.AvdeccConnectionStatus.AcmpSuccess => ConnectionStatus.Connected,

            IAvdeccConnection.AvdeccConnectionStatus.TalkerAvbInterfaceDown => ConnectionStatus.TalkerAvbInterfaceDown,
            IAvdeccConnection.AvdeccConnectionStatus.TalkerOffline => ConnectionStatus.TalkerOffline,
            IAvdeccConnection.AvdeccConnectionStatus.ListenerAvbInterfaceDown => ConnectionStatus
                .ListenerAvbInterfaceDown,
            IAvdeccConnection.AvdeccConnectionStatus.TalkerAndListenerAvbInterfaceDown => ConnectionStatus
                .TalkerAndListenerAvbInterfaceDown,
            IAvdeccConnection.AvdeccConnectionStatus.DifferentAvbInterfacesError => ConnectionStatus
                .DifferentAvbInterfacesError,
            IAvdeccConnection.AvdeccConnectionStatus.NoPacketArrivedToListener => ConnectionStatus
                .NoPacketArrivedToListener,
            IAvdeccConnection.AvdeccConnectionStatus.PacketsStoppedArrivingToListener => ConnectionStatus
                .PacketsStoppedArrivingToListener,
            IAvdeccConnection.AvdeccConnectionStatus.DifferentGrandmastersError => ConnectionStatus
                .DifferentGrandmastersError,
            IAvdeccConnection.AvdeccConnectionStatus.PresentationTimeOverMsrpLatencyError => ConnectionStatus
                .PresentationTimeOverMsrpLatencyError,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorInsufficientBandwidth => ConnectionStatus
                .MsrpErrorInsufficientBandwidth,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorMaxFanInPortsLimitReached => ConnectionStatus
                .MsrpErrorMaxFanInPortsLimitReached,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorStreamIdInUse => ConnectionStatus.MsrpErrorStreamIdInUse,
            IAvdeccConnection.AvdeccConnectionStatus
                .MsrpErrorStreamDestinationAddressAlreadyInUse => ConnectionStatus
                .MsrpErrorStreamDestinationAddressInUse,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorStreamPreemptedByHigherRank => ConnectionStatus
                .MsrpErrorStreamPreemptedByHigherRank,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorLatencyHasChanged => ConnectionStatus
                .MsrpErrorLatencyHasChanged,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorEgressPortIsNotAvbCapable => ConnectionStatus
                .MsrpErrorEgressPortNotAvbCapable,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorUseDifferentDestinationAddress => ConnectionStatus
                .MsrpErrorUseDifferentDestinationAddress,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorOutOfMsrpResources => ConnectionStatus
                .MsrpErrorOutOfMsrpResources,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorOutOfMmrpResources => ConnectionStatus
                .MsrpErrorOutOfMmrpResources,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorCannotStoreDestinationAddress => ConnectionStatus
                .MsrpErrorCannotStoreDestinationAddress,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorPriorityIsNotAnSrClass => ConnectionStatus
                .MsrpErrorPriorityIsNotAnSrClass,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorSrClassPriorityMismatch => ConnectionStatus
                .MsrpErrorSrClassPriorityMismatch,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorEgressPortNotAvbCapable => ConnectionStatus
                .MsrpErrorMaxFanInPortsLimitReached,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorVlanBlockedOnEgress => ConnectionStatus
                .MsrpErrorVlanBlockedOnEgress,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorVlanTaggingDisabledOnEgress => ConnectionStatus
                .MsrpErrorVlanTaggingDisabledOnEgress,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorInsufficientResources => ConnectionStatus
                .MsrpErrorInsufficientResources,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorInsufficientTrafficClassBandwidth => ConnectionStatus
                .MsrpErrorInsufficientTrafficClassBandwidth,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorFirstValueChangedForStreamId => ConnectionStatus
                .MsrpErrorFirstValueChangedForStreamId,
            IAvdeccConnection.AvdeccConnectionStatus.MsrpErrorUnknown => ConnectionStatus.MsrpErrorUnknown,
            IAvdeccConnection.AvdeccConnectionStatus.AcmpError => ConnectionStatus.AcmpError,
            _ => ConnectionStatus.UnknownError
        };
    }
}
