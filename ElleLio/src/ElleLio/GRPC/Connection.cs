#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using scg = global::System.Collections.Generic;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class Connection : pb::IMessage<Connection>
      , pb::IBufferMessage
  {
    private pb::UnknownFieldSet _unknownFields;

    private static readonly pb::MessageParser<Connection> _parser = new pb::MessageParser<Connection>(() => new Connection());

    /// <summary>
    /// Field number for the "ListenerEntityId" field.
    /// </summary>
    public const int ListenerEntityIdFieldNumber = 1;
    private ulong listenerEntityId_;

    /// <summary>
    /// Field number for the "ListenerStreamIndex" field.
    /// </summary>
    public const int ListenerStreamIndexFieldNumber = 2;
    private uint listenerStreamIndex_;

    /// <summary>
    /// Field number for the "TalkerEntityId" field.
    /// </summary>
    public const int TalkerEntityIdFieldNumber = 3;
    private ulong talkerEntityId_;

    /// <summary>
    /// Field number for the "TalkerStreamIndex" field.
    /// </summary>
    public const int TalkerStreamIndexFieldNumber = 4;
    private uint talkerStreamIndex_;

    /// <summary>
    /// Field number for the "status" field.
    /// </summary>
    public const int StatusFieldNumber = 5;
    private ConnectionStatus status_;

    /// <summary>
    /// Field number for the "ConnectionType" field.
    /// </summary>
    public const int ConnectionTypeFieldNumber = 6;
    private ConnectionType connectionType_ = global::ElleLio.GRPC.ConnectionType.Unknown;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<Connection> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::ElleLio.GRPC.ControllerCommonReflection.Descriptor.MessageTypes[4]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Connection() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Connection(Connection other) : this() {
      listenerEntityId_ = other.listenerEntityId_;
      listenerStreamIndex_ = other.listenerStreamIndex_;
      talkerEntityId_ = other.talkerEntityId_;
      talkerStreamIndex_ = other.talkerStreamIndex_;
      status_ = other.status_;
      connectionType_ = other.connectionType_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public Connection Clone() {
      return new Connection(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong ListenerEntityId {
      get { return listenerEntityId_; }
      set {
        listenerEntityId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public uint ListenerStreamIndex {
      get { return listenerStreamIndex_; }
      set {
        listenerStreamIndex_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong TalkerEntityId {
      get { return talkerEntityId_; }
      set {
        talkerEntityId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public uint TalkerStreamIndex {
      get { return talkerStreamIndex_; }
      set {
        talkerStreamIndex_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ConnectionStatus Status {
      get { return status_; }
      set {
        status_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ConnectionType ConnectionType {
      get { return connectionType_; }
      set {
        connectionType_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      return Equals(other as Connection);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(Connection other) {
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
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      int hash = 1;
      if (ListenerEntityId != 0UL) hash ^= ListenerEntityId.GetHashCode();
      if (ListenerStreamIndex != 0) hash ^= ListenerStreamIndex.GetHashCode();
      if (TalkerEntityId != 0UL) hash ^= TalkerEntityId.GetHashCode();
      if (TalkerStreamIndex != 0) hash ^= TalkerStreamIndex.GetHashCode();
      if (Status != global::ElleLio.GRPC.ConnectionStatus.Connected) hash ^= Status.GetHashCode();
      if (ConnectionType != global::ElleLio.GRPC.ConnectionType.Unknown) hash ^= ConnectionType.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      output.WriteRawMessage(this);
    #else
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
      if (Status != global::ElleLio.GRPC.ConnectionStatus.Connected) {
        output.WriteRawTag(40);
        output.WriteEnum((int) Status);
      }
      if (ConnectionType != global::ElleLio.GRPC.ConnectionType.Unknown) {
        output.WriteRawTag(48);
        output.WriteEnum((int) ConnectionType);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
    #endif
    }

    #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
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
      if (Status != global::ElleLio.GRPC.ConnectionStatus.Connected) {
        output.WriteRawTag(40);
        output.WriteEnum((int) Status);
      }
      if (ConnectionType != global::ElleLio.GRPC.ConnectionType.Unknown) {
        output.WriteRawTag(48);
        output.WriteEnum((int) ConnectionType);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }
    #endif

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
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
      if (Status != global::ElleLio.GRPC.ConnectionStatus.Connected) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Status);
      }
      if (ConnectionType != global::ElleLio.GRPC.ConnectionType.Unknown) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ConnectionType);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(Connection other) {
      if (other == null) {
        return;
      }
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
      if (other.Status != global::ElleLio.GRPC.ConnectionStatus.Connected) {
        Status = other.Status;
      }
      if (other.ConnectionType != global::ElleLio.GRPC.ConnectionType.Unknown) {
        ConnectionType = other.ConnectionType;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
        if ((tag & 7) == 4) {
          return;
        }
        switch(tag) {
          default:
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
            Status = (global::ElleLio.GRPC.ConnectionStatus) input.ReadEnum();
            break;
          }
          case 48: {
            ConnectionType = (global::ElleLio.GRPC.ConnectionType) input.ReadEnum();
            break;
          }
        }
      }
    }
  }
  #endregion

}

#endregion Designer generated code
