/*
 * Carries one entity's preload data: its identity, vendor and model, MAC address as a ulong,
 * flags, bound talker ids, cluster indexes, and stream and connection details in dictionaries
 * keyed by uint.
 */
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Communication.Dto.Controller;

/// <summary>
/// Record equality compares the collection members by reference, so two instances whose sets and
/// dictionaries hold equal contents in separate objects are unequal.
/// </summary>
public record PreloadEntityDto(
    ulong Id,
    string Name,
    string Vendor,
    string Model,
    ulong MacAddress,
    bool IsMilanCompilant,
    bool IsRedundant,
    HashSet<ulong> BoundTalkersId,
    ulong EntityModelId,
    uint AudioUnitSamplingRate,
    uint ConfigurationIndex,
    ImmutableHashSet<uint> InputClusterIndexes,
    ImmutableHashSet<uint> OutputClusterIndexes,
    ImmutableDictionary<uint, PreloadInputStreamInfoDto> InputStreamInfos,
    ImmutableDictionary<uint, PreloadOutputStreamInfoDto> OutputStreamInfos,
    ImmutableDictionary<uint, PreloadConnectionDto> Connections);
