/*
 * Turns message-center log entries into notifications through a chain of small static steps. The
 * steps share their working state through ref parameters, and each one writes the number of the
 * next step into state. Type-check steps cast the incoming MessageCenterLog to one concrete log
 * type, keep the result in the matching ref slot, and choose between two neighbouring state
 * numbers depending on whether the cast succeeded. Conversion steps build
 * MessageCenterNotification values with the service's Build or CreateMessageCenterLogWithEntity,
 * and either store them in notifications or return them. Other steps walk a list of pending logs
 * by index, turn each log into an enumerator of notifications stamped just before now, and advance
 * that enumerator. handlerState and resumeState are set by some steps and reset to 0 by the two
 * notification builders, so the steps only give correct results when run in the order their state
 * numbers dictate.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ControllerServiceModel.MessageCenter;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using static ElleLio.GRPC.MessageCenter;

namespace ControllerGrpc.grpc;

public partial class MessageCenterService : MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Tests whether the current log is a ControllerOnlineLog and picks the next step from the
    /// result. Like the other type-check steps, it receives the whole set of typed log slots and
    /// spans by ref, so that a cast made here stays visible to the conversion step that runs later.
    /// </summary>
    private static List<MessageCenterNotification> CheckControllerOnlineLogStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref int count, ref Span<MessageCenterNotification> span, ref List<MessageCenterNotification> notifications, ref EntityDiscoveredLog entityDiscoveredLog, ref Span<MessageCenterNotification> entityDiscoveredSpan, ref EntityOfflineLog entityOfflineLog, ref RedundancySameGptpGrandleaderLog sameGrandleaderLog, ref Span<MessageCenterNotification> sameGrandleaderSpan, ref RedundancySameGptpGrandleaderClearedLog sameGrandleaderClearedLog, ref Span<MessageCenterNotification> sameGrandleaderClearedSpan, ref StreamInputMsrpErrorSetLog msrpErrorSetLog, ref Span<MessageCenterNotification> msrpErrorSetSpan, ref StreamInputMsrpErrorClearedLog msrpErrorClearedLog, ref Span<MessageCenterNotification> msrpErrorClearedSpan, ref StreamInputNotLockedSetLog notLockedSetLog, ref Span<MessageCenterNotification> notLockedSetSpan, ref StreamInputNotLockedClearedLog notLockedClearedLog, ref Span<MessageCenterNotification> notLockedClearedSpan, ref ListenerConnectionLostTalkerSetLog connectionLostSetLog, ref Span<MessageCenterNotification> connectionLostSetSpan, ref ListenerConnectionLostTalkerClearLog connectionLostClearLog, ref Span<MessageCenterNotification> connectionLostClearSpan, ref ListenerRedundantConnectionLostTalkerSetLog redundantConnectionLostSetLog, ref Span<MessageCenterNotification> redundantConnectionLostSetSpan, ref ListenerRedundantConnectionLostTalkerClearLog redundantConnectionLostClearLog, ref Span<MessageCenterNotification> redundantConnectionLostClearSpan, ref CaptureLibraryVersionLog captureLibraryVersionLog, ref Span<MessageCenterNotification> captureLibraryVersionSpan, ref NetworkInterfaceLog networkInterfaceLog, ref Span<MessageCenterNotification> networkInterfaceSpan, ref EntityDowngradedToNonMilanLog downgradedLog, ref Span<MessageCenterNotification> downgradedSpan, ref DebugSystemLog debugSystemLog, ref Span<MessageCenterNotification> debugSystemSpan, ref MultipleClockDomainsError clockDomainsError, ref Span<MessageCenterNotification> clockDomainsErrorSpan, ref MultipleClockDomainsErrorCleared clockDomainsErrorCleared, ref Span<MessageCenterNotification> clockDomainsErrorClearedSpan, ref GPTPGrandleaderChanged grandleaderChanged, ref Span<MessageCenterNotification> grandleaderChangedSpan, ref MultipleGPTPGrandleadersSet grandleadersSet, ref Span<MessageCenterNotification> grandleadersSetSpan, ref MultipleGPTPGrandleadersClear grandleadersClear, ref Span<MessageCenterNotification> grandleadersClearSpan, ref GPTPGrandleaderIsNotStable grandleaderNotStable, ref Span<MessageCenterNotification> grandleaderNotStableSpan, ref PacketsStoppedArrivingSetLog packetsStoppedLog, ref Span<MessageCenterNotification> packetsStoppedSpan, ref ControllerOnlineLog controllerOnlineLog, ref Span<MessageCenterNotification> controllerOnlineSpan, ref ControllerOfflineLog controllerOfflineLog, ref Span<MessageCenterNotification> controllerOfflineSpan, ref object stateObject, ref List<MessageCenterNotification>.Enumerator enumerator, MessageCenterLog log, MessageCenterService service, ref DateTimeOffset? timestamp)
    {
        // A failed cast leaves controllerOnlineLog null rather than throwing, and the next line
        // branches on that null.
        controllerOnlineLog = log as ControllerOnlineLog;
        // Maps the cast result onto two adjacent states: a match gives 0 * 1 + 70 = 70, and a
        // mismatch gives 1 * 1 + 70 = 71.
        state = (controllerOnlineLog != null ? 0 : 1) * 1 + 70;
        // The return value is default here; the only output of this step is the new state.
        return default;
    }

    /// <summary>
    /// Adds the notification for an offline entity that still had active audio listeners, and then
    /// branches on whether that entity was streaming CRF.
    /// </summary>
    private static List<MessageCenterNotification> AddActiveAudioListenersOfflineStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref List<MessageCenterNotification> notifications, ref List<MessageCenterNotification>.Enumerator enumerator, EntityOfflineLog log, MessageCenterService service)
    {
        // The notification is built at Trace level and with null parameters, so it carries no
        // packed payload. It is appended to the shared notifications list that the earlier steps
        // prepared.
        notifications.Add(service.Build(log, MessageCenterNotificationType.EntityWithActiveAudioListenersOffline, MessageCenterNotificationLogLevel.Trace, null));
        // WasStreamingCRF true gives 0 * 1 + 101 = 101, and false gives 1 * 1 + 101 = 102. The
        // notification has already been added by the line above in both cases.
        state = (log.WasStreamingCRF ? 0 : 1) * 1 + 101;
        return default;
    }

    /// <summary>
    /// Opens a handler region for a new log entry. It touches only the handler bookkeeping and
    /// leaves state and the log data alone.
    /// </summary>
    private static void EnterNewLogEntryHandlerStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref object stateObject, ref DateTimeOffset? timestamp, ref List<MessageCenterNotification>.Enumerator enumerator, ref MessageCenterNotification notification, MessageCenterService service, MessageCenterLog log)
    {
        // Records handler 5 as active. The builder steps below set handlerState back to 0 once
        // their notification is ready.
        handlerState = 5;
        // Stores 22 as the point to continue from when the handler region is left.
        resumeState = 22;
    }

    /// <summary>
    /// Wraps a RedundancySameGptpGrandleaderClearedLog in a list that holds exactly one Info-level
    /// notification. That list then becomes the shared notifications result.
    /// </summary>
    private static List<MessageCenterNotification> ConvertSameGrandleaderClearedLogStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref int count, ref Span<MessageCenterNotification> span, ref List<MessageCenterNotification> notifications, ref EntityDiscoveredLog entityDiscoveredLog, ref Span<MessageCenterNotification> entityDiscoveredSpan, ref EntityOfflineLog entityOfflineLog, ref RedundancySameGptpGrandleaderLog sameGrandleaderLog, ref Span<MessageCenterNotification> sameGrandleaderSpan, ref RedundancySameGptpGrandleaderClearedLog sameGrandleaderClearedLog, ref Span<MessageCenterNotification> sameGrandleaderClearedSpan, ref StreamInputMsrpErrorSetLog msrpErrorSetLog, ref Span<MessageCenterNotification> msrpErrorSetSpan, ref StreamInputMsrpErrorClearedLog msrpErrorClearedLog, ref Span<MessageCenterNotification> msrpErrorClearedSpan, ref StreamInputNotLockedSetLog notLockedSetLog, ref Span<MessageCenterNotification> notLockedSetSpan, ref StreamInputNotLockedClearedLog notLockedClearedLog, ref Span<MessageCenterNotification> notLockedClearedSpan, ref ListenerConnectionLostTalkerSetLog connectionLostSetLog, ref Span<MessageCenterNotification> connectionLostSetSpan, ref ListenerConnectionLostTalkerClearLog connectionLostClearLog, ref Span<MessageCenterNotification> connectionLostClearSpan, ref ListenerRedundantConnectionLostTalkerSetLog redundantConnectionLostSetLog, ref Span<MessageCenterNotification> redundantConnectionLostSetSpan, ref ListenerRedundantConnectionLostTalkerClearLog redundantConnectionLostClearLog, ref Span<MessageCenterNotification> redundantConnectionLostClearSpan, ref CaptureLibraryVersionLog captureLibraryVersionLog, ref Span<MessageCenterNotification> captureLibraryVersionSpan, ref NetworkInterfaceLog networkInterfaceLog, ref Span<MessageCenterNotification> networkInterfaceSpan, ref EntityDowngradedToNonMilanLog downgradedLog, ref Span<MessageCenterNotification> downgradedSpan, ref DebugSystemLog debugSystemLog, ref Span<MessageCenterNotification> debugSystemSpan, ref MultipleClockDomainsError clockDomainsError, ref Span<MessageCenterNotification> clockDomainsErrorSpan, ref MultipleClockDomainsErrorCleared clockDomainsErrorCleared, ref Span<MessageCenterNotification> clockDomainsErrorClearedSpan, ref GPTPGrandleaderChanged grandleaderChanged, ref Span<MessageCenterNotification> grandleaderChangedSpan, ref MultipleGPTPGrandleadersSet grandleadersSet, ref Span<MessageCenterNotification> grandleadersSetSpan, ref MultipleGPTPGrandleadersClear grandleadersClear, ref Span<MessageCenterNotification> grandleadersClearSpan, ref GPTPGrandleaderIsNotStable grandleaderNotStable, ref Span<MessageCenterNotification> grandleaderNotStableSpan, ref PacketsStoppedArrivingSetLog packetsStoppedLog, ref Span<MessageCenterNotification> packetsStoppedSpan, ref ControllerOnlineLog controllerOnlineLog, ref Span<MessageCenterNotification> controllerOnlineSpan, ref ControllerOfflineLog controllerOfflineLog, ref Span<MessageCenterNotification> controllerOfflineSpan, ref object stateObject, ref List<MessageCenterNotification>.Enumerator enumerator, MessageCenterLog log, MessageCenterService service, ref DateTimeOffset? timestamp)
    {
        // Count is fixed at 1 because this log type produces a single notification.
        count = 1;
        // Setting the capacity to count means the SetCount call below does not need to grow the
        // backing array.
        List<MessageCenterNotification> messageCenterNotificationList = new(count);
        // SetCount raises the list length to 1 without adding anything, which leaves one default
        // (null) element in place. Without this call the span taken next would have length 0, and
        // writing index 0 would throw.
        CollectionsMarshal.SetCount(messageCenterNotificationList, count);
        // The span points straight at the list's backing storage, so a write through it changes
        // the list. The span is only valid while the list is not resized, which holds here because
        // nothing is added before the span is filled.
        var textSpan = CollectionsMarshal.AsSpan(messageCenterNotificationList);
        // Stores the span in the shared sameGrandleaderClearedSpan slot so that it stays with the
        // other per-type spans.
        sameGrandleaderClearedSpan = textSpan;
        // Overwrites the null placeholder with the real notification, built from
        // sameGrandleaderClearedLog. That slot must already hold the cast log from an earlier
        // type-check step.
        sameGrandleaderClearedSpan[0] = service.CreateMessageCenterLogWithEntity(sameGrandleaderClearedLog, MessageCenterNotificationType.RedundancySameGptpGrandleaderCleared, MessageCenterNotificationLogLevel.Info);
        List<MessageCenterNotification> messageCenterNotificationList_1 = messageCenterNotificationList;
        // Publishes the filled one-element list as the result that later steps read.
        notifications = messageCenterNotificationList_1;
        // Jumps straight to state 74 with no condition, because the list is already complete.
        state = 74;
        return default;
    }

    /// <summary>
    /// Tests whether the current log is an EntityOfflineLog and branches on the result.
    /// </summary>
    private static List<MessageCenterNotification> CheckEntityOfflineLogStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref int count, ref Span<MessageCenterNotification> span, ref List<MessageCenterNotification> notifications, ref EntityDiscoveredLog entityDiscoveredLog, ref Span<MessageCenterNotification> entityDiscoveredSpan, ref EntityOfflineLog entityOfflineLog, ref RedundancySameGptpGrandleaderLog sameGrandleaderLog, ref Span<MessageCenterNotification> sameGrandleaderSpan, ref RedundancySameGptpGrandleaderClearedLog sameGrandleaderClearedLog, ref Span<MessageCenterNotification> sameGrandleaderClearedSpan, ref StreamInputMsrpErrorSetLog msrpErrorSetLog, ref Span<MessageCenterNotification> msrpErrorSetSpan, ref StreamInputMsrpErrorClearedLog msrpErrorClearedLog, ref Span<MessageCenterNotification> msrpErrorClearedSpan, ref StreamInputNotLockedSetLog notLockedSetLog, ref Span<MessageCenterNotification> notLockedSetSpan, ref StreamInputNotLockedClearedLog notLockedClearedLog, ref Span<MessageCenterNotification> notLockedClearedSpan, ref ListenerConnectionLostTalkerSetLog connectionLostSetLog, ref Span<MessageCenterNotification> connectionLostSetSpan, ref ListenerConnectionLostTalkerClearLog connectionLostClearLog, ref Span<MessageCenterNotification> connectionLostClearSpan, ref ListenerRedundantConnectionLostTalkerSetLog redundantConnectionLostSetLog, ref Span<MessageCenterNotification> redundantConnectionLostSetSpan, ref ListenerRedundantConnectionLostTalkerClearLog redundantConnectionLostClearLog, ref Span<MessageCenterNotification> redundantConnectionLostClearSpan, ref CaptureLibraryVersionLog captureLibraryVersionLog, ref Span<MessageCenterNotification> captureLibraryVersionSpan, ref NetworkInterfaceLog networkInterfaceLog, ref Span<MessageCenterNotification> networkInterfaceSpan, ref EntityDowngradedToNonMilanLog downgradedLog, ref Span<MessageCenterNotification> downgradedSpan, ref DebugSystemLog debugSystemLog, ref Span<MessageCenterNotification> debugSystemSpan, ref MultipleClockDomainsError clockDomainsError, ref Span<MessageCenterNotification> clockDomainsErrorSpan, ref MultipleClockDomainsErrorCleared clockDomainsErrorCleared, ref Span<MessageCenterNotification> clockDomainsErrorClearedSpan, ref GPTPGrandleaderChanged grandleaderChanged, ref Span<MessageCenterNotification> grandleaderChangedSpan, ref MultipleGPTPGrandleadersSet grandleadersSet, ref Span<MessageCenterNotification> grandleadersSetSpan, ref MultipleGPTPGrandleadersClear grandleadersClear, ref Span<MessageCenterNotification> grandleadersClearSpan, ref GPTPGrandleaderIsNotStable grandleaderNotStable, ref Span<MessageCenterNotification> grandleaderNotStableSpan, ref PacketsStoppedArrivingSetLog packetsStoppedLog, ref Span<MessageCenterNotification> packetsStoppedSpan, ref ControllerOnlineLog controllerOnlineLog, ref Span<MessageCenterNotification> controllerOnlineSpan, ref ControllerOfflineLog controllerOfflineLog, ref Span<MessageCenterNotification> controllerOfflineSpan, ref object stateObject, ref List<MessageCenterNotification>.Enumerator enumerator, MessageCenterLog log, MessageCenterService service, ref DateTimeOffset? timestamp)
    {
        // Stores the cast result, or null on a mismatch, in the shared entityOfflineLog slot for
        // the steps that handle offline entities.
        entityOfflineLog = log as EntityOfflineLog;
        // A match gives state 26 and a mismatch gives 27.
        state = (entityOfflineLog != null ? 0 : 1) * 1 + 26;
        return default;
    }

    /// <summary>
    /// Builds the Info-level StreamInputNotLockedCleared notification, whose payload identifies the
    /// stream by entity and stream index.
    /// </summary>
    private static MessageCenterNotification BuildNotLockedClearedNotification(ref int state, ref int handlerState, ref int resumeState, ref MessageCenterParametersStream parameters, StreamInputNotLockedClearedLog log, MessageCenterService service)
    {
        // The parameters object is written back through ref, so it stays available to the caller
        // after this step returns.
        parameters = new MessageCenterParametersStream() { EntityId = log.EntityId, StreamIndex = log.StreamIndex };
        // Any.Pack wraps the stream parameters in a protobuf Any, which carries the message type,
        // so the receiver can unpack the payload without knowing the notification type in advance.
        var notification = service.Build(log, MessageCenterNotificationType.StreamInputNotLockedCleared, MessageCenterNotificationLogLevel.Info, Any.Pack(parameters));
        // Resets handlerState to 0 once the notification exists, which closes the handler region
        // opened for this log.
        handlerState = 0;
        return notification;
    }

    /// <summary>
    /// Decides whether another pending log remains to be converted.
    /// </summary>
    private static void CheckPendingLogIndexStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref DateTimeOffset now, ref List<MessageCenterLog> logs, ref int index, ref List<MessageCenterNotification>.Enumerator enumerator, ref MessageCenterNotification notification, MessageCenterService service, MessageCenterObserverContext context)
    {
        // If index is less than logs.Count, state becomes 1 * -8 + 15 = 7; otherwise it becomes 0
        // * -8 + 15 = 15. An empty list goes straight to 15.
        state = ((index < logs.Count) ? 1 : 0) * -8 + 15;
    }

    /// <summary>
    /// Builds the Info-level MultipleClockDomainsErrorCleared notification, whose payload carries
    /// the system identifier and name.
    /// </summary>
    private static MessageCenterNotification BuildClockDomainsErrorClearedNotification(ref int state, ref int handlerState, ref int resumeState, MessageCenterService service, MultipleClockDomainsErrorCleared log)
    {
        // SystemId and SystemName are copied from the log into a MessageCenterParametersSystemId
        // message and packed as Any, in the same way the stream builder packs its parameters.
        var notification = service.Build(log, MessageCenterNotificationType.MultipleClockDomainsErrorCleared, MessageCenterNotificationLogLevel.Info, Any.Pack(new MessageCenterParametersSystemId() { SystemId = log.SystemId, SystemName = log.SystemName }));
        // Resets handlerState to 0 after building, just as BuildNotLockedClearedNotification does.
        handlerState = 0;
        return notification;
    }

    /// <summary>
    /// Moves on to state 78 without converting or storing anything.
    /// </summary>
    private static List<MessageCenterNotification> SkipLogConversionStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref int count, ref Span<MessageCenterNotification> span, ref List<MessageCenterNotification> notifications, ref EntityDiscoveredLog entityDiscoveredLog, ref Span<MessageCenterNotification> entityDiscoveredSpan, ref EntityOfflineLog entityOfflineLog, ref RedundancySameGptpGrandleaderLog sameGrandleaderLog, ref Span<MessageCenterNotification> sameGrandleaderSpan, ref RedundancySameGptpGrandleaderClearedLog sameGrandleaderClearedLog, ref Span<MessageCenterNotification> sameGrandleaderClearedSpan, ref StreamInputMsrpErrorSetLog msrpErrorSetLog, ref Span<MessageCenterNotification> msrpErrorSetSpan, ref StreamInputMsrpErrorClearedLog msrpErrorClearedLog, ref Span<MessageCenterNotification> msrpErrorClearedSpan, ref StreamInputNotLockedSetLog notLockedSetLog, ref Span<MessageCenterNotification> notLockedSetSpan, ref StreamInputNotLockedClearedLog notLockedClearedLog, ref Span<MessageCenterNotification> notLockedClearedSpan, ref ListenerConnectionLostTalkerSetLog connectionLostSetLog, ref Span<MessageCenterNotification> connectionLostSetSpan, ref ListenerConnectionLostTalkerClearLog connectionLostClearLog, ref Span<MessageCenterNotification> connectionLostClearSpan, ref ListenerRedundantConnectionLostTalkerSetLog redundantConnectionLostSetLog, ref Span<MessageCenterNotification> redundantConnectionLostSetSpan, ref ListenerRedundantConnectionLostTalkerClearLog redundantConnectionLostClearLog, ref Span<MessageCenterNotification> redundantConnectionLostClearSpan, ref CaptureLibraryVersionLog captureLibraryVersionLog, ref Span<MessageCenterNotification> captureLibraryVersionSpan, ref NetworkInterfaceLog networkInterfaceLog, ref Span<MessageCenterNotification> networkInterfaceSpan, ref EntityDowngradedToNonMilanLog downgradedLog, ref Span<MessageCenterNotification> downgradedSpan, ref DebugSystemLog debugSystemLog, ref Span<MessageCenterNotification> debugSystemSpan, ref MultipleClockDomainsError clockDomainsError, ref Span<MessageCenterNotification> clockDomainsErrorSpan, ref MultipleClockDomainsErrorCleared clockDomainsErrorCleared, ref Span<MessageCenterNotification> clockDomainsErrorClearedSpan, ref GPTPGrandleaderChanged grandleaderChanged, ref Span<MessageCenterNotification> grandleaderChangedSpan, ref MultipleGPTPGrandleadersSet grandleadersSet, ref Span<MessageCenterNotification> grandleadersSetSpan, ref MultipleGPTPGrandleadersClear grandleadersClear, ref Span<MessageCenterNotification> grandleadersClearSpan, ref GPTPGrandleaderIsNotStable grandleaderNotStable, ref Span<MessageCenterNotification> grandleaderNotStableSpan, ref PacketsStoppedArrivingSetLog packetsStoppedLog, ref Span<MessageCenterNotification> packetsStoppedSpan, ref ControllerOnlineLog controllerOnlineLog, ref Span<MessageCenterNotification> controllerOnlineSpan, ref ControllerOfflineLog controllerOfflineLog, ref Span<MessageCenterNotification> controllerOfflineSpan, ref object stateObject, ref List<MessageCenterNotification>.Enumerator enumerator, MessageCenterLog log, MessageCenterService service, ref DateTimeOffset? timestamp)
    {
        // Leaves notifications and all typed slots as they were; only the step number changes.
        state = 78;
        return default;
    }

    /// <summary>
    /// Advances the enumerator over offline notifications and branches on whether it produced
    /// another item.
    /// </summary>
    private static List<MessageCenterNotification> MoveNextOfflineNotificationStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref List<MessageCenterNotification> notifications, ref List<MessageCenterNotification>.Enumerator enumerator, EntityOfflineLog log, MessageCenterService service)
    {
        // If MoveNext returns true, state becomes 1 * -2 + 106 = 104; once the enumerator is
        // exhausted, it becomes 0 * -2 + 106 = 106.
        state = (enumerator.MoveNext() ? 1 : 0) * -2 + 106;
        return default;
    }

    /// <summary>
    /// Converts the pending log at index into a sequence of notifications and stores that
    /// sequence's enumerator for the next steps to walk.
    /// </summary>
    private static void ConvertPendingLogStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref DateTimeOffset now, ref List<MessageCenterLog> logs, ref int index, ref List<MessageCenterNotification>.Enumerator enumerator, ref MessageCenterNotification notification, MessageCenterService service, MessageCenterObserverContext context)
    {
        // Each log is stamped (index - logs.Count) milliseconds before now. With 3 logs, index 0
        // gets now - 3 ms and index 2 gets now - 1 ms, so every stamp falls before now and the
        // stamps rise in list order. The caller must keep index below logs.Count, which
        // CheckPendingLogIndexStep checks by sending the flow to state 7.
        var notificationEnumerator = service.MessageCenterLogToNotification(logs[index], now.AddMilliseconds(index - logs.Count)).GetEnumerator();
        { enumerator = notificationEnumerator; state = 8; }
    }

    /// <summary>
    /// Tests whether the current log is a ListenerRedundantConnectionLostTalkerSetLog and branches
    /// on the result.
    /// </summary>
    private static List<MessageCenterNotification> CheckRedundantConnectionLostSetLogStep(ref int state, ref int handlerState, ref int resumeState, Exception exception, ref int count, ref Span<MessageCenterNotification> span, ref List<MessageCenterNotification> notifications, ref EntityDiscoveredLog entityDiscoveredLog, ref Span<MessageCenterNotification> entityDiscoveredSpan, ref EntityOfflineLog entityOfflineLog, ref RedundancySameGptpGrandleaderLog sameGrandleaderLog, ref Span<MessageCenterNotification> sameGrandleaderSpan, ref RedundancySameGptpGrandleaderClearedLog sameGrandleaderClearedLog, ref Span<MessageCenterNotification> sameGrandleaderClearedSpan, ref StreamInputMsrpErrorSetLog msrpErrorSetLog, ref Span<MessageCenterNotification> msrpErrorSetSpan, ref StreamInputMsrpErrorClearedLog msrpErrorClearedLog, ref Span<MessageCenterNotification> msrpErrorClearedSpan, ref StreamInputNotLockedSetLog notLockedSetLog, ref Span<MessageCenterNotification> notLockedSetSpan, ref StreamInputNotLockedClearedLog notLockedClearedLog, ref Span<MessageCenterNotification> notLockedClearedSpan, ref ListenerConnectionLostTalkerSetLog connectionLostSetLog, ref Span<MessageCenterNotification> connectionLostSetSpan, ref ListenerConnectionLostTalkerClearLog connectionLostClearLog, ref Span<MessageCenterNotification> connectionLostClearSpan, ref ListenerRedundantConnectionLostTalkerSetLog redundantConnectionLostSetLog, ref Span<MessageCenterNotification> redundantConnectionLostSetSpan, ref ListenerRedundantConnectionLostTalkerClearLog redundantConnectionLostClearLog, ref Span<MessageCenterNotification> redundantConnectionLostClearSpan, ref CaptureLibraryVersionLog captureLibraryVersionLog, ref Span<MessageCenterNotification> captureLibraryVersionSpan, ref NetworkInterfaceLog networkInterfaceLog, ref Span<MessageCenterNotification> networkInterfaceSpan, ref EntityDowngradedToNonMilanLog downgradedLog, ref Span<MessageCenterNotification> downgradedSpan, ref DebugSystemLog debugSystemLog, ref Span<MessageCenterNotification> debugSystemSpan, ref MultipleClockDomainsError clockDomainsError, ref Span<MessageCenterNotification> clockDomainsErrorSpan, ref MultipleClockDomainsErrorCleared clockDomainsErrorCleared, ref Span<MessageCenterNotification> clockDomainsErrorClearedSpan, ref GPTPGrandleaderChanged grandleaderChanged, ref Span<MessageCenterNotification> grandleaderChangedSpan, ref MultipleGPTPGrandleadersSet grandleadersSet, ref Span<MessageCenterNotification> grandleadersSetSpan, ref MultipleGPTPGrandleadersClear grandleadersClear, ref Span<MessageCenterNotification> grandleadersClearSpan, ref GPTPGrandleaderIsNotStable grandleaderNotStable, ref Span<MessageCenterNotification> grandleaderNotStableSpan, ref PacketsStoppedArrivingSetLog packetsStoppedLog, ref Span<MessageCenterNotification> packetsStoppedSpan, ref ControllerOnlineLog controllerOnlineLog, ref Span<MessageCenterNotification> controllerOnlineSpan, ref ControllerOfflineLog controllerOfflineLog, ref Span<MessageCenterNotification> controllerOfflineSpan, ref object stateObject, ref List<MessageCenterNotification>.Enumerator enumerator, MessageCenterLog log, MessageCenterService service, ref DateTimeOffset? timestamp)
    {
        // Keeps the cast result in the shared slot that the matching conversion step reads.
        redundantConnectionLostSetLog = log as ListenerRedundantConnectionLostTalkerSetLog;
        // A match gives state 44 and a mismatch gives 45, following the same two-way formula as
        // the other type checks.
        state = (redundantConnectionLostSetLog != null ? 0 : 1) * 1 + 44;
        return default;
    }
}
