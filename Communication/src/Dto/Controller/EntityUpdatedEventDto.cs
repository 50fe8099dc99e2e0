using System.Collections.Immutable;

namespace Communication.Dto.Controller;

/// <summary>
/// Snapshot of one entity's state after a change. It is a record, so equality compares every
/// property by value. The collection and dictionary properties are compared by reference, so two
/// snapshots with equal contents but different collection instances are not equal. Every property
/// is required, so each creator must set all of them, including the nullable ones, which may be set
/// to null.
/// </summary>
public record EntityUpdatedEventDto
{
    /// <summary>
    /// A globally unique identifier of the entity.
    /// </summary>
    public required ulong Id { get; init; }

    /// <summary>
    /// Non-null textual representation of the entity name.
    /// </summary>
    public required string Name { get; init; }
    
    /// <summary>
    /// Unique identifier of the vendor.
    /// </summary>
    public required string Vendor { get; init; }
    
    /// <summary>
    /// Unique identifier of the firmware.
    /// </summary>
    public required string Firmware { get; init; }
    
    /// <summary>
    /// Unique identifier of the model.
    /// </summary>
    public required string ModelType { get; init; }

    /// <summary>
    /// A collection of supported audio inputs.
    /// </summary>
    public required ICollection<AvbStreamDto> InputAudioStreams { get; init; }
    
    /// <summary>
    /// A collection of supported audio outputs.
    /// </summary>
    public required ICollection<AvbStreamDto> OutputAudioStreams { get; init; }

    /// <summary>
    /// A collection of supported clock domains.
    /// </summary>
    public required ICollection<ClockDomainDto> ClockDomains { get; init; }

    /// <summary>
    /// A collection of input clock streams.
    /// </summary>
    public required ICollection<AvbStreamDto> InputClockStreams { get; init; }
    
    /// <summary>
    /// A collection of output clock streams.
    /// </summary>
    public required ICollection<AvbStreamDto> OutputClockStreams { get; init; }
    
    /// <summary>
    /// Indicates whether the entity supports dynamic mapping of input streams.
    /// </summary>
    public required bool DynamicInputMappingSupported { get; init; }
    
    /// <summary>
    /// Indicates whether the entity supports dynamic mapping of output streams.
    /// </summary>
    public required bool DynamicOutputMappingSupported { get; init; }
    
    /// <summary>
    /// A collection of supported audio input clusters indexed by their indices.
    /// </summary>
    public required ImmutableDictionary<uint, AudioClusterDto> InputClusters { get; init; }
    
    /// <summary>
    /// A collection of supported audio output clusters indexed by their indices.
    /// </summary>
    public required ImmutableDictionary<uint, AudioClusterDto> OutputClusters { get; init; }
    
    /// <summary>
    /// A collection of AVB interfaces indexed by their sequential numbers.
    /// </summary>
    public required ImmutableDictionary<ushort, AvbInterfaceDto> AvbInterfaces { get; init; }
    
    /// <summary>
    /// A collection of configurations indexed by their numeric identifiers.
    /// </summary>
    public required ImmutableDictionary<ushort, ConfigurationDto> Configurations { get; init; }

    
    /// <summary>
    /// A collection of audio units indexed by their numeric identifiers.
    /// </summary>
    public required ImmutableDictionary<ushort, AudioUnitDto> AudioUnits { get; init; }
    

    /// <summary>
    /// Milan compliance state flags.
    /// </summary>
    public required MilanCompliance Milan { get; init; }

    /// <summary>
    /// A globally unique identifier of the locking controller.
    /// </summary>
    public required ulong LockingControllerEntityId { get; init; }
    
    /// <summary>
    /// Indicates whether the entity currently identifies itself.
    /// </summary>
    public required bool IsIdentifying { get; init; }
    
    /// <summary>
    /// The max time the firmware upgrade can be in progress.
    /// </summary>
    public required ulong FirmwareUpgradeMaxLength { get; init; }
    
    /// <summary>
    /// A globally unique identifier of the entity model.
    /// </summary>
    public required ulong EntityModelId { get; init; }

    
    /// <summary>
    /// The state of the Unsolicited Response Registration in the entity.
    /// </summary>
    public required UnsolicitedRegistrationStateDto UnsolicitedRegistrationState { get; init; }

    
    
    /// <summary>
    /// The clock domain state in the entity.
    /// </summary>
    public required ClockDomainStateDto? ClockDomainState { get; init; }

    
    /// <summary>
    /// System identifier of the device.
    /// </summary>
    public required DeviceSystemIdDto? SystemId { get; init; }
    
    /// <summary>
    /// Textual representation of the Milan version supported by the entity at the hardware level.
    /// </summary>
    public required string? SupportedMilanVersion { get; init; }
    
    /// <summary>
    /// Textual representation of the Milan version announced by the entity software.
    /// </summary>
    public required string? AdvertisedMilanVersion { get; init; }

    /// <summary>
    /// Holds the reasons the entity is reported as incompatible, presumably empty when there are
    /// none. It is a mutable List, unlike the immutable dictionaries above, so a holder of this
    /// record can still add or remove reasons after creation. Any code that shares one instance
    /// across events sees those changes too.
    /// </summary>
    public required List<string> IncompabilityReasons { get; init; }
}
