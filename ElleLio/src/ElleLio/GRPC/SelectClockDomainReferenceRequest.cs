using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

#pragma warning disable 1591, 0612, 3021, 8981
namespace ElleLio.GRPC {

#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class SelectClockDomainReferenceRequest : pb::IMessage<SelectClockDomainReferenceRequest>
    , pb::IMessage
#if !GOOGLE_PROTOBUF_REFSTRUCT_COMPATIBILILTY_MODE
    , pb::IBufferMessage
#endif
{
  private static readonly pb::MessageParser<SelectClockDomainReferenceRequest> _parser = new pb::MessageParser<SelectClockDomainReferenceRequest>(() => new SelectClockDomainReferenceRequest());
  private pb::UnknownFieldSet _unknownFields;
  private int _hasBits0;

  public static pb::MessageParser<SelectClockDomainReferenceRequest> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[9]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public SelectClockDomainReferenceRequest() {
  }

  public SelectClockDomainReferenceRequest(SelectClockDomainReferenceRequest other) : this() {
    _hasBits0 = other._hasBits0;
    referenceEntityId_ = other.referenceEntityId_;
    followersEntityIdList_ = other.followersEntityIdList_.Clone();
    clockFrequency_ = other.clockFrequency_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public SelectClockDomainReferenceRequest Clone() {
    return new SelectClockDomainReferenceRequest(this);
  }

  /// <summary>Field number for the "reference_entity_id" field.</summary>
  public const int ReferenceEntityIdFieldNumber = 1;
  private ulong referenceEntityId_;
  public ulong ReferenceEntityId {
    get { return referenceEntityId_; }
    set {
      referenceEntityId_ = value;
    }
  }

  /// <summary>Field number for the "followers_entity_id_list" field.</summary>
  public const int FollowersEntityIdListFieldNumber = 2;
  private static readonly pb::FieldCodec<ulong> _repeated_followersEntityIdList_codec
      = pb::FieldCodec.ForUInt64(18);
  private readonly pbc::RepeatedField<ulong> followersEntityIdList_ = new pbc::RepeatedField<ulong>();
  public pbc::RepeatedField<ulong> FollowersEntityIdList {
    get { return followersEntityIdList_; }
  }

  /// <summary>Field number for the "clock_frequency" field.</summary>
  public const int ClockFrequencyFieldNumber = 4;
  private static readonly global::ElleLio.GRPC.ClockDomainReferenceClock ClockFrequencyDefaultValue = global::ElleLio.GRPC.ClockDomainReferenceClock.Crf480KHz;

  private global::ElleLio.GRPC.ClockDomainReferenceClock clockFrequency_;
  public global::ElleLio.GRPC.ClockDomainReferenceClock ClockFrequency {
    get { if ((_hasBits0 & 1) != 0) { return clockFrequency_; } else { return ClockFrequencyDefaultValue; } }
    set {
      _hasBits0 |= 1;
      clockFrequency_ = value;
    }
  }
  /// <summary>Gets whether the "clock_frequency" field is set</summary>
  public bool HasClockFrequency {
    get { return (_hasBits0 & 1) != 0; }
  }
  /// <summary>Clears the value of the "clock_frequency" field</summary>
  public void ClearClockFrequency() {
    _hasBits0 &= ~1;
  }

  public override bool Equals(object other) {
    return Equals(other as SelectClockDomainReferenceRequest);
  }

  public bool Equals(SelectClockDomainReferenceRequest other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (ReferenceEntityId != other.ReferenceEntityId) return false;
    if (!followersEntityIdList_.Equals(other.followersEntityIdList_)) return false;
    if (ClockFrequency != other.ClockFrequency) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    if (ReferenceEntityId != 0UL) hash ^= ReferenceEntityId.GetHashCode();
    hash ^= followersEntityIdList_.GetHashCode();
    if (HasClockFrequency) hash ^= ClockFrequency.GetHashCode();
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
    if (ReferenceEntityId != 0UL) {
      output.WriteRawTag(8);
      output.WriteUInt64(ReferenceEntityId);
    }
    followersEntityIdList_.WriteTo(ref output, _repeated_followersEntityIdList_codec);
    if (HasClockFrequency) {
      output.WriteRawTag(32);
      output.WriteEnum((int) ClockFrequency);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  public int CalculateSize() {
    int size = 0;
    if (ReferenceEntityId != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(ReferenceEntityId);
    }
    size += followersEntityIdList_.CalculateSize(_repeated_followersEntityIdList_codec);
    if (HasClockFrequency) {
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) ClockFrequency);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(SelectClockDomainReferenceRequest other) {
    if (other == null) {
      return;
    }
    if (other.ReferenceEntityId != 0UL) {
      ReferenceEntityId = other.ReferenceEntityId;
    }
    followersEntityIdList_.Add(other.followersEntityIdList_);
    if (other.HasClockFrequency) {
      ClockFrequency = other.ClockFrequency;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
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
          ReferenceEntityId = input.ReadUInt64();
          break;
        }
        case 18:
        case 16: {
          followersEntityIdList_.AddEntriesFrom(ref input, _repeated_followersEntityIdList_codec);
          break;
        }
        case 32: {
          ClockFrequency = (global::ElleLio.GRPC.ClockDomainReferenceClock) input.ReadEnum();
          break;
        }
      }
    }
  }
}
#endregion

}

#pragma warning restore 1591, 0612, 3021, 8981

#nullable restore
