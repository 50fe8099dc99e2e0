/*
 * Holds a protobuf event message with a string interface id (field 1), a nested
 * NetworkInterfaceDetails message (field 2) and any unknown fields read from the wire. Each
 * protobuf operation (parse, write, size, hash, equality, merge, clone) is split into small static
 * step methods. Every step takes the same three ref integers and either stores the number of the
 * following step in next or sets exit when it has produced its result, so an operation runs as a
 * chain of numbered steps over one message. Parsing loops over tags: it reads a tag, matches it
 * against 10 or 18, reads the field or keeps it as unknown, and stops at tag 0. Size, write and
 * hash visit the interface id, then details, then unknown fields, and branch past each one that is
 * empty or null.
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
  /// Network interface update event.<br/>
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class NetworkInterfaceUpdatedEvent : pb::IMessage<NetworkInterfaceUpdatedEvent>, pb::IMessage, global::System.IEquatable<NetworkInterfaceUpdatedEvent>, pb::IDeepCloneable<NetworkInterfaceUpdatedEvent>, pb::IBufferMessage {

    /// <summary>Field number for the "interface_id" field.</summary>
    public const int InterfaceIdFieldNumber = 1;

    /// <summary>
    /// Unknown fields kept from parsing; the reference may be null, so the size, write and hash
    /// paths test it before use, while merge and equality pass it straight to
    /// UnknownFieldSet.MergeFrom and object.Equals.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    /// <summary>
    /// Backing value for field 1; a zero-length string counts as unset, which is why the size,
    /// write, merge and hash paths branch on InterfaceId.Length.
    /// </summary>
    private string interfaceId_;

    /// <summary>Field number for the "details" field.</summary>
    public const int DetailsFieldNumber = 2;

    /// <summary>
    /// Shared parser whose factory creates a fresh empty message for each parse; InitializeParser
    /// assigns an equivalent parser.
    /// </summary>
    private static pb::MessageParser<NetworkInterfaceUpdatedEvent> _parser = new pb::MessageParser<NetworkInterfaceUpdatedEvent>(() => new NetworkInterfaceUpdatedEvent());
    /// <summary>
    /// Field 2; null means absent. Presence tests read this field directly, while reads and writes
    /// of the value go through the Details property.
    /// </summary>
    private NetworkInterfaceDetails details_;
    static nint[] jumpTable;
    static void WriteToDone(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, ref pb::WriteContext output) {
      exit = 0;
    }
    /// <summary>
    /// Merges the source details into the target's existing details instead of replacing them, so
    /// under protobuf merge rules fields unset in the source keep the target's values; unknown
    /// fields are then combined into the target's set.
    /// </summary>
    static void MergeDetailsAndUnknownFields(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      target.Details.MergeFrom(other.Details);
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
      exit = 0;
    }
    static string GetInterfaceIdValue(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message) {
      string value = message.interfaceId_;
      exit = 0;
      return value;
    }
    static void MergeFromDone(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      exit = 0;
    }
    static void ParseDone(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      exit = 0;
    }
    /// <summary>
    /// Adds the encoded length of the unknown fields to the running size and returns that total as
    /// the final result.
    /// </summary>
    static int AddUnknownFieldsSize(ref int next, ref int exit, ref int spare, ref int size, NetworkInterfaceUpdatedEvent message) {
      int sum = size + message._unknownFields.CalculateSize();
      size = sum;
      int result = size;
      exit = 0;
      return result;
    }
    /// <summary>
    /// The hash starts at 1, not 0, and the next step depends on the id: a non-empty id gives step
    /// 0*1+21 = 21, an empty one gives 1*1+21 = 22.
    /// </summary>
    static int StartHashCode(ref int next, ref int exit, ref int spare, ref int hash, NetworkInterfaceUpdatedEvent message) {
      int start = 1;
      hash = start;
      int branch;
      if (message.InterfaceId.Length != 0) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 21;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// Terminal equality step that reports a match.
    /// </summary>
    static bool EqualsReturnTrue(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      bool result = true;
      exit = 0;
      return result;
    }
    /// <summary>
    /// A source with details gives step 0*3+48 = 48, and a source without them gives 1*3+48 = 51, a
    /// jump of three steps.
    /// </summary>
    static void MergeCheckSourceDetails(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int branch;
      if (other.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 3 + 48;
      next = state;
    }
    /// <summary>
    /// Stores a field with an unrecognised tag in the unknown set so WriteUnknownFields can emit it
    /// again, then moves to step 63.
    /// </summary>
    static void ParseUnknownField(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      next = 63;
    }
    /// <summary>
    /// XORs the id's hash code into the running hash, then goes to step 23 when details exist or 24
    /// when they are null.
    /// </summary>
    static int HashInterfaceId(ref int next, ref int exit, ref int spare, ref int hash, NetworkInterfaceUpdatedEvent message) {
      int combined = hash ^ message.InterfaceId.GetHashCode();
      hash = combined;
      int branch;
      if (message.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 23;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// Details present gives step 32, absent gives 33.
    /// </summary>
    static void WriteCheckDetails(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, ref pb::WriteContext output) {
      int branch;
      if (message.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 32;
      next = state;
    }
    /// <summary>
    /// Writes the whole message by handing it to the stream's WriteRawMessage.
    /// </summary>
    static void WriteToStream(ref int next, ref int exit, ref int spare, pb::CodedOutputStream output, NetworkInterfaceUpdatedEvent message) {
      output.WriteRawMessage(message);
      exit = 0;
    }
    /// <summary>
    /// A non-empty id gives step 30 and an empty one gives 31, matching proto3's rule that a
    /// default string is not written.
    /// </summary>
    static void WriteCheckInterfaceId(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, ref pb::WriteContext output) {
      int branch;
      if (message.InterfaceId.Length != 0) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 30;
      next = state;
    }
    /// <summary>
    /// Builds the JSON diagnostic text for the message through JsonFormatter.
    /// </summary>
    static string ToDiagnosticText(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message) {
      string text = pb::JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return text;
    }
    static void InitializeParser(ref int next, ref int exit, ref int spare) {
      _parser = new pb::MessageParser<NetworkInterfaceUpdatedEvent>(() => new NetworkInterfaceUpdatedEvent());
      exit = 0;
    }
    /// <summary>
    /// A null other gives step 12, and any other value gives 13.
    /// </summary>
    static bool EqualsCheckNull(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int branch;
      if (other == null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 12;
      next = state;
      bool result = default(bool);
      return result;
    }
    /// <summary>
    /// Details present gives step 39, absent gives 40.
    /// </summary>
    static int SizeCheckDetails(ref int next, ref int exit, ref int spare, ref int size, NetworkInterfaceUpdatedEvent message) {
      int branch;
      if (message.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 39;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// Unknown fields present gives step 25, null gives 26.
    /// </summary>
    static int HashCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, NetworkInterfaceUpdatedEvent message) {
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 25;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// Returns the raw details reference, which is null when field 2 is absent.
    /// </summary>
    static NetworkInterfaceDetails GetDetailsValue(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message) {
      NetworkInterfaceDetails value = message.details_;
      exit = 0;
      return value;
    }
    /// <summary>
    /// Reads field 2 into the details already present, so a second occurrence on the wire merges
    /// into the same object. It then reads the next tag: 0 (end of input) gives 0*-10+64 = 64, and
    /// any other tag gives 1*-10+64 = 54.
    /// </summary>
    static void ParseExistingDetails(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      input.ReadMessage(message.Details);
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int branch;
      if (readTag == 0u) branch = 0; else {
        branch = 1;
      }
      int state = branch * -10 + 64;
      next = state;
    }
    /// <summary>
    /// Adds one tag byte plus the length-prefixed string size; for example an id "abcd" adds 1 + (1
    /// + 4) = 6. Details present then gives step 39, absent gives 40.
    /// </summary>
    static int AddInterfaceIdSize(ref int next, ref int exit, ref int spare, ref int size, NetworkInterfaceUpdatedEvent message) {
      int sum = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.InterfaceId));
      size = sum;
      int branch;
      if (message.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 39;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// Creates a new details object and merges the source's into it, so the target never shares the
    /// source's instance; unknown fields are then combined.
    /// </summary>
    static void CopyDetailsAndUnknownFields(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      target.Details = new NetworkInterfaceDetails();
      target.Details.MergeFrom(other.Details);
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
      exit = 0;
    }
    /// <summary>
    /// Returns the shared parser and sets exit to 2 rather than 0.
    /// </summary>
    static pb::MessageParser<NetworkInterfaceUpdatedEvent> GetParser(ref int next, ref int exit, ref int spare) {
      pb::MessageParser<NetworkInterfaceUpdatedEvent> parser = _parser;
      exit = 2;
      return parser;
    }
    /// <summary>
    /// A non-empty source id gives step 46 and an empty one gives 47.
    /// </summary>
    static void MergeCheckInterfaceId(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int branch;
      if (other.InterfaceId.Length != 0) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 46;
      next = state;
    }
    /// <summary>
    /// XORs the unknown fields' hash into the running value and returns it as the final hash.
    /// </summary>
    static int HashUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, NetworkInterfaceUpdatedEvent message) {
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Fills the message from a CodedInputStream through its ReadRawMessage.
    /// </summary>
    static void MergeFromStream(ref int next, ref int exit, ref int spare, pb::CodedInputStream input, NetworkInterfaceUpdatedEvent message) {
      input.ReadRawMessage(message);
      exit = 0;
    }
    /// <summary>
    /// Stores the value without any check; assigning null marks field 2 as absent.
    /// </summary>
    static void SetDetailsValue(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, NetworkInterfaceDetails value) {
      message.details_ = value;
      exit = 0;
    }
    /// <summary>
    /// Under the protobuf key rule (field &lt;&lt; 3) | wire type, tag 10 is field 1 with wire type
    /// 2 (length-delimited). A match gives 1*2+57 = 59, and anything else gives 57.
    /// </summary>
    static void ParseCheckInterfaceIdTag(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      int state = ((tag == 10u ? 1 : 0) * 2 + 57);
      next = state;
    }
    /// <summary>
    /// Copies through the copy constructor.
    /// </summary>
    static NetworkInterfaceUpdatedEvent CloneMessage(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message) {
      NetworkInterfaceUpdatedEvent copy = new NetworkInterfaceUpdatedEvent(message);
      exit = 0;
      return copy;
    }
    static int ReturnHashCode(ref int next, ref int exit, ref int spare, ref int hash, NetworkInterfaceUpdatedEvent message) {
      int result = hash;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Takes the message type at index 4 of the NetworkInterfacesReflection file descriptor.
    /// </summary>
    static pbr::MessageDescriptor GetFileMessageDescriptor(ref int next, ref int exit, ref int spare) {
      pbr::MessageDescriptor descriptor = NetworkInterfacesReflection.Descriptor.MessageTypes[4];
      exit = 0;
      return descriptor;
    }
    /// <summary>
    /// A non-null object of another type becomes null through "as", so the typed Equals sees null.
    /// </summary>
    static bool EqualsObject(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, object other) {
      bool result = message.Equals(other as NetworkInterfaceUpdatedEvent);
      exit = 0;
      return result;
    }
    /// <summary>
    /// Adds one tag byte plus the length-prefixed details size; details that encode to 20 bytes add
    /// 1 + 1 + 20 = 22. Unknown fields present then gives step 41, null gives 42.
    /// </summary>
    static int AddDetailsSize(ref int next, ref int exit, ref int spare, ref int size, NetworkInterfaceUpdatedEvent message) {
      int sum = size + (1 + pb::CodedOutputStream.ComputeMessageSize(message.Details));
      size = sum;
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 41;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// tag &amp; 7 is the wire type, and 4 means end-group. An end-group tag gives (1-1)*-1+55 =
    /// 55, and any other gives (0-1)*-1+55 = 56.
    /// </summary>
    static void ParseCheckEndGroup(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      int state = ((((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 55);
      next = state;
    }
    /// <summary>
    /// object.Equals counts two null sets as equal and a null against a non-null set as unequal;
    /// otherwise it calls the set's own Equals.
    /// </summary>
    static bool EqualsUnknownFields(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      bool result = object.Equals(target._unknownFields, other._unknownFields);
      exit = 0;
      return result;
    }
    /// <summary>
    /// Details still null gives step 61, and existing details give 62.
    /// </summary>
    static void ParseCheckDetailsExists(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      int branch;
      if (message.details_ == null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 61;
      next = state;
    }
    static void ParseContinue(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      next = 63;
    }
    /// <summary>
    /// Writes tag byte 10 and then the length-prefixed UTF-8 string, then goes to step 32 when
    /// details exist or 33 when they don't.
    /// </summary>
    static void WriteInterfaceId(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, ref pb::WriteContext output) {
      output.WriteRawTag((byte)10);
      output.WriteString(message.InterfaceId);
      int branch;
      if (message.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 32;
      next = state;
    }
    /// <summary>
    /// Unknown fields present gives step 34, null gives 35.
    /// </summary>
    static void WriteCheckUnknownFields(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, ref pb::WriteContext output) {
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 34;
      next = state;
    }
    static int ReturnSize(ref int next, ref int exit, ref int spare, ref int size, NetworkInterfaceUpdatedEvent message) {
      int result = size;
      exit = 0;
      return result;
    }
    /// <summary>
    /// A target without details gives step 49, and one that has them gives 50.
    /// </summary>
    static void MergeCheckTargetDetails(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int branch;
      if (target.details_ == null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 49;
      next = state;
    }
    /// <summary>
    /// Creates a fresh details object before reading, for when the message has none yet. The tag
    /// that follows is traced as in ParseExistingDetails: 0 gives 64, anything else gives 54.
    /// </summary>
    static void ParseNewDetails(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      message.Details = new NetworkInterfaceDetails();
      input.ReadMessage(message.Details);
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int branch;
      if (readTag == 0u) branch = 0; else {
        branch = 1;
      }
      int state = branch * -10 + 64;
      next = state;
    }
    static pbr::MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int spare) {
      pbr::MessageDescriptor descriptor = Descriptor;
      exit = 0;
      return descriptor;
    }
    /// <summary>
    /// ReadTag returns 0 at end of input, which gives step 64; any real tag gives 54.
    /// </summary>
    static void ParseReadTag(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int branch;
      if (readTag == 0u) branch = 0; else {
        branch = 1;
      }
      int state = branch * -10 + 64;
      next = state;
    }
    static bool EqualsReturnFalse(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      bool result = false;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Each failing field check has its own terminal step, and each returns false.
    /// </summary>
    static bool EqualsReturnFalseOnInterfaceId(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      bool result = false;
      exit = 0;
      return result;
    }
    /// <summary>
    /// The same reference gives (1-1)*-1+14 = 14, and a different one gives (0-1)*-1+14 = 15.
    /// </summary>
    static bool EqualsCheckSame(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int state = ((other == target ? 1 : 0) + -1) * -1 * 1 + 14;
      next = state;
      bool result = default(bool);
      return result;
    }
    /// <summary>
    /// XORs the details' hash into the running value, then gives step 25 when unknown fields exist
    /// or 26 when they are null.
    /// </summary>
    static int HashDetails(ref int next, ref int exit, ref int spare, ref int hash, NetworkInterfaceUpdatedEvent message) {
      int combined = hash ^ message.Details.GetHashCode();
      hash = combined;
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 25;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// Tag 18 is (2 &lt;&lt; 3) | 2, field 2 length-delimited. A match gives 1*2+58 = 60, and
    /// anything else gives 58.
    /// </summary>
    static void ParseCheckDetailsTag(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      int state = ((tag == 18u ? 1 : 0) * 2 + 58);
      next = state;
    }
    /// <summary>
    /// Unknown fields present gives step 41, null gives 42.
    /// </summary>
    static int SizeCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int size, NetworkInterfaceUpdatedEvent message) {
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 41;
      next = state;
      int result = default(int);
      return result;
    }
    static void MergeUnknownFields(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
      exit = 0;
    }
    /// <summary>
    /// Writes tag byte 18 and then the length-prefixed details, then goes to step 34 or 35
    /// depending on the unknown fields.
    /// </summary>
    static void WriteDetails(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, ref pb::WriteContext output) {
      output.WriteRawTag((byte)18);
      output.WriteMessage(message.Details);
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 34;
      next = state;
    }
    /// <summary>
    /// Copies the source id and then branches the way MergeCheckSourceDetails does: details present
    /// gives 48, absent gives 51.
    /// </summary>
    static void CopyInterfaceId(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      target.InterfaceId = other.InterfaceId;
      int branch;
      if (other.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 3 + 48;
      next = state;
    }
    /// <summary>
    /// A null source gives step 44, and a non-null one gives 45.
    /// </summary>
    static void MergeCheckNull(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int branch;
      if (other == null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 44;
      next = state;
    }
    /// <summary>
    /// Details present gives step 23, absent gives 24.
    /// </summary>
    static int HashCheckDetails(ref int next, ref int exit, ref int spare, ref int hash, NetworkInterfaceUpdatedEvent message) {
      int branch;
      if (message.details_ != null) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 23;
      next = state;
      int result = default(int);
      return result;
    }
    /// <summary>
    /// The size starts at 0; a non-empty id gives step 37 and an empty one gives 38.
    /// </summary>
    static int StartSize(ref int next, ref int exit, ref int spare, ref int size, NetworkInterfaceUpdatedEvent message) {
      int start = 0;
      size = start;
      int branch;
      if (message.InterfaceId.Length != 0) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 37;
      next = state;
      int result = default(int);
      return result;
    }
    static void ParseEnd(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      exit = 0;
    }
    static bool EqualsReturnFalseOnDetails(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      bool result = false;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Equal details, both null included, give 1*1+18 = 19, and differing ones give 18. The mapping
    /// runs the opposite way from the id check, where a difference gives the lower number.
    /// </summary>
    static bool EqualsCheckDetails(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int state = (object.Equals(target.Details, other.Details) ? 1 : 0) * 1 + 18;
      next = state;
      bool result = default(bool);
      return result;
    }
    /// <summary>
    /// Reads the length-delimited string for field 1, then returns to step 63.
    /// </summary>
    static void ParseInterfaceId(ref int next, ref int exit, ref int spare, ref uint tag, NetworkInterfaceUpdatedEvent message, ref pb::ParseContext input) {
      message.InterfaceId = input.ReadString();
      next = 63;
    }
    /// <summary>
    /// Writes the unknown fields unchanged after the known fields, so they survive a
    /// parse-and-write round trip.
    /// </summary>
    static void WriteUnknownFields(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent message, ref pb::WriteContext output) {
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }
    /// <summary>
    /// The C# != operator compares strings by ordinal value; differing ids give step 16 and equal
    /// ids give 17.
    /// </summary>
    static bool EqualsCheckInterfaceId(ref int next, ref int exit, ref int spare, NetworkInterfaceUpdatedEvent other, NetworkInterfaceUpdatedEvent target) {
      int branch;
      if (target.InterfaceId != other.InterfaceId) branch = 0; else {
        branch = 1;
      }
      int state = branch * 1 + 16;
      next = state;
      bool result = default(bool);
      return result;
    }
    /// <summary>
    /// Serializable nested holder of one shared Instance; its steps create that instance and new
    /// empty messages.
    /// </summary>
    [global::System.Serializable]
    private sealed class ParserFactory {
      public static NetworkInterfaceUpdatedEvent.ParserFactory Instance;
      static nint[] jumpTable;
      /// <summary>
      /// Sets exit to 2 after storing the instance, as GetParser does.
      /// </summary>
      static void InitializeInstance(ref int next, ref int exit, ref int spare) {
        Instance = new NetworkInterfaceUpdatedEvent.ParserFactory();
        exit = 2;
      }
      /// <summary>
      /// Produces a new message with every field at its default value.
      /// </summary>
      static NetworkInterfaceUpdatedEvent CreateMessage(ref int next, ref int exit, ref int spare) {
        NetworkInterfaceUpdatedEvent message = new NetworkInterfaceUpdatedEvent();
        exit = 0;
        return message;
      }
    }
  }
  #endregion

}

#endregion Designer generated code
