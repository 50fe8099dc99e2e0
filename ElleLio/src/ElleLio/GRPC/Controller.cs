/*
 * Two protobuf message types that carry no declared fields, only the unknown fields kept from
 * parsing, with their message logic split into small static step methods. Each step takes
 * nextBlock, exit and frame by reference. A step either does one unit of work and sets exit to end
 * its sequence, or tests a condition and writes the number of the next step into nextBlock.
 * Equality, hashing, size, writing and merging all start by testing the per-instance
 * _unknownFields for null before touching it. The two types differ only in their type names, in
 * the descriptor index they read (58 and 59) and in the exit code their ParserBlock sets.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using grpc = global::Grpc.Core;
using mc = global::ElleLio.GRPC;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  #region Messages
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class CreateChannelConnectionsResponse : pb::IMessage<CreateChannelConnectionsResponse>
      , pb::IMessage
      , global::System.IEquatable<CreateChannelConnectionsResponse>
      , pb::IDeepCloneable<CreateChannelConnectionsResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared by all instances; InitializeParser sets it with a factory that builds empty messages,
    /// and ParserBlock returns whatever it holds, which is null if InitializeParser has not run.
    /// </summary>
    private static pb::MessageParser<CreateChannelConnectionsResponse> _parser;
    /// <summary>
    /// Holds fields read from input that this type has no declaration for; it stays null until the
    /// first such field is merged, which is why the size, hash, write and equality paths check for
    /// null before using it.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    private static global::System.IntPtr[] blockTable;
    private static bool EqualsCheckReference(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message, mc.CreateChannelConnectionsResponse other)
    {
      // Picks the next step by reference identity: the same object gives ((1 - 1) * -1) + 10 = 10,
      // and a different one gives ((0 - 1) * -1) + 10 = 11; the returned false is a placeholder,
      // and the answer comes from the step chosen.
      int block = ((message == other ? 1 : 0) + -1) * -1 * 1 + 10;
      nextBlock = block;
      bool result = default;
      return result;
    }

    private static mc.CreateChannelConnectionsResponse CloneBlock(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message)
    {
      // Uses the copy constructor, so the clone is a separate instance built from the current
      // message.
      mc.CreateChannelConnectionsResponse clone = new mc.CreateChannelConnectionsResponse(message);
      exit = 0;
      return clone;
    }

    private static void MergeFromUnknownFieldsBlock(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse other, mc.CreateChannelConnectionsResponse message)
    {
      // UnknownFieldSet.MergeFrom may return a different set than it was given, so the result is
      // stored back into the field rather than relied on to change in place.
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      exit = 0;
    }

    private static int CalculateSizeAddUnknownFields(ref int nextBlock, ref int exit, ref int frame, ref int size, mc.CreateChannelConnectionsResponse message)
    {
      // Adds the encoded length of the kept unknown fields to the running size; with no declared
      // fields this is the whole payload.
      int sum = size + message._unknownFields.CalculateSize();
      size = sum;
      int result = size;
      exit = 0;
      return result;
    }

    private static void InternalWriteToExit(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message, ref pb::WriteContext output)
    {
      // Ends the write sequence without emitting anything, because there are no declared fields to
      // write.
      exit = 0;
    }

    private static void MergeFromStreamBlock(ref int nextBlock, ref int exit, ref int frame, pb::CodedInputStream input, mc.CreateChannelConnectionsResponse message)
    {
      // Hands the stream to the library's raw-message reader, which drives the buffer-based merge
      // steps on this message.
      input.ReadRawMessage(message);
      exit = 0;
    }

    private static void MergeFromExit(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse other, mc.CreateChannelConnectionsResponse message)
    {
      exit = 0;
    }

    private static void InternalWriteToUnknownFields(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message, ref pb::WriteContext output)
    {
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }

    private static bool EqualsReturnFalse(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message, mc.CreateChannelConnectionsResponse other)
    {
      bool result = false;
      exit = 0;
      return result;
    }

    private static global::Google.Protobuf.Reflection.MessageDescriptor DescriptorBlock(ref int nextBlock, ref int exit, ref int frame)
    {
      // Looks up this type's descriptor by position (58) in the file's MessageTypes list, so it
      // depends on the message order in that descriptor.
      global::Google.Protobuf.Reflection.MessageDescriptor descriptor = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[58];
      exit = 0;
      return descriptor;
    }

    private static void InternalMergeFromExit(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.CreateChannelConnectionsResponse message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static int CalculateSizeStart(ref int nextBlock, ref int exit, ref int frame, ref int size, mc.CreateChannelConnectionsResponse message)
    {
      int initial = 0;
      size = initial;
      int flag;
      // The size starts at 0. Present unknown fields give flag 0, so the next step is 21 (add
      // their size); null gives flag 1, so the next step is 22. A message with nothing kept
      // therefore measures 0 bytes.
      if (message._unknownFields != null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 21;
      nextBlock = block;
      int result = default;
      return result;
    }

    private static bool EqualsObjectBlock(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message, object other)
    {
      bool result = message.Equals(other as mc.CreateChannelConnectionsResponse);
      exit = 0;
      return result;
    }

    private static pb::MessageParser<mc.CreateChannelConnectionsResponse> ParserBlock(ref int nextBlock, ref int exit, ref int frame)
    {
      pb::MessageParser<mc.CreateChannelConnectionsResponse> parser = _parser;
      // This ParserBlock ends with exit 2, where the other type's ParserBlock ends with exit 1.
      exit = 2;
      return parser;
    }

    private static void InternalMergeFromReturn(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.CreateChannelConnectionsResponse message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static void InitializeParser(ref int nextBlock, ref int exit, ref int frame)
    {
      _parser = new pb::MessageParser<mc.CreateChannelConnectionsResponse>(() => new mc.CreateChannelConnectionsResponse());
      exit = 0;
    }

    private static void InternalMergeFromDefaultCase(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.CreateChannelConnectionsResponse message, ref pb::ParseContext input)
    {
      // Any tag not otherwise handled goes to step 31, which keeps it as an unknown field.
      nextBlock = 31;
    }

    private static string ToStringBlock(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message)
    {
      // Renders the message as diagnostic JSON through the protobuf JSON formatter; this is the
      // text the DebuggerDisplay attribute on the class shows.
      string text = global::Google.Protobuf.JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return text;
    }

    private static int CalculateSizeReturn(ref int nextBlock, ref int exit, ref int frame, ref int value, mc.CreateChannelConnectionsResponse message)
    {
      int result = value;
      exit = 0;
      return result;
    }

    private static void InternalMergeFromUnknownField(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.CreateChannelConnectionsResponse message, ref pb::ParseContext input)
    {
      // Keeps the current field, then reads the next tag. Tag 0 marks end of input: flag 0 gives 0
      // * -4 + 32 = 32 (leave the loop), and any other tag gives 1 * -4 + 32 = 28 to go round
      // again.
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int flag;
      if (readTag == 0u) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * -4 + 32;
      nextBlock = block;
    }

    private static int GetHashCodeAddUnknownFields(ref int nextBlock, ref int exit, ref int frame, ref int hash, mc.CreateChannelConnectionsResponse message)
    {
      // XOR folds the unknown-field hash into the seed of 1 set by GetHashCodeStart, so two
      // messages that are equal by EqualsCompareUnknownFields hash the same.
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      exit = 0;
      return result;
    }

    private static bool EqualsCheckNull(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse other, mc.CreateChannelConnectionsResponse message)
    {
      int flag;
      // A null argument gives flag 0 and step 8; a non-null one gives flag 1 and step 9.
      if (other == null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 8;
      nextBlock = block;
      bool result = default;
      return result;
    }

    private static void MergeFromCheckNull(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse other, mc.CreateChannelConnectionsResponse message)
    {
      int flag;
      // Merging from null gives flag 0, step 24; a non-null source gives step 25, which goes on to
      // combine unknown fields.
      if (other == null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 24;
      nextBlock = block;
    }

    private static void InternalMergeFromReadTag(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.CreateChannelConnectionsResponse message, ref pb::ParseContext input)
    {
      // Opens the parse loop. A zero tag (end of input) goes to step 32 and any other tag to step
      // 28, by the same arithmetic as InternalMergeFromUnknownField.
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int flag;
      if (readTag == 0u) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * -4 + 32;
      nextBlock = block;
    }

    private static void WriteToStreamBlock(ref int nextBlock, ref int exit, ref int frame, pb::CodedOutputStream output, mc.CreateChannelConnectionsResponse message)
    {
      // Hands the stream to the library's raw writer, which serializes through the buffer-based
      // write steps.
      output.WriteRawMessage(message);
      exit = 0;
    }

    private static int GetHashCodeStart(ref int nextBlock, ref int exit, ref int frame, ref int hash, mc.CreateChannelConnectionsResponse message)
    {
      // The hash seed is 1. With unknown fields present the next step is 13 (fold them in); with
      // none it is 14, so a message that kept nothing hashes to 1.
      int initial = 1;
      hash = initial;
      int flag;
      if (message._unknownFields != null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 13;
      nextBlock = block;
      int result = default;
      return result;
    }

    private static bool EqualsCompareUnknownFields(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse other, mc.CreateChannelConnectionsResponse message)
    {
      // object.Equals treats two nulls as equal and one null as unequal, so messages that both
      // kept nothing compare equal.
      bool result = object.Equals(message._unknownFields, other._unknownFields);
      exit = 0;
      return result;
    }

    private static global::Google.Protobuf.Reflection.MessageDescriptor MessageDescriptorBlock(ref int nextBlock, ref int exit, ref int frame)
    {
      // Reads the static Descriptor property, which DescriptorBlock supplies from index 58.
      global::Google.Protobuf.Reflection.MessageDescriptor descriptor = Descriptor;
      exit = 0;
      return descriptor;
    }

    private static void InternalMergeFromCheckEndGroup(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.CreateChannelConnectionsResponse message, ref pb::ParseContext input)
    {
      // The low three bits of a tag are the wire type, and wire type 4 ends a group. Tag 12
      // (binary 1100) gives 12 & 7 = 4, so the next step is ((1 - 1) * -1) + 29 = 29; tag 8 gives
      // 0, so the next step is 30.
      int block = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 29;
      nextBlock = block;
    }

    private static bool EqualsReturnTrue(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message, mc.CreateChannelConnectionsResponse other)
    {
      bool result = true;
      exit = 0;
      return result;
    }

    private static int GetHashCodeReturn(ref int nextBlock, ref int exit, ref int frame, ref int value, mc.CreateChannelConnectionsResponse message)
    {
      int result = value;
      exit = 0;
      return result;
    }

    private static void InternalWriteToCheckUnknownFields(ref int nextBlock, ref int exit, ref int frame, mc.CreateChannelConnectionsResponse message, ref pb::WriteContext output)
    {
      int flag;
      // Present unknown fields give step 18 (write them); null gives step 19, which ends the write
      // with nothing sent.
      if (message._unknownFields != null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 18;
      nextBlock = block;
    }

    [global::System.Serializable]
    private sealed partial class ParserFactory
    {
      /// <summary>
      /// Holds the single factory object that InitializeInstance creates.
      /// </summary>
      public static mc::CreateChannelConnectionsResponse.ParserFactory Instance;
      private static global::System.IntPtr[] blockTable;
      private static mc::CreateChannelConnectionsResponse CreateBlock(ref int nextBlock, ref int exit, ref int frame)
      {
        // Builds a fresh message with no unknown fields.
        mc::CreateChannelConnectionsResponse message = new global::ElleLio.GRPC.CreateChannelConnectionsResponse();
        exit = 0;
        return message;
      }

      private static void InitializeInstance(ref int nextBlock, ref int exit, ref int frame)
      {
        // Replaces any earlier Instance and ends with exit 1.
        Instance = new global::ElleLio.GRPC.CreateChannelConnectionsResponse.ParserFactory();
        exit = 1;
      }
    }

  }

  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class RemoveChannelConnections : pb::IMessage<RemoveChannelConnections>
      , pb::IMessage
      , global::System.IEquatable<RemoveChannelConnections>
      , pb::IDeepCloneable<RemoveChannelConnections>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser for this type; ParserBlock returns null until InitializeParser has run.
    /// </summary>
    private static pb::MessageParser<RemoveChannelConnections> _parser;
    /// <summary>
    /// Unknown fields kept from parsing; null until one is merged, and every reader of it checks
    /// for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    private static global::System.IntPtr[] blockTable;
    private static int CalculateSizeReturn(ref int nextBlock, ref int exit, ref int frame, ref int value, mc.RemoveChannelConnections message)
    {
      int result = value;
      exit = 0;
      return result;
    }

    private static void InternalMergeFromDefaultCase(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.RemoveChannelConnections message, ref pb::ParseContext input)
    {
      // Unmatched tags go to step 31, which stores them as unknown fields.
      nextBlock = 31;
    }

    private static void InternalMergeFromReadTag(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.RemoveChannelConnections message, ref pb::ParseContext input)
    {
      // Loop head of the parse: tag 0 gives 0 * -4 + 32 = 32 to stop, and any other tag gives 28
      // to continue.
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int flag;
      if (readTag == 0u) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * -4 + 32;
      nextBlock = block;
    }

    private static void MergeFromCheckNull(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections other, mc.RemoveChannelConnections message)
    {
      // A null source gives step 24, which leaves the message unchanged; a non-null one gives step
      // 25.
      int flag;
      if (other == null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 24;
      nextBlock = block;
    }

    private static bool EqualsCheckReference(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message, mc.RemoveChannelConnections other)
    {
      // The same reference gives step 10 and a different reference gives step 11; the returned
      // default is not the answer.
      int block = ((message == other ? 1 : 0) + -1) * -1 * 1 + 10;
      nextBlock = block;
      bool result = default;
      return result;
    }

    private static bool EqualsObjectBlock(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message, object other)
    {
      bool result = message.Equals(other as mc.RemoveChannelConnections);
      exit = 0;
      return result;
    }

    private static void InternalMergeFromCheckEndGroup(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.RemoveChannelConnections message, ref pb::ParseContext input)
    {
      // Tag & 7 == 4 (end of group) selects step 29; any other wire type selects 30. For example,
      // tag 20 (binary 10100) gives 4, so the next step is 29.
      int block = (((tag & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 29;
      nextBlock = block;
    }

    private static int CalculateSizeStart(ref int nextBlock, ref int exit, ref int frame, ref int size, mc.RemoveChannelConnections message)
    {
      int initial = 0;
      size = initial;
      int flag;
      // Size begins at 0; present unknown fields lead to step 21, absent ones to step 22.
      if (message._unknownFields != null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 21;
      nextBlock = block;
      int result = default;
      return result;
    }

    private static void InitializeParser(ref int nextBlock, ref int exit, ref int frame)
    {
      // The factory lambda runs once per parse and yields an empty message for the parser to fill.
      _parser = new pb::MessageParser<mc.RemoveChannelConnections>(() => new mc.RemoveChannelConnections());
      exit = 0;
    }

    private static string ToStringBlock(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message)
    {
      // Produces diagnostic JSON for debugger display and logging.
      string text = global::Google.Protobuf.JsonFormatter.ToDiagnosticString(message);
      exit = 0;
      return text;
    }

    private static void InternalMergeFromExit(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.RemoveChannelConnections message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static bool EqualsReturnTrue(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message, mc.RemoveChannelConnections other)
    {
      bool result = true;
      exit = 0;
      return result;
    }

    private static void InternalWriteToCheckUnknownFields(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message, ref pb::WriteContext output)
    {
      // Unknown fields present go to step 18 to be written; null goes to step 19.
      int flag;
      if (message._unknownFields != null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 18;
      nextBlock = block;
    }

    private static void InternalMergeFromReturn(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.RemoveChannelConnections message, ref pb::ParseContext input)
    {
      exit = 0;
    }

    private static bool EqualsReturnFalse(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message, mc.RemoveChannelConnections other)
    {
      bool result = false;
      exit = 0;
      return result;
    }

    private static bool EqualsCheckNull(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections other, mc.RemoveChannelConnections message)
    {
      // A null argument gives step 8 and a non-null one gives step 9.
      int flag;
      if (other == null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 8;
      nextBlock = block;
      bool result = default;
      return result;
    }

    private static bool EqualsCompareUnknownFields(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections other, mc.RemoveChannelConnections message)
    {
      // Both null counts as equal, and exactly one null as unequal; otherwise the comparison is
      // the set's own Equals.
      bool result = object.Equals(message._unknownFields, other._unknownFields);
      exit = 0;
      return result;
    }

    private static void MergeFromUnknownFieldsBlock(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections other, mc.RemoveChannelConnections message)
    {
      // The merged set is assigned back, since MergeFrom returns the set to keep.
      message._unknownFields = pb::UnknownFieldSet.MergeFrom(message._unknownFields, other._unknownFields);
      exit = 0;
    }

    private static int GetHashCodeAddUnknownFields(ref int nextBlock, ref int exit, ref int frame, ref int hash, mc.RemoveChannelConnections message)
    {
      // Combines with the seed 1 by XOR.
      int combined = hash ^ message._unknownFields.GetHashCode();
      hash = combined;
      int result = hash;
      exit = 0;
      return result;
    }

    private static int CalculateSizeAddUnknownFields(ref int nextBlock, ref int exit, ref int frame, ref int size, mc.RemoveChannelConnections message)
    {
      // Adds the unknown fields' encoded length to the size, which started at 0.
      int sum = size + message._unknownFields.CalculateSize();
      size = sum;
      int result = size;
      exit = 0;
      return result;
    }

    private static void InternalWriteToExit(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message, ref pb::WriteContext output)
    {
      // Nothing is written here, because the type declares no fields.
      exit = 0;
    }

    private static mc.RemoveChannelConnections CloneBlock(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message)
    {
      // Copy-constructs a new instance from this message.
      mc.RemoveChannelConnections clone = new mc.RemoveChannelConnections(message);
      exit = 0;
      return clone;
    }

    private static pb::MessageParser<mc.RemoveChannelConnections> ParserBlock(ref int nextBlock, ref int exit, ref int frame)
    {
      pb::MessageParser<mc.RemoveChannelConnections> parser = _parser;
      // Ends with exit 1, where the other type's ParserBlock ends with exit 2.
      exit = 1;
      return parser;
    }

    private static global::Google.Protobuf.Reflection.MessageDescriptor MessageDescriptorBlock(ref int nextBlock, ref int exit, ref int frame)
    {
      global::Google.Protobuf.Reflection.MessageDescriptor descriptor = Descriptor;
      exit = 0;
      return descriptor;
    }

    private static void MergeFromStreamBlock(ref int nextBlock, ref int exit, ref int frame, pb::CodedInputStream input, mc.RemoveChannelConnections message)
    {
      // Reads the message through the library's buffer-based merge path.
      input.ReadRawMessage(message);
      exit = 0;
    }

    private static void WriteToStreamBlock(ref int nextBlock, ref int exit, ref int frame, pb::CodedOutputStream output, mc.RemoveChannelConnections message)
    {
      output.WriteRawMessage(message);
      exit = 0;
    }

    private static void MergeFromExit(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections other, mc.RemoveChannelConnections message)
    {
      exit = 0;
    }

    private static void InternalMergeFromUnknownField(ref int nextBlock, ref int exit, ref int frame, ref uint tag, mc.RemoveChannelConnections message, ref pb::ParseContext input)
    {
      // Keeps the current field, then reads the next tag; zero leads to step 32 and any other
      // value leads to step 28.
      message._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(message._unknownFields, ref input);
      uint readTag = input.ReadTag();
      uint current = readTag;
      tag = current;
      int flag;
      if (readTag == 0u) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * -4 + 32;
      nextBlock = block;
    }

    private static global::Google.Protobuf.Reflection.MessageDescriptor DescriptorBlock(ref int nextBlock, ref int exit, ref int frame)
    {
      // Takes entry 59 of the file descriptor's MessageTypes, the position right after
      // CreateChannelConnectionsResponse.
      global::Google.Protobuf.Reflection.MessageDescriptor descriptor = global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[59];
      exit = 0;
      return descriptor;
    }

    private static int GetHashCodeReturn(ref int nextBlock, ref int exit, ref int frame, ref int value, mc.RemoveChannelConnections message)
    {
      int result = value;
      exit = 0;
      return result;
    }

    private static int GetHashCodeStart(ref int nextBlock, ref int exit, ref int frame, ref int hash, mc.RemoveChannelConnections message)
    {
      // Seed 1; present unknown fields lead to step 13, and none leads to step 14, giving a hash
      // of 1.
      int initial = 1;
      hash = initial;
      int flag;
      if (message._unknownFields != null) flag = 0; else
      {
        flag = 1;
      }
      int block = flag * 1 + 13;
      nextBlock = block;
      int result = default;
      return result;
    }

    private static void InternalWriteToUnknownFields(ref int nextBlock, ref int exit, ref int frame, mc.RemoveChannelConnections message, ref pb::WriteContext output)
    {
      // Writes the kept fields back out byte-for-byte, so round-tripping keeps data this type does
      // not declare.
      message._unknownFields.WriteTo(ref output);
      exit = 0;
    }

    [global::System.Serializable]
    private sealed partial class ParserFactory
    {
      /// <summary>
      /// The one factory object, set by InitializeInstance.
      /// </summary>
      public static mc::RemoveChannelConnections.ParserFactory Instance;
      private static global::System.IntPtr[] blockTable;
      private static mc::RemoveChannelConnections CreateBlock(ref int nextBlock, ref int exit, ref int frame)
      {
        // A new message with its unknown fields still null.
        mc::RemoveChannelConnections message = new global::ElleLio.GRPC.RemoveChannelConnections();
        exit = 0;
        return message;
      }

      private static void InitializeInstance(ref int nextBlock, ref int exit, ref int frame)
      {
        // Creates the factory and sets exit 1 to end the step.
        Instance = new global::ElleLio.GRPC.RemoveChannelConnections.ParserFactory();
        exit = 1;
      }
    }

  }

  #endregion

}
#endregion Designer generated code
