/*
 * Implements the Protocol Buffers message AudioClusterNameSubscription as small static step
 * methods that work on its unknown-field set, the only instance field in this part. Each step
 * takes next, exit and mode by reference. A branching step writes the number of the following step
 * into next, and a finishing step sets exit and returns the result. Parsing, equality, hashing,
 * sizing, writing and merging each run as a chain of these steps. The parser is shared static
 * state, and descriptors come from AudioClusterReflection.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class AudioClusterNameSubscription : pb::IMessage<AudioClusterNameSubscription>
      , pb::IMessage
      , global::System.IEquatable<AudioClusterNameSubscription>
      , pb::IDeepCloneable<AudioClusterNameSubscription>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser shared by every instance; it stays null until InitParserStep runs, and GetParserStep
    /// returns whatever is stored at that moment.
    /// </summary>
    private static pb::MessageParser<AudioClusterNameSubscription> _parser;

    /// <summary>
    /// Holds wire fields the message does not declare; it stays null until one is merged, so the
    /// size, hash and write steps test for null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    private static nint[] stateTable;

    /// <summary>
    /// Passes the current tag to MergeFieldFrom so it is kept, then reads the next tag. Tag 0 (end
    /// of input) gives 0*-4+32 = 32, and any other tag gives 1*-4+32 = 28.
    /// </summary>
    private static void MergeUnknownFieldAndReadTagStep(ref int next, ref int exit, ref int mode, ref uint tag, AudioClusterNameSubscription message, ref pb::ParseContext input) {
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int hasTag;
      if (readTag == 0u) hasTag = 0; else {
        hasTag = 1;
      }
      int nextState = hasTag * -4 + 32;
      next = nextState;
    }

    /// <summary>
    /// Always routes to step 31 and does nothing else.
    /// </summary>
    private static void ParseLoopStep(ref int next, ref int exit, ref int mode, ref uint tag, AudioClusterNameSubscription message, ref pb::ParseContext input) {
      next = 31;
    }

    private static AudioClusterNameSubscription CloneStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription source) {
      AudioClusterNameSubscription clone = new AudioClusterNameSubscription(source);
      exit = 0;
      return clone;
    }

    /// <summary>
    /// The as cast yields null for an object of another type, so such objects take the null branch
    /// of the typed Equals.
    /// </summary>
    private static bool EqualsObjectStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription self, object other) {
      bool equal = self.Equals(other as AudioClusterNameSubscription);
      exit = 0;
      return equal;
    }

    private static string ToStringStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription self) {
      string text = pb::JsonFormatter.ToDiagnosticString(self);
      exit = 0;
      return text;
    }

    /// <summary>
    /// Hands the whole read to ReadRawMessage instead of parsing here.
    /// </summary>
    private static void MergeFromStreamStep(ref int next, ref int exit, ref int mode, pb::CodedInputStream input, AudioClusterNameSubscription message) {
      input.ReadRawMessage(message);
      exit = 0;
    }

    /// <summary>
    /// A null other picks step 8 and a non-null one picks step 9; the returned bool is only the
    /// default, and the outcome is carried in next.
    /// </summary>
    private static bool EqualsNullCheckStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      int notNull;
      if (other == null) notNull = 0; else {
        notNull = 1;
      }
      int nextState = notNull * 1 + 8;
      next = nextState;
      bool result = default;
      return result;
    }

    private static void FinishParseStep(ref int next, ref int exit, ref int mode, ref uint tag, AudioClusterNameSubscription message, ref pb::ParseContext input) {
      exit = 0;
    }

    private static bool CompareUnknownFieldsStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      // object.Equals counts two null sets as equal, so two messages with no unknown fields
      // compare equal here.
      bool equal = object.Equals(self._unknownFields, other._unknownFields);
      exit = 0;
      return equal;
    }

    private static void InitParserStep(ref int next, ref int exit, ref int mode) {
      // The factory lambda gives each parse a fresh empty instance.
      _parser = new pb::MessageParser<AudioClusterNameSubscription>(() => new AudioClusterNameSubscription());
      exit = 0;
    }

    private static void WriteToStreamStep(ref int next, ref int exit, ref int mode, pb::CodedOutputStream output, AudioClusterNameSubscription message) {
      output.WriteRawMessage(message);
      exit = 0;
    }

    private static void MergeFinishStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      exit = 0;
    }

    private static void WriteUnknownFieldsStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription self, ref pb::WriteContext output) {
      // Calls WriteTo directly, so _unknownFields must not be null when this step runs.
      self._unknownFields.WriteTo(ref output);
      exit = 0;
    }

    private static void CheckEndGroupStep(ref int next, ref int exit, ref int mode, ref uint tag, AudioClusterNameSubscription message, ref pb::ParseContext input) {
      // The wire type is the low three bits of the tag, and 4 marks an end-group. For tag 12, 12&7
      // = 4 gives (1-1)*-1+29 = 29. For tag 10, 10&7 = 2 gives (0-1)*-1+29 = 30.
      int nextState = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 29;
      next = nextState;
    }

    /// <summary>
    /// Seeds the hash with 1. A non-null unknown set picks step 13 and a null one picks step 14, so
    /// an empty message hashes to 1.
    /// </summary>
    private static int StartHashStep(ref int next, ref int exit, ref int mode, ref int hash, AudioClusterNameSubscription self) {
      int initial = 1;
      hash = initial;
      int noUnknownFields;
      if (self._unknownFields != null) noUnknownFields = 0; else {
        noUnknownFields = 1;
      }
      int nextState = noUnknownFields * 1 + 13;
      next = nextState;
      int result = default;
      return result;
    }

    private static bool ReturnTrueStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      bool result = true;
      exit = 0;
      return result;
    }

    private static void WriteFinishStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription self, ref pb::WriteContext output) {
      exit = 0;
    }

    private static int AddUnknownFieldsSizeStep(ref int next, ref int exit, ref int mode, ref int size, AudioClusterNameSubscription self) {
      // Adds the encoded size of the unknown set to the running total, so the set must not be null
      // here.
      int total = size + self._unknownFields.CalculateSize();
      size = total;
      int result = size;
      exit = 0;
      return result;
    }

    private static pb::MessageParser<AudioClusterNameSubscription> GetParserStep(ref int next, ref int exit, ref int mode) {
      pb::MessageParser<AudioClusterNameSubscription> parser = _parser;
      // Sets exit to 1, whereas every other finishing step in this class sets 0.
      exit = 1;
      return parser;
    }

    private static void CheckUnknownFieldsForWriteStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription self, ref pb::WriteContext output) {
      int noUnknownFields;
      if (self._unknownFields != null) noUnknownFields = 0; else {
        noUnknownFields = 1;
      }
      // A non-null set picks step 18 and a null one picks step 19.
      int nextState = noUnknownFields * 1 + 18;
      next = nextState;
    }

    /// <summary>
    /// Uses the same tag test as MergeUnknownFieldAndReadTagStep but skips the merge: tag 0 goes to
    /// 32, any other tag to 28.
    /// </summary>
    private static void ReadTagStep(ref int next, ref int exit, ref int mode, ref uint tag, AudioClusterNameSubscription message, ref pb::ParseContext input) {
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int hasTag;
      if (readTag == 0u) hasTag = 0; else {
        hasTag = 1;
      }
      int nextState = hasTag * -4 + 32;
      next = nextState;
    }

    private static void EndParseStep(ref int next, ref int exit, ref int mode, ref uint tag, AudioClusterNameSubscription message, ref pb::ParseContext input) {
      exit = 0;
    }

    private static pbr::MessageDescriptor GetDescriptorInstanceStep(ref int next, ref int exit, ref int mode) {
      pbr::MessageDescriptor result = Descriptor;
      exit = 0;
      return result;
    }

    private static bool ReferenceEqualsCheckStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      // The same reference picks step 10 and any other picks step 11, so identity is settled
      // before the unknown fields are compared.
      int nextState = ((other == self ? 1 : 0) + -1) * -1 * 1 + 10;
      next = nextState;
      bool result = default;
      return result;
    }

    private static int ReturnSizeStep(ref int next, ref int exit, ref int mode, ref int size, AudioClusterNameSubscription self) {
      int result = size;
      exit = 0;
      return result;
    }

    private static pbr::MessageDescriptor GetStaticDescriptorStep(ref int next, ref int exit, ref int mode) {
      // Index 0 is the first message type declared in the descriptor of AudioCluster.proto.
      pbr::MessageDescriptor result = AudioClusterReflection.Descriptor.MessageTypes[0];
      exit = 0;
      return result;
    }

    private static int MixUnknownFieldsHashStep(ref int next, ref int exit, ref int mode, ref int hash, AudioClusterNameSubscription self) {
      // XOR folds the hash of the unknown set into the running hash seeded with 1.
      int mixed = hash ^ self._unknownFields.GetHashCode();
      hash = mixed;
      int result = hash;
      exit = 0;
      return result;
    }

    private static void MergeNullCheckStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      int notNull;
      if (other == null) notNull = 0; else {
        notNull = 1;
      }
      // A null other picks step 24 and a non-null one picks step 25.
      int nextState = notNull * 1 + 24;
      next = nextState;
    }

    private static void MergeUnknownFieldsStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      // Reads other._unknownFields, so other must be non-null by the time this step runs.
      self._unknownFields = pb::UnknownFieldSet.MergeFrom(self._unknownFields, other._unknownFields);
      exit = 0;
    }

    private static bool ReturnFalseStep(ref int next, ref int exit, ref int mode, AudioClusterNameSubscription other, AudioClusterNameSubscription self) {
      bool result = false;
      exit = 0;
      return result;
    }

    /// <summary>
    /// Size starts at 0. A non-null set picks step 21 and a null one step 22, so a message with no
    /// unknown fields can report size 0.
    /// </summary>
    private static int StartSizeStep(ref int next, ref int exit, ref int mode, ref int size, AudioClusterNameSubscription self) {
      int initial = 0;
      size = initial;
      int noUnknownFields;
      if (self._unknownFields != null) noUnknownFields = 0; else {
        noUnknownFields = 1;
      }
      int nextState = noUnknownFields * 1 + 21;
      next = nextState;
      int result = default;
      return result;
    }

    private static int ReturnHashStep(ref int next, ref int exit, ref int mode, ref int hash, AudioClusterNameSubscription self) {
      int result = hash;
      exit = 0;
      return result;
    }
  }

}

#endregion Designer generated code
