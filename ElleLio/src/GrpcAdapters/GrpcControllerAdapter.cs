/*
 * Puts a gRPC controller service behind IControllerAdapter. Each public method builds a protobuf
 * request from its arguments, sends it through the generated Controller client inside
 * SafeClientCall, and turns the reply into a DTO, most often an AECP status via MapAecpStatusDto.
 * The client comes from the engine's channel and is rebuilt whenever UpdateChannel runs. Entity
 * discovery events arrive as EntityDiscoverEvent messages and GetEventArgs translates them into
 * event args for online, updated, offline and shutdown cases. If a translation fails, GetEventArgs
 * cancels the stream's token source, reports a service error and raises a shutdown event.
 */
using Google.Protobuf.Collections;
using Grpc.Core;
using ElleLio.GRPC;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using AudioMapping = Communication.Interfaces.Controller.AudioMapping;
using EntityDiscoveryEventReceivedEventArgs = Communication.Interfaces.Controller.EntityDiscoveryEventReceivedEventArgs;
using System.Collections.Immutable;

using static System.Runtime.InteropServices.JavaScript.JSType;
using Communication.Interfaces;
using System;

namespace GrpcAdapters;

public partial class GrpcControllerAdapter(GrpcEngineAdapter engine) : GrpcBaseAdapter<EntityDiscoverEvent, EntityDiscoveryEventReceivedEventArgs>, IControllerAdapter
{
    /// <summary>
    /// Every RPC lambda reads this field when it runs, not when it is created. So any call started
    /// after UpdateChannel goes through the client built on the new channel.
    /// </summary>
    private Controller.ControllerClient _client = new(engine.Channel);

    public override void UpdateChannel()
    {
        // The client is recreated before the base update runs, so the field already points at the
        // new channel by the time the base class does its own channel work.
        _client = new Controller.ControllerClient(engine.Channel);
        base.UpdateChannel();
    }

    public async Task<LoadedFWDownloadFileInfoDto> GetRequestedFWDownloadFileInfo(ulong entityId)
    {
        // The whole response message is kept as is and handed to the DTO's Parse method rather
        // than being read field by field here.
        var bytes = await SafeClientCall(() =>
        _client.GetRequestedFWDownloadFileInfoAsync(new GetRequestedFWDownloadFileInfoRequest() { EntityId = entityId}).ResponseAsync
        );

        // If Parse yields null, the default info object is returned instead, so callers of this
        // method always receive a non-null value.
        return LoadedFWDownloadFileInfoDto.Parse(bytes) ?? LoadedFWDownloadFileInfoDto.GetDefault();
    }

    public async Task<ClockDomainStateDto> GetClockDomainState(ulong entityId, ushort clockDomainIndex)
    {
        var clockDomainState = await SafeClientCall(() =>
            _client.GetClockDomainStateAsync(new GetClockDomainStateRequest() { EntityId = entityId, ClockDomainIndex = clockDomainIndex }).ResponseAsync
        );

        // The reply wraps the data in a nested State message. The leader state enum goes through
        // MapClockDomainLeaderStateDto, while the event id and the media-stream lock flag are
        // copied unchanged.
        return new ClockDomainStateDto(clockDomainState.State.EventId, MapClockDomainLeaderStateDto(clockDomainState.State.State), clockDomainState.State.IsLockedToMediaStream);
    }


    public async Task<FirmwareUpdateProgressDto> GetFirmwareUploadProgress(ulong entityId)
    {
        var progress = await SafeClientCall(() =>
            _client.GetFirmwareUploadProgressAsync(new GetFirmwareUploadProgressRequest() { EntityId = entityId }).ResponseAsync
        );

        // The state and progress values from the reply are passed through without conversion.
        return new FirmwareUpdateProgressDto(progress.State, progress.Progress);
    }

    public async Task<List<EntityDto>> GetEntities() 
    {
        var entityResponse = await SafeClientCall(() =>
          _client.GetEntitiesAsync(new GetEntitiesRequest()).ResponseAsync
        );

        // The list is sized to the reply's entity count up front. Each protobuf entity is then
        // converted by RpcModelConvert.Convert, keeping the server's order.
        var result = new List<EntityDto>(entityResponse.Entities.Count);
        result.AddRange(entityResponse.Entities.Select(RpcModelConvert.Convert));

        return result;
    }

    /// <summary>
    /// The collection initializer appends the converted entities to the repeated PreloadEntities
    /// field. The reply is awaited only so failures surface, and its content is discarded.
    /// </summary>
    public async Task LoadEntitiesSavedState(List<PreloadEntityDto> entities) => await SafeClientCall(() =>
            _client.LoadPreloadedEntitiesStateAsync(new LoadPreloadedEntitiesStateRequest() { PreloadEntities = { RpcModelConvert.Convert(entities) } }).ResponseAsync)
        ;

    /// <summary>
    /// A null byte array short-circuits the whole call. Example: passing null sends no RPC and
    /// returns a DTO whose EntityIds is an empty list rather than null.
    /// </summary>
    public async Task<FirmwareUpdateRequestedForEntitesDto> LoadVirtualMilanEntitesFromFiles(byte[]? bytes)
    {
        FirmwareUpdateRequestedForEntitesDto result;
        LoadVirtualEntitiesResponse? response = null;

        // The bytes are copied into a ByteString as AppFiles. Only this branch talks to the
        // server.
        if (bytes != null)
            response = await SafeClientCall(() => _client.LoadVirtualEntitiesAsync(new LoadVirtualEntitiesRequest() { AppFiles = Google.Protobuf.ByteString.CopyFrom(bytes) }).ResponseAsync);

        // With no response, callers still get a usable object with an empty id list. Otherwise
        // RpcModelConvert builds the result from the reply.
        result = response == null ? new FirmwareUpdateRequestedForEntitesDto() { EntityIds = new List<ulong>() } : RpcModelConvert.Convert(response);
        return result;
    }

    public async Task<List<PreloadEntityDto>> GetEntitiesSavedData() 
    {
        var entityResponse = await SafeClientCall(() => 
            _client.GetSavedEntityStatesAsync(new GetSavedEntityStatesRequest()).ResponseAsync);

        var result = new List<PreloadEntityDto>();
        // The null-conditional falls back to an empty list when the awaited response is null. The
        // method then returns an empty list instead of throwing.
        result.AddRange(entityResponse?.SaveStates.Select(RpcModelConvert.Convert) ?? new List<PreloadEntityDto>());
        return result;
    }

    public async Task<AecpStatusDto> SetEntityName(ulong entityId, string name)
    {
        var response = await SafeClientCall(() => _client.SetEntityNameAsync(new SetEntityNameRequest() { EntityId = entityId, Name = name }).ResponseAsync);

        // Only the AECP status code from the reply reaches the caller, after MapAecpStatusDto maps
        // it.
        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<List<string>> GetLocalMediaDeviceAdapterNames() 
    {
        var deviceResponse = await SafeClientCall(() => 
            _client.GetLocalAdaptersNamesAsync(new GetLocalAdaptersNamesRequest()).ResponseAsync);

        var result = new List<string>();
        // The repeated DeviceName field is copied into a new List, so the caller holds a list
        // separate from the protobuf message.
        result.AddRange(deviceResponse.DeviceName);
        return result;
    }

    public async Task<AecpStatusDto> SetEntityDynamicMapping(ulong entityId, AudioMapping[] inputMappings, AudioMapping[] outputMappings)
    {
        // Input and output mappings are converted separately and appended to their own repeated
        // fields. Swapping the two arrays would apply the mappings to the wrong direction.
        var response = await SafeClientCall(() => 
            _client.SetEntityDynamicMappingAsync(new SetEntityDynamicMappingRequest() { EntityId = entityId, InputMappings = { RpcModelConvert.Convert(inputMappings) }, OutputMappings = { RpcModelConvert.Convert(outputMappings) } }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<AecpStatusDto> StartEntityFirmwareUpdate(ulong entityId, string firmwareFile)
    {
        // The firmware file is sent by name in FirmwareFileName, not as file contents.
        var response = await SafeClientCall(() =>
            _client.StartEntityFirmwareUpdateAsync(new StartEntityFirmwareUpdateRequest() { EntityId = entityId, FirmwareFileName = firmwareFile }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<AecpStatusDto> CancelEntityFirmwareUpdate(ulong entityId)
    {
        var response = await SafeClientCall(() => 
            _client.CancelEntityFirmwareUpdateAsync(new CancelEntityFirmwareUpdateRequest() { EntityId = entityId }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<ClockInputResponseDto> GetClockInput(ulong entityId, ushort clockDomainIndex)
    {
        // The result pairs the mapped AECP status with the raw ClockSourceIndex from the reply.
        var response = await SafeClientCall(() => 
            _client.GetClockInputAsync(new GetClockInputRequest() { EntityId = entityId, ClockDomainIndex = clockDomainIndex }).ResponseAsync);

        return new ClockInputResponseDto(MapAecpStatusDto(response.AecpStatusCode), response.ClockSourceIndex);
    }

    public async Task<ClockOutputResponseDto> GetClockSources(ulong entityId, ushort clockDomainIndex)
    {
        // This calls the GetClockOutput RPC even though the method is named GetClockSources.
        var response = await SafeClientCall(() => _client.GetClockOutputAsync(new GetClockOutputRequest() { EntityId = entityId, ClockDomainIndex = clockDomainIndex }).ResponseAsync);

        // Each reply output becomes a ClockSourceDto. Its Index is narrowed to ushort, and its
        // Type goes through GetClockSourceTypeDto. The server's order is kept.
        var clockSources = response.Outputs.Select(cs => new ClockSourceDto((ushort)cs.Index, cs.Name, GetClockSourceTypeDto(cs.Type), cs.StreamIndex)).ToList();

        return new ClockOutputResponseDto(MapAecpStatusDto(response.AecpStatusCode), clockSources );
    }

    public async Task<ChannelConnectionStateDto> GetTalkerListenerChannelConnectionState(ulong listenerEntityId, ushort sinkIndex, ulong talkerEntityId, ushort sourceIndex)
    {
        // The parameters list the listener first, but the request sets each field by role. So
        // sinkIndex becomes ListenerStreamIndex and sourceIndex becomes TalkerStreamIndex, both
        // widened to uint.
        var response = await SafeClientCall(() =>
            _client.GetConnectionStateAsync(new GetConnectionStateRequest() { TalkerEntityId = talkerEntityId, ListenerEntityId = listenerEntityId, TalkerStreamIndex = (uint)sourceIndex, ListenerStreamIndex = (uint)sinkIndex }).ResponseAsync);

        return RpcModelConvert.Convert(response.TalkerListenerConnectionState);
    }

    public async Task<AecpStatusDto> SetClockInput(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex)
    {
        // The clock domain and source indexes are sent as given. The reply contributes only its
        // status code.
        var response = await SafeClientCall(() =>
             _client.SetClockInputAsync(new SetClockInputRequest() { EntityId = entityId, ClockDomainIndex = clockDomainIndex, ClockSourceIndex = clockSourceIndex }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public Task JoinMstSubnetServer()
    {
        // This method is not async: it returns the SafeClientCall task directly, so the caller
        // awaits the RPC itself. The request is an Empty message.
        return SafeClientCall(() => _client.JoinMstSubnetServerAsync(new Empty()).ResponseAsync);
    }

    public async Task<AecpStatusDto> SwitchConfiguration(ulong entityId, uint configurationIndex)
    {
        // A configuration change is sent through the ParallelConfigurationSwitch RPC using a
        // SetConfigurationRequest.
        var setConfigurationResponse = await SafeClientCall(() => 
            _client.ParallelConfigurationSwitchAsync(new SetConfigurationRequest() { EntityId = entityId, ConfigurationIndex = configurationIndex }).ResponseAsync);

        return MapAecpStatusDto(setConfigurationResponse.AecpStatusCode);
    }

    public async Task<ChannelConnectionResultDto> ChangeChannelConnections(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerClusterToTalkerClusterConnections)
    {
        // The listener ids are appended to a repeated field. The cluster dictionary is added to
        // the request's map field, keyed by listener cluster with the talker cluster as value.
        var response = await SafeClientCall(() => _client.CreateChannelConnectionsAsync(new CreateChannelConnectionsRequest()
        {
            TalkerEntityId = talkerEntityId,
            ListenerEntityIds = { listenerEntityIds },
            ListenerClusterToTalkerClusterConnections = { listenerClusterToTalkerClusterConnections }
        }).ResponseAsync);

        // Reply field names differ from DTO names: NumberOfExistingConnections becomes
        // NumberOfConnectionsBefore and NumberOfConnections becomes NumberOfConnectionsCreated.
        // Each per-listener entry is copied into an array.
        return new ChannelConnectionResultDto()
        {
            MaxChannelConnections = response.MaxChannelConnections,
            NumberOfConnectionsBefore = response.NumberOfExistingConnections,
            NumberOfConnectionsCreated = response.NumberOfConnections,
            ChannelConnectionResultPerListener = response.ListenerConnectEntities.Select(r => new ChannelConnectionResultPerListenerDto()
            {
                ListenerEntityId = r.ListenerEntityId,
                TalkerEntityId = r.TalkerEntityId
            }).ToArray()
        };
    }

    public async Task<AecpStatusDto> BindStreams(ulong listenerEntityId, ushort listenerStreamIndex, ulong talkerEntityId, ushort talkerStreamIndex)
    {
        // Both stream indexes are widened from ushort to uint to fit the request fields, so no
        // value is lost.
        var response = await SafeClientCall(() => 
            _client.BindStreamAsync(new BindStreamRequest()
            {
                ListenerEntityId = listenerEntityId,
                ListenerStreamIndex = (uint)listenerStreamIndex,
                TalkerEntityId = talkerEntityId,
                TalkerStreamIndex = (uint)talkerStreamIndex
            }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<AecpStatusDto> BindFirstCommonStreamOfListeners(ulong talkerEntityId, ushort talkerStreamIndex, IEnumerable<ulong> listenersEntityId)
    {

        // The talker stream index is assigned without an explicit cast. All listener ids are
        // appended to one repeated field, and the server picks the stream.
        var response = await SafeClientCall(() => _client.BindFirstCommonStreamOfListenersAsync(new BindFirstCommonStreamOfListenersRequest()
        {
            TalkerEntityId = talkerEntityId,
            TalkerStreamIndex = talkerStreamIndex,
            ListenerEntityIds = { listenersEntityId }
        }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<AecpStatusDto> UnbindStreams(ulong listenerEntityId, ushort listenerStreamIndex, ulong talkerEntityId, ushort talkerStreamIndex)
    {
        // Uses the same field layout as BindStreams, so the same four arguments identify the
        // binding that is removed.
        var response = await SafeClientCall(() => _client.UnbindStreamAsync(new UnbindStreamRequest()
        {
            ListenerEntityId = listenerEntityId,
            ListenerStreamIndex = (uint)listenerStreamIndex,
            TalkerEntityId = talkerEntityId,
            TalkerStreamIndex = (uint)talkerStreamIndex
        }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task JoinSrpDomainBoundary()
    {
        // The reply is discarded; awaiting it only lets failures reach the caller.
        await SafeClientCall(() => _client.JoinSrpDomainBoundaryAsync(new Empty()).ResponseAsync);
    }

    public async Task ResetEntitiesStates(bool resetName, IEnumerable<ulong> entityIdList)
    {
        // The request is built once, outside the lambda, so the entity id list is enumerated only
        // here.
        var request = new ResetEntityStateRequest() { ResetName = resetName, EntityIds = { entityIdList } };
        await SafeClientCall(() => _client.ResetEntityStateAsync(request).ResponseAsync);
    }
    

    public async Task ChangeSrpSidClassRegistrationLevel(AvbSrpSidClassRegistrationLevelsDto level)
    {
        // The DTO level is translated to the protobuf enum by MapAvbSrpSidClassRegistrationLevels
        // before sending.
        await SafeClientCall(() => _client.ChangeSidClassRegistrationLevelAsync(
            new ChangeSidClassRegistrationLevelRequest() { RegistrationLevel = MapAvbSrpSidClassRegistrationLevels(level) }).ResponseAsync);
    }

    public async Task<AudioUnitMediaStreamFormatListDto> GetAudioUnitPossibleMediaStreamFormats(ulong entityId, ushort audioUnitIndex)
    {
        var response = await SafeClientCall(() => 
            _client.GetAudioUnitPossibleMediaStreamFormatsAsync(new GetAudioUnitPossibleMediaStreamFormatsRequest() { EntityId = entityId, AudioUnitIndex = audioUnitIndex }).ResponseAsync);

        // Each format's enum name is turned into display text by dropping its first six
        // characters and replacing every underscore with a slash. This must stay the exact inverse
        // of the parse in SetAudioUnitMediaStreamFormat, or a format string read here cannot be
        // sent back.
        var formats = response.MediaStreamFormats.Select(f => f.ToString()[6..].Replace('_', '/')).ToList();

        // The status and the translated format strings are returned together, even when the status
        // reports a failure.
        return new AudioUnitMediaStreamFormatListDto(MapAecpStatusDto(response.AecpStatusCode), formats);
    }

    public async Task ReadFromFirmwareFile(LoadedFWDownloadFileInfoDto info)
    {
        // The DTO is converted to the request message by RpcModelConvert, and nothing from the
        // reply is returned.
        await SafeClientCall(() => _client.SetRequestedFWDownloadFileInfoAsync(RpcModelConvert.Convert(info)).ResponseAsync);
    }

    public async Task<AecpStatusDto> SetAudioUnitMediaStreamFormat(ulong entityId, ushort audioUnitIndex, AudioUnitFormatDto format)
    {
        // The enum name is rebuilt as "Am824_" followed by the first two entries of format.Value
        // joined by an underscore. For entries X and Y it parses "Am824_X_Y", whose display form
        // is "X/Y". Enum.Parse throws ArgumentException if no member matches. Indexing throws if
        // Value has fewer than two entries. Both happen inside the lambda passed to
        // SafeClientCall.
        var response = await SafeClientCall(() =>
            _client.SetAudioUnitMediaStreamFormatAsync(new SetAudioUnitMediaStreamFormatRequest() { EntityId = entityId, AudioUnitIndex = audioUnitIndex, MediaStreamFormat = Enum.Parse<MediaStreamFormats>($"Am824_{format.Value[0]}_{format.Value[1]}") }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<AecpStatusDto> SetEntityLocking(ulong entityId)
    {
        // Sends only the entity id. The returned status tells whether the lock was taken.
        var response = await SafeClientCall(() => _client.SetEntityLockingAsync(new SetEntityLockingRequest() { EntityId = entityId }).ResponseAsync);

        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<ClockSourceTypeDto> GetClockSourceType(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex)
    {
        GetClockSourceTypeResponse? response = await SafeClientCall(() => 
            _client.GetClockSourceTypeAsync(new GetClockSourceTypeRequest() { EntityId = entityId, ClockDomainIndex = clockDomainIndex, ClockSourceIndex = clockSourceIndex }).ResponseAsync);

        // The protobuf clock source type goes through the same GetClockSourceTypeDto mapping that
        // GetClockSources uses.
        return GetClockSourceTypeDto(response.ClockSourceType);
    }

    public async Task<AecpStatusDto> SetEntityAcquireState(ulong entityId, bool entityAcquireState)
    {
        // A single boolean covers both directions: true asks to acquire the entity and false asks
        // to release it.
        var request = new SetEntityAcquireStateRequest() { EntityId = entityId, AcquireEntity = entityAcquireState };
        var response = await SafeClientCall(() => _client.SetEntityAcquireStateAsync(request).ResponseAsync);
        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<ListenerStreamInfoDto?> GetSinkStreamInfo(ulong listenerEntityId, ushort listenerStreamIdx)
    {
        // The listener entity id and stream index fill the request's EntityId and StreamIndex
        // fields.
        var response = await SafeClientCall(() => _client.GetSinkStreamInfoAsync(new GetSinkStreamInfoRequest() { EntityId = listenerEntityId, StreamIndex = listenerStreamIdx }).ResponseAsync);

        // The reply fields are passed positionally. Their order must match the
        // ListenerStreamInfoDto constructor parameters, or values land in the wrong properties.
        return new ListenerStreamInfoDto(response.MaxTransitTimeNsec, response.AvbInterfaceIndex, response.IsConnected, response.IsFastConnecting, response.IsStreamIdValid, response.MediaLocked, response.MediaReset, response.MediaUnlockedCounter, response.FrameRate, response.Presentation, response.StreamFormat);
    }

    public async Task<AecpStatusDto> UpdateEntityFirmware(ulong entityId)
    {
        var response = await SafeClientCall(() => _client.UpdateEntityFirmwareAsync(new UpdateEntityFirmwareRequest() { EntityId = entityId }).ResponseAsync);
        return MapAecpStatusDto(response.AecpStatusCode);
    }

    public async Task<(AecpStatusDto , SrpDomainDto?)> ReadSrpDomain()
    { 
        var response = await SafeClientCall(() => _client.ReadSrpDomainAsync(new Empty()).ResponseAsync);

        // When the reply has no Domain message, the tuple's second item is null. Otherwise its
        // VID, PCP and SID values are copied into an SrpDomainDto.
        return (MapAecpStatusDto(response.AecpStatusCode), response.Domain is null ? null : new SrpDomainDto(response.Domain.Vid, response.Domain.Pcp, response.Domain.Sid)); 
    }

    public async Task TryToSelectDesiredClockSource(ulong entityId, ushort clockDomainIndex, ushort sourceClockIndex)
    {
        // No status or result is returned, so the caller cannot tell from this method whether the
        // source was actually selected.
        await SafeClientCall(() => _client.SelectClockSourceAsync(new SelectClockSourceRequest() { EntityId = entityId, ClockDomainIndex = clockDomainIndex, ClockSourceIndex = sourceClockIndex }).ResponseAsync);
    }


    /// <summary>
    /// Switches on the event type to decide what to return. ShutdownMsg raises a shutdown event
    /// directly and returns null. Online, updated and offline unpack the Any payload into their
    /// message type and return new args. An unknown type throws and lands in the catch below.
    /// </summary>
    protected override EntityDiscoveryEventReceivedEventArgs? GetEventArgs(EntityDiscoverEvent e, CancellationTokenSource? cts, object? usrContext)
    {
        EntityDiscoveryEventReceivedEventArgs eventArgs;
        try
        {
            switch (e.Type)
            {
                case BaseEvents.ShutdownMsg:
                    // Shutdown is raised here through OnEventReceived rather than returned, which
                    // is why this case returns null.
                    eventArgs = new EntityDiscoveryEventReceivedEventArgs(new ShutDownDto());
                    OnEventReceived(eventArgs);
                    return null;
                case BaseEvents.EntityOnline:
                    var eventOnline = e.Event.Unpack<EntityOnlineEvent>();
                    // The DTO is built positionally from the unpacked details. Nested collections
                    // go through the Build helpers and the enums through the Map helpers.
                    // Incompatibility reasons become strings via ToString, so they carry enum
                    // member names.
                    return new EntityDiscoveryEventReceivedEventArgs(
                        new EntityOnlineEventDto(eventOnline.EntityId, eventOnline.Details.Name, eventOnline.Details.Vendor, eventOnline.Details.Firmware, eventOnline.Details.ModelType,
                            BuildStreamsCollection(eventOnline.Details.AudioInputStreams), BuildStreamsCollection(eventOnline.Details.AudioOutputStreams), BuildClockDomainsCollection(eventOnline.Details.ClockDomains),
                            BuildStreamsCollection(eventOnline.Details.ClockInputStreams), BuildStreamsCollection(eventOnline.Details.ClockOutputStreams), eventOnline.Details.DynamicInputMappingSupported,
                            eventOnline.Details.DynamicOutputMappingSupported, BuildAudioClusters(eventOnline.Details.InputAudioClusters), BuildAudioClusters(eventOnline.Details.OutputAudioClusters),
                            BuildAvbInterfaces(eventOnline.Details.AvbInterfaces), BuildConfigurations(eventOnline.Details.Configurations), BuildAudioUnits(eventOnline.Details.AudioUnits), MapMilanCompliance(eventOnline.Details.MilanCompliance),
                            eventOnline.Details.LockingControllerEntityId, eventOnline.Details.IsIdentifying, eventOnline.Details.IsVirtual, eventOnline.Details.FirmwareUpgradeMaxLength, eventOnline.Details.EntityModelId,
                            MapUnsolicitedRegistrationState(eventOnline.Details.UnsolicitedRegisterState), BuildClockDomainState(eventOnline.Details.ClockDomainState), BuildDeviceSystemId(eventOnline.Details.SystemId), eventOnline.Details.SupportedMilanVersion, eventOnline.Details.AdvertisedMilanVersion,
                            eventOnline.Details.IncompatibilityReasons.Select(r => r.ToString()).ToList()));
                case BaseEvents.EntityUpdated:
                    var eventUpdated = e.Event.Unpack<EntityUpdatedEvent>();
                    // Follows the same order as the online case but passes no IsVirtual value. The
                    // argument list is therefore one shorter, and the two must be changed
                    // separately.
                    return new EntityDiscoveryEventReceivedEventArgs(new EntityUpdatedEventDto(eventUpdated.EntityId, eventUpdated.Details.Name, eventUpdated.Details.Vendor, eventUpdated.Details.Firmware, eventUpdated.Details.ModelType,
                            BuildStreamsCollection(eventUpdated.Details.AudioInputStreams), BuildStreamsCollection(eventUpdated.Details.AudioOutputStreams), BuildClockDomainsCollection(eventUpdated.Details.ClockDomains),
                            BuildStreamsCollection(eventUpdated.Details.ClockInputStreams), BuildStreamsCollection(eventUpdated.Details.ClockOutputStreams), eventUpdated.Details.DynamicInputMappingSupported,
                            eventUpdated.Details.DynamicOutputMappingSupported, BuildAudioClusters(eventUpdated.Details.InputAudioClusters), BuildAudioClusters(eventUpdated.Details.OutputAudioClusters),
                            BuildAvbInterfaces(eventUpdated.Details.AvbInterfaces), BuildConfigurations(eventUpdated.Details.Configurations), BuildAudioUnits(eventUpdated.Details.AudioUnits), MapMilanCompliance(eventUpdated.Details.MilanCompliance),
                            eventUpdated.Details.LockingControllerEntityId, eventUpdated.Details.IsIdentifying, eventUpdated.Details.FirmwareUpgradeMaxLength, eventUpdated.Details.EntityModelId,
                            MapUnsolicitedRegistrationState(eventUpdated.Details.UnsolicitedRegisterState), BuildClockDomainState(eventUpdated.Details.ClockDomainState), BuildDeviceSystemId(eventUpdated.Details.SystemId), eventUpdated.Details.SupportedMilanVersion, eventUpdated.Details.AdvertisedMilanVersion,
                            eventUpdated.Details.IncompatibilityReasons.Select(r => r.ToString()).ToList()));
                case BaseEvents.EntityOffline:
                    // Only the entity id is taken from the unpacked offline message.
                    return new EntityDiscoveryEventReceivedEventArgs(new EntityOfflineEventDto(e.Event.Unpack<EntityOfflineEvent>().EntityId)); ;
                default:
                    // Unrecognized event types are turned into an exception on purpose so they
                    // take the same shutdown path as a failed unpack.
                    throw new ArgumentOutOfRangeException();
            }
        }
        catch (Exception ex)
        {
            // Any exception, including Any.Unpack failing on a mismatched payload, cancels the
            // token source, reports the error and raises a shutdown event. The null-forgiving
            // operator assumes a token source was always supplied.
            cts!.Cancel();
            OnServiceError(ex);
            eventArgs = new EntityDiscoveryEventReceivedEventArgs(new ShutDownDto());
            OnEventReceived(eventArgs);
            return null;
        }
    }

    private static DeviceSystemIdDto BuildDeviceSystemId(DeviceSystemID systemId)
    {
        // Absent optional fields are replaced by fixed values: an id of 0 when HasId is false and
        // an empty name when HasName is false. Example: a message with only IsSupported set yields
        // (IsSupported, 0, "").
        return new DeviceSystemIdDto(systemId.IsSupported, systemId.HasId ? systemId.Id : 0, systemId.HasName ? systemId.Name : string.Empty);
    }
}
