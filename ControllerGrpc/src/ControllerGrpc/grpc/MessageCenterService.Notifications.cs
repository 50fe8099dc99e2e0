/*
 * Converts the controller's message center logs into gRPC notifications and streams them to every
 * client observing messages. New logs arrive through the NewLogEntry event from construction until
 * Stop, are mapped by MessageCenterLogToNotification, and go to all observers through the
 * publisher. A client calling ObserveMessages is registered first and then sent the existing
 * errors, addressed to it alone and back-dated so they come before live messages. Each mapping
 * helper fills a typed parameters message and wraps it in an Any, and Build adds the fields every
 * notification shares.
 */
using ControllerServiceModel;
using ControllerServiceModel.MessageCenter;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;

namespace ControllerGrpc.grpc;

/// <summary>
/// Publishes the logs of the controller's message center to the clients observing messages; each
/// new client first gets the errors logged before it subscribed.
/// </summary>
public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Source of live logs and of the error backlog sent to new clients; taken from the aggregator
    /// passed to the constructor.
    /// </summary>
    private readonly IMessageCenter _messageCenter;
    /// <summary>
    /// Holds the observer contexts of open ObserveMessages calls; NotifyObservers reaches all of
    /// them, Publish with a context reaches one, and GetObserverContext finds one by its call.
    /// </summary>
    private readonly MessageCenterServicePublisher _publisher;

    public MessageCenterService(IControllerAgregator controller)
    {
        _messageCenter = controller.MessageCenter;
        _publisher = new MessageCenterServicePublisher();
        // The subscription stays active until Stop removes it, so every log raised in between is
        // forwarded to observers.
        _messageCenter.NewLogEntry += OnNewLogEntry;
    }

    public ServerServiceDefinition ServerServiceDefinition => ElleLio.GRPC.MessageCenter.BindService(this);

    /// <summary>
    /// Reports whether any client is observing at all, judged only by the publisher's observer
    /// count.
    /// </summary>
    public bool HasAnyObserver() => _publisher.NumberOfObservers > 0;

    public void Stop()
    {
        // The handler is removed before the publisher stops, so no log raised during shutdown is
        // pushed into a stopped publisher.
        _messageCenter.NewLogEntry -= OnNewLogEntry;
        _publisher.Stop();
    }

    private void OnNewLogEntry(object? sender, MessageCenterLog log)
    {
        // A null timestamp keeps each notification's time from the log itself; one log can yield
        // zero, one or several notifications, and each is sent separately.
        foreach (MessageCenterNotification notification in MessageCenterLogToNotification(log, null))
        {
            _publisher.NotifyObservers(notification);
        }
    }

    public override async Task ObserveMessages(MessageCenterSubscription request, IServerStreamWriter<MessageCenterNotification> responseStream, ServerCallContext context)
    {
        // The context pairs this call's response stream with its call context, so that
        // SetupDebugLogs can later find it from the same call context.
        var observerContext = new MessageCenterObserverContext(responseStream, context);
        // The observer is registered before the backlog is posted, so the targeted Publish calls
        // have a registered context to reach.
        Task observerTask = _publisher.AddObserver(observerContext);
        PostExistingErrors(observerContext);
        // The call completes only when the task from AddObserver completes, so the stream stays
        // open for live notifications while that task runs.
        await observerTask;
    }

    /// <summary>
    /// Each existing error is stamped just before now, in list order, so they sort before any new
    /// message and keep their order.
    /// </summary>
    private void PostExistingErrors(MessageCenterObserverContext observerContext)
    {
        DateTimeOffset now = DateTimeOffset.UtcNow;
        // A snapshot list fixes Count for the whole loop, so the back-dating offsets stay
        // consistent.
        List<MessageCenterLog> logs = _messageCenter.GetExistingErrors().ToList();
        for (int index = 0; index < logs.Count; index++)
        {
            // The offset is index minus Count milliseconds: with three errors and now at T, they
            // get T-3 ms, T-2 ms and T-1 ms. Every notification produced by one log shares that
            // log's stamp.
            foreach (MessageCenterNotification notification in MessageCenterLogToNotification(logs[index], now.AddMilliseconds(index - logs.Count)))
            {
                // Only the new client gets these; already connected clients saw the errors when
                // they were first logged.
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(observerContext, notification));
            }
        }
    }

    /// <summary>
    /// Turns debug-log delivery on or off for the calling client only.
    /// </summary>
    public override Task<SetupDebugLogsResponse> SetupDebugLogs(SetupDebugLogsRequest request, ServerCallContext context)
    {
        // A call that has no matching observer still gets an empty response, and no setting
        // changes.
        MessageCenterObserverContext? observerContext = _publisher.GetObserverContext(context);
        if (observerContext != null)
        {
            observerContext.DebugLogsEnabled = request.Enable;
        }
        return Task.FromResult(new SetupDebugLogsResponse());
    }

    /// <summary>
    /// Maps one log to the notifications sent to clients; a log type with no mapping gives none.
    /// A given timestamp replaces the log's own.
    /// </summary>
    private List<MessageCenterNotification> MessageCenterLogToNotification(MessageCenterLog log, DateTimeOffset? timestamp)
    {
        // Type patterns are tried in order and the first match wins, so an arm for a base type
        // placed above a derived one would catch the derived logs. An unmapped type yields an
        // empty list and nothing is sent. A debug log with no entity id gets id 0 and missing text
        // becomes empty.
        List<MessageCenterNotification> notifications = log switch
        {
            EntityDiscoveredLog entityDiscoveredLog => [CreateMessageCenterLogWithEntity(entityDiscoveredLog, MessageCenterNotificationType.EntityDiscovered, MessageCenterNotificationLogLevel.Info)],
            EntityOfflineLog entityOfflineLog => CreateEntityOfflineNotifications(entityOfflineLog),
            RedundancySameGptpGrandleaderLog sameGrandleaderLog => [CreateMessageCenterLogWithEntity(sameGrandleaderLog, MessageCenterNotificationType.RedundancySameGptpGrandleader, MessageCenterNotificationLogLevel.Warning)],
            RedundancySameGptpGrandleaderClearedLog sameGrandleaderClearedLog => [CreateMessageCenterLogWithEntity(sameGrandleaderClearedLog, MessageCenterNotificationType.RedundancySameGptpGrandleaderCleared, MessageCenterNotificationLogLevel.Info)],
            StreamInputMsrpErrorSetLog msrpErrorSetLog => [CreateMessageCenterLogWithConnection(msrpErrorSetLog, MessageCenterNotificationType.StreamInputMsrperrorSet, MessageCenterNotificationLogLevel.Warning)],
            StreamInputMsrpErrorClearedLog msrpErrorClearedLog => [CreateMessageCenterLogWithConnection(msrpErrorClearedLog, MessageCenterNotificationType.StreamInputMsrperrorCleared, MessageCenterNotificationLogLevel.Info)],
            StreamInputNotLockedSetLog notLockedSetLog => [CreateMessageCenterLogWithStream(notLockedSetLog, MessageCenterNotificationType.StreamInputNotLockedSet, MessageCenterNotificationLogLevel.Warning)],
            StreamInputNotLockedClearedLog notLockedClearedLog => [CreateMessageCenterLogWithStream(notLockedClearedLog, MessageCenterNotificationType.StreamInputNotLockedCleared, MessageCenterNotificationLogLevel.Info)],
            ListenerConnectionLostTalkerSetLog connectionLostSetLog => [CreateMessageCenterLogWithConnection(connectionLostSetLog, MessageCenterNotificationType.ListenerConnectionTalkerOfflineSet, MessageCenterNotificationLogLevel.Warning)],
            ListenerConnectionLostTalkerClearLog connectionLostClearLog => [CreateMessageCenterLogWithConnection(connectionLostClearLog, MessageCenterNotificationType.ListenerConnectionTalkerOfflineCleared, MessageCenterNotificationLogLevel.Info)],
            ListenerRedundantConnectionLostTalkerSetLog redundantConnectionLostSetLog => [CreateMessageCenterLogWithConnection(redundantConnectionLostSetLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet, MessageCenterNotificationLogLevel.Warning)],
            ListenerRedundantConnectionLostTalkerClearLog redundantConnectionLostClearLog => [CreateMessageCenterLogWithConnection(redundantConnectionLostClearLog, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerClear, MessageCenterNotificationLogLevel.Info)],
            CaptureLibraryVersionLog captureLibraryVersionLog => ConvertCaptureLibraryVersionLog(captureLibraryVersionLog),
            NetworkInterfaceLog networkInterfaceLog => [CreateMessageCenterLogWithText(networkInterfaceLog, MessageCenterNotificationType.NetworkInterfaceDiscovered, MessageCenterNotificationLogLevel.Info)],
            EntityDowngradedToNonMilanLog downgradedLog => [CreateMessageCenterLogWithEntity(downgradedLog, MessageCenterNotificationType.EntityConfigurationNonMilanCompilant, MessageCenterNotificationLogLevel.Warning)],
            DebugSystemLog debugSystemLog => [ConvertDebugSystemLogToNotification(debugSystemLog, new MessageCenterParametersEntityWithText { EntityId = debugSystemLog.EntityId ?? 0, Text = debugSystemLog.Text ?? string.Empty })],
            MultipleClockDomainsError clockDomainsError => [CreateMultipleClockDomainsError(clockDomainsError)],
            MultipleClockDomainsErrorCleared clockDomainsErrorCleared => [CreateMultipleClockDomainsErrorCleared(clockDomainsErrorCleared)],
            GPTPGrandleaderChanged grandleaderChanged => [CreateMessageCenterPerametersAvbIndex(grandleaderChanged, MessageCenterNotificationType.GptpgrandleaderChanged, MessageCenterNotificationLogLevel.Info, grandleaderChanged.AvbInterfaceIndex, grandleaderChanged.EntityId)],
            MultipleGPTPGrandleadersSet grandleadersSet => [CreateMessageCenterPerametersAvbIndex(grandleadersSet, MessageCenterNotificationType.GptpmultipleGrandleadersSet, MessageCenterNotificationLogLevel.Warning, grandleadersSet.AvbInterfaceIndex, 0UL)],
            MultipleGPTPGrandleadersClear grandleadersClear => [CreateMessageCenterPerametersAvbIndex(grandleadersClear, MessageCenterNotificationType.GptpmultipleGrandleadersClear, MessageCenterNotificationLogLevel.Info, grandleadersClear.AvbInterfaceIndex, 0UL)],
            GPTPGrandleaderIsNotStable grandleaderNotStable => [CreateMessageCenterPerametersAvbIndex(grandleaderNotStable, MessageCenterNotificationType.GptpgrandleaderIsNotStable, MessageCenterNotificationLogLevel.Warning, grandleaderNotStable.AvbInterfaceIndex, grandleaderNotStable.EntityId)],
            PacketsStoppedArrivingSetLog packetsStoppedLog => [CreateMessageCenterLogWithConnection(packetsStoppedLog, MessageCenterNotificationType.PacketsStoppedArrivingSet, MessageCenterNotificationLogLevel.Warning)],
            ControllerOnlineLog controllerOnlineLog => [CreateMessageCenterLogWithController(controllerOnlineLog, MessageCenterNotificationType.ControllerOnline, MessageCenterNotificationLogLevel.Info)],
            ControllerOfflineLog controllerOfflineLog => [CreateMessageCenterLogWithController(controllerOfflineLog, MessageCenterNotificationType.ControllerOffline, MessageCenterNotificationLogLevel.Info)],
            _ => []
        };

        // Setting the timestamp after mapping overrides the one Build copied from the log, for
        // every notification the log produced.
        if (timestamp.HasValue)
        {
            foreach (MessageCenterNotification notification in notifications)
            {
                notification.Timestamp = Timestamp.FromDateTimeOffset(timestamp.Value);
            }
        }
        return notifications;
    }

    /// <summary>
    /// The offline notice is followed by one for the audio and one for the CRF streams the entity
    /// was sending, when it was.
    /// </summary>
    private List<MessageCenterNotification> CreateEntityOfflineNotifications(EntityOfflineLog log)
    {
        // The offline notice always comes first; with both flags set the list holds three
        // notifications, offline then audio then CRF. The two follow-ups are Trace level and carry
        // no parameters.
        List<MessageCenterNotification> notifications = [CreateMessageCenterLogWithEntity(log, MessageCenterNotificationType.EntityOffline, MessageCenterNotificationLogLevel.Info)];
        if (log.WasStreamingAudio)
        {
            notifications.Add(Build(log, MessageCenterNotificationType.EntityWithActiveAudioListenersOffline, MessageCenterNotificationLogLevel.Trace, null));
        }
        if (log.WasStreamingCRF)
        {
            notifications.Add(Build(log, MessageCenterNotificationType.EntityWithActiveCrflistenersOffline, MessageCenterNotificationLogLevel.Trace, null));
        }
        return notifications;
    }

    /// <summary>
    /// All notifications go through here: the timestamp comes from the log, the message id and the
    /// cleared ids are sent as strings, and Parameters is left unset when none are given.
    /// </summary>
    private MessageCenterNotification Build(MessageCenterLog log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level, Any? parameters)
    {
        var notification = new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.Timestamp),
            LogLevel = level,
            Type = type,
            MessageId = log.MessageId.ToString(),
        };
        if (parameters != null)
        {
            notification.Parameters = parameters;
        }
        // Each id cleared by this log is listed, so a client can resolve earlier messages by their
        // ids.
        notification.ClearedMessagesId.AddRange(log.ClearedMessageIds.Select(id => id.ToString()));
        return notification;
    }

    private MessageCenterNotification CreateMessageCenterLogWithText(MessageCenterLog log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level)
    {
        // Missing log text is sent as an empty string.
        return Build(log, type, level, Any.Pack(new MessageCenterParametersText { Text = log.Text ?? string.Empty }));
    }

    private MessageCenterNotification CreateMessageCenterLogWithEntity(MessageCenterLogWithEntity log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level)
    {
        return Build(log, type, level, Any.Pack(new MessageCenterParametersEntity { EntityId = log.EntityId }));
    }

    private MessageCenterNotification CreateMessageCenterLogWithStream(MessageCenterLogWithStreamIndex log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level)
    {
        // Identifies one stream by its entity id and stream index.
        return Build(log, type, level, Any.Pack(new MessageCenterParametersStream { EntityId = log.EntityId, StreamIndex = log.StreamIndex }));
    }

    private MessageCenterNotification CreateMessageCenterLogWithConnection(MessageCenterLogWithConnection log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level)
    {
        // Both ends of the connection are sent; the AVB interface index from the log is sent as
        // the listener's.
        return Build(log, type, level, Any.Pack(new MessageCenterParametersConnection
        {
            ListenerEntityId = log.ListenerEntityId,
            ListenerStreamIndex = log.ListenerStreamIndex,
            TalkerEntityId = log.TalkerEntityId,
            TalkerStreamIndex = log.TalkerStreamIndex,
            ListenerAvbIndex = log.AvbInterfaceIndex,
        }));
    }

    /// <summary>
    /// A controller with no group or name sends empty strings, since protobuf strings take no null.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterLogWithController(MessageCenterLogWithController log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level)
    {
        return Build(log, type, level, Any.Pack(new MessageCenterParametersController
        {
            EntityId = log.Controller.EntityId,
            Group = log.Controller.Group ?? string.Empty,
            Name = log.Controller.Name ?? string.Empty,
            TotalControllersCount = (uint)log.ControllersCount,
        }));
    }

    /// <summary>
    /// The grandleader-changed and not-stable logs pass their entity id as uniqueIdentifier, while
    /// the multiple-grandleader set and clear logs pass 0.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterPerametersAvbIndex(MessageCenterLog log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level, ushort avbInterfaceIndex, ulong uniqueIdentifier)
    {
        return Build(log, type, level, Any.Pack(new MessageCenterPerametersAvbIndex
        {
            AvbInterfaceIndex = avbInterfaceIndex,
            UniqueIdentifier = uniqueIdentifier,
        }));
    }

    /// <summary>
    /// The set and cleared clock-domain notifications carry the same system id and name parameters
    /// and differ only in type and level.
    /// </summary>
    private MessageCenterNotification CreateMultipleClockDomainsError(MultipleClockDomainsError log)
    {
        return Build(log, MessageCenterNotificationType.MultipleClockDomainsErrorSet, MessageCenterNotificationLogLevel.Warning, Any.Pack(new MessageCenterParametersSystemId { SystemId = log.SystemId, SystemName = log.SystemName }));
    }

    private MessageCenterNotification CreateMultipleClockDomainsErrorCleared(MultipleClockDomainsErrorCleared log)
    {
        return Build(log, MessageCenterNotificationType.MultipleClockDomainsErrorCleared, MessageCenterNotificationLogLevel.Info, Any.Pack(new MessageCenterParametersSystemId { SystemId = log.SystemId, SystemName = log.SystemName }));
    }
}
