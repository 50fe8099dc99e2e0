// Stand-in for the AVDECC bindings' entity model (la.avdecc.entity.model and la.avdecc.entity), a
// device maker's native library that can't be had here: the values that describe an entity, its
// streams, clocks and counters.
using la.avdecc.controller.model;

namespace la.avdecc.entity.model
{
    /// <summary>A name of at most 64 bytes, as the protocol carries names.</summary>
    public sealed class AvdeccFixedString : IEquatable<AvdeccFixedString>
    {
        public const int MaxLength = 64;
        private readonly string _text;

        public AvdeccFixedString() => _text = "";

        public AvdeccFixedString(string? text)
        {
            // The library's own fixed string copies at most 64 raw bytes and can split a
            // multi-byte UTF-8 character, while this stub drops whole characters from the end
            // until the text fits.
            text ??= "";
            // The protocol holds 64 bytes of UTF-8; longer names are cut on a character boundary.
            while (System.Text.Encoding.UTF8.GetByteCount(text) > MaxLength)
                text = text[..^1];
            _text = text;
        }

        public string toString() => _text;

        public string str() => _text;

        public override string ToString() => _text;

        public bool empty() => _text.Length == 0;

        public bool Equals(AvdeccFixedString? other) => other is not null && other._text == _text;

        public override bool Equals(object? obj) => obj is AvdeccFixedString other && Equals(other);

        public override int GetHashCode() => _text.GetHashCode();
    }

    /// <summary>A stream format, the 64-bit value of IEEE 1722.</summary>
    public sealed class StreamFormat : IEquatable<StreamFormat>
    {
        private readonly ulong _value;

        public StreamFormat() { }

        public StreamFormat(ulong value) => _value = value;

        public ulong getValue() => _value;

        public ulong value() => _value;

        public bool Equals(StreamFormat? other) => other is not null && other._value == _value;

        public override bool Equals(object? obj) => obj is StreamFormat other && Equals(other);

        public override int GetHashCode() => _value.GetHashCode();

        public override string ToString() => $"0x{_value:X16}";
    }

    public class InterfaceInformationMap : SortedDictionary<ushort, la.avdecc.entity.Entity.InterfaceInformation>
    {
        public new InterfaceInformationMapEnumerator GetEnumerator() => new(base.GetEnumerator());

        public sealed class InterfaceInformationMapEnumerator : WrappedEnumerator<KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation>>
        {
            public InterfaceInformationMapEnumerator(IEnumerator<KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation>> inner) : base(inner) { }
        }
    }

    public class StreamFormatSet : List<StreamFormat>
    {
    }

    /// <summary>A sampling rate, in Hz with its pull field (IEEE 1722.1 SAMPLING_RATE).</summary>
    public sealed class SamplingRate : IEquatable<SamplingRate>
    {
        private readonly uint _value;

        public SamplingRate() { }

        public SamplingRate(uint value) => _value = value;

        public uint getValue() => _value;

        public bool Equals(SamplingRate? other) => other is not null && other._value == _value;

        public override bool Equals(object? obj) => obj is SamplingRate other && Equals(other);

        public override int GetHashCode() => _value.GetHashCode();
    }

    /// <summary>One stream of one entity.</summary>
    public class StreamIdentification
    {
        public UniqueIdentifier entityID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();

        /// <summary>The entity id as a number, the same value as entityID.</summary>
        public ulong entityId
        {
            get => entityID.getValue();
            set => entityID = new UniqueIdentifier(value);
        }

        public ushort streamIndex { get; set; }

        public override bool Equals(object? obj) => obj is StreamIdentification other && other.entityID == entityID && other.streamIndex == streamIndex;

        public override int GetHashCode() => HashCode.Combine(entityID.getValue(), streamIndex);
    }

    public class StreamIdentificationSet : HashSet<StreamIdentification>
    {
        public StreamIdentificationSet() { }

        public StreamIdentificationSet(IEnumerable<StreamIdentification> items) : base(items) { }

        public new StreamIdentificationSetEnumerator GetEnumerator() => new(base.GetEnumerator());

        public sealed class StreamIdentificationSetEnumerator : WrappedEnumerator<StreamIdentification>
        {
            public StreamIdentificationSetEnumerator(IEnumerator<StreamIdentification> inner) : base(inner) { }
        }
    }

    /// <summary>Enumerator over a collection of the model, as the bindings name them.</summary>
    public class WrappedEnumerator<T> : IEnumerator<T>
    {
        private readonly IEnumerator<T> _inner;

        public WrappedEnumerator(IEnumerator<T> inner) => _inner = inner;

        public T Current => _inner.Current;

        object? System.Collections.IEnumerator.Current => Current;

        public bool MoveNext() => _inner.MoveNext();

        public void Reset() => _inner.Reset();

        public void Dispose() => _inner.Dispose();
    }

    /// <summary>One channel of a stream mapped to one channel of an audio cluster.</summary>
    public class AudioMapping
    {
        public ushort streamIndex { get; set; }
        public ushort streamChannel { get; set; }
        public ushort clusterOffset { get; set; }
        public ushort clusterChannel { get; set; }

        public override bool Equals(object? obj) => obj is AudioMapping other && other.streamIndex == streamIndex && other.streamChannel == streamChannel && other.clusterOffset == clusterOffset && other.clusterChannel == clusterChannel;

        public override int GetHashCode() => HashCode.Combine(streamIndex, streamChannel, clusterOffset, clusterChannel);
    }

    public class AudioMappingVector : List<AudioMapping>
    {
        public AudioMappingVector() { }

        public AudioMappingVector(IEnumerable<AudioMapping> items) : base(items) { }
    }

    public class MilanVersion
    {
        private uint _value;

        public MilanVersion() { }

        public MilanVersion(byte major, byte minor) => _value = ((uint)major << 24) | ((uint)minor << 16);

        public MilanVersion(uint value) => _value = value;

        public uint getValue() => _value;

        public void setValue(uint value) => _value = value;

        public byte getMajor() => (byte)(_value >> 24);

        public byte getMinor() => (byte)(_value >> 16);

        public override string ToString() => $"{getMajor()}.{getMinor()}";
    }

    [Flags]
    public enum MilanInfoFeaturesFlag : uint
    {
        None = 0,
        Redundancy = 1u << 0,
        TalkerDynamicMappingsWhileRunning = 1u << 1,
    }

    public class MilanInfoFeaturesFlags : EnumBitfield<MilanInfoFeaturesFlag>
    {
    }

    public class MilanInfo
    {
        public uint protocolVersion { get; set; }
        public MilanInfoFeaturesFlags featuresFlags { get; set; } = new();
        public MilanVersion certificationVersion { get; set; } = new();
        public MilanVersion specificationVersion { get; set; } = new();
    }

    public class MilanDynamicState
    {
        public UniqueIdentifier systemUniqueID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        public AvdeccFixedString systemName { get; set; } = new();
    }

    public enum ClockSourceType : ushort
    {
        Internal = 0,
        External = 1,
        InputStream = 2,
        Expansion = 0xfffe,
    }

    /// <summary>A reference into the entity's localized strings; 0xFFFF when there is none.</summary>
    public class LocalizedStringReference
    {
        public LocalizedStringReference() : this(0xFFFF) { }

        public LocalizedStringReference(ushort value) => this.value = value;

        public ushort value { get; set; }

        public ushort getValue() => value;

        public bool isValid() => value != 0xFFFF;
    }

    public class MsrpMapping
    {
        public byte trafficClass { get; set; }
        public byte priority { get; set; }
        public ushort vlanID { get; set; }
    }

    [Flags]
    public enum AvbInfoFlag : byte
    {
        None = 0,
        AsCapable = 1 << 0,
        GptpEnabled = 1 << 1,
        SrpEnabled = 1 << 2,
    }

    public class AvbInfoFlags : EnumBitfield<AvbInfoFlag>
    {
    }

    public class AvbInterfaceInfo
    {
        public uint propagationDelay { get; set; }
        public AvbInfoFlags flags { get; set; } = new();
        public List<MsrpMapping> mappings { get; set; } = new();
    }

    public class AsPath
    {
        public List<UniqueIdentifier> sequence { get; set; } = new();
    }

    /// <summary>Counter values, each under its flag; a counter that is not held is not valid.</summary>
    public class CounterMap<TFlag> : Dictionary<TFlag, uint> where TFlag : notnull
    {
        public CounterMap() { }

        public CounterMap(IDictionary<TFlag, uint> values) : base(values) { }
    }

    public class AvbInterfaceCounters : CounterMap<entity.AvbInterfaceCounterValidFlag>
    {
    }

    public class ClockDomainCounters : CounterMap<entity.ClockDomainCounterValidFlag>
    {
    }

    public class EntityCounters : CounterMap<entity.EntityCounterValidFlag>
    {
    }

    public class StreamInputCounters : CounterMap<entity.StreamInputCounterValidFlag>
    {
        public StreamInputCounters() { }

        public StreamInputCounters(IDictionary<entity.StreamInputCounterValidFlag, uint> values) : base(values) { }

        /// <summary>The counters under their IEEE 1722.1 names.</summary>
        public Dictionary<entity.StreamInputCounterValidFlag17221, uint> getCounters_17221() =>
            this.ToDictionary(pair => (entity.StreamInputCounterValidFlag17221)(uint)pair.Key, pair => pair.Value);
    }

    /// <summary>Raw counter values by bit position of their valid flag.</summary>
    public class DescriptorCounterArray : Dictionary<int, uint>
    {
    }

    public class StreamOutputCounters17221 : CounterMap<entity.StreamOutputCounterValidFlag17221>
    {
    }

    public class StreamOutputCountersMilan12 : CounterMap<entity.StreamOutputCounterValidFlagMilan12>
    {
    }

    public class StreamOutputCountersMilanSignalPresence : CounterMap<entity.StreamOutputCounterValidFlagMilanSignalPresence>
    {
    }

    /// <summary>The counters of a stream output, in one of the three layouts a device may use.</summary>
    public class StreamOutputCounters
    {
        public enum CounterType
        {
            Unknown = 0,
            Legacy17221 = 1,
            Milan12 = 2,
            MilanSignalPresence = 3,
        }

        private CounterType _type;
        private uint _validFlags;
        private DescriptorCounterArray _counters;

        public StreamOutputCounters() : this(CounterType.Legacy17221, 0, new DescriptorCounterArray()) { }

        public StreamOutputCounters(CounterType type, uint validFlags, DescriptorCounterArray counters)
        {
            _type = type;
            _validFlags = validFlags;
            _counters = counters;
        }

        public CounterType getCounterType() => _type;

        public uint getBaseValidFlags() => _validFlags;

        public DescriptorCounterArray getBaseCounters() => _counters;

        public StreamOutputCounters17221 getCounters_17221() => Read<StreamOutputCounters17221, entity.StreamOutputCounterValidFlag17221>();

        public StreamOutputCountersMilan12 getCounters_Milan12() => Read<StreamOutputCountersMilan12, entity.StreamOutputCounterValidFlagMilan12>();

        public StreamOutputCountersMilanSignalPresence getCounters_MilanSignalPresence() => Read<StreamOutputCountersMilanSignalPresence, entity.StreamOutputCounterValidFlagMilanSignalPresence>();

        public void setCounters_17221(StreamOutputCounters17221 counters) => Write(CounterType.Legacy17221, counters);

        public void setCounters_Milan12(StreamOutputCountersMilan12 counters) => Write(CounterType.Milan12, counters);

        public void setCounters_MilanSignalPresence(StreamOutputCountersMilanSignalPresence counters) => Write(CounterType.MilanSignalPresence, counters);

        private TMap Read<TMap, TFlag>() where TMap : CounterMap<TFlag>, new() where TFlag : struct, Enum
        {
            var map = new TMap();
            for (var bit = 0; bit < 32; bit++)
            {
                var flag = 1u << bit;
                if ((_validFlags & flag) != 0)
                    map[(TFlag)Enum.ToObject(typeof(TFlag), flag)] = _counters.GetValueOrDefault(bit);
            }
            return map;
        }

        private void Write<TFlag>(CounterType type, CounterMap<TFlag> counters) where TFlag : struct, Enum
        {
            _type = type;
            _validFlags = 0;
            _counters = new DescriptorCounterArray();
            foreach (var (flag, value) in counters)
            {
                var bits = Convert.ToUInt32(flag);
                _validFlags |= bits;
                _counters[System.Numerics.BitOperations.TrailingZeroCount(bits)] = value;
            }
        }
    }

    [Flags]
    public enum StreamInfoFlag : uint
    {
        None = 0,
        ClassB = 1u << 0,
        SupportsEncrypted = 1u << 4,
        EncryptedPdu = 1u << 5,
        TalkerFailed = 1u << 6,
        StreamVlanIDValid = 1u << 25,
        Connected = 1u << 26,
        MsrpFailureValid = 1u << 27,
        StreamDestMacValid = 1u << 28,
        MsrpAccLatValid = 1u << 29,
        StreamIDValid = 1u << 30,
        StreamFormatValid = 1u << 31,
    }

    public class StreamInfoFlags : EnumBitfield<StreamInfoFlag>
    {
    }

    /// <summary>The dynamic information of a stream (GET_STREAM_INFO).</summary>
    public class StreamInfo
    {
        public StreamInfoFlags streamInfoFlags { get; set; } = new();
        public StreamFormat streamFormat { get; set; } = new();
        public UniqueIdentifier streamID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        public uint msrpAccumulatedLatency { get; set; }
        public ulong streamDestMac { get; set; }
        public byte msrpFailureCode { get; set; }
        public UniqueIdentifier msrpFailureBridgeID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
        public ushort streamVlanID { get; set; }
    }

    /// <summary>The Milan dynamic information of a stream.</summary>
    public class StreamDynamicInfo
    {
        public UniqueIdentifier? streamID { get; set; }
        public uint? msrpAccumulatedLatency { get; set; }
        public ulong? streamDestMac { get; set; }
        public byte? msrpFailureCode { get; set; }
        public UniqueIdentifier? msrpFailureBridgeID { get; set; }
        public ushort? streamVlanID { get; set; }
        public ProbingStatus? probingStatus { get; set; }
        public bool? streamInputOverLatency { get; set; }
    }

    public enum ProbingStatus : byte
    {
        Disabled = 0,
        Passive = 1,
        Active = 2,
        Completed = 3,
    }

    public class StreamInputConnectionInfo
    {
        public enum State : byte
        {
            NotConnected = 0,
            Connected = 2,
        }

        public StreamIdentification talkerStream { get; set; } = new();
        public State state { get; set; } = State.NotConnected;
    }

    /// <summary>An entity model as stored in an entity-model file: the descriptors and their static values.</summary>
    public class EntityTree
    {
        public EntityNodeStaticModel staticModel { get; set; } = new();
        public EntityNodeDynamicModel dynamicModel { get; set; } = new();
        public SortedDictionary<ushort, ConfigurationTree> configurationTrees { get; set; } = new();
    }

    public class ConfigurationTree
    {
        public ConfigurationNodeStaticModel staticModel { get; set; } = new();
        public ConfigurationNodeDynamicModel dynamicModel { get; set; } = new();
        public SortedDictionary<ushort, AudioUnitTree> audioUnitTrees { get; set; } = new();
        public SortedDictionary<ushort, JackTree> jackInputTrees { get; set; } = new();
        public SortedDictionary<ushort, JackTree> jackOutputTrees { get; set; } = new();
        public SortedDictionary<ushort, StreamNodeModels> streamInputModels { get; set; } = new();
        public SortedDictionary<ushort, StreamNodeModels> streamOutputModels { get; set; } = new();
        public SortedDictionary<ushort, AvbInterfaceNodeModels> avbInterfaceModels { get; set; } = new();
        public SortedDictionary<ushort, ClockSourceNodeModels> clockSourceModels { get; set; } = new();
        public SortedDictionary<ushort, ClockDomainNodeModels> clockDomainModels { get; set; } = new();
        public SortedDictionary<ushort, ControlNodeModels> controlModels { get; set; } = new();
        public SortedDictionary<ushort, string> localizedStrings { get; set; } = new();
    }

    public class AudioUnitTree
    {
        public AudioUnitNodeStaticModel staticModel { get; set; } = new();
        public AudioUnitNodeDynamicModel dynamicModel { get; set; } = new();
        public SortedDictionary<ushort, StreamPortTree> streamPortInputTrees { get; set; } = new();
        public SortedDictionary<ushort, StreamPortTree> streamPortOutputTrees { get; set; } = new();
        public SortedDictionary<ushort, ControlNodeModels> controlModels { get; set; } = new();
    }

    public class StreamPortTree
    {
        public StreamPortNodeStaticModel staticModel { get; set; } = new();
        public StreamPortNodeDynamicModel dynamicModel { get; set; } = new();
        public SortedDictionary<ushort, AudioClusterNodeModels> audioClusterModels { get; set; } = new();
    }

    public class JackTree
    {
        public JackNodeStaticModel staticModel { get; set; } = new();
        public SortedDictionary<ushort, ControlNodeModels> controlModels { get; set; } = new();
    }

    public class StreamNodeModels
    {
        public StreamNodeStaticModel staticModel { get; set; } = new();
    }

    public class AvbInterfaceNodeModels
    {
        public AvbInterfaceNodeStaticModel staticModel { get; set; } = new();
    }

    public class ClockSourceNodeModels
    {
        public ClockSourceNodeStaticModel staticModel { get; set; } = new();
    }

    public class ClockDomainNodeModels
    {
        public ClockDomainNodeStaticModel staticModel { get; set; } = new();
    }

    public class ControlNodeModels
    {
        public ControlNodeStaticModel staticModel { get; set; } = new();
    }

    public class AudioClusterNodeModels
    {
        public AudioClusterNodeStaticModel staticModel { get; set; } = new();
    }
}

namespace la.avdecc.entity
{
    [Flags]
    public enum TalkerCapability : ushort
    {
        None = 0,
        Implemented = 1 << 0,
        OtherSource = 1 << 9,
        ControlSource = 1 << 10,
        MediaClockSource = 1 << 11,
        SmpteSource = 1 << 12,
        MidiSource = 1 << 13,
        AudioSource = 1 << 14,
        VideoSource = 1 << 15,
    }

    [Flags]
    public enum ListenerCapability : ushort
    {
        None = 0,
        Implemented = 1 << 0,
        OtherSink = 1 << 9,
        ControlSink = 1 << 10,
        MediaClockSink = 1 << 11,
        SmpteSink = 1 << 12,
        MidiSink = 1 << 13,
        AudioSink = 1 << 14,
        VideoSink = 1 << 15,
    }

    [Flags]
    public enum ControllerCapability : uint
    {
        None = 0,
        Implemented = 1 << 0,
    }

    public class TalkerCapabilities : EnumBitfield<TalkerCapability>
    {
    }

    public class ListenerCapabilities : EnumBitfield<ListenerCapability>
    {
    }

    public class ControllerCapabilities : EnumBitfield<ControllerCapability>
    {
    }

    [Flags]
    public enum AvbInterfaceCounterValidFlag : uint
    {
        LinkUp = 1u << 0,
        LinkDown = 1u << 1,
        FramesTx = 1u << 2,
        FramesRx = 1u << 3,
        RxCrcError = 1u << 4,
        GptpGmChanged = 1u << 5,
    }

    [Flags]
    public enum ClockDomainCounterValidFlag : uint
    {
        Locked = 1u << 0,
    }

    [Flags]
    public enum EntityCounterValidFlag : uint
    {
        EntitySpecific1 = 1u << 24,
        EntitySpecific2 = 1u << 25,
    }

    [Flags]
    public enum StreamInputCounterValidFlag : uint
    {
        MediaLocked = 1u << 0,
        MediaUnlocked = 1u << 1,
        StreamInterrupted = 1u << 2,
        SeqNumMismatch = 1u << 3,
        MediaReset = 1u << 4,
        TimestampUncertain = 1u << 5,
        TimestampValid = 1u << 6,
        TimestampNotValid = 1u << 7,
        UnsupportedFormat = 1u << 8,
        LateTimestamp = 1u << 9,
        EarlyTimestamp = 1u << 10,
        FramesRx = 1u << 11,
        FramesTx = 1u << 12,
    }

    /// <summary>Stream input counters under their IEEE 1722.1 names, the same bits as StreamInputCounterValidFlag.</summary>
    [Flags]
    public enum StreamInputCounterValidFlag17221 : uint
    {
        MediaLocked = 1u << 0,
        MediaUnlocked = 1u << 1,
        StreamInterrupted = 1u << 2,
        SeqNumMismatch = 1u << 3,
        MediaReset = 1u << 4,
        TimestampUncertain = 1u << 5,
        TimestampValid = 1u << 6,
        TimestampNotValid = 1u << 7,
        UnsupportedFormat = 1u << 8,
        LateTimestamp = 1u << 9,
        EarlyTimestamp = 1u << 10,
        FramesRx = 1u << 11,
        FramesTx = 1u << 12,
    }

    [Flags]
    public enum StreamOutputCounterValidFlag17221 : uint
    {
        StreamStart = 1u << 0,
        StreamStop = 1u << 1,
        MediaReset = 1u << 2,
        TimestampUncertain = 1u << 3,
        FramesTx = 1u << 4,
    }

    [Flags]
    public enum StreamOutputCounterValidFlagMilan12 : uint
    {
        StreamStart = 1u << 0,
        StreamStop = 1u << 1,
        MediaReset = 1u << 2,
        TimestampUncertain = 1u << 3,
        FramesTx = 1u << 4,
    }

    [Flags]
    public enum StreamOutputCounterValidFlagMilanSignalPresence : uint
    {
        StreamStart = 1u << 0,
        StreamStop = 1u << 1,
        MediaReset = 1u << 2,
        TimestampUncertain = 1u << 3,
        FramesTx = 1u << 4,
        SignalPresence = 1u << 5,
    }

    /// <summary>What an entity advertises about itself (ADP).</summary>
    public class Entity
    {
        public class CommonInformation
        {
            public UniqueIdentifier entityID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
            public UniqueIdentifier entityModelID { get; set; } = UniqueIdentifier.getNullUniqueIdentifier();
            public EntityCapabilities entityCapabilities { get; set; } = new();
            public ushort talkerStreamSources { get; set; }
            public TalkerCapabilities talkerCapabilities { get; set; } = new();
            public ushort listenerStreamSinks { get; set; }
            public ListenerCapabilities listenerCapabilities { get; set; } = new();
            public ControllerCapabilities controllerCapabilities { get; set; } = new();
        }

        public class InterfaceInformation
        {
            public MacAddress macAddress { get; set; } = new();
            public byte validTime { get; set; } = 10;
            public uint availableIndex { get; set; }
            public UniqueIdentifier? gptpGrandmasterID { get; set; }
            public byte? gptpDomainNumber { get; set; }
        }

        public Entity() { }

        public Entity(CommonInformation commonInformation, model.InterfaceInformationMap interfacesInformation)
        {
            common = commonInformation;
            interfaces = interfacesInformation;
        }

        public CommonInformation common { get; set; } = new();
        public model.InterfaceInformationMap interfaces { get; set; } = new();

        public ulong entityID => common.entityID.getValue();

        public UniqueIdentifier getEntityID() => common.entityID;

        public UniqueIdentifier getEntityModelID() => common.entityModelID;

        public EntityCapabilities getEntityCapabilities() => common.entityCapabilities;

        public TalkerCapabilities getTalkerCapabilities() => common.talkerCapabilities;

        public ListenerCapabilities getListenerCapabilities() => common.listenerCapabilities;

        public ControllerCapabilities getControllerCapabilities() => common.controllerCapabilities;

        public model.InterfaceInformationMap getInterfacesInformation() => interfaces;

        public InterfaceInformation getInterfaceInformation(ushort avbInterfaceIndex) =>
            interfaces.TryGetValue(avbInterfaceIndex, out var information) ? information : throw new la.avdecc.controller.ControlledEntityException("Invalid AVB interface index");

        public uint getAvailableIndex() => interfaces.Values.Select(i => i.availableIndex).DefaultIfEmpty(0u).Max();
    }

    /// <summary>Status values of the entity's commands.</summary>
    public static class LocalEntity
    {
        public enum AemCommandStatus : ushort
        {
            Success = 0,
            NotImplemented = 1,
            NoSuchDescriptor = 2,
            LockedByOther = 3,
            AcquiredByOther = 4,
            NotAuthenticated = 5,
            AuthenticationDisabled = 6,
            BadArguments = 7,
            NoResources = 8,
            InProgress = 9,
            EntityMisbehaving = 10,
            NotSupported = 11,
            StreamIsRunning = 12,
            NetworkError = 995,
            ProtocolError = 996,
            TimedOut = 997,
            UnknownEntity = 998,
            InternalError = 999,
        }

        public enum ControlStatus : ushort
        {
            Success = 0,
            ListenerUnknownID = 1,
            TalkerUnknownID = 2,
            TalkerDestMacFail = 3,
            TalkerNoStreamIndex = 4,
            TalkerNoBandwidth = 5,
            TalkerExclusive = 6,
            ListenerTalkerTimeout = 7,
            ListenerExclusive = 8,
            StateUnavailable = 9,
            NotConnected = 10,
            NoSuchConnection = 11,
            CouldNotSendMessage = 12,
            TalkerMisbehaving = 13,
            ListenerMisbehaving = 14,
            ControllerNotAuthorized = 16,
            IncompatibleRequest = 17,
            NotSupported = 31,
            NetworkError = 995,
            ProtocolError = 996,
            TimedOut = 997,
            UnknownEntity = 998,
            InternalError = 999,
        }
    }
}
