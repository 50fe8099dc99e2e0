/*
 * Streams network-interface changes from the data store to gRPC subscribers. The constructor hooks
 * the store's add, remove and change events, and each one is turned into a NetworkInterfacesEvent
 * and broadcast to all observers. Each new Observe call registers its stream, then gets one Added
 * event per existing interface, so it starts with a snapshot before live changes. Stop undoes the
 * event hooks.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc;

internal class NetworkInterfacesService : NetworkInterfaces.NetworkInterfacesBase, IGrpcService
{
    private readonly INetworkInterfacesDataStore _dataStore;
    private readonly Publisher<NetworkInterfacesEvent> _publisher;

    public NetworkInterfacesService(INetworkInterfacesDataStore dataStore)
    {
        _dataStore = dataStore;
        _publisher = new Publisher<NetworkInterfacesEvent>();
        _dataStore.InterfaceAdded += OnInterfaceAdded;
        _dataStore.InterfaceRemoved += OnInterfaceRemoved;
        _dataStore.InterfaceChanged += OnInterfaceChanged;
    }

    public ServerServiceDefinition GetServiceDefinition()
    {
        return NetworkInterfaces.BindService(this);
    }

    public ServerServiceDefinition ServerServiceDefinition => GetServiceDefinition();


    /// <summary>
    /// These snapshot events go through Publish with the new context, so they are aimed at that one
    /// subscriber rather than broadcast through NotifyObservers.
    /// </summary>
    private void PostInitialEvents(ObserverContext<NetworkInterfacesEvent> context)
    {
        foreach (var networkInterface in _dataStore.GetInterfaces())
        {
            _publisher.Publish(new PublishEvent<NetworkInterfacesEvent>(context,
                CreateInterfaceAddedEvent(networkInterface)));
        }
    }

    /// <summary>
    /// The payload is packed into Any, so clients must read Type to know which message to unpack.
    /// Added and Updated events share the same details layout.
    /// </summary>
    private NetworkInterfacesEvent CreateInterfaceAddedEvent(NetworkInterface networkInterface)
    {
        var networkInterfaceAdded = new NetworkInterfaceAddedEvent
        {
            InterfaceId = networkInterface.Id,
            Details = CreateNetworkInterfaceDetails(networkInterface)
        };
        return new NetworkInterfacesEvent
        {
            Type = NetworkInterfacesEventType.Added,
            Event = Any.Pack(networkInterfaceAdded)
        };
    }

    private static NetworkInterfaceDetails CreateNetworkInterfaceDetails(NetworkInterface networkInterface)
    {
        var details = new NetworkInterfaceDetails
        {
            Description = networkInterface.Description,
            MacAddress = networkInterface.MacAddress,
            Alias = networkInterface.Alias,
            IsConnected = networkInterface.Connected,
            IsEnabled = networkInterface.Enabled
        };
        // IPAddresses is a repeated protobuf field with no setter, so it is filled with AddRange
        // rather than in the initializer.
        details.IPAddresses.AddRange(networkInterface.IPAddresses);

        return details;
    }

    private void OnInterfaceRemoved(object? sender, NetworkInterface networkInterface)
    {
        _publisher.NotifyObservers(CreateInterfaceRemovedEvent(networkInterface));
    }

    private void OnInterfaceAdded(object? sender, NetworkInterface networkInterface)
    {
        _publisher.NotifyObservers(CreateInterfaceAddedEvent(networkInterface));
    }

    public void Stop()
    {
        // The publisher is stopped first, and the handlers are then removed so later data-store
        // events no longer reach it.
        _publisher.Stop();
        _dataStore.InterfaceAdded -= OnInterfaceAdded;
        _dataStore.InterfaceRemoved -= OnInterfaceRemoved;
        _dataStore.InterfaceChanged -= OnInterfaceChanged;
    }

    private NetworkInterfacesEvent CreateInterfaceUpdatedEvent(NetworkInterface networkInterface)
    {
        var networkInterfaceUpdated = new NetworkInterfaceUpdatedEvent
        {
            InterfaceId = networkInterface.Id,
            Details = CreateNetworkInterfaceDetails(networkInterface)
        };
        return new NetworkInterfacesEvent
        {
            Type = NetworkInterfacesEventType.Updated,
            Event = Any.Pack(networkInterfaceUpdated)
        };
    }


    /// <summary>
    /// Callers can use this to tell whether any client is currently subscribed.
    /// </summary>
    public bool HasAnyObserver()
    {
        return _publisher.NumberOfObservers > 0;
    }
    
    
    /// <summary>
    /// A removal carries only the interface id, with no details, because the interface is gone.
    /// </summary>
    private static NetworkInterfacesEvent CreateInterfaceRemovedEvent(NetworkInterface networkInterface)
    {
        var networkInterfaceRemoved = new NetworkInterfaceRemovedEvent
        {
            InterfaceId = networkInterface.Id
        };
        return new NetworkInterfacesEvent
        {
            Type = NetworkInterfacesEventType.Removed,
            Event = Any.Pack(networkInterfaceRemoved)
        };
    }

    private void OnInterfaceChanged(object? sender, NetworkInterface networkInterface)
    {
        _publisher.NotifyObservers(CreateInterfaceUpdatedEvent(networkInterface));
    }


    /// <summary>
    /// The request message is not read, so every subscriber gets the full interface list.
    /// </summary>
    public override async Task Observe(NetworkInterfacesSubscription request, IServerStreamWriter<NetworkInterfacesEvent> responseStream,
        ServerCallContext context)
    {
        var observerContext = new ObserverContext<NetworkInterfacesEvent>(responseStream, context);
        // The task from AddObserver is captured before the initial events are posted. It is
        // awaited last, so the RPC stays open for as long as that task runs.
        var task = _publisher.AddObserver(observerContext);

        PostInitialEvents(observerContext);

        await task;
    }
}
