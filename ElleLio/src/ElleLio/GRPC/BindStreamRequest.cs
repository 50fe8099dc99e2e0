/*
 * Holds a protobuf message with four numbers: a listener entity id and stream index, and a talker
 * entity id and stream index. It supports copying, equality, hashing, size calculation, binary
 * writing and parsing. Writing and sizing both skip any field that equals zero, so CalculateSize
 * must make the same choices as InternalWriteTo. Parsing reads tags until the input ends or an
 * end-group tag appears, and keeps unrecognised fields in _unknownFields so they are written back
 * out unchanged.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class BindStreamRequest : pb::IMessage<BindStreamRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory lambda gives each parse a fresh, empty message to fill through MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<BindStreamRequest> _parser = new pb::MessageParser<BindStreamRequest>(() => new BindStreamRequest());
    /// <summary>
    /// Stays null until an unrecognised field is read or merged, which is why hashing, writing and
    /// sizing all check it for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<BindStreamRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 3 selects the fourth entry in the message list of the ControllerReflection
      // descriptor, so it depends on the declaration order there.
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public BindStreamRequest() {
    }

    public BindStreamRequest(BindStreamRequest other) : this() {
      listenerEntityId_ = other.listenerEntityId_;
      listenerStreamIndex_ = other.listenerStreamIndex_;
      talkerEntityId_ = other.talkerEntityId_;
      talkerStreamIndex_ = other.talkerStreamIndex_;
      // Unknown fields go through UnknownFieldSet.Clone rather than a plain reference assignment,
      // unlike the four value fields above.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public BindStreamRequest Clone() {
      return new BindStreamRequest(this);
    }

    /// <summary>Field number for the "listener_entity_id" field.</summary>
    public const int ListenerEntityIdFieldNumber = 1;
    private ulong listenerEntityId_;
    public ulong ListenerEntityId {
      get { return listenerEntityId_; }
      set {
        listenerEntityId_ = value;
      }
    }

    /// <summary>Field number for the "listener_stream_index" field.</summary>
    public const int ListenerStreamIndexFieldNumber = 2;
    private uint listenerStreamIndex_;
    public uint ListenerStreamIndex {
      get { return listenerStreamIndex_; }
      set {
        listenerStreamIndex_ = value;
      }
    }

    /// <summary>Field number for the "talker_entity_id" field.</summary>
    public const int TalkerEntityIdFieldNumber = 3;
    private ulong talkerEntityId_;
    public ulong TalkerEntityId {
      get { return talkerEntityId_; }
      set {
        talkerEntityId_ = value;
      }
    }

    /// <summary>Field number for the "talker_stream_index" field.</summary>
    public const int TalkerStreamIndexFieldNumber = 4;
    private uint talkerStreamIndex_;
    public uint TalkerStreamIndex {
      get { return talkerStreamIndex_; }
      set {
        talkerStreamIndex_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as BindStreamRequest);
    }

    public bool Equals(BindStreamRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (ListenerEntityId != other.ListenerEntityId) return false;
      if (ListenerStreamIndex != other.ListenerStreamIndex) return false;
      if (TalkerEntityId != other.TalkerEntityId) return false;
      if (TalkerStreamIndex != other.TalkerStreamIndex) return false;
      // Two messages with equal values in all four fields are still unequal if their unknown-field
      // sets differ.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // Starts at 1, and each field equal to zero is left out of the XOR, so a message with all
      // fields zero and no unknown fields hashes to 1.
      int hash = 1;
      if (ListenerEntityId != 0UL) hash ^= ListenerEntityId.GetHashCode();
      if (ListenerStreamIndex != 0) hash ^= ListenerStreamIndex.GetHashCode();
      if (TalkerEntityId != 0UL) hash ^= TalkerEntityId.GetHashCode();
      if (TalkerStreamIndex != 0) hash ^= TalkerStreamIndex.GetHashCode();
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
      if (ListenerEntityId != 0UL) {
        // Each tag is the field number shifted left by three bits, ORed with wire type 0 (varint).
        // Field 1 gives 8, and fields 2, 3 and 4 give 16, 24 and 32.
        output.WriteRawTag(8);
        output.WriteUInt64(ListenerEntityId);
      }
      if (ListenerStreamIndex != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(ListenerStreamIndex);
      }
      if (TalkerEntityId != 0UL) {
        output.WriteRawTag(24);
        output.WriteUInt64(TalkerEntityId);
      }
      if (TalkerStreamIndex != 0) {
        output.WriteRawTag(32);
        output.WriteUInt32(TalkerStreamIndex);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (ListenerEntityId != 0UL) {
        // Adds one byte for the tag plus the varint length of the value. For example, a
        // ListenerEntityId of 300 needs 2 varint bytes, so the field adds 3 bytes.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ListenerEntityId);
      }
      if (ListenerStreamIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ListenerStreamIndex);
      }
      if (TalkerEntityId != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(TalkerEntityId);
      }
      if (TalkerStreamIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(TalkerStreamIndex);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(BindStreamRequest other) {
      if (other == null) {
        return;
      }
      // A zero in other cannot be told apart from an unset field, so merging never resets a
      // non-zero value here back to zero.
      if (other.ListenerEntityId != 0UL) {
        ListenerEntityId = other.ListenerEntityId;
      }
      if (other.ListenerStreamIndex != 0) {
        ListenerStreamIndex = other.ListenerStreamIndex;
      }
      if (other.TalkerEntityId != 0UL) {
        TalkerEntityId = other.TalkerEntityId;
      }
      if (other.TalkerStreamIndex != 0) {
        TalkerStreamIndex = other.TalkerStreamIndex;
      }
      // Unknown fields from other are combined with this message's own unknown fields, not swapped
      // in for them.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group; returning here stops parsing of this message at
        // that tag.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag that does not match one of the four cases is stored as unknown, including a
            // known field number sent with a different wire type, such as tag 10 for field 1.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If a field appears more than once in the input, the last value read wins.
            ListenerEntityId = input.ReadUInt64();
            break;
          }
          case 16: {
            ListenerStreamIndex = input.ReadUInt32();
            break;
          }
          case 24: {
            TalkerEntityId = input.ReadUInt64();
            break;
          }
          case 32: {
            TalkerStreamIndex = input.ReadUInt32();
            break;
          }
        }
      }
    }

}

#endregion

}

#endregion Designer generated code
