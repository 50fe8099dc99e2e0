/*
 * Defines a protobuf message carrying a talker entity id, a list of listener entity ids and a map
 * from uint to uint, together with its parsing, sizing, writing, merging, hashing and equality
 * logic. That logic is split into static step methods that share the same three ref integers. A
 * step either writes the number of the next step into state or ends the sequence by setting flow,
 * which is 0 in every step here except GetParser, which sets it to 1. Partial results pass between
 * steps through ref parameters: size, hash, the current tag, and the parse context.
 * InitializeStatics assigns the parser and both codecs, so it must run before any step that reads
 * them.
 */
using global::System;
using global::System.Buffers;
using global::System.Collections.Generic;
using global::System.Collections.Immutable;
using global::System.Diagnostics;
using global::System.IO;
using global::System.Linq;
using global::System.Net;
using global::System.Runtime.CompilerServices;
using global::System.Runtime.ExceptionServices;
using global::System.Runtime.InteropServices;
using global::System.Runtime.Versioning;
using global::System.Security;
using global::System.Security.Permissions;
using global::System.Text;
using global::System.Threading;
using global::System.Threading.Tasks;
using Google.Protobuf;
using Google.Protobuf.Collections;
using Google.Protobuf.Reflection;
using gr = global::Google.Rpc;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
  #pragma warning restore 1591, 0612, 3021, 8981
  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class CreateChannelConnectionsRequest : pb::IMessage<CreateChannelConnectionsRequest>
      , pb::IMessage, global::System.IEquatable<CreateChannelConnectionsRequest>, pb::IDeepCloneable<CreateChannelConnectionsRequest>, pb::IBufferMessage
  {
    /// <summary>
    /// Assigned by InitializeStatics; GetParser hands it out.
    /// </summary>
    private static pb::MessageParser<CreateChannelConnectionsRequest> _parser;
    /// <summary>
    /// Stays null until a parse or merge adds an unknown field, which is why the size, write and
    /// hash steps test it for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    public const int TalkerEntityIdFieldNumber = 1;
    /// <summary>
    /// Zero is the default; the size, write and hash steps test for zero before including this
    /// field.
    /// </summary>
    private ulong talkerEntityId_;
    public const int ListenersEntityIdFieldNumber = 2;
    /// <summary>
    /// Built with tag 18, which is field 2 with wire type 2, so listener ids are written packed.
    /// </summary>
    private static pb::FieldCodec<ulong> _repeated_listenersEntityId_codec;
    private readonly pbc::RepeatedField<ulong> listenersEntityId_;
    public const int ListenerClusterToTalkerClusterConnectionsFieldNumber = 3;
    /// <summary>
    /// Map entries use key tag 8, value tag 16 and entry tag 26, all set in InitializeStatics.
    /// </summary>
    private static pbc::MapField<uint, uint>.Codec _map_listenerClusterToTalkerClusterConnections_codec;
    private readonly pbc::MapField<uint, uint> listenerClusterToTalkerClusterConnections_;
    private static nint[] stepTable;

    /// <summary>
    /// Resets size to 0 and picks the next step by whether there is a talker id; the return value
    /// is unused, since ReturnSize reports the final size.
    /// </summary>
    static int CalculateSizeBegin(ref int state, ref int flow, ref int unused, ref int size, CreateChannelConnectionsRequest message)
    {
        int start = 0;
        size = start;
        int branch;
        if (message.TalkerEntityId != 0ul) branch = 0; else {
            branch = 1;
        }
        // Nonzero id gives branch 0 and state 35; a zero id gives 36, so a zero id is never
        // counted.
        int next = branch * 1 + 35;
        state = next;
        int result = default;
        return result;
    }

    static void ReadListenersEntityId(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // The codec decides from the current tag whether the input is packed or single, and both
        // forms append to the list; state 58 resumes at the next tag.
        message.listenersEntityId_.AddEntriesFrom(ref input, _repeated_listenersEntityId_codec);
        state = 58;
    }

    static bool EqualsUnknownFields(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        // object.Equals also counts two null sets as equal, so messages without unknown fields
        // compare equal here.
        bool result = object.Equals(other._unknownFields, message._unknownFields);
        flow = 0;
        return result;
    }

    static void WriteUnknownFields(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, ref pb::WriteContext output)
    {
        message._unknownFields.WriteTo(ref output);
        flow = 0;
    }

    static void CheckTalkerEntityIdTag(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // Tag 8 is field 1 with wire type 0 (1 << 3 | 0); a match gives 1*5+50 = 55, anything else
        // gives 50.
        int next = (tag == 8u ? 1 : 0) * 5 + 50;
        state = next;
    }

    static void ReturnFromParse(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        flow = 0;
    }

    static bool CompareConnections(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        // MapField.Equals compares the entries; equal maps give state 21, otherwise 20.
        int next = (other.ListenerClusterToTalkerClusterConnections.Equals(message.ListenerClusterToTalkerClusterConnections) ? 1 : 0) * 1 + 20;
        state = next;
        bool result = default;
        return result;
    }

    static void ReturnFromWrite(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, ref pb::WriteContext output)
    {
        flow = 0;
    }

    static ulong GetTalkerEntityId(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message)
    {
        ulong value = message.talkerEntityId_;
        flow = 0;
        return value;
    }

    static CreateChannelConnectionsRequest CloneMessage(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message)
    {
        CreateChannelConnectionsRequest copy = new CreateChannelConnectionsRequest(message);
        flow = 0;
        return copy;
    }

    static bool NotEqualResult(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        bool result = false;
        flow = 0;
        return result;
    }

    static pb::MessageParser<CreateChannelConnectionsRequest> GetParser(ref int state, ref int flow, ref int unused)
    {
        pb::MessageParser<CreateChannelConnectionsRequest> parser = _parser;
        flow = 1;
        return parser;
    }

    static pbr::MessageDescriptor GetDescriptor(ref int state, ref int flow, ref int unused)
    {
        // The descriptor is looked up by position, so the index must stay in step with the order
        // of message types in ControllerReflection.Descriptor.
        pbr::MessageDescriptor descriptor = ControllerReflection.Descriptor.MessageTypes[26];
        flow = 0;
        return descriptor;
    }

    static void ReturnFromParseAfterGroupEnd(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        flow = 0;
    }

    static pbc::MapField<uint, uint> GetConnections(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message)
    {
        // Returns the message's own map instance, so changes through it change the message.
        pbc::MapField<uint, uint> connections = message.listenerClusterToTalkerClusterConnections_;
        flow = 0;
        return connections;
    }

    static void WriteToStream(ref int state, ref int flow, ref int unused, pb::CodedOutputStream output, CreateChannelConnectionsRequest message)
    {
        output.WriteRawMessage(message);
        flow = 0;
    }

    static bool CheckSameReference(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        // Same reference: (1-1)*-1+14 = 14; different references: (0-1)*-1+14 = 15.
        int next = ((message == other ? 1 : 0) + -1) * -1 * 1 + 14;
        state = next;
        bool result = default;
        return result;
    }

    static bool CompareListeners(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        // RepeatedField.Equals compares elements in order; equal lists give 19, otherwise 18.
        int next = (other.listenersEntityId_.Equals(message.listenersEntityId_) ? 1 : 0) * 1 + 18;
        state = next;
        bool result = default;
        return result;
    }

    static int HashUnknownFields(ref int state, ref int flow, ref int unused, ref int hash, ref ulong talkerEntityId, CreateChannelConnectionsRequest message)
    {
        // Calls GetHashCode on _unknownFields directly, so it only works for messages whose set is
        // non-null, the case the earlier hash steps branch on.
        int combined = hash ^ message._unknownFields.GetHashCode();
        hash = combined;
        int result = hash;
        flow = 0;
        return result;
    }

    static bool NotEqualResult2(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        bool result = false;
        flow = 0;
        return result;
    }

    static void MergeAll(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest source, CreateChannelConnectionsRequest target)
    {
        // Differs from MergeCollections only by copying the talker id; CheckMergeTalker chooses
        // between two states by whether the source id is nonzero.
        target.TalkerEntityId = source.TalkerEntityId;
        // Appends, so duplicates are kept: target [1, 2] merged with source [2] becomes [1, 2, 2].
        target.listenersEntityId_.Add(source.listenersEntityId_);
        // Entries with the same key take the source value: {1:5} merged with {1:7, 2:3} becomes
        // {1:7, 2:3}.
        target.listenerClusterToTalkerClusterConnections_.MergeFrom(source.listenerClusterToTalkerClusterConnections_);
        // MergeFrom returns the resulting set, which may be a new instance, so it is assigned
        // back.
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
        flow = 0;
    }

    static void WriteListenersAndConnections(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, ref pb::WriteContext output)
    {
        // Same as WriteAllFields without the talker field; CheckTalkerForWrite picks state 30 or
        // 31 by whether the id is nonzero.
        message.listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
        message.listenerClusterToTalkerClusterConnections_.WriteTo(ref output, _map_listenerClusterToTalkerClusterConnections_codec);
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        // A non-null unknown set gives state 32, null gives 33.
        int next = branch * 1 + 32;
        state = next;
    }

    static void CheckConnectionsTag(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // Tag 26 is field 3 with wire type 2; a match gives 57, anything else 54.
        int next = (tag == 26u ? 1 : 0) * 3 + 54;
        state = next;
    }

    static int AddUnknownFieldsSize(ref int state, ref int flow, ref int unused, ref int size, CreateChannelConnectionsRequest message)
    {
        // Dereferences _unknownFields, so it only fits messages whose set is non-null.
        int total = size + message._unknownFields.CalculateSize();
        size = total;
        int result = size;
        flow = 0;
        return result;
    }

    static void GoToConnectionsTagCheck(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        state = 54;
    }

    static int HashCollections(ref int state, ref int flow, ref int unused, ref int hash, ref ulong talkerEntityId, CreateChannelConnectionsRequest message)
    {
        // Same as HashWithTalker but without the talker id, used when that id is zero.
        int combined = hash ^ message.listenersEntityId_.GetHashCode();
        hash = combined;
        combined = hash ^ message.ListenerClusterToTalkerClusterConnections.GetHashCode();
        hash = combined;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 25;
        state = next;
        int result = default;
        return result;
    }

    static int ReturnHash(ref int state, ref int flow, ref int unused, ref int hash, ref ulong talkerEntityId, CreateChannelConnectionsRequest message)
    {
        int result = hash;
        flow = 0;
        return result;
    }

    static void ReadConnectionsAndNextTag(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        message.listenerClusterToTalkerClusterConnections_.AddEntriesFrom(ref input, _map_listenerClusterToTalkerClusterConnections_codec);
        // Reads the following tag right after the map entry instead of returning to state 58, and
        // then branches exactly as ReadNextTag does.
        uint read = input.ReadTag();
        uint current = read;
        tag = current;
        int branch;
        if (read == 0u) branch = 0; else {
            branch = 1;
        }
        // Tag 0 means end of input and gives state 59; any other tag gives -13+59 = 46, which
        // dispatches that tag.
        int next = branch * -13 + 59;
        state = next;
    }

    static void WriteAllFields(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, ref pb::WriteContext output)
    {
        // The tag byte goes first, then the id as a varint.
        output.WriteRawTag(8);
        output.WriteUInt64(message.TalkerEntityId);
        message.listenersEntityId_.WriteTo(ref output, _repeated_listenersEntityId_codec);
        message.listenerClusterToTalkerClusterConnections_.WriteTo(ref output, _map_listenerClusterToTalkerClusterConnections_codec);
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 32;
        state = next;
    }

    static void CheckMergeSource(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest source, CreateChannelConnectionsRequest target)
    {
        int branch;
        if (source == null) branch = 0; else {
            branch = 1;
        }
        // A null source gives state 40, otherwise 41, so merging from null is routed apart from a
        // real merge.
        int next = branch * 1 + 40;
        state = next;
    }

    static void CheckMergeTalker(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest source, CreateChannelConnectionsRequest target)
    {
        int branch;
        if (source.TalkerEntityId != 0ul) branch = 0; else {
            branch = 1;
        }
        // A nonzero source id gives state 42, a zero id gives 43.
        int next = branch * 1 + 42;
        state = next;
    }

    static void CheckListenersTag(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // Tag 16 is field 2 unpacked (wire type 0); a match gives 56, otherwise 51.
        int next = (tag == 16u ? 1 : 0) * 5 + 51;
        state = next;
    }

    static void InitializeStatics(ref int state, ref int flow, ref int unused)
    {
        // The factory returns an empty message for the parser to fill.
        _parser = new pb::MessageParser<CreateChannelConnectionsRequest>(() => new CreateChannelConnectionsRequest());
        _repeated_listenersEntityId_codec = pb::FieldCodec.ForUInt64(18u);
        _map_listenerClusterToTalkerClusterConnections_codec
      = new pbc::MapField<uint, uint>.Codec(pb::FieldCodec.ForUInt32(8u, 0u), pb::FieldCodec.ForUInt32(16u, 0u), 26u);
        flow = 0;
    }

    static void ReadNextTag(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // ReadTag returns 0 once the input or current limit is exhausted.
        uint read = input.ReadTag();
        uint current = read;
        tag = current;
        int branch;
        if (read == 0u) branch = 0; else {
            branch = 1;
        }
        int next = branch * -13 + 59;
        state = next;
    }

    static bool EqualsObject(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, object other)
    {
        // The as-cast turns any other type into null, so the typed Equals sees null and takes its
        // null branch.
        bool result = message.Equals(other as CreateChannelConnectionsRequest);
        flow = 0;
        return result;
    }

    static void SetTalkerEntityId(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, ulong value)
    {
        message.talkerEntityId_ = value;
        flow = 0;
    }

    static void ReadUnknownField(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // Keeps fields with unrecognized tags so they are written out again later; the merge
        // returns the set to store.
        message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields
      , ref input);
        state = 58;
    }

    static void CheckListenersPackedTag(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // Tag 18 (packed field 2) also leads to state 56, the same as tag 16, so both encodings
        // reach one read step; otherwise 53.
        int next = (tag == 18u ? 1 : 0) * 3 + 53;
        state = next;
    }

    static int AddSizesWithTalker(ref int state, ref int flow, ref int unused, ref int size, CreateChannelConnectionsRequest message)
    {
        // One byte for tag 8 plus the varint: an id of 300 takes 2 varint bytes, adding 3.
        size = size + (1 + pb::CodedOutputStream.ComputeUInt64Size(message.TalkerEntityId));
        // With the packed codec this includes the tag, the length prefix and every varint.
        size = size + message.listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
        size = size + message.listenerClusterToTalkerClusterConnections_.CalculateSize(_map_listenerClusterToTalkerClusterConnections_codec);
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 37;
        state = next;
        int result = default;
        return result;
    }

    static int HashWithTalker(ref int state, ref int flow, ref int unused, ref int hash, ref ulong talkerEntityId, CreateChannelConnectionsRequest message)
    {
        int previous = hash;
        ulong value = message.TalkerEntityId;
        // The id is also stored in the shared ref variable before it is hashed.
        talkerEntityId = value;
        int combined = previous ^ talkerEntityId.GetHashCode();
        hash = combined;
        combined = hash ^ message.listenersEntityId_.GetHashCode();
        hash = combined;
        combined = hash ^ message.ListenerClusterToTalkerClusterConnections.GetHashCode();
        hash = combined;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 25;
        state = next;
        int result = default;
        return result;
    }

    static void MergeCollections(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest source, CreateChannelConnectionsRequest target)
    {
        target.listenersEntityId_.Add(source.listenersEntityId_);
        target.listenerClusterToTalkerClusterConnections_.MergeFrom(source.listenerClusterToTalkerClusterConnections_);
        target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
        flow = 0;
    }

    static pbc::RepeatedField<ulong> GetListeners(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message)
    {
        pbc::RepeatedField<ulong> listeners = message.listenersEntityId_;
        flow = 0;
        return listeners;
    }

    static pbr::MessageDescriptor GetInstanceDescriptor(ref int state, ref int flow, ref int unused)
    {
        pbr::MessageDescriptor descriptor = Descriptor;
        flow = 0;
        return descriptor;
    }

    static int HashBegin(ref int state, ref int flow, ref int unused, ref int hash, ref ulong talkerEntityId, CreateChannelConnectionsRequest message)
    {
        // The hash starts at 1 and each present part is XORed in; a nonzero id gives state 23, a
        // zero id 24, which skips the talker term.
        int start = 1;
        hash = start;
        int branch;
        if (message.TalkerEntityId != 0ul) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 23;
        state = next;
        int result = default;
        return result;
    }

    static bool CheckOtherNull(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest other, CreateChannelConnectionsRequest message)
    {
        int branch;
        if (other == null) branch = 0; else {
            branch = 1;
        }
        // A null other gives state 12, otherwise 13.
        int next = branch * 1 + 12;
        state = next;
        bool result = default;
        return result;
    }

    static bool NotEqualResult3(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        bool result = false;
        flow = 0;
        return result;
    }

    static string FormatDiagnostic(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message)
    {
        string text = pb::JsonFormatter.ToDiagnosticString(message);
        flow = 0;
        return text;
    }

    static void CheckTalkerForWrite(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, ref pb::WriteContext output)
    {
        int branch;
        if (message.TalkerEntityId != 0ul) branch = 0; else {
            branch = 1;
        }
        // A nonzero id gives state 30, a zero id 31.
        int next = branch * 1 + 30;
        state = next;
    }

    static void CheckTagAboveListeners(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // Splits the tag checks at 16: a larger tag goes to state 52, any other to 49.
        int next = (tag > 16u ? 1 : 0) * 3 + 49;
        state = next;
    }

    static void CheckGroupEnd(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // The low three bits are the wire type and 4 marks an end-group tag: tag 12 gives 12 & 7 =
        // 4 and state 47; tag 8 gives 0 and state 48.
        int next = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 47;
        state = next;
    }

    static void ReadFromStream(ref int state, ref int flow, ref int unused, pb::CodedInputStream input, CreateChannelConnectionsRequest message)
    {
        // Parses the stream into this existing instance rather than a new one.
        input.ReadRawMessage(message);
        flow = 0;
    }

    static void ReturnFromMerge(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest source, CreateChannelConnectionsRequest target)
    {
        flow = 0;
    }

    static bool EqualResult(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        bool result = true;
        flow = 0;
        return result;
    }

    static int AddCollectionSizes(ref int state, ref int flow, ref int unused, ref int size, CreateChannelConnectionsRequest message)
    {
        // Same as AddSizesWithTalker without the talker bytes, for a zero id.
        size = size + message.listenersEntityId_.CalculateSize(_repeated_listenersEntityId_codec);
        size = size + message.listenerClusterToTalkerClusterConnections_.CalculateSize(_map_listenerClusterToTalkerClusterConnections_codec);
        int branch;
        if (message._unknownFields != null) branch = 0; else {
            branch = 1;
        }
        int next = branch * 1 + 37;
        state = next;
        int result = default;
        return result;
    }

    static void ReadTalkerEntityId(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // Set through the property, then state 58 reads the next tag.
        message.TalkerEntityId = input.ReadUInt64();
        state = 58;
    }

    static bool NotEqualResult4(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        bool result = false;
        flow = 0;
        return result;
    }

    static bool CompareTalker(ref int state, ref int flow, ref int unused, CreateChannelConnectionsRequest message, CreateChannelConnectionsRequest other)
    {
        // Equal ids give state 17, otherwise 16.
        int next = (other.TalkerEntityId == message.TalkerEntityId ? 1 : 0) * 1 + 16;
        state = next;
        bool result = default;
        return result;
    }

    static void GoToReadNextTag(ref int state, ref int flow, ref int unused, ref uint tag, CreateChannelConnectionsRequest message, ref pb::ParseContext input)
    {
        // State 58 is the next-tag read that every field step returns to.
        state = 58;
    }

    static int ReturnSize(ref int state, ref int flow, ref int unused, ref int size, CreateChannelConnectionsRequest message)
    {
        int result = size;
        flow = 0;
        return result;
    }
  }

  #endregion

}
