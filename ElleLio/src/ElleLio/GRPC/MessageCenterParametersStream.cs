/*
 * Holds a two-field protobuf message, a 64-bit entity id (field 1) and a 32-bit stream index
 * (field 2), plus any unknown fields read from the wire. Its parse, write, size, hash, equality,
 * merge and clone logic is split into small static step methods that all receive the same ref
 * counters. Each step either stores the number of the next step in state, choosing between two
 * numbers from one test, or sets exit to 0 to end the sequence. Before a field is sized, written,
 * hashed or merged, a step tests whether it is zero and picks its next state from that test.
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
  public sealed partial class MessageCenterParametersStream : pb::IMessage<MessageCenterParametersStream>
      , pb::IMessage
      , global::System.IEquatable<MessageCenterParametersStream>
      , pb::IDeepCloneable<MessageCenterParametersStream>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser whose factory lambda creates an empty message for each parse; GetParser hands
    /// out this one instance.
    /// </summary>
    private static readonly pb::MessageParser<MessageCenterParametersStream> _parser = new pb::MessageParser<MessageCenterParametersStream>(() => new MessageCenterParametersStream());
    /// <summary>
    /// Fields read from the wire that match neither tag 8 nor tag 16. It stays null until
    /// ParseUnknownField or a merge creates a set, which is why the size, write, hash and equality
    /// steps test it for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entityId" field.</summary>
    public const int EntityIdFieldNumber = 1;
    /// <summary>
    /// Backing value for field 1; zero is the proto3 default, and the size, write, hash and merge
    /// steps test for it before using the field.
    /// </summary>
    private ulong entityId_;

    /// <summary>Field number for the "streamIndex" field.</summary>
    public const int StreamIndexFieldNumber = 2;
    /// <summary>
    /// Backing value for field 2; zero is the proto3 default, handled like entityId_.
    /// </summary>
    private uint streamIndex_;
    static nint[] stateTable;

    /// <summary>
    /// Emits the preserved unknown fields into the same write context and ends the sequence; it
    /// dereferences _unknownFields directly, so the set must be non-null here.
    /// </summary>
    private static void WriteUnknownFields(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ref pb::WriteContext output) {
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }

    /// <summary>
    /// First merge test: a null source gives state 44 and any other source gives 45, so the null
    /// case branches off before any field of the source is read.
    /// </summary>
    private static void CheckMergeSourceNull(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream target) {
      int flag;
      if (other == null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 44;
      state = next;
    }
    /// <summary>
    /// Starts the write sequence: a nonzero EntityId gives state 30 and a zero one gives 31 (flag *
    /// 1 + 30).
    /// </summary>
    private static void CheckWriteEntityId(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ref pb::WriteContext output) {
      int flag;
      if (message.EntityId != 0UL) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 30;
      state = next;
    }
    /// <summary>
    /// Copies field 1 from the source, then tests the source's StreamIndex to pick 48 (nonzero) or
    /// 49 (zero), the same pair CheckMergeStreamIndex picks.
    /// </summary>
    private static void MergeEntityId(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream target) {
      target.EntityId = other.EntityId;
      int flag;
      if (other.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 48;
      state = next;
    }
    /// <summary>
    /// Reads the varint payload of tag 8 into EntityId, overwriting any earlier value from the same
    /// input, then returns to state 59 for the next tag.
    /// </summary>
    private static void ParseEntityId(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      message.EntityId = input.ReadUInt64();
      state = 59;
    }
    /// <summary>
    /// Getter step: returns the raw backing value with no conversion and ends.
    /// </summary>
    private static uint GetStreamIndex(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message) {
      uint value = message.streamIndex_;
      exit = 0;
      return value;
    }
    /// <summary>
    /// Write test on the unknown-field set: non-null gives 34, null gives 35.
    /// </summary>
    private static void CheckWriteUnknownFields(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ref pb::WriteContext output) {
      int flag;
      if (message._unknownFields != null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 34;
      state = next;
    }
    /// <summary>
    /// Setter step; stores any value, zero included, without checks.
    /// </summary>
    private static void SetStreamIndex(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, uint value) {
        message.streamIndex_ = value;
        exit = 0;
    }
    /// <summary>
    /// Equality step for field 2: equal indexes give state 19 and different ones 18. Its return
    /// value is always false; the outcome travels only through state.
    /// </summary>
    private static bool CompareStreamIndex(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      int next = (message.StreamIndex == other.StreamIndex ? 1 : 0) * 1 + 18;
      state = next;
      bool result = default;
      return result;
    }
    /// <summary>
    /// Parse dispatch for field 2: tag 16 is (2 &lt;&lt; 3) | 0, field 2 with varint wire type, and
    /// gives 58 ((1 * 2) + 56); any other tag gives 56.
    /// </summary>
    private static void CheckStreamIndexTag(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      int next = (tag == 16u ? 1 : 0) * 2 + 56;
      state = next;
    }
    /// <summary>
    /// Stops the parse sequence by clearing exit without reading further input.
    /// </summary>
    private static void EndParse(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      exit = 0;
    }
    /// <summary>
    /// Returns the static Descriptor property, so every instance reports the same descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int state, ref int exit, ref int spare) {
      pbr::MessageDescriptor descriptor = Descriptor;
      exit = 0;
      return descriptor;
    }
    private static ulong GetEntityId(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message) {
      ulong value = message.entityId_;
      exit = 0;
      return value;
    }
    /// <summary>
    /// CodedInputStream entry point: ReadRawMessage hands the stream to the library, which fills
    /// this message from the input.
    /// </summary>
    private static void MergeFromCodedStream(ref int state, ref int exit, ref int spare, pb::CodedInputStream input, MessageCenterParametersStream message) {
      input.ReadRawMessage(message);
      exit = 0;
    }
    /// <summary>
    /// Last hash step: XORs the unknown-field set's hash into the running value and returns the
    /// total; it dereferences the set, so it must be non-null.
    /// </summary>
    private static int HashUnknownFields(ref int state, ref int exit, ref int spare, ref int hash, ref ulong entityIdValue, ref uint streamIndexValue, MessageCenterParametersStream message) {
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Looks up this message's descriptor as entry 7 of the file-level MessageTypes list, so that
    /// index has to match this message's position among the file's message types.
    /// </summary>
    private static pbr::MessageDescriptor GetStaticDescriptor(ref int state, ref int exit, ref int spare) {
      pbr::MessageDescriptor descriptor = MessageCenterReflection.Descriptor.MessageTypes[7];
      exit = 0;
      return descriptor;
    }
    /// <summary>
    /// Size test for field 2: nonzero gives 39, zero gives 40. The running total stays in size; the
    /// returned int is always 0.
    /// </summary>
    private static int CheckSizeStreamIndex(ref int state, ref int exit, ref int spare, ref int size, MessageCenterParametersStream message) {
      int flag;
      if (message.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 39;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Reports inequality and ends the sequence; NotEqualResult2 and NotEqualResult3 do exactly the
    /// same.
    /// </summary>
    private static bool NotEqualResult1(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      bool result = false;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Size test on unknown fields: non-null gives 41, null gives 42.
    /// </summary>
    private static int CheckSizeUnknownFields(ref int state, ref int exit, ref int spare, ref int size, MessageCenterParametersStream message) {
      int flag;
      if (message._unknownFields != null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 41;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Any tag not matched by the field steps is copied with its payload into _unknownFields, which
    /// MergeFieldFrom creates on first use, then parsing resumes at state 59, so fields outside
    /// this schema are kept for writing back.
    /// </summary>
    private static void ParseUnknownField(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      state = 59;
    }
    private static void SetEntityId(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ulong value) {
      message.entityId_ = value;
      exit = 0;
    }
    /// <summary>
    /// Compares unknown-field sets with object.Equals, so two null sets are equal and a null set
    /// never equals a non-null one. Its result is returned as the final answer of the equality
    /// sequence.
    /// </summary>
    private static bool CompareUnknownFields(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      bool result = object.Equals(message._unknownFields, other._unknownFields);
      exit = 0;
      return result;
    }
    /// <summary>
    /// Copies field 2 and then folds the source's unknown fields into the target in the same step
    /// before ending the merge.
    /// </summary>
    private static void MergeStreamIndex(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream target) {
      target.StreamIndex = other.StreamIndex;
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
      exit = 0;
    }
    /// <summary>
    /// Combines only the unknown-field sets and ends the merge, leaving the target's StreamIndex as
    /// it was.
    /// </summary>
    private static void MergeUnknownFields(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream target) {
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
      exit = 0;
    }
    /// <summary>
    /// Begins hashing at 1; a nonzero EntityId then gives 21 and zero gives 22. Example: EntityId
    /// 5, StreamIndex 2 and no unknown fields, XORed in by the later steps, give 1 ^ 5 ^ 2 = 6.
    /// </summary>
    private static int StartHashCode(ref int state, ref int exit, ref int spare, ref int hash, ref ulong entityIdValue, ref uint streamIndexValue, MessageCenterParametersStream message) {
      int initial = 1;
      hash = initial;
      int flag;
      if (message.EntityId != 0UL) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 21;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// XORs the index's hash into the running value, keeping the index in streamIndexValue, then a
    /// non-null unknown-field set gives 25 and null gives 26.
    /// </summary>
    private static int HashStreamIndex(ref int state, ref int exit, ref int spare, ref int hash, ref ulong entityIdValue, ref uint streamIndexValue, MessageCenterParametersStream message) {
      int previous = hash;
      uint value = message.StreamIndex;
      streamIndexValue = value;
      int combined = previous ^ streamIndexValue.GetHashCode();
      hash = combined;
      int flag;
      if (message._unknownFields != null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 25;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Ends the merge sequence without touching the target.
    /// </summary>
    private static void EndMerge(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream target) {
      exit = 0;
    }
    private static bool NotEqualResult2(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      bool result = false;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Selects the same 25/26 pair as HashStreamIndex from the unknown-field null test, without
    /// changing the hash.
    /// </summary>
    private static int CheckHashUnknownFields(ref int state, ref int exit, ref int spare, ref int hash, ref ulong entityIdValue, ref uint streamIndexValue, MessageCenterParametersStream message) {
        int flag;
      if (message._unknownFields != null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 25;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Adds the encoded length of the unknown fields to the running size and returns the total; it
    /// dereferences the set, so it must be non-null.
    /// </summary>
    private static int AddUnknownFieldsSize(ref int state, ref int exit, ref int spare, ref int size, MessageCenterParametersStream message) {
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = size;
        exit = 0;
        return result;
    }
    /// <summary>
    /// Parse dispatch for field 1: tag 8 is (1 &lt;&lt; 3) | 0, field 1 with varint wire type, and
    /// gives 57; any other tag gives 55.
    /// </summary>
    private static void CheckEntityIdTag(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      int next = (tag == 8u ? 1 : 0) * 2 + 55;
      state = next;
    }
    /// <summary>
    /// CodedOutputStream entry point: WriteRawMessage hands the message to the library, which
    /// writes it into the stream.
    /// </summary>
    private static void WriteToCodedStream(ref int state, ref int exit, ref int spare, pb::CodedOutputStream output, MessageCenterParametersStream message) {
      output.WriteRawMessage(message);
      exit = 0;
    }
    /// <summary>
    /// Reads field 2's varint and then reads the next tag itself instead of going back to 59. A
    /// zero tag (end of input) gives flag 0, so 0 * -8 + 60 = 60; any other tag gives 1 * -8 + 60 =
    /// 52, the same pair ReadNextTag uses.
    /// </summary>
    private static void ParseStreamIndex(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      message.StreamIndex = input.ReadUInt32();
      uint read = input.ReadTag();
      uint nextTag = read;
      tag = nextTag;
      int flag;
      if (read == 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * -8 + 60;
      state = next;
    }
    /// <summary>
    /// Returns the running size unchanged and ends the size sequence.
    /// </summary>
    private static int ReturnSize(ref int state, ref int exit, ref int spare, ref int size, MessageCenterParametersStream message) {
        int result = size;
        exit = 0;
        return result;
    }
    /// <summary>
    /// Hash test for field 2: nonzero gives 23, zero gives 24, the same pair HashEntityId selects.
    /// </summary>
    private static int CheckHashStreamIndex(ref int state, ref int exit, ref int spare, ref int hash, ref ulong entityIdValue, ref uint streamIndexValue, MessageCenterParametersStream message) {
      int flag;
      if (message.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 23;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Merge test for field 1 of the source: nonzero gives 46, zero gives 47.
    /// </summary>
    private static void CheckMergeEntityId(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream target) {
      int flag;
      if (other.EntityId != 0UL) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 46;
      state = next;
    }
    /// <summary>
    /// Merge test for field 2 of the source: nonzero gives 48, zero gives 49.
    /// </summary>
    private static void CheckMergeStreamIndex(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream target) {
      int flag;
      if (other.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 48;
      state = next;
    }
    /// <summary>
    /// Reference check in the equality sequence: ((same ? 1 : 0) - 1) * -1 + 14 gives 14 when other
    /// is this very instance and 15 otherwise. Its return value is always false.
    /// </summary>
    private static bool CheckSameReference(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      int next = ((other == message ? 1 : 0) + -1) * -1 * 1 + 14;
      state = next;
      bool result = default;
      return result;
    }
    private static bool NotEqualResult3(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      bool result = false;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Equality step for field 1: equal ids give 17 and different ones 16.
    /// </summary>
    private static bool CompareEntityId(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      int next = (message.EntityId == other.EntityId ? 1 : 0) * 1 + 16;
      state = next;
      bool result = default;
      return result;
    }
    /// <summary>
    /// XORs the id's hash into the running value, keeping the id in entityIdValue, then a nonzero
    /// StreamIndex gives 23 and zero gives 24. ulong.GetHashCode XORs the value's high and low
    /// 32-bit halves, so small ids hash to themselves.
    /// </summary>
    private static int HashEntityId(ref int state, ref int exit, ref int spare, ref int hash, ref ulong entityIdValue, ref uint streamIndexValue, MessageCenterParametersStream message) {
      int previous = hash;
      ulong value = message.EntityId;
      entityIdValue = value;
      int combined = previous ^ entityIdValue.GetHashCode();
      hash = combined;
      int flag;
      if (message.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 23;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Equality starts here: a null argument gives 12 and any other gives 13.
    /// </summary>
    private static bool CheckEqualsArgumentNull(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      int flag;
      if (other == null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 12;
      state = next;
      bool result = default;
      return result;
    }
    /// <summary>
    /// Sends control back to state 59 without consuming input.
    /// </summary>
    private static void ContinueParse(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      state = 59;
    }
    private static void EndParseOnGroupEnd(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      exit = 0;
    }
    /// <summary>
    /// Returns the accumulated XOR as the final hash and ends the sequence.
    /// </summary>
    private static int ReturnHashCode(ref int state, ref int exit, ref int spare, ref int hash, ref ulong entityIdValue, ref uint streamIndexValue, MessageCenterParametersStream message) {
        int result = hash;
        exit = 0;
        return result;
    }
    private static void EndWrite(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ref pb::WriteContext output) {
      exit = 0;
    }

    /// <summary>
    /// Builds the text form with JsonFormatter.ToDiagnosticString, the library's JSON rendering for
    /// debugging output.
    /// </summary>
    private static string FormatAsString(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message) {
        string text = pb::JsonFormatter.ToDiagnosticString(message);
        exit = 0;
        return text;
    }
    /// <summary>
    /// Reads the next tag into tag; ReadTag returns 0 at end of input, which gives 60, and any
    /// other tag gives 52 (1 * -8 + 60).
    /// </summary>
    private static void ReadNextTag(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      uint read = input.ReadTag();
      uint nextTag = read;
      tag = nextTag;
      int flag;
      if (read == 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * -8 + 60;
      state = next;
    }
    /// <summary>
    /// Reports equality and ends the sequence.
    /// </summary>
    private static bool EqualResultTrue(ref int state, ref int exit, ref int spare, MessageCenterParametersStream other, MessageCenterParametersStream message) {
      bool result = true;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Write test for field 2: nonzero gives 32, zero gives 33.
    /// </summary>
    private static void CheckWriteStreamIndex(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ref pb::WriteContext output) {
      int flag;
      if (message.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 32;
      state = next;
    }
    /// <summary>
    /// Returns a new instance built by the copy constructor that takes this message.
    /// </summary>
    private static MessageCenterParametersStream CloneMessage(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message) {
      MessageCenterParametersStream copy = new MessageCenterParametersStream(message);
      exit = 0;
      return copy;
    }
    /// <summary>
    /// Writes raw tag byte 8 (field 1, varint) and then the id, then tests StreamIndex to pick 32
    /// or 33, the same pair CheckWriteStreamIndex picks.
    /// </summary>
    private static void WriteEntityId(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ref pb::WriteContext output) {
        output.WriteRawTag(8);
        output.WriteUInt64(message.EntityId);
        int flag;
        if (message.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 32;
      state = next;
    }
    /// <summary>
    /// Writes raw tag byte 16 (field 2, varint) and then the index, then picks 34 for a non-null
    /// unknown-field set or 35 for null, the same pair CheckWriteUnknownFields picks.
    /// </summary>
    private static void WriteStreamIndex(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, ref pb::WriteContext output) {
        output.WriteRawTag(16);
        output.WriteUInt32(message.StreamIndex);
        int flag;
        if (message._unknownFields != null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 34;
      state = next;
    }
    /// <summary>
    /// Adds one byte for tag 8 plus the varint length of the id. Example: EntityId 300 needs a
    /// 2-byte varint, so size grows by 3; ulong.MaxValue needs 10 bytes, adding 11. A nonzero
    /// StreamIndex then gives 39, zero gives 40.
    /// </summary>
    private static int AddEntityIdSize(ref int state, ref int exit, ref int spare, ref int size, MessageCenterParametersStream message) {
      int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.EntityId));
      size = total;
      int flag;
      if (message.StreamIndex != 0u) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 39;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Object overload: an argument of any other type becomes null through the as cast before
    /// reaching the typed Equals.
    /// </summary>
    private static bool EqualsObject(ref int state, ref int exit, ref int spare, MessageCenterParametersStream message, object other) {
      bool result = message.Equals(other as MessageCenterParametersStream);
      exit = 0;
      return result;
    }
    /// <summary>
    /// Detects an end-group tag by its low three bits, wire type 4: the formula gives 53 for such a
    /// tag and 54 otherwise. Example: tag 12 is (1 &lt;&lt; 3) | 4, and 12 &amp; 7 = 4, so it gives
    /// 53.
    /// </summary>
    private static void CheckEndGroupTag(ref int state, ref int exit, ref int spare, ref uint tag, MessageCenterParametersStream message, ref pb::ParseContext input) {
      int next = ((((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 53);
      state = next;
    }
    /// <summary>
    /// Returns the shared _parser instance and ends.
    /// </summary>
    private static pb::MessageParser<MessageCenterParametersStream> GetParser(ref int state, ref int exit, ref int spare) {
      pb::MessageParser<MessageCenterParametersStream> parser = _parser;
      exit = 0;
      return parser;
    }
    /// <summary>
    /// Size starts at 0; a nonzero EntityId then gives 37 and zero gives 38.
    /// </summary>
    private static int StartSize(ref int state, ref int exit, ref int spare, ref int size, MessageCenterParametersStream message) {
        int initial = 0;
        size = initial;
        int flag;
        if (message.EntityId != 0UL) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 37;
      state = next;
      int result = default;
      return result;
    }
    /// <summary>
    /// Adds one byte for tag 16 plus the varint length of the index, 1 to 5 bytes for a uint, then
    /// a non-null unknown-field set gives 41 and null gives 42.
    /// </summary>
    private static int AddStreamIndexSize(ref int state, ref int exit, ref int spare, ref int size, MessageCenterParametersStream message) {
      int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.StreamIndex));
      size = total;
      int flag;
      if (message._unknownFields != null) flag = 0; else {
        flag = 1;
      }
      int next = flag * 1 + 41;
      state = next;
      int result = default;
      return result;
    }
    [global::System.Serializable]
    sealed partial class ParserFactory {
      /// <summary>
      /// Single shared factory instance.
      /// </summary>
      public static readonly MessageCenterParametersStream.ParserFactory Instance = new MessageCenterParametersStream.ParserFactory();
      static nint[] stateTable;
      /// <summary>
      /// Builds a fresh message with both fields zero and no unknown-field set.
      /// </summary>
      private static MessageCenterParametersStream NewMessage(ref int state, ref int exit, ref int spare) {
        MessageCenterParametersStream message = new MessageCenterParametersStream();
        exit = 0;
        return message;
      }
    }
  }
  #endregion

}

#endregion Designer generated code
