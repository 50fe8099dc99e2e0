// Stand-in for the AVDECC bindings' controller (la.avdecc.controller), a device maker's native
// library that can't be had here. It stands for the AVB network: no physical device is ever found.
// Virtual entities (loaded from a network-state file, created from an entity-model file) live in
// memory, take the commands, change their state and call the registered observers.
using la.avdecc.controller.model;
using la.avdecc.entity;
using la.avdecc.entity.model;
using static la.avdecc.entity.LocalEntity;

namespace la.avdecc.controller
{
    /// <summary>Thrown when an entity or one of its descriptors is not known to the controller.</summary>
    public class ControlledEntityException : Exception
    {
        public ControlledEntityException(string message) : base(message) { }
    }

    /// <summary>An entity that the controller knows, with its whole descriptor tree.</summary>
    public class ControlledEntity
    {
        public enum CompatibilityFlag : uint
        {
            None = 0,
            IEEE17221 = 1u << 0,
            Milan = 1u << 1,
            IEEE17221Warning = 1u << 2,
            MilanWarning = 1u << 3,
            Misbehaving = 1u << 4,
            Redundancy = 1u << 5,
        }

        public class CompatibilityFlags : la.avdecc.controller.CompatibilityFlags
        {
            public CompatibilityFlags() { }

            public CompatibilityFlags(ulong bits) : base(bits) { }
        }

        /// <summary>One change of the entity's compatibility, with its reason.</summary>
        public class CompatibilityChangedEvent
        {
            public string message { get; set; } = "";
            public DateTime time { get; set; } = DateTime.Now;
        }

        public class Diagnostics
        {
            public HashSet<ushort> streamInputOverLatency { get; set; } = new();
        }

        internal ControlledEntity(Entity entity, EntityNode entityNode, bool isVirtual)
        {
            this.entity = entity;
            this.entityNode = entityNode;
            virtualEntity = isVirtual;
        }

        internal Entity entity { get; set; }
        internal EntityNode entityNode { get; set; }
        internal bool virtualEntity { get; }
        internal MilanInfo? milanInfo { get; set; }
        internal MilanVersion milanCompatibilityVersion { get; set; } = new();
        internal CompatibilityFlags compatibilityFlags { get; set; } = new();
        internal CompatibilityChangedEvents compatibilityChangedEvents { get; } = new();
        internal MilanDynamicState milanDynamicState { get; set; } = new();
        internal LockState lockState { get; set; } = LockState.NotLocked;
        internal UniqueIdentifier lockingController { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        internal bool identifying { get; set; }
        internal ulong aecpRetryCounter { get; set; }
        internal ulong aecpTimeoutCounter { get; set; }
        internal Diagnostics diagnostics { get; } = new();

        /// <summary>What the entity says of itself: its id and name.</summary>
        public class EntityDescription
        {
            public UniqueIdentifier entityID { get; init; } = UniqueIdentifier.getNullUniqueIdentifier();
            public string entityName { get; init; } = "";
        }

        public Entity getEntity() => entity;

        public EntityDescription getEntityDescription() => new() { entityID = entity.getEntityID(), entityName = entityNode.dynamicModel.entityName.toString() };

        public bool isVirtual() => virtualEntity;

        public EntityNode getEntityNode() => entityNode;

        public ushort getCurrentConfigurationIndex() => entityNode.dynamicModel.currentConfiguration;

        public ConfigurationNode getCurrentConfigurationNode() => getConfigurationNode(getCurrentConfigurationIndex());

        public ConfigurationNode getConfigurationNode(ushort configurationIndex) =>
            entityNode.configurations.TryGetValue(configurationIndex, out var node) ? node : throw new ControlledEntityException($"Invalid configuration index {configurationIndex}");

        public StreamInputNode getStreamInputNode(ushort configurationIndex, ushort streamIndex) =>
            Find(getConfigurationNode(configurationIndex).streamInputs, streamIndex, "stream input");

        public StreamOutputNode getStreamOutputNode(ushort configurationIndex, ushort streamIndex) =>
            Find(getConfigurationNode(configurationIndex).streamOutputs, streamIndex, "stream output");

        public ClockDomainNode getClockDomainNode(ushort configurationIndex, ushort clockDomainIndex) =>
            Find(getConfigurationNode(configurationIndex).clockDomains, clockDomainIndex, "clock domain");

        public AudioUnitNode getAudioUnitNode(ushort configurationIndex, ushort audioUnitIndex) =>
            Find(getConfigurationNode(configurationIndex).audioUnits, audioUnitIndex, "audio unit");

        public StreamPortNode getStreamPortInputNode(ushort configurationIndex, ushort streamPortIndex) =>
            Find(new StreamPortNodeMap().Also(map => AddAll(map, getConfigurationNode(configurationIndex).audioUnits.Values.SelectMany(u => u.streamPortInputs))), streamPortIndex, "stream port input");

        public StreamPortNode getStreamPortOutputNode(ushort configurationIndex, ushort streamPortIndex) =>
            Find(new StreamPortNodeMap().Also(map => AddAll(map, getConfigurationNode(configurationIndex).audioUnits.Values.SelectMany(u => u.streamPortOutputs))), streamPortIndex, "stream port output");

        public AudioClusterNode getAudioClusterNode(ushort configurationIndex, ushort clusterIndex) =>
            getConfigurationNode(configurationIndex).audioUnits.Values
                .SelectMany(u => u.streamPortInputs.Values.Concat(u.streamPortOutputs.Values))
                .SelectMany(p => p.audioClusters)
                .Where(pair => pair.Key == clusterIndex).Select(pair => pair.Value).FirstOrDefault()
            ?? throw new ControlledEntityException($"Invalid audio cluster index {clusterIndex}");

        /// <summary>The mappings of a stream port input, as held in its dynamic audio map.</summary>
        public AudioMappingVector getStreamPortInputAudioMappings(ushort streamPortIndex) =>
            new(getStreamPortInputNode(getCurrentConfigurationIndex(), streamPortIndex).dynamicModel.dynamicAudioMap);

        /// <summary>The mappings of a stream port output to the primary streams only (redundant secondaries left out).</summary>
        public AudioMappingVector getStreamPortOutputNonRedundantAudioMappings(ushort streamPortIndex)
        {
            var configuration = getCurrentConfigurationNode();
            var mappings = getStreamPortOutputNode(getCurrentConfigurationIndex(), streamPortIndex).dynamicModel.dynamicAudioMap;
            return new(mappings.Where(m => !IsSecondaryRedundant(configuration.streamOutputs, m.streamIndex)));
        }

        /// <summary>The text of a localized string reference in the current configuration; empty when there is none.</summary>
        public AvdeccFixedString getLocalizedString(LocalizedStringReference reference) => getLocalizedString(getCurrentConfigurationIndex(), reference);

        public AvdeccFixedString getLocalizedString(ushort configurationIndex, LocalizedStringReference reference) =>
            reference.isValid() && entityNode.configurations.TryGetValue(configurationIndex, out var node) && node.localizedStrings.TryGetValue(reference.getValue(), out var text)
                ? new AvdeccFixedString(text)
                : new AvdeccFixedString();

        public MilanInfo? getMilanInfo() => milanInfo;

        public MilanVersion getMilanCompatibilityVersion() => milanCompatibilityVersion;

        public CompatibilityFlags getCompatibilityFlags() => compatibilityFlags;

        public CompatibilityChangedEvents getCompatibilityChangedEvents() => compatibilityChangedEvents;

        public MilanDynamicState getMilanDynamicState() => milanDynamicState;

        public LockState getLockState() => lockState;

        public UniqueIdentifier getLockingControllerID() => lockingController;

        public bool isIdentifying() => identifying;

        public ulong getAecpRetryCounter() => aecpRetryCounter;

        public ulong getAecpTimeoutCounter() => aecpTimeoutCounter;

        public Diagnostics getDiagnostics() => diagnostics;

        public bool isTalker() => entity.getTalkerCapabilities().test(TalkerCapability.Implemented);

        public bool isListener() => entity.getListenerCapabilities().test(ListenerCapability.Implemented);

        public bool isMilanRedundant() => milanInfo?.featuresFlags.test(MilanInfoFeaturesFlag.Redundancy) == true;

        /// <summary>Tells whether the entity has an identify control; its target is the entity itself.</summary>
        public bool getPrimaryAemSupported(ref UniqueIdentifier targetEID)
        {
            targetEID = entity.getEntityID();
            return entity.getEntityCapabilities().test(EntityCapability.AemSupported);
        }

        private static bool IsSecondaryRedundant(StreamOutputNodeMap outputs, ushort streamIndex) =>
            outputs.TryGetValue(streamIndex, out var node) && node.staticModel.redundantStreams.Any(other => other < streamIndex);

        private static TNode Find<TNode>(SortedDictionary<ushort, TNode> map, ushort index, string what) =>
            map.TryGetValue(index, out var node) ? node : throw new ControlledEntityException($"Invalid {what} index {index}");

        private static void AddAll(StreamPortNodeMap map, IEnumerable<KeyValuePair<ushort, StreamPortNode>> nodes)
        {
            foreach (var (index, node) in nodes)
                map[index] = node;
        }
    }

    /// <summary>The compatibility of an entity with the standards (IEEE 1722.1, Milan).</summary>
    public class CompatibilityFlags : EnumBitfield<ControlledEntity.CompatibilityFlag>
    {
        public CompatibilityFlags() { }

        public CompatibilityFlags(ulong bits) : base(bits) { }
    }

    internal static class ObjectExtensions
    {
        public static T Also<T>(this T value, Action<T> action)
        {
            action(value);
            return value;
        }
    }

    public class CompatibilityChangedEvents : List<ControlledEntity.CompatibilityChangedEvent>
    {
        public new CompatibilityChangedEventsEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class CompatibilityChangedEventsEnumerator(IEnumerator<ControlledEntity.CompatibilityChangedEvent> inner) : WrappedEnumerator<ControlledEntity.CompatibilityChangedEvent>(inner);
    }

    /// <summary>Holds an entity while the caller reads it; invalid when the entity is not known.</summary>
    public sealed class ControlledEntityGuard : IDisposable
    {
        private readonly ControlledEntity? _entity;

        internal ControlledEntityGuard(ControlledEntity? entity) => _entity = entity;

        public bool isValid() => _entity != null;

        public ControlledEntity getEntity() => _entity ?? throw new ControlledEntityException("Entity not controlled");

        public ushort getCurrentConfigurationIndex() => getEntity().getCurrentConfigurationIndex();

        public StreamOutputNode getStreamOutputNode(ushort configurationIndex, ushort streamIndex) => getEntity().getStreamOutputNode(configurationIndex, streamIndex);

        public StreamInputNode getStreamInputNode(ushort configurationIndex, ushort streamIndex) => getEntity().getStreamInputNode(configurationIndex, streamIndex);

        /// <summary>
        /// Dispose does nothing in this stub, so no lock is taken or released; the library's guard
        /// keeps the entity locked against changes until it is disposed.
        /// </summary>
        public void Dispose() { }
    }
}
