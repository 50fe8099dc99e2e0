/*
 * Subscribes to the controller network state service's event stream, unwraps each packed event by
 * its type tag into an online-status or selected-interface DTO, and raises it through the base
 * adapter. The same client also asks the service to open an offline endpoint and to replace the
 * selected interfaces. The base adapter drives the stream through CreateEventStream and hands each
 * message to HandleEvent.
 */
using Communication.Interfaces.Controller;
using Grpc.Core;
using GrpcAdapters.Converters;
using Grpc.Net.Client;
using ElleLio.GRPC;
using ControllerNetworkStateServiceClient = ElleLio.GRPC.ControllerNetworkState.ControllerNetworkStateClient;
using OnlineStatusChangedEventDto = Communication.Dto.Controller.OnlineStatusChangedEventDto;
using SelectedInterfaceChangedEventDto = Communication.Dto.Controller.SelectedInterfaceChangedEventDto;

namespace GrpcAdapters;

public class GrpcControllerNetworkStateAdapter :
    GrpcBaseAdapter<ControllerEvent, ControllerEventReceivedEventArgs>,
    IControllerNetworkStateAdapter
{
    private readonly ControllerNetworkStateServiceClient _client;

    /// <summary>
    /// The network state and the offline endpoint belong to the online controller service at the
    /// given address; the offline endpoint serves neither, so this adapter keeps a channel of its
    /// own.
    /// </summary>
    public GrpcControllerNetworkStateAdapter(string address)
    {
        // The channel gets the shared channel options from the base adapter, and no other
        // reference to it is kept here.
        _client = new ControllerNetworkStateServiceClient(GrpcChannel.ForAddress(address, CommonGrpcChannelOptions));
    }

    protected override AsyncServerStreamingCall<ControllerEvent> CreateEventStream(CancellationToken cancellationToken)
    {
        // The subscription message has no fields set, and headers and deadline are null, so the
        // stream stays open until the token is cancelled or the server ends it.
        return _client.Observe(new ControllerSubscription(), null, null, cancellationToken);
    }

    protected override void HandleEvent(ControllerEvent? grpcModel)
    {
        // Event types not matched below are still raised, as Unknown, rather than dropped.
        ControllerEventReceivedEventArgs args = ControllerEventReceivedEventArgs.Unknown;

        switch (grpcModel!.Type)
        {
            case ControllerEventType.OnlineStatusChanged:
                // The payload is a protobuf Any, so its concrete message must match the type tag,
                // or Unpack throws.
                var onlineStatusChangedEvent = grpcModel.Event.Unpack<OnlineStatusChangedEvent>();
                args = new ControllerEventReceivedEventArgs(new OnlineStatusChangedEventDto(
                    onlineStatusChangedEvent.Index,
                    onlineStatusChangedEvent.IsOnline));
                break;
            case ControllerEventType.SelectedInterfacesChanged:
                var selectedInterfacesChangedEvent = grpcModel.Event.Unpack<SelectedInterfacesChangedEvent>();
                args = new ControllerEventReceivedEventArgs(new SelectedInterfaceChangedEventDto(
                    selectedInterfacesChangedEvent.Index,
                    selectedInterfacesChangedEvent.InterfaceId));
                break;
        }

        base.OnEventReceived(args);
    }

    public async Task<OfflineEndpointInfo> CreateOfflineEndpoint(bool loadCurrentDevices)
    {
        return await SafeClientCall(async () =>
        {
            var response = await _client.CreateOfflineEndpointAsync(new CreateOfflineEndpointRequest
            {
                LoadCurrentDevices = loadCurrentDevices,
            });
            // Only the port from the reply is kept.
            return new OfflineEndpointInfo(response.Port);
        });
    }

    public async Task SetInterfaces(Dictionary<uint, string> interfaces)
    {
        var request = new SetInterfacesRequest();
        // The keys come from a Dictionary, so they are unique and adding them to the request map
        // cannot hit a duplicate.
        foreach (KeyValuePair<uint, string> kvp in interfaces)
            request.InterfacesId.Add(kvp.Key, kvp.Value);
        await _client.SetInterfacesAsync(request);
    }
}
