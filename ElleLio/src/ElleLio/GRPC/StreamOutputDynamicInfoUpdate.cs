/*
 * Holds a protobuf message with three varint fields, each zero by default: an unsigned 64-bit
 * entity id (field 1) and two unsigned 32-bit values, a stream index (field 2) and an accumulated
 * latency (field 3). It also keeps a set of unrecognised fields. Equality, hashing, sizing,
 * writing, merging and parsing are each split into small static steps with a shared signature.
 * Each step either stores a state number in nextState to pick what runs next, or sets exitState to
 * end the run. Running data such as the hash, size or last-read tag passes between steps of one
 * operation through ref parameters. Hashing, sizing, writing and merging choose a different next
 * state depending on whether each field is zero, so zero values are neither written, counted,
 * hashed nor copied.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC { [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class StreamOutputDynamicInfoUpdate: pb::IMessage<StreamOutputDynamicInfoUpdate>
      , pb::IBufferMessage
       {
    /// <summary>
    /// Filled by InitializeParser; until that runs, GetParser hands back null. The parser builds
    /// each instance through the parameterless constructor.
    /// </summary>
    private static pb::MessageParser<StreamOutputDynamicInfoUpdate> _parser;
    /// <summary>
    /// Null until a field with an unrecognised tag is parsed or merged in, which is why the hash,
    /// size, write and merge steps test it for null before touching it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// The wire tags used below are these numbers shifted left three bits with wire type 0
    /// (varint): field 1 gives 8, field 2 gives 16 and field 3 gives 24.
    /// </summary>
    public const int EntityIdFieldNumber = 1;
    private ulong entityId_;

    public const int StreamIndexFieldNumber = 2;
    private uint streamIndex_;

    public const int MsrpAccumulatedLatencyFieldNumber = 3;
    private uint msrpAccumulatedLatency_;
    private static nint[] stateTable;

    /// <summary>
    /// Terminal equality step that ends the run with false; the other ReturnNotEqual steps are
    /// identical and differ only in the state number that reaches them.
    /// </summary>
    private static bool ReturnNotEqualFirst(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    private static bool ReturnNotEqualSecond(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// Reads the latency varint and then reads the next tag itself, so it leaves tag and nextState
    /// just as ParseReadTag does, saving a separate pass through a tag-reading step.
    /// </summary>
    private static void ParseMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        message.MsrpAccumulatedLatency = input.ReadUInt32();
        uint readTag = input.ReadTag();
        uint current = readTag;
        tag = current;
        int branch;
        if (readTag == 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        // Worked values: a tag of 0 gives branch 0 and state 74; any other tag gives branch 1 and
        // state 64.
        int state = branch * -10 + 74;
        nextState = state;
    }

    /// <summary>
    /// Terminal equality step that ends the run with true; it is the only equality step that can
    /// produce a true result.
    /// </summary>
    private static bool ReturnEqual(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        bool result = true;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// A null source gives state 54 and a non-null one gives 55, so the field-reading merge steps
    /// are only reached with a real object.
    /// </summary>
    private static void MergeCheckOtherNull(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (other == null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 54;
        nextState = state;
    }

    /// <summary>
    /// Copies the latency without testing it, so it must follow a step that found the source
    /// latency non-zero. It then folds the source's unknown fields into this message's set and ends
    /// the merge.
    /// </summary>
    private static void MergeMsrpAccumulatedLatencyAndUnknownFields(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        message.MsrpAccumulatedLatency = other.MsrpAccumulatedLatency;
        message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
        exitState = 0;
    }

    /// <summary>
    /// XORs the id's hash into the running hash; the entityId parameter only receives a scratch
    /// copy. It picks 27 when the stream index is non-zero and 28 otherwise, the same numbers
    /// HashSkipEntityId gives, so both paths rejoin at the stream index test.
    /// </summary>
    private static int HashEntityId(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int previous = hash;
        ulong id = message.EntityId;
        entityId = id;
        int combined = previous ^ entityId.GetHashCode();
        hash = combined;
        int branch;
        if (message.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 27;
        nextState = state;
        // Every non-terminal step returns a default value; the outcome travels only through
        // nextState.
        int result = default;
        return result;
    }


    /// <summary>
    /// Reads the backing field directly with no check or conversion; the other two getters follow
    /// the same pattern.
    /// </summary>
    private static ulong GetEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message)
    {
        ulong value = message.entityId_;
        exitState = 0;
        return value;
    }

    private static int HashStreamIndex(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int previous = hash;
        uint index = message.StreamIndex;
        value = index;
        int combined = previous ^ value.GetHashCode();
        hash = combined;
        int branch;
        if (message.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 29;
        nextState = state;
        int result = default;
        return result;
    }

    /// <summary>
    /// Stores any value, zero included, with no check; a zero latency is later left out of size,
    /// hash and output.
    /// </summary>
    private static void SetMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, uint value)
    {
        message.msrpAccumulatedLatency_ = value;
        exitState = 0;
    }

    /// <summary>
    /// Hands the whole message to CodedOutputStream.WriteRawMessage instead of writing fields here.
    /// </summary>
    private static void WriteToCodedOutputStream(ref int nextState, ref int exitState, ref int reserved, pb::CodedOutputStream output, StreamOutputDynamicInfoUpdate message)
    {
        output.WriteRawMessage(message);
        exitState = 0;
    }

    /// <summary>
    /// Adds nothing to the hash when the entity id is zero, then makes the same stream index test
    /// as HashEntityId.
    /// </summary>
    private static int HashSkipEntityId(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (message.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 27;
        nextState = state;
        int result = default;
        return result;
    }

    private static int HashSkipStreamIndex(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (message.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 29;
        nextState = state;
        int result = default;
        return result;
    }

    /// <summary>
    /// The index must match this message's position in the file descriptor's type list; a different
    /// index would give reflection another message's layout.
    /// </summary>
    private static pbr::MessageDescriptor GetReflectionDescriptor(ref int nextState, ref int exitState, ref int reserved)
    {
        pbr::MessageDescriptor descriptor = global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[11];
        exitState = 0;
        return descriptor;
    }

    /// <summary>
    /// Copies the source stream index, then goes to 60 when the source latency is non-zero and to
    /// 61 otherwise.
    /// </summary>
    private static void MergeStreamIndex(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        message.StreamIndex = other.StreamIndex;
        int branch;
        if (other.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 60;
        nextState = state;
    }

    private static bool EqualsCompareEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        // Equal ids give 1*1+18 = 19 and different ids give 18; the stream index and latency
        // comparisons below use the same pattern with bases 20 and 22.
        int state = (message.EntityId == other.EntityId ? 1 : 0) * 1 + 18;
        nextState = state;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Returns the hash unchanged, for the path where there are no unknown fields to fold in.
    /// </summary>
    private static int HashReturn(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int result = hash;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// Writes nothing for a zero entity id and makes the same stream index test as WriteEntityId,
    /// so both paths lead to 38 or 39.
    /// </summary>
    private static void WriteSkipEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        int branch;
        if (message.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 38;
        nextState = state;
    }

    /// <summary>
    /// Ends parsing with no further work; ParseFinish below does the same.
    /// </summary>
    private static void ParseEnd(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        exitState = 0;
    }

    private static void ParseCheckEndGroup(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        // The low three bits of a tag are its wire type, and 4 marks an end-group. For tag 12
        // (field 1, wire type 4), 12 & 7 = 4, so (1 - 1) * -1 + 65 = 65; for tag 8, 8 & 7 = 0, so
        // (0 - 1) * -1 + 65 = 66.
        int state = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 65;
        nextState = state;
    }

    private static void ParseContinue(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        // Moves to 73 without reading input, the same state that follows reading the id, the
        // stream index or an unknown field.
        nextState = 73;
    }

    /// <summary>
    /// Unlike the other getters, which set exitState to 0, this one sets it to 1.
    /// </summary>
    private static pb::MessageParser<StreamOutputDynamicInfoUpdate> GetParser(ref int nextState, ref int exitState, ref int reserved)
    {
        pb::MessageParser<StreamOutputDynamicInfoUpdate> parser = _parser;
        exitState = 1;
        return parser;
    }

    /// <summary>
    /// Adds nothing to the hash for a zero latency, then makes the same unknown-field test as
    /// HashMsrpAccumulatedLatency, giving 31 or 32.
    /// </summary>
    private static int HashSkipMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 31;
        nextState = state;
        int result = default;
        return result;
    }

    /// <summary>
    /// Writes tag byte 8 and then the id as a varint; an id of 1 comes out as the two bytes 08 01.
    /// </summary>
    private static void WriteEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        output.WriteRawTag((byte)8);
        output.WriteUInt64(message.EntityId);
        int branch;
        if (message.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        // A non-zero stream index gives 38 and a zero one gives 39.
        int state = branch * 1 + 38;
        nextState = state;
    }


    /// <summary>
    /// Writes nothing for a zero latency; goes to 42 when unknown fields exist and to 43 when the
    /// set is null.
    /// </summary>
    private static void WriteSkipMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 42;
        nextState = state;
    }

    /// <summary>
    /// ReadTag returns 0 at the end of the input, which sends parsing to 74; any real tag sends it
    /// to 64.
    /// </summary>
    private static void ParseReadTag(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        uint readTag = input.ReadTag();
        uint current = readTag;
        tag = current;
        int branch;
        if (readTag == 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * -10 + 74;
        nextState = state;
    }

    /// <summary>
    /// Hands the stream to CodedInputStream.ReadRawMessage, which fills this message in place
    /// rather than creating a new one.
    /// </summary>
    private static void MergeFromCodedInputStream(ref int nextState, ref int exitState, ref int reserved, pb::CodedInputStream input, StreamOutputDynamicInfoUpdate message)
    {
        input.ReadRawMessage(message);
        exitState = 0;
    }

    /// <summary>
    /// Builds the copy through the copy constructor and returns the new instance.
    /// </summary>
    private static StreamOutputDynamicInfoUpdate CloneMessage(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message)
    {
        StreamOutputDynamicInfoUpdate copy = new StreamOutputDynamicInfoUpdate(message);
        exitState = 0;
        return copy;
    }

    private static bool ReturnNotEqualThird(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    private static void ParseCheckEntityIdTag(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        // Tags are compared as whole values, so field 1 with a different wire type, such as tag 9
        // or 10, does not match. A match gives 1*3+67 = 70 and a mismatch gives 67; the stream
        // index and latency tests use bases 68 and 69 the same way.
        int state = (tag == 8u ? 1 : 0) * 3 + 67;
        nextState = state;
    }

    /// <summary>
    /// Copies the source id, then goes to 58 when the source stream index is non-zero and to 59
    /// otherwise.
    /// </summary>
    private static void MergeEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        message.EntityId = other.EntityId;
        int branch;
        if (other.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 58;
        nextState = state;
    }

    /// <summary>
    /// Folds the latency's hash into the running hash, then goes to 31 when unknown fields exist
    /// and to 32 when the set is null.
    /// </summary>
    private static int HashMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int previous = hash;
        uint latency = message.MsrpAccumulatedLatency;
        value = latency;
        int combined = previous ^ value.GetHashCode();
        hash = combined;
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 31;
        nextState = state;
        int result = default;
        return result;
    }

    private static bool ReturnNotEqualFourth(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        bool result = false;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// A non-zero source id gives 56 and a zero one gives 57, so a zero in the source never
    /// overwrites a value already in this message.
    /// </summary>
    private static void MergeCheckEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (other.EntityId != 0ul)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 56;
        nextState = state;
    }

    private static uint GetStreamIndex(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message)
    {
        uint value = message.streamIndex_;
        exitState = 0;
        return value;
    }

    private static bool EqualsCheckReference(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        // The same reference gives (1 - 1) * -1 + 16 = 16; different references give (0 - 1) * -1
        // + 16 = 17.
        int state = ((other == message ? 1 : 0) + -1) * -1 * 1 + 16;
        nextState = state;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Reads the id as a 64-bit varint, overwriting any earlier value, so when the tag repeats the
    /// last one read wins.
    /// </summary>
    private static void ParseEntityId(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        message.EntityId = input.ReadUInt64();
        nextState = 73;
    }

    /// <summary>
    /// Hands the field whose tag was just read to the unknown set and keeps the set it returns, so
    /// the field can be written back out later.
    /// </summary>
    private static void ParseUnknownField(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
        nextState = 73;
    }

    /// <summary>
    /// A null argument gives state 14 and a non-null one gives 15.
    /// </summary>
    private static bool EqualsCheckOtherNull(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (other == null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 14;
        nextState = state;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Ends the merge with no further work, for the path where the source has no unknown fields.
    /// </summary>
    private static void MergeEnd(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        exitState = 0;
    }

    private static void SetStreamIndex(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, uint value)
    {
        message.streamIndex_ = value;
        exitState = 0;
    }

    private static bool EqualsCompareMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        int state = (message.MsrpAccumulatedLatency == other.MsrpAccumulatedLatency ? 1 : 0) * 1 + 22;
        nextState = state;
        bool result = default;
        return result;
    }

    private static void ParseFinish(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        exitState = 0;
    }

    /// <summary>
    /// The as cast turns an object of any other type into null, so such an argument is compared the
    /// same way as a null argument.
    /// </summary>
    private static bool EqualsObject(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, object other)
    {
        bool result = message.Equals(other as StreamOutputDynamicInfoUpdate);
        exitState = 0;
        return result;
    }

    private static void ParseCheckStreamIndexTag(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        // Tag 16 is field 2 with wire type 0; a match gives 1*3+68 = 71 and a mismatch gives 68.
        int state = (tag == 16u ? 1 : 0) * 3 + 68;
        nextState = state;
    }

    private static int SizeAddUnknownFields(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        // Dereferences the unknown set, so it must only follow a step that found the set non-null.
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = size;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// Starts the size at 0 and goes to 45 for a non-zero id and to 46 otherwise. For example, id
    /// 300 (two varint bytes) adds 3, a zero stream index adds nothing and latency 1 adds 2, giving
    /// 5 with no unknown fields.
    /// </summary>
    private static int SizeStart(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        int initial = 0;
        size = initial;
        int branch;
        if (message.EntityId != 0ul)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 45;
        nextState = state;
        int result = default;
        return result;
    }

    /// <summary>
    /// Writes nothing for a zero stream index; goes to 40 when the latency is non-zero and to 41
    /// otherwise.
    /// </summary>
    private static void WriteSkipStreamIndex(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        int branch;
        if (message.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 40;
        nextState = state;
    }

    private static string FormatDiagnosticString(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message)
    {
        // Produces the JSON text used as this message's string form, per the type's
        // DebuggerDisplay attribute.
        string text = pb::JsonFormatter.ToDiagnosticString(message);
        exitState = 0;
        return text;
    }

    private static pbr::MessageDescriptor GetDescriptor(ref int nextState, ref int exitState, ref int reserved)
    {
        pbr::MessageDescriptor descriptor = Descriptor;
        exitState = 0;
        return descriptor;
    }

    /// <summary>
    /// Returns the size as accumulated, for the path with no unknown fields to add.
    /// </summary>
    private static int SizeReturn(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        int result = size;
        exitState = 0;
        return result;
    }

    /// <summary>
    /// Adds nothing for a zero id and makes the same stream index test as SizeAddEntityId, giving
    /// 47 or 48.
    /// </summary>
    private static int SizeSkipEntityId(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (message.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 47;
        nextState = state;
        int result = default;
        return result;
    }

    private static bool EqualsCompareUnknownFields(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        // object.Equals treats two null sets as equal and a null set against a non-null one as
        // unequal before it compares contents.
        bool result = object.Equals(message._unknownFields, other._unknownFields);
        exitState = 0;
        return result;
    }

    private static void InitializeParser(ref int nextState, ref int exitState, ref int reserved)
    {
        // The factory makes a fresh empty message, with all fields zero and a null unknown set,
        // for every parse.
        _parser = new pb::MessageParser<StreamOutputDynamicInfoUpdate>(() => new StreamOutputDynamicInfoUpdate());
        exitState = 0;
    }

    /// <summary>
    /// Adds nothing for a zero latency and makes the same unknown-field test as
    /// SizeAddMsrpAccumulatedLatency, giving 51 or 52.
    /// </summary>
    private static int SizeSkipStreamIndex(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (message.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 49;
        nextState = state;
        int result = default;
        return result;
    }

    /// <summary>
    /// Folds the source's unknown fields in without touching the latency, then ends the merge.
    /// </summary>
    private static void MergeUnknownFields(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
        exitState = 0;
    }

    /// <summary>
    /// Leaves this message's id as it is and makes the same stream index test as MergeEntityId,
    /// giving 58 or 59.
    /// </summary>
    private static void MergeSkipEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (other.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 58;
        nextState = state;
    }

    private static void ParseCheckMsrpAccumulatedLatencyTag(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        // Tag 24 is field 3 with wire type 0; a match gives 1*3+69 = 72 and a mismatch gives 69.
        int state = (tag == 24u ? 1 : 0) * 3 + 69;
        nextState = state;
    }

    private static int SizeAddStreamIndex(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        // The 1 is the single tag byte, which is enough for field numbers up to 15. A stream index
        // of 127 adds 2 bytes, while 128 needs a two-byte varint and adds 3.
        int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.StreamIndex));
        size = total;
        int branch;
        if (message.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 49;
        nextState = state;
        int result = default;
        return result;
    }

    private static void WriteStreamIndex(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        // Tag byte 16 marks field 2 as a varint; the value follows as an unsigned varint.
        output.WriteRawTag((byte)16);
        output.WriteUInt32(message.StreamIndex);
        int branch;
        if (message.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 40;
        nextState = state;
    }

    private static void WriteUnknownFields(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        // Writes the stored unknown fields after the known ones and needs a non-null set, so it
        // must follow a step that found one.
        message._unknownFields.WriteTo(ref output);
        exitState = 0;
    }

    private static uint GetMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message)
    {
        uint value = message.msrpAccumulatedLatency_;
        exitState = 0;
        return value;
    }

    private static void WriteEnd(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        exitState = 0;
    }


    /// <summary>
    /// Writes tag byte 24 and then the latency varint; a latency of 5 comes out as 18 05.
    /// </summary>
    private static void WriteMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        output.WriteRawTag((byte)24);
        output.WriteUInt32(message.MsrpAccumulatedLatency);
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 42;
        nextState = state;
    }

    /// <summary>
    /// Seeds the hash with 1, so a message whose fields are all zero and which has no unknown
    /// fields hashes to 1. A non-zero id gives 25 and a zero one gives 26.
    /// </summary>
    private static int HashStart(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        int initial = 1;
        hash = initial;
        int branch;
        if (message.EntityId != 0ul)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 25;
        nextState = state;
        int result = default;
        return result;
    }

    private static void SetEntityId(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ulong value)
    {
        message.entityId_ = value;
        exitState = 0;
    }

    private static int SizeAddMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.MsrpAccumulatedLatency));
        size = total;
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 51;
        nextState = state;
        int result = default;
        return result;
    }

    private static int SizeSkipMsrpAccumulatedLatency(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 51;
        nextState = state;
        int result = default;
        return result;
    }

    /// <summary>
    /// A non-zero id gives 36 and a zero one gives 37, so an id of 0 is left out of the output.
    /// </summary>
    private static void WriteStart(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate message, ref pb::WriteContext output)
    {
        int branch;
        if (message.EntityId != 0ul)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 36;
        nextState = state;
    }

    private static int HashAddUnknownFields(ref int nextState, ref int exitState, ref int reserved, ref int hash, ref ulong entityId, ref uint value, StreamOutputDynamicInfoUpdate message)
    {
        // Dereferences the unknown set, so like the size and write counterparts it needs a
        // non-null set. It XORs the set's hash in and returns the final value.
        int combined = hash ^ message._unknownFields.GetHashCode();
        hash = combined;
        int result = hash;
        exitState = 0;
        return result;
    }

    private static bool EqualsCompareStreamIndex(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        int state = (message.StreamIndex == other.StreamIndex ? 1 : 0) * 1 + 20;
        nextState = state;
        bool result = default;
        return result;
    }

    /// <summary>
    /// Leaves this message's stream index as it is and makes the same latency test as
    /// MergeStreamIndex, giving 60 or 61.
    /// </summary>
    private static void MergeSkipStreamIndex(ref int nextState, ref int exitState, ref int reserved, StreamOutputDynamicInfoUpdate other, StreamOutputDynamicInfoUpdate message)
    {
        int branch;
        if (other.MsrpAccumulatedLatency != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 60;
        nextState = state;
    }

    private static void ParseStreamIndex(ref int nextState, ref int exitState, ref int reserved, ref uint tag, StreamOutputDynamicInfoUpdate message, ref pb::ParseContext input)
    {
        // Reads the stream index as a 32-bit varint and moves to 73, the same state that follows
        // the other field reads.
        message.StreamIndex = input.ReadUInt32();
        nextState = 73;
    }

    private static int SizeAddEntityId(ref int nextState, ref int exitState, ref int reserved, ref int size, StreamOutputDynamicInfoUpdate message)
    {
        // One tag byte plus the varint length of the id: values below 128 take 1 byte, so id 5
        // adds 2, and the largest ulong takes 10 bytes, adding 11.
        int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.EntityId));
        size = total;
        int branch;
        if (message.StreamIndex != 0u)
            branch = 0;
        else
        {
            branch = 1;
        }


        int state = branch * 1 + 47;
        nextState = state;
        int result = default;
        return result;
    }
  }
}
