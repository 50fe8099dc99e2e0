/*
 * Defines a protobuf message that carries an unsigned sampling rate (field 1) and a repeated list
 * of 64-bit entity ids (field 2). Its parse, write, size, hash, equality, merge and clone logic is
 * split into small static step methods. Each step shares the ref counters next and state: it
 * either writes a number into next to choose the following step, or sets state and returns the
 * result. Branch targets are computed arithmetically from a condition. For example, parsing reads
 * a tag, tests it against 8, 16 and 18, handles the matched field, and reads the next tag until a
 * zero tag ends input. Unknown fields are kept so they are written out again.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class SetSamplingRateRequest : pb::IMessage<SetSamplingRateRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Created in InitializeStatics with a factory that yields empty messages, and handed out by
    /// GetParser.
    /// </summary>
    private static pb::MessageParser<SetSamplingRateRequest> _parser;
    /// <summary>
    /// Stays null until an unrecognised tag is parsed or merged in; the size, write and hash steps
    /// branch on that null before they use it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "SamplingRate" field.</summary>
    public const int SamplingRateFieldNumber = 1;
    /// <summary>
    /// A proto3 scalar whose default is zero; the size, write, hash and merge paths each branch on
    /// whether it is zero.
    /// </summary>
    private uint samplingRate_;

    /// <summary>Field number for the "EntityIdList" field.</summary>
    public const int EntityIdListFieldNumber = 2;
    /// <summary>
    /// Built for tag 18 (field 2, length-delimited), so the list is written packed: one tag, a byte
    /// length, then the varints.
    /// </summary>
    private static pb::FieldCodec<ulong> _repeated_entityIdList_codec;
    /// <summary>
    /// Readonly: merges append into this same list instead of replacing it.
    /// </summary>
    private readonly Google.Protobuf.Collections.RepeatedField<ulong> entityIdList_;

    private static nint[] dispatchTable;

    /// <summary>
    /// Terminal equality step that ends the comparison with false.
    /// </summary>
    private static bool EqualsReturnFalseOnNull(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      bool result = false;
      state = 0;
      return result;
    }

    /// <summary>
    /// Sends control to step 51, the same step reached after a field has been handled.
    /// </summary>
    private static void ParseContinue(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      next = 51;
    }

    /// <summary>
    /// Writes only the list, for a zero rate; then goes to 29 when unknown fields exist and to 30
    /// when they do not.
    /// </summary>
    private static void WriteEntityIdList(ref int next, ref int state, ref int mode, SetSamplingRateRequest message, ref pb::WriteContext output) {
      message.entityIdList_.WriteTo(ref output, _repeated_entityIdList_codec);
      next = (message._unknownFields != null ? 0 : 1) + 29;
    }

    private static void MergeFromEnd(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      state = 0;
    }

    /// <summary>
    /// Stores the value as given, zero included.
    /// </summary>
    private static void SetSamplingRate(ref int next, ref int state, ref int mode, SetSamplingRateRequest message, uint value) {
      message.samplingRate_ = value;
      state = 0;
    }

    private static bool EqualsReturnFalseOnRate(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      bool result = false;
      state = 0;
      return result;
    }

    /// <summary>
    /// Size starts at 0; a nonzero rate leads to 32 and a zero rate to 33.
    /// </summary>
    private static int CalculateSizeStart(ref int next, ref int state, ref int mode, ref int size, SetSamplingRateRequest message) {
      int initial = 0;
      size = initial;
      next = (message.SamplingRate != 0u ? 0 : 1) + 32;
      return default;
    }

    /// <summary>
    /// RepeatedField equality compares count and elements in order; equal lists lead to 18, unequal
    /// ones to 17.
    /// </summary>
    private static bool EqualsCompareEntityIds(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      next = (right.entityIdList_.Equals(left.entityIdList_) ? 1 : 0) + 17;
      return default;
    }

    /// <summary>
    /// The same instance leads to 13; otherwise to 14, which goes on to the field checks.
    /// </summary>
    private static bool EqualsCheckReference(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      next = (object.ReferenceEquals(left, right) ? 0 : 1) + 13;
      return default;
    }

    /// <summary>
    /// For a zero rate only the list hash is folded in; then 22 when unknown fields exist, else 23.
    /// </summary>
    private static int HashEntityIds(ref int next, ref int state, ref int mode, ref int hash, ref uint rate, SetSamplingRateRequest message) {
      int combined = hash ^ message.entityIdList_.GetHashCode();
      hash = combined;
      next = (message._unknownFields != null ? 0 : 1) + 22;
      return default;
    }

    /// <summary>
    /// ReadRawMessage lets a CodedInputStream merge through the ParseContext-based parse steps.
    /// </summary>
    private static void MergeFromCodedStream(ref int next, ref int state, ref int mode, pb::CodedInputStream input, SetSamplingRateRequest message) {
      input.ReadRawMessage(message);
      state = 0;
    }

    private static void WriteToCodedStream(ref int next, ref int state, ref int mode, pb::CodedOutputStream output, SetSamplingRateRequest message) {
      output.WriteRawMessage(message);
      state = 0;
    }

    /// <summary>
    /// A null left operand leads to 11, otherwise to 12.
    /// </summary>
    private static bool EqualsCheckNull(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      next = (left == null ? 0 : 1) + 11;
      return default;
    }

    /// <summary>
    /// A nonzero rate leads to 27, which writes rate and list; a zero rate leads to 28, which
    /// writes only the list.
    /// </summary>
    private static void WriteSamplingRateCheck(ref int next, ref int state, ref int mode, SetSamplingRateRequest message, ref pb::WriteContext output) {
      next = (message.SamplingRate != 0u ? 0 : 1) + 27;
    }

    /// <summary>
    /// Tag 8 is field 1 with varint wire type (1 &lt;&lt; 3 | 0); a match gives 1*3+46 = 49,
    /// otherwise 46.
    /// </summary>
    private static void ParseMatchSamplingRateTag(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      next = (tag == 8u ? 1 : 0) * 3 + 46;
    }

    private static pbr::MessageDescriptor GetDescriptor(ref int next, ref int state, ref int mode) {
      pbr::MessageDescriptor descriptor = Descriptor;
      state = 0;
      return descriptor;
    }

    /// <summary>
    /// Tag 18 is field 2 with length-delimited wire type, the packed form of the list; a match
    /// gives 50, otherwise 48.
    /// </summary>
    private static void ParseMatchPackedEntityIdTag(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      next = (tag == 18u ? 1 : 0) * 2 + 48;
    }

    private static void InitializeStatics(ref int next, ref int state, ref int mode) {
      _parser = new pb::MessageParser<SetSamplingRateRequest>(() => new SetSamplingRateRequest());
      // Tag 18 makes output always packed, while parsing accepts both tag 16 and tag 18.
      _repeated_entityIdList_codec = pb::FieldCodec.ForUInt64(18u);
      state = 0;
    }

    /// <summary>
    /// AddEntriesFrom reads either one packed run or one single entry; then the next tag is read,
    /// and zero gives 52 while nonzero gives 1*-9+52 = 43.
    /// </summary>
    private static void ParseEntityIdList(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      message.entityIdList_.AddEntriesFrom(ref input, _repeated_entityIdList_codec);
      uint nextTag = input.ReadTag();
      tag = nextTag;
      next = (nextTag == 0u ? 0 : 1) * -9 + 52;
    }

    private static bool EqualsReturnFalseOnList(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      bool result = false;
      state = 0;
      return result;
    }

    private static uint GetSamplingRate(ref int next, ref int state, ref int mode, SetSamplingRateRequest message) {
      uint value = message.samplingRate_;
      state = 0;
      return value;
    }

    private static bool EqualsCompareSamplingRate(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      // Equal rates lead to 16, different rates to 15.
      next = (right.SamplingRate == left.SamplingRate ? 1 : 0) + 15;
      return default;
    }

    private static pbr::MessageDescriptor GetMessageDescriptor(ref int next, ref int state, ref int mode) {
      // Index 14 in ControllerReflection's message list has to match where this message is
      // declared in its proto file.
      pbr::MessageDescriptor descriptor = ControllerReflection.Descriptor.MessageTypes[14];
      state = 0;
      return descriptor;
    }

    private static void MergeFromCheckNull(ref int next, ref int state, ref int mode, SetSamplingRateRequest source, SetSamplingRateRequest target) {
      // A null source leads to 37, otherwise to 38.
      next = (source == null ? 0 : 1) + 37;
    }

    private static void ParseEnd(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      state = 0;
    }

    private static int CalculateSizeWithRate(ref int next, ref int state, ref int mode, ref int size, SetSamplingRateRequest message) {
      // One byte for tag 8 plus the varint size of the rate; for example a rate of 300 takes two
      // varint bytes, so 3 in total.
      int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.SamplingRate));
      size = total;
      // The codec's size includes the tag and length prefix; an empty list adds 0.
      total = size + message.entityIdList_.CalculateSize(_repeated_entityIdList_codec);
      size = total;
      next = (message._unknownFields != null ? 0 : 1) + 34;
      return default;
    }

    private static void ParseMatchEntityIdTag(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      // Tag 16 is field 2 with varint wire type, a single unpacked entry, which proto parsers
      // accept as well as the packed form; a match gives 50, otherwise 47.
      next = (tag == 16u ? 1 : 0) * 3 + 47;
    }

    /// <summary>
    /// Returns the live list, so changes a caller makes to it change the message.
    /// </summary>
    private static Google.Protobuf.Collections.RepeatedField<ulong> GetEntityIdList(ref int next, ref int state, ref int mode, SetSamplingRateRequest message) {
      Google.Protobuf.Collections.RepeatedField<ulong> list = message.entityIdList_;
      state = 0;
      return list;
    }

    private static void MergeFromCheckSamplingRate(ref int next, ref int state, ref int mode, SetSamplingRateRequest source, SetSamplingRateRequest target) {
      // A nonzero source rate leads to 39 and a zero rate to 40, which separates a rate proto3
      // merge should copy from a default one.
      next = (source.SamplingRate != 0u ? 0 : 1) + 39;
    }

    private static void ParseReadTag(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      // Zero is returned at end of input: it gives 0*-9+52 = 52, and any other tag gives 43.
      uint nextTag = input.ReadTag();
      tag = nextTag;
      next = (nextTag == 0u ? 0 : 1) * -9 + 52;
    }

    private static string FormatAsString(ref int next, ref int state, ref int mode, SetSamplingRateRequest message) {
      // Builds JSON-style text through JsonFormatter.ToDiagnosticString.
      string text = pb::JsonFormatter.ToDiagnosticString(message);
      state = 0;
      return text;
    }

    private static void ParseUnknownField(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      // Reads the whole field for the current tag into the unknown set, creating the set if it is
      // null.
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      next = 51;
    }

    /// <summary>
    /// Hash starts from the seed passed in, XORs the rate hash and then the list hash; with seed 1
    /// and rate 5, 1 ^ 5 = 4 before the list is folded in.
    /// </summary>
    private static int HashSamplingRateAndEntityIds(ref int next, ref int state, ref int mode, ref int hash, ref uint rate, SetSamplingRateRequest message) {
      int previous = hash;
      uint value = message.SamplingRate;
      rate = value;
      int combined = previous ^ rate.GetHashCode();
      hash = combined;
      combined = hash ^ message.entityIdList_.GetHashCode();
      hash = combined;
      next = (message._unknownFields != null ? 0 : 1) + 22;
      return default;
    }

    private static void WriteEnd(ref int next, ref int state, ref int mode, SetSamplingRateRequest message, ref pb::WriteContext output) {
      state = 0;
    }

    private static void ParseSamplingRate(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      // Reading field 1 again overwrites the earlier value, so the last occurrence wins.
      message.SamplingRate = input.ReadUInt32();
      next = 51;
    }

    private static int CalculateSizeEnd(ref int next, ref int state, ref int mode, ref int size, SetSamplingRateRequest message) {
      int total = size;
      state = 0;
      return total;
    }

    private static int HashEnd(ref int next, ref int state, ref int mode, ref int hash, ref uint rate, SetSamplingRateRequest message) {
      int result = hash;
      state = 0;
      return result;
    }

    private static void ParseCheckEndGroup(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      // Wire type 4 marks the end of a group; it leads to 44, and any other wire type to 45.
      next = ((tag & 7u) == 4u ? 0 : 1) + 44;
    }

    private static bool EqualsObject(ref int next, ref int state, ref int mode, SetSamplingRateRequest message, object other) {
      // A non-SetSamplingRateRequest argument becomes null through the as cast and goes to the
      // typed Equals.
      bool result = message.Equals(other as SetSamplingRateRequest);
      state = 0;
      return result;
    }

    private static int CalculateSizeUnknownFields(ref int next, ref int state, ref int mode, ref int size, SetSamplingRateRequest message) {
      // Adds the byte size of the kept unknown fields and ends the size calculation.
      int total = size + message._unknownFields.CalculateSize();
      size = total;
      int result = size;
      state = 0;
      return result;
    }

    private static bool EqualsUnknownFields(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      // object.Equals returns true when both sets are null.
      bool result = object.Equals(right._unknownFields, left._unknownFields);
      state = 0;
      return result;
    }

    private static void ParseStop(ref int next, ref int state, ref int mode, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input) {
      state = 0;
    }

    private static pb::MessageParser<SetSamplingRateRequest> GetParser(ref int next, ref int state, ref int mode) {
      pb::MessageParser<SetSamplingRateRequest> parser = _parser;
      state = 1;
      return parser;
    }

    private static void MergeEntityIdsAndUnknownFields(ref int next, ref int state, ref int mode, SetSamplingRateRequest source, SetSamplingRateRequest target) {
      // Appends rather than replaces: merging a source list [1, 2] into a target list [3] gives
      // [3, 1, 2].
      target.entityIdList_.Add(source.entityIdList_);
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
      state = 0;
    }

    private static void WriteSamplingRateAndEntityIds(ref int next, ref int state, ref int mode, SetSamplingRateRequest message, ref pb::WriteContext output) {
      // Raw byte 8 is the tag for field 1 as a varint.
      output.WriteRawTag(8);
      output.WriteUInt32(message.SamplingRate);
      message.entityIdList_.WriteTo(ref output, _repeated_entityIdList_codec);
      next = (message._unknownFields != null ? 0 : 1) + 29;
    }

    private static void MergeAllFields(ref int next, ref int state, ref int mode, SetSamplingRateRequest source, SetSamplingRateRequest target) {
      // Copies the rate as is; MergeEntityIdsAndUnknownFields is the same merge without this line.
      target.SamplingRate = source.SamplingRate;
      target.entityIdList_.Add(source.entityIdList_);
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
      state = 0;
    }

    private static SetSamplingRateRequest CloneMessage(ref int next, ref int state, ref int mode, SetSamplingRateRequest message) {
      SetSamplingRateRequest copy = new SetSamplingRateRequest(message);
      state = 0;
      return copy;
    }

    private static int CalculateSizeEntityIds(ref int next, ref int state, ref int mode, ref int size, SetSamplingRateRequest message) {
      int total = size + message.entityIdList_.CalculateSize(_repeated_entityIdList_codec);
      size = total;
      // The size path for a zero rate; then 34 when unknown fields exist, else 35.
      next = (message._unknownFields != null ? 0 : 1) + 34;
      return default;
    }

    private static int HashUnknownFields(ref int next, ref int state, ref int mode, ref int hash, ref uint rate, SetSamplingRateRequest message) {
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      state = 0;
      return result;
    }

    private static int HashStart(ref int next, ref int state, ref int mode, ref int hash, ref uint rate, SetSamplingRateRequest message) {
      // The hash seed is 1; a nonzero rate leads to 20 and a zero rate to 21.
      int initial = 1;
      hash = initial;
      next = (message.SamplingRate != 0u ? 0 : 1) + 20;
      return default;
    }

    private static void WriteUnknownFields(ref int next, ref int state, ref int mode, SetSamplingRateRequest message, ref pb::WriteContext output) {
      // Unknown fields are written after all known fields.
      message._unknownFields.WriteTo(ref output);
      state = 0;
    }

    private static bool EqualsReturnTrue(ref int next, ref int state, ref int mode, SetSamplingRateRequest left, SetSamplingRateRequest right) {
      // Reached after every field check has matched.
      bool result = true;
      state = 0;
      return result;
    }

    [global::System.SerializableAttribute()]
    private sealed partial class ParserFactory {
      /// <summary>
      /// A single instance, created in InitializeStatics.
      /// </summary>
      public static SetSamplingRateRequest.ParserFactory Instance;
      private static nint[] dispatchTable;
      private static void InitializeStatics(ref int next, ref int state, ref int mode) {
        Instance = new SetSamplingRateRequest.ParserFactory();
        state = 2;
      }

      private static SetSamplingRateRequest CreateMessage(ref int next, ref int state, ref int mode) {
        SetSamplingRateRequest message = new SetSamplingRateRequest();
        state = 0;
        return message;
      }
    }
  }
  #endregion
}


#endregion Designer generated code
