/*
 * Builds the Controller service's protobuf requests from plain arguments and sends them over
 * _client, which must be set before any call. The public commands fill the request, including its
 * repeated and map fields. They then hand SafeClientCall a lambda that starts the unary call and
 * yields its response task. The private helpers await the call themselves and return the typed
 * response, while the firmware upgrade reads a server stream and reports each step. The internal
 * static mappings turn entity details into DTOs for ControllerConverters.ToDto; they throw on enum
 * values they do not list, except the clock domain leader state, which falls back to Unknown.
 */
using System.Collections.Immutable;
using Communication.Dto.Controller;
using Communication.Dto.DynamicMappings;
using Communication.Dto.StreamConnection;
using Communication.Interfaces.Controller;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Grpc.Core;
using ElleLio.GRPC;
using ControllerClient = ElleLio.GRPC.Controller.ControllerClient;
using ClockDomain = ElleLio.GRPC.ClockDomain;
using ClockSource = ElleLio.GRPC.ClockSource;
using ClockDomainState = ElleLio.GRPC.ClockDomainState;
using ClockDomainLeaderState = ElleLio.GRPC.ClockDomainLeaderState;
using Configuration = ElleLio.GRPC.Configuration;
using Stream = ElleLio.GRPC.Stream;
using AudioCluster = ElleLio.GRPC.AudioCluster;
using AvbInterface = ElleLio.GRPC.AvbInterface;
using MilanComplianceDto = Communication.Dto.Controller.MilanCompliance;

namespace GrpcAdapters;

/// <summary>
/// The requests of the Controller service that the public commands wrap, the commands that have no
/// wrapper in the other parts, and the mappings of the entity details into their DTOs.
/// </summary>
public partial class GrpcControllerAdapter
{
    /// <summary>
    /// Set by SetChannel; every request and the discovery stream go through it.
    /// </summary>
    private ControllerClient _client = null!;

    /// <summary>
    /// Milan audio clusters carry one channel each; the service does not send the count.
    /// </summary>
    private const uint MilanAudioClusterChannelCount = 1;

    public Task ResetEntityState(IEnumerable<ulong> entityIdList, bool resetName)
    {
        // The request is complete before the lambda is created, so the lambda only starts the
        // call. One resetName flag applies to every listed entity, and an empty id list sends a
        // request with no ids.
        var request = new ResetEntityStateRequest { ResetEntityName = resetName };
        request.EntityIdList.AddRange(entityIdList);
        return this.SafeClientCall(() => _client.ResetEntityStateAsync(request).ResponseAsync);
    }

    public Task CreateChannelConnections(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerClusterToTalkerClusterConnections)
    {
        var request = new CreateChannelConnectionsRequest { TalkerEntityId = talkerEntityId };
        request.ListenersEntityId.AddRange(listenerEntityIds);
        // MapField.Add copies every pair and throws ArgumentException if a key is already present.
        // The map starts empty and dictionary keys are unique, so each listener cluster ends up
        // with exactly one talker cluster.
        request.ListenerClusterToTalkerClusterConnections.Add(listenerClusterToTalkerClusterConnections);
        return this.SafeClientCall(() => _client.CreateChannelConnectionsAsync(request).ResponseAsync);
    }

    public Task BindFirstCommonStreamOfListeners(IEnumerable<ulong> listenersEntityId, ulong talkerEntityId, ushort talkerStreamIndex)
    {
        // The ushort stream index widens to the message's uint field. The message's writer skips
        // TalkerEntityId and TalkerStreamIndex when they are 0, so index 0 is not put on the wire
        // and reads back as the default, which is again 0.
        var request = new BindFirstCommonStreamOfListenersRequest { TalkerEntityId = talkerEntityId, TalkerStreamIndex = talkerStreamIndex };
        request.ListenersEntityId.AddRange(listenersEntityId);
        return this.SafeClientCall(() => _client.BindFirstCommonStreamOfListenersAsync(request).ResponseAsync);
    }

    public Task UnbindStream(ulong listenerEntityId, ushort listenerStreamIndex)
    {
        // The ushort listener stream index widens to the message field. This unbinds a single
        // listener stream per call, whereas UnbindStreamsAsync sends a whole batch.
        var request = new UnbindStreamRequest { ListenerEntityId = listenerEntityId, ListenerStreamIndex = listenerStreamIndex };
        return this.SafeClientCall(() => _client.UnbindStreamAsync(request).ResponseAsync);
    }

    public Task SelectConfiguration(ulong entityId, uint configurationIndex)
    {
        var request = new SetConfigurationRequest { EntityId = entityId, ConfigurationIndex = configurationIndex };
        return this.SafeClientCall(() => _client.SetConfigurationAsync(request).ResponseAsync);
    }

    public Task SelectClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex)
    {
        var request = new SelectClockSourceRequest { EntityId = entityId, ClockDomainIndex = clockDomainIndex, ClockSourceIndex = clockSourceIndex };
        return this.SafeClientCall(() => _client.SelectClockSourceAsync(request).ResponseAsync);
    }

    /// <summary>
    /// Reads the upload's progress stream to its end, reporting each step; a failed step is
    /// reported as such and the stream still runs to its end.
    /// </summary>
    private async Task<bool> UpgradeFirmwareAsync(ulong entityId, byte[] bytes, CancellationToken cancellationToken, IProgress<FirmwareUpdateProgressData> progressHandler)
    {
        // ByteString.CopyFrom copies the array, so changing bytes after this line does not alter
        // what is uploaded.
        var request = new FirmwareUpgradeRequest { EntityId = entityId, Content = ByteString.CopyFrom(bytes) };
        // Disposing the streaming call at the end of the method also covers the cases where
        // reading throws or is cancelled.
        using var call = _client.UploadFirmwareUpgrade(request, cancellationToken: cancellationToken);
        // The same token goes to both the call and the reader, so cancelling ends the loop with an
        // exception rather than a false result. Steps are reported in the order they arrive.
        await foreach (var step in call.ResponseStream.ReadAllAsync(cancellationToken))
        {
            progressHandler.Report(new FirmwareUpdateProgressData(ToFirmwareUpdateProgressState(step.State), step.Progress));
        }

        // true only means the stream ended normally. An error state such as UploadError has
        // already been reported through progressHandler and does not change this value.
        return true;
    }

    /// <summary>
    /// Maps each state one to one. A state not listed throws inside the reading loop above, which
    /// ends the upgrade with that exception.
    /// </summary>
    private static FirmwareUpdateProgressState ToFirmwareUpdateProgressState(FirmwareUpgradeState state) => state switch
    {
        FirmwareUpgradeState.Starting => FirmwareUpdateProgressState.Starting,
        FirmwareUpgradeState.StartError => FirmwareUpdateProgressState.StartError,
        FirmwareUpgradeState.Uploading => FirmwareUpdateProgressState.Uploading,
        FirmwareUpgradeState.UploadError => FirmwareUpdateProgressState.UploadError,
        FirmwareUpgradeState.Storing => FirmwareUpdateProgressState.Storing,
        FirmwareUpgradeState.StoreError => FirmwareUpdateProgressState.StoreError,
        FirmwareUpgradeState.Complete => FirmwareUpdateProgressState.Complete,
        _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
    };

    private async Task<CreateChannelConnectionsResponse> RemoveChannelConnectionsAsync(IEnumerable<ulong> listenerEntityIds, IEnumerable<uint> clusterIndexes)
    {
        // Listener ids and cluster indexes go out as two separate repeated fields; nothing here
        // pairs an id with an index.
        var request = new RemoveChannelConnectionsRequest();
        request.ListenersEntityId.AddRange(listenerEntityIds);
        request.ClusterIndexes.AddRange(clusterIndexes);
        return await _client.RemoveChannelConnectionsAsync(request);
    }

    private async Task<IdentifyResponse> IdentifyAsync(uint durationMs, ulong entityId)
    {
        // DurationMS takes the duration in milliseconds, and the id list of this request always
        // holds just the one entity.
        var request = new IdentifyRequest { DurationMS = durationMs };
        request.EntityIdList.Add(entityId);
        return await _client.IdentifyAsync(request);
    }

    private async Task<SetSamplingRateResponse> SetSamplingRateAsync(uint samplingRate, IEnumerable<ulong> entityIdList)
    {
        // One sampling rate is sent for every listed entity in a single request; an empty list
        // sends the rate with no entities.
        var request = new SetSamplingRateRequest { SamplingRate = samplingRate };
        request.EntityIdList.AddRange(entityIdList);
        return await _client.SetSamplingRateAsync(request);
    }

    /// <summary>
    /// Each stream connection is keyed by its listener stream index.
    /// </summary>
    private async Task<SetListenersStateResponse> SetListenersStateAsync(
        IEnumerable<ulong> listeners,
        IEnumerable<StreamConnectionIdDto> streamConnections,
        IEnumerable<DynamicMappingsDto> channelMappings,
        IReadOnlyDictionary<uint, ulong> notConnectedStreamFormats)
    {
        var request = new SetListenersStateRequest();
        request.ListenersEntityIds.AddRange(listeners);
        foreach (var connection in streamConnections)
        {
            // StreamConnections is a map keyed by listener stream index, and MapField.Add throws
            // ArgumentException on a repeated key. Two connections that both use listener stream
            // index 2 therefore fail here, before anything is sent.
            request.StreamConnections.Add(connection.listenerStreamIndex, new TalkerStreamId
            {
                TalkerEntityId = connection.talkerEntityId,
                TalkerStreamIndex = connection.talkerStreamIndex
            });
        }

        // Mappings is a repeated field, so the channel mappings keep their order and any
        // duplicates.
        request.Mappings.AddRange(channelMappings.Select(mapping => new ChannelMapping
        {
            StreamIndex = mapping.StreamIndex,
            StreamChannel = mapping.StreamChannel,
            ClusterIndex = mapping.ClusterIndex
        }));
        // The source dictionary has unique keys, so these Adds cannot collide; each stream index
        // is sent with its format value.
        foreach (var (streamIndex, format) in notConnectedStreamFormats)
        {
            request.NotConnectedStreamFormats.Add(streamIndex, format);
        }

        return await _client.SetListenersStateAsync(request);
    }

    private async Task<SelectClockDomainReferenceResponse> SelectClockDomainReferenceAsync(ulong referenceEntityId, ClockDomainReferenceFrequency freq, IEnumerable<ulong> followersEntityId)
    {
        // Only Frequency48Khz and Frequency44Khz map to a reference clock. Any other frequency
        // throws while the request is built, so nothing is sent.
        var request = new SelectClockDomainReferenceRequest
        {
            ReferenceEntityId = referenceEntityId,
            ClockFrequency = freq switch
            {
                ClockDomainReferenceFrequency.Frequency48Khz => ClockDomainReferenceClock.Crf480KHz,
                ClockDomainReferenceFrequency.Frequency44Khz => ClockDomainReferenceClock.Crf441KHz,
                _ => throw new ArgumentOutOfRangeException(nameof(freq), freq, null)
            }
        };
        // Every follower is listed in the same request as the reference entity.
        request.FollowersEntityIdList.AddRange(followersEntityId);
        return await _client.SelectClockDomainReferenceAsync(request);
    }

    private async Task<SetEntityNameResponse> SetEntityNameAsync(ulong entityId, string newName)
    {
        return await _client.SetEntityNameAsync(new SetEntityNameRequest { EntityId = entityId, Name = newName });
    }

    private async Task<BindStreamsResponse> BindStreamsAsync(List<StreamConnectionIdDto> connections)
    {
        var request = new BindStreamsRequest();
        // Builds one BindStreamRequest per connection, in list order, and sends them all as a
        // single batch; an empty list sends an empty batch.
        request.Requests.AddRange(connections.Select(connection => new BindStreamRequest
        {
            ListenerEntityId = connection.listenerEntityId,
            ListenerStreamIndex = connection.listenerStreamIndex,
            TalkerEntityId = connection.talkerEntityId,
            TalkerStreamIndex = connection.talkerStreamIndex
        }));
        return await _client.BindStreamsAsync(request);
    }

    /// <summary>
    /// One listener stream a stream index of each entity.
    /// </summary>
    private async Task<UnbindStreamsResponse> UnbindStreamsAsync(Dictionary<ulong, List<ushort>> streamIdentifiers)
    {
        var request = new UnbindStreamsRequest();
        // Flattens the dictionary into one ListenerStream per index: {5: [0, 2], 7: [1]} yields
        // the three pairs (5, 0), (5, 2) and (7, 1). An entity with an empty list adds nothing.
        request.ListenersStreams.AddRange(streamIdentifiers.SelectMany(entity => entity.Value.Select(streamIndex => new ListenerStream
        {
            ListenerEntityId = entity.Key,
            ListenerStreamIndex = streamIndex
        })));
        return await _client.UnbindStreamsAsync(request);
    }

    private async Task<RequestExclusiveAccessResponse> RequestExclusiveAccessAsync(ulong entityId)
    {
        // Exclusive access is requested per entity; ReleaseExclusiveAccessAsync below sends the
        // matching release for the same id.
        return await _client.RequestExclusiveAccessAsync(new RequestExclusiveAccessRequest { EntityId = entityId });
    }

    private async Task<ReleaseExclusiveAccessResponse> ReleaseExclusiveAccessAsync(ulong entityId)
    {
        return await _client.ReleaseExclusiveAccessAsync(new ReleaseExclusiveAccessRequest { EntityId = entityId });
    }

    private static ClockDomainDto ToClockDomainDto(ClockDomain clockDomain)
    {
        // Every clock source goes through ToClockSourceDto, so a single source of an unlisted type
        // throws for the whole domain.
        return new ClockDomainDto(clockDomain.Index, clockDomain.MediaClockReference,
            clockDomain.ClockSources.Select(ToClockSourceDto).ToList(), clockDomain.SelectedClockSourceIndex);
    }

    private static ClockSourceDto ToClockSourceDto(ClockSource clockSource)
    {
        // Index is narrowed to ushort for the DTO. StreamIndex is passed on whatever the source
        // type is.
        return new ClockSourceDto((ushort)clockSource.Index, clockSource.Name, clockSource.Type switch
        {
            ClockSourceType.Internal => ClockSourceTypeDto.Internal,
            ClockSourceType.External => ClockSourceTypeDto.External,
            ClockSourceType.ClockInputStream => ClockSourceTypeDto.ClockInputStream,
            ClockSourceType.AudioInputStream => ClockSourceTypeDto.AudioInputStream,
            _ => throw new ArgumentOutOfRangeException(nameof(clockSource), clockSource.Type, null)
        }, clockSource.StreamIndex);
    }

    private static AvbStreamDto ToAvbStreamDto(Stream stream)
    {
        // ToList copies the redundant streams and stream formats into new lists, so the DTO shares
        // no repeated field with the message.
        return new AvbStreamDto(stream.Index, stream.AvbInterface, stream.RedundantStreams.ToList(),
            stream.StreamFormats.ToList(), stream.DefaultName, stream.SignalingSupported);
    }

    private static ConfigurationDto ToConfigurationDto(Configuration configuration)
    {
        return new ConfigurationDto(configuration.Name, configuration.IsSelected);
    }

    internal static ImmutableDictionary<uint, AudioClusterDto> ToAudioClusterDtos(RepeatedField<AudioCluster> audioClusters)
    {
        // Clusters are keyed by their Index, and ToImmutableDictionary throws ArgumentException if
        // two clusters share an index. Every cluster gets a channel count of one from
        // MilanAudioClusterChannelCount.
        return audioClusters.ToImmutableDictionary(cluster => cluster.Index, cluster => new AudioClusterDto(
            cluster.DefaultName, MilanAudioClusterChannelCount, cluster.AvbDescriptorIndex, cluster.StreamPortIndex));
    }

    internal static ImmutableDictionary<ushort, AvbInterfaceDto> ToAvbInterfaceDtos(MapField<uint, AvbInterface> avbInterfaces)
    {
        // Map keys are narrowed from uint to ushort for the DTO, and AsPath is copied into a new
        // list.
        return avbInterfaces.ToImmutableDictionary(pair => (ushort)pair.Key, pair => new AvbInterfaceDto
        {
            macAddress = pair.Value.MacAddress,
            clockIdentity = pair.Value.ClockIdentity,
            propagationDelay = pair.Value.PropagationDelay,
            asPath = pair.Value.AsPath.ToList(),
            gptpgrandleader = pair.Value.GptpGrandLeader,
            incorrectInformationWarning = pair.Value.ReportsIncorrectInformation
        });
    }

    /// <summary>
    /// NotMilan maps to NonMilan; any value not listed throws.
    /// </summary>
    internal static MilanComplianceDto ToMilanCompliance(ElleLio.GRPC.MilanCompliance milanCompliance) => milanCompliance switch
    {
        ElleLio.GRPC.MilanCompliance.NotMilan => MilanComplianceDto.NonMilan,
        ElleLio.GRPC.MilanCompliance.NotCertified => MilanComplianceDto.NotCertified,
        ElleLio.GRPC.MilanCompliance.Certified => MilanComplianceDto.Certified,
        _ => throw new ArgumentOutOfRangeException(nameof(milanCompliance), milanCompliance, null)
    };

    internal static UnsolicitedRegistrationStateDto ToUnsolicitedRegistrationStateDto(UnsolicitedRegisterState state) => state switch
    {
        UnsolicitedRegisterState.NeverRegistered => UnsolicitedRegistrationStateDto.NeverRegistered,
        UnsolicitedRegisterState.Registered => UnsolicitedRegistrationStateDto.Registered,
        UnsolicitedRegisterState.UnregisteredByController => UnsolicitedRegistrationStateDto.UnregisteredByController,
        UnsolicitedRegisterState.UnregisteredByEntity => UnsolicitedRegistrationStateDto.UnregisteredByEntity,
        _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
    };

    /// <summary>
    /// An entity that reports no clock domain state gets none.
    /// </summary>
    internal static ClockDomainStateDto? ToClockDomainStateDto(ClockDomainState? state)
    {
        if (state is null)
        {
            return null;
        }

        // Unlike the other enum mappings here, an unlisted leader state becomes Unknown instead of
        // throwing, so the entity still converts.
        return new ClockDomainStateDto(state.Name, state.LeaderState switch
        {
            ClockDomainLeaderState.IsGlobalLeader => ClockDomainLeaderStateDto.IsGlobalLeader,
            ClockDomainLeaderState.IsOneOfAleader => ClockDomainLeaderStateDto.IsOneOfALeader,
            ClockDomainLeaderState.CanBeAleader => ClockDomainLeaderStateDto.CanBeALeader,
            ClockDomainLeaderState.CannotBeAleader => ClockDomainLeaderStateDto.CannotBeALeader,
            _ => ClockDomainLeaderStateDto.Unknown
        }, state.IsLockedToMediaStream);
    }

    /// <summary>
    /// An entity that reports no system id gets an unsupported one; unset id and name stay null.
    /// </summary>
    internal static DeviceSystemIdDto ToDeviceSystemIdDto(DeviceSystemID? systemId)
    {
        if (systemId is null)
        {
            return new DeviceSystemIdDto(false, null, null);
        }

        // HasId and HasName tell an unset field from a set one. A message with IsSupported true,
        // an id set and no name gives (true, id, null).
        return new DeviceSystemIdDto(systemId.IsSupported, systemId.HasId ? systemId.Id : null, systemId.HasName ? systemId.Name : null);
    }
}
