/*
 * Implements the protocol buffer message Stream, which has six fields: an index, an avbInterface
 * number, two packed repeated lists of unsigned integers, a default name and a signaling flag.
 * Equality, hashing, size calculation, writing, parsing, merging, cloning and property access are
 * each broken into small static step methods, and every step takes next, exit and spare by
 * reference. A step does its part of the work, then either stores in next the index of the step
 * that follows (usually chosen by a test on the message or the current tag) or sets exit to end
 * the operation and return its result. Steps of one operation share working state such as the
 * running hash, the running size or the current tag through extra ref parameters. The static
 * parser and list codecs are null until InitializeStatics assigns them, so it has to run before
 * any parse, size or write step.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace ElleLio.GRPC {
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class Stream : pb::IMessage<Stream>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser that creates empty Stream instances; GetParser hands it out as is.
    /// </summary>
    private static pb::MessageParser<Stream> _parser;
    /// <summary>
    /// Fields whose tags match none of the six known ones. It stays null until ParseUnknownField or
    /// a merge creates a set, which is why the size, hash and write steps test it for null before
    /// using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "index" field.</summary>
    public const int IndexFieldNumber = 1;
    /// <summary>
    /// Backing value of field 1. Zero is the default, and the size, write, hash and merge steps
    /// leave it out when it is zero.
    /// </summary>
    private uint index_;
    /// <summary>Field number for the "avbInterface" field.</summary>
    public const int AvbInterfaceFieldNumber = 2;
    /// <summary>
    /// Backing value of field 2, which is skipped when zero in the same way as index_.
    /// </summary>
    private uint avbInterface_;
    /// <summary>Field number for the "redundantStreams" field.</summary>
    public const int RedundantStreamsFieldNumber = 3;
    /// <summary>
    /// Codec built with tag 26, which is field number 3 shifted left three bits plus wire type 2.
    /// The list is therefore written as one length-delimited packed block.
    /// </summary>
    private static pb::FieldCodec<uint> _repeated_redundantStreams_codec;
    /// <summary>
    /// Readonly list instance: parsing and merging append to it instead of replacing it, so its
    /// contents accumulate.
    /// </summary>
    private readonly pbc::RepeatedField<uint> redundantStreams_ = new pbc::RepeatedField<uint>();
    /// <summary>Field number for the "streamFormats" field.</summary>
    public const int StreamFormatsFieldNumber = 4;
    /// <summary>
    /// Codec built with tag 34, which is field number 4 with wire type 2, giving the same packed
    /// layout as the redundant streams list.
    /// </summary>
    private static pb::FieldCodec<ulong> _repeated_streamFormats_codec;
    private readonly pbc::RepeatedField<ulong> streamFormats_ = new pbc::RepeatedField<ulong>();
    /// <summary>Field number for the "defaultName" field.</summary>
    public const int DefaultNameFieldNumber = 5;
    /// <summary>
    /// Backing value of field 5. The steps test DefaultName.Length != 0 to decide whether the field
    /// is present, so an empty name is treated as unset.
    /// </summary>
    private string defaultName_;
    /// <summary>Field number for the "signaling_supported" field.</summary>
    public const int SignalingSupportedFieldNumber = 6;
    /// <summary>
    /// Backing value of field 6. Only a true value is written, sized or merged.
    /// </summary>
    private bool signalingSupported_;
    private static nint[] stepTable;

    /// <summary>
    /// Terminal equality step that ends the comparison with false. EqualsReturnFalse2 through
    /// EqualsReturnFalse7 have the same body.
    /// </summary>
    private static bool EqualsReturnFalse1(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Picks only the next hash step: 41 when SignalingSupported is true, otherwise 42.
    /// HashDefaultName makes the same choice after mixing in the name.
    /// </summary>
    private static int HashCheckSignalingSupported(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      next = message.SignalingSupported ? 41 : 42;
      int result = default;
      return result;
    }

    /// <summary>
    /// Same body as EqualsReturnFalse1: ends the comparison with false.
    /// </summary>
    private static bool EqualsReturnFalse2(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Adds 1 to the base 28 when the lists are equal, so equal lists go to step 29 and unequal
    /// ones to 28. RepeatedField equality compares count and elements in order.
    /// </summary>
    private static bool EqualsCompareStreamFormats(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = (self.streamFormats_.Equals(other.streamFormats_) ? 1 : 0) + 28;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Size step used when AvbInterface is nonzero. It adds one tag byte plus the varint length of
    /// the value, then both packed lists; CalculateSize yields 0 for an empty list. For
    /// AvbInterface = 5 the first line adds 1 + 1 = 2.
    /// </summary>
    private static int SizeAddAvbInterfaceAndLists(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(message.AvbInterface);
      size += message.redundantStreams_.CalculateSize(_repeated_redundantStreams_codec);
      size += message.streamFormats_.CalculateSize(_repeated_streamFormats_codec);
      next = message.DefaultName.Length != 0 ? 63 : 64;
      int result = default;
      return result;
    }

    /// <summary>
    /// The low three bits of a tag hold the wire type, and wire type 4 marks the end of a group.
    /// Such a tag goes to step 83, any other tag to 84.
    /// </summary>
    private static void ParseCheckEndGroup(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag & 7) == 4 ? 83 : 84;
    }

    /// <summary>
    /// Equal flags give 1 + 32 = 33, differing flags give 32.
    /// </summary>
    private static bool EqualsCompareSignalingSupported(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = (self.SignalingSupported == other.SignalingSupported ? 1 : 0) + 32;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Identical references go to step 20, different ones to 21.
    /// </summary>
    private static bool EqualsCheckSameInstance(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = ReferenceEquals(other, self) ? 20 : 21;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Final size step when unknown fields exist: adds their encoded size and ends with the total.
    /// </summary>
    private static int SizeAddUnknownFields(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      size += message._unknownFields.CalculateSize();
      int result = size;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Field 6 always costs two bytes, one for tag 48 and one for the encoded bool. The step then
    /// branches on whether unknown fields are present, 67 or 68.
    /// </summary>
    private static int SizeAddSignalingSupported(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      size += 2;
      next = message._unknownFields != null ? 67 : 68;
      int result = default;
      return result;
    }

    /// <summary>
    /// Nonzero AvbInterface goes to step 37, zero to 38.
    /// </summary>
    private static int HashCheckAvbInterface(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      next = message.AvbInterface != 0 ? 37 : 38;
      int result = default;
      return result;
    }

    /// <summary>
    /// Splits tags into two ranges: a tag above 16 yields 1 * 3 + 86 = 89, a tag up to 16 yields
    /// 86. For tag 26 the result is 89.
    /// </summary>
    private static void ParseBranchAbove16(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag > 16 ? 1 : 0) * 3 + 86;
    }

    /// <summary>
    /// Property read step: returns the stored flag and ends.
    /// </summary>
    private static bool GetSignalingSupported(ref int next, ref int exit, ref int spare, Stream message) {
      bool result = message.signalingSupported_;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Ends the write operation without writing anything further.
    /// </summary>
    private static void WriteDone(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      exit = 0;
    }

    /// <summary>
    /// First size step. It resets the running total to zero before any field is added, then
    /// branches on whether Index is nonzero (59 or 60).
    /// </summary>
    private static int SizeStart(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      size = 0;
      next = message.Index != 0 ? 59 : 60;
      int result = default;
      return result;
    }

    /// <summary>
    /// Reads a length-prefixed string for field 5, then goes to step 105, the same target every
    /// single-field reader here uses.
    /// </summary>
    private static void ParseDefaultName(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      message.DefaultName = input.ReadString();
      next = 105;
    }

    /// <summary>
    /// AddEntriesFrom accepts both the packed and the one-value-per-tag encoding and appends, so
    /// several occurrences of field 4 in the input accumulate in one list.
    /// </summary>
    private static void ParseStreamFormats(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      message.streamFormats_.AddEntriesFrom(ref input, _repeated_streamFormats_codec);
      next = 105;
    }

    private static bool EqualsReturnFalse3(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Appends uint32 values for field 3 in either encoding, so repeated occurrences add to the
    /// existing entries.
    /// </summary>
    private static void ParseRedundantStreams(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      message.redundantStreams_.AddEntriesFrom(ref input, _repeated_redundantStreams_codec);
      next = 105;
    }

    /// <summary>
    /// Merge step for a nonzero AvbInterface: copies it and appends both lists from other, then
    /// goes to 76 when other has a nonempty name, else 77. MergeLists does the same without the
    /// copy.
    /// </summary>
    private static void MergeAvbInterfaceAndLists(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      target.AvbInterface = other.AvbInterface;
      target.redundantStreams_.Add(other.redundantStreams_);
      target.streamFormats_.Add(other.streamFormats_);
      next = other.DefaultName.Length != 0 ? 76 : 77;
    }

    /// <summary>
    /// Copies Index, which is reached only after MergeCheckIndex found it nonzero, then branches on
    /// AvbInterface exactly like MergeCheckAvbInterface.
    /// </summary>
    private static void MergeIndex(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      target.Index = other.Index;
      next = other.AvbInterface != 0 ? 74 : 75;
    }

    /// <summary>
    /// Builds the shared parser and the two list codecs. The list steps pass these static codecs
    /// without checking them, so this has to have run first.
    /// </summary>
    private static void InitializeStatics(ref int next, ref int exit, ref int spare) {
      _parser = new pb::MessageParser<Stream>(() => new Stream());
      _repeated_redundantStreams_codec = pb::FieldCodec.ForUInt32(26);
      _repeated_streamFormats_codec = pb::FieldCodec.ForUInt64(34);
      exit = 0;
    }

    /// <summary>
    /// ReadTag yields 0 at the end of the input, which routes to step 106. Any other tag goes to 82
    /// to be dispatched.
    /// </summary>
    private static void ParseReadTag(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      tag = input.ReadTag();
      next = tag == 0 ? 106 : 82;
    }

    /// <summary>
    /// Nonzero AvbInterface in other goes to step 74, zero to 75.
    /// </summary>
    private static void MergeCheckAvbInterface(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      next = other.AvbInterface != 0 ? 74 : 75;
    }

    /// <summary>
    /// Tag 48 is field 6 as a varint. A match gives 6 + 98 = 104, anything else 98.
    /// </summary>
    private static void ParseBranchTag48(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 48 ? 1 : 0) * 6 + 98;
    }

    /// <summary>
    /// Equal lists give 1 + 26 = 27, unequal ones 26.
    /// </summary>
    private static bool EqualsCompareRedundantStreams(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = (self.redundantStreams_.Equals(other.redundantStreams_) ? 1 : 0) + 26;
      bool result = default;
      return result;
    }

    private static bool EqualsReturnFalse4(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Nonzero Index in other goes to step 72, zero to 73.
    /// </summary>
    private static void MergeCheckIndex(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      next = other.Index != 0 ? 72 : 73;
    }

    /// <summary>
    /// Produces the copy through the constructor that takes another Stream.
    /// </summary>
    private static Stream CloneMessage(ref int next, ref int exit, ref int spare, Stream other) {
      Stream result = new Stream(other);
      exit = 0;
      return result;
    }

    /// <summary>
    /// Tag 42 is field 5 with wire type 2. A match gives 6 + 97 = 103, otherwise 97.
    /// </summary>
    private static void ParseBranchTag42(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 42 ? 1 : 0) * 6 + 97;
    }

    /// <summary>
    /// Ends the merge without copying anything further.
    /// </summary>
    private static void MergeDone(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      exit = 0;
    }

    /// <summary>
    /// Property read step returning the stored index.
    /// </summary>
    private static uint GetIndex(ref int next, ref int exit, ref int spare, Stream message) {
      uint result = message.index_;
      exit = 0;
      return result;
    }

    /// <summary>
    /// A true flag goes to step 54, where it is written; a false flag goes to 55.
    /// </summary>
    private static void WriteCheckSignalingSupported(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      next = message.SignalingSupported ? 54 : 55;
    }

    /// <summary>
    /// Tag 8 is field 1 as a varint. A match gives 12 + 87 = 99, otherwise 87.
    /// </summary>
    private static void ParseBranchTag8(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 8 ? 1 : 0) * 12 + 87;
    }

    /// <summary>
    /// Write step used when AvbInterface is zero: writes both packed lists, each of which writes
    /// nothing when empty, then branches on the name (52 or 53).
    /// </summary>
    private static void WriteLists(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      message.redundantStreams_.WriteTo(ref output, _repeated_redundantStreams_codec);
      message.streamFormats_.WriteTo(ref output, _repeated_streamFormats_codec);
      next = message.DefaultName.Length != 0 ? 52 : 53;
    }

    private static bool EqualsReturnFalse5(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Reads a varint into field 2 and goes to step 105.
    /// </summary>
    private static void ParseAvbInterface(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      message.AvbInterface = input.ReadUInt32();
      next = 105;
    }

    /// <summary>
    /// Hash step used when AvbInterface is zero: XORs in both list hashes, then branches on whether
    /// the name is nonempty.
    /// </summary>
    private static int HashLists(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      hash ^= message.redundantStreams_.GetHashCode();
      hash ^= message.streamFormats_.GetHashCode();
      next = message.DefaultName.Length != 0 ? 39 : 40;
      int result = default;
      return result;
    }

    /// <summary>
    /// Copies SignalingSupported, then merges the unknown fields. MergeFrom returns a set, which
    /// may be new when the target had none, so the result is stored back into _unknownFields.
    /// </summary>
    private static void MergeSignalingSupportedAndUnknownFields(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      target.SignalingSupported = other.SignalingSupported;
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
      exit = 0;
    }

    /// <summary>
    /// Property write step: stores the value and ends.
    /// </summary>
    private static void SetIndex(ref int next, ref int exit, ref int spare, Stream message, uint value) {
      message.index_ = value;
      exit = 0;
    }

    /// <summary>
    /// Copies a nonempty name from other, then branches on other's flag (78 or 79).
    /// </summary>
    private static void MergeDefaultName(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      target.DefaultName = other.DefaultName;
      next = other.SignalingSupported ? 78 : 79;
    }

    /// <summary>
    /// Tag 34 is field 4 in packed form. A match gives 7 + 95 = 102, otherwise 95.
    /// </summary>
    private static void ParseBranchTag34(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 34 ? 1 : 0) * 7 + 95;
    }

    /// <summary>
    /// Nonzero Index goes to step 48, where it is written; zero goes to 49.
    /// </summary>
    private static void WriteCheckIndex(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      next = message.Index != 0 ? 48 : 49;
    }

    /// <summary>
    /// Adds one tag byte plus ComputeStringSize, which counts the length prefix and the UTF-8
    /// bytes. A ten-character ASCII name adds 1 + 1 + 10 = 12.
    /// </summary>
    private static int SizeAddDefaultName(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(message.DefaultName);
      next = message.SignalingSupported ? 65 : 66;
      int result = default;
      return result;
    }

    /// <summary>
    /// Tag 26 is field 3 in packed form. A match gives 10 + 91 = 101, otherwise 91.
    /// </summary>
    private static void ParseBranchTag26(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 26 ? 1 : 0) * 10 + 91;
    }

    /// <summary>
    /// Goes to step 98 without reading from the input. ParseSkipField2 and ParseSkipField3 have the
    /// same body.
    /// </summary>
    private static void ParseSkipField1(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = 98;
    }

    /// <summary>
    /// Final size step when there are no unknown fields: returns the running total unchanged.
    /// </summary>
    private static int SizeReturn(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      int result = size;
      exit = 0;
      return result;
    }

    private static void ParseSkipField2(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = 98;
    }

    /// <summary>
    /// Appends both lists from other and branches on other's name, leaving AvbInterface as it is.
    /// </summary>
    private static void MergeLists(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      target.redundantStreams_.Add(other.redundantStreams_);
      target.streamFormats_.Add(other.streamFormats_);
      next = other.DefaultName.Length != 0 ? 76 : 77;
    }

    /// <summary>
    /// XORs in the flag's hash, then branches on whether unknown fields exist (43 or 44).
    /// </summary>
    private static int HashSignalingSupported(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      flag = message.SignalingSupported;
      hash ^= flag.GetHashCode();
      next = message._unknownFields != null ? 43 : 44;
      int result = default;
      return result;
    }

    /// <summary>
    /// Hash step for a nonzero AvbInterface. It mixes in the value and then the lists, read through
    /// the public properties, while HashLists reads the backing fields.
    /// </summary>
    private static int HashAvbInterfaceAndLists(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      value = message.AvbInterface;
      hash ^= value.GetHashCode();
      hash ^= message.RedundantStreams.GetHashCode();
      hash ^= message.StreamFormats.GetHashCode();
      next = message.DefaultName.Length != 0 ? 39 : 40;
      int result = default;
      return result;
    }

    /// <summary>
    /// Returns the shared parser, which is null until InitializeStatics has run.
    /// </summary>
    private static pb::MessageParser<Stream> GetParser(ref int next, ref int exit, ref int spare) {
      pb::MessageParser<Stream> result = _parser;
      exit = 2;
      return result;
    }

    private static bool EqualsReturnFalse6(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Adds one tag byte plus the varint length of Index. For Index = 300 the varint takes two
    /// bytes, so the step adds 3.
    /// </summary>
    private static int SizeAddIndex(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(message.Index);
      next = message.AvbInterface != 0 ? 61 : 62;
      int result = default;
      return result;
    }

    /// <summary>
    /// Stores field 6, then reads the next tag in the same step and routes it exactly as
    /// ParseReadTag does (106 at the end of the input, else 82).
    /// </summary>
    private static void ParseSignalingSupportedAndReadTag(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      message.SignalingSupported = input.ReadBool();
      tag = input.ReadTag();
      next = tag == 0 ? 106 : 82;
    }

    /// <summary>
    /// Returns the value of the static Descriptor property and ends.
    /// </summary>
    private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int exit, ref int spare) {
      pbr::MessageDescriptor result = Descriptor;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Final hash step when there are no unknown fields: returns the accumulated value.
    /// </summary>
    private static int HashReturn(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      int result = hash;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Present unknown fields go to step 67, a null set to 68.
    /// </summary>
    private static int SizeCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      next = message._unknownFields != null ? 67 : 68;
      int result = default;
      return result;
    }

    /// <summary>
    /// Property read step returning the stored avbInterface value.
    /// </summary>
    private static uint GetAvbInterface(ref int next, ref int exit, ref int spare, Stream message) {
      uint result = message.avbInterface_;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Present unknown fields go to step 43, a null set to 44.
    /// </summary>
    private static int HashCheckUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      next = message._unknownFields != null ? 43 : 44;
      int result = default;
      return result;
    }

    /// <summary>
    /// A tag above 34 gives 3 + 93 = 96, a lower one 93. For tag 42 the result is 96.
    /// </summary>
    private static void ParseBranchAbove34(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag > 34 ? 1 : 0) * 3 + 93;
    }

    /// <summary>
    /// A tag above 26 gives 7 + 85 = 92, a lower one 85. For tag 34 the result is 92.
    /// </summary>
    private static void ParseBranchAbove26(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag > 26 ? 1 : 0) * 7 + 85;
    }

    /// <summary>
    /// Present unknown fields go to step 56 to be written, a null set to 57.
    /// </summary>
    private static void WriteCheckUnknownFields(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      next = message._unknownFields != null ? 56 : 57;
    }

    /// <summary>
    /// Returns the live list, so changes made by the caller change the message.
    /// </summary>
    private static pbc::RepeatedField<ulong> GetStreamFormats(ref int next, ref int exit, ref int spare, Stream message) {
      pbc::RepeatedField<ulong> result = message.streamFormats_;
      exit = 0;
      return result;
    }

    /// <summary>
    /// A null source goes to step 70, any other to 71.
    /// </summary>
    private static void MergeCheckNull(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      next = other == null ? 70 : 71;
    }

    /// <summary>
    /// Final hash step when unknown fields exist: XORs in their hash and returns.
    /// </summary>
    private static int HashAddUnknownFields(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      hash ^= message._unknownFields.GetHashCode();
      int result = hash;
      exit = 0;
      return result;
    }

    /// <summary>
    /// A non-Stream argument becomes null through the as cast, so the typed comparison receives
    /// null for it.
    /// </summary>
    private static bool EqualsObject(ref int next, ref int exit, ref int spare, Stream message, object other) {
      bool result = message.Equals(other as Stream);
      exit = 0;
      return result;
    }

    /// <summary>
    /// Keeps a field whose tag is unrecognized, value included, in the unknown set, and
    /// WriteUnknownFields writes it out again.
    /// </summary>
    private static void ParseUnknownField(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      next = 105;
    }

    /// <summary>
    /// Tag 8 is field 1 with varint wire type.
    /// </summary>
    private static void WriteIndex(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      output.WriteRawTag(8);
      output.WriteUInt32(message.Index);
      next = message.AvbInterface != 0 ? 50 : 51;
    }

    /// <summary>
    /// Parses from a CodedInputStream by handing the message to ReadRawMessage.
    /// </summary>
    private static void MergeFromCodedStream(ref int next, ref int exit, ref int spare, pb::CodedInputStream input, Stream message) {
      input.ReadRawMessage(message);
      exit = 0;
    }

    /// <summary>
    /// Tag 32 is field 4 sent unpacked. A match gives 8 + 94 = 102, the same step tag 34 reaches,
    /// so both encodings of the list meet there.
    /// </summary>
    private static void ParseBranchTag32(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 32 ? 1 : 0) * 8 + 94;
    }

    /// <summary>
    /// Tag 16 is field 2 as a varint; the packed lists follow directly after it.
    /// </summary>
    private static void WriteAvbInterfaceAndLists(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      output.WriteRawTag(16);
      output.WriteUInt32(message.AvbInterface);
      message.redundantStreams_.WriteTo(ref output, _repeated_redundantStreams_codec);
      message.streamFormats_.WriteTo(ref output, _repeated_streamFormats_codec);
      next = message.DefaultName.Length != 0 ? 52 : 53;
    }

    /// <summary>
    /// A true flag goes to step 65, where its two bytes are added; false goes to 66.
    /// </summary>
    private static int SizeCheckSignalingSupported(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      next = message.SignalingSupported ? 65 : 66;
      int result = default;
      return result;
    }

    private static bool EqualsReturnFalse7(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Ends the comparison with true.
    /// </summary>
    private static bool EqualsReturnTrue(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = true;
      exit = 0;
      return result;
    }

    /// <summary>
    /// A null argument goes to step 18, any other to 19.
    /// </summary>
    private static bool EqualsCheckNull(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = other == null ? 18 : 19;
      bool result = default;
      return result;
    }

    /// <summary>
    /// Reads a varint into field 1 and goes to step 105.
    /// </summary>
    private static void ParseIndex(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      message.Index = input.ReadUInt32();
      next = 105;
    }

    /// <summary>
    /// Property read step returning the stored name.
    /// </summary>
    private static string GetDefaultName(ref int next, ref int exit, ref int spare, Stream message) {
      string result = message.defaultName_;
      exit = 0;
      return result;
    }

    private static void SetAvbInterface(ref int next, ref int exit, ref int spare, Stream message, uint value) {
      message.avbInterface_ = value;
      exit = 0;
    }

    /// <summary>
    /// Writes to a CodedOutputStream by handing the message to WriteRawMessage.
    /// </summary>
    private static void WriteToCodedStream(ref int next, ref int exit, ref int spare, pb::CodedOutputStream output, Stream message) {
      output.WriteRawMessage(message);
      exit = 0;
    }

    /// <summary>
    /// Nonzero AvbInterface goes to step 50, zero to 51.
    /// </summary>
    private static void WriteCheckAvbInterface(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      next = message.AvbInterface != 0 ? 50 : 51;
    }

    /// <summary>
    /// Equal indexes give 1 + 22 = 23, different ones 22.
    /// </summary>
    private static bool EqualsCompareIndex(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = (self.Index == other.Index ? 1 : 0) + 22;
      bool result = default;
      return result;
    }

    private static void ParseSkipField3(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = 98;
    }

    /// <summary>
    /// A true flag in other goes to step 78, false to 79.
    /// </summary>
    private static void MergeCheckSignalingSupported(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      next = other.SignalingSupported ? 78 : 79;
    }

    /// <summary>
    /// Nonzero AvbInterface goes to step 61, zero to 62.
    /// </summary>
    private static int SizeCheckAvbInterface(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      next = message.AvbInterface != 0 ? 61 : 62;
      int result = default;
      return result;
    }

    /// <summary>
    /// Ends parsing. ParseStop has the same body.
    /// </summary>
    private static void ParseDone(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      exit = 0;
    }

    /// <summary>
    /// Tag 16 is field 2 as a varint. A match gives 12 + 88 = 100, otherwise 88.
    /// </summary>
    private static void ParseBranchTag16(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 16 ? 1 : 0) * 12 + 88;
    }

    private static void SetSignalingSupported(ref int next, ref int exit, ref int spare, Stream message, bool value) {
      message.signalingSupported_ = value;
      exit = 0;
    }

    /// <summary>
    /// Equal values give 1 + 24 = 25, different ones 24.
    /// </summary>
    private static bool EqualsCompareAvbInterface(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = (self.AvbInterface == other.AvbInterface ? 1 : 0) + 24;
      bool result = default;
      return result;
    }

    /// <summary>
    /// XORs in the string hash of the name. Because XOR is order-independent, the order in which
    /// fields are mixed does not change the result.
    /// </summary>
    private static int HashDefaultName(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      hash ^= message.DefaultName.GetHashCode();
      next = message.SignalingSupported ? 41 : 42;
      int result = default;
      return result;
    }

    /// <summary>
    /// Size step used when AvbInterface is zero: adds only the two packed lists, then branches on
    /// the name.
    /// </summary>
    private static int SizeAddLists(ref int next, ref int exit, ref int spare, ref int size, Stream message) {
      size += message.redundantStreams_.CalculateSize(_repeated_redundantStreams_codec);
      size += message.streamFormats_.CalculateSize(_repeated_streamFormats_codec);
      next = message.DefaultName.Length != 0 ? 63 : 64;
      int result = default;
      return result;
    }

    private static pbc::RepeatedField<uint> GetRedundantStreams(ref int next, ref int exit, ref int spare, Stream message) {
      pbc::RepeatedField<uint> result = message.redundantStreams_;
      exit = 0;
      return result;
    }

    private static void ParseStop(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      exit = 0;
    }

    /// <summary>
    /// Tag 24 is field 3 sent unpacked. A match gives 11 + 90 = 101, the same step tag 26 reaches.
    /// </summary>
    private static void ParseBranchTag24(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = (tag == 24 ? 1 : 0) * 11 + 90;
    }

    /// <summary>
    /// Descriptor is the second message type (index 1) in the ControllerCommonReflection file
    /// descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetMessageDescriptor(ref int next, ref int exit, ref int spare) {
      pbr::MessageDescriptor result = ControllerCommonReflection.Descriptor.MessageTypes[1];
      exit = 0;
      return result;
    }

    /// <summary>
    /// Tag 42 is field 5 with wire type 2, followed by the length-prefixed string.
    /// </summary>
    private static void WriteDefaultName(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      output.WriteRawTag(42);
      output.WriteString(message.DefaultName);
      next = message.SignalingSupported ? 54 : 55;
    }

    /// <summary>
    /// XORs in the hash of Index, then branches on AvbInterface (37 or 38).
    /// </summary>
    private static int HashIndex(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      value = message.Index;
      hash ^= value.GetHashCode();
      next = message.AvbInterface != 0 ? 37 : 38;
      int result = default;
      return result;
    }

    /// <summary>
    /// The hash starts at 1, and each field present is XORed in by the steps that follow. The first
    /// branch is on whether Index is nonzero.
    /// </summary>
    private static int HashStart(ref int next, ref int exit, ref int spare, ref int hash, ref uint value, ref bool flag, Stream message) {
      hash = 1;
      next = message.Index != 0 ? 35 : 36;
      int result = default;
      return result;
    }

    /// <summary>
    /// Tag 48 is field 6 as a varint; this step is reached only when the flag is true.
    /// </summary>
    private static void WriteSignalingSupported(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      output.WriteRawTag(48);
      output.WriteBool(message.SignalingSupported);
      next = message._unknownFields != null ? 56 : 57;
    }

    /// <summary>
    /// Goes to step 105 without reading from the input.
    /// </summary>
    private static void ParseContinue(ref int next, ref int exit, ref int spare, ref uint tag, Stream message, ref pb::ParseContext input) {
      next = 105;
    }

    /// <summary>
    /// Writes the stored unknown fields after all known fields and ends.
    /// </summary>
    private static void WriteUnknownFields(ref int next, ref int exit, ref int spare, Stream message, ref pb::WriteContext output) {
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }

    /// <summary>
    /// MergeFrom may return a new set when the target had none, so the result is stored back.
    /// </summary>
    private static void MergeUnknownFields(ref int next, ref int exit, ref int spare, Stream other, Stream target) {
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, other._unknownFields);
      exit = 0;
    }

    /// <summary>
    /// object.Equals treats two null sets as equal and null against non-null as unequal. Its result
    /// is returned directly as the outcome of the comparison.
    /// </summary>
    private static bool EqualsCompareUnknownFields(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      bool result = object.Equals(self._unknownFields, other._unknownFields);
      exit = 0;
      return result;
    }

    /// <summary>
    /// Produces the JSON diagnostic form of the message.
    /// </summary>
    private static string FormatForDiagnostics(ref int next, ref int exit, ref int spare, Stream message) {
      string result = pb::JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return result;
    }

    /// <summary>
    /// The sense is reversed here: differing names go to step 30 and equal names to 31, while the
    /// other compare steps add 1 when equal.
    /// </summary>
    private static bool EqualsCompareDefaultName(ref int next, ref int exit, ref int spare, Stream other, Stream self) {
      next = self.DefaultName != other.DefaultName ? 30 : 31;
      bool result = default;
      return result;
    }
  }

  #endregion
}
