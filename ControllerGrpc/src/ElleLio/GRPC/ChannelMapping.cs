/*
 * Holds one mapping record with three unsigned 32-bit values (StreamIndex, StreamChannel,
 * ClusterIndex) as a Google.Protobuf message, and supports copying, equality, hashing, sizing,
 * binary writing, merging and parsing. WriteTo and MergeFrom(CodedInputStream) hand off to the
 * IBufferMessage methods, which do the actual tag-by-tag work. Tags the message does not recognise
 * are kept in _unknownFields, so they are written back out, counted in the size and compared in
 * equality.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed class ChannelMapping : pb::IMessage<ChannelMapping>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The parser builds an empty instance through the parameterless constructor and fills it from
    /// the input with MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<ChannelMapping> _parser = new pb::MessageParser<ChannelMapping>(() => new ChannelMapping());
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<ChannelMapping> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Index 3 picks the fourth message type registered in the shared reflection descriptor.
      get { return global::ElleLio.GRPC.ControllerCommonReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public ChannelMapping() {
    }

    public ChannelMapping(ChannelMapping other) : this() {
      streamIndex_ = other.streamIndex_;
      streamChannel_ = other.streamChannel_;
      clusterIndex_ = other.clusterIndex_;
      // The unknown field set is cloned so that the copy and the original do not share one mutable
      // set.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ChannelMapping Clone() {
      return new ChannelMapping(this);
    }

    /// <summary>Field number for the "StreamIndex" field.</summary>
    public const int StreamIndexFieldNumber = 1;
    private uint streamIndex_;
    public uint StreamIndex {
      get { return streamIndex_; }
      set {
        streamIndex_ = value;
      }
    }

    /// <summary>Field number for the "StreamChannel" field.</summary>
    public const int StreamChannelFieldNumber = 2;
    private uint streamChannel_;
    public uint StreamChannel {
      get { return streamChannel_; }
      set {
        streamChannel_ = value;
      }
    }

    /// <summary>Field number for the "ClusterIndex" field.</summary>
    public const int ClusterIndexFieldNumber = 3;
    private uint clusterIndex_;
    public uint ClusterIndex {
      get { return clusterIndex_; }
      set {
        clusterIndex_ = value;
      }
    }

    public override bool Equals(object other) {
      return Equals(other as ChannelMapping);
    }

    public bool Equals(ChannelMapping other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (StreamIndex != other.StreamIndex) return false;
      if (StreamChannel != other.StreamChannel) return false;
      if (ClusterIndex != other.ClusterIndex) return false;
      // Unknown fields also decide equality, so two messages with the same three values but
      // different retained unknown data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Zero values are skipped, so a message with all fields at zero and no unknown fields hashes
      // to 1.
      if (StreamIndex != 0) hash ^= StreamIndex.GetHashCode();
      if (StreamChannel != 0) hash ^= StreamChannel.GetHashCode();
      if (ClusterIndex != 0) hash ^= ClusterIndex.GetHashCode();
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
      // Fields left at zero are not written. Each tag is the field number shifted left by three
      // with wire type 0 (varint): 1<<3=8, 2<<3=16 and 3<<3=24.
      if (StreamIndex != 0) {
        output.WriteRawTag(8);
        output.WriteUInt32(StreamIndex);
      }
      if (StreamChannel != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(StreamChannel);
      }
      if (ClusterIndex != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(ClusterIndex);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (StreamIndex != 0) {
        // Each field present costs one tag byte plus its varint length. For example, StreamIndex
        // 300 needs a 2-byte varint, so it adds 3 bytes.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StreamIndex);
      }
      if (StreamChannel != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StreamChannel);
      }
      if (ClusterIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ClusterIndex);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(ChannelMapping other) {
      if (other == null) {
        return;
      }
      // Only nonzero values overwrite the current ones, so merging can never reset a field back to
      // zero.
      if (other.StreamIndex != 0) {
        StreamIndex = other.StreamIndex;
      }
      if (other.StreamChannel != 0) {
        StreamChannel = other.StreamChannel;
      }
      if (other.ClusterIndex != 0) {
        ClusterIndex = other.ClusterIndex;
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
        // Wire type 4 marks an end-group tag. Returning here leaves that tag for the caller that
        // is parsing the enclosing group.
        if ((tag & 7) == 4) {
          return;
        }
        switch(tag) {
          default:
            // Unrecognised tags are read into _unknownFields rather than thrown away. If a known
            // field appears more than once, the last value read wins.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            StreamIndex = input.ReadUInt32();
            break;
          }
          case 16: {
            StreamChannel = input.ReadUInt32();
            break;
          }
          case 24: {
            ClusterIndex = input.ReadUInt32();
            break;
          }
        }
      }
    }
  }
}
#endregion
