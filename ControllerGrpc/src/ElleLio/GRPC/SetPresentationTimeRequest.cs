using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class SetPresentationTimeRequest : pb::IMessage<SetPresentationTimeRequest>
      , pb::IBufferMessage
  {
    private static readonly pb::MessageParser<SetPresentationTimeRequest> _parser = new pb::MessageParser<SetPresentationTimeRequest>(() => new SetPresentationTimeRequest());
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public static pb::MessageParser<SetPresentationTimeRequest> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public static pbr::MessageDescriptor Descriptor {
      get { return global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[8]; }
    }

    /// <summary>Field number for the "entity_id" field.</summary>
    public const int EntityIdFieldNumber = 1;
    private ulong entityId_;

    /// <summary>Field number for the "stream_index" field.</summary>
    public const int StreamIndexFieldNumber = 2;
    private uint streamIndex_;

    /// <summary>Field number for the "presentation_time" field.</summary>
    public const int PresentationTimeFieldNumber = 3;
    private uint presentationTime_;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public void WriteTo(pb::CodedOutputStream output) {
unchecked {
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      output.WriteRawMessage(this);
      #else
      if (EntityId != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(EntityId);
      }
      if (StreamIndex != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(StreamIndex);
      }
      if (PresentationTime != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(PresentationTime);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(output);
      }
      #endif
    }
}

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public int CalculateSize() {
        var size = 0;
        if (EntityId != 0UL) {
          size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EntityId);
        }
        if (StreamIndex != 0) {
          size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StreamIndex);
        }
        if (PresentationTime != 0) {
          size += 1 + pb::CodedOutputStream.ComputeUInt32Size(PresentationTime);
        }
        if (_unknownFields != null) {
          size += _unknownFields.CalculateSize();
        }
        return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public void MergeFrom(SetPresentationTimeRequest other) {
      if (other == null) {
        return;
      }
      if (other.EntityId != 0UL) {
        EntityId = other.EntityId;
      }
      if (other.StreamIndex != 0) {
        StreamIndex = other.StreamIndex;
      }
      if (other.PresentationTime != 0) {
        PresentationTime = other.PresentationTime;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    partial void OnConstruction();

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public SetPresentationTimeRequest() {
      OnConstruction();
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public bool Equals(SetPresentationTimeRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (EntityId != other.EntityId) return false;
      if (StreamIndex != other.StreamIndex) return false;
      if (PresentationTime != other.PresentationTime) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public override bool Equals(object other) {
      return Equals(other as SetPresentationTimeRequest);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public override int GetHashCode() {
      int hash = 1;
      if (EntityId != 0UL) hash ^= EntityId.GetHashCode();
      if (StreamIndex != 0) hash ^= StreamIndex.GetHashCode();
      if (PresentationTime != 0) hash ^= PresentationTime.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
unchecked {
      if (EntityId != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(EntityId);
      }
      if (StreamIndex != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(StreamIndex);
      }
      if (PresentationTime != 0) {
        output.WriteRawTag(24);
        output.WriteUInt32(PresentationTime);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
}
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public void MergeFrom(pb::CodedInputStream input) {
unchecked {
      #if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILITY_MODE
      input.ReadRawMessage(this);
      #else
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
            break;
          case 8: {
            EntityId = input.ReadUInt64();
            break;
          }
          case 16: {
            StreamIndex = input.ReadUInt32();
            break;
          }
          case 24: {
            PresentationTime = input.ReadUInt32();
            break;
          }
        }
      }
      #endif
    }
}

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
unchecked {
      uint tag;
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            EntityId = input.ReadUInt64();
            break;
          }
          case 16: {
            StreamIndex = input.ReadUInt32();
            break;
          }
          case 24: {
            PresentationTime = input.ReadUInt32();
            break;
          }
        }
      }
    }
}

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public SetPresentationTimeRequest(SetPresentationTimeRequest other) : this() {
      entityId_ = other.entityId_;
      streamIndex_ = other.streamIndex_;
      presentationTime_ = other.presentationTime_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public SetPresentationTimeRequest Clone() {
      return new SetPresentationTimeRequest(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public ulong EntityId {
      get { return entityId_; }
      set {
        entityId_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public uint StreamIndex {
      get { return streamIndex_; }
      set {
        streamIndex_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public uint PresentationTime {
      get { return presentationTime_; }
      set {
        presentationTime_ = value;
      }
    }

    /// <summary>Gets the descriptor for this message.</summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    Google.Protobuf.Reflection.MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }
  }

}

#endregion Designer generated code
