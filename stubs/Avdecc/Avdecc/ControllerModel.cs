// Stand-in for the AVDECC bindings' controller model (la.avdecc.controller.model), a device maker's
// native library that can't be had here: the tree of descriptor nodes that a controlled entity is
// made of, each with its static and dynamic values.
using la.avdecc.entity.model;

namespace la.avdecc.controller.model
{
    public enum LockState
    {
        Undefined = 0,
        NotLocked = 1,
        TryLock = 2,
        Locked = 3,
        LockedByOther = 4,
    }

    /// <summary>A map of nodes by descriptor index, enumerated in index order.</summary>
    public class NodeMap<TNode> : SortedDictionary<ushort, TNode>
    {
    }

    public class ConfigurationNodeMap : NodeMap<ConfigurationNode>
    {
        public new ConfigurationNodeMapEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class ConfigurationNodeMapEnumerator(IEnumerator<KeyValuePair<ushort, ConfigurationNode>> inner) : WrappedEnumerator<KeyValuePair<ushort, ConfigurationNode>>(inner);
    }

    public class AudioUnitNodeMap : NodeMap<AudioUnitNode>
    {
        public new AudioUnitNodeMapEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class AudioUnitNodeMapEnumerator(IEnumerator<KeyValuePair<ushort, AudioUnitNode>> inner) : WrappedEnumerator<KeyValuePair<ushort, AudioUnitNode>>(inner);
    }

    public class StreamInputNodeMap : NodeMap<StreamInputNode>
    {
        public new StreamInputNodeMapEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class StreamInputNodeMapEnumerator(IEnumerator<KeyValuePair<ushort, StreamInputNode>> inner) : WrappedEnumerator<KeyValuePair<ushort, StreamInputNode>>(inner);
    }

    public class StreamOutputNodeMap : NodeMap<StreamOutputNode>
    {
        public new StreamOutputNodeMapEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class StreamOutputNodeMapEnumerator(IEnumerator<KeyValuePair<ushort, StreamOutputNode>> inner) : WrappedEnumerator<KeyValuePair<ushort, StreamOutputNode>>(inner);
    }

    public class AvbInterfaceNodeMap : NodeMap<AvbInterfaceNode>
    {
        public new AvbInterfaceNodeMapEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class AvbInterfaceNodeMapEnumerator(IEnumerator<KeyValuePair<ushort, AvbInterfaceNode>> inner) : WrappedEnumerator<KeyValuePair<ushort, AvbInterfaceNode>>(inner);
    }

    public class ClockDomainNodeMap : NodeMap<ClockDomainNode>
    {
        public new ClockDomainNodeMapEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class ClockDomainNodeMapEnumerator(IEnumerator<KeyValuePair<ushort, ClockDomainNode>> inner) : WrappedEnumerator<KeyValuePair<ushort, ClockDomainNode>>(inner);
    }

    public class ClockSourceNodeMap : NodeMap<ClockSourceNode>
    {
    }

    public class StreamPortNodeMap : NodeMap<StreamPortNode>
    {
    }

    public class AudioClusterNodeMap : NodeMap<AudioClusterNode>
    {
    }

    public class AudioMapNodeMap : NodeMap<AudioMapNode>
    {
    }

    public class ControlNodeMap : NodeMap<ControlNode>
    {
    }

    /// <summary>A list of descriptor indexes.</summary>
    public class DescriptorVector : List<ushort>
    {
        public new DescriptorVectorEnumerator GetEnumerator() => new(base.GetEnumerator());
        public sealed class DescriptorVectorEnumerator(IEnumerator<ushort> inner) : WrappedEnumerator<ushort>(inner);
    }

    /// <summary>Any node of the tree: the descriptor it stands for.</summary>
    public class EntityModelNode
    {
        public DescriptorType descriptorType { get; set; }
        public ushort descriptorIndex { get; set; }
    }

    public class EntityNodeStaticModel
    {
        public LocalizedStringReference vendorNameString { get; set; } = new();
        public LocalizedStringReference modelNameString { get; set; } = new();
    }

    public class EntityNodeDynamicModel
    {
        public AvdeccFixedString entityName { get; set; } = new();
        public AvdeccFixedString groupName { get; set; } = new();
        public AvdeccFixedString firmwareVersion { get; set; } = new();
        public AvdeccFixedString serialNumber { get; set; } = new();
        public ushort currentConfiguration { get; set; }

        /// <summary>The id of the entity the node belongs to.</summary>
        public ulong entityId { get; set; }
    }

    public class EntityNode : EntityModelNode
    {
        public EntityNodeStaticModel staticModel { get; set; } = new();
        public EntityNodeDynamicModel dynamicModel { get; set; } = new();
        public ConfigurationNodeMap configurations { get; set; } = new();
    }

    public class ConfigurationNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
    }

    public class ConfigurationNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
        public bool isActiveConfiguration { get; set; }
    }

    /// <summary>
    /// In this stub a configuration holds only the child maps below. The library's configuration
    /// node also has others, such as jack inputs, jack outputs and memory objects.
    /// </summary>
    public class ConfigurationNode : EntityModelNode
    {
        public ConfigurationNodeStaticModel staticModel { get; set; } = new();
        public ConfigurationNodeDynamicModel dynamicModel { get; set; } = new();
        public AudioUnitNodeMap audioUnits { get; set; } = new();
        public StreamInputNodeMap streamInputs { get; set; } = new();
        public StreamOutputNodeMap streamOutputs { get; set; } = new();
        public AvbInterfaceNodeMap avbInterfaces { get; set; } = new();
        public ClockSourceNodeMap clockSources { get; set; } = new();
        public ClockDomainNodeMap clockDomains { get; set; } = new();
        public ControlNodeMap controls { get; set; } = new();
        public SortedDictionary<ushort, string> localizedStrings { get; set; } = new();
    }

    public class AudioUnitNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
        public ushort clockDomainIndex { get; set; }
        public ushort numberOfControls { get; set; }
        public List<SamplingRate> samplingRates { get; set; } = new();
    }

    public class AudioUnitNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
        public SamplingRate currentSamplingRate { get; set; } = new();
    }

    public class AudioUnitNode : EntityModelNode
    {
        public AudioUnitNodeStaticModel staticModel { get; set; } = new();
        public AudioUnitNodeDynamicModel dynamicModel { get; set; } = new();
        public StreamPortNodeMap streamPortInputs { get; set; } = new();
        public StreamPortNodeMap streamPortOutputs { get; set; } = new();
    }

    public class StreamNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
        public ushort clockDomainIndex { get; set; }
        public ushort avbInterfaceIndex { get; set; }
        public StreamFormatSet formats { get; set; } = new();
        public List<ushort> redundantStreams { get; set; } = new();
    }

    public class StreamInputNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
        public StreamFormat streamFormat { get; set; } = new();
        public StreamInputConnectionInfo connectionInfo { get; set; } = new();
        public StreamInputCounters? counters { get; set; }
        public StreamDynamicInfo? streamDynamicInfo { get; set; }
        public bool isStreamRunning { get; set; } = true;
    }

    public class StreamOutputNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
        public StreamFormat streamFormat { get; set; } = new();
        public StreamIdentificationSet connections { get; set; } = new();
        public StreamOutputCounters? counters { get; set; }
        public StreamDynamicInfo? streamDynamicInfo { get; set; }
        public std.chrono.nanoseconds? presentationTimeOffset { get; set; }
        public bool isStreamRunning { get; set; } = true;
    }

    /// <summary>A stream input or output node.</summary>
    public class StreamNode : EntityModelNode
    {
        public StreamNodeStaticModel staticModel { get; set; } = new();
    }

    public class StreamInputNode : StreamNode
    {
        public StreamInputNodeDynamicModel dynamicModel { get; set; } = new();
    }

    public class StreamOutputNode : StreamNode
    {
        public StreamOutputNodeDynamicModel dynamicModel { get; set; } = new();
    }

    public class StreamPortNodeStaticModel
    {
        public ushort clockDomainIndex { get; set; }
        public ushort numberOfControls { get; set; }
        public ushort baseCluster { get; set; }
        public ushort numberOfClusters { get; set; }
        public bool hasDynamicAudioMap { get; set; }
    }

    public class StreamPortNodeDynamicModel
    {
        public AudioMappingVector dynamicAudioMap { get; set; } = new();
    }

    public class StreamPortNode : EntityModelNode
    {
        public StreamPortNodeStaticModel staticModel { get; set; } = new();
        public StreamPortNodeDynamicModel dynamicModel { get; set; } = new();
        public AudioClusterNodeMap audioClusters { get; set; } = new();
        public AudioMapNodeMap audioMaps { get; set; } = new();
    }

    public class AudioClusterNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
        public ushort channelCount { get; set; } = 1;
        public byte format { get; set; }
    }

    public class AudioClusterNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
    }

    public class AudioClusterNode : EntityModelNode
    {
        public AudioClusterNodeStaticModel staticModel { get; set; } = new();
        public AudioClusterNodeDynamicModel dynamicModel { get; set; } = new();
    }

    public class AudioMapNodeStaticModel
    {
        public AudioMappingVector mappings { get; set; } = new();
    }

    public class AudioMapNode : EntityModelNode
    {
        public AudioMapNodeStaticModel staticModel { get; set; } = new();
    }

    public class AvbInterfaceNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
        public MacAddress macAddress { get; set; } = new();
        public ushort interfaceFlags { get; set; }
        public byte domainNumber { get; set; }
    }

    public class AvbInterfaceNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
        public MacAddress macAddress { get; set; } = new();
        public UniqueIdentifier clockIdentity { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        public UniqueIdentifier gptpGrandmasterID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        public byte gptpDomainNumber { get; set; }
        public AvbInterfaceInfo? avbInterfaceInfo { get; set; }
        public AsPath? asPath { get; set; }
        public AvbInterfaceCounters? counters { get; set; }
    }

    public class AvbInterfaceNode : EntityModelNode
    {
        public AvbInterfaceNodeStaticModel staticModel { get; set; } = new();
        public AvbInterfaceNodeDynamicModel dynamicModel { get; set; } = new();
    }

    public class ClockSourceNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
        public ClockSourceType clockSourceType { get; set; }
        public ushort clockSourceLocationIndex { get; set; }
    }

    public class ClockSourceNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
    }

    public class ClockSourceNode : EntityModelNode
    {
        public ClockSourceNodeStaticModel staticModel { get; set; } = new();
        public ClockSourceNodeDynamicModel dynamicModel { get; set; } = new();
    }

    public class ClockDomainNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
        public DescriptorVector clockSources { get; set; } = new();
    }

    public class ClockDomainNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
        public ushort clockSourceIndex { get; set; }
        public ClockDomainCounters? counters { get; set; }
    }

    /// <summary>One link of the chain that leads from a clock domain to its media clock.</summary>
    public class MediaClockChainNode
    {
        public enum Type
        {
            Undefined = 0,
            Internal = 1,
            External = 2,
            StreamInput = 3,
        }

        public enum Status
        {
            Active = 0,
            StreamNotConnected = 2,
            UnsupportedClockSource = 3,
            EntityOffline = 4,
            Recursive = 5,
            AemError = 6,
            InternalError = 7,
        }

        public UniqueIdentifier entityID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        public ushort clockDomainIndex { get; set; }
        public ushort clockSourceIndex { get; set; }
        public Type type { get; set; }
        public Status status { get; set; }
        public ushort? streamInputIndex { get; set; }
    }

    public class MediaClockChainDeque : List<MediaClockChainNode>
    {
        public MediaClockChainNode back() => this[^1];

        public bool empty() => Count == 0;

        public int size() => Count;
    }

    public class ClockDomainNode : EntityModelNode
    {
        public ClockDomainNodeStaticModel staticModel { get; set; } = new();
        public ClockDomainNodeDynamicModel dynamicModel { get; set; } = new();
        public MediaClockChainDeque mediaClockChain { get; set; } = new();
    }

    public class JackNodeStaticModel
    {
        public ushort numberOfControls { get; set; }
    }

    public class ControlNodeStaticModel
    {
        public LocalizedStringReference localizedDescription { get; set; } = new();
    }

    public class ControlNodeDynamicModel
    {
        public AvdeccFixedString objectName { get; set; } = new();
    }

    public class ControlNode : EntityModelNode
    {
        public ControlNodeStaticModel staticModel { get; set; } = new();
        public ControlNodeDynamicModel dynamicModel { get; set; } = new();
    }
}
