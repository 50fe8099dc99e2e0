/*
 * Defines a protobuf message holding a talker entity ID (unsigned 64-bit, field 1) and a talker
 * stream index (unsigned 32-bit, field 2), with parsing, serialization, size calculation,
 * equality, hashing, cloning and merging. Parsing loops over tags: it assigns the two known fields
 * and keeps every other field in _unknownFields. Writing, sizing, equality, hashing and merging
 * all carry those unknown fields along. A field equal to zero counts as unset, so it is left out
 * of the output, the size, the hash and a merge.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class DumpConnection : pb::IMessage<DumpConnection>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The parser's factory makes an empty message that parsed input is then merged into.
    /// </summary>
    private static readonly pb::MessageParser<DumpConnection> _parser = new pb::MessageParser<DumpConnection>(() => new DumpConnection());
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<DumpConnection> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The message descriptor is looked up by its position in ControllerReflection's list of
      // message types.
      get { return ControllerReflection.Descriptor.MessageTypes[75]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public DumpConnection() {
    }

    public DumpConnection(DumpConnection other) : this() {
      talkerEntityId_ = other.talkerEntityId_;
      talkerStreamIndex_ = other.talkerStreamIndex_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public DumpConnection Clone() {
      return new DumpConnection(this);
    }

    /// <summary>Field number for the "TalkerEntityID" field.</summary>
    public const int TalkerEntityIdFieldNumber = 1;
    private ulong talkerEntityId_;
    public ulong TalkerEntityId {
      get { return talkerEntityId_; }
      set {
        talkerEntityId_ = value;
      }
    }

    /// <summary>Field number for the "TalkerStreamIndex" field.</summary>
    public const int TalkerStreamIndexFieldNumber = 2;
    private uint talkerStreamIndex_;
    public uint TalkerStreamIndex {
      get { return talkerStreamIndex_; }
      set {
        talkerStreamIndex_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as DumpConnection);
    }

    public bool Equals(DumpConnection other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (TalkerEntityId != other.TalkerEntityId) return false;
      if (TalkerStreamIndex != other.TalkerStreamIndex) return false;
      // Unknown fields take part in equality, so two messages with equal known fields can still
      // differ.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero fields are skipped, so a message with both fields at zero and no unknown fields
      // hashes to 1.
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

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      #pragma warning disable CS0162, CS0219
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag give the wire type, and type 4 closes a group, so parsing
      // stops there.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Unrecognized tags are kept so that writing the message again preserves them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // A tag is the field number shifted left by three, combined with the wire type; field 1
          // as a varint gives 1<<3|0 = 8, and field 2 gives 16.
          case 8: {
            TalkerEntityId = input.ReadUInt64();
            break;
          }
          case 16: {
            TalkerStreamIndex = input.ReadUInt32();
            break;
          }
        }
      }
      #pragma warning restore CS0162, CS0219
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      #pragma warning disable CS0162, CS0219
      // Zero values are not written, matching how the size calculation and merging treat them.
      if (TalkerEntityId != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(TalkerEntityId);
      }
      if (TalkerStreamIndex != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(TalkerStreamIndex);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
      #pragma warning restore CS0162, CS0219
    }

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "generated code")]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    public int CalculateSize() {
      int size = 0;
      if (TalkerEntityId != 0UL) {
        // Each field costs one tag byte plus its varint length; for example, an ID of 300 needs
        // two varint bytes, so 3 bytes in total.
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

    public void MergeFrom(DumpConnection other) {
      if (other == null) {
        return;
      }
      // A zero in the other message is not copied, so merging can never reset a field back to
      // zero.
      if (other.TalkerEntityId != 0UL) {
        TalkerEntityId = other.TalkerEntityId;
      }
      if (other.TalkerStreamIndex != 0) {
        TalkerStreamIndex = other.TalkerStreamIndex;
      }
      // Unknown fields from both messages are combined, not replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }
  }

}

#endregion Designer generated code
