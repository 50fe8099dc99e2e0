/*
 * Defines a protobuf request message with one string field, Name (field 1), split into small
 * static step methods for parsing, writing, sizing, hashing, equality and merging. Each step
 * either sets next to the number of the step to run after it, picked by arithmetic on a branch
 * flag, or sets exit to stop, sometimes also returning a value. The steps of one operation share
 * state only through the ref values they receive (running size, hash or current tag) and the
 * instance's Name and _unknownFields. The parser and the Factory instance are static fields filled
 * by their initializer steps, so those steps have to run before the fields are read.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class AddNewSystemIdRequest : pb::IMessage<AddNewSystemIdRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser instance; it stays null until InitializeParser runs, and GetParser returns
    /// whatever it holds at that moment.
    /// </summary>
    private static pb::MessageParser<AddNewSystemIdRequest> _parser;
    /// <summary>
    /// Fields read from the wire that this message does not recognize; null until one is parsed or
    /// merged in, which is why the size, hash and write steps test it before touching it.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "name" field.</summary>
    public const int NameFieldNumber = 1;
    /// <summary>
    /// Backing store for Name; it starts as the empty string, so the empty checks below treat a new
    /// message as having no name to write, size, hash or merge.
    /// </summary>
    private string name_ = "";

    static nint[] fragmentTable;
    /// <summary>
    /// The as cast turns an argument of any other type into null, so the typed Equals settles it
    /// through its null check instead of throwing.
    /// </summary>
    private static bool EqualsObject(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self, object other) { bool result = self.Equals(other as AddNewSystemIdRequest); exit = 0; return result; }
    /// <summary>
    /// Adds the unknown fields' encoded size to the running total and ends sizing, returning the
    /// total.
    /// </summary>
    private static int CalculateSizeUnknownFields(ref int next, ref int exit, ref int spare, ref int size, AddNewSystemIdRequest self) { int current; size += self._unknownFields.CalculateSize(); current = size; int result = current; exit = 0; return result; }
    private static void WriteUnknownFields(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self, ref pb::WriteContext output) { self._unknownFields.WriteTo(ref output); exit = 0; }
    private static int CalculateSizeResult(ref int next, ref int exit, ref int spare, ref int size, AddNewSystemIdRequest self) { int result = size; exit = 0; return result; }
    /// <summary>
    /// Hashing starts from 1. A non-empty Name gives branch 0 and next 17; an empty one gives
    /// branch 1 and next 18, so the Name step is skipped for an empty Name.
    /// </summary>
    private static int GetHashCodeStart(ref int next, ref int exit, ref int spare, ref int hash, AddNewSystemIdRequest self) { int initial = 1; hash = initial; int branch; if (self.Name.Length != (global::System.String.Empty).Length) branch = 0; else { branch = 1; } int target = branch * 1 + 17; next = target; int result = default; return result; }
    /// <summary>
    /// Only a non-empty Name from the source overwrites this one: non-empty routes to 36, empty to
    /// 37, so merging a message without a name keeps the current value.
    /// </summary>
    private static void MergeFromCheckName(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { int branch; if (other.Name.Length != 0) branch = 0; else { branch = 1; } int target = branch * 1 + 36; next = target; }
    private static void WriteToEnd(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self, ref pb::WriteContext output) => exit = 0;
    private static void MergeFromUnknownFields(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { self._unknownFields = pb::UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields); exit = 0; }
    /// <summary>
    /// The 1 is the single tag byte for field 1, and ComputeStringSize adds the length prefix plus
    /// the UTF-8 bytes, so Name "abc" adds 1 + 1 + 3 = 5. It then routes to 31 when unknown fields
    /// exist, else to 32.
    /// </summary>
    private static int CalculateSizeName(ref int next, ref int exit, ref int spare, ref int size, AddNewSystemIdRequest self) { int current; size += 1 + pb::CodedOutputStream.ComputeStringSize(self.Name); current = size; int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 31; next = target; int result = default; return result; }
    /// <summary>
    /// A null source routes to 34; any other source routes to 35.
    /// </summary>
    private static void MergeFromCheckNull(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { int branch; if (other == null) branch = 0; else { branch = 1; } int target = branch * 1 + 34; next = target; }
    /// <summary>
    /// Reads the string value, then the following tag. ReadTag gives 0 at the end of input, which
    /// routes to 46 (branch 0); any other tag routes to 46 - 6 = 40 to be dispatched again.
    /// </summary>
    private static void ParseName(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) { self.Name = context.ReadString(); uint readTag = context.ReadTag(); uint current = readTag; tag = current; int branch; if (readTag == 0) branch = 0; else { branch = 1; } int target = branch * -6 + 46; next = target; }
    private static void WriteToCodedOutput(ref int next, ref int exit, ref int spare, pb::CodedOutputStream output, AddNewSystemIdRequest self) { output.WriteRawMessage(self); exit = 0; }
    /// <summary>
    /// XORs the Name's string hash into the running hash, then routes to 19 when unknown fields are
    /// present, else to 20.
    /// </summary>
    private static int GetHashCodeName(ref int next, ref int exit, ref int spare, ref int hash, AddNewSystemIdRequest self) { int current; hash ^= self.Name.GetHashCode(); current = hash; int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 19; next = target; int result = default; return result; }
    private static void MergeFromEnd(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) => exit = 0;
    /// <summary>
    /// Tag 10 is field number 1 shifted left three bits, combined with wire type 2
    /// (length-delimited): (1 &lt;&lt; 3) | 2 = 10.
    /// </summary>
    private static void WriteName(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self, ref pb::WriteContext output) { output.WriteRawTag(10); output.WriteString(self.Name); int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 26; next = target; }
    /// <summary>
    /// The same reference gives ((1 - 1) * -1) + 12 = 12; a different one gives ((0 - 1) * -1) + 12
    /// = 13.
    /// </summary>
    private static bool EqualsCheckReference(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { int target = ((object.ReferenceEquals(other, self) ? 1 : 0) +(-1)) * -1 * 1 + 12; next = target; bool result = default; return result; }
    /// <summary>
    /// Wire type 4 in the low three bits marks an end-group tag. That case yields (1 - 1) * -1 + 41
    /// = 41, and any other tag yields 42.
    /// </summary>
    private static void ParseCheckEndGroup(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) { int target = (((tag & 7u) == 4 ? 1 : 0) +(-1)) * -1 * 1 + 41; next = target; }
    private static bool EqualsReturnTrue(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { bool result = true; exit = 0; return result; }
    private static pb::MessageParser<AddNewSystemIdRequest> GetParser(ref int next, ref int exit, ref int spare) { pb::MessageParser<AddNewSystemIdRequest> parser = _parser; exit = 2; return parser; }
    private static void ParseEnd(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) => exit = 0;
    private static void MergeFromCodedInput(ref int next, ref int exit, ref int spare, pb::CodedInputStream input, AddNewSystemIdRequest self) { input.ReadRawMessage(self); exit = 0; }
    private static int CalculateSizeCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int size, AddNewSystemIdRequest self) { int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 31; next = target; int result = default; return result; }
    /// <summary>
    /// Sizing starts from 0 and routes to 29 when Name is non-empty or to 30 when it is empty, so
    /// an empty Name costs no bytes.
    /// </summary>
    private static int CalculateSizeStart(ref int next, ref int exit, ref int spare, ref int size, AddNewSystemIdRequest self) { int initial = 0; size = initial; int branch; if (self.Name.Length != (global::System.String.Empty).Length) branch = 0; else { branch = 1; } int target = branch * 1 + 29; next = target; int result = default; return result; }
    private static void WriteToCheckUnknownFields(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self, ref pb::WriteContext output) { int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 26; next = target; }
    private static void InitializeParser(ref int next, ref int exit, ref int spare) { _parser = new pb::MessageParser<AddNewSystemIdRequest>(() => new AddNewSystemIdRequest()); exit = 0; }
    private static bool EqualsReturnFalse(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { bool result = false; exit = 0; return result; }
    private static int GetHashCodeResult(ref int next, ref int exit, ref int spare, ref int hash, AddNewSystemIdRequest self) { int result = hash; exit = 0; return result; }
    private static string ToStringDiagnostic(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self) { string text = pb::JsonFormatter.ToDiagnosticString(self); exit = 0; return text; }
    /// <summary>
    /// Copies Name and also folds in the source's unknown fields before stopping, so this path
    /// finishes both parts of the merge in one step.
    /// </summary>
    private static void MergeFromName(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { self.Name = other.Name; self._unknownFields = pb::UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields); exit = 0; }
    /// <summary>
    /// Comparison with null routes to 10; a non-null argument routes to 11.
    /// </summary>
    private static bool EqualsCheckNull(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { int branch; if (other == null) branch = 0; else { branch = 1; } int target = branch * 1 + 10; next = target; bool result = default; return result; }
    private static AddNewSystemIdRequest CloneMessage(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest source) { AddNewSystemIdRequest copy = new AddNewSystemIdRequest(source); exit = 0; return copy; }
    /// <summary>
    /// Index 1 is this message's position among the messages declared in the SystemIdReflection
    /// file descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetStaticDescriptor(ref int next, ref int exit, ref int spare) { pbr::MessageDescriptor descriptor = SystemIdReflection.Descriptor.MessageTypes[1]; exit = 0; return descriptor; }
    /// <summary>
    /// A non-empty Name routes to 24 and an empty one to 25, so a default Name is left off the
    /// wire.
    /// </summary>
    private static void WriteToCheckName(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self, ref pb::WriteContext output) { int branch; if (self.Name.Length != 0) branch = 0; else { branch = 1; } int target = branch * 1 + 24; next = target; }
    private static int GetHashCodeCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, AddNewSystemIdRequest self) { int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 19; next = target; int result = default; return result; }
    private static bool EqualsUnknownFields(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { bool result = object.Equals(self._unknownFields, other._unknownFields); exit = 0; return result; }
    /// <summary>
    /// Uses the same routing as after reading Name: tag 0 (end of input) goes to 46, anything else
    /// to 40.
    /// </summary>
    private static void ParseReadNextTag(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) { uint readTag = context.ReadTag(); uint current = readTag; tag = current; int branch; if (readTag == 0) branch = 0; else { branch = 1; } int target = branch * -6 + 46; next = target; }
    /// <summary>
    /// Any tag not matched elsewhere continues at 45.
    /// </summary>
    private static void ParseDefaultCase(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) => next = 45;
    private static void ParseEndGroupReturn(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) => exit = 0;
    private static pbr::MessageDescriptor GetDescriptorProperty(ref int next, ref int exit, ref int spare) { pbr::MessageDescriptor descriptor = Descriptor; exit = 0; return descriptor; }
    /// <summary>
    /// Tag 10 is the only tag read as Name: it yields 1 * 1 + 43 = 44, and every other tag yields
    /// 43.
    /// </summary>
    private static void ParseCheckNameTag(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) { int target = (tag == 10 ? 1 : 0) * 1 + 43; next = target; }
    /// <summary>
    /// Keeps the unrecognized field so a later write can emit it again, then continues at 45, the
    /// same step the default case goes to.
    /// </summary>
    private static void ParseUnknownField(ref int next, ref int exit, ref int spare, ref uint tag, AddNewSystemIdRequest self, ref pb::ParseContext context) { self._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(self._unknownFields, ref context); next = 45; }
    private static bool EqualsFieldMismatch(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { bool result = false; exit = 0; return result; }
    /// <summary>
    /// String inequality compares by value. A mismatch routes to 14 and a match to 15.
    /// </summary>
    private static bool EqualsCheckName(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest other, AddNewSystemIdRequest self) { int branch; if (self.Name != other.Name) branch = 0; else { branch = 1; } int target = branch * 1 + 14; next = target; bool result = default; return result; }
    /// <summary>
    /// XORs in the unknown fields' hash and returns the final value, which ends hashing.
    /// </summary>
    private static int GetHashCodeUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, AddNewSystemIdRequest self) { int current; hash ^= self._unknownFields.GetHashCode(); current = hash; int result = current; exit = 0; return result; }
    private static string GetName(ref int next, ref int exit, ref int spare, AddNewSystemIdRequest self) { string value = self.name_; exit = 0; return value; }

    [global::System.Serializable]
    private sealed partial class Factory
    {
        /// <summary>
        /// Single shared Factory, null until InitializeInstance runs.
        /// </summary>
        public static Factory Instance;
        static nint[] fragmentTable;
        static void InitializeInstance(ref int next, ref int exit, ref int spare) { Instance = new Factory(); exit = 2; }
        static AddNewSystemIdRequest CreateMessage(ref int next, ref int exit, ref int spare) { AddNewSystemIdRequest message = new AddNewSystemIdRequest(); exit = 0; return message; }
    }
  }
}
#endregion Designer generated code
