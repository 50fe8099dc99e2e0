/*
 * Holds one notification record (a timestamp, a log level, a type, an Any payload, a message id
 * and a list of cleared message ids) and converts it to and from the protobuf binary wire format.
 * Writing goes from WriteTo into InternalWriteTo, and reading goes from
 * MergeFrom(CodedInputStream) into InternalMergeFrom; the Google.Protobuf runtime calls both
 * through IBufferMessage. CalculateSize has to agree with InternalWriteTo byte for byte, since
 * both skip the same default-valued fields. A field left at its default (null message, zero enum,
 * empty string) is never written, so a decoded message cannot tell an explicit default from an
 * absent field. Fields with unrecognized tags are kept in _unknownFields and written back, so they
 * survive a read-then-write round trip.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace ElleLio.GRPC
{

  [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
  public sealed class MessageCenterNotification : pb::IMessage<MessageCenterNotification>, pb::IBufferMessage
  {
    /// <summary>
    /// One shared parser for all reads; its factory gives each parse a fresh, empty instance to
    /// merge into.
    /// </summary>
    private static readonly pb::MessageParser<MessageCenterNotification> _parser = new pb::MessageParser<MessageCenterNotification>(() => new MessageCenterNotification());
    /// <summary>
    /// Stays null until an unrecognized field is read or merged in, so the size, hash and write
    /// paths check for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<MessageCenterNotification> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor
    {
      // Index 2 selects the third message type declared in the descriptor of the reflection class.
      get { return global::ElleLio.GRPC.MessageCenterReflection.Descriptor.MessageTypes[2]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor
    {
      get { return Descriptor; }
    }

    public MessageCenterNotification()
    {
    }

    /// <summary>
    /// Deep copy: the two nested messages and the repeated list are cloned, so changing the copy
    /// leaves the source unchanged; the enums and the immutable string are copied as values.
    /// </summary>
    public MessageCenterNotification(MessageCenterNotification other) : this()
    {
      timestamp_ = other.timestamp_ != null ? other.timestamp_.Clone() : null;
      logLevel_ = other.logLevel_;
      type_ = other.type_;
      parameters_ = other.parameters_ != null ? other.parameters_.Clone() : null;
      messageId_ = other.messageId_;
      clearedMessagesId_ = other.clearedMessagesId_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public MessageCenterNotification Clone()
    {
      return new MessageCenterNotification(this);
    }

    /// <summary>Field number for the "timestamp" field.</summary>
    public const int TimestampFieldNumber = 1;
    private global::Google.Protobuf.WellKnownTypes.Timestamp timestamp_;
    public global::Google.Protobuf.WellKnownTypes.Timestamp Timestamp
    {
      get { return timestamp_; }
      set
      {
        timestamp_ = value;
      }
    }

    /// <summary>Field number for the "log_level" field.</summary>
    public const int LogLevelFieldNumber = 2;
    private global::ElleLio.GRPC.MessageCenterNotificationLogLevel logLevel_ = default(global::ElleLio.GRPC.MessageCenterNotificationLogLevel);
    public global::ElleLio.GRPC.MessageCenterNotificationLogLevel LogLevel
    {
      get { return logLevel_; }
      set
      {
        logLevel_ = value;
      }
    }

    /// <summary>Field number for the "type" field.</summary>
    public const int TypeFieldNumber = 3;
    private global::ElleLio.GRPC.MessageCenterNotificationType type_ = default(global::ElleLio.GRPC.MessageCenterNotificationType);
    public global::ElleLio.GRPC.MessageCenterNotificationType Type
    {
      get { return type_; }
      set
      {
        type_ = value;
      }
    }

    /// <summary>Field number for the "parameters" field.</summary>
    public const int ParametersFieldNumber = 4;
    private global::Google.Protobuf.WellKnownTypes.Any parameters_;
    public global::Google.Protobuf.WellKnownTypes.Any Parameters
    {
      get { return parameters_; }
      set
      {
        parameters_ = value;
      }
    }

    /// <summary>Field number for the "message_id" field.</summary>
    public const int MessageIdFieldNumber = 5;
    private string messageId_ = "";
    public string MessageId
    {
      get { return messageId_; }
      set
      {
        // A null assignment throws instead of being stored, so MessageId is never null; an empty
        // string stands for "unset".
        messageId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    /// <summary>Field number for the "cleared_messages_id" field.</summary>
    public const int ClearedMessagesIdFieldNumber = 6;
    /// <summary>
    /// Tag 50 is field 6 with wire type 2 (6 &lt;&lt; 3 | 2), one length-delimited string for each
    /// list element.
    /// </summary>
    private static readonly pb::FieldCodec<string> _repeated_clearedMessagesId_codec
        = pb::FieldCodec.ForString(50);
    /// <summary>
    /// Readonly and never null: callers change the list in place, because the property has no
    /// setter.
    /// </summary>
    private readonly pbc::RepeatedField<string> clearedMessagesId_ = new pbc::RepeatedField<string>();
    public pbc::RepeatedField<string> ClearedMessagesId
    {
      get { return clearedMessagesId_; }
    }

    public override bool Equals(object other)
    {
      return Equals(other as MessageCenterNotification);
    }

    public bool Equals(MessageCenterNotification other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }
      if (ReferenceEquals(other, this))
      {
        return true;
      }
      // Nested messages are compared by value through their own Equals, so two separately built
      // but identical timestamps count as equal.
      if (!object.Equals(Timestamp, other.Timestamp)) return false;
      if (LogLevel != other.LogLevel) return false;
      if (Type != other.Type) return false;
      if (!object.Equals(Parameters, other.Parameters)) return false;
      if (MessageId != other.MessageId) return false;
      // RepeatedField equality compares element by element in order, so the same ids in a
      // different order make the messages unequal.
      if (!clearedMessagesId_.Equals(other.clearedMessagesId_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode()
    {
      int hash = 1;
      if (timestamp_ != null) hash ^= Timestamp.GetHashCode();
      // Default-valued scalars add nothing to the hash, matching the write path where they are
      // also omitted.
      if (LogLevel != default(global::ElleLio.GRPC.MessageCenterNotificationLogLevel)) hash ^= LogLevel.GetHashCode();
      if (Type != default(global::ElleLio.GRPC.MessageCenterNotificationType)) hash ^= Type.GetHashCode();
      if (parameters_ != null) hash ^= Parameters.GetHashCode();
      if (MessageId.Length != 0) hash ^= MessageId.GetHashCode();
      hash ^= clearedMessagesId_.GetHashCode();
      if (_unknownFields != null)
      {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString()
    {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output)
    {
      output.WriteRawMessage(this);
    }

    /// <summary>
    /// Fields are written in ascending field-number order, and each is preceded by its one-byte
    /// tag. For example, tag 16 is field 2 with varint wire type (2 &lt;&lt; 3 | 0).
    /// </summary>
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output)
    {
      if (timestamp_ != null)
      {
        // Tag 10 is field 1, length-delimited (1 << 3 | 2); WriteMessage writes the length prefix
        // and then the body.
        output.WriteRawTag(10);
        output.WriteMessage(Timestamp);
      }
      if (LogLevel != default(global::ElleLio.GRPC.MessageCenterNotificationLogLevel))
      {
        output.WriteRawTag(16);
        output.WriteEnum((int)LogLevel);
      }
      if (Type != default(global::ElleLio.GRPC.MessageCenterNotificationType))
      {
        output.WriteRawTag(24);
        output.WriteEnum((int)Type);
      }
      if (parameters_ != null)
      {
        output.WriteRawTag(34);
        output.WriteMessage(Parameters);
      }
      if (MessageId.Length != 0)
      {
        output.WriteRawTag(42);
        output.WriteString(MessageId);
      }
      // The list writes its own tags, one tag-50 record per element, and writes nothing when it is
      // empty.
      clearedMessagesId_.WriteTo(ref output, _repeated_clearedMessagesId_codec);
      if (_unknownFields != null)
      {
        _unknownFields.WriteTo(ref output);
      }
    }

    /// <summary>
    /// The leading 1 in each term is the tag byte: field numbers 1 to 6 all encode as single-byte
    /// tags. A message with only MessageId "ab" set gives 1 + (1 length byte + 2) = 4 bytes.
    /// </summary>
    public int CalculateSize()
    {
      int size = 0;
      if (timestamp_ != null)
      {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Timestamp);
      }
      if (LogLevel != default(global::ElleLio.GRPC.MessageCenterNotificationLogLevel))
      {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)LogLevel);
      }
      if (Type != default(global::ElleLio.GRPC.MessageCenterNotificationType))
      {
        size += 1 + pb::CodedOutputStream.ComputeEnumSize((int)Type);
      }
      if (parameters_ != null)
      {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Parameters);
      }
      if (MessageId.Length != 0)
      {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(MessageId);
      }
      size += clearedMessagesId_.CalculateSize(_repeated_clearedMessagesId_codec);
      if (_unknownFields != null)
      {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// Merge semantics: nested messages merge field by field, scalars are overwritten only by
    /// non-default values, and the list is appended to, so a merge can never reset a field back to
    /// its default.
    /// </summary>
    public void MergeFrom(MessageCenterNotification other)
    {
      if (other == null)
      {
        return;
      }
      if (other.timestamp_ != null)
      {
        if (timestamp_ == null)
        {
          // The copy is created first so the merge never changes the other message's nested
          // Timestamp object.
          Timestamp = new global::Google.Protobuf.WellKnownTypes.Timestamp();
        }
        Timestamp.MergeFrom(other.Timestamp);
      }
      if (other.LogLevel != default(global::ElleLio.GRPC.MessageCenterNotificationLogLevel))
      {
        LogLevel = other.LogLevel;
      }
      if (other.Type != default(global::ElleLio.GRPC.MessageCenterNotificationType))
      {
        Type = other.Type;
      }
      if (other.parameters_ != null)
      {
        if (parameters_ == null)
        {
          Parameters = new global::Google.Protobuf.WellKnownTypes.Any();
        }
        Parameters.MergeFrom(other.Parameters);
      }
      if (other.MessageId.Length != 0)
      {
        MessageId = other.MessageId;
      }
      // Appends rather than replaces; ids already in this list are kept, and duplicates are not
      // removed.
      clearedMessagesId_.Add(other.clearedMessagesId_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input)
    {
      input.ReadRawMessage(this);
    }

    /// <summary>
    /// Reads tags until ReadTag returns 0 at the end of the input. A field that appears more than
    /// once keeps the last scalar value, or merges into the existing nested message.
    /// </summary>
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input)
    {
      uint tag;
      while ((tag = input.ReadTag()) != 0)
      {
        switch (tag)
        {
          default:
            // Wire type 4 is an end-group marker, so decoding stops here and the enclosing reader
            // continues.
            if ((tag & 7) == 4)
            {
              return;
            }
            // Any other tag, including a known field number with an unexpected wire type, is kept
            // as an unknown field instead of being dropped.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10:
            {
              if (timestamp_ == null)
              {
                Timestamp = new global::Google.Protobuf.WellKnownTypes.Timestamp();
              }
              input.ReadMessage(Timestamp);
              break;
            }
          case 16:
            {
              // The cast accepts any integer, so a value the enum does not define is kept as it is
              // and not rejected.
              LogLevel = (global::ElleLio.GRPC.MessageCenterNotificationLogLevel)input.ReadEnum();
              break;
            }
          case 24:
            {
              Type = (global::ElleLio.GRPC.MessageCenterNotificationType)input.ReadEnum();
              break;
            }
          case 34:
            {
              if (parameters_ == null)
              {
                Parameters = new global::Google.Protobuf.WellKnownTypes.Any();
              }
              // ReadMessage merges into the existing Parameters, so a second tag-34 record
              // combines with the first instead of replacing it.
              input.ReadMessage(Parameters);
              break;
            }
          case 42:
            {
              MessageId = input.ReadString();
              break;
            }
          case 50:
            {
              // Appends one string per tag-50 record found, so the list keeps growing across
              // several records and across repeated MergeFrom calls.
              clearedMessagesId_.AddEntriesFrom(ref input, _repeated_clearedMessagesId_codec);
              break;
            }
        }
      }
    }
  }
}

#endregion Designer generated code
