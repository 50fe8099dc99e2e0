/*
 * Turns Controller service messages into the application's DTOs through two extension methods that
 * keep no state. ToDto reads a discovery event's Type, unpacks its Any payload into the matching
 * message, and copies the entity details field by field. Nested collections, enums and optional
 * parts go to GrpcControllerAdapter's internal mapping helpers. ForApplication copies one entity
 * of a saved network state into a PreloadEntityDto, turning repeated fields into sets and maps
 * into immutable dictionaries.
 */
using System.Collections.Immutable;
using Communication.Dto.Controller;
using Communication.Interfaces.Controller;
using ElleLio.GRPC;

namespace GrpcAdapters.Converters;

/// <summary>
/// Turns the Controller service's messages into the DTOs of the application.
/// </summary>
public static class ControllerConverters
{
    /// <summary>
    /// One discovery event into its event args: online and updated entities with their details,
    /// offline entities by id.
    /// </summary>
    public static EntityDiscoveryEventReceivedEventArgs ToDto(this EntityDiscoverEvent discoverEvent)
    {
        // Type alone decides which message Event is unpacked into. If the packed message is of
        // another kind, Any.Unpack throws InvalidProtocolBufferException, so a mismatched event
        // fails instead of yielding a half-filled DTO.
        switch (discoverEvent.Type)
        {
            case EntityDiscoverEventType.EntityOnline:
                // Details is read once and reused. If a helper such as ToMilanCompliance or
                // ToUnsolicitedRegistrationStateDto gets a value it does not list, it throws
                // ArgumentOutOfRangeException and the whole event fails to convert. A missing
                // clock domain state becomes null, and a missing system id becomes an unsupported
                // one.
                var online = discoverEvent.Event.Unpack<EntityOnlineEvent>();
                var onlineDetails = online.Details;
                // IncompabilityReasons receives each reason's ToString text in a new list, keeping
                // the message's order and any duplicates.
                return new EntityDiscoveryEventReceivedEventArgs(new EntityOnlineEventDto
                {
                    Id = online.EntityId,
                    Name = onlineDetails.Name,
                    Vendor = onlineDetails.Vendor,
                    Firmware = onlineDetails.Firmware,
                    ModelType = onlineDetails.ModelType,
                    InputAudioStreams = GrpcControllerAdapter.ToAvbStreamDtos(onlineDetails.AudioInputStreams),
                    OutputAudioStreams = GrpcControllerAdapter.ToAvbStreamDtos(onlineDetails.AudioOutputStreams),
                    ClockDomains = GrpcControllerAdapter.ToClockDomainDtos(onlineDetails.ClockDomains),
                    InputClockStreams = GrpcControllerAdapter.ToAvbStreamDtos(onlineDetails.ClockInputStreams),
                    OutputClockStreams = GrpcControllerAdapter.ToAvbStreamDtos(onlineDetails.ClockOutputStreams),
                    DynamicInputMappingSupported = onlineDetails.DynamicInputMappingSupported,
                    DynamicOutputMappingSupported = onlineDetails.DynamicOutputMappingSupported,
                    InputClusters = GrpcControllerAdapter.ToAudioClusterDtos(onlineDetails.InputAudioClusters),
                    OutputClusters = GrpcControllerAdapter.ToAudioClusterDtos(onlineDetails.OutputAudioClusters),
                    AvbInterfaces = GrpcControllerAdapter.ToAvbInterfaceDtos(onlineDetails.AvbInterfaces),
                    Configurations = GrpcControllerAdapter.ToConfigurationDtos(onlineDetails.Configurations),
                    AudioUnits = GrpcControllerAdapter.ToAudioUnitDtos(onlineDetails.AudioUnits),
                    Milan = GrpcControllerAdapter.ToMilanCompliance(onlineDetails.MilanCompliance),
                    LockingControllerEntityId = onlineDetails.LockingControllerEntityId,
                    IsIdentifying = onlineDetails.IsIdentifying,
                    IsVirtual = onlineDetails.IsVirtual,
                    FirmwareUpgradeMaxLength = onlineDetails.FirmwareUpgradeMaxLength,
                    EntityModelId = onlineDetails.EntityModelId,
                    UnsolicitedRegistrationState = GrpcControllerAdapter.ToUnsolicitedRegistrationStateDto(onlineDetails.UnsolicitedRegisterState),
                    ClockDomainState = GrpcControllerAdapter.ToClockDomainStateDto(onlineDetails.ClockDomainState),
                    SystemId = GrpcControllerAdapter.ToDeviceSystemIdDto(onlineDetails.SystemId),
                    SupportedMilanVersion = onlineDetails.SupportedMilanVersion,
                    AdvertisedMilanVersion = onlineDetails.AdvertisedMilanVersion,
                    IncompabilityReasons = onlineDetails.IncompatibilityReasons.Select(reason => reason.ToString()).ToList()
                });
            // Built the same way as the online case, but from an EntityUpdatedEvent into
            // EntityUpdatedEventDto, so a receiver tells an update from an arrival by the DTO
            // type.
            case EntityDiscoverEventType.EntityUpdated:
                var updated = discoverEvent.Event.Unpack<EntityUpdatedEvent>();
                var updatedDetails = updated.Details;
                return new EntityDiscoveryEventReceivedEventArgs(new EntityUpdatedEventDto
                {
                    Id = updated.EntityId,
                    Name = updatedDetails.Name,
                    Vendor = updatedDetails.Vendor,
                    Firmware = updatedDetails.Firmware,
                    ModelType = updatedDetails.ModelType,
                    InputAudioStreams = GrpcControllerAdapter.ToAvbStreamDtos(updatedDetails.AudioInputStreams),
                    OutputAudioStreams = GrpcControllerAdapter.ToAvbStreamDtos(updatedDetails.AudioOutputStreams),
                    ClockDomains = GrpcControllerAdapter.ToClockDomainDtos(updatedDetails.ClockDomains),
                    InputClockStreams = GrpcControllerAdapter.ToAvbStreamDtos(updatedDetails.ClockInputStreams),
                    OutputClockStreams = GrpcControllerAdapter.ToAvbStreamDtos(updatedDetails.ClockOutputStreams),
                    DynamicInputMappingSupported = updatedDetails.DynamicInputMappingSupported,
                    DynamicOutputMappingSupported = updatedDetails.DynamicOutputMappingSupported,
                    InputClusters = GrpcControllerAdapter.ToAudioClusterDtos(updatedDetails.InputAudioClusters),
                    OutputClusters = GrpcControllerAdapter.ToAudioClusterDtos(updatedDetails.OutputAudioClusters),
                    AvbInterfaces = GrpcControllerAdapter.ToAvbInterfaceDtos(updatedDetails.AvbInterfaces),
                    Configurations = GrpcControllerAdapter.ToConfigurationDtos(updatedDetails.Configurations),
                    AudioUnits = GrpcControllerAdapter.ToAudioUnitDtos(updatedDetails.AudioUnits),
                    Milan = GrpcControllerAdapter.ToMilanCompliance(updatedDetails.MilanCompliance),
                    LockingControllerEntityId = updatedDetails.LockingControllerEntityId,
                    IsIdentifying = updatedDetails.IsIdentifying,
                    FirmwareUpgradeMaxLength = updatedDetails.FirmwareUpgradeMaxLength,
                    EntityModelId = updatedDetails.EntityModelId,
                    UnsolicitedRegistrationState = GrpcControllerAdapter.ToUnsolicitedRegistrationStateDto(updatedDetails.UnsolicitedRegisterState),
                    ClockDomainState = GrpcControllerAdapter.ToClockDomainStateDto(updatedDetails.ClockDomainState),
                    SystemId = GrpcControllerAdapter.ToDeviceSystemIdDto(updatedDetails.SystemId),
                    SupportedMilanVersion = updatedDetails.SupportedMilanVersion,
                    AdvertisedMilanVersion = updatedDetails.AdvertisedMilanVersion,
                    IncompabilityReasons = updatedDetails.IncompatibilityReasons.Select(reason => reason.ToString()).ToList()
                });
            case EntityDiscoverEventType.EntityOffline:
                // Only the entity id is read from an offline event; no details are mapped.
                return new EntityDiscoveryEventReceivedEventArgs(new EntityOfflineEventDto(discoverEvent.Event.Unpack<EntityOfflineEvent>().EntityId));
            default:
                // Any Type not listed above throws with the offending value attached, instead of
                // producing event args that carry no event.
                throw new ArgumentOutOfRangeException(nameof(discoverEvent), discoverEvent.Type, null);
        }
    }

    /// <summary>
    /// One entity of a saved network state into the DTO that the load preview shows.
    /// </summary>
    public static PreloadEntityDto ForApplication(this DumpNetworkEntity entity)
    {
        // Every collection is copied into a new set or dictionary, so the preview shares no
        // collection with the message. Sets drop repeats: cluster indexes [1, 1, 3] become {1, 3},
        // and bound talkers and redundant indexes collapse the same way. ToImmutableDictionary
        // throws ArgumentException on a repeated key, and keys are taken exactly as the message
        // holds them. Each stream info and bound connection becomes a fresh DTO holding only the
        // listed fields.
        return new PreloadEntityDto(
            entity.EntityId,
            entity.Name,
            entity.Vendor,
            entity.ModelType,
            entity.MacAddress,
            entity.IsMilanCompilant,
            entity.IsRedundant,
            entity.BoundTalkers.ToHashSet(),
            entity.EntityModelId,
            entity.AudioUnitSamplingRate,
            entity.ConfigurationIndex,
            entity.InputAudioClustersIndexes.ToImmutableHashSet(),
            entity.OutputAudioClustersIndexes.ToImmutableHashSet(),
            entity.StreamInputInfos.ToImmutableDictionary(pair => pair.Key, pair => new PreloadInputStreamInfoDto
            {
                CurrentFormat = pair.Value.CurrentFormat,
                AvbInterfaceIndex = pair.Value.AvbInterfaceIndex,
                RedundantIndexes = pair.Value.RedundantIndexes.ToHashSet()
            }),
            entity.StreamOutputInfos.ToImmutableDictionary(pair => pair.Key, pair => new PreloadOutputStreamInfoDto
            {
                CurrentFormat = pair.Value.CurrentFormat,
                AvbInterfaceIndex = pair.Value.AvbInterfaceIndex,
                RedundantIndexes = pair.Value.RedundantIndexes.ToHashSet()
            }),
            entity.BoundConnections.ToImmutableDictionary(pair => pair.Key, pair => new PreloadConnectionDto
            {
                talkerEntityId = pair.Value.TalkerEntityId,
                talkerStreamIndex = pair.Value.TalkerStreamIndex
            }));
    }
}
