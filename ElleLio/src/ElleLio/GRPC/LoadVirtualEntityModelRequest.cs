/*
 * Serialises, parses, sizes, hashes, compares and merges a five-field protobuf request message,
 * split into many small static steps. The fields are bytes content, uint configurationIndex,
 * optional string entityName, and optional uints numberOfEntities and startIndex. Every step takes
 * the same three ref ints plus the message. Most steps end by writing a follow-on step number into
 * accessors, picked by a presence or value test as a base plus 0 or 1; the closing steps instead
 * set version and return the final result. Write, size, hash, compare and merge steps visit fields
 * in field-number order and then the unknown fields, while parsing reads a tag, routes it by tag
 * comparisons to a field reader or the unknown-field set, and loops until a zero tag.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC;
#region Messages
/// <summary>Request message for LoadVirtualEntityModel.</summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class LoadVirtualEntityModelRequest : pb::IMessage<LoadVirtualEntityModelRequest>
    , pb::IBufferMessage
{
    /// <summary>
    /// Shared parser for this message type. InitializeStatics assigns it with a factory that calls
    /// the parameterless constructor, and GetParser hands it out.
    /// </summary>
    private static pb::MessageParser<LoadVirtualEntityModelRequest> _parser;
    /// <summary>
    /// Fields read from the wire that match no known tag. It stays null until ReadUnknownField or a
    /// merge adds one, so the size, hash and write checks all test it for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Presence bits for the two optional uint fields. Bit 1 marks numberOfEntities and bit 2 marks
    /// startIndex, so a stored value of 0 still counts as present while its bit is set.
    /// </summary>
    private int _hasBits0;

    /// <summary>Field number for the "content" field.</summary>
    public const int ContentFieldNumber = 1;
    /// <summary>
    /// Content has no presence bit. The write, size, hash and merge checks treat it as present only
    /// when its length is nonzero.
    /// </summary>
    private pb::ByteString content_;

    /// <summary>Field number for the "configurationIndex" field.</summary>
    public const int ConfigurationIndexFieldNumber = 2;
    /// <summary>
    /// Tracked without a presence bit: a value of 0 counts as absent, so it is neither written,
    /// sized, hashed nor merged.
    /// </summary>
    private uint configurationIndex_;

    /// <summary>Field number for the "entityName" field.</summary>
    public const int EntityNameFieldNumber = 3;
    /// <summary>
    /// Empty-string default that GetEntityNameValue returns while entityName is unset.
    /// InitializeStatics later replaces it with another empty string.
    /// </summary>
    private static string EntityNameDefaultValue = new string(value:new char[] { }, startIndex:  0, length: 0);
    /// <summary>
    /// Null means entityName is unset. HasEntityNameValue tests exactly this, so an empty string
    /// that was set still counts as present.
    /// </summary>
    private string entityName_;

    /// <summary>Field number for the "numberOfEntities" field.</summary>
    public const int NumberOfEntitiesFieldNumber = 4;
    /// <summary>
    /// Value GetNumberOfEntitiesDefault returns; InitializeStatics sets it to 0u again.
    /// </summary>
    private static uint NumberOfEntitiesDefaultValue = 0u;
    /// <summary>
    /// Meaningful only while bit 1 of _hasBits0 is set; GetNumberOfEntitiesValue returns it
    /// whatever the bit holds.
    /// </summary>
    private uint numberOfEntities_;

    /// <summary>Field number for the "startIndex" field.</summary>
    public const int StartIndexFieldNumber = 5;
    /// <summary>
    /// Value GetStartIndexDefault returns; InitializeStatics sets it to 0u again.
    /// </summary>
    private static uint StartIndexDefaultValue = 0u;
    /// <summary>
    /// Meaningful only while bit 2 of _hasBits0 is set; GetStartIndexValue returns it whatever the
    /// bit holds.
    /// </summary>
    private uint startIndex_;

    /// <summary>
    /// Serialises the whole message onto a CodedOutputStream by handing it to WriteRawMessage,
    /// which works on messages that implement IBufferMessage.
    /// </summary>
    private static void WriteToCodedStream(ref int accessors, ref int version, ref int category, pb::CodedOutputStream output, LoadVirtualEntityModelRequest message)
    {
        output.WriteRawMessage(message);
        version = 0;
    }

    /// <summary>
    /// Returns false as the outcome of an equality test. NotEqualResultSecond through
    /// NotEqualResultSixth have the same body.
    /// </summary>
    private static bool NotEqualResult(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        var result = false;
        version = 0;
        return result;
    }

    /// <summary>
    /// Setting the backing field to null makes HasEntityName false and sends later reads to the
    /// empty default.
    /// </summary>
    private static void ClearEntityNameValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        message.entityName_ = null;
        version = 0;
    }

    /// <summary>
    /// Writes field 1. Tag 10 is (1 &lt;&lt; 3) | 2, the length-delimited wire type, and WriteBytes
    /// adds the length prefix before the bytes.
    /// </summary>
    private static void WriteContentField(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        output.WriteRawTag(10);
        output.WriteBytes(message.Content);
        int step;
        // A nonzero ConfigurationIndex gives step 0, so accessors becomes 60; zero gives 61. This
        // is the same pair CheckConfigurationIndexForWrite picks, e.g. ConfigurationIndex 7 leads
        // to 60.
        unchecked { step = message.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 60);
    }

    /// <summary>
    /// Fills this message from the stream by calling ReadRawMessage on it.
    /// </summary>
    private static void MergeFromCodedStream(ref int accessors, ref int version, ref int category, pb::CodedInputStream input, LoadVirtualEntityModelRequest message)
    {
        input.ReadRawMessage(message);
        version = 0;
    }

    private static void WriteConfigurationIndexField(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        // Tag 16 is (2 << 3) | 0, the varint wire type, followed by the value as a varint.
        output.WriteRawTag(16);
        output.WriteUInt32(message.ConfigurationIndex);
        int step;
        // Picks 62 when entityName is set and 63 when it is null, matching
        // CheckEntityNameForWrite.
        unchecked { step = message.HasEntityName ? 0 : 1; }
        accessors = unchecked(step * 1 + 62);
    }

    private static void WriteStartIndexField(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        // Tag 40 is (5 << 3) | 0, a varint field.
        output.WriteRawTag(40);
        output.WriteUInt32(message.StartIndex);
        int step;
        // Picks 68 when unknown fields exist and 69 otherwise, the same pair
        // CheckUnknownFieldsForWrite picks.
        unchecked { step = message._unknownFields != null ? 0 : 1; }
        accessors = unchecked(step * 1 + 68);
    }

    private static void DispatchEntityNameTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Tag 26 ((3 << 3) | 2, entityName) gives 1 * 5 + 105 = 110. Any other tag gives 105.
        int next = (tag == 26 ? 1 : 0) * 5  + 105;
        accessors = next;
    }

    /// <summary>
    /// Presence is only the nullness of the backing field, so "" counts as set and null does not.
    /// </summary>
    private static bool HasEntityNameValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        var result = message.entityName_ != null;
        version = 0;
        return result;
    }

    /// <summary>
    /// Copies configurationIndex from source to target, then picks 90 if the source has an
    /// entityName and 91 if not. This is the pair CheckMergeEntityName also uses.
    /// </summary>
    private static void MergeConfigurationIndex(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        target.ConfigurationIndex = source.ConfigurationIndex;
        int step;
        unchecked { step = source.HasEntityName ? 0 : 1; }
        accessors = unchecked(step * 1 + 90);
    }

    /// <summary>
    /// Moves to step 113, the same number every field reader writes after storing its value.
    /// </summary>
    private static void ContinueParsing(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        accessors = 113;
    }

    private static void ReadStartIndexField(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Reads field 5 as a varint, then reads the following tag here instead of in a separate
        // step.
        message.StartIndex = input.ReadUInt32();
        var next = input.ReadTag();
        tag = next;
        // ReadTag yields 0 once input is exhausted, so a nonzero tag goes to 98 to keep parsing
        // and 0 goes to 114. This matches ReadNextTag.
        if (next != 0)
        {
            accessors = 98;
        }
        else
        {
            accessors = 114;
        }
    }

    /// <summary>
    /// Copies numberOfEntities, then picks 94 if the source has startIndex and 95 if not, matching
    /// CheckMergeStartIndex.
    /// </summary>
    private static void MergeNumberOfEntities(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        target.NumberOfEntities = source.NumberOfEntities;
        int step;
        unchecked { step = source.HasStartIndex ? 0 : 1; }
        accessors = unchecked(step * 1 + 94);
    }

    /// <summary>
    /// Size step: 81 when unknown fields exist and 82 when they do not. The int return is always 0;
    /// the running total lives in size.
    /// </summary>
    private static int CheckUnknownFieldsForSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        int step;
        unchecked { step = message._unknownFields != null ? 0 : 1; }
        accessors = unchecked(step * 1 + 81);
        return default;
    }

    /// <summary>
    /// Returns the stored ByteString itself, without making a copy.
    /// </summary>
    private static pb::ByteString GetContentValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        var result = message.content_;
        version = 0;
        return result;
    }

    /// <summary>
    /// Picks 79 when startIndex is set and 80 otherwise, the same pair AddNumberOfEntitiesSize
    /// picks.
    /// </summary>
    private static int CheckStartIndexForSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        int step;
        unchecked { step = message.HasStartIndex ? 0 : 1; }
        accessors = unchecked(step * 1 + 79);
        return default;
    }

    /// <summary>
    /// Final write step; it writes nothing and only resets version.
    /// </summary>
    private static void FinishWriting(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        version = 0;
    }

    /// <summary>
    /// Copies entityName, then picks 92 if the source has numberOfEntities and 93 if not, matching
    /// CheckMergeNumberOfEntities.
    /// </summary>
    private static void MergeEntityName(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        target.EntityName = source.EntityName;
        int step;
        unchecked { step = source.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 92);
    }

    private static void SetNumberOfEntitiesValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, uint value)
    {
        // The bit is set before the value is stored, so even 0 is present. For example, setting 0
        // on a fresh message leaves _hasBits0 at 1 and HasNumberOfEntitiesBit true.
        message._hasBits0 |= 1;
        message.numberOfEntities_ = value;
        version = 0;
    }

    /// <summary>
    /// XORs the entityName string hash into the running hash.
    /// </summary>
    private static int HashEntityName(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        hash = hash ^ message.EntityName.GetHashCode();
        int step;
        // Picks 49 when numberOfEntities is set and 50 otherwise, the same pair
        // CheckNumberOfEntitiesForHash picks.
        unchecked { step = message.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 49);
        return default;
    }

    /// <summary>
    /// Returns the static default, which InitializeStatics sets to 0u.
    /// </summary>
    private static uint GetStartIndexDefault(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        var defaultValue = StartIndexDefaultValue;
        version = 0;
        return defaultValue;
    }

    private static pbr::MessageDescriptor GetReflectionDescriptor(ref int accessors, ref int version, ref int category)
    {
        // Takes position 20 of the MessageTypes list in the ControllerReflection file descriptor,
        // so that index must stay in step with the message order in that descriptor.
        var descriptor = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[20];
        version = 0;
        return descriptor;
    }

    /// <summary>
    /// Final parse step; it only resets version.
    /// </summary>
    private static void FinishParsing(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        version = 0;
    }

    /// <summary>
    /// Picks 64 if bit 1 (numberOfEntities) is set and 65 otherwise, matching
    /// WriteEntityNameField's next step.
    /// </summary>
    private static void CheckNumberOfEntitiesForWrite(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        int step;
        unchecked { step = message.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 64);
    }

    /// <summary>
    /// Same presence test and same 49/50 pair as HashEntityName, so the hash sequence reaches one
    /// step whether or not entityName was hashed.
    /// </summary>
    private static int CheckNumberOfEntitiesForHash(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        int step;
        unchecked { step = message.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 49);
        return default;
    }

    private static void GoToStartIndexTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Always picks 107, the same step DispatchStartIndexTag picks for any tag other than 40.
        accessors = 107;
    }

    private static void CheckMergeSourceNull(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        int step;
        // A null source gives 84 and any other source gives 85, so merge steps that dereference
        // source come only on the non-null path.
        unchecked { step = source == null ? 0 : 1; }
        accessors = unchecked(step * 1 + 84);
    }

    private static void ReadConfigurationIndexField(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Reads field 2 as a varint into the property, then returns to step 113.
        message.ConfigurationIndex = input.ReadUInt32();
        accessors = 113;
    }

    private static void WriteEntityNameField(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        // Tag 26 is (3 << 3) | 2, and WriteString emits the length prefix and then the UTF-8
        // bytes.
        output.WriteRawTag(26);
        output.WriteString(message.EntityName);
        int step;
        // Picks 64 or 65 by numberOfEntities presence, the same pair CheckNumberOfEntitiesForWrite
        // uses.
        unchecked { step = message.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 64);
    }

    private static int CheckEntityNameForHash(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Picks 47 when entityName is set and 48 otherwise, the same pair HashConfigurationIndex
        // leaves.
        unchecked { step = message.HasEntityName ? 0 : 1; }
        accessors = unchecked(step * 1 + 47);
        return default;
    }

    private static LoadVirtualEntityModelRequest CloneMessage(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Builds a new message through the constructor that takes another instance.
        var copy = new LoadVirtualEntityModelRequest(message);
        version = 0;
        return copy;
    }

    private static void CheckEndGroupTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Wire type 4 marks an end-group. A match gives ((1 - 1) * -1) + 99 = 99, and any other
        // wire type gives ((0 - 1) * -1) + 99 = 100.
        int next = (((tag & 7) == 4 ? 1 : 0) + -1) * -1  + 99;
        accessors = next;
    }

    private static bool EqualsObject(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, object other)
    {
        // The as cast turns null or any object of another type into null before the typed Equals
        // runs.
        var result = message.Equals(other as LoadVirtualEntityModelRequest);
        version = 0;
        return result;
    }

    private static int AddNumberOfEntitiesSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        unchecked
        {
            // Adds one tag byte (32) plus the varint length. For example, NumberOfEntities 150
            // needs 2 varint bytes, so size grows by 3.
            var total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.NumberOfEntities));
            size = total;
        }
        int step;
        unchecked { step = message.HasStartIndex ? 0 : 1; }
        // Picks 79 or 80 by startIndex presence, matching CheckStartIndexForSize.
        accessors = unchecked(step * 1 + 79);
        return default;
    }

    private static void ClearNumberOfEntitiesBit(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        unchecked
        {
            // Clearing bit 1 makes numberOfEntities absent but leaves numberOfEntities_ holding
            // its old value.
            message._hasBits0 &= ~1;
        }
        version = 0;
    }

    private static int CheckConfigurationIndexForHash(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Picks 45 for a nonzero index and 46 for zero, the same pair HashContent leaves.
        unchecked { step = message.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 45);
        return default;
    }

    private static bool NotEqualResultSecond(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        var result = false;
        version = 0;
        return result;
    }

    private static uint CheckNumberOfEntitiesBit(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Tests bit 1 of _hasBits0 directly: set gives 15, clear gives 16. The returned uint is
        // always 0.
        unchecked { step = (message._hasBits0 & 1) != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 15);
        return default;
    }

    private static bool HasStartIndexBit(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Reads presence of startIndex from bit 2 of _hasBits0.
        var result = (message._hasBits0 & 2) != 0;
        version = 0;
        return result;
    }

    private static void ReadNumberOfEntitiesField(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Reads field 4 as a varint, then returns to step 113.
        message.NumberOfEntities = input.ReadUInt32();
        accessors = 113;
    }

    private static void CheckMergeNumberOfEntities(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        int step;
        // Picks 92 if the source has numberOfEntities and 93 otherwise.
        unchecked { step = source.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 92);
    }

    private static bool NotEqualResultThird(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        var result = false;
        version = 0;
        return result;
    }

    private static void CheckContentForWrite(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        int step;
        // Nonempty content gives 58, which leads to writing it; empty content gives 59.
        unchecked { step = message.Content.Length != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 58);
    }

    private static string GetEntityNameValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        var value = message.entityName_;
        // A null backing field is replaced by the empty default, so readers never get null back.
        if (value == null)
        {
            value = EntityNameDefaultValue;
        }
        version = 0;
        return value;
    }

    private static void WriteUnknownFields(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        // Appends the kept unknown fields after the known ones. It dereferences _unknownFields, so
        // it must run only when that field is non-null.
        message._unknownFields.WriteTo(ref output);
        version = 0;
    }

    private static void CheckStartIndexForWrite(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        int step;
        // Picks 66 when startIndex is set and 67 otherwise, the same pair
        // WriteNumberOfEntitiesField picks.
        unchecked { step = message.HasStartIndex ? 0 : 1; }
        accessors = unchecked(step * 1 + 66);
    }

    private static bool CompareContent(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        int step;
        // ByteString's != compares byte contents. Differing content gives 32 and equal content
        // gives 33.
        unchecked { step = other.Content != message.Content ? 0 : 1; }
        accessors = unchecked(step * 1 + 32);
        return default;
    }

    private static bool CompareUnknownFields(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        // object.Equals returns true when both sets are null and false when only one is, before it
        // calls UnknownFieldSet.Equals.
        var result = object.Equals(other._unknownFields, message._unknownFields);
        version = 0;
        return result;
    }

    private static void SetStartIndexValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, uint value)
    {
        // Sets bit 2 before storing, so startIndex 0 still counts as present.
        message._hasBits0 |= 2;
        message.startIndex_ = value;
        version = 0;
    }

    private static uint GetNumberOfEntitiesDefault(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Returns the static default, 0u after InitializeStatics.
        var defaultValue = NumberOfEntitiesDefaultValue;
        version = 0;
        return defaultValue;
    }

    private static int CheckStartIndexForHash(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Picks 51 when startIndex is set and 52 otherwise, the same pair HashNumberOfEntities
        // leaves.
        unchecked { step = message.HasStartIndex ? 0 : 1; }
        accessors = unchecked(step * 1 + 51);
        return default;
    }

    private static bool CompareConfigurationIndex(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        int step;
        // The mapping runs the other way from the neighbouring compares: equal values give 35 and
        // differing values give 34.
        unchecked { step = other.ConfigurationIndex == message.ConfigurationIndex ? 1 : 0; }
        accessors = unchecked(step * 1 + 34);
        return default;
    }

    private static void CheckMergeEntityName(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        int step;
        // Picks 90 when the source has entityName and 91 otherwise, matching
        // MergeConfigurationIndex.
        unchecked { step = source.HasEntityName ? 0 : 1; }
        accessors = unchecked(step * 1 + 90);
    }

    private static bool NotEqualResultFourth(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        // Returns false; its body is the same as the other NotEqualResult variants.
        var result = false;
        version = 0;
        return result;
    }

    private static void WriteNumberOfEntitiesField(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        // Tag 32 is (4 << 3) | 0, a varint field.
        output.WriteRawTag(32);
        output.WriteUInt32(message.NumberOfEntities);
        int step;
        unchecked { step = message.HasStartIndex ? 0 : 1; }
        accessors = unchecked(step * 1 + 66);
    }

    private static void FinishMerging(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        // Final merge step; it only resets version.
        version = 0;
    }

    private static uint GetNumberOfEntitiesValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Returns the raw value whether or not bit 1 is set.
        var value = message.numberOfEntities_;
        version = 0;
        return value;
    }

    private static int StartHash(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        // The hash starts from 1, and each present field is then XORed in.
        hash = 1;
        int step;
        // Nonempty content gives 43 and empty content gives 44.
        unchecked { step = message.Content.Length != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 43);
        return default;
    }

    private static bool CompareStartIndex(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        int step;
        // Differing start indices give 40 and equal ones give 41.
        unchecked { step = other.StartIndex != message.StartIndex ? 0 :  1; }
        accessors = unchecked(step * 1 + 40);
        return default;
    }

    private static bool NotEqualResultFifth(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        // Returns false, like the other NotEqualResult variants.
        var result = false;
        version = 0;
        return result;
    }

    private static int CheckUnknownFieldsForHash(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Picks 53 when unknown fields exist and 54 otherwise, matching HashStartIndex.
        unchecked { step = message._unknownFields != null ? 0 : 1; }
        accessors = unchecked(step * 1 + 53);
        return default;
    }

    private static int StartSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        // Resets the running size to 0 before any field is added.
        size = 0;
        int step;
        // Nonempty content gives 71 and empty content gives 72.
        unchecked { step = message.Content.Length != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 71);
        return default;
    }

    private static void ReadNextTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // ReadTag returns 0 at the end of input. A nonzero tag goes to 98 and 0 goes to 114, the
        // same as ReadStartIndexField.
        var next = input.ReadTag();
        tag = next;
        if (next != 0)
        {
            accessors = 98;
        }
        else
        {
            accessors = 114;
        }
    }

    private static uint CheckStartIndexBit(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Tests bit 2 of _hasBits0 directly: set gives 21, clear gives 22.
        unchecked { step = (message._hasBits0 & 2) != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 21);
        return default;
    }

    private static void DispatchStartIndexTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Tag 40 (startIndex) gives 1 * 5 + 107 = 112, and any other tag gives 107.
        int next = (tag == 40 ? 1 : 0) * 5  + 107;
        accessors = next;
    }

    private static void ReadContentField(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Reads field 1 as length-prefixed bytes, then returns to step 113.
        message.Content = input.ReadBytes();
        accessors = 113;
    }

    private static void DispatchNumberOfEntitiesTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Tag 32 (numberOfEntities) gives 111, and any other tag gives 106.
        int next = (tag == 32 ? 1 : 0) * 5  + 106;
        accessors = next;
    }

    private static void CheckMergeContent(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        int step;
        // Picks 86 when the source content is nonempty and 87 otherwise, so empty content never
        // overwrites the target.
        unchecked { step = source.Content.Length != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 86);
    }

    private static int ReturnHash(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        // Hands back the accumulated hash as the final result.
        var result = hash;
        version = 0;
        return result;
    }

    private static pb::MessageParser<LoadVirtualEntityModelRequest> GetParser(ref int accessors, ref int version, ref int category)
    {
        var parser = _parser;
        // Sets version to 2, while the other closing steps set it to 0.
        version = 2;
        return parser;
    }

    private static void CheckEntityNameForWrite(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        int step;
        // Picks 62 or 63 by entityName presence, matching WriteConfigurationIndexField.
        unchecked { step = message.HasEntityName ? 0 : 1; }
        accessors = unchecked(step * 1 + 62);
    }

    private static void DispatchConfigurationIndexTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Tag 16 (configurationIndex) gives 1 * 6 + 103 = 109, and any other tag gives 103.
        int next = (tag == 16 ? 1 : 0) * 6  + 103;
        accessors = next;
    }

    private static bool CheckOtherNull(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        int step;
        // A null other gives 28 and a non-null other gives 29.
        unchecked { step = other == null ? 0 : 1; }
        accessors = unchecked(step * 1 + 28);
        return default;
    }

    private static int AddUnknownFieldsSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        // Adds the encoded size of the kept unknown fields and returns the finished total. It
        // dereferences _unknownFields, so it needs that field non-null.
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = size;
        version = 0;
        return result;
    }

    private static int ReturnSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        // Returns the total unchanged, for the case with nothing left to add.
        int result = size;
        version = 0;
        return result;
    }

    private static bool CompareNumberOfEntities(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        int step;
        // Equal counts give 39 and differing counts give 38.
        unchecked { step = other.NumberOfEntities == message.NumberOfEntities ? 1 : 0; }
        accessors = unchecked(step * 1 + 38);
        return default;
    }

    private static int CheckNumberOfEntitiesForSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Picks 77 when numberOfEntities is set and 78 otherwise, matching AddEntityNameSize.
        unchecked { step = message.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 77);
        return default;
    }

    private static int AddConfigurationIndexSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        unchecked
        {
            // One tag byte plus the varint length. For example, ConfigurationIndex 300 takes 2
            // varint bytes, so size grows by 3.
            var total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.ConfigurationIndex));
            size = total;
        }
        int step;
        unchecked { step = message.HasEntityName ? 0 : 1; }
        // Picks 75 or 76 by entityName presence, matching CheckEntityNameForSize.
        accessors = unchecked(step * 1 + 75);
        return default;
    }

    private static int CheckEntityNameForSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        int step;
        unchecked { step = message.HasEntityName ? 0 : 1; }
        // Uses the same 75/76 pair, so the size sequence reaches one step whether or not
        // configurationIndex was counted.
        accessors = unchecked(step * 1 + 75);
        return default;
    }

    private static uint GetConfigurationIndexValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Returns the stored value; 0 stands for both unset and explicitly zero.
        uint value = message.configurationIndex_;
        version = 0;
        return value;
    }

    private static void MergeStartIndex(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        // Copies startIndex and, in the same step, merges the unknown fields, the same call
        // MergeUnknownFields makes.
        target.StartIndex = source.StartIndex;
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
        version = 0;
    }

    private static string FormatMessage(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Renders the message as JSON text with JsonFormatter.ToDiagnosticString.
        var text = pb::JsonFormatter.ToDiagnosticString(message);
        version = 0;
        return text;
    }

    private static pbr::MessageDescriptor GetDescriptor(ref int accessors, ref int version, ref int category)
    {
        // Returns the message's Descriptor property.
        var descriptor = Descriptor;
        version = 0;
        return descriptor;
    }

    private static void CheckUnknownFieldsForWrite(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        int step;
        // Picks 68 when unknown fields exist and 69 otherwise.
        unchecked { step = message._unknownFields != null ? 0 : 1; }
        accessors = unchecked(step * 1 + 68);
    }

    private static int HashConfigurationIndex(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        // Reuses tag as scratch space for the uint value. For example, with hash 1 and index 300,
        // 1 ^ 300 gives 301.
        tag = message.ConfigurationIndex;
        hash = hash ^ tag.GetHashCode();
        int step;
        unchecked { step = message.HasEntityName ? 0 : 1; }
        accessors = unchecked(step * 1 + 47);
        return default;
    }

    /// <summary>
    /// Handles a tag no field reader matched. MergeFieldFrom reads that field into the set,
    /// creating one if none exists, and returns it, after which parsing returns to step 113.
    /// </summary>
    private static void ReadUnknownField(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
        accessors = 113;
    }

    private static void ClearStartIndexBit(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        unchecked
        {
            // Clearing bit 2 makes startIndex absent but leaves startIndex_ holding its old value.
            message._hasBits0 &= ~2;
        }
        version = 0;
    }

    private static bool NotEqualResultSixth(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        var result = false;
        version = 0;
        return result;
    }

    private static int AddContentSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        unchecked
        {
            // For 5 bytes of content, ComputeBytesSize gives 1 length byte plus 5 = 6, and the tag
            // byte brings the total to 7.
            var total = size + (1 + pb::CodedOutputStream.ComputeBytesSize(message.Content));
            size = total;
        }
        int step;
        // Picks 73 for a nonzero index and 74 for zero, matching CheckConfigurationIndexForSize.
        unchecked { step = message.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 73);
        return default;
    }

    private static void InitializeStatics(ref int accessors, ref int version, ref int category, ref object activator)
    {
        // Sets up the parser factory and resets the three defaults to an empty string and zeros.
        // The empty char array is also passed out through activator.
        _parser = new pb::MessageParser<LoadVirtualEntityModelRequest>(() => new LoadVirtualEntityModelRequest());
        char[] empty = new char[0];
        object value = empty;
        activator = value;
        EntityNameDefaultValue = new string(empty);
        NumberOfEntitiesDefaultValue = 0u;
        StartIndexDefaultValue = 0u;
        version = 0;
    }

    private static int HashStartIndex(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        tag = message.StartIndex;
        // XORs startIndex in, using tag as scratch space as HashConfigurationIndex does.
        hash = hash ^ tag.GetHashCode();
        int step;
        unchecked { step = message._unknownFields != null ? 0 : 1; }
        accessors = unchecked(step * 1 + 53);
        return default;
    }

    private static bool CompareEntityName(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        int step;
        // String != compares ordinally by content. Differing names give 36 and equal names give
        // 37.
        unchecked { step = other.EntityName != message.EntityName ? 0 : 1; }
        accessors = unchecked(step * 1 + 36);
        return default;
    }

    private static int CheckConfigurationIndexForSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        int step;
        // Picks 73 for a nonzero index and 74 for zero.
        unchecked { step = message.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 73);
        return default;
    }

    private static bool EqualResult(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        // Returns true as the outcome of an equality test.
        var result = true;
        version = 0;
        return result;
    }

    private static void MergeUnknownFields(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        // MergeFrom returns the combined set, or the non-null side when one side is null, and the
        // result is stored back on the target.
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
        version = 0;
    }

    private static void ReadEntityNameField(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Reads field 3 as a length-prefixed UTF-8 string, then returns to step 113.
        message.EntityName = input.ReadString();
        accessors = 113;
    }

    private static void MergeContent(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        // Copies content, then picks 88 for a nonzero source index and 89 for zero, matching
        // CheckMergeConfigurationIndex.
        target.Content = source.Content;
        int step;
        unchecked { step = source.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 88);
    }

    private static uint GetStartIndexValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Returns the raw value whether or not bit 2 is set.
        var value = message.startIndex_;
        version = 0;
        return value;
    }

    private static bool HasNumberOfEntitiesBit(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message)
    {
        // Reads presence of numberOfEntities from bit 1 of _hasBits0.
        var result = (message._hasBits0 & 1) != 0;
        version = 0;
        return result;
    }

    private static void CheckConfigurationIndexForWrite(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, ref pb::WriteContext output)
    {
        int step;
        // Picks 60 for a nonzero index and 61 for zero, the same pair WriteContentField leaves.
        unchecked { step = message.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 60);
    }

    private static int HashUnknownFields(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        // XORs the unknown-field set's hash into the total and returns it as the final hash. It
        // needs _unknownFields non-null.
        hash = hash ^ message._unknownFields.GetHashCode();
        int result = hash;
        version = 0;
        return result;
    }

    private static void CheckMergeConfigurationIndex(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        int step;
        // Picks 88 for a nonzero source index and 89 for zero, so a zero index never overwrites
        // the target.
        unchecked { step = source.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 88);
    }

    private static void DispatchContentTag(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Tag 10 (content) gives 1 * 6 + 102 = 108, and any other tag gives 102.
        int next = (tag == 10 ? 1 : 0) * 6  + 102;
        accessors = next;
    }

    private static void SetConfigurationIndexValue(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, uint value)
    {
        // No presence bit is set here; storing 0 makes the field count as absent.
        message.configurationIndex_ = value;
        version = 0;
    }

    private static int AddStartIndexSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        unchecked
        {
            // One tag byte plus the varint length, then 81 or 82 by unknown-field presence.
            var total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.StartIndex));
            size = total;
        }
        int step;
        unchecked { step = message._unknownFields != null ? 0 : 1; }
        accessors = unchecked(step * 1 + 81);
        return default;
    }

    private static int HashContent(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        // ByteString's hash depends on its contents, so equal bytes hash alike.
        hash = hash ^ message.Content.GetHashCode();
        int step;
        unchecked { step = message.ConfigurationIndex != 0 ? 0 : 1; }
        accessors = unchecked(step * 1 + 45);
        return default;
    }

    private static int HashNumberOfEntities(ref int accessors, ref int version, ref int category, ref int hash, ref uint tag, LoadVirtualEntityModelRequest message)
    {
        // Hashes numberOfEntities through the tag scratch variable, then picks 51 or 52 by
        // startIndex presence.
        tag = message.NumberOfEntities;
        hash = hash ^ tag.GetHashCode();
        int step;
        unchecked { step = message.HasStartIndex ? 0 : 1; }
        accessors = unchecked(step * 1 + 51);
        return default;
    }

    private static void EndParsing(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // Final parse step; it only resets version.
        version = 0;
    }

    private static void CheckMergeStartIndex(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest source, LoadVirtualEntityModelRequest target)
    {
        int step;
        // Picks 94 when the source has startIndex and 95 otherwise.
        unchecked { step = source.HasStartIndex ? 0 : 1; }
        accessors = unchecked(step * 1 + 94);
    }

    private static int AddEntityNameSize(ref int accessors, ref int version, ref int category, ref int size, LoadVirtualEntityModelRequest message)
    {
        unchecked
        {
            // ComputeStringSize counts the length prefix plus the UTF-8 bytes. For example, "cube"
            // gives 1 + 4 = 5, and the tag byte makes 6.
            var total = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.EntityName));
            size = total;
        }
        int step;
        unchecked { step = message.HasNumberOfEntities ? 0 : 1; }
        accessors = unchecked(step * 1 + 77);
        return default;
    }

    private static void DispatchByTagRange(ref int accessors, ref int version, ref int category, ref uint tag, LoadVirtualEntityModelRequest message, ref pb::ParseContext input)
    {
        // First split of the tag: above 16 gives 104 and 16 or below gives 101. For example, tag
        // 10 leads to 101 and tag 26 to 104.
        int next = (tag > 16 ? 1 : 0) * 3  + 101;
        accessors = next;
    }

    private static bool CheckSameInstance(ref int accessors, ref int version, ref int category, LoadVirtualEntityModelRequest message, LoadVirtualEntityModelRequest other)
    {
        int step;
        // The same instance gives 30 and a different one gives 31.
        unchecked { step = ReferenceEquals(message, other) ? 0 : 1; }
        accessors = unchecked(step * 1 + 30);
        return default;
    }
}
#endregion Messages
#endregion Designer generated code
