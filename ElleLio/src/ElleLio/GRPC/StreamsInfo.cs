/*
 * Declares Protocol Buffers messages for the ElleLio.GRPC namespace, with StreamFormatUpdate shown
 * in full as an entity id, a stream index and a format plus the codec methods that move them to
 * and from the binary wire format. Serialization enters through WriteTo and reaches
 * InternalWriteTo by way of WriteRawMessage. Parsing enters through MergeFrom(CodedInputStream)
 * and reaches InternalMergeFrom by way of ReadRawMessage. Fields equal to zero are omitted from
 * output, and tags outside the schema are preserved in _unknownFields. The other three classes
 * declare field numbers, backing fields and a static parser following the same pattern.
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
  public sealed partial class GetInputStreams : pb::IMessage<GetInputStreams>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The lambda creates a blank message each time the parser starts a new parse.
    /// </summary>
    private static readonly pb::MessageParser<GetInputStreams> _parser = new pb::MessageParser<GetInputStreams>(() => new GetInputStreams());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entityId" field.</summary>
    public const int EntityIdFieldNumber = 1;
    /// <summary>
    /// This stays 0 until assigned, and a 0 is never serialized, so a receiver cannot tell it apart
    /// from a missing field.
    /// </summary>
    private ulong entityId_;

    /// <summary>Field number for the "info" field.</summary>
    public const int InfoFieldNumber = 2;
    private string info_ = "";
  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class StreamInfo : pb::IMessage<StreamInfo>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<StreamInfo> _parser = new pb::MessageParser<StreamInfo>(() => new StreamInfo());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entityId" field.</summary>
    public const int EntityIdFieldNumber = 1;
    private ulong entityId_;

    /// <summary>Field number for the "index" field.</summary>
    public const int IndexFieldNumber = 2;
    private uint index_;

    /// <summary>Field number for the "format" field.</summary>
    public const int FormatFieldNumber = 3;
    private ulong format_;
  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class GetOutputStreams : pb::IMessage<GetOutputStreams>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<GetOutputStreams> _parser = new pb::MessageParser<GetOutputStreams>(() => new GetOutputStreams());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entityId" field.</summary>
    public const int EntityIdFieldNumber = 1;
    private ulong entityId_;

    /// <summary>Field number for the "info" field.</summary>
    public const int InfoFieldNumber = 2;
    private string info_ = "";
  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class StreamFormatUpdate : pb::IMessage<StreamFormatUpdate>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<StreamFormatUpdate> _parser = new pb::MessageParser<StreamFormatUpdate>(() => new StreamFormatUpdate());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<StreamFormatUpdate> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // The lookup is positional: entry 10 in the reflection descriptor's message types must
      // correspond to this class, or descriptor-driven code such as JSON formatting would use the
      // wrong field layout.
      get { return global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[10]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public StreamFormatUpdate() {
    }

    /// <summary>
    /// Scalars are copied by value, and the unknown-field set is cloned, so changing the clone's
    /// unknown fields leaves the original untouched.
    /// </summary>
    public StreamFormatUpdate(StreamFormatUpdate other) {
      entityId_ = other.entityId_;
      streamIndex_ = other.streamIndex_;
      format_ = other.format_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public StreamFormatUpdate Clone() {
      return new StreamFormatUpdate(this);
    }

    /// <summary>Field number for the "entityId" field.</summary>
    public const int EntityIdFieldNumber = 1;
    private ulong entityId_;
    public ulong EntityId {
      get { return entityId_; }
      set {
        entityId_ = value;
      }
    }

    /// <summary>Field number for the "streamIndex" field.</summary>
    public const int StreamIndexFieldNumber = 2;
    private uint streamIndex_;
    public uint StreamIndex {
      get { return streamIndex_; }
      set {
        streamIndex_ = value;
      }
    }

    /// <summary>Field number for the "format" field.</summary>
    public const int FormatFieldNumber = 3;
    private ulong format_;
    public ulong Format {
      get { return format_; }
      set {
        format_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as StreamFormatUpdate);
    }

    /// <summary>
    /// Reference checks come first: null is never equal, and the same instance is always equal
    /// without comparing fields.
    /// </summary>
    public bool Equals(StreamFormatUpdate other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (EntityId != other.EntityId) return false;
      if (StreamIndex != other.StreamIndex) return false;
      if (Format != other.Format) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// The hash starts at 1 and XORs in only non-zero fields, so two messages that Equals treats as
    /// the same produce the same hash.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
      if (EntityId != 0UL) hash ^= EntityId.GetHashCode();
      if (StreamIndex != 0) hash ^= StreamIndex.GetHashCode();
      if (Format != 0UL) hash ^= Format.GetHashCode();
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
      // Tag 8 is field 1 with varint wire type (1 shifted left 3 bits, wire type 0); likewise 16
      // is field 2 and 24 is field 3.
      if (EntityId != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(EntityId);
      }
      if (StreamIndex != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(StreamIndex);
      }
      if (Format != 0UL) {
        output.WriteRawTag(24);
        output.WriteUInt64(Format);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// The result must equal the byte count InternalWriteTo produces. For example, StreamIndex 5
    /// costs 1 tag byte plus 1 varint byte, making 2, and a Format at or above 128 needs at least 2
    /// varint bytes.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (EntityId != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EntityId);
      }
      if (StreamIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StreamIndex);
      }
      if (Format != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(Format);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Zero values in the source count as absent and leave this message's fields unchanged, and
    /// unknown fields from both sides are combined.
    /// </summary>
    public void MergeFrom(StreamFormatUpdate other) {
      if (other == null) {
        return;
      }
      if (other.EntityId != 0UL) {
        EntityId = other.EntityId;
      }
      if (other.StreamIndex != 0) {
        StreamIndex = other.StreamIndex;
      }
      if (other.Format != 0UL) {
        Format = other.Format;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // A zero tag signals the end of input or of the enclosing length-delimited region.
      while ((tag = input.ReadTag()) != 0) {
        // The low three bits give the wire type, and 4 marks an end-group tag, which stops parsing
        // of this message.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Any tag that does not match one of the three cases, such as field 2 sent with a
            // length-delimited wire type, is kept as an unknown field.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // Later occurrences overwrite earlier ones, so the last value for a field wins.
            EntityId = input.ReadUInt64();
            break;
          }
          case 16: {
            StreamIndex = input.ReadUInt32();
            break;
          }
          case 24: {
            Format = input.ReadUInt64();
            break;
          }
        }
      }
    }
  }

  #endregion

}

#endregion Designer generated code
