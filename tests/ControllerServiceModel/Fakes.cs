using ControllerService.Datastore.Model;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace Tests.ControllerServiceModel;

/// <summary>
/// Test doubles for the entity and cluster store that DrasaZa provides in the program.
/// </summary>
internal static class Formats
{
    // AAF: subtype 2 in the top byte, sampling-rate code in bits 48-55, channels in bits 22-31,
    // samples per frame in bits 12-21. Rate codes: 5 = 48 kHz, 7 = 96 kHz.
    public static ulong Aaf(uint rateCode, uint channels) =>
        (0x02UL << 56) | ((ulong)rateCode << 48) | ((ulong)channels << 22) | (6UL << 12);
}

/// <summary>
/// Formats returns the params array itself in the order given, and the format lookups that take the
/// first match depend on that order. RedundantStreamIndexes defaults to empty, so a stream has a
/// partner only when a test sets one.
/// </summary>
internal sealed class FakeStream(ushort index, params ulong[] formats) : IAvdeccStream
{
    /// <summary>
    /// Reset stream names are not taken from this value: stream 1 is expected as Stream 2, not s1.
    /// </summary>
    public string DefaultName => $"s{index}";
    public ushort Index => index;
    public ICollection<ushort> RedundantStreamIndexes { get; init; } = new List<ushort>();
    public ICollection<ulong> Formats => formats;
    public ushort AvbInterfaceIndex { get; init; }
    public bool SignalingSupported => false;
}

/// <summary>
/// The defaults describe a talker and listener with entity id 0x1000 and no streams, clusters or
/// clock domains; tests override only the init properties they need.
/// </summary>
internal sealed class FakeEntity : IAvdeccEntity
{
    public ulong EntityId { get; init; } = 0x1000;
    public ulong EntityModelId => 0x2000;
    public string EntityIdStr => EntityId.ToString("X16");
    public string Name { get; set; } = "dev";
    public string Vendor => "vendor";
    public string Firmware => "1.0";
    public string ModelType => "model";
    public string SupportedMilanVersion => "1.2";
    public string AdvertisedMilanVersion => "1.2";
    public MilanConformance Milan => MilanConformance.Supported;
    public bool IsTalker { get; init; } = true;
    public bool IsListener { get; init; } = true;
    public List<AudioClusterStatic> InputAudioClusters { get; init; } = new();
    public List<AudioClusterStatic> OutputAudioClusters { get; init; } = new();
    public ICollection<IAvdeccStream> InputStreams { get; init; } = new List<IAvdeccStream>();
    public ICollection<IAvdeccStream> OutputStreams { get; init; } = new List<IAvdeccStream>();
    /// <summary>
    /// Input mapping is always dynamic, while output mapping is an init switch so the reset tests
    /// can turn it off.
    /// </summary>
    public bool DynamicInputMappingSupported => true;
    public bool DynamicOutputMappingSupported { get; init; } = true;
    public bool HasRedundancyWarning { get; set; }
    public bool IsRedundant => false;
    /// <summary>
    /// DiscoveredInterfaces and CapabilityChangedEvents build a new list on every read, so anything
    /// added to them is lost.
    /// </summary>
    public ICollection<ushort> DiscoveredInterfaces => new List<ushort> { 0 };
    public ICollection<ClockDomain> ClockDomains { get; init; } = new List<ClockDomain>();
    public Dictionary<ushort, IAvbInterface> AvbInterfaces { get; init; } = new();
    public Dictionary<ushort, IConfiguration> Configurations { get; init; } = new();
    public Dictionary<ushort, IAudioUnit> AudioUnits { get; init; } = new();
    public ulong LockingControllerEntityId { get; set; }
    public bool IsIdentifying => false;
    public bool IsVirtual { get; init; }
    public bool IsAecpSupported => true;
    public UnsolicitedRegisterState UnsolicitedRegisterState => default;
    public FirmwareUpgradeMemoryObject FirmwareUpgrade => null!;
    /// <summary>
    /// A non-default system id, so a reset that returns DeviceSystemId.Default can be told apart
    /// from one that copies the entity's id.
    /// </summary>
    public IDeviceSystemId SystemId { get; init; } = new DeviceSystemId(true, 7, "sys");
    public ClockDomainState ClockDomainState { get; set; }
    public List<CapabilityChangedEvent> CapabilityChangedEvents => new();
    public DateTime TimeOfDiscovery => DateTime.MinValue;
    public ConnectedInterfaces ConnectedInterfaces { get; set; } = null!;
    public bool EnumerationInProgress => false;
    public string EntityModelChecksum => string.Empty;
}

/// <summary>
/// Only the MAC address varies; path, clock and grandmaster values are zero or empty.
/// </summary>
internal sealed class FakeAvbInterface(ulong mac) : IAvbInterface
{
    public ulong MacAddress => mac;
    public List<ulong> AsPath => new();
    public uint PropagationDeley => 0;
    public ulong ClockIdentity => 0;
    public ulong GPTPGrandLeader => 0;
    public bool IncorrectGPTPInformation => false;
}

/// <summary>
/// Clusters by global index as the store gives them: the cluster's own index is 100 + global.
/// </summary>
internal sealed class FakeClusterStore(int inputs, int outputs) : IAudioClusterDataStore
{
    /// <summary>
    /// The event accessors do nothing, so handlers attached by code under test are never stored or
    /// raised.
    /// </summary>
    public event EventHandler<AudioChannelNameChangedEvent>? InputAudioChannelNameChanged { add { } remove { } }
    public event EventHandler<AudioChannelNameChangedEvent>? OutputAudioChannelNameChanged { add { } remove { } }
    public IEnumerable<ulong> GetEntityIds() => Array.Empty<ulong>();
    public List<AudioClusterDynamic> GetInputAudioClusterNames(ulong entityId) => new();
    public List<AudioClusterDynamic> GetOutputAudioClusterNames(ulong entityId) => new();
    /// <summary>
    /// Indexes below the count give a cluster whose own index is 100 + global; for example, global
    /// 4 of five inputs gives 104. At or past the count, null comes back.
    /// </summary>
    public AudioClusterDynamic GetInputAudioClusterByGlobalIndex(ulong entityId, uint globalIndex) =>
        globalIndex < inputs ? new AudioClusterDynamic(globalIndex, (ushort)(100 + globalIndex), 0, "in") : null!;
    public AudioClusterDynamic GetOutputAudioClusterByGlobalIndex(ulong entityId, uint globalIndex) =>
        globalIndex < outputs ? new AudioClusterDynamic(globalIndex, (ushort)(100 + globalIndex), 0, "out") : null!;
}
