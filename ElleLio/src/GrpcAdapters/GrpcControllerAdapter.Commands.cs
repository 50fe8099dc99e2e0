using System.Collections.Immutable;
using Communication.Dto.Controller;
using Communication.Dto.DynamicMappings;
using Communication.Dto.StreamConnection;
using Communication.Interfaces;
using Communication.Interfaces.Controller;
using Google.Protobuf.Collections;
using Grpc.Core;
using Grpc.Net.Client;
using ElleLio.GRPC;
using Controller = ElleLio.GRPC.Controller.ControllerClient;
using ClockDomain = ElleLio.GRPC.ClockDomain;
using ClockDomainState = ElleLio.GRPC.ClockDomainState;
using ClockDomainLeaderState = ElleLio.GRPC.ClockDomainLeaderState;
using ClockDomainLeaderStateDto = Communication.Dto.Controller.ClockDomainLeaderStateDto;
using ClockDomainStateDto = Communication.Dto.Controller.ClockDomainStateDto;
using Configuration = ElleLio.GRPC.Configuration;
using ConfigurationDto = Communication.Dto.Controller.ConfigurationDto;
using Stream = ElleLio.GRPC.Stream;

namespace GrpcAdapters;

/// <summary>
/// Adapter for the Controller service. Forwards controller commands to the service and receives entity discovery events.
/// </summary>
public partial class GrpcControllerAdapter : GrpcBaseAdapter<EntityDiscoverEvent, Communication.Interfaces.Controller.EntityDiscoveryEventReceivedEventArgs>, IControllerAdapter, IChannelChangableAdapter
{
    /// <summary>
    /// Replaces the channel used to reach the controller
    /// </summary>
    public void SetChannel(GrpcChannel channel)
    {
        // The channel must not be swapped while the event stream is open, because that stream was
        // created from the current client and would keep using the old channel.
        AssertNotRunning();

        // Every later call goes through the new client, including the next CreateEventStream.
        // The caller owns the channel, and this method neither disposes nor closes any channel.
        this._client = new Controller(channel);
    }

    /// <summary>
    /// Opens the stream of entity discovery events from the controller
    /// </summary>
    /// <returns>The streaming call delivering EntityDiscoverEvent messages</returns>
    protected override AsyncServerStreamingCall<EntityDiscoverEvent> CreateEventStream(CancellationToken cancellationToken)
    {
        // Deadline and headers are passed as null, so the discovery stream stays open until the
        // server ends it or cancellationToken is cancelled. The empty ControllerSubscription asks
        // for no filtering.
        return this._client.ObserveEntityDiscovery(new ControllerSubscription(), null, null, cancellationToken);
    }

    /// <summary>
    /// This function facilitates a firmware upgrade of the end station from the controller
    /// </summary>
    /// <param name="entityId">The id of the remote entity</param>
    /// <param name="bytes">The firmware image as a byte array</param>
    /// <param name="cancellationToken">Cancels the upgrade in progress</param>
    /// <param name="progressHandler">Updates the progress of the firmware upgrade</param>
    /// <returns>Task</returns>
    public Task UpgradeFirmware(
        ulong entityId,
        byte[] bytes,
        CancellationToken cancellationToken,
        IProgress<FirmwareUpdateProgressData> progressHandler)
    {
        // Here the token is passed only into UpgradeFirmwareAsync, whereas the other commands take
        // no token at all. Cancelling it stops the upgrade, not the SafeClientCall wrapper itself.
        return this.SafeClientCall<bool>(() => UpgradeFirmwareAsync(entityId, bytes, cancellationToken, progressHandler));
    }

    /// <summary>
    /// Removes the channel connections of the given clusters of the given listeners
    /// </summary>
    /// <param name="listenerEntityIds">Listener entity id's</param>
    /// <param name="clusterIndexes">Cluster indexes</param>
    /// <returns>Task</returns>
    public Task RemoveChannelConnections(IEnumerable<ulong> listenerEntityIds, IEnumerable<uint> clusterIndexes)
    {
        // Each public command wraps its async worker in SafeClientCall, typed with the expected
        // response message. Any error handling therefore happens in that wrapper, not here.
        return this.SafeClientCall<CreateChannelConnectionsResponse>(() => RemoveChannelConnectionsAsync(listenerEntityIds, clusterIndexes));
    }

    /// <summary>
    /// This function facilitates an identification command to a target endpoint
    /// </summary>
    /// <param name="durationMs">The duration in milliseconds that the identification should occur</param>
    /// <param name="entityId">The entity ID to identify</param>
    /// <returns>Task</returns>
    public Task Identify(uint durationMs, ulong entityId)
    {
        return this.SafeClientCall<IdentifyResponse>(() => IdentifyAsync(durationMs, entityId));
    }

    /// <summary>
    /// This function sets the sampling rate on the target endpoint for the configured settings
    /// </summary>
    /// <param name="samplingRate">The rate to change it to</param>
    /// <param name="entityIdList">A list of entities to configure the sampling</param>
    /// <returns>Task</returns>
    public Task SetSamplingRate(uint samplingRate, IEnumerable<ulong> entityIdList)
    {
        return this.SafeClientCall<SetSamplingRateResponse>(() => SetSamplingRateAsync(samplingRate, entityIdList));
    }

    /// <summary>
    /// This sets the listeners for a list of channels and connections available on the endpoint with the configurations provided
    /// </summary>
    ///
    /// <param name="listeners">Listener entity id's</param>
    /// <param name="streamConnections">Stream Connection id's</param>
    /// <param name="channelMappings">Mappings of the channels</param>
    /// <param name="notConnectedStreamFormats">Formats to be provided</param>
    /// <returns>Task</returns>
    public Task SetListenersState(
        IEnumerable<ulong> listeners,
        IEnumerable<StreamConnectionIdDto> streamConnections,
        IEnumerable<DynamicMappingsDto> channelMappings,
        IReadOnlyDictionary<uint, ulong> notConnectedStreamFormats)
    {
        // notConnectedStreamFormats is keyed by uint and holds ulong values. The conversion to the
        // request is left entirely to SetListenersStateAsync.
        return this.SafeClientCall<SetListenersStateResponse>(() => SetListenersStateAsync(listeners, streamConnections, channelMappings, notConnectedStreamFormats));
    }

    /// <summary>
    /// Unloads virtual entities from the endpoint.
    ///
    /// This allows for the removal of all stream bindings, otherwise the respective entities are directly provided instead.
    /// </summary>
    /// <param name="unbindAllStreams">All streams are to be unbound</param>
    /// <param name="entityIdList">List of entity ids</param>
    /// <returns>Task</returns>
    public Task UnloadVirtualEntities(bool unbindAllStreams, IEnumerable<ulong> entityIdList)
    {
        // When unbindAllStreams is true, entityIdList may still be given. How the two interact is
        // decided by UnloadVirtualEntitiesAsync.
        return this.SafeClientCall<UnloadVirtualEntitiesResponse>(() => UnloadVirtualEntitiesAsync(unbindAllStreams, entityIdList));
    }

    /// <summary>
    /// This function sets the provided clock domain reference on the endpoint with the provided settings
    /// </summary>
    /// <param name="referenceEntityId">The reference clock of the domain</param>
    /// <param name="freq">The frequency of the reference clock</param>
    /// <param name="followersEntityId">The list of entities to configure</param>
    /// <returns>Task</returns>
    public Task SelectClockDomainReference(
        ulong referenceEntityId,
        Communication.Interfaces.Controller.ClockDomainReferenceFrequency freq,
        IEnumerable<ulong> followersEntityId)
    {
        // freq is the interface-level enum, and it is mapped to the service's frequency type
        // inside SelectClockDomainReferenceAsync.
        return this.SafeClientCall<SelectClockDomainReferenceResponse>(() => SelectClockDomainReferenceAsync(referenceEntityId, freq, followersEntityId));
    }

    /// <summary>
    /// Sets the name of the entity specified.
    /// </summary>
    ///
    /// <param name="entityId">The entity identifier.</param>
    /// <param name="newName">The new name.</param>
    ///
    /// <returns>Task</returns>
    public Task SetEntityName(ulong entityId, string newName)
    {
        return this.SafeClientCall<SetEntityNameResponse>(() => SetEntityNameAsync(entityId, newName));
    }

    /// <summary>
    /// Converts the clock domains into their DTOs
    /// </summary>
    /// <returns>List of ClockDomainDto</returns>
    internal static List<ClockDomainDto> ToClockDomainDtos(RepeatedField<ClockDomain> clockDomains)
    {
        // ToList copies the protobuf repeated field first, so the returned list does not depend on
        // the message it came from. An empty field gives an empty list.
        return clockDomains.ToList().ConvertAll(clockDomain => ToClockDomainDto(clockDomain));
    }

    /// <summary>
    /// Converts the streams into their DTOs
    /// </summary>
    /// <returns>List of AvbStreamDto</returns>
    internal static List<AvbStreamDto> ToAvbStreamDtos(RepeatedField<Stream> streams)
    {
        // Same copy-then-convert pattern as ToClockDomainDtos, giving one AvbStreamDto per stream
        // in the order received.
        return streams.ToList().ConvertAll(stream => ToAvbStreamDto(stream));
    }

    /// <summary>
    /// Converts the configurations into DTOs keyed by configuration index
    /// </summary>
    /// <returns>ImmutableDictionary of ConfigurationDto</returns>
    internal static ImmutableDictionary<ushort, ConfigurationDto> ToConfigurationDtos(MapField<uint, Configuration> configurations)
    {
        // The cast to ushort keeps only the low 16 bits of each key, so keys 1 and 65537 would
        // both become 1, and ToDictionary then throws ArgumentException on the duplicate key. Keys
        // are expected to stay within 0..65535.
        return configurations.ToDictionary(pair => (ushort)pair.Key, pair => ToConfigurationDto(pair.Value)).ToImmutableDictionary();
    }

    /// <summary>
    /// Establishes a link between a single talker stream and a single listener stream
    /// </summary>
    /// <param name="connections">A list of connections to connect</param>
    /// <returns>Task</returns>
    public Task BindStreams(List<StreamConnectionIdDto> connections)
    {
        // The list is captured by the lambda, so changing it before the call runs changes what
        // gets sent.
        return this.SafeClientCall<BindStreamsResponse>(() => BindStreamsAsync(connections));
    }

    /// <summary>
    /// Removes the links of the given streams
    /// </summary>
    /// <param name="streamIdentifiers">Stream indexes per entity id</param>
    /// <returns>Task</returns>
    public Task UnbindStreams(Dictionary<ulong, List<ushort>> streamIdentifiers)
    {
        // Keys are entity ids and values are the stream indexes to unbind on that entity.
        return this.SafeClientCall<UnbindStreamsResponse>(() => UnbindStreamsAsync(streamIdentifiers));
    }

    /// <summary>
    /// Requests exclusive access on provided entity id
    /// </summary>
    /// <param name="entityId">The id of the remote entity</param>
    /// <returns>Task</returns>
    public Task RequestExclusiveAccess(ulong entityId)
    {
        return this.SafeClientCall<RequestExclusiveAccessResponse>(() => RequestExclusiveAccessAsync(entityId));
    }

    /// <summary>
    /// Releases exclusive access on provided entity id
    /// </summary>
    /// <param name="entityId">The id of the remote entity</param>
    /// <returns>Task</returns>
    public Task ReleaseExclusiveAccess(ulong entityId)
    {
        return this.SafeClientCall<ReleaseExclusiveAccessResponse>(() => ReleaseExclusiveAccessAsync(entityId));
    }

    /// <summary>
    /// Loads a virtual entity model onto the endpoint
    /// </summary>
    /// <param name="bytes">Byte array</param>
    /// <param name="numberOfDevices">Number of devices</param>
    /// <param name="configurationIndex">Configuration index</param>
    /// <param name="startIndex">Starting index</param>
    /// <param name="name">Entity model name</param>
    /// <returns>Task</returns>
    public Task LoadVirtualEntityModel(byte[] bytes, uint numberOfDevices, uint configurationIndex, uint? startIndex, string name)
    {
        // startIndex is nullable, and null is passed through unchanged to
        // LoadVirtualEntityModelAsync.
        return this.SafeClientCall<LoadVirtualEntityModelResponse>(() => LoadVirtualEntityModelAsync(bytes, numberOfDevices, configurationIndex, startIndex, name));
    }

    /// <summary>
    /// Applies network configurations to the given entities
    /// </summary>
    /// <param name="bytes">The configuration data as a byte array</param>
    /// <param name="entityIdToConfiguration">Configuration per entity id</param>
    /// <returns>Task</returns>
    public Task ApplyNetworkConfigurations(byte[] bytes, Dictionary<ulong, ulong> entityIdToConfiguration)
    {
        // Keys are entity ids. Each value selects which configuration from bytes is applied to
        // that entity.
        return this.SafeClientCall<ApplyNetworkConfigurationsResponse>(() => ApplyNetworkConfigurationsAsync(bytes, entityIdToConfiguration));
    }
}
