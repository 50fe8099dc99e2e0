/*
 * Holds one protobuf message with six fields (a 64-bit address, a repeated 64-bit list, a 32-bit
 * delay, two 64-bit identifiers and a flag), and spreads its equality, hashing, sizing, writing,
 * merging and parsing work over small static step methods. The steps share the ref ints a, e and
 * m. A branching step stores a numeric code in a, while a step that ends a sequence sets e, mostly
 * to 0, and returns the result. Sizing and hashing carry their running total in ref int r, and
 * parsing carries the current wire tag in ref uint r. Most branching steps test whether a field
 * holds its default value, zero or false.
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
  public sealed partial class AvbInterface : pb::IMessage<AvbInterface>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser that builds each message from a fresh empty instance; InitializeStatics
    /// assigns an equivalent one.
    /// </summary>
    private static pb::MessageParser<AvbInterface> _parser = new pb::MessageParser<AvbInterface>(() => new AvbInterface());
    /// <summary>
    /// Fields whose tags match none of the six known ones; stays null until ParseUnknownField or a
    /// merge adds one, so the size, hash and write steps test for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "mac_address" field.</summary>
    public const int MacAddressFieldNumber = 1;
    /// <summary>
    /// Field 1 goes on the wire under tag 8, which is (1 &lt;&lt; 3) | 0, a varint.
    /// </summary>
    private ulong macAddress_;

    /// <summary>Field number for the "as_path" field.</summary>
    public const int AsPathFieldNumber = 2;
    /// <summary>
    /// Tag 18 is (2 &lt;&lt; 3) | 2, the length-delimited form protobuf uses for a packed repeated
    /// list.
    /// </summary>
    private static pb::FieldCodec<ulong> _repeated_asPath_codec
        = pb::FieldCodec.ForUInt64(18);
    /// <summary>
    /// Readonly, so merges and parses append to this list and never replace it.
    /// </summary>
    private readonly pbc::RepeatedField<ulong> asPath_ = new pbc::RepeatedField<ulong>();

    /// <summary>Field number for the "propagation_delay" field.</summary>
    public const int PropagationDelayFieldNumber = 3;
    /// <summary>
    /// Field 3 uses tag 24, (3 &lt;&lt; 3) | 0.
    /// </summary>
    private uint propagationDelay_;

    /// <summary>Field number for the "clock_identity" field.</summary>
    public const int ClockIdentityFieldNumber = 4;
    /// <summary>
    /// Field 4 uses tag 32, (4 &lt;&lt; 3) | 0.
    /// </summary>
    private ulong clockIdentity_;

    /// <summary>Field number for the "gptp_grand_leader" field.</summary>
    public const int GptpGrandLeaderFieldNumber = 5;
    /// <summary>
    /// Field 5 uses tag 40, (5 &lt;&lt; 3) | 0.
    /// </summary>
    private ulong gptpGrandLeader_;

    /// <summary>Field number for the "reports_incorrect_information" field.</summary>
    public const int ReportsIncorrectInformationFieldNumber = 6;
    /// <summary>
    /// Field 6 uses tag 48, (6 &lt;&lt; 3) | 0; a true value always costs two bytes on the wire.
    /// </summary>
    private bool reportsIncorrectInformation_;

    private static nint[] stateData;

    /// <summary>
    /// Stores 24 in a when the addresses match and 23 when they differ; the returned bool is always
    /// false and carries no result.
    /// </summary>
    private static bool EqualsMacAddress(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (s.MacAddress == r.MacAddress ? 1 : 0) * 1 + 23;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// Ends a comparison as unequal with e cleared; the other numbered NotEqual steps do exactly
    /// the same.
    /// </summary>
    private static bool NotEqual1(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = false;
    e = 0;
    return @as;
}

    /// <summary>
    /// Here r is the source and s the target, as in every MergeFrom step; a zero source grand
    /// leader gives 86, any other value 85.
    /// </summary>
    private static void MergeFromCheckGrandLeader(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (r.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 85;
      a = @as;
    }

    /// <summary>
    /// Reads a whole message from the coded stream into s through the buffer-based path, then
    /// clears e.
    /// </summary>
    private static void MergeFromStream(ref int a, ref int e, ref int m, pb::CodedInputStream r, AvbInterface s) {
      r.ReadRawMessage(s);
    e = 0;
}

    /// <summary>
    /// Tag 16 is field 2 sent as single varints, (2 &lt;&lt; 3) | 0. It gives 106, the same code
    /// ParseCheckTag18 gives tag 18, and any other tag gives 96.
    /// </summary>
    private static
    void ParseCheckTag16(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r == 16U ? 1 : 0) * 10 + 96;
      a = by;
    }

    /// <summary>
    /// Picks this message's descriptor by its position in the generated file descriptor's message
    /// list.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int a, ref int e, ref int m) {
      pbr::MessageDescriptor r = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[77];
    e = 0;
    return r;
}

    /// <summary>
    /// Copies the clock identity into the target, then branches as MergeFromCheckGrandLeader does:
    /// 86 for a zero source grand leader, 85 otherwise.
    /// </summary>
    private static void MergeFromClockIdentity(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      s.ClockIdentity = r.ClockIdentity;
      int @as = (r.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 85;
      a = @as;
    }

    /// <summary>
    /// Writes tag 24 and then the delay as a varint, so 150 becomes the bytes 0x18 0x96 0x01. Then
    /// a zero clock identity gives 56, any other 55.
    /// </summary>
    private static
    void WritePropagationDelay(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      s.WriteRawTag(24);
      s.WriteUInt32(r.PropagationDelay);
      int @as = (r.ClockIdentity != 0UL ? 0 : 1) * 1 + 55;
      a = @as;
    }

    private static bool NotEqual2(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = false;
    e = 0;
    return @as;
}

    /// <summary>
    /// A false source flag gives 88, a true one 87.
    /// </summary>
    private static void MergeFromCheckReportsIncorrectInformation(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (r.ReportsIncorrectInformation ? 0 : 1) * 1 + 87;
      a = @as;
    }

    /// <summary>
    /// Appends every source entry to the target list, so repeated merges accumulate values. Then a
    /// zero source delay gives 82, any other 81.
    /// </summary>
    private static void MergeFromAsPath(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      s.asPath_.Add(r.asPath_);
      int @as = (r.PropagationDelay != 0U ? 0 : 1) * 1 + 81;
      a = @as;
    }

    private static uint GetPropagationDelay(ref int a, ref int e, ref int m, AvbInterface r) {
      uint @as = r.propagationDelay_;
    e = 0;
    return @as;
}

    /// <summary>
    /// Leaves the running hash in r untouched; a zero grand leader gives 43, any other 42.
    /// </summary>
    private static
    int HashCheckGrandLeader(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = (cd.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 42;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Sets 104 unconditionally, the same code ParseCheckTag48 gives any tag other than 48.
    /// </summary>
    private static
    void ParseSkipToUnknown1(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      a = 104;
    }

    /// <summary>
    /// Returns the class's Descriptor property.
    /// </summary>
    private static pbr::MessageDescriptor GetMessageDescriptor(ref int a, ref int e, ref int m) {
      pbr::MessageDescriptor r = Descriptor;
    e = 0;
    return r;
}

    /// <summary>
    /// Adds one tag byte plus the varint length, so an identifier of 300 (two varint bytes) grows r
    /// by 3. Then a zero grand leader gives 71, any other 70.
    /// </summary>
    private static int SizeClockIdentity(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r + (1 + pb::CodedOutputStream.ComputeUInt64Size(s.ClockIdentity));
      r = @as;
      int cs = (s.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 70;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Stops parsing with e cleared and keeps whatever fields were read so far.
    /// </summary>
    private static
    void ParseEndGroup(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
    e = 0;
}

    /// <summary>
    /// Writes tag 48 and one byte for the flag. The expression ((x ? 1 : 0) - 1) * -1 inverts the
    /// test, so non-null unknown fields give 61 and null gives 62.
    /// </summary>
    private static
    void WriteReportsIncorrectInformation(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      s.WriteRawTag(48);
      s.WriteBool(r.ReportsIncorrectInformation);
      int @as = ((null != r._unknownFields ? 1 : 0) + -1) * -1 * 1 + 61;
      a = @as;
    }

    /// <summary>
    /// Resets the running size to 0 before any field adds to it; then a zero address gives 65, any
    /// other 64.
    /// </summary>
    private static int SizeInit(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = 0;
      r = @as;
      int cs = (s.MacAddress != 0UL ? 0 : 1) * 1 + 64;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Returns the accumulated hash in r unchanged and clears e.
    /// </summary>
    private static
    int HashResult(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = r;
    e = 0;
    return cs;
}

    /// <summary>
    /// Renders the message as JSON text through the library's diagnostic formatter.
    /// </summary>
    private static string ToStringValue(ref int a, ref int e, ref int m, AvbInterface r) {
      string @as = pb::JsonFormatter.ToDiagnosticString(r);
    e = 0;
    return @as;
}

    /// <summary>
    /// Ends parsing by clearing e.
    /// </summary>
    private static
    void ParseDone(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
    e = 0;
}

    /// <summary>
    /// Tag 32 gives 108, any other tag 101.
    /// </summary>
    private static
    void ParseCheckTag32(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r == 32U ? 1 : 0) * 7 + 101;
      a = by;
    }

    /// <summary>
    /// A zero address gives 52, any other 51.
    /// </summary>
    private static
    void WriteCheckMacAddress(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      int @as = (r.MacAddress != 0UL ? 0 : 1) * 1 + 51;
      a = @as;
    }

    /// <summary>
    /// A false flag gives 73, a true one 72.
    /// </summary>
    private static int SizeCheckReportsIncorrectInformation(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int cd = (s.ReportsIncorrectInformation ? 0 : 1) * 1 + 72;
      a = cd;
      return default(int);
    }

    /// <summary>
    /// Matching grand leaders give 32, differing ones 31.
    /// </summary>
    private static bool EqualsGrandLeader(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (s.GptpGrandLeader == r.GptpGrandLeader ? 1 : 0) * 1 + 31;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// The low three bits of a tag are its wire type, and type 4 closes a group; tag 12 (field 1,
    /// type 4) gives 92, and any other wire type gives 93.
    /// </summary>
    private static
    void ParseCheckEndGroup(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (((r & 7U) == 4U ? 1 : 0) + -1) * -1 * 1 + 92;
      a = by;
    }

    private static
    void ParseSkipToUnknown2(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
    a = 104;
}

    /// <summary>
    /// A null source gives 77, any other 78.
    /// </summary>
    private static void MergeFromCheckNull(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (r == null ? 0 : 1) * 1 + 77;
      a = @as;
    }

    /// <summary>
    /// XORs the grand leader's hash into r, using the ref ulong s as a scratch slot; XOR is
    /// order-independent, so field order does not change the total. Then a false flag gives 45, a
    /// true one 44.
    /// </summary>
    private static
    int HashGrandLeader(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int @in = r;
      ulong cs = cd.GptpGrandLeader;
      s = cs;
      int @do = @in ^ s.GetHashCode();
      r = @do;
      int @is = (cd.ReportsIncorrectInformation ? 0 : 1) * 1 + 44;
      a = @is;
      return default(int);
    }

    /// <summary>
    /// Copies the grand leader into the target; then a false source flag gives 88, a true one 87.
    /// </summary>
    private static
    void MergeFromGrandLeader(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      s.GptpGrandLeader = r.GptpGrandLeader;
      int @as = (r.ReportsIncorrectInformation ? 0 : 1) * 1 + 87;
      a = @as;
    }

    /// <summary>
    /// Copies the address and appends the source list in the same step, doing the same list work
    /// MergeFromAsPath does on its own. Then a zero source delay gives 82, any other 81.
    /// </summary>
    private static
    void MergeFromMacAddress(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      s.MacAddress = r.MacAddress;
      s.asPath_.Add(r.asPath_);
      int @as = (r.PropagationDelay != 0U ? 0 : 1) * 1 + 81;
      a = @as;
    }

    /// <summary>
    /// AddEntriesFrom accepts both the packed form under tag 18 and single varints under tag 16,
    /// and appends to any entries already present; then sets 111.
    /// </summary>
    private static
    void ParseAsPath(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      s.asPath_.AddEntriesFrom(ref @as, _repeated_asPath_codec);
      a = 111;
    }

    /// <summary>
    /// Keeps a field with an unrecognised tag in the unknown set, which MergeFieldFrom creates on
    /// first use, so WriteUnknownFields can emit it again; then sets 111.
    /// </summary>
    private static
    void ParseUnknownField(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      s._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(s._unknownFields, ref @as);
      a = 111;
    }

    /// <summary>
    /// Builds a copy through the copy constructor and returns it with e cleared.
    /// </summary>
    private static AvbInterface CloneMessage(ref int a, ref int e, ref int m, AvbInterface r) {
      AvbInterface @as = new AvbInterface(r);
    e = 0;
    return @as;
}

    /// <summary>
    /// Reads the delay as a 32-bit varint and sets 111, the code every single-field reader sets
    /// except the flag's reader.
    /// </summary>
    private static
    void ParsePropagationDelay(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      s.PropagationDelay = @as.ReadUInt32();
      a = 111;
    }

    /// <summary>
    /// Returns the shared parser; unlike most ending steps, it sets e to 1.
    /// </summary>
    private static pb::MessageParser<AvbInterface> GetParser(ref int a, ref int e, ref int m) {
      pb::MessageParser<AvbInterface> @as = _parser;
    e = 1;
    return @as;
}

    private static bool NotEqual3(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = false;
    e = 0;
    return @as;
}

    private static
    void SetReportsIncorrectInformation(ref int a, ref int e, ref int m, AvbInterface r, bool s) {
      r.reportsIncorrectInformation_ = s;
    e = 0;
}

    /// <summary>
    /// A zero grand leader gives 71, any other 70.
    /// </summary>
    private static
    int SizeCheckGrandLeader(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int cd = (s.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 70;
      a = cd;
      return default(int);
    }

    /// <summary>
    /// A zero clock identity gives 41, any other 40.
    /// </summary>
    private static
    int HashCheckClockIdentity(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = (cd.ClockIdentity != 0UL ? 0 : 1) * 1 + 40;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Copies the flag and merges the unknown fields in one step; UnknownFieldSet.MergeFrom keeps
    /// the target set when the source set is null and creates a target set when needed. Ends with e
    /// cleared.
    /// </summary>
    private static
    void MergeFromReportsIncorrectInformation(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      s.ReportsIncorrectInformation = r.ReportsIncorrectInformation;
      s._unknownFields = pb::UnknownFieldSet.MergeFrom(s._unknownFields, r._unknownFields);
    e = 0;
}

    /// <summary>
    /// Tag 18 gives 106, the same code tag 16 gets; any other tag gives 97.
    /// </summary>
    private static
    void ParseCheckTag18(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r == 18U ? 1 : 0) * 9 + 97;
      a = by;
    }

    /// <summary>
    /// A null r gives 19, any other 20.
    /// </summary>
    private static bool EqualsCheckNull(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (r == null ? 0 : 1) * 1 + 19;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// Non-null unknown fields give 61, null gives 62, by the same inverted arithmetic as
    /// WriteReportsIncorrectInformation.
    /// </summary>
    private static
    void WriteCheckUnknownFields(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      int @as = ((null != r._unknownFields ? 1 : 0) + -1) * -1 * 1 + 61;
      a = @as;
    }

    /// <summary>
    /// Adds 2 bytes, tag 48 plus one byte for a true flag; then non-null unknown fields give 74 and
    /// null gives 75.
    /// </summary>
    private static
    int SizeReportsIncorrectInformation(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r + 2;
      r = @as;
      int cs = ((null != s._unknownFields ? 1 : 0) + -1) * -1 * 1 + 74;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Tag 40 gives 109, any other tag 103.
    /// </summary>
    private static
    void ParseCheckTag40(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r == 40U ? 1 : 0) * 6 + 103;
      a = by;
    }

    /// <summary>
    /// RepeatedField hashes its contents, so lists with equal entries add equal values. Then a zero
    /// delay gives 39, any other 38.
    /// </summary>
    private static
    int HashAsPath(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = r ^ cd.asPath_.GetHashCode();
      r = cs;
      int @do = (cd.PropagationDelay != 0U ? 0 : 1) * 1 + 38;
      a = @do;
      return default(int);
    }

    private static
    void SetPropagationDelay(ref int a, ref int e, ref int m, AvbInterface r, uint s) {
      r.propagationDelay_ = s;
    e = 0;
}

    private static int HashPropagationDelay(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int @in = r;
      uint cs = cd.PropagationDelay;
      @as = cs;
      int @do = @in ^ @as.GetHashCode();
      r = @do;
      int @is = (cd.ClockIdentity != 0UL ? 0 : 1) * 1 + 40;
      a = @is;
      return default(int);
    }

    /// <summary>
    /// A zero grand leader gives 58, any other 57.
    /// </summary>
    private static void WriteCheckGrandLeader(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      int @as = (r.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 57;
      a = @as;
    }

    /// <summary>
    /// Writes the stored unknown fields after the known ones, then clears e; it dereferences the
    /// set, so the set must be non-null.
    /// </summary>
    private static void WriteUnknownFields(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      r._unknownFields.WriteTo(ref s);
    e = 0;
}

    /// <summary>
    /// Writes the message through the coded stream's buffer-based path, then clears e.
    /// </summary>
    private static
    void WriteToStream(ref int a, ref int e, ref int m, pb::CodedOutputStream r, AvbInterface s) {
      r.WriteRawMessage(s);
    e = 0;
}

    private static ulong GetMacAddress(ref int a, ref int e, ref int m, AvbInterface r) {
      ulong @as = r.macAddress_;
    e = 0;
    return @as;
}

    /// <summary>
    /// Returns the live list, not a copy, so changes made by a caller land in this message.
    /// </summary>
    private static pbc::RepeatedField<ulong> GetAsPath(ref int a, ref int e, ref int m, AvbInterface r) {
      pbc::RepeatedField<ulong> @as = r.asPath_;
    e = 0;
    return @as;
}

    /// <summary>
    /// Adds the address (tag byte plus varint) and the whole list in one step, matching
    /// MergeFromMacAddress. An address of 1 adds 2 bytes, and an empty list adds nothing. Then a
    /// zero delay gives 67, any other 66.
    /// </summary>
    private static int SizeMacAddress(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r + (1 + pb::CodedOutputStream.ComputeUInt64Size(s.MacAddress));
      r = @as;
      @as = r + s.asPath_.CalculateSize(_repeated_asPath_codec);
      r = @as;
      int cs = (s.PropagationDelay != 0U ? 0 : 1) * 1 + 66;
      a = cs;
      return default(int);
    }

    private static
    void SetGrandLeader(ref int a, ref int e, ref int m, AvbInterface r, ulong s) {
      r.gptpGrandLeader_ = s;
    e = 0;
}

    /// <summary>
    /// Writes the list alone with the packed codec, which writes nothing for an empty list. Then a
    /// zero delay gives 54, any other 53.
    /// </summary>
    private static
    void WriteAsPath(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      r.asPath_.WriteTo(ref s, _repeated_asPath_codec);
      int @as = (r.PropagationDelay != 0U ? 0 : 1) * 1 + 53;
      a = @as;
    }

    /// <summary>
    /// Seeds the running hash with 1, which each field step then XORs into; a zero address gives
    /// 37, any other 36.
    /// </summary>
    private static
    int HashInit(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = 1;
      r = cs;
      int @do = (cd.MacAddress != 0UL ? 0 : 1) * 1 + 36;
      a = @do;
      return default(int);
    }

    /// <summary>
    /// Tag 8 gives 105, any other tag 95.
    /// </summary>
    private static
    void ParseCheckTag8(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r == 8U ? 1 : 0) * 10 + 95;
      a = by;
    }

    /// <summary>
    /// Matching clock identities give 30, differing ones 29.
    /// </summary>
    private static bool EqualsClockIdentity(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (s.ClockIdentity == r.ClockIdentity ? 1 : 0) * 1 + 29;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// A zero source clock identity gives 84, any other 83.
    /// </summary>
    private static void MergeFromCheckClockIdentity(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (r.ClockIdentity != 0UL ? 0 : 1) * 1 + 83;
      a = @as;
    }

    /// <summary>
    /// Merges only the unknown fields, with the same null handling as
    /// MergeFromReportsIncorrectInformation, and clears e.
    /// </summary>
    private static void MergeFromUnknownFields(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      s._unknownFields = pb::UnknownFieldSet.MergeFrom(s._unknownFields, r._unknownFields);
    e = 0;
}

    /// <summary>
    /// Copies the delay into the target; then a zero source clock identity gives 84, any other 83.
    /// </summary>
    private static
    void MergeFromPropagationDelay(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      s.PropagationDelay = r.PropagationDelay;
      int @as = (r.ClockIdentity != 0UL ? 0 : 1) * 1 + 83;
      a = @as;
    }

    /// <summary>
    /// object.Equals counts two null sets as equal and a single null set as unequal, and otherwise
    /// defers to UnknownFieldSet.Equals; this value is returned directly.
    /// </summary>
    private static bool EqualsUnknownFields(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = object.Equals(s._unknownFields, r._unknownFields);
    e = 0;
    return @as;
}

    /// <summary>
    /// Sets 111, the same code the field readers set after reading a value.
    /// </summary>
    private static
    void ParseContinue(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
    a = 111;
}

    private static
    bool GetReportsIncorrectInformation(ref int a, ref int e, ref int m, AvbInterface r) {
      bool @as = r.reportsIncorrectInformation_;
    e = 0;
    return @as;
}

    /// <summary>
    /// Non-null unknown fields give 46, null gives 47.
    /// </summary>
    private static
    int HashCheckUnknownFields(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = ((null != cd._unknownFields ? 1 : 0) + -1) * -1 * 1 + 46;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Returns true and clears e, ending a comparison as equal.
    /// </summary>
    private static bool EqualsSame(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = true;
    e = 0;
    return @as;
}

    private static ulong GetGrandLeader(ref int a, ref int e, ref int m, AvbInterface r) {
      ulong @as = r.gptpGrandLeader_;
    e = 0;
    return @as;
}

    /// <summary>
    /// The same reference gives 21, and two distinct objects give 22.
    /// </summary>
    private static bool EqualsCheckReference(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = ((object.ReferenceEquals(r, s) ? 1 : 0) + -1) * -1 * 1 + 21;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// Only clears e and leaves the target unchanged.
    /// </summary>
    private static
    void MergeFromNull(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
    e = 0;
}

    /// <summary>
    /// Adds only the list's encoded size, which includes the tag and length prefix and is 0 for an
    /// empty list; then a zero delay gives 67, any other 66.
    /// </summary>
    private static
    int SizeAsPath(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r + s.asPath_.CalculateSize(_repeated_asPath_codec);
      r = @as;
      int cs = (s.PropagationDelay != 0U ? 0 : 1) * 1 + 66;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Matching delays give 28, differing ones 27.
    /// </summary>
    private static bool EqualsPropagationDelay(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (s.PropagationDelay == r.PropagationDelay ? 1 : 0) * 1 + 27;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// Reads a 64-bit varint into the grand leader and sets 111.
    /// </summary>
    private static
    void ParseGrandLeader(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      s.GptpGrandLeader = @as.ReadUInt64();
      a = 111;
    }

    /// <summary>
    /// Returns the accumulated size with e cleared.
    /// </summary>
    private static int SizeResult(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r;
    e = 0;
    return @as;
}

    private static
    void ParseClockIdentity(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      s.ClockIdentity = @as.ReadUInt64();
      a = 111;
    }

    private static ulong GetClockIdentity(ref int a, ref int e, ref int m, AvbInterface r) {
      ulong @as = r.clockIdentity_;
    e = 0;
    return @as;
}

    /// <summary>
    /// XORs the identifier's hash into r; then a zero grand leader gives 43, any other 42.
    /// </summary>
    private static
    int HashClockIdentity(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int @in = r;
      ulong cs = cd.ClockIdentity;
      s = cs;
      int @do = @in ^ s.GetHashCode();
      r = @do;
      int @is = (cd.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 42;
      a = @is;
      return default(int);
    }

    /// <summary>
    /// Writes tag 32 and the identifier as a varint; then a zero grand leader gives 58, any other
    /// 57.
    /// </summary>
    private static void WriteClockIdentity(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      s.WriteRawTag(32);
      s.WriteUInt64(r.ClockIdentity);
      int @as = (r.GptpGrandLeader != 0UL ? 0 : 1) * 1 + 57;
      a = @as;
    }

    /// <summary>
    /// ReadTag returns 0 at the end of input. The formula ((x ? 1 : 0) - 1) * -1 * -21 + 112 maps a
    /// tag of 0 to 112 and any real tag to 91.
    /// </summary>
    private static
    void ParseReadTag(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      uint cs = @as.ReadTag();
      uint by = cs;
      r = by;
      int @do = ((0U == cs ? 1 : 0) + -1) * -1 * -21 + 112;
      a = @do;
    }

    /// <summary>
    /// Tag 24 gives 107, any other tag 100.
    /// </summary>
    private static
    void ParseCheckTag24(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r == 24U ? 1 : 0) * 7 + 100;
      a = by;
    }

    private static bool NotEqual4(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = false;
    e = 0;
    return @as;
}

    /// <summary>
    /// Ends writing by clearing e.
    /// </summary>
    private static
    void WriteDone(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
    e = 0;
}

    /// <summary>
    /// Assigns the parser and list codec the same values their field initializers give.
    /// </summary>
    private static
    void InitializeStatics(ref int a, ref int e, ref int m) {
      _parser = new pb::MessageParser<AvbInterface>(() => new AvbInterface());
      _repeated_asPath_codec = pb::FieldCodec.ForUInt64(18);
    e = 0;
}

    /// <summary>
    /// Reads the flag and then reads the next tag itself, giving 112 at the end of input and 91
    /// otherwise, as ParseReadTag does.
    /// </summary>
    private static void ParseReportsIncorrectInformation(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      s.ReportsIncorrectInformation = @as.ReadBool();
      uint cs = @as.ReadTag();
      uint by = cs;
      r = by;
      int @do = ((0U == cs ? 1 : 0) + -1) * -1 * -21 + 112;
      a = @do;
    }

    private static bool NotEqual5(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = false;
    e = 0;
    return @as;
}

    /// <summary>
    /// XORs in the unknown set's hash and returns the final total with e cleared; it dereferences
    /// the set, so the set must be non-null.
    /// </summary>
    private static int HashUnknownFields(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = r ^ cd._unknownFields.GetHashCode();
      r = cs;
      int @do = r;
    e = 0;
    return @do;
}

    /// <summary>
    /// Tag 48 gives 110, any other tag 104.
    /// </summary>
    private static
    void ParseCheckTag48(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r == 48U ? 1 : 0) * 6 + 104;
      a = by;
    }

    /// <summary>
    /// Reads a 64-bit varint into the address and sets 111.
    /// </summary>
    private static
    void ParseMacAddress(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      s.MacAddress = @as.ReadUInt64();
      a = 111;
    }

    /// <summary>
    /// A zero source address gives 80, any other 79.
    /// </summary>
    private static
    void MergeFromCheckMacAddress(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (r.MacAddress != 0UL ? 0 : 1) * 1 + 79;
      a = @as;
    }

    /// <summary>
    /// Adds one tag byte plus the grand leader's varint length; then a false flag gives 73, a true
    /// one 72.
    /// </summary>
    private static int SizeGrandLeader(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r + (1 + pb::CodedOutputStream.ComputeUInt64Size(s.GptpGrandLeader));
      r = @as;
      int cs = (s.ReportsIncorrectInformation ? 0 : 1) * 1 + 72;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// A false flag gives 60, a true one 59.
    /// </summary>
    private static void WriteCheckReportsIncorrectInformation(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      int @as = (r.ReportsIncorrectInformation ? 0 : 1) * 1 + 59;
      a = @as;
    }

    private static
    void SetClockIdentity(ref int a, ref int e, ref int m, AvbInterface r, ulong s) {
      r.clockIdentity_ = s;
    e = 0;
}

    private static
    bool NotEqual6(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = false;
    e = 0;
    return @as;
}

    /// <summary>
    /// Hashes the address and the list in one step, matching SizeMacAddress. A ulong hashes as the
    /// XOR of its two 32-bit halves, so an address of 5 turns a seed of 1 into 4. Then a zero delay
    /// gives 39, any other 38.
    /// </summary>
    private static
    int HashMacAddress(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int @in = r;
      ulong cs = cd.MacAddress;
      s = cs;
      int @do = @in ^ s.GetHashCode();
      r = @do;
      @do = r ^ cd.asPath_.GetHashCode();
      r = @do;
      int @is = (cd.PropagationDelay != 0U ? 0 : 1) * 1 + 38;
      a = @is;
      return default(int);
    }

    /// <summary>
    /// Non-null unknown fields give 74, null gives 75.
    /// </summary>
    private static int SizeCheckUnknownFields(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int cd = ((null != s._unknownFields ? 1 : 0) + -1) * -1 * 1 + 74;
      a = cd;
      return default(int);
    }

    /// <summary>
    /// RepeatedField.Equals compares the two lists entry by entry, in order; equal lists give 26,
    /// differing ones 25.
    /// </summary>
    private static bool EqualsAsPath(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (s.asPath_.Equals(r.asPath_) ? 1 : 0) * 1 + 25;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// Writes tag 40 and the grand leader as a varint; then a false flag gives 60, a true one 59.
    /// </summary>
    private static
    void WriteGrandLeader(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      s.WriteRawTag(40);
      s.WriteUInt64(r.GptpGrandLeader);
      int @as = (r.ReportsIncorrectInformation ? 0 : 1) * 1 + 59;
      a = @as;
    }

    /// <summary>
    /// Matching flags give 34, differing ones 33.
    /// </summary>
    private static bool EqualsReportsIncorrectInformation(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      int @as = (s.ReportsIncorrectInformation == r.ReportsIncorrectInformation ? 1 : 0) * 1 + 33;
      a = @as;
      return default(bool);
    }

    /// <summary>
    /// A zero clock identity gives 56, any other 55.
    /// </summary>
    private static
    void WriteCheckClockIdentity(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      int @as = (r.ClockIdentity != 0UL ? 0 : 1) * 1 + 55;
      a = @as;
    }

    /// <summary>
    /// A bool hashes to 1 for true and 0 for false, so a true flag flips the lowest bit of r. Then
    /// non-null unknown fields give 46 and null gives 47.
    /// </summary>
    private static
    int HashReportsIncorrectInformation(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int @in = r;
      bool cs = cd.ReportsIncorrectInformation;
      by = cs;
      int @do = @in ^ by.GetHashCode();
      r = @do;
      int @is = ((null != cd._unknownFields ? 1 : 0) + -1) * -1 * 1 + 46;
      a = @is;
      return default(int);
    }

    /// <summary>
    /// Splits the tag range: tags above 18 give 98, and tags of 18 or less give 94.
    /// </summary>
    private static
    void ParseCheckTagAbove18(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r > 18U ? 1 : 0) * 4 + 94;
      a = by;
    }

    /// <summary>
    /// Writes tag 8 and the address, then the whole list, in one step; then a zero delay gives 54,
    /// any other 53.
    /// </summary>
    private static
    void WriteMacAddress(ref int a, ref int e, ref int m, AvbInterface r, ref pb::WriteContext s) {
      s.WriteRawTag(8);
      s.WriteUInt64(r.MacAddress);
      r.asPath_.WriteTo(ref s, _repeated_asPath_codec);
      int @as = (r.PropagationDelay != 0U ? 0 : 1) * 1 + 53;
      a = @as;
    }

    /// <summary>
    /// Adds the unknown fields' encoded size and returns the final total with e cleared; it
    /// dereferences the set, so the set must be non-null.
    /// </summary>
    private static
    int SizeUnknownFields(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r + s._unknownFields.CalculateSize();
      r = @as;
      int by = r;
    e = 0;
    return by;
}

    /// <summary>
    /// A false flag gives 45, a true one 44.
    /// </summary>
    private static
    int HashCheckReportsIncorrectInformation(ref int a, ref int e, ref int m, ref int r, ref ulong s, ref uint @as, ref bool by, AvbInterface cd) {
      int cs = (cd.ReportsIncorrectInformation ? 0 : 1) * 1 + 44;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Tags above 32 give 102, and tags of 32 or less give 99.
    /// </summary>
    private static
    void ParseCheckTagAbove32(ref int a, ref int e, ref int m, ref uint r, AvbInterface s, ref pb::ParseContext @as) {
      int by = (r > 32U ? 1 : 0) * 3 + 99;
      a = by;
    }

    /// <summary>
    /// A zero clock identity gives 69, any other 68.
    /// </summary>
    private static
    int SizeCheckClockIdentity(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int cd = (s.ClockIdentity != 0UL ? 0 : 1) * 1 + 68;
      a = cd;
      return default(int);
    }

    /// <summary>
    /// The as cast turns any object that is not an AvbInterface into null, and that null is what
    /// reaches the typed Equals.
    /// </summary>
    private static bool EqualsObject(ref int a, ref int e, ref int m, AvbInterface r, object s) {
      bool @as = r.Equals(s as AvbInterface);
    e = 0;
    return @as;
}

    private static
    void SetMacAddress(ref int a, ref int e, ref int m, AvbInterface r, ulong s) {
      r.macAddress_ = s;
    e = 0;
}

    private static
    bool NotEqual7(ref int a, ref int e, ref int m, AvbInterface r, AvbInterface s) {
      bool @as = false;
    e = 0;
    return @as;
}

    /// <summary>
    /// Adds one tag byte plus the delay's 32-bit varint length, so 150 (two varint bytes) grows r
    /// by 3. Then a zero clock identity gives 69, any other 68.
    /// </summary>
    private static
    int SizePropagationDelay(ref int a, ref int e, ref int m, ref int r, AvbInterface s) {
      int @as = r + (1 + pb::CodedOutputStream.ComputeUInt32Size(s.PropagationDelay));
      r = @as;
      int cs = (s.ClockIdentity != 0UL ? 0 : 1) * 1 + 68;
      a = cs;
      return default(int);
    }

    /// <summary>
    /// Holds a single static instance plus a step that creates empty messages.
    /// </summary>
    [global::System.Serializable]
    private sealed class ParserHolder {
      public static ParserHolder Instance;
      private static
      nint[] stateData;
      /// <summary>
      /// Creates the single holder instance and sets e to 2.
      /// </summary>
      private static
      void InitializeInstance(ref int a, ref int e, ref int m) {
        Instance = new global::ElleLio.GRPC.AvbInterface.ParserHolder();
      e = 2;
    }

      /// <summary>
      /// Returns a new message with every field at its default, e cleared.
      /// </summary>
      private static AvbInterface CreateMessage(ref int a, ref int e, ref int m) {
        global::ElleLio.GRPC.AvbInterface r = new global::ElleLio.GRPC.AvbInterface();
      e = 0;
      return r;
    }
}

  }
  #endregion
}

#endregion Designer generated code
