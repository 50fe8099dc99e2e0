#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class BindFirstCommonStreamOfListenersRequest : pb::IMessage<BindFirstCommonStreamOfListenersRequest>
    , pb::IBufferMessage
{
    private static readonly pb::MessageParser<BindFirstCommonStreamOfListenersRequest> _parser = new pb::MessageParser<BindFirstCommonStreamOfListenersRequest>(() => new BindFirstCommonStreamOfListenersRequest());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public static pb::MessageParser<BindFirstCommonStreamOfListenersRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public static pbr::MessageDescriptor Descriptor {
        get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[5]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
        get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public BindFirstCommonStreamOfListenersRequest() {
        OnConstruction();
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public BindFirstCommonStreamOfListenersRequest(BindFirstCommonStreamOfListenersRequest other) : this() {
        listenersEntityId_ = other.listenersEntityId_.Clone();
        talkerEntityId_ = other.talkerEntityId_;
        talkerStreamIndex_ = other.talkerStreamIndex_;
        _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public BindFirstCommonStreamOfListenersRequest Clone() {
        return new BindFirstCommonStreamOfListenersRequest(this);
    }

    public const int ListenersEntityIdFieldNumber = 1;
    private static readonly pb::FieldCodec<ulong> _repeated_listenersEntityId_codec
        = pb::FieldCodec.ForUInt64(10);
    private readonly pbc::RepeatedField<ulong> listenersEntityId_ = new pbc::RepeatedField<ulong>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public pbc::RepeatedField<ulong> ListenersEntityId {
        get { return listenersEntityId_; }
    }

    public const int TalkerEntityIdFieldNumber = 2;
    private ulong talkerEntityId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public ulong TalkerEntityId {
        get { return talkerEntityId_; }
        set {
            talkerEntityId_ = value;
        }
    }

    public const int TalkerStreamIndexFieldNumber = 3;
    private uint talkerStreamIndex_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public uint TalkerStreamIndex {
        get { return talkerStreamIndex_; }
        set {
            talkerStreamIndex_ = value;
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public override bool Equals(object other) {
        return Equals(other as BindFirstCommonStreamOfListenersRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public bool Equals(BindFirstCommonStreamOfListenersRequest other) {
        if (ReferenceEquals(other, null)) {
            return false;
        }
        if (ReferenceEquals(other, this)) {
            return true;
        }
        if(!listenersEntityId_.Equals(other.listenersEntityId_)) return false;
        if (TalkerEntityId != other.TalkerEntityId) return false;
        if (TalkerStreamIndex != other.TalkerStreamIndex) return false;
        return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public override int GetHashCode() {
        int hash = 1;
        hash ^= listenersEntityId_.GetHashCode();
        if (TalkerEntityId != 0UL) hash ^= TalkerEntityId.GetHashCode();
        if (TalkerStreamIndex != 0) hash ^= TalkerStreamIndex.GetHashCode();
        if (_unknownFields != null) {
            hash ^= _unknownFields.GetHashCode();
        }
        return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public override string ToString() {
        return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public void WriteTo(pb::CodedOutputStream output) {
        #if !GPB_UNSAFE
        output.WriteRawMessage(this);
        #else
        listenersEntityId_.WriteTo(output, _repeated_listenersEntityId_codec);
        if (TalkerEntityId != 0UL) {
            output.WriteRawTag(16);
            output.WriteUInt64(TalkerEntityId);
        }
        if (TalkerStreamIndex != 0) {
            output.WriteRawTag(24);
            output.WriteUInt32(TalkerStreamIndex);
        }
        if (_unknownFields != null) {
            _unknownFields.WriteTo(output);
        }
        #endif
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
        listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
        if (TalkerEntityId != 0UL) {
            output.WriteRawTag(16);
            output.WriteUInt64(TalkerEntityId);
        }
        if (TalkerStreamIndex != 0) {
            output.WriteRawTag(24);
            output.WriteUInt32(TalkerStreamIndex);
        }
        if (_unknownFields != null) {
            _unknownFields.WriteTo(ref output);
        }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public int CalculateSize() {
        int size = 0;
        size += listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
        if (TalkerEntityId != 0UL) {
            size += 1 + pb::CodedOutputStream.ComputeUInt64Size(TalkerEntityId);
        }
        if (TalkerStreamIndex != 0) {
            size += 1 + pb::CodedOutputStream.ComputeUInt32Size(TalkerStreamIndex);
        }
        if (_unknownFields != null) {
            size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public void MergeFrom(BindFirstCommonStreamOfListenersRequest other) {
        if (other == null) {
            return;
        }
        listenersEntityId_.Add(other.listenersEntityId_);
        if (other.TalkerEntityId != 0UL) {
            TalkerEntityId = other.TalkerEntityId;
        }
        if (other.TalkerStreamIndex != 0) {
            TalkerStreamIndex = other.TalkerStreamIndex;
        }
        _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
    public void MergeFrom(pb::CodedInputStream input) {
        #if !GPB_UNSAFE
        input.ReadRawMessage(this);
        #else
        uint tag;
        while ((tag = input.ReadTag()) != 0) {
        if ((tag & 7) == 4) {
            return;
        }
        switch(tag) {
            default:
                _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
                break;
            case 10:
            case 8: {
                listenersEntityId_.AddEntriesFrom(input, _repeated_listenersEntityId_codec);
                break;
            }
            case 16: {
                TalkerEntityId = input.ReadUInt64();
                break;
            }
            case 24: {
                TalkerStreamIndex = input.ReadUInt32();
                break;
            }
        }
        }
        #endif
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGenerated()]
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
            case 10:
            case 8: {
                listenersEntityId_.AddEntriesFrom(ref input, _repeated_listenersEntityId_codec);
                break;
            }
            case 16: {
                TalkerEntityId = input.ReadUInt64();
                break;
            }
            case 24: {
                TalkerStreamIndex = input.ReadUInt32();
                break;
            }
        }
        }
    }

}
}

#endregion
