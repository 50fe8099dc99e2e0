/*
 * Defines a protobuf message with one string field, number 1, stored in text_, plus a set of
 * fields the parser did not recognize. Its write, size, hash, equality, merge and parse logic is
 * split into small static steps that all take the message and three ref ints. A step either does
 * one piece of work and sets state to pick its successor, often a base number plus 0 or 1 from a
 * condition, or sets flow to end the sequence. The steps share the backing fields and the static
 * parser, and they check the same two conditions again and again: whether the text is empty and
 * whether any unknown fields are held.
 */
using Grpc.Core;
using Microsoft.Extensions.Logging;
using System;
using System.Timers;
using System.Collections.Concurrent;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC {
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class MessageCenterParametersText : pb::IMessage<MessageCenterParametersText>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Creates empty instances for parsing. Parser and GetParser expose it, and InitParser replaces
    /// it with an equivalent instance.
    /// </summary>
    private static pb::MessageParser<MessageCenterParametersText> _parser = new pb::MessageParser<MessageCenterParametersText>(() => new MessageCenterParametersText());
    /// <summary>
    /// Stays null until an unrecognized field is parsed or merged in. The write, size, hash and
    /// equality steps each branch on that null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "text" field.</summary>
    public const int TextFieldNumber = 1;
    /// <summary>
    /// Steps call Text.Length, so they rely on this holding a non-null string. The Text setter
    /// rejects null.
    /// </summary>
    private string text_;
    private static nint[] stateTable;

  /// <summary>
  /// The library serializes the whole message through the message's own write path.
  /// </summary>
  static void WriteToCodedStream(ref int state, ref int flow, ref int spare, pb::CodedOutputStream output, MessageCenterParametersText message) {
output.WriteRawMessage(message);
flow = 0;
  }

  static bool ReturnEqual(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
var result = true;
flow = 0;
return result;
  }
  static int AddTextSize(ref int state, ref int flow, ref int spare, ref int size, MessageCenterParametersText message) {
    // Adds one tag byte plus the length-prefixed UTF-8 string. For "hi", ComputeStringSize gives 1
    // length byte + 2 = 3, so size grows by 4.
    var newSize = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.Text));
size = newSize;
// Goes to state 32 when no unknown fields are held and 31 otherwise. CheckUnknownFieldsForSize
// uses the same pair, so both text paths meet.
state = ((ReferenceEquals(message._unknownFields, null) ? 1 : 0) * 1) + 31;
      // The returned int is just a default. The running total travels in size.
      int result = default;
return result;
  }
  static int ReturnSize(ref int state, ref int flow, ref int spare, ref int size, MessageCenterParametersText message) {
var result = size;
flow = 0;
return result;
  }
  static void MergeUnknownFields(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
// The merged set can be this message's set, the other's, or a combined one. A null set on either
// side is tolerated by the library.
message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
flow = 0;
  }

  static void ParseDone(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
flow = 0;
  }

  static bool ReturnNotEqual(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
var result = false;
flow = 0;
return result;
  }

  static int InitHashCode(ref int state, ref int flow, ref int spare, ref int hash, MessageCenterParametersText message) {
// Starts at 1, so a message with empty text and no unknown fields hashes to 1.
var initialHash = 1;
hash = initialHash;
// State 18 for empty text, 17 otherwise. Empty text adds nothing to the hash, matching the proto3
// rule that default values are omitted.
state = ((message.Text.Length == 0 ? 1 : 0) * 1) + 17;
      int result = default;
return result;
  }

  static int InitSize(ref int state, ref int flow, ref int spare, ref int size, MessageCenterParametersText message) {
var initialSize = 0;
size = initialSize;
// State 30 for empty text, 29 otherwise. Empty text is not counted because it is never written.
state = ((message.Text.Length == 0 ? 1 : 0) * 1) + 29;
      int result = default;
return result;
  }
  static int HashText(ref int state, ref int flow, ref int spare, ref int hash, MessageCenterParametersText message) {
// XORs the string hash into the running value.
var newHash = hash ^ message.Text.GetHashCode();
hash = newHash;
state = ((ReferenceEquals(message._unknownFields, null) ? 1 : 0) * 1) + 19;
      int result = default;
return result;
  }

  static void ReadNextTag(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
var readTag = ((context.ReadTag()));
var currentTag = readTag;
tag = currentTag;
// A tag of 0 means the input is used up. A read tag gives 1 * -6 + 46 = 40, and end of input gives
// 46.
var nextState = ((readTag != 0u ? 1 : 0) * -6) + 46;
state = nextState;
  }

  static string FormatDiagnostic(ref int state, ref int flow, ref int spare, MessageCenterParametersText message) {
var result = pb::JsonFormatter.ToDiagnosticString(message);
flow = 0;
return result;
  }
  static void WriteTextField(ref int state, ref int flow, ref int spare, MessageCenterParametersText message, ref pb::WriteContext output) {
// Tag 10 is (1 << 3) | 2: field 1 with the length-delimited wire type.
output.WriteRawTag(10);
output.WriteString(message.Text);
// State 27 with no unknown fields, 26 otherwise. This is the same pair CheckUnknownFieldsForWrite
// produces, so the empty-text and non-empty-text paths meet.
state = ((ReferenceEquals(message._unknownFields, null) ? 1 : 0) * 1) + 26;
  }
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "protoc doesn't always recognize it as necessary though")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Breaking change")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Breaking change")]
    public static pb::MessageParser<MessageCenterParametersText> Parser { get { return _parser; } }

  static void InitParser(ref int state, ref int flow, ref int spare) {
_parser = new pb::MessageParser<MessageCenterParametersText>(() => new MessageCenterParametersText());
flow = 0;
  }

    public static pbr::MessageDescriptor Descriptor {
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "protoc doesn't always recognize it as necessary though")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Breaking change")]
      [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Breaking change")]
      get { return global::ElleLio.GRPC.MessageCenterReflection.Descriptor.MessageTypes[9]; }
    }

  static void MergeDone(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
flow = 0;
  }

  static pb::MessageParser<MessageCenterParametersText> GetParser(ref int state, ref int flow, ref int spare) {
var parser = _parser;
// Sets flow to 2, where the other finishing steps use 0.
flow = 2;
return parser;
  }

  static bool EqualsObject(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, object obj) {
// An object of another type becomes null through the as cast before the typed Equals call.
var result = other.Equals(obj as MessageCenterParametersText);
flow = 0;
return result;
  }

  static void ParseLoop(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
// Goes to state 45 unconditionally. SkipUnknownField returns to the same state after each
// unrecognized field.
state = 45;
  }

  static void CheckUnknownFieldsForWrite(ref int state, ref int flow, ref int spare, MessageCenterParametersText message, ref pb::WriteContext output) {
var hasNoUnknownFields = (ReferenceEquals(message._unknownFields, null) ? 1 : 0) * 1;
// State 27 when the set is null, 26 when fields must still be written.
var nextState = 26 + hasNoUnknownFields;
state = nextState;
  }

  static void CheckTextForWrite(ref int state, ref int flow, ref int spare, MessageCenterParametersText message, ref pb::WriteContext output) {
var textIsEmpty = (message.Text.Length == 0 ? 1 : 0) * 1;
// State 25 for empty text, 24 otherwise. Empty text is skipped on the wire.
var nextState = 24 + textIsEmpty;
state = nextState;
  }

  static void ReadFromCodedStream(ref int state, ref int flow, ref int spare, pb::CodedInputStream input, MessageCenterParametersText message) {
input.ReadRawMessage(message);
flow = 0;
  }

  static bool UnknownFieldsEqual(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
// Object.Equals treats two null sets as equal and a null set as unequal to a non-null one.
var result = System.Object.Equals(message._unknownFields, other._unknownFields);
flow = 0;
return result;
  }
  static int CheckUnknownFieldsForSize(ref int state, ref int flow, ref int spare, ref int size, MessageCenterParametersText message) {
// Used when the text is empty. It picks the same 31 or 32 as AddTextSize.
state = ((ReferenceEquals(message._unknownFields, null) ? 1 : 0) * 1) + 31;
      int result = default;
return result;
  }
  static int ReturnHashCode(ref int state, ref int flow, ref int spare, ref int hash, MessageCenterParametersText message) {
var result = hash;
flow = 0;
return result;
  }

  static bool ReturnNotEqualText(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
var result = false;
flow = 0;
return result;
  }

  static void ParseEnd(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
flow = 0;
  }

  static void CheckMergeSource(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
var hasSource = (!ReferenceEquals(other, null) ? 1 : 0) * 1;
// State 35 when there is a source to merge, 34 when other is null.
var nextState = 34 + hasSource;
state = nextState;
  }

  static void WriteUnknownFields(ref int state, ref int flow, ref int spare, MessageCenterParametersText message, ref pb::WriteContext output) {
// Dereferences _unknownFields, so it needs the set to be non-null here.
message._unknownFields.WriteTo(ref output);
flow = 0;
  }
  static void CheckEndGroup(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
// An EndGroup tag gives (1 - 1) * -1 = 0, so state 41. Any other wire type gives (0 - 1) * -1 = 1,
// so state 42.
var notEndGroup = (((pb::WireFormat.GetTagWireType(tag) == pb::WireFormat.WireType.EndGroup ? 1 : 0) + -1) * -1) * 1;
var nextState = 41 + notEndGroup;
state = nextState;
  }
  static void ReadTextField(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
// Reads the value and then the next tag in the same step, with the same 40/46 choice as
// ReadNextTag.
message.Text = context.ReadString();
var readTag = ((context.ReadTag()));
var currentTag = readTag;
tag = currentTag;
var nextState = ((readTag != 0u ? 1 : 0) * -6) + 46;
state = nextState;
  }

    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE0079:Remove unnecessary suppression", Justification = "protoc doesn't always recognize it as necessary though")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("CodeQuality", "IDE1006:Naming Styles", Justification = "Breaking change")]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Breaking change")]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

  static Google.Protobuf.Reflection.MessageDescriptor GetDescriptor(ref int state, ref int flow, ref int spare) {
var descriptor = Descriptor;
flow = 0;
return descriptor;
  }

  static Google.Protobuf.Reflection.MessageDescriptor GetMessageDescriptor(ref int state, ref int flow, ref int spare) {
var descriptor = MessageCenterReflection.Descriptor.MessageTypes[9];
flow = 0;
return descriptor;
  }

  static void SkipUnknownField(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
// The library consumes the current field using the tag already held by the context and returns the
// set containing it. That returned set replaces the possibly null field.
message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref context);
state = 45;
  }
  static int HashUnknownFields(ref int state, ref int flow, ref int spare, ref int hash, MessageCenterParametersText message) {
// Only the hash changes here. The step then finishes and returns the combined value.
var newHash = hash ^ message._unknownFields.GetHashCode();
hash = newHash;
var result = hash;
flow = 0;
return result;
  }
  static int CheckUnknownFieldsForHash(ref int state, ref int flow, ref int spare, ref int hash, MessageCenterParametersText message) {
// State 20 when no unknown fields are held, 19 otherwise.
state = ((ReferenceEquals(message._unknownFields, null) ? 1 : 0) * 1) + 19;
      int result = default;
return result;
  }

  static void CheckTextTag(ref int state, ref int flow, ref int spare, ref uint tag, MessageCenterParametersText message, ref pb::ParseContext context) {
// State 44 for the text field's tag 10. Any other tag gives 43.
var isTextTag = ((tag == 10u ? 1 : 0) * 1) + 43;
var nextState = isTextTag;
state = nextState;
  }

  static bool CheckEqualsArgument(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
// State 11 when other is non-null, 10 when it is null.
var argumentState = ((!ReferenceEquals(other, null) ? 1 : 0) * 1) + 10;
var nextState = argumentState;
state = nextState;
      bool result = default;
return result;
  }

  static void CheckMergeText(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
// State 37 when the source text is empty, 36 otherwise. An empty source value does not overwrite
// the current text.
var nextState = ((other.Text.Length == 0 ? 1 : 0) * 1) + 36;
state = nextState;
  }

  static bool CompareText(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
// Uses string !=, an ordinal comparison. Equal texts give 15 and different texts give 14.
var nextState = ((message.Text != other.Text ? 0 : 1) * 1) + 14;
state = nextState;
      bool result = default;
return result;
  }

  static void CopyFrom(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
// Also merges unknown fields, so this step does both parts of a merge at once.
message.Text = other.Text;
message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
flow = 0;
  }

  static bool CheckSameInstance(ref int state, ref int flow, ref int spare, MessageCenterParametersText other, MessageCenterParametersText message) {
// Same instance gives (1 - 1) * -1 = 0, so state 12. Different instances give 1, so state 13.
var nextState = ((((object.ReferenceEquals(other, message) ? 1 : 0) + -1) * -1) * 1) + 12;
state = nextState;
      bool result = default;
return result;
  }
  static int AddUnknownFieldsSize(ref int state, ref int flow, ref int spare, ref int size, MessageCenterParametersText message) {
// Adds the encoded length of every held unknown field to the running total.
var newSize = size + message._unknownFields.CalculateSize();
size = newSize;
var result = size;
flow = 0;
return result;
  }
  static string GetText(ref int state, ref int flow, ref int spare, MessageCenterParametersText message) {
// Reads the backing field directly rather than going through the Text getter.
string text = message.text_;
flow = 0;
return text;
  }

  static MessageCenterParametersText CloneMessage(ref int state, ref int flow, ref int spare, MessageCenterParametersText message) {
// Relies on the copy constructor to copy the text and unknown fields.
MessageCenterParametersText clone = new MessageCenterParametersText(message);
flow = 0;
return clone;
  }

  static void WriteDone(ref int state, ref int flow, ref int spare, MessageCenterParametersText message, ref pb::WriteContext output) {
flow = 0;
  }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute]
    public string Text {
      get { return text_; }
      set {
        // CheckNotNull throws ArgumentNullException for null, so text_ never becomes null through
        // this setter.
        text_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }
  }

  #endregion

}
