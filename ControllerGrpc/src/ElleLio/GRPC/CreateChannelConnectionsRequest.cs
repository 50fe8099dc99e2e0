/*
 * Defines a protobuf message with three fields: a 64-bit talker entity id (field 1), a list of
 * 64-bit listener entity ids (field 2), and a map from 32-bit listener cluster numbers to talker
 * cluster numbers (field 3). Parsing goes through InternalMergeFrom, encoding through
 * InternalWriteTo, and CalculateSize predicts the encoded length. Equals, GetHashCode, Clone and
 * MergeFrom all cover the same three fields. Any tags the message does not recognise are kept in
 * _unknownFields, which these methods also include.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace ElleLio.GRPC
{

	/// <summary>
	/// CreateChannelConnections RPC Messages
	/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class CreateChannelConnectionsRequest : pb::IMessage<CreateChannelConnectionsRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<CreateChannelConnectionsRequest> _parser = new pb::MessageParser<CreateChannelConnectionsRequest>(() => new CreateChannelConnectionsRequest());
    /// <summary>
    /// Stays null until a parse or merge meets an unknown tag, so every use of it checks for null
    /// first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<CreateChannelConnectionsRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[26]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public CreateChannelConnectionsRequest() {
    }

    /// <summary>
    /// The list and the map are cloned rather than shared, so changing the copy's collections
    /// leaves the source unchanged.
    /// </summary>
    public CreateChannelConnectionsRequest(CreateChannelConnectionsRequest other) : this() {
      talkerEntityId_ = other.talkerEntityId_;
      listenersEntityId_ = other.listenersEntityId_.Clone();
      listenerClusterToTalkerClusterConnections_ = other.listenerClusterToTalkerClusterConnections_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public CreateChannelConnectionsRequest Clone() {
      return new CreateChannelConnectionsRequest(this);
    }

    /// <summary>Field number for the "talker_entity_id" field.</summary>
    public const int TalkerEntityIdFieldNumber = 1;
    private ulong talkerEntityId_;
    public ulong TalkerEntityId {
      get { return talkerEntityId_; }
      set {
        talkerEntityId_ = value;
      }
    }

    /// <summary>Field number for the "listeners_entity_id" field.</summary>
    public const int ListenersEntityIdFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 with wire type 2 (2&lt;&lt;3|2), so the list is written packed as one
    /// length-delimited run of varints.
    /// </summary>
    private static readonly pb::FieldCodec<ulong> _repeated_listenersEntityId_codec
        = pb::FieldCodec.ForUInt64(18);
    private readonly pbc::RepeatedField<ulong> listenersEntityId_ = new pbc::RepeatedField<ulong>();
    public pbc::RepeatedField<ulong> ListenersEntityId {
      get { return listenersEntityId_; }
    }

    /// <summary>Field number for the "listener_cluster_to_talker_cluster_connections" field.</summary>
    public const int ListenerClusterToTalkerClusterConnectionsFieldNumber = 3;
    /// <summary>
    /// Each map entry is written as its own length-delimited field 3 (tag 26 = 3&lt;&lt;3|2).
    /// Inside an entry, the key has tag 8 and the value has tag 16, and both default to 0.
    /// </summary>
    private static readonly pbc::MapField<uint, uint>.Codec _map_listenerClusterToTalkerClusterConnections_codec
        = new pbc::MapField<uint, uint>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForUInt32(16, 0), 26);
    private readonly pbc::MapField<uint, uint> listenerClusterToTalkerClusterConnections_ = new pbc::MapField<uint, uint>();
    public pbc::MapField<uint, uint> ListenerClusterToTalkerClusterConnections {
      get { return listenerClusterToTalkerClusterConnections_; }
    }

    public override bool Equals(object other) {
      return Equals(other as CreateChannelConnectionsRequest);
    }

    public bool Equals(CreateChannelConnectionsRequest other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }
      if (ReferenceEquals(other, this))
      {
        return true;
      }
      if (TalkerEntityId != other.TalkerEntityId) return false;
      // Lists match only if they have the same length and the same values in the same order.
      if(!listenersEntityId_.Equals(other.listenersEntityId_)) return false;
      if (!ListenerClusterToTalkerClusterConnections.Equals(other.ListenerClusterToTalkerClusterConnections)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // A zero id is left out of the hash, matching how a zero id is left out of the encoding.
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
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // In proto3, a zero scalar is not written. Tag 8 is field 1 as a varint.
    if (TalkerEntityId != 0UL) {
      output.WriteRawTag(8);
      output.WriteUInt64(TalkerEntityId);
    }
    // Fields are written in ascending field-number order, and any unknown fields come last.
    listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
    listenerClusterToTalkerClusterConnections_.WriteTo(ref output, _map_listenerClusterToTalkerClusterConnections_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize()
    {
      int size = 0;
      if (TalkerEntityId != 0UL) {
        // One byte goes to the tag. For example, an id of 300 takes two varint bytes, so this adds
        // 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(TalkerEntityId);
      }
      size += listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
      size += listenerClusterToTalkerClusterConnections_.CalculateSize(_map_listenerClusterToTalkerClusterConnections_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(CreateChannelConnectionsRequest other)
    {
      if (other == null)
      {
        return;
      }
      // A zero id in the other message does not overwrite this one. Its list is appended, and its
      // map entries replace entries that have the same keys.
      if (other.TalkerEntityId != 0UL) {
        TalkerEntityId = other.TalkerEntityId;
      }
      listenersEntityId_.Add(other.listenersEntityId_);
      listenerClusterToTalkerClusterConnections_.MergeFrom(other.listenerClusterToTalkerClusterConnections_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 ends a group, so the read stops here instead of consuming the enclosing
        // message's data.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Unrecognised fields are stored so that re-encoding the message keeps them.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If field 1 appears more than once, the last value read wins.
            TalkerEntityId = input.ReadUInt64();
            break;
          }
          // Both the packed form (18) and the one-varint-per-tag form (16) of field 2 are
          // accepted.
          case 18:
          case 16: {
            listenersEntityId_.AddEntriesFrom(ref input, _repeated_listenersEntityId_codec);
            break;
          }
          case 26: {
            // Each tag 26 carries one entry. If a key appears again, the later value replaces the
            // earlier one.
            listenerClusterToTalkerClusterConnections_.AddEntriesFrom(ref input, _map_listenerClusterToTalkerClusterConnections_codec);
            break;
          }
        }
      }
    }
  }
}

#endregion Designer generated code
