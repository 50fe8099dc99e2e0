/*
 * Answers the message center's GetAllMessages call by reading the active and cleared logs of the
 * running controller process, turning each log into notifications and returning them in one
 * response. CreateMessage dispatches on the runtime type of each log to a builder for that kind.
 * Each builder takes a summary key, interpolation parameters and details from a message set, then
 * fills a MessageCenterNotification with a timestamp, an Id, a severity, a disposition and
 * subsystem flags. The raised and cleared builders of one kind share an Id, which pairs them. A
 * few builders take no log and get their time from an argument or from ProcessDateAndTime().
 */
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using Sentry;
using Sentry.Protocol;
using Severity = ControllerServiceModel.MessageCenter.Severity;
using Subsystem = ControllerServiceModel.MessageCenter.Subsystem;

namespace ControllerGrpc.grpc;

/// <summary>
/// Serves the message center over gRPC. Each process log becomes one notification; log types not
/// matched below produce none.
/// </summary>
public class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Returns every current notification in one response: active logs first, then cleared logs,
    /// each group in its stored order.
    /// </summary>
    public override Task<MessageCenterResponse> GetAllMessages(Empty request, ServerCallContext context)
    {
        // The logs are read from whichever process is current when the call arrives.
        var service = ControllerProcessLogic.Instance.GetProcess();

        // With no controller process running, the reply is an empty notification list rather than
        // an RPC error, so clients can poll before the process starts.
        if (service == null)
        {
            return Task.FromResult(new MessageCenterResponse ());
        }

        // logs and its ActiveMessageCenterLogs must be non-null, as GetNotifications requires.
        var logs = service.GetMessageCenterLogsCollection();

        // Active and cleared logs share one list. A cleared entry reuses the Id of the entry it
        // clears, so the client can match the two by Id.
        var currentMessages = GetNotifications(logs.ActiveMessageCenterLogs, logs.ClearMessageCenterLogs);

        // Notifications is a repeated field, so the list is added through the collection
        // initializer; the task is already complete when it is returned.
        return Task.FromResult(new MessageCenterResponse
        {
            Notifications = { currentMessages }
        });
    }

    /// <summary>
    /// activeLogs must not be null, because its Count is read without a check. clearedLogs may be
    /// null, which is treated like an empty list.
    /// </summary>
    private List<MessageCenterNotification> GetNotifications(
        List<ControllerServiceModel.MessageCenter.MessageCenterLog>? activeLogs,
        List<ControllerServiceModel.MessageCenter.MessageCenterClearedLog>? clearedLogs)
    {
        // The capacity assumes about one notification per log, e.g. 5 active + 3 cleared reserves
        // 8. It is only a hint: unknown log types add nothing, and the list grows if more are
        // added.
        var notifications = new List<MessageCenterNotification>(activeLogs!.Count + (clearedLogs?.Count ?? 0));

        for (int i = 0; i < activeLogs.Count; i++)
        {
            // CreateMessage returns a list, so one log can add zero, one or several notifications.
            notifications.AddRange(CreateMessage(activeLogs[i]));
        }

        if (clearedLogs != null)
        {
            // Cleared logs are typed MessageCenterClearedLog but passed to CreateMessage, which
            // takes MessageCenterLog, so each cleared type must derive from it and be matched by
            // its own case.
            for (int i = 0; i < clearedLogs.Count; i++)
            {
                notifications.AddRange(CreateMessage(clearedLogs[i]));
            }
        }
        
        // Returns an empty list when there are no active logs and the cleared list is null or
        // empty.
        return notifications;
    }

    /// <summary>
    /// Maps one log to its notifications by runtime type. Each case needs its own concrete type,
    /// because a base-type case placed earlier would catch every log after it.
    /// </summary>
    private List<MessageCenterNotification> CreateMessage(ControllerServiceModel.MessageCenter.MessageCenterLog log)
    {
        // Each case assigns messages exactly once and then breaks, so it is always assigned at the
        // return.
        List<MessageCenterNotification> messages;

        switch (log)
        {
            case ControllerServiceModel.MessageCenter.EntityDiscoveredLog entity:
            {
                // One EntityDiscoveredLog type carries both states; Set picks the raised or the
                // cleared builder. Both builders use the same Id.
                messages = [entity.Set ? CreateEntityDiscoveredSet(entity) : CreateEntityDiscoveredCleared(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.EntityOfflineLog entity:
            {
                // Offline logs go through a wrapper that also stamps the timestamp and packs the
                // entity id as parameters.
                messages = CreateEntityOfflineMessages(entity);
                break;
            }
            // The redundancy-same-grandleader kind has separate set and cleared log types, unlike
            // EntityDiscoveredLog, so each gets its own case.
            case ControllerServiceModel.MessageCenter.RedundancySameGptpGrandleaderLog gl:
            {
                messages = [CreateGrandleaderRedundancySet(gl)];
                break;
            }
            case ControllerServiceModel.MessageCenter.RedundancySameGptpGrandleaderClearedLog gl:
            {
                messages = [CreateGrandleaderRedundancyCleared(gl)];
                break;
            }
            // The MSRP error and stream-not-locked kinds below come in set and cleared pairs whose
            // builders share an Id keyed by the listener entity id.
            case ControllerServiceModel.MessageCenter.StreamInputMsrpErrorSetLog entity:
            {
                messages = [CreateStreamInputMsrpErrorSet(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.StreamInputMsrpErrorClearedLog entity:
            {
                messages = [CreateStreamInputMsrpErrorCleared(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.StreamInputNotLockedSetLog entity:
            {
                messages = [CreateStreamInputNotLockedSet(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.StreamInputNotLockedClearedLog entity:
            {
                messages = [CreateStreamInputNotLockedCleared(entity)];
                break;
            }
            // Lost-connection Ids use ListenerId, with primary and redundant losses in separate Id
            // families.
            case ControllerServiceModel.MessageCenter.ListenerConnectionLostTalkerSetLog entity:
            {
                messages = [CreateListenerConnectionLostTalkerSet(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.ListenerConnectionLostTalkerClearLog entity:
            {
                messages = [CreateListenerConnectionLostTalkerCleared(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.ListenerRedundantConnectionLostTalkerSetLog entity:
            {
                messages = [CreateListenerRedundantConnectionLostTalkerSet(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.ListenerRedundantConnectionLostTalkerClearLog entity:
            {
                messages = [CreateListenerRedundantConnectionLostTalkerCleared(entity)];
                break;
            }
            // The capture library version log goes through the clear path in CreateNpCapVersion.
            case ControllerServiceModel.MessageCenter.CaptureLibraryVersionLog entity:
            {
                messages = [CreateNpCapVersion(entity)];
                break;
            }
            // CreateMultipleInterfacesSingleMessage forwards to CreateMultipleInterfaces
            // unchanged.
            case ControllerServiceModel.MessageCenter.NetworkInterfaceLog entity:
            {
                messages = [CreateMultipleInterfacesSingleMessage(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.EntityDowngradedToNonMilanLog entity:
            {
                messages = [CreateEntityDowngradedNonMilan(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.DebugSystemLog entity:
            {
                messages = [CreateDebugSystemLog(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.MultipleClockDomainsError entity:
            {
                messages = [CreateMultipleClockDomainsError(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.MultipleClockDomainsErrorCleared entity:
            {
                // The cleared clock-domain notification uses the same fixed
                // MultipleClockDomainsError Id as the set case above.
                messages = [CreateMultipleMultipleClockDomainsErrorCleared(entity)];
                break;
            }
            // Grandleader-changed has only this set case; its Id depends on the interface
            // description, so changes on different interfaces stay separate.
            case ControllerServiceModel.MessageCenter.GPTPGrandleaderChanged entity:
            {
                messages = [CreateGpmpGrandleaderChanged(entity)];
                break;
            }
            // The multiple-grandleaders set and clear share the fixed MultipleGpmpGrandleader Id.
            case ControllerServiceModel.MessageCenter.MultipleGPTPGrandleadersSet entity:
            {
                messages = [CreateMultipleGpmpGrandleadersSet(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.MultipleGPTPGrandleadersClear entity:
            {
                messages = [CreateMultipleGpmpGrandleadersClear(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.GPTPGrandleaderIsNotStable entity:
            {
                messages = [CreateGpmpGrandleaderNotStable(entity)];
                break;
            }
            // Only a set variant is matched for packets stopped arriving.
            case ControllerServiceModel.MessageCenter.PacketsStoppedArrivingSetLog entity:
            {
                messages = [CreatePacketsStoppedArriving(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.ControllerOnlineLog entity:
            {
                messages = [CreateControllerOnline(entity)];
                break;
            }
            case ControllerServiceModel.MessageCenter.ControllerOfflineLog entity:
            {
                messages = [CreateControllerOffline(entity)];
                break;
            }
            // Unknown log types give an empty list, so they are left out of the response silently
            // instead of failing the whole call.
            default:
                // The capacity of 1 is only a hint; the list stays empty.
                messages = new List<MessageCenterNotification>(1);
                break;
        }

        return messages;
    }

    /// <summary>
    /// Wraps the offline set or cleared notification and fills in fields the two builders leave out
    /// or set differently.
    /// </summary>
    private List<MessageCenterNotification> CreateEntityOfflineMessages(ControllerServiceModel.MessageCenter.EntityOfflineLog log)
    {
        // Set picks the builder here as it does for EntityDiscoveredLog, and the list always holds
        // exactly one notification.
        var messages = new List<MessageCenterNotification>
        {
            log.Set ? CreateEntityOfflineSet(log) : CreateEntityOfflineCleared(log)
        };

        // This runs after the builder, so the timestamp and parameters set here replace anything
        // the builder assigned. The set builder assigns no Parameters of its own, so this is where
        // they come from.
        foreach (var message in messages)
        {
            // Both set and cleared builders already take the log's DateTimeOffset, so this stamp
            // writes the same instant again.
            message.Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset);
            // Replaces any Parameters from the builder with the entity id alone.
            message.Parameters = Any.Pack(new MessageCenterParametersEntity
            {
                EntityId = log.EntityId
            });
        }

        return messages;
    }

    /// <summary>
    /// Builds the "no controller" error notification with the PresentState Id and the
    /// ClosedController disposition. It takes the timestamp as an argument because there is no log
    /// to read it from.
    /// </summary>
    private static MessageCenterNotification CreateNoController(DateTimeOffset dateTimeOffset)
    {
        // No EntityId, Details or summary key is set, so the client gets only the Id, severity,
        // disposition, subsystem and time.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(dateTimeOffset),
            Id = MessageCenterNotificationIds.PresentState,
            Severity = Severity.Error.FromModelSeverity(),
            Disposition = Disposition.ClosedController,
            Subsystem = Subsystem.Controller.FromModelSubsystem()

        };
    }

    /// <summary>
    /// Stream-input-not-locked is keyed by the listener entity id. There is one notification per
    /// listener, and its cleared form replaces it.
    /// </summary>
    private MessageCenterNotification CreateStreamInputNotLockedSet(ControllerServiceModel.MessageCenter.StreamInputNotLockedSetLog entity)
    {
        // The set and cleared not-locked builders both read this message set.
        var detail = StreamInputNotLockedMessages;
        var msg = detail.GetSetSummary(entity);
        // summaryKey fills SummaryInterpolationParameters, while msg becomes SummaryTranslateKey.
        var summaryKey = detail.GetSummaryKey(entity);
        // The details are built from the already chosen summary key, so the summary must be
        // resolved first.
        var details = detail.GetSetDetails(msg, entity);

        // Two not-locked streams on the same listener produce the same Id, so they appear as one
        // notification.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.StreamInputNotLocked(entity.ConnectionCommonSrp.ListenerEntityId),
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Connection | ControllerServiceModel.MessageCenter.Subsystem.Stream).FromModelSubsystem(),
            EntityId = entity.ConnectionCommonSrp.ListenerEntityId,
            Parameters = Any.Pack(new DestinationAddressParametersEntity
            {
                DestinationAddress = entity.DestinationAddress,
                EntityId = entity.ConnectionCommonSrp.ListenerEntityId
                }
            )
        };
    }

    private static MessageCenterNotification CreateEntityDowngradedNonMilan(ControllerServiceModel.MessageCenter.EntityDowngradedToNonMilanLog entity)
    {
        var detail = EntityDowngradedToNonMilanMessages;
        var msg = detail.GetSetSummary(entity);
        var summaryKey = detail.GetSummaryKey(entity);
        var details = detail.GetSetDetails(msg, entity);

        // The Id is keyed by the downgraded entity, so each entity has its own notification, and
        // EntityId and Parameters repeat that id.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.EntityDowngradedToNonMilan(entity.EntityId),
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem(),
            EntityId = entity.EntityId,
            Parameters = Any.Pack(new MessageCenterParametersEntity
            {
                EntityId = entity.EntityId
            }
            )
        };
    }
    private static MessageCenterNotification CreateMultipleClockDomainsError(ControllerServiceModel.MessageCenter.MultipleClockDomainsError entity)
    {
        var detail = MultipleClockDomainsErrorMessages;
        // No summary key is computed, so SummaryInterpolationParameters stays unset.
        var msg = detail.GetSetSummary(entity);
        var details = detail.GetSetDetails(msg, entity);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.MultipleClockDomainsError,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }
    private static MessageCenterNotification CreateMultipleGpmpGrandleadersSet(ControllerServiceModel.MessageCenter.MultipleGPTPGrandleadersSet entity)
    {
        var detail = MultipleGpmpGrandleadersMessages;
        var msg = detail.GetSetSummary(entity);
        // MultipleGpmpGrandleadersMessages supplies the set severity and disposition; the clear
        // builder below reads the same set for its summary and details.
        var details = detail.GetSetDetails(msg, entity);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.MultipleGpmpGrandleader,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }
    private static MessageCenterNotification CreateMultipleGpmpGrandleadersClear(ControllerServiceModel.MessageCenter.MultipleGPTPGrandleadersClear entity)
    {
        var detail = MultipleGpmpGrandleadersMessages;
        var msg = detail.GetClearSummary(entity);
        var details = detail.GetClearDetails(msg, entity);

        // The clear uses fixed Information and Cleared values rather than the message set's clear
        // values.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.MultipleGpmpGrandleader,
            Severity = Severity.Information.FromModelSeverity(),
            Disposition = Disposition.Cleared,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }
    private static MessageCenterNotification CreateGpmpGrandleaderNotStable(ControllerServiceModel.MessageCenter.GPTPGrandleaderIsNotStable entity)
    {
        var detail = GpmpGrandleaderIsNotStableMessages;
        var msg = detail.GetSetSummary(entity);
        var details = detail.GetSetDetails(msg, entity);

        // GpmpGrandleaderUnstable is a fixed Id, so reports from any interface share one
        // notification.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.GpmpGrandleaderUnstable,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }
    private static MessageCenterNotification CreateGpmpGrandleaderChanged(ControllerServiceModel.MessageCenter.GPTPGrandleaderChanged gl)
    {
        var detail = GpmpGrandleaderChangedMessages;
        var msg = detail.GetSetSummary(gl);
        var details = detail.GetSetDetails(msg, gl);

        // The Id is built from InterfaceDescription, so each network interface keeps its own
        // grandleader-changed notification.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(gl.DateTimeOffset),
            Id = MessageCenterNotificationIds.GpmpChangedSpecificNetwork(gl.InterfaceDescription),
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateGrandleaderRedundancySet(ControllerServiceModel.MessageCenter.RedundancySameGptpGrandleaderLog gl)
    {
        var detail = RedundancySameGptpGrandleaderMessages;
        var msg = detail.GetSetSummary(gl);
        var details = detail.GetSetDetails(msg, gl);
        // A fixed Id shared with the cleared builder below. Only one redundancy-same-grandleader
        // notification exists, whether raised or cleared.
        var id = MessageCenterNotificationIds.RedundancySameGptpGrandleader;

        // The time passes through ProcessDateAndTime before conversion, whereas most builders use
        // the log time directly.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(ProcessDateAndTime(gl.DateTimeOffset)),
            Id = id,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }
    private static MessageCenterNotification CreateMultipleInterfacesSingleMessage(ControllerServiceModel.MessageCenter.NetworkInterfaceLog entity)
    {
        // The set summary and details come from NetworkInterfaceMessages inside
        // CreateMultipleInterfaces.
        return CreateMultipleInterfaces(entity);
    }

    private static MessageCenterNotification CreateStreamInputMsrpErrorSet(ControllerServiceModel.MessageCenter.StreamInputMsrpErrorSetLog entity)
    {
        var detail = StreamInputMsrpErrorMessages;
        var msg = detail.GetSetSummary(entity);
        var summaryKey = detail.GetSummaryKey(entity);
        var details = detail.GetSetDetails(msg, entity);

        // Unlike the stream-not-locked set, no EntityId or Parameters are attached here, only the
        // listener-keyed Id.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.StreamInputMsrpReservationError(entity.ConnectionCommonSrp.ListenerEntityId),
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network | ControllerServiceModel.MessageCenter.Subsystem.Stream).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateListenerRedundantConnectionLostTalkerSet(ControllerServiceModel.MessageCenter.ListenerRedundantConnectionLostTalkerSetLog log)
    {
        var detail = ListenerRedundantConnectionLostTalkerMessages;
        // The Id, parameters and EntityId all use ListenerId, so the client groups the
        // notification under the listener, not the talker.
        var id = MessageCenterNotificationIds.ListenerRedundantConnectionLostTalker(log.ListenerId);
        // Summary, interpolation parameters and details are all taken from the same log through
        // the redundant message set.
        var msg = detail.GetSetSummary(log);
        var summaryKey = detail.GetSummaryKey(log);
        var details = detail.GetSetDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = id,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Parameters = Any.Pack(new MessageCenterParametersEntity
            {
                EntityId = log.ListenerId
            }),
            EntityId = log.ListenerId,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Stream | ControllerServiceModel.MessageCenter.Subsystem.Connection).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateListenerConnectionLostTalkerSet(ControllerServiceModel.MessageCenter.ListenerConnectionLostTalkerSetLog log)
    {
        var detail = ListenerConnectionLostTalkerMessages;
        // A separate Id family from the redundant variant above, so a primary and a redundant
        // connection loss on the same listener both show at once.
        var id = MessageCenterNotificationIds.ListenerConnectionLostTalker(log.ListenerId);
        var msg = detail.GetSetSummary(log);
        var summaryKey = detail.GetSummaryKey(log);
        var details = detail.GetSetDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = id,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Parameters = Any.Pack(new MessageCenterParametersEntity
            {
                EntityId = log.ListenerId
            }),
            EntityId = log.ListenerId,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Stream | ControllerServiceModel.MessageCenter.Subsystem.Connection).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateStreamInputNotLockedCleared(ControllerServiceModel.MessageCenter.StreamInputNotLockedClearedLog entity)
    {
        var detail = StreamInputNotLockedMessages;
        var msg = detail.GetClearSummary(entity);
        var summaryKey = detail.GetSummaryKey(entity);
        var details = detail.GetClearDetails(msg, entity);

        // Reuses the set's summary key and DestinationAddress parameters, with the clear summary
        // and details and fixed Information and Cleared values.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.StreamInputNotLocked(entity.ConnectionCommonSrp.ListenerEntityId),
            Severity = Severity.Information.FromModelSeverity(),
            Disposition = Disposition.Cleared,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Connection | ControllerServiceModel.MessageCenter.Subsystem.Stream).FromModelSubsystem(),
            EntityId = entity.ConnectionCommonSrp.ListenerEntityId,
            Parameters = Any.Pack(new DestinationAddressParametersEntity
                {
                    DestinationAddress = entity.DestinationAddress,
                    EntityId = entity.ConnectionCommonSrp.ListenerEntityId
                }
            )
        };
    }

    private static MessageCenterNotification CreateStreamInputMsrpErrorCleared(ControllerServiceModel.MessageCenter.StreamInputMsrpErrorClearedLog entity)
    {
        var detail = StreamInputMsrpErrorMessages;
        var msg = detail.GetClearSummary(entity);
        var summaryKey = detail.GetSummaryKey(entity);
        var details = detail.GetClearDetails(msg, entity);

        // The same listener-keyed Id as the set, so this clear pairs with it; severity and
        // disposition are fixed.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.StreamInputMsrpReservationError(entity.ConnectionCommonSrp.ListenerEntityId),
            Severity = Severity.Information.FromModelSeverity(),
            Disposition = Disposition.Cleared,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network | ControllerServiceModel.MessageCenter.Subsystem.Stream).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateListenerRedundantConnectionLostTalkerCleared(ControllerServiceModel.MessageCenter.ListenerRedundantConnectionLostTalkerClearLog log)
    {
        var detail = ListenerRedundantConnectionLostTalkerMessages;
        var id = MessageCenterNotificationIds.ListenerRedundantConnectionLostTalker(log.ListenerId);
        var msg = detail.GetClearSummary(log);
        var summaryKey = detail.GetSummaryKey(log);
        var details = detail.GetClearDetails(msg, log);

        // Unlike the stream-level clears, severity and disposition come from the message set's
        // clear values.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = id,
            Severity = detail.ClearSeverity.FromModelSeverity(),
            Disposition = detail.ClearDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Parameters = Any.Pack(new MessageCenterParametersEntity
            {
                EntityId = log.ListenerId
            }),
            EntityId = log.ListenerId,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Stream | ControllerServiceModel.MessageCenter.Subsystem.Connection).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateListenerConnectionLostTalkerCleared(ControllerServiceModel.MessageCenter.ListenerConnectionLostTalkerClearLog log)
    {
        var detail = ListenerConnectionLostTalkerMessages;
        // Uses the primary Id family, so it pairs only with the primary loss notification, not the
        // redundant one.
        var id = MessageCenterNotificationIds.ListenerConnectionLostTalker(log.ListenerId);
        var msg = detail.GetClearSummary(log);
        var summaryKey = detail.GetSummaryKey(log);
        var details = detail.GetClearDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = id,
            Severity = detail.ClearSeverity.FromModelSeverity(),
            Disposition = detail.ClearDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryKey,
            SummaryTranslateKey = msg,
            Parameters = Any.Pack(new MessageCenterParametersEntity
            {
                EntityId = log.ListenerId
            }),
            EntityId = log.ListenerId,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Stream | ControllerServiceModel.MessageCenter.Subsystem.Connection).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateMultipleGpmpGrandleadersClearedSpecificGroupSet(ControllerServiceModel.MessageCenter.MultipleClockDomainsErrorCleared log)
    {
        // Although it takes a cleared log, this builder reads the set summary, details, severity
        // and disposition of the Process message set.
        var detail = MultipleClockDomainsErrorProcessMessages;
        var msg = detail.GetSetSummary(log);
        var details = detail.GetSetDetails(msg, log);

        // The Id depends on the interface description, so each interface gets its own
        // notification, unlike the fixed Id in CreateMultipleMultipleClockDomainsErrorCleared.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.MultipleClockDomainsClearedErrorSpecificNetwork(log.InterfaceDescription),
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    /// <summary>
    /// The detail comes from the current-network message set, and the Id is fixed. Clears from any
    /// interface therefore share one notification.
    /// </summary>
    private static MessageCenterNotification CreateMultipleMultipleClockDomainsErrorCleared(ControllerServiceModel.MessageCenter.MultipleClockDomainsErrorCleared entity)
    {
        var detail = MultipleClockDomainsErrorCurrentNetworkConnectionMessages;
        var msg = detail.GetClearSummary(entity);
        var details = detail.GetClearDetails(msg, entity);

        // Clear severity and disposition come from the current-network message set.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(entity.DateTimeOffset),
            Id = MessageCenterNotificationIds.MultipleClockDomainsError,
            Severity = detail.ClearSeverity.FromModelSeverity(),
            Disposition = detail.ClearDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }
    /// <summary>
    /// The capture-library version notice uses the clear summary, severity and disposition, and its
    /// details overload takes the log only.
    /// </summary>
    private static MessageCenterNotification CreateNpCapVersion(ControllerServiceModel.MessageCenter.CaptureLibraryVersionLog log)
    {
        var detail = NpCapVersionMessages;
        var msg = detail.GetClearSummary(log);
        var details = detail.GetClearDetails(log);

        // The fixed NpCapVersion Id makes every version log share one notification.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.NpCapVersion,
            Severity = detail.ClearSeverity.FromModelSeverity(),
            Disposition = detail.ClearDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = ControllerServiceModel.MessageCenter.Subsystem.Network.FromModelSubsystem()
        };
    }
    private static MessageCenterNotification CreateGrandleaderRedundancyCleared(ControllerServiceModel.MessageCenter.RedundancySameGptpGrandleaderClearedLog gl)
    {
        var detail = RedundancySameGptpGrandleaderMessages;
        var msg = detail.GetClearSummary(gl);
        var details = detail.GetClearDetails(msg, gl);

        // The fully qualified Timestamp and Severity name the same types the using directive and
        // alias already bring in.
        return new MessageCenterNotification
        {
            Timestamp = Google.Protobuf.WellKnownTypes.Timestamp.FromDateTimeOffset(ProcessDateAndTime(gl.DateTimeOffset)),
            Id = MessageCenterNotificationIds.RedundancySameGptpGrandleader,
            Severity = ControllerServiceModel.MessageCenter.Severity.Information.FromModelSeverity(),
            Disposition = Disposition.Cleared,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateMultipleInterfaces(ControllerServiceModel.MessageCenter.NetworkInterfaceLog log)
    {
        // The fixed NetworkInterfaces Id makes all network interface logs share one notification.
        var detail = NetworkInterfaceMessages;
        var msg = detail.GetSetSummary(log);
        var details = detail.GetSetDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.NetworkInterfaces,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = ControllerServiceModel.MessageCenter.Subsystem.Network.FromModelSubsystem()
        };
    }

    /// <summary>
    /// The timestamp comes from ProcessDateAndTime() with no argument, because no log is involved.
    /// The text comes straight from the "networkmap" translation resource, not from a message set.
    /// </summary>
    private static MessageCenterNotification CreateNetworkMap()
    {
        // The Id is a literal rather than one from MessageCenterNotificationIds, and both texts
        // are translated on the server, so SummaryTranslateKey receives translated text.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(ProcessDateAndTime()),
            Id = "application.networkmap",
            Severity = Severity.Information.FromModelSeverity(),
            Disposition = Disposition.OpenNetwork,
            Details = MessageCenterClient.Instance.Translations.GetTranslationFromResourceName("networkmap", "Details"),
            SummaryTranslateKey = MessageCenterClient.Instance.Translations.GetTranslationFromResourceName("networkmap", "Summary"),
            Subsystem = ControllerServiceModel.MessageCenter.Subsystem.Network.FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateEntityDiscoveredSet(ControllerServiceModel.MessageCenter.EntityDiscoveredLog log)
    {
        // The set path of EntityDiscoveredLog; EntityDiscovered(log.EntityId) gives each entity
        // its own Id.
        var detail = EntityDiscoveredMessages;
        var msg = detail.GetSetSummary(log);
        var summaryParameters = detail.GetSummaryKey(log);
        var details = detail.GetSetDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.EntityDiscovered(log.EntityId),
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryParameters,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    /// <summary>
    /// When reached through CreateEntityOfflineMessages, its timestamp and parameters are
    /// overwritten there.
    /// </summary>
    private static MessageCenterNotification CreateEntityOfflineSet(ControllerServiceModel.MessageCenter.EntityOfflineLog log)
    {
        var detail = EntityOfflineMessages;
        var msg = detail.GetSetSummary(log);
        var summaryParameters = detail.GetSummaryKey(log);
        var details = detail.GetSetDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.EntityOffline(log.EntityId),
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryParameters,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    /// <summary>
    /// No summary parameters are set, and the time passes through ProcessDateAndTime, unlike the
    /// set path above.
    /// </summary>
    private static MessageCenterNotification CreateEntityDiscoveredCleared(ControllerServiceModel.MessageCenter.EntityDiscoveredLog log)
    {
        var detail = EntityDiscoveredMessages;
        var msg = detail.GetClearSummary(log);
        var details = detail.GetClearDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(ProcessDateAndTime(log.DateTimeOffset)),
            Id = MessageCenterNotificationIds.EntityDiscovered(log.EntityId),
            Severity = detail.ClearSeverity.FromModelSeverity(),
            Disposition = detail.ClearDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    /// <summary>
    /// Unlike the offline set, this clear also sets EntityId.
    /// </summary>
    private static MessageCenterNotification CreateEntityOfflineCleared(ControllerServiceModel.MessageCenter.EntityOfflineLog log)
    {
        var detail = EntityOfflineMessages;
        var msg = detail.GetClearSummary(log);
        var summaryParameters = detail.GetSummaryKey(log);
        var details = detail.GetClearDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.EntityOffline(log.EntityId),
            Severity = detail.ClearSeverity.FromModelSeverity(),
            Disposition = detail.ClearDisposition,
            Details = details,
            SummaryInterpolationParameters = summaryParameters,
            SummaryTranslateKey = msg,
            EntityId = log.EntityId,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    /// <summary>
    /// Summary and Details are passed through from the log as finished text. The empty translate
    /// key means there is nothing to translate.
    /// </summary>
    private static MessageCenterNotification CreatePacketsStoppedArriving(ControllerServiceModel.MessageCenter.PacketsStoppedArrivingSetLog log)
    {
        // Severity Information and disposition OpenNetwork are fixed for every such log.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.PacketsStoppedArrived,
            Severity = Severity.Information.FromModelSeverity(),
            Disposition = Disposition.OpenNetwork,
            Summary = log.Summary,
            Details = log.Details,
            SummaryTranslateKey = "",
            Subsystem = ControllerServiceModel.MessageCenter.Subsystem.Network.FromModelSubsystem()
        };
    }

    /// <summary>
    /// No log is read: fresh WatchdogTimeout instances feed the message set, and the time comes
    /// from ProcessDateAndTime().
    /// </summary>
    private static MessageCenterNotification CreateWatchdogMessage()
    {
        // Two separate WatchdogTimeout instances are created, one for the summary and one for the
        // details.
        var detail = WatchdogTimeoutMessages;
        var msg = detail.GetSetSummary(new ControllerServiceModel.MessageCenter.WatchdogTimeout());
        var details = detail.GetSetDetails(msg, new ControllerServiceModel.MessageCenter.WatchdogTimeout());

        // Subsystem combines the Network and Multicast flags.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(ProcessDateAndTime()),
            Id = MessageCenterNotificationIds.WatchdogTimeoutId,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Network | ControllerServiceModel.MessageCenter.Subsystem.Multicast).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateControllerOffline(ControllerServiceModel.MessageCenter.ControllerOfflineLog log)
    {
        var detail = ControllerOfflineMessages;
        var msg = detail.GetSetSummary(log);
        var details = detail.GetSetDetails(msg, log);

        // The subsystem flags match CreateControllerOnline; OR does not depend on order, so the
        // different order gives the same value.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.ControllerOffline,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Stream | ControllerServiceModel.MessageCenter.Subsystem.Multicast | ControllerServiceModel.MessageCenter.Subsystem.Connection | ControllerServiceModel.MessageCenter.Subsystem.Network | ControllerServiceModel.MessageCenter.Subsystem.Controller).FromModelSubsystem()
        };
    }

    private static MessageCenterNotification CreateControllerOnline(ControllerServiceModel.MessageCenter.ControllerOnlineLog log)
    {
        var detail = ControllerOnlineMessages;
        var msg = detail.GetSetSummary(log);
        var details = detail.GetSetDetails(msg, log);

        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = MessageCenterNotificationIds.ControllerOnline,
            Severity = detail.SetSeverity.FromModelSeverity(),
            Disposition = detail.SetDisposition,
            Details = details,
            SummaryTranslateKey = msg,
            Subsystem = (ControllerServiceModel.MessageCenter.Subsystem.Controller | ControllerServiceModel.MessageCenter.Subsystem.Stream | ControllerServiceModel.MessageCenter.Subsystem.Multicast | ControllerServiceModel.MessageCenter.Subsystem.Connection | ControllerServiceModel.MessageCenter.Subsystem.Network).FromModelSubsystem()
        };
    }

    /// <summary>
    /// Every debug log gets the same fixed Id "debug.id" and entity 1, with fixed English details
    /// that are not translated.
    /// </summary>
    private MessageCenterNotification CreateDebugSystemLog(ControllerServiceModel.MessageCenter.DebugSystemLog log)
    {
        // Severity Information and disposition Cleared are fixed for every debug log.
        return new MessageCenterNotification
        {
            Timestamp = Timestamp.FromDateTimeOffset(log.DateTimeOffset),
            Id = "debug.id",
            Parameters = Any.Pack(new MessageCenterParametersEntity
            {
                EntityId = 1
            }),
            EntityId = 1,
            Severity = Severity.Information.FromModelSeverity(),
            Disposition = Disposition.Cleared,
            Details = "Updating Talker Listener Map",
            SummaryTranslateKey = "debug.id",
            Subsystem = ControllerServiceModel.MessageCenter.Subsystem.Network.FromModelSubsystem()
        };
    }
}
