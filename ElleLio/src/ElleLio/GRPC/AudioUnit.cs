/*
 * Holds one protobuf message with a current sampling rate, a list of supported sampling rates and
 * two flags for input and output rate-converter support, and converts it to and from the protobuf
 * wire format. Reading goes through Parser or MergeFrom(CodedInputStream), which hands off to
 * InternalMergeFrom to dispatch on each tag. Writing goes through WriteTo, which hands off to
 * InternalWriteTo, and CalculateSize predicts the same byte count. Writing, sizing, hashing and
 * message merging all skip fields at their default values (zero, false, empty list), so an unset
 * field and a default field behave the same. Unrecognised fields are kept in _unknownFields and
 * written back out.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using System.Diagnostics;
using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
namespace ElleLio.GRPC {

  [DebuggerDisplay("{ToString(),nq}")]
  public sealed partial class AudioUnit : pb::IMessage<AudioUnit>
      , pb::IBufferMessage
      {
    /// <summary>
    /// Each parse starts from a fresh instance made by the factory lambda, so parsed messages never
    /// share state.
    /// </summary>
    private static readonly pb::MessageParser<AudioUnit> _parser = new pb::MessageParser<AudioUnit>(() => new AudioUnit());
    /// <summary>
    /// Stays null until a field with an unrecognised tag is read or merged, and every use below
    /// checks for or tolerates null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [DebuggerNonUserCode]
    public static pb::MessageParser<AudioUnit> Parser { get { return _parser; } }

    [DebuggerNonUserCode]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message's descriptor by its position in the file descriptor's message list,
      // so this index must stay in step with that list's order.
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[80]; }
    }

    [DebuggerNonUserCode]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [DebuggerNonUserCode]
    public AudioUnit() {
    }

    [DebuggerNonUserCode]
    public AudioUnit(AudioUnit other) : this() {
      currentSamplingRate_ = other.currentSamplingRate_;
      // The list is cloned so the copy and the original can grow independently, while the scalar
      // fields are plain value copies.
      supportedSamplingRates_ = other.supportedSamplingRates_.Clone();
      supportsSamplingRateConverterForInput_ = other.supportsSamplingRateConverterForInput_;
      supportsSamplingRateConverterForOutput_ = other.supportsSamplingRateConverterForOutput_;
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [DebuggerNonUserCode]
    public AudioUnit Clone() {
      return new AudioUnit(this);
    }

    /// <summary>Field number for the "current_sampling_rate" field.</summary>
    public const int CurrentSamplingRateFieldNumber = 1;
    private uint currentSamplingRate_;
    [DebuggerNonUserCode]
    public uint CurrentSamplingRate {
      get { return currentSamplingRate_; }
      set {
        currentSamplingRate_ = value;
      }
    }

    /// <summary>Field number for the "supported_sampling_rates" field.</summary>
    public const int SupportedSamplingRatesFieldNumber = 2;
    private static readonly pb::FieldCodec<uint> _repeated_supportedSamplingRates_codec
        = pb::FieldCodec.ForUInt32(18);
    /// <summary>
    /// Readonly and never null, so callers change the list's contents through the getter rather
    /// than replacing it.
    /// </summary>
    private readonly pbc::RepeatedField<uint> supportedSamplingRates_ = new pbc::RepeatedField<uint>();
    [DebuggerNonUserCode]
    public pbc::RepeatedField<uint> SupportedSamplingRates {
      get { return supportedSamplingRates_; }
    }

    /// <summary>Field number for the "supports_sampling_rate_converter_for_input" field.</summary>
    public const int SupportsSamplingRateConverterForInputFieldNumber = 3;
    private bool supportsSamplingRateConverterForInput_;
    [DebuggerNonUserCode]
    public bool SupportsSamplingRateConverterForInput {
      [DebuggerNonUserCode]
      get { return supportsSamplingRateConverterForInput_; }
      [DebuggerNonUserCode]
      set {
        supportsSamplingRateConverterForInput_ = value;
      }
    }

    /// <summary>Field number for the "supports_sampling_rate_converter_for_output" field.</summary>
    public const int SupportsSamplingRateConverterForOutputFieldNumber = 4;
    private bool supportsSamplingRateConverterForOutput_;
    [DebuggerNonUserCode]
    public bool SupportsSamplingRateConverterForOutput {
      get { return supportsSamplingRateConverterForOutput_; }
      set {
        supportsSamplingRateConverterForOutput_ = value;
      }
    }

    /// <inheritdoc />
    [DebuggerNonUserCode]
    public override bool Equals(object other) {
      return Equals(other as AudioUnit);
    }

    [DebuggerNonUserCode]
    public bool Equals(AudioUnit other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (CurrentSamplingRate != other.CurrentSamplingRate) return false;
      // RepeatedField equality compares count and elements in order, so the same rates in a
      // different order make the messages unequal.
      if (!supportedSamplingRates_.Equals(other.supportedSamplingRates_)) return false;
      if (SupportsSamplingRateConverterForInput != other.SupportsSamplingRateConverterForInput) return false;
      if (SupportsSamplingRateConverterForOutput != other.SupportsSamplingRateConverterForOutput) return false;
      // Unknown fields take part in equality too, so two messages that differ only in unrecognised
      // data are not equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    /// <inheritdoc />
    [DebuggerNonUserCode]
    public override int GetHashCode() {
      int hash = 1;
      // Starting from 1, each non-default field is XORed in, and defaults are skipped so an unset
      // field leaves the hash unchanged.
      if (CurrentSamplingRate != 0) hash ^= CurrentSamplingRate.GetHashCode();
      hash ^= supportedSamplingRates_.GetHashCode();
      if (SupportsSamplingRateConverterForInput != false) hash ^= SupportsSamplingRateConverterForInput.GetHashCode();
      if (SupportsSamplingRateConverterForOutput != false) hash ^= SupportsSamplingRateConverterForOutput.GetHashCode();
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    /// <inheritdoc />
    [DebuggerNonUserCode]
    public override string ToString() {
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    /// <inheritdoc />
    [DebuggerNonUserCode]
    public void WriteTo(pb::CodedOutputStream output) {
      output.WriteRawMessage(this);
    }

    [DebuggerNonUserCode]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Tag 8 is field 1 with the varint wire type ((1 << 3) | 0), and a zero rate writes nothing,
      // so a reader leaves it at zero.
      if (CurrentSamplingRate != 0) {
        output.WriteRawTag(8);
        output.WriteUInt32(CurrentSamplingRate);
      }
      // Writes nothing when the list is empty, and otherwise follows the codec's tag 18 (field 2,
      // length-delimited), which writes the rates as one length-prefixed block of varints.
      supportedSamplingRates_.WriteTo(ref output, _repeated_supportedSamplingRates_codec);
      if (SupportsSamplingRateConverterForInput != false) {
        // Tags 24 and 32 are fields 3 and 4 as varints, and false flags are omitted.
        output.WriteRawTag(24);
        output.WriteBool(SupportsSamplingRateConverterForInput);
      }
      if (SupportsSamplingRateConverterForOutput != false) {
        output.WriteRawTag(32);
        output.WriteBool(SupportsSamplingRateConverterForOutput);
      }
      if (_unknownFields != null) {
        // Unknown fields are written last, after all known fields.
        _unknownFields.WriteTo(ref output);
      }
    }

    [DebuggerNonUserCode]
    public int CalculateSize() {
      int size = 0;
      if (CurrentSamplingRate != 0) {
        // Adds one tag byte plus the varint length: for example, 48000 needs 3 varint bytes (16384
        // <= 48000 < 2097152), giving 4.
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(CurrentSamplingRate);
      }
      size += supportedSamplingRates_.CalculateSize(_repeated_supportedSamplingRates_codec);
      if (SupportsSamplingRateConverterForInput != false) {
        // A true bool takes one tag byte and a one-byte varint.
        size += 1 + 1;
      }
      if (SupportsSamplingRateConverterForOutput != false) {
        size += 1 + 1;
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [DebuggerNonUserCode]
    public void MergeFrom(AudioUnit other) {
      if (other == null) {
        return;
      }
      // Scalars are overwritten only when the other message holds a non-default value, so merging
      // can never clear a field: merging a zero rate into 44100 keeps 44100.
      if (other.CurrentSamplingRate != 0) {
        CurrentSamplingRate = other.CurrentSamplingRate;
      }
      // Lists are appended rather than replaced, so merging [48000] into [44100] gives [44100,
      // 48000], and duplicates are kept.
      supportedSamplingRates_.Add(other.supportedSamplingRates_);
      if (other.SupportsSamplingRateConverterForInput != false) {
        SupportsSamplingRateConverterForInput = other.SupportsSamplingRateConverterForInput;
      }
      if (other.SupportsSamplingRateConverterForOutput != false) {
        SupportsSamplingRateConverterForOutput = other.SupportsSamplingRateConverterForOutput;
      }
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [DebuggerNonUserCode]
    public void MergeFrom(pb::CodedInputStream input) {
      input.ReadRawMessage(this);
    }

    [DebuggerNonUserCode]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the input, which ends the loop.
      while ((tag = input.ReadTag()) != 0) {
        // Wire type 4 marks the end of a group, and returning here hands control back to the
        // enclosing reader when this message is parsed inside a group.
        if ((tag & 7) == 4) {
          return;
        }
        switch(tag) {
          default:
            // Unrecognised tags are preserved rather than dropped, so serialising again writes
            // them back out.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            // A later occurrence of the same tag overwrites an earlier one, so the last value read
            // wins.
            CurrentSamplingRate = input.ReadUInt32();
            break;
          }
          // Field 2 is accepted in both the packed form (18) and the one-value-per-tag form (16),
          // and entries from either are appended to the list.
          case 18:
          case 16: {
            supportedSamplingRates_.AddEntriesFrom(ref input, _repeated_supportedSamplingRates_codec);
            break;
          }
          case 24: {
            SupportsSamplingRateConverterForInput = input.ReadBool();
            break;
          }
          case 32: {
            SupportsSamplingRateConverterForOutput = input.ReadBool();
            break;
          }
        }
      }
    }
  }
}

#endregion Designer generated code
