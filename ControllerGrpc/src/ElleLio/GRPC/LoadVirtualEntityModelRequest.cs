/*
 * Holds a request carrying a byte payload, a configuration index, and three optional values (an
 * entity name, an entity count and a start index), and converts it to and from the protobuf wire
 * format. Content and ConfigurationIndex use implicit presence: they are written, hashed and
 * merged only when not empty or zero. EntityName tracks presence by being null or not, while
 * NumberOfEntities and StartIndex track it through bits in _hasBits0. InternalWriteTo,
 * CalculateSize and InternalMergeFrom must agree on the same field tags, and fields the parser
 * does not recognise are kept in _unknownFields and written back out.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using st = global::System;
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
  public sealed partial class LoadVirtualEntityModelRequest : pb::IMessage<LoadVirtualEntityModelRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser that builds each result by creating an empty instance and merging the input
    /// into it.
    /// </summary>
    private static readonly pb::MessageParser<LoadVirtualEntityModelRequest> _parser = new pb::MessageParser<LoadVirtualEntityModelRequest>(() => new LoadVirtualEntityModelRequest());
    /// <summary>
    /// Holds fields read with unrecognised tags; it stays null until one is met, and each use below
    /// checks for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Bit 1 marks NumberOfEntities as set and bit 2 marks StartIndex; the setters set these bits
    /// and the Clear methods remove them.
    /// </summary>
    private int _hasBits0;

    public static pb::MessageParser<LoadVirtualEntityModelRequest> Parser {
      get { return _parser; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // The index must match this message's position in the message list of
      // ControllerReflection.Descriptor.
      get { return ControllerReflection.Descriptor.MessageTypes[20]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public LoadVirtualEntityModelRequest() {
    }

    /// <summary>
    /// Copies the presence bits together with the values so that unset optional fields stay unset
    /// in the copy; the byte string and strings can be shared because both types are immutable,
    /// while unknown fields are cloned.
    /// </summary>
    public LoadVirtualEntityModelRequest(LoadVirtualEntityModelRequest other) : this() {
      _hasBits0 = other._hasBits0;
      content_ = other.content_;
      configurationIndex_ = other.configurationIndex_;
      entityName_ = other.entityName_;
      numberOfEntities_ = other.numberOfEntities_;
      startIndex_ = other.startIndex_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public LoadVirtualEntityModelRequest Clone() {
      return new LoadVirtualEntityModelRequest(this);
    }

    /// <summary>
    /// Field number for the "content" field.
    /// </summary>
    public const int ContentFieldNumber = 1;
    private pb::ByteString content_ = pb::ByteString.Empty;

    public pb::ByteString Content {
      get { return content_; }
      set {
        // Null is rejected, so an empty ByteString is the way to express no content.
        content_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>
    /// Field number for the "configurationIndex" field.
    /// </summary>
    public const int ConfigurationIndexFieldNumber = 2;
    private uint configurationIndex_;

    public uint ConfigurationIndex {
      get { return configurationIndex_; }
      set {
        configurationIndex_ = value;
      }
    }

    /// <summary>
    /// Field number for the "entityName" field.
    /// </summary>
    public const int EntityNameFieldNumber = 3;
    private static readonly string EntityNameDefaultValue = "";

    private string entityName_;

    public string EntityName {
      // A null backing field means the name is unset, and the getter then reports the empty
      // string.
      get { return entityName_ ?? EntityNameDefaultValue; }
      set {
        entityName_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public bool HasEntityName {
      get { return entityName_ != null; }
    }

    public void ClearEntityName() {
      entityName_ = null;
    }

    /// <summary>
    /// Field number for the "numberOfEntities" field.
    /// </summary>
    public const int NumberOfEntitiesFieldNumber = 4;
    private static readonly uint NumberOfEntitiesDefaultValue = 0;

    private uint numberOfEntities_;

    public uint NumberOfEntities {
      // When bit 1 is clear the stored value is ignored, so ClearNumberOfEntities does not need to
      // zero numberOfEntities_.
      get { if ((_hasBits0 & 1) != 0) { return numberOfEntities_; } else { return NumberOfEntitiesDefaultValue; } }
      set {
        _hasBits0 |= 1;
        numberOfEntities_ = value;
      }
    }

    public bool HasNumberOfEntities {
      get { return (_hasBits0 & 1) != 0; }
    }

    public void ClearNumberOfEntities() {
      _hasBits0 &= ~1;
    }

    /// <summary>
    /// Field number for the "startIndex" field.
    /// </summary>
    public const int StartIndexFieldNumber = 5;
    private static readonly uint StartIndexDefaultValue = 0;

    private uint startIndex_;

    public uint StartIndex {
      get { if ((_hasBits0 & 2) != 0) { return startIndex_; } else { return StartIndexDefaultValue; } }
      set {
        _hasBits0 |= 2;
        startIndex_ = value;
      }
    }

    public bool HasStartIndex {
      get { return (_hasBits0 & 2) != 0; }
    }

    public void ClearStartIndex() {
      _hasBits0 &= ~2;
    }

    public override bool Equals(object other) {
      return Equals(other as LoadVirtualEntityModelRequest);
    }

    public bool Equals(LoadVirtualEntityModelRequest other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares through the getters, so an unset optional field equals one explicitly set to its
      // default; ByteString compares by contents.
      if (Content != other.Content) return false;
      if (ConfigurationIndex != other.ConfigurationIndex) return false;
      if (EntityName != other.EntityName) return false;
      if (NumberOfEntities != other.NumberOfEntities) return false;
      if (StartIndex != other.StartIndex) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Each field is mixed in only when present or non-default, matching what would be written to
      // the wire.
      if (Content.Length != 0) hash ^= Content.GetHashCode();
      if (ConfigurationIndex != 0) hash ^= ConfigurationIndex.GetHashCode();
      if (HasEntityName) hash ^= EntityName.GetHashCode();
      if (HasNumberOfEntities) hash ^= NumberOfEntities.GetHashCode();
      if (HasStartIndex) hash ^= StartIndex.GetHashCode();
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
      // Each tag is the field number shifted left three bits plus the wire type: field 1 as
      // length-delimited gives 1*8+2 = 10, and field 2 as varint gives 2*8+0 = 16.
      if (Content.Length != 0) {
        output.WriteRawTag(10);
        output.WriteBytes(Content);
      }
      if (ConfigurationIndex != 0) {
        output.WriteRawTag(16);
        output.WriteUInt32(ConfigurationIndex);
      }
      if (HasEntityName) {
        output.WriteRawTag(26);
        output.WriteString(EntityName);
      }
      if (HasNumberOfEntities) {
        output.WriteRawTag(32);
        output.WriteUInt32(NumberOfEntities);
      }
      if (HasStartIndex) {
        output.WriteRawTag(40);
        output.WriteUInt32(StartIndex);
      }
      // Unknown fields are written last, after the known fields in field-number order.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (Content.Length != 0) {
        // Every tag here is below 128 and fits in one varint byte, hence the 1; ComputeBytesSize
        // adds the length prefix, so 5 bytes of content cost 1+1+5 = 7.
        size += 1 + pb::CodedOutputStream.ComputeBytesSize(Content);
      }
      if (ConfigurationIndex != 0) {
        // Varints take seven bits per byte, so a ConfigurationIndex of 300 needs two bytes and
        // costs 3 in total with its tag.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ConfigurationIndex);
      }
      if (HasEntityName) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(EntityName);
      }
      if (HasNumberOfEntities) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(NumberOfEntities);
      }
      if (HasStartIndex) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(StartIndex);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    public void MergeFrom(LoadVirtualEntityModelRequest other) {
      if (other == null) {
        return;
      }
      // Implicit-presence fields are copied only when non-default, so merging cannot reset Content
      // to empty or ConfigurationIndex to zero; the optional fields are copied whenever set, even
      // when set to their defaults.
      if (other.Content.Length != 0) {
        Content = other.Content;
      }
      if (other.ConfigurationIndex != 0) {
        ConfigurationIndex = other.ConfigurationIndex;
      }
      if (other.HasEntityName) {
        EntityName = other.EntityName;
      }
      if (other.HasNumberOfEntities) {
        NumberOfEntities = other.NumberOfEntities;
      }
      if (other.HasStartIndex) {
        StartIndex = other.StartIndex;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop; a field that appears more
      // than once keeps its last value.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 closes a group, so parsing stops here when this message is embedded as a
        // group.
        if ((tag & 7) == 4) {
          return;
        }
        switch (tag) {
          default:
            // Any other tag, including a known field number with an unexpected wire type, is
            // stored in unknown fields rather than rejected, so it survives a later write.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            Content = input.ReadBytes();
            break;
          }
          case 16: {
            ConfigurationIndex = input.ReadUInt32();
            break;
          }
          case 26: {
            EntityName = input.ReadString();
            break;
          }
          case 32: {
            NumberOfEntities = input.ReadUInt32();
            break;
          }
          case 40: {
            StartIndex = input.ReadUInt32();
            break;
          }
        }
      }
    }

  }

}

#endregion Designer generated code
