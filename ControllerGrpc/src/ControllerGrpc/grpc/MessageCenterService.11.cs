/*
 * Serves a server-streaming gRPC subscription and turns message-center log entries into protobuf
 * notifications. Subscribe hands the client's response stream to _publisher through LinkObserver,
 * holds the call open while WriteAvailable keeps returning true, then disposes the link.
 * ConvertToLog maps a log entry to a list of zero or one notifications by its runtime type,
 * choosing a notification type and severity for each. CreateMessageCenterLogWithConnection builds
 * the single notification every mapped case uses, so every handled type must convert to
 * ConnectionMessageCenterLog.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using ControllerServiceModel.Entity;
using ControllerServiceModel.MessageCenter;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using Timestamp = Google.Protobuf.WellKnownTypes.Timestamp;

namespace ControllerGrpc.grpc
{
    public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
    {
        /// <summary>
        /// The request is not read, so every subscriber is linked to the same publisher regardless
        /// of what it sends.
        /// </summary>
        public override async Task Subscribe(MessageCenterRequest request, IServerStreamWriter<MessageCenterNotification> responseStream,
                                             ServerCallContext context)
        {
            // The returned handle is the only way to undo the link, so it must be kept until the
            // stream is finished with.
            IDisposable linkedObserver = _publisher.LinkObserver(responseStream);

            // Returning from a gRPC server-streaming handler completes the call, so this loop is
            // what keeps the stream open for the linked observer to write to.
            while (await responseStream.WriteAvailable())
            {
                // Without the delay the loop would poll WriteAvailable continuously; with it, the
                // end of the stream is seen within one 10 ms wait.
                await Task.Delay(10);
            }
            
            // Runs only after the loop ends, detaching the stream from the publisher so it is not
            // handed further notifications once the call has finished.
            linkedObserver.Dispose();
        }

        /// <summary>
        /// The result is a list, but each case adds at most one entry, so callers get either one
        /// notification or an empty list.
        /// </summary>
        private List<MessageCenterNotification> ConvertToLog(MessageCenterLog log)
        {
            var notifications = new List<MessageCenterNotification>();
            // Type patterns are tested top to bottom against the runtime type, and the compiler
            // rejects a case already covered by an earlier one, so a new log type can be added
            // anywhere without changing existing matches.
            switch (log)
            {
                case EntityDiscoveredLog entityDiscoveredLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(entityDiscoveredLog, MessageCenterNotificationType.ConnectionDiscovered, MessageCenterNotificationLogLevel.Info));
                    break;
                case EntityOfflineLog entityOfflineLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(entityOfflineLog, MessageCenterNotificationType.ConnectionOffline, MessageCenterNotificationLogLevel.Info));
                    break;
                case RedundancySameGptpGrandleaderLog redundancySameGptpGrandleaderLog:
                    // This log shares its notification type and Error level with
                    // ListenerRedundantConnectionLostTalkerSetLog, so a client cannot tell the two
                    // apart from the notification.
                    notifications.Add(CreateMessageCenterLogWithConnection(redundancySameGptpGrandleaderLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet, MessageCenterNotificationLogLevel.Error));
                    break;
                case RedundancySameGptpGrandleaderClearedLog redundancySameGptpGrandleaderClearedLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(redundancySameGptpGrandleaderClearedLog, MessageCenterNotificationType.ListenerConnectionTalkerOfflineCleared, MessageCenterNotificationLogLevel.Info));
                    break;
                case StreamInputMsrpErrorSetLog streamInputMsrpErrorSetLog:
                    // Same type as ListenerConnectionLostTalkerSetLog below, but at Warning
                    // instead of Error: a client receiving ListenerConnectionLostTalkerSet can
                    // tell an MSRP error from a lost talker only by LogLevel.
                    notifications.Add(CreateMessageCenterLogWithConnection(streamInputMsrpErrorSetLog, MessageCenterNotificationType.ListenerConnectionLostTalkerSet, MessageCenterNotificationLogLevel.Warning));
                    break;
                case StreamInputMsrpErrorClearedLog streamInputMsrpErrorClearedLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(streamInputMsrpErrorClearedLog, MessageCenterNotificationType.ListenerConnectionTalkerOfflineCleared, MessageCenterNotificationLogLevel.Info));
                    break;
                case StreamInputNotLockedSetLog streamInputNotLockedSetLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(streamInputNotLockedSetLog, MessageCenterNotificationType.ConnectionNotLocked, MessageCenterNotificationLogLevel.Warning));
                    break;
                case StreamInputNotLockedClearedLog streamInputNotLockedClearedLog:
                    // Several different "cleared" logs (MSRP error, not locked, lost talker,
                    // redundant lost talker, same grandleader) collapse into
                    // ListenerConnectionTalkerOfflineCleared at Info, so the original cause is
                    // carried only in the Log text.
                    notifications.Add(CreateMessageCenterLogWithConnection(streamInputNotLockedClearedLog, MessageCenterNotificationType.ListenerConnectionTalkerOfflineCleared, MessageCenterNotificationLogLevel.Info));
                    break;
                case ListenerConnectionLostTalkerSetLog listenerConnectionLostTalkerSetLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(listenerConnectionLostTalkerSetLog, MessageCenterNotificationType.ListenerConnectionLostTalkerSet, MessageCenterNotificationLogLevel.Error));
                    break;
                case ListenerConnectionLostTalkerClearLog listenerConnectionLostTalkerClearLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(listenerConnectionLostTalkerClearLog, MessageCenterNotificationType.ListenerConnectionTalkerOfflineCleared, MessageCenterNotificationLogLevel.Info));
                    break;
                case ListenerRedundantConnectionLostTalkerSetLog listenerRedundantConnectionLostTalkerSetLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(listenerRedundantConnectionLostTalkerSetLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet, MessageCenterNotificationLogLevel.Error));
                    break;
                case ListenerRedundantConnectionLostTalkerClearLog listenerRedundantConnectionLostTalkerClearLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(listenerRedundantConnectionLostTalkerClearLog, MessageCenterNotificationType.ListenerConnectionTalkerOfflineCleared, MessageCenterNotificationLogLevel.Info));
                    break;
                case CaptureLibraryVersionLog captureLibraryVersionLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(captureLibraryVersionLog, MessageCenterNotificationType.CaptureLibraryVersion, MessageCenterNotificationLogLevel.Info));
                    break;
                case NetworkInterfaceLog networkInterfaceLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(networkInterfaceLog, MessageCenterNotificationType.NetworkInterface, MessageCenterNotificationLogLevel.Info));
                    break;
                case EntityDowngradedToNonMilanLog entityDowngradedToNonMilanLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(entityDowngradedToNonMilanLog, MessageCenterNotificationType.DownGradedToNonMilan, MessageCenterNotificationLogLevel.Warning));
                    break;
                case DebugSystemLog debugSystemLog:
                    // The only mapping at Debug level; clients filtering by level can hide these
                    // without losing anything else.
                    notifications.Add(CreateMessageCenterLogWithConnection(debugSystemLog, MessageCenterNotificationType.DebugSystemLog, MessageCenterNotificationLogLevel.Debug));
                    break;
                case MultipleClockDomainsError multipleClockDomainsError:
                    notifications.Add(CreateMessageCenterLogWithConnection(multipleClockDomainsError, MessageCenterNotificationType.MultipleClockDomainsError, MessageCenterNotificationLogLevel.Warning));
                    break;
                case MultipleClockDomainsErrorCleared multipleClockDomainsErrorCleared:
                    notifications.Add(CreateMessageCenterLogWithConnection(multipleClockDomainsErrorCleared, MessageCenterNotificationType.MultipleClockDomainsErrorCleared, MessageCenterNotificationLogLevel.Info));
                    break;
                case GPTPGrandleaderChanged gptpGrandleaderChanged:
                    notifications.Add(CreateMessageCenterLogWithConnection(gptpGrandleaderChanged, MessageCenterNotificationType.GPTPGrandleaderChanged, MessageCenterNotificationLogLevel.Info));
                    break;
                case MultipleGPTPGrandleadersSet multipleGPTPGrandleadersSet:
                    notifications.Add(CreateMessageCenterLogWithConnection(multipleGPTPGrandleadersSet, MessageCenterNotificationType.MultipleGrandleaders, MessageCenterNotificationLogLevel.Warning));
                    break;
                // Matched explicitly but adds nothing, so clearing multiple grandleaders produces
                // an empty list just like an unknown type, and no client is notified.
                case MultipleGPTPGrandleadersClear _:
                    break;
                case GPTPGrandleaderIsNotStable gptpGrandleaderIsNotStable:
                    notifications.Add(CreateMessageCenterLogWithConnection(gptpGrandleaderIsNotStable, MessageCenterNotificationType.GPTPGrandleaderIsNotStable, MessageCenterNotificationLogLevel.Warning));
                    break;
                case PacketsStoppedArrivingSetLog packetsStoppedArrivingSetLog:
                    // No cleared counterpart is handled for this set log, so clients receive the
                    // error but never a matching clear.
                    notifications.Add(CreateMessageCenterLogWithConnection(packetsStoppedArrivingSetLog, MessageCenterNotificationType.PacketsStoppedArrivingSet, MessageCenterNotificationLogLevel.Error));
                    break;
                case ControllerOnlineLog controllerOnlineLog:
                    notifications.Add(CreateMessageCenterLogWithConnection(controllerOnlineLog, MessageCenterNotificationType.ControllerOnline, MessageCenterNotificationLogLevel.Info));
                    break;
                case ControllerOfflineLog controllerOfflineLog:
                    // Controller online and offline are both reported at Info level; only the
                    // notification type distinguishes them.
                    notifications.Add(CreateMessageCenterLogWithConnection(controllerOfflineLog,MessageCenterNotificationType.ControllerOffline,MessageCenterNotificationLogLevel.Info));
                    break;
                // Unrecognised log types yield an empty list instead of throwing, so callers must
                // handle a result with no entries.
                default:
                    return notifications;
            }

            return notifications;

            
        }
        
        /// <summary>
        /// Copies Param1 as the log text, converts the connection through ConvertConnectionLog, and
        /// rebuilds the date as a protobuf Timestamp; a null messageCenterLog throws when its
        /// members are read. The seconds and nanoseconds are copied without normalising, so
        /// Date.Nanoseconds must already lie in 0 to 999,999,999 as protobuf Timestamp requires;
        /// for example a Date of 12 s and 500,000,000 ns becomes a Timestamp of 12.5 s.
        /// </summary>
        private MessageCenterNotification CreateMessageCenterLogWithConnection(ConnectionMessageCenterLog messageCenterLog, MessageCenterNotificationType type, MessageCenterNotificationLogLevel logLevel)
        {
            // Only the ConnectionMessageCenterLog field of the notification is set, so every
            // notification built here carries connection information even for logs such as
            // DebugSystemLog.
            return new MessageCenterNotification
            {
                ConnectionMessageCenterLog = new ConnectionMessageCenterNotification
                {
                    Log = messageCenterLog.Param1,
                    ConnectionInfo = ConvertConnectionLog(messageCenterLog.Connection),
                    Type = type,
                    LogLevel = logLevel,
                    Timestamp = new Timestamp
                    {
                        Seconds = messageCenterLog.Date.Seconds,
                        Nanos = messageCenterLog.Date.Nanoseconds
                    }
                }
            };
        }

    }
}
