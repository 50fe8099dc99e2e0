/*
 * Carries one snapshot of an entity's identity, streams, clusters, interfaces, configurations,
 * audio units and Milan state, built once through init-only setters and not changed afterwards.
 * Members marked required must be set in the object initializer, while the others default to zero,
 * false or null.
 */
using System.Collections.Immutable;

namespace Communication.Dto.Controller;

/// <summary>
/// Called when an entity gets visible on a network.
/// </summary>
public record EntityOnlineEventDto
{
    public ulong Id { get; init; }
    public string? Name { get; init; }
    public string? Vendor { get; init; }
    public string? Firmware { get; init; }
    public string? ModelType { get; init; }
    /// <summary>
    /// The compiler rejects construction without this and the other required collections, though
    /// they may be empty.
    /// </summary>
    public required ICollection<AvbStreamDto> InputAudioStreams { get; init; }
    public required ICollection<AvbStreamDto> OutputAudioStreams { get; init; }
    public required ICollection<ClockDomainDto> ClockDomains { get; init; }
    public required ICollection<AvbStreamDto> InputClockStreams { get; init; }
    public required ICollection<AvbStreamDto> OutputClockStreams { get; init; }
    public required bool DynamicInputMappingSupported { get; init; }
    public required bool DynamicOutputMappingSupported { get; init; }
    /// <summary>
    /// The immutable dictionaries do not let receivers add or remove entries; these two are keyed
    /// by uint, the three below by ushort.
    /// </summary>
    public required ImmutableDictionary<uint, AudioClusterDto> InputClusters { get; init; }
    public required ImmutableDictionary<uint, AudioClusterDto> OutputClusters { get; init; }
    public required ImmutableDictionary<ushort, AvbInterfaceDto> AvbInterfaces { get; init; }
    public required ImmutableDictionary<ushort, ConfigurationDto> Configurations { get; init; }
    public required ImmutableDictionary<ushort, AudioUnitDto> AudioUnits { get; init; }
    public required MilanCompliance Milan { get; init; }
    public ulong LockingControllerEntityId { get; init; }
    public bool IsIdentifying { get; init; }
    public bool IsVirtual { get; init; }
    public ulong FirmwareUpgradeMaxLength { get; init; }
    public ulong EntityModelId { get; init; }
    /// <summary>
    /// These nullable state objects stay null when the sender leaves them unset, so readers must
    /// check before use.
    /// </summary>
    public UnsolicitedRegistrationStateDto? UnsolicitedRegistrationState { get; init; }
    public ClockDomainStateDto? ClockDomainState { get; init; }
    public DeviceSystemIdDto? SystemId { get; init; }
    public string? SupportedMilanVersion { get; init; }
    public string? AdvertisedMilanVersion { get; init; }
    /// <summary>
    /// Unlike the dictionaries, this list is mutable and may be null.
    /// </summary>
    public List<string>? IncompabilityReasons { get; init; }
}
