/*
 * Holds one message-center notification (a timestamp, a log level, a type, packed parameters, an
 * id and a list of cleared message ids) and converts it to and from the protocol buffer wire
 * format. Writing goes from WriteTo into InternalWriteTo, which emits only fields that differ from
 * their defaults. CalculateSize must count exactly the same fields so that the buffer length
 * matches. Reading goes from MergeFrom(CodedInputStream) into InternalMergeFrom, which dispatches
 * on each tag and keeps unrecognised fields in _unknownFields so they are written out again later.
 * Equals, GetHashCode, the copy constructor and MergeFrom(other) all walk the same six fields plus
 * the unknown fields.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
using pbw = global::Google.Protobuf.WellKnownTypes;
namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class MessageCenterNotification : pb::IMessage<MessageCenterNotification>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared by all callers; each parse starts from a fresh instance made by the parameterless
    /// constructor.
    /// </summary>
    private static readonly pb::MessageParser<MessageCenterNotification> _parser = new pb::MessageParser<MessageCenterNotification>(() => new MessageCenterNotification());
    /// <summary>
    /// Stays null until an unrecognised field is read or merged in, so every use checks for null
    /// first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public static pb::MessageParser<MessageCenterNotification> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Picked by position in the reflection descriptor's message list, so the index must match
      // this message's place in that list.
      get { return global::ElleLio.GRPC.MessageCenterReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public MessageCenterNotification() {
    }

    public MessageCenterNotification(MessageCenterNotification other) : this() {
      // Timestamp and Parameters are cloned so the copy shares no mutable sub-message with the
      // source; the cleared-id list is cloned too, while enums and the immutable string are copied
      // directly.
      timestamp_ = other.timestamp_ != null ? other.timestamp_.Clone() : null;
      logLevel_ = other.logLevel_;
      type_ = other.type_;
      parameters_ = other.parameters_ != null ? other.parameters_.Clone() : null;
      messageId_ = other.messageId_;
      clearedMessagesId_ = other.clearedMessagesId_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MessageCenterNotification Clone() {
      return new MessageCenterNotification(this);
    }

    /// <summary>Field number for the "timestamp" field.</summary>
    public const int TimestampFieldNumber = 1;
    /// <summary>
    /// Null means absent: a null timestamp is neither written, sized nor hashed.
    /// </summary>
    private global::Google.Protobuf.WellKnownTypes.Timestamp timestamp_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp Timestamp {
      get { return timestamp_; }
      set {
        timestamp_ = value;
      }
    }

    /// <summary>Field number for the "logLevel" field.</summary>
    public const int LogLevelFieldNumber = 2;
    /// <summary>
    /// Error counts as the default: it is never written, and a reader that meets no field 2 leaves
    /// the value at Error.
    /// </summary>
    private MessageCenterNotificationLogLevel logLevel_ = global::ElleLio.GRPC.MessageCenterNotificationLogLevel.Error;
    public global::ElleLio.GRPC.MessageCenterNotificationLogLevel LogLevel {
      get { return logLevel_; }
      set {
        logLevel_ = value;
      }
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int TypeFieldNumber = 3;
    private MessageCenterNotificationType type_ = global::ElleLio.GRPC.MessageCenterNotificationType.EntityDiscovered;
    public global::ElleLio.GRPC.MessageCenterNotificationType Type {
      get { return type_; }
      set {
        type_ = value;
      }
    }

    /// <summary>Field number for the "parameters" field.</summary>
    public const int ParametersFieldNumber = 4;
    private global::Google.Protobuf.WellKnownTypes.Any parameters_;
    public global::Google.Protobuf.WellKnownTypes.Any Parameters {
      get { return parameters_; }
      set {
        parameters_ = value;
      }
    }

    /// <summary>Field number for the "messageId" field.</summary>
    public const int MessageIdFieldNumber = 5;
    /// <summary>
    /// Defaults to the empty string, which is not written; the setter rejects null through
    /// CheckNotNull, so assign "" to clear it.
    /// </summary>
    private string messageId_ = "";
    public string MessageId {
      get { return messageId_; }
      set {
        messageId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "clearedMessagesId" field.</summary>
    public const int ClearedMessagesIdFieldNumber = 6;
    /// <summary>
    /// 50 is the field's wire tag: field 6 shifted left three bits (48) plus wire type 2 for
    /// length-delimited data.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_clearedMessagesId_codec
        = pb::FieldCodec.ForString(50);
    /// <summary>
    /// Read-only and exposed only through a getter, so callers change its contents in place; it is
    /// never null.
    /// </summary>
    private readonly pbc::RepeatedField<string> clearedMessagesId_ = new pbc::RepeatedField<string>();
    public pbc::RepeatedField<string> ClearedMessagesId {
      get { return clearedMessagesId_; }
    }

    public override bool Equals(object other) {
      return Equals(other as MessageCenterNotification);
    }

    /// <summary>
    /// Compares field by field, with sub-messages through their own Equals and the list element by
    /// element. The unknown fields are compared last, so two notifications that differ only in
    /// unrecognised data are not equal.
    /// </summary>
    public bool Equals(MessageCenterNotification other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (!object.Equals(Timestamp, other.Timestamp)) return false;
      if (LogLevel != other.LogLevel) return false;
      if (Type != other.Type) return false;
      if (!object.Equals(Parameters, other.Parameters)) return false;
      if (MessageId != other.MessageId) return false;
      if(!clearedMessagesId_.Equals(other.clearedMessagesId_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      // Starts at 1 and XORs in only the fields that hold non-default values, together with the
      // list and any unknown fields.
      int hash = 1;
      if (timestamp_ != null) hash ^= Timestamp.GetHashCode();
      if (LogLevel != global::ElleLio.GRPC.MessageCenterNotificationLogLevel.Error) hash ^= LogLevel.GetHashCode();
      if (Type != global::ElleLio.GRPC.MessageCenterNotificationType.EntityDiscovered) hash ^= Type.GetHashCode();
      if (parameters_ != null) hash ^= Parameters.GetHashCode();
      if (MessageId.Length != 0) hash ^= MessageId.GetHashCode();
      hash ^= clearedMessagesId_.GetHashCode();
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
      if (timestamp_ != null) {
        // Tag 10 is field 1 shifted left three bits (8) plus wire type 2; the sub-message is
        // written with a length prefix.
        output.WriteRawTag(10);
        output.WriteMessage(Timestamp);
      }
      if (LogLevel != global::ElleLio.GRPC.MessageCenterNotificationLogLevel.Error) {
        // Tag 16 is field 2 with wire type 0, a varint.
        output.WriteRawTag(16);
        output.WriteEnum((int) LogLevel);
      }
      if (Type != global::ElleLio.GRPC.MessageCenterNotificationType.EntityDiscovered) {
        output.WriteRawTag(24);
        output.WriteEnum((int) Type);
      }
      if (parameters_ != null) {
        output.WriteRawTag(34);
        output.WriteMessage(Parameters);
      }
      if (MessageId.Length != 0) {
        output.WriteRawTag(42);
        output.WriteString(MessageId);
      }
      // Writes each string under tag 50; an empty list writes nothing.
      clearedMessagesId_.WriteTo(ref output, _repeated_clearedMessagesId_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// Must mirror InternalWriteTo field for field. Each single field costs one tag byte, since
    /// every tag here is below 128, plus its encoded size. For example, a MessageId of "abc" adds 1
    /// tag byte, 1 length byte and 3 bytes of text, for 5 in total.
    /// </summary>
    public int CalculateSize() {
      int size = 0;
      if (timestamp_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Timestamp);
      }
      if (LogLevel != global::ElleLio.GRPC.MessageCenterNotificationLogLevel.Error) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) LogLevel);
      }
      if (Type != global::ElleLio.GRPC.MessageCenterNotificationType.EntityDiscovered) {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int) Type);
      }
      if (parameters_ != null) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Parameters);
      }
      if (MessageId.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MessageId);
      }
      size += clearedMessagesId_.CalculateSize(_repeated_clearedMessagesId_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// A null source is ignored. Sub-messages merge recursively, creating the target if it is
    /// absent, and scalars are overwritten only when the source holds a non-default value. A merge
    /// therefore cannot reset LogLevel to Error or clear MessageId. Cleared ids are appended, so
    /// duplicates accumulate.
    /// </summary>
    public void MergeFrom(MessageCenterNotification other) {
      if (other == null) {
        return;
      }
      if (other.timestamp_ != null) {
        if (timestamp_ == null) {
          Timestamp = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        Timestamp.MergeFrom(other.Timestamp);
      }
      if (other.LogLevel != global::ElleLio.GRPC.MessageCenterNotificationLogLevel.Error) {
        LogLevel = other.LogLevel;
      }
      if (other.Type != global::ElleLio.GRPC.MessageCenterNotificationType.EntityDiscovered) {
        Type = other.Type;
      }
      if (other.parameters_ != null) {
        if (parameters_ == null) {
          Parameters = new global::Google.Protobuf.WellKnownTypes.Any();
        }
        Parameters.MergeFrom(other.Parameters);
      }
      if (other.MessageId.Length != 0) {
        MessageId = other.MessageId;
      }
      clearedMessagesId_.Add(other.clearedMessagesId_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
      // The low three bits hold the wire type; 4 marks an end-group tag, which ends this message's
      // data.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Any tag not listed is stored rather than dropped, including a known field number
            // that arrives with an unexpected wire type.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // If field 1 occurs more than once, later occurrences merge into the existing
            // Timestamp instead of replacing it.
            if (timestamp_ == null) {
              Timestamp = new global::Google.Protobuf.WellKnownTypes.Timestamp();
            }
            input.ReadMessage(Timestamp);
            break;
          }
          case 16: {
            // The raw integer is cast without a range check, so a value with no named enum member
            // is kept as it is.
            LogLevel = (global::ElleLio.GRPC.MessageCenterNotificationLogLevel) input.ReadEnum();
            break;
          }
          case 24: {
            Type = (global::ElleLio.GRPC.MessageCenterNotificationType) input.ReadEnum();
            break;
          }
          case 34: {
            if (parameters_ == null) {
              Parameters = new global::Google.Protobuf.WellKnownTypes.Any();
            }
            input.ReadMessage(Parameters);
            break;
          }
          case 42: {
            // If field 5 repeats, the last value read wins.
            MessageId = input.ReadString();
            break;
          }
          case 50: {
            // Each occurrence of tag 50 appends one string to the list.
            clearedMessagesId_.AddEntriesFrom(ref input, _repeated_clearedMessagesId_codec);
            break;
          }
        }
      }
    }

  }

  #endregion
}

#endregion Designer generated code
