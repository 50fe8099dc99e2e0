/*
 * Builds the program's model of one AVDECC entity from the bindings' ControlledEntity. The private
 * constructor reads the entity node and the current configuration node once, and copies out
 * streams, AVB interfaces, configurations, audio units, audio clusters, clock domains, Milan data
 * and lock data. After that, each Update method applies one later change and returns true only
 * when a stored value actually differed, so callers can skip notifying on no-op updates.
 * UpdateMediaClockReference runs both while clock domains are being built and for later chain
 * changes. The two uses share ClockDomainState.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;
using NLog;
using LockState = ControllerServiceModel.Datastore.Model.LockState;

namespace DrasaZa
{
    /// <summary>
    /// The model of one AVDECC entity as the rest of the program sees it, read from the bindings'
    /// controlled entity when it comes online and kept up to date by the data stores.
    /// </summary>
    public partial class AvdeccEntity
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// _id, _avdeccId and _entityId all receive the same entity id in the constructor. EntityId
        /// reads _id.
        /// </summary>
        private readonly ulong _id;
        private string _name;
        private readonly bool _isVirtualEntity;
        private readonly ICollection<IAvdeccStream> _inputStreams;
        private readonly ICollection<IAvdeccStream> _outputStreams;
        private readonly ICollection<ushort> _streamConfigurations;
        private readonly Dictionary<ushort, IAvbInterface> _avbInterfaces;
        private readonly Dictionary<ushort, IConfiguration> _configurations;
        private readonly Dictionary<ushort, IAudioUnit> _audioUnits;
        private readonly DateTime _discoveryTime;
        private UnsolicitedRegisterState _unsolicitedRegisterState;
        private IDeviceSystemId _deviceSystemId;
        private bool _isMilanCandidate;
        private string _firmwareVersion;
        private string? _commonEntityName;
        private string? _debugControllerId;
        /// <summary>
        /// Holds the input clusters first and then the output clusters. _availableAudioClusters
        /// refers to this same list object, not a copy.
        /// </summary>
        private readonly List<AudioClusterStatic> _allAudioClusters;
        private ulong _debugOsiTime;
        private ClockDomainState _activeClockDomain;
        private string? _currentSourceSignalName;
        private readonly ulong _avdeccId;
        private bool _running;
        private MilanConformance _milanConformance;
        private readonly List<CapabilityChangedEvent> _capabilityChanged;
        private ConnectedInterfaces _connectedInterface = new();

        /// <summary>
        /// The order of steps matters. _activeClockDomain must be set before the clock domains are
        /// built, because CreateClockDomain calls UpdateMediaClockReference, which compares against
        /// ClockDomainState. The clusters must exist before the checksum, which counts them.
        /// </summary>
        private AvdeccEntity(ulong entityId, ControlledEntity entity)
        {
            var entityNode = entity.getEntityNode();
            var configurationNode = entity.getCurrentConfigurationNode();

            _id = _avdeccId = _entityId = entityId;
            _running = true;
            _isVirtualEntity = _isVirtual = entity.isVirtual();
            // _name and _entityName start out equal. Renames later go through the Name setter in
            // UpdateDescriptorName.
            _name = _entityName = entityNode.dynamicModel.entityName.toString();
            _commonEntityName = _name;
            _debugControllerId = string.Empty;
            _firmwareVersion = entityNode.dynamicModel.firmwareVersion.toString();
            _discoveryTime = DateTime.Now;
            _unsolicitedRegisterState = UnsolicitedRegisterState.Registered;
            // The starting state is an empty signal name, a leader state of Unknown, and not
            // locked to a stream. It is replaced by the first clock domain whose media clock chain
            // is non-empty.
            _activeClockDomain = new ClockDomainState(string.Empty, ClockDomainLeaderState.Unknown, false);

            EntityModelId = entity.getEntity().getEntityModelID().getValue();
            Vendor = entity.getLocalizedString(entityNode.staticModel.vendorNameString).toString();
            ModelType = entity.getLocalizedString(entityNode.staticModel.modelNameString).toString();
            IsTalker = entity.isTalker();
            // AECP support is read from the AemSupported bit of the entity capabilities.
            IsAecpSupported = entity.getEntity().getEntityCapabilities().test(la.avdecc.EntityCapability.AemSupported);
            IsListener = entity.isListener();

            // Each key is the stream's descriptor index. The stream name is the object name when
            // one is set, and the default name otherwise.
            _inputStreams = configurationNode.streamInputs
                .Select(pair => (IAvdeccStream)CreateStream(entity, pair.Key, pair.Value))
                .ToList();
            _outputStreams = configurationNode.streamOutputs
                .Select(pair => (IAvdeccStream)CreateStream(entity, pair.Key, pair.Value))
                .ToList();
            // Holds the indexes of every configuration of the entity, not only the current one.
            _streamConfigurations = entityNode.configurations.Keys.ToList();

            _avbInterfaces = configurationNode.avbInterfaces.ToDictionary(pair => pair.Key, pair => (IAvbInterface)CreateAvbInterface(pair.Value));
            // Exactly one entry is flagged as current: the one whose key equals the entity's
            // current configuration index.
            _configurations = entityNode.configurations.ToDictionary(pair => pair.Key, pair => (IConfiguration)new Configuration(ConfigurationName(entity, pair.Value), pair.Key == entity.getCurrentConfigurationIndex()));
            _audioUnits = configurationNode.audioUnits.ToDictionary(pair => pair.Key, pair => (IAudioUnit)new AudioUnit(pair.Key,
                pair.Value.dynamicModel.currentSamplingRate.getValue(),
                pair.Value.staticModel.samplingRates.Select(rate => rate.getValue()).ToList(),
                false, false));

            // The stream ports of every audio unit are flattened in audio-unit order, so the
            // cluster numbering in CreateClusters runs across all units of one direction.
            var streamPortInputs = configurationNode.audioUnits.Values.SelectMany(unit => unit.streamPortInputs).ToList();
            var streamPortOutputs = configurationNode.audioUnits.Values.SelectMany(unit => unit.streamPortOutputs).ToList();
            InputAudioClusters = CreateClusters(entity, streamPortInputs);
            OutputAudioClusters = CreateClusters(entity, streamPortOutputs);
            _allAudioClusters = InputAudioClusters.Concat(OutputAudioClusters).ToList();
            _availableAudioClusters = _allAudioClusters;
            // Dynamic mapping counts as supported when any stream port in that direction reports
            // hasDynamicAudioMap.
            DynamicInputMappingSupported = streamPortInputs.Any(pair => pair.Value.staticModel.hasDynamicAudioMap);
            DynamicOutputMappingSupported = streamPortOutputs.Any(pair => pair.Value.staticModel.hasDynamicAudioMap);

            // _clockDomains is still null while this Select runs. The lookup in
            // UpdateMediaClockReference therefore finds no domain, and only ClockDomainState
            // changes there; CreateClockDomain sets the reference directly. With several domains,
            // the last one that has a non-empty chain leaves its state behind.
            _clockDomains = configurationNode.clockDomains.Select(pair => CreateClockDomain(entity, configurationNode, pair.Key, pair.Value)).ToList();

            DiscoveredInterfaces = entity.getEntity().getInterfacesInformation().Keys.ToList();
            // Virtual entities hold no memory object of their own; their upgrade is simulated.
            _metadataFirmwareUpgradeMemoryObject = new FirmwareUpgradeMemoryObject(0, 0, 0);
            var milanDynamicState = entity.getMilanDynamicState();
            // The system unique id is stored as null when the bindings report the uninitialized
            // identifier.
            _deviceSystemId = new ControllerService.Datastore.Model.DeviceSystemId(true,
                milanDynamicState.systemUniqueID != la.avdecc.UniqueIdentifier.getUninitializedUniqueIdentifier() ? milanDynamicState.systemUniqueID.getValue() : null,
                milanDynamicState.systemName.toString());
            // Only the locking controller is read here. LockState keeps NotLocked until
            // UpdateLockState is called, so the first such call with Locked reports a change.
            LockingControllerEntityId = entity.getLockState() == la.avdecc.controller.model.LockState.NotLocked ? 0 : entity.getLockingControllerID().getValue();
            IsIdentifying = entity.isIdentifying();
            IsRedundant = entity.isMilanRedundant();
            // Each compatibility-changed event keeps only its message.
            _capabilityChanged = entity.getCompatibilityChangedEvents().Select(e => new CapabilityChangedEvent(e.message)).ToList();
            // This call fills Milan, IsMilanConformant and both version strings. Its true or false
            // result is ignored here.
            UpdateMilanVersionIfNeeded(entity);

            // Entities of one model, in one configuration, share one checksum.
            EntityModelChecksum = $"{EntityModelId:X16}:{entity.getCurrentConfigurationIndex()}:{configurationNode.streamInputs.Count}:{configurationNode.streamOutputs.Count}:{_allAudioClusters.Count}";
        }

        /// <summary>Reads the entity from the controlled entity that came online.</summary>
        public static AvdeccEntity CreateAvdeccEntity(ulong entityId, ControlledEntity entity, IFeatureFlagsService featureFlagsService)
        {
            // The constructor is private, so every instance is created here.
            return new AvdeccEntity(entityId, entity);
        }

        public ulong EntityId => _id;

        public ulong EntityModelId { get; }

        /// <summary>
        /// For example, id 0xAB gives "0x00000000000000AB".
        /// </summary>
        public string EntityIdStr => $"0x{EntityId:X16}";

        public string Vendor { get; }

        public string Firmware => FirmwareVersion;

        public string ModelType { get; }

        public string SupportedMilanVersion { get; private set; } = string.Empty;

        public string AdvertisedMilanVersion { get; private set; } = string.Empty;

        public MilanConformance Milan { get; private set; }

        public bool IsTalker { get; }

        public bool IsAecpSupported { get; }

        public bool IsListener { get; }

        public List<AudioClusterStatic> InputAudioClusters { get; }

        public List<AudioClusterStatic> OutputAudioClusters { get; }

        public bool DynamicInputMappingSupported { get; }

        public bool DynamicOutputMappingSupported { get; }

        public bool HasRedundancyWarning { get; set; }

        public bool IsRedundant { get; }

        public ICollection<ushort> DiscoveredInterfaces { get; }

        public ICollection<ClockDomain> ClockDomains => _clockDomains;

        /// <summary>
        /// UpdateLockState compares against whatever value this holds, including a value written
        /// directly through this setter.
        /// </summary>
        public ulong LockingControllerEntityId { get; set; }

        public bool IsIdentifying { get; set; }

        public FirmwareUpgradeMemoryObject FirmwareUpgrade => _metadataFirmwareUpgradeMemoryObject;

        public IDeviceSystemId SystemId => _deviceSystemId;

        /// <summary>
        /// The setter replaces only the state, whereas UpdateMediaClockReference also writes
        /// DebugInformation_ActiveClockDomain.
        /// </summary>
        public ClockDomainState ClockDomainState
        {
            get => _activeClockDomain;
            set => _activeClockDomain = value;
        }

        public List<CapabilityChangedEvent> CapabilityChangedEvents => CapabilityChanged;

        public DateTime TimeOfDiscovery => _discoveryTime;

        public ConnectedInterfaces ConnectedInterfaces
        {
            get => ConnectedInterface;
            set => ConnectedInterface = value;
        }

        /// <summary>Set while the entity is being read again, so the stores tell a refresh from a new entity.</summary>
        public bool EnumerationInProgress { get; set; }

        public string EntityModelChecksum { get; }

        public LockState LockState { get; private set; } = LockState.NotLocked;

        public void SetUnsolicitedRegisterState(UnsolicitedRegisterState unsolicitedRegisterState) => UnsolicitedRegisterState = unsolicitedRegisterState;

        /// <summary>
        /// Leaves both version strings untouched. A later UpdateMilanVersionIfNeeded that reads
        /// NotSupported with the same strings therefore returns false.
        /// </summary>
        public void SetMilanNonCompilant() => Milan = IsMilanConformant = MilanConformance.NotSupported;

        /// <summary>Reads the Milan versions again; tells whether anything changed.</summary>
        public bool UpdateMilanVersionIfNeeded(ControlledEntity entity)
        {
            var milanInfo = entity.getMilanInfo();
            var isMilan = entity.getCompatibilityFlags().test(ControlledEntity.CompatibilityFlag.Milan);
            // Without the Milan compatibility flag the result is NotSupported. With the flag, a
            // non-zero certification version gives Certified; otherwise, including when milanInfo
            // is null, the result is Supported.
            var milan = !isMilan ? MilanConformance.NotSupported
                : milanInfo != null && milanInfo.certificationVersion.getValue() != 0 ? MilanConformance.Certified
                : MilanConformance.Supported;
            // The specification version is taken whenever milanInfo exists, even if the Milan flag
            // is not set.
            var supported = milanInfo?.specificationVersion.ToString() ?? string.Empty;
            var advertised = isMilan ? entity.getMilanCompatibilityVersion().ToString() : string.Empty;
            if (milan == Milan && supported == SupportedMilanVersion && advertised == AdvertisedMilanVersion)
                return false;
            Milan = milan;
            IsMilanConformant = milan;
            SupportedMilanVersion = supported;
            AdvertisedMilanVersion = advertised;
            return true;
        }

        /// <summary>Takes the lock state and the locking controller; tells whether either changed.</summary>
        public bool UpdateLockState(LockState lockState, string lockingControllerId)
        {
            // NotLocked always yields 0, whatever id is passed. Otherwise, for example, "0x00AB"
            // parses to 0xAB, and text that cannot be parsed yields 0.
            var lockingController = lockState == LockState.NotLocked ? 0ul : ParseId(lockingControllerId);
            if (lockState == LockState && lockingController == LockingControllerEntityId)
                return false;
            LockState = lockState;
            LockingControllerEntityId = lockingController;
            return true;
        }

        /// <summary>Takes the new name of one of the entity's descriptors; tells whether it changed.</summary>
        public bool UpdateDescriptorName(ControlledEntityDescriptorField descriptorType, ushort descriptorIndex, string name)
        {
            switch (descriptorType)
            {
                case ControlledEntityDescriptorField.Entity:
                    // An entity rename updates both Name and CommonInformation_EntityName.
                    if (Name == name)
                        return false;
                    Name = name;
                    CommonInformation_EntityName = name;
                    return true;
                case ControlledEntityDescriptorField.Configuration:
                    // An unknown configuration index returns false and adds no entry.
                    if (!Configurations.TryGetValue(descriptorIndex, out var configuration) || configuration.Name == name)
                        return false;
                    configuration.Name = name;
                    return true;
                case ControlledEntityDescriptorField.AudioCluster:
                    var changed = false;
                    // Every cluster in either direction whose AvbIndex equals descriptorIndex is
                    // renamed. The result is true if at least one cluster changed.
                    foreach (var cluster in InputAudioClusters.Concat(OutputAudioClusters).Where(c => c.AvbIndex == descriptorIndex && c.Name != name))
                    {
                        cluster.Name = name;
                        changed = true;
                    }
                    return changed;
                // Any other descriptor type is ignored and returns false.
                default:
                    return false;
            }
        }

        /// <summary>
        /// A null or empty name is replaced by the name ConfigurationName derives from the node:
        /// the object name, or else the localized description.
        /// </summary>
        public bool UpdateConfigurationName(ControlledEntity entity, ushort configurationIndex, string name) =>
            UpdateDescriptorName(ControlledEntityDescriptorField.Configuration, configurationIndex, string.IsNullOrEmpty(name) ? ConfigurationName(entity, entity.getEntityNode().configurations[configurationIndex]) : name);

        /// <summary>Takes a stream's new default name; tells whether it changed.</summary>
        public bool UpdateStreamName(StreamType streamType, ushort streamIndex, string name)
        {
            // Only streams stored as AvdeccStream can match.
            var streams = streamType == StreamType.Input ? _inputStreams : _outputStreams;
            var stream = streams.OfType<AvdeccStream>().FirstOrDefault(s => s.Index == streamIndex);
            if (stream == null || stream.DefaultName == name)
                return false;
            // The stream is replaced with a new AvdeccStream that keeps every other value. In the
            // underlying List, the replacement ends up last.
            streams.Remove(stream);
            streams.Add(new AvdeccStream(stream.Index, name, stream.Formats, stream.RedundantStreamIndexes, stream.AvbInterfaceIndex, stream.SignalingSupported));
            return true;
        }

        /// <summary>
        /// Follows the clock domain's media clock chain: the entity that ends it is the domain's
        /// clock reference. Tells whether the domain's reference or state changed.
        /// </summary>
        public bool UpdateMediaClockReference(ushort clockDomainIndex, MediaClockChainDeque mediaClockChain, ControlledEntity entity)
        {
            // An empty chain changes nothing and returns false.
            if (mediaClockChain.empty())
                return false;
            var last = mediaClockChain.back();
            var clockDomain = _clockDomains?.FirstOrDefault(domain => domain.Index == clockDomainIndex);
            var referenceChanged = clockDomain != null && clockDomain.MediaClockReference != last.entityID.getValue();
            if (referenceChanged)
                clockDomain!.MediaClockReference = last.entityID.getValue();
            // For example, a chain of three nodes whose last node is Active means the entity is
            // locked to a stream. A chain of one node never does.
            var isLockedToStream = mediaClockChain.Count > 1 && last.status == MediaClockChainNode.Status.Active;
            // The entity can lead only when it is the entity that ends the chain.
            var leaderState = last.entityID.getValue() == EntityId ? ClockDomainLeaderState.CanBeALeader : ClockDomainLeaderState.CannotBeALeader;
            var state = new ClockDomainState(DebugInformation_CurrentSourceSignalName ?? string.Empty, leaderState, isLockedToStream);
            // When the new state equals the current one, only a change of reference is reported.
            if (state.Equals(ClockDomainState))
                return referenceChanged;
            ClockDomainState = state;
            DebugInformation_ActiveClockDomain = state;
            return true;
        }

        /// <summary>
        /// The "0x" prefix is optional and matched without regard to case. Digits are read as
        /// hexadecimal. Failure gives 0, the same value used for not locked.
        /// </summary>
        private static ulong ParseId(string id)
        {
            var text = id.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? id[2..] : id;
            return ulong.TryParse(text, System.Globalization.NumberStyles.HexNumber, null, out var value) ? value : 0ul;
        }

        private static AvdeccStream CreateStream(ControlledEntity entity, ushort index, StreamNode node)
        {
            var name = node switch
            {
                StreamInputNode input when !input.dynamicModel.objectName.empty() => input.dynamicModel.objectName.toString(),
                StreamOutputNode output when !output.dynamicModel.objectName.empty() => output.dynamicModel.objectName.toString(),
                _ => GetDefaultNameOfStream(entity, node),
            };
            // Formats are kept as raw values. Signalling always starts as false.
            return new AvdeccStream(index, name,
                node.staticModel.formats.Select(format => format.getValue()).ToList(),
                node.staticModel.redundantStreams.ToList(),
                node.staticModel.avbInterfaceIndex,
                false);
        }

        private static AvbInterface CreateAvbInterface(AvbInterfaceNode node)
        {
            var dynamicModel = node.dynamicModel;
            return new AvbInterface(
                MacAddressUtil.MacAddressToUInt64(dynamicModel.macAddress.Count > 0 ? dynamicModel.macAddress : node.staticModel.macAddress),
                dynamicModel.clockIdentity.getValue(),
                dynamicModel.gptpGrandmasterID.getValue(),
                node.staticModel.interfaceFlags,
                false,
                dynamicModel.asPath,
                dynamicModel.avbInterfaceInfo?.propagationDelay ?? 0);
        }

        /// <summary>
        /// Uses the object name when one is set, and otherwise the localized description looked up
        /// under the configuration's descriptor index.
        /// </summary>
        private static string ConfigurationName(ControlledEntity entity, ConfigurationNode node) =>
            !node.dynamicModel.objectName.empty()
                ? node.dynamicModel.objectName.toString()
                : entity.getLocalizedString(node.descriptorIndex, node.staticModel.localizedDescription).toString();

        private static List<AudioClusterStatic> CreateClusters(ControlledEntity entity, IEnumerable<KeyValuePair<ushort, StreamPortNode>> streamPorts)
        {
            var clusters = new List<AudioClusterStatic>();
            // Clusters are numbered across the stream ports of one direction; the AVB index is the cluster's descriptor.
            uint globalIndex = 0;
            foreach (var (streamPortIndex, streamPort) in streamPorts)
            {
                foreach (var (clusterIndex, cluster) in streamPort.audioClusters)
                {
                    var name = !cluster.dynamicModel.objectName.empty()
                        ? cluster.dynamicModel.objectName.toString()
                        : entity.getLocalizedString(cluster.staticModel.localizedDescription).toString();
                    clusters.Add(new AudioClusterStatic(globalIndex++, clusterIndex, streamPortIndex, name));
                }
            }
            return clusters;
        }

        private ClockDomain CreateClockDomain(ControlledEntity entity, ConfigurationNode configurationNode, ushort clockDomainIndex, ClockDomainNode node)
        {
            var clockSources = new List<IClockSource>();
            foreach (var clockSourceIndex in node.staticModel.clockSources)
            {
                // Sources listed by the domain but absent from the configuration are skipped.
                if (!configurationNode.clockSources.TryGetValue(clockSourceIndex, out var clockSourceNode))
                    continue;
                var name = !clockSourceNode.dynamicModel.objectName.empty()
                    ? clockSourceNode.dynamicModel.objectName.toString()
                    : entity.getLocalizedString(clockSourceNode.staticModel.localizedDescription).toString();
                // InputStream sources keep their location index. Every type other than Internal
                // and InputStream becomes an ExternalClockSource.
                clockSources.Add(clockSourceNode.staticModel.clockSourceType switch
                {
                    ClockSourceType.Internal => new InternalClockSource(clockSourceIndex, name),
                    ClockSourceType.InputStream => new StreamClockSource(clockSourceIndex, name, clockSourceNode.staticModel.clockSourceLocationIndex),
                    _ => new ExternalClockSource(clockSourceIndex, name),
                });
            }
            var clockDomain = new ClockDomain(clockDomainIndex, this) { ClockSources = clockSources };
            // The selection is null when the current clock source index is not among the sources
            // read.
            clockDomain.SelectedClockSource = clockSources.FirstOrDefault(source => source.Index == node.dynamicModel.clockSourceIndex);
            if (!node.mediaClockChain.empty())
                clockDomain.MediaClockReference = node.mediaClockChain.back().entityID.getValue();
            // The signal name is set before UpdateMediaClockReference so that the state it builds
            // carries the selected source's name.
            if (clockDomain.SelectedClockSource != null)
                DebugInformation_CurrentSourceSignalName = clockDomain.SelectedClockSource.Name;
            UpdateMediaClockReference(clockDomainIndex, node.mediaClockChain, entity);
            return clockDomain;
        }
    }
}
