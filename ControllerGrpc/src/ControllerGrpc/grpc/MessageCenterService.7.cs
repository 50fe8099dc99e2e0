/*
 * Turns message center log entries into gRPC notifications for subscribed clients. The constructor
 * gives the publisher an initial filter and attaches OnNewLogEntry to the message center's
 * NewLogEntry event. From then on, each raised entry is matched by its runtime type, mapped to a
 * notification type and log level, wrapped in a one-element list and passed to the publisher's
 * Enqueue. Entries whose type has no case in the switch are dropped. GetService exposes the
 * instance to the gRPC server through BindService, and Stop undoes the constructor's setup by
 * stopping the publisher and detaching the handler.
 */
using System.Runtime.CompilerServices;
using ControllerGrpc.track;
using ControllerServiceModel;
using ControllerServiceModel.MessageCenter;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using MessageCenterNotification = ElleLio.GRPC.MessageCenterNotification;
using MessageCenterNotificationType = ElleLio.GRPC.MessageCenterNotificationType;
using MessageCenterParametersStream = ElleLio.GRPC.MessageCenterParametersStream;

namespace ControllerGrpc.grpc;

/// <summary>
/// Grpc service publishing the content of <see cref="IMessageCenter.NewLogEntry"/> and <see cref="IMessageCenter.UpdateLogEntry"/>
/// to client subscribing to this service.  Log is filtered in <see cref="MessageCenterServicePublisher"/> based on client subscription
/// of some changes in the controllers.
/// </summary>
public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Create service for listening and passing Messages to the client subscribing.
    /// </summary>
    /// <param name="publisher">Create service passed in - assumed it was not started yet.</param>
    /// <param name="messageCenter">Service to process the subscription to the MessageCenterLogs</param>
    public MessageCenterService(MessageCenterServicePublisher publisher, IMessageCenter messageCenter)
    {
        // The publisher is kept so that both OnNewLogEntry and Stop can reach it later.
        _publisher = publisher;
        // Installs a filter built from a subscription of type None before the event handler is
        // attached, so the publisher already has a filter when the first entry arrives. Which
        // entries that filter lets through is decided by MessageCenterFilter, not here.
        _publisher.SetLogFilter(new MessageCenterFilter(new ControllerSubscription(SubscriptionType.None)));
        // Kept so that Stop can remove the handler from the same message center it was added to.
        _messageCenter = messageCenter;
        // From here on, the message center holds a reference to this service through the handler,
        // and OnNewLogEntry runs on whatever thread raises NewLogEntry.
        messageCenter.NewLogEntry += OnNewLogEntry;
    }

    /// <summary>
    /// Check if new log entry is of interest to the client.
    /// </summary>
    /// <param name="sender">we don't care</param>
    /// <param name="args">Entry filtered by the <see cref="_publisher"/></param>
    [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.AggressiveOptimization)]
    private void OnNewLogEntry(object? sender, MessageCenterLog args)
    {
        // Dispatches on the runtime type of the entry; the first case whose type matches wins. If
        // one log type derives from another, the earlier case would take it and the later one
        // would never be reached.
        switch (args)
        {
            // Controller-level entries go through CreateMessageCenterLogWithController, while
            // entity-level ones go through CreateMessageCenterLogWithEntity. The choice of helper
            // follows the kind of log, not its severity.
            case ControllerOfflineLog controllerOfflineLog:
                // Every case builds a new list holding exactly one notification, so each log entry
                // becomes one Enqueue call.
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithController(controllerOfflineLog,
                        MessageCenterNotificationType.ControllerOffline,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            case EntityDiscoveredLog entityDiscoveredLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(entityDiscoveredLog, MessageCenterNotificationType.EntityDiscovered,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            case EntityOfflineLog entityOfflineLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(entityOfflineLog, MessageCenterNotificationType.EntityOffline,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            // Two leaders with the same gPTP grandleader is reported at Error level; its cleared
            // counterpart below is sent at Info.
            case RedundancySameGptpGrandleaderLog redundancySameGptpGrandleaderLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(redundancySameGptpGrandleaderLog,
                        MessageCenterNotificationType.RedundancySameGptpGrandleader,
                        MessageCenterNotificationLogLevel.Error)
                });
                break;
            case RedundancySameGptpGrandleaderClearedLog redundancySameGptpGrandleaderClearedLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(redundancySameGptpGrandleaderClearedLog,
                        MessageCenterNotificationType.RedundancySameGptpGrandleaderCleared,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            case StreamInputMsrpErrorSetLog streamInputMsrpErrorSetLog:
                // The MSRP type carried by the log is sent to the client as typed parameters
                // packed into a protobuf Any. The cleared case further down passes no parameters.
                var parameters = new MessageCenterParametersStreamMsrpType { StreamMsrpType = streamInputMsrpErrorSetLog.MsrpType };
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    Build(streamInputMsrpErrorSetLog, MessageCenterNotificationType.StreamInputMsrpErrorSet,
                        MessageCenterNotificationLogLevel.Warning, Any.Pack(parameters))
                });
                break;
            case StreamInputMsrpErrorClearedLog streamInputMsrpErrorClearedLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    Build(streamInputMsrpErrorClearedLog, MessageCenterNotificationType.StreamInputMsrpErrorCleared,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            case StreamInputNotLockedSetLog streamInputNotLockedSetLog:
                // The entity id and stream index are copied out of the log so the client can
                // identify which stream input lost lock.
                var parametersUnlocked = new MessageCenterParametersStream { EntityId = streamInputNotLockedSetLog.EntityId, StreamIndex = streamInputNotLockedSetLog.StreamIndex };
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    Build(streamInputNotLockedSetLog, MessageCenterNotificationType.StreamInputNotLockedSet,
                        MessageCenterNotificationLogLevel.Warning, Any.Pack(parametersUnlocked))
                });
                break;
            // This case handles the not-locked cleared log and maps it to
            // StreamInputNotLockedCleared at Info level, with no packed parameters.
            case StreamInputNotLockedClearedLog streamInputRedundantConnectionLostTalkerClearLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    Build(streamInputRedundantConnectionLostTalkerClearLog, MessageCenterNotificationType.StreamInputNotLockedCleared,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            // The listener connection-lost pairs follow the same pattern: the set log is a Warning
            // and the matching clear log is Info.
            case ListenerConnectionLostTalkerSetLog talkerSetLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(talkerSetLog, MessageCenterNotificationType.ListenerConnectionLostTalkerSet,
                        MessageCenterNotificationLogLevel.Warning)
                });
                break;
            case ListenerConnectionLostTalkerClearLog talkerClearLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(talkerClearLog, MessageCenterNotificationType.ListenerConnectionLostTalkerCleared,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            case ListenerRedundantConnectionLostTalkerSetLog redundantTalkerSetLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(redundantTalkerSetLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet,
                        MessageCenterNotificationLogLevel.Warning)
                });
                break;
            case ListenerRedundantConnectionLostTalkerClearLog redundantTalkerClearLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(redundantTalkerClearLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerCleared,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            // Library version logs use their own helper, which takes no notification type or level
            // from this switch.
            case CaptureLibraryVersionLog captureLibraryVersionLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithLibrary(captureLibraryVersionLog)
                });
                break;
            case NetworkInterfaceLog networkInterfaceLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(networkInterfaceLog, MessageCenterNotificationType.NetworkInterfaceLog,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            case EntityDowngradedToNonMilanLog downgradedToNonMilanLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(downgradedToNonMilanLog,
                        MessageCenterNotificationType.EntityDowngradedToNonMilan,
                        MessageCenterNotificationLogLevel.Error)
                });
                break;
            // Debug system entries are sent at Info level through the controller helper like any
            // other entry; whether a client receives them depends on the publisher's filter.
            case DebugSystemLog debugSystemLog:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithController(debugSystemLog, MessageCenterNotificationType.DebugSystem, MessageCenterNotificationLogLevel.Info)
                });
                break;
            // Both the clock-domain error and its cleared log are enqueued with Error level.
            case MultipleClockDomainsError multipleClockDomainsError:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithController(multipleClockDomainsError, MessageCenterNotificationType.MultipleClockDomainsError,
                                               MessageCenterNotificationLogLevel.Error)
                });
                break;
            case MultipleClockDomainsErrorCleared multipleClockDomainsErrorCleared:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithController(multipleClockDomainsErrorCleared,
                        MessageCenterNotificationType.MultipleClockDomainsErrorCleared,
                        MessageCenterNotificationLogLevel.Error)
                });
                break;
            case GPTPGrandleaderChanged gptpGrandleaderChanged:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(gptpGrandleaderChanged, MessageCenterNotificationType.GPTPGrandleaderChanged,
                        MessageCenterNotificationLogLevel.Info)
                });
                break;
            // Grandleader set and clear logs go through CreateMessageCenterLogWithGrandleader
            // instead of the entity helper. The set log is Error and the clear log is Info.
            case MultipleGPTPGrandleadersSet multipleGPTPGrandleadersSet:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithGrandleader(multipleGPTPGrandleadersSet, MessageCenterNotificationType.MultipleGPTPGrandleadersSet,
                               MessageCenterNotificationLogLevel.Error)
                });
                break;
            case MultipleGPTPGrandleadersClear multipleGPTPGrandleadersClear:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithGrandleader(multipleGPTPGrandleadersClear, MessageCenterNotificationType.MultipleGPTPGrandleadersClear,
                               MessageCenterNotificationLogLevel.Info)
                });
                break;
            case GPTPGrandleaderIsNotStable gptpGrandleaderIsNotStable:
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    CreateMessageCenterLogWithEntity(gptpGrandleaderIsNotStable, MessageCenterNotificationType.GPTPGrandleaderIsNotStable,
                               MessageCenterNotificationLogLevel.Warning)
                });
                break;
            case PacketsStoppedArrivingSetLog packetsStoppedArrivingSetLog:
                // One log type covers both directions. For example, IsInput true gives
                // InputPacketsStoppedArriving and IsInput false gives
                // OutputPacketsStoppedArriving; both are Warning.
                _publisher.Enqueue(new List<MessageCenterNotification>
                {
                    Build(packetsStoppedArrivingSetLog,
                        packetsStoppedArrivingSetLog.IsInput
                            ? MessageCenterNotificationType.InputPacketsStoppedArriving
                            : MessageCenterNotificationType.OutputPacketsStoppedArriving,
                        MessageCenterNotificationLogLevel.Warning)
                });
                break;
            // Any other MessageCenterLog subtype, including any added later without a case here,
            // produces no notification.
            default:
                break;
        }
    }

    /// <summary>
    /// Overrides the generated base method; the request and call context are not read.
    /// </summary>
    public override Task<SetupDebugLogsResponse> SetupDebugLogs(SetupDebugLogsRequest request, ServerCallContext context)
    {
        // Completes synchronously with an empty response, so the call does no awaiting.
        return Task.FromResult(new SetupDebugLogsResponse());
    }

    /// <summary>
    /// Service to serve the gRPC service
    /// </summary>
    /// <returns><see cref="Grpc.Core.ServerServiceDefinition"/> to regist on the gRPC server</returns>
    ServerServiceDefinition IGrpcService.GetService()
    {
        // BindService from the generated base maps each RPC to this instance's overrides, so the
        // definition shares the publisher and handler state set up in the constructor.
        return BindService(this);
    }

    /// <summary>
    /// Reverses the constructor's setup in two steps: first the publisher, then the event
    /// subscription.
    /// </summary>
    private void Stop()
    {
        // Stops the publisher that was passed into the constructor.
        _publisher.Stop();
        // Detaching the handler drops the message center's reference to this service, so no
        // further entries reach OnNewLogEntry after this line.
        _messageCenter.NewLogEntry -= OnNewLogEntry;
    }
}
