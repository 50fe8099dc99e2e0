/*
 * Holds a protobuf request made of an unsigned sampling rate (field 1) and a list of 64-bit entity
 * IDs (field 2), and splits its parsing, writing, sizing, hashing, equality and merging into small
 * static steps. Each step takes the message plus shared ref counters and either stores the number
 * of the following step in next or sets exit to end a run. Hashes and sizes build up through the
 * ref hash and size accumulators rather than through return values. Parsing works tag by tag: each
 * tag is tested against the end-group wire type and the values 8, 16 and 18, and anything else
 * goes to the unknown-field set. A zero sampling rate counts as unset, so most steps that touch
 * the rate branch on whether it is zero.
 */
#pragma warning disable 0169, 0414, 1591, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;

namespace ElleLio.GRPC {
  /// <summary>
  /// Request to set the sampling rate and optionally specific entity IDs.
  /// </summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class SetSamplingRateRequest : pb::IMessage<SetSamplingRateRequest>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser that builds an empty message through the parameterless constructor and is
    /// handed out by GetParser.
    /// </summary>
    private static readonly pb::MessageParser<SetSamplingRateRequest> _parser = new pb::MessageParser<SetSamplingRateRequest>(() => new SetSamplingRateRequest());
    /// <summary>
    /// Holds wire fields whose tags match neither known field; it stays null until one is seen,
    /// which is why several steps branch on null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    /// <summary>Field number for the "sampling_rate" field.</summary>
    public const int SamplingRateFieldNumber = 1;
    /// <summary>
    /// Backing value for field 1; zero is the proto3 default and is left off the wire.
    /// </summary>
    private uint samplingRate_;

    /// <summary>Field number for the "entity_id_list" field.</summary>
    public const int EntityIdListFieldNumber = 2;
    /// <summary>
    /// Codec keyed to tag 18, which is field 2 shifted left by three bits (16) plus wire type 2,
    /// the length-delimited form used for packed repeated values.
    /// </summary>
    private static readonly pb::FieldCodec<ulong> _repeated_entityIdList_codec
        = pb::FieldCodec.ForUInt64(18);
    /// <summary>
    /// Readonly, so the list object is never replaced; merges append to it instead.
    /// </summary>
    private readonly pbc::RepeatedField<ulong> entityIdList_ = new pbc::RepeatedField<ulong>();

    private static void WriteToDone(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, ref pb::WriteContext output)
    {
      exit = 0;
    }

    private static int ReturnHash(ref int next, ref int exit, ref int unused, ref int hash, ref uint value, SetSamplingRateRequest message)
    {
      int result = hash;
      exit = 0;
      return result;
    }

    private static void ReadNextTag(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // ReadTag yields 0 at the end of the input, so a zero tag means there are no more fields.
      uint read = input.ReadTag();
      tag = read;
      int more = (read == 0u ? 0 : 1);
      // A nonzero tag gives 1 * -9 + 52 = 43, and end of input gives 52.
      int state = more * -9 + 52;
      next = state;
    }

    private static SetSamplingRateRequest CopyMessage(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message)
    {
      SetSamplingRateRequest copy = new SetSamplingRateRequest(message);
      exit = 0;
      return copy;
    }

    private static void CheckEndGroupTag(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // The low three bits of a tag are the wire type; type 4 marks an end-group and gives state
      // 44, while any other type gives 45.
      int state = ((tag & 7u) == 4u ? 0 : 1) + 44;
      next = state;
    }

    private static void ParseEndGroup(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static string FormatDiagnostic(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message)
    {
      // Renders the message through the library's JSON diagnostic formatter.
      string text = pb::JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return text;
    }

    private static void CheckSamplingRateTag(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // Tag 8 is field 1 with wire type 0 (varint): a match gives 1 * 3 + 46 = 49, otherwise 46.
      int state = (tag == 8u ? 1 : 0) * 3 + 46;
      next = state;
    }

    private static int HashSamplingRateAndEntityIds(ref int next, ref int exit, ref int unused, ref int hash, ref uint value, SetSamplingRateRequest message)
    {
      int current = hash;
      // The rate passes through the ref value slot so that its uint hash code can be XORed in; XOR
      // makes the result independent of the order of mixing.
      value = message.SamplingRate;
      int combined = current ^ value.GetHashCode();
      hash = combined;
      // The list's own hash code is mixed in whether or not the list is empty.
      combined = hash ^ message.entityIdList_.GetHashCode();
      hash = combined;
      int noUnknown;
      if (message._unknownFields != null)
        noUnknown = 0;
      else
      {
        noUnknown = 1;
      }
      // Non-null unknown fields give state 22 and null gives 23; the int returned is always 0, and
      // the running hash lives in hash.
      int state = noUnknown * 1 + 22;
      next = state;
      int result = default;
      return result;
    }

    private static bool UnknownFieldsEqual(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, SetSamplingRateRequest other)
    {
      // object.Equals treats two null sets as equal and one null set as unequal, and calls the
      // set's own Equals only when both exist.
      bool result = object.Equals(other._unknownFields, message._unknownFields);
      exit = 0;
      return result;
    }

    private static int HashUnknownFields(ref int next, ref int exit, ref int unused, ref int hash, ref uint value, SetSamplingRateRequest message)
    {
      // Calls GetHashCode on the set with no null check, so this step must only run when the set
      // is non-null.
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      exit = 0;
      return result;
    }

    private static void MergeEntityIdsAndUnknownFields(ref int next, ref int exit, ref int unused, SetSamplingRateRequest source, SetSamplingRateRequest target)
    {
      // Appends every source ID to the target list and keeps existing entries and duplicates;
      // unlike MergeAllFields, it leaves the target's sampling rate untouched.
      target.entityIdList_.Add(source.entityIdList_);
      // MergeFrom accepts a null on either side and returns the combined set, which then replaces
      // the target's reference.
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
      exit = 0;
    }

    private static bool ReturnNotEqual(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, SetSamplingRateRequest other)
    {
      bool result = false;
      exit = 0;
      return result;
    }

    private static pb::MessageParser<SetSamplingRateRequest> GetParser(ref int next, ref int exit, ref int unused)
    {
      pb::MessageParser<SetSamplingRateRequest> parser = _parser;
      exit = 1;
      return parser;
    }

    private static uint GetSamplingRateValue(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message)
    {
      uint value = message.samplingRate_;
      exit = 0;
      return value;
    }

    private static int AddEntityIdListSize(ref int next, ref int exit, ref int unused, ref int size, SetSamplingRateRequest message)
    {
      // Adds the encoded size of the ID list under the packed codec; an empty list adds 0.
      int total = size + message.entityIdList_.CalculateSize(_repeated_entityIdList_codec);
      size = total;
      int noUnknown;
      if (message._unknownFields != null)
        noUnknown = 0;
      else
      {
        noUnknown = 1;
      }
      // Non-null unknown fields give state 34 and null gives 35.
      int state = noUnknown * 1 + 34;
      next = state;
      int result = default;
      return result;
    }

    private static void CheckSamplingRateBeforeWrite(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, ref pb::WriteContext output)
    {
      int isDefault;
      // Proto3 leaves a zero scalar off the wire, so only a nonzero rate needs a tag and a value
      // written.
      if (message.SamplingRate != 0u)
        isDefault = 0;
      else
      {
        isDefault = 1;
      }
      // A nonzero rate gives 27 and a zero rate gives 28.
      int state = isDefault * 1 + 27;
      next = state;
    }

    private static pbr::MessageDescriptor GetMessageDescriptor(ref int next, ref int exit, ref int unused)
    {
      // Reads the message descriptor at position 14 of the file-level descriptor's message types.
      pbr::MessageDescriptor descriptor = ControllerReflection.Descriptor.MessageTypes[14];
      exit = 0;
      return descriptor;
    }

    private static void MergeAllFields(ref int next, ref int exit, ref int unused, SetSamplingRateRequest source, SetSamplingRateRequest target)
    {
      // Overwrites the target rate with the source rate, then appends the IDs and merges unknown
      // fields in the same way as MergeEntityIdsAndUnknownFields.
      target.SamplingRate = source.SamplingRate;
      target.entityIdList_.Add(source.entityIdList_);
      target._unknownFields = pb::UnknownFieldSet.MergeFrom(target._unknownFields, source._unknownFields);
      exit = 0;
    }

    private static void ParseDone(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static void SetSamplingRateValue(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, uint value)
    {
      // Writes the backing field directly; any uint value is accepted.
      message.samplingRate_ = value;
      exit = 0;
    }

    private static void WriteEntityIdList(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, ref pb::WriteContext output)
    {
      // With the packed codec, a nonempty list is written as one length-delimited block, and an
      // empty list writes nothing.
      message.entityIdList_.WriteTo(ref output, _repeated_entityIdList_codec);
      int noUnknown;
      if (message._unknownFields != null)
        noUnknown = 0;
      else
      {
        noUnknown = 1;
      }
      // Non-null unknown fields give state 29 and null gives 30.
      int state = noUnknown * 1 + 29;
      next = state;
    }

    private static void ParseUnknownField(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // MergeFieldFrom creates the set if it is null and stores the unrecognised field; parsing
      // then goes to state 51.
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      next = 51;
    }

    private static void MergeFromCodedInput(ref int next, ref int exit, ref int unused, pb::CodedInputStream input, SetSamplingRateRequest message)
    {
      // Hands the stream to the library, which parses into this message through its buffer-based
      // path.
      input.ReadRawMessage(message);
      exit = 0;
    }

    private static void WriteAllFields(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, ref pb::WriteContext output)
    {
      // Raw tag 8 is field 1 as a varint and must come before the value.
      output.WriteRawTag(8);
      output.WriteUInt32(message.SamplingRate);
      message.entityIdList_.WriteTo(ref output, _repeated_entityIdList_codec);
      int noUnknown;
      if (message._unknownFields != null)
        noUnknown = 0;
      else
      {
        noUnknown = 1;
      }
      int state = noUnknown * 1 + 29;
      next = state;
    }

    private static bool EqualsObject(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, object other)
    {
      // The as cast yields null for any other type, so the typed Equals receives null in that
      // case.
      bool result = message.Equals(other as SetSamplingRateRequest);
      exit = 0;
      return result;
    }

    private static void ParseEntityIdList(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // AddEntriesFrom reads the values for the current tag, 16 or 18, into the list; this step
      // then reads the next tag itself and branches as ReadNextTag does, to 43 or 52.
      message.entityIdList_.AddEntriesFrom(ref input, _repeated_entityIdList_codec);
      uint read = input.ReadTag();
      tag = read;
      int more = (read == 0u ? 0 : 1);
      int state = more * -9 + 52;
      next = state;
    }

    private static bool CompareSamplingRate(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, SetSamplingRateRequest other)
    {
      // Equal rates give 16 and different rates give 15; the returned bool is always false here,
      // and the outcome travels in next.
      int state = (other.SamplingRate == message.SamplingRate ? 1 : 0) * 1 + 15;
      next = state;
      bool result = default;
      return result;
    }

    private static bool ReturnNotEqualOnEntityIds(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, SetSamplingRateRequest other)
    {
      bool result = false;
      exit = 0;
      return result;
    }

    private static pbr::MessageDescriptor GetDescriptorFromProperty(ref int next, ref int exit, ref int unused)
    {
      pbr::MessageDescriptor descriptor = Descriptor;
      exit = 0;
      return descriptor;
    }

    private static int HashEntityIdList(ref int next, ref int exit, ref int unused, ref int hash, ref uint value, SetSamplingRateRequest message)
    {
      // Mixes in only the list, so a zero rate adds nothing to the hash; non-null unknown fields
      // give 22 and null gives 23.
      int combined = hash ^ message.entityIdList_.GetHashCode();
      hash = combined;
      int noUnknown;
      if (message._unknownFields != null)
        noUnknown = 0;
      else
      {
        noUnknown = 1;
      }
      int state = noUnknown * 1 + 22;
      next = state;
      int result = default;
      return result;
    }

    private static void ContinueParsing(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // Returns to state 51 without consuming any input.
      next = 51;
    }

    private static int AddUnknownFieldsSize(ref int next, ref int exit, ref int unused, ref int size, SetSamplingRateRequest message)
    {
      // Dereferences the unknown-field set directly, so it is only valid when that set is
      // non-null.
      int total = size + message._unknownFields.CalculateSize();
      size = total;
      int result = size;
      exit = 0;
      return result;
    }

    private static bool CheckOtherNotNull(ref int next, ref int exit, ref int unused, SetSamplingRateRequest other, SetSamplingRateRequest message)
    {
      int notNull;
      // A null other gives state 11, and a non-null other gives 12.
      if (other == null)
        notNull = 0;
      else
      {
        notNull = 1;
      }
      int state = notNull * 1 + 11;
      next = state;
      bool result = default;
      return result;
    }

    private static bool ReturnNotEqualOnSamplingRate(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, SetSamplingRateRequest other)
    {
      bool result = false;
      exit = 0;
      return result;
    }

    private static pbc::RepeatedField<ulong> GetEntityIdList(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message)
    {
      // Returns the live list, so adding to it changes this message.
      pbc::RepeatedField<ulong> list = message.entityIdList_;
      exit = 0;
      return list;
    }

    private static int ReturnSize(ref int next, ref int exit, ref int unused, ref int size, SetSamplingRateRequest message)
    {
      int result = size;
      exit = 0;
      return result;
    }

    private static void WriteUnknownFields(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, ref pb::WriteContext output)
    {
      // Writes the preserved unknown fields back out so that they survive a parse and
      // re-serialise.
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }

    private static bool CheckSameReference(ref int next, ref int exit, ref int unused, SetSamplingRateRequest other, SetSamplingRateRequest message)
    {
      // The same instance gives 13 and a different instance gives 14, so reference equality can
      // end the comparison early.
      int state = (other == message ? 0 : 1) + 13;
      next = state;
      bool result = default;
      return result;
    }

    private static int StartSizeCalculation(ref int next, ref int exit, ref int unused, ref int size, SetSamplingRateRequest message)
    {
      int start = 0;
      // Size starts at 0; a nonzero rate gives state 32 and a zero rate gives 33.
      size = start;
      int isDefault;
      if (message.SamplingRate != 0u)
        isDefault = 0;
      else
      {
        isDefault = 1;
      }
      int state = isDefault * 1 + 32;
      next = state;
      int result = default;
      return result;
    }

    private static void CheckMergeSourceNotNull(ref int next, ref int exit, ref int unused, SetSamplingRateRequest source, SetSamplingRateRequest target)
    {
      int notNull;
      if (source == null)
        notNull = 0;
      else
      {
        notNull = 1;
      }
      // A null source gives 37 and a non-null source gives 38.
      int state = notNull * 1 + 37;
      next = state;
    }

    private static void CheckPackedEntityIdTag(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // Tag 18 is field 2 in length-delimited (packed) form; a match gives 1 * 2 + 48 = 50,
      // otherwise 48.
      int state = (tag == 18u ? 1 : 0) * 2 + 48;
      next = state;
    }

    private static bool ReturnEqual(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, SetSamplingRateRequest other)
    {
      bool result = true;
      exit = 0;
      return result;
    }

    private static void ParseSamplingRate(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // Reads one varint as the rate; a later tag 8 in the same input overwrites an earlier one.
      message.SamplingRate = input.ReadUInt32();
      next = 51;
    }

    private static void WriteToCodedOutput(ref int next, ref int exit, ref int unused, pb::CodedOutputStream output, SetSamplingRateRequest message)
    {
      // Serialises the message through its buffer-based write path.
      output.WriteRawMessage(message);
      exit = 0;
    }

    private static int AddAllFieldsSize(ref int next, ref int exit, ref int unused, ref int size, SetSamplingRateRequest message)
    {
      // The 1 counts tag 8, which fits in one byte; a rate of 300 needs a two-byte varint, so this
      // step adds 3.
      int total = size + (1 + pb::CodedOutputStream.ComputeUInt32Size(message.SamplingRate));
      size = total;
      total = size + message.entityIdList_.CalculateSize(_repeated_entityIdList_codec);
      size = total;
      int noUnknown;
      if (message._unknownFields != null)
        noUnknown = 0;
      else
      {
        noUnknown = 1;
      }
      int state = noUnknown * 1 + 34;
      next = state;
      int result = default;
      return result;
    }

    private static int StartHashCode(ref int next, ref int exit, ref int unused, ref int hash, ref uint value, SetSamplingRateRequest message)
    {
      // Hashing starts at 1; a nonzero rate gives 20 and a zero rate gives 21.
      int start = 1;
      hash = start;
      int isDefault;
      if (message.SamplingRate != 0u)
        isDefault = 0;
      else
      {
        isDefault = 1;
      }
      int state = isDefault * 1 + 20;
      next = state;
      int result = default;
      return result;
    }

    private static void CheckUnpackedEntityIdTag(ref int next, ref int exit, ref int unused, ref uint tag, SetSamplingRateRequest message, ref pb::ParseContext input)
    {
      // Tag 16 is field 2 as a single unpacked varint, which a repeated field also accepts; a
      // match gives 50, otherwise 47.
      int state = (tag == 16u ? 1 : 0) * 3 + 47;
      next = state;
    }

    private static void MergeDone(ref int next, ref int exit, ref int unused, SetSamplingRateRequest source, SetSamplingRateRequest target)
    {
      exit = 0;
    }

    private static void CheckMergeSamplingRate(ref int next, ref int exit, ref int unused, SetSamplingRateRequest source, SetSamplingRateRequest target)
    {
      int isDefault;
      // A zero source rate counts as unset; a nonzero rate gives 39 and a zero rate gives 40.
      if (source.SamplingRate != 0u)
        isDefault = 0;
      else
      {
        isDefault = 1;
      }
      int state = isDefault * 1 + 39;
      next = state;
    }

    private static bool CompareEntityIdList(ref int next, ref int exit, ref int unused, SetSamplingRateRequest message, SetSamplingRateRequest other)
    {
      // RepeatedField.Equals compares the elements in order, so the same IDs in a different order
      // are unequal; equal lists give 18, otherwise 17.
      int state = (other.entityIdList_.Equals(message.entityIdList_) ? 1 : 0) * 1 + 17;
      next = state;
      bool result = default;
      return result;
    }
  }

}

#endregion Designer generated code
