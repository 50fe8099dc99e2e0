/*
 * Implements a protobuf message with an enum field 1 (type) and an Any field 2 (event) as many
 * small static steps that share a set of ref ints. Each step does one piece of equality, hashing,
 * sizing, writing, merging or parsing. It then either sets next to a state number or sets exit to
 * end the run, and the caller feeds next back in to reach the following step. Check steps choose
 * the state from a null test, a test against the enum default, or a comparison of the tag just
 * read. Running results such as the size or hash stay in ref parameters between steps.
 */
#pragma warning disable 1591, 0612, 3021

#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;

namespace ElleLio.GRPC {

#region Messages
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class NetworkInterfacesEvent : pb::IMessage<NetworkInterfacesEvent>
    , pb::IBufferMessage
{
  /// <summary>
  /// Backing value for field 1, compared against the enum default by the write, size, merge and
  /// hash checks to pick the following state.
  /// </summary>
  private NetworkInterfacesEventType type_;
  /// <summary>Field number for the "type" field.</summary>
  public const int TypeFieldNumber = 1;

  /// <summary>
  /// Backing Any for field 2, where null means absent; the check steps test this field directly
  /// before any step that dereferences Event.
  /// </summary>
  private global::Google.Protobuf.WellKnownTypes.Any event_;
  /// <summary>Field number for the "event" field.</summary>
  public const int EventFieldNumber = 2;

  /// <summary>
  /// Stays null until ParseUnknownField or a merge fills it; the size, write and hash checks test
  /// it before the steps that dereference it.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  /// <summary>
  /// Null until CreateParser assigns it, and GetParser only reads it, so CreateParser has to run
  /// first.
  /// </summary>
  private static global::Google.Protobuf.MessageParser<NetworkInterfacesEvent> _parser;

  /// <summary>
  /// Plain read of the backing field; exit 0 ends the run.
  /// </summary>
  private static NetworkInterfacesEventType GetTypeValue(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message)
  {
    NetworkInterfacesEventType value = message.type_;
    exit = 0;
    return value;
  }
  private static void SetTypeValue(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEventType value)
  {
    message.type_ = value;
    exit = 0;
  }
  /// <summary>
  /// Last equality step: object.Equals treats two null unknown field sets as equal.
  /// </summary>
  private static bool EqualsCompareUnknownFields(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    bool equal = object.Equals(other._unknownFields, message._unknownFields);
    exit = 0;
    return equal;
  }
  /// <summary>
  /// Ends an equality run with false without looking at either message.
  /// </summary>
  private static bool ReturnFalseOne(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    bool result = false;
    exit = 0;
    return result;
  }
  private static bool ReturnFalseTwo(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    bool result = false;
    exit = 0;
    return result;
  }
  /// <summary>
  /// Tag 8 is field 1 with varint wire type (1 &lt;&lt; 3 | 0). Next is 32 with an event and 36
  /// without, since (1 &lt;&lt; 2) + 32 = 36.
  /// </summary>
  private static void WriteType(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, ref pb::WriteContext output)
  {
    output.WriteRawTag(8);
    output.WriteEnum((int) message.Type);
    int missing;
    if (message.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = (missing << 2) + 32;
    next = state;
  }
  private static bool ReturnFalseThree(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    bool result = false;
    exit = 0;
    return result;
  }
  /// <summary>
  /// Copies type without a test, because MergeCheckType does the default test. Next is 48 when the
  /// source has an event and 50 when it has none ((1 &lt;&lt; 1) + 48).
  /// </summary>
  private static void MergeType(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    target.Type = source.Type;
    int missing;
    if (source.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = (missing << 1) + 48;
    next = state;
  }
  private static void ParseEnd(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    exit = 0;
  }
  /// <summary>
  /// Returns the static parser and sets exit to 2, where the other finishing steps set 0.
  /// </summary>
  private static global::Google.Protobuf.MessageParser<NetworkInterfacesEvent> GetParser(ref int next, ref int exit, ref int mode)
  {
    global::Google.Protobuf.MessageParser<NetworkInterfacesEvent> parser = _parser;
    exit = 2;
    return parser;
  }
  /// <summary>
  /// Copies through the copy constructor.
  /// </summary>
  private static NetworkInterfacesEvent CloneMessage(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message)
  {
    NetworkInterfacesEvent clone = new NetworkInterfacesEvent(message);
    exit = 0;
    return clone;
  }
  /// <summary>
  /// Text comes from JsonFormatter.ToDiagnosticString.
  /// </summary>
  private static string FormatToString(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message)
  {
    string text = pb::JsonFormatter.ToDiagnosticString(message);
    exit = 0;
    return text;
  }
  /// <summary>
  /// The cast keeps any int the input holds, even one with no named enum member; state 63 follows.
  /// </summary>
  private static void ParseType(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    message.Type = (NetworkInterfacesEventType) input.ReadEnum();
    next = 63;
  }
  /// <summary>
  /// Moves to state 63 without consuming any input.
  /// </summary>
  private static void ParseContinue(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    next = 63;
  }
  private static int SizeResult(ref int next, ref int exit, ref int mode, ref int size, NetworkInterfacesEvent message)
  {
    int result = size;
    exit = 0;
    return result;
  }
  /// <summary>
  /// Gives 41 when unknown fields exist and 42 when they don't; the returned 0 carries nothing,
  /// because the total stays in size.
  /// </summary>
  private static int SizeCheckUnknownFields(ref int next, ref int exit, ref int mode, ref int size, NetworkInterfacesEvent message)
  {
    int missing;
    if (message._unknownFields != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 41;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Gives 46 when the source type is non-default and 47 when it equals the default.
  /// </summary>
  private static void MergeCheckType(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    int unset;
    if (source.Type != default(NetworkInterfacesEventType)) unset = 0; else
    {
      unset = 1;
    }
    int state = unset + 46;
    next = state;
  }
  /// <summary>
  /// Dereferences _unknownFields, so it must only be reached when that set is non-null.
  /// </summary>
  private static void WriteUnknownFields(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, ref pb::WriteContext output)
  {
    message._unknownFields.WriteTo(ref output);
    exit = 0;
  }
  /// <summary>
  /// The as cast turns any other type into null, so the typed Equals receives null for it.
  /// </summary>
  private static bool EqualsObject(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, object other)
  {
    bool equal = message.Equals(other as NetworkInterfacesEvent);
    exit = 0;
    return equal;
  }
  /// <summary>
  /// A tag of 0 means end of input. more * -10 + 64 gives 64 for 0 and 54 for any other tag.
  /// </summary>
  private static void ParseReadTag(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    uint read = input.ReadTag();
    uint value = read;
    tag = value;
    int more;
    if (read == 0u) more = 0; else
    {
      more = 1;
    }
    int state = more * -10 + 64;
    next = state;
  }
  /// <summary>
  /// Gives 17 when the types match and 16 when they differ; the returned false carries nothing.
  /// </summary>
  private static bool EqualsCompareType(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    int state = (other.Type == message.Type ? 1 : 0) + 16;
    next = state;
    bool result = default;
    return result;
  }
  /// <summary>
  /// The hash seed is 1. A set type gives 21 and a default type gives 53, since 1 &lt;&lt; 5 = 32.
  /// </summary>
  private static int HashStart(ref int next, ref int exit, ref int mode, ref int hash, ref NetworkInterfacesEventType type, NetworkInterfacesEvent message)
  {
    int initial = 1;
    hash = initial;
    int unset;
    if (message.Type != default(NetworkInterfacesEventType)) unset = 0; else
    {
      unset = 1;
    }
    int state = (unset << 5) + 21;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Gives 30 for a non-default type and 31 for the default.
  /// </summary>
  private static void WriteCheckType(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, ref pb::WriteContext output)
  {
    int unset;
    if (message.Type != default(NetworkInterfacesEventType)) unset = 0; else
    {
      unset = 1;
    }
    int state = unset + 30;
    next = state;
  }
  /// <summary>
  /// Gives 32 when an event exists and 33 when it is null.
  /// </summary>
  private static void WriteCheckEvent(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, ref pb::WriteContext output)
  {
    int missing;
    if (message.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 32;
    next = state;
  }
  /// <summary>
  /// MergeFieldFrom creates the set when it is null. The tag has already been consumed by the
  /// context, so this reads only the field body; state 63 follows.
  /// </summary>
  private static void ParseUnknownField(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
    next = 63;
  }
  /// <summary>
  /// Gives 39 when an event exists and 40 when it is null.
  /// </summary>
  private static int SizeCheckEvent(ref int next, ref int exit, ref int mode, ref int size, NetworkInterfacesEvent message)
  {
    int missing;
    if (message.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 39;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// The target has no Any yet, so a fresh one receives the source's fields. Unknown fields are
  /// folded in here too, and exit ends the merge.
  /// </summary>
  private static void MergeNewEvent(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    target.Event = new global::Google.Protobuf.WellKnownTypes.Any();
    target.Event.MergeFrom(source.Event);
    target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
    exit = 0;
  }
  /// <summary>
  /// Reuses the target's Any, so source fields merge into it rather than replace it; unknown fields
  /// are folded in as well before exit.
  /// </summary>
  private static void MergeExistingEvent(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    target.Event.MergeFrom(source.Event);
    target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
    exit = 0;
  }
  /// <summary>
  /// The factory lambda gives the parser an empty instance to fill.
  /// </summary>
  private static void CreateParser(ref int next, ref int exit, ref int mode)
  {
    _parser = new pb::MessageParser<NetworkInterfacesEvent>(() => new NetworkInterfacesEvent());
    exit = 0;
  }
  /// <summary>
  /// object.Equals handles a null on either side. Equal events give 19 and unequal ones 18.
  /// </summary>
  private static bool EqualsCompareEvent(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    int state = (object.Equals(other.Event, message.Event) ? 1 : 0) + 18;
    next = state;
    bool result = default;
    return result;
  }
  /// <summary>
  /// Tag 8 gives (1 &lt;&lt; 1) + 57 = 59; any other tag gives 57.
  /// </summary>
  private static void ParseCheckTypeTag(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    int state = ((tag == 8 ? 1 : 0) << 1) + 57;
    next = state;
  }
  /// <summary>
  /// Dereferences Event, so the event must be non-null. Next is 25 when unknown fields exist and 29
  /// when none do ((1 &lt;&lt; 2) + 25).
  /// </summary>
  private static int HashEvent(ref int next, ref int exit, ref int mode, ref int hash, ref NetworkInterfacesEventType type, NetworkInterfacesEvent message)
  {
    int combined = hash ^ message.Event.GetHashCode();
    hash = combined;
    int missing;
    if (message._unknownFields != null) missing = 0; else
    {
      missing = 1;
    }
    int state = (missing << 2) + 25;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Tag 18 is field 2 with length-delimited wire type (2 &lt;&lt; 3 | 2), so WriteMessage writes a
  /// length prefix before the body. Next is 34 with unknown fields and 36 without.
  /// </summary>
  private static void WriteEvent(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, ref pb::WriteContext output)
  {
    output.WriteRawTag(18);
    output.WriteMessage(message.Event);
    int missing;
    if (message._unknownFields != null) missing = 0; else
    {
      missing = 1;
    }
    int state = (missing << 1) + 34;
    next = state;
  }
  /// <summary>
  /// MergeFrom copes with either set being null and returns the combined set.
  /// </summary>
  private static void MergeUnknownFields(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
    exit = 0;
  }
  /// <summary>
  /// No-op finishing step for a merge.
  /// </summary>
  private static void MergeEnd(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    exit = 0;
  }
  /// <summary>
  /// Gives 61 while event is still null and 62 when an Any already exists.
  /// </summary>
  private static void ParseCheckEvent(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    int present;
    if (message.event_ == null) present = 0; else
    {
      present = 1;
    }
    int state = present + 61;
    next = state;
  }
  /// <summary>
  /// Ends an equality run with true.
  /// </summary>
  private static bool ReturnTrue(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    bool result = true;
    exit = 0;
    return result;
  }
  /// <summary>
  /// A null source gives 44 and any other 45.
  /// </summary>
  private static void MergeCheckNull(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    int present;
    if (source == null) present = 0; else
    {
      present = 1;
    }
    int state = present + 44;
    next = state;
  }
  /// <summary>
  /// The low three bits of a tag are the wire type, and 4 marks an end group. For example, tag 12
  /// gives 12 &amp; 7 = 4 and so 55; tag 8 gives 0 and so 56.
  /// </summary>
  private static void ParseCheckEndGroup(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    int state = ((tag & 7u) == 4u ? 0 : 1) + 55;
    next = state;
  }
  /// <summary>
  /// missing * 3 + 48 gives 48 when the source has an event and 51 when it has none.
  /// </summary>
  private static void MergeCheckEvent(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    int missing;
    if (source.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing * 3 + 48;
    next = state;
  }
  /// <summary>
  /// A null target event gives 49 and an existing one 50.
  /// </summary>
  private static void MergeCheckTargetEvent(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent source, NetworkInterfacesEvent target)
  {
    int present;
    if (target.event_ == null) present = 0; else
    {
      present = 1;
    }
    int state = present + 49;
    next = state;
  }
  /// <summary>
  /// Adds one byte for tag 8 plus the varint length of the value. For example, type 1 adds 1 + 1 =
  /// 2. Next is 39 or 40, by event presence.
  /// </summary>
  private static int SizeType(ref int next, ref int exit, ref int mode, ref int size, NetworkInterfacesEvent message)
  {
    int total = size + (1 + pb::CodedOutputStream.ComputeEnumSize((int) message.Type));
    size = total;
    int missing;
    if (message.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 39;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Adds one byte for tag 18 plus ComputeMessageSize, which counts the length prefix and the body.
  /// For example, an empty Any adds 1 + 1 = 2. Next is 41 or 42, by unknown field presence.
  /// </summary>
  private static int SizeEvent(ref int next, ref int exit, ref int mode, ref int size, NetworkInterfacesEvent message)
  {
    int total = size + (1 + pb::CodedOutputStream.ComputeMessageSize(message.Event));
    size = total;
    int missing;
    if (message._unknownFields != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 41;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Tag 18 gives (1 &lt;&lt; 1) + 58 = 60; any other tag gives 58.
  /// </summary>
  private static void ParseCheckEventTag(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    int state = ((tag == 18 ? 1 : 0) << 1) + 58;
    next = state;
  }
  /// <summary>
  /// Delegates to the stream's raw message writer, then exits.
  /// </summary>
  private static void WriteToStream(ref int next, ref int exit, ref int mode, pb::CodedOutputStream output, NetworkInterfacesEvent message)
  {
    output.WriteRawMessage(message);
    exit = 0;
  }
  /// <summary>
  /// Reads into the given instance, so the fields read are merged into what it already holds.
  /// </summary>
  private static void MergeFromStream(ref int next, ref int exit, ref int mode, pb::CodedInputStream input, NetworkInterfacesEvent message)
  {
    input.ReadRawMessage(message);
    exit = 0;
  }
  /// <summary>
  /// No-op finishing step for a write.
  /// </summary>
  private static void WriteEnd(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, ref pb::WriteContext output)
  {
    exit = 0;
  }
  /// <summary>
  /// A null other yields 12 and a non-null one 13.
  /// </summary>
  private static bool EqualsCheckNull(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    int present;
    if (other == null) present = 0; else
    {
      present = 1;
    }
    int state = present + 12;
    next = state;
    bool result = default;
    return result;
  }
  /// <summary>
  /// Final XOR with the unknown fields' hash, which must be non-null here; it returns the hash and
  /// exits.
  /// </summary>
  private static int HashUnknownFields(ref int next, ref int exit, ref int mode, ref int hash, ref NetworkInterfacesEventType type, NetworkInterfacesEvent message)
  {
    int combined = hash ^ message._unknownFields.GetHashCode();
    hash = combined;
    int result = hash;
    exit = 0;
    return result;
  }
  /// <summary>
  /// Returns the accumulated hash unchanged and exits.
  /// </summary>
  private static int HashResult(ref int next, ref int exit, ref int mode, ref int hash, ref NetworkInterfacesEventType type, NetworkInterfacesEvent message)
  {
    int result = hash;
    exit = 0;
    return result;
  }
  /// <summary>
  /// Gives 25 when unknown fields exist and 26 when none do.
  /// </summary>
  private static int HashCheckUnknownFields(ref int next, ref int exit, ref int mode, ref int hash, ref NetworkInterfacesEventType type, NetworkInterfacesEvent message)
  {
    int missing;
    if (message._unknownFields != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 25;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Gives 23 when an event exists and 24 when it is null.
  /// </summary>
  private static int HashCheckEvent(ref int next, ref int exit, ref int mode, ref int hash, ref NetworkInterfacesEventType type, NetworkInterfacesEvent message)
  {
    int missing;
    if (message.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 23;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// The same reference gives 14 and distinct references 15.
  /// </summary>
  private static bool EqualsCheckSame(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, NetworkInterfacesEvent other)
  {
    int state = (ReferenceEquals(message, other) ? 0 : 1) + 14;
    next = state;
    bool result = default;
    return result;
  }
  /// <summary>
  /// Reads the Descriptor property.
  /// </summary>
  private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int mode)
  {
    pbr::MessageDescriptor descriptor = Descriptor;
    exit = 0;
    return descriptor;
  }
  /// <summary>
  /// Takes entry 1 of the reflection descriptor's message types, which is the second message in
  /// that list.
  /// </summary>
  private static pbr::MessageDescriptor GetReflectionDescriptor(ref int next, ref int exit, ref int mode)
  {
    pbr::MessageDescriptor descriptor = NetworkInterfacesReflection.Descriptor.MessageTypes[1];
    exit = 0;
    return descriptor;
  }
  /// <summary>
  /// Gives 34 when unknown fields exist and 35 when none do.
  /// </summary>
  private static void WriteCheckUnknownFields(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, ref pb::WriteContext output)
  {
    int missing;
    if (message._unknownFields != null) missing = 0; else
    {
      missing = 1;
    }
    int state = missing + 34;
    next = state;
  }
  /// <summary>
  /// Dereferences the set, so it must be non-null. It adds the set's size, returns the total and
  /// exits.
  /// </summary>
  private static int SizeUnknownFields(ref int next, ref int exit, ref int mode, ref int size, NetworkInterfacesEvent message)
  {
    int total = size + message._unknownFields.CalculateSize();
    size = total;
    int result = size;
    exit = 0;
    return result;
  }
  /// <summary>
  /// Stores the reference as given; a null value leaves the field absent for the check steps.
  /// </summary>
  private static void SetEventValue(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message, global::Google.Protobuf.WellKnownTypes.Any value)
  {
    message.event_ = value;
    exit = 0;
  }
  private static global::Google.Protobuf.WellKnownTypes.Any GetEventValue(ref int next, ref int exit, ref int mode, NetworkInterfacesEvent message)
  {
    global::Google.Protobuf.WellKnownTypes.Any value = message.event_;
    exit = 0;
    return value;
  }
  /// <summary>
  /// The size starts at 0.
  /// </summary>
  private static int SizeStart(ref int next, ref int exit, ref int mode, ref int size, NetworkInterfacesEvent message)
  {
    int initial = 0;
    size = initial;
    int unset;
    if (message.Type != default(NetworkInterfacesEventType)) unset = 0; else
    {
      unset = 1;
    }
    // A non-default type gives 37 and the default 38.
    int state = unset + 37;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Also writes the type out through the ref type parameter. Next is 23 with an event and 27
  /// without ((1 &lt;&lt; 2) + 23).
  /// </summary>
  private static int HashType(ref int next, ref int exit, ref int mode, ref int hash, ref NetworkInterfacesEventType type, NetworkInterfacesEvent message)
  {
    int previous = hash;
    NetworkInterfacesEventType current = message.Type;
    type = current;
    int combined = previous ^ type.GetHashCode();
    hash = combined;
    int missing;
    if (message.event_ != null) missing = 0; else
    {
      missing = 1;
    }
    int state = (missing << 2) + 23;
    next = state;
    int result = default;
    return result;
  }
  /// <summary>
  /// Reads the payload into a fresh instance, then the next tag. It ends at 64 at end of input and
  /// 54 when more follows.
  /// </summary>
  private static void ParseNewEvent(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    message.Event = new global::Google.Protobuf.WellKnownTypes.Any();
    input.ReadMessage(message.Event);
    uint read = input.ReadTag();
    uint value = read;
    tag = value;
    int more;
    if (read == 0u) more = 0; else
    {
      more = 1;
    }
    int state = more * -10 + 64;
    next = state;
  }
  /// <summary>
  /// Same as ParseNewEvent but merges into the Any already held, so a second field 2 adds to the
  /// first; next is again 64 or 54.
  /// </summary>
  private static void ParseExistingEvent(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    input.ReadMessage(message.Event);
    uint read = input.ReadTag();
    uint value = read;
    tag = value;
    int more;
    if (read == 0u) more = 0; else
    {
      more = 1;
    }
    int state = more * -10 + 64;
    next = state;
  }
  /// <summary>
  /// No-op finishing step for a parse.
  /// </summary>
  private static void ParseFinish(ref int next, ref int exit, ref int mode, ref uint tag, NetworkInterfacesEvent message, ref pb::ParseContext input)
  {
    exit = 0;
  }

}

#endregion

}

#endregion Designer generated code
