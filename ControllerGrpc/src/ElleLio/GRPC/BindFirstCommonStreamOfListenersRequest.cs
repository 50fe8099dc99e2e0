/*
 * Defines a protobuf message that carries a list of listener entity ids, a talker entity id and a
 * talker stream index, together with the encoding, decoding, copying, merging and equality that
 * the Google.Protobuf runtime expects. To serialize, WriteTo hands the message to the runtime,
 * which calls back into InternalWriteTo; to parse, Parser or MergeFrom leads to InternalMergeFrom.
 * CalculateSize must agree byte for byte with what InternalWriteTo emits. Scalar fields left at
 * zero are neither written nor hashed, and unrecognised tags are kept in _unknownFields so they
 * survive a round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

#region Messages
/// <summary>
/// a request to bind the first common talker stream of all the listeners to a talker.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class BindFirstCommonStreamOfListenersRequest : pb::IMessage<BindFirstCommonStreamOfListenersRequest>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser; its factory gives each parse a fresh empty message to merge into.
  /// </summary>
  private static readonly pb::MessageParser<BindFirstCommonStreamOfListenersRequest> _parser =
  new pb::MessageParser<BindFirstCommonStreamOfListenersRequest>(() => new BindFirstCommonStreamOfListenersRequest());
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<BindFirstCommonStreamOfListenersRequest> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Looked up by position, so index 5 must match this message's place among the message types of
    // the generated file descriptor.
    get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[5]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public BindFirstCommonStreamOfListenersRequest Clone() {
    return new BindFirstCommonStreamOfListenersRequest(this);
  }

  /// <summary>Field number for the "listeners_entity_id" field.</summary>
  public const int ListenersEntityIdFieldNumber = 1;
  /// <summary>
  /// Tag 10 is (1 &lt;&lt; 3) | 2, which is field 1 with the length-delimited wire type, so the ids
  /// are written packed into a single block.
  /// </summary>
  private static readonly pb::FieldCodec<global::System.UInt64> _repeated_listenersEntityId_codec
      = pb::FieldCodec.ForUInt64(10);
  private readonly pbc::RepeatedField<global::System.UInt64> listenersEntityId_ = new pbc::RepeatedField<global::System.UInt64>();
  public pbc::RepeatedField<global::System.UInt64> ListenersEntityId {
    get { return listenersEntityId_; }
  }

  /// <summary>Field number for the "talker_entity_id" field.</summary>
  public const int TalkerEntityIdFieldNumber = 2;
  private ulong talkerEntityId_;
  public ulong TalkerEntityId {
    get { return talkerEntityId_; }
    set {
      talkerEntityId_ = value;
    }
  }

  /// <summary>Field number for the "talker_stream_index" field.</summary>
  public const int TalkerStreamIndexFieldNumber = 3;
  private uint talkerStreamIndex_;
  public uint TalkerStreamIndex {
    get { return talkerStreamIndex_; }
    set {
      talkerStreamIndex_ = value;
    }
  }

  public override bool Equals(object other) {
    return Equals(other as BindFirstCommonStreamOfListenersRequest);
  }

  public bool Equals(BindFirstCommonStreamOfListenersRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Repeated fields compare element by element in order, so the same ids in a different order
    // make the messages unequal.
    if(!listenersEntityId_.Equals(other.listenersEntityId_)) return false;
    if (TalkerEntityId != other.TalkerEntityId) return false;
    if (TalkerStreamIndex != other.TalkerStreamIndex) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    hash ^= listenersEntityId_.GetHashCode();
    // Skipping zero keeps the hash in step with serialization, where zero scalars are not written
    // at all.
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
    listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
    if (TalkerEntityId != 0UL) {
      // Tag 16 is (2 << 3) | 0, which is field 2 as a varint; 24 is field 3 in the same way.
      output.WriteRawTag(16);
      output.WriteUInt64(TalkerEntityId);
    }
    if (TalkerStreamIndex != 0) {
      output.WriteRawTag(24);
      output.WriteUInt32(TalkerStreamIndex);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  public int CalculateSize() {
    int size = 0;
    size += listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
    if (TalkerEntityId != 0UL) {
      // Tags 16 and 24 are below 128, so each adds exactly one byte on top of the varint payload.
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

  public void MergeFrom(BindFirstCommonStreamOfListenersRequest other) {
    if (other == null) {
      return;
    }
    // Merging appends the other message's ids instead of replacing them, so merging a copy of a
    // message into itself doubles its list.
    listenersEntityId_.Add(other.listenersEntityId_);
    // Only nonzero scalars overwrite, so a zero in the other message never clears a value already
    // held here.
    if (other.TalkerEntityId != 0UL) {
      TalkerEntityId = other.TalkerEntityId;
    }
    if (other.TalkerStreamIndex != 0) {
      TalkerStreamIndex = other.TalkerStreamIndex;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of an enclosing group, so parsing stops and leaves that tag for
      // the caller.
      if ((tag & 7) == 4) {
        return;
      }
      switch(tag) {
        default:
          // Unknown tags, for example fields added to the schema later, are stored here and
          // written back out by InternalWriteTo.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        // Field 1 is accepted both packed (tag 10) and as separate varints (tag 8), since a
        // protobuf parser must read either encoding.
        case 10:
        case 8: {
          listenersEntityId_.AddEntriesFrom(ref input, _repeated_listenersEntityId_codec);
          break;
        }
        case 16: {
          TalkerEntityId = input.ReadUInt64();
          break;
        }
        case 24: {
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
