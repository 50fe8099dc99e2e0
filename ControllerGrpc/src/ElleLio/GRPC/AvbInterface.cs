/*
 * Holds one protocol buffer message and converts it to and from the binary wire format. The
 * message carries a MAC address, a repeated list of 64-bit path values, a propagation delay, clock
 * and grand-leader identities, and an incorrect-information flag. Parsing goes through Parser or
 * MergeFrom(CodedInputStream), which hand off to InternalMergeFrom. Writing goes through WriteTo
 * into InternalWriteTo, and CalculateSize must count exactly the bytes that method emits. Fields
 * holding zero or false are left off the wire. Tags the switch does not match are kept in
 * _unknownFields, so they survive a round trip and take part in equality and merging.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
  public sealed class AvbInterface : pb::IMessage<AvbInterface>, pb::IBufferMessage {
    /// <summary>
    /// One shared parser for the type; its factory builds an empty message that InternalMergeFrom
    /// then fills.
    /// </summary>
    private static readonly pb::MessageParser<AvbInterface> _parser = new pb::MessageParser<AvbInterface>(() => new AvbInterface());
    /// <summary>
    /// Stays null until an unmatched tag is read or merged in, which is why hashing, writing and
    /// sizing check it for null before use.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<AvbInterface> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[77]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public AvbInterface() {
    }

    /// <summary>
    /// Copy constructor behind Clone: scalars are copied by value and the path list is cloned, so
    /// adding to the copy's AsPath leaves the source list unchanged.
    /// </summary>
    public AvbInterface(AvbInterface other) : this() {
      macAddress_ = other.macAddress_;
      asPath_ = other.asPath_.Clone();
      propagationDelay_ = other.propagationDelay_;
      clockIdentity_ = other.clockIdentity_;
      gptpGrandLeader_ = other.gptpGrandLeader_;
      reportsIncorrectInformation_ = other.reportsIncorrectInformation_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public AvbInterface Clone() {
      return new AvbInterface(this);
    }

    /// <summary>Field number for the "mac_address" field.</summary>
    public const int MacAddressFieldNumber = 1;
    private ulong macAddress_;
    public ulong MacAddress {
      get { return macAddress_; }
      set {
        macAddress_ = value;
      }
    }

    /// <summary>Field number for the "as_path" field.</summary>
    public const int AsPathFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 with the length-delimited wire type (2 &lt;&lt; 3 | 2 = 18), so the codec
    /// writes the whole list packed into one block.
    /// </summary>
    private static readonly pb::FieldCodec<ulong> _repeated_asPath_codec
        = pb::FieldCodec.ForUInt64(18);
    private readonly pbc::RepeatedField<ulong> asPath_ = new pbc::RepeatedField<ulong>();
    /// <summary>
    /// There is no setter, so callers edit this one list in place with Add or Clear rather than
    /// replacing it.
    /// </summary>
    public pbc::RepeatedField<ulong> AsPath {
      get { return asPath_; }
    }

    /// <summary>Field number for the "propagation_delay" field.</summary>
    public const int PropagationDelayFieldNumber = 3;
    private uint propagationDelay_;
    public uint PropagationDelay {
      get { return propagationDelay_; }
      set {
        propagationDelay_ = value;
      }
    }

    /// <summary>Field number for the "clock_identity" field.</summary>
    public const int ClockIdentityFieldNumber = 4;
    private ulong clockIdentity_;
    public ulong ClockIdentity {
      get { return clockIdentity_; }
      set {
        clockIdentity_ = value;
      }
    }

    /// <summary>Field number for the "gptp_grandLeader" field.</summary>
    public const int GptpGrandLeaderFieldNumber = 5;
    private ulong gptpGrandLeader_;
    public ulong GptpGrandLeader {
      get { return gptpGrandLeader_; }
      set {
        gptpGrandLeader_ = value;
      }
    }

    /// <summary>Field number for the "reports_incorrect_information" field.</summary>
    public const int ReportsIncorrectInformationFieldNumber = 6;
    private bool reportsIncorrectInformation_;
    public bool ReportsIncorrectInformation {
      get { return reportsIncorrectInformation_; }
      set {
        reportsIncorrectInformation_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as AvbInterface);
    }

    /// <summary>
    /// Compares the scalars, the path list element by element and in order, then the unknown
    /// fields; the first difference returns false.
    /// </summary>
    public bool Equals(AvbInterface other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (MacAddress != other.MacAddress) return false;
      if (!asPath_.Equals(other.asPath_)) return false;
      if (PropagationDelay != other.PropagationDelay) return false;
      if (ClockIdentity != other.ClockIdentity) return false;
      if (GptpGrandLeader != other.GptpGrandLeader) return false;
      if (ReportsIncorrectInformation != other.ReportsIncorrectInformation) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// XORs in hashes only of scalars that differ from their defaults, while the path list always
    /// contributes, so a default field and an unset one hash the same.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (MacAddress != 0UL) hash ^= MacAddress.GetHashCode();
      hash ^= asPath_.GetHashCode();
      if (PropagationDelay != 0) hash ^= PropagationDelay.GetHashCode();
      if (ClockIdentity != 0UL) hash ^= ClockIdentity.GetHashCode();
      if (GptpGrandLeader != 0UL) hash ^= GptpGrandLeader.GetHashCode();
      if (ReportsIncorrectInformation != false) hash ^= ReportsIncorrectInformation.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Each tag is the field number shifted left three bits plus wire type 0. For example, field 3
    /// gives 3 &lt;&lt; 3 = 24. Scalars at zero or false are skipped entirely.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (MacAddress != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(MacAddress);
      }
      asPath_.WriteTo(ref output, _repeated_asPath_codec);
      if (PropagationDelay != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(PropagationDelay);
      }
      if (ClockIdentity != 0UL) {
        output.WriteRawTag(32);
        output.WriteUInt64(ClockIdentity);
      }
      if (GptpGrandLeader != 0UL) {
        output.WriteRawTag(40);
        output.WriteUInt64(GptpGrandLeader);
      }
      if (ReportsIncorrectInformation != false) {
        output.WriteRawTag(48);
        output.WriteBool(ReportsIncorrectInformation);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must agree with InternalWriteTo byte for byte. Each present scalar costs one tag byte plus
    /// its varint length, so MacAddress 300 takes 1 + 2 = 3 bytes, and a true flag takes 1 + 1.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (MacAddress != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(MacAddress);
      }
      size += asPath_.CalculateSize(_repeated_asPath_codec);
      if (PropagationDelay != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(PropagationDelay);
      }
      if (ClockIdentity != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ClockIdentity);
      }
      if (GptpGrandLeader != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(GptpGrandLeader);
      }
      if (ReportsIncorrectInformation != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Scalars are overwritten only when the other value is non-zero or true, so a merge can never
    /// reset a field to its default. Path values are appended after the existing ones instead of
    /// replacing them.
    /// </summary>
    public void MergeFrom(AvbInterface other) {
      if (other == null) {
        return;
      }
      if (other.MacAddress != 0UL) {
        MacAddress = other.MacAddress;
      }
      asPath_.Add(other.asPath_);
      if (other.PropagationDelay != 0) {
        PropagationDelay = other.PropagationDelay;
      }
      if (other.ClockIdentity != 0UL) {
        ClockIdentity = other.ClockIdentity;
      }
      if (other.GptpGrandLeader != 0UL) {
        GptpGrandLeader = other.GptpGrandLeader;
      }
      if (other.ReportsIncorrectInformation != false) {
        ReportsIncorrectInformation = other.ReportsIncorrectInformation;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // Loops until ReadTag returns 0, which marks the end of the input.
      while ((tag = input.ReadTag()) != 0) {
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag not listed below is stored here rather than dropped. This includes a known
            // field number arriving with an unexpected wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // A repeated scalar tag overwrites the earlier value, so the last occurrence on the
            // wire wins.
            MacAddress = input.ReadUInt64();
            break;
          }
          // Field 2 is accepted both packed (tag 18) and as single varints (tag 16), and
          // AddEntriesFrom handles either form.
          case 18:
          case 16: {
            asPath_.AddEntriesFrom(ref input, _repeated_asPath_codec);
            break;
          }
          case 24: {
            PropagationDelay = input.ReadUInt32();
            break;
          }
          case 32: {
            ClockIdentity = input.ReadUInt64();
            break;
          }
          case 40: {
            GptpGrandLeader = input.ReadUInt64();
            break;
          }
          case 48: {
            ReportsIncorrectInformation = input.ReadBool();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
