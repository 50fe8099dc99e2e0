/*
 * Builds the discovery data the controller adapter would report for a small entity, and the model
 * device made from it, so model tests need no real controller. Online takes an id and, optionally,
 * a name, virtual flag, sampling rate, stream counts and AVB interface; every stream offers the
 * two AAF formats declared above. Device wraps such data in a model Device, faking whichever of
 * its services are not given.
 */
using System.Collections.Immutable;
using Communication.Dto.Controller;
using Model;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.StreamInfo;

namespace Tests.Model;

/// <summary>
/// Discovery data of small entities, as the controller adapter reports them.
/// </summary>
public static class Entities
{
    /// <summary>AAF, 48 kHz, 32-bit integer samples, 8 channels.</summary>
    public const ulong Aaf48k8Ch = 0x0205_0220_0200_6000ul;

    /// <summary>AAF, 96 kHz, 32-bit integer samples, 8 channels.</summary>
    public const ulong Aaf96k8Ch = 0x0207_0220_0200_6000ul;

    /// <summary>
    /// Defaults give one input and one output stream on interface 0, no clock domains or clusters,
    /// and one audio unit with index 0 running at the given rate and supporting 48 and 96 kHz.
    /// </summary>
    public static EntityOnlineEventDto Online(ulong id, string name = "Device", bool isVirtual = false,
        uint samplingRate = 48000, int inputs = 1, int outputs = 1, uint avbInterface = 0) => new()
    {
        Id = id,
        Name = name,
        Vendor = "Vendor",
        Firmware = "1.0",
        ModelType = "Model",
        IsVirtual = isVirtual,
        InputAudioStreams = Streams(inputs, avbInterface),
        OutputAudioStreams = Streams(outputs, avbInterface),
        ClockDomains = new List<ClockDomainDto>(),
        InputClockStreams = new List<AvbStreamDto>(),
        OutputClockStreams = new List<AvbStreamDto>(),
        DynamicInputMappingSupported = false,
        DynamicOutputMappingSupported = false,
        InputClusters = ImmutableDictionary<uint, AudioClusterDto>.Empty,
        OutputClusters = ImmutableDictionary<uint, AudioClusterDto>.Empty,
        AvbInterfaces = ImmutableDictionary<ushort, AvbInterfaceDto>.Empty,
        Configurations = ImmutableDictionary<ushort, ConfigurationDto>.Empty,
        AudioUnits = ImmutableDictionary<ushort, AudioUnitDto>.Empty.Add(0,
            new AudioUnitDto(samplingRate, new List<uint> { 48000, 96000 }, false, false)),
        Milan = Communication.Dto.Controller.MilanCompliance.Certified,
        UnsolicitedRegistrationState = UnsolicitedRegistrationStateDto.Registered,
    };

    /// <summary>
    /// Stream indexes and names count from 0, so three streams are "Stream 0" to "Stream 2"; a
    /// count of 0 gives an empty list.
    /// </summary>
    private static List<AvbStreamDto> Streams(int count, uint avbInterface) => Enumerable.Range(0, count)
        .Select(index => new AvbStreamDto((uint)index, avbInterface, new List<uint>(), new List<ulong> { Aaf48k8Ch, Aaf96k8Ch },
            $"Stream {index}", false))
        .ToList();

    /// <summary>
    /// A device as the model builds it from discovery, with fake stream and cluster services.
    /// </summary>
    public static Device Device(EntityOnlineEventDto dto, IControllerService? controllerService = null) =>
        new(dto, controllerService ?? Fake<IControllerService>.Create().Object, Fake<IStreamInfoService>.Create().Object,
            Fake<IAudioClustersService>.Create().Object, Fake<IDynamicMappingsService>.Create().Object);
}
