/*
 * Defines two protocol buffer message classes: a request that carries a 64-bit entity id and a
 * repeated list of channel mappings, and a response with no declared fields that keeps only
 * unknown fields. Each operation (parse, write, size, merge, equality, hash, clone, text form,
 * descriptor and parser access) is split into small static step methods. Every step takes shared
 * state, status and reserved integers by reference. A step that hands off writes the next step's
 * index into state, often computed as branch times a stride plus a base. A step that finishes sets
 * status and returns the result. Partial results travel through ref parameters such as hash, size,
 * tag and entityId, and InitializeStaticsStep must run before any step that uses the parser or the
 * mappings codec.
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
  public sealed partial class SetDynamicMappingRequest : pb::IMessage<SetDynamicMappingRequest>
      , pb::IMessage
      , global::System.IEquatable<SetDynamicMappingRequest>
      , pb::IDeepCloneable<SetDynamicMappingRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser built by InitializeStaticsStep and handed out by GetParserStep; it stays null
    /// until that step has run.
    /// </summary>
    private static pb::MessageParser<SetDynamicMappingRequest> _parser;

    /// <summary>
    /// Holds wire fields this message does not define, and stays null until one is merged in.
    /// Write, size and hash steps branch on null before touching it, while equality uses
    /// object.Equals, which treats two nulls as equal.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entity_id" field.</summary>
    public const int EntityIdFieldNumber = 1;
    /// <summary>
    /// Backing value for EntityId, 0 by default. The write, size, hash and merge steps each branch
    /// on whether it is non-zero.
    /// </summary>
    private ulong entityId_;

    /// <summary>Field number for the "mappings" field.</summary>
    public const int MappingsFieldNumber = 2;
    /// <summary>
    /// Codec for field 2. Its tag 18 is (2 &lt;&lt; 3) | 2, meaning field number 2 with the
    /// length-delimited wire type, and each entry is read with ChannelMapping.Parser. It stays null
    /// until InitializeStaticsStep runs.
    /// </summary>
    private static pb::FieldCodec<global::ElleLio.GRPC.ChannelMapping> _repeated_mappings_codec;
    /// <summary>
    /// Created once per instance and never reassigned, so merges append to this list in place and
    /// GetMappingsStep hands out this same object.
    /// </summary>
    private readonly pbc::RepeatedField<global::ElleLio.GRPC.ChannelMapping> mappings_ =
        new pbc::RepeatedField<global::ElleLio.GRPC.ChannelMapping>();

    private static nint[] dispatchTable;

    /// <summary>
    /// Delegates parsing from a CodedInputStream to ReadRawMessage and finishes at once; field
    /// decoding happens in the tag-driven steps.
    /// </summary>
    private static void ReadFromCodedInputStep(ref int state, ref int status, ref int reserved, pb::CodedInputStream input, SetDynamicMappingRequest message) {
        input.ReadRawMessage(message);
        status = 0;
    }

    /// <summary>
    /// Merge step that leaves target's EntityId as it is. It appends all of other's mappings after
    /// target's own, without removing duplicates, and folds other's unknown fields into target's
    /// set.
    /// </summary>
    private static void MergeMappingsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest target) {
        target.mappings_.Add(other.mappings_);
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
        status = 0;
    }

    /// <summary>
    /// Builds on the hash seeded by HashCodeStartStep by XOR-ing in EntityId's hash and then the
    /// mappings list's hash, and copies the id into the caller's entityId slot. It goes to state 22
    /// when unknown fields exist and 23 when they are null. The returned 0 is not the hash; only a
    /// step that sets status yields it.
    /// </summary>
    private static int HashEntityIdAndMappingsStep(ref int state, ref int status, ref int reserved, ref int hash, ref ulong entityId, SetDynamicMappingRequest message) {
        int current = hash;
        ulong value = message.EntityId;
        entityId = value;
        int combined = current ^ entityId.GetHashCode();
        hash = combined;
        combined = hash ^ message.mappings_.GetHashCode();
        hash = combined;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 22;
        state = next;
        int result = default;
        return result;
    }

    /// <summary>
    /// A null other goes to state 11 and a non-null one to 12; the returned default is not the
    /// answer to Equals.
    /// </summary>
    private static bool EqualsNullCheckStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        int branch;
        if (other == null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 11;
        state = next;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Handles tag 8, which is field 1 with the varint wire type. It reads the 64-bit varint
    /// straight into EntityId, so a repeated occurrence overwrites the earlier value, and then
    /// moves to state 50, the same state that MergeUnknownFieldStep and SkipGroupStep go to.
    /// </summary>
    private static void ReadEntityIdStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        message.EntityId = input.ReadUInt64();
        state = 50;
    }

    private static void MergeFromEndStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest target) {
        status = 0;
    }

    /// <summary>
    /// Overwrites target's EntityId with other's; for example, target 5 merged with other 9 ends
    /// with 9. It then appends other's mappings and merges the unknown field sets, as
    /// MergeMappingsStep does.
    /// </summary>
    private static void MergeFromAllFieldsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest target) {
        target.EntityId = other.EntityId;
        target.mappings_.Add(other.mappings_);
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
        status = 0;
    }

    /// <summary>
    /// Tag 18 gives 1 * 2 + 47 = state 49; any other tag gives 0 * 2 + 47 = 47.
    /// </summary>
    private static void CheckMappingsTagStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        int next = (tag == 18u ? 1 : 0) * 2 + 47;
        state = next;
    }

    /// <summary>
    /// Returns the stored id, which is 0 when nothing was set or parsed.
    /// </summary>
    private static ulong GetEntityIdStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message) {
        ulong value = message.entityId_;
        status = 0;
        return value;
    }

    /// <summary>
    /// Keeps a field this message does not define by adding it with its tag to the unknown field
    /// set, creating the set when it is null, so it can be written back out later. It then joins
    /// state 50.
    /// </summary>
    private static void MergeUnknownFieldStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
        state = 50;
    }

    /// <summary>
    /// Builds the copy through the copy constructor; how deep the copy of the mappings goes is
    /// decided there.
    /// </summary>
    private static SetDynamicMappingRequest CloneStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message) {
        SetDynamicMappingRequest copy = new SetDynamicMappingRequest(message);
        status = 0;
        return copy;
    }

    /// <summary>
    /// Every hash starts at 1 rather than 0. A non-zero EntityId then goes to state 20 and a zero
    /// one to 21.
    /// </summary>
    private static int HashCodeStartStep(ref int state, ref int status, ref int reserved, ref int hash, ref ulong entityId, SetDynamicMappingRequest message) {
        int initial = 1;
        hash = initial;
        int branch;
        if (message.EntityId != 0UL) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 20;
        state = next;
        int result = default;
        return result;
    }

    /// <summary>
    /// Writes fields in ascending number order: tag byte 8, EntityId as a varint, then each mapping
    /// through the field-2 codec. For EntityId 300 the id bytes are 08 AC 02. It goes to state 29
    /// when unknown fields exist and 30 otherwise.
    /// </summary>
    private static void WriteEntityIdAndMappingsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message, ref pb::WriteContext output) {
        output.WriteRawTag(8);
        output.WriteUInt64(message.EntityId);
        message.mappings_.WriteTo(ref output, _repeated_mappings_codec);
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 29;
        state = next;
    }

    /// <summary>
    /// Same tail as WriteEntityIdAndMappingsStep but without the id; an empty mappings list writes
    /// no bytes.
    /// </summary>
    private static void WriteMappingsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message, ref pb::WriteContext output) {
        message.mappings_.WriteTo(ref output, _repeated_mappings_codec);
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 29;
        state = next;
    }

    /// <summary>
    /// Text form is the JSON diagnostic string, which the class's DebuggerDisplay attribute also
    /// shows through ToString.
    /// </summary>
    private static string ToStringStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message) {
        string text = pb::JsonFormatter.ToDiagnosticString(message);
        status = 0;
        return text;
    }

    /// <summary>
    /// Wire type 4 marks an end-group tag. Such a tag gives ((1 - 1) * -1) + 44 = state 44, and any
    /// other tag gives ((0 - 1) * -1) + 44 = 45.
    /// </summary>
    private static void CheckEndGroupTagStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        int next = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 44;
        state = next;
    }

    /// <summary>
    /// Finishes equality with false.
    /// </summary>
    private static bool EqualsFalseFirstStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        bool result = false;
        status = 0;
        return result;
    }

    /// <summary>
    /// XORs the unknown field set's hash into the running value and finishes with it. It
    /// dereferences the set, so it must not run while the set is null.
    /// </summary>
    private static int HashUnknownFieldsStep(ref int state, ref int status, ref int reserved, ref int hash, ref ulong entityId, SetDynamicMappingRequest message) {
        int combined = hash ^ message._unknownFields.GetHashCode();
        hash = combined;
        int result = hash;
        status = 0;
        return result;
    }

    /// <summary>
    /// Appends the mapping entries for tag 18 through the codec, then reads the next tag itself.
    /// Tag 0 means the input has ended and gives 0 * -8 + 51 = state 51; any other tag gives 1 * -8
    /// + 51 = 43.
    /// </summary>
    private static void ReadMappingsStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        message.mappings_.AddEntriesFrom(ref input, _repeated_mappings_codec);
        uint nextTag = input.ReadTag();
        uint current = nextTag;
        tag = current;
        int branch;
        if (nextTag == 0u) branch = 0; else {
            branch = 1;
        }
        int next = branch * -8 + 51;
        state = next;
    }

    /// <summary>
    /// Object overload: the as cast turns any non-request argument into null, which the typed
    /// Equals then rejects, so comparing with a string gives false.
    /// </summary>
    private static bool EqualsObjectStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message, object other) {
        bool result = message.Equals(other as SetDynamicMappingRequest);
        status = 0;
        return result;
    }

    /// <summary>
    /// Like HashEntityIdAndMappingsStep, but it leaves out EntityId and does not touch the caller's
    /// entityId slot.
    /// </summary>
    private static int HashMappingsStep(ref int state, ref int status, ref int reserved, ref int hash, ref ulong entityId, SetDynamicMappingRequest message) {
        int combined = hash ^ message.mappings_.GetHashCode();
        hash = combined;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 22;
        state = next;
        int result = default;
        return result;
    }

    private static void ParseEndStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        status = 0;
    }

    /// <summary>
    /// Adds 1 byte for tag 8 plus the varint length of EntityId, then the mappings' encoded size.
    /// For example, EntityId 300 adds 1 + 2 = 3 bytes. It goes to state 34 when unknown fields
    /// exist and 35 otherwise.
    /// </summary>
    private static int SizeEntityIdAndMappingsStep(ref int state, ref int status, ref int reserved, ref int size, SetDynamicMappingRequest message) {
        int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.EntityId));
        size = total;
        total = size + message.mappings_.CalculateSize(_repeated_mappings_codec);
        size = total;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 34;
        state = next;
        int result = default;
        return result;
    }

    /// <summary>
    /// Counts only the mappings. It must stay in step with WriteMappingsStep so that the computed
    /// size matches the bytes written.
    /// </summary>
    private static int SizeMappingsStep(ref int state, ref int status, ref int reserved, ref int size, SetDynamicMappingRequest message) {
        int total = size + message.mappings_.CalculateSize(_repeated_mappings_codec);
        size = total;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 34;
        state = next;
        int result = default;
        return result;
    }

    private static bool EqualsFalseSecondStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        bool result = false;
        status = 0;
        return result;
    }

    /// <summary>
    /// Adds the unknown set's own encoded size and finishes with the total. Like the other
    /// unknown-field steps, it needs a non-null set.
    /// </summary>
    private static int SizeUnknownFieldsStep(ref int state, ref int status, ref int reserved, ref int size, SetDynamicMappingRequest message) {
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = size;
        status = 0;
        return result;
    }

    private static pbr::MessageDescriptor GetDescriptorStep(ref int state, ref int status, ref int reserved) {
        pbr::MessageDescriptor descriptor = Descriptor;
        status = 0;
        return descriptor;
    }

    private static void ParseSkipStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        status = 0;
    }

    /// <summary>
    /// Stores any value, including 0; a zero id is then skipped when writing.
    /// </summary>
    private static void SetEntityIdStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message, ulong value) {
        message.entityId_ = value;
        status = 0;
    }

    /// <summary>
    /// Finishes sizing with the total built up in size.
    /// </summary>
    private static int CalculateSizeResultStep(ref int state, ref int status, ref int reserved, ref int size, SetDynamicMappingRequest message) {
        int result = size;
        status = 0;
        return result;
    }

    /// <summary>
    /// A non-zero id goes to state 27 and a zero id to 28.
    /// </summary>
    private static void WriteCheckEntityIdStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message, ref pb::WriteContext output) {
        int branch;
        if (message.EntityId != 0UL) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 27;
        state = next;
    }

    /// <summary>
    /// RepeatedField equality compares the count and then each ChannelMapping in order, so the same
    /// mappings in another order compare unequal. Equal lists go to 1 * 1 + 17 = state 18 and
    /// unequal lists to 17.
    /// </summary>
    private static bool EqualsMappingsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        int next = (message.mappings_.Equals(other.mappings_) ? 1 : 0) * 1 + 17;
        state = next;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Writes the retained unknown fields back out so they survive a parse-and-write round trip. It
    /// dereferences the set, so the set must be non-null here.
    /// </summary>
    private static void WriteUnknownFieldsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message, ref pb::WriteContext output) {
        message._unknownFields.WriteTo(ref output);
        status = 0;
    }

    /// <summary>
    /// Tag 8 gives 1 * 2 + 46 = state 48; any other tag gives 46.
    /// </summary>
    private static void CheckEntityIdTagStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        int next = (tag == 8u ? 1 : 0) * 2 + 46;
        state = next;
    }

    /// <summary>
    /// A null source goes to state 37 and a non-null one to 38.
    /// </summary>
    private static void MergeFromNullCheckStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest target) {
        int branch;
        if (other == null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 37;
        state = next;
    }

    /// <summary>
    /// A non-zero EntityId in other goes to state 39 and a zero one to 40.
    /// </summary>
    private static void MergeFromCheckEntityIdStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest target) {
        int branch;
        if (other.EntityId != 0UL) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 39;
        state = next;
    }

    [global::System.Serializable]
    private sealed partial class MessageFactory {
        /// <summary>
        /// Single shared factory, assigned by CreateInstanceStep.
        /// </summary>
        public static SetDynamicMappingRequest.MessageFactory Instance;
        private static nint[] dispatchTable;

        /// <summary>
        /// Returns a new empty request on each call.
        /// </summary>
        private static SetDynamicMappingRequest CreateMessageStep(ref int state, ref int status, ref int reserved) {
            SetDynamicMappingRequest message = new SetDynamicMappingRequest();
            status = 0;
            return message;
        }

        /// <summary>
        /// Sets the shared instance and finishes with status 2 instead of the 0 that most steps
        /// use.
        /// </summary>
        private static void CreateInstanceStep(ref int state, ref int status, ref int reserved) {
            Instance = new SetDynamicMappingRequest.MessageFactory();
            status = 2;
        }
    }

    /// <summary>
    /// Must run before any parse, write or size step, because those steps use _parser and
    /// _repeated_mappings_codec, which are null until this step assigns them. The parser creates
    /// empty messages through the lambda.
    /// </summary>
    private static void InitializeStaticsStep(ref int state, ref int status, ref int reserved) {
        _parser = new pb::MessageParser<SetDynamicMappingRequest>(() => new SetDynamicMappingRequest());
        _repeated_mappings_codec = pb::FieldCodec.ForMessage<global::ElleLio.GRPC.ChannelMapping>(18, global::ElleLio.GRPC.ChannelMapping.Parser);
        status = 0;
    }

    /// <summary>
    /// The same instance gives ((1 - 1) * -1) + 13 = state 13, and different instances give ((0 -
    /// 1) * -1) + 13 = 14.
    /// </summary>
    private static bool EqualsReferenceCheckStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        int next = ((ReferenceEquals(other, message) ? 1 : 0) + -1) * -1 * 1 + 13;
        state = next;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Returns the shared parser, which is null before InitializeStaticsStep, and finishes with
    /// status 2.
    /// </summary>
    private static pb::MessageParser<SetDynamicMappingRequest> GetParserStep(ref int state, ref int status, ref int reserved) {
        pb::MessageParser<SetDynamicMappingRequest> parser = _parser;
        status = 2;
        return parser;
    }

    /// <summary>
    /// object.Equals treats two null sets as equal and a null set against a non-null one as
    /// unequal, so an unknown field present on only one side makes the messages differ.
    /// </summary>
    private static bool EqualsUnknownFieldsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        bool result = object.Equals(message._unknownFields, other._unknownFields);
        status = 0;
        return result;
    }

    /// <summary>
    /// Reads the next tag into the caller's tag slot. Tag 0 gives state 51 and any other tag gives
    /// 43, the same arithmetic ReadMappingsStep uses.
    /// </summary>
    private static void ReadTagStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        uint nextTag = input.ReadTag();
        uint current = nextTag;
        tag = current;
        int branch;
        if (nextTag == 0u) branch = 0; else {
            branch = 1;
        }
        int next = branch * -8 + 51;
        state = next;
    }

    private static bool EqualsTrueStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        bool result = true;
        status = 0;
        return result;
    }

    /// <summary>
    /// Size starts at 0. A non-zero EntityId goes to state 32 and a zero one to 33.
    /// </summary>
    private static int CalculateSizeStartStep(ref int state, ref int status, ref int reserved, ref int size, SetDynamicMappingRequest message) {
        int initial = 0;
        size = initial;
        int branch;
        if (message.EntityId != 0UL) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 32;
        state = next;
        int result = default;
        return result;
    }

    /// <summary>
    /// Takes entry 6 of the file descriptor's message list, which follows declaration order in the
    /// schema, so reordering messages there changes the right index.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptorFromFileStep(ref int state, ref int status, ref int reserved) {
        pbr::MessageDescriptor descriptor = DynamicMappingsReflection.Descriptor.MessageTypes[6];
        status = 0;
        return descriptor;
    }

    private static void WriteEndStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message, ref pb::WriteContext output) {
        status = 0;
    }

    /// <summary>
    /// Moves to state 50 without reading input or changing the message.
    /// </summary>
    private static void SkipGroupStep(ref int state, ref int status, ref int reserved, ref uint tag, SetDynamicMappingRequest message, ref pb::ParseContext input) {
        state = 50;
    }

    /// <summary>
    /// Finishes with the hash accumulated by the earlier steps.
    /// </summary>
    private static int HashCodeResultStep(ref int state, ref int status, ref int reserved, ref int hash, ref ulong entityId, SetDynamicMappingRequest message) {
        int result = hash;
        status = 0;
        return result;
    }

    private static bool EqualsFalseThirdStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        bool result = false;
        status = 0;
        return result;
    }

    /// <summary>
    /// Equal ids go to 1 * 1 + 15 = state 16 and different ids to 15.
    /// </summary>
    private static bool EqualsEntityIdStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest other, SetDynamicMappingRequest message) {
        int next = (message.EntityId == other.EntityId ? 1 : 0) * 1 + 15;
        state = next;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Delegates writing to a CodedOutputStream to WriteRawMessage and finishes.
    /// </summary>
    private static void WriteToCodedOutputStep(ref int state, ref int status, ref int reserved, pb::CodedOutputStream output, SetDynamicMappingRequest message) {
        output.WriteRawMessage(message);
        status = 0;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so adding to it changes the message.
    /// </summary>
    private static pbc::RepeatedField<global::ElleLio.GRPC.ChannelMapping> GetMappingsStep(ref int state, ref int status, ref int reserved, SetDynamicMappingRequest message) {
        pbc::RepeatedField<global::ElleLio.GRPC.ChannelMapping> mappings = message.mappings_;
        status = 0;
        return mappings;
    }
  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class RemoveDynamicMappingResponse : pb::IMessage<RemoveDynamicMappingResponse>
      , pb::IMessage
      , global::System.IEquatable<RemoveDynamicMappingResponse>
      , pb::IDeepCloneable<RemoveDynamicMappingResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser, null until InitializeStaticsStep runs.
    /// </summary>
    private static pb::MessageParser<RemoveDynamicMappingResponse> _parser;

    /// <summary>
    /// The only state this response carries, so size, hash, write, merge and equality outcomes
    /// depend on this set alone.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    private static nint[] dispatchTable;

    private static int SizeUnknownFieldsStep(ref int state, ref int status, ref int reserved, ref int size, RemoveDynamicMappingResponse message) {
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = size;
        status = 0;
        return result;
    }

    /// <summary>
    /// Returns the shared parser and finishes with status 1, where the request's version uses 2.
    /// </summary>
    private static pb::MessageParser<RemoveDynamicMappingResponse> GetParserStep(ref int state, ref int status, ref int reserved) {
        pb::MessageParser<RemoveDynamicMappingResponse> parser = _parser;
        status = 1;
        return parser;
    }

    /// <summary>
    /// A non-null set goes to state 18 and a null one to 19.
    /// </summary>
    private static void WriteCheckUnknownFieldsStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse message, ref pb::WriteContext output) {
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 18;
        state = next;
    }

    private static void ParseSkipStep(ref int state, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingResponse message, ref pb::ParseContext input) {
        status = 0;
    }

    /// <summary>
    /// Tag 0 marks the end of input and gives 0 * -4 + 32 = state 32; any other tag gives 1 * -4 +
    /// 32 = 28.
    /// </summary>
    private static void ReadTagStep(ref int state, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingResponse message, ref pb::ParseContext input) {
        uint nextTag = input.ReadTag();
        tag = nextTag;
        int branch;
        if (nextTag == 0u) branch = 0; else {
            branch = 1;
        }
        int next = branch * -4 + 32;
        state = next;
    }

    private static bool EqualsTrueStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse message) {
        bool result = true;
        status = 0;
        return result;
    }

    /// <summary>
    /// A null source goes to state 24 and a non-null one to 25.
    /// </summary>
    private static void MergeFromNullCheckStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse target) {
        int branch;
        if (other == null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 24;
        state = next;
    }

    /// <summary>
    /// Folds other's unknown fields into target's, creating the set when target has none; there are
    /// no declared fields to merge.
    /// </summary>
    private static void MergeUnknownFieldsStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse target) {
        target._unknownFields = Google.Protobuf.UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
        status = 0;
    }

    private static void MergeFromEndStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse target) {
        status = 0;
    }

    private static int HashCodeResultStep(ref int state, ref int status, ref int reserved, ref int hash, RemoveDynamicMappingResponse message) {
        int result = hash;
        status = 0;
        return result;
    }

    private static pbr::MessageDescriptor GetDescriptorStep(ref int state, ref int status, ref int reserved) {
        pbr::MessageDescriptor descriptor = Descriptor;
        status = 0;
        return descriptor;
    }

    /// <summary>
    /// Moves to state 31 without consuming input.
    /// </summary>
    private static void SkipFieldStep(ref int state, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingResponse message, ref pb::ParseContext input) {
        state = 31;
    }

    /// <summary>
    /// The response declares no fields, so the field just seen is stored in the unknown set before
    /// the next tag is read. It then branches to 32 or 28 as ReadTagStep does.
    /// </summary>
    private static void MergeUnknownFieldAndReadTagStep(ref int state, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingResponse message, ref pb::ParseContext input) {
        message._unknownFields = Google.Protobuf.UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
        uint nextTag = input.ReadTag();
        uint current = nextTag;
        tag = current;
        int branch;
        if (nextTag == 0u) branch = 0; else {
            branch = 1;
        }
        int next = branch * -4 + 32;
        state = next;
    }

    /// <summary>
    /// The same instance gives state 10 and different instances give 11.
    /// </summary>
    private static bool EqualsReferenceCheckStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse message) {
        int next = ((ReferenceEquals(other, message) ? 1 : 0) + -1) * -1 * 1 + 10;
        state = next;
        bool result = default;
        return result;
    }

    private static string ToStringStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse message) {
        string text = pb::JsonFormatter.ToDiagnosticString(message);
        status = 0;
        return text;
    }

    private static RemoveDynamicMappingResponse CloneStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse message) {
        RemoveDynamicMappingResponse copy = new RemoveDynamicMappingResponse(message);
        status = 0;
        return copy;
    }

    private static void WriteToCodedOutputStep(ref int state, ref int status, ref int reserved, pb::CodedOutputStream output, RemoveDynamicMappingResponse message) {
        output.WriteRawMessage(message);
        status = 0;
    }

    /// <summary>
    /// A null other goes to state 8 and a non-null one to 9.
    /// </summary>
    private static bool EqualsNullCheckStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse message) {
        int branch;
        if (other == null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 8;
        state = next;
        bool result = default;
        return result;
    }

    private static int CalculateSizeResultStep(ref int state, ref int status, ref int reserved, ref int size, RemoveDynamicMappingResponse message) {
        int result = size;
        status = 0;
        return result;
    }

    /// <summary>
    /// The hash starts at 1. A non-null unknown set then goes to state 13 and a null one to 14.
    /// </summary>
    private static int HashCodeStartStep(ref int state, ref int status, ref int reserved, ref int hash, RemoveDynamicMappingResponse message) {
        int initial = 1;
        hash = initial;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 13;
        state = next;
        int result = default;
        return result;
    }

    private static void ParseEndStep(ref int state, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingResponse message, ref pb::ParseContext input) {
        status = 0;
    }

    private static int HashUnknownFieldsStep(ref int state, ref int status, ref int reserved, ref int hash, RemoveDynamicMappingResponse message) {
        int combined = hash ^ message._unknownFields.GetHashCode();
        hash = combined;
        int result = hash;
        status = 0;
        return result;
    }

    /// <summary>
    /// As in the request, any non-response argument becomes null and so compares unequal.
    /// </summary>
    private static bool EqualsObjectStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse message, object other) {
        bool result = message.Equals(other as RemoveDynamicMappingResponse);
        status = 0;
        return result;
    }

    private static bool EqualsFalseStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse message) {
        bool result = false;
        status = 0;
        return result;
    }

    /// <summary>
    /// Only the parser needs building, because there is no field codec.
    /// </summary>
    private static void InitializeStaticsStep(ref int state, ref int status, ref int reserved) {
        _parser = new Google.Protobuf.MessageParser<RemoveDynamicMappingResponse>(() => new RemoveDynamicMappingResponse());
        status = 0;
    }

    private static void WriteEndStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse message, ref pb::WriteContext output) {
        status = 0;
    }

    /// <summary>
    /// Equality comes down to the unknown sets, so two responses with no unknown fields are equal,
    /// since object.Equals(null, null) is true.
    /// </summary>
    private static bool EqualsUnknownFieldsStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse other, RemoveDynamicMappingResponse message) {
        bool result = object.Equals(message._unknownFields, other._unknownFields);
        status = 0;
        return result;
    }

    private static void WriteUnknownFieldsStep(ref int state, ref int status, ref int reserved, RemoveDynamicMappingResponse message, ref pb::WriteContext output) {
        message._unknownFields.WriteTo(ref output);
        status = 0;
    }

    /// <summary>
    /// Takes entry 7 of the file descriptor's message list, which depends on message order in the
    /// schema.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptorFromFileStep(ref int state, ref int status, ref int reserved) {
        pbr::MessageDescriptor descriptor = DynamicMappingsReflection.Descriptor.MessageTypes[7];
        status = 0;
        return descriptor;
    }

    private static void ReadFromCodedInputStep(ref int state, ref int status, ref int reserved, Google.Protobuf.CodedInputStream input, RemoveDynamicMappingResponse message) {
        input.ReadRawMessage(message);
        status = 0;
    }

    /// <summary>
    /// Size starts at 0. A non-null unknown set goes to state 21 and a null one to 22.
    /// </summary>
    private static int CalculateSizeStartStep(ref int state, ref int status, ref int reserved, ref int size, RemoveDynamicMappingResponse message) {
        int initial = 0;
        size = initial;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 21;
        state = next;
        int result = default;
        return result;
    }

    /// <summary>
    /// An end-group tag (wire type 4) gives state 29 and any other tag gives 30.
    /// </summary>
    private static void CheckEndGroupTagStep(ref int state, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingResponse message, ref pb::ParseContext input) {
        int next = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 29;
        state = next;
    }

    [global::System.Serializable]
    private sealed partial class MessageFactory {
        /// <summary>
        /// Single shared factory, assigned by CreateInstanceStep.
        /// </summary>
        public static RemoveDynamicMappingResponse.MessageFactory Instance;
        private static nint[] dispatchTable;

        private static RemoveDynamicMappingResponse CreateMessageStep(ref int state, ref int status, ref int reserved) {
            RemoveDynamicMappingResponse message = new RemoveDynamicMappingResponse();
            status = 0;
            return message;
        }

        /// <summary>
        /// Sets the shared instance and finishes with status 2.
        /// </summary>
        private static void CreateInstanceStep(ref int state, ref int status, ref int reserved) {
            Instance = new RemoveDynamicMappingResponse.MessageFactory();
            status = 2;
        }
    }
  }
  #endregion

}
#endregion Designer generated code
