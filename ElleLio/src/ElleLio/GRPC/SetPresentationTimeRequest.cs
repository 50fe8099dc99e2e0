/*
 * Holds one protobuf message with three scalar fields, an unsigned 64-bit entity id plus 32-bit
 * stream index and presentation time, and converts it to and from the protobuf wire format. Fields
 * follow proto3 rules, so a zero value is neither written, sized nor merged. Parsing reads tags in
 * a loop and keeps any field it does not recognise in _unknownFields. Writing emits those kept
 * fields again, and equality and hashing compare them too.
 */
using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class SetPresentationTimeRequest : pb::IMessage<SetPresentationTimeRequest>
      , pb::IMessage, global::System.IEquatable<SetPresentationTimeRequest>, pb::IDeepCloneable<SetPresentationTimeRequest>, pb::IBufferMessage
  {
    /// <summary>
    /// The factory gives parsing an empty instance, and the parser then merges the input into it.
    /// </summary>
    private static readonly pb::MessageParser<SetPresentationTimeRequest> _parser = new(
      () => new SetPresentationTimeRequest());
    /// <summary>
    /// Stays null until an unrecognised field is parsed or merged in, which is why each method
    /// checks it for null before use.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<SetPresentationTimeRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 8 picks this message's entry from the list of message types in the reflection
      // descriptor.
      get { return global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[8]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SetPresentationTimeRequest() {
    }

    public SetPresentationTimeRequest(SetPresentationTimeRequest other) : this() {
      entityId_ = other.entityId_;
      streamIndex_ = other.streamIndex_;
      presentationTime_ = other.presentationTime_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public SetPresentationTimeRequest Clone() {
      return new SetPresentationTimeRequest(this);
    }

    /// <summary>Field number for the "entity_id" field.</summary>
    public const int EntityIdFieldNumber = 1;
    private ulong entityId_;
    public ulong EntityId {
      get { return entityId_; }
      set {
        entityId_ = value;
      }
    }

    /// <summary>Field number for the "stream_index" field.</summary>
    public const int StreamIndexFieldNumber = 2;
    private uint streamIndex_;
    public uint StreamIndex {
      get { return streamIndex_; }
      set {
        streamIndex_ = value;
      }
    }

    /// <summary>Field number for the "presentation_time" field.</summary>
    public const int PresentationTimeFieldNumber = 3;
    private uint presentationTime_;
    public uint PresentationTime {
      get { return presentationTime_; }
      set {
        presentationTime_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as SetPresentationTimeRequest);
    }

    public bool Equals(SetPresentationTimeRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (EntityId != other.EntityId) return false;
      if (StreamIndex != other.StreamIndex) return false;
      if (PresentationTime != other.PresentationTime) return false;
      // The static object.Equals returns true when both sets are null, so two messages without
      // unknown fields can still be equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero fields are skipped in the same way as in serialization, so a default message hashes
      // to 1.
      if (EntityId != 0UL) hash ^= EntityId.GetHashCode();
      if (StreamIndex != 0) hash ^= StreamIndex.GetHashCode();
      if (PresentationTime != 0) hash ^= PresentationTime.GetHashCode();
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
      // Each tag is the field number shifted left by 3, joined with wire type 0 (varint): 1<<3 =
      // 8, 2<<3 = 16 and 3<<3 = 24.
      if (EntityId != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(EntityId);
      }
      if (StreamIndex != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(StreamIndex);
      }
      if (PresentationTime != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(PresentationTime);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (EntityId != 0UL) {
        // This adds one byte for the tag plus the varint length, so an EntityId of 300 (a two-byte
        // varint) adds 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EntityId);
      }
      if (StreamIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StreamIndex);
      }
      if (PresentationTime != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(PresentationTime);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(SetPresentationTimeRequest other) {
      if (other == null) {
        return;
      }
      // A zero in other never overwrites a value already set here, because zero means "not
      // present" in proto3.
      if (other.EntityId != 0UL) {
        EntityId = other.EntityId;
      }
      if (other.StreamIndex != 0) {
        StreamIndex = other.StreamIndex;
      }
      if (other.PresentationTime != 0) {
        PresentationTime = other.PresentationTime;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Wire type 4 marks the end of a group, so parsing of this message stops there and
            // hands control back to the caller.
            if ((tag & 7) == 4) {
              return;
            }
            // Any field that does not match 8, 16 or 24 is kept here, so it survives a
            // parse-then-write round trip.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If the same field appears more than once in the input, the last value read wins.
            EntityId = input.ReadUInt64();
            break;
          }
          case 16: {
            StreamIndex = input.ReadUInt32();
            break;
          }
          case 24: {
            PresentationTime = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

  #endregion


}
