// Stand-in for the AVDECC bindings (la.avdecc), a device maker's native library that can't be
// had here: plain value types of the protocol.
namespace la.avdecc
{
    /// <summary>A 64-bit EUI identifying an entity, a controller or a clock.</summary>
    public sealed class UniqueIdentifier : IEquatable<UniqueIdentifier>
    {
        private const ulong NullValue = 0ul;
        private const ulong UninitializedValue = 0xFFFFFFFFFFFFFFFFul;
        private ulong _value;

        public UniqueIdentifier() : this(UninitializedValue) { }

        public UniqueIdentifier(ulong value) => _value = value;

        public ulong getValue() => _value;

        public void setValue(ulong value) => _value = value;

        public bool isValid() => _value != NullValue && _value != UninitializedValue;

        public static UniqueIdentifier getNullUniqueIdentifier() => new(NullValue);

        public static UniqueIdentifier getUninitializedUniqueIdentifier() => new(UninitializedValue);

        public string toString() => $"0x{_value:X16}";

        public override string ToString() => toString();

        public bool Equals(UniqueIdentifier? other) => other is not null && other._value == _value;

        public override bool Equals(object? obj) => obj is UniqueIdentifier other && Equals(other);

        public override int GetHashCode() => _value.GetHashCode();

        public static bool operator ==(UniqueIdentifier? a, UniqueIdentifier? b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(UniqueIdentifier? a, UniqueIdentifier? b) => !(a == b);

        public static implicit operator ulong(UniqueIdentifier id) => id._value;
    }

    /// <summary>A set of flags of an enum, stored as its bits.</summary>
    public class EnumBitfield<T> where T : struct, Enum
    {
        private ulong _bits;

        public EnumBitfield() { }

        public EnumBitfield(ulong bits) => _bits = bits;

        public void set(T flag) => _bits |= Convert.ToUInt64(flag);

        public void reset(T flag) => _bits &= ~Convert.ToUInt64(flag);

        public bool test(T flag) => (_bits & Convert.ToUInt64(flag)) != 0;

        public ulong value() => _bits;

        public void assign(ulong bits) => _bits = bits;

        public bool empty() => _bits == 0;

        public int count() => System.Numerics.BitOperations.PopCount(_bits);
    }

    [Flags]
    public enum EntityCapability : uint
    {
        None = 0,
        EfuMode = 1u << 0,
        AddressAccessSupported = 1u << 1,
        GatewayEntity = 1u << 2,
        AemSupported = 1u << 3,
        LegacyAvc = 1u << 4,
        AssociationIDSupported = 1u << 5,
        AssociationIDValid = 1u << 6,
        VendorUniqueSupported = 1u << 7,
        ClassASupported = 1u << 8,
        ClassBSupported = 1u << 9,
        GptpSupported = 1u << 10,
        AemAuthenticationSupported = 1u << 11,
        AemAuthenticationRequired = 1u << 12,
        AemPersistentAcquireSupported = 1u << 13,
        AemIdentifyControlIndexValid = 1u << 14,
        AemInterfaceIndexValid = 1u << 15,
        GeneralControllerIgnore = 1u << 16,
        EntityNotReady = 1u << 17,
    }

    public class EntityCapabilities : EnumBitfield<EntityCapability>
    {
        public EntityCapabilities() { }

        public EntityCapabilities(ulong bits) : base(bits) { }
    }

    /// <summary>The kinds of device a controller knows how to talk to.</summary>
    public enum DeviceCapabilities : uint
    {
        None = 0,
        Milan = 1,
        IEEE17221 = 2,
    }

    /// <summary>The AEM model types a controller handles.</summary>
    [Flags]
    public enum AemTypes : uint
    {
        None = 0,
        Milan = 1,
        IEEE17221 = 2,
        All = Milan | IEEE17221,
    }

    /// <summary>The strings that a controller entity advertises about itself.</summary>
    public class EntityStrings
    {
        public string entityName { get; set; } = "";
        public string groupName { get; set; } = "";
        public string vendorName { get; set; } = "";
        public string modelName { get; set; } = "";
        public string firmwareVersion { get; set; } = "";
        public string serialNumber { get; set; } = "";
    }

    /// <summary>AEM descriptor types (IEEE 1722.1 numbering).</summary>
    public enum DescriptorType : ushort
    {
        /// <summary>
        /// Only some of the IEEE 1722.1 descriptor types are defined in this stub. The standard
        /// numbers more of them, such as AUDIO_MAP at 0x0017, and none of those exist here, even
        /// though the model has AudioMapNode.
        /// </summary>
        Entity = 0x0000,
        Configuration = 0x0001,
        AudioUnit = 0x0002,
        StreamInput = 0x0005,
        StreamOutput = 0x0006,
        JackInput = 0x0007,
        JackOutput = 0x0008,
        AvbInterface = 0x0009,
        ClockSource = 0x000a,
        MemoryObject = 0x000b,
        Locale = 0x000c,
        Strings = 0x000d,
        StreamPortInput = 0x000e,
        StreamPortOutput = 0x000f,
        AudioCluster = 0x0014,
        Control = 0x001a,
        ClockDomain = 0x0024,
        Invalid = 0xffff,
    }

    /// <summary>Status of an address-access command.</summary>
    public enum AaCommandStatus : byte
    {
        Success = 0,
        NotImplemented = 1,
        AddressTooLow = 2,
        AddressTooHigh = 3,
        AddressInvalid = 4,
        TlvInvalid = 5,
        DataInvalid = 6,
        Unsupported = 7,
        Aborted = 8,
        UnknownEntity = 99,
        TimedOut = 100,
    }

    /// <summary>A block of bytes written to a device's memory.</summary>
    public class MemoryBuffer
    {
        public MemoryBuffer() => bytes = Array.Empty<byte>();

        public MemoryBuffer(byte[] data) => bytes = data;

        public byte[] bytes { get; }

        public int size() => bytes.Length;
    }
}

namespace la.avdecc
{
    /// <summary>A MAC address: its bytes, most significant first.</summary>
    public class MacAddress : List<byte>
    {
        /// <summary>
        /// The list starts empty and takes any number of bytes. Nothing in this stub holds it to
        /// the six bytes of an IEEE 802 MAC address.
        /// </summary>
        public MacAddress() { }

        public MacAddress(IEnumerable<byte> bytes) : base(bytes) { }

        public byte[] getBytes() => ToArray();

        public static implicit operator MacAddress(byte[] bytes) => new(bytes);

        public override string ToString() => string.Join(":", this.Select(b => b.ToString("X2")));
    }

    /// <summary>Compares MAC addresses by their bytes.</summary>
    public class MacAddressComparer : IEqualityComparer<MacAddress>
    {
        public bool Equals(MacAddress? x, MacAddress? y) => x is null ? y is null : y is not null && x.SequenceEqual(y);

        public int GetHashCode(MacAddress obj) => obj.Aggregate(17, (hash, b) => hash * 31 + b);
    }
}
