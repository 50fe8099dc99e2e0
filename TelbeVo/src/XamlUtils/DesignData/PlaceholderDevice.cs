/// @file PlaceholderDevice.cs
/// @brief Contains code for a simple device for use as a Dependency Property placeholder.

using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using Model;
using Model.Controller;

namespace TelbeVo.XamlUtils.DesignData;

internal partial class PlaceholderDevice : IDevice
{
    /// <summary>
    /// Each init-only property writes a readonly backing field declared further down, so values can
    /// only be set in an object initializer; any property left out keeps that field's initializer
    /// value.
    /// </summary>
    public string DeviceName
    {
        get => this.deviceName;
        init => this.deviceName = value;
    }
    public string DeviceFriendlyName { get => this.friendlyName; init => this.friendlyName = value; }
    public string FirmwareVersion { get => this.firmwareVersion; init => this.firmwareVersion = value; }
    public EntityId EntityId { get => this.entityId; init => this.entityId = value; }
    /// <summary>
    /// ProductVersion has no backing field or init accessor, so it is always the empty string and
    /// cannot be set from an initializer.
    /// </summary>
    public string ProductVersion => string.Empty;
    public string ModelName { get => this.modelName; init => this.modelName = value; }

    public MilanCompliance MilanCompliance { get => this.milanCompliance; init => this.milanCompliance = value; }

    /// <summary>
    /// The getters are nullable but the backing fields start as new Version(), so they read as
    /// version 0.0 unless an initializer assigns something else.
    /// </summary>
    public Version? MinimumControlProtocolVersion { get => this.minimumControlProtocolVersion; init => this.minimumControlProtocolVersion = value; }
    public Version? MinimumRegistrationProtocolVersion { get => this.minimumRegistrationProtocolVersion; init => this.minimumRegistrationProtocolVersion = value; }

    public bool AvdeccControlLinkUp { get => this.avdeccControlLinkUp; init => this.avdeccControlLinkUp = value; }

    public bool DevicePropertiesReceived { get => this.devicePropertiesReceived; init => this.devicePropertiesReceived = value; }
    public bool IsRedundantDisplayName { get => this.isRedundantDisplayName; init => this.isRedundantDisplayName = value; }

    /// <summary>
    /// IsSubscribed starts false while IsSubscribable starts true, so by default the device can be
    /// subscribed to but is not yet subscribed.
    /// </summary>
    public bool IsSubscribed { get => this.isSubscribed; init => this.isSubscribed = value; }
    public bool IsSubscribable { get => this.isSubscribable; init => this.isSubscribable = value; }

    public bool IsAdvertised { get => this.isAdvertised; init => this.isAdvertised = value; }
    /// <summary>
    /// Every HasFetched flag is the constant true, so consumers treat each collection below as
    /// fully loaded even when it is empty.
    /// </summary>
    public bool HasFetchedInputAudioClusters => true;
    public bool HasFetchedOutputAudioClusters => true;
    public bool HasFetchedAvbInputStreams => true;
    public bool HasFetchedAvbOutputStreams => true;
    public bool HasFetchedClockDomains => true;
    public bool HasFetchedInputClockStreams => true;
    public bool HasFetchedOutputClockStreams => true;
    public bool HasFetchedAvbInterfaces => true;
    public bool HasFetchedConfigurations => true;
    public bool HasFetchedAudioUnits => true;
    public bool HasFetchedControl => true;

    /// <summary>
    /// Each collection defaults to an empty instance rather than null, so callers can enumerate or
    /// look up keys without null checks unless an initializer passes null.
    /// </summary>
    public IReadOnlyDictionary<uint, IAudioInputCluster> InputAudioClusters { get => this.inputAudioClusters; init => this.inputAudioClusters = value; }
    public IReadOnlyDictionary<uint, IAudioOutputCluster> OutputAudioClusters { get => this.outputAudioClusters; init => this.outputAudioClusters = value; }
    public IReadOnlyCollection<IAvbInputStream> InputAudioStreams { get => this.inputAudioStreams; init => this.inputAudioStreams = value; }
    public IReadOnlyCollection<IAvbOutputStream> OutputAudioStreams { get => this.outputAudioStreams; init => this.outputAudioStreams = value; }
    public IReadOnlyCollection<IClockDomain> ClockDomains { get => this.clockDomains; init => this.clockDomains = value; }
    public IReadOnlyCollection<IAvbInputStream> InputClockStreams { get => this.inputClockStreams; init => this.inputClockStreams = value; }
    public IReadOnlyCollection<IAvbOutputStream> OutputClockStreams { get => this.outputClockStreams; init => this.outputClockStreams = value; }
    public ImmutableDictionary<ushort, IAvbInterface> AvbInterfaces { get => this.avbInterfaces; init => this.avbInterfaces = value; }
    public ImmutableDictionary<ushort, IConfiguration> Configurations { get => this.configurations; init => this.configurations = value; }
    public ImmutableDictionary<ushort, IAudioUnit> AudioUnits { get => this.audioUnits; init => this.audioUnits = value; }
    /// <summary>
    /// IsCurrentlyControlled and IsNotControlled are separate fields that both default to false;
    /// setting one in an initializer does not change the other.
    /// </summary>
    public EntityId? ControllingControllerEntityId { get => this.controllingControllerEntityId; init => this.controllingControllerEntityId = value; }
    public bool IsCurrentlyControlled { get => this.isCurrentlyControlled; init => this.isCurrentlyControlled = value; }
    public bool IsNotControlled { get => this.isNotControlled; init => this.isNotControlled = value; }

    /// <summary>
    /// Both gPTP values default to zero when no initializer value is given.
    /// </summary>
    public ulong GptpGrandMasterId { get => this.gptpGrandMasterId; init => this.gptpGrandMasterId = value; }
    public ulong GptpDomainNumber { get => this.gptpDomainNumber; init => this.gptpDomainNumber = value; }

    public UnsolicitedRegistrationState UnsolRegistrationState { get => this.unsolRegistrationState; init => this.unsolRegistrationState = value; }

    public bool VerifiedMediaClockedInputStreams { get => this.verifiedMediaClockedInputStreams; init => this.verifiedMediaClockedInputStreams = value; }

    public ClockDomainState ClockDomainState { get => this.clockDomainState; init => this.clockDomainState = value; }
    /// <summary>
    /// The default active clock domain comes from
    /// PlaceholderClockDomain.MakePlaceholderClockDomain(), called by the field initializer each
    /// time a PlaceholderDevice is constructed.
    /// </summary>
    public IClockDomain ActiveClockDomain { get => this.activeClockDomain; init => this.activeClockDomain = value; }
    /// <summary>
    /// UniqueKey is built anew on each read from EntityId and EntityModelId rather than being
    /// stored.
    /// </summary>
    public DeviceUniqueKey UniqueKey => new(this.EntityId, this.EntityModelId);
    /// <summary>
    /// The same List instance is returned on every read, so callers that add or remove names change
    /// this device's list.
    /// </summary>
    public List<string> IconFilenames { get => this.iconFilenames; init => this.iconFilenames = value; }

    public event EventHandler<DeviceUpdatedEventArgs>? DeviceUpdated;

    public void SetLockedState(bool isLocked)
    {
    }

    /// <summary>
    /// The identity argument is ignored; every call returns a default system id with an empty
    /// string and false.
    /// </summary>
    public DeviceSystemInfo GetSystemInfoForSystemIdentity(SystemIdentityType identity)
    {
        return new DeviceSystemInfo(SystemId.DeviceSystemId.DefaultId, string.Empty, false);
    }

    /// <summary>
    /// The method has no await, so it completes synchronously; GetValueOrDefault yields null for an
    /// unknown index, e.g. with the default empty Configurations, index 0 returns null.
    /// </summary>
    public async ValueTask<IConfiguration?> GetConfiguration(ushort configurationIndex)
    {
        return this.configurations.GetValueOrDefault(configurationIndex);
    }

    public IAvbOutputStream? GetAvbOutputStream(uint streamIndex)
    {
        // The clock-stream lookup is evaluated first, because it is the fallback argument, and is
        // then used only if no audio stream matches; e.g. index 2 present in both lists returns
        // the audio stream, present only among clock streams returns the clock stream, and absent
        // from both returns null.
        return this.OutputAudioStreams.FirstOrDefault(x => x.Index == streamIndex, this.OutputClockStreams.FirstOrDefault(x => x.Index == streamIndex, null));
    }

    public IAvbInputStream? GetAvbInputStream(uint streamIndex)
    {
        // Mirrors GetAvbOutputStream for inputs: audio streams take precedence over clock streams
        // with the same index, and null is returned when neither list matches.
        return this.InputAudioStreams.FirstOrDefault(x => x.Index == streamIndex, this.InputClockStreams.FirstOrDefault(x => x.Index == streamIndex, null));
    }

    /// <summary>
    /// The field initializers below are the defaults every PlaceholderDevice starts with; init
    /// accessors overwrite them during object initialization.
    /// </summary>
    private readonly string firmwareVersion = string.Empty;
    private readonly EntityId entityId;
    private readonly string deviceName = string.Empty;
    private readonly string modelName = string.Empty;
    private readonly string friendlyName = string.Empty;

    private readonly MilanCompliance milanCompliance = MilanCompliance.NonMilan;
    /// <summary>
    /// new Version() is 0.0, which is what the nullable Minimum…Version getters return by default.
    /// </summary>
    private readonly Version minimumControlProtocolVersion = new Version();
    private readonly Version minimumRegistrationProtocolVersion = new Version();

    /// <summary>
    /// These flags default to true, so an unconfigured placeholder reads as linked, with properties
    /// received and advertised.
    /// </summary>
    private readonly bool avdeccControlLinkUp = true;
    private readonly bool devicePropertiesReceived = true;
    private readonly bool isRedundantDisplayName = true;
    private readonly bool isSubscribed;
    private readonly bool isSubscribable = true;
    private readonly bool isAdvertised = true;

    private readonly IReadOnlyDictionary<uint, IAudioInputCluster> inputAudioClusters = new Dictionary<uint, IAudioInputCluster>();
    private readonly IReadOnlyDictionary<uint, IAudioOutputCluster> outputAudioClusters = new Dictionary<uint, IAudioOutputCluster>();
    private readonly IReadOnlyCollection<IAvbInputStream> inputAudioStreams = new List<IAvbInputStream>();
    private readonly IReadOnlyCollection<IAvbOutputStream> outputAudioStreams = new List<IAvbOutputStream>();
    private readonly IReadOnlyCollection<IClockDomain> clockDomains = new List<IClockDomain>();
    private readonly IReadOnlyCollection<IAvbInputStream> inputClockStreams = new List<IAvbInputStream>();
    private readonly IReadOnlyCollection<IAvbOutputStream> outputClockStreams = new List<IAvbOutputStream>();
    /// <summary>
    /// ImmutableDictionary&lt;TKey, TValue&gt;.Empty is a single shared empty instance, so default
    /// devices hold the same empty dictionaries.
    /// </summary>
    private readonly ImmutableDictionary<ushort, IAvbInterface> avbInterfaces = ImmutableDictionary<ushort, IAvbInterface>.Empty;
    private readonly ImmutableDictionary<ushort, IConfiguration> configurations = ImmutableDictionary<ushort, IConfiguration>.Empty;
    private readonly ImmutableDictionary<ushort, IAudioUnit> audioUnits = ImmutableDictionary<ushort, IAudioUnit>.Empty;
    private readonly EntityId? controllingControllerEntityId = null;
    private readonly bool isCurrentlyControlled = false;
    private readonly bool isNotControlled = false;

    private readonly ulong gptpGrandMasterId = 0;
    private readonly ulong gptpDomainNumber = 0;

    /// <summary>
    /// By default the device reads as not registered for unsolicited notifications and with its
    /// clock domain unlocked.
    /// </summary>
    private readonly UnsolicitedRegistrationState unsolRegistrationState = UnsolicitedRegistrationState.NotRegistered;

    private readonly bool verifiedMediaClockedInputStreams = false;

    private readonly ClockDomainState clockDomainState = ClockDomainState.Unlocked;
    private readonly IClockDomain activeClockDomain = PlaceholderClockDomain.MakePlaceholderClockDomain();
    /// <summary>
    /// Two default icon file names are supplied; the 96dpi and 192dpi suffixes indicate one image
    /// per display resolution.
    /// </summary>
    private readonly List<string> iconFilenames = ["FakeBMD-96dpi.png", "FakeBMD-192dpi.png"];
}
