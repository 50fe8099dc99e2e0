/*
 * Models one networked audio device on the controller side. It is built from the data of an
 * entity-online event and then kept current by entity-update events. The constructor turns each
 * part of that data (clock domains, clusters, streams, AVB interfaces, configurations, audio
 * units) into model objects and keeps the controller service for later commands. Update compares
 * incoming values with stored ones, applies the differences and raises one PropertyChanged event
 * that lists every change, sent to both strong and weak subscribers. Command methods forward to
 * the controller service with this device's entity ID, and Dispose releases the streams and
 * clusters.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communication.Interfaces.Controller;
using Model.AudioClusters;
using Model.Controller;
using Model.DynamicMappings;
using Model.SamplingRate;
using Model.StreamInfo;
using Model.Utils;
using Communication.Dto.Controller;
using WeakEvent;

namespace Model;

public class Device : IDevice, IDisposable
{
    #region Constants

    /// <summary>
    /// Identify sends this duration, 10000 ms, to the controller service on every call; callers
    /// cannot choose a different length.
    /// </summary>
    private static readonly uint _defaultIdentifyDurationMs = 10000;

    #endregion

    #region Fields

    #region Services

    private readonly IControllerService _controllerService;

    #endregion

    #region Properties

    #region Private Attributes

    /// <summary>
    /// The stream collections are set once in the constructor and are never replaced by Update, so
    /// their contents stay fixed for the life of the device.
    /// </summary>
    private readonly IReadOnlyCollection<AvbInputStream> _inputAudioStreams;
    private readonly IReadOnlyCollection<AvbOutputStream> _outputAudioStreams;

    private string _name;
    /// <summary>
    /// Unlike the streams, the clock domain list is replaced as a whole by Update when the incoming
    /// domains differ.
    /// </summary>
    private List<IClockDomain> _clockDomains;
    private IClockDomain _defaultClockDomain;
    /// <summary>
    /// Null means no controller holds the lock; a raw ID of zero in the event data is mapped to
    /// null.
    /// </summary>
    private EntityId? _lockingControllerEntityId;
    private readonly IReadOnlyCollection<AvbInputStream> _inputClockStreams;
    private readonly IReadOnlyCollection<AvbOutputStream> _outputClockStreams;
    private readonly IReadOnlyDictionary<uint, IAudioInputCluster> _inputClusters;
    private readonly IReadOnlyDictionary<uint, IAudioOutputCluster> _outputClusters;
    private bool _isIdentifying;
    private UnsolicitedRegistrationState _unsolicitedRegistrationState;
    private ClockDomainState _clockDomainState;
    private DeviceSystemInfo _systemInfo;
    private MilanCompliance _milanCompliance;

    #endregion

    #region Public Attributes

    #region Public Properties

    /// <inheritdoc />
    public event EventHandler<DeviceUpdatedEventArgs> PropertyChanged;

    /// <summary>
    /// Handlers added here go to a WeakEventSource, which holds them weakly, so a subscriber can be
    /// collected without unsubscribing; PropertyChanged holds its handlers strongly.
    /// </summary>
    public event EventHandler<DeviceUpdatedEventArgs> WeakPropertyChanged
    {
        add => _weakPropertyChangedEventSource.Subscribe(value);
        remove => _weakPropertyChangedEventSource.Unsubscribe(value);
    }

    private readonly WeakEventSource<DeviceUpdatedEventArgs> _weakPropertyChangedEventSource = new WeakEventSource<DeviceUpdatedEventArgs>();

    #endregion Public Attributes

    #region Read-Only Attributes

    private readonly string _manufacturerName;
    private readonly string _modelId;
    private readonly EntityId _entityId;
    private readonly DeviceUniqueKey _deviceUniqueKey;
    private readonly string _modelName;

    private readonly Version _supportedMilanVersion;
    private readonly Version _advertisedMilanVersion;
    private readonly string _firmware;
    private bool _isOnline;
    private readonly bool _isRedundant;
    private readonly bool _isVirtual;
    private readonly ulong _entityModelId;
    private readonly ulong _firmwareUpgradeMaxLength;
    private readonly bool _dynamicInputMappingSupported;
    private readonly bool _dynamicOutputMappingSupported;
    /// <summary>
    /// When the event data carries a list, this field holds that same list object, and the public
    /// property returns it as a mutable List.
    /// </summary>
    private readonly List<string> _incompabilityReasons;
    private readonly IDictionary<ushort, AvbInterface> _avbInterfaces;
    private readonly ImmutableDictionary<ushort, Configuration> _configurations;
    private readonly IDictionary<ushort, AudioUnit> _audioUnits;

    #endregion Read-Only Attributes

    #endregion Public Attributes

    #endregion Properties

    #endregion Fields

    #region Constructors

    public Device(
        EntityOnlineEventDto dto,
        IControllerService controllerService,
        IStreamInfoService streamInfoService,
        IAudioClustersService audioClustersService,
        IDynamicMappingsService dynamicMappingsService)
    {
        _controllerService = controllerService;

        _name = dto.Name ?? string.Empty;
        _clockDomains = dto.ClockDomains.Select(ClockDomain.BuildFromDto).ToList<IClockDomain>();
        // The default clock domain is the one with Index 0, or null if no domain has that index;
        // CanBeAClockSource checks for that null.
        _defaultClockDomain = _clockDomains.FirstOrDefault(c => c.Index == 0);
        _manufacturerName = dto.Vendor ?? string.Empty;
        _modelId = dto.ModelType ?? string.Empty;
        // Example: a raw locking ID of 0 gives null, so LockingControllerEntityId reads as
        // unlocked; any non-zero value is wrapped in an EntityId.
        _lockingControllerEntityId = dto.LockingControllerEntityId != 0 ? new EntityId(dto.LockingControllerEntityId) : null;
        _isIdentifying = dto.IsIdentifying;
        _entityId = new EntityId(dto.Id);
        _entityModelId = dto.EntityModelId;
        _deviceUniqueKey = new DeviceUniqueKey(_entityId, dto.EntityModelId);
        _modelName = dto.ModelType ?? string.Empty;
        // A missing registration state is treated as NeverRegistered, which on its own makes
        // IsValid return false.
        _unsolicitedRegistrationState = dto.UnsolicitedRegistrationState is { } unsolicitedRegistrationState
            ? UnsolicitedRegistrationStateDtoToModel(unsolicitedRegistrationState)
            : UnsolicitedRegistrationState.NeverRegistered;
        // A missing or unparsable version string becomes 0.0, so IsMilan13Supported is false for
        // such a device.
        _supportedMilanVersion = ParseVersion(dto.SupportedMilanVersion);
        _advertisedMilanVersion = ParseVersion(dto.AdvertisedMilanVersion);
        _firmware = dto.Firmware ?? string.Empty;
        _isVirtual = dto.IsVirtual;
        _firmwareUpgradeMaxLength = dto.FirmwareUpgradeMaxLength;
        _dynamicInputMappingSupported = dto.DynamicInputMappingSupported;
        _dynamicOutputMappingSupported = dto.DynamicOutputMappingSupported;
        _incompabilityReasons = dto.IncompabilityReasons ?? new List<string>();
        _isOnline = true;
        // The device counts as redundant when any input or output audio stream lists at least one
        // redundant stream index; clock streams are not checked.
        _isRedundant = dto.InputAudioStreams.Concat(dto.OutputAudioStreams).Any(s => s.RedundantStreamIndexes.Count > 0);

        // A missing system ID falls back to DeviceSystemInfo.Default; Update uses the same
        // fallback, so the two stay comparable.
        _systemInfo = dto.SystemId is { } systemId ? DeviceSystemInfo.FromDto(systemId) : DeviceSystemInfo.Default;
        _milanCompliance = MilanComplianceDtoToModel(dto.Milan);
        // Audio units keep the keys of the event data; Update only finds units under these same
        // keys.
        _audioUnits = dto.AudioUnits.ToDictionary(s => s.Key, s => AudioUnit.FromCommunicationDto(s.Value));
        // Input clusters use the _entityId field, which is already assigned above. Any reordering
        // must keep _entityId set before this line. Clusters are built before the streams, whose
        // mappings look them up.
        _inputClusters = dto.InputClusters.ToDictionary(s => s.Key, s => (IAudioInputCluster)new AudioInputCluster(_entityId, s.Key, s.Value.DefaultName, s.Value.ChannelCount, s.Value.AvbDescriptorIndex, s.Value.StreamPortIndex, audioClustersService));
        _outputClusters = dto.OutputClusters.ToDictionary(s => s.Key, s => (IAudioOutputCluster)new AudioOutputCluster(EntityId, s.Key, s.Value.DefaultName, s.Value.ChannelCount, s.Value.AvbDescriptorIndex, s.Value.StreamPortIndex, audioClustersService));
        // Streams receive this instance while the constructor is still running, so they must not
        // rely on members assigned later, such as the configurations.
        _inputAudioStreams = dto.InputAudioStreams.Select(s => AvbInputStream.FromDto(this, s, streamInfoService, dynamicMappingsService)).ToList();
        _inputClockStreams = dto.InputClockStreams.Select(s => AvbInputStream.FromDto(this, s, streamInfoService, dynamicMappingsService)).ToList();
        _outputAudioStreams = dto.OutputAudioStreams.Select(s => AvbOutputStream.FromDto(this, s, streamInfoService, dynamicMappingsService)).ToList();
        _outputClockStreams = dto.OutputClockStreams.Select(s => AvbOutputStream.FromDto(this, s, streamInfoService, dynamicMappingsService)).ToList();
        // A missing clock domain state gives the type's default value, and Update uses the same
        // rule before comparing.
        _clockDomainState = dto.ClockDomainState is { } clockDomainState ? ClockDomainState.BuildFromDto(clockDomainState) : default;
        _avbInterfaces = dto.AvbInterfaces.ToDictionary(s => s.Key, s => AvbInterface.Create(s.Value));
        // Each configuration is built with its dictionary key as its index, which
        // SelectConfiguration later sends back to the controller.
        _configurations = dto.Configurations.ToImmutableDictionary(s => s.Key, s => Configuration.FromDto(s.Value, s.Key));
    }

    #endregion Constructors

    /// <inheritdoc/>
    public IReadOnlyCollection<IClockDomain> ClockDomains => _clockDomains;

    /// <inheritdoc/>
    public IClockDomain DefaultClockDomain => _defaultClockDomain;

    /// <inheritdoc/>
    public string ManufacturerName => _manufacturerName;

    /// <inheritdoc/>
    public string ModelId => _modelId;

    /// <inheritdoc/>
    public string Name => _name;

    /// <inheritdoc/>
    public string ModelName => _modelName;

    /// <inheritdoc/>
    public EntityId? LockingControllerEntityId => _lockingControllerEntityId;

    /// <inheritdoc/>
    public bool IsIdentifying => _isIdentifying;

    /// <inheritdoc/>
    public UnsolicitedRegistrationState UnsolicitedRegistrationState => _unsolicitedRegistrationState;

    /// <inheritdoc/>
    public EntityId EntityId => _entityId;

    /// <inheritdoc/>
    public DeviceUniqueKey DeviceUniqueKey => _deviceUniqueKey;

    /// <inheritdoc/>
    public Version SupportedMilanVersion => _supportedMilanVersion;

    /// <inheritdoc/>
    public Version AdvertisedMilanVersion => _advertisedMilanVersion;

    /// <inheritdoc/>
    public string Firmware => _firmware;

    /// <inheritdoc/>
    public ulong EntityModelId => _entityModelId;

    /// <inheritdoc/>
    public string Vendor => _manufacturerName;

    /// <inheritdoc/>
    public string Type => _modelName;

    /// <inheritdoc/>
    public bool SupportsRedundantControl => HasMultipleAvbInterfaces;

    /// <inheritdoc/>
    public bool IsTalker => HasOutputAudioStreams;

    /// <inheritdoc/>
    public bool IsListener => HasInputAudioStreams;

    /// <inheritdoc/>
    public bool IsKnown => true;

    /// <inheritdoc/>
    public bool IsVirtual => _isVirtual;

    /// <inheritdoc/>
    public ulong FirmwareUpgradeMaxLength => _firmwareUpgradeMaxLength;

    /// <inheritdoc/>
    public bool DynamicInputMappingSupported => _dynamicInputMappingSupported;

    /// <inheritdoc/>
    public bool DynamicOutputMappingSupported => _dynamicOutputMappingSupported;

    /// <inheritdoc/>
    public List<string> IncompabilityReasons => _incompabilityReasons;

    /// <inheritdoc />
    public bool IsRedundant => _isRedundant;

    /// <inheritdoc />
    public IReadOnlyCollection<IAvbInputStream> InputAudioStreams => _inputAudioStreams;

    /// <inheritdoc />
    public IReadOnlyCollection<IAvbOutputStream> OutputAudioStreams => _outputAudioStreams;

    /// <inheritdoc />
    public IReadOnlyCollection<IAvbInputStream> InputClockStreams => _inputClockStreams;
    
    /// <summary>
    /// Together with the other stream collections, this one is searched by GetOutputStream and
    /// disposed by Dispose.
    /// </summary>
    public IReadOnlyCollection<IAvbOutputStream> OutputClockStreams => _outputClockStreams;

    /// <inheritdoc />
    public IReadOnlyDictionary<uint, IAudioInputCluster> InputClusters => _inputClusters;

    /// <inheritdoc />
    public IReadOnlyDictionary<uint, IAudioOutputCluster> OutputClusters => _outputClusters;

    /// <inheritdoc />
    public ClockDomainState ClockDomainState => _clockDomainState;

    /// <inheritdoc />
    public ImmutableDictionary<ushort, IConfiguration> Configurations => _configurations.ToDictionary(s => s.Key, s => (IConfiguration)s.Value).ToImmutableDictionary();

    /// <inheritdoc />
    public DeviceSystemInfo SystemInfo => _systemInfo;

    /// <inheritdoc />
    public MilanCompliance MilanCompliance => _milanCompliance;

    /// <inheritdoc />
    public ImmutableDictionary<ushort, IAudioUnit> AudioUnits => _audioUnits.ToDictionary(s => s.Key, s => (IAudioUnit)s.Value).ToImmutableDictionary();

    /// <inheritdoc />
    public ImmutableDictionary<ushort, IAvbInterface> AvbInterfaces => _avbInterfaces.ToDictionary(s => s.Key, s => (IAvbInterface)s.Value).ToImmutableDictionary();

    /// <inheritdoc />
    public bool IsOnline => _isOnline;

    /// <inheritdoc/>
    public bool IsUpgradeAvailable => false;

    public bool IsDisposed { get; private set; }

    public bool HasInputAudioStreams => InputAudioStreams.Count > 0;

    public bool HasOutputAudioStreams => OutputAudioStreams.Count > 0;

    public bool HasOutputClockStreams => OutputClockStreams.Count > 0;

    public uint InputClustersCount => (uint)InputClusters.Count;

    public uint OutputClustersCount => (uint)OutputClusters.Count;

    /// <summary>
    /// One interface gives false; two or more give true, which is what SupportsRedundantControl
    /// reports.
    /// </summary>
    public bool HasMultipleAvbInterfaces => AvbInterfaces.Count > 1;

    /// <summary>
    /// Example: "1.3" or "2.0" passes, while "1.2" or an unparsable string (read as 0.0) does not.
    /// </summary>
    public bool IsMilan13Supported => SupportedMilanVersion >= new Version(1, 3);

    public bool CanBeAClockSource => DefaultClockDomain != null && DefaultClockDomain.CanBeAClockSource;

    /// <summary>
    /// The search runs across both audio and clock input streams. An audio stream with a matching
    /// index wins. Otherwise the clock stream with that index is returned, and null if neither has
    /// it. The clock search runs every time, because the fallback argument is evaluated before the
    /// call.
    /// </summary>
    public IAvbInputStream GetInputStream(uint streamIndex)
    {
        return InputAudioStreams.FirstOrDefault(s => s.Index == streamIndex, InputClockStreams.FirstOrDefault(s => s.Index == streamIndex, null));
    }

    /// <summary>
    /// Output streams follow the same lookup order: audio streams first, then clock streams, and
    /// null when no index matches.
    /// </summary>
    public IAvbOutputStream GetOutputStream(uint streamIndex)
    {
        return OutputAudioStreams.FirstOrDefault(s => s.Index == streamIndex, OutputClockStreams.FirstOrDefault(s => s.Index == streamIndex, null));
    }

    /// <inheritdoc/>
    public Task Identify()
    {
        return _controllerService.Identify(_entityId, _defaultIdentifyDurationMs);
    }

    /// <inheritdoc/>
    public Task ChangeName(string name)
    {
        return _controllerService.SetDeviceName(_entityId, name);
    }

    /// <inheritdoc/>
    public Task SelectConfiguration(IConfiguration configuration)
    {
        // Only the configuration's Index is sent; the configuration object itself is not changed
        // here.
        return _controllerService.SelectConfiguration(_entityId, configuration.Index);
    }

    /// <inheritdoc/>
    public Task SelectAsClockDomainLeader(Freq frequency)
    {
        return _controllerService.SelectClockDomainLeader(_entityId, frequency);
    }

    /// <inheritdoc/>
    public Task SelectClockSource(ClockSource clockSource)
    {
        // Only the clock source's Index is forwarded to the controller service.
        return _controllerService.SelectClockSource(_entityId, clockSource.Index);
    }

    /// <inheritdoc/>
    public Task RequestExclusiveAccess()
    {
        return _controllerService.RequestExclusiveAccess(_entityId);
    }

    /// <inheritdoc/>
    public Task ReleaseExclusiveAccess()
    {
        return _controllerService.ReleaseExclusiveAccess(_entityId);
    }

    /// <inheritdoc />
    public Task FirmwareUpgrade(byte[] updateData, IProgress<FirmwareUpdateProgressData> progress = default, CancellationToken cancellationToken = default)
    {
        // Progress reporting and cancellation are passed straight through to the controller
        // service; this method does not check the data or its length against
        // FirmwareUpgradeMaxLength.
        return _controllerService.FirmwareUpgrade(_entityId, updateData, progress, cancellationToken);
    }

    /// <summary>
    /// Returns a value indicating whether the associated object is valid.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if the manufacturer name, the model ID, the entity ID, the enumeration state,
    /// and the state (online or offline) of the device are valid; otherwise, <see langword="false"/>.
    /// </returns>
    public bool IsValid()
    {
        // A device counts as valid only if it has a non-empty manufacturer and model, a valid
        // entity ID, has registered at least once, and is online. IsOnline only changes through
        // MarkAsOffline.
        return    !string.IsNullOrEmpty(_manufacturerName)
               && !string.IsNullOrEmpty(_modelId)
               && _entityId.IsValid()
               && _unsolicitedRegistrationState != UnsolicitedRegistrationState.NeverRegistered
               && IsOnline;
    }

    /// <summary>
    /// Strong subscribers are invoked first, then weak ones, and both receive the same event args
    /// instance.
    /// </summary>
    protected virtual void OnPropertyChanged(DeviceUpdatedEventArgs value)
    {
        PropertyChanged?.Invoke(this, value);
        _weakPropertyChangedEventSource.Raise(this, value);
    }

    public void Dispose()
    {
        // Because of this guard, a second Dispose call does nothing; the flag is set only after
        // all children have been disposed.
        if (IsDisposed)
            return;

        // All four stream collections and both cluster sets are gathered into one sequence, so
        // every stream and cluster is disposed exactly once per device.
        IEnumerable<IDisposable> disposables = [.. _inputAudioStreams, .. _inputClockStreams, .. _outputAudioStreams, .. _outputClockStreams, .. InputClusters.Values, .. OutputClusters.Values];
        foreach (IDisposable disposable in disposables)
        {
            disposable.Dispose();
        }

        IsDisposed = true;
    }

    #region UpdateFromDto related methods

    /// <summary>
    /// Returns true when at least one property changed, and then also sets the out argument and
    /// raises PropertyChanged once with the full list of changes. On false, the out argument stays
    /// null and no event is raised. Streams and clusters are not touched by this method.
    /// </summary>
    public bool Update(EntityUpdatedEventDto dto, out DeviceUpdatedEventArgs? deviceUpdatedEventArgs)
    {
        deviceUpdatedEventArgs = null;
        List<IPropertyChangedDetails> propertyChanges = new List<IPropertyChangedDetails>();

        // Unlike the constructor, no empty-string fallback is applied here, so a null name from
        // the update is stored as it is.
        if (dto.Name != _name)
        {
            _name = dto.Name;
            propertyChanges.Add(new PropertyChangedDetails<string>(nameof(Name), _name));
        }

        // The zero-means-unlocked mapping used in the constructor is applied again here so the
        // nullable values compare correctly.
        EntityId? lockingControllerEntityId = dto.LockingControllerEntityId != 0 ? new EntityId(dto.LockingControllerEntityId) : null;
        if (lockingControllerEntityId != _lockingControllerEntityId)
        {
            _lockingControllerEntityId = lockingControllerEntityId;
            propertyChanges.Add(new PropertyChangedDetails<EntityId?>(nameof(LockingControllerEntityId), _lockingControllerEntityId));
        }

        if (dto.IsIdentifying != _isIdentifying)
        {
            _isIdentifying = dto.IsIdentifying;
            propertyChanges.Add(new PropertyChangedDetails<bool>(nameof(IsIdentifying), _isIdentifying));
        }

        // The mapping throws ArgumentOutOfRangeException for an unknown state. If that happens,
        // the name, lock and identify values set above have already been applied, but no event is
        // raised.
        if (UnsolicitedRegistrationStateDtoToModel(dto.UnsolicitedRegistrationState) != _unsolicitedRegistrationState)
        {
            var oldUnsolicitedRegistrationState = _unsolicitedRegistrationState;
            _unsolicitedRegistrationState = UnsolicitedRegistrationStateDtoToModel(dto.UnsolicitedRegistrationState);
            // This change and the IsOnline change are the only ones in this class that also record
            // the previous value.
            propertyChanges.Add(new PropertyChangedDetails<UnsolicitedRegistrationState>(nameof(UnsolicitedRegistrationState), _unsolicitedRegistrationState, oldUnsolicitedRegistrationState));
        }

        ClockDomainState clockDomainState = dto.ClockDomainState is { } clockDomainStateDto ? ClockDomainState.BuildFromDto(clockDomainStateDto) : default;
        if (!clockDomainState.Equals(_clockDomainState))
        {
            _clockDomainState = clockDomainState;
            propertyChanges.Add(new PropertyChangedDetails<ClockDomainState>(nameof(ClockDomainState), _clockDomainState));
        }

        // The system info is a record, so a difference in any of its values replaces the whole
        // object.
        DeviceSystemInfo systemInfo = dto.SystemId is { } systemId ? DeviceSystemInfo.FromDto(systemId) : DeviceSystemInfo.Default;
        if (systemInfo != _systemInfo)
        {
            _systemInfo = systemInfo;
            propertyChanges.Add(new PropertyChangedDetails<DeviceSystemInfo>(nameof(SystemInfo), _systemInfo));
        }

        // The domain list is rebuilt on every update and compared element by element, in order, so
        // a reordering alone counts as a change.
        List<IClockDomain> clockDomains = dto.ClockDomains.Select(ClockDomain.BuildFromDto).ToList<IClockDomain>();
        if (!_clockDomains.SequenceEqual(clockDomains))
        {
            _clockDomains = clockDomains;
            // When the list differs, both ClockDomains and DefaultClockDomain are reported, even
            // if the index-0 domain compares equal to the old one.
            propertyChanges.Add(new PropertyChangedDetails<List<IClockDomain>>(nameof(ClockDomains), _clockDomains));

            _defaultClockDomain = _clockDomains.FirstOrDefault(c => c.Index == 0);
            propertyChanges.Add(new PropertyChangedDetails<IClockDomain>(nameof(DefaultClockDomain), _defaultClockDomain));
        }

        if (MilanComplianceDtoToModel(dto.Milan) != _milanCompliance)
        {
            _milanCompliance = MilanComplianceDtoToModel(dto.Milan);
            propertyChanges.Add(new PropertyChangedDetails<MilanCompliance>(nameof(MilanCompliance), _milanCompliance));
        }
        
        // Only audio units whose keys already exist are updated. Keys that are new in the update
        // are ignored, and units missing from it keep their state.
        foreach (KeyValuePair<ushort, AudioUnitDto> keyValuePair in dto.AudioUnits)
        {
            if (_audioUnits.TryGetValue(keyValuePair.Key, out AudioUnit audioUnit))
            {
                // An audio unit reports only a sampling rate change, added as a single entry.
                if (audioUnit.UpdateFromDto(keyValuePair.Value, out PropertyChangedDetails<Freq> samplingRateChanges))
                    propertyChanges.Add(samplingRateChanges);
            }
        }

        foreach (KeyValuePair<ushort, AvbInterfaceDto> keyValuePair in dto.AvbInterfaces)
        {
            if (_avbInterfaces.TryGetValue(keyValuePair.Key, out AvbInterface avbInterface))
            {
                // One interface update can add several change entries, and they are appended in
                // the order the interface returns them.
                if (avbInterface.UpdateFromDto(keyValuePair.Value, out IReadOnlyList<IPropertyChangedDetails> avbInterfacePropertyChanges))
                {
                    propertyChanges.AddRange(avbInterfacePropertyChanges);
                }
            }
        }

        foreach (KeyValuePair<ushort, ConfigurationDto> keyValuePair in dto.Configurations)
        {
            // Configurations follow the same known-keys-only rule; each changed configuration adds
            // its own entry named Configurations that carries the configuration object.
            if (_configurations.TryGetValue(keyValuePair.Key, out Configuration configuration) && configuration.UpdateFromDto(keyValuePair.Value))
            {
                propertyChanges.Add(new PropertyChangedDetails<IConfiguration>(nameof(Configurations), configuration));
            }
        }

        // The event is raised before returning, so the caller receives the same args object
        // through the out parameter after the handlers have run.
        if (propertyChanges.Count > 0)
        {
            deviceUpdatedEventArgs = new DeviceUpdatedEventArgs(this, propertyChanges);
            OnPropertyChanged(deviceUpdatedEventArgs);
        }

        return propertyChanges.Count > 0;
    }

    /// <summary>
    /// Marks the device offline; the change is raised once, a device already offline gives no
    /// event.
    /// </summary>
    public void MarkAsOffline(out DeviceUpdatedEventArgs? deviceUpdatedEventArgs)
    {
        // The out argument is cleared first, so an already offline device returns null args.
        deviceUpdatedEventArgs = null;
        if (!_isOnline)
            return;

        // The change entry carries false as the new value and true as the old value.
        _isOnline = false;
        deviceUpdatedEventArgs = new DeviceUpdatedEventArgs(this,
            new List<IPropertyChangedDetails> { new PropertyChangedDetails<bool>(nameof(IsOnline), false, true) });
        OnPropertyChanged(deviceUpdatedEventArgs);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Example: "1.3" parses to version 1.3, while null or "abc" gives 0.0.
    /// </summary>
    private static Version ParseVersion(string? version) =>
        Version.TryParse(version, out var parsed) ? parsed : new Version(0, 0);

    /// <summary>
    /// Every known value maps to the model value of the same name; any other value throws instead
    /// of picking a default.
    /// </summary>
    private static UnsolicitedRegistrationState UnsolicitedRegistrationStateDtoToModel(UnsolicitedRegistrationStateDto value) => value switch
    {
        UnsolicitedRegistrationStateDto.Registered => UnsolicitedRegistrationState.Registered,
        UnsolicitedRegistrationStateDto.UnregisteredByEntity => UnsolicitedRegistrationState.UnregisteredByEntity,
        UnsolicitedRegistrationStateDto.UnregisteredByController => UnsolicitedRegistrationState.UnregisteredByController,
        UnsolicitedRegistrationStateDto.NeverRegistered => UnsolicitedRegistrationState.NeverRegistered,
        _ => throw new ArgumentOutOfRangeException(nameof(value), $"Received unknown value for Unsolicited Registration State DTO: {value}"),
    };
    /// <summary>
    /// Both namespaces define a MilanCompliance type, so the names are written out in full. Unknown
    /// values throw ArgumentOutOfRangeException, and both the constructor and Update call this
    /// mapping.
    /// </summary>
    private static MilanCompliance MilanComplianceDtoToModel(Communication.Dto.Controller.MilanCompliance value) => value switch
    {
        Communication.Dto.Controller.MilanCompliance.NotCertified => Model.MilanCompliance.NotCertified,
        Communication.Dto.Controller.MilanCompliance.Certified => Model.MilanCompliance.Certified,
        Communication.Dto.Controller.MilanCompliance.NonMilan => Model.MilanCompliance.NonMilan,
        _ => throw new ArgumentOutOfRangeException(nameof(value), $"Received unknown value for Milan Compliance DTO: {value}"),
    };

    #endregion
}
