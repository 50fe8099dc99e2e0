/*
 * Defines a protocol-buffers message with two unsigned fields: an entity id (field 1, uint64) and
 * a stream index (field 2, uint32), plus any unrecognised fields kept from parsing. Parsing,
 * writing, size, hashing, equality and merging are each split into small static step methods that
 * share the ref slots nextState, exitKind and reserved. A step does one piece of work and then
 * either stores the number of the next step in nextState or sets exitKind to finish. Each
 * operation visits entity id, then stream index, then unknown fields, and skips a field that is
 * zero.
 */
namespace ElleLio.GRPC;

#region Designer generated code
#pragma warning disable CS8981, CS9113, CS1591, CS0414, CS8632
[global::System.Diagnostics.DebuggerDisplay("{ToString(),nq}")]
public sealed partial class ListenerStream : global::Google.Protobuf.IMessage<ListenerStream>, global::Google.Protobuf.IMessage, global::System.IEquatable<ListenerStream>, global::Google.Protobuf.IDeepCloneable<ListenerStream>, global::Google.Protobuf.IBufferMessage
{
    /// <summary>
    /// Holds the parser that InitializeParser creates and GetParser returns, so it stays null until
    /// InitializeParser has run.
    /// </summary>
    private static global::Google.Protobuf.MessageParser<ListenerStream> _parser;
    /// <summary>
    /// Stays null until a parse or merge brings in a field with an unrecognised tag.
    /// WriteUnknownFields, AddUnknownFieldsSize and HashUnknownFields dereference it without a
    /// check, so they must only follow a step that found it non-null.
    /// </summary>
    private global::Google.Protobuf.UnknownFieldSet? _unknownFields;

    /// <summary>Field number for the "listenerEntityId" field.</summary>
    public const int ListenerEntityIdFieldNumber = 1;
    /// <summary>
    /// Backing store for field 1. Zero is the proto3 default, so the write, size and merge steps
    /// skip it.
    /// </summary>
    private ulong listenerEntityId_;

    /// <summary>Field number for the "listenerStreamIndex" field.</summary>
    public const int ListenerStreamIndexFieldNumber = 2;
    /// <summary>
    /// Backing store for field 2. The same zero-skipping rule holds as for the entity id.
    /// </summary>
    private uint listenerStreamIndex_;

    private static nint[] dispatchTable;

    /// <summary>
    /// Reads the next wire tag into the shared tag slot, where the CheckEntityIdTag,
    /// CheckStreamIndexTag and CheckEndGroupTag steps inspect it. ReadTag yields 0 when the input
    /// is exhausted.
    /// </summary>
    private static void ReadNextTag(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        uint readTag = input.ReadTag();
        uint lastTag = readTag;
        tag = lastTag;
        int branch;
        if (readTag == 0)
            branch = 0;
        else branch = 1;
        // With branch 0 (tag 0, end of input) the next state is 60. With branch 1 (a real tag) it
        // is 60 - 8 = 52, so end of input and a fresh tag take different paths.
        int state = branch * -8 + 60;
        nextState = state;
    }

    private static void WriteUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ref global::Google.Protobuf.WriteContext output)
    {
        // Writes the preserved unrecognised fields after the known ones, so a parsed message
        // re-emits them. The set is dereferenced directly and must be non-null.
        message._unknownFields.WriteTo(ref output);
        exitKind = 0;
    }

    /// <summary>
    /// XORs the entity id's hash into the running hash that HashBegin seeded with 1. It then routes
    /// on the stream index: nonzero gives state 23 and zero gives 24. The int returned is only a
    /// placeholder; ReturnHash or HashUnknownFields produces the real result.
    /// </summary>
    private static int HashListenerEntityId(ref int nextState, ref int exitKind, ref int reserved, ref int hash, ref ulong entityId, ref uint streamIndex, ListenerStream message)
    {
        int current = hash;
        ulong value = message.ListenerEntityId;
        entityId = value;
        int combined = current ^ (entityId.GetHashCode());
        hash = combined;
        int branch;
        if (message.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 23;
        nextState = state;
        int result = default;
        return result;
    }

    private static void EndParse(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // Ends parsing with exit kind 0 and leaves the fields read so far in place.
        exitKind = 0;
    }

    private static void WriteToCodedOutput(ref int nextState, ref int exitKind, ref int reserved, global::Google.Protobuf.CodedOutputStream output, ListenerStream message)
    {
        // Lets a CodedOutputStream caller reuse the WriteContext-based steps by handing the whole
        // message to the stream's WriteRawMessage.
        output.WriteRawMessage(message);
        exitKind = 0;
    }

    private static void ContinueParseLoop(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // Sends control to state 59, the same state chosen by ReadListenerEntityId and
        // ParseUnknownField after they consume a field. Parsing therefore resumes from one common
        // point.
        nextState = 59;
    }

    private static bool EqualsCheckOtherNull(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        int branch;
        // A null other gives state 12 and a non-null one gives 13, so comparing against null takes
        // its own path before any field is read.
        if (other == null)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 12;
        nextState = state;
        bool result = default;
        return result;
    }

    private static bool EqualsReturnFalse(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        bool result = false;
        exitKind = 0;
        return result;
    }

    /// <summary>
    /// Seeds the size at 0. Each field that is present then adds one tag byte plus its varint
    /// length, and fields at zero add nothing.
    /// </summary>
    private static int CalculateSizeBegin(ref int nextState, ref int exitKind, ref int reserved, ref int size, ListenerStream message)
    {
        int initial = 0;
        size = initial;
        int branch;
        if (message.ListenerEntityId != 0)
            branch = 0;
        else branch = 1;
        // A nonzero entity id gives state 37 and a zero one gives 38.
        int state = branch * 1 + 37;
        nextState = state;
        int result = default;
        return result;
    }

    /// <summary>
    /// Copies the stream index without testing it for zero, then merges other's unknown fields into
    /// this message's set. UnknownFieldSet.MergeFrom returns a set even when this message's set is
    /// still null. The step ends the merge.
    /// </summary>
    private static void MergeStreamIndexAndUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        message.ListenerStreamIndex = other.ListenerStreamIndex;
        message._unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
        exitKind = 0;
    }

    /// <summary>
    /// Follows proto3 merge rules: a zero stream index in other leaves this message's value
    /// untouched (state 49), and a nonzero one leads to the copy (state 48).
    /// </summary>
    private static void MergeCheckStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        int branch;
        if (other.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 48;
        nextState = state;
    }

    private static void CheckStreamIndexTag(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // Tag 16 is field 2 with varint wire type, since (2 << 3) | 0 = 16. A match gives state 58
        // and anything else gives 56.
        int state = (tag == 16 ? 1 : 0) * 2 + 56;
        nextState = state;
    }

    private static int CalculateSizeEnd(ref int nextState, ref int exitKind, ref int reserved, ref int size, ListenerStream message)
    {
        // Last step of the size path when there are no unknown fields; it returns the total built
        // up in the shared size slot.
        int result = size;
        exitKind = 0;
        return result;
    }

    private static void WriteListenerEntityId(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ref global::Google.Protobuf.WriteContext output)
    {
        // Tag byte 8 is (1 << 3) | 0, field 1 with varint wire type. It must precede the value for
        // a reader to recognise the field.
        output.WriteRawTag(8);
        output.WriteUInt64(message.ListenerEntityId);
        int branch;
        if (message.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        // A nonzero stream index gives state 32 and a zero one gives 33, so a zero index is never
        // written.
        int state = branch * 1 + 32;
        nextState = state;
    }

    private static bool EqualsCompareStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        // Equal indexes give state 19 and unequal ones give 18. The bool returned is a
        // placeholder, and the final verdict comes from a later step.
        int state = (message.ListenerStreamIndex == other.ListenerStreamIndex ? 1 : 0) * 1 + 18;
        nextState = state;
        bool result = default;
        return result;
    }

    private static global::Google.Protobuf.Reflection.MessageDescriptor GetDescriptor(ref int nextState, ref int exitKind, ref int reserved)
    {
        // Returns the static Descriptor property, which GetMessageDescriptor resolves from the
        // ControllerReflection file descriptor.
        global::Google.Protobuf.Reflection.MessageDescriptor descriptor = Descriptor;
        exitKind = 0;
        return descriptor;
    }

    private static void SetListenerEntityId(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ulong value)
    {
        // Plain store with no checks, so any ulong including 0 is accepted. A value of 0 means the
        // field is omitted on write.
        message.listenerEntityId_ = value;
        exitKind = 0;
    }

    private static void ReadListenerEntityId(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // Reads the varint payload as uint64 through the property, then returns to the common loop
        // state 59, where the next tag is read.
        message.ListenerEntityId = input.ReadUInt64();
        nextState = 59;
    }

    private static int HashListenerStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ref int hash, ref ulong entityId, ref uint streamIndex, ListenerStream message)
    {
        // Folds the stream index's hash into the running hash. A non-null unknown-field set then
        // gives state 25 and a null one gives 26.
        int current = hash;
        uint value = message.ListenerStreamIndex;
        streamIndex = value;
        int combined = current ^ (streamIndex.GetHashCode());
        hash = combined;
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 25;
        nextState = state;
        int result = default;
        return result;
    }

    private static int AddUnknownFieldsSize(ref int nextState, ref int exitKind, ref int reserved, ref int size, ListenerStream message)
    {
        // Adds the encoded length of the unknown fields and ends the size calculation, returning
        // the final total.
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = size;
        exitKind = 0;
        return result;
    }

    private static int AddListenerEntityIdSize(ref int nextState, ref int exitKind, ref int reserved, ref int size, ListenerStream message)
    {
        // The leading 1 counts the single tag byte. For example, an entity id of 300 takes two
        // varint bytes, so this field adds 3.
        int total = size + (1 + global::Google.Protobuf.CodedOutputStream.ComputeUInt64Size(message.ListenerEntityId));
        size = total;
        int branch;
        if (message.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 39;
        nextState = state;
        int result = default;
        return result;
    }

    private static bool EqualsCheckReference(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        // Identical references make the expression (1 - 1) * -1 + 14 = 14, and different
        // references make (0 - 1) * -1 + 14 = 15. A message compared with itself can therefore
        // short-circuit before any field comparison.
        int state = (((ReferenceEquals(other, message)) ? 1 : 0) + -1) * -1 * 1 + 14;
        nextState = state;
        bool result = default;
        return result;
    }

    private static void MergeEnd(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        // Ends a merge that had nothing more to copy.
        exitKind = 0;
    }

    private static bool EqualsObject(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, object other)
    {
        // The `as` cast turns any object that is not a ListenerStream into null, so the typed
        // equality's null check handles foreign types and returns false.
        bool result = message.Equals(other as ListenerStream);
        exitKind = 0;
        return result;
    }

    private static void ReadListenerStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // Unlike ReadListenerEntityId, this step reads the following tag itself. It routes the
        // same way as ReadNextTag: state 60 at end of input and 52 otherwise.
        message.ListenerStreamIndex = input.ReadUInt32();
        uint readTag = input.ReadTag();
        uint lastTag = readTag;
        tag = lastTag;
        int branch;
        if (readTag == 0)
            branch = 0;
        else branch = 1;
        int state = branch * -8 + 60;
        nextState = state;
    }

    private static void ParseUnknownField(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // MergeFieldFrom stores the field under the tag the context has just read, creating the
        // set when it is null. This keeps unrecognised data instead of dropping it.
        message._unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
        nextState = 59;
    }

    private static bool EqualsNotEqual(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        bool result = false;
        exitKind = 0;
        return result;
    }

    private static void MergeUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        message._unknownFields = global::Google.Protobuf.UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
        exitKind = 0;
    }

    private static bool EqualsCompareUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        // object.Equals returns true when both sets are null and false when only one is. A message
        // with no unknown fields therefore differs from one holding an empty-but-allocated set
        // only if UnknownFieldSet's own Equals says so.
        bool result = object.Equals(message._unknownFields, other._unknownFields);
        exitKind = 0;
        return result;
    }

    private static void WriteEnd(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ref global::Google.Protobuf.WriteContext output)
    {
        exitKind = 0;
    }

    private static void InitializeParser(ref int nextState, ref int exitKind, ref int reserved)
    {
        // The factory lambda gives each parse a fresh, empty message to fill.
        _parser = new global::Google.Protobuf.MessageParser<ListenerStream>(() => new ListenerStream());
        exitKind = 0;
    }

    private static global::Google.Protobuf.MessageParser<ListenerStream> GetParser(ref int nextState, ref int exitKind, ref int reserved)
    {
        global::Google.Protobuf.MessageParser<ListenerStream> parser = _parser;
        exitKind = 2;
        return parser;
    }

    private static void CheckEndGroupTag(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // The low three bits of a tag are its wire type, and 4 marks an end-group tag; tag 12, for
        // instance, gives 12 & 7 = 4. An end-group tag leads to state 53 and any other tag to 54.
        int state = (((tag & 7) == 4 ? 1 : 0) + -1) * -1 * 1 + 53;
        nextState = state;
    }

    private static int ReturnHash(ref int nextState, ref int exitKind, ref int reserved, ref int hash, ref ulong entityId, ref uint streamIndex, ListenerStream message)
    {
        // Returns the accumulated hash when there are no unknown fields to fold in.
        int result = hash;
        exitKind = 0;
        return result;
    }

    private static int HashCheckStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ref int hash, ref ulong entityId, ref uint streamIndex, ListenerStream message)
    {
        int branch;
        if (message.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        // A nonzero stream index gives state 23 and a zero one gives 24, the same targets
        // HashListenerEntityId uses. A zero entity id therefore rejoins the same path.
        int state = branch * 1 + 23;
        nextState = state;
        int result = default;
        return result;
    }

    private static void ReadFromCodedInput(ref int nextState, ref int exitKind, ref int reserved, global::Google.Protobuf.CodedInputStream input, ListenerStream message)
    {
        // Lets a CodedInputStream caller reuse the ParseContext-based steps by handing the message
        // to the stream's ReadRawMessage.
        input.ReadRawMessage(message);
        exitKind = 0;
    }

    private static ListenerStream CloneMessage(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other)
    {
        // Copies through the copy constructor, so the clone carries other's field values and
        // unknown fields.
        ListenerStream clone = new ListenerStream(other);
        exitKind = 0;
        return clone;
    }

    private static global::Google.Protobuf.Reflection.MessageDescriptor GetMessageDescriptor(ref int nextState, ref int exitKind, ref int reserved)
    {
        // Index 8 is this message's position among the message types declared in the
        // ControllerReflection file descriptor. It must match that declaration order, or
        // reflection would describe the wrong message.
        global::Google.Protobuf.Reflection.MessageDescriptor descriptor = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[8];
        exitKind = 0;
        return descriptor;
    }

    private static bool EqualsMismatch(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        bool result = false;
        exitKind = 0;
        return result;
    }

    private static void WriteListenerStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ref global::Google.Protobuf.WriteContext output)
    {
        // Tag byte 16 is (2 << 3) | 0, field 2 with varint wire type.
        output.WriteRawTag(16);
        output.WriteUInt32(message.ListenerStreamIndex);
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else branch = 1;
        // A non-null unknown-field set gives state 34 (write them) and a null one gives 35.
        int state = branch * 1 + 34;
        nextState = state;
    }

    private static void FinishParseLoop(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        exitKind = 0;
    }

    private static void MergeListenerEntityId(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        // Reached only when other's entity id is nonzero, so a zero in other never overwrites a
        // value already set here.
        message.ListenerEntityId = other.ListenerEntityId;
        int branch;
        if (other.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 48;
        nextState = state;
    }

    private static void WriteCheckEntityId(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ref global::Google.Protobuf.WriteContext output)
    {
        int branch;
        if (message.ListenerEntityId != 0)
            branch = 0;
        else branch = 1;
        // The write path starts here: a nonzero entity id gives state 30 and a zero one skips
        // ahead to 31.
        int state = branch * 1 + 30;
        nextState = state;
    }

    private static int HashCheckUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ref int hash, ref ulong entityId, ref uint streamIndex, ListenerStream message)
    {
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 25;
        nextState = state;
        int result = default;
        return result;
    }

    private static void WriteCheckUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ref global::Google.Protobuf.WriteContext output)
    {
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 34;
        nextState = state;
    }

    private static void MergeCheckOtherNull(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        int branch;
        if (other == null)
            branch = 0;
        else branch = 1;
        // A null other gives state 44 and a non-null one gives 45, so merging from null leaves the
        // message as it was.
        int state = branch * 1 + 44;
        nextState = state;
    }

    private static void MergeCheckEntityId(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        int branch;
        if (other.ListenerEntityId != 0)
            branch = 0;
        else branch = 1;
        // A nonzero entity id in other gives state 46 (copy) and a zero one gives 47 (skip).
        int state = branch * 1 + 46;
        nextState = state;
    }

    private static int SizeCheckStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ref int size, ListenerStream message)
    {
        int branch;
        if (message.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 39;
        nextState = state;
        int result = default;
        return result;
    }

    private static int HashBegin(ref int nextState, ref int exitKind, ref int reserved, ref int hash, ref ulong entityId, ref uint streamIndex, ListenerStream message)
    {
        int initial = 1;
        // Seeds the hash with 1. A message with both fields zero and no unknown fields falls
        // through every XOR and hashes to exactly 1.
        hash = initial;
        int branch;
        if (message.ListenerEntityId != 0)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 21;
        nextState = state;
        int result = default;
        return result;
    }

    private static uint GetListenerStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message)
    {
        // Returns the stored index directly; 0 means the field was absent or explicitly zero, and
        // the two cannot be told apart.
        uint value = message.listenerStreamIndex_;
        exitKind = 0;
        return value;
    }

    private static void SetListenerStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, uint value)
    {
        message.listenerStreamIndex_ = value;
        exitKind = 0;
    }

    private static int HashUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ref int hash, ref ulong entityId, ref uint streamIndex, ListenerStream message)
    {
        // XORs the unknown-field set's hash into the total and ends the hash calculation. The set
        // must be non-null here.
        int combined = hash ^ (message._unknownFields.GetHashCode());
        hash = combined;
        int result = hash;
        exitKind = 0;
        return result;
    }

    private static int AddListenerStreamIndexSize(ref int nextState, ref int exitKind, ref int reserved, ref int size, ListenerStream message)
    {
        // One byte for the tag plus the varint length of the index. For example, an index of 5
        // adds 1 + 1 = 2 and an index of 200 adds 1 + 2 = 3.
        int total = size + (1 + global::Google.Protobuf.CodedOutputStream.ComputeUInt32Size(message.ListenerStreamIndex));
        size = total;
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else branch = 1;
        // A non-null unknown-field set gives state 41 and a null one gives 42.
        int state = branch * 1 + 41;
        nextState = state;
        int result = default;
        return result;
    }

    private static bool EqualsReturnTrue(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        bool result = true;
        exitKind = 0;
        return result;
    }

    private static void WriteCheckStreamIndex(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message, ref global::Google.Protobuf.WriteContext output)
    {
        int branch;
        if (message.ListenerStreamIndex != 0)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 32;
        nextState = state;
    }

    private static void CheckEntityIdTag(ref int nextState, ref int exitKind, ref int reserved, ref uint tag, ListenerStream message, ref global::Google.Protobuf.ParseContext input)
    {
        // Tag 8 is field 1 with varint wire type. A match gives state 57 and anything else gives
        // 55, where the stream-index and end-group checks follow.
        int state = (tag == 8 ? 1 : 0) * 2 + 55;
        nextState = state;
    }

    private static int SizeCheckUnknownFields(ref int nextState, ref int exitKind, ref int reserved, ref int size, ListenerStream message)
    {
        int branch;
        if (message._unknownFields != null)
            branch = 0;
        else branch = 1;
        int state = branch * 1 + 41;
        nextState = state;
        int result = default;
        return result;
    }

    private static string FormatDiagnosticString(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message)
    {
        // Produces JSON text of the current field values through JsonFormatter's diagnostic
        // formatting.
        string text = global::Google.Protobuf.JsonFormatter.ToDiagnosticString(message);
        exitKind = 0;
        return text;
    }

    private static ulong GetListenerEntityId(ref int nextState, ref int exitKind, ref int reserved, ListenerStream message)
    {
        ulong value = message.listenerEntityId_;
        exitKind = 0;
        return value;
    }

    private static bool EqualsCompareEntityId(ref int nextState, ref int exitKind, ref int reserved, ListenerStream other, ListenerStream message)
    {
        // Equal entity ids give state 17 and unequal ones give 16. Equality is decided field by
        // field in the order entity id, stream index, unknown fields.
        int state = (message.ListenerEntityId == other.ListenerEntityId ? 1 : 0) * 1 + 16;
        nextState = state;
        bool result = default;
        return result;
    }

    [global::System.Serializable]
    private sealed class ParserFactory
    {
        /// <summary>
        /// Holds the single factory instance that InitializeInstance creates.
        /// </summary>
        public static ParserFactory Instance;
        private static nint[] dispatchTable;

        private static void InitializeInstance(ref int nextState, ref int exitKind, ref int reserved)
        {
            Instance = new ParserFactory();
            exitKind = 1;
        }

        private static ListenerStream CreateMessage(ref int nextState, ref int exitKind, ref int reserved)
        {
            // Returns a new, empty message with both fields zero and no unknown fields.
            ListenerStream message = new ListenerStream();
            exitKind = 0;
            return message;
        }
    }
}
#pragma warning restore CS8981, CS9113, CS1591, CS0414, CS8632
#endregion
