#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace ElleLio.GRPC {
#region Messages
/// <summary>
/// Identifier for a system
/// </summary>
[global::System.Diagnostics.DebuggerDisplayAttribute("{ToString(),nq}")]
public sealed partial class SystemID : pb::IMessage<SystemID>
    , pb::IMessage
    , global::System.IEquatable<SystemID>
    , pb::IDeepCloneable<SystemID>
    , pb::IBufferMessage
{
  private static pb::MessageParser<SystemID> _parser;
  private pb::UnknownFieldSet _unknownFields;
  public const int IdentifierFieldNumber = 1;
  private ulong identifier_;
  public const int NameFieldNumber = 2;
  private string name_;

  private static nint[] DisallowApplicationBaseProbinggetParameters;
  private static int CreateLocalDataStoreSEPPm(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref int valueSystemid, ref ulong VSysId1, SystemID SysId) {
    int Id3 = valueSystemid;
    ValueAnonymous1 = 0;
    return Id3;
  }

  private static bool getCurrencyNegativePatterngetAccessEntries(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, SystemID sysid_, SystemID other) {
    // Messages with different identifiers are never equal, and the result of this comparison
    // selects the next branch.
    int valueAccessControl = (other.Identifier == sysid_.Identifier ? 1 : 0) * 1 + 16;
    ValueAnonymous = valueAccessControl;
    bool valueRegister = default;
    return valueRegister;
  }

  private static string getTypeInitializerGetObject(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID SysId) {
    string VSys = SysId.name_;
    ValueAnonymous1 = 0;
    return VSys;
  }

  private static void DefineLabelGetSourceRange(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref uint Id, SystemID syse, ref pb::ParseContext ctx) {
    // A tag whose low three bits equal 4 marks the end of a group, so parsing of this message
    // stops on that tag and does not read further input.
    int value = (((Id & 7u) == 4u ? 1 : 0) + -1) * -1 * 1 + 53;
    ValueAnonymous = value;
  }

  private static int ContextInArrayHashCollisionThreshold(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref int syse, ref ulong value, SystemID val) {
    // Unknown fields are included in the hash only on this path, and their hash is XORed into the
    // running value.
    int valueAdd = syse ^ val._unknownFields.GetHashCode();
    syse = valueAdd;
    int a1 = syse;
    ValueAnonymous1 = 0;
    return a1;
  }

  private static ulong getEvidenceAssemblyReferenceDependentAssemblyResourceFallbackCulture(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID VSys) {
    ulong Value4 = VSys.identifier_;
    ValueAnonymous1 = 0;
    return Value4;
  }

  private static void PropertyAttributesGetEnumNames(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref uint sysId, SystemID sysId1, ref pb::ParseContext SysId) {
    ValueAnonymous = 59;
  }

  private static int ReadByteIEnumSTOREDEPLOYMENTMETADATAPROPERTY(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref int signalCode, ref ulong Sys, SystemID valueSys) {
    int valueSystemid = 1;
    signalCode = valueSystemid;
    int value;
    // An identifier of 0 is the default value, and the branch taken here depends on whether the
    // identifier is 0.
    if (valueSys.Identifier != 0UL)
      value = 0;
    else {
      value = 1;
    }
    int a1 = value * 1 + 21;
    ValueAnonymous = a1;
    int syscall = default;
    return syscall;
  }

  private static int SortKeyCompareUrls(ref int ValueAnonymous, ref int ValueAnonymous1, ref int  ValueAnonymous2, ref int Sys, SystemID syscall_) {
    // Unknown fields add their own encoded size, so the computed size matches what WriteTo emits
    // for them.
    int vSys1 = Sys + syscall_._unknownFields.CalculateSize();
    Sys = vSys1;
    int result = Sys;
    ValueAnonymous1 = 0;
    return result;
  }

  private static int RegistryKeyPermissionCheckGetTokenFor(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref int value, ref ulong Value1, SystemID SysId1) {
    int srcSystemid;
    if (SysId1._unknownFields != null)
      srcSystemid = 0;
    else {
      srcSystemid = 1;
    }
    int value3 = srcSystemid * 1 + 25;
    ValueAnonymous = value3;
    int valueSysID = default;
    return valueSysID;
  }

  private static void ReplaceNoPropagateInherit(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID sysid_, ref pb::WriteContext ctx) {
    // Tag 8 is field 1 with wire type 0 (varint), so the identifier follows as a variable-length
    // unsigned integer.
    ctx.WriteRawTag(8);
    ctx.WriteUInt64(sysid_.Identifier);
    int content;
    // An empty name is the default value, so the next step depends on whether the name has any
    // characters.
    if (sysid_.Name.Length != 0)
      content = 0;
    else {
      content = 1;
    }
    int nOTIMPL = content * 1 + 32;
    ValueAnonymous = nOTIMPL;
  }

  private static void MarshaledObjectXmlNsForClrType(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID syscall_, SystemID VSys) {
    ValueAnonymous1 = 0;
  }

  private static bool CommonMusicFixed(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, SystemID SysId, SystemID SysId1) {
    int VSys2;
    // String comparison here is ordinal, by value, so two separately built names with the same
    // text compare equal.
    if (SysId1.Name != SysId.Name)
      VSys2 = 0;
    else {
      VSys2 = 1;
    }
    int value = VSys2 * 1 + 18;
    ValueAnonymous = value;
    bool identifier = default;
    return identifier;
  }

  private static pb::MessageParser<SystemID> BooleanArrayReaderWriterLock(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2) {
    pb::MessageParser<SystemID> vSysId = _parser;
    ValueAnonymous1 = 1;
    return vSysId;
  }

  private static void FileOptionsFDispatchable(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID sysId, SystemID idSys) {
    // Unknown fields from the source message are merged into this message's set instead of
    // replacing it.
    idSys._unknownFields = pb::UnknownFieldSet.MergeFrom(idSys._unknownFields, sysId._unknownFields);
    ValueAnonymous1 = 0;
  }

  private static void EBCDICCodePageBaseFormattingOptions(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID sysid, ref pb::WriteContext valueId) {
    sysid._unknownFields.WriteTo(ref valueId);
    ValueAnonymous1 = 0;
  }

  private static bool getCapacityConsole(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID VSys, object Syscall) {
    // Passing an object of another type turns into a null argument through the as cast, so it
    // compares unequal.
    bool _parser = VSys.Equals(Syscall as SystemID);
    ValueAnonymous1 = 0;
    return _parser;
  }

  private static bool GetEnumUnderlyingTypegetServicePack(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, SystemID sysId, SystemID valueSystemid) {
    int vSys2;
    // Merging from or comparing with null takes a different branch from a real message.
    if (sysId == null)
      vSys2 = 0;
    else {
      vSys2 = 1;
    }
    int valueId = vSys2 * 1 + 12;
    ValueAnonymous = valueId;
    bool value = default;
    return value;
  }

  private static void CLRConfigcharLen(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, pb::CodedOutputStream sysID, SystemID sys) {
    sysID.WriteRawMessage(sys);
    ValueAnonymous1 = 0;
  }

  private static bool GuidFileShare(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID value, SystemID VSys) {
    // object.Equals handles the case where both sets are null, which counts as equal.
    bool identifier = object.Equals(VSys._unknownFields, value._unknownFields);
    ValueAnonymous1 = 0;
    return identifier;
  }

  private static void InternalGCCollectionModesetJustification(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref uint tag1, SystemID SysId, ref pb::ParseContext  VSys) {
    // Tag 18 means the name field arrived in its length-delimited form; any other tag selects a
    // different branch.
    int RegVal = (tag1 == 18u ? 1 : 0) * 2 + 56;
    ValueAnonymous = RegVal;
  }

  private static bool getDayDomainPolicy(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, SystemID sysId_, SystemID vSys) {
    // If both references are the same object, the message is equal to itself without comparing any
    // fields.
    int valueId = (((object)sysId_ == (object)vSys ? 1 : 0) + -1) * -1 * 1 + 14;
    ValueAnonymous = valueId;
    bool result = default;
    return result;
  }

  private static bool getFullNameIMPNOFLOW(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID sysId_, SystemID valueSys) {
    bool value = false;
    ValueAnonymous1 = 0;
    return value;
  }

  private static void MuiResourceTypeIdStringIntegerIdsReleaseAssemblyPath(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref uint VSys, SystemID VSys1, ref pb::ParseContext Name) {
    // Tag 8 means the identifier field arrived as a varint; any other tag selects a different
    // branch.
    int value = (VSys == 8u ? 1 : 0) * 2 + 55;
    ValueAnonymous = value;
  }

  private static pbr::MessageDescriptor setCurrencyDecimalSeparatorsetHashName(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2) {
    // This message's descriptor is taken by position in the file descriptor's message list, so the
    // order of messages in the schema must not change.
    pbr::MessageDescriptor sysId_1 = SystemIdReflection.Descriptor.MessageTypes[10];
    ValueAnonymous1 = 0;
    return sysId_1;
  }

  private static int YieldAwaiterGetFuncIndexOfMemId(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref int size, SystemID sysity) {
    // One byte for the tag plus the length prefix and UTF-8 bytes of the name; for example, "abc"
    // adds 1 + 1 + 3 = 5.
    int vSys = size + (1 + pb::CodedOutputStream.ComputeStringSize(sysity.Name));
    size = vSys;
    int srcSys;
    if (sysity._unknownFields != null)
      srcSys = 0;
    else {
      srcSys = 1;
    }
    int nOTIMPL = srcSys * 1 + 41;
    ValueAnonymous = nOTIMPL;
    int eventSourceAttribute = default;
    return eventSourceAttribute;
  }

  private static void addEventWrittenFindTypes(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref uint tag1, SystemID VSys, ref pb::ParseContext input) {
    // The identifier is read as a raw unsigned 64-bit varint; any value from 0 to ulong.MaxValue
    // is accepted.
    VSys.Identifier = input.ReadUInt64();
    ValueAnonymous = 59;
  }

  private static int getUseLegacyPathHandlingIList(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref int value, SystemID SysId) {
    int VSys2;
    if (SysId._unknownFields != null)
      VSys2 = 0;
    else {
      VSys2 = 1;
    }
    int value1 = VSys2 * 1 + 41;
    ValueAnonymous = value1;
    int valueAdd = default;
    return valueAdd;
  }

  private static void UCOMIConnectionPointMakeString(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID valueId, ulong val) {
    valueId.identifier_ = val;
    ValueAnonymous1 = 0;
  }

  private static bool FalseGCLargeObjectHeapCompactionMode(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, SystemID valueId, SystemID Id) {
    bool SysId = true;
    ValueAnonymous1 = 0;
    return SysId;
  }

  private static void GetHostEnumeratorgetThreadContextChanged(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID valueSystemid, SystemID Value3) {
    // The name is copied as a reference; strings are immutable, so the copy and the source can
    // share it.
    Value3.Name = valueSystemid.Name;
    // Unknown fields from the source are merged in, so fields already present on the target are
    // kept.
    Value3._unknownFields = pb::UnknownFieldSet.MergeFrom(Value3._unknownFields, valueSystemid._unknownFields);
    ValueAnonymous1 = 0;
  }

  private static void pfnDeferredFillInGetLength(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID identifier, ref pb::WriteContext sysptr) {
    int identifier1;
    // A zero identifier is the default value; the branch taken here depends on it.
    if (identifier.Identifier != 0UL)
      identifier1 = 0;
    else {
      identifier1 = 1;
    }
    int vSys3 = identifier1 * 1 + 30;
    ValueAnonymous = vSys3;
  }

  private static int getConsistencyGuaranteeAnonymous(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref int Identifier, ref ulong regVal, SystemID sysId) {
    int VSys2 = Identifier;
    ulong vSys1 = sysId.Identifier;
    regVal = vSys1;
    // The hash mixes in the identifier's hash with XOR, so equal messages always produce equal
    // hashes.
    int valueSys = VSys2 ^ regVal.GetHashCode();
    Identifier = valueSys;
    int src;
    if (sysId.Name.Length != 0)
      src = 0;
    else {
      src = 1;
    }
    int sysItem = src * 1 + 23;
    ValueAnonymous = sysItem;
    int valueSystemid = default;
    return valueSystemid;
  }

  private static void getOSVersionEnumAssemblyFilesFlags(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID SysId, SystemID Id) {
    int srcSystemId;
    if (SysId == null)
      srcSystemId = 0;
    else {
      srcSystemId = 1;
    }
    int vSys = srcSystemId * 1 + 44;
    ValueAnonymous = vSys;
  }

  private static void getRemotingIdentityIDGuidModeNOOP(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID syscall_, SystemID regVal) {
    int name;
    if (syscall_.Name.Length != 0)
      name = 0;
    else {
      name = 1;
    }
    int valueSysID = name * 1 + 48;
    ValueAnonymous = valueSysID;
  }

  private static pbr::MessageDescriptor GetDeclaredPropertyBackupOperator(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param) {
    pbr::MessageDescriptor src = Descriptor;
    ValueAnonymous1 = 0;
    return src;
  }

  private static void ArgRegKeyStrLenBugLoaderMaximum(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref uint syscall_, SystemID regVal, ref pb::ParseContext valueSystemid) {
    // ReadTag returns 0 when the input is exhausted, so a zero tag selects a different branch from
    // a real field.
    uint id = valueSystemid.ReadTag();
    uint valueId = id;
    syscall_ = valueId;
    int srcSystemId;
    if (id == 0u)
      srcSystemId = 0;
    else {
      srcSystemId = 1;
    }
    int srcSys = srcSystemId * -8 + 60;
    ValueAnonymous = srcSys;
  }

  private static void XmlDeclCMSASSEMBLYREFERENCEFLAGVISIBLE(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID valueSystemid, ref pb::WriteContext sysid) {
    int nameLength;
    if (valueSystemid.Name.Length != 0)
      nameLength = 0;
    else {
      nameLength = 1;
    }
    int value = nameLength * 1 + 32;
    ValueAnonymous = value;
  }

  private static int EventAttributeCalendarData(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref int size, SystemID sysId_) {
    int vSys1;
    if (sysId_.Name.Length != 0)
      vSys1 = 0;
    else {
      vSys1 = 1;
    }
    int result = vSys1 * 1 + 39;
    ValueAnonymous = result;
    int content = default;
    return content;
  }

  private static bool getIsNetFxTimeSpanLegacyFormatModesetItem(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, SystemID valueSys, SystemID regVal) {
    bool value = false;
    ValueAnonymous1 = 0;
    return value;
  }

  private static int RightToLeftOverridegetCompatibleFrameworksData(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref int Sys, ref ulong Value4, SystemID VSys) {
    int valueSys;
    if (VSys.Name.Length != 0)
      valueSys = 0;
    else {
      valueSys = 1;
    }
    int valueSysId = valueSys * 1 + 23;
    ValueAnonymous = valueSysId;
    int sysught = default;
    return sysught;
  }

  private static int PlayBackgroundColor(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, ref int regId, ref ulong valueSys, SystemID sysId) {
    // The name's hash is XORed into the running value. The name is read here without a null check.
    int VSys4 = regId ^ sysId.Name.GetHashCode();
    regId = VSys4;
    int identifier;
    if (sysId._unknownFields != null)
      identifier = 0;
    else {
      identifier = 1;
    }
    int vSys = identifier * 1 + 25;
    ValueAnonymous = vSys;
    int id = default;
    return id;
  }

  private static void QAddOnLogSwitchLevel(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID identifier, SystemID value) {
    int vSys1;
    if (identifier.Identifier != 0UL)
      vSys1 = 0;
    else {
      vSys1 = 1;
    }
    int vSys = vSys1 * 1 + 46;
    ValueAnonymous = vSys;
  }

  private static void GetIDispatchForObjectInContextWarningLevel(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref uint Id, SystemID vSys, ref pb::ParseContext SysId) {
    // A repeated name field replaces the earlier value instead of appending to it.
    vSys.Name = SysId.ReadString();
    // After the name is stored, the next tag is read at once; a zero tag here means the end of the
    // input.
    uint syscall = SysId.ReadTag();
    uint Value5 = syscall;
    Id = Value5;
    int identifier;
    if (syscall == 0u)
      identifier = 0;
    else {
      identifier = 1;
    }
    int Id2 = identifier * -8 + 60;
    ValueAnonymous = Id2;
  }

  private static bool ArgMapperMemberPrimitiveUnTyped(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, SystemID idSysId, SystemID sysID) {
    bool vSys2 = false;
    ValueAnonymous1 = 0;
    return vSys2;
  }

  private static void PerefgetHandled(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID SysId, ref pb::WriteContext Signal) {
    int valueSys1;
    if (SysId._unknownFields != null)
      valueSys1 = 0;
    else {
      valueSys1 = 1;
    }
    int vSys2 = valueSys1 * 1 + 34;
    ValueAnonymous = vSys2;
  }

  private static void IgnorePortablePDBsInStackTracesProgramFiles(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, pb::CodedInputStream value, SystemID name) {
    value.ReadRawMessage((pb::IMessage)name);
    ValueAnonymous1 = 0;
  }

  private static void GetEqualityComparerForSerializationOSArchitecture(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref uint SysId, SystemID vSys4, ref pb::ParseContext valId) {
    // Fields this type does not know are kept rather than dropped, so they are written out again
    // on serialization and take part in equality and hashing.
    vSys4._unknownFields = pb::UnknownFieldSet.MergeFieldFrom(vSys4._unknownFields, ref valId);
    ValueAnonymous = 59;
  }

  private static void removeResourceResolvegetSupportsDaylightSavingTime(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param) {
    // The parser builds new instances through the factory on the nested singleton, which must be
    // set before this line runs.
    _parser = new pb::MessageParser<SystemID>(() => new SystemID());
    ValueAnonymous1 = 0;
  }

  private static string getDeviceClaimsdReduce(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, SystemID sys) {
    // The diagnostic JSON string is meant for debugging output, not for parsing back into a
    // message.
    string id = pb::JsonFormatter.ToDiagnosticString(sys);
    ValueAnonymous1 = 0;
    return id;
  }

  private static void TYPEFLAGFHIDDENFirstFourDayWeek(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref uint tagUnSigned, SystemID VSys, ref pb::ParseContext syscall_) {
    ValueAnonymous1 = 0;
  }

  private static SystemID CallElementgetKeyHandle(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID SysId) {
    // A clone is built with the copy constructor, so later changes to it do not reach the source.
    SystemID value = new SystemID(SysId);
    ValueAnonymous1 = 0;
    return value;
  }

  private static void InitobjCONSOLECURSORINFO(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, ref uint tag1, SystemID syscall_, ref pb::ParseContext System) {
    ValueAnonymous1 = 0;
  }

  private static void getIsRelativeFileUrlSmuggledMethodReturnMessage(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID Identifier, ref pb::WriteContext name_) {
    // Tag 18 is field 2 with wire type 2 (length-delimited), so the name follows as a length
    // prefix and its UTF-8 bytes.
    name_.WriteRawTag(18);
    name_.WriteString(Identifier.Name);
    int vSys;
    if (Identifier._unknownFields != null)
      vSys = 0;
    else {
      vSys = 1;
    }
    int VSys1 = vSys * 1 + 34;
    ValueAnonymous = VSys1;
  }

  private static void UtcDateTimeThisAssembly(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, SystemID value, ref pb::WriteContext valueSys) {
    ValueAnonymous1 = 0;
  }

  private static int FileDialogPermissionAccessHijriEra(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref int size, SystemID Identifier) {
    int identifier = 0;
    size = identifier;
    int id;
    if (Identifier.Identifier != 0UL)
      id = 0;
    else {
      id = 1;
    }
    int valueAdd = id * 1 + 37;
    ValueAnonymous = valueAdd;
    int content = default;
    return content;
  }

  private static void getIsPrimitiveLMShare(ref int ValueAnonymous, ref int ValueAnonymous1, ref int ValueAnonymous2, SystemID regId, SystemID valueSys) {
    // Merging copies the identifier from the source.
    valueSys.Identifier = regId.Identifier;
    int sysptr;
    if (regId.Name.Length != 0)
      sysptr = 0;
    else {
      sysptr = 1;
    }
    int rawval = sysptr * 1 + 48;
    ValueAnonymous = rawval;
  }

  private static int ColorMaskgetMacCodePage(ref int ValueAnonymous, ref int ValueAnonymous1, ref int Identifier, ref int param, SystemID VSys1) {
    int Identifier1 = param;
    ValueAnonymous1 = 0;
    return Identifier1;
  }

  private static int AreDefinitionsEqualSegment(ref int ValueAnonymous, ref int ValueAnonymous1, ref int param, ref int valueSystemid, SystemID Sys) {
    // One byte for the tag plus the varint length of the identifier; for example, identifier 300
    // takes 2 varint bytes, so the field adds 3.
    int valueSystemid1 = valueSystemid + (1 + pb::CodedOutputStream.ComputeUInt64Size(Sys.Identifier));
    valueSystemid = valueSystemid1;
    int identifier;
    if (Sys.Name.Length != 0)
      identifier = 0;
    else {
      identifier = 1;
    }
    int eventArgs = identifier * 1 + 39;
    ValueAnonymous = eventArgs;
    int vSys1 = default;
    return vSys1;
  }
}
#endregion
}
#endregion
