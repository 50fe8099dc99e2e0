// Stand-in for the AVDECC bindings' automation layer (la.atdeccAutomation), a device maker's native
// library that can't be had here. An automation controller keeps, for each entity, the
// configuration the project wants it to have (name, clock, names, formats, connections, channel
// mappings) and applies it to the entity through the controller it is online on; the observers hear
// how it went.
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.controller.model;
using la.avdecc.entity.model;
using la.avdecc.entity.model.jsonSerializer;
using static la.avdecc.entity.LocalEntity;

namespace std.chrono
{
    /// <summary>A duration in nanoseconds.</summary>
    public sealed class nanoseconds
    {
        private readonly long _count;

        public nanoseconds(long count) => _count = count;

        public long count() => _count;
    }
}

namespace la.atdeccAutomation
{
    /// <summary>The clock source an entity configuration asks for; 20 + n is input stream n.</summary>
    public enum ClockSource : ushort
    {
        Internal = 0,
        External = 1,
        InputStream = 20,
    }

    public class ChannelMapping
    {
        public ushort streamIndex { get; set; }
        public ushort streamChannel { get; set; }
        public ushort clusterIndex { get; set; }
    }

    public class ChannelMappings : List<ChannelMapping>
    {
    }

    public class StreamNames : Dictionary<ushort, AvdeccFixedString>
    {
    }

    public class StreamFormatMap : Dictionary<ushort, StreamFormat>
    {
    }

    public class StreamPresentationTimes : Dictionary<ushort, std.chrono.nanoseconds>
    {
    }

    public class TalkerIdentifications : Dictionary<ushort, StreamIdentification>
    {
    }

    public class UniqueIdentifierVector : List<UniqueIdentifier>
    {
    }

    /// <summary>A system's id and name, as an entity configuration carries them.</summary>
    public class SystemUniqueInfo
    {
        public SystemUniqueInfo(UniqueIdentifier first, AvdeccFixedString second)
        {
            this.first = first;
            this.second = second;
        }

        public UniqueIdentifier first { get; }
        public AvdeccFixedString second { get; }
    }

    /// <summary>The state an entity is to be put in.</summary>
    public class EntityConfiguration
    {
        public enum Status
        {
            NONE = 0,
            OUTDATED = 1,
            UNKNOWN_CHANNEL_COUNT = 2,
            ORPHAN_AEM_STREAM_OUTPUT = 3,
            ORPHAN_AEM_STREAM_INPUT = 4,
            FORMAT_MISMATCH = 5,
        }

        public enum PendingReason
        {
            BINDING = 0,
            STREAM_STARTING = 1,
            STREAM_STOPPING = 2,
            ENABLING_CODEC = 3,
            DISABLING_CODEC = 4,
            NETWORK_OPERATION = 5,
            ACMP_TIMEOUT = 6,
        }

        public class TalkerConfiguration
        {
            public ChannelMappings channelMappings { get; set; } = new();
            public StreamPresentationTimes streamPresentationTimes { get; set; } = new();
            public StreamNames streamNames { get; set; } = new();
            public StreamFormatMap streamFormats { get; set; } = new();
        }

        public class ListenerConfiguration
        {
            public TalkerIdentifications talkerIdentifications { get; set; } = new();
            public ChannelMappings channelMappings { get; set; } = new();
            public StreamNames streamNames { get; set; } = new();
            public StreamFormatMap disconnectedStreamFormats { get; set; } = new();
        }

        /// <summary>Null leaves the entity's name as it is; an empty name clears it.</summary>
        public AvdeccFixedString? entityName { get; set; }
        public ClockSource? clockSource { get; set; }
        public StreamNames clusterNames { get; set; } = new();
        public SystemUniqueInfo? systemUniqueInfo { get; set; }
        public TalkerConfiguration? talkerConfiguration { get; set; }
        public ListenerConfiguration? listenerConfiguration { get; set; }
    }

    /// <summary>What a network-state file says of one entity, read without loading it.</summary>
    public class AnsStreamInfo
    {
        public StreamFormat streamFormat { get; set; } = new();
        public ushort avbInterfaceIndex { get; set; }
        public List<ushort> redundantStreams { get; set; } = new();
    }

    public class AnsStreamInputInfos : Dictionary<ushort, AnsStreamInfo>
    {
    }

    public class AnsStreamOutputInfos : Dictionary<ushort, AnsStreamInfo>
    {
    }

    public class AnsFileInfo
    {
        public UniqueIdentifier entityModelID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        public string entityName { get; set; } = "";
        public string? vendorName { get; set; }
        public string? modelName { get; set; }
        public MacAddress macAddress { get; set; } = new();
        public bool isMilanCompliant { get; set; }
        public bool isMilanRedundant { get; set; }
        public ushort currentConfigurationIndex { get; set; }
        public SamplingRate currentSamplingRate { get; set; } = new();
        public List<ushort> inputClusterIndexes { get; set; } = new();
        public List<ushort> outputClusterIndexes { get; set; } = new();
        public AnsStreamInputInfos streamInputInfos { get; set; } = new();
        public AnsStreamOutputInfos streamOutputInfos { get; set; } = new();
        public EntityConfiguration entityConfiguration { get; set; } = new();
    }

    public class AnsFileInfoResult
    {
        public DeserializationError error { get; set; }
        public string errorMessage { get; set; } = "";
        public Dictionary<UniqueIdentifier, AnsFileInfo> fileInfos { get; set; } = new();
    }

    /// <summary>The module's free functions.</summary>
    public static class atdeccAutomation
    {
        /// <summary>Reads what a network-state file says of each entity, and the configuration that would put an entity in that state.</summary>
        public static AnsFileInfoResult getAnsFileInfoFromJsonNetworkState(AutomationController? automationController, string filePath, Flags flags, bool continueOnError)
        {
            NetworkState state;
            try
            {
                state = NetworkStateFile.Read<NetworkState>(filePath);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or System.Text.Json.JsonException)
            {
                var error = NetworkStateFile.ReadError(e);
                return new AnsFileInfoResult { error = error.Item1, errorMessage = error.Item2 };
            }
            if (state.dumpVersion != NetworkStateFile.DumpVersion)
                return new AnsFileInfoResult { error = DeserializationError.UnsupportedDumpVersion, errorMessage = $"Unsupported dump version {state.dumpVersion}" };
            var result = new AnsFileInfoResult();
            foreach (var record in state.entities)
                result.fileInfos[record.common.entityID] = FileInfo(record);
            return result;
        }

        private static AnsFileInfo FileInfo(EntityRecord record)
        {
            var node = record.entityNode;
            var configurationIndex = node.dynamicModel.currentConfiguration;
            var configuration = node.configurations.GetValueOrDefault(configurationIndex) ?? new ConfigurationNode();
            var audioUnits = configuration.audioUnits.Values.ToList();
            string? Text(LocalizedStringReference reference) =>
                reference.isValid() && configuration.localizedStrings.TryGetValue(reference.getValue(), out var text) ? text : null;
            var info = new AnsFileInfo
            {
                entityModelID = record.common.entityModelID,
                entityName = node.dynamicModel.entityName.toString(),
                vendorName = Text(node.staticModel.vendorNameString),
                modelName = Text(node.staticModel.modelNameString),
                macAddress = record.interfaces.Values.FirstOrDefault()?.macAddress ?? new MacAddress(),
                isMilanCompliant = new ControlledEntity.CompatibilityFlags(record.compatibilityFlags).test(ControlledEntity.CompatibilityFlag.Milan),
                isMilanRedundant = record.milanInfo?.featuresFlags.test(MilanInfoFeaturesFlag.Redundancy) == true,
                currentConfigurationIndex = configurationIndex,
                currentSamplingRate = audioUnits.FirstOrDefault()?.dynamicModel.currentSamplingRate ?? new SamplingRate(),
                inputClusterIndexes = audioUnits.SelectMany(u => u.streamPortInputs.Values).SelectMany(p => p.audioClusters.Keys).ToList(),
                outputClusterIndexes = audioUnits.SelectMany(u => u.streamPortOutputs.Values).SelectMany(p => p.audioClusters.Keys).ToList(),
                entityConfiguration = AutomationController.ConfigurationOf(record.common.entityID, node, record.milanDynamicState),
            };
            foreach (var (index, input) in configuration.streamInputs)
                info.streamInputInfos[index] = new AnsStreamInfo { streamFormat = input.dynamicModel.streamFormat, avbInterfaceIndex = input.staticModel.avbInterfaceIndex, redundantStreams = input.staticModel.redundantStreams };
            foreach (var (index, output) in configuration.streamOutputs)
                info.streamOutputInfos[index] = new AnsStreamInfo { streamFormat = output.dynamicModel.streamFormat, avbInterfaceIndex = output.staticModel.avbInterfaceIndex, redundantStreams = output.staticModel.redundantStreams };
            return info;
        }
    }

    /// <summary>
    /// Keeps the configuration wanted for each entity and applies it through the controller it is
    /// online on, now and each time the entity comes online.
    /// </summary>
    public class AutomationController : IDisposable
    {
        /// <summary>Told how the configurations of the entities fare.</summary>
        public abstract class Observer
        {
            public virtual void onEntityOfflinePromptRequested(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status) { }
            public virtual void onEntityResetPromptRequested(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status) { }
            public virtual void onEntityConfigurationHasEnded(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status) { }
            public virtual void onEntityConfigurationPending(Controller controller, UniqueIdentifier entityID, EntityConfiguration.PendingReason pendingReason, UniqueIdentifierVector processOfflineStreamInputConnections) { }
            public virtual void onEntityConfigurationWaitingForPeersTimeout(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status, UniqueIdentifierVector peerEntityIDs) { }
            public virtual void onEntityConfigurationTalkerFailed(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status) { }
            public virtual void onEntityConfigurationListenerFailed(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status) { }
            public virtual void onEntityConfigurationPeerFailed(Controller controller, UniqueIdentifier entityID, EntityConfiguration.Status status, UniqueIdentifierVector peerEntityIDs) { }
            public virtual void onReset(Controller controller, UniqueIdentifier entityID, UniqueIdentifierVector listenerIDs) { }
            public virtual void onDisable(Controller controller, UniqueIdentifier entityID, UniqueIdentifierVector listenerIDs) { }
            public virtual void onEnable(Controller controller, UniqueIdentifier entityID, UniqueIdentifierVector listenerIDs) { }
        }

        private readonly object _lock = new();
        private readonly List<Observer> _observers = new();
        private readonly Dictionary<ulong, EntityConfiguration> _configurations = new();
        private readonly OnlineObserver _onlineObserver;
        private Controller? _controller;

        private AutomationController() => _onlineObserver = new OnlineObserver(this);

        public static AutomationController create() => new();

        public void registerObserver(Observer observer, bool promiscuous)
        {
            lock (_lock)
            {
                if (!_observers.Contains(observer))
                    _observers.Add(observer);
            }
        }

        public void unregisterObserver(Observer observer)
        {
            lock (_lock)
                _observers.Remove(observer);
        }

        /// <summary>Works through this controller from now on, and applies every configuration held.</summary>
        public void setOnline(Controller controller)
        {
            setOffline();
            _controller = controller;
            controller.registerObserver(_onlineObserver);
            foreach (var (entityId, _) in Configurations())
                Apply(new UniqueIdentifier(entityId));
        }

        public void setOffline()
        {
            _controller?.unregisterObserver(_onlineObserver);
            _controller = null;
        }

        public bool isOnline() => _controller != null;

        /// <summary>Keeps the configuration for the entity and applies it now when the entity is online.</summary>
        public void setEntityConfiguration(UniqueIdentifier entityID, EntityConfiguration configuration)
        {
            lock (_lock)
                _configurations[entityID.getValue()] = configuration;
            Apply(entityID);
        }

        public void removeEntityConfiguration(UniqueIdentifier entityID)
        {
            lock (_lock)
                _configurations.Remove(entityID.getValue());
        }

        public EntityConfiguration? getEntityConfiguration(UniqueIdentifier entityID)
        {
            lock (_lock)
                return _configurations.GetValueOrDefault(entityID.getValue());
        }

        public void Dispose() => setOffline();

        private List<KeyValuePair<ulong, EntityConfiguration>> Configurations()
        {
            lock (_lock)
                return _configurations.ToList();
        }

        private void NotifyObservers(Action<Observer> callback)
        {
            List<Observer> observers;
            lock (_lock)
                observers = _observers.ToList();
            foreach (var observer in observers)
                callback(observer);
        }

        /// <summary>Puts an online entity in the state its configuration asks for.</summary>
        private void Apply(UniqueIdentifier entityID)
        {
            var controller = _controller;
            var configuration = getEntityConfiguration(entityID);
            if (controller == null || configuration == null)
                return;
            var entity = controller.Find(entityID);
            if (entity == null)
                return;

            var failures = new List<AemCommandStatus>();
            void Check(ControlledEntity? _, AemCommandStatus status)
            {
                if (status != AemCommandStatus.Success)
                    failures.Add(status);
            }

            var configurationIndex = entity.getCurrentConfigurationIndex();
            var node = entity.getCurrentConfigurationNode();
            if (configuration.entityName is { } entityName && !entityName.Equals(entity.getEntityNode().dynamicModel.entityName))
                controller.setEntityName(entityID, entityName, Check);
            if (configuration.clockSource is { } clockSource && node.clockDomains.Count > 0)
            {
                var wanted = ClockSourceIndexOf(node, clockSource);
                if (wanted is { } clockSourceIndex && node.clockDomains.First().Value.dynamicModel.clockSourceIndex != clockSourceIndex)
                    controller.setClockSource(entityID, node.clockDomains.First().Key, clockSourceIndex, Check);
            }
            foreach (var (clusterIndex, name) in configuration.clusterNames)
                controller.setAudioClusterName(entityID, configurationIndex, clusterIndex, name, Check);
            if (configuration.systemUniqueInfo is { } systemUniqueInfo)
                controller.setSystemUniqueID(entityID, systemUniqueInfo.first, systemUniqueInfo.second, Check);

            if (configuration.talkerConfiguration is { } talker)
            {
                foreach (var (streamIndex, name) in talker.streamNames)
                    controller.setStreamOutputName(entityID, configurationIndex, streamIndex, name, Check);
                foreach (var (streamIndex, format) in talker.streamFormats)
                {
                    if (node.streamOutputs.TryGetValue(streamIndex, out var output) && !output.dynamicModel.streamFormat.Equals(format))
                        controller.setStreamOutputFormat(entityID, streamIndex, format, Check);
                }
                foreach (var (streamIndex, presentationTime) in talker.streamPresentationTimes)
                    controller.setStreamOutputPresentationTimeOffset(entityID, streamIndex, (uint)presentationTime.count(), Check);
                ApplyMappings(controller, entity, entityID, talker.channelMappings, isInput: false, Check);
            }

            if (configuration.listenerConfiguration is { } listener)
            {
                foreach (var (streamIndex, name) in listener.streamNames)
                    controller.setStreamInputName(entityID, configurationIndex, streamIndex, name, Check);
                foreach (var (streamIndex, talkerStream) in listener.talkerIdentifications)
                {
                    if (!node.streamInputs.TryGetValue(streamIndex, out var input))
                        continue;
                    var listenerStream = new StreamIdentification { entityID = entityID, streamIndex = streamIndex };
                    var current = input.dynamicModel.connectionInfo;
                    var isConnected = current.state != StreamInputConnectionInfo.State.NotConnected;
                    if (!talkerStream.entityID.isValid())
                    {
                        // An invalid talker asks for the stream to be left unconnected.
                        if (isConnected)
                            controller.disconnectStream(current.talkerStream, listenerStream);
                        if (listener.disconnectedStreamFormats.TryGetValue(streamIndex, out var format) && !input.dynamicModel.streamFormat.Equals(format))
                            controller.setStreamInputFormat(entityID, streamIndex, format, Check);
                    }
                    else if (!isConnected || !current.talkerStream.Equals(talkerStream))
                    {
                        controller.connectStream(talkerStream, listenerStream, (_, _, status) =>
                        {
                            if (status != ControlStatus.Success)
                                NotifyObservers(o => o.onEntityConfigurationPeerFailed(controller, entityID, EntityConfiguration.Status.NONE, new UniqueIdentifierVector { talkerStream.entityID }));
                        });
                    }
                }
                ApplyMappings(controller, entity, entityID, listener.channelMappings, isInput: true, Check);
            }

            NotifyObservers(o =>
            {
                if (failures.Count == 0)
                    o.onEntityConfigurationHasEnded(controller, entityID, EntityConfiguration.Status.NONE);
                else if (configuration.listenerConfiguration != null)
                    o.onEntityConfigurationListenerFailed(controller, entityID, EntityConfiguration.Status.OUTDATED);
                else
                    o.onEntityConfigurationTalkerFailed(controller, entityID, EntityConfiguration.Status.OUTDATED);
            });
        }

        private static ushort? ClockSourceIndexOf(ConfigurationNode node, ClockSource clockSource)
        {
            foreach (var (index, source) in node.clockSources)
            {
                var model = source.staticModel;
                var matches = clockSource switch
                {
                    ClockSource.Internal => model.clockSourceType == ClockSourceType.Internal,
                    ClockSource.External => model.clockSourceType == ClockSourceType.External,
                    _ => model.clockSourceType == ClockSourceType.InputStream && model.clockSourceLocationIndex == (ushort)clockSource - (ushort)ClockSource.InputStream,
                };
                if (matches)
                    return index;
            }
            return null;
        }

        /// <summary>Maps each stream channel onto its cluster in the dynamic map of the stream port holding that cluster; a port that none of them maps onto is left with no mappings.</summary>
        private static void ApplyMappings(Controller controller, ControlledEntity entity, UniqueIdentifier entityID, ChannelMappings mappings, bool isInput, Action<ControlledEntity?, AemCommandStatus> check)
        {
            var ports = entity.getCurrentConfigurationNode().audioUnits.Values.SelectMany(u => isInput ? u.streamPortInputs : u.streamPortOutputs).ToList();
            foreach (var (portIndex, port) in ports)
            {
                var first = port.staticModel.baseCluster;
                var last = first + port.staticModel.numberOfClusters;
                var portMappings = new AudioMappingVector(mappings
                    .Where(m => m.clusterIndex >= first && m.clusterIndex < last)
                    .Select(m => new AudioMapping { streamIndex = m.streamIndex, streamChannel = m.streamChannel, clusterOffset = (ushort)(m.clusterIndex - first), clusterChannel = 0 }));
                if (portMappings.Count == 0 && port.dynamicModel.dynamicAudioMap.Count == 0)
                    continue;
                if (isInput)
                    controller.setStreamPortInputAudioMappings(entityID, portIndex, portMappings, check);
                else
                    controller.setStreamPortOutputAudioMappings(entityID, portIndex, portMappings, check);
            }
        }

        /// <summary>The configuration that puts an entity in the state it has now.</summary>
        internal static EntityConfiguration ConfigurationOf(UniqueIdentifier entityID, EntityNode node, MilanDynamicState milanDynamicState)
        {
            var configuration = node.configurations.GetValueOrDefault(node.dynamicModel.currentConfiguration) ?? new ConfigurationNode();
            var result = new EntityConfiguration { entityName = node.dynamicModel.entityName };
            var domain = configuration.clockDomains.Values.FirstOrDefault();
            if (domain != null && configuration.clockSources.TryGetValue(domain.dynamicModel.clockSourceIndex, out var source))
            {
                result.clockSource = source.staticModel.clockSourceType switch
                {
                    ClockSourceType.Internal => ClockSource.Internal,
                    ClockSourceType.External => ClockSource.External,
                    _ => (ClockSource)((ushort)ClockSource.InputStream + source.staticModel.clockSourceLocationIndex),
                };
            }
            var ports = configuration.audioUnits.Values.ToList();
            foreach (var (clusterIndex, cluster) in ports.SelectMany(u => u.streamPortInputs.Values.Concat(u.streamPortOutputs.Values)).SelectMany(p => p.audioClusters))
            {
                if (!cluster.dynamicModel.objectName.empty())
                    result.clusterNames[clusterIndex] = cluster.dynamicModel.objectName;
            }
            if (milanDynamicState.systemUniqueID.isValid())
                result.systemUniqueInfo = new SystemUniqueInfo(milanDynamicState.systemUniqueID, milanDynamicState.systemName);
            if (configuration.streamOutputs.Count > 0)
            {
                var talker = new EntityConfiguration.TalkerConfiguration();
                foreach (var (index, output) in configuration.streamOutputs)
                {
                    talker.streamNames[index] = output.dynamicModel.objectName;
                    talker.streamFormats[index] = output.dynamicModel.streamFormat;
                    if (output.dynamicModel.presentationTimeOffset is { } offset)
                        talker.streamPresentationTimes[index] = offset;
                }
                talker.channelMappings.AddRange(Mappings(ports.SelectMany(u => u.streamPortOutputs.Values)));
                result.talkerConfiguration = talker;
            }
            if (configuration.streamInputs.Count > 0)
            {
                var listener = new EntityConfiguration.ListenerConfiguration();
                foreach (var (index, input) in configuration.streamInputs)
                {
                    listener.streamNames[index] = input.dynamicModel.objectName;
                    var info = input.dynamicModel.connectionInfo;
                    listener.talkerIdentifications[index] = info.state != StreamInputConnectionInfo.State.NotConnected
                        ? info.talkerStream
                        : new StreamIdentification { entityID = new UniqueIdentifier(0) };
                    if (info.state == StreamInputConnectionInfo.State.NotConnected)
                        listener.disconnectedStreamFormats[index] = input.dynamicModel.streamFormat;
                }
                listener.channelMappings.AddRange(Mappings(ports.SelectMany(u => u.streamPortInputs.Values)));
                result.listenerConfiguration = listener;
            }
            return result;
        }

        private static IEnumerable<ChannelMapping> Mappings(IEnumerable<StreamPortNode> ports) =>
            ports.SelectMany(p => p.dynamicModel.dynamicAudioMap.Select(m => new ChannelMapping
            {
                streamIndex = m.streamIndex,
                streamChannel = m.streamChannel,
                clusterIndex = (ushort)(p.staticModel.baseCluster + m.clusterOffset),
            }));

        /// <summary>Applies an entity's configuration each time it comes online.</summary>
        private sealed class OnlineObserver : Controller.DefaultedObserver
        {
            private readonly AutomationController _owner;

            public OnlineObserver(AutomationController owner) => _owner = owner;

            public override void onEntityOnline(Controller controller, ControlledEntity entity) => _owner.Apply(entity.getEntity().getEntityID());
        }
    }
}
