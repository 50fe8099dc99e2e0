/*
 * Holds a protobuf message with a uint Index (field 1), a string DefaultName (field 2), a uint
 * AvbDescriptorIndex (field 3), a uint StreamPortIndex (field 4) and any unknown fields, and
 * implements its parse, write, size, hash, equality, merge and accessor logic as chains of small
 * static steps. Every step takes the same leading ref parameters nextState, status and reserved,
 * and either stores the number of the step to run next in nextState or sets status to 0 and
 * returns the operation's result. Each chain visits the fields in field-number order. Each field
 * step tests whether the following field holds a non-default value to pick either an add step or a
 * skip step, so zero numbers and empty strings are left out of writes, sizes and hashes. Unknown
 * fields live in one UnknownFieldSet that parsing and merging extend.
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
public sealed partial class AudioCluster : pb::IMessage<AudioCluster>
    , pb::IBufferMessage
{
    /// <summary>
    /// Set by InitializeParser and handed out unchanged by GetParser, so it stays null until
    /// InitializeParser has run.
    /// </summary>
    private static pb::MessageParser<AudioCluster> _parser;
    /// <summary>
    /// Keeps wire fields whose tag matches none of the four known fields; the write, size, hash and
    /// merge steps test it for null before they pick the step that uses it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>Field number for the "index" field.</summary>
    public const int IndexFieldNumber = 1;
    private uint index_;
    /// <summary>Field number for the "default_name" field.</summary>
    public const int DefaultNameFieldNumber = 2;
    /// <summary>
    /// The size, write, hash and merge steps read DefaultName.Length without a null check.
    /// </summary>
    private string defaultName_;
    /// <summary>Field number for the "avb_descriptor_index" field.</summary>
    public const int AvbDescriptorIndexFieldNumber = 3;
    private uint avbDescriptorIndex_;
    /// <summary>Field number for the "stream_port_index" field.</summary>
    public const int StreamPortIndexFieldNumber = 4;
    private uint streamPortIndex_;
    private static nint[] stateTable;
    /// <summary>
    /// Size step taken when Index is 0: it adds nothing and only picks the next state, 55 when
    /// DefaultName is non-empty and 56 when it is empty, the same choice SizeAddIndex makes after
    /// adding its bytes.
    /// </summary>
    private static int SizeSkipIndex(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int flag;
        if (message.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 55;
        nextState = state;
        return default;
    }
    /// <summary>
    /// XORs the AvbDescriptorIndex hash into the running hash; uint.GetHashCode gives the value's
    /// bits as an int, so a hash of 4 and a value of 3 give 7. Then state 35 is chosen when
    /// StreamPortIndex is non-zero and 36 when it is zero.
    /// </summary>
    private static int HashAddAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int previous = hash;
        uint value = message.AvbDescriptorIndex;
        fieldValue = value;
        int combined = previous ^ fieldValue.GetHashCode();
        hash = combined;
        int flag;
        if (message.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 35;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Copies through the copy constructor and ends at once with status 0, so cloning is a single
    /// step.
    /// </summary>
    private static AudioCluster CloneMessage(ref int nextState, ref int status, ref int reserved, AudioCluster source)
    {
        AudioCluster clone = new AudioCluster(source);
        status = 0;
        return clone;
    }
    /// <summary>
    /// Equal Index values lead to state 21 and different ones to 20; the bool it returns is only
    /// default, and the answer comes from a terminal step.
    /// </summary>
    private static bool EqualsCompareIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        int state = (other.Index == message.Index ? 1 : 0) * 1 + 20;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Tag 18 is (2 &lt;&lt; 3) | 2, field 2 with the length-delimited wire type, and WriteString
    /// then emits the length prefix and the UTF-8 bytes. The next state is 46 when
    /// AvbDescriptorIndex is non-zero, else 47.
    /// </summary>
    private static void WriteDefaultName(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        output.WriteRawTag(18);
        output.WriteString(message.DefaultName);
        int flag;
        if (message.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 46;
        nextState = state;
    }
    /// <summary>
    /// Adds one byte for tag 18 plus ComputeStringSize, which counts the length prefix and the
    /// UTF-8 bytes; "abc" adds 1 + 1 + 3 = 5. The next state is 57 or 58 depending on
    /// AvbDescriptorIndex.
    /// </summary>
    private static int SizeAddDefaultName(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int total = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.DefaultName));
        size = total;
        int flag;
        if (message.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 57;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Terminal equality step that ends with false; which mismatch leads here depends on the state
    /// numbers the compare steps choose.
    /// </summary>
    private static bool EqualsReturnFalse1(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        bool result = false;
        status = 0;
        return result;
    }
    /// <summary>
    /// Terminal equality step that ends with true.
    /// </summary>
    private static bool EqualsReturnTrue(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        bool result = true;
        status = 0;
        return result;
    }
    private static bool EqualsReturnFalse2(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        bool result = false;
        status = 0;
        return result;
    }
    /// <summary>
    /// Must run before GetParser is useful; the factory gives every parse its own new, empty
    /// message rather than a shared one.
    /// </summary>
    private static void InitializeParser(ref int nextState, ref int status, ref int reserved)
    {
        _parser = new pb::MessageParser<AudioCluster>(()=> new AudioCluster());
        status = 0;
    }
    /// <summary>
    /// Size step for an empty DefaultName: nothing is added, and the choice between 57 and 58
    /// matches SizeAddDefaultName.
    /// </summary>
    private static int SizeSkipDefaultName(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int flag;
        if (message.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 57;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Takes the message type at index 2 of ControllerCommonReflection's file descriptor, so this
    /// index has to match where AudioCluster sits among that file's messages.
    /// </summary>
    private static pbr::MessageDescriptor GetMessageDescriptor(ref int nextState, ref int status, ref int reserved)
    {
        pbr::MessageDescriptor descriptor = global::ElleLio.GRPC.ControllerCommonReflection.Descriptor.MessageTypes[2];
        status = 0;
        return descriptor;
    }
    /// <summary>
    /// Terminal merge step that folds the source's unknown fields into the target's set and stores
    /// the combined set back on the target.
    /// </summary>
    private static void MergeUnknownFields(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
        status = 0;
    }
    /// <summary>
    /// Writes the retained unknown fields after the known ones, which keeps fields this type does
    /// not understand when a message is passed on.
    /// </summary>
    private static void WriteUnknownFields(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        message._unknownFields.WriteTo(ref output);
        status = 0;
    }
    /// <summary>
    /// Copies Index from source to target, then picks 68 for a non-empty source DefaultName or 69
    /// for an empty one.
    /// </summary>
    private static void MergeIndex(ref int nextState, ref int status, ref int reserved, AudioCluster source, AudioCluster target)
    {
        target.Index = source.Index;
        int flag;
        if (source.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 68;
        nextState = state;
    }
    /// <summary>
    /// Hands the stream to ReadRawMessage, which fills this existing message rather than creating a
    /// new one.
    /// </summary>
    private static void ReadFromStream(ref int nextState, ref int status, ref int reserved, pb::CodedInputStream input, AudioCluster message)
    {
        input.ReadRawMessage(message);
        status = 0;
    }
    /// <summary>
    /// Hands the whole message to WriteRawMessage on the given stream.
    /// </summary>
    private static void WriteToStream(ref int nextState, ref int status, ref int reserved, pb::CodedOutputStream output, AudioCluster message)
    {
        output.WriteRawMessage(message);
        status = 0;
    }
    /// <summary>
    /// Wire type 4 in the low three bits marks an end-group tag. ((match - 1) * -1) turns a match
    /// into 0 and a miss into 1, so tag 12 (field 1, wire type 4) goes to 77 and tag 13 goes to 78.
    /// </summary>
    private static void ParseCheckEndGroup(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        int state = (((tag & 7) == 4 ? 1 : 0) + -1) * -1 * 1 + 77;
        nextState = state;
    }
    /// <summary>
    /// Tag 32 is (4 &lt;&lt; 3) | 0, field 4 as a varint. The next state is 50 when _unknownFields
    /// is set and 51 when it is null.
    /// </summary>
    private static void WriteStreamPortIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        output.WriteRawTag(32);
        output.WriteUInt32(message.StreamPortIndex);
        int flag;
        if (message._unknownFields != null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 50;
        nextState = state;
    }
    private static string GetDefaultName(ref int nextState, ref int status, ref int reserved, AudioCluster message)
    {
        string value = message.defaultName_;
        status = 0;
        return value;
    }
    /// <summary>
    /// Tag 8 is (1 &lt;&lt; 3) | 0, field 1 as a varint; an Index of 300 goes out as the bytes 8,
    /// 172, 2. Then 44 is chosen for a non-empty DefaultName and 45 for an empty one.
    /// </summary>
    private static void WriteIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        output.WriteRawTag(8);
        output.WriteUInt32(message.Index);
        int flag;
        if (message.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 44;
        nextState = state;
    }
    /// <summary>
    /// Overwrites Index with the decoded varint, so when field 1 repeats on the wire the last value
    /// wins; state 89 is the same one the other field steps use after storing a value.
    /// </summary>
    private static void ParseIndex(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        message.Index = input.ReadUInt32();
        nextState = 89;
    }
    /// <summary>
    /// Like ParseIndex, this replaces any earlier AvbDescriptorIndex with the newly read varint and
    /// moves on to 89.
    /// </summary>
    private static void ParseAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        message.AvbDescriptorIndex = input.ReadUInt32();
        nextState = 89;
    }
    /// <summary>
    /// Tag 24 is (3 &lt;&lt; 3) | 0, field 3 as a varint. The next state is 48 for a non-zero
    /// StreamPortIndex, else 49.
    /// </summary>
    private static void WriteAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        output.WriteRawTag(24);
        output.WriteUInt32(message.AvbDescriptorIndex);
        int flag;
        if (message.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 48;
        nextState = state;
    }
    /// <summary>
    /// Entry step of the write chain: it writes nothing and only picks 42 for a non-zero Index or
    /// 43 for Index 0.
    /// </summary>
    private static void WriteStart(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        int flag;
        if (message.Index != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 42;
        nextState = state;
    }
    /// <summary>
    /// Seeds the hash with 1, so a message whose fields are all default and which has no unknown
    /// fields hashes to 1. Then 29 or 30 is chosen by Index.
    /// </summary>
    private static int HashStart(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int initial = 1;
        hash = initial;
        int flag;
        if (message.Index != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 29;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Reference check: for the same object, ((1 - 1) * -1) + 18 gives 18; for any other object,
    /// ((0 - 1) * -1) + 18 gives 19.
    /// </summary>
    private static bool EqualsCheckSame(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        int state = ((message == other ? 1 : 0) + -1) * -1 * 1 + 18;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Write step for an empty DefaultName: no bytes are written, and 46 or 47 is picked as in
    /// WriteDefaultName.
    /// </summary>
    private static void WriteSkipDefaultName(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        int flag;
        if (message.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 46;
        nextState = state;
    }
    /// <summary>
    /// Terminal size step that returns the running total as it stands, with nothing added for
    /// unknown fields.
    /// </summary>
    private static int SizeEnd(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int total = size;
        status = 0;
        return total;
    }
    /// <summary>
    /// Entry step of the merge chain: a null source is sent to state 64 and a real one to 65, where
    /// the field checks begin.
    /// </summary>
    private static void MergeStart(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        int flag;
        if (other == null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 64;
        nextState = state;
    }
    /// <summary>
    /// Adds one tag byte plus the varint length of AvbDescriptorIndex; a value of 127 adds 1 + 1 =
    /// 2 and 128 adds 1 + 2 = 3. Then 59 or 60 is chosen by StreamPortIndex.
    /// </summary>
    private static int SizeAddAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.AvbDescriptorIndex));
        size = total;
        int flag;
        if (message.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 59;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Terminal equality step that ends with false; its parameters come in the order other,
    /// message.
    /// </summary>
    private static bool EqualsReturnFalse3(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster message)
    {
        bool result = false;
        status = 0;
        return result;
    }
    /// <summary>
    /// JsonFormatter.ToDiagnosticString renders the message as JSON text for display.
    /// </summary>
    private static string FormatToString(ref int nextState, ref int status, ref int reserved, AudioCluster message)
    {
        string text = pb::JsonFormatter.ToDiagnosticString(message);
        status = 0;
        return text;
    }
    /// <summary>
    /// Hash step for a zero StreamPortIndex: the hash is left as is, and 37 or 38 is picked by
    /// whether _unknownFields is set.
    /// </summary>
    private static int HashSkipStreamPortIndex(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int flag;
        if (message._unknownFields != null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 37;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Equal StreamPortIndex values lead to state 27 and different ones to 26.
    /// </summary>
    private static bool EqualsCompareStreamPortIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        int state = (other.StreamPortIndex == message.StreamPortIndex ? 1 : 0) * 1 + 26;
        nextState = state;
        return default;
    }
    private static bool EqualsReturnFalse4(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster message)
    {
        bool result = false;
        status = 0;
        return result;
    }
    /// <summary>
    /// Entry step of equality: a null other goes to 16 and a non-null one to 17.
    /// </summary>
    private static bool EqualsCheckNull(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster message)
    {
        int flag;
        if (other == null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 16;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Equal AvbDescriptorIndex values lead to 25 and different ones to 24.
    /// </summary>
    private static bool EqualsCompareAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        int state = (other.AvbDescriptorIndex == message.AvbDescriptorIndex ? 1 : 0) * 1 + 24;
        nextState = state;
        return default;
    }
    /// <summary>
    /// A match on tag 8 adds 5 and goes to 85; any other tag goes to 80 for the next test.
    /// </summary>
    private static void ParseCheckIndexTag(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        int state = (tag == 8 ? 1 : 0) * 5 + 80;
        nextState = state;
    }
    /// <summary>
    /// XORs the StreamPortIndex hash into the running hash, then picks 37 when unknown fields exist
    /// and 38 when _unknownFields is null.
    /// </summary>
    private static int HashAddStreamPortIndex(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int previous = hash;
        uint value = message.StreamPortIndex;
        fieldValue = value;
        int combined = previous ^ fieldValue.GetHashCode();
        hash = combined;
        int flag;
        if (message._unknownFields != null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 37;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Sends the tag straight on to state 84 without testing it.
    /// </summary>
    private static void ParseFallThrough(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        nextState = 84;
    }
    /// <summary>
    /// Last equality step: object.Equals gives true when both sets are null or the same object,
    /// false when only one is null, and otherwise uses UnknownFieldSet.Equals.
    /// </summary>
    private static bool EqualsCompareUnknownFields(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        bool result = object.Equals(other._unknownFields, message._unknownFields);
        status = 0;
        return result;
    }
    private static uint GetStreamPortIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message)
    {
        uint value = message.streamPortIndex_;
        status = 0;
        return value;
    }
    /// <summary>
    /// Tag 24 adds 4 and goes to 87; any other tag goes to 83.
    /// </summary>
    private static void ParseCheckAvbDescriptorIndexTag(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        int state = (tag == 24 ? 1 : 0) * 4 + 83;
        nextState = state;
    }
    /// <summary>
    /// Reads the whole unrecognized field from the input into _unknownFields so that the write and
    /// size steps can emit it again, then moves on to 89.
    /// </summary>
    private static void ParseUnknownField(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
        nextState = 89;
    }
    /// <summary>
    /// Terminal hash step: XORs in the unknown-field set's hash and returns the final value.
    /// </summary>
    private static int HashAddUnknownFields(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int combined = hash ^ message._unknownFields.GetHashCode();
        hash = combined;
        int result = hash;
        status = 0;
        return result;
    }
    /// <summary>
    /// Size step for a zero AvbDescriptorIndex: nothing is added, and 59 or 60 is picked as in
    /// SizeAddAvbDescriptorIndex.
    /// </summary>
    private static int SizeSkipAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int flag;
        if (message.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 59;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Resets the running size to 0 before any field is counted, then picks 53 for a non-zero Index
    /// or 54 for Index 0.
    /// </summary>
    private static int SizeStart(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int initial = 0;
        size = initial;
        int flag;
        if (message.Index != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 53;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Adds one tag byte plus the varint length of StreamPortIndex, then picks 61 when unknown
    /// fields exist or 62 when none do.
    /// </summary>
    private static int SizeAddStreamPortIndex(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.StreamPortIndex));
        size = total;
        int flag;
        if (message._unknownFields != null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 61;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Terminal parse step: it only sets status, since earlier steps have already stored every
    /// field.
    /// </summary>
    private static void ParseEnd(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        status = 0;
    }
    /// <summary>
    /// ReadTag returns 0 at the end of the input. flag * -14 + 90 sends tag 0 to state 90 and any
    /// other tag to 90 - 14 = 76, where the tag tests start.
    /// </summary>
    private static void ParseReadTag(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        uint readTag = input.ReadTag();
        tag = readTag;
        int flag;
        if (readTag == 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * -14 + 90;
        nextState = state;
    }
    /// <summary>
    /// Terminal size step: it adds the byte count of the retained unknown fields and returns the
    /// total.
    /// </summary>
    private static int SizeAddUnknownFields(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = total;
        status = 0;
        return result;
    }
    /// <summary>
    /// Copies StreamPortIndex and also merges the unknown fields in the same step, then ends the
    /// merge chain with status 0.
    /// </summary>
    private static void MergeStreamPortIndex(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        target.StreamPortIndex = other.StreamPortIndex;
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
        status = 0;
    }
    /// <summary>
    /// Unlike the other field steps, it reads the next tag itself after storing the value, and
    /// picks 90 for tag 0 or 76 for any other tag with the same formula as ParseReadTag.
    /// </summary>
    private static void ParseStreamPortIndex(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        message.StreamPortIndex = input.ReadUInt32();
        uint readTag = input.ReadTag();
        tag = readTag;
        int flag;
        if (readTag == 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * -14 + 90;
        nextState = state;
    }
    /// <summary>
    /// Taken when the source's Index is 0: the target keeps its own Index, because a zero value
    /// counts as unset when merging.
    /// </summary>
    private static void MergeSkipIndex(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        int flag;
        if (other.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 68;
        nextState = state;
    }
    /// <summary>
    /// The as cast turns anything that is not an AudioCluster into null, so such an object follows
    /// the null path of the AudioCluster overload of Equals.
    /// </summary>
    private static bool EqualsObject(ref int nextState, ref int status, ref int reserved, AudioCluster message, object other)
    {
        bool result = message.Equals(other as AudioCluster);
        status = 0;
        return result;
    }
    /// <summary>
    /// XORs the Index hash into the running hash; from the seed 1, an Index of 5 gives 1 ^ 5 = 4.
    /// Then 31 or 32 is picked by DefaultName.
    /// </summary>
    private static int HashAddIndex(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int previous = hash;
        uint value = message.Index;
        fieldValue = value;
        int combined = previous ^ fieldValue.GetHashCode();
        hash = combined;
        int flag;
        if (message.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 31;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Picks 66 to copy a non-zero source Index or 67 to leave the target's Index alone.
    /// </summary>
    private static void MergeCheckIndex(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        int flag;
        if (other.Index != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 66;
        nextState = state;
    }
    /// <summary>
    /// Tag 18 adds 5 and goes to 86; any other tag goes to 81.
    /// </summary>
    private static void ParseCheckDefaultNameTag(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        int state = (tag == 18 ? 1 : 0) * 5 + 81;
        nextState = state;
    }
    /// <summary>
    /// Hash step for a zero AvbDescriptorIndex: the hash is unchanged, and 35 or 36 is picked by
    /// StreamPortIndex.
    /// </summary>
    private static int HashSkipAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int flag;
        if (message.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 35;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Hash step for an empty DefaultName: the hash is unchanged, and 33 or 34 is picked by
    /// AvbDescriptorIndex.
    /// </summary>
    private static int HashSkipDefaultName(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int flag;
        if (message.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 33;
        nextState = state;
        return default;
    }
    private static uint GetIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message)
    {
        uint value = message.index_;
        status = 0;
        return value;
    }
    /// <summary>
    /// Adds one tag byte plus the varint length of Index; an Index of 300 needs two varint bytes,
    /// so 3 is added.
    /// </summary>
    private static int SizeAddIndex(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.Index));
        size = total;
        int flag;
        if (message.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 55;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Leaves the target's AvbDescriptorIndex alone when the source's is 0, then picks 72 or 73 by
    /// the source's StreamPortIndex.
    /// </summary>
    private static void MergeSkipAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        int flag;
        if (other.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 72;
        nextState = state;
    }
    /// <summary>
    /// Size step for a zero StreamPortIndex: nothing is added, and 61 or 62 is picked by whether
    /// _unknownFields is set.
    /// </summary>
    private static int SizeSkipStreamPortIndex(ref int nextState, ref int status, ref int reserved, ref int size, AudioCluster message)
    {
        int flag;
        if (message._unknownFields != null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 61;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Write step for a zero AvbDescriptorIndex: no bytes are written, and 48 or 49 is picked by
    /// StreamPortIndex.
    /// </summary>
    private static void WriteSkipAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        int flag;
        if (message.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 48;
        nextState = state;
    }
    /// <summary>
    /// Terminal parse step for an end-group tag: parsing stops here without reading any further
    /// tags.
    /// </summary>
    private static void ParseEndGroup(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        status = 0;
    }
    private static uint GetAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message)
    {
        uint value = message.avbDescriptorIndex_;
        status = 0;
        return value;
    }
    /// <summary>
    /// Returns the static Descriptor member, which is how the accessor exposes the same descriptor
    /// that GetMessageDescriptor looks up.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int nextState, ref int status, ref int reserved)
    {
        pbr::MessageDescriptor descriptor = Descriptor;
        status = 0;
        return descriptor;
    }
    /// <summary>
    /// ReadString decodes a length-prefixed UTF-8 string and replaces any earlier DefaultName.
    /// </summary>
    private static void ParseDefaultName(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        message.DefaultName = input.ReadString();
        nextState = 89;
    }
    /// <summary>
    /// Stores the value in the backing field as given, with no check on its range.
    /// </summary>
    private static void SetAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, uint value)
    {
        message.avbDescriptorIndex_ = value;
        status = 0;
    }
    /// <summary>
    /// Write step for Index 0: nothing is written, and 44 or 45 is picked by DefaultName.
    /// </summary>
    private static void WriteSkipIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        int flag;
        if (message.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 44;
        nextState = state;
    }
    /// <summary>
    /// Copies AvbDescriptorIndex, then picks 72 for a non-zero source StreamPortIndex or 73 for a
    /// zero one.
    /// </summary>
    private static void MergeAvbDescriptorIndex(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        target.AvbDescriptorIndex = other.AvbDescriptorIndex;
        int flag;
        if (other.StreamPortIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 72;
        nextState = state;
    }
    /// <summary>
    /// Write step for a zero StreamPortIndex: nothing is written, and 50 or 51 is picked by whether
    /// _unknownFields is set.
    /// </summary>
    private static void WriteSkipStreamPortIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        int flag;
        if (message._unknownFields != null)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 50;
        nextState = state;
    }
    /// <summary>
    /// XORs the string's hash into the running hash, then picks 33 or 34 by AvbDescriptorIndex.
    /// </summary>
    private static int HashAddDefaultName(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int combined = hash ^ message.DefaultName.GetHashCode();
        hash = combined;
        int flag;
        if (message.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 33;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Terminal merge step that only sets status, leaving the target as it is.
    /// </summary>
    private static void MergeEnd(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        status = 0;
    }
    /// <summary>
    /// Terminal hash step used when there are no unknown fields; it returns the hash built so far.
    /// </summary>
    private static int HashEnd(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int result = hash;
        status = 0;
        return result;
    }
    private static pb::MessageParser<AudioCluster> GetParser(ref int nextState, ref int status, ref int reserved)
    {
        pb::MessageParser<AudioCluster> parser = _parser;
        status = 0;
        return parser;
    }
    /// <summary>
    /// Reached only for a non-empty source name, so a merge never clears the target's DefaultName.
    /// Then 70 or 71 is picked by the source's AvbDescriptorIndex.
    /// </summary>
    private static void MergeDefaultName(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        target.DefaultName = other.DefaultName;
        int flag;
        if (other.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 70;
        nextState = state;
    }
    /// <summary>
    /// String != compares contents character by character; different names go to 22 and equal names
    /// to 23.
    /// </summary>
    private static bool EqualsCompareDefaultName(ref int nextState, ref int status, ref int reserved, AudioCluster message, AudioCluster other)
    {
        int flag;
        if (other.DefaultName != message.DefaultName)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 22;
        nextState = state;
        return default;
    }
    /// <summary>
    /// Moves on to state 89 with the current tag, without reading or storing anything.
    /// </summary>
    private static void ParseContinue(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        nextState = 89;
    }
    private static int HashSkipIndex(ref int nextState, ref int status, ref int reserved, ref int hash, ref uint fieldValue, AudioCluster message)
    {
        int flag;
        if (message.DefaultName.Length != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 31;
        nextState = state;
        return default;
    }
    private static bool EqualsReturnFalse5(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster message)
    {
        bool result = false;
        status = 0;
        return result;
    }
    /// <summary>
    /// Tags above 18, such as 24 and 32, go to 82, and tags of 18 or below go to 79, so the tag
    /// tests split into two groups.
    /// </summary>
    private static void ParseCheckHighTag(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        int state = (tag > 18 ? 1 : 0) * 3 + 79;
        nextState = state;
    }
    /// <summary>
    /// Stores StreamPortIndex in the backing field directly and ends with status 0.
    /// </summary>
    private static void SetStreamPortIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, uint value)
    {
        message.streamPortIndex_ = value;
        status = 0;
    }
    private static void MergeSkipDefaultName(ref int nextState, ref int status, ref int reserved, AudioCluster other, AudioCluster target)
    {
        int flag;
        if (other.AvbDescriptorIndex != 0)
        flag = 0; else {
            flag = 1;
        }
        int state = flag * 1 + 70;
        nextState = state;
    }
    /// <summary>
    /// Stores Index in the backing field directly and ends with status 0.
    /// </summary>
    private static void SetIndex(ref int nextState, ref int status, ref int reserved, AudioCluster message, uint value)
    {
        message.index_ = value;
        status = 0;
    }
    /// <summary>
    /// Tag 32 adds 4 and goes to 88; any other tag goes to 84.
    /// </summary>
    private static void ParseCheckStreamPortIndexTag(ref int nextState, ref int status, ref int reserved, ref uint tag, AudioCluster message, ref pb::ParseContext input)
    {
        int state = (tag == 32 ? 1 : 0) * 4 + 84;
        nextState = state;
    }
    /// <summary>
    /// Terminal write step used when there are no unknown fields; earlier steps have already
    /// written every non-default field.
    /// </summary>
    private static void WriteEnd(ref int nextState, ref int status, ref int reserved, AudioCluster message, ref pb::WriteContext output)
    {
        status = 0;
    }
}
#endregion
}

#endregion Designer generated code
