/*
 * Holds a protobuf message with a 64-bit identifier (field 1) and a name string (field 2). Its
 * equality, hashing, size, write, merge and parse logic is split into small static step methods
 * that share ref counters. A step that branches stores the number of the following step in next,
 * and a closing step sets exit and returns the value for the whole operation. Proto3 defaults hold
 * throughout: a zero identifier or an empty name is skipped when hashing, sizing, writing and
 * merging. Unrecognised wire fields are kept in _unknownFields, and several steps branch on
 * whether that set is null.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
#region Messages
/// <summary>
/// Identifier for a system
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class SystemID : pb::IMessage<SystemID>
    , pb::IMessage
    , global::System.IEquatable<SystemID>
    , pb::IDeepCloneable<SystemID>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser instance, assigned by InitializeParser and handed out by GetParser.
  /// </summary>
  private static pb::MessageParser<SystemID> _parser;
  /// <summary>
  /// Stays null until an unknown field is parsed or merged in, so steps that hash, size or write it
  /// are preceded by a null branch.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;
  public const int IdentifierFieldNumber = 1;
  /// <summary>
  /// Backing value for field 1, read and written directly by GetIdentifierValue and
  /// SetIdentifierValue.
  /// </summary>
  private ulong identifier_;
  public const int NameFieldNumber = 2;
  private string name_;

  private static nint[] dispatchTable;
  /// <summary>
  /// Closing step of hashing that returns the value accumulated in hash by the earlier steps.
  /// </summary>
  private static int ReturnHash(ref int next, ref int exit, ref int spare, ref int hash, ref ulong identifier, SystemID message) {
    int result = hash;
    exit = 0;
    return result;
  }

  /// <summary>
  /// Chooses the next equality step from the identifier comparison: equal values give 1*1+16 = 17,
  /// different values give 16. The returned bool is only a placeholder; the final answer comes from
  /// EqualResult or a NotEqualResult step.
  /// </summary>
  private static bool CompareIdentifier(ref int next, ref int exit, ref int spare, SystemID message, SystemID other) {
    int state = (other.Identifier == message.Identifier ? 1 : 0) * 1 + 16;
    next = state;
    bool result = default;
    return result;
  }

  private static string GetNameValue(ref int next, ref int exit, ref int spare, SystemID message) {
    string result = message.name_;
    exit = 0;
    return result;
  }

  private static void CheckEndGroupTag(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    // Wire type 4 marks an end-group tag. For tag 12 (12 & 7 = 4) the expression is (1-1)*-1+53 =
    // 53; for any other wire type it is (0-1)*-1+53 = 54.
    int state = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 53;
    next = state;
  }

  /// <summary>
  /// Folds the unknown-field set into the hash with XOR and ends the hash. It dereferences
  /// _unknownFields, so it must only be reached when the set is non-null.
  /// </summary>
  private static int HashUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, ref ulong identifier, SystemID message) {
    int combined = hash ^ message._unknownFields.GetHashCode();
    hash = combined;
    int result = hash;
    exit = 0;
    return result;
  }

  private static ulong GetIdentifierValue(ref int next, ref int exit, ref int spare, SystemID message) {
    ulong result = message.identifier_;
    exit = 0;
    return result;
  }

  /// <summary>
  /// Sends parsing to step 59, the same step that ReadIdentifierField and ReadUnknownField use
  /// after consuming a field.
  /// </summary>
  private static void ContinueParsing(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    next = 59;
  }

  /// <summary>
  /// Seeds the hash with 1 before any field is mixed in. A non-zero identifier leads to step 21;
  /// zero skips to 22, so a default identifier adds nothing to the hash.
  /// </summary>
  private static int StartHash(ref int next, ref int exit, ref int spare, ref int hash, ref ulong identifier, SystemID message) {
    int seed = 1;
    hash = seed;
    int step;
    if (message.Identifier != 0UL)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 21;
    next = state;
    int result = default;
    return result;
  }

  /// <summary>
  /// Closing size step that adds the encoded length of the unknown fields; it dereferences
  /// _unknownFields and relies on a prior non-null branch.
  /// </summary>
  private static int AddUnknownFieldsSize(ref int next, ref int exit, ref int  spare, ref int size, SystemID message) {
    int total = size + message._unknownFields.CalculateSize();
    size = total;
    int result = size;
    exit = 0;
    return result;
  }

  /// <summary>
  /// Non-null unknown fields lead to step 25, where they are hashed; null leads to 26.
  /// </summary>
  private static int CheckUnknownFieldsForHash(ref int next, ref int exit, ref int spare, ref int hash, ref ulong identifier, SystemID message) {
    int step;
    if (message._unknownFields != null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 25;
    next = state;
    int result = default;
    return result;
  }

  private static void WriteIdentifierField(ref int next, ref int exit, ref int spare, SystemID message, ref pb::WriteContext output) {
    // Tag 8 is field 1 with varint wire type ((1 << 3) | 0), followed by the identifier as a
    // varint.
    output.WriteRawTag(8);
    output.WriteUInt64(message.Identifier);
    int step;
    // After the identifier, a non-empty name leads to step 32, where the name is written; an empty
    // name leads to 33.
    if (message.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 32;
    next = state;
  }

  /// <summary>
  /// Ends a merge when nothing is left to copy.
  /// </summary>
  private static void FinishMerging(ref int next, ref int exit, ref int spare, SystemID source, SystemID target) {
    exit = 0;
  }

  private static bool CompareName(ref int next, ref int exit, ref int spare, SystemID message, SystemID other) {
    int step;
    if (other.Name != message.Name)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 18;
    next = state;
    bool result = default;
    return result;
  }

  private static pb::MessageParser<SystemID> GetParser(ref int next, ref int exit, ref int spare) {
    pb::MessageParser<SystemID> parser = _parser;
    // Unlike the other closing steps, this one sets exit to 1 rather than 0.
    exit = 1;
    return parser;
  }

  private static void MergeUnknownFields(ref int next, ref int exit, ref int spare, SystemID source, SystemID target) {
    // Merges rather than replaces, so unknown fields already on the target are kept alongside
    // those from the source.
    target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
    exit = 0;
  }

  private static void WriteUnknownFields(ref int next, ref int exit, ref int spare, SystemID message, ref pb::WriteContext output) {
    message._unknownFields.WriteTo(ref output);
    exit = 0;
  }

  private static bool EqualsObject(ref int next, ref int exit, ref int spare, SystemID message, object other) {
    // The as cast turns any object that is not a SystemID into null, which the typed Equals path
    // then handles through CheckOtherNull.
    bool result = message.Equals(other as SystemID);
    exit = 0;
    return result;
  }

  private static bool CheckOtherNull(ref int next, ref int exit, ref int spare, SystemID other, SystemID message) {
    int step;
    // A null other leads to step 12, otherwise 13.
    if (other == null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 12;
    next = state;
    bool result = default;
    return result;
  }

  private static void WriteToCodedStream(ref int next, ref int exit, ref int spare, pb::CodedOutputStream output, SystemID message) {
    output.WriteRawMessage(message);
    exit = 0;
  }

  private static bool CompareUnknownFields(ref int next, ref int exit, ref int spare, SystemID other, SystemID message) {
    // object.Equals treats two null unknown-field sets as equal, so messages without unknown
    // fields compare only on identifier and name.
    bool result = object.Equals(message._unknownFields, other._unknownFields);
    exit = 0;
    return result;
  }

  private static void DispatchNameTag(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext  input) {
    // Tag 18 is field 2 with length-delimited wire type ((2 << 3) | 2): it gives 1*2+56 = 58, and
    // any other tag gives 56.
    int state = (tag == 18u ? 1 : 0) * 2 + 56;
    next = state;
  }

  private static bool CheckSameInstance(ref int next, ref int exit, ref int spare, SystemID message, SystemID other) {
    // The same reference gives (1-1)*-1+14 = 14, a different one gives (0-1)*-1+14 = 15.
    int state = ((message == other ? 1 : 0) + -1) * -1 * 1 + 14;
    next = state;
    bool result = default;
    return result;
  }

  /// <summary>
  /// One of three separate closing steps that return false; each is reached from a different failed
  /// check.
  /// </summary>
  private static bool NotEqualResult(ref int next, ref int exit, ref int spare, SystemID message, SystemID other) {
    bool result = false;
    exit = 0;
    return result;
  }

  private static void DispatchIdentifierTag(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    // Tag 8 (field 1, varint) gives 1*2+55 = 57, any other tag gives 55.
    int state = (tag == 8u ? 1 : 0) * 2 + 55;
    next = state;
  }

  private static pbr::MessageDescriptor GetReflectionDescriptor(ref int next, ref int exit, ref int spare) {
    // Looks up this message's descriptor by its position in SystemIdReflection's message list, so
    // the index depends on the declaration order in that file.
    pbr::MessageDescriptor descriptor = SystemIdReflection.Descriptor.MessageTypes[10];
    exit = 0;
    return descriptor;
  }

  private static int AddNameSize(ref int next, ref int exit, ref int spare, ref int size, SystemID message) {
    // Adds one tag byte plus the string's length prefix and bytes. For example, name "abc" costs 1
    // + (1 + 3) = 5 bytes.
    int total = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.Name));
    size = total;
    int step;
    if (message._unknownFields != null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 41;
    next = state;
    int result = default;
    return result;
  }

  private static void ReadIdentifierField(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    // Sets the identifier through its property and then continues at step 59.
    message.Identifier = input.ReadUInt64();
    next = 59;
  }

  private static int CheckUnknownFieldsForSize(ref int next, ref int exit, ref int spare, ref int size, SystemID message) {
    int step;
    if (message._unknownFields != null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 41;
    next = state;
    int result = default;
    return result;
  }

  private static void SetIdentifierValue(ref int next, ref int exit, ref int spare, SystemID message, ulong value) {
    // Writes the backing field directly, with no further steps.
    message.identifier_ = value;
    exit = 0;
  }

  private static bool EqualResult(ref int next, ref int exit, ref int spare, SystemID message, SystemID other) {
    bool result = true;
    exit = 0;
    return result;
  }

  private static void MergeNameAndUnknownFields(ref int next, ref int exit, ref int spare, SystemID source, SystemID target) {
    // Copies the name and merges the unknown fields in one step, which also closes the merge.
    target.Name = source.Name;
    target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
    exit = 0;
  }

  private static void CheckIdentifierForWrite(ref int next, ref int exit, ref int spare, SystemID message, ref pb::WriteContext output) {
    int step;
    if (message.Identifier != 0UL)
      step = 0;
    else {
      step = 1;
    }
    // A non-zero identifier leads to step 30, where it is written; zero leads to 31, so the field
    // is left out of the output.
    int state = step * 1 + 30;
    next = state;
  }

  private static int HashIdentifier(ref int next, ref int exit, ref int spare, ref int hash, ref ulong identifier, SystemID message) {
    int previous = hash;
    ulong value = message.Identifier;
    identifier = value;
    // XOR with the identifier's own hash; the value is also written back through the identifier
    // ref parameter.
    int combined = previous ^ identifier.GetHashCode();
    hash = combined;
    int step;
    if (message.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 23;
    next = state;
    int result = default;
    return result;
  }

  private static void CheckMergeSourceNull(ref int next, ref int exit, ref int spare, SystemID source, SystemID target) {
    int step;
    // A null source leads to step 44, otherwise 45, so merging from null can end without touching
    // the target.
    if (source == null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 44;
    next = state;
  }

  private static void CheckMergeName(ref int next, ref int exit, ref int spare, SystemID source, SystemID target) {
    int step;
    // A non-empty source name leads to step 48, otherwise 49, so an empty name never overwrites
    // the target's name.
    if (source.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 48;
    next = state;
  }

  private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int spare) {
    pbr::MessageDescriptor descriptor = Descriptor;
    exit = 0;
    return descriptor;
  }

  private static void ReadNextTag(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    // ReadTag returns 0 at the end of input. The expression step*-8+60 gives 60 for a zero tag and
    // 52 for any other tag.
    uint nextTag = input.ReadTag();
    uint tagValue = nextTag;
    tag = tagValue;
    int step;
    if (nextTag == 0u)
      step = 0;
    else {
      step = 1;
    }
    int state = step * -8 + 60;
    next = state;
  }

  private static void CheckNameForWrite(ref int next, ref int exit, ref int spare, SystemID message, ref pb::WriteContext output) {
    int step;
    if (message.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    // A non-empty name leads to step 32, otherwise 33.
    int state = step * 1 + 32;
    next = state;
  }

  /// <summary>
  /// A non-empty name leads to step 39, where its size is added; otherwise 40.
  /// </summary>
  private static int CheckNameForSize(ref int next, ref int exit, ref int spare, ref int size, SystemID message) {
    int step;
    if (message.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 39;
    next = state;
    int result = default;
    return result;
  }

  private static bool NotEqualResultSecond(ref int next, ref int exit, ref int spare, SystemID message, SystemID other) {
    bool result = false;
    exit = 0;
    return result;
  }

  /// <summary>
  /// A non-empty name leads to step 23, where it is hashed; otherwise 24.
  /// </summary>
  private static int CheckNameForHash(ref int next, ref int exit, ref int spare, ref int hash, ref ulong identifier, SystemID message) {
    int step;
    if (message.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 23;
    next = state;
    int result = default;
    return result;
  }

  private static int HashName(ref int next, ref int exit, ref int spare, ref int hash, ref ulong identifier, SystemID message) {
    // Mixes the name's string hash into the running value with XOR, then branches on unknown
    // fields to step 25 or 26.
    int combined = hash ^ message.Name.GetHashCode();
    hash = combined;
    int step;
    if (message._unknownFields != null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 25;
    next = state;
    int result = default;
    return result;
  }

  private static void CheckMergeIdentifier(ref int next, ref int exit, ref int spare, SystemID source, SystemID target) {
    int step;
    // A non-zero source identifier leads to step 46, otherwise 47, so zero never overwrites the
    // target.
    if (source.Identifier != 0UL)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 46;
    next = state;
  }

  private static void ReadNameField(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    // After storing the string, reads the following tag here instead of going back to step 59,
    // choosing 60 for end of input or 52 otherwise, as ReadNextTag does.
    message.Name = input.ReadString();
    uint nextTag = input.ReadTag();
    uint tagValue = nextTag;
    tag = tagValue;
    int step;
    if (nextTag == 0u)
      step = 0;
    else {
      step = 1;
    }
    int state = step * -8 + 60;
    next = state;
  }

  private static bool NotEqualResultThird(ref int next, ref int exit, ref int spare, SystemID message, SystemID other) {
    bool result = false;
    exit = 0;
    return result;
  }

  private static void CheckUnknownFieldsForWrite(ref int next, ref int exit, ref int spare, SystemID message, ref pb::WriteContext output) {
    int step;
    // Non-null unknown fields lead to step 34, where they are written; null leads to 35.
    if (message._unknownFields != null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 34;
    next = state;
  }

  private static void MergeFromCodedStream(ref int next, ref int exit, ref int spare, pb::CodedInputStream input, SystemID message) {
    input.ReadRawMessage(message);
    exit = 0;
  }

  private static void ReadUnknownField(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    // Stores a field this message does not define in the unknown set, creating the set when
    // needed, then continues at step 59.
    message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
    next = 59;
  }

  private static void InitializeParser(ref int next, ref int exit, ref int spare) {
    // The factory yields an empty message for each parse.
    _parser = new pb::MessageParser<SystemID>(() => new SystemID());
    exit = 0;
  }

  private static string FormatMessage(ref int next, ref int exit, ref int spare, SystemID message) {
    // Produces the JSON diagnostic text that the DebuggerDisplay attribute shows through ToString.
    string text = pb::JsonFormatter.ToDiagnosticString(message);
    exit = 0;
    return text;
  }

  private static void EndParsing(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    exit = 0;
  }

  private static SystemID CloneMessage(ref int next, ref int exit, ref int spare, SystemID message) {
    // Builds the copy with the copy constructor.
    SystemID clone = new SystemID(message);
    exit = 0;
    return clone;
  }

  private static void FinishParsing(ref int next, ref int exit, ref int spare, ref uint tag, SystemID message, ref pb::ParseContext input) {
    exit = 0;
  }

  private static void WriteNameField(ref int next, ref int exit, ref int spare, SystemID message, ref pb::WriteContext output) {
    // Tag 18 introduces field 2 as a length-delimited string.
    output.WriteRawTag(18);
    output.WriteString(message.Name);
    int step;
    if (message._unknownFields != null)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 34;
    next = state;
  }

  private static void FinishWriting(ref int next, ref int exit, ref int spare, SystemID message, ref pb::WriteContext output) {
    exit = 0;
  }

  private static int StartSize(ref int next, ref int exit, ref int spare, ref int size, SystemID message) {
    // Size starts at 0 because a message with only default values and no unknown fields encodes to
    // no bytes.
    int initial = 0;
    size = initial;
    int step;
    // A non-zero identifier leads to step 37, otherwise 38.
    if (message.Identifier != 0UL)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 37;
    next = state;
    int result = default;
    return result;
  }

  private static void MergeIdentifier(ref int next, ref int exit, ref int spare, SystemID source, SystemID target) {
    // Reached only for a non-zero source identifier; it then branches on the source name to step
    // 48 or 49.
    target.Identifier = source.Identifier;
    int step;
    if (source.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 48;
    next = state;
  }

  private static int ReturnSize(ref int next, ref int exit, ref int spare, ref int size, SystemID message) {
    int result = size;
    exit = 0;
    return result;
  }

  private static int AddIdentifierSize(ref int next, ref int exit, ref int spare, ref int size, SystemID message) {
    // One tag byte plus the varint length: identifier 300 needs two varint bytes, so it adds 3.
    int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.Identifier));
    size = total;
    int step;
    // A non-empty name leads to step 39, otherwise 40.
    if (message.Name.Length != 0)
      step = 0;
    else {
      step = 1;
    }
    int state = step * 1 + 39;
    next = state;
    int result = default;
    return result;
  }
}
#endregion
}
#endregion
