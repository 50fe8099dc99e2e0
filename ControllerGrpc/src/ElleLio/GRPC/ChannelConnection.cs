/*
 * Holds a four-field message that pairs a listener id and cluster with a talker id and cluster,
 * and converts it to and from the protobuf wire format. Fields left at zero are skipped when
 * writing and sizing. A zero in another message passed to MergeFrom never overwrites a value
 * already set. Unrecognised tags are kept in an unknown-field set, which is copied, compared,
 * hashed, sized and written back, so that data survives a round trip. CalculateSize uses the same
 * zero checks as InternalWriteTo, so the size it reports matches the bytes written.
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
///Channel connection message
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class ChannelConnection : pb::IMessage<ChannelConnection>
    , pb::IBufferMessage
{
  /// <summary>
  /// The factory lambda gives the parser a fresh, empty instance for each parse.
  /// </summary>
  private static readonly pb::MessageParser<ChannelConnection> _parser = new pb::MessageParser<ChannelConnection>(() => new ChannelConnection());
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<ChannelConnection> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // The descriptor is fetched by its position in the reflection table's message list, so this
    // index must match where the message sits in that list.
    get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[62]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public ChannelConnection() {
  }

  public ChannelConnection(ChannelConnection other) : this() {
    listenerId_ = other.listenerId_;
    listenerCluster_ = other.listenerCluster_;
    talkerId_ = other.talkerId_;
    talkerCluster_ = other.talkerCluster_;
    // Clone gives the copy its own unknown-field set instead of a reference to the original's.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public ChannelConnection Clone() {
    return new ChannelConnection(this);
  }

  /// <summary>Field number for the "listener_id" field.</summary>
  public const int ListenerIdFieldNumber = 1;
  private ulong listenerId_;
  public ulong ListenerId {
    get { return listenerId_; }
    set {
      listenerId_ = value;
    }
  }

  /// <summary>Field number for the "listener_cluster" field.</summary>
  public const int ListenerClusterFieldNumber = 2;
  private uint listenerCluster_;
  public uint ListenerCluster {
    get { return listenerCluster_; }
    set {
      listenerCluster_ = value;
    }
  }

  /// <summary>Field number for the "talker_id" field.</summary>
  public const int TalkerIdFieldNumber = 3;
  private ulong talkerId_;
  public ulong TalkerId {
    get { return talkerId_; }
    set {
      talkerId_ = value;
    }
  }

  /// <summary>Field number for the "talker_cluster" field.</summary>
  public const int TalkerClusterFieldNumber = 4;
  private uint talkerCluster_;
  public uint TalkerCluster {
    get { return talkerCluster_; }
    set {
      talkerCluster_ = value;
    }
  }

  public override bool Equals(object other) {
    return Equals(other as ChannelConnection);
  }

  public bool Equals(ChannelConnection other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (ListenerId != other.ListenerId) return false;
    if (ListenerCluster != other.ListenerCluster) return false;
    if (TalkerId != other.TalkerId) return false;
    if (TalkerCluster != other.TalkerCluster) return false;
    // Unknown fields take part in equality, so two messages with the same four values but
    // different unrecognised data are unequal.
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    // Starts at 1 and XORs in only the nonzero fields, consistent with Equals; an all-zero message
    // with no unknown fields hashes to 1.
    int hash = 1;
    if (ListenerId != 0UL) hash ^= ListenerId.GetHashCode();
    if (ListenerCluster != 0) hash ^= ListenerCluster.GetHashCode();
    if (TalkerId != 0UL) hash ^= TalkerId.GetHashCode();
    if (TalkerCluster != 0) hash ^= TalkerCluster.GetHashCode();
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
    if (ListenerId != 0UL) {
      // Tag 8 is field number 1 shifted left three bits with wire type 0 (varint); tags 16, 24 and
      // 32 follow the same rule for fields 2 to 4.
      output.WriteRawTag(8);
      output.WriteUInt64(ListenerId);
    }
    if (ListenerCluster != 0) {
      output.WriteRawTag(16);
      output.WriteUInt32(ListenerCluster);
    }
    if (TalkerId != 0UL) {
      output.WriteRawTag(24);
      output.WriteUInt64(TalkerId);
    }
    if (TalkerCluster != 0) {
      output.WriteRawTag(32);
      output.WriteUInt32(TalkerCluster);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  public int CalculateSize() {
    int size = 0;
    if (ListenerId != 0UL) {
      // Each field costs one tag byte plus its varint length; for example, a ListenerId of 300
      // needs two varint bytes, adding 3 in total.
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ListenerId);
    }
    if (ListenerCluster != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ListenerCluster);
    }
    if (TalkerId != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(TalkerId);
    }
    if (TalkerCluster != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(TalkerCluster);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(ChannelConnection other) {
    if (other == null) {
      return;
    }
    // Only nonzero values are copied, so merging can't reset a field to zero.
    if (other.ListenerId != 0UL) {
      ListenerId = other.ListenerId;
    }
    if (other.ListenerCluster != 0) {
      ListenerCluster = other.ListenerCluster;
    }
    if (other.TalkerId != 0UL) {
      TalkerId = other.TalkerId;
    }
    if (other.TalkerCluster != 0) {
      TalkerCluster = other.TalkerCluster;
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
          // Wire type 4 marks an end-group tag; returning here hands control back to the enclosing
          // group's parser without storing the tag.
          if ((tag & 7) == 4) {
            return;
          }
          // Any other unrecognised tag is read, with its value, into the unknown set, so it is
          // written back later rather than dropped.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          ListenerId = input.ReadUInt64();
          break;
        }
        case 16: {
          ListenerCluster = input.ReadUInt32();
          break;
        }
        case 24: {
          TalkerId = input.ReadUInt64();
          break;
        }
        case 32: {
          TalkerCluster = input.ReadUInt32();
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
