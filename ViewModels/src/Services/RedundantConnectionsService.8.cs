/*
 * Gives the redundant connections service a device object for a talker that is not on the network.
 * It always reports IsOffline as true and IsOnline as false, and its names, flags, versions and
 * status return fixed values. Queries for streams, clusters, clock domains, interfaces,
 * configurations and units are answered from read-only fields, so callers can inspect the talker's
 * layout the same way as a live device. Actions such as identify, reboot, acquire, release, lock
 * and refresh return NoOpTask results. Selection writes and two of the event subscriptions are
 * discarded.
 */
#nullable enable
namespace ViewModels.Services;

using System.Collections.Immutable;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using Communication;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Model;
using Model.Controller;
using Model.SystemId;
using NLog;
using ViewModels.Services.Interfaces;

/// <summary>
/// Handles managing all the stream connections and data.
/// This service gets a list of every stream at startup and anytime a device or stream is added/removed.
/// Then adds, replaces, and removes the altered streams based on the profiles used by the other systems found.
/// </summary>
public partial class RedundantConnectionsService : IRedundantConnectionsService, IRedundantConnectionsServiceTestHelper
{
    /// <summary>
    /// Private and nested, so only code of the enclosing service can create it; code that holds it
    /// through IDevice can tell it apart by IsOffline.
    /// </summary>
    private sealed class OfflineTalkerDevice : IDevice
    {
        /// <summary>
        /// Returned unchanged by IconName.
        /// </summary>
        private readonly string iconName;
        /// <summary>
        /// Combined with the empty EntityModelId to build UniqueKey, so this value alone varies
        /// between keys.
        /// </summary>
        private readonly EntityId entityId;
        private readonly bool supportsAutomaticWarmRedundantSwitching;
        /// <summary>
        /// Keyed by uint and returned by AudioInputClusters as the same reference.
        /// </summary>
        private readonly IReadOnlyDictionary<uint, IAudioInputCluster> audioInputClusters;
        private readonly IReadOnlyDictionary<uint, IAudioOutputCluster> audioOutputClusters;
        /// <summary>
        /// Returned by InputStreams and kept apart from inputAudioStreams; the two may hold
        /// different streams.
        /// </summary>
        private readonly IReadOnlyCollection<IAvbInputStream> inputStreams;
        private readonly IReadOnlyCollection<IAvbOutputStream> outputStreams;
        /// <summary>
        /// CurrentClockDomain takes the first element, so reading that property throws
        /// InvalidOperationException when this collection is empty.
        /// </summary>
        private readonly IReadOnlyCollection<IClockDomain> clockDomains;
        private readonly IReadOnlyCollection<IAvbInputStream> inputAudioStreams;
        /// <summary>
        /// GetOutputStream searches only this collection, matching on Index. For example, with
        /// streams of Index 0 and 1 here, GetOutputStream(1) returns the second stream and
        /// GetOutputStream(5) returns null. A stream present only in outputStreams is never found
        /// by that lookup.
        /// </summary>
        private readonly IReadOnlyCollection<IAvbOutputStream> outputAudioStreams;
        /// <summary>
        /// Immutable, and exposed through the IReadOnlyDictionary property, so callers cannot
        /// change the map through AvbInterfaces.
        /// </summary>
        private readonly ImmutableDictionary<ushort, IAvbInterface> avbInterfaces;
        private readonly ImmutableDictionary<ushort, IConfiguration> configurations;
        private readonly ImmutableDictionary<ushort, IAudioUnit> units;

        /// <inheritdoc />
        public string EntityModelId => string.Empty;

        /// <inheritdoc />
        public event EventHandler<DeviceUpdatedEventArgs>? DeviceUpdated;

        /// <inheritdoc />
        public event EventHandler<DeviceUpdatedEventArgs>? AsyncDeviceUpdated;

        /// <inheritdoc />
        public event EventHandler<DeviceUpdatedEventArgs>? ConnectionStateUpdated
        {
            // Empty accessors discard subscriptions, so a handler added here is never stored or
            // called.
            add { }
            // Removing is also a no-op, which keeps add and remove symmetric for callers that
            // detach handlers.
            remove { }
        }

        /// <inheritdoc />
        public event EventHandler<DeviceUpdatedEventArgs>? ClockStateUpdated
        {
            // As with ConnectionStateUpdated, handlers attached for clock state changes are
            // dropped at once.
            add { }
            remove { }
        }

        /// <inheritdoc />
        public bool IsCurrentlySelected
        {
            // Reads always return false, so the device never shows as selected.
            get => false;
            // Assignments are ignored: setting true and then reading still returns false.
            set { }
        }

        /// <inheritdoc />
        public DeviceUniqueKey UniqueKey => new(this.EntityId, this.EntityModelId);

        /// <inheritdoc />
        public string IconName => this.iconName;

        /// <inheritdoc />
        public void RefreshFromSource()
        {
        }

        /// <inheritdoc />
        public Task ForceControllerStateValueRefresh() => NoOpTask();

        /// <inheritdoc />
        public Task RefreshJapan() => NoOpTask();

        /// <inheritdoc />
        public Task RefreshChina() => NoOpTask();

        /// <inheritdoc />
        public Task IdentifyAsync() => NoOpTask();

        /// <inheritdoc />
        public Task RebootAsync() => NoOpTask();

        /// <inheritdoc />
        public Task AcquireAsync() => NoOpTask();

        /// <inheritdoc />
        public Task ReleaseAsync() => NoOpTask();

        /// <inheritdoc />
        public Task LockAsync() => NoOpTask();

        /// <inheritdoc />
        public DeviceSystemInfo GetSystemInfo() => new(DeviceSystemId.DefaultId, string.Empty, false);

        /// <inheritdoc />
        public string Status => string.Empty;

        /// <inheritdoc />
        public MilanCompliance MilanCompliance => MilanCompliance.MilanV12;

        /// <inheritdoc />
        public string EntityName => string.Empty;

        /// <inheritdoc />
        public EntityId EntityId => this.entityId;

        /// <inheritdoc />
        public bool SupportsAutomaticWarmRedundantSwitching => this.supportsAutomaticWarmRedundantSwitching;

        /// <inheritdoc />
        public bool IsDeviceConfigMemo => false;

        /// <inheritdoc />
        public bool IsOffline => true;

        /// <inheritdoc />
        public bool IsOnline => false;

        /// <inheritdoc />
        public bool IsAcquired => false;

        /// <inheritdoc />
        public bool IsLocked => false;

        /// <inheritdoc />
        public bool IsIdentifying => false;

        /// <inheritdoc />
        public bool SupportsIdentify => false;

        /// <inheritdoc />
        public bool IsRedundant => false;

        /// <inheritdoc />
        public Version FirmwareVersion => new();

        /// <inheritdoc />
        public Version HardwareVersion => new();

        /// <inheritdoc />
        public List<string> GetErrors() => new();

        /// <inheritdoc />
        public IReadOnlyCollection<IAvbInputStream> InputStreams => this.inputStreams;

        /// <inheritdoc />
        public IReadOnlyCollection<IAvbOutputStream> OutputStreams => this.outputStreams;

        /// <inheritdoc />
        public IReadOnlyCollection<IAvbInputStream> InputAudioStreams => this.inputAudioStreams;

        /// <inheritdoc />
        public IReadOnlyCollection<IAvbOutputStream> OutputAudioStreams => this.outputAudioStreams;

        /// <inheritdoc />
        public IReadOnlyDictionary<uint, IAudioOutputCluster> AudioOutputClusters => this.audioOutputClusters;

        /// <inheritdoc />
        public IReadOnlyDictionary<uint, IAudioInputCluster> AudioInputClusters => this.audioInputClusters;

        /// <inheritdoc />
        public IReadOnlyCollection<IClockDomain> ClockDomains => this.clockDomains;

        /// <inheritdoc />
        public IClockDomain CurrentClockDomain => this.ClockDomains.First();

        /// <inheritdoc />
        public ClockDomainState ClockDomainState => default;

        /// <inheritdoc />
        public IAvbOutputStream? GetOutputStream(uint streamIndex) => this.OutputAudioStreams.FirstOrDefault(stream => stream.Index == streamIndex);

        /// <inheritdoc />
        public IAvbInputStream? GetInputStream(uint streamIndex)
        {
            // Unlike GetOutputStream, this does not look up input streams by index; it hands
            // control to ThrowForUnavailableMethod first.
            ThrowForUnavailableMethod();
            // Reached only if ThrowForUnavailableMethod returns normally; callers then get null,
            // the same result as when no stream matches.
            return null;
        }

        /// <inheritdoc />
        public IReadOnlyDictionary<ushort, IAvbInterface> AvbInterfaces => this.avbInterfaces;

        /// <inheritdoc />
        public IReadOnlyDictionary<ushort, IAudioUnit> Units => this.units;

        /// <inheritdoc />
        public IReadOnlyDictionary<ushort, IConfiguration> Configurations => this.configurations;

        /// <inheritdoc />
        public UnsolicitedRegistrationState UnsolicitedRegistrationState => default;

        /// <inheritdoc />
        public ulong ForeignRcvrMediaClockRateValue => 0UL;

        /// <inheritdoc />
        public ulong AvailableIndex => 0UL;

        /// <inheritdoc />
        public EntityId? GetAssociatedEntityId => null;

        /// <inheritdoc />
        public void SetForGuiTestsLocked()
        {
        }

        /// <inheritdoc />
        public bool CheckAndDisallowStateNotificationDuringWait => false;

        /// <inheritdoc />
        public void UnlockForGuiTests()
        {
        }
    }
}
