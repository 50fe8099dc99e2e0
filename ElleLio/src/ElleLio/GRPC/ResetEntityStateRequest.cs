/*
 * A protobuf message with a repeated unsigned 64-bit id list (field 1) and a boolean flag (field
 * 2). Each standard message operation (parse, write, size, equality, hash, merge, clone,
 * descriptor and parser access) is split into static step methods that share the ref counters
 * next, exit and mode. A step either sets next to the number of the state to run after it, or sets
 * exit to end the operation, and often returns that operation's result. Running values such as the
 * size total, the hash or the last tag read pass between steps through extra ref parameters.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class ResetEntityStateRequest : pb::IMessage<ResetEntityStateRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Each parse starts from a fresh empty instance created by this factory; StaticInitStep
    /// assigns an equivalent parser again.
    /// </summary>
    private static pb::MessageParser<ResetEntityStateRequest> _parser = new pb::MessageParser<ResetEntityStateRequest>(() => new ResetEntityStateRequest());
    /// <summary>
    /// Stays null until an unrecognised field is parsed or merged in, so the write, size and hash
    /// steps test for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "entity_id_list" field.</summary>
    public const int EntityIdListFieldNumber = 1;
    /// <summary>
    /// Tag 10 is field 1 with the length-delimited wire type (1 &lt;&lt; 3 | 2), so the list is
    /// written in packed form.
    /// </summary>
    private static pb::FieldCodec<ulong> _repeated_entityIdList_codec
        = pb::FieldCodec.ForUInt64(10);
    /// <summary>
    /// Readonly, so the message keeps one list instance for its lifetime; merges and parses append
    /// to it rather than replace it.
    /// </summary>
    private readonly pbc::RepeatedField<ulong> entityIdList_ = new pbc::RepeatedField<ulong>();

    /// <summary>Field number for the "reset_entity_name" field.</summary>
    public const int ResetEntityNameFieldNumber = 2;
    /// <summary>
    /// Defaults to false, and the write, size, hash and merge paths act on it only when it is true.
    /// </summary>
    private bool resetEntityName_;
    private static nint[] stateTable;

    /// <summary>
    /// Builds the copy through the copy constructor and ends the clone operation in a single step.
    /// </summary>
    private static ResetEntityStateRequest CloneStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message)
    {
      ResetEntityStateRequest clone = new ResetEntityStateRequest(message);
      exit = 0;
      return clone;
    }

    /// <summary>
    /// Ends equality with false; per the null check in EqualsCheckNullStep, this is the result when
    /// the other message is null.
    /// </summary>
    private static bool EqualsNullResultStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ResetEntityStateRequest other)
    {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Sets the same parser and codec values that the field initializers already give.
    /// </summary>
    private static void StaticInitStep(ref int next, ref int exit, ref int mode)
    {
    _parser = new pb::MessageParser<ResetEntityStateRequest>(() => new ResetEntityStateRequest());
      _repeated_entityIdList_codec = pb::FieldCodec.ForUInt64(10);
      exit = 0;
    }

    /// <summary>
    /// Routes to state 29 when unknown fields exist and to state 30 when they are null.
    /// </summary>
    private static void WriteCheckUnknownFieldsStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ref pb::WriteContext output)
    {
        int branch;
        if (message._unknownFields != null) branch = 0; else
          {
            branch = 1;
          }
        int state = branch * 1 + 29;
        next = state;
    }

    /// <summary>
    /// AddEntriesFrom reads the ids for the current tag, whether packed or one varint each, then
    /// hands back to state 51.
    /// </summary>
    private static void MergeEntityIdListStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
      message.entityIdList_.AddEntriesFrom(ref input, _repeated_entityIdList_codec);
    next = 51;
    }

    private static bool GetResetEntityNameStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message)
    {
      bool value = message.resetEntityName_;
      exit = 0;
      return value;
    }

    private static void MergeCheckEndGroupStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
        // For an end-group tag (wire type 4), this gives (1 - 1) * -1 + 44 = 44; any other wire
        // type gives (0 - 1) * -1 + 44 = 45.
        int state = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 44;
        next = state;
    }

    private static void MergeReadTagStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
        // A tag of 0 marks the end of the input. It yields branch 0 and state 52; any other tag
        // yields 52 - 9 = 43.
        uint readTag = input.ReadTag();
        uint current = readTag;
        tag = current;
        int branch;
        if (readTag == 0u) branch = 0; else {
          branch = 1;
        }
        int state = branch * -9 + 52;
        next = state;
    }

    /// <summary>
    /// Ends the parse loop without further reading.
    /// </summary>
    private static void MergeExitStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static bool EqualsUnknownFieldsStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ResetEntityStateRequest other)
    {
      // object.Equals treats two null sets as equal, so messages with no unknown fields match
      // here.
      bool result = object.Equals(other._unknownFields, message._unknownFields);
      exit = 0;
      return result;
    }

    private static void MergeCheckUnpackedIdTagStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
        // Tag 8 is field 1 with the varint wire type (ids not packed), which leads to state 49;
        // anything else goes to state 46.
        int state = (tag == 8u ? 1 : 0) * 3 + 46;
        next = state;
    }

    private static pbc::RepeatedField<ulong> GetEntityIdListStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message)
    {
      pbc::RepeatedField<ulong> list = message.entityIdList_;
      exit = 0;
      return list;
    }

    /// <summary>
    /// Starts the byte count at the list's encoded size, then picks state 32 if the flag is set, or
    /// 33 if not. The returned default is not the size; CalculateSizeReturnStep and
    /// CalculateSizeUnknownFieldsStep return the final total.
    /// </summary>
    private static int CalculateSizeStartStep(ref int next, ref int exit, ref int mode, ref int size, ResetEntityStateRequest message)
    {
      int total = 0;
      size = total;
      total = size + message.entityIdList_.CalculateSize(_repeated_entityIdList_codec);
      size = total;
      int branch;
      if (message.ResetEntityName) branch = 0; else {
          branch = 1;
        }
      int state = branch * 1 + 32;
      next = state;
      int result = default;
      return result;
    }

    private static void MergeReturnStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    /// <summary>
    /// Appends every id from the other message, then goes to state 39 when its flag is true or 40
    /// otherwise. A false flag is never copied, so merging cannot clear a true flag.
    /// </summary>
    private static void MergeFromStartStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest other, ResetEntityStateRequest message)
    {
      message.entityIdList_.Add(other.entityIdList_);
        int branch;
        if (other.ResetEntityName) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 39;
        next = state;
    }

    private static void MergeResetEntityNameStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest other, ResetEntityStateRequest message)
    {
      // Finishes the merge itself by also folding in the other message's unknown fields.
      message.ResetEntityName = other.ResetEntityName;
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      exit = 0;
    }

    /// <summary>
    /// Returns the accumulated hash without adding the unknown fields.
    /// </summary>
    private static int HashCodeReturnStep(ref int next, ref int exit, ref int mode, ref int hash, ref bool value, ResetEntityStateRequest message)
    {
      int result = hash;
      exit = 0;
      return result;
    }

    private static bool EqualsTrueStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ResetEntityStateRequest other)
    {
      bool result = true;
      exit = 0;
      return result;
    }

    private static void MergeContinueStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
    next = 51;
    }

    /// <summary>
    /// Leads to state 22 when unknown fields exist and 23 when they are null.
    /// </summary>
    private static int HashCodeCheckUnknownFieldsStep(ref int next, ref int exit, ref int mode, ref int hash, ref bool value, ResetEntityStateRequest message)
    {
        int branch;
        if (message._unknownFields != null) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 22;
        next = state;
        int result = default;
      return result;
    }

    private static bool EqualsEntityIdListStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ResetEntityStateRequest other)
    {
        // Equal lists lead to state 16 and unequal ones to state 15.
        int state = (other.entityIdList_.Equals(message.entityIdList_) ? 1 : 0) * 1 + 15;
        next = state;
        bool result = default;
      return result;
    }

    private static void WriteToStreamStep(ref int next, ref int exit, ref int mode, pb::CodedOutputStream output, ResetEntityStateRequest message)
    {
      // WriteRawMessage writes the message into the stream's buffer through the WriteContext-based
      // steps.
      output.WriteRawMessage(message);
      exit = 0;
    }

    private static int CalculateSizeReturnStep(ref int next, ref int exit, ref int mode, ref int size, ResetEntityStateRequest message)
    {
      int result = size;
      exit = 0;
      return result;
    }

    private static void MergeFromUnknownFieldsStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest other, ResetEntityStateRequest message)
    {
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      exit = 0;
    }

    private static void MergeCheckPackedIdTagStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
        // Tag 10 (packed ids) also leads to state 49, the same as tag 8; other tags fall through
        // to state 47.
        int state = (tag == 10u ? 1 : 0) * 2 + 47;
        next = state;
    }

    private static bool EqualsObjectStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, object other)
    {
      // The as cast yields null for objects of any other type, so those compare unequal.
      bool result = message.Equals(other as ResetEntityStateRequest);
      exit = 0;
      return result;
    }

    private static int CalculateSizeCheckUnknownFieldsStep(ref int next, ref int exit, ref int mode, ref int size, ResetEntityStateRequest message)
    {
        int branch;
        if (message._unknownFields != null) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 34;
        next = state;
        int result = default;
      return result;
    }

    private static void MergeFromCheckNullStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest other, ResetEntityStateRequest message)
    {
        // A null source leads to state 37; a real message leads to state 38.
        int branch;
        if (other == null) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 37;
        next = state;
    }

    private static void SetResetEntityNameStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, bool value)
    {
      message.resetEntityName_ = value;
      exit = 0;
    }

    private static bool EqualsCheckSameStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest other, ResetEntityStateRequest message)
    {
    // For the same reference, (1 - 1) * -1 + 13 = 13; for different references, (0 - 1) * -1 + 13
    // = 14.
    int state = (other == message ? 1 : 0) + -1;
        state = state * -1;
        state = state * 1 + 13;
        next = state;
        bool result = default;
      return result;
    }

    private static bool EqualsMismatchStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ResetEntityStateRequest other)
    {
      // Ends equality with false; reached when a compared field differs.
      bool result = false;
      exit = 0;
      return result;
    }

    private static void WriteResetEntityNameStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ref pb::WriteContext output)
    {
      // Raw tag 16 is field 2 with the varint wire type, followed by the one-byte bool value.
      output.WriteRawTag(16);
      output.WriteBool(message.ResetEntityName);
        int branch;
        if (message._unknownFields != null) branch = 0; else
          {
          branch = 1;
          }
        int state = branch * 1 + 29;
        next = state;
    }

    private static void MergeCheckResetNameTagStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
        // Tag 16 (the flag) leads to state 50; anything else goes to state 48.
        int state = (tag == 16u ? 1 : 0) * 2 + 48;
        next = state;
    }

    private static int HashCodeStartStep(ref int next, ref int exit, ref int mode, ref int hash, ref bool value, ResetEntityStateRequest message)
    {
        // The hash starts at 1 and is XORed with the list hash. A true flag leads to state 20,
        // which adds the flag's hash; a false flag skips to state 21.
        int current = 1;
        hash = current;
        current = hash ^ message.entityIdList_.GetHashCode();
        hash = current;
        int branch;
        if (message.ResetEntityName) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 20;
        next = state;
        int result = default;
      return result;
    }

    private static pb::MessageParser<ResetEntityStateRequest> GetParserStep(ref int next, ref int exit, ref int mode)
    {
      pb::MessageParser<ResetEntityStateRequest> parser = _parser;
      // Unlike the other terminal steps, this one ends with exit set to 1 rather than 0.
      exit = 1;
      return parser;
    }

    private static pbr::MessageDescriptor GetDescriptorStep(ref int next, ref int exit, ref int mode)
    {
      // Picks the message type at zero-based index 25 of the ControllerReflection file descriptor.
      pbr::MessageDescriptor descriptor = ControllerReflection.Descriptor.MessageTypes[25];
      exit = 0;
      return descriptor;
    }

    private static void WriteEntityIdListStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ref pb::WriteContext output)
    {
      // Writes the ids, then goes to state 27 to write the flag when it is true, or to state 28
      // when it is false.
      message.entityIdList_.WriteTo(ref output, _repeated_entityIdList_codec);
      int branch;
      if (message.ResetEntityName) branch = 0; else {
          branch = 1;
        }
      int state = branch * 1 + 27;
      next = state;
    }

    private static void MergeUnknownFieldStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
      // Keeps the unrecognised field's data in the unknown set (creating the set if it is null),
      // then returns to state 51.
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
    next = 51;
    }

    private static bool EqualsCheckNullStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest other, ResetEntityStateRequest message)
    {
        int branch;
        // A null other message leads to state 11 and a non-null one to state 12.
        if (other == null) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 11;
        next = state;
        bool result = default;
      return result;
    }

    private static int HashCodeResetEntityNameStep(ref int next, ref int exit, ref int mode, ref int hash, ref bool value, ResetEntityStateRequest message)
    {
      int current = hash;
      // The flag value is also stored in the shared value slot before being XORed into the hash.
      bool name = message.ResetEntityName;
      value = name;
      int combined = current ^ value.GetHashCode();
      hash = combined;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 22;
        next = state;
        int result = default;
      return result;
    }

    private static pbr::MessageDescriptor GetMessageDescriptorStep(ref int next, ref int exit, ref int mode)
    {
      pbr::MessageDescriptor descriptor = Descriptor;
      exit = 0;
      return descriptor;
    }

    private static int HashCodeUnknownFieldsStep(ref int next, ref int exit, ref int mode, ref int hash, ref bool value, ResetEntityStateRequest message)
    {
      // Runs only on the non-null branch, so _unknownFields is dereferenced safely here.
      int current = hash ^ message._unknownFields.GetHashCode();
      hash = current;
      int result = hash;
      exit = 0;
      return result;
    }

    private static void WriteUnknownFieldsStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ref pb::WriteContext output)
    {
      // Writes back any unrecognised fields after the known ones, so their data survives a round
      // trip.
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }

    private static void MergeFromReturnStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest other, ResetEntityStateRequest message)
    {
      exit = 0;
    }

    private static void MergeReadResetEntityNameStep(ref int next, ref int exit, ref int mode, ref uint tag, ResetEntityStateRequest message, ref pb::ParseContext input)
    {
      // After the bool, this step reads the next tag itself and branches with the same formula as
      // MergeReadTagStep: 0 leads to state 52, any other tag to state 43.
      message.ResetEntityName = input.ReadBool();
        uint readTag = input.ReadTag();
        uint current = readTag;
        tag = current;
        int branch;
        if (readTag == 0u) branch = 0; else {
          branch = 1;
        }
        int state = branch * -9 + 52;
        next = state;
    }

    private static void WriteReturnStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ref pb::WriteContext output)
    {
      exit = 0;
    }

    private static int CalculateSizeUnknownFieldsStep(ref int next, ref int exit, ref int mode, ref int size, ResetEntityStateRequest message)
    {
      // Adds the unknown fields' encoded size to the running total and returns the final size.
      int total = size + message._unknownFields.CalculateSize();
      size = total;
      int result = size;
      exit = 0;
      return result;
    }

    private static bool EqualsResetEntityNameStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ResetEntityStateRequest other)
    {
        // A matching flag leads to state 18 and a differing one to state 17.
        int state = (other.ResetEntityName == message.ResetEntityName ? 1 : 0) * 1 + 17;
        next = state;
        bool result = default;
      return result;
    }

    private static string ToStringStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message)
    {
      // Produces the JSON diagnostic form that the debugger display uses through ToString.
      string text = pb::JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return text;
    }

    private static int CalculateSizeResetEntityNameStep(ref int next, ref int exit, ref int mode, ref int size, ResetEntityStateRequest message)
    {
      // The flag costs 2 bytes: tag 16 fits in one varint byte and the bool encodes as one byte.
      int total = size + 2;
      size = total;
        int branch;
        if (message._unknownFields != null) branch = 0; else {
          branch = 1;
        }
        int state = branch * 1 + 34;
        next = state;
        int result = default;
      return result;
    }

    private static bool EqualsFieldMismatchStep(ref int next, ref int exit, ref int mode, ResetEntityStateRequest message, ResetEntityStateRequest other)
    {
            // Ends equality with false when a field comparison fails.
            bool result = false;
            exit = 0;
        return result;
    }

    private static void MergeFromStreamStep(ref int next, ref int exit, ref int mode, pb::CodedInputStream input, ResetEntityStateRequest message)
    {
      // ReadRawMessage fills this message through the ParseContext-based merge steps.
      input.ReadRawMessage(message);
      exit = 0;
    }
  }
}
#endregion Designer generated code
