/*
 * Defines a protobuf message that pairs a precondition-failure kind (an enum) with an optional
 * payload of any message type packed in a Google.Protobuf Any. The message parses, serializes,
 * clones, merges and compares itself. The setters, CalculateSize, InternalWriteTo and
 * InternalMergeFrom share one rule: the enum's default value and a null Any count as "not set" and
 * are left off the wire. Fields the parser does not recognise are kept in _unknownFields and
 * written back out, so data round-trips unchanged.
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
public sealed partial class FailedPreconditionDetails : pb::IMessage<FailedPreconditionDetails>, pb::IBufferMessage
{
  /// <summary>
  /// A shared parser whose factory builds an empty instance, which the parse methods then fill
  /// through MergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<FailedPreconditionDetails> _parser = new pb::MessageParser<FailedPreconditionDetails>(() => new FailedPreconditionDetails());
  private pb::UnknownFieldSet _unknownFields;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public static pb::MessageParser<FailedPreconditionDetails> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public static pbr::MessageDescriptor Descriptor {
    // ToString's JSON output and reflection-based tools rely on this descriptor, taken from the
    // reflection class's MessageTypes list by position.
    get { return global::ElleLio.GRPC.ControllerCommonReflection.Descriptor.MessageTypes[6]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public FailedPreconditionDetails() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public FailedPreconditionDetails(FailedPreconditionDetails other) : this() {
    detailsType_ = other.detailsType_;
    // Clones the Any rather than sharing it, so later changes to one copy's payload do not show up
    // in the other.
    SpecificDetails = other.SpecificDetails != null ? other.SpecificDetails.Clone() : null;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public FailedPreconditionDetails Clone() {
    return new FailedPreconditionDetails(this);
  }

  /// <summary>Field number for the "details_type" field.</summary>
  public const int DetailsTypeFieldNumber = 1;
  /// <summary>
  /// Starts at the proto3 default. Serialization, sizing, hashing and merging all skip this value,
  /// so it reads as "unset".
  /// </summary>
  private FailedPreconditionType detailsType_ = global::ElleLio.GRPC.FailedPreconditionType.UnknownFailedPreconditionType;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public global::ElleLio.GRPC.FailedPreconditionType DetailsType {
    get { return detailsType_; }
    set {
      detailsType_ = value;
    }
  }

  /// <summary>Field number for the "specific_details" field.</summary>
  public const int SpecificDetailsFieldNumber = 2;
  private global::Google.Protobuf.WellKnownTypes.Any specificDetails_;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public global::Google.Protobuf.WellKnownTypes.Any SpecificDetails {
    get { return specificDetails_; }
    set {
      specificDetails_ = value;
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public override bool Equals(object other) {
    return Equals(other as FailedPreconditionDetails);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public bool Equals(FailedPreconditionDetails other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // Compares by value: the enum, then the Any through its own Equals, then any preserved unknown
    // fields.
    if (DetailsType != other.DetailsType) return false;
    if (!object.Equals(SpecificDetails, other.SpecificDetails)) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public override int GetHashCode() {
    int hash = 1;
    // The default enum is skipped here, matching the writer. A message holding only defaults
    // hashes to 1.
    if (DetailsType != global::ElleLio.GRPC.FailedPreconditionType.UnknownFailedPreconditionType) hash ^= DetailsType.GetHashCode();
    if (specificDetails_ != null) hash ^= SpecificDetails.GetHashCode();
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
  public void WriteTo(pb::CodedOutputStream output) {
    // WriteRawMessage routes back into InternalWriteTo below, which does the actual encoding.
    output.WriteRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (DetailsType != global::ElleLio.GRPC.FailedPreconditionType.UnknownFailedPreconditionType) {
      // Tag 8 is field 1 shifted left by 3, combined with wire type 0 (varint).
      output.WriteRawTag(8);
      output.WriteEnum((int) DetailsType);
    }
    if (specificDetails_ != null) {
      // Tag 18 is field 2 shifted left by 3, combined with wire type 2 (length-delimited).
      output.WriteRawTag(18);
      output.WriteMessage(SpecificDetails);
    }
    if (_unknownFields != null) {
      // Unknown fields are written last, so fields from a newer schema survive a parse-and-write
      // round trip.
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public int CalculateSize() {
    int size = 0;
    if (DetailsType != global::ElleLio.GRPC.FailedPreconditionType.UnknownFailedPreconditionType) {
      // One tag byte plus the varint value. For example, enum value 3 gives 1 + 1 = 2 bytes, while
      // a negative value takes 1 + 10.
      size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) DetailsType);
    }
    if (specificDetails_ != null) {
      // ComputeMessageSize includes the length prefix that WriteMessage emits before the nested
      // bytes.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(SpecificDetails);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public void MergeFrom(FailedPreconditionDetails other) {
    if (other == null) {
      return;
    }
    // A default enum in the source never overwrites a value already set here.
    if (other.DetailsType != global::ElleLio.GRPC.FailedPreconditionType.UnknownFailedPreconditionType) {
      DetailsType = other.DetailsType;
    }
    if (other.specificDetails_ != null) {
      // Merges into the existing Any instead of replacing it, so the nested fields combine.
      if (specificDetails_ == null) {
        SpecificDetails = new global::Google.Protobuf.WellKnownTypes.Any();
      }
      SpecificDetails.MergeFrom(other.SpecificDetails);
    }
    // Appends the source's unknown fields to this message's own.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  public void MergeFrom(pb::CodedInputStream input) {
    // ReadRawMessage drives InternalMergeFrom below, so parsed values merge into whatever this
    // instance already holds.
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
    // loop.
    while ((tag = input.ReadTag()) != 0) {
    if ((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          // Unrecognised tags are stored rather than dropped, which is how CalculateSize and
          // InternalWriteTo can emit them again.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // The cast keeps enum numbers that have no named member, so unknown kinds are carried
          // through unchanged.
          DetailsType = (global::ElleLio.GRPC.FailedPreconditionType) input.ReadEnum();
          break;
        }
        case 18: {
          // If field 2 appears more than once in the input, the later occurrence merges into the
          // Any already read.
          if (specificDetails_ == null) {
            SpecificDetails = new global::Google.Protobuf.WellKnownTypes.Any();
          }
          input.ReadMessage(SpecificDetails);
          break;
        }
      }
    }
  }

}

#endregion

}

#endregion Designer generated code
