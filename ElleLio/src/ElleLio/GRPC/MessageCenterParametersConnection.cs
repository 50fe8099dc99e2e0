/*
 * Holds a protocol buffers message with two 64-bit unsigned entity ids (fields 1 and 3), two
 * 32-bit stream indices (fields 2 and 4) and an optional 32-bit AVB index (field 5). It implements
 * parsing, sizing, writing, merging, equality, hashing and cloning as separate static step
 * methods. The steps share one shape, ref state, exitCode and context plus the message or stream
 * they work on. A branching step writes the number of the next step into state, while a finishing
 * step sets exitCode and may return the result. Each operation visits the fields in field-number
 * order and then the unknown fields, so sizing and writing must test the same conditions for the
 * computed length to match the bytes written. Fields 1 to 4 count as present only when non-zero,
 * and field 5 is present when bit 0 of _hasBits0 is set.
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
  public sealed partial class MessageCenterParametersConnection : pb::IMessage<MessageCenterParametersConnection>
      , pb::IBufferMessage

  {
    /// <summary>
    /// Shared parser whose factory makes an empty message for each parse. InitializeStatics assigns
    /// an equivalent parser again, together with the field-5 default.
    /// </summary>
    private static pb::MessageParser<MessageCenterParametersConnection> _parser = new pb::MessageParser<MessageCenterParametersConnection>(() => new MessageCenterParametersConnection());
    /// <summary>
    /// Holds fields read from the wire whose tags this message does not know. They are written,
    /// sized, hashed, compared and merged after the known fields. It stays null until such a field
    /// is parsed or merged in, and several steps branch on that null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence flags, of which only bit 0 is used here, for ListenerAvbIndex: set by
    /// SetListenerAvbIndexField, tested by GetHasListenerAvbIndex, cleared by
    /// ClearListenerAvbIndex.
    /// </summary>
    private int _hasBits0;

    /// <summary>
    /// Field numbers 1 to 4 combine with wire type 0 (varint) into the one-byte tags used by the
    /// write and parse steps. For example, (1 &lt;&lt; 3) | 0 = 8, and 2, 3 and 4 give 16, 24 and
    /// 32.
    /// </summary>
    public const int ListenerEntityIdFieldNumber = 1;
    private ulong listenerEntityId_;

    public const int ListenerStreamIndexFieldNumber = 2;
    private uint listenerStreamIndex_;

    public const int TalkerEntityIdFieldNumber = 3;
    private ulong talkerEntityId_;

    public const int TalkerStreamIndexFieldNumber = 4;
    private uint talkerStreamIndex_;

    /// <summary>
    /// Field 5 gives tag (5 &lt;&lt; 3) | 0 = 40. Unlike fields 1 to 4 it is tested by presence
    /// rather than by being non-zero, so a set value of 0 is still sized, written and merged.
    /// </summary>
    public const int ListenerAvbIndexFieldNumber = 5;
    /// <summary>
    /// Value GetListenerAvbIndexDefault hands back; InitializeStatics sets it to 0.
    /// </summary>
    private static uint ListenerAvbIndexDefaultValue;

    private uint listenerAvbIndex_;
    private static nint[] stateTable;

    /// <summary>
    /// Returns the static default instead of listenerAvbIndex_. Because ClearListenerAvbIndex only
    /// drops the has-bit, the stale stored value is not what this step yields.
    /// </summary>
    private static uint GetListenerAvbIndexDefault(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      uint value = ListenerAvbIndexDefaultValue; exitCode = 0; return value;
    }

    /// <summary>
    /// Reads the backing field directly; the property-level getters and setters below do the same
    /// for each field.
    /// </summary>
    private static uint GetTalkerStreamIndexField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      uint value = message.talkerStreamIndex_; exitCode = 0; return value;
    }

    /// <summary>
    /// Copies field 3 from the source. The check step before it only lets a non-zero id through, so
    /// a zero in other never overwrites this message. It then tests field 4 directly: state 86 when
    /// other.TalkerStreamIndex is non-zero, 87 when it is zero.
    /// </summary>
    private static void MergeTalkerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      message.TalkerEntityId = other.TalkerEntityId;
      int nextState = ((other.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 86); state = nextState;
    }

    /// <summary>
    /// Last branch of the write pass: state 62 when unknown fields exist, 63 when _unknownFields is
    /// null.
    /// </summary>
    private static void WriteCheckUnknownFields(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      int nextState = ((message._unknownFields != null ? 0 : 1) * 1 + 62); state = nextState;
    }

    /// <summary>
    /// Adds one tag byte plus the varint length of field 1. For example, an id of 300 needs two
    /// varint bytes, so size grows by 3. It then branches on field 2: state 67 if non-zero, 68 if
    /// zero. The returned int is 0, because the running total travels through size.
    /// </summary>
    private static int CalculateSizeListenerEntityId(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int newSize = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.ListenerEntityId)); size = newSize;
      int nextState = ((message.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 67); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// XORs the hash of field 4 into the running hash, keeping the value in uintValue as scratch.
    /// It then picks state 45 when field 5 is present and 46 when it is not.
    /// </summary>
    private static int HashTalkerStreamIndex(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int previous = hash; uint value = message.TalkerStreamIndex; uintValue = value; int combined = (previous ^ uintValue.GetHashCode()); hash = combined;
      int nextState = (message.HasListenerAvbIndex ? 0 : 1) * 1 + 45; state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Terminal step that reports inequality. EqualsFalse2 to EqualsFalse6 have the same body.
    /// </summary>
    private static bool EqualsFalse1(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, MessageCenterParametersConnection other) {
      bool result = false; exitCode = 0; return result;
    }

    private static bool EqualsFalse2(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, MessageCenterParametersConnection other) {
      bool result = false; exitCode = 0; return result;
    }

    /// <summary>
    /// Object overload. The as cast turns any argument of another type into null before the typed
    /// Equals is called.
    /// </summary>
    private static bool EqualsObject(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, object other) {
      bool result = message.Equals(other as MessageCenterParametersConnection); exitCode = 0; return result;
    }

    /// <summary>
    /// Handles tag 8 by reading a varint into field 1, then sets state 107. That is the same state
    /// ParseContinue, ParseUnknownField and the other field readers set to go on reading tags.
    /// </summary>
    private static void ParseListenerEntityId(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      message.ListenerEntityId = input.ReadUInt64();
      state = 107;
    }

    /// <summary>
    /// Seeds the hash with 1, and fields at their default are skipped by the check steps so they
    /// leave it unchanged. It branches on field 1: 37 when non-zero, 38 when zero.
    /// </summary>
    private static int HashStart(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      hash = 1;
      int nextState = ((message.ListenerEntityId != 0UL ? 0 : 1) * 1 + 37); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Null check for Equals: state 22 when other is null, 23 otherwise.
    /// </summary>
    private static bool EqualsCheckNull(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = ((other == null ? 0 : 1) * 1 + 22); state = nextState;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Merge branch on the source's field 2: 82 when non-zero, 83 when zero. Zero values are not
    /// copied, in line with proto3 merge rules for fields without presence.
    /// </summary>
    private static void MergeCheckListenerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = ((other.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 82); state = nextState;
    }

    /// <summary>
    /// Adds 1 plus the varint length of field 2, which is 1 to 5 bytes for a uint, then branches on
    /// field 3: 69 if non-zero, 70 if zero.
    /// </summary>
    private static int CalculateSizeListenerStreamIndex(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int newSize = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.ListenerStreamIndex)); size = newSize;
      int nextState = ((message.TalkerEntityId != 0UL ? 0 : 1) * 1 + 69); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Same inequality exit as EqualsFalse1.
    /// </summary>
    private static bool EqualsFalse3(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, MessageCenterParametersConnection other) {
      bool result = false; exitCode = 0; return result;
    }

    /// <summary>
    /// Writes tag 24 and field 3 as a varint. For example, id 5 becomes bytes 0x18 0x05. It then
    /// goes to 58 when field 4 is non-zero, 59 when zero.
    /// </summary>
    private static void WriteTalkerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      output.WriteRawTag((byte) 24);
      output.WriteUInt64(message.TalkerEntityId);
      int nextState = ((message.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 58); state = nextState;
    }

    /// <summary>
    /// Writes tag 8 and then field 1 as a varint. It goes to 54 when field 2 is non-zero, 55 when
    /// zero.
    /// </summary>
    private static void WriteListenerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      output.WriteRawTag((byte) 8);
      output.WriteUInt64(message.ListenerEntityId);
      int nextState = ((message.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 54); state = nextState;
    }

    /// <summary>
    /// Unknown-field branch of the size pass: 75 when the set exists, 76 when it is null.
    /// </summary>
    private static int CalculateSizeCheckUnknownFields(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int nextState = ((message._unknownFields != null ? 0 : 1) * 1 + 75); state = nextState;
      int result = default;
      return result;
    }

    private static ulong GetTalkerEntityIdField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      ulong value = message.talkerEntityId_; exitCode = 0; return value;
    }

    /// <summary>
    /// The static object.Equals treats two null sets as equal, and one null set as unequal.
    /// Otherwise it defers to UnknownFieldSet.Equals, so two messages without unknown fields pass
    /// this step.
    /// </summary>
    private static bool EqualsUnknownFields(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      bool result = object.Equals(message._unknownFields, other._unknownFields); exitCode = 0; return result;
    }

    /// <summary>
    /// Hash branch on field 4: 43 when non-zero, 44 when zero.
    /// </summary>
    private static int HashCheckTalkerStreamIndex(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int nextState = ((message.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 43); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Resets the static parser and the field-5 default to 0; it touches no instance.
    /// </summary>
    private static void InitializeStatics(ref int state, ref int exitCode, ref int context) {
      _parser            =             new pb::MessageParser<MessageCenterParametersConnection>(() => new MessageCenterParametersConnection());
      ListenerAvbIndexDefaultValue      = 0;
      exitCode = 0;
    }

    /// <summary>
    /// Hash branch on field 5 presence: 45 when set, 46 when not.
    /// </summary>
    private static int HashCheckListenerAvbIndex(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int nextState = ((message.HasListenerAvbIndex ? 0 : 1) * 1 + 45); state = nextState;
      int result = default;
      return result;
    }

    private static pb::MessageParser<MessageCenterParametersConnection> GetParser(ref int state, ref int exitCode, ref int context) {
      pb::MessageParser<MessageCenterParametersConnection> parser = _parser; exitCode = 1; return parser;
    }

    /// <summary>
    /// Compares field 5 through its property: 35 when equal, 34 when different. In the equality
    /// steps the match takes base plus one, while in the hash, size, write and merge checks the
    /// true case takes the base number.
    /// </summary>
    private static bool EqualsListenerAvbIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = (message.ListenerAvbIndex == other.ListenerAvbIndex ? 1 : 0) * 1 + 34; state = nextState;
      bool result = default;
      return result;
    }

    /// <summary>
    /// The low three bits of a tag hold the wire type, and 4 marks an end-group tag. The arithmetic
    /// gives 93 for that case, since ((1 - 1) * -1) + 93 = 93, and 94 otherwise, since ((0 - 1) *
    /// -1) + 93 = 94.
    /// </summary>
    private static void ParseCheckEndGroup(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      int nextState = ((((tag & 7) == 4 ? 1 : 0) + -1) * -1 * 1 + 93); state = nextState;
    }

    /// <summary>
    /// Copies the source's field 1, then branches on its field 2: 82 when non-zero, 83 when zero.
    /// </summary>
    private static void MergeListenerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      message.ListenerEntityId = other.ListenerEntityId;
      int nextState = ((other.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 82); state = nextState;
    }

    /// <summary>
    /// Tag 32, field 4, leads to 105 (1 * 5 + 100); any other tag leads to 100.
    /// </summary>
    private static void ParseCheckTag32(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      int nextState = ((tag == 32 ? 1 : 0) * 5 + 100); state = nextState;
    }

    /// <summary>
    /// Same inequality exit as EqualsFalse1.
    /// </summary>
    private static bool EqualsFalse4(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, MessageCenterParametersConnection other) {
      bool result = false; exitCode = 0; return result;
    }

    /// <summary>
    /// Writes tag 16 and field 2, then goes to 56 when field 3 is non-zero, 57 when zero.
    /// </summary>
    private static void WriteListenerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      output.WriteRawTag((byte) 16);
      output.WriteUInt32(message.ListenerStreamIndex);
      int nextState = ((message.TalkerEntityId != 0UL ? 0 : 1) * 1 + 56); state = nextState;
    }

    /// <summary>
    /// Ends a parse by setting exitCode.
    /// </summary>
    private static void ParseEnd(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      exitCode = 0;
    }

    /// <summary>
    /// Size branch on field 5 presence: 73 when set, 74 when not.
    /// </summary>
    private static int CalculateSizeCheckListenerAvbIndex(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int nextState = ((message.HasListenerAvbIndex ? 0 : 1) * 1 + 73); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Copies the source's field 2, then branches on its field 3: 84 when non-zero, 85 when zero.
    /// </summary>
    private static void MergeListenerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      message.ListenerStreamIndex = other.ListenerStreamIndex;
      int nextState = ((other.TalkerEntityId != 0UL ? 0 : 1) * 1 + 84); state = nextState;
    }

    /// <summary>
    /// Clones by way of the constructor that takes another message.
    /// </summary>
    private static MessageCenterParametersConnection CloneMessage(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      MessageCenterParametersConnection clone = new MessageCenterParametersConnection(message); exitCode = 0; return clone;
    }

    /// <summary>
    /// Adds 1 plus the varint length of field 4, then 73 when field 5 is present, 74 when it is
    /// not.
    /// </summary>
    private static int CalculateSizeTalkerStreamIndex(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int newSize = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.TalkerStreamIndex)); size = newSize;
      int nextState = ((message.HasListenerAvbIndex ? 0 : 1) * 1 + 73); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Reference shortcut for Equals. The same instance gives ((1 - 1) * -1) + 24 = 24, and a
    /// different one gives 25.
    /// </summary>
    private static bool EqualsCheckSame(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = (((other == message ? 1 : 0) + -1) * -1 * 1 + 24); state = nextState;
      bool result = default;
      return result;
    }

    /// <summary>
    /// XORs field 5's hash into the running hash, then 47 when unknown fields exist, 48 when they
    /// do not.
    /// </summary>
    private static int HashListenerAvbIndex(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int previous = hash; uint value = message.ListenerAvbIndex; uintValue = value; int combined = (previous ^ uintValue.GetHashCode()); hash = combined;
      int nextState = ((message._unknownFields != null ? 0 : 1) * 1 + 47); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Adds 1 plus the varint length of field 3, which is 1 to 10 bytes for a ulong, then 71 when
    /// field 4 is non-zero, 72 when zero.
    /// </summary>
    private static int CalculateSizeTalkerEntityId(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int newSize = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.TalkerEntityId)); size = newSize;
      int nextState = ((message.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 71); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Reads the next tag, where 0 means the input or the current limit has ended. A tag of 0 gives
    /// 0 * -16 + 108 = 108, and any other gives 1 * -16 + 108 = 92.
    /// </summary>
    private static void ParseReadTag(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      uint readTag = input.ReadTag(); tag = readTag;
      int nextState = ((readTag == 0 ? 0 : 1) * -16 + 108); state = nextState;
    }

    private static uint GetListenerStreamIndexField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      uint value = message.listenerStreamIndex_; exitCode = 0; return value;
    }

    /// <summary>
    /// -2 is ~1, so only bit 0 is cleared. listenerAvbIndex_ itself is not reset.
    /// </summary>
    private static void ClearListenerAvbIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      message._hasBits0 &= -2; exitCode = 0;
    }

    /// <summary>
    /// Adds 1 plus the varint length of field 5, so a set value of 0 still costs 2 bytes. It then
    /// goes to 75 with unknown fields, 76 without.
    /// </summary>
    private static int CalculateSizeListenerAvbIndex(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int newSize = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.ListenerAvbIndex)); size = newSize;
      int nextState = ((message._unknownFields != null ? 0 : 1) * 1 + 75); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Null check for merging: 78 when other is null, 79 otherwise.
    /// </summary>
    private static void MergeCheckNull(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = ((other == null ? 0 : 1) * 1 + 78); state = nextState;
    }

    /// <summary>
    /// Copies field 4, then branches on field 5 with HasListenerAvbIndex rather than a non-zero
    /// test, so a source that set 0 still passes it on: 88 when set, 89 when not.
    /// </summary>
    private static void MergeTalkerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      message.TalkerStreamIndex = other.TalkerStreamIndex;
      int nextState = ((other.HasListenerAvbIndex ? 0 : 1) * 1 + 88); state = nextState;
    }

    /// <summary>
    /// Same inequality exit as EqualsFalse1.
    /// </summary>
    private static bool EqualsFalse5(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, MessageCenterParametersConnection other) {
      bool result = false; exitCode = 0; return result;
    }

    /// <summary>
    /// Ends a parse by setting exitCode, with the same body as ParseEnd.
    /// </summary>
    private static void ParseFinish(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      exitCode = 0;
    }

    /// <summary>
    /// Compares field 1: 27 when equal, 26 when different.
    /// </summary>
    private static bool EqualsListenerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = (message.ListenerEntityId == other.ListenerEntityId ? 1 : 0) * 1 + 26; state = nextState;
      bool result = default;
      return result;
    }

    /// <summary>
    /// UnknownFieldSet.MergeFrom returns the combined set. The result is assigned back because
    /// message._unknownFields may start out null.
    /// </summary>
    private static void MergeUnknownFields(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      exitCode = 0;
    }

    /// <summary>
    /// Handles tag 24 by reading field 3, then returns to state 107.
    /// </summary>
    private static void ParseTalkerEntityId(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      message.TalkerEntityId = input.ReadUInt64();
      state = 107;
    }

    /// <summary>
    /// Merge branch on the source's field 3: 84 when non-zero, 85 when zero.
    /// </summary>
    private static void MergeCheckTalkerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = ((other.TalkerEntityId != 0UL ? 0 : 1) * 1 + 84); state = nextState;
    }

    private static pbr::MessageDescriptor GetDescriptor(ref int state, ref int exitCode, ref int context) {
      pbr::MessageDescriptor descriptor = Descriptor; exitCode = 0; return descriptor;
    }

    /// <summary>
    /// Tag 24 leads to 104 (1 * 5 + 99); any other tag leads to 99.
    /// </summary>
    private static void ParseCheckTag24(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      int nextState = ((tag == 24 ? 1 : 0) * 5 + 99); state = nextState;
    }

    /// <summary>
    /// Copies field 5 through its property, then merges other's unknown fields in the same step and
    /// finishes. Reaching it therefore ends the merge without a separate unknown-field step.
    /// </summary>
    private static void MergeListenerAvbIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      message.ListenerAvbIndex = other.ListenerAvbIndex;
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      exitCode = 0;
    }

    /// <summary>
    /// Handles tag 16 by reading field 2, then returns to state 107.
    /// </summary>
    private static void ParseListenerStreamIndex(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      message.ListenerStreamIndex = input.ReadUInt32();
      state = 107;
    }

    /// <summary>
    /// Handles tag 32 by reading field 4, then returns to state 107.
    /// </summary>
    private static void ParseTalkerStreamIndex(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      message.TalkerStreamIndex = input.ReadUInt32();
      state = 107;
    }

    /// <summary>
    /// Starts the size pass at 0 and branches on field 1: 65 when non-zero, 66 when zero.
    /// </summary>
    private static int CalculateSizeStart(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int initialSize = 0; size = initialSize;
      int nextState = ((message.ListenerEntityId != 0UL ? 0 : 1) * 1 + 65); state = nextState;
      int result = default;
      return result;
    }
    private static void SetTalkerStreamIndexField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, uint value) {
      message.talkerStreamIndex_     = value; exitCode = 0;
    }

    /// <summary>
    /// Returns to state 107 without reading anything from input.
    /// </summary>
    private static void ParseContinue(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      state = 107;
    }

    private static void WriteDone(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      exitCode = 0;
    }

    /// <summary>
    /// WriteRawMessage writes the message's fields with no length prefix in front.
    /// </summary>
    private static void WriteToStream(ref int state, ref int exitCode, ref int context, pb::CodedOutputStream output, MessageCenterParametersConnection message) {
      output.WriteRawMessage(message); exitCode = 0;
    }

    /// <summary>
    /// Merge branch on the source's field 1: 80 when non-zero, 81 when zero.
    /// </summary>
    private static void MergeCheckListenerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = ((other.ListenerEntityId != 0UL ? 0 : 1) * 1 + 80); state = nextState;
    }

    /// <summary>
    /// Reads the body of a field whose tag is not recognised and keeps it in _unknownFields.
    /// MergeFieldFrom returns the set, creating it when it was null, then the step returns to state
    /// 107.
    /// </summary>
    private static void ParseUnknownField(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      state = 107;
    }

    /// <summary>
    /// Write branch on field 4: 58 when non-zero, 59 when zero.
    /// </summary>
    private static void WriteCheckTalkerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      int nextState = ((message.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 58); state = nextState;
    }

    /// <summary>
    /// Compares field 4: 33 when equal, 32 when different.
    /// </summary>
    private static bool EqualsTalkerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = (message.TalkerStreamIndex == other.TalkerStreamIndex ? 1 : 0) * 1 + 32; state = nextState;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Compares field 3: 31 when equal, 30 when different.
    /// </summary>
    private static bool EqualsTalkerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = (message.TalkerEntityId == other.TalkerEntityId ? 1 : 0) * 1 + 30; state = nextState;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Opens the write pass by branching on field 1: 52 when non-zero, 53 when zero.
    /// </summary>
    private static void WriteCheckListenerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      int nextState = ((message.ListenerEntityId != 0UL ? 0 : 1) * 1 + 52); state = nextState;
    }

    /// <summary>
    /// Writes tag 40 and field 5. For example, a set value of 0 becomes bytes 0x28 0x00. It then
    /// goes to 62 when unknown fields exist, 63 otherwise.
    /// </summary>
    private static void WriteListenerAvbIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      output.WriteRawTag((byte) 40);
      output.WriteUInt32(message.ListenerAvbIndex);
      int nextState = ((message._unknownFields != null ? 0 : 1) * 1 + 62); state = nextState;
    }

    /// <summary>
    /// Tag 16 leads to 103 (1 * 6 + 97); any other tag leads to 97.
    /// </summary>
    private static void ParseCheckTag16(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      int nextState = ((tag == 16 ? 1 : 0) * 6 + 97); state = nextState;
    }

    /// <summary>
    /// Tag 8 leads to 102 (1 * 6 + 96); any other tag leads to 96.
    /// </summary>
    private static void ParseCheckTag8(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      int nextState = ((tag == 8 ? 1 : 0) * 6 + 96); state = nextState;
    }

    /// <summary>
    /// Hash branch on field 3: 41 when non-zero, 42 when zero.
    /// </summary>
    private static int HashCheckTalkerEntityId(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int nextState = ((message.TalkerEntityId != 0UL ? 0 : 1) * 1 + 41); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Splits the tag tests by size: 98 for tags above 16, 95 for 16 and below.
    /// </summary>
    private static void ParseCheckTagAbove16(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      int nextState = ((tag > 16 ? 1 : 0) * 3 + 95); state = nextState;
    }

    private static ulong GetListenerEntityIdField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      ulong value = message.listenerEntityId_; exitCode = 0; return value;
    }

    /// <summary>
    /// Folds the unknown-field set's hash in, finishes, and returns the final hash. It reads
    /// _unknownFields without a null test, so it relies on the branch before it.
    /// </summary>
    private static int HashUnknownFields(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int combined = (hash ^ message._unknownFields.GetHashCode()); hash = combined;
      int result = hash; exitCode = 0; return result;
    }

    private static void SetListenerStreamIndexField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, uint value) {
      message.listenerStreamIndex_     = value; exitCode = 0;
    }

    /// <summary>
    /// XORs field 2's hash in, then 41 when field 3 is non-zero, 42 when zero.
    /// </summary>
    private static int HashListenerStreamIndex(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int previous = hash; uint value = message.ListenerStreamIndex; uintValue = value; int combined = (previous ^ uintValue.GetHashCode()); hash = combined;
      int nextState = ((message.TalkerEntityId != 0UL ? 0 : 1) * 1 + 41); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// ulong.GetHashCode XORs the low and high 32 bits, so two ids that differ only in ways that
    /// cancel there hash alike. The step then goes to 43 when field 4 is non-zero, 44 when zero.
    /// </summary>
    private static int HashTalkerEntityId(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int previous = hash; ulong value = message.TalkerEntityId; ulongValue = value; int combined = (previous ^ ulongValue.GetHashCode()); hash = combined;
      int nextState = ((message.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 43); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Reads field 5, then reads the next tag itself instead of setting 107. It branches like
    /// ParseReadTag: 108 at a zero tag, 92 otherwise.
    /// </summary>
    private static void ParseListenerAvbIndex(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      message.ListenerAvbIndex = input.ReadUInt32();
      uint readTag = input.ReadTag(); tag = readTag;
      int nextState = ((readTag == 0 ? 0 : 1) * -16 + 108); state = nextState;
    }

    /// <summary>
    /// Ends hashing when there are no unknown fields, returning the hash built so far.
    /// </summary>
    private static int HashResult(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int result = hash; exitCode = 0; return result;
    }

    /// <summary>
    /// Terminal step that reports equality.
    /// </summary>
    private static bool EqualsTrue(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, MessageCenterParametersConnection other) {
      bool result = true; exitCode = 0; return result;
    }

    private static void SetListenerEntityIdField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ulong value) {
      message.listenerEntityId_     = value; exitCode = 0;
    }

    /// <summary>
    /// Writes tag 32 and field 4, then goes to 60 when field 5 is present, 61 when not.
    /// </summary>
    private static void WriteTalkerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      output.WriteRawTag((byte) 32);
      output.WriteUInt32(message.TalkerStreamIndex);
      int nextState = ((message.HasListenerAvbIndex ? 0 : 1) * 1 + 60); state = nextState;
    }

    /// <summary>
    /// Size branch on field 2: 67 when non-zero, 68 when zero.
    /// </summary>
    private static int CalculateSizeCheckListenerStreamIndex(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int nextState = ((message.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 67); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Takes the descriptor at index 8 of the file's message types, so it depends on this message
    /// keeping that position in its file.
    /// </summary>
    private static pbr::MessageDescriptor GetReflectionDescriptor(ref int state, ref int exitCode, ref int context) {
      pbr::MessageDescriptor descriptor = MessageCenterReflection.Descriptor.MessageTypes[8]; exitCode = 0; return descriptor;
    }

    /// <summary>
    /// ReadRawMessage merges the stream's fields into the existing message rather than replacing
    /// it.
    /// </summary>
    private static void MergeFromStream(ref int state, ref int exitCode, ref int context, pb::CodedInputStream input, MessageCenterParametersConnection message) {
      input.ReadRawMessage(message); exitCode = 0;
    }

    /// <summary>
    /// Appends the unknown fields after all known fields and ends the write pass. It expects a
    /// non-null set.
    /// </summary>
    private static void WriteUnknownFields(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      message._unknownFields.WriteTo(ref output); exitCode = 0;
    }

    /// <summary>
    /// Has-bit test for reading field 5: 15 when bit 0 is set, 16 when clear. The returned uint is
    /// 0.
    /// </summary>
    private static uint GetListenerAvbIndexCheckHasBit(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      int nextState = ((message._hasBits0 & 1) != 0 ? 0 : 1) * 1 + 15; state = nextState;
      uint result = default;
      return result;
    }

    /// <summary>
    /// Adds the encoded size of all unknown fields, then returns the total and ends the size pass.
    /// </summary>
    private static int CalculateSizeUnknownFields(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int newSize = size + message._unknownFields.CalculateSize(); size = newSize;
      int result = size; exitCode = 0; return result;
    }

    /// <summary>
    /// Size branch on field 3: 69 when non-zero, 70 when zero.
    /// </summary>
    private static int CalculateSizeCheckTalkerEntityId(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int nextState = ((message.TalkerEntityId != 0UL ? 0 : 1) * 1 + 69); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Ends a merge by setting exitCode.
    /// </summary>
    private static void MergeDone(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      exitCode = 0;
    }

    /// <summary>
    /// XORs field 1's hash into the seed, then 39 when field 2 is non-zero, 40 when zero.
    /// </summary>
    private static int HashListenerEntityId(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int previous = hash; ulong value = message.ListenerEntityId; ulongValue = value; int combined = (previous ^ ulongValue.GetHashCode()); hash = combined;
      int nextState = ((message.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 39); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Compares field 2: 29 when equal, 28 when different.
    /// </summary>
    private static bool EqualsListenerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = (message.ListenerStreamIndex == other.ListenerStreamIndex ? 1 : 0) * 1 + 28; state = nextState;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Merge branch on the source's field 4: 86 when non-zero, 87 when zero.
    /// </summary>
    private static void MergeCheckTalkerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = ((other.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 86); state = nextState;
    }

    /// <summary>
    /// Merge branch on the source's field 5 presence: 88 when set, 89 when not.
    /// </summary>
    private static void MergeCheckListenerAvbIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection other, MessageCenterParametersConnection message) {
      int nextState = ((other.HasListenerAvbIndex ? 0 : 1) * 1 + 88); state = nextState;
    }

    /// <summary>
    /// Hash branch on field 2: 39 when non-zero, 40 when zero.
    /// </summary>
    private static int HashCheckListenerStreamIndex(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int nextState = ((message.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 39); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Size branch on field 4: 71 when non-zero, 72 when zero.
    /// </summary>
    private static int CalculateSizeCheckTalkerStreamIndex(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int nextState = ((message.TalkerStreamIndex != 0 ? 0 : 1) * 1 + 71); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Ends the size pass when there are no unknown fields, returning the total so far.
    /// </summary>
    private static int CalculateSizeResult(ref int state, ref int exitCode, ref int context, ref int size, MessageCenterParametersConnection message) {
      int result = size; exitCode = 0; return result;
    }

    /// <summary>
    /// Same inequality exit as EqualsFalse1.
    /// </summary>
    private static bool EqualsFalse6(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, MessageCenterParametersConnection other) {
      bool result = false; exitCode = 0; return result;
    }

    /// <summary>
    /// Produces diagnostic JSON text for the message through the library's JsonFormatter.
    /// </summary>
    private static string FormatToString(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      string text = pb::JsonFormatter.ToDiagnosticString(message); exitCode = 0; return text;
    }

    /// <summary>
    /// Hash branch on unknown fields: 47 when present, 48 when null.
    /// </summary>
    private static int HashCheckUnknownFields(ref int state, ref int exitCode, ref int context, ref int hash, ref ulong ulongValue, ref uint uintValue, MessageCenterParametersConnection message) {
      int nextState = ((message._unknownFields != null ? 0 : 1) * 1 + 47); state = nextState;
      int result = default;
      return result;
    }

    /// <summary>
    /// Write branch on field 3: 56 when non-zero, 57 when zero.
    /// </summary>
    private static void WriteCheckTalkerEntityId(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      int nextState = ((message.TalkerEntityId != 0UL ? 0 : 1) * 1 + 56); state = nextState;
    }

    /// <summary>
    /// Write branch on field 2: 54 when non-zero, 55 when zero.
    /// </summary>
    private static void WriteCheckListenerStreamIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      int nextState = ((message.ListenerStreamIndex != 0 ? 0 : 1) * 1 + 54); state = nextState;
    }

    /// <summary>
    /// Tag 40 leads to 106 (1 * 5 + 101); any other tag leads to 101.
    /// </summary>
    private static void ParseCheckTag40(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      int nextState = ((tag == 40 ? 1 : 0) * 5 + 101); state = nextState;
    }

    /// <summary>
    /// Marks presence before storing, so even an assigned 0 counts as set.
    /// </summary>
    private static void SetListenerAvbIndexField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, uint value) {
      message._hasBits0     |= 1;
      message.listenerAvbIndex_     = value; exitCode = 0;
    }

    private static void SetTalkerEntityIdField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ulong value) {
      message.talkerEntityId_     = value; exitCode = 0;
    }

    /// <summary>
    /// Reads presence from bit 0 alone, whatever listenerAvbIndex_ holds.
    /// </summary>
    private static bool GetHasListenerAvbIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      bool hasValue = (message._hasBits0 & 1) != 0; exitCode = 0; return hasValue;
    }

    /// <summary>
    /// Write branch on field 5 presence: 60 when set, 61 when not.
    /// </summary>
    private static void WriteCheckListenerAvbIndex(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message, ref pb::WriteContext output) {
      int nextState = ((message.HasListenerAvbIndex ? 0 : 1) * 1 + 60); state = nextState;
    }

    /// <summary>
    /// Moves to state 101 without consuming input. That is the same state ParseCheckTag40 picks for
    /// a tag other than 40.
    /// </summary>
    private static void ParseSkipField(ref int state, ref int exitCode, ref int context, ref uint tag, MessageCenterParametersConnection message, ref pb::ParseContext input) {
      state = 101;
    }

    /// <summary>
    /// Returns the stored field-5 value directly without testing the has-bit.
    /// </summary>
    private static uint GetListenerAvbIndexField(ref int state, ref int exitCode, ref int context, MessageCenterParametersConnection message) {
      uint value = message.listenerAvbIndex_; exitCode = 0; return value;
    }
  }
  #endregion
}

#endregion

#pragma warning restore 1591, 0612, 3021, 8981
