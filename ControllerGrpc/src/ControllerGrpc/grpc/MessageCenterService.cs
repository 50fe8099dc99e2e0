/*
 * Turns controller message-center logs into gRPC MessageCenterNotification messages and queues
 * them for connected observers. Build(log, service) picks a parameters message by the log's
 * runtime type, packs it into a protobuf Any and hands it to a Build overload. The list form of
 * Build fans each log out to every observer in Observers and also returns the notifications it
 * built. AddAll creates an observer, fills its queue by replaying the current logs of each
 * category, stamps LastUsedTimestamp and then registers it; GetStream finds an observer by peer,
 * attaches the response stream and drains its queue. Changes to a registered observer's Messages
 * are made under ObserversLock, while MessagesAvailableSemaphore keeps the draining from
 * overlapping.
 */
using ControllerServiceModel;
using ControllerServiceModel.MessageCenter;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using MessageCenterEntityOfflineLog = ControllerServiceModel.MessageCenter.EntityOfflineLog;
using MessageCenterProtocolDowngradedLog = ControllerServiceModel.MessageCenter.EntityDowngradedToNonMilanLog;
using MessageCenterRedundancySameGptpGrandleaderClearedLog = ControllerServiceModel.MessageCenter.RedundancySameGptpGrandleaderClearedLog;

namespace ControllerGrpc.grpc;

public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Used here only for Trace output while draining or discarding queued messages.
    /// </summary>
    private readonly NLog.Logger                  _logger;
    /// <summary>
    /// GetStream removes finished observers from this publisher's Observers list, taking
    /// ObserversLock to do so.
    /// </summary>
    private readonly MessageCenterServicePublisher _publisher;
    /// <summary>
    /// Source of the current logs of each category that AddAll replays, and of Since, which seeds a
    /// new observer's LastUsedTimestamp.
    /// </summary>
    private readonly IMessageCenter                _messageCenter;

    /// <summary>
    /// Maps one log to at most one notification; a log type with no case (for example
    /// GPTPGrandleaderIsNotStable) yields an empty list.
    /// </summary>
    public List<MessageCenterNotification> Build(MessageCenterLog msg, MessageCenterService service)
    {
        // A one-slot array is used because each log maps to at most one notification; the slot
        // stays null when no case assigns it.
        MessageCenterNotification[] res = new MessageCenterNotification[1];
        // Cases are tested top to bottom and the first match wins, so if one listed log type
        // derives from another, the earlier case takes it.
        switch (msg)
        {
            case RedundancySameGptpGrandleaderLog sameGptpGrandLeader:
                // Passes interface index 0 and the log's AvbIndex as the id value, so AvbIndex
                // ends up in GptpGrandleaderId and is left unset when it is 0.
                res[0] = service.CreateMessageCenterPerametersAvbIndex(sameGptpGrandLeader, MessageCenterNotificationType.RedundancySameGptpMaster, MessageCenterNotificationLogLevel.Warning,
                    0, sameGptpGrandLeader.AvbIndex);
                break;
            case RedundancySameGptpGrandleaderClearedLog sameGptpGrandLeaderCleared:
                res[0] = service.CreateMessageCenterPerametersAvbIndex(sameGptpGrandLeaderCleared, MessageCenterNotificationType.RedundancySameGptpMasterClear, MessageCenterNotificationLogLevel.Info,
                    0, sameGptpGrandLeaderCleared.AvbIndex);
                break;
            case StreamInputMsrpErrorSetLog streamInputMsrpErrorSet:
                res[0] = service.CreateMessageCenterLogWithConnection(streamInputMsrpErrorSet, MessageCenterNotificationType.ListenerMsrpError, MessageCenterNotificationLogLevel.Warning);
                break;
            case StreamInputMsrpErrorClearedLog streamInputMsrpErrorCleared:
                res[0] = service.CreateMessageCenterLogWithConnection(streamInputMsrpErrorCleared, MessageCenterNotificationType.ListenerMsrpErrorClear, MessageCenterNotificationLogLevel.Info);
                break;
            case StreamInputNotLockedSetLog streamInputNotLockedSet:
                res[0] = service.CreateMessageCenterLogWithConnection(streamInputNotLockedSet, MessageCenterNotificationType.ListenerNotLocked, MessageCenterNotificationLogLevel.Warning);
                break;
            case StreamInputNotLockedClearedLog streamInputNotLockedCleared:
                res[0] = service.CreateMessageCenterLogWithConnection(streamInputNotLockedCleared, MessageCenterNotificationType.ListenerNotLockedClear, MessageCenterNotificationLogLevel.Info);
                break;
            case ListenerConnectionLostTalkerSetLog listenerConnectionLostTalkerSet:
                res[0] = service.CreateMessageCenterLogWithConnection(listenerConnectionLostTalkerSet, MessageCenterNotificationType.ListenerConnectionLostTalkerDiverged,
                    MessageCenterNotificationLogLevel.Warning);
                break;
            case ListenerConnectionLostTalkerClearLog listenerConnectionLostTalkerClear:
                res[0] = service.CreateMessageCenterLogWithConnection(listenerConnectionLostTalkerClear, MessageCenterNotificationType.ListenerConnectionLostTalkerDivergedClear,
                    MessageCenterNotificationLogLevel.Info);
                break;
            case ListenerRedundantConnectionLostTalkerSetLog listenerRedundantConnectionLostTalkerSet:
                res[0] = service.CreateMessageCenterLogWithConnection(listenerRedundantConnectionLostTalkerSet, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerDiverged,
                    MessageCenterNotificationLogLevel.Warning);
                break;
            case ListenerRedundantConnectionLostTalkerClearLog listenerRedundantConnectionLostTalkerClear:
                res[0] = service.CreateMessageCenterLogWithConnection(listenerRedundantConnectionLostTalkerClear, MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerClear,
                    MessageCenterNotificationLogLevel.Info);
                break;
            case CaptureLibraryVersionLog captureLibraryVersion:
                res[0] = service.CreateMessageCenterLogEntity(captureLibraryVersion, MessageCenterNotificationType.CaptureLib, MessageCenterNotificationLogLevel.Info);
                break;
            case NetworkInterfaceLog networkInterface:
                res[0] = service.CreateMessageCenterLogEntity(networkInterface, MessageCenterNotificationType.Network, MessageCenterNotificationLogLevel.Info);
                break;
            case MessageCenterProtocolDowngradedLog protocolDowngradedLog:
                res[0] = service.CreateMessageCenterLogEntity(protocolDowngradedLog, MessageCenterNotificationType.ProtocolDowngraded, MessageCenterNotificationLogLevel.Warning);
                break;
            case DebugSystemLog debugSystem:
                res[0] = service.CreateMessageCenterDebugSystemLog(debugSystem, MessageCenterNotificationType.System, MessageCenterNotificationLogLevel.Info);
                break;
            case MultipleClockDomainsError multipleClockDomains:
                // The id value 0uL keeps GptpGrandleaderId unset; among the gPTP cases, only
                // GPTPGrandleaderChanged passes a clock identity as the id.
                res[0] = service.CreateMessageCenterPerametersAvbIndex(multipleClockDomains, MessageCenterNotificationType.MultipleGptpMasters, MessageCenterNotificationLogLevel.Warning,
                    multipleClockDomains.AvbInterfaceIndex, 0uL);
                break;
            case MultipleClockDomainsErrorCleared multipleClockDomainsCleared:
                res[0] = service.CreateMessageCenterPerametersAvbIndex(multipleClockDomainsCleared, MessageCenterNotificationType.MultipleGptpMastersClear, MessageCenterNotificationLogLevel.Info,
                    multipleClockDomainsCleared.AvbInterfaceIndex, 0uL);
                break;
            case GPTPGrandleaderChanged gptpGrandLeaderChanged:
                res[0] = service.CreateMessageCenterPerametersAvbIndex(gptpGrandLeaderChanged, MessageCenterNotificationType.GptpmasterChanged, MessageCenterNotificationLogLevel.Info,
                    gptpGrandLeaderChanged.AvbInterfaceIndex, gptpGrandLeaderChanged.ClockIdentity.AsUlong());
                break;
            case MultipleGPTPGrandleadersSet multipleGPTPGrandleadersSet:
                res[0] = service.CreateMessageCenterPerametersAvbIndex(multipleGPTPGrandleadersSet, MessageCenterNotificationType.GptpmultipleGrandleadersSet, MessageCenterNotificationLogLevel.Warning,
                    multipleGPTPGrandleadersSet.AvbInterfaceIndex, 0uL);
                break;
            case MultipleGPTPGrandleadersClear gptpGrandleaderClear:
                res[0] = service.CreateMessageCenterPerametersAvbIndex(gptpGrandleaderClear, MessageCenterNotificationType.GptpmultipleGrandleadersClear, MessageCenterNotificationLogLevel.Info,
                    gptpGrandleaderClear.AvbInterfaceIndex, 0uL);
                break;
            case GPTPGrandleaderIsNotStable changingGptpGrandleader:
                break;
            case PacketsStoppedArrivingSetLog packetsStoppedArrivingSet:
                res[0] = service.CreateMessageCenterLogWithConnection(packetsStoppedArrivingSet, MessageCenterNotificationType.PackagesInterruption, MessageCenterNotificationLogLevel.Warning);
                break;
            case ControllerOnlineLog controllerOnline:
                res[0] = service.CreateMessageCenterOnlineOfflineLog(controllerOnline, MessageCenterNotificationType.StartMilanController, MessageCenterNotificationLogLevel.Info);
                break;
            case ControllerOfflineLog controllerOffline:
                res[0] = service.CreateMessageCenterOnlineOfflineLog(controllerOffline, MessageCenterNotificationType.StopMilanController, MessageCenterNotificationLogLevel.Info);
                break;
        }

        // Dropping the null slot turns "no notification" into an empty list rather than a list
        // holding null, which the list Build tests with Any().
        return res.Where(x => x is not null).ToList();
    }

    /// <summary>
    /// Returns the unfiltered notifications for messages while also appending timestamp-filtered
    /// ones to each registered observer's queue.
    /// </summary>
    private List<MessageCenterNotification> Build(List<MessageCenterLog> messages, MessageCenterService service)
    {
        var response = new List<MessageCenterNotification>();
        foreach (var msg in messages)
        {
            // The lock is taken once per log, so Observers cannot change during one log's fan-out,
            // and other threads can get in between logs.
            lock (ObserversLock)
            {
                foreach (var context in Observers)
                {
                    // Build runs once per observer, so each queue gets its own notification
                    // objects. The filter tests msg.Timestamp rather than the notification, so a
                    // log's notifications are kept or dropped together. With LastUsedTimestamp at
                    // T, a log stamped T is dropped and one stamped a second later is queued. An
                    // unset LastUsedTimestamp compares against _dtOffsetMax.
                    var notificationList = Build(msg, service);
                    // Any() is false when the log produces no notification.
                    if (notificationList.Any())
                        context.Messages.AddRange(notificationList
                            .Where(x => msg.Timestamp > context.LastUsedTimestamp.GetValueOrDefault(_dtOffsetMax)));
                }
            }

            // The returned list is built again, outside the lock and without the timestamp filter,
            // so it holds the notifications of every log that has a case.
            response.AddRange(Build(msg, service));
        }

        return response;
    }

    private MessageCenterNotification CreateMessageCenterLogWithEntity(MessageCenterLogWithEntity msg, MessageCenterNotificationType msgType, MessageCenterNotificationLogLevel logLevel)
    {
        var diverged = new MessageCenterParametersEntity { EntityId = msg.EntityId };
        return Build(msg, msgType,
            logLevel, Any.Pack(diverged));
    }

    /// <summary>
    /// Packs only the log's EntityId into a MessageCenterParametersEntity; Build uses it for
    /// capture-library, network-interface and protocol-downgraded logs.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterLogEntity(MessageCenterLogEntity msg, MessageCenterNotificationType msgType, MessageCenterNotificationLogLevel logLevel)
    {
        var diverged = new MessageCenterParametersEntity { EntityId = msg.EntityId };
        return Build(msg, msgType,
            logLevel, Any.Pack(diverged));
    }

    /// <summary>
    /// Copies both ends of the stream connection.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterLogWithConnection(MessageCenterLogWithConnection msg, MessageCenterNotificationType msgType, MessageCenterNotificationLogLevel logLevel)
    {
        // The log's AvbInterfaceIndex is stored as ListenerAvbIndex; no talker-side interface
        // index is set.
        var diverged = new MessageCenterParametersConnection
        {
            ListenerEntityId = msg.ListenerEntityId,
            ListenerStreamIndex = msg.ListenerStreamIndex,
            TalkerEntityId = msg.TalkerEntityId,
            TalkerStreamIndex = msg.TalkerStreamIndex,
            ListenerAvbIndex = msg.AvbInterfaceIndex
        };
        return Build(msg, msgType,
            logLevel, Any.Pack(diverged));
    }

    /// <summary>
    /// The log's Msg text is the only parameter carried.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterDebugSystemLog(DebugSystemLog msg, MessageCenterNotificationType msgType, MessageCenterNotificationLogLevel logLevel)
    {
        var systemDebug = new MessageCenterParametersSystemDebug
        {
            Msg = msg.Msg
        };
        return Build(msg, msgType,
            logLevel, Any.Pack(systemDebug));
    }

    /// <summary>
    /// An idValue of 0 means "no grandleader id".
    /// </summary>
    private MessageCenterNotification CreateMessageCenterPerametersAvbIndex(MessageCenterLog msg, MessageCenterNotificationType msgType, MessageCenterNotificationLogLevel logLevel,
        uint avbInterfaceIndex, ulong idValue)
    {
        var avbIndex = new MessageCenterParametersAvbInterfacesIndex
        {
            AvbIndex = avbInterfaceIndex
        };
        // The field is assigned only for nonzero ids. For example, 0uL from
        // MultipleClockDomainsError leaves it at its default, while a clock identity whose
        // AsUlong() is 5 sets it to 5.
        if (idValue != 0)
            avbIndex.GptpGrandleaderId = idValue;
        return Build(msg, msgType,
            logLevel, Any.Pack(avbIndex));
    }

    /// <summary>
    /// Online and offline logs carry an empty parameters message, so only the notification type
    /// tells start from stop.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterOnlineOfflineLog(MessageCenterLog msg, MessageCenterNotificationType msgType, MessageCenterNotificationLogLevel logLevel)
    {
        var avbIndex = new MessageCenterParametersOnlineOffline();
        return Build(msg, msgType,
            logLevel, Any.Pack(avbIndex));
    }

    /// <summary>
    /// Goes through the single-log Build with this instance, so unlike the list Build it touches no
    /// observer queue and applies no timestamp filter; logs without a case add nothing.
    /// </summary>
    private List<MessageCenterNotification> BuildReplay(IEnumerable<MessageCenterLog> messages) =>
        messages.SelectMany(msg => Build(msg, this)).ToList();

    /// <summary>
    /// The whole replay is built before the observer joins Observers, so fan-out cannot reach it
    /// meanwhile. LastUsedTimestamp then makes later fan-out skip logs stamped at or before Since,
    /// or at or before the current time when Since is null.
    /// </summary>
    public override Task<MessageCenterAddAllResponse> AddAll(MessageCenterAddAllRequest request, ServerCallContext context)
    {
        // Replayed logs are queued only into the new observer.
        var observer = new MessageCenterObserverContext(context, true);

        // Queue order follows these calls, so replayed notifications are grouped by category
        // rather than sorted by timestamp.
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentRedundancySameGptpGrandleaderLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentEntityDiscoveredLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentRedundancySameGptpGrandleaderClearedLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentStreamInputMsrpErrorSetLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentStreamInputMsrpErrorClearedLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentStreamInputNotLockedSetLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentStreamInputNotLockedClearedLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentListenerConnectionLostTalkerSetLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentListenerConnectionLostTalkerClearLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentListenerRedundantConnectionLostTalkerSetLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentListenerRedundantConnectionLostTalkerClearLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentCaptureLibraryVersionLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentNetworkInterfaceLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentEntityDowngradedToNonMilanLogs()));
        // Offline logs are replayed to the new observer like every other category.
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentEntityOfflineLogs()));

        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentMessageCenterDebugSystemLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentMultipleClockDomainsErrorLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentMultipleClockDomainsErrorClearedLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentGPTPGrandleaderChangedLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentMultipleGPTPGrandleadersSetLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentMultipleGPTPGrandleadersClearLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentGPTPGrandleaderIsNotStableLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentPacketsStoppedArrivingSetLogs()));
        observer.Messages.AddRange(BuildReplay(_messageCenter.GetCurrentControllerOnlineOfflineLogs()));
        observer.LastUsedTimestamp = _messageCenter.Since ?? DateTimeOffset.Now;

        // Registration comes last, after the queue and timestamp are in place; from here on,
        // fan-out appends to this observer and GetStream can find it in the list it searches.
        lock (ObserversLock)
            Observers.Add(observer);

        return Task.FromResult(new MessageCenterAddAllResponse());
    }

    /// <summary>
    /// Attaches this call's response stream to the observer registered for the peer, then writes
    /// that observer's queue until its CancelToken is canceled.
    /// </summary>
    public override async Task GetStream(MessageCenterGetStreamRequest request, IServerStreamWriter<MessageCenterNotification> responseStream, ServerCallContext context)
    {
        MessageCenterObserverContext observer;
        var observerFound = false;

        lock (ObserversLock)
        {
            // An observer is matched when its IpAddress equals context.Peer, and the first match
            // is reused together with its queued messages.
            var observerOld = Observers.FirstOrDefault(obs => obs.IpAddress == context.Peer);

            observerFound = observerOld is not null;
            // A fresh context is built on every call but is kept only when no match exists.
            var observerNew = new MessageCenterObserverContext(context);
            // Only a new observer is added, so each context appears once in Observers.
            if (!observerFound)
                Observers.Add(observerNew);

            observer = observerOld ?? observerNew;
            observer.ResponseStream = responseStream;
            // CancelAfter(-1) sets an infinite delay, so an earlier delayed cancellation on the
            // reused observer no longer fires while this call is live; a token that is already
            // canceled stays canceled.
            if (observerFound && !context.CancellationToken.IsCancellationRequested)
                observer.CancelToken.CancelAfter(-1);
        }

        // Messages on this stream are written without compression.
        responseStream.WriteOptions = new WriteOptions(WriteFlags.NoCompress);

        // When there was no earlier observer, nothing below runs: the new observer is only
        // registered, and the call ends without writing.
        if (observerFound)
        {
            var stop = false;
            // Taken when the client call was already canceled before this point.
            if (context.CancellationToken.IsCancellationRequested)
            {
                // With the observer's own token also canceled, the head message is discarded
                // unsent; otherwise the observer is taken out of _publisher.Observers straight
                // away.
                if (observer.CancelToken.IsCancellationRequested)
                {
                    // The semaphore keeps out the send loop; Messages itself is changed under
                    // ObserversLock, the lock under which broadcasts append to it.
                    await observer.MessagesAvailableSemaphore.WaitAndLogAsync();
                    try
                    {
                        _logger.Trace("Remove last message from queue (NOT SENDING)");
                        lock (ObserversLock)
                            if (observer.Messages.Count > 0) observer.Messages.RemoveAt(0);

                        // Count is read after the lock is released, and 0 makes the observer be
                        // removed below. When messages remain, stop stays false and the send loop
                        // does not run either, since CancelToken is already canceled, so the call
                        // just returns.
                        stop = observer.Messages.Count == 0;
                    }
                    finally
                    {
                        observer.MessagesAvailableSemaphore.Release();
                    }
                }
                else
                {
                    lock (ObserversLock)
                        _publisher.Observers.Remove(observer);
                }
            }

            if (stop)
            {
                lock (ObserversLock)
                    _publisher.Observers.Remove(observer);
            }
            else
            {
                // Each pass takes the semaphore, drains the queue and releases it; the loop ends
                // only once the observer's CancelToken is canceled, not when the queue empties.
                while (!observer.CancelToken.IsCancellationRequested)
                {
                    await observer.MessagesAvailableSemaphore.WaitAndLogAsync();
                    try
                    {
                        // The token is checked again before each message, so a cancellation stops
                        // the drain after the write in progress.
                        while (observer.Messages.Count > 0 &&
                               !observer.CancelToken.IsCancellationRequested)
                        {
                            // Peek first and remove only after WriteAsync returns, so a failed
                            // write leaves the message queued for the next attempt.
                            // Broadcasts append to Messages under ObserversLock, so it is read and changed under it too.
                            MessageCenterNotification msg;
                            lock (ObserversLock)
                                msg = observer.Messages.First();

                            _logger.Trace("Sending message to observer");
                            // If WriteAsync throws, the finally block below still releases the
                            // semaphore, and the exception leaves GetStream with the message still
                            // at the head of the queue.
                            await responseStream.WriteAsync(msg);
                            lock (ObserversLock)
                                observer.Messages.RemoveAt(0);
                        }
                    }
                    finally
                    {
                        observer.MessagesAvailableSemaphore.Release();
                    }
                }
            }
        }
    }
}
