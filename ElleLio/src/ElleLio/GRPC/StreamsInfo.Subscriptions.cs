/*
 * Implements the serialization, merging, equality, hashing, sizing and cloning steps for three
 * protobuf subscription messages, and each step shown works only with the message's preserved
 * unknown-field set. Every step is a static method that takes previous, state and buffer by
 * reference. A branching step writes the number of the next step into previous, computed from a 0
 * or 1 flag, while a finishing step sets state, usually to 0. Hashing and sizing carry their
 * running total through a ref parameter from step to step, and parsing loops on ReadTag until it
 * returns 0. Each class gets its descriptor from StreamsInfoReflection by a fixed index.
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
  public sealed partial class StreamInfoNameSubscription : pb::IMessage<StreamInfoNameSubscription>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared by every instance of the type; its factory creates an empty message, which the parser
    /// then fills from input.
    /// </summary>
    private static pb::MessageParser<StreamInfoNameSubscription> _parser = new pb::MessageParser<StreamInfoNameSubscription>(() => new StreamInfoNameSubscription());
    /// <summary>
    /// Keeps fields read from input that this type does not handle itself; it stays null until the
    /// first one is merged, so any step that dereferences it needs it to be non-null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
      /// <summary>
      /// Static array of native-size pointers, held once per class rather than once per message.
      /// </summary>
      private static System.IntPtr[] dispatchTable;

      /// <summary>
      /// Ends parsing by setting state to 0 and leaves tag and the message untouched.
      /// </summary>
      private static void InternalMergeFromExit(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoNameSubscription message, ref pb::ParseContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Branches on reference identity. The same object gives (1 - 1) * -1 + 10 = 10, and a
      /// different one gives (0 - 1) * -1 + 10 = 11. The returned false carries no result, because
      /// the outcome comes from the step that previous selects.
      /// </summary>
      private static bool EqualsCheckSame(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          int pre = ((other == message ? 1 : 0) + -1) * -1 * 1 + 10;
          previous = pre;
          global::System.Boolean obj = default;
          return obj;
      }

      /// <summary>
      /// A null other routes to 8 and a non-null one to 9 (isNotNull * 1 + 8). As in the identity
      /// check, the bool returned is always false and is not the answer.
      /// </summary>
      private static bool EqualsCheckNull(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          int isNotNull;
          if (other == null) isNotNull = 0;
          else
          {
              isNotNull = 1;
          }

          int pre = isNotNull * 1 + 8;
          previous = pre;
          global::System.Boolean obj = default;
          return obj;
      }

      /// <summary>
      /// A tag of 0 means the input is exhausted. It gives 0 * -4 + 32 = 32, and a real tag gives 1
      /// * -4 + 32 = 28. The tag is stored in tag so later steps can check its wire type.
      /// </summary>
      private static void InternalMergeFromReadTag(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoNameSubscription message, ref pb::ParseContext context)
      {
          uint readTag = context.ReadTag();
          uint tagValue = readTag;
          tag = tagValue;
          int hasTag;
          if (readTag == 0u) hasTag = 0;
          else
          {
              hasTag = 1;
          }

          int next = hasTag * -4 + 32;
          previous = next;
      }

      /// <summary>
      /// Writes the stored unknown fields into the write context. _unknownFields must be non-null
      /// here, or the call throws.
      /// </summary>
      private static void InternalWriteToUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription message, ref pb::WriteContext ctx)
      {
          message._unknownFields.WriteTo(ref ctx);
          state = 0;
      }

      /// <summary>
      /// Builds a JSON rendering of the message for debugging output with ToDiagnosticString, then
      /// finishes with state 0.
      /// </summary>
      private static string ToStringCore(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription message)
      {
          string str = pb::JsonFormatter.ToDiagnosticString(message);
          state = 0;
          return str;
      }

      /// <summary>
      /// XORs the unknown-field set's hash into the running hash. For example, a seed of 1 and a
      /// set hash of 6 give 1 ^ 6 = 7, which is both stored in hash and returned.
      /// </summary>
      private static int GetHashCodeUnknownFields(ref int previous, ref int state, ref int buffer, ref int hash, StreamInfoNameSubscription message)
      {
          int pre = hash ^ message._unknownFields.GetHashCode();
          hash = pre;
          int val = hash;
          state = 0;
          return val;
      }

      /// <summary>
      /// Returns the accumulated hash unchanged. With no unknown fields it is still the seed 1, so
      /// all such messages hash alike.
      /// </summary>
      private static int GetHashCodeResult(ref int previous, ref int state, ref int buffer, ref int hash, StreamInfoNameSubscription message)
      {
          int pre = hash;
          state = 0;
          return pre;
      }

      /// <summary>
      /// Adds the encoded byte count of the unknown fields to the running size. For example, size 0
      /// plus a 5-byte set gives 5.
      /// </summary>
      private static int CalculateSizeUnknownFields(ref int previous, ref int state, ref int buffer, ref int size, StreamInfoNameSubscription message)
      {
          int pre = size + message._unknownFields.CalculateSize();
          size = pre;
          int val = size;
          state = 0;
          return val;
      }

      /// <summary>
      /// Per-instance descriptor lookup that returns the static Descriptor property, so an instance
      /// and its type report the same descriptor.
      /// </summary>
      private static pbr::MessageDescriptor GetInstanceDescriptor(ref int previous, ref int state, ref int buffer)
      {
          pbr::MessageDescriptor messageDescriptor = Descriptor;
          state = 0;
          return messageDescriptor;
      }

      /// <summary>
      /// Stores the result back because UnknownFieldSet.MergeFrom can return a different set than
      /// the one passed in, for instance when message._unknownFields was null. other must be
      /// non-null, since its field is read.
      /// </summary>
      private static void MergeFromUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
          state = 0;
      }

      /// <summary>
      /// Always routes to 31; the tag value is not inspected here.
      /// </summary>
      private static void InternalMergeFromSwitchTag(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoNameSubscription message, ref pb::ParseContext context)
      {
          previous = 31;
      }

      /// <summary>
      /// Replaces _parser with a new parser built the same way as the field initializer builds it.
      /// </summary>
      private static void InitializeParser(ref int previous, ref int state, ref int buffer)
      {
          _parser = new pb::MessageParser<StreamInfoNameSubscription>(() => new StreamInfoNameSubscription());
          state = 0;
      }

      /// <summary>
      /// Entry 0 of the file descriptor's message types; this index ties the class to the first
      /// message listed there and must match that order.
      /// </summary>
      private static pbr::MessageDescriptor GetStaticDescriptor(ref int previous, ref int state, ref int buffer)
      {
          pbr::MessageDescriptor messageDescriptor = global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[0];
          state = 0;
          return messageDescriptor;
      }

      /// <summary>
      /// Merging from null is a branch, not an error: null routes to 0 * 1 + 24 = 24 and a non-null
      /// source to 25.
      /// </summary>
      private static void MergeFromCheckNull(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          int isNotNull;
          if (other == null) isNotNull = 0;
          else
          {
              isNotNull = 1;
          }

          int pre = isNotNull * 1 + 24;
          previous = pre;
      }

      /// <summary>
      /// object.Equals counts two null sets as equal and a null set against a non-null one as
      /// unequal, so two messages that never read unknown fields compare equal here.
      /// </summary>
      private static bool EqualsUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          bool val = object.Equals(message._unknownFields, other._unknownFields);
          state = 0;
          return val;
      }

      /// <summary>
      /// The flag is inverted: a present set gives 0 + 18 = 18 and a null set gives 19, so the
      /// write step is reachable only when a set exists.
      /// </summary>
      private static void InternalWriteToCheckUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription message, ref pb::WriteContext ctx)
      {
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre = hasNoUnknownFields * 1 + 18;
          previous = pre;
      }

      /// <summary>
      /// Moves the field just read into the unknown-field set so it is kept for re-serialization.
      /// It then reads the next tag and routes as the tag-reading step does, 32 on 0 and 28
      /// otherwise, which closes the read loop.
      /// </summary>
      private static void InternalMergeFromSkipField(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoNameSubscription message, ref pb::ParseContext context)
      {
          message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref context);
          uint readTag = context.ReadTag();
          uint tagValue = readTag;
          tag = tagValue;
          int hasTag;
          if (readTag == 0u) hasTag = 0;
          else
          {
              hasTag = 1;
          }

          int next = hasTag * -4 + 32;
          previous = next;
      }

      /// <summary>
      /// Returns the shared parser but sets state to 2, where most steps here use 0.
      /// </summary>
      private static pb::MessageParser<StreamInfoNameSubscription> GetParser(ref int previous, ref int state, ref int buffer)
      {
          var parser = _parser;
          state = 2;
          return parser;
      }

      /// <summary>
      /// Returns the running size. Within these steps only the unknown fields add to it, so without
      /// them the result stays 0.
      /// </summary>
      private static int CalculateSizeResult(ref int previous, ref int state, ref int buffer, ref int size, StreamInfoNameSubscription message)
      {
          int pre = size;
          state = 0;
          return pre;
      }

      /// <summary>
      /// tag &amp; 7 extracts the protobuf wire type, and 4 marks an end-group tag. An end-group
      /// tag gives (1 - 1) * -1 + 29 = 29, and any other gives (0 - 1) * -1 + 29 = 30.
      /// </summary>
      private static void InternalMergeFromCheckEndGroup(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoNameSubscription message, ref pb::ParseContext context)
      {
          int pre = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 29;
          previous = pre;
      }

      /// <summary>
      /// Finishes writing with state 0 and emits nothing itself.
      /// </summary>
      private static void InternalWriteToExit(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription message, ref pb::WriteContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Seeds the hash with 1, then routes to 13 when unknown fields exist or 14 when they do not.
      /// The returned 0 is not the hash, which lives in hash.
      /// </summary>
      private static int GetHashCodeStart(ref int previous, ref int state, ref int buffer, ref int hash, StreamInfoNameSubscription message)
      {
          int pre = 1;
          hash = pre;
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre2 = hasNoUnknownFields * 1 + 13;
          previous = pre2;
          global::System.Int32 pre3 = default;
          return pre3;
      }

      /// <summary>
      /// Seeds the size with 0, then routes to 21 or 22 depending on whether unknown fields exist.
      /// The size is carried in size, not in the returned 0.
      /// </summary>
      private static int CalculateSizeStart(ref int previous, ref int state, ref int buffer, ref int size, StreamInfoNameSubscription message)
      {
          int pre = 0;
          size = pre;
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre2 = hasNoUnknownFields * 1 + 21;
          previous = pre2;
          global::System.Int32 pre3 = default;
          return pre3;
      }

      /// <summary>
      /// The as cast turns null, or an object of another type, into null before the typed Equals
      /// runs.
      /// </summary>
      private static bool EqualsObject(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription message, object other)
      {
          bool val = message.Equals(other as StreamInfoNameSubscription);
          state = 0;
          return val;
      }

      /// <summary>
      /// Copies through the type's copy constructor, which receives the message being cloned.
      /// </summary>
      private static StreamInfoNameSubscription CloneCore(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription message)
      {
          StreamInfoNameSubscription clone = new StreamInfoNameSubscription(message);
          state = 0;
          return clone;
      }

      /// <summary>
      /// Leaves the parse loop by setting state to 0.
      /// </summary>
      private static void InternalMergeFromReturn(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoNameSubscription message, ref pb::ParseContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Terminal step of the equality chain that yields true.
      /// </summary>
      private static bool EqualsReturnTrue(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          bool val = true;
          state = 0;
          return val;
      }

      /// <summary>
      /// Terminal step of the equality chain that yields false.
      /// </summary>
      private static bool EqualsReturnFalse(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          bool val = false;
          state = 0;
          return val;
      }

      /// <summary>
      /// Final merge step; it sets state to 0 and changes nothing else.
      /// </summary>
      private static void MergeFromExit(ref int previous, ref int state, ref int buffer, StreamInfoNameSubscription other, StreamInfoNameSubscription message)
      {
          state = 0;
      }

      /// <summary>
      /// WriteRawMessage writes the message's content without a length prefix before the step
      /// finishes with state 0.
      /// </summary>
      private static void WriteToStream(ref int previous, ref int state, ref int buffer, pb::CodedOutputStream output, StreamInfoNameSubscription message)
      {
          output.WriteRawMessage(message);
          state = 0;
      }

      /// <summary>
      /// ReadRawMessage merges content from the stream into message and reads until the input ends,
      /// with no length prefix expected.
      /// </summary>
      private static void MergeFromStream(ref int previous, ref int state, ref int buffer, pb::CodedInputStream input, StreamInfoNameSubscription message)
      {
          input.ReadRawMessage(message);
          state = 0;
      }
  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class StreamInfoFormatSubscription : pb::IMessage<StreamInfoFormatSubscription>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Same role as in the name subscription: one parser per type, whose factory makes the empty
    /// message that parsing fills.
    /// </summary>
    private static pb::MessageParser<StreamInfoFormatSubscription> _parser = new pb::MessageParser<StreamInfoFormatSubscription>(() => new StreamInfoFormatSubscription());
    /// <summary>
    /// Per-instance store of fields this type does not handle; null means none have been read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
      /// <summary>
      /// Pointer table shared by all instances of this class.
      /// </summary>
      private static System.IntPtr[] dispatchTable;

      /// <summary>
      /// Formats the message as diagnostic JSON for ToString and finishes with state 0.
      /// </summary>
      private static string ToStringCore(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription message)
      {
          string str = pb::JsonFormatter.ToDiagnosticString(message);
          state = 0;
          return str;
      }

      /// <summary>
      /// Exits the parse with state 0.
      /// </summary>
      private static void InternalMergeFromExit(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoFormatSubscription message, ref pb::ParseContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Hands back the accumulated hash, which is 1 when no unknown fields were mixed in.
      /// </summary>
      private static int GetHashCodeResult(ref int previous, ref int state, ref int buffer, ref int hash, StreamInfoFormatSubscription message)
      {
          int pre = hash;
          state = 0;
          return pre;
      }

      /// <summary>
      /// Last comparison in Equals. Because only unknown fields are compared, messages whose sets
      /// are both null are equal.
      /// </summary>
      private static bool EqualsUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          bool val = object.Equals(message._unknownFields, other._unknownFields);
          state = 0;
          return val;
      }

      /// <summary>
      /// For example, MergeFrom(null) gives isNotNull 0, so previous becomes 0 * 1 + 24 = 24, while
      /// a real source gives 25.
      /// </summary>
      private static void MergeFromCheckNull(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          int isNotNull;
          if (other == null) isNotNull = 0;
          else
          {
              isNotNull = 1;
          }

          int pre = isNotNull * 1 + 24;
          previous = pre;
      }

      /// <summary>
      /// other._unknownFields is read directly, so other must not be null when this step runs. The
      /// returned set replaces the target's.
      /// </summary>
      private static void MergeFromUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
          state = 0;
      }

      /// <summary>
      /// Sends every tag on to 31 without looking at its value.
      /// </summary>
      private static void InternalMergeFromSwitchTag(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoFormatSubscription message, ref pb::ParseContext context)
      {
          previous = 31;
      }

      /// <summary>
      /// Returns the size accumulated through the size parameter.
      /// </summary>
      private static int CalculateSizeResult(ref int previous, ref int state, ref int buffer, ref int size, StreamInfoFormatSubscription message)
      {
          int pre = size;
          state = 0;
          return pre;
      }

      /// <summary>
      /// Closes the write sequence with state 0.
      /// </summary>
      private static void InternalWriteToExit(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription message, ref pb::WriteContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Rebuilds _parser with a fresh factory for empty messages.
      /// </summary>
      private static void InitializeParser(ref int previous, ref int state, ref int buffer)
      {
          _parser = new pb::MessageParser<StreamInfoFormatSubscription>(() => new StreamInfoFormatSubscription());
          state = 0;
      }

      /// <summary>
      /// XOR-combines the seed and the set's hash. For example, seed 1 and set hash 1 give 0.
      /// </summary>
      private static int GetHashCodeUnknownFields(ref int previous, ref int state, ref int buffer, ref int hash, StreamInfoFormatSubscription message)
      {
          int pre = hash ^ message._unknownFields.GetHashCode();
          hash = pre;
          int val = hash;
          state = 0;
          return val;
      }

      /// <summary>
      /// Routes to 18 when unknown fields are present and to 19 when the set is null, which keeps
      /// null away from the write step.
      /// </summary>
      private static void InternalWriteToCheckUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription message, ref pb::WriteContext ctx)
      {
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre = hasNoUnknownFields * 1 + 18;
          previous = pre;
      }

      /// <summary>
      /// Object overload: anything that is not this type arrives at the typed Equals as null.
      /// </summary>
      private static bool EqualsObject(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription message, object other)
      {
          bool val = message.Equals(other as StreamInfoFormatSubscription);
          state = 0;
          return val;
      }

      /// <summary>
      /// For example, comparing a message with itself gives ((1) - 1) * -1 + 10 = 10; any other
      /// reference gives 11.
      /// </summary>
      private static bool EqualsCheckSame(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          int pre = ((other == message ? 1 : 0) + -1) * -1 * 1 + 10;
          previous = pre;
          global::System.Boolean obj = default;
          return obj;
      }

      /// <summary>
      /// Returns the type's static descriptor for a given instance.
      /// </summary>
      private static pbr::MessageDescriptor GetInstanceDescriptor(ref int previous, ref int state, ref int buffer)
      {
          pbr::MessageDescriptor messageDescriptor = Descriptor;
          state = 0;
          return messageDescriptor;
      }

      /// <summary>
      /// Index 1 picks the second message type of the StreamsInfo file descriptor.
      /// </summary>
      private static pbr::MessageDescriptor GetStaticDescriptor(ref int previous, ref int state, ref int buffer)
      {
          pbr::MessageDescriptor messageDescriptor = global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[1];
          state = 0;
          return messageDescriptor;
      }

      /// <summary>
      /// Equality step that ends with false.
      /// </summary>
      private static bool EqualsReturnFalse(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          bool val = false;
          state = 0;
          return val;
      }

      /// <summary>
      /// For example, tag 10 (field 1, wire type 2) is non-zero, so previous becomes 1 * -4 + 32 =
      /// 28, while tag 0 at end of input gives 32.
      /// </summary>
      private static void InternalMergeFromReadTag(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoFormatSubscription message, ref pb::ParseContext context)
      {
          uint readTag = context.ReadTag();
          uint tagValue = readTag;
          tag = tagValue;
          int hasTag;
          if (readTag == 0u) hasTag = 0;
          else
          {
              hasTag = 1;
          }

          int next = hasTag * -4 + 32;
          previous = next;
      }

      /// <summary>
      /// Grows the running size by what the unknown fields take up when encoded.
      /// </summary>
      private static int CalculateSizeUnknownFields(ref int previous, ref int state, ref int buffer, ref int size, StreamInfoFormatSubscription message)
      {
          int pre = size + message._unknownFields.CalculateSize();
          size = pre;
          int val = size;
          state = 0;
          return val;
      }

      /// <summary>
      /// Equality step that ends with true.
      /// </summary>
      private static bool EqualsReturnTrue(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          bool val = true;
          state = 0;
          return val;
      }

      /// <summary>
      /// For example, tag 12 has 12 &amp; 7 = 4, an end-group tag, and routes to 29, while tag 10
      /// has wire type 2 and routes to 30.
      /// </summary>
      private static void InternalMergeFromCheckEndGroup(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoFormatSubscription message, ref pb::ParseContext context)
      {
          int pre = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 29;
          previous = pre;
      }

      /// <summary>
      /// Emits the message content with no length prefix.
      /// </summary>
      private static void WriteToStream(ref int previous, ref int state, ref int buffer, pb::CodedOutputStream output, StreamInfoFormatSubscription message)
      {
          output.WriteRawMessage(message);
          state = 0;
      }

      /// <summary>
      /// Like the name subscription, it sets state to 2 when returning the parser.
      /// </summary>
      private static pb::MessageParser<StreamInfoFormatSubscription> GetParser(ref int previous, ref int state, ref int buffer)
      {
          var parser = _parser;
          state = 2;
          return parser;
      }

      /// <summary>
      /// Serializes the kept unknown fields into ctx; the set must exist.
      /// </summary>
      private static void InternalWriteToUnknownFields(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription message, ref pb::WriteContext ctx)
      {
          message._unknownFields.WriteTo(ref ctx);
          state = 0;
      }

      /// <summary>
      /// Starts the hash at 1. For example, with a null set the route is 1 * 1 + 13 = 14, and with
      /// a set present it is 13.
      /// </summary>
      private static int GetHashCodeStart(ref int previous, ref int state, ref int buffer, ref int hash, StreamInfoFormatSubscription message)
      {
          int pre = 1;
          hash = pre;
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre2 = hasNoUnknownFields * 1 + 13;
          previous = pre2;
          global::System.Int32 pre3 = default;
          return pre3;
      }

      /// <summary>
      /// Stops the parse loop with state 0.
      /// </summary>
      private static void InternalMergeFromReturn(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoFormatSubscription message, ref pb::ParseContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Ends the merge with state 0.
      /// </summary>
      private static void MergeFromExit(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          state = 0;
      }

      /// <summary>
      /// Returns a new message built from message by the copy constructor.
      /// </summary>
      private static StreamInfoFormatSubscription CloneCore(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription message)
      {
          StreamInfoFormatSubscription clone = new StreamInfoFormatSubscription(message);
          state = 0;
          return clone;
      }

      /// <summary>
      /// Keeps the unread field in _unknownFields, then fetches the next tag, routing to 32 at end
      /// of input and to 28 to continue.
      /// </summary>
      private static void InternalMergeFromSkipField(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInfoFormatSubscription message, ref pb::ParseContext context)
      {
          message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref context);
          uint readTag = context.ReadTag();
          uint tagValue = readTag;
          tag = tagValue;
          int hasTag;
          if (readTag == 0u) hasTag = 0;
          else
          {
              hasTag = 1;
          }

          int next = hasTag * -4 + 32;
          previous = next;
      }

      /// <summary>
      /// Merges raw content from input into message until the stream ends.
      /// </summary>
      private static void MergeFromStream(ref int previous, ref int state, ref int buffer, pb::CodedInputStream input, StreamInfoFormatSubscription message)
      {
          input.ReadRawMessage(message);
          state = 0;
      }

      /// <summary>
      /// Routes to 8 for a null other and to 9 otherwise; the false returned is not the
      /// comparison's result.
      /// </summary>
      private static bool EqualsCheckNull(ref int previous, ref int state, ref int buffer, StreamInfoFormatSubscription other, StreamInfoFormatSubscription message)
      {
          int isNotNull;
          if (other == null) isNotNull = 0;
          else
          {
              isNotNull = 1;
          }

          int pre = isNotNull * 1 + 8;
          previous = pre;
          global::System.Boolean obj = default;
          return obj;
      }

      /// <summary>
      /// Seeds size at 0. A present set routes to 0 + 21 = 21 and a null set to 22.
      /// </summary>
      private static int CalculateSizeStart(ref int previous, ref int state, ref int buffer, ref int size, StreamInfoFormatSubscription message)
      {
          int pre = 0;
          size = pre;
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre2 = hasNoUnknownFields * 1 + 21;
          previous = pre2;
          global::System.Int32 pre3 = default;
          return pre3;
      }
  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class StreamInputDynamicInfoSubscription : pb::IMessage<StreamInputDynamicInfoSubscription>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Parser shared by all instances; each parse starts from a new empty message.
    /// </summary>
    private static pb::MessageParser<StreamInputDynamicInfoSubscription> _parser = new pb::MessageParser<StreamInputDynamicInfoSubscription>(() => new StreamInputDynamicInfoSubscription());
    /// <summary>
    /// Unknown fields of this instance, or null when none were read.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
      private static System.IntPtr[] dispatchTable;

      /// <summary>
      /// other must be non-null, because its set is read. The merged set is stored because the
      /// library may return a new one.
      /// </summary>
      private static void MergeFromUnknownFields(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
          state = 0;
      }

      /// <summary>
      /// Terminal equality step that yields true.
      /// </summary>
      private static bool EqualsReturnTrue(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          bool val = true;
          state = 0;
          return val;
      }

      /// <summary>
      /// A null source routes to 24 and a non-null one to 25, so a null merge never dereferences
      /// other.
      /// </summary>
      private static void MergeFromCheckNull(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          int isNotNull;
          if (other == null) isNotNull = 0;
          else
          {
              isNotNull = 1;
          }

          int pre = isNotNull * 1 + 24;
          previous = pre;
      }

      /// <summary>
      /// Casts other with as; an incompatible object reaches the typed Equals as null.
      /// </summary>
      private static bool EqualsObject(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription message, object other)
      {
          bool val = message.Equals(other as StreamInputDynamicInfoSubscription);
          state = 0;
          return val;
      }

      /// <summary>
      /// Index 2 selects the third message type in the file descriptor; this position must match
      /// the file's message order.
      /// </summary>
      private static pbr::MessageDescriptor GetStaticDescriptor(ref int previous, ref int state, ref int buffer)
      {
          pbr::MessageDescriptor messageDescriptor = global::ElleLio.GRPC.StreamsInfoReflection.Descriptor.MessageTypes[2];
          state = 0;
          return messageDescriptor;
      }

      /// <summary>
      /// Masks the low three bits of tag to get the wire type. Value 4, end group, gives 29, and
      /// anything else gives 30.
      /// </summary>
      private static void InternalMergeFromCheckEndGroup(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInputDynamicInfoSubscription message, ref pb::ParseContext context)
      {
          int pre = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 29;
          previous = pre;
      }

      /// <summary>
      /// Ends parsing with state 0.
      /// </summary>
      private static void InternalMergeFromExit(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInputDynamicInfoSubscription message, ref pb::ParseContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Returns the shared parser with state set to 1, whereas the other two classes set 2 at this
      /// step.
      /// </summary>
      private static pb::MessageParser<StreamInputDynamicInfoSubscription> GetParser(ref int previous, ref int state, ref int buffer)
      {
          var parser = _parser;
          state = 1;
          return parser;
      }

      /// <summary>
      /// Seeds the size with 0 in size and routes to 21 or 22.
      /// </summary>
      private static int CalculateSizeStart(ref int previous, ref int state, ref int buffer, ref int size, StreamInputDynamicInfoSubscription message)
      {
          int pre = 0;
          size = pre;
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre2 = hasNoUnknownFields * 1 + 21;
          previous = pre2;
          global::System.Int32 pre3 = default;
          return pre3;
      }

      /// <summary>
      /// Compares the two unknown-field sets with object.Equals, so null on both sides counts as
      /// equal.
      /// </summary>
      private static bool EqualsUnknownFields(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          bool val = object.Equals(message._unknownFields, other._unknownFields);
          state = 0;
          return val;
      }

      /// <summary>
      /// Produces diagnostic JSON text for the message.
      /// </summary>
      private static string ToStringCore(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription message)
      {
          string str = pb::JsonFormatter.ToDiagnosticString(message);
          state = 0;
          return str;
      }

      /// <summary>
      /// Identity check: the same reference routes to 10 and a different one to 11.
      /// </summary>
      private static bool EqualsCheckSame(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          int pre = ((other == message ? 1 : 0) + -1) * -1 * 1 + 10;
          previous = pre;
          global::System.Boolean obj = default;
          return obj;
      }

      /// <summary>
      /// Writes the message body raw, without the length prefix used for nested messages.
      /// </summary>
      private static void WriteToStream(ref int previous, ref int state, ref int buffer, pb::CodedOutputStream output, StreamInputDynamicInfoSubscription message)
      {
          output.WriteRawMessage(message);
          state = 0;
      }

      /// <summary>
      /// Returns the hash built up in hash.
      /// </summary>
      private static int GetHashCodeResult(ref int previous, ref int state, ref int buffer, ref int hash, StreamInputDynamicInfoSubscription message)
      {
          int pre = hash;
          state = 0;
          return pre;
      }

      /// <summary>
      /// Fills message from input until the input is exhausted.
      /// </summary>
      private static void MergeFromStream(ref int previous, ref int state, ref int buffer, pb::CodedInputStream input, StreamInputDynamicInfoSubscription message)
      {
          input.ReadRawMessage(message);
          state = 0;
      }

      /// <summary>
      /// Clones by passing message to the copy constructor.
      /// </summary>
      private static StreamInputDynamicInfoSubscription CloneCore(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription message)
      {
          StreamInputDynamicInfoSubscription clone = new StreamInputDynamicInfoSubscription(message);
          state = 0;
          return clone;
      }

      /// <summary>
      /// Routes every tag to 31.
      /// </summary>
      private static void InternalMergeFromSwitchTag(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInputDynamicInfoSubscription message, ref pb::ParseContext context)
      {
          previous = 31;
      }

      /// <summary>
      /// A non-null set routes to 18 and a null one to 19.
      /// </summary>
      private static void InternalWriteToCheckUnknownFields(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription message, ref pb::WriteContext ctx)
      {
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre = hasNoUnknownFields * 1 + 18;
          previous = pre;
      }

      /// <summary>
      /// Writes _unknownFields into ctx; a null set would throw here.
      /// </summary>
      private static void InternalWriteToUnknownFields(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription message, ref pb::WriteContext ctx)
      {
          message._unknownFields.WriteTo(ref ctx);
          state = 0;
      }

      /// <summary>
      /// Seeds hash with 1. A present set routes to 13 and a null one to 14, and the returned 0 is
      /// not the hash.
      /// </summary>
      private static int GetHashCodeStart(ref int previous, ref int state, ref int buffer, ref int hash, StreamInputDynamicInfoSubscription message)
      {
          int pre = 1;
          hash = pre;
          int hasNoUnknownFields;
          if (message._unknownFields != null) hasNoUnknownFields = 0;
          else
          {
              hasNoUnknownFields = 1;
          }

          int pre2 = hasNoUnknownFields * 1 + 13;
          previous = pre2;
          global::System.Int32 pre3 = default;
          return pre3;
      }

      /// <summary>
      /// Terminal equality step that yields false.
      /// </summary>
      private static bool EqualsReturnFalse(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          bool val = false;
          state = 0;
          return val;
      }

      /// <summary>
      /// Returns the size held in size; it is 0 unless unknown fields were added.
      /// </summary>
      private static int CalculateSizeResult(ref int previous, ref int state, ref int buffer, ref int size, StreamInputDynamicInfoSubscription message)
      {
          int pre = size;
          state = 0;
          return pre;
      }

      /// <summary>
      /// Routes to 32 when the tag is 0 (end of input) and to 28 otherwise. The tag is kept in
      /// tag for the end-group check.
      /// </summary>
      private static void InternalMergeFromReadTag(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInputDynamicInfoSubscription message, ref pb::ParseContext context)
      {
          uint readTag = context.ReadTag();
          uint tagValue = readTag;
          tag = tagValue;
          int hasTag;
          if (readTag == 0u) hasTag = 0;
          else
          {
              hasTag = 1;
          }

          int next = hasTag * -4 + 32;
          previous = next;
      }

      /// <summary>
      /// Ends writing by setting state to 0.
      /// </summary>
      private static void InternalWriteToExit(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription message, ref pb::WriteContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Instance descriptor, taken from the static Descriptor property.
      /// </summary>
      private static pbr::MessageDescriptor GetInstanceDescriptor(ref int previous, ref int state, ref int buffer)
      {
          pbr::MessageDescriptor messageDescriptor = Descriptor;
          state = 0;
          return messageDescriptor;
      }

      /// <summary>
      /// Adds the unknown fields' encoded size. For example, a running 0 plus 3 bytes gives 3.
      /// </summary>
      private static int CalculateSizeUnknownFields(ref int previous, ref int state, ref int buffer, ref int size, StreamInputDynamicInfoSubscription message)
      {
          int pre = size + message._unknownFields.CalculateSize();
          size = pre;
          int val = size;
          state = 0;
          return val;
      }

      /// <summary>
      /// Null other routes to 0 + 8 = 8 and non-null to 9; the false it returns is discarded.
      /// </summary>
      private static bool EqualsCheckNull(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          int isNotNull;
          if (other == null) isNotNull = 0;
          else
          {
              isNotNull = 1;
          }

          int pre = isNotNull * 1 + 8;
          previous = pre;
          global::System.Boolean obj = default;
          return obj;
      }

      /// <summary>
      /// Mixes the set's hash into hash by XOR; with seed 1 and set hash 4 the result is 5.
      /// </summary>
      private static int GetHashCodeUnknownFields(ref int previous, ref int state, ref int buffer, ref int hash, StreamInputDynamicInfoSubscription message)
      {
          int pre = hash ^ message._unknownFields.GetHashCode();
          hash = pre;
          int val = hash;
          state = 0;
          return val;
      }

      /// <summary>
      /// Returns from parsing with state 0.
      /// </summary>
      private static void InternalMergeFromReturn(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInputDynamicInfoSubscription message, ref pb::ParseContext context)
      {
          state = 0;
      }

      /// <summary>
      /// Swaps in a new parser built the same way as the initializer builds it.
      /// </summary>
      private static void InitializeParser(ref int previous, ref int state, ref int buffer)
      {
          _parser = new pb::MessageParser<StreamInputDynamicInfoSubscription>(() => new StreamInputDynamicInfoSubscription());
          state = 0;
      }

      /// <summary>
      /// Stores the current field among unknown fields, reads the next tag and routes to 32 on 0 or
      /// 28 otherwise, so parsing repeats until input ends.
      /// </summary>
      private static void InternalMergeFromSkipField(ref int previous, ref int state, ref int buffer, ref uint tag, StreamInputDynamicInfoSubscription message, ref pb::ParseContext context)
      {
          message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref context);
          uint readTag = context.ReadTag();
          uint tagValue = readTag;
          tag = tagValue;
          int hasTag;
          if (readTag == 0u) hasTag = 0;
          else
          {
              hasTag = 1;
          }

          int next = hasTag * -4 + 32;
          previous = next;
      }

      /// <summary>
      /// Closes the merge by setting state to 0.
      /// </summary>
      private static void MergeFromExit(ref int previous, ref int state, ref int buffer, StreamInputDynamicInfoSubscription other, StreamInputDynamicInfoSubscription message)
      {
          state = 0;
      }
  }
  #endregion

}

#endregion Designer generated code
