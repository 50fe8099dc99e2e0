/*
 * Defines a protocol buffer message describing a clock source: a ClockSourceType, two unsigned
 * indexes and a name, plus copying, equality, hashing, sizing, binary writing and parsing. WriteTo
 * and MergeFrom(CodedInputStream) hand the stream to the library, which calls back into
 * InternalWriteTo and InternalMergeFrom. Each field equal to its default (Internal, 0 or an empty
 * string) is skipped when writing, sizing, hashing and merging, so CalculateSize must stay in step
 * with InternalWriteTo. Tags the parser does not recognise are kept in _unknownFields and written
 * back out, so they survive a parse and re-serialise round trip.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using st = global::System;
namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class ClockSource : pb::IMessage<ClockSource>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory gives each parse a fresh, empty instance to fill.
    /// </summary>
    private static readonly pb::MessageParser<ClockSource> _parser = new pb::MessageParser<ClockSource>(() => new ClockSource());
    /// <summary>
    /// Stays null until parsing meets an unrecognised tag or a merge brings unknown fields in;
    /// every user of it checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public static pb::MessageParser<ClockSource> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Looks the descriptor up by position 79 in the message list of ControllerReflection's file
      // descriptor, so it depends on that list's order.
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[79]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public ClockSource() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public ClockSource(ClockSource other) : this() {
      type_ = other.type_;
      index_ = other.index_;
      name_ = other.name_;
      streamIndex_ = other.streamIndex_;
      // The unknown fields are cloned rather than shared, so later merges into the copy leave the
      // source's set unchanged.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public ClockSource Clone() {
      return new ClockSource(this);
    }

    public const int TypeFieldNumber = 1;
    /// <summary>
    /// Internal is the default value and is treated as "not set": it is never written, hashed or
    /// merged.
    /// </summary>
    private global::ElleLio.GRPC.ClockSourceType type_ = global::ElleLio.GRPC.ClockSourceType.Internal;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public global::ElleLio.GRPC.ClockSourceType Type {
      get { return type_; }
      set {
        type_ = value;
      }
    }

    public const int IndexFieldNumber = 2;
    private uint index_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public uint Index {
      get { return index_; }
      set {
        index_ = value;
      }
    }

    public const int NameFieldNumber = 3;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public string Name {
      get { return name_; }
      set {
        // A null argument throws here, so Name is never null and the Name.Length checks elsewhere
        // cannot fail on null.
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int StreamIndexFieldNumber = 4;
    private uint streamIndex_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public uint StreamIndex {
      get { return streamIndex_; }
      set {
        streamIndex_ = value;
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public override bool Equals(object other) {
      return Equals(other as ClockSource);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public bool Equals(ClockSource other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (Type != other.Type) return false;
      if (Index != other.Index) return false;
      if (Name != other.Name) return false;
      if (StreamIndex != other.StreamIndex) return false;
      // object.Equals treats two null unknown-field sets as equal, so two messages that never saw
      // unknown tags compare equal on their fields alone.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public override int GetHashCode() {
      int hash = 1;
      // Hashing starts at 1 and XORs in only non-default fields, so a message with every field at
      // its default hashes to 1.
      if (Type != global::ElleLio.GRPC.ClockSourceType.Internal) hash ^= Type.GetHashCode();
      if (Index != 0) hash ^= Index.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (StreamIndex != 0) hash ^= StreamIndex.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (Type != global::ElleLio.GRPC.ClockSourceType.Internal) {
        // The tag is the field number shifted left by three, ORed with the wire type: field 1 as a
        // varint gives 1<<3|0 = 8, and likewise 16 for field 2, 26 for field 3 (wire type 2,
        // length-delimited) and 32 for field 4.
        output.WriteRawTag(8);
        output.WriteEnum((int) Type);
      }
      if (Index != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(Index);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(Name);
      }
      if (StreamIndex != 0) {
        output.WriteRawTag(32);
        output.WriteUInt32(StreamIndex);
      }
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public int CalculateSize() {
      int size = 0;
      if (Type != global::ElleLio.GRPC.ClockSourceType.Internal) {
        // Each tag adds one byte because field numbers 1 to 4 fit a one-byte tag; for example,
        // Index = 300 needs a two-byte varint, which gives 3 bytes for that field.
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
      }
      if (Index != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(Index);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (StreamIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StreamIndex);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public void MergeFrom(ClockSource other) {
      if (other == null) {
        return;
      }
      // Only non-default values are copied, so a merge can never reset a field to its default; if
      // other.Index is 0, this Index keeps its value.
      if (other.Type != global::ElleLio.GRPC.ClockSourceType.Internal) {
        Type = other.Type;
      }
      if (other.Index != 0) {
        Index = other.Index;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.StreamIndex != 0) {
        StreamIndex = other.StreamIndex;
      }
      // Unknown fields from both messages are combined rather than replaced.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Wire type 4 marks the end of a group, so parsing stops here and returns control to
            // the enclosing reader.
            if ((tag & 7) == 4) {
              return;
            }
            // Any unrecognised tag is stored with its value so that it is written back out later.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // The cast does no range check, so a number not declared in ClockSourceType is kept as
            // it is.
            Type = (global::ElleLio.GRPC.ClockSourceType) input.ReadEnum();
            break;
          }
          case 16: {
            Index = input.ReadUInt32();
            break;
          }
          case 26: {
            // If a tag appears more than once, each read overwrites the last, so the final
            // occurrence wins; the same applies to the other cases.
            Name = input.ReadString();
            break;
          }
          case 32: {
            StreamIndex = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

  #endregion

}

#endregion Designer generated code
