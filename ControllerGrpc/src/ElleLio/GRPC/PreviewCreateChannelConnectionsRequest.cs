/*
 * Holds a request made of one talker ID, a list of listener IDs and a map from listener cluster to
 * talker cluster, and gives it protobuf parsing, writing, sizing, merging, equality, hashing and
 * copying. The work is split into small static steps that share three ref integers. A step either
 * ends with a result and sets flag, or turns a 0/1 test into a scaled and offset number and stores
 * it in state as the next step. Hashing, sizing, writing and merging come in pairs: an All variant
 * that handles the talker and a Collections variant that skips it, chosen by whether the talker is
 * zero. Unknown fields are carried through parse, merge, size and write.
 */
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using System;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
  #region Messages
  /// <summary>
  /// this message is used to create a preview connection matching that would occour when the
  /// CreateChannelConnectionsRequest is called
  ///
  /// Request object for PreviewCreateChannelConnections
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class PreviewCreateChannelConnectionsRequest : pb::IMessage<PreviewCreateChannelConnectionsRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory builds a fresh empty request for every parse, so parsed data never lands in a
    /// shared instance.
    /// </summary>
    private static readonly pb::MessageParser<PreviewCreateChannelConnectionsRequest> _parser = new pb::MessageParser<PreviewCreateChannelConnectionsRequest>(() => new PreviewCreateChannelConnectionsRequest());
    /// <summary>
    /// Null stands for no unknown fields; the write, size and hash steps branch on null before
    /// touching it, and ParseUnknownField and the merge steps replace it with the set that
    /// UnknownFieldSet returns.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "talker_entity_id" field.</summary>
    public const int TalkerEntityIdFieldNumber = 1;
    /// <summary>
    /// Zero is the proto3 default, and the size, write, hash and merge checks all branch on a zero
    /// talker.
    /// </summary>
    private ulong talkerEntityId_;
    /// <summary>
    /// the source that will be used to create the channel
    /// </summary>
    public ulong TalkerEntityId {
      get { return talkerEntityId_; }
      set {
        // Any value is stored, zero included; a zero talker is what the checks treat as absent.
        talkerEntityId_ = value;
      }
    }

    /// <summary>Field number for the "listeners_entity_id" field.</summary>
    public const int ListenersEntityIdFieldNumber = 2;
    /// <summary>
    /// Tag 18 is field 2 with wire type 2, so the listeners are written as one packed,
    /// length-delimited block.
    /// </summary>
    private static readonly pb::FieldCodec<ulong> _repeated_listenersEntityId_codec
        = pb::FieldCodec.ForUInt64(18);
    /// <summary>
    /// Readonly and exposed only through a getter, so callers change the list in place; merges
    /// append to it and keep duplicates.
    /// </summary>
    private readonly pbc::RepeatedField<ulong> listenersEntityId_ = new pbc::RepeatedField<ulong>();
    /// <summary>
    /// list of the sinks that will be connected to the talker source
    /// </summary>
    public pbc::RepeatedField<ulong> ListenersEntityId {
      get { return listenersEntityId_; }
    }

    /// <summary>Field number for the "listener_cluster_to_talker_cluster_connections" field.</summary>
    public const int ListenerClusterToTalkerClusterConnectionsFieldNumber = 3;
    /// <summary>
    /// Each map entry goes under tag 26 (field 3, length-delimited) and holds its key under tag 8
    /// and its value under tag 16, both as varints.
    /// </summary>
    private static readonly pbc::MapField<uint, uint>.Codec _map_listenerClusterToTalkerClusterConnections_codec
        = new pbc::MapField<uint, uint>.Codec(pb::FieldCodec.ForUInt32(8), pb::FieldCodec.ForUInt32(16), 26);
    /// <summary>
    /// Keys are unique: a later value for the same listener cluster replaces the earlier one during
    /// parse or merge.
    /// </summary>
    private readonly pbc::MapField<uint, uint> listenerClusterToTalkerClusterConnections_ = new pbc::MapField<uint, uint>();
    /// <summary>
    /// this is used by the controller to pass predetemined connections
    /// </summary>
    public pbc::MapField<uint, uint> ListenerClusterToTalkerClusterConnections {
      get { return listenerClusterToTalkerClusterConnections_; }
    }

    /// <summary>
    /// Only picks the next step: a nonzero talker gives 0*1+30 = 30 and a zero talker gives 31;
    /// WriteAll writes the talker and WriteCollections leaves it out, as proto3 omits a zero.
    /// </summary>
    private static void WriteToCheckTalkerEntityId(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, ref pb::WriteContext output) {
      int isDefault;
      if (message.TalkerEntityId != 0UL) {
        isDefault = 0;
      } else {
        isDefault = 1;
      }
      int next = (isDefault * 1) + 30;
      state = next;
    }

    /// <summary>
    /// Hands back the live map, so changes made through the result change this message.
    /// </summary>
    private static pbc::MapField<uint, uint> GetConnectionsField(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message) {
      pbc::MapField<uint, uint> connections = message.listenerClusterToTalkerClusterConnections_;
      flag = 0;
      return connections;
    }

    /// <summary>
    /// EqualsReturnTrue and the EqualsReturnFalse steps below are the end points of the equality
    /// chain; they set flag and return a fixed answer.
    /// </summary>
    private static bool EqualsReturnTrue(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      bool result = true;
      flag = 0;
      return result;
    }

    /// <summary>
    /// Leaves the target's talker untouched, which is right when the source talker is zero.
    /// Listeners are appended, map entries overwrite equal keys, and unknown fields are merged into
    /// the target's set.
    /// </summary>
    private static void MergeFromCollections(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest source, PreviewCreateChannelConnectionsRequest target) {
      target.listenersEntityId_.Add(source.listenersEntityId_);
      target.listenerClusterToTalkerClusterConnections_.MergeFrom(source.listenerClusterToTalkerClusterConnections_);
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
      flag = 0;
    }

    /// <summary>
    /// Parsing goes through ReadRawMessage, which drives the message's buffer-based parse path.
    /// </summary>
    private static void MergeFromCodedInputStream(ref int state, ref int flag, ref int spare, pb::CodedInputStream input, PreviewCreateChannelConnectionsRequest message) {
      input.ReadRawMessage(message);
      flag = 0;
    }

    private static void SetTalkerEntityIdField(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, ulong value) {
      message.talkerEntityId_ = value;
      flag = 0;
    }

    /// <summary>
    /// Resets size to 0, then branches on the talker: nonzero gives 35, zero gives 36. The returned
    /// value is only a default; the real size is read later by CalculateSizeResult or
    /// CalculateSizeUnknownFields.
    /// </summary>
    private static int CalculateSizeStart(ref int state, ref int flag, ref int spare, ref int size, PreviewCreateChannelConnectionsRequest message) {
      int initialSize = 0;
      size = initialSize;
      int isDefault;
      if (message.TalkerEntityId != 0UL) {
        isDefault = 0;
      } else {
        isDefault = 1;
      }
      int next = (isDefault * 1) + 35;
      state = next;
      int result = default;
      return result;
    }

    private static pb::MessageParser<PreviewCreateChannelConnectionsRequest> GetParser(ref int state, ref int flag, ref int spare) {
      pb::MessageParser<PreviewCreateChannelConnectionsRequest> parser = _parser;
      // This is the only helper that sets flag to 2; every other helper that sets flag sets it to
      // 0.
      flag = 2;
      return parser;
    }

    private static string FormatDiagnosticString(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message) {
      // Renders the message as JSON text for diagnostics, not for wire use.
      string text = pb::JsonFormatter.ToDiagnosticString(message);
      flag = 0;
      return text;
    }

    /// <summary>
    /// Continues the hash without the talker by XOR-ing in the listeners' and the map's hashes. It
    /// then gives 25 when unknown fields exist and 26 when they are null, so a null set is never
    /// dereferenced.
    /// </summary>
    private static int HashCodeCollections(ref int state, ref int flag, ref int spare, ref int hash, ref ulong talkerEntityId, PreviewCreateChannelConnectionsRequest message) {
      int combined = hash ^ message.listenersEntityId_.GetHashCode();
      hash = combined;
      combined = hash ^ message.ListenerClusterToTalkerClusterConnections.GetHashCode();
      hash = combined;
      int hasNoUnknownFields;
      if (message._unknownFields != null) {
        hasNoUnknownFields = 0;
      } else {
        hasNoUnknownFields = 1;
      }
      int next = (hasNoUnknownFields * 1) + 25;
      state = next;
      int result = default;
      return result;
    }

    private static pbr::MessageDescriptor GetDescriptorFromFile(ref int state, ref int flag, ref int spare) {
      // Index 27 must match this message's position among the file descriptor's message types.
      pbr::MessageDescriptor descriptor = ControllerReflection.Descriptor.MessageTypes[27];
      flag = 0;
      return descriptor;
    }

    /// <summary>
    /// A nonzero source talker gives 42 and a zero one gives 43, so a zero need not overwrite the
    /// target's talker, as proto3 merge requires.
    /// </summary>
    private static void MergeFromCheckTalkerEntityId(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest source, PreviewCreateChannelConnectionsRequest target) {
      int isDefault;
      if (source.TalkerEntityId != 0UL) {
        isDefault = 0;
      } else {
        isDefault = 1;
      }
      int next = (isDefault * 1) + 42;
      state = next;
    }

    /// <summary>
    /// Stores the talker into the shared ref before hashing it. Example: HashCodeStart begins at 1,
    /// and a talker of 5 hashes to 5, so 1^5 = 4; the listener and map hashes are then XOR-ed in.
    /// </summary>
    private static int HashCodeAll(ref int state, ref int flag, ref int spare, ref int hash, ref ulong talkerEntityId, PreviewCreateChannelConnectionsRequest message) {
      int current = hash;
      ulong talker = message.TalkerEntityId;
      talkerEntityId = talker;
      int combined = current ^ talkerEntityId.GetHashCode();
      hash = combined;
      combined = hash ^ message.listenersEntityId_.GetHashCode();
      hash = combined;
      combined = hash ^ message.ListenerClusterToTalkerClusterConnections.GetHashCode();
      hash = combined;
      int hasNoUnknownFields;
      if (message._unknownFields != null) {
        hasNoUnknownFields = 0;
      } else {
        hasNoUnknownFields = 1;
      }
      int next = (hasNoUnknownFields * 1) + 25;
      state = next;
      int result = default;
      return result;
    }

    /// <summary>
    /// Splits tags before the exact compares: a tag above 16 gives 1*3+49 = 52, anything else 49.
    /// Example: tag 26 gives 52.
    /// </summary>
    private static void ParseCheckTagAbove16(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      int next = ((tag > 16U ? 1 : 0) * 3) + 49;
      state = next;
    }

    private static bool EqualsCheckReference(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      // The same reference gives (1-1)*-1 = 0, so 14; different references give (0-1)*-1 = 1, so
      // 15.
      int next = ((((object)message == (object)other ? 1 : 0) + -1) * -1 * 1) + 14;
      state = next;
      bool result = default;
      return result;
    }

    private static void ParseTalkerEntityId(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Reads one varint through the property setter, then moves to 58, the step every field
      // reader goes to next.
      message.TalkerEntityId = input.ReadUInt64();
      state = 58;
    }

    /// <summary>
    /// A null source gives 40 and a non-null one gives 41, so a null source can be kept away from
    /// the field copies.
    /// </summary>
    private static void MergeFromCheckNull(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest source, PreviewCreateChannelConnectionsRequest target) {
      int isNotNull;
      if (source == null) {
        isNotNull = 0;
      } else {
        isNotNull = 1;
      }
      int next = (isNotNull * 1) + 40;
      state = next;
    }

    private static pbr::MessageDescriptor GetDescriptor(ref int state, ref int flag, ref int spare) {
      pbr::MessageDescriptor descriptor = Descriptor;
      flag = 0;
      return descriptor;
    }

    private static bool EqualsCheckTalkerEntityId(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      // Equal talkers give 17 and different ones give 16.
      int next = ((other.TalkerEntityId == message.TalkerEntityId ? 1 : 0) * 1) + 16;
      state = next;
      bool result = default;
      return result;
    }

    private static void ParseCheckTag18(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Tag 18 is the packed form of the listeners: a match gives 56, any other tag 53.
      int next = ((tag == 18U ? 1 : 0) * 3) + 53;
      state = next;
    }

    private static bool EqualsReturnFalse(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      bool result = false;
      flag = 0;
      return result;
    }

    private static void MergeFromEnd(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest source, PreviewCreateChannelConnectionsRequest target) {
      flag = 0;
    }

    private static void ParseCheckTag16(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Tag 16 is a single unpacked listener varint. A match gives 5+51 = 56, the same step tag 18
      // reaches, because AddEntriesFrom reads both forms.
      int next = ((tag == 16U ? 1 : 0) * 5) + 51;
      state = next;
    }

    private static bool EqualsReturnFalseOnNull(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      bool result = false;
      flag = 0;
      return result;
    }

    private static void WriteToEnd(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, ref pb::WriteContext output) {
      flag = 0;
    }

    private static void WriteToCodedOutputStream(ref int state, ref int flag, ref int spare, pb::CodedOutputStream output, PreviewCreateChannelConnectionsRequest message) {
      // Writing goes through WriteRawMessage, which uses the message's buffer-based write path.
      output.WriteRawMessage(message);
      flag = 0;
    }

    private static void ParseContinue(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      state = 58;
    }

    private static bool EqualsObject(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, object other) {
      // The as cast turns an object of any other type into null before it is passed on.
      bool result = message.Equals(other as PreviewCreateChannelConnectionsRequest);
      flag = 0;
      return result;
    }

    /// <summary>
    /// Writes field 2, then field 3, after the talker has been skipped. It gives 32 when unknown
    /// fields exist and 33 when they are null, so they are written last or skipped.
    /// </summary>
    private static void WriteCollections(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, ref pb::WriteContext output) {
      message.listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
      message.listenerClusterToTalkerClusterConnections_.WriteTo(ref output, _map_listenerClusterToTalkerClusterConnections_codec);
      int hasNoUnknownFields;
      if (message._unknownFields != null) {
        hasNoUnknownFields = 0;
      } else {
        hasNoUnknownFields = 1;
      }
      int next = (hasNoUnknownFields * 1) + 32;
      state = next;
    }

    private static int HashCodeStart(ref int state, ref int flag, ref int spare, ref int hash, ref ulong talkerEntityId, PreviewCreateChannelConnectionsRequest message) {
      // The hash starts at 1. A nonzero talker gives 23 and a zero one gives 24, choosing whether
      // the talker is folded in.
      int initialHash = 1;
      hash = initialHash;
      int isDefault;
      if (message.TalkerEntityId != 0UL) {
        isDefault = 0;
      } else {
        isDefault = 1;
      }
      int next = (isDefault * 1) + 23;
      state = next;
      int result = default;
      return result;
    }

    private static void WriteUnknownFields(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, ref pb::WriteContext output) {
      // Dereferences _unknownFields, so it must only be reached after the null check found a set.
      message._unknownFields.WriteTo(ref output);
      flag = 0;
    }

    private static int HashCodeResult(ref int state, ref int flag, ref int spare, ref int hash, ref ulong talkerEntityId, PreviewCreateChannelConnectionsRequest message) {
      // Returns the running hash with nothing added for unknown fields.
      int result = hash;
      flag = 0;
      return result;
    }

    private static void ParseEnd(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      flag = 0;
    }

    private static pbc::RepeatedField<ulong> GetListenersField(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message) {
      pbc::RepeatedField<ulong> listeners = message.listenersEntityId_;
      flag = 0;
      return listeners;
    }

    private static int CalculateSizeAll(ref int state, ref int flag, ref int spare, ref int size, PreviewCreateChannelConnectionsRequest message) {
      // The leading 1 is the single byte of tag 8. Example: a talker of 300 needs a two-byte
      // varint, so it adds 3.
      int total = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.TalkerEntityId));
      size = total;
      total = size + message.listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
      size = total;
      total = size + message.listenerClusterToTalkerClusterConnections_.CalculateSize(_map_listenerClusterToTalkerClusterConnections_codec);
      size = total;
      int hasNoUnknownFields;
      if (message._unknownFields != null) {
        hasNoUnknownFields = 0;
      } else {
        hasNoUnknownFields = 1;
      }
      int next = (hasNoUnknownFields * 1) + 37;
      state = next;
      int result = default;
      return result;
    }

    private static void ParseOtherTag(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Unmatched tags move to 54.
      state = 54;
    }

    private static void ParseCheckEndGroup(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Wire type 4 marks an end-group tag. Such a tag gives (1-1)*-1 = 0, so 47, and any other
      // tag gives 48. Example: tag 12 (field 1, wire type 4) gives 47.
      int next = (((((tag & 7U) == 4U ? 1 : 0) + -1) * -1) * 1) + 47;
      state = next;
    }

    private static bool EqualsCheckListenersEntityId(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      // RepeatedField equality compares elements in order. Equal lists give 19 and different ones
      // give 18.
      int next = ((other.listenersEntityId_.Equals(message.listenersEntityId_) ? 1 : 0) * 1) + 18;
      state = next;
      bool result = default;
      return result;
    }

    private static void ParseExit(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      flag = 0;
    }

    private static void WriteAll(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, ref pb::WriteContext output) {
      // The raw tag 8 (field 1, varint) has to go ahead of the value; the fields are then written
      // in field-number order.
      output.WriteRawTag(8);
      output.WriteUInt64(message.TalkerEntityId);
      message.listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
      message.listenerClusterToTalkerClusterConnections_.WriteTo(ref output, _map_listenerClusterToTalkerClusterConnections_codec);
      int hasNoUnknownFields;
      if (message._unknownFields != null) {
        hasNoUnknownFields = 0;
      } else {
        hasNoUnknownFields = 1;
      }
      int next = (hasNoUnknownFields * 1) + 32;
      state = next;
    }

    private static void MergeFromAll(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest source, PreviewCreateChannelConnectionsRequest target) {
      // Copies the talker unconditionally, unlike MergeFromCollections, so a zero source talker
      // here would overwrite the target's.
      target.TalkerEntityId = source.TalkerEntityId;
      target.listenersEntityId_.Add(source.listenersEntityId_);
      target.listenerClusterToTalkerClusterConnections_.MergeFrom(source.listenerClusterToTalkerClusterConnections_);
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
      flag = 0;
    }

    private static void ParseUnknownField(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Keeps a field this message does not know so it survives re-serialization, then moves to
      // 58.
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      state = 58;
    }

    private static bool EqualsReturnFalseOnTalkerMismatch(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      bool result = false;
      flag = 0;
      return result;
    }

    private static bool EqualsUnknownFields(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      // object.Equals returns true when both sets are null.
      bool result = object.Equals(other._unknownFields, message._unknownFields);
      flag = 0;
      return result;
    }

    private static int CalculateSizeResult(ref int state, ref int flag, ref int spare, ref int size, PreviewCreateChannelConnectionsRequest message) {
      int result = size;
      flag = 0;
      return result;
    }

    private static bool EqualsCheckNull(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      int isNotNull;
      // A null other gives 12 and a non-null one gives 13.
      if (other == null) {
        isNotNull = 0;
      } else {
        isNotNull = 1;
      }
      int next = (isNotNull * 1) + 12;
      state = next;
      bool result = default;
      return result;
    }

    private static bool EqualsCheckConnections(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      // MapField equality compares entries by key, not by insertion order. Equal maps give 21 and
      // different ones give 20.
      int next = ((other.ListenerClusterToTalkerClusterConnections.Equals(message.ListenerClusterToTalkerClusterConnections) ? 1 : 0) * 1) + 20;
      state = next;
      bool result = default;
      return result;
    }

    private static void ParseConnectionsAndReadTag(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Reads one map entry and then the next tag at once. ReadTag returns 0 at end of input,
      // which gives 59; any real tag gives 1*-13+59 = 46.
      message.listenerClusterToTalkerClusterConnections_.AddEntriesFrom(ref input, _map_listenerClusterToTalkerClusterConnections_codec);
      uint readTag = input.ReadTag();
      uint nextTag = readTag;
      tag = nextTag;
      int hasTag;
      if (readTag == 0U) {
        hasTag = 0;
      } else {
        hasTag = 1;
      }
      int next = (hasTag * -13) + 59;
      state = next;
    }

    private static void ParseReadTag(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // The new tag is kept in the shared ref for the compare steps. End of input (tag 0) gives
      // 59, and any other tag gives 46.
      uint readTag = input.ReadTag();
      uint nextTag = readTag;
      tag = nextTag;
      int hasTag;
      if (readTag == 0U) {
        hasTag = 0;
      } else {
        hasTag = 1;
      }
      int next = (hasTag * -13) + 59;
      state = next;
    }

    private static int HashCodeUnknownFields(ref int state, ref int flag, ref int spare, ref int hash, ref ulong talkerEntityId, PreviewCreateChannelConnectionsRequest message) {
      // Needs a non-null _unknownFields. It folds that set into the hash and returns the final
      // value.
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      flag = 0;
      return result;
    }

    private static void ParseCheckTag8(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Tag 8 is the talker varint: a match gives 1*5+50 = 55, any other tag 50.
      int next = (((tag == 8) ? 1 : 0) * 5) + 50;
      state = next;
    }

    private static ulong GetTalkerEntityIdField(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message) {
      ulong talker = message.talkerEntityId_;
      flag = 0;
      return talker;
    }

    private static void ParseListenersEntityId(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // AddEntriesFrom checks the tag's wire type, reading one varint for tag 16 or a whole packed
      // block for tag 18.
      message.listenersEntityId_.AddEntriesFrom(ref input, _repeated_listenersEntityId_codec);
      state = 58;
    }

    private static int CalculateSizeCollections(ref int state, ref int flag, ref int spare, ref int size, PreviewCreateChannelConnectionsRequest message) {
      // Same as CalculateSizeAll without the talker's bytes. It gives 37 or 38 by the same
      // unknown-field test.
      int total = size + message.listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
      size = total;
      total = size + message.listenerClusterToTalkerClusterConnections_.CalculateSize(_map_listenerClusterToTalkerClusterConnections_codec);
      size = total;
      int hasNoUnknownFields;
      if (message._unknownFields != null) {
        hasNoUnknownFields = 0;
      } else {
        hasNoUnknownFields = 1;
      }
      int next = (hasNoUnknownFields * 1) + 37;
      state = next;
      int result = default;
      return result;
    }

    private static bool EqualsReturnFalseOnListenersMismatch(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message, PreviewCreateChannelConnectionsRequest other) {
      bool result = false;
      flag = 0;
      return result;
    }

    private static int CalculateSizeUnknownFields(ref int state, ref int flag, ref int spare, ref int size, PreviewCreateChannelConnectionsRequest message) {
      // Needs a non-null _unknownFields. It adds their encoded length and returns the finished
      // size.
      int total = size + message._unknownFields.CalculateSize();
      size = total;
      int result = size;
      flag = 0;
      return result;
    }

    private static PreviewCreateChannelConnectionsRequest CreateCopy(ref int state, ref int flag, ref int spare, PreviewCreateChannelConnectionsRequest message) {
      // Builds the copy through the copy constructor rather than field by field.
      PreviewCreateChannelConnectionsRequest copy = new PreviewCreateChannelConnectionsRequest(message);
      flag = 0;
      return copy;
    }

    private static void ParseCheckTag26(ref int state, ref int flag, ref int spare, ref uint tag, PreviewCreateChannelConnectionsRequest message, ref pb::ParseContext input) {
      // Tag 26 is a map entry: a match gives 57, any other tag 54, the same step ParseOtherTag
      // uses.
      int next = ((tag == 26U ? 1 : 0) * 3) + 54;
      state = next;
    }
  }

}

#endregion Designer generated code
