/*
 * Implements the protobuf message Configuration, which has a string name (field 1) and a bool
 * is_selected (field 2), as a set of small static steps. Each step does one part of parsing,
 * writing, sizing, hashing, equality or merging. It then either stores the number of the following
 * step in `next` or sets `exit` to end the sequence, so the order of work is carried by those step
 * numbers. An empty name or a false flag is skipped when sizing, writing and hashing. Fields the
 * schema doesn't match are kept in `_unknownFields` and written back after the known ones.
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
  public sealed partial class Configuration : pb::IMessage<Configuration>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser instance. It is static with no inline value, so it stays null until
    /// InitializeParser assigns it, and GetParser returns null before that call.
    /// </summary>
    private static pb::MessageParser<Configuration> _parser;
    /// <summary>
    /// Holds fields whose tags matched neither known field. It is null until ParseUnknownField or a
    /// merge creates it, which is why the hash, size and write paths test it for null before using
    /// it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>
    /// XORs the unknown-field set's hash into the running hash and returns the result as the final
    /// hash. It dereferences `_unknownFields` without a check, so it must only be reached through
    /// the non-null branch.
    /// </summary>
    private static int HashAddUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, ref bool value, Configuration message) {
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Writes the stored unknown fields after the known ones, so fields this schema doesn't name
    /// survive a parse-then-write round trip. Like the hash step, it assumes `_unknownFields` is
    /// non-null.
    /// </summary>
    private static void WriteUnknownFields(ref int next, ref int exit, ref int spare, Configuration message, ref pb::WriteContext output) {
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }
    /// <summary>
    /// XORs the name's hash into the running hash. It then goes to step 23 when IsSelected is true
    /// and step 24 when it is false (branch 0 or 1, plus 23).
    /// </summary>
    private static int HashAddName(ref int next, ref int exit, ref int spare, ref int hash, ref bool value, Configuration message) {
      int combined = hash ^ message.Name.GetHashCode();
      hash = combined;
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 23;
      next = target;
      int result = default;
      return result;
    }
    private static void ParseExit(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      exit = 0;
    }
    private static bool EqualsMismatch(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      bool result = false;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Stores the value through CheckNotNull, so a null name throws instead of being kept. The
    /// five-character array filled below becomes the parameter name passed to that check.
    /// </summary>
    private static void SetName(ref int next, ref int exit, ref int spare, ref object buffer, Configuration message, string value) {
      Configuration target = message;
      string text = value;
      char[] chars = new char[5];
      object boxed = chars;
      buffer = boxed;
      ((char[])buffer)[0] = (char)(184u ^ 206u);
      ((char[])buffer)[1] = (char)(35u ^ 66u);
      ((char[])buffer)[2] = (char)(78u ^ 34u);
      ((char[])buffer)[3] = (char)(251u ^ 142u);
      ((char[])buffer)[4] = (char)(10u ^ 111u);
      target.name_ = pb::ProtoPreconditions.CheckNotNull<string>(text, new string(chars));
      exit = 0;
    }
    /// <summary>
    /// Merge step that goes to step 46 when the source `message` has a non-empty name and to step
    /// 47 otherwise, so an empty source name never overwrites the target's name.
    /// </summary>
    private static void MergeCheckName(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      int branch;
      if (message.Name.Length != 0) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 46;
      next = target;
    }
    private static bool EqualsDiffer(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      bool result = false;
      exit = 0;
      return result;
    }
    private static pbr::MessageDescriptor GetInstanceDescriptor(ref int next, ref int exit, ref int spare) {
      pbr::MessageDescriptor result = Descriptor;
      exit = 0;
      return result;
    }
    /// <summary>
    /// A tag's low three bits hold its wire type, and 4 marks an end-group. Example: tag 12 gives
    /// (1 - 1) * -1 + 53 = 53, while tag 10 gives (0 - 1) * -1 + 53 = 54.
    /// </summary>
    private static void ParseCheckEndGroup(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      int target = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 53;
      next = target;
    }
    /// <summary>
    /// ReadTag returns 0 at the end of input, which gives branch 0 and step 60. Any other tag gives
    /// 60 - 8 = 52.
    /// </summary>
    private static void ParseReadTag(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      uint read = input.ReadTag();
      uint current = read;
      tag = current;
      int branch;
      if (read == 0u) branch = 0; else {
        branch = 1;
      }
      int target = branch * -8 + 60;
      next = target;
    }
    /// <summary>
    /// Step 12 when `other` is null, else 13.
    /// </summary>
    private static bool EqualsCheckNull(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      int branch;
      if (other == null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 12;
      next = target;
      bool result = default;
      return result;
    }
    /// <summary>
    /// Size starts at 0. The next step is 37 when the name is non-empty and 38 otherwise, mirroring
    /// the write path, which skips an empty name.
    /// </summary>
    private static int SizeStart(ref int next, ref int exit, ref int spare, ref int size, Configuration message) {
      int initial = 0;
      size = initial;
      int branch;
      if (message.Name.Length != 0) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 37;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// Copies the message through the copy constructor and ends the sequence with that copy as the
    /// result.
    /// </summary>
    private static Configuration CloneMessage(ref int next, ref int exit, ref int spare, Configuration message) {
      Configuration result = new Configuration(message);
      exit = 0;
      return result;
    }
    /// <summary>
    /// In the merge steps, `message` is the source and `other` the target, as MergeName shows by
    /// copying message.Name into other. This step goes to step 44 when the source is null and to
    /// step 45 otherwise.
    /// </summary>
    private static void MergeCheckNull(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      int branch;
      if (message == null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 44;
      next = target;
    }
    /// <summary>
    /// The `as` cast yields null for any object that isn't a Configuration, and that null is then
    /// passed to the typed Equals overload.
    /// </summary>
    private static bool EqualsObject(ref int next, ref int exit, ref int spare, Configuration message, object other) {
      bool result = message.Equals(other as Configuration);
      exit = 0;
      return result;
    }
    /// <summary>
    /// Tag 10 is field 1 with wire type 2 (length-delimited), which is the name. A match gives 1 *
    /// 2 + 55 = step 57, and anything else gives step 55.
    /// </summary>
    private static void ParseMatchNameTag(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      int target = (tag == 10u ? 1 : 0) * 2 + 55;
      next = target;
    }
    /// <summary>
    /// Each occurrence replaces the earlier name, so if field 1 appears twice the last value wins.
    /// Control then returns to step 59.
    /// </summary>
    private static void ParseName(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      message.Name = input.ReadString();
      next = 59;
    }
    /// <summary>
    /// The hash is seeded with 1 before any field is folded in. The next step is 21 when the name
    /// is non-empty and 22 otherwise.
    /// </summary>
    private static int HashStart(ref int next, ref int exit, ref int spare, ref int hash, ref bool value, Configuration message) {
      int initial = 1;
      hash = initial;
      int branch;
      if (message.Name.Length != 0) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 21;
      next = target;
      int result = default;
      return result;
    }
    private static bool EqualsSucceed(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      bool result = true;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Goes to step 32 when the flag is true and 33 when it is false, so a false flag adds nothing
    /// to the output.
    /// </summary>
    private static void WriteCheckIsSelected(ref int next, ref int exit, ref int spare, Configuration message, ref pb::WriteContext output) {
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 32;
      next = target;
    }
    /// <summary>
    /// Equal flags give step 19 and differing flags give step 18; this is the reverse of the name
    /// comparison's ordering.
    /// </summary>
    private static bool EqualsCompareIsSelected(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      int target = (other.IsSelected == message.IsSelected ? 1 : 0) * 1 + 18;
      next = target;
      bool result = default;
      return result;
    }
    /// <summary>
    /// Renders the message with JsonFormatter.ToDiagnosticString, a JSON form intended for display
    /// rather than for parsing back.
    /// </summary>
    private static string FormatMessage(ref int next, ref int exit, ref int spare, Configuration message) {
      string result = pb::JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return result;
    }
    /// <summary>
    /// Goes to step 48 when the source flag is true and 49 otherwise, so a false source flag leaves
    /// the target's flag unchanged.
    /// </summary>
    private static void MergeCheckIsSelected(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 48;
      next = target;
    }
    /// <summary>
    /// Copies the flag into `value` and XORs its hash into the running hash. It then goes to step
    /// 25 when unknown fields exist and 26 otherwise.
    /// </summary>
    private static int HashAddIsSelected(ref int next, ref int exit, ref int spare, ref int hash, ref bool value, Configuration message) {
      int previous = hash;
      bool selected = message.IsSelected;
      value = selected;
      int combined = previous ^ value.GetHashCode();
      hash = combined;
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 25;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// WriteRawMessage writes the fields without a length prefix and hands the work to the
    /// WriteContext-based steps.
    /// </summary>
    private static void WriteToCodedOutput(ref int next, ref int exit, ref int spare, pb::CodedOutputStream output, Configuration message) {
      output.WriteRawMessage(message);
      exit = 0;
    }
    /// <summary>
    /// Makes the same 25/26 choice as the end of HashAddIsSelected. It is used when the flag was
    /// false and therefore not hashed.
    /// </summary>
    private static int HashCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, ref bool value, Configuration message) {
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 25;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// Goes to step 30, which writes the name, when the name is non-empty, and to step 31, which
    /// skips it, otherwise.
    /// </summary>
    private static void WriteCheckName(ref int next, ref int exit, ref int spare, Configuration message, ref pb::WriteContext output) {
      int branch;
      if (message.Name.Length != 0) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 30;
      next = target;
    }
    private static void ParseContinue(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      next = 59;
    }
    /// <summary>
    /// Tag 16 is field 2 with wire type 0 (varint). A match gives 1 * 2 + 56 = step 58, and
    /// anything else gives step 56.
    /// </summary>
    private static void ParseMatchIsSelectedTag(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      int target = (tag == 16u ? 1 : 0) * 2 + 56;
      next = target;
    }
    /// <summary>
    /// Writes the tag byte 16 and then the bool as a varint. The next step is 34 when unknown
    /// fields are present and 35 otherwise.
    /// </summary>
    private static void WriteIsSelected(ref int next, ref int exit, ref int spare, Configuration message, ref pb::WriteContext output) {
      output.WriteRawTag(16);
      output.WriteBool(message.IsSelected);
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 34;
      next = target;
    }
    /// <summary>
    /// The same reference gives (1 - 1) * -1 + 14 = step 14, and a different reference gives step
    /// 15, so comparing an instance with itself skips the field checks.
    /// </summary>
    private static bool EqualsCheckSame(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      int target = ((ReferenceEquals(message, other) ? 1 : 0) + -1) * -1 * 1 + 14;
      next = target;
      bool result = default;
      return result;
    }
    private static void WriteFinish(ref int next, ref int exit, ref int spare, Configuration message, ref pb::WriteContext output) {
      exit = 0;
    }
    /// <summary>
    /// Keeps the field whose tag matched neither known field in `_unknownFields`, creating the set
    /// when it is null, then returns to step 59 for the next tag.
    /// </summary>
    private static void ParseUnknownField(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      next = 59;
    }
    private static int HashFinish(ref int next, ref int exit, ref int spare, ref int hash, ref bool value, Configuration message) {
      int result = hash;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Folds the source's unknown fields into the target's set, creating the target set when it is
    /// null.
    /// </summary>
    private static void MergeUnknownFields(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      other._unknownFields = pb::UnknownFieldSet.MergeFrom(other._unknownFields, message._unknownFields);
      exit = 0;
    }
    private static void WriteCheckUnknownFields(ref int next, ref int exit, ref int spare, Configuration message, ref pb::WriteContext output) {
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 34;
      next = target;
    }
    /// <summary>
    /// Reads entry 76 of the message types in ControllerReflection's file descriptor. That index
    /// must match this message's position in the file.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int spare) {
      pbr::MessageDescriptor result = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[76];
      exit = 0;
      return result;
    }
    private static void MergeFinish(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      exit = 0;
    }
    /// <summary>
    /// After reading the bool, this step reads the next tag itself and makes the same 60/52 choice
    /// as ParseReadTag, without a separate read-tag step.
    /// </summary>
    private static void ParseIsSelected(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      message.IsSelected = input.ReadBool();
      uint read = input.ReadTag();
      uint current = read;
      tag = current;
      int branch;
      if (read == 0u) branch = 0; else {
        branch = 1;
      }
      int target = branch * -8 + 60;
      next = target;
    }
    private static void SetIsSelected(ref int next, ref int exit, ref int spare, Configuration message, bool value) {
      message.isSelected_ = value;
      exit = 0;
    }
    private static string GetName(ref int next, ref int exit, ref int spare, Configuration message) {
      string result = message.name_;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Goes to step 39 when the flag is true and 40 otherwise, for the case where the name added no
    /// size.
    /// </summary>
    private static int SizeCheckIsSelected(ref int next, ref int exit, ref int spare, ref int size, Configuration message) {
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 39;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// object.Equals treats two nulls as equal and one null as unequal before it calls Equals, so a
    /// missing unknown-field set on both sides still compares equal.
    /// </summary>
    private static bool EqualsUnknownFields(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      bool result = object.Equals(other._unknownFields, message._unknownFields);
      exit = 0;
      return result;
    }
    private static int HashCheckIsSelected(ref int next, ref int exit, ref int spare, ref int hash, ref bool value, Configuration message) {
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 23;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// Goes to step 41 when unknown fields exist and 42 otherwise, for the case where the flag
    /// added nothing.
    /// </summary>
    private static int SizeCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int size, Configuration message) {
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 41;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// Copies a true flag into the target and also merges the unknown fields, then ends the merge.
    /// </summary>
    private static void MergeIsSelected(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      other.IsSelected = message.IsSelected;
      other._unknownFields = pb::UnknownFieldSet.MergeFrom(other._unknownFields, message._unknownFields);
      exit = 0;
    }
    /// <summary>
    /// ReadRawMessage merges fields from the stream into this existing instance, so fields already
    /// set are kept unless the stream overwrites them.
    /// </summary>
    private static void MergeFromCodedInput(ref int next, ref int exit, ref int spare, pb::CodedInputStream input, Configuration message) {
      input.ReadRawMessage(message);
      exit = 0;
    }
    /// <summary>
    /// Adds the encoded size of the unknown fields and returns the total as the final size.
    /// </summary>
    private static int SizeAddUnknownFields(ref int next, ref int exit, ref int spare, ref int size, Configuration message) {
      int total = size + message._unknownFields.CalculateSize();
      size = total;
      int result = size;
      exit = 0;
      return result;
    }
    private static bool EqualsFail(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      bool result = false;
      exit = 0;
      return result;
    }
    private static void ParseFinish(ref int next, ref int exit, ref int spare, ref uint tag, Configuration message, ref pb::ParseContext input) {
      exit = 0;
    }
    /// <summary>
    /// Adds one tag byte plus ComputeStringSize, which counts the length prefix and the UTF-8
    /// bytes. Example: the name "abc" adds 1 + (1 + 3) = 5. The next step is then 39 or 40
    /// depending on the flag.
    /// </summary>
    private static int SizeAddName(ref int next, ref int exit, ref int spare, ref int size, Configuration message) {
      int total = size + (1 + pb::CodedOutputStream.ComputeStringSize(message.Name));
      size = total;
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 39;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// Compares the names by value. A difference gives step 16 and equal names give step 17.
    /// </summary>
    private static bool EqualsCompareName(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      int branch;
      if (other.Name != message.Name) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 16;
      next = target;
      bool result = default;
      return result;
    }
    private static int SizeFinish(ref int next, ref int exit, ref int spare, ref int size, Configuration message) {
      int result = size;
      exit = 0;
      return result;
    }
    private static bool GetIsSelected(ref int next, ref int exit, ref int spare, Configuration message) {
      bool result = message.isSelected_;
      exit = 0;
      return result;
    }
    /// <summary>
    /// Unlike the other terminal steps, this one sets `exit` to 2 instead of 0.
    /// </summary>
    private static pb::MessageParser<Configuration> GetParser(ref int next, ref int exit, ref int spare) {
      pb::MessageParser<Configuration> result = _parser;
      exit = 2;
      return result;
    }
    /// <summary>
    /// Tag 16 takes one byte and the bool varint takes one byte, hence 2. A message with name "abc"
    /// and a true flag therefore sizes to 5 + 2 = 7 before unknown fields. The next step is 41 or
    /// 42.
    /// </summary>
    private static int SizeAddIsSelected(ref int next, ref int exit, ref int spare, ref int size, Configuration message) {
      int total = size + 2;
      size = total;
      int branch;
      if (message._unknownFields != null) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 41;
      next = target;
      int result = default;
      return result;
    }
    /// <summary>
    /// Copies the non-empty source name into the target. The next step is 48 or 49 depending on the
    /// source flag.
    /// </summary>
    private static void MergeName(ref int next, ref int exit, ref int spare, Configuration message, Configuration other) {
      other.Name = message.Name;
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 48;
      next = target;
    }
    /// <summary>
    /// Writes the tag byte 10 and then the length-prefixed UTF-8 name. The next step is 32 when the
    /// flag is true and 33 otherwise.
    /// </summary>
    private static void WriteName(ref int next, ref int exit, ref int spare, Configuration message, ref pb::WriteContext output) {
      output.WriteRawTag(10);
      output.WriteString(message.Name);
      int branch;
      if (message.IsSelected) branch = 0; else {
        branch = 1;
      }
      int target = branch * 1 + 32;
      next = target;
    }
    /// <summary>
    /// Builds the shared parser with a factory that creates empty instances to parse into. This
    /// must run before GetParser is used.
    /// </summary>
    private static void InitializeParser(ref int next, ref int exit, ref int spare) {
      _parser = new pb::MessageParser<Configuration>(() => new Configuration());
      exit = 0;
    }

    /// <summary>
    /// Backing store for Name. SetName only ever assigns it a non-null value.
    /// </summary>
    private string name_;
    /// <summary>Field number for the "name" field.</summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Matches original name")]
    public const int NameFieldNumber = 1;

    /// <summary>
    /// Backing store for IsSelected. It defaults to false, which the size, write and hash paths
    /// treat as absent.
    /// </summary>
    private bool isSelected_;
    /// <summary>Field number for the "is_selected" field.</summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE1006:Naming Styles", Justification = "Matches original name")]
    public const int IsSelectedFieldNumber = 2;
    private static nint[] stateTable;
  }

  #endregion
}

#endregion Designer generated code
