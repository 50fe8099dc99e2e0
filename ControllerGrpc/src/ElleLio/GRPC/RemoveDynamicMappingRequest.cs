/*
 * A protobuf message with two fields: field 1 is a repeated list of unsigned 64-bit entity ids,
 * and field 2 is an optional ChannelMapping. Fields with any other number are kept as unknown
 * fields. Parsing, writing, sizing, hashing, equality and merging are each split into small static
 * steps. Each step that continues a sequence stores a number in errorCode1, computed from one
 * condition. Each step that finishes a sequence assigns errorCode2 instead.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class RemoveDynamicMappingRequest : pb::IMessage<RemoveDynamicMappingRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// A single parser shared by every caller; its factory creates an empty message that parsing
    /// then fills in.
    /// </summary>
    private static readonly pb::MessageParser<RemoveDynamicMappingRequest> _parser = new pb::MessageParser<RemoveDynamicMappingRequest>(() => new RemoveDynamicMappingRequest());
    /// <summary>
    /// Holds fields whose numbers are not 1 or 2, so they survive a parse and rewrite. It stays
    /// null until one is read or merged in, which is why several steps check for null before
    /// touching it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entityIdList" field.</summary>
    public const int EntityIdListFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with the length-delimited wire type, so the list is written packed.
    /// Reading still accepts both the packed tag 10 and the unpacked tag 8.
    /// </summary>
    private static readonly pb::FieldCodec<ulong> _repeated_entityIdList_codec
        = pb::FieldCodec.ForUInt64(10);
    /// <summary>
    /// Readonly and never null. Merging appends to it, so duplicate ids are kept rather than
    /// collapsed.
    /// </summary>
    private readonly pbc::RepeatedField<ulong> entityIdList_ = new pbc::RepeatedField<ulong>();

    /// <summary>Field number for the "mapping" field.</summary>
    public const int MappingFieldNumber = 2;
    /// <summary>
    /// Null means field 2 is absent. The write, size, hash and merge steps branch on this value
    /// rather than on the property.
    /// </summary>
    private ChannelMapping mapping_;

    private static nint[] handlerTable;

    /// <summary>
    /// Stores the value as given, with no null check in this step.
    /// </summary>
    private static void SetMappingField(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest @this, ChannelMapping value) {
      @this.mapping_ = value;
      errorCode2 = 0;
    }

    /// <summary>
    /// Builds the copy through the constructor that takes an existing instance.
    /// </summary>
    private static RemoveDynamicMappingRequest CloneMessage(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this) {
      RemoveDynamicMappingRequest c = new RemoveDynamicMappingRequest(_this);
      errorCode2 = 0;
      return c;
    }

    /// <summary>
    /// Final equality step. Static object.Equals treats two null sets as equal, so messages without
    /// unknown fields compare on their known fields alone.
    /// </summary>
    private static bool EqualsUnknownFields(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other) {
      bool num = Equals(other._unknownFields, _this._unknownFields);
      errorCode2 = 0;
      return num;
    }

    /// <summary>
    /// Sets 41 when this message already has a mapping and 40 when it does not. This separates
    /// merging into the existing mapping from creating a new one.
    /// </summary>
    private static void MergeCheckOtherMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other) {
      int num = ((_this.mapping_ != null) ? 1 : 0) * 1 + 40;
      errorCode1 = num;
    }

    private static pbr::MessageDescriptor GetInstanceDescriptor(ref int errorCode1, ref int errorCode2, ref int errorCode3) {
      pbr::MessageDescriptor result = Descriptor;
      errorCode2 = 0;
      return result;
    }

    private static void WriteUnknownFields(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, ref pb::WriteContext output) {
      _this._unknownFields.WriteTo(ref output);
      errorCode2 = 0;
    }

    private static pbr::MessageDescriptor GetStaticDescriptor(ref int errorCode1, ref int errorCode2, ref int errorCode3) {
      // Index 4 selects the fifth message type declared in the DynamicMappings file descriptor.
      pbr::MessageDescriptor result = DynamicMappingsReflection.Descriptor.MessageTypes[4];
      errorCode2 = 0;
      return result;
    }

    private static bool EqualsReturnTrue(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other) {
      bool result = true;
      errorCode2 = 0;
      return result;
    }

    /// <summary>
    /// AddEntriesFrom uses the current tag to decode either one varint or a whole packed run, then
    /// continues with 55.
    /// </summary>
    private static void ReadEntityIdList(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input) {
      _this.entityIdList_.AddEntriesFrom(ref input, _repeated_entityIdList_codec);
      errorCode1 = 55;
    }

    /// <summary>
    /// Used when no mapping exists yet. It creates a mapping and reads the length-delimited body
    /// into it.
    /// </summary>
    private static void ReadNewMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input) {
      _this.Mapping = new global::ElleLio.GRPC.ChannelMapping();
      input.ReadMessage(_this.Mapping);
      uint num = input.ReadTag();
      tag = num;
      // ReadTag yields 0 at the end of input. A nonzero tag gives 1 * -11 + 56 = 45, and end of
      // input gives 56.
      int num2 = ((num != 0) ? 1 : 0) * -11 + 56;
      errorCode1 = num2;
    }

    private static void ParseNoOp(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input) {
      errorCode2 = 0;
    }

    /// <summary>
    /// XORs the mapping's hash into the running hash passed by reference. It then sets 23 when
    /// there are no unknown fields and 22 otherwise.
    /// </summary>
    private static int HashMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int hash, RemoveDynamicMappingRequest _this) {
      int num = hash ^ _this.Mapping.GetHashCode();
      hash = num;
      int num2 = ((_this._unknownFields == null) ? 1 : 0) * 1 + 22;
      errorCode1 = num2;
      int result = default(int);
      return result;
    }

    private static void ParseContinue(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input) {
      errorCode1 = 55;
    }

    private static void ReadUnknownField(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input) {
      // MergeFieldFrom creates the set on first use, so the null starting value is replaced here.
      _this._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_this._unknownFields, ref input);
      errorCode1 = 55;
    }

    /// <summary>
    /// Merges the other message's mapping field by field into the mapping already held, then
    /// carries over its unknown fields.
    /// </summary>
    private static void MergeIntoExistingMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest _this) {
      _this.Mapping.MergeFrom(other.Mapping);
      _this._unknownFields = pb::UnknownFieldSet.MergeFrom(_this._unknownFields, other._unknownFields);
      errorCode2 = 0;
    }

    /// <summary>
    /// Writes the ids as one packed field; an empty list writes nothing. It then sets 28 when there
    /// is no mapping to write and 27 otherwise.
    /// </summary>
    private static void WriteEntityIdList(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, ref pb::WriteContext output) {
      _this.entityIdList_.WriteTo(ref output, _repeated_entityIdList_codec);
      int num = ((_this.mapping_ == null) ? 1 : 0) * 1 + 27;
      errorCode1 = num;
    }

    /// <summary>
    /// A second occurrence of field 2 merges into the mapping already present instead of replacing
    /// it, as protobuf requires for repeated message fields.
    /// </summary>
    private static void ReadExistingMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input) {
      input.ReadMessage(_this.Mapping);
      uint num = input.ReadTag();
      tag = num;
      int num2 = ((num != 0) ? 1 : 0) * -11 + 56;
      errorCode1 = num2;
    }

    private static void MergeUnknownFields(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest _this) {
      _this._unknownFields = pb::UnknownFieldSet.MergeFrom(_this._unknownFields, other._unknownFields);
      errorCode2 = 0;
    }

    private static bool CompareMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other) {
      // Static Equals copes with a null mapping on either side. The result is 18 when the mappings
      // match and 17 when they differ.
      int num = (Equals(other.Mapping, _this.Mapping) ? 1 : 0) * 1 + 17;
      errorCode1 = num;
      bool result = default(bool);
      return result;
    }

    private static int SizeCheckUnknownFields(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int result, RemoveDynamicMappingRequest _this) {
      // Sets 35 when there are no unknown fields to add and 34 otherwise.
      int num = ((_this._unknownFields == null) ? 1 : 0) * 1 + 34;
      errorCode1 = num;
      int result2 = default(int);
      return result2;
    }

    private static void CheckEntityIdTag(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input) {
      // Tag 8 is field 1 with the varint wire type, meaning one unpacked id. A match gives 51, and
      // anything else gives 48.
      int num = ((tag == 8) ? 1 : 0) * 3 + 48;
      errorCode1 = num;
    }

    private static string FormatToString(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this) {
      // Produces the JSON diagnostic text that the DebuggerDisplay attribute shows through
      // ToString.
      string result = pb::JsonFormatter.ToDiagnosticString(_this);
      errorCode2 = 0;
      return result;
    }

    private static pb::MessageParser<RemoveDynamicMappingRequest> GetParser(ref int errorCode1, ref int errorCode2, ref int errorCode3)
    {
      pb::MessageParser<RemoveDynamicMappingRequest> result = _parser;
      // Unlike the other finishing steps, this one assigns 1 rather than 0.
      errorCode2 = 1;
      return result;
    }

    private static void MergeFromNoOp(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other)
    {
      errorCode2 = 0;
    }

    private static bool EqualsObject(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, object other)
    {
      bool result = _this.Equals(other as RemoveDynamicMappingRequest);
      errorCode2 = 0;
      return result;
    }

    private static int HashCheckUnknownFields(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int hash, RemoveDynamicMappingRequest _this)
    {
      int num = ((_this._unknownFields == null) ? 1 : 0) * 1 + 22;
      errorCode1 = num;
      int result = default(int);
      return result;
    }

    private static void CheckPackedEntityIdTag(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input)
    {
      // Tag 10 is the packed form of field 1. A match gives 2 + 49 = 51, the same value the
      // unpacked tag 8 produces, and anything else gives 49.
      int num = ((tag == 10) ? 1 : 0) * 2 + 49;
      errorCode1 = num;
    }

    private static void WriteCheckUnknownFields(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, ref pb::WriteContext output)
    {
      int num = ((_this._unknownFields == null) ? 1 : 0) * 1 + 29;
      errorCode1 = num;
    }

    /// <summary>
    /// Reads the next tag and sets 45 if one was found or 56 at the end of input.
    /// </summary>
    private static void ReadNextTag(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input)
    {
      uint num = input.ReadTag();
      tag = num;
      int num2 = ((num != 0) ? 1 : 0) * -11 + 56;
      errorCode1 = num2;
    }

    private static void MergeCheckNull(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest _this)
    {
      // Sets 38 when there is something to merge and 37 when the other message is null.
      int num = ((other != null) ? 1 : 0) * 1 + 37;
      errorCode1 = num;
    }

    private static bool ReturnFalseFirst(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other)
    {
      bool flag = false;
      errorCode2 = 0;
      return flag;
    }

    /// <summary>
    /// Starts the size at zero and adds the packed list's size, which is 0 for an empty list. It
    /// then sets 33 when there is no mapping and 32 otherwise.
    /// </summary>
    private static int SizeEntityIdList(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int size, RemoveDynamicMappingRequest _this)
    {
      int num = 0;
      int num2 = num;
      size = num2;
      size = num2 + _this.entityIdList_.CalculateSize(_repeated_entityIdList_codec);
      int num3 = ((_this.mapping_ == null) ? 1 : 0) * 1 + 32;
      errorCode1 = num3;
      int result = default(int);
      return result;
    }

    private static ChannelMapping GetMappingField(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this)
    {
      ChannelMapping result = _this.mapping_;
      errorCode2 = 0;
      return result;
    }

    private static void WriteToStream(ref int errorCode1, ref int errorCode2, ref int errorCode3, pb::CodedOutputStream output, RemoveDynamicMappingRequest _this)
    {
      output.WriteRawMessage(_this);
      errorCode2 = 0;
    }

    private static void CheckMappingBeforeRead(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input)
    {
      // Sets 54 when a mapping already exists, so the body merges into it, and 53 when one must be
      // created.
      int num = ((_this.mapping_ != null) ? 1 : 0) * 1 + 53;
      errorCode1 = num;
    }

    private static void CheckMappingTag(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input)
    {
      // Tag 18 is field 2 with the length-delimited wire type. A match gives 52, and anything else
      // gives 50.
      int num = ((tag == 18) ? 1 : 0) * 2 + 50;
      errorCode1 = num;
    }

    private static void MergeIntoNewMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest _this)
    {
      _this.Mapping = new global::ElleLio.GRPC.ChannelMapping();
      _this.Mapping.MergeFrom(other.Mapping);
      _this._unknownFields = pb::UnknownFieldSet.MergeFrom(_this._unknownFields, other._unknownFields);
      errorCode2 = 0;
    }

    private static void WriteMapping(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, ref pb::WriteContext output)
    {
      // Tag 18 fits in a single byte, which matches the 1 that AddMappingSize adds for it.
      output.WriteRawTag(18);
      output.WriteMessage(_this.Mapping);
      int num = ((_this._unknownFields == null) ? 1 : 0) * 1 + 29;
      errorCode1 = num;
    }

    private static bool ReturnFalseSecond(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other)
    {
      bool flag = false;
      errorCode2 = 0;
      return flag;
    }

    private static void WriteNoOp(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, ref pb::WriteContext output)
    {
      errorCode2 = 0;
    }

    private static int HashUnknownFields(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int hash, RemoveDynamicMappingRequest _this)
    {
      // Only reached when unknown fields exist; it folds their hash into the running hash and
      // returns it.
      int num = hash ^ _this._unknownFields.GetHashCode();
      hash = num;
      int result = num;
      errorCode2 = 0;
      return result;
    }

    private static bool CompareEntityIdList(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other)
    {
      // RepeatedField.Equals compares the ids element by element in order. The result is 16 when
      // the lists match and 15 when they differ.
      int num = (other.entityIdList_.Equals(_this.entityIdList_) ? 1 : 0) * 1 + 15;
      errorCode1 = num;
      bool result = default(bool);
      return result;
    }

    private static bool ReturnFalseThird(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other)
    {
      bool flag = false;
      errorCode2 = 0;
      return flag;
    }

    private static void ReadFromStream(ref int errorCode1, ref int errorCode2, ref int errorCode3, pb::CodedInputStream input, RemoveDynamicMappingRequest _this)
    {
      // ReadRawMessage parses the stream straight into this instance, adding to any fields it
      // already holds.
      input.ReadRawMessage(_this);
      errorCode2 = 0;
    }

    private static pbc::RepeatedField<ulong> GetEntityIdList(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this)
    {
      pbc::RepeatedField<ulong> result = _this.entityIdList_;
      errorCode2 = 0;
      return result;
    }

    private static void ParseEnd(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input)
    {
      errorCode2 = 0;
    }

    private static int ReturnSize(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int result, RemoveDynamicMappingRequest _this)
    {
      // Returns the total built up through the reference parameter by the size steps before it.
      int result2 = result;
      errorCode2 = 0;
      return result2;
    }

    private static void CheckEndGroupTag(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref uint tag, RemoveDynamicMappingRequest _this, ref pb::ParseContext input)
    {
      // Wire type 4 marks an end-group tag. When tag & 7 equals 4, (1 - 1) * -1 + 46 gives 46; any
      // other wire type gives (0 - 1) * -1 + 46 = 47.
      int num = ((((tag & 7) == 4) ? 1 : 0) + -1) * -1 * 1 + 46;
      errorCode1 = num;
    }

    private static int AddMappingSize(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int result, RemoveDynamicMappingRequest _this)
    {
      // The 1 covers the single tag byte. ComputeMessageSize covers the length prefix plus the
      // mapping body.
      int num = result + (1 + pb::CodedOutputStream.ComputeMessageSize(_this.Mapping));
      result = num;
      int num2 = ((_this._unknownFields == null) ? 1 : 0) * 1 + 34;
      errorCode1 = num2;
      int result2 = default(int);
      return result2;
    }

    /// <summary>
    /// Seeds the hash with 1 before XORing in the list's hash, so later steps fold into a fixed
    /// start. It then sets 21 when there is no mapping and 20 otherwise.
    /// </summary>
    private static int HashEntityIdList(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int hash, RemoveDynamicMappingRequest _this)
    {
      int num = 1;
      hash = num;
      num = hash ^ _this.entityIdList_.GetHashCode();
      hash = num;
      int num2 = ((_this.mapping_ == null) ? 1 : 0) * 1 + 20;
      errorCode1 = num2;
      int result = default(int);
      return result;
    }

    private static bool CompareReference(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest _this, RemoveDynamicMappingRequest other)
    {
      // The same instance gives (1 - 1) * -1 + 13 = 13. Different instances give (0 - 1) * -1 + 13
      // = 14.
      int num = ((((object)other == (object)_this) ? 1 : 0) + -1) * -1 * 1 + 13;
      errorCode1 = num;
      bool result = default(bool);
      return result;
    }

    private static int ReturnHash(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int hash, RemoveDynamicMappingRequest _this)
    {
      int result = hash;
      errorCode2 = 0;
      return result;
    }

    private static bool CheckOtherNull(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest _this)
    {
      // Sets 12 when there is another message to compare and 11 when it is null.
      int num = ((other != null) ? 1 : 0) * 1 + 11;
      errorCode1 = num;
      bool result = default(bool);
      return result;
    }

    private static int AddUnknownFieldsSize(ref int errorCode1, ref int errorCode2, ref int errorCode3, ref int size, RemoveDynamicMappingRequest _this)
    {
      int num = size + _this._unknownFields.CalculateSize();
      size = num;
      int result = num;
      errorCode2 = 0;
      return result;
    }

    private static void MergeEntityIdList(ref int errorCode1, ref int errorCode2, ref int errorCode3, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest _this)
    {
      // Appends the other message's ids after the existing ones; it neither replaces the list nor
      // removes duplicates.
      _this.entityIdList_.Add(other.entityIdList_);
      // When the other message has no mapping, 1 * 3 + 39 = 42, which skips the mapping merge.
      // Otherwise the result is 39.
      int num = ((other.mapping_ == null) ? 1 : 0) * 3 + 39;
      errorCode1 = num;
    }
  }

}

#endregion Designer generated code
