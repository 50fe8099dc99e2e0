/*
 * Holds a response message with two boolean flags and a repeated list of ChannelConnection
 * entries, and carries out its protobuf operations (parse, write, size, merge, equality, hash,
 * clone, descriptor access) as small static step helpers. Each helper takes the step state by
 * reference and does one piece of work on the message. It then either stores a following step
 * number in e, choosing between two numbers from a field test, or ends the run by setting i (0 in
 * each terminal helper except GetParser, which sets 1). Helpers that decide by setting e return
 * default, so their outcome is the chosen number, while terminal helpers return the operation's
 * result. None of the helpers reads or writes k.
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
public sealed partial class PreviewCreateChannelConnectionsResponse : pb::IMessage<PreviewCreateChannelConnectionsResponse>
    , pb::IBufferMessage
{
    /// <summary>
    /// Shared parser whose factory yields a fresh empty message each time, which parsing then
    /// fills; GetParser hands out this one instance.
    /// </summary>
    private static readonly pb::MessageParser<global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse> _parser = new pb::MessageParser<global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse>(() => new global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse());
    /// <summary>
    /// Fields read from the wire under an unrecognised tag; null until ReadUnknownField or a merge
    /// stores a set, which is why the write, size and hash steps test it against null before
    /// branching.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "able_to_process" field.</summary>
    public const int AbleToProcessFieldNumber = 1;
    /// <summary>
    /// Backing value of field 1, read directly by GetAbleToProcess and stored by SetAbleToProcess.
    /// </summary>
    private bool ableToProcess_;

    /// <summary>Field number for the "interuption_of_streams" field.</summary>
    public const int InteruptionOfStreamsFieldNumber = 2;
    /// <summary>
    /// Backing value of field 2, read directly by GetInteruptionOfStreams and stored by
    /// SetInteruptionOfStreams.
    /// </summary>
    private bool interuptionOfStreams_;

    /// <summary>Field number for the "not_able_to_connect" field.</summary>
    public const int NotAbleToConnectFieldNumber = 3;
    /// <summary>
    /// Tag 26 is field 3 shifted left three bits ORed with wire type 2 (length-delimited), so each
    /// ChannelConnection is written as its own tagged, length-prefixed entry and read back with
    /// ChannelConnection.Parser.
    /// </summary>
    private static readonly pb::FieldCodec<global::ElleLio.GRPC.ChannelConnection> _repeated_notAbleToConnect_codec
        = pb::FieldCodec.ForMessage(26, global::ElleLio.GRPC.ChannelConnection.Parser);
    /// <summary>
    /// Readonly, so the list object stays with the message for its lifetime; merges append into it
    /// rather than replace it.
    /// </summary>
    private readonly pbc::RepeatedField<global::ElleLio.GRPC.ChannelConnection> notAbleToConnect_ = new pbc::RepeatedField<global::ElleLio.GRPC.ChannelConnection>();

    private static nint[] stepTable;

    private static void CompleteMessageStep(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { i = 0; }

    private static void CompleteParse(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { i = 0; }

    /// <summary>
    /// Uses object.Equals, so two null unknown-field sets count as equal; the result ends the
    /// equality check.
    /// </summary>
    private static bool UnknownFieldsEqual(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { bool q = object.Equals(o._unknownFields, m._unknownFields); i = 0; return q; }

    private static void CheckNullForMerge(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse o)
    {
        // Traced: a null merge source m gives 0 + 14 + 33 = 47, a non-null one gives 48.
        e = (((((m == null) ? 0 : 1) * 1) + 14) + 33);
    }

    /// <summary>
    /// Sets e to 13 when the other message m is null and to 14 otherwise; the returned false is
    /// only a default.
    /// </summary>
    private static bool CheckNullForEquals(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { int u; if (m == null) u = 0; else { u = 1; } int q = u * 1 + 13; e = q; bool s = default; return s; }

    private static bool GetAbleToProcess(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m) { bool o = m.ableToProcess_; i = 0; return o; }

    /// <summary>
    /// The one terminal helper that sets i to 1 instead of 0.
    /// </summary>
    private static pb::MessageParser<PreviewCreateChannelConnectionsResponse> GetParser(ref int e, ref int i, ref int k) { pb::MessageParser<PreviewCreateChannelConnectionsResponse> m = _parser; i = 1; return m; }

    /// <summary>
    /// Lets the stream's ReadRawMessage drive parsing into o.
    /// </summary>
    private static void MergeFromCodedInput(ref int e, ref int i, ref int k, pb::CodedInputStream m, PreviewCreateChannelConnectionsResponse o) { m.ReadRawMessage(o); i = 0; }

    /// <summary>
    /// Writes tag 8 (field 1, varint) and the flag, then picks 35 when InteruptionOfStreams is true
    /// and 36 when false.
    /// </summary>
    private static void WriteAbleToProcess(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, ref pb::WriteContext o) { o.WriteRawTag((byte)8); o.WriteBool(m.AbleToProcess); int s; if (m.InteruptionOfStreams) s = 0; else { s = 1; } int q = s * 1 + 35; e = q; }

    /// <summary>
    /// Adds the unknown fields' encoded size to the running total m and returns that total, ending
    /// the size calculation.
    /// </summary>
    private static int AddUnknownFieldsSize(ref int e, ref int i, ref int k, ref int m, PreviewCreateChannelConnectionsResponse o) { int q = m + o._unknownFields.CalculateSize(); m = q; int s = m; i = 0; return s; }

    /// <summary>
    /// XORs the hash of AbleToProcess into the running hash m, leaving that bool in o, then picks
    /// 26 or 27 by InteruptionOfStreams.
    /// </summary>
    private static int HashAbleToProcess(ref int e, ref int i, ref int k, ref int m, ref bool o, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse s) { int q = m ^ (o = s.AbleToProcess).GetHashCode(); m = q; int u; if (s.InteruptionOfStreams) u = 0; else { u = 1; } int v = u * 1 + 26; e = v; int r = default; return r; }

    private static int ReturnHash(ref int e, ref int i, ref int k, ref int m, ref bool o, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse s) { int q = m; i = 0; return q; }

    /// <summary>
    /// Adds nothing to m and makes the same 42/43 choice as AddAbleToProcessSize.
    /// </summary>
    private static int CalculateSizeCheckInteruption(ref int e, ref int i, ref int k, ref int m, PreviewCreateChannelConnectionsResponse o) { int u; if (o.InteruptionOfStreams) u = 0; else { u = 1; } int q = u * 1 + 42; e = q; int s = default; return s; }

    private static bool ReturnNotEqual1(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { bool q = false; i = 0; return q; }

    /// <summary>
    /// Appends the source m's entries after the target o's existing ones and merges the source's
    /// unknown fields into the target's.
    /// </summary>
    private static void MergeConnectionsAndUnknownFields(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse o) { o.notAbleToConnect_.Add(m.notAbleToConnect_); o._unknownFields = pb::UnknownFieldSet.MergeFrom(o._unknownFields, m._unknownFields); i = 0; }

    /// <summary>
    /// After AddEntriesFrom consumes the entries, reads the next tag here instead of through
    /// ReadNextTag, with the same rule: tag 0 gives e = 0 * -10 + 65 = 65, any other tag gives 55.
    /// </summary>
    private static void ReadNotAbleToConnect(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { o.notAbleToConnect_.AddEntriesFrom(ref r, _repeated_notAbleToConnect_codec); uint u = r.ReadTag(); uint q = u; m = q; int s; if (u == 0u) s = 0; else { s = 1; } int v = s * -10 + 65; e = v; }

    /// <summary>
    /// The as cast yields null for an object of another type, so such a comparison becomes
    /// Equals(null).
    /// </summary>
    private static bool EqualsObject(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, object o) { bool q = m.Equals(o as PreviewCreateChannelConnectionsResponse); i = 0; return q; }

    /// <summary>
    /// Copies field 2 from source m to target o, then appends the list and merges unknown fields in
    /// the same step.
    /// </summary>
    private static void MergeInteruptionAndRest(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { o.InteruptionOfStreams = m.InteruptionOfStreams; o.notAbleToConnect_.Add(m.notAbleToConnect_); o._unknownFields = pb::UnknownFieldSet.MergeFrom(o._unknownFields, m._unknownFields); i = 0; }

    /// <summary>
    /// Adds the list's encoded size to m, then picks 44 when unknown fields exist and 45 when the
    /// set is null.
    /// </summary>
    private static int AddConnectionsSize(ref int e, ref int i, ref int k, ref int m, PreviewCreateChannelConnectionsResponse o) { int q = m + o.notAbleToConnect_.CalculateSize(_repeated_notAbleToConnect_codec); m = q; int u; if (o._unknownFields != null) u = 0; else { u = 1; } int s = u * 1 + 44; e = s; int r = default; return r; }

    /// <summary>
    /// Tag 8 gives 1 * 3 + 58 = 61; any other tag gives 58.
    /// </summary>
    private static void CheckTagAbleToProcess(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { int s = ((m == 8u ? 1 : 0) * 3 + 58); e = s; }

    /// <summary>
    /// Writes tag 16 (field 2, varint) and the flag, then every list entry through its codec; picks
    /// 37 when unknown fields exist, 38 otherwise.
    /// </summary>
    private static void WriteInteruptionAndConnections(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, ref pb::WriteContext o) { o.WriteRawTag((byte)16); o.WriteBool(m.InteruptionOfStreams); m.notAbleToConnect_.WriteTo(ref o, _repeated_notAbleToConnect_codec); int q; if (m._unknownFields != null) q = 0; else { q = 1; } int u = q * 1 + 37; e = u; }

    /// <summary>
    /// Seeds the hash with 1, then picks 24 when AbleToProcess is true and 25 when false.
    /// </summary>
    private static int InitHash(ref int e, ref int i, ref int k, ref int m, ref bool o, PreviewCreateChannelConnectionsResponse r) { int s = 1; m = s; int u; if (r.AbleToProcess) u = 0; else { u = 1; } int q = u * 1 + 24; e = q; int v = default; return v; }

    /// <summary>
    /// RepeatedField.Equals compares the lists element by element; e becomes 22 when they match and
    /// 21 when they differ.
    /// </summary>
    private static bool CompareConnections(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { int q = ((o.notAbleToConnect_.Equals(m.notAbleToConnect_) ? 1 : 0) * 1 + 21); e = q; bool s = default; return s; }

    /// <summary>
    /// Writes only the list, with the same 37/38 choice on unknown fields as
    /// WriteInteruptionAndConnections.
    /// </summary>
    private static void WriteConnections(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, ref pb::WriteContext o) { m.notAbleToConnect_.WriteTo(ref o, _repeated_notAbleToConnect_codec); int q; if (m._unknownFields != null) q = 0; else { q = 1; } int u = q * 1 + 37; e = u; }

    private static int HashCheckInteruption(ref int e, ref int i, ref int k, ref int m, ref bool o, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse s) { int v; if (s.InteruptionOfStreams) v = 0; else { v = 1; } int q = v * 1 + 26; e = q; int u = default; return u; }

    private static bool ReturnNotEqual2(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { bool q = false; i = 0; return q; }

    /// <summary>
    /// Traced: same reference gives (1 - 1) * -1 = 0, 17 &amp; 0 = 0, so e = 15; different
    /// references give (0 - 1) * -1 = 1, 17 &amp; 1 = 1, so e = 16.
    /// </summary>
    private static bool EqualsCheckSame(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { int q = (((17 ^ 0) & ((((o == m) ? 1 : 0) + -1) * -1) ^ 0) * 1 + 15); e = q; bool s = default; return s; }

    /// <summary>
    /// Adds 2 bytes: one for tag 8 and one for the encoded bool.
    /// </summary>
    private static int AddAbleToProcessSize(ref int e, ref int i, ref int k, ref int m, PreviewCreateChannelConnectionsResponse o) { int q = m + 2; m = q; int u; if (o.InteruptionOfStreams) u = 0; else { u = 1; } int s = u * 1 + 42; e = s; int r = default; return r; }

    /// <summary>
    /// Picks 51 when the source's InteruptionOfStreams is true and 52 when false.
    /// </summary>
    private static void MergeCheckInteruption(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { int q; if (m.InteruptionOfStreams) q = 0; else { q = 1; } int u = q * 1 + 51; e = u; }

    /// <summary>
    /// Starts the size at 0, then picks 40 when AbleToProcess is true and 41 when false.
    /// </summary>
    private static int InitSize(ref int e, ref int i, ref int k, ref int m, PreviewCreateChannelConnectionsResponse o) { int q = 0 ^ 0; m = q; int u; if (o.AbleToProcess) u = 0; else { u = 1; } int s = u * 1 + 40; e = s; int r = default; return r; }

    private static string ToDiagnosticString(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m) { string o = pb::JsonFormatter.ToDiagnosticString(m); i = 0; return o; }

    private static bool ReturnNotEqual3(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { bool q = false; i = 0; return q; }

    /// <summary>
    /// Wire type 4 (end group) in the low three bits gives e = 56, any other type 57; for example
    /// tag 12 (field 1, type 4) gives 56.
    /// </summary>
    private static void CheckEndGroupTag(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext s) { int u = (((((m & 7u) == 4u) ? 1 : 0) + -1) * -1 * 1 + 56); e = u; }

    private static bool ReturnEqual(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { bool q = true; i = 0; return q; }

    /// <summary>
    /// First write decision: 33 when AbleToProcess is true, 34 when false.
    /// </summary>
    private static void WriteCheckAbleToProcess(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, ref pb::WriteContext o) { int q; if (m.AbleToProcess) q = 0; else { q = 1; } int u = q * 1 + 33; e = u; }

    private static void CompleteWrite(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, ref pb::WriteContext o) { i = 0; }

    private static bool GetInteruptionOfStreams(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m) { bool o = m.interuptionOfStreams_; i = 0; return o; }

    /// <summary>
    /// Lets the stream's WriteRawMessage write o.
    /// </summary>
    private static void WriteToCodedOutput(ref int e, ref int i, ref int k, pb::CodedOutputStream m, PreviewCreateChannelConnectionsResponse o) { m.WriteRawMessage(o); i = 0; }

    /// <summary>
    /// Stores the decoded bool through the AbleToProcess property, then hands off to step 64, as
    /// ContinueParsing and ReadUnknownField also do.
    /// </summary>
    private static void ReadInteruptionOfStreams(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { o.InteruptionOfStreams = r.ReadBool(); e = 64; }

    private static global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse CloneMessage(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m) { global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse o = new PreviewCreateChannelConnectionsResponse(m); i = 0; return o; }

    private static void ContinueParsing(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { e = 64; }

    /// <summary>
    /// MergeFieldFrom returns the set holding the new field, creating one when the current set is
    /// null, so the result is stored back.
    /// </summary>
    private static void ReadUnknownField(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext s) { o._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(o._unknownFields, ref s); e = 64; }

    private static void CompleteParseAtEndGroup(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { i = 0; }

    /// <summary>
    /// Worked example: with field 2 true and two entries of 5 bytes each, the list adds 2 * (1 tag
    /// + 1 length + 5) = 14, so m grows by 2 + 14 = 16.
    /// </summary>
    private static int AddInteruptionAndConnectionsSize(ref int e, ref int i, ref int k, ref int m, PreviewCreateChannelConnectionsResponse o) { int q = m + 2; m = q; q = m + o.notAbleToConnect_.CalculateSize(_repeated_notAbleToConnect_codec); m = q; int u; if (o._unknownFields != null) u = 0; else { u = 1; } int s = u * 1 + 44; e = s; int r = default; return r; }

    private static bool ReturnNotEqual4(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { bool q = false; i = 0; return q; }

    /// <summary>
    /// Same handoff to step 64 as ReadInteruptionOfStreams.
    /// </summary>
    private static void ReadAbleToProcess(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { o.AbleToProcess = r.ReadBool(); e = 64; }

    /// <summary>
    /// XORs the unknown-field set's hash into m and returns it, ending the hash.
    /// </summary>
    private static int HashUnknownFields(ref int e, ref int i, ref int k, ref int m, ref bool o, PreviewCreateChannelConnectionsResponse r) { int s = m ^ r._unknownFields.GetHashCode(); m = s; int u = m; i = 0; return u; }

    private static void SetAbleToProcess(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, bool o) { m.ableToProcess_ = o; i = 0; }

    private static bool CompareAbleToProcess(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse o)
    {
        // e becomes 18 when both AbleToProcess values match and 17 when they differ; the returned
        // bool is only a default.
        e = (o.AbleToProcess == m.AbleToProcess ? 1 : 0) * 1 + 17;
        bool s = default;
        return s;
    }

    private static int ReturnSize(ref int e, ref int i, ref int k, ref int m, PreviewCreateChannelConnectionsResponse o) { int q = m; i = 0; return q; }

    /// <summary>
    /// Returns the message's own list object, so changes made through it change the message.
    /// </summary>
    private static pbc::RepeatedField<global::ElleLio.GRPC.ChannelConnection> GetNotAbleToConnect(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m) { pbc::RepeatedField<global::ElleLio.GRPC.ChannelConnection> o = m.notAbleToConnect_; i = 0; return o; }

    /// <summary>
    /// Picks 49 when the source's AbleToProcess is true and 50 when false.
    /// </summary>
    private static void MergeCheckAbleToProcess(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse o) { int u; if (m.AbleToProcess) u = 0; else { u = 1; } int q = u * 1 + 49; e = q; }

    /// <summary>
    /// Takes entry 60 of ControllerReflection's message type list, so this depends on the message's
    /// position in that descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int e, ref int i, ref int k) { pbr::MessageDescriptor m = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[60]; i = 0; return m; }

    /// <summary>
    /// XORs the list's hash into m, then picks 28 when unknown fields exist and 29 when the set is
    /// null.
    /// </summary>
    private static int HashConnections(ref int e, ref int i, ref int k, ref int m, ref bool o, PreviewCreateChannelConnectionsResponse r) { int s = m ^ r.notAbleToConnect_.GetHashCode(); m = s; int u; if (r._unknownFields != null) u = 0; else { u = 1; } int q = u * 1 + 28; e = q; int v = default; return v; }

    /// <summary>
    /// Tag 16 gives 1 * 3 + 59 = 62; any other tag gives 59.
    /// </summary>
    private static void CheckTagInteruption(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { int u = ((m == 16u ? 1 : 0) * 3 + 59); e = u; }

    /// <summary>
    /// Tag 26 gives 1 * 3 + 60 = 63; any other tag gives 60.
    /// </summary>
    private static void CheckTagNotAbleToConnect(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { int u = ((m == 26u ? 1 : 0) * 3 + 60); e = u; }

    private static void WriteUnknownFields(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, ref pb::WriteContext o) { m._unknownFields.WriteTo(ref o); i = 0; }

    private static void SetInteruptionOfStreams(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, bool o) { m.interuptionOfStreams_ = o; i = 0; }

    /// <summary>
    /// ReadTag yields 0 at the end of input, giving e = 65; any other tag gives 55, for example a
    /// next tag of 16 sets m = 16 and e = 55.
    /// </summary>
    private static void ReadNextTag(ref int e, ref int i, ref int k, ref uint m, PreviewCreateChannelConnectionsResponse o, ref pb::ParseContext r) { uint u = r.ReadTag(); uint q = u; m = q; int s; if (u == 0u) s = 0; else { s = 1; } int v = s * -10 + 65; e = v; }

    private static pbr::MessageDescriptor GetMessageDescriptor(ref int e, ref int i, ref int k) { pbr::MessageDescriptor m = Descriptor; i = 0; return m; }

    /// <summary>
    /// Picks 35 when InteruptionOfStreams is true and 36 when false, matching WriteAbleToProcess's
    /// choice.
    /// </summary>
    private static void WriteCheckInteruption(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, ref pb::WriteContext o) { int s; if (m.InteruptionOfStreams) s = 0; else { s = 1; } int q = s * 1 + 35; e = q; }

    /// <summary>
    /// Copies the source's AbleToProcess into the target o, then picks 51 or 52 by the source's
    /// InteruptionOfStreams.
    /// </summary>
    private static void MergeAbleToProcess(ref int e, ref int i, ref int k, PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { o.AbleToProcess = m.AbleToProcess; int q; if (m.InteruptionOfStreams) q = 0; else { q = 1; } int u = q * 1 + 51; e = u; }

    /// <summary>
    /// e becomes 20 when both InteruptionOfStreams values match and 19 when they differ.
    /// </summary>
    private static bool CompareInteruptionOfStreams(ref int e, ref int i, ref int k, global::ElleLio.GRPC.PreviewCreateChannelConnectionsResponse m, PreviewCreateChannelConnectionsResponse o) { int q = ((o.InteruptionOfStreams == m.InteruptionOfStreams ? 1 : 0) * 1 + 19); e = q; bool s = default; return s; }

    /// <summary>
    /// XORs the hashes of InteruptionOfStreams and the list into m, then picks 28 or 29 by whether
    /// unknown fields exist.
    /// </summary>
    private static int HashInteruptionAndConnections(ref int e, ref int i, ref int k, ref int m, ref bool o, PreviewCreateChannelConnectionsResponse r) { int q = m ^ (o = r.InteruptionOfStreams).GetHashCode(); m = q; q = m ^ r.notAbleToConnect_.GetHashCode(); m = q; int u; if (r._unknownFields != null) u = 0; else { u = 1; } int s = u * 1 + 28; e = s; int v = default; return v; }
}
#endregion

}
#endregion
