/*
 * Holds a protobuf message with three unsigned 32-bit values (stream index, stream channel,
 * cluster index) and implements its binary encoding, decoding, merging, cloning and equality
 * through Google.Protobuf. Writing goes from WriteTo through CodedOutputStream into
 * InternalWriteTo, and parsing goes from MergeFrom through CodedInputStream into
 * InternalMergeFrom. Under proto3 rules, fields equal to zero are never written. Fields with
 * unrecognized tags are kept in _unknownFields, so they survive a parse-and-write round trip. The
 * descriptor is entry 3 of ControllerCommonReflection's message types.
 */
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;

namespace ElleLio.GRPC {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class ChannelMapping : pb::IMessage<ChannelMapping>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<ChannelMapping> _parser = new pb::MessageParser<ChannelMapping>(() => new ChannelMapping());
    /// <summary>
    /// Stays null until an unrecognized field is read or merged in, so every use below checks for
    /// null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<ChannelMapping> Parser { get { return _parser; } }

    #region constructors

    public ChannelMapping() {
    }

    /// <summary>
    /// Scalar fields are copied by value, and the unknown fields go through UnknownFieldSet.Clone,
    /// which gives the copy its own set.
    /// </summary>
    public ChannelMapping(ChannelMapping other) : this() {
      streamIndex_ = other.streamIndex_;
      streamChannel_ = other.streamChannel_;
      clusterIndex_ = other.clusterIndex_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public ChannelMapping Clone() {
      return new ChannelMapping(this);
    }

    #endregion

    #region properties

    public static pbr::MessageDescriptor Descriptor {
      get { return ControllerCommonReflection.Descriptor.MessageTypes[3]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public uint StreamIndex {
      get { return streamIndex_; }
      set { streamIndex_ = value; }
    }

    public uint StreamChannel {
      get { return streamChannel_; }
      set { streamChannel_ = value; }
    }

    public uint ClusterIndex {
      get { return clusterIndex_; }
      set { clusterIndex_ = value; }
    }

    #endregion

    #region methods

    /// <summary>
    /// Field number for the "stream_index" field.
    /// </summary>
    public const int StreamIndexFieldNumber = 1;
    private uint streamIndex_;

    /// <summary>
    /// Field number for the "stream_channel" field.
    /// </summary>
    public const int StreamChannelFieldNumber = 2;
    private uint streamChannel_;

    /// <summary>
    /// Field number for the "cluster_index" field.
    /// </summary>
    public const int ClusterIndexFieldNumber = 3;
    private uint clusterIndex_;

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
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <summary>
    /// Starts at 1 and XORs in only nonzero fields, so a zero field adds nothing, just as it adds
    /// nothing to the encoding. Because XOR is used, equal values cancel: StreamIndex 5 with
    /// StreamChannel 5 hashes the same as both being zero.
    /// </summary>
    public override int GetHashCode() {
      int hash = 1;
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

    /// <summary>
    /// Each tag is the field number shifted left by 3, ORed with wire type 0 for varint. Field 1
    /// gives 8, field 2 gives 16 and field 3 gives 24.
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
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

    /// <summary>
    /// Must agree byte for byte with InternalWriteTo. Each present field costs one tag byte plus
    /// its varint length. For example, 300 takes two varint bytes, so that field adds 3 to the
    /// size.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (StreamIndex != 0) {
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

    /// <summary>
    /// Only nonzero values in other overwrite this message, so a zero there can't clear a field
    /// here. A null other changes nothing.
    /// </summary>
    public void MergeFrom(ChannelMapping other) {
      if (other == null) {
        return;
      }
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
        // A tag with wire type 4 marks the end of a group, so parsing stops there and leaves the
        // rest to the enclosing reader.
        if ((tag & 7) == 4) {
          return;
        }
        switch (tag) {
          // Unrecognized tags are stored instead of dropped. This includes a known field number
          // sent with a different wire type.
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          // If a field appears more than once, each read overwrites the last, so the final value
          // wins.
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

    #endregion

  }
}
