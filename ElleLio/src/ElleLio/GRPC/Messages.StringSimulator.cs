/*
 * Implements a protobuf message that declares no fields of its own and only carries unknown
 * fields, broken into static step methods over shared ref counters. Each step either stores the
 * index of the next step in state or sets exit to zero to end its sequence; aux is carried along
 * but never read here. Sequences exist for equality, hashing, size, writing, merging and parsing,
 * and every branch that touches _unknownFields first checks it for null in a separate step.
 * Parsing reads tags until tag zero or an end-group tag, folding every tag into _unknownFields.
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
  public sealed partial class SimulatePendingOperationsResponse : pb::IMessage<SimulatePendingOperationsResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Filled by InitParserStep and handed out by GetParserStep, which returns null if called
    /// before initialization.
    /// </summary>
    private static pb::MessageParser<SimulatePendingOperationsResponse> _parser;
    private static nint[] stateTable;

    /// <summary>
    /// Picks the entry at position 56 of ControllerReflection.Descriptor's message types, so that
    /// index must match this message's place in the generated descriptor.
    /// </summary>
    private static pbr::MessageDescriptor GetTypeDescriptorStep(ref int state, ref int exit, ref int aux)
    {
      pbr::MessageDescriptor d = ControllerReflection.Descriptor.MessageTypes[56];
      exit = 0;
      return d;
    }

    private static void InitParserStep(ref int state, ref int exit, ref int aux)
    {
      // The factory builds a fresh empty message for each parse, so parsed instances share no
      // state.
      _parser = new pb::MessageParser<SimulatePendingOperationsResponse>(() => new SimulatePendingOperationsResponse());
      exit = 0;
    }

    /// <summary>
    /// Stays null until an unknown field is merged or parsed; size, hash and write steps must be
    /// routed past their unknown-field steps while it is null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    private static void CheckUnknownFieldsForWriteStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, ref pb::WriteContext output)
    {
      int a;
      // With unknown fields present, state becomes 18 (write them); when null it becomes 19.
      if (message._unknownFields != null) { a = 0; } else { a = 1; }
      int ra = a * 1 + 18;
      state = ra;
    }

    private static void CheckMergeNullStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse other, SimulatePendingOperationsResponse message)
    {
      int a;
      // A null source gives state 24, any other gives 25, so merging from null can end without
      // touching fields.
      if (other == null) { a = 0; } else { a = 1; }
      int ra = a * 1 + 24;
      state = ra;
    }

    private static void ParseReturnStep(ref int state, ref int exit, ref int aux, ref uint tag, SimulatePendingOperationsResponse message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static int AddUnknownFieldsSizeStep(ref int state, ref int exit, ref int aux, ref int size, SimulatePendingOperationsResponse message)
    {
      // Dereferences _unknownFields without a check, so it must only run on the non-null branch
      // chosen by StartSizeStep.
      int ra = size + message._unknownFields.CalculateSize();size = ra;
      int z = size;
      exit = 0;
      return z;
    }

    private static void MergeDoneStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse other, SimulatePendingOperationsResponse message)
    {
      exit = 0;
    }

    private static void WriteToStreamStep(ref int state, ref int exit, ref int aux, pb::CodedOutputStream output, SimulatePendingOperationsResponse message)
    {
      output.WriteRawMessage(message);
      exit = 0;
    }

    private static void CheckEndGroupStep(ref int state, ref int exit, ref int aux, ref uint tag, SimulatePendingOperationsResponse message, ref pb::ParseContext input)
    {
      int k;
      // Wire type 4 is the protobuf end-group marker; it yields k = 1 and state (1 - 1) * -1 + 29
      // = 29, while any other wire type gives (0 - 1) * -1 + 29 = 30.
      if ((tag & 7u) == 4u) { k = 1; } else { k = 0; }
      int ra = ((k + -1) * -1) * 1 + 29;
      state = ra;
    }

    private static pb::MessageParser<SimulatePendingOperationsResponse> GetParserStep(ref int state, ref int exit, ref int aux)
    {
      pb::MessageParser<SimulatePendingOperationsResponse> d = _parser;
      exit = 0;
      return d;
    }

    private static pbr::MessageDescriptor GetDescriptorStep(ref int state, ref int exit, ref int aux)
    {
      pbr::MessageDescriptor d = Descriptor;
      exit = 0;
      return d;
    }

    private static int HashUnknownFieldsStep(ref int state, ref int exit, ref int aux, ref int hash, SimulatePendingOperationsResponse message)
    {
      // XORs into the seed set by StartHashStep; a message with no unknown fields keeps hash 1.
      int ra = hash ^ message._unknownFields.GetHashCode();hash = ra;
      int z = hash;
      exit = 0;
      return z;
    }

    private static string ToStringStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message)
    {
      string d = pb::JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return d;
    }

    private static bool EqualsFalseStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, SimulatePendingOperationsResponse other)
    {
      bool i = false;
      exit = 0;
      return i;
    }

    private static bool CheckReferenceEqualsStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, SimulatePendingOperationsResponse other)
    {
      // The same reference gives (1 - 1) * -1 + 10 = 10; different references give (0 - 1) * -1 +
      // 10 = 11.
      int ra = (((message == other ? 1 : 0) + -1) * -1) * 1  + 10;state = ra;
      bool b = default(bool);
      return b;
    }

    private static bool EqualsTrueStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, SimulatePendingOperationsResponse other)
    {
      bool i = true;
      exit = 0;
      return i;
    }

    private static bool CompareUnknownFieldsStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, SimulatePendingOperationsResponse other)
    {
      // object.Equals returns true when both sets are null, so two messages without unknown fields
      // compare equal.
      bool i = object.Equals(other._unknownFields, message._unknownFields);
      exit = 0;
      return i;
    }

    private static bool EqualsObjectStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, object other)
    {
      // A non-matching type becomes null through as, which then falls into the typed null check.
      bool i = message.Equals(other as SimulatePendingOperationsResponse);
      exit = 0;
      return i;
    }

    private static void MergeUnknownFieldsStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse other, SimulatePendingOperationsResponse message)
    {
      // MergeFrom accepts a null target, so the first merge can create the set.
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      exit = 0;
    }

    private static void ParseLoopStep(ref int state, ref int exit, ref int aux, ref uint tag, SimulatePendingOperationsResponse message, ref pb::ParseContext input)
    {
      // Entry of the parse sequence, jumping straight to the tag-reading step at index 31.
      state = 31;
    }

    private static void ParseUnknownFieldStep(ref int state, ref int exit, ref int aux, ref uint tag, SimulatePendingOperationsResponse message, ref pb::ParseContext input)
    {
      // Stores the whole field whose tag was just read, since this message recognizes no field
      // numbers.
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      uint t = input.ReadTag();tag = t;
      int k;if (t != 0) { k = 1; } else { k = 0; }
      // A non-zero tag loops back to state 32 - 4 = 28; tag zero, meaning end of input, gives 32.
      int ra = (k * -4) + 32;state = ra;
    }

    private static void ReadNextTagStep(ref int state, ref int exit, ref int aux, ref uint tag, SimulatePendingOperationsResponse message, ref pb::ParseContext input)
    {
      uint t = input.ReadTag();tag = t;
      int k;if (t != 0) { k = 1; } else { k = 0; }
      // Same rule as the unknown-field step: non-zero tag goes to 28, zero to 32.
      int ra = (k * -4) + 32;state = ra;
    }

    private static int StartSizeStep(ref int state, ref int exit, ref int aux, ref int size, SimulatePendingOperationsResponse message)
    {
      int i = 0;size = i;
      // Non-null unknown fields route to 21 to add their size; null routes to 22, leaving size at
      // zero.
      int c;if (message._unknownFields != null) { c = 0; } else { c = 1; }
      int ra = (c * 1) + 21;state = ra;
      // The returned value is a placeholder; the computed size is carried in size and returned by
      // ReturnSizeStep.
      int z = default(int);
      return z;
    }

    private static int StartHashStep(ref int state, ref int exit, ref int aux, ref int hash, SimulatePendingOperationsResponse message)
    {
      // Hash seed 1; state becomes 13 when unknown fields exist, 14 otherwise.
      int i = 1;hash = i;
      int c;if (message._unknownFields != null) { c = 0; } else { c = 1; }
      int ra = (c * 1) + 13;state = ra;
      int z = default(int);
      return z;
    }

    private static int ReturnSizeStep(ref int state, ref int exit, ref int aux, ref int size, SimulatePendingOperationsResponse message)
    {
      int i = size;
      exit = 0;
      return i;
    }

    private static void WriteUnknownFieldsStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, ref pb::WriteContext output)
    {
      // Requires a non-null set, chosen by CheckUnknownFieldsForWriteStep's state 18 branch.
      message._unknownFields.WriteTo(ref output);exit = 0;
    }

    private static void WriteDoneStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message, ref pb::WriteContext output)
    {
      exit = 0;
    }

    private static void ParseDoneStep(ref int state, ref int exit, ref int aux, ref uint tag, SimulatePendingOperationsResponse message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static void ReadFromStreamStep(ref int state, ref int exit, ref int aux, pb::CodedInputStream input, SimulatePendingOperationsResponse message)
    {
      input.ReadRawMessage(message);exit = 0;
    }

    private static SimulatePendingOperationsResponse CloneStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse message)
    {
      // Copying goes through the copy constructor, which decides how unknown fields are
      // duplicated.
      SimulatePendingOperationsResponse s = new SimulatePendingOperationsResponse(message);exit = 0;
      return s;
    }

    private static int ReturnHashStep(ref int state, ref int exit, ref int aux, ref int hash, SimulatePendingOperationsResponse message)
    {
      int i = hash;
      exit = 0;
      return i;
    }

    private static bool CheckEqualsNullStep(ref int state, ref int exit, ref int aux, SimulatePendingOperationsResponse other, SimulatePendingOperationsResponse message)
    {
      // A null other gives state 8, where equality can end as false; a non-null one gives 9.
      int ra = (other == null ? 0 : 1) * 1 + 8;state = ra;
      bool b = default(bool);
      return b;
    }

  }

  #endregion

}

#endregion Designer generated code
