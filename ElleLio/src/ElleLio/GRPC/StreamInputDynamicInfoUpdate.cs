/*
 * Holds a four-field protocol buffer message (a 64-bit entity id, a 32-bit stream index, a 32-bit
 * accumulated latency and a flag) and implements its parsing, writing, sizing, hashing, equality,
 * merging, cloning and field access as small static step methods. Each step acts on the message
 * passed in, plus a second message `other` for merge and equality, and then either stores a step
 * number in `next` to choose the following step or sets `done` to finish. Values that build up
 * across steps, such as `size`, `hash` and `tag`, travel in ref parameters rather than fields.
 * Most branching steps set a flag to 0 when a condition holds and 1 when it does not, then add a
 * base number, so the decision picks one of two adjacent step numbers. Fields at their default
 * value (zero or false) are skipped when writing, sizing, hashing and merging, and input fields
 * the parser does not recognize are kept in `_unknownFields`.
 */
using System;
using System.Diagnostics;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC {
	[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
	public sealed partial class StreamInputDynamicInfoUpdate : pb::IMessage<StreamInputDynamicInfoUpdate>, pb::IMessage
	, global::System.IEquatable<StreamInputDynamicInfoUpdate>, pb::IDeepCloneable<StreamInputDynamicInfoUpdate>
	, pb::IBufferMessage
	{
		/// <summary>
		/// Shared parser for this message type; it is created by InitializeParser and handed out by
		/// GetParser.
		/// </summary>
		private static pb::MessageParser<StreamInputDynamicInfoUpdate> _parser;
		/// <summary>
		/// Stays null until an unrecognized field is parsed or merged in, which is why the size,
		/// write and hash paths test it for null before using it.
		/// </summary>
		private pb::UnknownFieldSet _unknownFields;
		/// <summary>
		/// Field numbers follow the protobuf tag rule tag = (field number &lt;&lt; 3) | wire type,
		/// so with varint wire type 0 field 1 is tag 8, field 2 is tag 16, field 3 is tag 24 and
		/// field 4 is tag 32; these are the raw tags used by the parse and write steps.
		/// </summary>
		public const int EntityIdFieldNumber = 1;
		private ulong entityId_;
		public const int StreamIndexFieldNumber = 2;
		private uint streamIndex_;
		public const int MsrpAccumulatedLatencyFieldNumber = 3;
		private uint msrpAccumulatedLatency_;
		public const int IsMsrpOverLatencyFieldNumber = 4;
		private bool isMsrpOverLatency_;
		private static nint[] stateHandlers;
		/// <summary>
		/// Copies the field the parser is positioned on, including its tag, into the unknown-field
		/// set, so fields not known here survive a parse-and-write round trip; parsing then resumes
		/// at step 89.
		/// </summary>
		private static void ParseUnknownField(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
			next = 89;
		}
		/// <summary>
		/// Hands the whole message to the coded stream, which writes it through the buffer-based
		/// write steps below rather than through a separate path.
		/// </summary>
		private static void WriteToStream(ref int next, ref int done, ref int unused, pb::CodedOutputStream output, StreamInputDynamicInfoUpdate message) {
			output.WriteRawMessage(message);
			done = 0;
		}
		/// <summary>
		/// Decides whether the flag is merged: when `other.IsMsrpOverLatency` is true the flag is 0
		/// and the target is 72, otherwise 73.
		/// </summary>
		private static void MergeCheckIsMsrpOverLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (other.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 72;
			next = target;
		}
		/// <summary>
		/// Adds the stream index's encoded length plus one tag byte to `size`, then looks ahead: a
		/// nonzero latency gives step 57 and a zero latency gives 58. The returned int is always 0;
		/// the running total lives only in `size`.
		/// </summary>
		private static int SizeAddStreamIndex(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.StreamIndex));
			size = total;
			int flag;
			if (message.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 57;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Adds one tag byte plus the varint length of the entity id; for example an id of 300
		/// needs two varint bytes, so `size` grows by 3. The next step is 55 when the stream index
		/// is nonzero and 56 otherwise.
		/// </summary>
		private static int SizeAddEntityId(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.EntityId));
			size = total;
			int flag;
			if (message.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 55;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Starts the hash at 1, not 0, and sends control to step 29 when the entity id is nonzero
		/// or to step 30 when it is zero, so a default id adds nothing to the hash.
		/// </summary>
		private static int HashBegin(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int start = 1;
			hash = start;
			int flag;
			if (message.EntityId != 0UL)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 29;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Ends the parse loop; fields already read stay on the message.
		/// </summary>
		private static void ParseEnd(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			done = 0;
		}
		private static void WriteEnd(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			done = 0;
		}
		/// <summary>
		/// Folds the unknown-field set into the hash with XOR and finishes, returning the final
		/// hash. It dereferences `_unknownFields`, so it is only reached after
		/// HashCheckUnknownFields or HashAddIsMsrpOverLatency has seen a non-null set.
		/// </summary>
		private static int HashAddUnknownFields(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int combined = hash ^ message._unknownFields.GetHashCode();
			hash = combined;
			int result = hash;
			done = 0;
			return result;
		}
		/// <summary>
		/// Wire type 4 in the low three bits of a tag marks an end-group. An end-group tag gives (1
		/// - 1) * -1 + 77 = 77, and any other tag gives (0 - 1) * -1 + 77 = 78.
		/// </summary>
		private static void ParseCheckEndGroup(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			int target = (((tag & 7) == 4 ? 1 : 0) + -1) * -1 * 1 + 77;
			next = target;
		}
		/// <summary>
		/// Produces the diagnostic JSON form of the message for display, including in the debugger
		/// view set on the class.
		/// </summary>
		private static string FormatToString(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message) {
			string text = pb::JsonFormatter.ToDiagnosticString(message);
			done = 0;
			return text;
		}
		/// <summary>
		/// Reads the backing field directly, with no conversion or check.
		/// </summary>
		private static ulong GetEntityId(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message) {
			ulong value = message.entityId_;
			done = 0;
			return value;
		}
		/// <summary>
		/// Sizing decision for the flag: true gives step 59, false gives 60.
		/// </summary>
		private static int SizeCheckIsMsrpOverLatency(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 59;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// XORs the entity id's hash into the running hash and keeps the id in `entityIdValue`. The
		/// next step is 31 when the stream index is nonzero and 32 when it is zero.
		/// </summary>
		private static int HashAddEntityId(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int current = hash;
			ulong value = message.EntityId;
			entityIdValue = value;
			int combined = current ^ entityIdValue.GetHashCode();
			hash = combined;
			int flag;
			if (message.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 31;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Copies the stream index only after a nonzero check chose this step, then routes on the
		/// latency: nonzero gives 70, zero gives 71.
		/// </summary>
		private static void MergeStreamIndex(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			message.StreamIndex = other.StreamIndex;
			int flag;
			if (other.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 70;
			next = target;
		}
		/// <summary>
		/// Hash decision for the flag: true gives 35 so the flag is hashed, false gives 36 so it is
		/// left out.
		/// </summary>
		private static int HashCheckIsMsrpOverLatency(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 35;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Writes the backing field directly, with no range or validity check on the value.
		/// </summary>
		private static void SetEntityId(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ulong value) {
			message.entityId_ = value;
			done = 0;
		}
		/// <summary>
		/// Starts the size at 0 and branches on the entity id: nonzero gives step 53, which adds
		/// its size, and zero gives 54.
		/// </summary>
		private static int SizeBegin(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int start = 0;
			size = start;
			int flag;
			if (message.EntityId != 0UL)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 53;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Tag 32 (field 4, varint) gives 1 * 4 + 84 = 88; any other tag gives 84.
		/// </summary>
		private static void ParseCheckTag32(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			int target = (tag == 32 ? 1 : 0) * 4 + 84;
			next = target;
		}
		/// <summary>
		/// Equal stream indexes give step 23 and unequal ones give 22; the returned bool is always
		/// false and carries no result.
		/// </summary>
		private static bool EqualsCompareStreamIndex(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int target = (message.StreamIndex == other.StreamIndex ? 1 : 0) * 1 + 22;
			next = target;
			bool result = default;
			return result;
		}
		/// <summary>
		/// Adds a fixed 2 bytes for the flag, one tag byte and one byte for the encoded bool, then
		/// checks the unknown fields: non-null gives 61, null gives 62.
		/// </summary>
		private static int SizeAddIsMsrpOverLatency(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int total = size + 2;
			size = total;
			int flag;
			if (message._unknownFields != null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 61;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// One of five steps that end an equality test with false.
		/// </summary>
		private static bool EqualsFalseFirst(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			bool result = false;
			done = 0;
			return result;
		}
		/// <summary>
		/// Returns the static descriptor the message exposes for reflection.
		/// </summary>
		private static pbr::MessageDescriptor GetDescriptorProperty(ref int next, ref int done, ref int unused) {
			pbr::MessageDescriptor descriptor = Descriptor;
			done = 0;
			return descriptor;
		}
		/// <summary>
		/// Returns the shared parser; it is null until InitializeParser has run.
		/// </summary>
		private static pb::MessageParser<StreamInputDynamicInfoUpdate> GetParser(ref int next, ref int done, ref int unused) {
			pb::MessageParser<StreamInputDynamicInfoUpdate> parser = _parser;
			done = 1;
			return parser;
		}
		/// <summary>
		/// Finishes sizing with the total gathered in `size`.
		/// </summary>
		private static int SizeReturn(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int result = size;
			done = 0;
			return result;
		}
		/// <summary>
		/// Write decision for the stream index: nonzero gives 44, zero gives 45, matching the two
		/// targets WriteEntityId picks.
		/// </summary>
		private static void WriteCheckStreamIndex(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			int flag;
			if (message.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 44;
			next = target;
		}
		/// <summary>
		/// XORs the latency into the hash. Because uint hash codes equal the value, a message with
		/// only stream index 5 set ends with hash 1 ^ 5 = 4. The next step is 35 when the flag is
		/// true and 36 when it is false.
		/// </summary>
		private static int HashAddMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int current = hash;
			uint value = message.MsrpAccumulatedLatency;
			uintValue = value;
			int combined = current ^ uintValue.GetHashCode();
			hash = combined;
			int flag;
			if (message.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 35;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Second parse terminator with the same effect as ParseEnd.
		/// </summary>
		private static void ParseEndBuffered(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			done = 0;
		}
		/// <summary>
		/// XORs the flag's hash into the running hash, then chooses 37 when unknown fields exist,
		/// so they are hashed, or 38 when they do not.
		/// </summary>
		private static int HashAddIsMsrpOverLatency(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int current = hash;
			bool value = message.IsMsrpOverLatency;
			boolValue = value;
			int combined = current ^ boolValue.GetHashCode();
			hash = combined;
			int flag;
			if (message._unknownFields != null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 37;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Reads the stream index as a varint uint32 after tag 16 matched, then resumes at step 89.
		/// </summary>
		private static void ParseStreamIndex(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			message.StreamIndex = input.ReadUInt32();
			next = 89;
		}
		/// <summary>
		/// Merge decision for the latency: nonzero in `other` gives 70, zero gives 71, so a zero
		/// never overwrites this message's value.
		/// </summary>
		private static void MergeCheckMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (other.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 70;
			next = target;
		}
		/// <summary>
		/// Sizing decision for unknown fields: non-null gives 61, which adds their size, and null
		/// gives 62.
		/// </summary>
		private static int SizeCheckUnknownFields(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message._unknownFields != null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 61;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Merges the other message's unknown fields into this one; the library call allows either
		/// side to be null.
		/// </summary>
		private static void MergeUnknownFields(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
			done = 0;
		}
		/// <summary>
		/// Sends parsing back to step 89 without consuming any input.
		/// </summary>
		private static void ParseContinue(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			next = 89;
		}
		/// <summary>
		/// Copies the entity id once the nonzero check has passed, then branches on the stream
		/// index: nonzero gives 68, zero gives 69.
		/// </summary>
		private static void MergeEntityId(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			message.EntityId = other.EntityId;
			int flag;
			if (other.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 68;
			next = target;
		}
		/// <summary>
		/// The single equality step that ends with true.
		/// </summary>
		private static bool EqualsTrue(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			bool result = true;
			done = 0;
			return result;
		}
		/// <summary>
		/// Write decision for the flag: true gives 48, false gives 49.
		/// </summary>
		private static void WriteCheckIsMsrpOverLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			int flag;
			if (message.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 48;
			next = target;
		}
		/// <summary>
		/// Builds a copy with the copying constructor, so changes to the clone's fields do not
		/// affect the source message.
		/// </summary>
		private static StreamInputDynamicInfoUpdate CloneMessage(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message) {
			StreamInputDynamicInfoUpdate copy = new StreamInputDynamicInfoUpdate(message);
			done = 0;
			return copy;
		}
		/// <summary>
		/// Routes a tag that matched no known field to step 84.
		/// </summary>
		private static void ParseGoToUnknownField(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			next = 84;
		}
		private static int HashReturn(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int result = hash;
			done = 0;
			return result;
		}
		/// <summary>
		/// Sizing decision for the latency: nonzero gives 57, zero gives 58.
		/// </summary>
		private static int SizeCheckMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 57;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Equal flags give step 27 and unequal ones give 26; the returned bool is a placeholder.
		/// </summary>
		private static bool EqualsCompareIsMsrpOverLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int target = (message.IsMsrpOverLatency == other.IsMsrpOverLatency ? 1 : 0) * 1 + 26;
			next = target;
			bool result = default;
			return result;
		}
		private static void SetStreamIndex(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, uint value) {
			message.streamIndex_ = value;
			done = 0;
		}
		/// <summary>
		/// Merge entry for the entity id: nonzero in `other` gives 66 so it is copied, zero gives
		/// 67.
		/// </summary>
		private static void MergeCheckEntityId(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (other.EntityId != 0UL)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 66;
			next = target;
		}
		/// <summary>
		/// Picks entry 12 of the MessageTypes list of the StreamsInfo file descriptor; that index
		/// must stay in step with where this message sits among the file's top-level messages.
		/// </summary>
		private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int done, ref int unused) {
			pbr::MessageDescriptor descriptor = global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[12];
			done = 0;
			return descriptor;
		}
		/// <summary>
		/// Creates the shared parser with a factory that makes a fresh, empty message for each
		/// parse.
		/// </summary>
		private static void InitializeParser(ref int next, ref int done, ref int unused) {
			_parser = new pb::MessageParser<StreamInputDynamicInfoUpdate>(() => new StreamInputDynamicInfoUpdate());
			done = 0;
		}
		/// <summary>
		/// Hands the message to the coded input stream, which fills it in using the buffer-based
		/// parse steps.
		/// </summary>
		private static void ReadFromStream(ref int next, ref int done, ref int unused, pb::CodedInputStream input, StreamInputDynamicInfoUpdate message) {
			input.ReadRawMessage(message);
			done = 0;
		}
		private static void SetMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, uint value) {
			message.msrpAccumulatedLatency_ = value;
			done = 0;
		}
		/// <summary>
		/// Equal entity ids give step 21 and unequal ones give 20.
		/// </summary>
		private static bool EqualsCompareEntityId(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int target = (message.EntityId == other.EntityId ? 1 : 0) * 1 + 20;
			next = target;
			bool result = default;
			return result;
		}
		/// <summary>
		/// Tag 16 (field 2, varint) gives 1 * 5 + 81 = 86; any other tag gives 81.
		/// </summary>
		private static void ParseCheckTag16(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			int target = (tag == 16 ? 1 : 0) * 5 + 81;
			next = target;
		}
		/// <summary>
		/// Splits the tag range: a tag above 16 gives 3 + 79 = 82 and a tag of 16 or less gives 79.
		/// </summary>
		private static void ParseCheckTagAbove16(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			int target = (tag > 16 ? 1 : 0) * 3 + 79;
			next = target;
		}
		/// <summary>
		/// Hash decision for the latency: nonzero gives 33, zero gives 34.
		/// </summary>
		private static int HashCheckMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 33;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Writes raw tag 32 followed by the bool; this step is only chosen when the flag is true,
		/// since false is the default and is not written. Next comes 50 when unknown fields exist,
		/// else 51.
		/// </summary>
		private static void WriteIsMsrpOverLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			output.WriteRawTag(32);
			output.WriteBool(message.IsMsrpOverLatency);
			int flag;
			if (message._unknownFields != null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 50;
			next = target;
		}
		/// <summary>
		/// Writes raw tag 16 and the varint stream index, then branches on the latency: nonzero
		/// gives 46, zero gives 47.
		/// </summary>
		private static void WriteStreamIndex(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			output.WriteRawTag(16);
			output.WriteUInt32(message.StreamIndex);
			int flag;
			if (message.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 46;
			next = target;
		}
		/// <summary>
		/// Hash decision for unknown fields: non-null gives 37, null gives 38.
		/// </summary>
		private static int HashCheckUnknownFields(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message._unknownFields != null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 37;
			next = target;
			int result = default;
			return result;
		}
		private static bool GetIsMsrpOverLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message) {
			bool value = message.isMsrpOverLatency_;
			done = 0;
			return value;
		}
		/// <summary>
		/// Reads the flag and then reads the next tag itself rather than jumping to step 89.
		/// ReadTag returns 0 at end of input: 0 gives flag 0 and step 90, any other tag gives 90 -
		/// 14 = 76.
		/// </summary>
		private static void ParseIsMsrpOverLatency(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			message.IsMsrpOverLatency = input.ReadBool();
			uint readTag = input.ReadTag();
			uint newTag = readTag;
			tag = newTag;
			int flag;
			if (readTag == 0)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * -14 + 90;
			next = target;
		}
		private static bool EqualsFalseSecond(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			bool result = false;
			done = 0;
			return result;
		}
		/// <summary>
		/// Final equality step; object.Equals treats two null sets as equal and a null and a
		/// non-null set as unequal.
		/// </summary>
		private static bool EqualsCompareUnknownFields(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			bool result = object.Equals(message._unknownFields, other._unknownFields);
			done = 0;
			return result;
		}
		/// <summary>
		/// Writes raw tag 8 and the entity id as a varint, then looks ahead to the stream index:
		/// nonzero gives 44, zero gives 45.
		/// </summary>
		private static void WriteEntityId(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			output.WriteRawTag(8);
			output.WriteUInt64(message.EntityId);
			int flag;
			if (message.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 44;
			next = target;
		}
		/// <summary>
		/// Merge entry: a null `other` gives step 64 and a real message gives 65.
		/// </summary>
		private static void MergeCheckNull(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (other == null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 64;
			next = target;
		}
		private static void MergeCheckStreamIndex(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (other.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 68;
			next = target;
		}
		/// <summary>
		/// Reads the latency as a varint uint32 after tag 24 matched, then resumes at step 89.
		/// </summary>
		private static void ParseMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			message.MsrpAccumulatedLatency = input.ReadUInt32();
			next = 89;
		}
		/// <summary>
		/// Adds the encoded length of the unknown fields and finishes sizing with the total; only
		/// reached when the set is non-null.
		/// </summary>
		private static int SizeAddUnknownFields(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int total = size + message._unknownFields.CalculateSize();
			size = total;
			int result = size;
			done = 0;
			return result;
		}
		private static int SizeCheckStreamIndex(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 55;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Sets the flag's backing field directly.
		/// </summary>
		private static void SetIsMsrpOverLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, bool value) {
			message.isMsrpOverLatency_ = value;
			done = 0;
		}
		private static bool EqualsFalseThird(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			bool result = false;
			done = 0;
			return result;
		}
		/// <summary>
		/// Tag 8 (field 1, varint) gives 5 + 80 = 85; any other tag gives 80.
		/// </summary>
		private static void ParseCheckTag8(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			int target = (tag == 8 ? 1 : 0) * 5 + 80;
			next = target;
		}
		/// <summary>
		/// The same instance gives (1 - 1) * -1 + 18 = 18 and a different instance gives 19, so
		/// identical references skip the field comparisons.
		/// </summary>
		private static bool EqualsCheckSameInstance(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int target = ((other == message ? 1 : 0) + -1) * -1 * 1 + 18;
			next = target;
			bool result = default;
			return result;
		}
		/// <summary>
		/// Writes the kept unknown fields after the known ones; only reached when the set is
		/// non-null.
		/// </summary>
		private static void WriteUnknownFields(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			message._unknownFields.WriteTo(ref output);
			done = 0;
		}
		/// <summary>
		/// Hash decision for the stream index: nonzero gives 31, zero gives 32.
		/// </summary>
		private static int HashCheckStreamIndex(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (message.StreamIndex != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 31;
			next = target;
			int result = default;
			return result;
		}
		private static uint GetStreamIndex(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message) {
			uint value = message.streamIndex_;
			done = 0;
			return value;
		}
		/// <summary>
		/// Tag 24 (field 3, varint) gives 4 + 83 = 87; any other tag gives 83.
		/// </summary>
		private static void ParseCheckTag24(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			int target = (tag == 24 ? 1 : 0) * 4 + 83;
			next = target;
		}
		/// <summary>
		/// Write entry: a nonzero entity id gives step 42, which writes it, and zero gives 43, so a
		/// default id takes no bytes.
		/// </summary>
		private static void WriteCheckEntityId(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			int flag;
			if (message.EntityId != 0UL)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 42;
			next = target;
		}
		/// <summary>
		/// Reads the next tag; ReadTag yields 0 at end of input. A zero tag gives step 90, any
		/// other tag gives 76, where the tag checks begin.
		/// </summary>
		private static void ParseReadTag(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			uint readTag = input.ReadTag();
			uint newTag = readTag;
			tag = newTag;
			int flag;
			if (readTag == 0)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * -14 + 90;
			next = target;
		}
		/// <summary>
		/// Copies a true flag and then merges unknown fields itself before finishing, so this path
		/// does not return to a separate unknown-field step.
		/// </summary>
		private static void MergeIsMsrpOverLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			message.IsMsrpOverLatency = other.IsMsrpOverLatency;
			message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
			done = 0;
		}
		/// <summary>
		/// Reads the entity id as a varint uint64 after tag 8 matched, then resumes at step 89.
		/// </summary>
		private static void ParseEntityId(ref int next, ref int done, ref int unused, ref uint tag, StreamInputDynamicInfoUpdate message, ref pb::ParseContext input) {
			message.EntityId = input.ReadUInt64();
			next = 89;
		}
		/// <summary>
		/// XORs the stream index into the hash, then branches on the latency: nonzero gives 33,
		/// zero gives 34.
		/// </summary>
		private static int HashAddStreamIndex(ref int next, ref int done, ref int unused, ref int hash, ref ulong entityIdValue, ref uint uintValue, ref bool boolValue, StreamInputDynamicInfoUpdate message) {
			int current = hash;
			uint value = message.StreamIndex;
			uintValue = value;
			int combined = current ^ uintValue.GetHashCode();
			hash = combined;
			int flag;
			if (message.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 33;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Writes raw tag 24 and the latency as a varint, then branches on the flag: true gives 48,
		/// false gives 49.
		/// </summary>
		private static void WriteMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			output.WriteRawTag(24);
			output.WriteUInt32(message.MsrpAccumulatedLatency);
			int flag;
			if (message.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 48;
			next = target;
		}
		/// <summary>
		/// Equality entry: a null `other` gives step 16 and a non-null one gives 17.
		/// </summary>
		private static bool EqualsCheckNull(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int flag;
			if (other == null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 16;
			next = target;
			bool result = default;
			return result;
		}
		/// <summary>
		/// Write decision for the latency: nonzero gives 46, zero gives 47.
		/// </summary>
		private static void WriteCheckMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			int flag;
			if (message.MsrpAccumulatedLatency != 0U)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 46;
			next = target;
		}
		/// <summary>
		/// A non-message argument becomes null through `as`, so it goes through the typed Equals
		/// path that handles null.
		/// </summary>
		private static bool EqualsObject(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, object other) {
			bool result = message.Equals(other as StreamInputDynamicInfoUpdate);
			done = 0;
			return result;
		}
		private static void MergeEnd(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			done = 0;
		}
		private static bool EqualsFalseFourth(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			bool result = false;
			done = 0;
			return result;
		}
		private static uint GetMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message) {
			uint value = message.msrpAccumulatedLatency_;
			done = 0;
			return value;
		}
		/// <summary>
		/// Copies the latency, then branches on the flag in `other`: true gives 72, false gives 73.
		/// A false flag therefore never clears a true one here.
		/// </summary>
		private static void MergeMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			message.MsrpAccumulatedLatency = other.MsrpAccumulatedLatency;
			int flag;
			if (other.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 72;
			next = target;
		}
		/// <summary>
		/// Adds one tag byte plus the varint length of the latency; for example 200 takes two
		/// bytes, so `size` grows by 3. Next is 59 when the flag is true, else 60.
		/// </summary>
		private static int SizeAddMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, ref int size, StreamInputDynamicInfoUpdate message) {
			int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.MsrpAccumulatedLatency));
			size = total;
			int flag;
			if (message.IsMsrpOverLatency)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 59;
			next = target;
			int result = default;
			return result;
		}
		/// <summary>
		/// Write decision for unknown fields: non-null gives 50, null gives 51.
		/// </summary>
		private static void WriteCheckUnknownFields(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate message, ref pb::WriteContext output) {
			int flag;
			if (message._unknownFields != null)
				flag = 0;
			else {
				flag = 1;
			}
			int target = flag * 1 + 50;
			next = target;
		}
		private static bool EqualsFalseFifth(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			bool result = false;
			done = 0;
			return result;
		}
		/// <summary>
		/// Equal latencies give step 25 and unequal ones give 24.
		/// </summary>
		private static bool EqualsCompareMsrpAccumulatedLatency(ref int next, ref int done, ref int unused, StreamInputDynamicInfoUpdate other, StreamInputDynamicInfoUpdate message) {
			int target = (message.MsrpAccumulatedLatency == other.MsrpAccumulatedLatency ? 1 : 0) * 1 + 24;
			next = target;
			bool result = default;
			return result;
		}
	}
}
