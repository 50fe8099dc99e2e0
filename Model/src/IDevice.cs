using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading;
using System.Threading.Tasks;

using Communication.Interfaces.Controller;

using Model.Controller;

namespace Model
{
    /// <summary>
    /// Interface defining an AVB device.
    /// </summary>
    public interface IDevice
    {
        /// <summary>
        /// Occurs when a property of the device changes.
        /// </summary>
        event EventHandler<DeviceUpdatedEventArgs> PropertyChanged;

        /// <summary>
        /// Occurs when a property of the device changes; subscribers are held weakly.
        /// </summary>
        event EventHandler<DeviceUpdatedEventArgs> WeakPropertyChanged;

        /// <summary>
        /// Gets the device entity ID.
        /// </summary>
        EntityId EntityId { get; }

        /// <summary>
        /// Gets the device entity model ID in the format described in the standard.
        /// </summary>
        ulong EntityModelId { get; }

        /// <summary>
        /// Gets the name of the device.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the device "unique" key, as defined by it's unique ID, which is just the Entity ID.
        /// </summary>
        DeviceUniqueKey DeviceUniqueKey { get; }

        /// <summary>
        /// Asynchronously changes the device name.
        /// </summary>
        /// <param name="newName">new name</param>
        /// <returns></returns>
        Task ChangeName(string newName);

        /// <summary>
        /// Gets the human-readable name of the device vendor.
        /// </summary>
        string Vendor { get; }

        /// <summary>
        /// Gets the human-readable device type.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the device's configurations.
        /// </summary>
        ImmutableDictionary<ushort, IConfiguration> Configurations { get; }

        /// <summary>
        /// Asynchronously selects the given device configuration as active.
        /// </summary>
        /// <param name="configuration">New device configuration to be selected.</param>
        /// <returns></returns>
        Task SelectConfiguration(IConfiguration configuration);

        /// <summary>
        /// Gets a list of supported audio units.
        /// </summary>
        ImmutableDictionary<ushort, IAudioUnit> AudioUnits { get; }

        /// <summary>
        /// Gets a list of AVB interfaces.
        /// </summary>
        ImmutableDictionary<ushort, IAvbInterface> AvbInterfaces { get; }

        /// <summary>
        /// Gets a list of device clock domains.
        /// </summary>
        IReadOnlyCollection<IClockDomain> ClockDomains { get; }

        /// <summary>
        /// Gets a default device clock domain.
        /// </summary>
        IClockDomain DefaultClockDomain { get; }

        /// <summary>
        /// Asynchronously selects the given clock source for synchronization by this device.
        /// </summary>
        /// <param name="clockSource">new clock source</param>
        Task SelectClockSource(ClockSource clockSource);

        /// <summary>
        /// Gets input audio stream description.
        /// </summary>
        public IAvbInputStream GetInputStream(uint streamIndex);

        /// <summary>
        /// Gets output audio stream description.
        /// </summary>
        public IAvbOutputStream GetOutputStream(uint streamIndex);

        /// <summary>
        /// Gets the input audio clusters of the device.
        /// </summary>
        IReadOnlyDictionary<uint, IAudioInputCluster> InputClusters { get; }

        /// <summary>
        /// Gets the output audio clusters of the device.
        /// </summary>
        IReadOnlyDictionary<uint, IAudioOutputCluster> OutputClusters { get; }

        /// <summary>
        /// Gets a value whether this device is able to perform redundant streaming.
        /// </summary>
        bool SupportsRedundantControl { get; }

        /// <summary>
        /// Gets a value indicating whether the device is part of a redundant configuration.
        /// </summary>
        bool IsRedundant { get; }

        /// <summary>
        /// Gets a value indicating whether the device can act as a talker.
        /// </summary>
        bool IsTalker { get; }

        /// <summary>
        /// Gets a value indicating whether the device can act as a listener.
        /// </summary>
        bool IsListener { get; }

        /// <summary>
        /// Gets a value indicating whether this device is known. An unknown device is only a visualization of its unknown model:
        /// it's not a real device, nor it's description conforms to the standard. Such an item is there to show to the user
        /// what unidentifiable devices might be transmitting on the network.
        /// </summary>
        bool IsKnown { get; }

        /// <summary>
        /// Gets a value indicating whether this device is virtual.
        /// </summary>
        bool IsVirtual { get; }

        /// <summary>
        /// Gets a value indicating whether this device is currently identifying itself to the user.
        /// </summary>
        bool IsIdentifying { get; }

        /// <summary>
        /// Asynchronously tells this device to start its identification process.
        /// It is up to the device what this process is (sound, LED blink, etc...)
        /// </summary>
        Task Identify();

        /// <summary>
        /// Gets a value indicating the maximum firmare length supported by the device, in bytes.
        /// </summary>
        ulong FirmwareUpgradeMaxLength { get; }

        /// <summary>
        /// Performs a firmware upgrade.
        /// </summary>
        /// <param name="bytes">The binary firmware.</param>
        /// <param name="progressHandler">The progress handler.</param>
        /// <param name="cancellationToken">The cancellation token. This can be used to cancel the task.</param>
        /// <returns>The task.</returns>
        Task FirmwareUpgrade(byte[] bytes, IProgress<FirmwareUpdateProgressData> progressHandler, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        string Firmware { get; }

        /// <summary>
        /// Gets a value indicating whether this device supports dynamic AUDIO_MAP on any of its input streams.
        /// </summary>
        bool DynamicInputMappingSupported { get; }

        /// <summary>
        /// Gets a value indicating whether this device supports dynamic AUDIO_MAP on any of its output streams.
        /// </summary>
        bool DynamicOutputMappingSupported { get; }

        /// <summary>
        /// Gets the unsolicited registration state of the device.
        /// </summary>
        UnsolicitedRegistrationState UnsolicitedRegistrationState { get; }

        /// <summary>
        /// Gets the entity ID of the controller holding a lock on the device, if any.
        /// </summary>
        EntityId? LockingControllerEntityId { get; }

        /// <summary>
        /// Gets a value indicating whether this device can be used as a clock source in a Media Clock Stream.
        /// </summary>
        bool CanBeAClockSource { get; }

        /// <summary>
        /// Gets a list of sources this device's stream can sense as their talkers.
        /// </summary>
        IReadOnlyCollection<IAvbInputStream> InputAudioStreams { get; }

        /// <summary>
        /// Gets a list of destinations this device's stream can output its data to.
        /// </summary>
        IReadOnlyCollection<IAvbOutputStream> OutputAudioStreams { get; }

        /// <summary>
        /// Gets a list of sources this device's stream can sense clock from.
        /// </summary>
        IReadOnlyCollection<IAvbInputStream> InputClockStreams { get; }

        /// <summary>
        /// Gets a list of destinations this device's stream can stream clock to.
        /// </summary>
        IReadOnlyCollection<IAvbOutputStream> OutputClockStreams { get; }

        /// <summary>
        /// Asynchronously requests exclusive access for this device.
        /// </summary>
        Task RequestExclusiveAccess();

        /// <summary>
        /// Asynchronously releases exclusive access for this device.
        /// </summary>
        /// <returns></returns>
        Task ReleaseExclusiveAccess();

        /// <summary>
        /// Asynchronously selects the given device as a leader of "all talkers" clock domain of the given sample frequency.
        /// </summary>
        /// <param name="frequency">sample rate</param>
        Task SelectAsClockDomainLeader(SamplingRate.Freq frequency);

        /// <summary>
        /// Gets the Milan version this device has advertised it claims compatibility with.
        /// </summary>
        System.Version AdvertisedMilanVersion { get; }

        /// <summary>
        /// Gets the actual Milan compatibility of the device.
        /// </summary>
        System.Version SupportedMilanVersion { get; }

        /// <summary>
        /// Gets a value indicating whether the device is Milan compliant.
        /// </summary>
        MilanCompliance MilanCompliance { get; }

        /// <summary>
        /// Gets a list of reasons describing why the devices does not conform to its alleged compatibility claim.
        /// </summary>
        List<string> IncompabilityReasons { get; }

        /// <summary>
        /// Gets information summarizing this device system (a unique identifier, a serial number, etc...).
        /// </summary>
        DeviceSystemInfo SystemInfo { get; }

        /// <summary>
        /// Gets a value indicating whether the device is online.
        /// </summary>
        bool IsOnline { get; }

        /// <summary>
        /// Gets the configuration state of this device's default clock domain object.
        /// </summary>
        ClockDomainState ClockDomainState { get; }
    }
}
