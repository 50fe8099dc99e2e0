/*
 * Defines the ClockDomain message, which holds a domain index, a media clock reference, an ordered
 * list of ClockSource messages and a selected source index, and converts it to and from the
 * protobuf wire format. Writing goes through WriteTo, which hands the stream to InternalWriteTo,
 * while reading goes through Parser or MergeFrom(CodedInputStream) into InternalMergeFrom, which
 * dispatches on each wire tag. CalculateSize must count exactly the bytes InternalWriteTo emits,
 * because length prefixes for nested messages rely on it. Scalars equal to zero are skipped when
 * writing and when merging, and fields this message does not recognize are kept in _unknownFields
 * so they survive a read and write round trip.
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
///  Describes a clock domain within a device.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class ClockDomain : pb::IMessage<ClockDomain>
    , pb::IBufferMessage
{
  static readonly pb::MessageParser<ClockDomain> _parser = new pb::MessageParser<ClockDomain>(() => new ClockDomain());
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<ClockDomain> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // The descriptor is fetched by position in the reflection file's message list, so it depends
    // on that list keeping its order.
    get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[78]; }
  }

  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public ClockDomain() {
  }

  public ClockDomain(ClockDomain other) : this() {
    index_ = other.index_;
    mediaClockReference_ = other.mediaClockReference_;
    // The list is cloned rather than shared, so adding or removing sources on the copy leaves the
    // original's list unchanged.
    clockSources_ = other.clockSources_.Clone();
    selectedClockSourceIndex_ = other.selectedClockSourceIndex_;
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  public ClockDomain Clone() {
    return new ClockDomain(this);
  }

    /// <summary>Field number for the "index" field.</summary>
    public const int IndexFieldNumber = 1;
    private uint index_;
    public uint Index {
      get { return index_; }
      set {
        index_ = value;
      }
    }

    /// <summary>Field number for the "media_clock_reference" field.</summary>
    public const int MediaClockReferenceFieldNumber = 2;
    private ulong mediaClockReference_;
    public ulong MediaClockReference {
      get { return mediaClockReference_; }
      set {
        mediaClockReference_ = value;
      }
    }

    /// <summary>Field number for the "clock_sources" field.</summary>
    public const int ClockSourcesFieldNumber = 3;
    /// <summary>
    /// Tag 26 is field 3 shifted left by three with wire type 2 (length-delimited), so each
    /// ClockSource is written as its own tagged, length-prefixed entry.
    /// </summary>
    private static readonly pb::FieldCodec<global::ElleLio.GRPC.ClockSource> _repeated_clockSources_codec
        = pb::FieldCodec.ForMessage(26, global::ElleLio.GRPC.ClockSource.Parser);
    private readonly pbc::RepeatedField<global::ElleLio.GRPC.ClockSource> clockSources_ = new pbc::RepeatedField<global::ElleLio.GRPC.ClockSource>();
    public pbc::RepeatedField<global::ElleLio.GRPC.ClockSource> ClockSources {
      get { return clockSources_; }
    }

    /// <summary>Field number for the "selected_clock_source_index" field.</summary>
    public const int SelectedClockSourceIndexFieldNumber = 4;
    private uint selectedClockSourceIndex_;
    public uint SelectedClockSourceIndex {
      get { return selectedClockSourceIndex_; }
      set {
        selectedClockSourceIndex_ = value;
      }
    }

  public override bool Equals(object other) {
    // The as cast yields null for any other type, which the typed overload turns into false.
    return Equals(other as ClockDomain);
  }

  public bool Equals(ClockDomain other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    if (Index != other.Index) return false;
    if (MediaClockReference != other.MediaClockReference) return false;
    // RepeatedField equality compares the count and then the elements in order, so the same
    // sources in a different order are not equal.
    if(!clockSources_.Equals(other.clockSources_)) return false;
    if (SelectedClockSourceIndex != other.SelectedClockSourceIndex) return false;
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    int hash = 1;
    // Zero-valued fields are left out of the hash, matching how they are left out of the wire
    // form; a message with every field at its default hashes to 1 XOR the empty list's hash.
    if (Index != 0) hash ^= Index.GetHashCode();
    if (MediaClockReference != 0UL) hash ^= MediaClockReference.GetHashCode();
    hash ^= clockSources_.GetHashCode();
    if (SelectedClockSourceIndex != 0) hash ^= SelectedClockSourceIndex.GetHashCode();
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

  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "Generated code may always suppress some rule")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Generated message types match .proto naming")]
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Tag 8 is field 1 with wire type 0 (varint); the zero default is omitted entirely, as proto3
    // readers treat an absent field as zero.
    if (Index != 0) {
      output.WriteRawTag(8);
      output.WriteUInt32(Index);
    }
    if (MediaClockReference != 0UL) {
      output.WriteRawTag(16);
      output.WriteUInt64(MediaClockReference);
    }
    clockSources_.WriteTo(ref output, _repeated_clockSources_codec);
    if (SelectedClockSourceIndex != 0) {
      output.WriteRawTag(32);
      output.WriteUInt32(SelectedClockSourceIndex);
    }
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "Generated code may always suppress some rule")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Generated message types match .proto naming")]
  public int CalculateSize() {
    int size = 0;
    if (Index != 0) {
      // Each field number here is below 16, so its tag fits in one byte; for example Index 300
      // needs a two-byte varint, giving 3 bytes for the field.
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Index);
    }
    if (MediaClockReference != 0UL) {
      size += 1 + pb::CodedOutputStream.ComputeUInt64Size(MediaClockReference);
    }
    // Includes one tag byte, one length prefix and the body size for every ClockSource entry.
    size += clockSources_.CalculateSize(_repeated_clockSources_codec);
    if (SelectedClockSourceIndex != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(SelectedClockSourceIndex);
    }
    if (_unknownFields != null) {
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  public void MergeFrom(ClockDomain other) {
    if (other == null) {
      return;
    }
    // A zero in the source can't be told apart from an unset field, so it never overwrites a value
    // already set here.
    if (other.Index != 0) {
      Index = other.Index;
    }
    if (other.MediaClockReference != 0UL) {
      MediaClockReference = other.MediaClockReference;
    }
    // Sources are appended after the existing ones, not substituted, so merging two domains with
    // two sources each leaves four.
    clockSources_.Add(other.clockSources_);
    if (other.SelectedClockSourceIndex != 0) {
      SelectedClockSourceIndex = other.SelectedClockSourceIndex;
    }
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "Generated code may always suppress some rule")]
  [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Generated message types match .proto naming")]
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
    // Wire type 4 marks the end of a group; returning here hands control back to whatever is
    // parsing the enclosing group.
    if((tag & 7) == 4) {
      // Abort on any end group tag.
      return;
    }
    switch(tag) {
        default:
          // Unrecognized tags, including known field numbers sent with a different wire type, are
          // stored so that a later write re-emits them.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 8: {
          // If the same field appears more than once in the input, the last value read wins.
          Index = input.ReadUInt32();
          break;
        }
        case 16: {
          MediaClockReference = input.ReadUInt64();
          break;
        }
        case 26: {
          // Appends parsed entries to the list, so repeated occurrences of field 3 accumulate
          // instead of replacing each other.
          clockSources_.AddEntriesFrom(ref input, _repeated_clockSources_codec);
          break;
        }
        case 32: {
          // Tag 32 is field 4 with varint wire type; nothing checks that this index falls within
          // ClockSources.
          SelectedClockSourceIndex = input.ReadUInt32();
          break;
        }
      }
    }
  }

}
#endregion

}

#endregion
