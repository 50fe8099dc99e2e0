/*
 * Adapts controller operations to gRPC calls on a generated client and turns the server's
 * entity-discovery stream into event args for the base adapter. The base class drives listening
 * through StartListeningToEvent and converts each streamed message with CreateEvent. Each command
 * method copies its .NET arguments into a protobuf request, awaits one unary call and logs any
 * exception instead of rethrowing it. Callers therefore cannot tell from the returned task whether
 * the server accepted a command.
 */
using Communication.Dto.DynamicMappings;
using Communication.Dto.StreamConnection;
using Communication.Interfaces.Controller;
using Communication.Dto.Streams;
using Communication.Interfaces;
using Google.Protobuf;
using Google.Protobuf.Collections;
using ElleLio.GRPC;
using Communication.Dto.Capabilities;
using ControllerClient = ElleLio.GRPC.Controller.ControllerClient;
using Grpc.Core;
using Grpc.Net.Client;
using Microsoft.Extensions.Logging;
using DynamicMappingStateDto = Communication.Dto.DynamicMappings.DynamicMappingStateDto;

namespace GrpcAdapters;

public partial class GrpcControllerAdapter(ControllerClient client, ILogger<IControllerAdapter> logger, GrpcChannel channel)
    : GrpcBaseAdapter<EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>(logger, channel), IControllerAdapter, IChannelChangableAdapter
{
    private readonly ControllerClient _client = client;

    /// <summary>
    /// Opens the FirmwareUpgrade server stream and hands it to OnEventReceived until the stream
    /// ends. It returns false when the stream finishes without error and true when any exception
    /// was thrown and logged. The using statement disposes the call in both cases.
    /// </summary>
    protected override async Task<bool> StartListeningToEvent()
    {
        try
        {
            using var replies = _client.FirmwareUpgrade();
            await OnEventReceived(replies);
            return false;
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed sending firmware upgrade request.");
            return true;
        }
    }
    
    /// <summary>
    /// Maps the discovery type to a runner flag: Runners gives true and Listeners gives false. The
    /// Select is deferred, so ControllerConversions.FromInt runs only when the event args enumerate
    /// the ids. Any other type is logged and then fails with ArgumentOutOfRangeException.
    /// </summary>
    protected override EntityDiscoveryEventReceivedEventArgs CreateEvent(EntityDiscoverEvent managementEvent)
    {
        switch (managementEvent.EntityDiscoverType)
        {
            case EntityDiscoverType.Runners:
                var runners = managementEvent.EntitiesIds.Select(id => (entity: ControllerConversions.FromInt(id), isRunner: true));
                return new EntityDiscoveryEventReceivedEventArgs(managementEvent.DiscoverByType, runners);
            case EntityDiscoverType.Listeners:
                var listeners = managementEvent.EntitiesIds.Select(id => (entity: ControllerConversions.FromInt(id), isRunner: false));
                return new EntityDiscoveryEventReceivedEventArgs(managementEvent.DiscoverByType, listeners);
            default:
                Logger.LogError("Failed to get management event from server event, unknown event type: {0}", managementEvent.EntityDiscoverType);
                break;
        }

        throw new ArgumentOutOfRangeException(nameof(managementEvent), managementEvent.EntityDiscoverType, "Unknown event type");
    }
    
    /// <summary>
    /// Sends every id in one request. Any failure, including one thrown while enumerating
    /// entityIdList, is only logged.
    /// </summary>
    public async Task ResetEntityState(IEnumerable<ulong> entityIdList, bool resetName)
    {
        try
        {
            var request = new ElleLio.GRPC.ResetEntityStateRequest()
            {
                ResetEntityName = resetName
            };

            request.EntityIdList.AddRange(entityIdList);

            await _client.ResetEntityStateAsync(request);
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Reset having listeners failed");
        }
    }
    
    /// <summary>
    /// The map keys come from an IDictionary, so they are already unique and MapField.Add cannot
    /// hit a duplicate here.
    /// </summary>
    public async Task CreateChannelConnections(ulong talkerEntityId,
        IEnumerable<ulong> listenerEntityIds,
        IDictionary<uint, uint> listenerClusterToTalkerClusterConnections)
    {
        try
        {
            var request = new CreateChannelConnectionsRequest()
            {
                TalkerEntityId = talkerEntityId,
            };
            
            request.ListenersEntityId.AddRange(listenerEntityIds);
            
            foreach ((uint listenerClusterIndex, uint talkerClusterIndex) in listenerClusterToTalkerClusterConnections)
            {
                request.ListenerClusterToTalkerClusterConnections.Add(listenerClusterIndex, talkerClusterIndex);
            }
            
            await _client.CreateChannelConnectionsAsync(request);
        }
        catch (Exception e)
        {
            Logger.LogError(e, "RetryingCreating streaming connection failed.");
        }
    }
    
    /// <summary>
    /// The listener ids and cluster indexes go into two separate repeated fields. No pairing
    /// between the two lists is enforced here.
    /// </summary>
    public async Task RemoveChannelConnections(IEnumerable<ulong> listenerEntityIds, IEnumerable<uint> clusterIndexes)
    {
        try
        {
            var request = new RemoveChannelConnectionsRequest();
            
            request.ListenersEntityId.AddRange(listenerEntityIds);
            request.ClusterIndexes.AddRange(clusterIndexes);

            await _client.RemoveChannelConnectionsAsync(request);
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Removing streaming connection failed.");
        }
    }

    /// <summary>
    /// Builds the whole listener state into one SetListenersState request.
    /// </summary>
    public async Task SetState(IEnumerable<ulong> listeners, IEnumerable<StreamConnectionIdDto> streamConnections, 
                               IEnumerable<DynamicMappingsDto> channelMappings, 
                               IReadOnlyDictionary<uint, ulong> notConnectedStreamFormats)
    {
        try
        {
            var request = new SetListenersStateRequest();
            
            request.ListenersEntityIds.AddRange(listeners);
            
            // Entries are keyed by listener stream index. If two connections share an index,
            // MapField.Add throws, the catch below logs it and no request is sent.
            foreach (var connection in streamConnections)
            {
                request.StreamConnections.Add((uint)connection.listenerStreamIndex,
                    new TalkerStreamId
                    {
                        TalkerEntityId = connection.talkerEntityId,
                        TalkerStreamIndex = connection.talkerStreamIndex
                    });
            }
            
            // ByteString.CopyFrom copies the mapping bytes, so the request does not share the
            // caller's memory. The Select runs during AddRange.
            request.Mappings.AddRange(channelMappings.Select(mapping => new ChannelMapping
            {
                ListenerEntityId = mapping.ListenerEntityId,
                MappingBytes = ByteString.CopyFrom(mapping.MappingBytes.Span),
                PreferredStream = new StreamInputCapabilities()
                {
                    ClusterIndex = mapping.PreferredStreamConfiguration.ClusterIndex,
                    ClusterChannel = mapping.PreferredStreamConfiguration.ClusterChannel,
                    Format = mapping.PreferredStreamConfiguration.Format
                }
            }));
            
            // These keys come from a dictionary, so they are unique and Add cannot fail on a
            // duplicate key.
            foreach ((uint streamIndex, ulong notConnectedStreamFormat) in notConnectedStreamFormats)
            {
                request.NotConnectedStreamFormats.Add(streamIndex, notConnectedStreamFormat);
            }

            await _client.SetListenersStateAsync(request);
        }
        catch (Exception e)
        {
            Logger.LogError(e, "Setting listener state failed.");
        }
    }
}
