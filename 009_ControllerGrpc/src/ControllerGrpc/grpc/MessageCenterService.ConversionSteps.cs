using ControllerServiceModel.MessageCenter;
using Google.Protobuf.WellKnownTypes;

using Grpc.Core;

using ElleLio.GRPC;

using NLog;

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ControllerGrpc.grpc
{
    public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
    {
        /// <summary>
        /// A state step of the log-to-notification conversion. All state passes through ref
        /// parameters, and the caller's state variable e chooses the next step.
        /// </summary>
        private static List<MessageCenterNotification> BeginNotificationEnumerationStep(ref int e, ref int i, ref int k, Exception m, ref int o, ref Span<MessageCenterNotification> r, ref List<MessageCenterNotification> s, ref EntityDiscoveredLog @as, ref Span<MessageCenterNotification> by, ref EntityOfflineLog cd, ref RedundancySameGptpGrandleaderLog cs, ref Span<MessageCenterNotification> @do, ref RedundancySameGptpGrandleaderClearedLog ev, ref Span<MessageCenterNotification> ex, ref StreamInputMsrpErrorSetLog @if, ref Span<MessageCenterNotification> @in, ref StreamInputMsrpErrorClearedLog @is, ref Span<MessageCenterNotification> on, ref StreamInputNotLockedSetLog @or, ref Span<MessageCenterNotification> @add, ref StreamInputNotLockedClearedLog @and, ref Span<MessageCenterNotification> ank, ref ListenerConnectionLostTalkerSetLog anl, ref Span<MessageCenterNotification> anm, ref ListenerConnectionLostTalkerClearLog ann, ref Span<MessageCenterNotification> ano, ref ListenerRedundantConnectionLostTalkerSetLog anp, ref Span<MessageCenterNotification> anq, ref ListenerRedundantConnectionLostTalkerClearLog anr, ref Span<MessageCenterNotification> ans, ref CaptureLibraryVersionLog ant, ref Span<MessageCenterNotification> anu, ref NetworkInterfaceLog anv, ref Span<MessageCenterNotification> anw, ref EntityDowngradedToNonMilanLog anx, ref Span<MessageCenterNotification> any, ref DebugSystemLog anz, ref Span<MessageCenterNotification> aoa, ref MultipleClockDomainsError aob, ref Span<MessageCenterNotification> aoc, ref MultipleClockDomainsErrorCleared aod, ref Span<MessageCenterNotification> aoe, ref GPTPGrandleaderChanged aof, ref Span<MessageCenterNotification> aog, ref MultipleGPTPGrandleadersSet aoh, ref Span<MessageCenterNotification> aoi, ref MultipleGPTPGrandleadersClear aoj, ref Span<MessageCenterNotification> aok, ref GPTPGrandleaderIsNotStable aol, ref Span<MessageCenterNotification> aom, ref PacketsStoppedArrivingSetLog aon, ref Span<MessageCenterNotification> aoo, ref ControllerOnlineLog aop, ref Span<MessageCenterNotification> aoq, ref ControllerOfflineLog aor, ref Span<MessageCenterNotification> aos, ref object aot, ref List<MessageCenterNotification>.Enumerator aou, MessageCenterLog aov, MessageCenterService aow, ref DateTimeOffset? aox)
        {
            // The enumerator over s is copied into aou so that later states can go on walking the
            // same list. Because List<T>.Enumerator is a struct, it is the ref parameter, and not
            // the local, that keeps its position between calls. Calling GetEnumerator again would
            // start from the first element.
            List<MessageCenterNotification>.Enumerator enumerator = s.GetEnumerator(); aou = enumerator;
            // After state 76 the caller goes on iterating aou, and the returned null is not a
            // result.
            e = 76;
            List<MessageCenterNotification> result = default; return result;
        }
        /// <summary>
        /// A state step for EntityOfflineLog, which only picks the next state from s. The returned
        /// list is always null.
        /// </summary>
        private static List<MessageCenterNotification> CheckWasStreamingAudioStep(ref int e, ref int i, ref int k, Exception m, ref List<MessageCenterNotification> o, ref List<MessageCenterNotification>.Enumerator r, EntityOfflineLog s, MessageCenterService @as)
        {
            // The next state depends on whether the device was streaming audio: 99 when
            // WasStreamingAudio is true, 100 when it is false.
            e = (s.WasStreamingAudio ? 0 : 1) * 1 + 99;
            List<MessageCenterNotification> result = default; return result;
        }
        /// <summary>
        /// A state step that checks whether the log is MultipleGPTPGrandleadersSet and picks the
        /// next state from the result.
        /// </summary>
        private static List<MessageCenterNotification> CheckMultipleGrandleadersSetStep(ref int e, ref int i, ref int k, Exception m, ref int o, ref Span<MessageCenterNotification> r, ref List<MessageCenterNotification> s, ref EntityDiscoveredLog @as, ref Span<MessageCenterNotification> by, ref EntityOfflineLog cd, ref RedundancySameGptpGrandleaderLog cs, ref Span<MessageCenterNotification> @do, ref RedundancySameGptpGrandleaderClearedLog ev, ref Span<MessageCenterNotification> ex, ref StreamInputMsrpErrorSetLog @if, ref Span<MessageCenterNotification> @in, ref StreamInputMsrpErrorClearedLog @is, ref Span<MessageCenterNotification> on, ref StreamInputNotLockedSetLog @or, ref Span<MessageCenterNotification> @add, ref StreamInputNotLockedClearedLog @and, ref Span<MessageCenterNotification> ank, ref ListenerConnectionLostTalkerSetLog anl, ref Span<MessageCenterNotification> anm, ref ListenerConnectionLostTalkerClearLog ann, ref Span<MessageCenterNotification> ano, ref ListenerRedundantConnectionLostTalkerSetLog anp, ref Span<MessageCenterNotification> anq, ref ListenerRedundantConnectionLostTalkerClearLog anr, ref Span<MessageCenterNotification> ans, ref CaptureLibraryVersionLog ant, ref Span<MessageCenterNotification> anu, ref NetworkInterfaceLog anv, ref Span<MessageCenterNotification> anw, ref EntityDowngradedToNonMilanLog anx, ref Span<MessageCenterNotification> any, ref DebugSystemLog anz, ref Span<MessageCenterNotification> aoa, ref MultipleClockDomainsError aob, ref Span<MessageCenterNotification> aoc, ref MultipleClockDomainsErrorCleared aod, ref Span<MessageCenterNotification> aoe, ref GPTPGrandleaderChanged aof, ref Span<MessageCenterNotification> aog, ref MultipleGPTPGrandleadersSet aoh, ref Span<MessageCenterNotification> aoi, ref MultipleGPTPGrandleadersClear aoj, ref Span<MessageCenterNotification> aok, ref GPTPGrandleaderIsNotStable aol, ref Span<MessageCenterNotification> aom, ref PacketsStoppedArrivingSetLog aon, ref Span<MessageCenterNotification> aoo, ref ControllerOnlineLog aop, ref Span<MessageCenterNotification> aoq, ref ControllerOfflineLog aor, ref Span<MessageCenterNotification> aos, ref object aot, ref List<MessageCenterNotification>.Enumerator aou, MessageCenterLog aov, MessageCenterService aow, ref DateTimeOffset? aox)
        {
            aoh = aov as MultipleGPTPGrandleadersSet;
            // A successful cast selects state 62 and a failed cast selects 63. aoh is written
            // before e, so the state reached by 62 can read the cast result without casting again.
            e = (aoh != null ? 0 : 1) * 1 + 62;
            List<MessageCenterNotification> result = default; return result;
        }
        private static List<MessageCenterNotification> EnterLogConversionHandlerStep(ref int e, ref int i, ref int k, Exception m, ref int o, ref Span<MessageCenterNotification> r, ref List<MessageCenterNotification> s, ref EntityDiscoveredLog @as, ref Span<MessageCenterNotification> by, ref EntityOfflineLog cd, ref RedundancySameGptpGrandleaderLog cs, ref Span<MessageCenterNotification> @do, ref RedundancySameGptpGrandleaderClearedLog ev, ref Span<MessageCenterNotification> ex, ref StreamInputMsrpErrorSetLog @if, ref Span<MessageCenterNotification> @in, ref StreamInputMsrpErrorClearedLog @is, ref Span<MessageCenterNotification> on, ref StreamInputNotLockedSetLog @or, ref Span<MessageCenterNotification> @add, ref StreamInputNotLockedClearedLog @and, ref Span<MessageCenterNotification> ank, ref ListenerConnectionLostTalkerSetLog anl, ref Span<MessageCenterNotification> anm, ref ListenerConnectionLostTalkerClearLog ann, ref Span<MessageCenterNotification> ano, ref ListenerRedundantConnectionLostTalkerSetLog anp, ref Span<MessageCenterNotification> anq, ref ListenerRedundantConnectionLostTalkerClearLog anr, ref Span<MessageCenterNotification> ans, ref CaptureLibraryVersionLog ant, ref Span<MessageCenterNotification> anu, ref NetworkInterfaceLog anv, ref Span<MessageCenterNotification> anw, ref EntityDowngradedToNonMilanLog anx, ref Span<MessageCenterNotification> any, ref DebugSystemLog anz, ref Span<MessageCenterNotification> aoa, ref MultipleClockDomainsError aob, ref Span<MessageCenterNotification> aoc, ref MultipleClockDomainsErrorCleared aod, ref Span<MessageCenterNotification> aoe, ref GPTPGrandleaderChanged aof, ref Span<MessageCenterNotification> aog, ref MultipleGPTPGrandleadersSet aoh, ref Span<MessageCenterNotification> aoi, ref MultipleGPTPGrandleadersClear aoj, ref Span<MessageCenterNotification> aok, ref GPTPGrandleaderIsNotStable aol, ref Span<MessageCenterNotification> aom, ref PacketsStoppedArrivingSetLog aon, ref Span<MessageCenterNotification> aoo, ref ControllerOnlineLog aop, ref Span<MessageCenterNotification> aoq, ref ControllerOfflineLog aor, ref Span<MessageCenterNotification> aos, ref object aot, ref List<MessageCenterNotification>.Enumerator aou, MessageCenterLog aov, MessageCenterService aow, ref DateTimeOffset? aox)
        {
            // Only i and k change, to 5 and 81. e is left as it is, so the caller decides the next
            // step from these values. The null return carries no list.
            i = 5; k = 81; List<MessageCenterNotification> result = default; return result;
        }
        private static MessageCenterNotification BuildClockDomainsErrorNotification(ref int e, ref int i, ref int k, MessageCenterService m, MultipleClockDomainsError o)
        {
            // The clock domain error is reported at Warning level, with the system's id and name
            // packed as Any parameters. i is reset to 0 after the build, and the notification is
            // the return value, not left in an out slot.
            MessageCenterNotification notification = m.Build(o, MessageCenterNotificationType.MultipleClockDomainsErrorSet, MessageCenterNotificationLogLevel.Warning, Any.Pack(new MessageCenterParametersSystemId() { SystemId = o.SystemId, SystemName = o.SystemName })); i = 0; return notification;
        }
        /// <summary>
        /// Wraps a NetworkInterfaceLog as a single Info notification of type
        /// NetworkInterfaceDiscovered.
        /// </summary>
        private static List<MessageCenterNotification> ConvertNetworkInterfaceLogStep(ref int e, ref int i, ref int k, Exception m, ref int o, ref Span<MessageCenterNotification> r, ref List<MessageCenterNotification> s, ref EntityDiscoveredLog @as, ref Span<MessageCenterNotification> by, ref EntityOfflineLog cd, ref RedundancySameGptpGrandleaderLog cs, ref Span<MessageCenterNotification> @do, ref RedundancySameGptpGrandleaderClearedLog ev, ref Span<MessageCenterNotification> ex, ref StreamInputMsrpErrorSetLog @if, ref Span<MessageCenterNotification> @in, ref StreamInputMsrpErrorClearedLog @is, ref Span<MessageCenterNotification> on, ref StreamInputNotLockedSetLog @or, ref Span<MessageCenterNotification> @add, ref StreamInputNotLockedClearedLog @and, ref Span<MessageCenterNotification> ank, ref ListenerConnectionLostTalkerSetLog anl, ref Span<MessageCenterNotification> anm, ref ListenerConnectionLostTalkerClearLog ann, ref Span<MessageCenterNotification> ano, ref ListenerRedundantConnectionLostTalkerSetLog anp, ref Span<MessageCenterNotification> anq, ref ListenerRedundantConnectionLostTalkerClearLog anr, ref Span<MessageCenterNotification> ans, ref CaptureLibraryVersionLog ant, ref Span<MessageCenterNotification> anu, ref NetworkInterfaceLog anv, ref Span<MessageCenterNotification> anw, ref EntityDowngradedToNonMilanLog anx, ref Span<MessageCenterNotification> any, ref DebugSystemLog anz, ref Span<MessageCenterNotification> aoa, ref MultipleClockDomainsError aob, ref Span<MessageCenterNotification> aoc, ref MultipleClockDomainsErrorCleared aod, ref Span<MessageCenterNotification> aoe, ref GPTPGrandleaderChanged aof, ref Span<MessageCenterNotification> aog, ref MultipleGPTPGrandleadersSet aoh, ref Span<MessageCenterNotification> aoi, ref MultipleGPTPGrandleadersClear aoj, ref Span<MessageCenterNotification> aok, ref GPTPGrandleaderIsNotStable aol, ref Span<MessageCenterNotification> aom, ref PacketsStoppedArrivingSetLog aon, ref Span<MessageCenterNotification> aoo, ref ControllerOnlineLog aop, ref Span<MessageCenterNotification> aoq, ref ControllerOfflineLog aor, ref Span<MessageCenterNotification> aos, ref object aot, ref List<MessageCenterNotification>.Enumerator aou, MessageCenterLog aov, MessageCenterService aow, ref DateTimeOffset? aox)
        {
            o = 1;
            List<MessageCenterNotification> notifications = new List<MessageCenterNotification>(o);
            // SetCount makes the list length 1 before AsSpan, so index 0 can be written directly.
            // Without it the span would be empty and the store would throw
            // IndexOutOfRangeException. The slot stays null until the notification is assigned.
            CollectionsMarshal.SetCount(notifications, o);
            Span<MessageCenterNotification> span = CollectionsMarshal.AsSpan(notifications);
            anw = span;
            // The one-element list goes out through s, not through the return value, which is
            // always null here. State 74 is the step that reads s. The network interface
            // notification uses Info level, unlike the warning-level GPTP and clock domain cases.
            anw[0] = aow.CreateMessageCenterLogWithText(anv, MessageCenterNotificationType.NetworkInterfaceDiscovered, MessageCenterNotificationLogLevel.Info); List<MessageCenterNotification> created = notifications; s = created; e = 74; List<MessageCenterNotification> result = default; return result;
        }
        /// <summary>
        /// Wraps a GPTPGrandleaderIsNotStable log as a single Warning notification.
        /// </summary>
        private static List<MessageCenterNotification> ConvertGrandleaderNotStableLogStep(ref int e, ref int i, ref int k, Exception m, ref int o, ref Span<MessageCenterNotification> r, ref List<MessageCenterNotification> s, ref EntityDiscoveredLog @as, ref Span<MessageCenterNotification> by, ref EntityOfflineLog cd, ref RedundancySameGptpGrandleaderLog cs, ref Span<MessageCenterNotification> @do, ref RedundancySameGptpGrandleaderClearedLog ev, ref Span<MessageCenterNotification> ex, ref StreamInputMsrpErrorSetLog @if, ref Span<MessageCenterNotification> @in, ref StreamInputMsrpErrorClearedLog @is, ref Span<MessageCenterNotification> on, ref StreamInputNotLockedSetLog @or, ref Span<MessageCenterNotification> @add, ref StreamInputNotLockedClearedLog @and, ref Span<MessageCenterNotification> ank, ref ListenerConnectionLostTalkerSetLog anl, ref Span<MessageCenterNotification> anm, ref ListenerConnectionLostTalkerClearLog ann, ref Span<MessageCenterNotification> ano, ref ListenerRedundantConnectionLostTalkerSetLog anp, ref Span<MessageCenterNotification> anq, ref ListenerRedundantConnectionLostTalkerClearLog anr, ref Span<MessageCenterNotification> ans, ref CaptureLibraryVersionLog ant, ref Span<MessageCenterNotification> anu, ref NetworkInterfaceLog anv, ref Span<MessageCenterNotification> anw, ref EntityDowngradedToNonMilanLog anx, ref Span<MessageCenterNotification> any, ref DebugSystemLog anz, ref Span<MessageCenterNotification> aoa, ref MultipleClockDomainsError aob, ref Span<MessageCenterNotification> aoc, ref MultipleClockDomainsErrorCleared aod, ref Span<MessageCenterNotification> aoe, ref GPTPGrandleaderChanged aof, ref Span<MessageCenterNotification> aog, ref MultipleGPTPGrandleadersSet aoh, ref Span<MessageCenterNotification> aoi, ref MultipleGPTPGrandleadersClear aoj, ref Span<MessageCenterNotification> aok, ref GPTPGrandleaderIsNotStable aol, ref Span<MessageCenterNotification> aom, ref PacketsStoppedArrivingSetLog aon, ref Span<MessageCenterNotification> aoo, ref ControllerOnlineLog aop, ref Span<MessageCenterNotification> aoq, ref ControllerOfflineLog aor, ref Span<MessageCenterNotification> aos, ref object aot, ref List<MessageCenterNotification>.Enumerator aou, MessageCenterLog aov, MessageCenterService aow, ref DateTimeOffset? aox)
        {
            o = 1;
            List<MessageCenterNotification> notifications = new List<MessageCenterNotification>(o);
            // SetCount must come before AsSpan: the span only covers Count elements, so writing
            // aom[0] on an empty list would throw.
            CollectionsMarshal.SetCount(notifications, o);
            Span<MessageCenterNotification> span = CollectionsMarshal.AsSpan(notifications);
            aom = span;
            // This is built with the AVB-index parameter form, so both the interface index and the
            // entity id of the unstable grandleader travel with the warning. It then hands off to
            // state 74 through s, the same way the network interface case does.
            aom[0] = aow.CreateMessageCenterPerametersAvbIndex(aol, MessageCenterNotificationType.GptpgrandleaderIsNotStable, MessageCenterNotificationLogLevel.Warning, aol.AvbInterfaceIndex, aol.EntityId); List<MessageCenterNotification> created = notifications; s = created; e = 74; List<MessageCenterNotification> result = default; return result;
        }
    }
}
