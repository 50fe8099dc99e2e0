/*
 * Defines a protobuf message with four fields: a repeated list of 64-bit ids, a map from 32-bit
 * keys to TalkerStreamId messages, a repeated list of ChannelMapping messages, and a map from
 * 32-bit keys to 64-bit values. Serialization runs from WriteTo into InternalWriteTo, and
 * CalculateSize mirrors those steps so that length prefixes match the written bytes. Parsing runs
 * from MergeFrom(CodedInputStream) into InternalMergeFrom, which dispatches on each wire tag. Tags
 * the message does not recognise are kept in _unknownFields and written back out, so they survive
 * a round trip.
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
  public sealed partial class SetListenersStateRequest : pb::IMessage<SetListenersStateRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory yields an empty instance, which the parser then fills by merging the input bytes
    /// into it.
    /// </summary>
    private static readonly pb::MessageParser<SetListenersStateRequest> _parser = new pb::MessageParser<SetListenersStateRequest>(() => new SetListenersStateRequest());
    /// <summary>
    /// Stays null until an unrecognised tag is parsed or merged in, which is why every use of it is
    /// null-checked.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<SetListenersStateRequest> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[29]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public SetListenersStateRequest() {
      OnConstruction();
    }

    partial void OnConstruction();

    /// <summary>
    /// Clones each collection rather than sharing it, so later edits to the copy never reach the
    /// original's lists or maps.
    /// </summary>
    public SetListenersStateRequest(SetListenersStateRequest other) : this() {
      listenersEntityIds_ = other.listenersEntityIds_.Clone();
      streamConnections_ = other.streamConnections_.Clone();
      mappings_ = other.mappings_.Clone();
      notConnectedStreamFormats_ = other.notConnectedStreamFormats_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public SetListenersStateRequest Clone() {
      return new SetListenersStateRequest(this);
    }

    /// <summary>Field number for the "listenersEntityIds" field.</summary>
    public const int ListenersEntityIdsFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with wire type 2, so the ids are written packed into one length-delimited
    /// block.
    /// </summary>
    private static readonly pb::FieldCodec<ulong> _repeated_listenersEntityIds_codec
        = pb::FieldCodec.ForUInt64(10);
    private readonly pbc::RepeatedField<ulong> listenersEntityIds_ = new pbc::RepeatedField<ulong>();
    public pbc::RepeatedField<ulong> ListenersEntityIds {
      get { return listenersEntityIds_; }
    }

    /// <summary>Field number for the "streamConnections" field.</summary>
    public const int StreamConnectionsFieldNumber = 2;
    /// <summary>
    /// Each map entry is encoded as a small message: the key uses tag 8 (field 1, varint) and the
    /// value uses tag 18 (field 2, length-delimited). The outer tag 18 marks field 2 of this
    /// message.
    /// </summary>
    private static readonly pbc::MapField<uint, global::ElleLio.GRPC.TalkerStreamId>.Codec _map_streamConnections_codec
        = new pbc::MapField<uint, global::ElleLio.GRPC.TalkerStreamId>.Codec(pb::FieldCodec.ForUInt32(8), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.TalkerStreamId.Parser), 18);
    private readonly pbc::MapField<uint, global::ElleLio.GRPC.TalkerStreamId> streamConnections_ = new pbc::MapField<uint, global::ElleLio.GRPC.TalkerStreamId>();
    public pbc::MapField<uint, global::ElleLio.GRPC.TalkerStreamId> StreamConnections {
      get { return streamConnections_; }
    }

    /// <summary>Field number for the "mappings" field.</summary>
    public const int MappingsFieldNumber = 3;
    private static readonly pb::FieldCodec<global::ElleLio.GRPC.ChannelMapping> _repeated_mappings_codec
        = pb::FieldCodec.ForMessage(26, global::ElleLio.GRPC.ChannelMapping.Parser);
    private readonly pbc::RepeatedField<global::ElleLio.GRPC.ChannelMapping> mappings_ = new pbc::RepeatedField<global::ElleLio.GRPC.ChannelMapping>();
    public pbc::RepeatedField<global::ElleLio.GRPC.ChannelMapping> Mappings {
      get { return mappings_; }
    }

    /// <summary>Field number for the "notConnectedStreamFormats" field.</summary>
    public const int NotConnectedStreamFormatsFieldNumber = 4;
    /// <summary>
    /// Here the value tag is 16 (field 2, varint) because the value is a number, and the outer tag
    /// 34 is field 4 with wire type 2.
    /// </summary>
    private static readonly pbc::MapField<uint, ulong>.Codec _map_notConnectedStreamFormats_codec
        = new pbc::MapField<uint, ulong>.Codec(pb::FieldCodec.ForUInt32(8), pb::FieldCodec.ForUInt64(16), 34);
    private readonly pbc::MapField<uint, ulong> notConnectedStreamFormats_ = new pbc::MapField<uint, ulong>();
    public pbc::MapField<uint, ulong> NotConnectedStreamFormats {
      get { return notConnectedStreamFormats_; }
    }

    public override bool Equals(object other) {
      return Equals(other as SetListenersStateRequest);
    }

    /// <summary>
    /// A null argument returns false and the same reference returns true. Otherwise every
    /// collection must match element by element, and the static Equals call treats two null
    /// unknown-field sets as equal.
    /// </summary>
    public bool Equals(SetListenersStateRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if(!listenersEntityIds_.Equals(other.listenersEntityIds_)) return false;
      if (!StreamConnections.Equals(other.StreamConnections)) return false;
      if(!mappings_.Equals(other.mappings_)) return false;
      if (!NotConnectedStreamFormats.Equals(other.NotConnectedStreamFormats)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // XOR-combines the hashes of the fields, so messages that are equal under Equals give the
      // same value.
      int hash = 1;
      hash ^= listenersEntityIds_.GetHashCode();
      hash ^= StreamConnections.GetHashCode();
      hash ^= mappings_.GetHashCode();
      hash ^= NotConnectedStreamFormats.GetHashCode();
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
      // Fields are written in field-number order, followed by any preserved unknown fields.
      listenersEntityIds_.WriteTo(ref output, _repeated_listenersEntityIds_codec);
      streamConnections_.WriteTo(ref output, _map_streamConnections_codec);
      mappings_.WriteTo(ref output, _repeated_mappings_codec);
      notConnectedStreamFormats_.WriteTo(ref output, _map_notConnectedStreamFormats_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      size += listenersEntityIds_.CalculateSize(_repeated_listenersEntityIds_codec);
      size += streamConnections_.CalculateSize(_map_streamConnections_codec);
      size += mappings_.CalculateSize(_repeated_mappings_codec);
      size += notConnectedStreamFormats_.CalculateSize(_map_notConnectedStreamFormats_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Repeated fields are appended, so duplicate ids or mappings are kept. Map entries from other
    /// replace existing entries that have the same key. A null argument leaves this instance
    /// unchanged.
    /// </summary>
    public void MergeFrom(SetListenersStateRequest other) {
      if (other == null) {
        return;
      }
      listenersEntityIds_.Add(other.listenersEntityIds_);
      streamConnections_.MergeFrom(other.streamConnections_);
      mappings_.Add(other.mappings_);
      notConnectedStreamFormats_.MergeFrom(other.notConnectedStreamFormats_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input or of the current length-limited message, which
      // ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 is an end-group marker, so returning here hands control back to the
        // enclosing group's parser.
        if ((tag & 7) == 4) {
          return;
        }
        switch(tag) {
          default:
            // Unrecognised tags are stored rather than skipped, so that InternalWriteTo can emit
            // them again.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // Field 1 is accepted both packed (tag 10) and as single varints (tag 8). For example,
          // the bytes 08 05 08 07 add the ids 5 and 7, just as the packed form 0A 02 05 07 does.
          case 10:
          case 8: {
            listenersEntityIds_.AddEntriesFrom(ref input, _repeated_listenersEntityIds_codec);
            break;
          }
          case 18: {
            streamConnections_.AddEntriesFrom(ref input, _map_streamConnections_codec);
            break;
          }
          case 26: {
            mappings_.AddEntriesFrom(ref input, _repeated_mappings_codec);
            break;
          }
          case 34: {
            notConnectedStreamFormats_.AddEntriesFrom(ref input, _map_notConnectedStreamFormats_codec);
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
