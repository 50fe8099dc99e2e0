/*
 * Holds a protobuf message with two boolean flags and a repeated list of ChannelConnection
 * messages. Writing goes from WriteTo into InternalWriteTo, and reading goes from the static
 * Parser or MergeFrom(CodedInputStream) into InternalMergeFrom. CalculateSize must count exactly
 * the bytes that InternalWriteTo emits. Flags set to false are left out of the output, and
 * unrecognized fields read from input are kept in _unknownFields and written back out unchanged.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

  /// <summary>PreviewCreateChannelConnectionsResponse represents a direct
  /// response from the CreateChannelConnections check</summary>
  [global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
  public sealed partial class PreviewCreateChannelConnectionsResponse : pb::IMessage<PreviewCreateChannelConnectionsResponse>
      , pb::IBufferMessage
  {
    /// <summary>
    /// The factory supplies an empty instance that the parser then fills through MergeFrom.
    /// </summary>
    private static readonly pb::MessageParser<PreviewCreateChannelConnectionsResponse> _parser = new pb::MessageParser<PreviewCreateChannelConnectionsResponse>(() => new PreviewCreateChannelConnectionsResponse());
    /// <summary>
    /// Stays null until an unrecognized tag is read or merged in, which is why writing, sizing and
    /// hashing check it for null first.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    public static pb::MessageParser<PreviewCreateChannelConnectionsResponse> Parser { get { return _parser; } }

    public static pbr::MessageDescriptor Descriptor {
      // Selects this message's descriptor by its position in the descriptor's message type list,
      // so the index must match that list's order.
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[60]; }
    }

    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    public PreviewCreateChannelConnectionsResponse() {
    }

    /// <summary>
    /// The flags are copied by value, but the list and the unknown fields are cloned so the copy
    /// shares no mutable state with the source.
    /// </summary>
    public PreviewCreateChannelConnectionsResponse(PreviewCreateChannelConnectionsResponse other) : this() {
      ableToProcess_ = other.ableToProcess_;
      interuptionOfStreams_ = other.interuptionOfStreams_;
      notAbleToConnect_ = other.notAbleToConnect_.Clone();
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    public PreviewCreateChannelConnectionsResponse Clone() {
      return new PreviewCreateChannelConnectionsResponse(this);
    }

    /// <summary>Field number for the "able_to_process" field.</summary>
    public const int AbleToProcessFieldNumber = 1;
    private bool ableToProcess_;
    public bool AbleToProcess {
      get { return ableToProcess_; }
      set {
        ableToProcess_ = value;
      }
    }

    /// <summary>Field number for the "interuption_of_streams" field.</summary>
    public const int InteruptionOfStreamsFieldNumber = 2;
    private bool interuptionOfStreams_;
    public bool InteruptionOfStreams {
      get { return interuptionOfStreams_; }
      set {
        interuptionOfStreams_ = value;
      }
    }

    /// <summary>Field number for the "not_able_to_connect" field.</summary>
    public const int NotAbleToConnectFieldNumber = 3;
    /// <summary>
    /// Tag 26 is field 3 shifted left by three bits, plus wire type 2 (length-delimited): 3*8+2 =
    /// 26.
    /// </summary>
    private static readonly pb::FieldCodec<global::ElleLio.GRPC.ChannelConnection> _repeated_notAbleToConnect_codec
        = pb::FieldCodec.ForMessage(26, global::ElleLio.GRPC.ChannelConnection.Parser);
    /// <summary>
    /// Has no setter, so callers change the list's contents through methods such as Add and Clear
    /// rather than replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<global::ElleLio.GRPC.ChannelConnection> notAbleToConnect_ = new pbc::RepeatedField<global::ElleLio.GRPC.ChannelConnection>();
    public pbc::RepeatedField<global::ElleLio.GRPC.ChannelConnection> NotAbleToConnect {
      get { return notAbleToConnect_; }
    }

    public override bool Equals(object other) {
      return Equals(other as PreviewCreateChannelConnectionsResponse);
    }

    public bool Equals(PreviewCreateChannelConnectionsResponse other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (AbleToProcess != other.AbleToProcess) return false;
      if (InteruptionOfStreams != other.InteruptionOfStreams) return false;
      // RepeatedField equality compares the elements in order, so the same connections in a
      // different order are not equal.
      if (!notAbleToConnect_.Equals(other.notAbleToConnect_)) return false;
      return Equals(_unknownFields, other._unknownFields);
    }

    public override int GetHashCode() {
      int hash = 1;
      // Skipping false leaves a default-valued message with the same hash as one that never set
      // the flag.
      if (AbleToProcess != false) hash ^= AbleToProcess.GetHashCode();
      if (InteruptionOfStreams != false) hash ^= InteruptionOfStreams.GetHashCode();
      hash ^= notAbleToConnect_.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      if (AbleToProcess != false) {
        // Tag 8 is field 1 with wire type 0 (varint): 1*8+0 = 8.
        output.WriteRawTag(8);
        output.WriteBool(AbleToProcess);
      }
      if (InteruptionOfStreams != false) {
        // Tag 16 is field 2 with varint wire type: 2*8 = 16.
        output.WriteRawTag(16);
        output.WriteBool(InteruptionOfStreams);
      }
      notAbleToConnect_.WriteTo(ref output, _repeated_notAbleToConnect_codec);
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    public int CalculateSize() {
      int size = 0;
      if (AbleToProcess != false) {
        // One byte for the tag plus one byte for the encoded bool.
        size += 1 + 1;
      }
      if (InteruptionOfStreams != false) {
        size += 1 + 1;
      }
      size += notAbleToConnect_.CalculateSize(_repeated_notAbleToConnect_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    /// <summary>
    /// A true flag in other overwrites this one, but a false flag never clears a true flag here,
    /// and list entries are appended rather than replaced.
    /// </summary>
    public void MergeFrom(PreviewCreateChannelConnectionsResponse other) {
      if (other == null) {
        return;
      }
      if (other.AbleToProcess != false) {
        AbleToProcess = other.AbleToProcess;
      }
      if (other.InteruptionOfStreams != false) {
        InteruptionOfStreams = other.InteruptionOfStreams;
      }
      notAbleToConnect_.Add(other.notAbleToConnect_);
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // A tag of 0 means the input has ended.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group, so parsing returns control to the enclosing
        // reader.
        if ((tag & 7) == 4) {
          return;
        }
        switch(tag) {
          default:
            // Unrecognized tags are kept rather than dropped, so they survive a parse-and-write
            // round trip.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            AbleToProcess = input.ReadBool();
            break;
          }
          case 16: {
            InteruptionOfStreams = input.ReadBool();
            break;
          }
          case 26: {
            // Each occurrence of field 3 appends entries, so repeated occurrences in the input add
            // up to one list.
            notAbleToConnect_.AddEntriesFrom(ref input, _repeated_notAbleToConnect_codec);
            break;
          }
        }
      }
    }
  }

}

#endregion Designer generated code
