/*
 * Defines a protobuf request message with no declared fields, so its parsing, sizing, writing,
 * hashing, equality and merging deal only with the unknown fields held in _unknownFields. The work
 * is split into static step methods that either set next to the step to run after them or set exit
 * to stop, and pass the current tag, size or hash between steps through ref parameters. Because no
 * tag is recognized as a field, parsed fields are handed to the unknown set, and writing emits
 * them again. The shared parser and Factory instance are static fields that their initializer
 * steps must fill before use.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class ObserveSystemIdsRequest : pb::IMessage<ObserveSystemIdsRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser instance; null until InitializeParser runs, and GetParser returns whatever it
    /// holds.
    /// </summary>
    private static pb::MessageParser<ObserveSystemIdsRequest> _parser;
    /// <summary>
    /// The only per-instance state. It is null when nothing unknown has been parsed or merged, so
    /// the size, hash and write steps branch on that.
    /// </summary>
    pb::UnknownFieldSet _unknownFields;

    static nint[] fragmentTable;
    /// <summary>
    /// An end-group tag (wire type 4 in the low three bits) yields 29; any other tag yields ((0 -
    /// 1) * -1) + 29 = 30.
    /// </summary>
    private static void ParseCheckEndGroup(ref int next, ref int exit, ref int spare, ref uint tag, ObserveSystemIdsRequest self, ref pb::ParseContext context) { int target = (((tag & 7u) == 4 ? 1 : 0) +(-1)) * -1 * 1 + 29; next = target; }
    /// <summary>
    /// The as cast makes an argument of another type null, so the typed Equals answers it through
    /// its null check.
    /// </summary>
    private static bool EqualsObject(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest self, object other) { bool result = self.Equals(other as ObserveSystemIdsRequest); exit = 0; return result; }
    private static int CalculateSizeResult(ref int next, ref int exit, ref int spare, ref int size, ObserveSystemIdsRequest self) { int result = size; exit = 0; return result; }
    private static void WriteToEnd(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest self, ref pb::WriteContext output) => exit = 0;
    private static void MergeFromCodedInput(ref int next, ref int exit, ref int spare, pb::CodedInputStream input, ObserveSystemIdsRequest self) { input.ReadRawMessage(self); exit = 0; }
    /// <summary>
    /// ReadTag returns 0 at the end of input, which gives branch 0 and next 32; any other tag gives
    /// 32 - 4 = 28 for another dispatch.
    /// </summary>
    private static void ParseReadNextTag(ref int next, ref int exit, ref int spare, ref uint tag, ObserveSystemIdsRequest self, ref pb::ParseContext context) { uint readTag = context.ReadTag(); uint current = readTag; tag = current; int branch; if (readTag == 0) branch = 0; else { branch = 1; } int target = branch * -4 + 32; next = target; }
    private static bool EqualsUnknownFields(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) { bool result = object.Equals(self._unknownFields, other._unknownFields); exit = 0; return result; }
    /// <summary>
    /// Hashing starts from 1 and routes to 13 when unknown fields exist, else to 14.
    /// </summary>
    private static int GetHashCodeStart(ref int next, ref int exit, ref int spare, ref int hash, ObserveSystemIdsRequest self) { int initial = 1; hash = initial; int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 13; next = target; int result = default; return result; }
    private static int GetHashCodeUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, ObserveSystemIdsRequest self) { int current; hash ^= self._unknownFields.GetHashCode(); current = hash; int result = current; exit = 0; return result; }
    /// <summary>
    /// Comparison with null routes to 8; a non-null argument routes to 9.
    /// </summary>
    private static bool EqualsCheckNull(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) { int branch; if (other == null) branch = 0; else { branch = 1; } int target = branch * 1 + 8; next = target; bool result = default; return result; }
    private static int CalculateSizeUnknownFields(ref int next, ref int exit, ref int spare, ref int size, ObserveSystemIdsRequest self) { int current; size += self._unknownFields.CalculateSize(); current = size; int result = current; exit = 0; return result; }
    private static string ToStringDiagnostic(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest self) { string text = pb::JsonFormatter.ToDiagnosticString(self); exit = 0; return text; }
    /// <summary>
    /// Any tag that reaches the default case continues at 31.
    /// </summary>
    private static void ParseDefaultCase(ref int next, ref int exit, ref int spare, ref uint tag, ObserveSystemIdsRequest self, ref pb::ParseContext context) => next = 31;
    private static pb::MessageParser<ObserveSystemIdsRequest> GetParser(ref int next, ref int exit, ref int spare) { pb::MessageParser<ObserveSystemIdsRequest> parser = _parser; exit = 2; return parser; }
    private static pbr::MessageDescriptor GetDescriptorProperty(ref int next, ref int exit, ref int spare) { pbr::MessageDescriptor descriptor = Descriptor; exit = 0; return descriptor; }
    private static bool EqualsCheckReference(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) { int target = ((object.ReferenceEquals(other, self) ? 1 : 0) +(-1)) * -1 * 1 + 10; next = target; bool result = default; return result; }
    private static bool EqualsReturnTrue(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) { bool result = true; exit = 0; return result; }
    /// <summary>
    /// Stores the field in the unknown set and then reads the next tag itself, applying the same
    /// routing as ParseReadNextTag: 0 goes to 32, anything else to 28.
    /// </summary>
    private static void ParseUnknownField(ref int next, ref int exit, ref int spare, ref uint tag, ObserveSystemIdsRequest self, ref pb::ParseContext context) { self._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(self._unknownFields, ref context); uint readTag = context.ReadTag(); uint current = readTag; tag = current; int branch; if (readTag == 0) branch = 0; else { branch = 1; } int target = branch * -4 + 32; next = target; }
    /// <summary>
    /// Index 0 is this message's position among the messages declared in the SystemIdReflection
    /// file descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetStaticDescriptor(ref int next, ref int exit, ref int spare) { pbr::MessageDescriptor descriptor = SystemIdReflection.Descriptor.MessageTypes[0]; exit = 0; return descriptor; }
    private static void WriteToCodedOutput(ref int next, ref int exit, ref int spare, pb::CodedOutputStream output, ObserveSystemIdsRequest self) { output.WriteRawMessage(self); exit = 0; }
    private static void WriteUnknownFields(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest self, ref pb::WriteContext output) { self._unknownFields.WriteTo(ref output); exit = 0; }
    /// <summary>
    /// A null source routes to 24; any other source routes to 25.
    /// </summary>
    private static void MergeFromCheckNull(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) { int branch; if (other == null) branch = 0; else { branch = 1; } int target = branch * 1 + 24; next = target; }
    private static bool EqualsReturnFalse(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) { bool result = false; exit = 0; return result; }
    /// <summary>
    /// Sizing starts from 0 and routes to 21 when unknown fields exist, else to 22, so an instance
    /// with none can size to 0.
    /// </summary>
    private static int CalculateSizeStart(ref int next, ref int exit, ref int spare, ref int size, ObserveSystemIdsRequest self) { int initial = 0; size = initial; int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 21; next = target; int result = default; return result; }
    private static int GetHashCodeResult(ref int next, ref int exit, ref int spare, ref int hash, ObserveSystemIdsRequest self) { int result = hash; exit = 0; return result; }
    private static void MergeFromEnd(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) => exit = 0;
    private static void MergeFromUnknownFields(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest other, ObserveSystemIdsRequest self) { self._unknownFields = pb::UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields); exit = 0; }
    private static void ParseEnd(ref int next, ref int exit, ref int spare, ref uint tag, ObserveSystemIdsRequest self, ref pb::ParseContext context) => exit = 0;
    /// <summary>
    /// Present unknown fields route to 18 and a null set to 19, so writing never dereferences a
    /// missing set.
    /// </summary>
    private static void WriteToCheckUnknownFields(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest self, ref pb::WriteContext output) { int branch; if (self._unknownFields != null) branch = 0; else { branch = 1; } int target = branch * 1 + 18; next = target; }
    private static ObserveSystemIdsRequest CloneMessage(ref int next, ref int exit, ref int spare, ObserveSystemIdsRequest source) { ObserveSystemIdsRequest copy = new ObserveSystemIdsRequest(source); exit = 0; return copy; }
    private static void InitializeParser(ref int next, ref int exit, ref int spare) { _parser = new pb::MessageParser<ObserveSystemIdsRequest>(() => new ObserveSystemIdsRequest()); exit = 0; }
    private static void ParseEndGroupReturn(ref int next, ref int exit, ref int spare, ref uint tag, ObserveSystemIdsRequest self, ref pb::ParseContext context) => exit = 0;

    [global::System.Serializable]
    private sealed partial class Factory
    {
        /// <summary>
        /// Single shared Factory, null until InitializeInstance runs.
        /// </summary>
        public static Factory Instance;
        static nint[] fragmentTable;
        static void InitializeInstance(ref int next, ref int exit, ref int spare) { Instance = new Factory(); exit = 2; }
        static ObserveSystemIdsRequest CreateMessage(ref int next, ref int exit, ref int spare) { ObserveSystemIdsRequest message = new ObserveSystemIdsRequest(); exit = 0; return message; }
    }
  }
}
#endregion Designer generated code
