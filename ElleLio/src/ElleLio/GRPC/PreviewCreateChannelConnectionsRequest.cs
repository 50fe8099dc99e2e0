/*
 * Defines a protocol buffer message that carries one talker entity id, a list of listener entity
 * ids, and a map from listener cluster numbers to talker cluster numbers. The message can be
 * copied, compared, merged and measured. InternalWriteTo emits the fields in field-number order,
 * skipping a zero talker id. InternalMergeFrom reads tags until the input ends or an end-group tag
 * appears, and keeps any tag it does not recognize as an unknown field so it is written back out
 * later.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class PreviewCreateChannelConnectionsRequest : pb::IMessage<PreviewCreateChannelConnectionsRequest>
    , pb::IMessage
    , global::System.IEquatable<PreviewCreateChannelConnectionsRequest>
    , pb::IDeepCloneable<PreviewCreateChannelConnectionsRequest>
    , pb::IBufferMessage
{
  /// <summary>
  /// One shared parser builds an empty instance through the parameterless constructor, then merges
  /// the incoming bytes into it.
  /// </summary>
  private static readonly pb::MessageParser<PreviewCreateChannelConnectionsRequest> _parser = new pb::MessageParser<PreviewCreateChannelConnectionsRequest>(() => new PreviewCreateChannelConnectionsRequest());
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<PreviewCreateChannelConnectionsRequest> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Index 27 is this message's position in the file descriptor's message list, so it must match
    // the order of the message definitions.
    get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[27]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public PreviewCreateChannelConnectionsRequest() {
  }

  public PreviewCreateChannelConnectionsRequest(PreviewCreateChannelConnectionsRequest other) : this() {
    talkerEntityId_ = other.talkerEntityId_;
    // The list and the map are cloned rather than shared, so later edits to the copy do not reach
    // the source.
    listenersEntityId_ = other.listenersEntityId_.Clone();
    listenerClusterToTalkerClusterConnections_ = other.listenerClusterToTalkerClusterConnections_.Clone();
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public PreviewCreateChannelConnectionsRequest Clone() {
    return new PreviewCreateChannelConnectionsRequest(this);
  }

  /// <summary>Field number for the "talker_entity_id" field.</summary>
  public const int TalkerEntityIdFieldNumber = 1;
  /// <summary>
  /// Zero is the default value, and the serializers skip it, so a zero id is never written to the
  /// wire.
  /// </summary>
  private ulong talkerEntityId_;
  public ulong TalkerEntityId {
    get { return talkerEntityId_; }
    set {
      talkerEntityId_ = value;
    }
  }

  /// <summary>Field number for the "listeners_entity_id" field.</summary>
  public const int ListenersEntityIdFieldNumber = 2;
  private static readonly pb::FieldCodec<ulong> _repeated_listenersEntityId_codec
      = pb::FieldCodec.ForUInt64(18);
  private readonly pbc::RepeatedField<ulong> listenersEntityId_ = new pbc::RepeatedField<ulong>();
  public pbc::RepeatedField<ulong> ListenersEntityId {
    get { return listenersEntityId_; }
  }

  /// <summary>Field number for the "listener_cluster_to_talker_cluster_connections" field.</summary>
  public const int ListenerClusterToTalkerClusterConnectionsFieldNumber = 3;
  private static readonly pbc::MapField<uint, uint>.Codec _map_listenerClusterToTalkerClusterConnections_codec
      = new pbc::MapField<uint, uint>.Codec(pb::FieldCodec.ForUInt32(8), pb::FieldCodec.ForUInt32(16), 26);
  private readonly pbc::MapField<uint, uint> listenerClusterToTalkerClusterConnections_ = new pbc::MapField<uint, uint>();
  public pbc::MapField<uint, uint> ListenerClusterToTalkerClusterConnections {
    get { return listenerClusterToTalkerClusterConnections_; }
  }

  public override bool Equals(object other) {
    return Equals(other as PreviewCreateChannelConnectionsRequest);
  }

  public bool Equals(PreviewCreateChannelConnectionsRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (TalkerEntityId != other.TalkerEntityId) return false;
    if(!listenersEntityId_.Equals(other.listenersEntityId_)) return false;
    if (!ListenerClusterToTalkerClusterConnections.Equals(other.ListenerClusterToTalkerClusterConnections)) return false;
    // Unknown fields take part in equality, so two messages with the same known fields can still
    // differ.
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    // A zero id is left out of the hash, which matches how it is skipped when the message is
    // serialized.
    if (TalkerEntityId != 0UL) hash ^= TalkerEntityId.GetHashCode();
    hash ^= listenersEntityId_.GetHashCode();
    hash ^= ListenerClusterToTalkerClusterConnections.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage calls back into InternalWriteTo below through the IBufferMessage interface.
    output.WriteRawMessage(this);
  }

  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (TalkerEntityId != 0UL) {
      output.WriteRawTag(8);
      output.WriteUInt64(TalkerEntityId);
    }
    listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
    listenerClusterToTalkerClusterConnections_.WriteTo(ref output, _map_listenerClusterToTalkerClusterConnections_codec);
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  public int CalculateSize() {
    int size = 0;
    // One byte covers tag 8, and a varint byte count follows. For example, an id of 300 needs 2
    // varint bytes, giving 3 in total.
    if (TalkerEntityId != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(TalkerEntityId);
    }
    size += listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
    size += listenerClusterToTalkerClusterConnections_.CalculateSize(_map_listenerClusterToTalkerClusterConnections_codec);
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(PreviewCreateChannelConnectionsRequest other) {
    if (other == null) {
      return;
    }
    // A zero id in other is treated as unset, so it never overwrites a nonzero id here.
    if (other.TalkerEntityId != 0UL) {
      TalkerEntityId = other.TalkerEntityId;
    }
    // Listener ids are appended, so merging two messages keeps duplicates from both.
    listenersEntityId_.Add(other.listenersEntityId_);
    // Map entries from other are added, and a key already present takes other's value.
    listenerClusterToTalkerClusterConnections_.MergeFrom(other.listenerClusterToTalkerClusterConnections_);
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, so parsing stops at it when this message sits inside
      // a group.
      if ((tag & 7) == 4) {
        return;
      }
      switch(tag) {
        default:
          // Tags this message does not recognize are kept rather than dropped, so they can be
          // re-serialized unchanged.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          TalkerEntityId = input.ReadUInt64();
          break;
        }
        // Both encodings of field 2 are accepted: tag 18 for the packed form and tag 16 for single
        // unpacked values.
        case 18:
        case 16: {
          listenersEntityId_.AddEntriesFrom(ref input, _repeated_listenersEntityId_codec);
          break;
        }
        case 26: {
          // Each tag 26 carries one map entry, and a repeated key overwrites the value read
          // earlier.
          listenerClusterToTalkerClusterConnections_.AddEntriesFrom(ref input, _map_listenerClusterToTalkerClusterConnections_codec);
          break;
        }
      }
    }
  }
}
#endregion
}
#endregion Designer generated code
