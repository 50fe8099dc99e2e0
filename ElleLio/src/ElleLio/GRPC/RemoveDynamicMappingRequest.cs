/*
 * Implements a protobuf message that carries a repeated list of 64-bit entity IDs as field 1 and
 * an optional ChannelMapping as field 2. Its parsing, serialization, sizing, merging, equality,
 * hashing and cloning are each split into small static steps. Every step takes the message, and
 * for merge and equality the other message, plus ref counters. A step either stores in next the
 * index of the step that follows, or finishes by setting status to 0 and returning a result.
 * Fields not recognised while parsing are kept in _unknownFields and carried through writing,
 * sizing, merging, equality and hashing.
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
  public sealed partial class RemoveDynamicMappingRequest : pb::IMessage<RemoveDynamicMappingRequest>
      , pb::IBufferMessage
  {
    private static pb::MessageParser<RemoveDynamicMappingRequest> _parser;
    /// <summary>
    /// Holds fields read from input whose tags are not 8, 10 or 18; it stays null until one is
    /// seen, so the size, write and hash paths branch on null before touching it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entityIdList" field.</summary>
    public const int EntityIdListFieldNumber = 1;
    /// <summary>
    /// Set by InitializeStatics with tag 10, so list entries are written packed; sizing, writing
    /// and parsing of field 1 all pass this codec in.
    /// </summary>
    private static pb::FieldCodec<ulong> _repeated_entityIdList_codec;
    /// <summary>
    /// Created with the message and never reassigned, so merging and parsing append to this same
    /// list instead of replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<ulong> entityIdList_ = new pbc::RepeatedField<ulong>();

    /// <summary>Field number for the "mapping" field.</summary>
    public const int MappingFieldNumber = 2;
    /// <summary>
    /// Null means field 2 is absent; sizing, writing and hashing skip it then, while parsing and
    /// merging first create a new ChannelMapping and then fill it.
    /// </summary>
    private global::ElleLio.GRPC.ChannelMapping mapping_;
    private static nint[] stateHandlers;

    /// <summary>
    /// Stores the given reference, null included, straight into the backing field and finishes.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void SetMappingField(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message, global::ElleLio.GRPC.ChannelMapping value) {
      message.mapping_ = value;
      status = 0;
    }

    /// <summary>
    /// Finishes a parse step without reading anything.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void ParseNoOp(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      status = 0;
    }

    /// <summary>
    /// Starts the size by resetting it and adding the encoded length of the ID list under the
    /// packed codec. For IDs {1, 300} that is one tag byte, one length byte and 1 + 2 varint bytes,
    /// 5 in total, and an empty list adds 0. It then branches on whether field 2 is present.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static int CalculateSizeStart(ref int next, ref int status, ref int reserved, ref int size, RemoveDynamicMappingRequest message) {
      size = 0;
      size += message.entityIdList_.CalculateSize(_repeated_entityIdList_codec);
      next = message.mapping_ != null ? 32 : 33;
      return 0;
    }

    /// <summary>
    /// Returns the shared parser built by InitializeStatics; it is null until that has run.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static pb::MessageParser<RemoveDynamicMappingRequest> GetParser(ref int next, ref int status, ref int reserved) {
      pb::MessageParser<RemoveDynamicMappingRequest> parser = _parser;
      status = 0;
      return parser;
    }

    /// <summary>
    /// Branches so that unknown fields add to the size only when some were kept.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static int CheckUnknownFieldsForSize(ref int next, ref int status, ref int reserved, ref int size, RemoveDynamicMappingRequest message) {
      next = message._unknownFields != null ? 34 : 35;
      return 0;
    }

    /// <summary>
    /// Seeds the hash with 1 and XORs in the list's hash. The mapping and unknown-field hashes are
    /// XORed in by later steps only when they are present, so absent parts leave the value
    /// unchanged.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static int HashStart(ref int next, ref int status, ref int reserved, ref int hash, RemoveDynamicMappingRequest message) {
      hash = 1;
      hash ^= message.entityIdList_.GetHashCode();
      next = message.mapping_ != null ? 20 : 21;
      return 0;
    }

    /// <summary>
    /// After tag 18 is matched, branches on whether a ChannelMapping already exists, so parsing
    /// either creates one or reads into the existing one.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void CheckMappingForParse(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      next = message.mapping_ == null ? 53 : 54;
    }

    /// <summary>
    /// Branches on whether unknown fields still need folding into the hash.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static int CheckUnknownFieldsForHash(ref int next, ref int status, ref int reserved, ref int hash, RemoveDynamicMappingRequest message) {
      next = message._unknownFields != null ? 22 : 23;
      return 0;
    }

    /// <summary>
    /// Appends every ID of the other message after the current ones, keeping duplicates, so merging
    /// {1,2} into {2,3} gives {2,3,1,2}. It then branches on whether the other message has a
    /// mapping to merge.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void MergeEntityIds(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      message.entityIdList_.Add(other.entityIdList_);
      next = other.mapping_ != null ? 39 : 42;
    }

    /// <summary>
    /// Merges the other mapping into this message's existing instance rather than replacing it,
    /// then combines the unknown fields and finishes.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void MergeMappingAndUnknownFields(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      message.Mapping.MergeFrom(other.Mapping);
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      status = 0;
    }

    /// <summary>
    /// Tag 18 is field 2 with wire type 2 (length-delimited), the encoding matched for the mapping;
    /// any other tag takes the other branch.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void CheckMappingTag(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      next = tag == 18 ? 52 : 50;
    }

    /// <summary>
    /// Reads the Descriptor property and finishes with it as the result.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static pbr::MessageDescriptor GetDescriptorProperty(ref int next, ref int status, ref int reserved) {
      pbr::MessageDescriptor descriptor = Descriptor;
      status = 0;
      return descriptor;
    }

    /// <summary>
    /// Compares the two ID lists element by element in order, so {1,2} and {2,1} differ; the
    /// outcome is passed on through next.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static bool EqualsEntityIds(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      next = message.entityIdList_.Equals(other.entityIdList_) ? 16 : 15;
      return false;
    }

    /// <summary>
    /// Parses from a CodedInputStream by handing the message to ReadRawMessage.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void MergeFromCodedInput(ref int next, ref int status, ref int reserved, pb::CodedInputStream input, RemoveDynamicMappingRequest message) {
      input.ReadRawMessage(message);
      status = 0;
    }

    /// <summary>
    /// Keeps a field with an unrecognised tag by merging it into _unknownFields, which is created
    /// on first use, then continues at the same step the field readers use.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void ParseUnknownField(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref context);
      next = 55;
    }

    /// <summary>
    /// object.Equals treats two null sets as equal and a null set against a non-null one as
    /// different.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static bool EqualsUnknownFields(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      bool result = object.Equals(message._unknownFields, other._unknownFields);
      status = 0;
      return result;
    }

    /// <summary>
    /// Creates an empty ChannelMapping and merges the other mapping into it, instead of storing the
    /// other's instance, then combines the unknown fields.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void MergeIntoNewMapping(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      message.Mapping = new global::ElleLio.GRPC.ChannelMapping();
      message.Mapping.MergeFrom(other.Mapping);
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      status = 0;
    }

    /// <summary>
    /// Writes byte 18, the tag of field 2 as length-delimited, then the mapping prefixed with its
    /// length, and branches on unknown fields.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void WriteMapping(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message, ref pb::WriteContext output) {
      output.WriteRawTag(18);
      output.WriteMessage(message.Mapping);
      next = message._unknownFields != null ? 29 : 30;
    }

    /// <summary>
    /// Finishes equality with false.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static bool EqualsFieldMismatch(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      status = 0;
      return false;
    }

    /// <summary>
    /// Returns a new message built by the copy constructor from this one.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static RemoveDynamicMappingRequest CloneMessage(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message) {
      RemoveDynamicMappingRequest clone = new RemoveDynamicMappingRequest(message);
      status = 0;
      return clone;
    }

    /// <summary>
    /// Reads the length-delimited mapping into the existing instance, so a repeated field 2 merges
    /// into the first one. It then reads the next tag; tag 0, returned at end of input, takes the
    /// other branch.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void ReadMappingAndNextTag(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      context.ReadMessage(message.Mapping);
      tag = context.ReadTag();
      next = tag == 0 ? 56 : 45;
    }

    /// <summary>
    /// Combines only the unknown fields, leaving this message's mapping as it was.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void MergeUnknownFields(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      status = 0;
    }

    /// <summary>
    /// Adds the encoded size of the kept unknown fields to the running total and returns it as the
    /// final size.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static int AddUnknownFieldsSize(ref int next, ref int status, ref int reserved, ref int size, RemoveDynamicMappingRequest message) {
      size += message._unknownFields.CalculateSize();
      int result = size;
      status = 0;
      return result;
    }

    /// <summary>
    /// Finishes writing with nothing more to emit.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void WriteDone(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message, ref pb::WriteContext output) {
      status = 0;
    }

    /// <summary>
    /// An argument that is not a RemoveDynamicMappingRequest becomes null through the as cast
    /// before the typed comparison.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static bool EqualsObject(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message, object other) {
      bool result = message.Equals(other as RemoveDynamicMappingRequest);
      status = 0;
      return result;
    }

    /// <summary>
    /// Compares the mappings with object.Equals, so two absent mappings match and an absent one
    /// never matches a present one.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static bool EqualsMapping(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      next = object.Equals(message.Mapping, other.Mapping) ? 18 : 17;
      return false;
    }

    /// <summary>
    /// AddEntriesFrom reads either a single varint or a packed length-delimited run and appends it
    /// to the existing entries, so both encodings of field 1 are accepted.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void ParseEntityIds(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      message.entityIdList_.AddEntriesFrom(ref context, _repeated_entityIdList_codec);
      next = 55;
    }

    /// <summary>
    /// Finishes parsing.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void ParseDone(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      status = 0;
    }

    /// <summary>
    /// Finishes equality with true.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static bool EqualsMatch(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      status = 0;
      return true;
    }

    /// <summary>
    /// Creates the ChannelMapping, fills it from the length-delimited bytes, then reads the next
    /// tag the same way ReadMappingAndNextTag does.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void ReadNewMappingAndNextTag(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      message.Mapping = new global::ElleLio.GRPC.ChannelMapping();
      context.ReadMessage(message.Mapping);
      tag = context.ReadTag();
      next = tag == 0 ? 56 : 45;
    }

    /// <summary>
    /// Finishes merging without further changes.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void MergeDone(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      status = 0;
    }

    /// <summary>
    /// Writes to a CodedOutputStream by delegating to WriteRawMessage.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void WriteToCodedOutput(ref int next, ref int status, ref int reserved, pb::CodedOutputStream output, RemoveDynamicMappingRequest message) {
      output.WriteRawMessage(message);
      status = 0;
    }

    /// <summary>
    /// Finishes equality with false.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static bool EqualsEntityIdMismatch(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      status = 0;
      return false;
    }

    /// <summary>
    /// XORs in the mapping's hash, which calls GetHashCode on the mapping itself, then branches on
    /// unknown fields.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static int HashMapping(ref int next, ref int status, ref int reserved, ref int hash, RemoveDynamicMappingRequest message) {
      hash ^= message.Mapping.GetHashCode();
      next = message._unknownFields != null ? 22 : 23;
      return 0;
    }

    /// <summary>
    /// Writes field 1 first with the packed codec, and an empty list writes no bytes. The branch
    /// that follows writes field 2 only when present, so fields come out in field-number order.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void WriteEntityIds(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message, ref pb::WriteContext output) {
      message.entityIdList_.WriteTo(ref output, _repeated_entityIdList_codec);
      next = message.mapping_ != null ? 27 : 28;
    }

    /// <summary>
    /// Returns the live list rather than a copy, so adding or removing IDs through it changes this
    /// message.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static pbc::RepeatedField<ulong> GetEntityIdList(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message) {
      pbc::RepeatedField<ulong> list = message.entityIdList_;
      status = 0;
      return list;
    }

    /// <summary>
    /// Tag 10 is field 1 with wire type 2, the packed form; it shares its target step with tag 8.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void CheckPackedEntityIdTag(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      next = tag == 10 ? 51 : 49;
    }

    /// <summary>
    /// A null other message takes its own branch; otherwise merging goes on.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void MergeStart(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      next = other == null ? 37 : 38;
    }

    /// <summary>
    /// Tag 8 is field 1 with wire type 0, a single unpacked varint ID, which leads to the same step
    /// as the packed form.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void CheckUnpackedEntityIdTag(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      next = tag == 8 ? 51 : 48;
    }

    /// <summary>
    /// XORs in the unknown-field hash and returns the finished value.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static int HashUnknownFields(ref int next, ref int status, ref int reserved, ref int hash, RemoveDynamicMappingRequest message) {
      hash ^= message._unknownFields.GetHashCode();
      int result = hash;
      status = 0;
      return result;
    }

    /// <summary>
    /// Builds the parser, whose factory creates empty messages, and the UInt64 codec with tag 10.
    /// GetParser and the size, write and parse steps for field 1 read these fields, so this must
    /// run before them.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.SuppressMessage("Style", "IDE0079:Remove unnecessary suppression", Justification = "Silence overzealous compiler")]
    private static void InitializeStatics(ref int next, ref int status, ref int reserved) {
      _parser = new pb::MessageParser<RemoveDynamicMappingRequest>(() => new RemoveDynamicMappingRequest());
      _repeated_entityIdList_codec = pb::FieldCodec.ForUInt64(10);
      status = 0;
    }

    /// <summary>
    /// Adds one byte for tag 18 plus the length-prefixed size of the mapping; a 5-byte mapping
    /// gives 1 + (1 + 5) = 7.
    /// </summary>
    private static int AddMappingSize(ref int next, ref int status, ref int reserved, ref int size, RemoveDynamicMappingRequest message) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(message.Mapping);
      next = message._unknownFields != null ? 34 : 35;
      return 0;
    }

    /// <summary>
    /// Finishes equality with false.
    /// </summary>
    private static bool EqualsNullOther(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      status = 0;
      return false;
    }

    /// <summary>
    /// Writes the kept unknown fields last, after the known fields, and finishes.
    /// </summary>
    private static void WriteUnknownFields(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message, ref pb::WriteContext output) {
      message._unknownFields.WriteTo(ref output);
      status = 0;
    }

    /// <summary>
    /// Moves straight to the same follow-up step used after each field is read.
    /// </summary>
    private static void ParseContinue(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      next = 55;
    }

    /// <summary>
    /// Returns the accumulated size as the final result.
    /// </summary>
    private static int SizeResult(ref int next, ref int status, ref int reserved, ref int size, RemoveDynamicMappingRequest message) {
      int result = size;
      status = 0;
      return result;
    }

    /// <summary>
    /// A message compared with itself takes a separate branch before any field is compared.
    /// </summary>
    private static bool EqualsReferenceCheck(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      next = ReferenceEquals(other, message) ? 13 : 14;
      return false;
    }

    /// <summary>
    /// Returns the accumulated size unchanged, with no unknown-field bytes added.
    /// </summary>
    private static int SizeWithoutUnknownFields(ref int next, ref int status, ref int reserved, ref int size, RemoveDynamicMappingRequest message) {
      int result = size;
      status = 0;
      return result;
    }

    /// <summary>
    /// Returns the stored mapping, which is null when field 2 was never set.
    /// </summary>
    private static global::ElleLio.GRPC.ChannelMapping GetMapping(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message) {
      global::ElleLio.GRPC.ChannelMapping mapping = message.mapping_;
      status = 0;
      return mapping;
    }

    /// <summary>
    /// Renders the message as JSON text with JsonFormatter.ToDiagnosticString.
    /// </summary>
    private static string ToDiagnosticText(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message) {
      string text = pb::JsonFormatter.ToDiagnosticString(message);
      status = 0;
      return text;
    }

    /// <summary>
    /// Branches on whether unknown fields remain to be written.
    /// </summary>
    private static void CheckUnknownFieldsForWrite(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest message, ref pb::WriteContext output) {
      next = message._unknownFields != null ? 29 : 30;
    }

    /// <summary>
    /// Takes the message type at index 4 of the DynamicMappingsReflection file descriptor, so the
    /// result depends on the order of messages in that descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetMessageDescriptor(ref int next, ref int status, ref int reserved) {
      pbr::MessageDescriptor descriptor = DynamicMappingsReflection.Descriptor.MessageTypes[4];
      status = 0;
      return descriptor;
    }

    /// <summary>
    /// A wire type of 4 (tag &amp; 7) marks an end group; tag 12, for example, gives 12 &amp; 7 = 4
    /// and branches away from normal field handling.
    /// </summary>
    private static void CheckEndGroupTag(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      next = (tag & 7) == 4 ? 46 : 47;
    }

    /// <summary>
    /// Reads the next tag. A value of 0 means the input is used up, and any other value moves on to
    /// classifying the tag.
    /// </summary>
    private static void ReadNextTag(ref int next, ref int status, ref int reserved, ref uint tag, RemoveDynamicMappingRequest message, ref pb::ParseContext context) {
      tag = context.ReadTag();
      next = tag == 0 ? 56 : 45;
    }

    /// <summary>
    /// A null other message takes a separate branch before any of its fields is read.
    /// </summary>
    private static bool EqualsNullCheck(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      next = other == null ? 11 : 12;
      return false;
    }

    /// <summary>
    /// Branches on whether this message already has a mapping, to choose between merging into it
    /// and creating a new one.
    /// </summary>
    private static void CheckMappingForMerge(ref int next, ref int status, ref int reserved, RemoveDynamicMappingRequest other, RemoveDynamicMappingRequest message) {
      next = message.mapping_ == null ? 40 : 41;
    }
  }

  #endregion

}

#endregion Designer generated code
