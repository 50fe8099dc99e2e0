/*
 * Holds a protobuf message with four scalar fields, a 64-bit id and a 32-bit cluster value for a
 * listener and for a talker, and implements its sizing, writing, parsing, merging, equality and
 * hashing as small static step functions. Each step takes the ref ints next, exit and aux: it
 * either stores a step number in next to choose what follows, or sets exit to end the sequence.
 * Some steps also carry a running size, hash or tag through ref parameters. Size, write, hash and
 * merge visit the fields in field-number order, skip fields holding zero, and handle the
 * unknown-field set last when it is present. Parsing reads tags until a zero or end-group tag and
 * dispatches on tags 8, 16, 24 and 32.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC
{
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class ChannelConnection : pb::IMessage<ChannelConnection>, pb::IBufferMessage
  {
    /// <summary>
    /// Assigned by InitializeParser with a factory that creates an empty ChannelConnection; stays
    /// null until that step has run.
    /// </summary>
    private static pb::MessageParser<ChannelConnection> _parser;
    /// <summary>
    /// Holds wire fields whose tags this message does not recognise. It stays null until
    /// ReadUnknownField or a merge creates it, so the size, write and hash steps test for null
    /// before touching it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Field numbers fix the wire tags: a varint field's tag is its number shifted left three bits,
    /// so fields 1 to 4 give tags 8, 16, 24 and 32, the values the parse steps match and the write
    /// steps emit.
    /// </summary>
    public const int ListenerIdFieldNumber = 1;
    /// <summary>
    /// Backing value for ListenerId; zero is the default, and a zero value is neither sized,
    /// written, hashed nor merged.
    /// </summary>
    private ulong listenerId_;
    public const int ListenerClusterFieldNumber = 2;
    private uint listenerCluster_;
    public const int TalkerIdFieldNumber = 3;
    private ulong talkerId_;
    public const int TalkerClusterFieldNumber = 4;
    private uint talkerCluster_;
    /// <summary>
    /// Static table of native-sized integers kept beside the step functions.
    /// </summary>
    private static nint[] stateTable;
    /// <summary>
    /// Adds one tag byte plus the varint length of TalkerId to the running size; TalkerId 300 needs
    /// two varint bytes, so size grows by 3. Writes 59 to next when TalkerCluster is non-zero and
    /// 60 when it is zero, the same split CheckTalkerClusterSize makes.
    /// </summary>
    private static int AddTalkerIdSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.TalkerId)); size = total; int branch; if (message.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 59; next = target; int result = default; return result; }
    /// <summary>
    /// Stream entry for writing: hands the whole message to CodedOutputStream.WriteRawMessage,
    /// which writes through the message's buffer-based path, then ends.
    /// </summary>
    private static void WriteToStream(ref int next, ref int exit, ref int aux, pb::CodedOutputStream output, ChannelConnection message) { output.WriteRawMessage(message); exit = 0; }
    /// <summary>
    /// Ends an equality sequence with true.
    /// </summary>
    private static bool ReturnEqual(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { bool result = true; exit = 0; return result; }
    /// <summary>
    /// One of five steps with the same body that end an equality sequence with false.
    /// </summary>
    private static bool ReturnNotEqual1(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { bool result = false; exit = 0; return result; }
    /// <summary>
    /// Ends a merge sequence without further changes to self.
    /// </summary>
    private static void MergeExit(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { exit = 0; }
    /// <summary>
    /// Adds nothing to size; writes 55 for a non-zero ListenerCluster and 56 for zero, the same
    /// targets AddListenerIdSize chooses, so both ways past field 1 meet the same choice for field
    /// 2.
    /// </summary>
    private static int CheckListenerClusterSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int branch; if (message.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 55; next = target; int result = default; return result; }
    private static bool ReturnNotEqual2(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { bool result = false; exit = 0; return result; }
    /// <summary>
    /// Picks 61 when the unknown-field set exists and 62 when it is null, the targets
    /// AddTalkerClusterSize also uses.
    /// </summary>
    private static int CheckUnknownFieldsSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int branch; if (message._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 61; next = target; int result = default; return result; }
    /// <summary>
    /// XORs the unknown-field set's hash into the running hash, ends the sequence and returns the
    /// final value.
    /// </summary>
    private static int HashUnknownFields(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int combined = hash ^ message._unknownFields.GetHashCode(); hash = combined; int result = hash; exit = 0; return result; }
    private static void ParseExit(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { exit = 0; }
    /// <summary>
    /// Adds one tag byte plus the varint length of TalkerCluster; a value of 5 fits in one byte, so
    /// size grows by 2.
    /// </summary>
    private static int AddTalkerClusterSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.TalkerCluster)); size = total; int branch; if (message._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 61; next = target; int result = default; return result; }
    /// <summary>
    /// UnknownFieldSet.MergeFrom combines other's set into self's and may create self's set when it
    /// was null.
    /// </summary>
    private static void MergeUnknownFields(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { self._unknownFields = pb::UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields); exit = 0; }
    /// <summary>
    /// Must run before GetParser can return a non-null parser.
    /// </summary>
    private static void InitializeParser(ref int next, ref int exit, ref int aux) { _parser = new pb::MessageParser<ChannelConnection>(() => new ChannelConnection()); exit = 0; }
    /// <summary>
    /// Writes nothing for ListenerId; non-zero ListenerCluster gives 44 and zero gives 45, matching
    /// the targets of WriteListenerId.
    /// </summary>
    private static void WriteCheckListenerCluster(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { int branch; if (message.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 44; next = target; }
    /// <summary>
    /// Hashes nothing for TalkerId; non-zero TalkerCluster gives 35, zero gives 36.
    /// </summary>
    private static int HashCheckTalkerCluster(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int branch; if (message.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 35; next = target; int result = default; return result; }
    /// <summary>
    /// Emits raw tag 16 (field 2, varint) and the value, then picks 46 or 47 depending on whether
    /// TalkerId is non-zero.
    /// </summary>
    private static void WriteListenerCluster(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { output.WriteRawTag((byte)16); output.WriteUInt32(message.ListenerCluster); int branch; if (message.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 46; next = target; }
    /// <summary>
    /// First equality step: a null other gives 16, any other value 17.
    /// </summary>
    private static bool EqualsCheckNull(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int branch; if (other == null) branch = 0; else { branch = 1; } int target = branch * 1 + 16; next = target; bool result = default; return result; }
    /// <summary>
    /// Writes the backing field directly, bypassing the TalkerId property.
    /// </summary>
    private static void SetTalkerIdField(ref int next, ref int exit, ref int aux, ChannelConnection message, ulong value) { message.talkerId_ = value; exit = 0; }
    private static void WriteCheckTalkerId(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { int branch; if (message.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 46; next = target; }
    /// <summary>
    /// XORs the uint hash of TalkerCluster into the running hash; with a running hash of 1 and
    /// TalkerCluster 5, the result is 1 ^ 5 = 4.
    /// </summary>
    private static int HashTalkerCluster(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int previous = hash; uint value = message.TalkerCluster; intValue = value; int combined = previous ^ intValue.GetHashCode(); hash = combined; int branch; if (message._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 37; next = target; int result = default; return result; }
    /// <summary>
    /// Moves parsing to 84 without reading anything from the input.
    /// </summary>
    private static void ParseSkipField(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { next = 84; }
    /// <summary>
    /// Returns the hash built so far; a message with all fields zero and no unknown fields hashes
    /// to the seed value 1.
    /// </summary>
    private static int ReturnHash(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int result = hash; exit = 0; return result; }
    /// <summary>
    /// Adds the tag byte and varint length of ListenerId, then splits on ListenerCluster to 55 or
    /// 56.
    /// </summary>
    private static int AddListenerIdSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.ListenerId)); size = total; int branch; if (message.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 55; next = target; int result = default; return result; }
    /// <summary>
    /// Emits raw tag 8 (field 1, varint) and the 64-bit value, then splits on ListenerCluster to 44
    /// or 45.
    /// </summary>
    private static void WriteListenerId(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { output.WriteRawTag((byte)8); output.WriteUInt64(message.ListenerId); int branch; if (message.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 44; next = target; }
    /// <summary>
    /// Null other gives 64 and anything else 65, so no field of other is read before the null test.
    /// </summary>
    private static void MergeCheckNull(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int branch; if (other == null) branch = 0; else { branch = 1; } int target = branch * 1 + 64; next = target; }
    /// <summary>
    /// Stores the varint through the ListenerId property, then continues at 89.
    /// </summary>
    private static void ReadListenerId(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { message.ListenerId = input.ReadUInt64(); next = 89; }
    private static int HashCheckUnknownFields(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int branch; if (message._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 37; next = target; int result = default; return result; }
    /// <summary>
    /// Renders the message with JsonFormatter.ToDiagnosticString and ends.
    /// </summary>
    private static string FormatDiagnostic(ref int next, ref int exit, ref int aux, ChannelConnection message) { string text = pb::JsonFormatter.ToDiagnosticString(message); exit = 0; return text; }
    /// <summary>
    /// First write step: non-zero ListenerId gives 42, zero gives 43.
    /// </summary>
    private static void WriteCheckListenerId(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { int branch; if (message.ListenerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 42; next = target; }
    /// <summary>
    /// Adds the tag byte and varint length of ListenerCluster, then splits on TalkerId to 57 or 58.
    /// </summary>
    private static int AddListenerClusterSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.ListenerCluster)); size = total; int branch; if (message.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 57; next = target; int result = default; return result; }
    /// <summary>
    /// Resets size to 0 before any field is counted, so no earlier total carries over; then splits
    /// on ListenerId to 53 or 54.
    /// </summary>
    private static int StartSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int total = 0; size = total; int branch; if (message.ListenerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 53; next = target; int result = default; return result; }
    /// <summary>
    /// Reached with other's earlier fields handled; non-zero TalkerId in other gives 70, zero gives
    /// 71.
    /// </summary>
    private static void MergeCheckTalkerId(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int branch; if (other.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 70; next = target; }
    private static bool ReturnNotEqual3(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { bool result = false; exit = 0; return result; }
    /// <summary>
    /// Adds CalculateSize of the unknown-field set and returns the finished total.
    /// </summary>
    private static int AddUnknownFieldsSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int total = size + message._unknownFields.CalculateSize(); size = total; int result = size; exit = 0; return result; }
    /// <summary>
    /// Equal ids give 21 and different ids 20; the true case adds one to the base.
    /// </summary>
    private static bool EqualsCompareListenerId(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int target = (self.ListenerId == other.ListenerId ? 1 : 0) * 1 + 20; next = target; bool result = default; return result; }
    /// <summary>
    /// Emits raw tag 32 (field 4, varint) and the value, then picks 50 when unknown fields exist,
    /// else 51.
    /// </summary>
    private static void WriteTalkerCluster(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { output.WriteRawTag((byte)32); output.WriteUInt32(message.TalkerCluster); int branch; if (message._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 50; next = target; }
    /// <summary>
    /// Stores the varint through the ListenerCluster property, then continues at 89.
    /// </summary>
    private static void ReadListenerCluster(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { message.ListenerCluster = input.ReadUInt32(); next = 89; }
    private static void WriteCheckUnknownFields(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { int branch; if (message._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 50; next = target; }
    /// <summary>
    /// Writes the backing field directly, bypassing the ListenerCluster property.
    /// </summary>
    private static void SetListenerClusterField(ref int next, ref int exit, ref int aux, ChannelConnection message, uint value) { message.listenerCluster_ = value; exit = 0; }
    /// <summary>
    /// Copies other's value over self's, then splits on other's TalkerId to 70 or 71.
    /// </summary>
    private static void MergeListenerCluster(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { self.ListenerCluster = other.ListenerCluster; int branch; if (other.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 70; next = target; }
    /// <summary>
    /// Merges copy only non-zero values: each merge check tests other's field for zero before
    /// choosing, so a zero in other never clears a value in self.
    /// </summary>
    private static void MergeCheckListenerCluster(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int branch; if (other.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 68; next = target; }
    /// <summary>
    /// The as cast turns an argument of any other type into null before the typed Equals call.
    /// </summary>
    private static bool EqualsObject(ref int next, ref int exit, ref int aux, ChannelConnection message, object other) { bool result = message.Equals(other as ChannelConnection); exit = 0; return result; }
    private static void ParseExitAtEnd(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { exit = 0; }
    /// <summary>
    /// Seeds the hash with 1, then splits on ListenerId to 29 or 30.
    /// </summary>
    private static int HashStart(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int initial = 1; hash = initial; int branch; if (message.ListenerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 29; next = target; int result = default; return result; }
    private static int HashCheckTalkerId(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int branch; if (message.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 33; next = target; int result = default; return result; }
    private static void MergeCheckTalkerCluster(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int branch; if (other.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 72; next = target; }
    /// <summary>
    /// Maps the same reference to 18 and different references to 19: (1 - 1) * -1 + 18 = 18, while
    /// (0 - 1) * -1 + 18 = 19.
    /// </summary>
    private static bool EqualsCheckSame(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int target = ((ReferenceEquals(other, self) ? 1 : 0) + -1) * -1 * 1 + 18; next = target; bool result = default; return result; }
    private static bool EqualsCompareListenerCluster(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int target = (self.ListenerCluster == other.ListenerCluster ? 1 : 0) * 1 + 22; next = target; bool result = default; return result; }
    /// <summary>
    /// Copies TalkerCluster, then performs the same unknown-field merge as MergeUnknownFields
    /// before ending.
    /// </summary>
    private static void MergeTalkerCluster(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { self.TalkerCluster = other.TalkerCluster; self._unknownFields = pb::UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields); exit = 0; }
    private static void ParseContinue(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { next = 89; }
    /// <summary>
    /// ReadTag returns 0 at the end of input; tag 0 gives 0 * -14 + 90 = 90, and any other tag
    /// gives 76.
    /// </summary>
    private static void ReadNextTag(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { uint read = input.ReadTag(); uint current = read; tag = current; int branch; if (read == 0u) branch = 0; else { branch = 1; } int target = branch * -14 + 90; next = target; }
    private static int CheckTalkerClusterSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int branch; if (message.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 59; next = target; int result = default; return result; }
    /// <summary>
    /// Keeps an unrecognised field by merging it into _unknownFields, creating the set if needed,
    /// so a later write emits it again.
    /// </summary>
    private static void ReadUnknownField(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input); next = 89; }
    /// <summary>
    /// Takes entry 62 of the message types listed in ControllerReflection's file descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int aux) { pbr::MessageDescriptor descriptor = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[62]; exit = 0; return descriptor; }
    /// <summary>
    /// Non-zero TalkerCluster gives 48, zero gives 49.
    /// </summary>
    private static void WriteCheckTalkerCluster(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { int branch; if (message.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 48; next = target; }
    /// <summary>
    /// Builds the copy through the copy constructor that takes a ChannelConnection.
    /// </summary>
    private static ChannelConnection CloneMessage(ref int next, ref int exit, ref int aux, ChannelConnection message) { ChannelConnection copy = new ChannelConnection(message); exit = 0; return copy; }
    /// <summary>
    /// Tag 16 gives 1 * 5 + 81 = 86; any other tag gives 81.
    /// </summary>
    private static void MatchListenerClusterTag(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { int target = (tag == 16u ? 1 : 0) * 5 + 81; next = target; }
    /// <summary>
    /// Returns the accumulated size; for ListenerId 300, TalkerCluster 5 and nothing else, it is 3
    /// + 2 = 5.
    /// </summary>
    private static int ReturnSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int result = size; exit = 0; return result; }
    private static void WriteExit(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { exit = 0; }
    private static ulong GetListenerIdField(ref int next, ref int exit, ref int aux, ChannelConnection message) { ulong value = message.listenerId_; exit = 0; return value; }
    /// <summary>
    /// Tag 8 gives 85, anything else 80.
    /// </summary>
    private static void MatchListenerIdTag(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { int target = (tag == 8u ? 1 : 0) * 5 + 80; next = target; }
    private static bool EqualsCompareTalkerCluster(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int target = (self.TalkerCluster == other.TalkerCluster ? 1 : 0) * 1 + 26; next = target; bool result = default; return result; }
    /// <summary>
    /// Returns the shared _parser and sets exit to 2 rather than the 0 most steps use.
    /// </summary>
    private static pb::MessageParser<ChannelConnection> GetParser(ref int next, ref int exit, ref int aux) { pb::MessageParser<ChannelConnection> parser = _parser; exit = 2; return parser; }
    private static ulong GetTalkerIdField(ref int next, ref int exit, ref int aux, ChannelConnection message) { ulong value = message.talkerId_; exit = 0; return value; }
    /// <summary>
    /// Emits raw tag 24 (field 3, varint) and the 64-bit value, then splits on TalkerCluster to 48
    /// or 49.
    /// </summary>
    private static void WriteTalkerId(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { output.WriteRawTag((byte)24); output.WriteUInt64(message.TalkerId); int branch; if (message.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 48; next = target; }
    private static bool ReturnNotEqual4(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { bool result = false; exit = 0; return result; }
    /// <summary>
    /// The low three tag bits are the wire type, and type 4 is end-group: tag 12 (field 1, type 4)
    /// gives 77, while tag 8 (type 0) gives 78.
    /// </summary>
    private static void MatchEndGroupTag(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { int target = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 77; next = target; }
    /// <summary>
    /// Unlike the other read steps, it reads the next tag itself and repeats ReadNextTag's split:
    /// tag 0 gives 90, any other tag 76.
    /// </summary>
    private static void ReadTalkerCluster(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { message.TalkerCluster = input.ReadUInt32(); uint read = input.ReadTag(); uint current = read; tag = current; int branch; if (read == 0u) branch = 0; else { branch = 1; } int target = branch * -14 + 90; next = target; }
    /// <summary>
    /// Appends the retained unknown fields after the known ones.
    /// </summary>
    private static void WriteUnknownFields(ref int next, ref int exit, ref int aux, ChannelConnection message, ref pb::WriteContext output) { message._unknownFields.WriteTo(ref output); exit = 0; }
    /// <summary>
    /// Copies other's TalkerId, then splits on other's TalkerCluster to 72 or 73.
    /// </summary>
    private static void MergeTalkerId(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { self.TalkerId = other.TalkerId; int branch; if (other.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 72; next = target; }
    /// <summary>
    /// Stores the varint through the TalkerId property, then continues at 89.
    /// </summary>
    private static void ReadTalkerId(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { message.TalkerId = input.ReadUInt64(); next = 89; }
    /// <summary>
    /// Returns the static Descriptor for the instance-level descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetInstanceDescriptor(ref int next, ref int exit, ref int aux) { pbr::MessageDescriptor descriptor = Descriptor; exit = 0; return descriptor; }
    private static int HashCheckListenerCluster(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int branch; if (message.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 31; next = target; int result = default; return result; }
    private static void SetListenerIdField(ref int next, ref int exit, ref int aux, ChannelConnection message, ulong value) { message.listenerId_ = value; exit = 0; }
    /// <summary>
    /// Copies other's ListenerId, then splits on other's ListenerCluster to 68 or 69.
    /// </summary>
    private static void MergeListenerId(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { self.ListenerId = other.ListenerId; int branch; if (other.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 68; next = target; }
    private static int CheckTalkerIdSize(ref int next, ref int exit, ref int aux, ref int size, ChannelConnection message) { int branch; if (message.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 57; next = target; int result = default; return result; }
    private static uint GetTalkerClusterField(ref int next, ref int exit, ref int aux, ChannelConnection message) { uint value = message.talkerCluster_; exit = 0; return value; }
    /// <summary>
    /// Splits tags above 16 from the rest: tag 24 gives 82, tag 8 gives 79.
    /// </summary>
    private static void MatchTagAboveListenerCluster(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { int target = (tag > 16u ? 1 : 0) * 3 + 79; next = target; }
    private static bool ReturnNotEqual5(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { bool result = false; exit = 0; return result; }
    /// <summary>
    /// Equal talker ids give 25 and different ones 24.
    /// </summary>
    private static bool EqualsCompareTalkerId(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int target = (self.TalkerId == other.TalkerId ? 1 : 0) * 1 + 24; next = target; bool result = default; return result; }
    /// <summary>
    /// XORs the ulong hash of TalkerId into the running hash, then splits on TalkerCluster to 35 or
    /// 36.
    /// </summary>
    private static int HashTalkerId(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int previous = hash; ulong value = message.TalkerId; longValue = value; int combined = previous ^ longValue.GetHashCode(); hash = combined; int branch; if (message.TalkerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 35; next = target; int result = default; return result; }
    /// <summary>
    /// Start of field copying after the null check: non-zero ListenerId in other gives 66, zero
    /// gives 67.
    /// </summary>
    private static void MergeCheckListenerId(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { int branch; if (other.ListenerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 66; next = target; }
    private static uint GetListenerClusterField(ref int next, ref int exit, ref int aux, ChannelConnection message) { uint value = message.listenerCluster_; exit = 0; return value; }
    private static void SetTalkerClusterField(ref int next, ref int exit, ref int aux, ChannelConnection message, uint value) { message.talkerCluster_ = value; exit = 0; }
    /// <summary>
    /// The static object.Equals treats two null sets as equal and one null set as unequal before
    /// comparing contents.
    /// </summary>
    private static bool EqualsCompareUnknownFields(ref int next, ref int exit, ref int aux, ChannelConnection other, ChannelConnection self) { bool result = object.Equals(self._unknownFields, other._unknownFields); exit = 0; return result; }
    /// <summary>
    /// XORs the ulong hash of ListenerId into the seed, then splits on ListenerCluster to 31 or 32.
    /// </summary>
    private static int HashListenerId(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int previous = hash; ulong value = message.ListenerId; longValue = value; int combined = previous ^ longValue.GetHashCode(); hash = combined; int branch; if (message.ListenerCluster != 0u) branch = 0; else { branch = 1; } int target = branch * 1 + 31; next = target; int result = default; return result; }
    /// <summary>
    /// Tag 32 gives 1 * 4 + 84 = 88; any other tag gives 84.
    /// </summary>
    private static void MatchTalkerClusterTag(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { int target = (tag == 32u ? 1 : 0) * 4 + 84; next = target; }
    /// <summary>
    /// XORs the uint hash of ListenerCluster into the running hash, then splits on TalkerId to 33
    /// or 34.
    /// </summary>
    private static int HashListenerCluster(ref int next, ref int exit, ref int aux, ref int hash, ref ulong longValue, ref uint intValue, ChannelConnection message) { int previous = hash; uint value = message.ListenerCluster; intValue = value; int combined = previous ^ intValue.GetHashCode(); hash = combined; int branch; if (message.TalkerId != 0UL) branch = 0; else { branch = 1; } int target = branch * 1 + 33; next = target; int result = default; return result; }
    /// <summary>
    /// Tag 24 gives 87, anything else 83.
    /// </summary>
    private static void MatchTalkerIdTag(ref int next, ref int exit, ref int aux, ref uint tag, ChannelConnection message, ref pb::ParseContext input) { int target = (tag == 24u ? 1 : 0) * 4 + 83; next = target; }
    /// <summary>
    /// Stream entry for parsing: CodedInputStream.ReadRawMessage fills this existing message, so
    /// values read are added to what it already holds.
    /// </summary>
    private static void ReadFromStream(ref int next, ref int exit, ref int aux, pb::CodedInputStream input, ChannelConnection message) { input.ReadRawMessage(message); exit = 0; }
    [global::System.SerializableAttribute]
    private sealed partial class ParserFactory
    {
      /// <summary>
      /// Shared factory instance, assigned by InitializeInstance.
      /// </summary>
      public static ParserFactory Instance;
      private static nint[] factoryStateTable;
      /// <summary>
      /// Creates the shared factory and sets exit to 1 instead of 0.
      /// </summary>
      private static void InitializeInstance(ref int next, ref int exit, ref int aux) { Instance = new ParserFactory(); exit = 1; }
      /// <summary>
      /// Returns a new empty message with every field at zero and no unknown fields.
      /// </summary>
      private static ChannelConnection CreateMessage(ref int next, ref int exit, ref int aux) { ChannelConnection message = new ChannelConnection(); exit = 0; return message; }
    }
  }
  #endregion
}
#endregion
