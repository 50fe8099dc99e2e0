/*
 * A protocol buffers message that pairs a listener (entity id plus stream index) with a talker
 * (entity id plus stream index), and adds a status and a connection type. It supports copying,
 * value equality, hashing, binary sizing, writing and parsing. Writing and sizing both skip any
 * field left at its zero or default value, so CalculateSize must match InternalWriteTo field for
 * field. Parsing stores tags it does not recognize in _unknownFields, and WriteTo emits them
 * again, so unrecognized data survives a round trip.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021, 8981
namespace ElleLio.GRPC {
#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class Connection : pb::IMessage<Connection>, pb::IBufferMessage {
  /// <summary>
  /// The factory only builds an empty instance; the parser then fills it through InternalMergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<Connection> _parser = new pb::MessageParser<Connection>(() => new Connection());
  /// <summary>
  /// This stays null until an unrecognized tag is parsed or merged in, which is why hashing, sizing
  /// and writing all check it for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  public static pb::MessageParser<Connection> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Index 4 selects the fifth message type of the reflection descriptor, so reordering messages
    // in the schema changes which descriptor this returns.
    get { return global::ElleLio.GRPC.ControllerCommonReflection.Descriptor.MessageTypes[4]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public Connection() {
  }

  public Connection(Connection other) : this() {
    listenerEntityId_ = other.listenerEntityId_;
    listenerStreamIndex_ = other.listenerStreamIndex_;
    talkerEntityId_ = other.talkerEntityId_;
    talkerStreamIndex_ = other.talkerStreamIndex_;
    status_ = other.status_;
    connectionType_ = other.connectionType_;
    // All six known fields are value types, so the plain assignments above already leave the copy
    // independent of the original.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public Connection Clone() {
    return new Connection(this);
  }

  /// <summary>Field number for the "ListenerEntityId" field.</summary>
  public const int ListenerEntityIdFieldNumber = 1;
  private ulong listenerEntityId_;
  public ulong ListenerEntityId {
    get { return listenerEntityId_; }
    set {
      listenerEntityId_ = value;
    }
  }

  /// <summary>Field number for the "ListenerStreamIndex" field.</summary>
  public const int ListenerStreamIndexFieldNumber = 2;
  private uint listenerStreamIndex_;
  public uint ListenerStreamIndex {
    get { return listenerStreamIndex_; }
    set {
      listenerStreamIndex_ = value;
    }
  }

  /// <summary>Field number for the "TalkerEntityId" field.</summary>
  public const int TalkerEntityIdFieldNumber = 3;
  private ulong talkerEntityId_;
  public ulong TalkerEntityId {
    get { return talkerEntityId_; }
    set {
      talkerEntityId_ = value;
    }
  }

  /// <summary>Field number for the "TalkerStreamIndex" field.</summary>
  public const int TalkerStreamIndexFieldNumber = 4;
  private uint talkerStreamIndex_;
  public uint TalkerStreamIndex {
    get { return talkerStreamIndex_; }
    set {
      talkerStreamIndex_ = value;
    }
  }

  /// <summary>Field number for the "Status" field.</summary>
  public const int StatusFieldNumber = 5;
  private ConnectionStatus status_;
  public ConnectionStatus Status {
    get { return status_; }
    set {
      status_ = value;
    }
  }

  /// <summary>Field number for the "ConnectionType" field.</summary>
  public const int ConnectionTypeFieldNumber = 6;
  private ConnectionType connectionType_;
  public ConnectionType ConnectionType {
    get { return connectionType_; }
    set {
      connectionType_ = value;
    }
  }

  public override bool Equals(object other) {
    return Equals(other as Connection);
  }

  public bool Equals(Connection other) {
    // A null argument, or an object that is not a Connection (the cast in the object overload
    // yields null), always compares unequal.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (ListenerEntityId != other.ListenerEntityId) return false;
    if (ListenerStreamIndex != other.ListenerStreamIndex) return false;
    if (TalkerEntityId != other.TalkerEntityId) return false;
    if (TalkerStreamIndex != other.TalkerStreamIndex) return false;
    if (Status != other.Status) return false;
    if (ConnectionType != other.ConnectionType) return false;
    // Unknown fields also take part in equality, so two messages with identical known fields but
    // different unrecognized data are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    // Zero-valued fields add nothing to the XOR, so a message with every field at default hashes
    // to 1, matching how Equals treats defaults.
    int hash = 1;
    if (ListenerEntityId != 0UL) hash ^= ListenerEntityId.GetHashCode();
    if (ListenerStreamIndex != 0) hash ^= ListenerStreamIndex.GetHashCode();
    if (TalkerEntityId != 0UL) hash ^= TalkerEntityId.GetHashCode();
    if (TalkerStreamIndex != 0) hash ^= TalkerStreamIndex.GetHashCode();
    if (Status != default(ConnectionStatus)) hash ^= Status.GetHashCode();
    if (ConnectionType != default(ConnectionType)) hash ^= ConnectionType.GetHashCode();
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
    // Each tag byte is the field number shifted left by three bits, OR'd with wire type 0
    // (varint); for example, field 1 gives 8 and field 6 gives 48.
    if (ListenerEntityId != 0UL) {
      output.WriteRawTag(8);
      output.WriteUInt64(ListenerEntityId);
    }
    if (ListenerStreamIndex != 0) {
      output.WriteRawTag(16);
      output.WriteUInt32(ListenerStreamIndex);
    }
    if (TalkerEntityId != 0UL) {
      output.WriteRawTag(24);
      output.WriteUInt64(TalkerEntityId);
    }
    if (TalkerStreamIndex != 0) {
      output.WriteRawTag(32);
      output.WriteUInt32(TalkerStreamIndex);
    }
    if (Status != default(ConnectionStatus)) {
      output.WriteRawTag(40);
      output.WriteEnum((int) Status);
    }
    if (ConnectionType != default(ConnectionType)) {
      output.WriteRawTag(48);
      output.WriteEnum((int) ConnectionType);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  /// <summary>
  /// Each present field costs one tag byte, because every tag here is below 128, plus its varint
  /// length. For example, ListenerEntityId = 300 needs two varint bytes, so it adds 3.
  /// </summary>
  public int CalculateSize() {
    int size = 0;
    if (ListenerEntityId != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ListenerEntityId);
    }
    if (ListenerStreamIndex != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ListenerStreamIndex);
    }
    if (TalkerEntityId != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(TalkerEntityId);
    }
    if (TalkerStreamIndex != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(TalkerStreamIndex);
    }
    if (Status != default(ConnectionStatus)) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
    }
    if (ConnectionType != default(ConnectionType)) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ConnectionType);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(Connection other) {
    // Merging from null leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Only non-default source values are copied, so a zero in other can never clear a value that
    // is already set here.
    if (other.ListenerEntityId != 0UL) {
      ListenerEntityId = other.ListenerEntityId;
    }
    if (other.ListenerStreamIndex != 0) {
      ListenerStreamIndex = other.ListenerStreamIndex;
    }
    if (other.TalkerEntityId != 0UL) {
      TalkerEntityId = other.TalkerEntityId;
    }
    if (other.TalkerStreamIndex != 0) {
      TalkerStreamIndex = other.TalkerStreamIndex;
    }
    if (other.Status != default(ConnectionStatus)) {
      Status = other.Status;
    }
    if (other.ConnectionType != default(ConnectionType)) {
      ConnectionType = other.ConnectionType;
    }
    // Unknown fields from both messages are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop.
    while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 marks the end of a group, so parsing stops here and lets the enclosing parser
      // consume the marker.
      if ((tag & 7) == 4) {
        return;
      }
      switch(tag) {
        default:
          // Any tag not listed below lands here, including a known field number arriving with an
          // unexpected wire type, and is kept as unknown data.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          ListenerEntityId = input.ReadUInt64();
          break;
        }
        case 16: {
          ListenerStreamIndex = input.ReadUInt32();
          break;
        }
        case 24: {
          TalkerEntityId = input.ReadUInt64();
          break;
        }
        case 32: {
          TalkerStreamIndex = input.ReadUInt32();
          break;
        }
        case 40: {
          // The cast accepts integers that ConnectionStatus does not define, and keeps them as raw
          // values instead of rejecting them.
          Status = (ConnectionStatus) input.ReadEnum();
          break;
        }
        case 48: {
          // Like Status, an undefined number is kept as its raw integer, and a later field 6 in
          // the same input overwrites an earlier one.
          ConnectionType = (ConnectionType) input.ReadEnum();
          break;
        }
      }
    }
  }
}
#endregion Messages
}
#pragma warning restore 1591, 0612, 3021, 8981
