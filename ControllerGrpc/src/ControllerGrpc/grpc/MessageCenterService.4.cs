/*
 * Turns controller log records into message center notifications and lets a caller switch debug
 * logging on or off for its own session. SetupDebugLogs stores the caller's choice on the observer
 * context it gets from the gRPC call context. CreateNotifications picks a builder method, a
 * notification type and a severity level for each kind of log record.
 * CreateMessageCenterLogWithText is one of those builders: it packs the record's text as a
 * protobuf Any and passes it to Build.
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using ControllerServiceModel.MessageCenter;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Threading.Tasks.Dataflow;

namespace ControllerGrpc.grpc;

public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Stores the caller's choice on the context returned for this call, not on the whole service,
    /// and answers at once with an empty response.
    /// </summary>
    public override Task<SetupDebugLogsResponse> SetupDebugLogs(
        SetupDebugLogsRequest request, ServerCallContext context)
    {
        var observerContext = GetObserverContext<MessageCenterObserverContext>(context);
        // This overwrites any earlier value, so a later request with Enable set to false turns
        // debug logs off again for this caller.
        observerContext.DebugLogsEnabled = request.Enable;

        // Nothing here is awaited, so Task.FromResult returns a task that is already complete.
        return Task.FromResult(new SetupDebugLogsResponse());
    }

    /// <summary>
    /// This is static, so the builder methods, which are instance methods, are reached through the
    /// service argument. Each arm checks the runtime type of the log, and the first match builds
    /// exactly one notification in a one-element list. For example, an EntityOfflineLog becomes a
    /// NetworkInterfaceDeactivated notification at Critical level. Set and cleared records come in
    /// pairs: the set side is Warning or Error, and the cleared side is always Info. A null log, or
    /// a type with no arm, matches nothing, so the switch expression throws
    /// SwitchExpressionException. Arms are tried from top to bottom, so if one listed type derives
    /// from another listed above it, the upper arm takes it.
    /// </summary>
    private static List<MessageCenterNotification> CreateNotifications(MessageCenterLog messageCenterLog, MessageCenterService service)
    {
        // To support a new log type, add an arm here with its builder, type and level. Without
        // one, that log type throws instead of being skipped.
        return messageCenterLog switch
        {
            EntityDiscoveredLog entityDiscoveredLog => [service.CreateMessageCenterLogText(
                entityDiscoveredLog, MessageCenterNotificationType.NetworkInterfaceDetected, MessageCenterNotificationLogLevel.Info)],
            EntityOfflineLog entityOfflineLog => [service.CreateMessageCenterLogText(
                entityOfflineLog, MessageCenterNotificationType.NetworkInterfaceDeactivated, MessageCenterNotificationLogLevel.Critical)],
            RedundancySameGptpGrandleaderLog redundancySameGptpGrandleaderLog => [service.CreateMessageCenterRedundancySameGptpGrandleader(
                redundancySameGptpGrandleaderLog, MessageCenterNotificationType.RedundancySameGptpGrandleader, MessageCenterNotificationLogLevel.Warning)],
            RedundancySameGptpGrandleaderClearedLog redundancySameGptpGrandleaderClearedLog => [service.CreateMessageCenterRedundancySameGptpGrandleader(
                redundancySameGptpGrandleaderClearedLog, MessageCenterNotificationType.RedundancySameGptpGrandleaderCleared, MessageCenterNotificationLogLevel.Info)],
            StreamInputMsrpErrorSetLog streamInputMsrpErrorSetLog => [service.CreateMessageCenterLogWithConnection(
                streamInputMsrpErrorSetLog, MessageCenterNotificationType.StreamInputMsrperrorSet, MessageCenterNotificationLogLevel.Error)],
            StreamInputMsrpErrorClearedLog streamInputMsrpErrorClearedLog => [service.CreateMessageCenterLogWithConnection(
                streamInputMsrpErrorClearedLog, MessageCenterNotificationType.StreamInputMsrperrorCleared, MessageCenterNotificationLogLevel.Info)],
            StreamInputNotLockedSetLog streamInputNotLockedSetLog => [service.CreateMessageCenterLogWithConnection(
                streamInputNotLockedSetLog, MessageCenterNotificationType.StreamInputNotLocked, MessageCenterNotificationLogLevel.Warning)],
            StreamInputNotLockedClearedLog streamInputNotLockedClearedLog => [service.CreateMessageCenterLogWithConnection(
                streamInputNotLockedClearedLog, MessageCenterNotificationType.StreamInputNotLockedCleared, MessageCenterNotificationLogLevel.Info)],
            ListenerConnectionLostTalkerSetLog listenerConnectionLostTalkerSetLog => [service.CreateMessageCenterLogWithConnection(
                listenerConnectionLostTalkerSetLog, MessageCenterNotificationType.ListenerConnectionLostTalkerSet, MessageCenterNotificationLogLevel.Warning)],
            ListenerConnectionLostTalkerClearLog listenerConnectionLostTalkerClearLog => [service.CreateMessageCenterLogWithConnection(
                listenerConnectionLostTalkerClearLog, MessageCenterNotificationType.ListenerConnectionLostTalkerCleared,
                MessageCenterNotificationLogLevel.Info)],
            ListenerRedundantConnectionLostTalkerSetLog listenerRedundantConnectionLostTalkerSetLog => [service.CreateMessageCenterLogWithConnection(
                listenerRedundantConnectionLostTalkerSetLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet,
                MessageCenterNotificationLogLevel.Warning)],
            ListenerRedundantConnectionLostTalkerClearLog listenerRedundantConnectionLostTalkerClearLog => [service.CreateMessageCenterLogWithConnection(
                listenerRedundantConnectionLostTalkerClearLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerCleared,
                MessageCenterNotificationLogLevel.Info)],
            CaptureLibraryVersionLog captureLibraryVersionLog => [service.CreateMessageCenterLogWithText(
                captureLibraryVersionLog, MessageCenterNotificationType.CaptureLibraryVersion, MessageCenterNotificationLogLevel.Info)],
            NetworkInterfaceLog networkInterfaceLog => [service.CreateMessageCenterLogWithText(
                networkInterfaceLog, MessageCenterNotificationType.NetworkInterfaceLog, MessageCenterNotificationLogLevel.Info)],
            EntityDowngradedToNonMilanLog entityDowngradedToNonMilanLog => [service.CreateMessageCenterLogWithDescription(
                entityDowngradedToNonMilanLog, MessageCenterNotificationType.EntityDowngradedNonMilan, MessageCenterNotificationLogLevel.Warning)],
            DebugSystemLog debugSystemLog => [service.CreateMessageCenterDebugLog(
                debugSystemLog, MessageCenterNotificationType.DebugSystemLog, MessageCenterNotificationLogLevel.Debug)],
            MultipleClockDomainsError multipleClockDomainsError => [service.CreateMessageCenterLogWithConnection(
                multipleClockDomainsError, MessageCenterNotificationType.MultipleClockDomainsError, MessageCenterNotificationLogLevel.Warning)],
            MultipleClockDomainsErrorCleared multipleClockDomainsErrorCleared => [service.CreateMessageCenterLogWithConnection(
                multipleClockDomainsErrorCleared, MessageCenterNotificationType.MultipleClockDomainsErrorCleared, MessageCenterNotificationLogLevel.Info)],
            GPTPGrandleaderChanged gptpGrandleaderChanged => [service.CreateMessageCenterGnPTPGrandleaderChanged(
                gptpGrandleaderChanged, MessageCenterNotificationType.GptpGrandleaderChanged, MessageCenterNotificationLogLevel.Warning)],
            MultipleGPTPGrandleadersSet multipleGPTPGrandleadersSet => [service.CreateMessageCenterMultipleGptpGrandleader(
                multipleGPTPGrandleadersSet, MessageCenterNotificationType.MultipleGptpGrandleaders, MessageCenterNotificationLogLevel.Warning)],
            MultipleGPTPGrandleadersClear multipleGPTPGrandleadersClear => [service.CreateMessageCenterClearGNPTPGrandLeader(
                multipleGPTPGrandleadersClear, MessageCenterNotificationType.MultipleGptpGrandleadersCleared, MessageCenterNotificationLogLevel.Info)],
            GPTPGrandleaderIsNotStable gptpGrandleaderIsNotStable => [service.CreateMessageCenterGenericLog(gptpGrandleaderIsNotStable,
                MessageCenterNotificationType.GptpGrandleaderUnstable, MessageCenterNotificationLogLevel.Warning)],
            PacketsStoppedArrivingSetLog packetsStoppedArrivingSetLog => [service.CreateMessageCenterPacketsStoppedArriving(
                packetsStoppedArrivingSetLog, MessageCenterNotificationType.PacketsStoppedArriving, MessageCenterNotificationLogLevel.Warning)],
            ControllerOnlineLog controllerOnlineLog => [service.CreateMessageCenterLogControlGeneric(
                controllerOnlineLog, MessageCenterNotificationType.ControllerOnline, MessageCenterNotificationLogLevel.Info)],
            ControllerOfflineLog controllerOfflineLog => [service.CreateMessageCenterLogControlGeneric(
                controllerOfflineLog, MessageCenterNotificationType.ControllerOffline, MessageCenterNotificationLogLevel.Critical)]
        };
    }

    /// <summary>
    /// True only while the publisher counts at least one observer. With zero observers it is false.
    /// </summary>
    private bool HasObservers => _publisher.NumberOfObservers > 0;

    /// <summary>
    /// Wraps the record's text in a MessageCenterParametersText, so a receiver must unpack the Any
    /// parameters as that message type to read the text back.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterLogWithText(
        MessageCenterLogWithText log, MessageCenterNotificationType notificationType, MessageCenterNotificationLogLevel logLevel)
    {
        // Only the Text property is copied into the parameters. The notification type and level
        // come from the caller, not from the log.
        var text = new MessageCenterParametersText
        {
            Text = log.Text
        };

        // Any.Pack stores the type URL of MessageCenterParametersText together with its serialized
        // bytes, and Build combines them with the log, the type and the level into the
        // notification.
        var notification = Build(log, notificationType, logLevel, Any.Pack(text));
        return notification;
    }
}
