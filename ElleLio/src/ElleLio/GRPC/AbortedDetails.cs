/*
 * Holds a message with an unsigned 64-bit entity id (field 1), an AbortedReason enum (field 2),
 * and any unrecognised fields kept from parsed input. Equality, hashing, sizing, writing, merging
 * and parsing are each split into small static steps that share the message and, where needed, a
 * running hash, size or tag passed by reference. Each step either stores a number in nextBlock to
 * pick the step that follows, mostly by turning a condition into 0 or 1 and scaling it, or sets
 * exitCode to end the operation. A field equal to zero is skipped when sizing, writing and
 * merging, so a zero value and an absent field look the same on the wire.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Google.Protobuf;
using Grpc.Core;

namespace ElleLio.GRPC
{
    [global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
    public sealed partial class AbortedDetails : global::Google.Protobuf.IMessage<global::ElleLio.GRPC.AbortedDetails>, global::Google.Protobuf.IMessage, global::System.IEquatable<global::ElleLio.GRPC.AbortedDetails>, global::Google.Protobuf.IDeepCloneable<global::ElleLio.GRPC.AbortedDetails>, global::Google.Protobuf.IBufferMessage
    {
        /// <summary>
        /// Shared parser for this message type; it stays null until InitializeParser has run, and
        /// GetParser hands back whatever is stored at that moment.
        /// </summary>
        private static global::Google.Protobuf.MessageParser<global::ElleLio.GRPC.AbortedDetails> _parser;
        /// <summary>
        /// Fields read from input that this message does not recognise, kept so they can be written
        /// back out; it may be null, which is why the sizing, writing and hashing steps test it
        /// before using it.
        /// </summary>
        private global::Google.Protobuf.UnknownFieldSet _unknownFields;
        /// <summary>
        /// The field number sets the wire tag: (1 &lt;&lt; 3) | 0 for a varint is 8, the value that
        /// CheckEntityIdTag and WriteEntityId use.
        /// </summary>
        public const int EntityIdFieldNumber = 1;
        private ulong entityId_;
        /// <summary>
        /// Field 2 as a varint gives tag (2 &lt;&lt; 3) | 0 = 16, the value that CheckReasonTag and
        /// WriteReason use.
        /// </summary>
        public const int ReasonFieldNumber = 2;
        /// <summary>
        /// Holds the enum as stored; the value 0 counts as unset and is left out when sizing,
        /// writing and merging.
        /// </summary>
        private global::ElleLio.GRPC.AbortedReason reason_;
        private static nint[] jumpTable;

        private static void MergeUnknownFieldsFrom(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // UnknownFieldSet.MergeFrom returns the combined set rather than changing one in
            // place, so its result has to be stored back into the field.
            @this._unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(@this._unknownFields, other._unknownFields);
            exitCode = 0;
        }
        private static void CheckReasonTag(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // A tag of 16 (field 2, varint) leads to block 58, which reads the reason; any other
            // tag leads to block 56.
            int next = (@tag == 16u ? 1 : 0) * 2 + 56;
            nextBlock = next;
        }
        private static void ReadNextTag(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // ReadTag returns 0 once the input is used up, and that zero is what separates "stop
            // parsing" from "dispatch this tag".
            uint readTag = input.ReadTag();
            uint current = readTag;
            @tag = current;
            // A zero tag gives 0 * -8 + 60 = 60, so parsing ends; a nonzero tag gives -8 + 60 =
            // 52, which starts the tag checks again.
            int next = (readTag == 0u ? 0 : 1) * -8 + 60;
            nextBlock = next;
        }
        private static void FinishMerge(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            exitCode = 0;
        }
        private static void CheckMergeEntityId(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Block 46 copies a nonzero EntityId from the other message; with EntityId zero, block
            // 47 skips the copy, so a zero value never overwrites an existing one.
            int next = (other.EntityId != 0UL ? 0 : 1) * 1 + 46;
            nextBlock = next;
        }
        private static void FinishParse(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            exitCode = 0;
        }
        private static bool EqualsSameInstanceResult(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            bool result = true;
            exitCode = 0;
            return result;
        }
        private static int AddUnknownFieldsSize(ref int nextBlock, ref int exitCode, ref int reserved, ref int @size, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Adds the encoded size of the unknown fields to the running total and returns the
            // final size.
            int total = @size + @this._unknownFields.CalculateSize();
            @size = total;
            int result = @size;
            exitCode = 0;
            return result;
        }
        private static int MixUnknownFieldsHash(ref int nextBlock, ref int exitCode, ref int reserved, ref int @hash, ref ulong entityIdValue, ref global::ElleLio.GRPC.AbortedReason reasonValue, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // XORs the unknown-field set's hash into the running hash, so two messages whose known
            // fields match can still hash differently.
            int mixed = @hash ^ @this._unknownFields.GetHashCode();
            @hash = mixed;
            int result = @hash;
            exitCode = 0;
            return result;
        }
        private static void FinishWrite(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.WriteContext output)
        {
            exitCode = 0;
        }
        private static int MixReasonHash(ref int nextBlock, ref int exitCode, ref int reserved, ref int @hash, ref ulong entityIdValue, ref global::ElleLio.GRPC.AbortedReason reasonValue, global::ElleLio.GRPC.AbortedDetails @this)
        {
            int previous = @hash;
            // Hashing reads the value through the Reason property, and the value is also copied
            // into the shared reasonValue slot.
            global::ElleLio.GRPC.AbortedReason reason = @this.Reason;
            reasonValue = reason;
            // Example: a running hash of 1 mixed with an enum whose value is 3 gives 1 ^
            // 3.GetHashCode() = 1 ^ 3 = 2.
            int mixed = previous ^ reasonValue.GetHashCode();
            @hash = mixed;
            // With unknown fields present it goes to block 25 to mix them in; with none it goes to
            // block 26.
            int next = (@this._unknownFields != null ? 0 : 1) * 1 + 25;
            nextBlock = next;
            return default;
        }
        private static void MergeEntityId(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Reached only when other.EntityId is nonzero, so the copy never clears a value
            // already set.
            @this.EntityId = other.EntityId;
            // The same zero test is applied to Reason: block 48 copies a nonzero reason, block 49
            // leaves the current one alone.
            int next = (other.Reason != 0 ? 0 : 1) * 1 + 48;
            nextBlock = next;
        }
        private static void WriteToStream(ref int nextBlock, ref int exitCode, ref int reserved, global::Google.Protobuf.CodedOutputStream output, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Hands the whole message to CodedOutputStream.WriteRawMessage, which writes the
            // fields without a length prefix.
            output.WriteRawMessage(@this);
            exitCode = 0;
        }
        private static global::Google.Protobuf.Reflection.MessageDescriptor GetDescriptor(ref int nextBlock, ref int exitCode, ref int reserved)
        {
            global::Google.Protobuf.Reflection.MessageDescriptor descriptor = Descriptor;
            exitCode = 0;
            return descriptor;
        }
        private static global::Google.Protobuf.MessageParser<global::ElleLio.GRPC.AbortedDetails> GetParser(ref int nextBlock, ref int exitCode, ref int reserved)
        {
            global::Google.Protobuf.MessageParser<global::ElleLio.GRPC.AbortedDetails> parser = _parser;
            // Stores 2 in exitCode where most other steps store 0; the caller receives the parser
            // either way.
            exitCode = 2;
            return parser;
        }
        private static bool EqualsFalseResult(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            bool result = false;
            exitCode = 0;
            return result;
        }
        private static global::Google.Protobuf.Reflection.MessageDescriptor GetStaticDescriptor(ref int nextBlock, ref int exitCode, ref int reserved)
        {
            // Takes the sixth message type (index 5) from the file descriptor of
            // ControllerCommonReflection, so the index has to stay in step with the order of that
            // descriptor's message types.
            global::Google.Protobuf.Reflection.MessageDescriptor descriptor = global::ElleLio.GRPC.ControllerCommonReflection.Descriptor.MessageTypes[5];
            exitCode = 0;
            return descriptor;
        }
        private static void FinishParseAtEnd(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            exitCode = 0;
        }
        private static int StartHash(ref int nextBlock, ref int exitCode, ref int reserved, ref int @hash, ref ulong entityIdValue, ref global::ElleLio.GRPC.AbortedReason reasonValue, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // The hash starts at 1 and not 0, so a message whose fields are all zero still has a
            // nonzero starting point before the unknown fields are mixed in.
            int initial = 1;
            @hash = initial;
            // Block 21 mixes in a nonzero EntityId; block 22 skips it, so a zero id adds nothing
            // to the hash.
            int next = (@this.EntityId != 0UL ? 0 : 1) * 1 + 21;
            nextBlock = next;
            return default;
        }
        private static int MixEntityIdHash(ref int nextBlock, ref int exitCode, ref int reserved, ref int @hash, ref ulong entityIdValue, ref global::ElleLio.GRPC.AbortedReason reasonValue, global::ElleLio.GRPC.AbortedDetails @this)
        {
            int previous = @hash;
            ulong entityId = @this.EntityId;
            entityIdValue = entityId;
            // ulong.GetHashCode folds the upper and lower 32 bits together, so ids that differ
            // only in their upper half still change the hash.
            int mixed = previous ^ entityIdValue.GetHashCode();
            @hash = mixed;
            // Block 23 mixes in a nonzero Reason; block 24 skips it.
            int next = (@this.Reason != 0 ? 0 : 1) * 1 + 23;
            nextBlock = next;
            return default;
        }
        private static int AddReasonSize(ref int nextBlock, ref int exitCode, ref int reserved, ref int @size, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // The 1 counts the single tag byte 16, and ComputeEnumSize counts the varint for the
            // value. Example: a reason of 1 adds 1 + 1 = 2 bytes.
            int total = @size + (1 + global::Google.Protobuf.CodedOutputStream.ComputeEnumSize((int)@this.Reason));
            @size = total;
            // Block 41 adds the unknown fields' size when they exist; block 42 skips that.
            int next = (@this._unknownFields != null ? 0 : 1) * 1 + 41;
            nextBlock = next;
            return default;
        }
        private static void ReadFromStream(ref int nextBlock, ref int exitCode, ref int reserved, global::Google.Protobuf.CodedInputStream input, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Fills this existing instance from the stream through ReadRawMessage, so values
            // already set stay in place unless the input overwrites them.
            input.ReadRawMessage(@this);
            exitCode = 0;
        }
        private static global::ElleLio.GRPC.AbortedDetails CloneFrom(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other)
        {
            // The copy constructor builds the clone from the other message's fields.
            global::ElleLio.GRPC.AbortedDetails clone = new AbortedDetails(other);
            exitCode = 0;
            return clone;
        }
        private static void CheckWriteEntityId(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.WriteContext output)
        {
            // A zero EntityId goes to block 31 and writes nothing; a nonzero one goes to block 30,
            // which writes tag 8 and then the value.
            int next = (@this.EntityId != 0UL ? 0 : 1) * 1 + 30;
            nextBlock = next;
        }
        private static void MergeUnknownField(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // Keeps the field that was not recognised, along with its data, so it is written back
            // out later. The result is stored back because MergeFieldFrom returns the updated set.
            @this._unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(@this._unknownFields, ref input);
            // Block 59 continues the parse loop by reading the next tag.
            nextBlock = 59;
        }
        private static void CheckMergeReason(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Block 48 copies a nonzero Reason; block 49 keeps the current one.
            int next = (other.Reason != 0 ? 0 : 1) * 1 + 48;
            nextBlock = next;
        }
        private static void SetEntityId(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ulong value)
        {
            @this.entityId_ = value;
            exitCode = 0;
        }
        private static void WriteReason(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.WriteContext output)
        {
            // Raw tag 16 is field 2 with varint wire type, written as a single byte before the
            // enum value.
            output.WriteRawTag(16);
            // The enum is written as a plain int varint, so values outside the declared members
            // are written without change.
            output.WriteEnum((int)@this.Reason);
            // Block 34 writes the unknown fields after the known ones; block 35 finishes with
            // none.
            int next = (@this._unknownFields != null ? 0 : 1) * 1 + 34;
            nextBlock = next;
        }
        private static void MergeReason(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Copies Reason and then merges the unknown fields, all in one step, and sets exitCode
            // to end the merge.
            @this.Reason = other.Reason;
            @this._unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(@this._unknownFields, other._unknownFields);
            exitCode = 0;
        }
        private static void CheckMergeSource(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Note the reversed scale: a non-null source goes to block 45 and starts the field
            // copies, while a null source goes to block 44, so merging from null adds nothing.
            int next = (other != null ? 1 : 0) * 1 + 44;
            nextBlock = next;
        }
        private static void CheckWriteReason(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.WriteContext output)
        {
            // Block 32 writes a nonzero Reason; block 33 skips it.
            int next = (@this.Reason != 0 ? 0 : 1) * 1 + 32;
            nextBlock = next;
        }
        private static bool EqualsFalseResult2(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            bool result = false;
            exitCode = 0;
            return result;
        }
        private static bool EqualsFalseResult3(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            bool result = false;
            exitCode = 0;
            return result;
        }
        private static void WriteUnknownFields(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.WriteContext output)
        {
            // Unknown fields go after fields 1 and 2, so data the message did not recognise keeps
            // its place at the end of the output.
            @this._unknownFields.WriteTo(ref output);
            exitCode = 0;
        }
        private static void CheckEndGroupTag(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // Wire type 4 in the low three bits marks an end-group tag. That tag gives ((1 - 1) *
            // -1) + 53 = 53, and any other tag gives ((0 - 1) * -1) + 53 = 54, which goes on to
            // the field checks.
            int next = (((@tag & 7u) == 4u ? 1 : 0) - 1) * -1 * 1 + 53;
            nextBlock = next;
        }
        private static int AddEntityIdSize(ref int nextBlock, ref int exitCode, ref int reserved, ref int @size, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // One tag byte plus the varint length of the id. Example: EntityId 300 needs a 2-byte
            // varint, so 3 is added.
            int total = @size + (1 + global::Google.Protobuf.CodedOutputStream.ComputeUInt64Size(@this.EntityId));
            @size = total;
            // Block 39 sizes a nonzero Reason; block 40 skips it.
            int next = (@this.Reason != 0 ? 0 : 1) * 1 + 39;
            nextBlock = next;
            return default;
        }
        private static bool CompareEntityId(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Differing ids lead to block 16 and a false result; matching ids go to block 17 to
            // compare Reason next.
            int next = (@this.EntityId != other.EntityId ? 0 : 1) * 1 + 16;
            nextBlock = next;
            return default;
        }
        private static bool CheckEqualsNull(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // A null other leads to block 12 and a false result; a non-null one goes to block 13.
            int next = (other != null ? 1 : 0) * 1 + 12;
            nextBlock = next;
            return default;
        }
        private static bool EqualsObject(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, object other)
        {
            // The as cast turns any object that is not an AbortedDetails into null, and the typed
            // Equals then handles it.
            bool result = @this.Equals(other as AbortedDetails);
            exitCode = 0;
            return result;
        }
        private static ulong GetEntityId(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this)
        {
            ulong value = @this.entityId_;
            exitCode = 0;
            return value;
        }
        private static global::ElleLio.GRPC.AbortedReason GetReason(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this)
        {
            global::ElleLio.GRPC.AbortedReason value = @this.reason_;
            exitCode = 0;
            return value;
        }
        private static void CheckWriteUnknownFields(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.WriteContext output)
        {
            // Block 34 writes the unknown fields when they exist; block 35 ends the write.
            int next = (@this._unknownFields != null ? 0 : 1) * 1 + 34;
            nextBlock = next;
        }
        private static int CheckHashReason(ref int nextBlock, ref int exitCode, ref int reserved, ref int @hash, ref ulong entityIdValue, ref global::ElleLio.GRPC.AbortedReason reasonValue, global::ElleLio.GRPC.AbortedDetails @this)
        {
            int next = (@this.Reason != 0 ? 0 : 1) * 1 + 23;
            nextBlock = next;
            return default;
        }
        private static int CheckSizeUnknownFields(ref int nextBlock, ref int exitCode, ref int reserved, ref int @size, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Block 41 adds the unknown fields' size when they exist; block 42 returns the total
            // so far.
            int next = (@this._unknownFields != null ? 0 : 1) * 1 + 41;
            nextBlock = next;
            return default;
        }
        private static void SetReason(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, global::ElleLio.GRPC.AbortedReason value)
        {
            @this.reason_ = value;
            exitCode = 0;
        }
        private static void CheckEntityIdTag(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // A tag of 8 (field 1, varint) leads to block 57, which reads the entity id; any other
            // tag goes to block 55.
            int next = (@tag == 8u ? 1 : 0) * 2 + 55;
            nextBlock = next;
        }
        private static int CheckSizeReason(ref int nextBlock, ref int exitCode, ref int reserved, ref int @size, global::ElleLio.GRPC.AbortedDetails @this)
        {
            int next = (@this.Reason != 0 ? 0 : 1) * 1 + 39;
            nextBlock = next;
            return default;
        }
        private static bool CheckEqualsSameInstance(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Comparing a message with itself leads to block 14 and true without any field checks;
            // any other instance goes to block 15.
            int next = ((object.ReferenceEquals(other, @this) ? 1 : 0) - 1) * -1 * 1 + 14;
            nextBlock = next;
            return default;
        }
        private static int FinishHash(ref int nextBlock, ref int exitCode, ref int reserved, ref int @hash, ref ulong entityIdValue, ref global::ElleLio.GRPC.AbortedReason reasonValue, global::ElleLio.GRPC.AbortedDetails @this)
        {
            int result = @hash;
            exitCode = 0;
            return result;
        }
        private static void InitializeParser(ref int nextBlock, ref int exitCode, ref int reserved)
        {
            // The factory lambda gives the parser a fresh, empty message for each parse.
            _parser = new global::Google.Protobuf.MessageParser<AbortedDetails>(() => new AbortedDetails());
            exitCode = 0;
        }
        private static int FinishSize(ref int nextBlock, ref int exitCode, ref int reserved, ref int @size, global::ElleLio.GRPC.AbortedDetails @this)
        {
            int result = @size;
            exitCode = 0;
            return result;
        }
        private static int StartSize(ref int nextBlock, ref int exitCode, ref int reserved, ref int @size, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // The size starts at 0, so a message with both fields zero and no unknown fields has
            // an encoded size of 0.
            int initial = 0;
            @size = initial;
            // Block 37 sizes a nonzero EntityId; block 38 skips it.
            int next = (@this.EntityId != 0UL ? 0 : 1) * 1 + 37;
            nextBlock = next;
            return default;
        }
        private static bool EqualsUnknownFields(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // object.Equals treats two null sets as equal and a null set against a non-null one as
            // unequal, so having unknown fields can alone make two messages unequal.
            bool result = object.Equals(@this._unknownFields, other._unknownFields);
            exitCode = 0;
            return result;
        }
        private static void ReadReason(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // Casting the int read from the input to the enum keeps numbers that match no declared
            // member, so they survive a later write.
            @this.Reason = (global::ElleLio.GRPC.AbortedReason)input.ReadEnum();
            // Reads the next tag straight away and applies the same end-of-input test as
            // ReadNextTag: 60 ends the parse, 52 dispatches the new tag.
            uint readTag = input.ReadTag();
            uint current = readTag;
            @tag = current;
            int next = (readTag == 0u ? 0 : 1) * -8 + 60;
            nextBlock = next;
        }
        private static void WriteEntityId(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.WriteContext output)
        {
            output.WriteRawTag(8);
            output.WriteUInt64(@this.EntityId);
            // Block 32 writes a nonzero Reason after the id; block 33 skips it, so fields always
            // go out in field-number order.
            int next = (@this.Reason != 0 ? 0 : 1) * 1 + 32;
            nextBlock = next;
        }
        private static void ContinueParse(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // Jumps back to block 59 to read the next tag.
            nextBlock = 59;
        }
        private static string FormatDiagnosticString(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Produces the JSON diagnostic text that the class's DebuggerDisplay shows through
            // ToString.
            string text = JsonFormatter.ToDiagnosticString(@this);
            exitCode = 0;
            return text;
        }
        private static int CheckHashUnknownFields(ref int nextBlock, ref int exitCode, ref int reserved, ref int @hash, ref ulong entityIdValue, ref global::ElleLio.GRPC.AbortedReason reasonValue, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Block 25 mixes in the unknown fields' hash when they exist; block 26 returns the
            // hash unchanged.
            int next = (@this._unknownFields != null ? 0 : 1) * 1 + 25;
            nextBlock = next;
            return default;
        }
        private static void ReadEntityId(ref int nextBlock, ref int exitCode, ref int reserved, ref uint @tag, global::ElleLio.GRPC.AbortedDetails @this, ref global::Google.Protobuf.ParseContext input)
        {
            // Reads the varint value of field 1 and then goes back to block 59 to read the next
            // tag.
            @this.EntityId = input.ReadUInt64();
            nextBlock = 59;
        }
        private static bool CompareReason(ref int nextBlock, ref int exitCode, ref int reserved, global::ElleLio.GRPC.AbortedDetails other, global::ElleLio.GRPC.AbortedDetails @this)
        {
            // Matching reasons lead to block 19 to go on with the unknown-field check; differing
            // ones go to block 18 and a false result.
            int next = (@this.Reason == other.Reason ? 1 : 0) * 1 + 18;
            nextBlock = next;
            return default;
        }
    }
    partial class AbortedDetails
    {
        [global::System.Serializable]
        private sealed partial class LambdaCache
        {
            /// <summary>
            /// A single shared instance, created by InitializeInstance.
            /// </summary>
            public static global::ElleLio.GRPC.AbortedDetails.LambdaCache Instance;
            private static nint[] jumpTable;
            private static global::ElleLio.GRPC.AbortedDetails CreateMessage(ref int nextBlock, ref int exitCode, ref int reserved)
            {
                // Builds a new empty message with each call, which serves as the creation step for
                // the parser factory.
                global::ElleLio.GRPC.AbortedDetails message = new global::ElleLio.GRPC.AbortedDetails();
                exitCode = 0;
                return message;
            }
            private static void InitializeInstance(ref int nextBlock, ref int exitCode, ref int reserved)
            {
                // Stores the shared instance and sets exitCode to 1, where most steps use 0.
                Instance = new AbortedDetails.LambdaCache();
                exitCode = 1;
            }
        }
    }
}
