/*
 * Turns message-center logs queued for a client into MessageCenterNotification messages and writes
 * them to that client's gRPC server stream. SendPendingNotifications takes the whole per-client
 * log dictionary from the call's user state and puts an empty one in its place. It then walks the
 * logs in timestamp order, maps each log type to a notification type and log level, and streams
 * the results. The small Get helpers give single-notification cases a list so they fit the shared
 * switch. CreateNotification builds a notification directly from a log's id, timestamp and
 * cleared-message ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ControllerGrpc.GRPC.GRPC;
using ControllerGrpc.ObserverService;
using ControllerGrpc.Util;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using ControllerServiceModel.MessageCenter;
using ControllerServiceModel.ObserverService;


namespace ControllerGrpc.grpc;

public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Turns a grandleader change into one notification tagged with the AVB interface index and the
    /// new grandleader, logged at Info level.
    /// </summary>
    private List<MessageCenterNotification> GetListMessageCenterNotification(GPTPGrandleaderChanged log)
    {
        // The switch in SendPendingNotifications needs a List from every arm, so this single
        // notification is returned as a one-element list.
        return
        [
            CreateMessageCenterPerametersAvbIndex(log, MessageCenterNotificationType.GptpgrandleaderChanged,
                MessageCenterNotificationLogLevel.Info, log.AvbInterfaceIndex, log.NewGrandleader)
        ];
    }

    private List<MessageCenterNotification> GetPacketsStoppedArrivingNotifications(PacketsStoppedArrivingSetLog log)
    {
        // Always a one-element list at Error level, built from the log's connection data.
        return
        [
            CreateMessageCenterLogWithConnection(log, MessageCenterNotificationType.PacketsStoppedArrivingSet,
                MessageCenterNotificationLogLevel.Error)
        ];
    }

    private List<MessageCenterNotification> GetEntityDowngradedNotifications(EntityDowngradedToNonMilanLog log)
    {
        // One Warning-level notification, built from the log's entity, flagging the configuration
        // as non-Milan compliant.
        return
        [
            CreateMessageCenterLogWithEntity(log, MessageCenterNotificationType.EntityConfigurationNonMilanCompilant,
                MessageCenterNotificationLogLevel.Warning)
        ];
    }

    private List<MessageCenterNotification> GetEntityOfflineNotifications(EntityOfflineLog log)
    {
        // Uses an explicit list rather than a collection expression, but the result is the same:
        // one notification.
        List<MessageCenterNotification> notifications = new();
        // Sends null parameters, so an offline event carries only the fields Build sets from the
        // log, with no packed payload.
        notifications.Add(Build(log, MessageCenterNotificationType.EntityOffline,
            MessageCenterNotificationLogLevel.Trace, null));
        return notifications;
    }

    private MessageCenterNotification GetDebugSystemLogNotification(DebugSystemLog log)
    {
        // The null-forgiving operator here assumes EntityId is always present for debug system
        // logs.
        MessageCenterParametersEntityWithText parameters = new MessageCenterParametersEntityWithText()
        {
            EntityId = log.EntityId!.Value
        };
        // Any.Pack stores the message together with its type URL, so a client can unpack
        // Parameters as MessageCenterParametersEntityWithText.
        return Build(log, MessageCenterNotificationType.DebugSystemLog, MessageCenterNotificationLogLevel.Trace,
            Google.Protobuf.WellKnownTypes.Any.Pack(parameters));
    }
    
    private static MessageCenterNotification CreateNotification(MessageCenterLog log,
        MessageCenterNotificationType notificationType, MessageCenterNotificationLogLevel logLevel, Google.Protobuf.WellKnownTypes.Any? parameters)
    {
        // Timestamp.FromDateTimeOffset turns the log's offset time into a UTC protobuf Timestamp,
        // so the original offset is not kept.
        MessageCenterNotification returnValue = new MessageCenterNotification()
        {
            MessageId = log.MessageId,
            Type = notificationType,
            LogLevel = logLevel,
            Timestamp = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Parameters = parameters    
        };
        // The cleared ids go into the repeated ClearedMessagesId field, and the order is kept as
        // the log gives it.
        returnValue.ClearedMessagesId.AddRange(log.ClearedMessageIds);
        return returnValue;
    }
    
    /// <summary>
    /// Needs context.UserState to hold a MessageCenterObserverContext; the cast throws if it holds
    /// any other type.
    /// </summary>
    private async Task SendPendingNotifications(IServerStreamWriter<MessageCenterNotification> responseStream, ServerCallContext context)
    {
        MessageCenterObserverContext messageCenterObserverContext = (MessageCenterObserverContext)context.UserState!;

        SortedDictionary<DateTimeOffset,List<MessageCenterLog>> cloneMessages;
        // The lock is taken on the dictionary object currently stored in the field. The swap
        // inside it hands the whole batch to this method, and new logs arriving afterwards go into
        // the fresh dictionary.
        lock (messageCenterObserverContext.logDictionary)
        {
            cloneMessages = messageCenterObserverContext.logDictionary;
            // Because a new dictionary is stored here, the loop below can run and await stream
            // writes without holding the lock. Logs taken in this pass leave the context for good,
            // so they are sent at most once.
            messageCenterObserverContext.logDictionary = new SortedDictionary<DateTimeOffset, List<MessageCenterLog>>();
        }

        // SortedDictionary lists its keys from earliest to latest. SelectMany then flattens each
        // timestamp's list in the order it was inserted. For example, logs A and B at 10:00 and C
        // at 09:59 are sent as C, A, B.
        foreach (MessageCenterLog messageCenterLog in 
                 cloneMessages
                     .SelectMany(messageByTimestamp => messageByTimestamp.Value))
        {
            // Each Set/Cleared pair uses the same notification type, with Error for the set log
            // and Info for the clear log, so a client can match them up. An unmatched log type
            // throws. Notifications already written stay sent, but the rest of this batch is not
            // sent because it was already removed from the context.
            List<MessageCenterNotification> notifications = messageCenterLog switch
            {
                EntityDiscoveredLog log => [Build(log, MessageCenterNotificationType.EntityDiscovered,
                    MessageCenterNotificationLogLevel.Trace, Google.Protobuf.WellKnownTypes.Any.Pack(
                        new MessageCenterParametersEntityWithText()
                        {
                            EntityId = log.EntityId.Value
                        })
                )],
                EntityOfflineLog log => GetEntityOfflineNotifications(log),
                RedundancySameGptpGrandleaderLog log => [CreateMessageCenterLogWithEntity(log,
                    MessageCenterNotificationType.RedundancySameGptpGrandleader,
                    MessageCenterNotificationLogLevel.Error)],
                RedundancySameGptpGrandleaderClearedLog log => [CreateMessageCenterLogWithEntity(log,
                    MessageCenterNotificationType.RedundancySameGptpGrandleader,
                    MessageCenterNotificationLogLevel.Info)],
                StreamInputMsrpErrorSetLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.StreamInputMsrpError,
                    MessageCenterNotificationLogLevel.Error)],
                StreamInputMsrpErrorClearedLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.StreamInputMsrpError,
                    MessageCenterNotificationLogLevel.Info)],
                StreamInputNotLockedSetLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.StreamInputNotLockedError,
                    MessageCenterNotificationLogLevel.Error)],
                StreamInputNotLockedClearedLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.StreamInputNotLockedError,
                    MessageCenterNotificationLogLevel.Info)],
                ListenerConnectionLostTalkerSetLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.ListenerConnectionLostTalkerSet,
                    MessageCenterNotificationLogLevel.Error)],
                ListenerConnectionLostTalkerClearLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.ListenerConnectionLostTalkerSet,
                    MessageCenterNotificationLogLevel.Info)],
                ListenerRedundantConnectionLostTalkerSetLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet,
                    MessageCenterNotificationLogLevel.Error)],
                ListenerRedundantConnectionLostTalkerClearLog log => [CreateMessageCenterLogWithStream(log,
                    MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet,
                    MessageCenterNotificationLogLevel.Info)],
                CaptureLibraryVersionLog log => [Build(log,
                    MessageCenterNotificationType.CaptureLibraryVersion,
                    MessageCenterNotificationLogLevel.Trace, null)],
                NetworkInterfaceLog log => [Build(log,
                    MessageCenterNotificationType.CaptureLibraryVersion,
                    MessageCenterNotificationLogLevel.Trace, null)],
                EntityDowngradedToNonMilanLog log => GetEntityDowngradedNotifications(log),
                DebugSystemLog log => [GetDebugSystemLogNotification(log)],
                MultipleClockDomainsError log => [Build(log,MessageCenterNotificationType.MultipleDomainName,MessageCenterNotificationLogLevel.Error,null)],
                MultipleClockDomainsErrorCleared log => [Build(log,MessageCenterNotificationType.MultipleDomainName,MessageCenterNotificationLogLevel.Info,null)],
                GPTPGrandleaderChanged log => GetListMessageCenterNotification(log),
                MultipleGPTPGrandleadersSet log => [CreateMessageCenterPerametersAvbIndex(log,
                    MessageCenterNotificationType.MultipleGptpgrandleaders,
                    MessageCenterNotificationLogLevel.Error, log.AvbInterfaceIndex)],
                MultipleGPTPGrandleadersClear log => [CreateMessageCenterPerametersAvbIndex(log,
                    MessageCenterNotificationType.MultipleGptpgrandleaders,
                    MessageCenterNotificationLogLevel.Info, log.AvbInterfaceIndex)],
                GPTPGrandleaderIsNotStable log => [CreateMessageCenterPerametersAvbIndex(log,
                    MessageCenterNotificationType.GptpgrandleaderIsNotStable,
                    MessageCenterNotificationLogLevel.Trace, log.AvbInterfaceIndex)],
                PacketsStoppedArrivingSetLog log => GetPacketsStoppedArrivingNotifications(log),
                ControllerOnlineLog log => [CreateMessageCenterLogWithControllerIndex(log,MessageCenterNotificationType.ControllerOnline,MessageCenterNotificationLogLevel.Trace,log.ControllerIndex)],
                ControllerOfflineLog log => [CreateMessageCenterLogWithControllerIndex(log,MessageCenterNotificationType.ControllerOffline,MessageCenterNotificationLogLevel.Trace,log.ControllerIndex)],

                _ => throw new Exception("Invalid log")
            };

            // Every arm returns a list, so a log type could produce zero or several notifications.
            // Each one is awaited before the next, which keeps the stream in the same order as the
            // logs.
            foreach (MessageCenterNotification notification in notifications)
            {
                // If the write fails, for example because the client has disconnected, the
                // exception ends the loop. Any logs not yet written from this batch are dropped.
                await responseStream.WriteAsync(notification);
            }
        }
    }
}
