/*
 * Carries a protobuf message with an unsigned 32-bit interface index as field 1 and an unsigned
 * 64-bit identifier as field 2. Serialization goes through WriteTo into InternalWriteTo, and
 * CalculateSize predicts the byte count of the same encoding. Parsing goes through
 * MergeFrom(CodedInputStream) into InternalMergeFrom. Fields equal to zero are never written, so a
 * default message encodes to zero bytes. Tags the parser does not recognise are kept in
 * _unknownFields and written back out, so they survive a round trip.
 */
#pragma warning disable 0414, 1591, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class MessageCenterPerametersAvbIndex : pb::IMessage<MessageCenterPerametersAvbIndex>
      , pb::IBufferMessage
  {
    public MessageCenterPerametersAvbIndex() {
    }

    public MessageCenterPerametersAvbIndex(MessageCenterPerametersAvbIndex other) : this() {
      avbInterfaceIndex_ = other.avbInterfaceIndex_;
      uniqueIdentifier_ = other.uniqueIdentifier_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public static pb::MessageParser<MessageCenterPerametersAvbIndex> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The index 12 picks this message's descriptor by its position in the file's list of message
      // types, so reordering messages in the schema changes which entry is correct.
      get { return global::ElleLio.GRPC.MessageCenterReflection.Descriptor.MessageTypes[12]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MessageCenterPerametersAvbIndex Clone() {
      return new MessageCenterPerametersAvbIndex(this);
    }

    public uint AvbInterfaceIndex {
      get { return avbInterfaceIndex_; }
      set {
        avbInterfaceIndex_ = value;
      }
    }

    /// <summary>Field number for the "uniqueIdentifier" field.</summary>
    public const int UniqueIdentifierFieldNumber = 2;
    /// <summary>
    /// The parser builds each result by starting from an empty instance and merging the input into
    /// it.
    /// </summary>
    private static readonly pb::MessageParser<MessageCenterPerametersAvbIndex> _parser = new pb::MessageParser<MessageCenterPerametersAvbIndex>(() => new MessageCenterPerametersAvbIndex());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "avbInterfaceIndex" field.</summary>
    public const int AvbInterfaceIndexFieldNumber = 1;
    private uint avbInterfaceIndex_;
    public ulong UniqueIdentifier {
      get { return uniqueIdentifier_; }
      set {
        uniqueIdentifier_ = value;
      }
    }

    private ulong uniqueIdentifier_;

    public override bool Equals(object other) {
      return Equals(other as MessageCenterPerametersAvbIndex);
    }

    public bool Equals(MessageCenterPerametersAvbIndex other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (AvbInterfaceIndex != other.AvbInterfaceIndex) return false;
      if (UniqueIdentifier != other.UniqueIdentifier) return false;
      // Unknown fields count toward equality, so two messages with identical known values but
      // different unrecognised data compare unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero values are skipped so that they do not change the hash, which keeps the hash
      // consistent with the encoding that omits them.
      if (AvbInterfaceIndex != 0) hash ^= AvbInterfaceIndex.GetHashCode();
      if (UniqueIdentifier != 0UL) hash ^= UniqueIdentifier.GetHashCode();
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

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (AvbInterfaceIndex != 0) {
        // Tag 8 is (field 1 << 3) | wire type 0, the varint type.
        output.WriteRawTag(8);
        output.WriteUInt32(AvbInterfaceIndex);
      }
      if (UniqueIdentifier != 0UL) {
        // Tag 16 is (field 2 << 3) | wire type 0.
        output.WriteRawTag(16);
        output.WriteUInt64(UniqueIdentifier);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (AvbInterfaceIndex != 0) {
        // Each field costs one tag byte plus its varint length; for example, an index of 300 needs
        // a two-byte varint, so it adds 3 bytes.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(AvbInterfaceIndex);
      }
      if (UniqueIdentifier != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(UniqueIdentifier);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(MessageCenterPerametersAvbIndex other) {
      if (other == null) {
        return;
      }
      // A zero in the other message never overwrites a value here, so a merge cannot reset a field
      // to zero.
      if (other.AvbInterfaceIndex != 0) {
        AvbInterfaceIndex = other.AvbInterfaceIndex;
      }
      if (other.UniqueIdentifier != 0UL) {
        UniqueIdentifier = other.UniqueIdentifier;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group, which means this message was nested inside a
        // group, so control returns to the enclosing parser.
        if ((tag & 7) == 4) {
          return;
        }
        switch(tag) {
          default:
            // Unrecognised tags are stored rather than dropped, which lets newer fields pass
            // through unchanged.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If a tag repeats, the last value read wins.
            AvbInterfaceIndex = input.ReadUInt32();
            break;
          }
          case 16: {
            UniqueIdentifier = input.ReadUInt64();
            break;
          }
        }
      }
    }
  }
}

#endregion
