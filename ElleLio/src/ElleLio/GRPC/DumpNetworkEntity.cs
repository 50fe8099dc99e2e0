/*
 * Holds one network entity's description as a protobuf message: identifiers, three text fields,
 * two flags, numeric settings, three lists of integers and three integer-keyed maps of nested
 * messages. It can be copied, compared, hashed, merged, sized and serialized. Writing goes through
 * WriteTo to InternalWriteTo, and CalculateSize must predict exactly the bytes that method emits.
 * Reading goes through MergeFrom(CodedInputStream) to InternalMergeFrom, which sends each wire tag
 * to the field that owns it. Unrecognised tags are kept in _unknownFields, so a parse-then-write
 * round trip keeps them.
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
  public sealed partial class DumpNetworkEntity : pb::IMessage<DumpNetworkEntity>
      , pb::IBufferMessage
  {
    /// <summary>
    /// Shared parser that builds an empty instance and fills it through MergeFrom; it is returned
    /// by the static Parser property.
    /// </summary>
    private static readonly pb::MessageParser<DumpNetworkEntity> _parser = new pb::MessageParser<DumpNetworkEntity>(() => new DumpNetworkEntity());

    /// <summary>
    /// Stays null until a tag with no case in InternalMergeFrom is read. Every use below checks for
    /// null or passes it to UnknownFieldSet helpers that accept null.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pbr::MessageDescriptor Descriptor {
      // Looks up this message type by its position, 72, in the MessageTypes list of
      // ControllerReflection.Descriptor.
      get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[72]; }
    }

    /// <summary>
    /// Each field-number constant is shifted left by three and combined with a wire type to form
    /// the raw tags used below; field 1 with varint type 0 gives tag 8.
    /// </summary>
    public const int EntityIdFieldNumber = 1;
    private ulong entityId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong EntityId {
      get { return entityId_; }
      set {
        entityId_ = value;
      }
    }

    public const int NameFieldNumber = 2;
    private string name_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Name {
      get { return name_; }
      set {
        // Null is rejected here, so the string fields are never null and Length can be read
        // without a null check everywhere below.
        name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int VendorFieldNumber = 3;
    private string vendor_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string Vendor {
      get { return vendor_; }
      set {
        vendor_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int ModelTypeFieldNumber = 4;
    private string modelType_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public string ModelType {
      get { return modelType_; }
      set {
        modelType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int MacAddressFieldNumber = 5;
    private ulong macAddress_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong MacAddress {
      get { return macAddress_; }
      set {
        macAddress_ = value;
      }
    }

    public const int IsMilanCompilantFieldNumber = 6;
    private bool isMilanCompilant_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IsMilanCompilant {
      get { return isMilanCompilant_; }
      set {
        isMilanCompilant_ = value;
      }
    }

    public const int IsRedundantFieldNumber = 7;
    private bool isRedundant_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool IsRedundant {
      get { return isRedundant_; }
      set {
        isRedundant_ = value;
      }
    }

    public const int BoundTalkersFieldNumber = 8;
    /// <summary>
    /// Tag 66 is field 8 with wire type 2, so the list is written packed: one tag, one byte length,
    /// then the varints back to back.
    /// </summary>
    private static readonly pb::FieldCodec<ulong> _repeated_boundTalkers_codec
        = pb::FieldCodec.ForUInt64(66);
    /// <summary>
    /// Readonly and exposed without a setter, so callers change the list in place. The copy
    /// constructor is the only place that swaps in another instance.
    /// </summary>
    private readonly pbc::RepeatedField<ulong> boundTalkers_ = new pbc::RepeatedField<ulong>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<ulong> BoundTalkers {
      get { return boundTalkers_; }
    }

    public const int EntityModelIdFieldNumber = 9;
    private ulong entityModelId_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public ulong EntityModelId {
      get { return entityModelId_; }
      set {
        entityModelId_ = value;
      }
    }

    public const int AudioUnitSamplingRateFieldNumber = 10;
    private uint audioUnitSamplingRate_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public uint AudioUnitSamplingRate {
      get { return audioUnitSamplingRate_; }
      set {
        audioUnitSamplingRate_ = value;
      }
    }

    public const int ConfigurationIndexFieldNumber = 11;
    private uint configurationIndex_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public uint ConfigurationIndex {
      get { return configurationIndex_; }
      set {
        configurationIndex_ = value;
      }
    }

    public const int InputAudioClustersIndexesFieldNumber = 12;
    /// <summary>
    /// Tag 98 is field 12 packed; the output list below uses tag 106, which is field 13.
    /// </summary>
    private static readonly pb::FieldCodec<uint> _repeated_inputAudioClustersIndexes_codec
        = pb::FieldCodec.ForUInt32(98);
    private readonly pbc::RepeatedField<uint> inputAudioClustersIndexes_ = new pbc::RepeatedField<uint>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<uint> InputAudioClustersIndexes {
      get { return inputAudioClustersIndexes_; }
    }

    public const int OutputAudioClustersIndexesFieldNumber = 13;
    private static readonly pb::FieldCodec<uint> _repeated_outputAudioClustersIndexes_codec
        = pb::FieldCodec.ForUInt32(106);
    private readonly pbc::RepeatedField<uint> outputAudioClustersIndexes_ = new pbc::RepeatedField<uint>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::RepeatedField<uint> OutputAudioClustersIndexes {
      get { return outputAudioClustersIndexes_; }
    }

    public const int StreamInputInfosFieldNumber = 14;
    /// <summary>
    /// Each map entry is written as a nested message with the key under tag 8 and the value under
    /// tag 18, and the entry itself under tag 114 (field 14, length-delimited).
    /// </summary>
    private static readonly pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamInputInfo>.Codec _map_streamInputInfos_codec
        = new pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamInputInfo>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.DumpStreamInputInfo.Parser), 114);
    private readonly pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamInputInfo> streamInputInfos_ = new pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamInputInfo>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamInputInfo> StreamInputInfos {
      get { return streamInputInfos_; }
    }

    public const int BoundConnectionsFieldNumber = 15;
    /// <summary>
    /// Same entry layout as the other maps, with outer tag 122 for field 15.
    /// </summary>
    private static readonly pbc::MapField<uint, global::ElleLio.GRPC.DumpConnection>.Codec _map_boundConnections_codec
        = new pbc::MapField<uint, global::ElleLio.GRPC.DumpConnection>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.DumpConnection.Parser), 122);
    private readonly pbc::MapField<uint, global::ElleLio.GRPC.DumpConnection> boundConnections_ = new pbc::MapField<uint, global::ElleLio.GRPC.DumpConnection>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::MapField<uint, global::ElleLio.GRPC.DumpConnection> BoundConnections {
      get { return boundConnections_; }
    }

    public const int StreamOutputInfosFieldNumber = 16;
    /// <summary>
    /// Outer tag 130 is field 16; because 130 is at least 128 its varint form takes two bytes,
    /// unlike every other tag in this message.
    /// </summary>
    private static readonly pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamOutputInfo>.Codec _map_streamOutputInfos_codec
        = new pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamOutputInfo>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.DumpStreamOutputInfo.Parser), 130);
    private readonly pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamOutputInfo> streamOutputInfos_ = new pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamOutputInfo>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public pbc::MapField<uint, global::ElleLio.GRPC.DumpStreamOutputInfo> StreamOutputInfos {
      get { return streamOutputInfos_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public static pb::MessageParser<DumpNetworkEntity> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DumpNetworkEntity() {
    }

    /// <summary>
    /// Scalars and strings are assigned directly, and strings cannot be changed in place. Lists and
    /// maps are cloned, so adding to the copy's collections does not touch the source.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DumpNetworkEntity(DumpNetworkEntity other) : this() {
      entityId_ = other.entityId_;
      name_ = other.name_;
      vendor_ = other.vendor_;
      modelType_ = other.modelType_;
      macAddress_ = other.macAddress_;
      isMilanCompilant_ = other.isMilanCompilant_;
      isRedundant_ = other.isRedundant_;
      boundTalkers_ = other.boundTalkers_.Clone();
      entityModelId_ = other.entityModelId_;
      audioUnitSamplingRate_ = other.audioUnitSamplingRate_;
      configurationIndex_ = other.configurationIndex_;
      inputAudioClustersIndexes_ = other.inputAudioClustersIndexes_.Clone();
      outputAudioClustersIndexes_ = other.outputAudioClustersIndexes_.Clone();
      streamInputInfos_ = other.streamInputInfos_.Clone();
      boundConnections_ = other.boundConnections_.Clone();
      streamOutputInfos_ = other.streamOutputInfos_.Clone();
      // UnknownFieldSet.Clone is given the field even when it is null.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public DumpNetworkEntity Clone() {
      return new DumpNetworkEntity(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override bool Equals(object other) {
      // A null or any object that is not a DumpNetworkEntity becomes null through the as cast and
      // so compares unequal.
      return Equals(other as DumpNetworkEntity);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public bool Equals(DumpNetworkEntity other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      if (EntityId != other.EntityId) return false;
      if (Name != other.Name) return false;
      if (Vendor != other.Vendor) return false;
      if (ModelType != other.ModelType) return false;
      if (MacAddress != other.MacAddress) return false;
      if (IsMilanCompilant != other.IsMilanCompilant) return false;
      if (IsRedundant != other.IsRedundant) return false;
      // Lists are compared element by element in order, so [1,2] and [2,1] are not equal.
      if(!boundTalkers_.Equals(other.boundTalkers_)) return false;
      if (EntityModelId != other.EntityModelId) return false;
      if (AudioUnitSamplingRate != other.AudioUnitSamplingRate) return false;
      if (ConfigurationIndex != other.ConfigurationIndex) return false;
      if(!inputAudioClustersIndexes_.Equals(other.inputAudioClustersIndexes_)) return false;
      if(!outputAudioClustersIndexes_.Equals(other.outputAudioClustersIndexes_)) return false;
      if (!StreamInputInfos.Equals(other.StreamInputInfos)) return false;
      if (!BoundConnections.Equals(other.BoundConnections)) return false;
      if (!StreamOutputInfos.Equals(other.StreamOutputInfos)) return false;
      // Unknown fields count toward equality, so two messages with the same known fields but
      // different unrecognised data are unequal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override int GetHashCode() {
      // Fields at their default value are skipped, which matches InternalWriteTo omitting them.
      // Collections are always mixed in.
      int hash = 1;
      // XOR combining means two equal fields cancel only across different members; equal messages
      // still always produce equal hashes.
      if (EntityId != 0UL) hash ^= EntityId.GetHashCode();
      if (Name.Length != 0) hash ^= Name.GetHashCode();
      if (Vendor.Length != 0) hash ^= Vendor.GetHashCode();
      if (ModelType.Length != 0) hash ^= ModelType.GetHashCode();
      if (MacAddress != 0UL) hash ^= MacAddress.GetHashCode();
      if (IsMilanCompilant != false) hash ^= IsMilanCompilant.GetHashCode();
      if (IsRedundant != false) hash ^= IsRedundant.GetHashCode();
      hash ^= boundTalkers_.GetHashCode();
      if (EntityModelId != 0UL) hash ^= EntityModelId.GetHashCode();
      if (AudioUnitSamplingRate != 0) hash ^= AudioUnitSamplingRate.GetHashCode();
      if (ConfigurationIndex != 0) hash ^= ConfigurationIndex.GetHashCode();
      hash ^= inputAudioClustersIndexes_.GetHashCode();
      hash ^= outputAudioClustersIndexes_.GetHashCode();
      hash ^= StreamInputInfos.GetHashCode();
      hash ^= BoundConnections.GetHashCode();
      hash ^= StreamOutputInfos.GetHashCode();
      // Mixed in only once unknown data exists, mirroring the null check in Equals.
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public override string ToString() {
      // Gives the JSON diagnostic form, used by the DebuggerDisplay attribute on the class.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void WriteTo(pb::CodedOutputStream output) {
      // Goes through WriteRawMessage, which calls InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Scalars equal to their default (0, empty string, false) are not written at all, so a
      // reader cannot tell "set to zero" from "never set".
      if (EntityId != 0UL) {
        output.WriteRawTag(8);
        output.WriteUInt64(EntityId);
      }
      if (Name.Length != 0) {
        output.WriteRawTag(18);
        output.WriteString(Name);
      }
      if (Vendor.Length != 0) {
        output.WriteRawTag(26);
        output.WriteString(Vendor);
      }
      if (ModelType.Length != 0) {
        output.WriteRawTag(34);
        output.WriteString(ModelType);
      }
      if (MacAddress != 0UL) {
        output.WriteRawTag(40);
        output.WriteUInt64(MacAddress);
      }
      if (IsMilanCompilant != false) {
        output.WriteRawTag(48);
        output.WriteBool(IsMilanCompilant);
      }
      if (IsRedundant != false) {
        output.WriteRawTag(56);
        output.WriteBool(IsRedundant);
      }
      // Writes nothing for an empty list; otherwise one packed record.
      boundTalkers_.WriteTo(ref output, _repeated_boundTalkers_codec);
      if (EntityModelId != 0UL) {
        output.WriteRawTag(72);
        output.WriteUInt64(EntityModelId);
      }
      if (AudioUnitSamplingRate != 0) {
        output.WriteRawTag(80);
        output.WriteUInt32(AudioUnitSamplingRate);
      }
      if (ConfigurationIndex != 0) {
        output.WriteRawTag(88);
        output.WriteUInt32(ConfigurationIndex);
      }
      inputAudioClustersIndexes_.WriteTo(ref output, _repeated_inputAudioClustersIndexes_codec);
      outputAudioClustersIndexes_.WriteTo(ref output, _repeated_outputAudioClustersIndexes_codec);
      // Each map entry is written as its own length-delimited record, one per key.
      streamInputInfos_.WriteTo(ref output, _map_streamInputInfos_codec);
      boundConnections_.WriteTo(ref output, _map_boundConnections_codec);
      streamOutputInfos_.WriteTo(ref output, _map_streamOutputInfos_codec);
      // Unknown fields are written last, after every known field.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public int CalculateSize() {
      // Each term must match the bytes InternalWriteTo writes for the same field, or length
      // prefixes computed from this total would be wrong.
      int size = 0;
      if (EntityId != 0UL) {
        // The leading 1 is the tag byte, since tags 8 to 88 all fit in one varint byte. EntityId
        // 300, for example, needs two varint bytes, giving 3.
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EntityId);
      }
      if (Name.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
      }
      if (Vendor.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(Vendor);
      }
      if (ModelType.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelType);
      }
      if (MacAddress != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(MacAddress);
      }
      if (IsMilanCompilant != false) {
        // One byte for tag 48 or 56 plus one byte for the encoded true.
        size += 1 + 1;
      }
      if (IsRedundant != false) {
        size += 1 + 1;
      }
      // The codec adds the tag, the length prefix and the packed varints; for [1, 300] that is 1 +
      // 1 + 3 = 5.
      size += boundTalkers_.CalculateSize(_repeated_boundTalkers_codec);
      if (EntityModelId != 0UL) {
        size += 1 + pb::CodedOutputStream.ComputeUInt64Size(EntityModelId);
      }
      if (AudioUnitSamplingRate != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(AudioUnitSamplingRate);
      }
      if (ConfigurationIndex != 0) {
        size += 1 + pb::CodedOutputStream.ComputeUInt32Size(ConfigurationIndex);
      }
      size += inputAudioClustersIndexes_.CalculateSize(_repeated_inputAudioClustersIndexes_codec);
      size += outputAudioClustersIndexes_.CalculateSize(_repeated_outputAudioClustersIndexes_codec);
      // The map codecs include their own tag bytes, so the two-byte tag 130 is counted there.
      size += streamInputInfos_.CalculateSize(_map_streamInputInfos_codec);
      size += boundConnections_.CalculateSize(_map_boundConnections_codec);
      size += streamOutputInfos_.CalculateSize(_map_streamOutputInfos_codec);
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(DumpNetworkEntity other) {
      // Merging from null leaves this message unchanged.
      if (other == null) {
        return;
      }
      // A default value in other never overwrites a set value here, so merging cannot clear a
      // scalar back to zero or empty.
      if (other.EntityId != 0UL) {
        EntityId = other.EntityId;
      }
      if (other.Name.Length != 0) {
        Name = other.Name;
      }
      if (other.Vendor.Length != 0) {
        Vendor = other.Vendor;
      }
      if (other.ModelType.Length != 0) {
        ModelType = other.ModelType;
      }
      if (other.MacAddress != 0UL) {
        MacAddress = other.MacAddress;
      }
      if (other.IsMilanCompilant != false) {
        IsMilanCompilant = other.IsMilanCompilant;
      }
      if (other.IsRedundant != false) {
        IsRedundant = other.IsRedundant;
      }
      // Lists are appended, not replaced: merging [1] into [2] leaves [2,1].
      boundTalkers_.Add(other.boundTalkers_);
      if (other.EntityModelId != 0UL) {
        EntityModelId = other.EntityModelId;
      }
      if (other.AudioUnitSamplingRate != 0) {
        AudioUnitSamplingRate = other.AudioUnitSamplingRate;
      }
      if (other.ConfigurationIndex != 0) {
        ConfigurationIndex = other.ConfigurationIndex;
      }
      inputAudioClustersIndexes_.Add(other.inputAudioClustersIndexes_);
      outputAudioClustersIndexes_.Add(other.outputAudioClustersIndexes_);
      // Adds other's entries by key into this map.
      streamInputInfos_.MergeFrom(other.streamInputInfos_);
      boundConnections_.MergeFrom(other.boundConnections_);
      streamOutputInfos_.MergeFrom(other.streamOutputInfos_);
      // Combines both unknown sets, creating one if this side had none.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    public void MergeFrom(pb::CodedInputStream input) {
      // Goes through ReadRawMessage, which calls InternalMergeFrom below, so parsing adds to
      // existing content and does not reset it.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // A tag of 0 from ReadTag ends the loop at the end of input.
      while ((tag = input.ReadTag()) != 0) {
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
          default:
            // Tags with no case are stored rather than dropped, so data from other field numbers
            // survives and is written back by InternalWriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 8: {
            ulong value = input.ReadUInt64();
            EntityId = value;
            break;
          }
          // If a scalar tag appears more than once, each read overwrites the last, so the final
          // occurrence wins.
          case 18: {
            string value = input.ReadString();
            Name = value;
            break;
          }
          case 26: {
            string value = input.ReadString();
            Vendor = value;
            break;
          }
          case 34: {
            string value = input.ReadString();
            ModelType = value;
            break;
          }
          case 40: {
            ulong value = input.ReadUInt64();
            MacAddress = value;
            break;
          }
          case 48: {
            bool value = input.ReadBool();
            IsMilanCompilant = value;
            break;
          }
          case 56: {
            bool value = input.ReadBool();
            IsRedundant = value;
            break;
          }
          // Both the packed form (66) and the unpacked varint form (64) of field 8 are accepted,
          // and entries from either are appended to the list.
          case 66:
          case 64: {
            boundTalkers_.AddEntriesFrom(ref input, _repeated_boundTalkers_codec);
            break;
          }
          case 72: {
            ulong value = input.ReadUInt64();
            EntityModelId = value;
            break;
          }
          case 80: {
            uint value = input.ReadUInt32();
            AudioUnitSamplingRate = value;
            break;
          }
          case 88: {
            uint value = input.ReadUInt32();
            ConfigurationIndex = value;
            break;
          }
          // Same dual packed and unpacked handling for field 12 (tags 98 and 96) and, below, field
          // 13 (tags 106 and 104).
          case 98:
          case 96: {
            inputAudioClustersIndexes_.AddEntriesFrom(ref input, _repeated_inputAudioClustersIndexes_codec);
            break;
          }
          case 106:
          case 104: {
            outputAudioClustersIndexes_.AddEntriesFrom(ref input, _repeated_outputAudioClustersIndexes_codec);
            break;
          }
          // Each occurrence of tag 114 holds one map entry, and its key and value are decoded by
          // the map codec.
          case 114: {
            streamInputInfos_.AddEntriesFrom(ref input, _map_streamInputInfos_codec);
            break;
          }
          case 122: {
            boundConnections_.AddEntriesFrom(ref input, _map_boundConnections_codec);
            break;
          }
          // Tag 130 arrives as a two-byte varint, but ReadTag returns the decoded value, so it
          // matches here like any other case.
          case 130: {
            streamOutputInfos_.AddEntriesFrom(ref input, _map_streamOutputInfos_codec);
            break;
          }
        }
      }
    }
  }
  #endregion
}
#endregion Designer generated code
