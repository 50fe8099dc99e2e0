/*
 * Protocol Buffers message classes for the ElleLio.GRPC namespace, of which only
 * StreamFormatUpdate carries its full behavior here: three scalar fields (a 64-bit entity id, a
 * 32-bit stream index and a 64-bit format) with copying, equality, hashing and the binary codec.
 * Writing runs WriteTo, then WriteRawMessage, then InternalWriteTo. Reading runs
 * MergeFrom(CodedInputStream), then ReadRawMessage, then InternalMergeFrom. CalculateSize must
 * agree byte for byte with what InternalWriteTo emits. Zero-valued fields are never written, and
 * unrecognized tags are kept in _unknownFields so they survive a read-then-write round trip.
 * GetInputStreams, StreamInfo and GetOutputStreams show the same parser and unknown-field pattern
 * plus their field numbers and backing fields.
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
  ///input streams
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class GetInputStreams : pb::IMessage<GetInputStreams>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory hands the parser an empty instance, which parsing then fills in; each message
    /// class keeps its own static parser.
    /// </summary>
    private static readonly pb::MessageParser<GetInputStreams> _parser = new pb::MessageParser<GetInputStreams>(() => new GetInputStreams());
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entityId" field.</summary>
    public const int EntityIdFieldNumber = 1;
    /// <summary>
    /// Zero is the proto3 default, so a zero entity id looks on the wire exactly like one that was
    /// never set.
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

  /// <summary>
  ///output streams
  /// </summary>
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
      // Index 10 picks this message out of the descriptor's message list; it has to match the
      // message's position in the schema, or reflection and JSON output would describe a different
      // type.
      get { return global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[10]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public StreamFormatUpdate() {
    }

    /// <summary>
    /// Value fields are copied directly, while the unknown-field set is cloned so that the copy and
    /// the source do not share one mutable set.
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

    /// <summary>
    /// The `as` cast turns any object of another type into null, which the typed overload reports
    /// as unequal.
    /// </summary>
    public override bool Equals(object other) {
      return Equals(other as StreamFormatUpdate);
    }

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
      // Unknown fields take part in equality, so two messages with the same three values but
      // different extra wire data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // Zero fields are skipped, so a default message hashes to 1; this matches Equals, where zero
      // and unset are the same value.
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
      if (EntityId != 0UL) {
        // A tag is the field number shifted left by three, ORed with wire type 0 (varint): field 1
        // gives 8, field 2 gives 16 and field 3 gives 24, the same values the reader's switch
        // matches.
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
      // Unknown fields are written after the known ones, so data this schema does not describe is
      // passed on unchanged.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (EntityId != 0UL) {
        // Each field costs one tag byte plus its varint length; for example, EntityId 300 needs 2
        // varint bytes and adds 3, while any value below 128 adds 2.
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
    /// A null source is ignored, and only non-zero fields are copied, so a merge can never reset a
    /// field back to zero.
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
      // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
      // loop.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 closes a group; returning hands control back to whoever is parsing the
        // enclosing group.
        if ((tag & 7) == 4) {
          // Abort on any end group tag.
          return;
        }
        switch(tag) {
          default:
            // Unmatched tags, including a known field number that arrives with another wire type,
            // are stored instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // If a tag appears more than once, each read overwrites the previous one, so the last
            // value wins.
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
