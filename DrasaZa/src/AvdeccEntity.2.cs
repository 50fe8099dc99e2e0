/*
 * Static helper steps of AvdeccEntity that read or write entity fields and walk a controlled
 * entity's model: configurations, AVB interfaces, audio units, stream inputs and outputs, clock
 * domains, clock sources and Milan data. Every helper shares step state through the ref ints c, e
 * and f. Branching helpers turn a condition into a number and store it in c, while helpers that
 * finish a value set e, mostly to 0, and return it. Some helpers dispose a map enumerator and set
 * e to 3 or 4, and two also set f. The long ref parameter lists let successive steps of one
 * routine keep the same enumerators, current nodes, lists and flags between calls.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Maapping;
using GeneratorManagementModel;
using la.avdecc.controller;
using la.avdecc.controller.bindings.@unsafe;
using la.avdecc.controller.model;
using la.avdecc.entity.model;
using RalraRel;
using RalraRel.Model.Datastore.Layout;


namespace DrasaZa
{
    public partial class AvdeccEntity : IAvdeccEntity, IDebugAvdeccEntity
    {
        /// <summary>
        /// Ends a stream-input map walk by releasing the enumerator in m and setting e to 4; the
        /// exception and the other ref locals are left as they are.
        /// </summary>
        private static void getInterfaceTypeAdjustToUniversal(ref int c, ref int e, ref int f, Exception i, ref StreamInputNodeMap.StreamInputNodeMapEnumerator m, ref KeyValuePair<ushort, StreamInputNode> p, ref ushort s, ref StreamInputNode t, ConfigurationNode v, AvdeccEntity ac, ControlledEntity am)
        {
            // The enumerator is passed by ref, so disposing it here releases the one the calling
            // routine holds, not a copy.
            m.Dispose();
            e = 4;
        }
        /// <summary>
        /// Media clock chain step: stores the clock domain's media clock reference in p and the
        /// chain's last node in s, then sets c from that node's status; the bool it returns is just
        /// the default false.
        /// </summary>
        private static bool getProcessorCountWINFINDDATA(ref int c, ref int e, ref int f, ref AvdeccEntity.d i, ref ClockDomain m, ref ulong p, ref MediaClockChainNode s, ref ulong t, ref MediaClockChainNode v, ref ushort? ac, ref StreamDynamicInfo am, ref ProbingStatus? @as, ref ProbingStatus? by, ref bool? cd, ref bool? cm, ref DefaultInterpolatedStringHandler cs, ref object @do, ushort ex, AvdeccEntity @if, MediaClockChainDeque @in, ControlledEntity @is)
        {
            ulong la = m.MediaClockReference;
            p = la;
            var mo = @in.back();
            s = mo;
            // IsValidMediaClockChainNodeStatus gives 1 or 0, so a valid status sets c to 1*1+69 =
            // 70 and any other status sets it to 69.
            var on = (@if.IsValidMediaClockChainNodeStatus(s.status) ? 1 : 0) * 1 + 69;
            c = on;
            var @or = default(bool);
            return @or;
        }

        /// <summary>
        /// Getter step: hands back field li and marks the step finished with e = 0.
        /// </summary>
        private static bool FailedAssemblyInfoEND(ref int c, ref int e, ref int f, AvdeccEntity i)
        {
            var m = i.li;
            e = 0;
            return m;
        }
        /// <summary>
        /// Selects the next step from the entity's lock state and returns 0: NotLocked gives
        /// 1*1+140 = 141, and every other lock state gives 140.
        /// </summary>
        private static ulong SimpleXmlFormatSoap(ref int c, ref int e, ref int f, ControlledEntity i)
        {
            var m = (i.getLockState() == la.avdecc.controller.model.LockState.NotLocked ? 1 : 0) * 1 + 140;
            c = m;
            var p = default(ulong);
            return p;
        }
        /// <summary>
        /// Advances the AVB interface enumerator held by the caller; another entry gives 1*-2+217 =
        /// 215 in c, and an exhausted map gives 217.
        /// </summary>
        private static void ReflectionPermissionFlagConditionString(ref int c, ref int e, ref int f, Exception i, ref AvbInterfaceNodeMap.AvbInterfaceNodeMapEnumerator m, ref KeyValuePair<ushort, AvbInterfaceNode> p, ref ushort s, ref AvbInterfaceNode t, ref ushort v, ref AvbInterfaceNode ac, ConfigurationNode am, AvdeccEntity @as)
        {
            var by = (m.MoveNext() ? 1 : 0) * -2 + 217;
            c = by;
        }
        /// <summary>
        /// Prepares the audio mapping state before the mapping step: fresh k and l objects are
        /// created, their counters start at 0, and c moves to 102 with no condition.
        /// </summary>
        private static AvdeccEntity DashPunctuationMessageData(ref int c, ref int e, ref int f, Exception i, ref g m, ref EntityNode p, ref ushort s, ref ConfigurationNode t, ref AudioUnitNode v, ref bool ac, ref bool am, ref bool @as, ref List<AudioClusterStatic> by, ref List<AudioClusterStatic> cd, ref h cm, ref StreamPortNode cs, ref ushort @do, ref j ex, ref StreamPortNode @if, ref k @in, ref l @is, ref StreamPortNode la, ref n mo, ref IEnumerable<AudioMapping> on, ref string @or, ref string si, ref string sr, ref object? @add, ref string? amb, ref MilanInfo? amc, ref bool? amd, ref bool? ame, ref IDeviceSystemId amf, ref AvdeccEntity amg, ref DefaultInterpolatedStringHandler amh, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator ami, ref ControlledEntity.CompatibilityChangedEvent amj, ref InterfaceInformationMap.InterfaceInformationMapEnumerator amk, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> aml, ref la.avdecc.entity.Entity.InterfaceInformation amm, ref ushort amn, ControlledEntity amo, ulong amp, IFeatureFlagsService amq)
        {
            // New objects are assigned through the ref parameters, so later steps work on these
            // instances and not on any left over from an earlier run.
            k amr = new k();
            @in = amr;
            @in.maxMappingIndex = 0;
            l ams = new l();
            @is = ams;
            @is.i = 0;
            c = 102;
            var q = (AvdeccEntity)null;
            return q;
        }
        /// <summary>
        /// Finishes with false and e = 0 without reading its inputs.
        /// </summary>
        private static bool UserProtectedRegistrationClassContext(ref int c, ref int e, ref int f, ref IConfiguration i, ref ConfigurationNode m, ref string p, ref LocalizedStringReference s, ref string t, ref AvdeccFixedString v, ref DefaultInterpolatedStringHandler ac, ref object? am, AvdeccEntity @as, ushort by, ControlledEntity cd, string cm)
        {
            var cs = false;
            e = 0;
            return cs;
        }
        /// <summary>
        /// Finishes with NotConformant and e = 0, whatever the Milan info and flags hold.
        /// </summary>
        private static MilanConformance setEnvoySinksWrite(ref int c, ref int e, ref int f, ref MilanInfo i, ref bool m, ref bool p, ref bool s, ControlledEntity t)
        {
            var v = MilanConformance.NotConformant;
            e = 0;
            return v;
        }
        /// <summary>
        /// Tests the Milan dynamic state for null before any member is read: null gives 0*1+129 =
        /// 129 in c, and a present state gives 130.
        /// </summary>
        private static IDeviceSystemId getAssemblyFormatgetMonthGenitiveNames(ref int c, ref int e, ref int f, ref string? i, MilanDynamicState m)
        {
            int t;
            if (m == null) t = 0;else
                {
      t = 1;
       }
      var p = t * 1 + 129;
            c = p;
            var s = (IDeviceSystemId)null;
            return s;
        }
        /// <summary>
        /// Getter step returning the firmware upgrade memory object kept in ld, with e = 0.
        /// </summary>
        private static FirmwareUpgradeMemoryObject getTypeInformationGetCorrespondingKind(ref int c, ref int e, ref int f, AvdeccEntity i)
        {
            var m = i.ld;
            e = 0;
            return m;
        }
        /// <summary>
        /// Leaves the clock domain walk by setting e to 3 and f to 243; none of the enumerators or
        /// lists passed in are touched.
        /// </summary>
        private static void bodyEventWaitHandleSecurity(ref int c, ref int e, ref int f, Exception i, ref ClockDomainNodeMap.ClockDomainNodeMapEnumerator m, ref o p, ref KeyValuePair<ushort, ClockDomainNode> s, ref ushort t, ref ClockDomainNode v, ref ClockDomain ac, ref List<IClockSource?> am, ref DescriptorVector.DescriptorVectorEnumerator @as, ref ushort by, ref IClockSource cd, ref IClockSource? cm, ref object cs, ref InternalClockSource @do, ref int ex, ref Span<IClockSource?> @if, ref MediaClockChainDeque @in, ConfigurationNode @is, AvdeccEntity la, ControlledEntity mo)
        {
            e = 3;
            f = 243;
        }
        /// <summary>
        /// Copies the node's nullable streamInputIndex into ac so later steps can reuse it without
        /// reading the node again.
        /// </summary>
        private static bool LdsfldIClosable(ref int c, ref int e, ref int f, ref AvdeccEntity.d i, ref ClockDomain m, ref ulong p, ref MediaClockChainNode s, ref ulong t, ref MediaClockChainNode v, ref ushort? ac, ref StreamDynamicInfo am, ref ProbingStatus? @as, ref ProbingStatus? by, ref bool? cd, ref bool? cm, ref DefaultInterpolatedStringHandler cs, ref object @do, ushort ex, AvdeccEntity @if, MediaClockChainDeque @in, ControlledEntity @is)
        {
            var la = v.streamInputIndex;
            ac = la;
            int @or;
            if (ac.HasValue) @or = 0;else
                {
                  @or = 1;
                 }
      // An index that has a value gives 0*10+75 = 75; a missing index gives 1*10+75 = 85.
      var mo = @or * 10 + 75;
            c = mo;
            var on = default(bool);
            return on;
        }
        /// <summary>
        /// Selects the next step from the localized string reference: a valid reference gives
        /// 0*2+183 = 183, and an invalid one gives 185.
        /// </summary>
        private static bool ReportReadToEndAsyncd(ref int c, ref int e, ref int f, ref IConfiguration i, ref ConfigurationNode m, ref string p, ref LocalizedStringReference s, ref string t, ref AvdeccFixedString v, ref DefaultInterpolatedStringHandler ac, ref object? am, AvdeccEntity @as, ushort by, ControlledEntity cd, string cm)
        {
            int ex;
            if (s.isValid()) ex = 0;else
                {
      ex = 1;
       }

      var cs = ex * 2 + 183;
            c = cs;
            var @do = default(bool);
            return @do;
        }
        /// <summary>
        /// Resolves the localized string reference through the controlled entity and turns the
        /// result into a managed string, finishing with e = 0.
        /// </summary>
        private static string ReadLineCompareExchange(ref int c, ref int e, ref int f, ref LocalizedStringReference i, AudioClusterNode m, ControlledEntity p)
        {
            var s = p.getLocalizedString(i).toString();
            e = 0;
            return s;
        }
        /// <summary>
        /// Only sets e to 0; the configuration enumerator and the other locals are passed through
        /// unchanged.
        /// </summary>
        private static void WritableTypeIsAppEarlierThanSilverlight(ref int c, ref int e, ref int f, Exception i, ref ushort m, ref ConfigurationNodeMap.ConfigurationNodeMapEnumerator p, ref KeyValuePair<ushort, ConfigurationNode> s, ref ushort t, ref ConfigurationNode v, ref ushort ac, ref string am, ControlledEntity @as, AvdeccEntity by)
        {
            e = 0;
        }
        /// <summary>
        /// Clock source step: reads the clock source type from the static model of i into p, then
        /// turns it into the next step number.
        /// </summary>
        private static IClockSource CspProviderFlagsInterrupt(ref int c, ref int e, ref int f, ref q i, ref string m, ref ClockSourceType p, ClockSourceNode s, ControlledEntity t, AvdeccEntity v)
        {
            var ac = i.staticModel.clockSourceType;
            p = ac;
            var am = (int)p;
            // Values 0, 1 and 2 keep the expression am - 0 + 254, giving 254, 255 and 256. A
            // larger value gives am - (am - 3) + 254 = 257, so type 5 also gives 257. The uint
            // cast makes a negative value count as larger than 2, so it gives 257 as well.
            am = am - (am - 3) * ((uint)am > 2u ? 1 : 0) + 254;
            c = am;
            var @as = (IClockSource)null;
            return @as;
        }
        /// <summary>
        /// Advances the compatibility-changed events enumerator; another event gives 1*-2+110 = 108
        /// in c, and the end of the events gives 110.
        /// </summary>
        private static AvdeccEntity GlobalAssemblyCacheMonitor(ref int c, ref int e, ref int f, Exception i, ref g m, ref EntityNode p, ref ushort s, ref ConfigurationNode t, ref AudioUnitNode v, ref bool ac, ref bool am, ref bool @as, ref List<AudioClusterStatic> by, ref List<AudioClusterStatic> cd, ref h cm, ref StreamPortNode cs, ref ushort @do, ref j ex, ref StreamPortNode @if, ref k @in, ref l @is, ref StreamPortNode la, ref n mo, ref IEnumerable<AudioMapping> on, ref string @or, ref string si, ref string sr, ref object? @add, ref string? amb, ref MilanInfo? amc, ref bool? amd, ref bool? ame, ref IDeviceSystemId amf, ref AvdeccEntity amg, ref DefaultInterpolatedStringHandler amh, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator ami, ref ControlledEntity.CompatibilityChangedEvent amj, ref InterfaceInformationMap.InterfaceInformationMapEnumerator amk, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> aml, ref la.avdecc.entity.Entity.InterfaceInformation amm, ref ushort amn, ControlledEntity amo, ulong amp, IFeatureFlagsService amq)
        {
            var amr = (ami.MoveNext() ? 1 : 0) * -2 + 110;
            c = amr;
            var ams = (AvdeccEntity)null;
            return ams;
        }

        /// <summary>
        /// Setter step for ks, read back by getEndInterfaceIsIUnknown.
        /// </summary>
        private static void getHostDllsetChannelUris(ref int c, ref int e, ref int f, AvdeccEntity i, bool m)
        {
            i.ks = m;
            e = 0;
        }

        /// <summary>
        /// Stores the given clock domain state in lf and marks the step done.
        /// </summary>
        private static void DefineUnmanagedMarshalIsValidText(ref int c, ref int e, ref int f, AvdeccEntity i, ClockDomainState m)
        {
            i.lf = m;
            e = 0;
        }
        /// <summary>
        /// Compares the value in m with the exact number 16777215: a match gives 1*1+144 = 145 in
        /// c, and any other value gives 144. The returned 0 does not depend on m.
        /// </summary>
        private static ulong ThreadPoolEnqueueWorkObjectsetTargetFrameworkName(ref int c, ref int e, ref int f, ref ulong i, ref uint m, ControlledEntity p)
        {
            int s;
            if (m == 16777215u) s = 1;else
{
      s = 0;
       }

      var r = s * 1 + 144;
            c = r;
            var t = default(ulong);
            return t;
        }
        /// <summary>
        /// Sets e to 4 without disposing the AVB interface enumerator, unlike the stream-input and
        /// audio-unit exits that dispose theirs first.
        /// </summary>
        private static void setRnggetResult(ref int c, ref int e, ref int f, Exception i, ref AvbInterfaceNodeMap.AvbInterfaceNodeMapEnumerator m, ref KeyValuePair<ushort, AvbInterfaceNode> p, ref ushort s, ref AvbInterfaceNode t, ref ushort v, ref AvbInterfaceNode ac, ConfigurationNode am, AvdeccEntity @as)
        {
            e = 4;
        }
        /// <summary>
        /// Setter step storing the given string in ke.
        /// </summary>
        private static void ReadObjectInfoOtherPhone(ref int c, ref int e, ref int f, AvdeccEntity i, string m)
        {
            i.ke = m;
            e = 0;
        }
        /// <summary>
        /// Checks the system name in the Milan dynamic state: a present name gives 0*5+131 = 131,
        /// and a null name gives 1*5+131 = 136.
        /// </summary>
        private static IDeviceSystemId CpobjgetIsAutoClass(ref int c, ref int e, ref int f, ref string? i, MilanDynamicState m)
        {
            int t;
            if (m.systemName != null) t = 0;else
                {
      t = 1;
       }

      var p = t * 5 + 131;
            c = p;
            var s = (IDeviceSystemId)null;
            return s;
        }
        /// <summary>
        /// Compares the stored Milan conformance with ResolveMilanConformance for the entity to
        /// decide whether it has changed.
        /// </summary>
        private static bool CommonTemplatesUserData(ref int c, ref int e, ref int f, AvdeccEntity i, ControlledEntity m)
        {
            // A match gives ((1-1)*-1)+259 = 259; a difference gives ((0-1)*-1)+259 = 260.
            var p = ((i.Milan == ResolveMilanConformance(m) ? 1 : 0) + -1) * -1 * 1 + 259;
            c = p;
            var s = default(bool);
            return s;
        }
        /// <summary>
        /// Getter step for ks, the flag stored by getHostDllsetChannelUris.
        /// </summary>
        private static bool getEndInterfaceIsIUnknown(ref int c, ref int e, ref int f, AvdeccEntity i)
        {
            var m = i.ks;
            e = 0;
            return m;
        }
        /// <summary>
        /// Stores the given Milan conformance in kr and finishes with e = 0.
        /// </summary>
        private static void ResourceSetGetMonthName(ref int c, ref int e, ref int f, AvdeccEntity i, MilanConformance m)
        {
            i.kr = m;
            e = 0;
        }

        /// <summary>
        /// Starts the audio cluster pass: marks configuration t active and takes the audio unit at
        /// key 0 of the entity's current configuration.
        /// </summary>
        private static AvdeccEntity NOTIFTYPECONVERTEDsetKeyStore(ref int c, ref int e, ref int f, Exception i, ref g m, ref EntityNode p, ref ushort s, ref ConfigurationNode t, ref AudioUnitNode v, ref bool ac, ref bool am, ref bool @as, ref List<AudioClusterStatic> by, ref List<AudioClusterStatic> cd, ref h cm, ref StreamPortNode cs, ref ushort @do, ref j ex, ref StreamPortNode @if, ref k @in, ref l @is, ref StreamPortNode la, ref n mo, ref IEnumerable<AudioMapping> on, ref string @or, ref string si, ref string sr, ref object? @add, ref string? amb, ref MilanInfo? amc, ref bool? amd, ref bool? ame, ref IDeviceSystemId amf, ref AvdeccEntity amg, ref DefaultInterpolatedStringHandler amh, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator ami, ref ControlledEntity.CompatibilityChangedEvent amj, ref InterfaceInformationMap.InterfaceInformationMapEnumerator amk, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> aml, ref la.avdecc.entity.Entity.InterfaceInformation amm, ref ushort amn, ControlledEntity amo, ulong amp, IFeatureFlagsService amq)
        {
            t.dynamicModel.isActiveConfiguration = true;
            var amr = m.entity.getCurrentConfigurationNode().audioUnits[0];
            v = amr;
            // Whether stream port inputs exist is used only to pick the next step, while output
            // presence is kept in ac for later steps.
            bool amz = v.streamPortInputs.Count > 0;
            bool ams = v.streamPortOutputs.Count > 0;
            ac = ams;
            // Both remaining flags, the two cluster lists and the global input and output counters
            // of m are reset, so each pass starts from empty state.
            am = false;
            @as = false;
            by = new List<AudioClusterStatic>();
            cd = new List<AudioClusterStatic>();
            m.globalInputIndex = 0u;
            m.globalOutputIndex = 0u;
            int ana;
            if (amz) ana = 0;else
                {
      ana = 1;
       }

      // Inputs present give 0*3+89 = 89; no inputs give 1*3+89 = 92.
      var amx = ana * 3 + 89;
            c = amx;
            var amy = (AvdeccEntity)null;
            return amy;
        }
        /// <summary>
        /// Getter step returning the kq flag with e = 0.
        /// </summary>
        private static bool UCOMIEnumVARIANTTypeNameFormatFlags(ref int c, ref int e, ref int f, AvdeccEntity i)
        {
            var m = i.kq;
            e = 0;
            return m;
        }

        /// <summary>
        /// Leaves the audio unit walk: the enumerator is disposed before e becomes 4.
        /// </summary>
        private static void OffsetHighGetDynamicPartitions(ref int c, ref int e, ref int f, Exception i, ref AudioUnitNodeMap.AudioUnitNodeMapEnumerator m, ref KeyValuePair<ushort, AudioUnitNode> p, ref ushort s, ref AudioUnitNode t, ref ushort v, ref AudioUnitNode ac, ConfigurationNode am, AvdeccEntity @as)
        {
            m.Dispose();
            e = 4;
        }
        /// <summary>
        /// Refreshes the Milan fields from the controlled entity: conformance through
        /// ResolveMilanConformance, and the supported version as the text of the entity's Milan
        /// compatibility version. Returns true with e = 0.
        /// </summary>
        private static bool TypeLibImportClassAttributeIDLFLAGFLCID(ref int c, ref int e, ref int f, AvdeccEntity i, ControlledEntity m)
        {
            i.Milan = ResolveMilanConformance(m);
            i.SupportedMilanVersion = m.getMilanCompatibilityVersion().to_string();
            bool p;
            p = true;
            e = 0;
            return p;
        }
        /// <summary>
        /// Getter step returning the ki flag.
        /// </summary>
        private static bool ActivatorLevelAtEntities(ref int c, ref int e, ref int f, AvdeccEntity i)
        {
            var m = i.ki;
            e = 0;
            return m;
        }

        /// <summary>
        /// Starts the configuration walk: the current configuration index goes to m and an
        /// enumerator over the entity node's configurations goes to p, then c moves to 168.
        /// </summary>
        private static void SortedListEnumeratorFromSerializedString(ref int c, ref int e, ref int f, Exception i, ref ushort m, ref ConfigurationNodeMap.ConfigurationNodeMapEnumerator p, ref KeyValuePair<ushort, ConfigurationNode> s, ref ushort t, ref ConfigurationNode v, ref ushort ac, ref string am, ControlledEntity @as, AvdeccEntity by)
        {
            var cs = @as.getEntityNode().configurations;
            var cd = @as.getCurrentConfigurationIndex();
            m = cd;
            var cm = cs.GetEnumerator();
            p = cm;
            c = 168;
        }
        /// <summary>
        /// Resets the Milan conformance to Invalid and finishes with e = 0.
        /// </summary>
        private static void getCurrentContextMethodAttributes(ref int c, ref int e, ref int f, AvdeccEntity i)
        {
            i.Milan = MilanConformance.Invalid;
            e = 0;
        }

        /// <summary>
        /// Setter step for kh, read back by IndexerNameAttributeSpecialPermissionSetFlag.
        /// </summary>
        private static void SecurityRuleSetSEHException(ref int c, ref int e, ref int f, AvdeccEntity i, bool m)
        {
            i.kh = m;
            e = 0;
        }

        /// <summary>
        /// Sets e to 4 and f to 114 and returns null; none of the audio mapping or interface locals
        /// are changed.
        /// </summary>
        private static AvdeccEntity getCommandLineFilegetMaxSupportedDateTime(ref int c, ref int e, ref int f, Exception i, ref g m, ref EntityNode p, ref ushort s, ref ConfigurationNode t, ref AudioUnitNode v, ref bool ac, ref bool am, ref bool @as, ref List<AudioClusterStatic> by, ref List<AudioClusterStatic> cd, ref h cm, ref StreamPortNode cs, ref ushort @do, ref j ex, ref StreamPortNode @if, ref k @in, ref l @is, ref StreamPortNode la, ref n mo, ref IEnumerable<AudioMapping> on, ref string @or, ref string si, ref string sr, ref object? @add, ref string? amb, ref MilanInfo? amc, ref bool? amd, ref bool? ame, ref IDeviceSystemId amf, ref AvdeccEntity amg, ref DefaultInterpolatedStringHandler amh, ref CompatibilityChangedEvents.CompatibilityChangedEventsEnumerator ami, ref ControlledEntity.CompatibilityChangedEvent amj, ref InterfaceInformationMap.InterfaceInformationMapEnumerator amk, ref KeyValuePair<ushort, la.avdecc.entity.Entity.InterfaceInformation> aml, ref la.avdecc.entity.Entity.InterfaceInformation amm, ref ushort amn, ControlledEntity amo, ulong amp, IFeatureFlagsService amq)
        {
            e = 4;
            f = 114;
            var amr = (AvdeccEntity)null;
            return amr;
        }
        /// <summary>
        /// Sets e to 4 and leaves the audio unit enumerator undisposed, unlike
        /// OffsetHighGetDynamicPartitions.
        /// </summary>
        private static void getObservedWriteData(ref int c, ref int e, ref int f, Exception i, ref AudioUnitNodeMap.AudioUnitNodeMapEnumerator m, ref KeyValuePair<ushort, AudioUnitNode> p, ref ushort s, ref AudioUnitNode t, ref ushort v, ref AudioUnitNode ac, ConfigurationNode am, AvdeccEntity @as)
        {
            e = 4;
        }
        /// <summary>
        /// Getter step for kh, the flag written by SecurityRuleSetSEHException.
        /// </summary>
        private static bool IndexerNameAttributeSpecialPermissionSetFlag(ref int c, ref int e, ref int f, AvdeccEntity i)
        {
            var m = i.kh;
            e = 0;
            return m;
        }

        private static void TrustedComputingBasesetKeyStore(ref int c, ref int e, ref int f, Exception i, ref ClockDomainNodeMap.ClockDomainNodeMapEnumerator m, ref o p, ref KeyValuePair<ushort, ClockDomainNode> s, ref ushort t, ref ClockDomainNode v, ref ClockDomain ac, ref List<IClockSource?> am, ref DescriptorVector.DescriptorVectorEnumerator @as, ref ushort by, ref IClockSource cd, ref IClockSource? cm, ref object cs, ref InternalClockSource @do, ref int ex, ref Span<IClockSource?> @if, ref MediaClockChainDeque @in, ConfigurationNode @is, AvdeccEntity la, ControlledEntity mo)
        {
            am = new List<IClockSource?>();
            @as = p.clockDomainNode.staticModel.clockSources.GetEnumerator();
            c = 226;
        }
        /// <summary>
        /// Stores the given audio cluster list in kj; the list reference itself is stored.
        /// </summary>
        private static void SkipSecurityChecksDiscretionaryAclPresent(ref int c, ref int e, ref int f, AvdeccEntity i, List<AudioClusterStatic> m)
        {
            i.kj = m;
            e = 0;
        }
        /// <summary>
        /// Copies the incoming string cm into t for the configuration-name steps that follow, then
        /// moves c to 186.
        /// </summary>
        private static bool getNewLineSelfAffectingProcessMgmt(ref int c, ref int e, ref int f, ref IConfiguration i, ref ConfigurationNode m, ref string p, ref LocalizedStringReference s, ref string t, ref AvdeccFixedString v, ref DefaultInterpolatedStringHandler ac, ref object? am, AvdeccEntity @as, ushort by, ControlledEntity cd, string cm)
        {
            var cs = cm;
            t = cs;
            c = 186;
            var @do = default(bool);
            return @do;
        }

        /// <summary>
        /// Ends the configuration walk: the configuration enumerator is disposed first, then e is
        /// set to 3.
        /// </summary>
        private static void setRenewalTimeTask(ref int c, ref int e, ref int f, Exception i, ref ushort m, ref ConfigurationNodeMap.ConfigurationNodeMapEnumerator p, ref KeyValuePair<ushort, ConfigurationNode> s, ref ushort t, ref ConfigurationNode v, ref ushort ac, ref string am, ControlledEntity @as, AvdeccEntity by)
        {
            p.Dispose();
            e = 3;
        }
        /// <summary>
        /// Finishes with false and e = 0 without reading its inputs.
        /// </summary>
        private static bool ReflectionExtensionsSafeArrayUserDefinedSubType(ref int c, ref int e, ref int f, ref IConfiguration i, ref ConfigurationNode m, ref string p, ref LocalizedStringReference s, ref string t, ref AvdeccFixedString v, ref DefaultInterpolatedStringHandler ac, ref object? am, AvdeccEntity @as, ushort by, ControlledEntity cd, string cm)
        {
            var cs = false;
            e = 0;
            return cs;
        }
        /// <summary>
        /// Only the Active status counts; any other status returns false.
        /// </summary>
        private static bool TaskSchedulerAwaitTaskContinuationCOMServerEntryFieldId(ref int c, ref int e, ref int f, MediaClockChainNode.Status i)
        {
            var m = i == MediaClockChainNode.Status.Active;
            e = 0;
            return m;
        }
        /// <summary>
        /// Setter step storing the flag in ky.
        /// </summary>
        private static void ISCIIDecodergetEnvoySinks(ref int c, ref int e, ref int f, AvdeccEntity i, bool m)
        {
            i.ky = m;
            e = 0;
        }
        /// <summary>
        /// Starts building a clock source: a new q copies the static model from the clock source
        /// node, and the node's object name becomes a managed string in m.
        /// </summary>
        private static IClockSource GetFileNameLoadModule(ref int c, ref int e, ref int f, ref q i, ref string m, ref ClockSourceType p, ClockSourceNode s, ControlledEntity t, AvdeccEntity v)
        {
            i = new q();
            i.staticModel = s.staticModel;
            var am = s.dynamicModel.objectName.toString();
            m = am;
            int cd;
            if (m.Length == 0) cd = 0;else
                {
      cd = 1;
       }

      // An empty name gives 0*1+245 = 245 in c, and a non-empty name gives 246, so later steps can
      // tell named sources from unnamed ones.
      var @as = cd * 1 + 245;
            c = @as;
            var by = (IClockSource)null;
            return by;
        }
        /// <summary>
        /// Tests the stream-output enumerator for null before it is used: present gives 0*1+210 =
        /// 210 in c, and null gives 211.
        /// </summary>
        private static void ClaimValueTypesReadToEndAsyncd(ref int c, ref int e, ref int f, Exception i, ref StreamOutputNodeMap.StreamOutputNodeMapEnumerator m, ref KeyValuePair<ushort, StreamOutputNode> p, ref ushort s, ref StreamOutputNode t, ref bool? v, ref bool? ac, ConfigurationNode am, AvdeccEntity @as, ControlledEntity by, IFeatureFlagsService cd)
        {
            int cs;
            if (m != null) cs = 0;else
                {
      cs = 1;
       }

      var cm = cs * 1 + 210;
            c = cm;
        }

        /// <summary>
        /// Builds an ExternalClockSource from the node's descriptor index and the name already
        /// stored in m, so the naming step must run first; finishes with e = 0.
        /// </summary>
        private static IClockSource StopRequestedTime(ref int c, ref int e, ref int f, ref q i, ref string m, ref ClockSourceType p, ClockSourceNode s, ControlledEntity t, AvdeccEntity v)
        {
            var ac = new ExternalClockSource(s.descriptorIndex, m);
            e = 0;
            return ac;
        }
    }
}
