/*
 * Serves the controller's network state over gRPC, letting clients set interface ids, open offline
 * endpoints and stream state events. The constructor subscribes to the controller's online-status
 * and interface-id events, packs each one into a ControllerEvent and broadcasts it to every
 * observer through the shared publisher. A new observer first gets a snapshot of every interface,
 * addressed to it alone. Stop detaches the handlers and then stops the publisher.
 */
using System.Collections.Concurrent;
using ElleLio.GRPC;
using Grpc.Core;
using ControllerService;

namespace ControllerGrpc.grpc;

internal class ControllerNetworkStateService : ElleLio.GRPC.ControllerNetworkState.ControllerNetworkStateBase, IGrpcService
{
    private readonly ControllerServiceModel.IRedundantAvdeccEntitiesController _controller;
    private readonly Publisher<ControllerEvent> _controllerStatePublisher;
    private readonly OfflineServersManager _offlineServersManager;

    public ControllerNetworkStateService(
        ControllerServiceModel.IRedundantAvdeccEntitiesController controller,
        Publisher<ControllerEvent> controllerStatePublisher,
        OfflineServersManager offlineServersManager)
    {
        _controller = controller;
        _controllerStatePublisher = controllerStatePublisher;
        _offlineServersManager = offlineServersManager;
        // These handlers stay attached until Stop runs, and until then the controller keeps this
        // service reachable.
        _controller.OnlineStatusChanged += OnOnlineStatusChanged;
        _controller.InterfaceIdChanged += OnInterfaceIdChanged;
    }
    
    private ControllerEvent CreateOnlineStatusChangedEvent(uint index, bool isOnline)
    {
        OnlineStatusChangedEvent onlineStatusChangedEvent = new OnlineStatusChangedEvent 
            { Index = index, IsOnline = isOnline };
        return new ControllerEvent
        {
            Type = ControllerEventType.OnlineStatusChanged,
            Event = Google.Protobuf.WellKnownTypes.Any.Pack(onlineStatusChangedEvent)
        };
    }
    
    private ControllerEvent CreateSelectedInterfacesChangedEvent(uint index, string? interfaceId)
    {
        SelectedInterfacesChangedEvent selectedInterfacesChangedEvent = new SelectedInterfacesChangedEvent 
            { Index = index, InterfaceId = interfaceId ?? "" };

        return new ControllerEvent
        {
            Type = ControllerEventType.SelectedInterfacesChanged,
            Event = Google.Protobuf.WellKnownTypes.Any.Pack(selectedInterfacesChangedEvent)
        };
    }

    public override Task<SetInterfacesResponse> SetInterfaces(SetInterfacesRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            // The request's protobuf map is copied into a plain Dictionary before it reaches the
            // controller.
            _controller.SetInterfacesId(request.InterfacesId.ToDictionary(kv => kv.Key, kv => kv.Value));
            return Task.FromResult(new SetInterfacesResponse());
        });
    }

    public override Task<CreateOfflineEndpointResponse> CreateOfflineEndpoint(CreateOfflineEndpointRequest request, ServerCallContext context)
    {
        return RequestHandlerHelper.HandleRequestSafe(() =>
        {
            OfflineServerInfo serverInfo = _offlineServersManager.CreateOfflineServer();
            CreateOfflineEndpointResponse response = new CreateOfflineEndpointResponse { Port = serverInfo.Port };
            if(request.LoadCurrentDevices)
            {
                // The load runs in the background, so the response carrying the new port returns
                // without waiting for the devices to be copied.
                Task.Run(() =>
                {
                    // The current state is exported to a fresh random temp file, and that file is
                    // then loaded as virtual entities into the new offline server's controller.
                    string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                    _controller.ExportFullNetworkState(0, path, true);
                    serverInfo.Controller.RedundantAvdeccEntitiesController.LoadVirtualEntities(0, path, true);
                });
            }
            return Task.FromResult(response);
        });
    }

    public override async Task Observe(ControllerSubscription request, IServerStreamWriter<ControllerEvent> responseStream, ServerCallContext context)
    {
        ObserverContext<ControllerEvent> observerContext = new ObserverContext<ControllerEvent>(responseStream, context);
        // Registration starts before the snapshot is posted and is awaited last, so the RPC stays
        // open until the observer's task completes.
        Task addObserverTask = _controllerStatePublisher.AddObserver(observerContext);
        PostInitialObserveStateEvents(observerContext);
        await addObserverTask;
    }

    private void PostInitialObserveStateEvents(ObserverContext<ControllerEvent> observerContext)
    {
        // For each index below InterfacesCount, the interface id is posted and then the online
        // status. With 2 interfaces, four events go out in the order id0, online0, id1, online1.
        uint index = 0;
        while (index < _controller.InterfacesCount)
        {
            _controllerStatePublisher.Publish(new PublishEvent<ControllerEvent>(observerContext, CreateSelectedInterfacesChangedEvent(index, _controller.GetInterfaceId(index))));
            _controllerStatePublisher.Publish(new PublishEvent<ControllerEvent>(observerContext, CreateOnlineStatusChangedEvent(index, _controller.IsInterfaceOnline(index))));
            index++;
        }
    }

    /// <summary>
    /// This is true while at least one observer is registered with the publisher.
    /// </summary>
    private bool RequestOnlineStateChange => _controllerStatePublisher.NumberOfObservers > 0;

    public bool HasAnyObserver() => RequestOnlineStateChange;

    /// <summary>
    /// Live changes go to all observers, unlike the snapshot, which is sent only to the new
    /// observer.
    /// </summary>
    private void OnOnlineStatusChanged(object? sender, ControllerOnlineStatusState e) => _controllerStatePublisher.NotifyObservers(CreateOnlineStatusChangedEvent(e.Index, e.IsOnline));

    private void OnInterfaceIdChanged(object? sender, ControllerInterfacesIdState e) => _controllerStatePublisher.NotifyObservers(CreateSelectedInterfacesChangedEvent(e.Index, e.InterfaceId));

    public void Stop()
    {
        _controller.OnlineStatusChanged -= OnOnlineStatusChanged;
        _controller.InterfaceIdChanged -= OnInterfaceIdChanged;
        // The publisher is stopped after the handlers are removed, so no new event arrives once it
        // has stopped.
        _controllerStatePublisher.Stop();
    }

    public ServerServiceDefinition GetStub()
    {
        return ControllerNetworkState.BindService(this);
    }

    /// <summary>
    /// Each read builds a new service binding.
    /// </summary>
    public ServerServiceDefinition ServerServiceDefinition => GetStub();
}
