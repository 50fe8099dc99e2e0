/*
 * Holds two repeated unsigned-integer lists, primary and secondary controllers, as a Protocol
 * Buffers message, with its parsing, sizing, writing, equality, hashing, cloning and merging split
 * into small static step methods. Each step takes the same ref next, exit and mode integers: a
 * step that branches stores a following state number in next, computed arithmetically from a
 * 0-or-1 test, while a finishing step sets exit, usually to 0. The steps share the message's two
 * RepeatedField lists and its unknown-field set, which stays null until a merge stores one.
 * Parsing reads a tag, routes it by value to a list reader or to the unknown-field merge, then
 * sets next to 45 or picks 34 or 46 from the next tag read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class EntityConnectedInterfaces : pb::IMessage<EntityConnectedInterfaces>
      , pb::IMessage
      , global::System.IEquatable<EntityConnectedInterfaces>
      , pb::IDeepCloneable<EntityConnectedInterfaces>
      , pb::IBufferMessage {
    /// <summary>
    /// Shared parser whose factory lambda creates an empty message for each parse.
    /// </summary>
    private static readonly pb::MessageParser<EntityConnectedInterfaces> _parser = new pb::MessageParser<EntityConnectedInterfaces>(() => new EntityConnectedInterfaces());
    /// <summary>
    /// Keeps fields read from the wire whose tags this message does not recognise, so they can be
    /// written back out; null when none were seen.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "PrimaryController" field.</summary>
    public const int PrimaryControllerFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with the length-delimited wire type, (1 &lt;&lt; 3) | 2, so this codec
    /// writes the primary list packed.
    /// </summary>
    private static readonly pb::FieldCodec<uint> _repeated_primaryController_codec
        = pb::FieldCodec.ForUInt32(10);
    private readonly pbc::RepeatedField<uint> primaryController_ = new pbc::RepeatedField<uint>();
    /// <summary>
    /// 主要的控制器
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Provided for compatibility")]
    public pbc::RepeatedField<uint> PrimaryController => primaryController_;

    /// <summary>Field number for the "SecondaryController" field.</summary>
    public const int SecondaryControllerFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 with the length-delimited wire type, (2 &lt;&lt; 3) | 2, so the secondary
    /// list is also written packed.
    /// </summary>
    private static readonly pb::FieldCodec<uint> _repeated_secondaryController_codec
        = pb::FieldCodec.ForUInt32(18);
    private readonly pbc::RepeatedField<uint> secondaryController_ = new pbc::RepeatedField<uint>();
    /// <summary>
    /// 辅助控制器
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly", Justification = "Provided for compatibility")]
    public pbc::RepeatedField<uint> SecondaryController => secondaryController_;

    private static nint[] stateTable;
/// <summary>
/// Final sizing step: returns the running size it is given and ends the sequence.
/// </summary>
private static int ReturnSize(ref int next, ref int exit, ref int mode, ref int size, EntityConnectedInterfaces message)
    {
        int result = size;
        exit = 0;
        return result;
    }

/// <summary>
/// Builds the copy with the constructor that takes a source message and finishes.
/// </summary>
private static EntityConnectedInterfaces CloneMessage(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces source)
    {
        EntityConnectedInterfaces clone = new EntityConnectedInterfaces(source);
        exit = 0;
        return clone;
    }

/// <summary>
/// Last write step, reached after the repeated fields and any unknown fields are written; it only
/// ends the sequence.
/// </summary>
private static void FinishWrite(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces message, ref pb::WriteContext output)
    {
        exit = 0;
    }

/// <summary>
/// Merge entry test: next becomes 30 when other is null and 31 otherwise, so a null source can
/// branch straight past the copying.
/// </summary>
private static void CheckMergeSource(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        int notNull;
        if (other != null) notNull = 1; else {
            notNull = 0;
        }
        int state = notNull * 1 + 30;
        next = state;
    }

/// <summary>
/// Moves parsing to state 42 without consuming input.
/// </summary>
private static void SkipToReadNextTag(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        next = 42;
    }

private static pbc::RepeatedField<uint> GetPrimaryController(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces message)
    {
        pbc::RepeatedField<uint> field = message.primaryController_;
        exit = 0;
        return field;
    }

/// <summary>
/// Hash starts at 1 and is XORed with each list's hash; because XOR is order-free, swapping the two
/// lists' contents between messages gives the same hash. next is 19 when unknown fields exist and
/// 20 when not, and the returned value is only a placeholder.
/// </summary>
private static int HashRepeatedFields(ref int next, ref int exit, ref int mode, ref int hash, EntityConnectedInterfaces message)
    {
        int value = 1;
        hash = value;
        value = hash ^ message.primaryController_.GetHashCode();
        hash = value;
        value = hash ^ message.secondaryController_.GetHashCode();
        hash = value;
        int isNull;
        if (message._unknownFields != null) isNull = 0; else {
            isNull = 1;
        }
        int state = isNull * 1 + 19;
        next = state;
        int result = default;
        return result;
    }

private static pbc::RepeatedField<uint> GetSecondaryController(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces message)
    {
        pbc::RepeatedField<uint> field = message.secondaryController_;
        exit = 0;
        return field;
    }

/// <summary>
/// object.Equals treats two null unknown-field sets as equal, so messages without unknown fields
/// compare equal here.
/// </summary>
private static bool CompareUnknownFields(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        bool result = object.Equals(message._unknownFields, other._unknownFields);
        exit = 0;
        return result;
    }

/// <summary>
/// Wire type 4 in the low three bits marks an end-group tag; such a tag gives state 35, any other
/// tag 36.
/// </summary>
private static void CheckEndGroupTag(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        int notEndGroup = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1;
        int state = notEndGroup * 1 + 35;
        next = state;
    }

/// <summary>
/// AddEntriesFrom consumes the value for the current tag, packed or single, then the next tag is
/// read so the loop can continue.
/// </summary>
private static void ReadSecondaryControllerEntries(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        message.secondaryController_.AddEntriesFrom(ref input, _repeated_secondaryController_codec);
        uint readTag = input.ReadTag();
        uint current = readTag;
        tag = current;
        int hasTag;
        if (readTag == 0u) hasTag = 0; else {
            hasTag = 1;
        }
        // A zero tag means no more input and gives state 46; any other tag gives 46 - 12 = 34.
        int state = hasTag * -12 + 46;
        next = state;
    }

/// <summary>
/// Hands the whole message to the stream's raw-message writer, which drives the write steps through
/// the write context.
/// </summary>
private static void WriteToStream(ref int next, ref int exit, ref int mode, pb::CodedOutputStream output, EntityConnectedInterfaces message)
    {
        output.WriteRawMessage(message);
        exit = 0;
    }

/// <summary>
/// next is 16 when the secondary lists differ and 17 when they are equal; the returned bool is a
/// placeholder.
/// </summary>
private static bool CompareSecondaryController(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        int state = (message.secondaryController_.Equals(other.secondaryController_) ? 1 : 0) * 1 + 16;
        next = state;
        bool result = default;
        return result;
    }

/// <summary>
/// Returns false for one of the mismatch outcomes of the equality sequence and ends it.
/// </summary>
private static bool NotEqualFirstBranch(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        bool result = false;
        exit = 0;
        return result;
    }

/// <summary>
/// Reads the primary list value or packed run for the current tag, then goes to state 45 instead of
/// reading a tag here.
/// </summary>
private static void ReadPrimaryControllerEntries(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        message.primaryController_.AddEntriesFrom(ref input, _repeated_primaryController_codec);
        next = 45;
    }

/// <summary>
/// Sends parsing to state 45 with no other effect.
/// </summary>
private static void ContinueParsing(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        next = 45;
    }

/// <summary>
/// Tag 8 is field 1 as a single varint, (1 &lt;&lt; 3) | 0; it gives state 43, any other tag falls
/// on to 38.
/// </summary>
private static void CheckPrimaryControllerUnpackedTag(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        int state = (tag == 8u ? 1 : 0) * 5 + 38;
        next = state;
    }

/// <summary>
/// Dereferences the unknown-field set, so it must only run when that set is non-null; its size is
/// added to the running total, which is returned.
/// </summary>
private static int AddUnknownFieldsSize(ref int next, ref int exit, ref int mode, ref int size, EntityConnectedInterfaces message)
    {
        int value = size + message._unknownFields.CalculateSize();
        size = value;
        int result = size;
        exit = 0;
        return result;
    }

/// <summary>
/// Writes the preserved unknown fields after the known ones; like the sizing step it needs a
/// non-null set.
/// </summary>
private static void WriteUnknownFields(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces message, ref pb::WriteContext output)
    {
        message._unknownFields.WriteTo(ref output);
        exit = 0;
    }

private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int mode)
    {
        pbr::MessageDescriptor descriptor = Descriptor;
        exit = 0;
        return descriptor;
    }

/// <summary>
/// A non-message object becomes null through the as cast, and the typed Equals then handles that
/// null.
/// </summary>
private static bool EqualsObject(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces message, object other)
    {
        bool result = message.Equals(other as EntityConnectedInterfaces);
        exit = 0;
        return result;
    }

/// <summary>
/// XORs the unknown-field set's hash into the running hash and returns it; needs a non-null set.
/// </summary>
private static int HashUnknownFields(ref int next, ref int exit, ref int mode, ref int hash, EntityConnectedInterfaces message)
    {
        int value = hash ^ message._unknownFields.GetHashCode();
        hash = value;
        int result = hash;
        exit = 0;
        return result;
    }

/// <summary>
/// Size restarts at 0 and adds each list's encoded size from its codec; next is 27 when unknown
/// fields exist and 28 when not, and the return value is a placeholder.
/// </summary>
private static int SumRepeatedFieldSizes(ref int next, ref int exit, ref int mode, ref int size, EntityConnectedInterfaces message)
    {
        int value = 0;
        size = value;
        value = size + message.primaryController_.CalculateSize(_repeated_primaryController_codec);
        size = value;
        value = size + message.secondaryController_.CalculateSize(_repeated_secondaryController_codec);
        size = value;
        int isNull;
        if (message._unknownFields != null) isNull = 0; else {
            isNull = 1;
        }
        int state = isNull * 1 + 27;
        next = state;
        int result = default;
        return result;
    }

/// <summary>
/// Another mismatch outcome of equality, returning false.
/// </summary>
private static bool NotEqualSecondBranch(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        bool result = false;
        exit = 0;
        return result;
    }

/// <summary>
/// Ends parsing, reached when no further tag is read.
/// </summary>
private static void StopParsing(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        exit = 0;
    }

/// <summary>
/// MergeFieldFrom creates the unknown-field set if it is null and stores the skipped field there,
/// then parsing goes to state 45.
/// </summary>
private static void MergeUnknownField(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
        next = 45;
    }

/// <summary>
/// Ends parsing when an end-group tag closes this message.
/// </summary>
private static void StopParsingAtEndGroup(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        exit = 0;
    }

/// <summary>
/// Tags up to 10 go to state 37 and tags above 10 to 40, splitting field 1 tags from field 2 tags;
/// for example tag 16 gives 40.
/// </summary>
private static void CheckTagAboveTen(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        int state = (tag > 10u ? 1 : 0) * 3 + 37;
        next = state;
    }

/// <summary>
/// Last merge step; only ends the sequence.
/// </summary>
private static void FinishMerge(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        exit = 0;
    }

/// <summary>
/// Equality's first test: the same reference gives state 12, a different one 13.
/// </summary>
private static bool CheckSameInstance(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        int notSame = ((other == message ? 1 : 0) + -1) * -1;
        int state = notSame * 1 + 12;
        next = state;
        bool result = default;
        return result;
    }

/// <summary>
/// Produces the JSON diagnostic text used for ToString and the debugger display.
/// </summary>
private static string FormatDiagnostic(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces message)
    {
        string text = pb::JsonFormatter.ToDiagnosticString(message);
        exit = 0;
        return text;
    }

/// <summary>
/// Tag 18 is the packed form of field 2; it gives state 44, any other tag 42.
/// </summary>
private static void CheckSecondaryControllerPackedTag(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        int state = (tag == 18u ? 1 : 0) * 2 + 42;
        next = state;
    }

/// <summary>
/// Reads the next tag and chooses 46 for zero, meaning end of input, or 34 otherwise; the tag is
/// kept in the ref parameter for the routing steps.
/// </summary>
private static void ReadNextTag(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        uint readTag = input.ReadTag();
        uint current = readTag;
        tag = current;
        int hasTag;
        if (readTag == 0u) hasTag = 0; else {
            hasTag = 1;
        }
        int state = hasTag * -12 + 46;
        next = state;
    }

/// <summary>
/// Returns the finished hash and ends the hashing sequence.
/// </summary>
private static int ReturnHashCode(ref int next, ref int exit, ref int mode, ref int hash, EntityConnectedInterfaces message)
    {
        int result = hash;
        exit = 0;
        return result;
    }

/// <summary>
/// Writes the primary list before the secondary, giving field order 1 then 2; next is 24 when
/// unknown fields exist, 25 when not.
/// </summary>
private static void WriteRepeatedFields(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces message, ref pb::WriteContext output)
    {
        message.primaryController_.WriteTo(ref output, _repeated_primaryController_codec);
        message.secondaryController_.WriteTo(ref output, _repeated_secondaryController_codec);
        int isNull;
        if (message._unknownFields != null) isNull = 0; else {
            isNull = 1;
        }
        int state = isNull * 1 + 24;
        next = state;
    }

private static pbr::MessageDescriptor LookupDescriptor(ref int next, ref int exit, ref int mode)
    {
        // Position 68 in the controller file's message type list; this index must match the order
        // of messages in that descriptor.
        pbr::MessageDescriptor descriptor = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[68];
        exit = 0;
        return descriptor;
    }

/// <summary>
/// Third mismatch outcome of equality, returning false.
/// </summary>
private static bool NotEqualThirdBranch(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        bool result = false;
        exit = 0;
        return result;
    }

/// <summary>
/// A null other gives state 10 and a non-null one 11, so null is handled before any field is read
/// from it.
/// </summary>
private static bool CheckOtherNotNull(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        int notNull;
        if (other == null) notNull = 0; else {
            notNull = 1;
        }
        int state = notNull * 1 + 10;
        next = state;
        bool result = default;
        return result;
    }

/// <summary>
/// Passes the message to the stream's raw-message reader, which runs the parsing steps through a
/// parse context.
/// </summary>
private static void ReadFromStream(ref int next, ref int exit, ref int mode, pb::CodedInputStream input, EntityConnectedInterfaces message)
    {
        input.ReadRawMessage(message);
        exit = 0;
    }

/// <summary>
/// next is 14 when the primary lists differ and 15 when equal; order and duplicates both count,
/// since the comparison is by list.
/// </summary>
private static bool ComparePrimaryController(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        int state = (message.primaryController_.Equals(other.primaryController_) ? 1 : 0) * 1 + 14;
        next = state;
        bool result = default;
        return result;
    }

/// <summary>
/// Tag 10 is the packed form of field 1; it gives state 43, any other tag 39.
/// </summary>
private static void CheckPrimaryControllerPackedTag(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        int state = (tag == 10u ? 1 : 0) * 4 + 39;
        next = state;
    }

private static pb::MessageParser<EntityConnectedInterfaces> GetParser(ref int next, ref int exit, ref int mode)
    {
        pb::MessageParser<EntityConnectedInterfaces> parser = _parser;
        // Unlike the other finishing steps, this one sets exit to 2.
        exit = 2;
        return parser;
    }

/// <summary>
/// Reached when the instances match or every compared part is equal, returning true.
/// </summary>
private static bool EqualResult(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        bool result = true;
        exit = 0;
        return result;
    }

/// <summary>
/// Tag 16 is field 2 as a single varint; it gives state 44, any other tag 41.
/// </summary>
private static void CheckSecondaryControllerUnpackedTag(ref int next, ref int exit, ref int mode, ref uint tag, EntityConnectedInterfaces message, ref pb::ParseContext input)
    {
        int state = (tag == 16u ? 1 : 0) * 3 + 41;
        next = state;
    }

private static void MergeFields(ref int next, ref int exit, ref int mode, EntityConnectedInterfaces other, EntityConnectedInterfaces message)
    {
        // Appends rather than replaces, so merging [2] into [1, 2] gives [1, 2, 2]; the cast
        // selects the sequence overload of Add.
        message.primaryController_.Add((scg::IEnumerable<uint>)other.primaryController_);
        message.secondaryController_.Add((scg::IEnumerable<uint>)other.secondaryController_);
        // MergeFrom combines both sets, allowing either to be null, and the result replaces this
        // message's set.
        message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
        exit = 0;
    }

    /// <summary>
    /// Creates fresh messages through one shared static instance.
    /// </summary>
    [global::System.Serializable]
    private sealed class Factory {
      
      public static readonly EntityConnectedInterfaces.Factory Instance = new EntityConnectedInterfaces.Factory();
      private static nint[] stateTable;
      /// <summary>
      /// Returns a new empty message with empty lists and no unknown fields.
      /// </summary>
      private static EntityConnectedInterfaces CreateInstance(ref int next, ref int exit, ref int mode)
    {
        EntityConnectedInterfaces message = new EntityConnectedInterfaces();
        exit = 0;
        return message;
    }
}

  }

}

#endregion Designer generated code
