/*
 * Defines a protobuf message class that describes one entity: strings, counts, flags, 64-bit ids,
 * two enums, repeated lists of streams, clock domains, clusters and reasons, three uint-keyed maps
 * and three optional sub-messages. It implements the Google.Protobuf binary contract for all of
 * these. Parsing enters through Parser or MergeFrom(CodedInputStream) and lands in
 * InternalMergeFrom. Writing goes from WriteTo to InternalWriteTo, and CalculateSize must count
 * exactly the bytes InternalWriteTo emits. These methods, Equals, GetHashCode and
 * MergeFrom(EntityDetails) all treat an empty string, zero, false, the default enum or a null
 * sub-message as an absent field. Unrecognised tags are kept in _unknownFields and written back
 * out.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {

#region Messages
/// <summary>
/// The debugger shows an instance through ToString, so it displays the JSON diagnostic form instead
/// of the type name.
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed class EntityDetails : pb::IMessage<EntityDetails>
    , pb::IBufferMessage
{
  /// <summary>
  /// Shared parser whose factory makes an empty EntityDetails; parsing then merges the input bytes
  /// into that fresh instance through InternalMergeFrom.
  /// </summary>
  private static readonly pb::MessageParser<EntityDetails> _parser = new pb::MessageParser<EntityDetails>(() => new EntityDetails());
  /// <summary>
  /// Stays null until a tag this class does not recognise is read or merged in, which is why
  /// writing, sizing and hashing all check it for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  public static pb::MessageParser<EntityDetails> Parser { get { return _parser; } }

  public static pbr::MessageDescriptor Descriptor {
    // Looks up the descriptor by position 67 in the message list held by ControllerReflection, so
    // this index and that list's order must agree.
    get { return global::ElleLio.GRPC.ControllerReflection.Descriptor.MessageTypes[67]; }
  }

  /// <summary>
  /// Explicit interface implementation so code that only holds an IMessage reaches the same static
  /// descriptor.
  /// </summary>
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  public EntityDetails() {
  }

  /// <summary>
  /// Copy constructor: scalars, strings and enums are assigned directly, while lists, maps and
  /// sub-messages are cloned so later edits to the copy do not show up in the source.
  /// </summary>
  public EntityDetails(EntityDetails other) : this() {
    name_ = other.name_;
    vendor_ = other.vendor_;
    firmware_ = other.firmware_;
    modelType_ = other.modelType_;
    // Cloning a repeated field of messages yields a new list with cloned elements, not a list
    // sharing the source's element objects.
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
    // Sub-messages may be null, meaning absent, so they are cloned only when present and otherwise
    // stay null in the copy.
    systemId_ = other.systemId_ != null ? other.systemId_.Clone() : null;
    clockDomainState_ = other.clockDomainState_ != null ? other.clockDomainState_.Clone() : null;
    supportedMilanVersion_ = other.supportedMilanVersion_;
    incompatibilityReasons_ = other.incompatibilityReasons_.Clone();
    advertisedMilanVersion_ = other.advertisedMilanVersion_;
    unsolicitedRegisterState_ = other.unsolicitedRegisterState_;
    connectedInterfaces_ = other.connectedInterfaces_ != null ? other.connectedInterfaces_.Clone() : null;
    // Unknown fields are copied as well, so a clone re-serialises to the same bytes as the source,
    // including tags this class does not model.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  /// <summary>
  /// Returns an independent copy built by the copy constructor above.
  /// </summary>
  public EntityDetails Clone() {
    return new EntityDetails(this);
  }

  /// <summary>
  /// Field 1 is length-delimited (wire type 2), so its tag on the wire is 1 &lt;&lt; 3 | 2 = 10,
  /// the value used in InternalWriteTo and InternalMergeFrom.
  /// </summary>
  public const int NameFieldNumber = 1;
  private string name_ = "";
  public string Name {
    get { return name_; }
    set {
      // A null value throws ArgumentNullException. To clear the field, assign "", which is also
      // the value that keeps the field off the wire.
      name_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public const int VendorFieldNumber = 2;
  private string vendor_ = "";
  public string Vendor {
    get { return vendor_; }
    set {
      vendor_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  /// <summary>
  /// No field 3 is declared, so an incoming tag 26 (field 3, wire type 2) is not matched and ends
  /// up in _unknownFields.
  /// </summary>
  public const int FirmwareFieldNumber = 4;
  private string firmware_ = "";
  public string Firmware {
    get { return firmware_; }
    set {
      firmware_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public const int ModelTypeFieldNumber = 5;
  private string modelType_ = "";
  public string ModelType {
    get { return modelType_; }
    set {
      modelType_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public const int AudioInputStreamsFieldNumber = 6;
  /// <summary>
  /// The codec's tag 50 is field 6 with wire type 2 (6 &lt;&lt; 3 | 2); each list element is
  /// written as its own tag plus a length-prefixed Stream.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_audioInputStreams_codec
      = pb::FieldCodec.ForMessage(50, global::ElleLio.GRPC.Stream.Parser);
  /// <summary>
  /// Readonly and without a setter: callers change the list in place (Add, Clear) and can never
  /// replace it with null.
  /// </summary>
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> audioInputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> AudioInputStreams {
    get { return audioInputStreams_; }
  }

  public const int AudioOutputStreamsFieldNumber = 7;
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_audioOutputStreams_codec
      = pb::FieldCodec.ForMessage(58, global::ElleLio.GRPC.Stream.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> audioOutputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> AudioOutputStreams {
    get { return audioOutputStreams_; }
  }

  /// <summary>
  /// A uint where 0 is the unset value; a count of 0 is not written and cannot be told apart from a
  /// missing field.
  /// </summary>
  public const int InputClusterCountFieldNumber = 8;
  private uint inputClusterCount_;
  public uint InputClusterCount {
    get { return inputClusterCount_; }
    set {
      inputClusterCount_ = value;
    }
  }

  public const int OutputClusterCountFieldNumber = 9;
  private uint outputClusterCount_;
  public uint OutputClusterCount {
    get { return outputClusterCount_; }
    set {
      outputClusterCount_ = value;
    }
  }

  /// <summary>
  /// Boolean where false is the default, so only true is ever serialised, as tag 80 (10 &lt;&lt; 3
  /// | 0) followed by one byte.
  /// </summary>
  public const int DynamicOutputMappingSupportedFieldNumber = 10;
  private bool dynamicOutputMappingSupported_;
  public bool DynamicOutputMappingSupported {
    get { return dynamicOutputMappingSupported_; }
    set {
      dynamicOutputMappingSupported_ = value;
    }
  }

  public const int DynamicInputMappingSupportedFieldNumber = 11;
  private bool dynamicInputMappingSupported_;
  public bool DynamicInputMappingSupported {
    get { return dynamicInputMappingSupported_; }
    set {
      dynamicInputMappingSupported_ = value;
    }
  }

  /// <summary>
  /// Tag 98 is 12 &lt;&lt; 3 | 2; ClockDomain elements are length-delimited messages like the
  /// stream lists.
  /// </summary>
  public const int ClockDomainsFieldNumber = 12;
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.ClockDomain> _repeated_clockDomains_codec
      = pb::FieldCodec.ForMessage(98, global::ElleLio.GRPC.ClockDomain.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.ClockDomain> clockDomains_ = new pbc::RepeatedField<global::ElleLio.GRPC.ClockDomain>();
  public pbc::RepeatedField<global::ElleLio.GRPC.ClockDomain> ClockDomains {
    get { return clockDomains_; }
  }

  public const int ClockInputStreamsFieldNumber = 13;
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_clockInputStreams_codec
      = pb::FieldCodec.ForMessage(106, global::ElleLio.GRPC.Stream.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> clockInputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> ClockInputStreams {
    get { return clockInputStreams_; }
  }

  public const int ClockOutputStreamsFieldNumber = 14;
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.Stream> _repeated_clockOutputStreams_codec
      = pb::FieldCodec.ForMessage(114, global::ElleLio.GRPC.Stream.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.Stream> clockOutputStreams_ = new pbc::RepeatedField<global::ElleLio.GRPC.Stream>();
  public pbc::RepeatedField<global::ElleLio.GRPC.Stream> ClockOutputStreams {
    get { return clockOutputStreams_; }
  }

  public const int AvbInterfacesFieldNumber = 15;
  /// <summary>
  /// Each map entry goes on the wire as a nested message on tag 122 (15 &lt;&lt; 3 | 2). Inside it,
  /// the uint key uses tag 8 (field 1, varint) and the AvbInterface value uses tag 18 (field 2,
  /// length-delimited).
  /// </summary>
  private static readonly pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface>.Codec _map_avbInterfaces_codec
      = new pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.AvbInterface.Parser), 122);
  private readonly pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface> avbInterfaces_ = new pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface>();
  public pbc::MapField<uint, global::ElleLio.GRPC.AvbInterface> AvbInterfaces {
    get { return avbInterfaces_; }
  }

  public const int ConfigurationsFieldNumber = 16;
  /// <summary>
  /// Entry tag 130 is 16 &lt;&lt; 3 | 2; because it is 128 or more, the tag takes two varint bytes
  /// on the wire.
  /// </summary>
  private static readonly pbc::MapField<uint, global::ElleLio.GRPC.Configuration>.Codec _map_configurations_codec
      = new pbc::MapField<uint, global::ElleLio.GRPC.Configuration>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.Configuration.Parser), 130);
  private readonly pbc::MapField<uint, global::ElleLio.GRPC.Configuration> configurations_ = new pbc::MapField<uint, global::ElleLio.GRPC.Configuration>();
  public pbc::MapField<uint, global::ElleLio.GRPC.Configuration> Configurations {
    get { return configurations_; }
  }

  /// <summary>
  /// Field 17 is not declared, so the map's field number jumps from 16 to 18 (entry tag 146 = 18
  /// &lt;&lt; 3 | 2).
  /// </summary>
  public const int AudioUnitsFieldNumber = 18;
  private static readonly pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit>.Codec _map_audioUnits_codec
      = new pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit>.Codec(pb::FieldCodec.ForUInt32(8, 0), pb::FieldCodec.ForMessage(18, global::ElleLio.GRPC.AudioUnit.Parser), 146);
  private readonly pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit> audioUnits_ = new pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit>();
  public pbc::MapField<uint, global::ElleLio.GRPC.AudioUnit> AudioUnits {
    get { return audioUnits_; }
  }

  public const int MilanComplianceFieldNumber = 19;
  /// <summary>
  /// default(MilanCompliance) is the zero enum value; it counts as unset and is skipped by writing,
  /// sizing, hashing and merging.
  /// </summary>
  private global::ElleLio.GRPC.MilanCompliance milanCompliance_ = default(global::ElleLio.GRPC.MilanCompliance);
  public global::ElleLio.GRPC.MilanCompliance MilanCompliance {
    get { return milanCompliance_; }
    set {
      milanCompliance_ = value;
    }
  }

  /// <summary>
  /// Field 20 is not declared; this 64-bit id uses field 21, so 0 is the only value that is not
  /// written.
  /// </summary>
  public const int LockingControllerEntityIdFieldNumber = 21;
  private ulong lockingControllerEntityId_;
  public ulong LockingControllerEntityId {
    get { return lockingControllerEntityId_; }
    set {
      lockingControllerEntityId_ = value;
    }
  }

  public const int IsIdentifyingFieldNumber = 22;
  private bool isIdentifying_;
  public bool IsIdentifying {
    get { return isIdentifying_; }
    set {
      isIdentifying_ = value;
    }
  }

  public const int IsVirtualFieldNumber = 23;
  private bool isVirtual_;
  public bool IsVirtual {
    get { return isVirtual_; }
    set {
      isVirtual_ = value;
    }
  }

  /// <summary>
  /// 64-bit limit where 0 means unset. It is read and written as a varint, so large values take up
  /// to ten bytes.
  /// </summary>
  public const int FirmwareUpgradeMaxLengthFieldNumber = 24;
  private ulong firmwareUpgradeMaxLength_;
  public ulong FirmwareUpgradeMaxLength {
    get { return firmwareUpgradeMaxLength_; }
    set {
      firmwareUpgradeMaxLength_ = value;
    }
  }

  public const int EntityModelIdFieldNumber = 25;
  private ulong entityModelId_;
  public ulong EntityModelId {
    get { return entityModelId_; }
    set {
      entityModelId_ = value;
    }
  }

  /// <summary>
  /// Flag on field 26; as with the other bools, only true reaches the wire, costing two tag bytes
  /// plus one value byte.
  /// </summary>
  public const int IsSubscribedToUnsolicitedFieldNumber = 26;
  private bool isSubscribedToUnsolicited_;
  public bool IsSubscribedToUnsolicited {
    get { return isSubscribedToUnsolicited_; }
    set {
      isSubscribedToUnsolicited_ = value;
    }
  }

  public const int InputAudioClustersFieldNumber = 27;
  /// <summary>
  /// Tag 218 is 27 &lt;&lt; 3 | 2, already above 127, so each AudioCluster element costs two tag
  /// bytes plus its length prefix.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.AudioCluster> _repeated_inputAudioClusters_codec
      = pb::FieldCodec.ForMessage(218, global::ElleLio.GRPC.AudioCluster.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> inputAudioClusters_ = new pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster>();
  public pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> InputAudioClusters {
    get { return inputAudioClusters_; }
  }

  public const int OutputAudioClustersFieldNumber = 28;
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.AudioCluster> _repeated_outputAudioClusters_codec
      = pb::FieldCodec.ForMessage(226, global::ElleLio.GRPC.AudioCluster.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> outputAudioClusters_ = new pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster>();
  public pbc::RepeatedField<global::ElleLio.GRPC.AudioCluster> OutputAudioClusters {
    get { return outputAudioClusters_; }
  }

  public const int SystemIdFieldNumber = 29;
  /// <summary>
  /// Optional sub-message: null means absent. The getter returns null rather than an empty
  /// instance, so callers must check before reading its fields.
  /// </summary>
  private global::ElleLio.GRPC.DeviceSystemID systemId_;
  public global::ElleLio.GRPC.DeviceSystemID SystemId {
    get { return systemId_; }
    set {
      systemId_ = value;
    }
  }

  public const int ClockDomainStateFieldNumber = 30;
  /// <summary>
  /// Optional like SystemId; setting it to null removes it from the output, equality and hash.
  /// </summary>
  private global::ElleLio.GRPC.ClockDomainState clockDomainState_;
  public global::ElleLio.GRPC.ClockDomainState ClockDomainState {
    get { return clockDomainState_; }
    set {
      clockDomainState_ = value;
    }
  }

  public const int SupportedMilanVersionFieldNumber = 31;
  /// <summary>
  /// Same string rule as Name: never null, and "" means absent; it sits on field 31, so its tag
  /// needs two bytes.
  /// </summary>
  private string supportedMilanVersion_ = "";
  public string SupportedMilanVersion {
    get { return supportedMilanVersion_; }
    set {
      supportedMilanVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public const int IncompatibilityReasonsFieldNumber = 32;
  /// <summary>
  /// Tag 258 is 32 &lt;&lt; 3 | 2; its varint is the two bytes 130, 2.
  /// </summary>
  private static readonly pb::FieldCodec<global::ElleLio.GRPC.IncompatibilityReason> _repeated_incompatibilityReasons_codec
      = pb::FieldCodec.ForMessage(258, global::ElleLio.GRPC.IncompatibilityReason.Parser);
  private readonly pbc::RepeatedField<global::ElleLio.GRPC.IncompatibilityReason> incompatibilityReasons_ = new pbc::RepeatedField<global::ElleLio.GRPC.IncompatibilityReason>();
  public pbc::RepeatedField<global::ElleLio.GRPC.IncompatibilityReason> IncompatibilityReasons {
    get { return incompatibilityReasons_; }
  }

  public const int AdvertisedMilanVersionFieldNumber = 33;
  private string advertisedMilanVersion_ = "";
  public string AdvertisedMilanVersion {
    get { return advertisedMilanVersion_; }
    set {
      advertisedMilanVersion_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
    }
  }

  public const int UnsolicitedRegisterStateFieldNumber = 34;
  /// <summary>
  /// Enum on field 34 whose zero value counts as unset, like MilanCompliance.
  /// </summary>
  private global::ElleLio.GRPC.UnsolicitedRegisterState unsolicitedRegisterState_ = default(global::ElleLio.GRPC.UnsolicitedRegisterState);
  public global::ElleLio.GRPC.UnsolicitedRegisterState UnsolicitedRegisterState {
    get { return unsolicitedRegisterState_; }
    set {
      unsolicitedRegisterState_ = value;
    }
  }

  public const int ConnectedInterfacesFieldNumber = 35;
  /// <summary>
  /// Optional sub-message on field 35; null means absent, and merges create it on demand.
  /// </summary>
  private global::ElleLio.GRPC.EntityConnectedInterfaces connectedInterfaces_;
  public global::ElleLio.GRPC.EntityConnectedInterfaces ConnectedInterfaces {
    get { return connectedInterfaces_; }
    set {
      connectedInterfaces_ = value;
    }
  }

  /// <summary>
  /// Any object that is not an EntityDetails, including null, becomes null through the as-cast and
  /// so compares unequal.
  /// </summary>
  public override bool Equals(object other) {
    return Equals(other as EntityDetails);
  }

  /// <summary>
  /// Compares every declared field, in field-number order, and returns false at the first
  /// difference. Lists and maps compare element by element, and unknown fields are compared last.
  /// </summary>
  public bool Equals(EntityDetails other) {
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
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
    // object.Equals treats two nulls as equal and null against an instance as unequal, so an
    // absent sub-message differs from a present but empty one.
    if (!object.Equals(SystemId, other.SystemId)) return false;
    if (!object.Equals(ClockDomainState, other.ClockDomainState)) return false;
    if (SupportedMilanVersion != other.SupportedMilanVersion) return false;
    if(!incompatibilityReasons_.Equals(other.incompatibilityReasons_)) return false;
    if (AdvertisedMilanVersion != other.AdvertisedMilanVersion) return false;
    if (UnsolicitedRegisterState != other.UnsolicitedRegisterState) return false;
    if (!object.Equals(ConnectedInterfaces, other.ConnectedInterfaces)) return false;
    // Unknown fields count toward equality, so two messages that differ only in unrecognised tags
    // are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  public override int GetHashCode() {
    // Starts at 1 and XORs in each field's hash. Fields at their default are skipped, so an unset
    // field and a field set to its default both leave the hash unchanged, matching Equals.
    int hash = 1;
    if (Name.Length != 0) hash ^= Name.GetHashCode();
    if (Vendor.Length != 0) hash ^= Vendor.GetHashCode();
    if (Firmware.Length != 0) hash ^= Firmware.GetHashCode();
    if (ModelType.Length != 0) hash ^= ModelType.GetHashCode();
    // Lists and maps are always mixed in, whether or not they are empty.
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
    if (MilanCompliance != default(global::ElleLio.GRPC.MilanCompliance)) hash ^= MilanCompliance.GetHashCode();
    if (LockingControllerEntityId != 0UL) hash ^= LockingControllerEntityId.GetHashCode();
    if (IsIdentifying != false) hash ^= IsIdentifying.GetHashCode();
    if (IsVirtual != false) hash ^= IsVirtual.GetHashCode();
    if (FirmwareUpgradeMaxLength != 0UL) hash ^= FirmwareUpgradeMaxLength.GetHashCode();
    if (EntityModelId != 0UL) hash ^= EntityModelId.GetHashCode();
    if (IsSubscribedToUnsolicited != false) hash ^= IsSubscribedToUnsolicited.GetHashCode();
    hash ^= inputAudioClusters_.GetHashCode();
    hash ^= outputAudioClusters_.GetHashCode();
    // Guarded on the backing field so an absent sub-message contributes nothing instead of
    // throwing on a null call.
    if (systemId_ != null) hash ^= SystemId.GetHashCode();
    if (clockDomainState_ != null) hash ^= ClockDomainState.GetHashCode();
    if (SupportedMilanVersion.Length != 0) hash ^= SupportedMilanVersion.GetHashCode();
    hash ^= incompatibilityReasons_.GetHashCode();
    if (AdvertisedMilanVersion.Length != 0) hash ^= AdvertisedMilanVersion.GetHashCode();
    if (UnsolicitedRegisterState != default(global::ElleLio.GRPC.UnsolicitedRegisterState)) hash ^= UnsolicitedRegisterState.GetHashCode();
    if (connectedInterfaces_ != null) hash ^= ConnectedInterfaces.GetHashCode();
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  public override string ToString() {
    // Produces the JSON diagnostic text, which is also what the debugger display shows.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  public void WriteTo(pb::CodedOutputStream output) {
    // Routes through WriteRawMessage, which calls InternalWriteTo below with a WriteContext over
    // the stream.
    output.WriteRawMessage(this);
  }

  void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
    // Fields are written in ascending field-number order, and each is written only when not at its
    // default, so an all-default message writes zero bytes.
    if (Name.Length != 0) {
      // Raw tag 10 is field 1, wire type 2, followed by the UTF-8 length and bytes of the string.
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
    // Each element is written with the codec's tag; an empty list writes nothing.
    audioInputStreams_.WriteTo(ref output, _repeated_audioInputStreams_codec);
    audioOutputStreams_.WriteTo(ref output, _repeated_audioOutputStreams_codec);
    if (InputClusterCount != 0) {
      // Tag 64 is 8 << 3 | 0, a varint field.
      output.WriteRawTag(64);
      output.WriteUInt32(InputClusterCount);
    }
    if (OutputClusterCount != 0) {
      output.WriteRawTag(72);
      output.WriteUInt32(OutputClusterCount);
    }
    if (DynamicOutputMappingSupported != false) {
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
    // Each map entry becomes one tag-122 nested message holding key and value; an empty map writes
    // nothing.
    avbInterfaces_.WriteTo(ref output, _map_avbInterfaces_codec);
    configurations_.WriteTo(ref output, _map_configurations_codec);
    audioUnits_.WriteTo(ref output, _map_audioUnits_codec);
    if (MilanCompliance != default(global::ElleLio.GRPC.MilanCompliance)) {
      // Field 19 with wire type 0 gives tag 152, whose varint form is two bytes: 152 & 0x7F = 24
      // with the continuation bit makes 152, then 152 >> 7 = 1.
      output.WriteRawTag(152, 1);
      output.WriteEnum((int) MilanCompliance);
    }
    if (LockingControllerEntityId != 0UL) {
      // Tag 168 is 21 << 3 | 0, written as the varint bytes 168, 1.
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
    // A present sub-message is always written, even if all its fields are default: an empty
    // DeviceSystemID still emits tag bytes 234, 1 and a zero length.
    if (systemId_ != null) {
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
      // Field 33, wire type 2 gives 266; its varint is 266 & 0x7F = 10 | 0x80 = 138, then 266 >> 7
      // = 2.
      output.WriteRawTag(138, 2);
      output.WriteString(AdvertisedMilanVersion);
    }
    if (UnsolicitedRegisterState != default(global::ElleLio.GRPC.UnsolicitedRegisterState)) {
      // 34 << 3 | 0 = 272, encoded as 144, 2 by the same varint steps.
      output.WriteRawTag(144, 2);
      output.WriteEnum((int) UnsolicitedRegisterState);
    }
    if (connectedInterfaces_ != null) {
      // 35 << 3 | 2 = 282, encoded as 154, 2.
      output.WriteRawTag(154, 2);
      output.WriteMessage(ConnectedInterfaces);
    }
    // Unknown fields are appended after all known ones, so their position in the output may differ
    // from their position in the input.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(ref output);
    }
  }

  public int CalculateSize() {
    // Must mirror InternalWriteTo field for field. Tags for fields 1 to 15 take one byte and
    // fields 16 and up take two, hence the 1 + and 2 + prefixes below.
    int size = 0;
    if (Name.Length != 0) {
      // ComputeStringSize counts the length prefix and the UTF-8 bytes; for Name "abc" that is 1
      // tag + 1 length + 3 = 5 bytes.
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
    // The repeated and map codecs count the tag and length prefix for every element themselves, so
    // no extra tag bytes are added here.
    size += audioInputStreams_.CalculateSize(_repeated_audioInputStreams_codec);
    size += audioOutputStreams_.CalculateSize(_repeated_audioOutputStreams_codec);
    if (InputClusterCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(InputClusterCount);
    }
    if (OutputClusterCount != 0) {
      size += 1 + pb::CodedOutputStream.ComputeUInt32Size(OutputClusterCount);
    }
    if (DynamicOutputMappingSupported != false) {
      // A true bool takes one tag byte plus one value byte.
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
    if (MilanCompliance != default(global::ElleLio.GRPC.MilanCompliance)) {
      // Two tag bytes plus the varint size of the enum's int value; a negative value takes ten
      // bytes.
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) MilanCompliance);
    }
    if (LockingControllerEntityId != 0UL) {
      size += 2 + pb::CodedOutputStream.ComputeUInt64Size(LockingControllerEntityId);
    }
    if (IsIdentifying != false) {
      // Field 22's tag needs two bytes, so a true flag costs 3 bytes in total.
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
      // ComputeMessageSize includes the nested message's length prefix as well as its body.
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
    if (UnsolicitedRegisterState != default(global::ElleLio.GRPC.UnsolicitedRegisterState)) {
      size += 2 + pb::CodedOutputStream.ComputeEnumSize((int) UnsolicitedRegisterState);
    }
    if (connectedInterfaces_ != null) {
      size += 2 + pb::CodedOutputStream.ComputeMessageSize(ConnectedInterfaces);
    }
    if (_unknownFields != null) {
      // Adds the exact byte count of the preserved unknown fields, which InternalWriteTo appends
      // at the end.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  /// <summary>
  /// Merges another message into this one; a null argument changes nothing. A scalar is copied only
  /// when the other side is non-default, so merging can never reset a field here back to empty,
  /// zero or false.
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
    // Lists are appended, not replaced: merging two messages that each hold 2 input streams leaves
    // 4 here, duplicates included.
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
    // Map entries are copied in by key; a key present on both sides ends up with the other
    // message's value.
    avbInterfaces_.MergeFrom(other.avbInterfaces_);
    configurations_.MergeFrom(other.configurations_);
    audioUnits_.MergeFrom(other.audioUnits_);
    if (other.MilanCompliance != default(global::ElleLio.GRPC.MilanCompliance)) {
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
    if (other.systemId_ != null) {
      // Creates an empty sub-message first so the other side merges into it field by field; fields
      // already set here that are default in the other are kept.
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
    if (other.UnsolicitedRegisterState != default(global::ElleLio.GRPC.UnsolicitedRegisterState)) {
      UnsolicitedRegisterState = other.UnsolicitedRegisterState;
    }
    if (other.connectedInterfaces_ != null) {
      if (connectedInterfaces_ == null) {
        ConnectedInterfaces = new global::ElleLio.GRPC.EntityConnectedInterfaces();
      }
      ConnectedInterfaces.MergeFrom(other.ConnectedInterfaces);
    }
    // Unknown fields from both sides are combined rather than replaced.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  public void MergeFrom(pb::CodedInputStream input) {
    // ReadRawMessage sets up a ParseContext over the stream and calls InternalMergeFrom, so
    // parsing adds to current contents instead of clearing them.
    input.ReadRawMessage(this);
  }

  void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
    uint tag;
    // ReadTag returns 0 at the end of the input or of the current length limit, which ends the
    // loop.
    while ((tag = input.ReadTag()) != 0) {
      // Wire type 4 ends a group; returning here hands control back to the caller that is parsing
      // the enclosing group.
      if ((tag & 7) == 4) {
        // Abort on any end group tag.
        return;
      }
      switch(tag) {
        default:
          // Any tag not matched below is stored, including a known field number sent with a
          // different wire type, e.g. field 1 as a varint (tag 8).
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
          break;
        case 10: {
          // A string or scalar field that occurs more than once keeps its last value.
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
          // Appends the elements from this occurrence; a repeated field spread over several
          // occurrences accumulates in arrival order.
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
          // Reads one key/value entry; if the same key appears again later, the later value is
          // kept.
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
          // The int is cast without a range check, so a number with no named enum member is still
          // stored and written back out unchanged.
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
          if (systemId_ == null) {
            // Creates the sub-message only if absent; a second occurrence of field 29 merges into
            // the same instance instead of replacing it.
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
          incompatibilityReasons_.AddEntriesFrom(ref input, _repeated_incompatibilityReasons_codec);
          break;
        }
        // Tag 266 here is the decoded varint of the bytes 138, 2 written in InternalWriteTo.
        case 266: {
          AdvertisedMilanVersion = input.ReadString();
          break;
        }
        case 272: {
          UnsolicitedRegisterState = (global::ElleLio.GRPC.UnsolicitedRegisterState) input.ReadEnum();
          break;
        }
        case 282: {
          // Same create-then-merge handling as SystemId, so split occurrences of field 35 combine
          // into one EntityConnectedInterfaces.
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
