/*
 * Holds one record describing an entity as a protocol buffers message: strings, counts and flags,
 * lists of streams, clock domains, audio clusters and incompatibility reasons, maps keyed by
 * unsigned integers, and optional nested messages. Each field sits in a private backing member
 * with a matching field-number constant. Scalars start at zero, false, the named enum default or
 * an empty string, while lists and maps are created once and never replaced. Serialising runs from
 * WriteTo into InternalWriteTo, and CalculateSize must predict exactly the bytes that method
 * emits, so the two test the same conditions in the same order. Parsing runs from
 * MergeFrom(CodedInputStream) into InternalMergeFrom, which dispatches on each wire tag and keeps
 * any tag it does not recognise in _unknownFields so it is written back out unchanged.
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
public sealed partial class EntityDetails : pb::IMessage<EntityDetails>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser for the Parser property; its factory builds a fresh empty instance for every
  /// message it reads.
  /// </summary>
  private static readonly pb::MessageParser<EntityDetails> _parser = new pb::MessageParser<EntityDetails>(() => new EntityDetails());
  /// <summary>
  /// Holds tags that InternalMergeFrom does not recognise. It stays null until one is read or
  /// merged, so each direct use checks for null, and the other uses go through UnknownFieldSet
  /// helpers that accept null.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<EntityDetails> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Picks this message's descriptor by its position in ControllerReflection's message list, so
    // this index has to stay in step with that list.
    get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[67]; }
  }

  /// <summary>
  /// Explicit interface member so code holding only an IMessage reaches the same static descriptor.
  /// </summary>
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public EntityDetails() {
  }

  /// <summary>
  /// Deep copy. Strings are immutable and numbers and enums are values, so both are assigned
  /// directly. Lists and maps are cloned so the copy can be changed without touching the source.
  /// Nested messages are cloned only when present, so a null in the source stays null in the copy.
  /// </summary>
  public EntityDetails(EntityDetails other) : this() {
    name_ = other.name_;
    vendor_ = other.vendor_;
    firmware_ = other.firmware_;
    modelType_ = other.modelType_;
    audioInputStreams_ = other.audioInputStreams_.Clone();
    audioOutputStreams_ = other.audioOutputStreams_.Clone();
    inputClusterCount_ = other.inputClusterCount_;
    outputClusterCount_ = other.outputClusterCount_;
    dynamicOutputMappingSupported_ = other.dynamicOutputMappingSupported_;
    dynamicInputMappingSupported_ = other.dynamicInputMappingSupported_;
    clockDomains_ = other.clockDomains_.Clone();
    clockInputStreams_ = other.clockInputStreams_.Clone();
    clockOutputStreams_ = other.clockOutputStreams_.Clone();
    avbInterfaces_ = other.avbInterfaces_.Clone();
    configurations_ = other.configurations_.Clone();
    audioUnits_ = other.audioUnits_.Clone();
    milanCompliance_ = other.milanCompliance_;
    lockingControllerEntityId_ = other.lockingControllerEntityId_;
    isIdentifying_ = other.isIdentifying_;
    isVirtual_ = other.isVirtual_;
    firmwareUpgradeMaxLength_ = other.firmwareUpgradeMaxLength_;
    entityModelId_ = other.entityModelId_;
    isSubscribedToUnsolicited_ = other.isSubscribedToUnsolicited_;
    inputAudioClusters_ = other.inputAudioClusters_.Clone();
    outputAudioClusters_ = other.outputAudioClusters_.Clone();
    systemId_ = other.systemId_ != null ? other.systemId_.Clone() : null;
    clockDomainState_ = other.clockDomainState_ != null ? other.clockDomainState_.Clone() : null;
    supportedMilanVersion_ = other.supportedMilanVersion_;
    incompatibilityReasons_ = other.incompatibilityReasons_.Clone();
    advertisedMilanVersion_ = other.advertisedMilanVersion_;
    unsolicitedRegisterState_ = other.unsolicitedRegisterState_;
    connectedInterfaces_ = other.connectedInterfaces_ != null ? other.connectedInterfaces_.Clone() : null;
    // UnknownFieldSet.Clone accepts a null set, so a source with no unknown fields yields a copy
    // with none.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  /// <summary>
  /// Goes through the copy constructor, so the result shares no mutable list, map or nested message
  /// with this instance.
  /// </summary>
  public EntityDetails Clone() {
    return new EntityDetails(this);
  }

  /// <summary>Field number for the "name" field.</summary>
  public const int NameFieldNumber = 1;
  /// <summary>
  /// Starts as an empty string rather than null so readers can test Length without a null check,
  /// and the setter below keeps that rule.
  /// </summary>
  private string name_ = "";
  public string Name {
    get { return name_; }
    set {
      // Null is rejected with an ArgumentNullException. To clear the field, assign an empty
      // string, which is also the value that keeps it off the wire.
      name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "vendor" field.</summary>
  public const int VendorFieldNumber = 2;
  private string vendor_ = "";
  public string Vendor {
    get { return vendor_; }
    set {
      vendor_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "firmware" field.</summary>
  public const int FirmwareFieldNumber = 4;
  private string firmware_ = "";
  public string Firmware {
    get { return firmware_; }
    set {
      firmware_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "model_type" field.</summary>
  public const int ModelTypeFieldNumber = 5;
  private string modelType_ = "";
  public string ModelType {
    get { return modelType_; }
    set {
      modelType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "audio_input_streams" field.</summary>
  public const int AudioInputStreamsFieldNumber = 6;
  /// <summary>
  /// Codec for this list: tag 50 is (6 &lt;&lt; 3) | 2, field 6 with wire type 2
  /// (length-delimited), and each element is parsed with Stream.Parser.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_audioInputStreams_codec
      = pb::FieldCodec.ForMessage(50, global::ElleLio.GRPC.Stream.Parser);
  /// <summary>
  /// Readonly and created once. Callers change the contents through the getter, and MergeFrom and
  /// parsing append to this same list rather than swapping it.
  /// </summary>
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> audioInputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> AudioInputStreams {
    get { return audioInputStreams_; }
  }

  /// <summary>Field number for the "audio_output_streams" field.</summary>
  public const int AudioOutputStreamsFieldNumber = 7;
  /// <summary>
  /// 58 = (7 &lt;&lt; 3) | 2, the length-delimited tag for field 7.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_audioOutputStreams_codec
      = pb::FieldCodec.ForMessage(58, global::ElleLio.GRPC.Stream.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> audioOutputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> AudioOutputStreams {
    get { return audioOutputStreams_; }
  }

  /// <summary>Field number for the "input_cluster_count" field.</summary>
  public const int InputClusterCountFieldNumber = 8;
  /// <summary>
  /// Zero counts as unset: it is neither written, hashed nor copied over a non-zero value by
  /// MergeFrom.
  /// </summary>
  private uint inputClusterCount_;
  public uint InputClusterCount {
    get { return inputClusterCount_; }
    set {
      inputClusterCount_ = value;
    }
  }

  /// <summary>Field number for the "output_cluster_count" field.</summary>
  public const int OutputClusterCountFieldNumber = 9;
  private uint outputClusterCount_;
  public uint OutputClusterCount {
    get { return outputClusterCount_; }
    set {
      outputClusterCount_ = value;
    }
  }

  /// <summary>Field number for the "dynamic_output_mapping_supported" field.</summary>
  public const int DynamicOutputMappingSupportedFieldNumber = 10;
  private bool dynamicOutputMappingSupported_;
  public bool DynamicOutputMappingSupported {
    get { return dynamicOutputMappingSupported_; }
    set {
      dynamicOutputMappingSupported_ = value;
    }
  }

  /// <summary>Field number for the "dynamic_input_mapping_supported" field.</summary>
  public const int DynamicInputMappingSupportedFieldNumber = 11;
  private bool dynamicInputMappingSupported_;
  public bool DynamicInputMappingSupported {
    get { return dynamicInputMappingSupported_; }
    set {
      dynamicInputMappingSupported_ = value;
    }
  }

  /// <summary>Field number for the "clock_domains" field.</summary>
  public const int ClockDomainsFieldNumber = 12;
  /// <summary>
  /// 98 = (12 &lt;&lt; 3) | 2, the length-delimited tag for field 12.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.ClockDomain> _repeated_clockDomains_codec
      = pb::FieldCodec.ForMessage(98, global::ElleLio.GRPC.ClockDomain.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.ClockDomain> clockDomains_ = new pbc::RepeatedField<global::ElleLio.GRPC.ClockDomain>();
  public pbc::RepeatedField<global::ElleLio.GRPC.ClockDomain> ClockDomains {
    get { return clockDomains_; }
  }

  /// <summary>Field number for the "clock_input_streams" field.</summary>
  public const int ClockInputStreamsFieldNumber = 13;
  /// <summary>
  /// 106 = (13 &lt;&lt; 3) | 2.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_clockInputStreams_codec
      = pb::FieldCodec.ForMessage(106, global::ElleLio.GRPC.Stream.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> clockInputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> ClockInputStreams {
    get { return clockInputStreams_; }
  }

  /// <summary>Field number for the "clock_output_streams" field.</summary>
  public const int ClockOutputStreamsFieldNumber = 14;
  /// <summary>
  /// 114 = (14 &lt;&lt; 3) | 2.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_clockOutputStreams_codec
      = pb::FieldCodec.ForMessage(114, global::ElleLio.GRPC.Stream.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> clockOutputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> ClockOutputStreams {
    get { return clockOutputStreams_; }
  }

  /// <summary>Field number for the "avb_interfaces" field.</summary>
  public const int AvbInterfacesFieldNumber = 15;
  /// <summary>
  /// Each map entry travels as its own small nested record: the key under tag 8 (field 1, varint,
  /// default 0), the value under tag 18 (field 2, length-delimited), and the whole entry under tag
  /// 122 = (15 &lt;&lt; 3) | 2.
  /// </summary>
  private static readonly pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface>.Codec _map_avbInterfaces_codec
      = new pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.AvbInterface.Parser), 122);
  private readonly pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface> avbInterfaces_ = new pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface>();
  public pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface> AvbInterfaces {
    get { return avbInterfaces_; }
  }

  /// <summary>Field number for the "configurations" field.</summary>
  public const int ConfigurationsFieldNumber = 16;
  /// <summary>
  /// 130 = (16 &lt;&lt; 3) | 2. From field 16 upward, tags exceed 127 and so take two varint bytes
  /// on the wire.
  /// </summary>
  private static readonly pbc::MapField<uint, global::ElleLio.GRPC.Configuration>.Codec _map_configurations_codec
      = new pbc::MapField<uint, global::ElleLio.GRPC.Configuration>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.Configuration.Parser), 130);
  private readonly pbc::MapField<uint, global::ElleLio.GRPC.Configuration> configurations_ = new pbc::MapField<uint, global::ElleLio.GRPC.Configuration>();
  public pbc::MapField<uint, global::ElleLio.GRPC.Configuration> Configurations {
    get { return configurations_; }
  }

  /// <summary>Field number for the "audio_units" field.</summary>
  public const int AudioUnitsFieldNumber = 18;
  /// <summary>
  /// 146 = (18 &lt;&lt; 3) | 2, using the same key and value layout as the other maps.
  /// </summary>
  private static readonly pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit>.Codec _map_audioUnits_codec
      = new pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.AudioUnit.Parser), 146);
  private readonly pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit> audioUnits_ = new pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit>();
  public pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit> AudioUnits {
    get { return audioUnits_; }
  }

  /// <summary>Field number for the "milan_compliance" field.</summary>
  public const int MilanComplianceFieldNumber = 19;
  /// <summary>
  /// Defaults to NotMilan, which is treated as unset: it is not written, hashed or merged over an
  /// existing value.
  /// </summary>
  private global::ElleLio.GRPC.MilanCompliance milanCompliance_ = global::ElleLio.GRPC.MilanCompliance.NotMilan;
  public global::ElleLio.GRPC.MilanCompliance MilanCompliance {
    get { return milanCompliance_; }
    set {
      milanCompliance_ = value;
    }
  }

  /// <summary>Field number for the "locking_controller_entity_id" field.</summary>
  public const int LockingControllerEntityIdFieldNumber = 21;
  /// <summary>
  /// A zero identifier counts as absent for writing, hashing and merging, like the other unsigned
  /// 64-bit fields here.
  /// </summary>
  private ulong lockingControllerEntityId_;
  public ulong LockingControllerEntityId {
    get { return lockingControllerEntityId_; }
    set {
      lockingControllerEntityId_ = value;
    }
  }

  /// <summary>Field number for the "is_identifying" field.</summary>
  public const int IsIdentifyingFieldNumber = 22;
  private bool isIdentifying_;
  public bool IsIdentifying {
    get { return isIdentifying_; }
    set {
      isIdentifying_ = value;
    }
  }

  /// <summary>Field number for the "is_virtual" field.</summary>
  public const int IsVirtualFieldNumber = 23;
  private bool isVirtual_;
  public bool IsVirtual {
    get { return isVirtual_; }
    set {
      isVirtual_ = value;
    }
  }

  /// <summary>Field number for the "firmware_upgrade_max_length" field.</summary>
  public const int FirmwareUpgradeMaxLengthFieldNumber = 24;
  private ulong firmwareUpgradeMaxLength_;
  public ulong FirmwareUpgradeMaxLength {
    get { return firmwareUpgradeMaxLength_; }
    set {
      firmwareUpgradeMaxLength_ = value;
    }
  }

  /// <summary>Field number for the "entity_model_id" field.</summary>
  public const int EntityModelIdFieldNumber = 25;
  private ulong entityModelId_;
  public ulong EntityModelId {
    get { return entityModelId_; }
    set {
      entityModelId_ = value;
    }
  }

  /// <summary>Field number for the "is_subscribed_to_unsolicited" field.</summary>
  public const int IsSubscribedToUnsolicitedFieldNumber = 26;
  private bool isSubscribedToUnsolicited_;
  public bool IsSubscribedToUnsolicited {
    get { return isSubscribedToUnsolicited_; }
    set {
      isSubscribedToUnsolicited_ = value;
    }
  }

  /// <summary>Field number for the "input_audio_clusters" field.</summary>
  public const int InputAudioClustersFieldNumber = 27;
  /// <summary>
  /// 218 = (27 &lt;&lt; 3) | 2.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.AudioCluster> _repeated_inputAudioClusters_codec
      = pb::FieldCodec.ForMessage(218, global::ElleLio.GRPC.AudioCluster.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> inputAudioClusters_ = new pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster>();
  public pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> InputAudioClusters {
    get { return inputAudioClusters_; }
  }

  /// <summary>Field number for the "output_audio_clusters" field.</summary>
  public const int OutputAudioClustersFieldNumber = 28;
  /// <summary>
  /// 226 = (28 &lt;&lt; 3) | 2.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.AudioCluster> _repeated_outputAudioClusters_codec
      = pb::FieldCodec.ForMessage(226, global::ElleLio.GRPC.AudioCluster.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> outputAudioClusters_ = new pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster>();
  public pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> OutputAudioClusters {
    get { return outputAudioClusters_; }
  }

  /// <summary>Field number for the "system_id" field.</summary>
  public const int SystemIdFieldNumber = 29;
  /// <summary>
  /// Nested message with no default instance, so null means absent. Unlike the string setters, this
  /// setter accepts null, and assigning null clears the field.
  /// </summary>
  private global::ElleLio.GRPC.DeviceSystemID systemId_;
  public global::ElleLio.GRPC.DeviceSystemID SystemId {
    get { return systemId_; }
    set {
      systemId_ = value;
    }
  }

  /// <summary>Field number for the "clock_domain_state" field.</summary>
  public const int ClockDomainStateFieldNumber = 30;
  private global::ElleLio.GRPC.ClockDomainState clockDomainState_;
  public global::ElleLio.GRPC.ClockDomainState ClockDomainState {
    get { return clockDomainState_; }
    set {
      clockDomainState_ = value;
    }
  }

  /// <summary>Field number for the "supported_milan_version" field.</summary>
  public const int SupportedMilanVersionFieldNumber = 31;
  private string supportedMilanVersion_ = "";
  public string SupportedMilanVersion {
    get { return supportedMilanVersion_; }
    set {
      supportedMilanVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "incompatibility_reasons" field.</summary>
  public const int IncompatibilityReasonsFieldNumber = 32;
  /// <summary>
  /// 258 = (32 &lt;&lt; 3) | 2.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.IncompatibilityReason> _repeated_incompatibilityReasons_codec
      = pb::FieldCodec.ForMessage(258, global::ElleLio.GRPC.IncompatibilityReason.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.IncompatibilityReason> incompatibilityReasons_ = new pbc::RepeatedField<global::ElleLio.GRPC.IncompatibilityReason>();
  public pbc::RepeatedField<global::ElleLio.GRPC.IncompatibilityReason> IncompatibilityReasons {
    get { return incompatibilityReasons_; }
  }

  /// <summary>Field number for the "advertised_milan_version" field.</summary>
  public const int AdvertisedMilanVersionFieldNumber = 33;
  private string advertisedMilanVersion_ = "";
  public string AdvertisedMilanVersion {
    get { return advertisedMilanVersion_; }
    set {
      advertisedMilanVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>Field number for the "unsolicited_register_state" field.</summary>
  public const int UnsolicitedRegisterStateFieldNumber = 34;
  /// <summary>
  /// NeverRegistered is the default and, like NotMilan, is treated as unset everywhere in this
  /// class.
  /// </summary>
  private global::ElleLio.GRPC.UnsolicitedRegisterState unsolicitedRegisterState_ = global::ElleLio.GRPC.UnsolicitedRegisterState.NeverRegistered;
  public global::ElleLio.GRPC.UnsolicitedRegisterState UnsolicitedRegisterState {
    get { return unsolicitedRegisterState_; }
    set {
      unsolicitedRegisterState_ = value;
    }
  }

  /// <summary>Field number for the "connected_interfaces" field.</summary>
  public const int ConnectedInterfacesFieldNumber = 35;
  /// <summary>
  /// Optional nested message; null means absent, as with SystemId and ClockDomainState.
  /// </summary>
  private global::ElleLio.GRPC.EntityConnectedInterfaces connectedInterfaces_;
  public global::ElleLio.GRPC.EntityConnectedInterfaces ConnectedInterfaces {
    get { return connectedInterfaces_; }
    set {
      connectedInterfaces_ = value;
    }
  }

  /// <summary>
  /// The as cast turns null or an object of another type into null, and the typed overload then
  /// returns false.
  /// </summary>
  public override bool Equals(object other) {
    return Equals(other as EntityDetails);
  }

  /// <summary>
  /// Compares field by field and stops at the first difference. Lists compare element by element in
  /// order, and maps compare by keys and values. Nested messages go through object.Equals, so two
  /// nulls are equal but a null and an empty message are not.
  /// </summary>
  public bool Equals(EntityDetails other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // The string != operator compares contents ordinally, not references.
    if (Name != other.Name) return false;
    if (Vendor != other.Vendor) return false;
    if (Firmware != other.Firmware) return false;
    if (ModelType != other.ModelType) return false;
    if(!audioInputStreams_.Equals(other.audioInputStreams_)) return false;
    if(!audioOutputStreams_.Equals(other.audioOutputStreams_)) return false;
    if (InputClusterCount != other.InputClusterCount) return false;
    if (OutputClusterCount != other.OutputClusterCount) return false;
    if (DynamicOutputMappingSupported != other.DynamicOutputMappingSupported) return false;
    if (DynamicInputMappingSupported != other.DynamicInputMappingSupported) return false;
    if(!clockDomains_.Equals(other.clockDomains_)) return false;
    if(!clockInputStreams_.Equals(other.clockInputStreams_)) return false;
    if(!clockOutputStreams_.Equals(other.clockOutputStreams_)) return false;
    if (!AvbInterfaces.Equals(other.AvbInterfaces)) return false;
    if (!Configurations.Equals(other.Configurations)) return false;
    if (!AudioUnits.Equals(other.AudioUnits)) return false;
    if (MilanCompliance != other.MilanCompliance) return false;
    if (LockingControllerEntityId != other.LockingControllerEntityId) return false;
    if (IsIdentifying != other.IsIdentifying) return false;
    if (IsVirtual != other.IsVirtual) return false;
    if (FirmwareUpgradeMaxLength != other.FirmwareUpgradeMaxLength) return false;
    if (EntityModelId != other.EntityModelId) return false;
    if (IsSubscribedToUnsolicited != other.IsSubscribedToUnsolicited) return false;
    if(!inputAudioClusters_.Equals(other.inputAudioClusters_)) return false;
    if(!outputAudioClusters_.Equals(other.outputAudioClusters_)) return false;
    if (!object.Equals(SystemId, other.SystemId)) return false;
    if (!object.Equals(ClockDomainState, other.ClockDomainState)) return false;
    if (SupportedMilanVersion != other.SupportedMilanVersion) return false;
    if(!incompatibilityReasons_.Equals(other.incompatibilityReasons_)) return false;
    if (AdvertisedMilanVersion != other.AdvertisedMilanVersion) return false;
    if (UnsolicitedRegisterState != other.UnsolicitedRegisterState) return false;
    if (!object.Equals(ConnectedInterfaces, other.ConnectedInterfaces)) return false;
    // Unknown fields count as well: two messages with identical known fields differ if only one
    // carried an unrecognised tag.
    return Equals(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Starts from 1 and XORs in each field that is not at its default, so a field left at zero,
  /// false, an empty string or null adds nothing. Collection hashes are always mixed in, whatever
  /// their contents. Equal messages therefore hash equally, which keeps this in line with Equals.
  /// </summary>
  public override int GetHashCode() {
    int hash = 1;
    if (Name.Length != 0) hash ^= Name.GetHashCode();
    if (Vendor.Length != 0) hash ^= Vendor.GetHashCode();
    if (Firmware.Length != 0) hash ^= Firmware.GetHashCode();
    if (ModelType.Length != 0) hash ^= ModelType.GetHashCode();
    hash ^= audioInputStreams_.GetHashCode();
    hash ^= audioOutputStreams_.GetHashCode();
    if (InputClusterCount != 0) hash ^= InputClusterCount.GetHashCode();
    if (OutputClusterCount != 0) hash ^= OutputClusterCount.GetHashCode();
    if (DynamicOutputMappingSupported != false) hash ^= DynamicOutputMappingSupported.GetHashCode();
    if (DynamicInputMappingSupported != false) hash ^= DynamicInputMappingSupported.GetHashCode();
    hash ^= clockDomains_.GetHashCode();
    hash ^= clockInputStreams_.GetHashCode();
    hash ^= clockOutputStreams_.GetHashCode();
    hash ^= AvbInterfaces.GetHashCode();
    hash ^= Configurations.GetHashCode();
    hash ^= AudioUnits.GetHashCode();
    if (MilanCompliance != global::ElleLio.GRPC.MilanCompliance.NotMilan) hash ^= MilanCompliance.GetHashCode();
    if (LockingControllerEntityId != 0UL) hash ^= LockingControllerEntityId.GetHashCode();
    if (IsIdentifying != false) hash ^= IsIdentifying.GetHashCode();
    if (IsVirtual != false) hash ^= IsVirtual.GetHashCode();
    if (FirmwareUpgradeMaxLength != 0UL) hash ^= FirmwareUpgradeMaxLength.GetHashCode();
    if (EntityModelId != 0UL) hash ^= EntityModelId.GetHashCode();
    if (IsSubscribedToUnsolicited != false) hash ^= IsSubscribedToUnsolicited.GetHashCode();
    hash ^= inputAudioClusters_.GetHashCode();
    hash ^= outputAudioClusters_.GetHashCode();
    if (systemId_ != null) hash ^= SystemId.GetHashCode();
    if (clockDomainState_ != null) hash ^= ClockDomainState.GetHashCode();
    if (SupportedMilanVersion.Length != 0) hash ^= SupportedMilanVersion.GetHashCode();
    hash ^= incompatibilityReasons_.GetHashCode();
    if (AdvertisedMilanVersion.Length != 0) hash ^= AdvertisedMilanVersion.GetHashCode();
    if (UnsolicitedRegisterState != global::ElleLio.GRPC.UnsolicitedRegisterState.NeverRegistered) hash ^= UnsolicitedRegisterState.GetHashCode();
    if (connectedInterfaces_ != null) hash ^= ConnectedInterfaces.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    // Produces JSON-style diagnostic text through the protobuf JsonFormatter. The DebuggerDisplay
    // attribute on the class shows this same text in the debugger.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  /// <summary>
  /// Public entry for serialising. WriteRawMessage hands control to InternalWriteTo below.
  /// </summary>
  public void WriteTo(pb::CodedOutputStream output) {
    output.WriteRawMessage(this);
  }

  /// <summary>
  /// Writes fields in ascending field-number order and skips each one at its default, so defaults
  /// cost no bytes. Each raw tag is the varint of (field number &lt;&lt; 3) | wire type. For
  /// example, Name is field 1 with wire type 2, so its tag is (1 &lt;&lt; 3) | 2 = 10. Unknown
  /// fields are written last.
  /// </summary>
  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    if (Name.Length != 0) {
      output.WriteRawTag(10);
      output.WriteString(Name);
    }
    if (Vendor.Length != 0) {
      output.WriteRawTag(18);
      output.WriteString(Vendor);
    }
    if (Firmware.Length != 0) {
      output.WriteRawTag(34);
      output.WriteString(Firmware);
    }
    if (ModelType.Length != 0) {
      output.WriteRawTag(42);
      output.WriteString(ModelType);
    }
    // Lists and maps write themselves through their codecs and emit nothing when empty, so they
    // need no guard.
    audioInputStreams_.WriteTo(ref output, _repeated_audioInputStreams_codec);
    audioOutputStreams_.WriteTo(ref output, _repeated_audioOutputStreams_codec);
    if (InputClusterCount != 0) {
      // 64 = (8 << 3) | 0, the varint wire type used for the unsigned 32-bit count.
      output.WriteRawTag(64);
      output.WriteUInt32(InputClusterCount);
    }
    if (OutputClusterCount != 0) {
      output.WriteRawTag(72);
      output.WriteUInt32(OutputClusterCount);
    }
    if (DynamicOutputMappingSupported != false) {
      // 80 = (10 << 3) | 0. A bool is a varint, so true goes out as a single byte.
      output.WriteRawTag(80);
      output.WriteBool(DynamicOutputMappingSupported);
    }
    if (DynamicInputMappingSupported != false) {
      output.WriteRawTag(88);
      output.WriteBool(DynamicInputMappingSupported);
    }
    clockDomains_.WriteTo(ref output, _repeated_clockDomains_codec);
    clockInputStreams_.WriteTo(ref output, _repeated_clockInputStreams_codec);
    clockOutputStreams_.WriteTo(ref output, _repeated_clockOutputStreams_codec);
    avbInterfaces_.WriteTo(ref output, _map_avbInterfaces_codec);
    configurations_.WriteTo(ref output, _map_configurations_codec);
    audioUnits_.WriteTo(ref output, _map_audioUnits_codec);
    if (MilanCompliance != global::ElleLio.GRPC.MilanCompliance.NotMilan) {
      // Field 19 as a varint has tag (19 << 3) | 0 = 152, which needs two bytes: the low seven
      // bits (24) with the continuation bit set give 152, then 152 >> 7 = 1.
      output.WriteRawTag(152, 1);
      output.WriteEnum((int) MilanCompliance);
    }
    if (LockingControllerEntityId != 0UL) {
      // 168 = (21 << 3) | 0, split the same way into 168 and 1.
      output.WriteRawTag(168, 1);
      output.WriteUInt64(LockingControllerEntityId);
    }
    if (IsIdentifying != false) {
      output.WriteRawTag(176, 1);
      output.WriteBool(IsIdentifying);
    }
    if (IsVirtual != false) {
      output.WriteRawTag(184, 1);
      output.WriteBool(IsVirtual);
    }
    if (FirmwareUpgradeMaxLength != 0UL) {
      output.WriteRawTag(192, 1);
      output.WriteUInt64(FirmwareUpgradeMaxLength);
    }
    if (EntityModelId != 0UL) {
      output.WriteRawTag(200, 1);
      output.WriteUInt64(EntityModelId);
    }
    if (IsSubscribedToUnsolicited != false) {
      output.WriteRawTag(208, 1);
      output.WriteBool(IsSubscribedToUnsolicited);
    }
    inputAudioClusters_.WriteTo(ref output, _repeated_inputAudioClusters_codec);
    outputAudioClusters_.WriteTo(ref output, _repeated_outputAudioClusters_codec);
    if (systemId_ != null) {
      // Field 29, length-delimited: (29 << 3) | 2 = 234, written as bytes 234 and 1. WriteMessage
      // then adds a length prefix before the nested bytes.
      output.WriteRawTag(234, 1);
      output.WriteMessage(SystemId);
    }
    if (clockDomainState_ != null) {
      output.WriteRawTag(242, 1);
      output.WriteMessage(ClockDomainState);
    }
    if (SupportedMilanVersion.Length != 0) {
      output.WriteRawTag(250, 1);
      output.WriteString(SupportedMilanVersion);
    }
    incompatibilityReasons_.WriteTo(ref output, _repeated_incompatibilityReasons_codec);
    if (AdvertisedMilanVersion.Length != 0) {
      // Field 33 with wire type 2 gives 266, split as (266 & 127) + 128 = 138, then 266 >> 7 = 2.
      output.WriteRawTag(138, 2);
      output.WriteString(AdvertisedMilanVersion);
    }
    if (UnsolicitedRegisterState != global::ElleLio.GRPC.UnsolicitedRegisterState.NeverRegistered) {
      // 272 = (34 << 3) | 0, giving bytes 144 and 2.
      output.WriteRawTag(144, 2);
      output.WriteEnum((int) UnsolicitedRegisterState);
    }
    if (connectedInterfaces_ != null) {
      // 282 = (35 << 3) | 2, giving bytes 154 and 2.
      output.WriteRawTag(154, 2);
      output.WriteMessage(ConnectedInterfaces);
    }
    if (_unknownFields != null) {
      // Writes back the raw unrecognised tags, so a parse-and-write round trip keeps data this
      // class has no field for.
      _unknownFields.WriteTo(ref output);
    }
  }

  /// <summary>
  /// Returns the exact byte count InternalWriteTo would emit, using the same default checks. A
  /// change to one method must be mirrored in the other, because callers size buffers from this
  /// result.
  /// </summary>
  public int CalculateSize() {
    int size = 0;
    if (Name.Length != 0) {
      // One tag byte for fields 1 to 15, plus the string's varint length prefix and its UTF-8
      // bytes.
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Name);
    }
    if (Vendor.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Vendor);
    }
    if (Firmware.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(Firmware);
    }
    if (ModelType.Length != 0) {
      size += 1 + pb::CodedOutputStream.ComputeStringSize(ModelType);
    }
    size += audioInputStreams_.CalculateSize(_repeated_audioInputStreams_codec);
    size += audioOutputStreams_.CalculateSize(_repeated_audioOutputStreams_codec);
    if (InputClusterCount != 0) {
      // One tag byte plus the varint length of the value; for example, 300 needs two bytes, giving
      // 3 in all.
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(InputClusterCount);
    }
    if (OutputClusterCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(OutputClusterCount);
    }
    if (DynamicOutputMappingSupported != false) {
      // One tag byte plus one byte for the encoded true value.
      size += 1 + 1;
    }
    if (DynamicInputMappingSupported != false) {
      size += 1 + 1;
    }
    size += clockDomains_.CalculateSize(_repeated_clockDomains_codec);
    size += clockInputStreams_.CalculateSize(_repeated_clockInputStreams_codec);
    size += clockOutputStreams_.CalculateSize(_repeated_clockOutputStreams_codec);
    size += avbInterfaces_.CalculateSize(_map_avbInterfaces_codec);
    size += configurations_.CalculateSize(_map_configurations_codec);
    size += audioUnits_.CalculateSize(_map_audioUnits_codec);
    if (MilanCompliance != global::ElleLio.GRPC.MilanCompliance.NotMilan) {
      // Two tag bytes from field 16 upward, matching the two-byte raw tags that InternalWriteTo
      // writes.
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) MilanCompliance);
    }
    if (LockingControllerEntityId != 0UL) {
      size += 2 + pb::CodedOutputStream.ComputeUInt64Size(LockingControllerEntityId);
    }
    if (IsIdentifying != false) {
      size += 2 + 1;
    }
    if (IsVirtual != false) {
      size += 2 + 1;
    }
    if (FirmwareUpgradeMaxLength != 0UL) {
      size += 2 + pb::CodedOutputStream.ComputeUInt64Size(FirmwareUpgradeMaxLength);
    }
    if (EntityModelId != 0UL) {
      size += 2 + pb::CodedOutputStream.ComputeUInt64Size(EntityModelId);
    }
    if (IsSubscribedToUnsolicited != false) {
      size += 2 + 1;
    }
    size += inputAudioClusters_.CalculateSize(_repeated_inputAudioClusters_codec);
    size += outputAudioClusters_.CalculateSize(_repeated_outputAudioClusters_codec);
    if (systemId_ != null) {
      // Two tag bytes plus the nested message's length prefix and body, which ComputeMessageSize
      // includes.
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(SystemId);
    }
    if (clockDomainState_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ClockDomainState);
    }
    if (SupportedMilanVersion.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(SupportedMilanVersion);
    }
    size += incompatibilityReasons_.CalculateSize(_repeated_incompatibilityReasons_codec);
    if (AdvertisedMilanVersion.Length != 0) {
      size += 2 + pb::CodedOutputStream.ComputeStringSize(AdvertisedMilanVersion);
    }
    if (UnsolicitedRegisterState != global::ElleLio.GRPC.UnsolicitedRegisterState.NeverRegistered) {
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) UnsolicitedRegisterState);
    }
    if (connectedInterfaces_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ConnectedInterfaces);
    }
    if (_unknownFields != null) {
      // Uses the unknown set's own size so the total covers the bytes replayed at the end of
      // InternalWriteTo.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Overlays other onto this message; a null other is ignored. Scalars, strings and enums are
  /// copied only when other holds a non-default value, so a merge can set a field but never reset
  /// it. For example, if this.IsVirtual is true and other.IsVirtual is false, the result stays
  /// true.
  /// </summary>
  public void MergeFrom(EntityDetails other) {
    if (other == null) {
      return;
    }
    if (other.Name.Length != 0) {
      Name = other.Name;
    }
    if (other.Vendor.Length != 0) {
      Vendor = other.Vendor;
    }
    if (other.Firmware.Length != 0) {
      Firmware = other.Firmware;
    }
    if (other.ModelType.Length != 0) {
      ModelType = other.ModelType;
    }
    // Lists are appended, not replaced: merging two streams into a message that already has three
    // leaves five.
    audioInputStreams_.Add(other.audioInputStreams_);
    audioOutputStreams_.Add(other.audioOutputStreams_);
    if (other.InputClusterCount != 0) {
      InputClusterCount = other.InputClusterCount;
    }
    if (other.OutputClusterCount != 0) {
      OutputClusterCount = other.OutputClusterCount;
    }
    if (other.DynamicOutputMappingSupported != false) {
      DynamicOutputMappingSupported = other.DynamicOutputMappingSupported;
    }
    if (other.DynamicInputMappingSupported != false) {
      DynamicInputMappingSupported = other.DynamicInputMappingSupported;
    }
    clockDomains_.Add(other.clockDomains_);
    clockInputStreams_.Add(other.clockInputStreams_);
    clockOutputStreams_.Add(other.clockOutputStreams_);
    // Copies each entry of other into this map, replacing the value for any key already present
    // and keeping keys that only this side has.
    avbInterfaces_.MergeFrom(other.avbInterfaces_);
    configurations_.MergeFrom(other.configurations_);
    audioUnits_.MergeFrom(other.audioUnits_);
    if (other.MilanCompliance != global::ElleLio.GRPC.MilanCompliance.NotMilan) {
      MilanCompliance = other.MilanCompliance;
    }
    if (other.LockingControllerEntityId != 0UL) {
      LockingControllerEntityId = other.LockingControllerEntityId;
    }
    if (other.IsIdentifying != false) {
      IsIdentifying = other.IsIdentifying;
    }
    if (other.IsVirtual != false) {
      IsVirtual = other.IsVirtual;
    }
    if (other.FirmwareUpgradeMaxLength != 0UL) {
      FirmwareUpgradeMaxLength = other.FirmwareUpgradeMaxLength;
    }
    if (other.EntityModelId != 0UL) {
      EntityModelId = other.EntityModelId;
    }
    if (other.IsSubscribedToUnsolicited != false) {
      IsSubscribedToUnsolicited = other.IsSubscribedToUnsolicited;
    }
    inputAudioClusters_.Add(other.inputAudioClusters_);
    outputAudioClusters_.Add(other.outputAudioClusters_);
    // Nested messages merge field by field instead of being replaced. An empty instance is created
    // first when this side has none, so the result never shares other's object.
    if (other.systemId_ != null) {
      if (systemId_ == null) {
        SystemId = new global::ElleLio.GRPC.DeviceSystemID();
      }
      SystemId.MergeFrom(other.SystemId);
    }
    if (other.clockDomainState_ != null) {
      if (clockDomainState_ == null) {
        ClockDomainState = new global::ElleLio.GRPC.ClockDomainState();
      }
      ClockDomainState.MergeFrom(other.ClockDomainState);
    }
    if (other.SupportedMilanVersion.Length != 0) {
      SupportedMilanVersion = other.SupportedMilanVersion;
    }
    incompatibilityReasons_.Add(other.incompatibilityReasons_);
    if (other.AdvertisedMilanVersion.Length != 0) {
      AdvertisedMilanVersion = other.AdvertisedMilanVersion;
    }
    if (other.UnsolicitedRegisterState != global::ElleLio.GRPC.UnsolicitedRegisterState.NeverRegistered) {
      UnsolicitedRegisterState = other.UnsolicitedRegisterState;
    }
    if (other.connectedInterfaces_ != null) {
      if (connectedInterfaces_ == null) {
        ConnectedInterfaces = new global::ElleLio.GRPC.EntityConnectedInterfaces();
      }
      ConnectedInterfaces.MergeFrom(other.ConnectedInterfaces);
    }
    // The helper accepts null on either side and returns the combined set, or null when neither
    // side has any.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  /// <summary>
  /// Public entry for parsing. It merges into this instance rather than clearing it first, so
  /// reading into a non-empty message combines the two, as MergeFrom(EntityDetails) does.
  /// </summary>
  public void MergeFrom(pb::CodedInputStream input) {
    input.ReadRawMessage(this);
  }

  /// <summary>
  /// Reads tags until ReadTag returns 0 at the end of input, then routes each by its full tag
  /// value. A known field number arriving with a different wire type does not match any case and is
  /// kept as unknown.
  /// </summary>
  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    while ((tag = input.ReadTag()) != 0) {
      // The low three bits of a tag hold its wire type, and 4 marks the end of a group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
        default:
          // Every tag without a case below, including unused field numbers, is preserved here
          // rather than dropped.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // A singular field seen twice is overwritten, so the last value read wins; the setter
          // also rejects null, which ReadString does not produce.
          Name = input.ReadString();
          break;
        }
        case 18: {
          Vendor = input.ReadString();
          break;
        }
        case 34: {
          Firmware = input.ReadString();
          break;
        }
        case 42: {
          ModelType = input.ReadString();
          break;
        }
        case 50: {
          // Appends one element per occurrence of this tag, so list elements may be interleaved
          // with other fields on the wire and still arrive in order.
          audioInputStreams_.AddEntriesFrom(ref input, _repeated_audioInputStreams_codec);
          break;
        }
        case 58: {
          audioOutputStreams_.AddEntriesFrom(ref input, _repeated_audioOutputStreams_codec);
          break;
        }
        case 64: {
          InputClusterCount = input.ReadUInt32();
          break;
        }
        case 72: {
          OutputClusterCount = input.ReadUInt32();
          break;
        }
        case 80: {
          DynamicOutputMappingSupported = input.ReadBool();
          break;
        }
        case 88: {
          DynamicInputMappingSupported = input.ReadBool();
          break;
        }
        case 98: {
          clockDomains_.AddEntriesFrom(ref input, _repeated_clockDomains_codec);
          break;
        }
        case 106: {
          clockInputStreams_.AddEntriesFrom(ref input, _repeated_clockInputStreams_codec);
          break;
        }
        case 114: {
          clockOutputStreams_.AddEntriesFrom(ref input, _repeated_clockOutputStreams_codec);
          break;
        }
        case 122: {
          // Each occurrence carries one key and value entry, and a repeated key overwrites the
          // earlier value.
          avbInterfaces_.AddEntriesFrom(ref input, _map_avbInterfaces_codec);
          break;
        }
        case 130: {
          configurations_.AddEntriesFrom(ref input, _map_configurations_codec);
          break;
        }
        case 146: {
          audioUnits_.AddEntriesFrom(ref input, _map_audioUnits_codec);
          break;
        }
        case 152: {
          // The number read is cast to the enum without a range check, so a value with no named
          // member is kept as that raw number.
          MilanCompliance = (global::ElleLio.GRPC.MilanCompliance) input.ReadEnum();
          break;
        }
        case 168: {
          LockingControllerEntityId = input.ReadUInt64();
          break;
        }
        case 176: {
          IsIdentifying = input.ReadBool();
          break;
        }
        case 184: {
          IsVirtual = input.ReadBool();
          break;
        }
        case 192: {
          FirmwareUpgradeMaxLength = input.ReadUInt64();
          break;
        }
        case 200: {
          EntityModelId = input.ReadUInt64();
          break;
        }
        case 208: {
          IsSubscribedToUnsolicited = input.ReadBool();
          break;
        }
        case 218: {
          inputAudioClusters_.AddEntriesFrom(ref input, _repeated_inputAudioClusters_codec);
          break;
        }
        case 226: {
          outputAudioClusters_.AddEntriesFrom(ref input, _repeated_outputAudioClusters_codec);
          break;
        }
        case 234: {
          // If this field occurs more than once, later occurrences merge into the same instance
          // instead of replacing it.
          if (systemId_ == null) {
            SystemId = new global::ElleLio.GRPC.DeviceSystemID();
          }
          input.ReadMessage(SystemId);
          break;
        }
        case 242: {
          if (clockDomainState_ == null) {
            ClockDomainState = new global::ElleLio.GRPC.ClockDomainState();
          }
          input.ReadMessage(ClockDomainState);
          break;
        }
        case 250: {
          SupportedMilanVersion = input.ReadString();
          break;
        }
        case 258: {
          // Each occurrence of tag 258 adds one more reason to the end of the list.
          incompatibilityReasons_.AddEntriesFrom(ref input, _repeated_incompatibilityReasons_codec);
          break;
        }
        case 266: {
          AdvertisedMilanVersion = input.ReadString();
          break;
        }
        case 272: {
          // Cast without a range check, the same as MilanCompliance.
          UnsolicitedRegisterState = (global::ElleLio.GRPC.UnsolicitedRegisterState) input.ReadEnum();
          break;
        }
        case 282: {
          // Created on first sight so that ReadMessage has a target to fill, and it merges into
          // that target on later occurrences.
          if (connectedInterfaces_ == null) {
            ConnectedInterfaces = new global::ElleLio.GRPC.EntityConnectedInterfaces();
          }
          input.ReadMessage(ConnectedInterfaces);
          break;
        }
      }
    }
  }
}

#endregion

}

#endregion Designer generated code
