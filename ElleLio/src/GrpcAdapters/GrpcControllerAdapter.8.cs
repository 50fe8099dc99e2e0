/*
 * Translates controller operations into gRPC calls on a ControllerClient and maps the replies into
 * DTOs. Each request method copies the shared _client field into a local, builds a request message
 * from its arguments and awaits the matching async call. SetChannel replaces that client with one
 * built on a given channel. GetNetworkState turns the reply's entities and their streams into
 * EntityDto and StreamDto objects. InitBaseListener and InvokeReceived connect the base adapter's
 * listener to the entity-state stream, wrapping each EntityDiscoverEvent in event args before
 * passing both to the base.
 */
using Communication.Dto.StreamConnection;
using Communication.Interfaces.Controller;
using Communication.Model.Impl;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Grpc.Net.Client;
using GrpcAdapters.Extensions;
using ElleLio.GRPC;
using static ElleLio.GRPC.Controller;

namespace GrpcAdapters;

public partial class GrpcControllerAdapter : GrpcBaseAdapter<EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>,
    IControllerAdapter
{
    public async Task SetEntityName(ulong entityId, string newName)
    {
        // Reading the field once means the whole call uses one client, even if SetChannel swaps
        // _client while the call is awaiting.
        ControllerClient client = _client;
        await client.SetEntityNameAsync(new()
        {
            EntityId = entityId,
            Name = newName
        });
    }

    public async Task<IEnumerable<EntityDto>> GetNetworkState()
    {
        ControllerClient client = _client;
        GetNetworkStateResponse reply = await client.GetNetworkStateAsync(new());

        // Each network entity becomes one EntityDto, with capabilities cast to uint and clock
        // domain ids to nullable uint.
        return reply.Entities.Select(e => new EntityDto()
        {
            CurrentClockDomain = (uint?)e.ClockDomainInfo.ClockDomainId,
            CurrentCapability = (uint)e.Capability,
            Id = e.EntityId,
            TargetClockDomain = (uint?)e.ClockDomainInfo.TargetClockDomainId,
            TargetCapability = (uint)e.TargetCapability,
            EntityName = e.EntityName,
            Streams = e.Streams.ToDictionary(s => s.Index, s => new StreamDto()
            {
                CurrentConnection = s.ConnectedListenerEntityId == default
                    ? (StreamConnectionIdDto?)null
                    : new StreamConnectionIdDto(
                        s.ConnectedListenerEntityId,
                        (ushort)s.ConnectedListenerStreamIndex),
                CurrentFormat = s.CurrentFormat,
                NotConnectedCompatibleStreamWithCurrentFormat = s.NotConnectedCompatibleStreamWithCurrentFormat,
                NotConnectedSupportedFormats = s.SupportedFormats.ToHashSet()
            })
        });
    }

    public async Task BindStream(ulong listenerEntityId, ushort listenerStreamIndex, ulong talkerEntityId, ushort talkerStreamIndex)
    {
        ControllerClient client = _client;
        await client.BindStreamAsync(new()
        {
            ListenerEntityId = listenerEntityId,
            ListenerStreamIndex = listenerStreamIndex,
            TalkerEntityId = talkerEntityId,
            TalkerStreamIndex = talkerStreamIndex,
        });
    }

    public async Task BindStreams(List<StreamConnectionIdDto> connections)
    {
        ControllerClient client = _client;
        BindStreamsRequest request = new();
        // Adds one BindStreamRequest per connection, in list order. An empty list still sends a
        // request, just with no entries.
        foreach (StreamConnectionIdDto connection in connections)
        {
            request.Requests.Add(new BindStreamRequest
            {
                ListenerEntityId = connection.listenerEntityId,
                ListenerStreamIndex = connection.listenerStreamIndex,
                TalkerEntityId = connection.talkerEntityId,
                TalkerStreamIndex = connection.talkerStreamIndex,
            });
        }

        await client.BindStreamsAsync(request);
    }

    public async Task UnbindStream(ulong listenerEntityId, ushort listenerStreamIndex)
    {
        ControllerClient client = _client;
        await client.UnbindStreamAsync(new()
        {
            ListenerEntityId = listenerEntityId,
            ListenerStreamIndex = listenerStreamIndex
        });
    }

    public async Task UnbindStreams(Dictionary<ulong, List<ushort>> streamIdentifiers)
    {
        ControllerClient client = _client;
        UnbindStreamsRequest request = new();
        // Flattens the map into one ListenerStream per index. For example, {5: [0, 2]} sends (5,
        // 0) and (5, 2), and an entity with an empty list adds nothing.
        foreach ((ulong entity, List<ushort> streams) in streamIdentifiers)
        {
            foreach (ushort streamIndex in streams)
            {
                request.ListenersStreams.Add(new ListenerStream()
                {
                    ListenerEntityId = entity,
                    ListenerStreamIndex = streamIndex
                });
            }
        }

        await client.UnbindStreamsAsync(request);
    }

    public async Task SelectClockDomainReference(
        ulong referenceEntityId,
        ClockDomainReferenceFrequency freq,
        IEnumerable<ulong> followersEntityId)
    {
        ControllerClient client = _client;
        // MapClockFreq runs while the request is being built, so an unmapped frequency throws
        // before any call is made.
        SelectClockDomainReferenceRequest request = new()
        {
            ReferenceEntityId = referenceEntityId,
            ClockFrequency = MapClockFreq(freq)
        };
        request.FollowersEntityIdList.AddRange(followersEntityId);
        await client.SelectClockDomainReferenceAsync(request);
    }

    public async Task BindIdentifiedStreamOfListeners(
        ulong talkerEntityId,
        ushort talkerStreamIndex,
        IEnumerable<ulong> listenersEntityId)
    {
        ControllerClient client = _client;
        BindFirstCommonStreamOfListenersRequest request = new()
        {
            TalkerEntityId = talkerEntityId,
            TalkerStreamIndex = talkerStreamIndex,
        };
        // Listener entity ids are appended in the order the sequence gives them.
        request.ListenersEntityId.AddRange(listenersEntityId);
        await client.BindFirstCommonStreamOfListenersAsync(request);
    }

    public async Task SetListenersState(
        uint associationId,
        ControllerPrimaryInformationDto primaryInformation,
        IEnumerable<StreamConnectionIdDto> notConnectedListenerStreams,
        IDictionary<uint, ulong> notConnectedStreamFormats)
    {
        ControllerClient client = _client;
        // Under the default unchecked context, these casts keep only the low bits. For example, a
        // streamFormat of 300 becomes 44 as a byte.
        SetListenersStateRequest request = new()
        {
            AssociationId = associationId,
            TalkerEntityId = primaryInformation.entityId,
            TalkerStreamIndex = (ushort)primaryInformation.streamIndex,
            TalkerOutputFormat = (byte)primaryInformation.streamFormat,
            DoRegister = primaryInformation.doRegister
        };
        // Only the listener entity id of each connection id is sent. The stream indices in those
        // entries are not used.
        request.NotConnectedListenerStreams.AddRange(notConnectedListenerStreams.Select(s => s.listenerEntityId));
        // Each format key is copied with its stream id into the request map. Keys come from an
        // IDictionary, so the map's Add never sees a duplicate key.
        foreach ((uint format, ulong formatStreamId) in notConnectedStreamFormats)
            request.NotConnectedStreamFormats.Add(format, formatStreamId);

        await client.SetListenersStateAsync(request);
    }

    protected override void InitBaseListener(ControllerClient client)
    {
        // Opens the server stream of entity-state events and keeps it in call for the base
        // adapter's listener.
        call = client.AttachEntityStateListener(new());
    }

    protected override void InvokeReceived(EntityDiscoverEvent @event)
    {
        // FromNetwork builds the args from the raw event, and the base receives both.
        var eventArgs = EntityDiscoveryEventReceivedEventArgs.FromNetwork(@event);
        base.InvokeReceived(@event, eventArgs);
    }

    public async Task SetChannel(GrpcChannel channelBase)
    {
        try
        {
            _client = new ControllerClient(channelBase);
        }
        catch (Exception e)
        {

        }
    }

    #region Private methods

    /// <summary>
    /// Maps each of the six supported reference frequencies to its protobuf value. Any other value
    /// throws ArgumentOutOfRangeException naming the argument.
    /// </summary>
    private ClockFrequency MapClockFreq(ClockDomainReferenceFrequency c)
    {
        return c switch
        {
            ClockDomainReferenceFrequency.Clock44100 => ClockFrequency._44100,
            ClockDomainReferenceFrequency.Clock48000 => ClockFrequency._480001,
            ClockDomainReferenceFrequency.Clock88200 => ClockFrequency._882001,
            ClockDomainReferenceFrequency.Clock96000 => ClockFrequency._9600001,
            ClockDomainReferenceFrequency.Clock176400 => ClockFrequency._17640001,
            ClockDomainReferenceFrequency.Clock192000 => ClockFrequency._19200001,
            _ => throw new ArgumentOutOfRangeException(nameof(c), c, null),
        };
    }

    #endregion
}
