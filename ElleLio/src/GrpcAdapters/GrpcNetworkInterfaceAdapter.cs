/*
 * Turns the controller service's stream of network interface events into events for the rest of
 * the program. The constructor opens its own gRPC channel and builds the client that
 * CreateEventStream uses to subscribe. Each received message goes to HandleEvent, which unpacks
 * the typed payload according to the event type and raises OnEventReceived with a matching DTO.
 */
using ElleLio.GRPC;
using System.Linq;
using Communication.Dto.NetworkInterfaces;
using Communication.Interfaces.NetworkInterfaces;
using Google.Protobuf;
using Grpc.Core;
using Grpc.Net.Client;

namespace GrpcAdapters
{
    public class GrpcNetworkInterfaceAdapter :
        GrpcBaseAdapter<NetworkInterfacesEvent, NetworkInterfaceEventReceivedEventArgs>, INetworkInterfaceAdapter
    {
        /// <summary>
        /// Set once in the constructor through SetChannel; CreateEventStream reads it for every
        /// subscription.
        /// </summary>
        private NetworkInterfaces.NetworkInterfacesClient _client;

        /// <summary>
        /// The offline endpoint serves no network interfaces, so this adapter keeps a channel of its
        /// own to the online controller service at the given address.
        /// </summary>
        public GrpcNetworkInterfaceAdapter(string address)
        {
            SetChannel(GrpcChannel.ForAddress(address, CommonGrpcChannelOptions));
        }

        private void SetChannel(GrpcChannel grpcChannel)
        {
            AssertNotRunning();

            _client = new NetworkInterfaces.NetworkInterfacesClient(grpcChannel);
        }

        protected override AsyncServerStreamingCall<NetworkInterfacesEvent> CreateEventStream(CancellationToken hostCancellationToken)
        {
            // No deadline is set, so the streaming call stays open until the host token is
            // cancelled or the server ends it.
            return _client.Observe(new NetworkInterfacesSubscription(), deadline: null,
                cancellationToken: hostCancellationToken);
        }

        protected override void HandleEvent(NetworkInterfacesEvent response)
        {
            switch (response.Type)
            {
                case NetworkInterfacesEventType.Updated:
                    // Event is a protobuf Any, and Unpack throws if the packed message is not a
                    // NetworkInterfaceUpdatedEvent, so the payload type has to match the Type
                    // field.
                    var updateEvent = response.Event.Unpack<NetworkInterfaceUpdatedEvent>();

                    // ToList copies the repeated IP address field into a new list, so the DTO does
                    // not share the protobuf message's collection.
                    var updatedArg = new NetworkInterfaceEventReceivedEventArgs(
                        new InterfaceUpdatedEventDto(
                            updateEvent.InterfaceId,
                            updateEvent.Details.Description,
                            updateEvent.Details.MacAddress,
                            updateEvent.Details.Alias,
                            updateEvent.Details.IsConnected,
                            updateEvent.Details.IsEnabled,
                            updateEvent.Details.IPAddresses.ToList()));

                    OnEventReceived(updatedArg);
                    break;
                case NetworkInterfacesEventType.Added:
                    var addedEvent = response.Event.Unpack<NetworkInterfaceAddedEvent>();

                    var addedArg = new NetworkInterfaceEventReceivedEventArgs(
                        new InterfaceAddedEventDto(
                            addedEvent.InterfaceId,
                            addedEvent.Details.Description,
                            addedEvent.Details.MacAddress,
                            addedEvent.Details.Alias,
                            addedEvent.Details.IsConnected,
                            addedEvent.Details.IsEnabled,
                            addedEvent.Details.IPAddresses.ToList()));

                    OnEventReceived(addedArg);
                    break;
                case NetworkInterfacesEventType.Removed:
                    var removedEvent = response.Event.Unpack<NetworkInterfaceRemovedEvent>();

                    // Removal carries only the interface id, so no details are read for this case.
                    var removedArgs = new NetworkInterfaceEventReceivedEventArgs(
                        new InterfaceRemovedEventDto(removedEvent.InterfaceId));
                    OnEventReceived(removedArgs);
                    break;
                default:
                    // Any type this switch does not list is still reported, as the shared Unknown
                    // args, rather than being dropped.
                    OnEventReceived(NetworkInterfaceEventReceivedEventArgs.Unknown);
                    break;
            }
        }
    }
}
