/*
 * Streams message-center notifications to gRPC clients. Each call to LaunchMessageCenterStream
 * registers an observer with the shared _publisher, publishes a snapshot built from
 * SystemEvents.Instance addressed to that observer, and then stays open until the observer's task
 * ends. PostInitialNotifications turns every kind of SystemEvents record into a
 * MessageCenterNotification with a fixed type and log level, gives them all one timestamp and
 * publishes them in a set order. InternalPublish handles live events: it switches on a
 * MessageCenterLog's type, converts the log the same way and publishes it with no target observer.
 * MessageCenterObserverContext is the per-call sink that writes to the response stream and turns
 * write failures into log entries and, when the call was not cancelled, an Aborted status.
 */
using Google.Protobuf.WellKnownTypes;
using ElleLio.GRPC;
using NLog;
using ControllerGrpc.grpc.Interceptor;
using Grpc.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Entity = ControllerServiceModel.EntityModel.Entity;
using Listener = ControllerServiceModel.EntityModel.Listener;
using ControllerServiceModel.CrfFlow;
using ControllerServiceModel.MessageCenter;
using ControllerServiceModel.Stream;

namespace ControllerGrpc.grpc;

public partial class MessageCenterService : MessageCenter.MessageCenterBase, IGrpcService
{
    /// <summary>
    /// Server-streaming RPC: the request is an Empty and is ignored, and the call's lifetime is the
    /// lifetime of the observer task returned by the publisher, so the response stream stays open
    /// until that task finishes or faults.
    /// </summary>
    public override async Task LaunchMessageCenterStream(Empty _, IServerStreamWriter<MessageCenterNotification> responseStream,
        ServerCallContext context)
    {
        // Wraps this call's response stream and context so the publisher can write to this client
        // alone; the observer's Id comes from the context.
        MessageCenterObserverContext observer = new(responseStream, context);
        // The task is started first and awaited only after the snapshot is posted, so the observer
        // is registered before any initial notification is published to it.
        Task observerTask = _publisher.AddObserver(observer);
        // This ensures that the observer has the correct state right after subscription.
        PostInitialNotifications(observer);
        // Awaiting here keeps the RPC alive; if this method returned earlier, gRPC would complete
        // the call and the stream could no longer be written.
        await observerTask;
    }

    /// <summary>
    /// Builds one list of notifications from the current state held by SystemEvents.Instance, sets
    /// a single timestamp on all of them and publishes each one addressed to the given observer,
    /// returning the list it published. The Get... accessors are called as each variable is
    /// assigned, but the Select projections run only when the list below is built, so any exception
    /// from a projection appears there.
    /// </summary>
    private List<MessageCenterNotification> PostInitialNotifications(MessageCenterObserverContext observer)
    {
        // order matters here
        List<MessageCenterNotification> messageCenterLogWithController =
        [
            CreateMessageCenterLogWithController(
                SystemEvents.Instance.CurrentControllerOnline,
                MessageCenterNotificationType.ControllerOnline,
                MessageCenterNotificationLogLevel.Info)
        ];

        // Each recorded talker-offline set for a listener connection becomes a Connection payload
        // at Trace level through CreateMessageCenterLogWithConnection.
        var messageCenterLogWithConnection = SystemEvents.Instance.ConnectionTalkerOfflineSets
            .Select(log => CreateMessageCenterLogWithConnection(
                log,
                MessageCenterNotificationType.ListenerConnectionTalkerOfflineSet,
                MessageCenterNotificationLogLevel.Trace)
            );

        // Drawn through GetAndClearConnectionTalkerOfflineClears, which is called once per
        // subscription right here; the clear entries are placed directly after the set entries in
        // the final list.
        var messageCenterLogWithConnectionClear =
            SystemEvents.Instance.GetAndClearConnectionTalkerOfflineClears().Select(
                log => CreateMessageCenterLogWithConnection(
                    log,
                    MessageCenterNotificationType.ListenerConnectionTalkerOfflineClear,
                    MessageCenterNotificationLogLevel.Trace
                ));

        // Talker connect records, taken through GetAndClearTalkerConnects, share the Connection
        // payload shape with the offline set and clear entries; only the type distinguishes them.
        var messageCenterLogWithConnectedTalker = SystemEvents.Instance.GetAndClearTalkerConnects().Select(
            log => CreateMessageCenterLogWithConnection(
                log,
                MessageCenterNotificationType.ListenerTalkerConnect,
                MessageCenterNotificationLogLevel.Trace
            )
        );
        // Connect failures are the only connection records in this group sent at Error level; the
        // payload is the same four GUID strings.
        var messageCenterLogWithConnectFailures = SystemEvents.Instance.ConnectFailures.Select(
            log => CreateMessageCenterLogWithConnection(
                log,
                MessageCenterNotificationType.ListenerTalkerConnectFailure,
                MessageCenterNotificationLogLevel.Error
            )
        );

        // Built inline instead of through a helper because the payload carries the discovering
        // controller and the entity id rather than a listener/talker pair.
        var messageCenterLogWithEntityDiscovered = SystemEvents.Instance.CurrentEntitiesDiscovered.Select(
            log => new MessageCenterNotification
            {
                EntityDiscovered = new MessageCenterLogEntityDiscovered
                {
                    ConnectedController = log.SourceController.ToString(),
                    EntityId = log.SourceEntity.ToString()
                },
                Type = MessageCenterNotificationType.EntityDiscovered,
                LogLevel = MessageCenterNotificationLogLevel.Info
            }
        );

        // Entity-online records reuse the Connection payload at Info level, so a client tells them
        // apart from port-online records only by Type.
        var messageCenterLogWithEntityOnlines = SystemEvents.Instance.CurrentEntitiesOnline.Select(
            log => CreateMessageCenterLogWithConnection(
                log,
                MessageCenterNotificationType.ListenerEntityConnectionTalkerOnline,
                MessageCenterNotificationLogLevel.Info
            )
        );
        // Same conversion as the entity-online records above, but tagged as the port-level online
        // type.
        var messageCenterLogWithEntityPortOnlines = SystemEvents.Instance.CurrentPortsOnline.Select(
            log => CreateMessageCenterLogWithConnection(
                log,
                MessageCenterNotificationType.ListenerEntityPortConnectionTalkerOnline,
                MessageCenterNotificationLogLevel.Info
            )
        );
        // Offline entities come through GetAndClearEntitiesOffline and are sent at Warn, one level
        // above the online records they follow.
        var messageCenterLogWithEntityOfflines =
            SystemEvents.Instance.GetAndClearEntitiesOffline().Select(
                log => CreateMessageCenterLogWithConnection(
                    log,
                    MessageCenterNotificationType.ListenerEntityConnectionTalkerOffline,
                    MessageCenterNotificationLogLevel.Warn
                )
            );

        // Only the entity id is sent and Reason is always empty here. If ToString on
        // SpecificEntity returns null, the ?? throws InvalidOperationException when the list is
        // built, which aborts the whole snapshot rather than skipping one entry.
        var messageCenterLogWithEntityOfflinesActiveCrflisteners =
            SystemEvents.Instance.GetAndClearEntitiesWithActiveCrflistenersOffline().Select(
                log => (new MessageCenterNotification
                {
                    EntityOffline = new MessageCenterLogEntityOffline
                    {
                        EntityId = log.SpecificEntity.ToString() ?? throw new InvalidOperationException(
                            "the compiler can't deduce this isn't null"),
                        Reason = string.Empty
                    },
                    Type = MessageCenterNotificationType.EntityWithActiveCrflistenersOffline,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );

        // Reports each Pf connection with an explicit state rather than one notification type per
        // state; the log type stays PfEntityConnectionTalkerOnline whatever the state is.
        var messageCenterLogPfWithConnectionOnlines = SystemEvents.Instance.CurrentPfConnectionTalkersOnline.Select(
            log =>
            {
                // Declared without a value; each branch below assigns it exactly once, which the
                // compiler checks before it is used.
                ControllerServiceDefinition.ConnectionState connectionState;
                // A failed connect wins over staleness: a record with ConnectFailed true and
                // IsStale true reports Failed; only a record with both false reports Online.
                if (log.ConnectFailed)
                    connectionState = ControllerServiceDefinition.ConnectionState.Failed;
                else if (log.IsStale)
                    connectionState = ControllerServiceDefinition.ConnectionState.Stale;
                else
                    connectionState = ControllerServiceDefinition.ConnectionState.Online;
                // The state is sent as its integer value, so the client has to map it back using
                // the same ConnectionState enum numbering.
                return new MessageCenterNotification
                {
                    PfConnection = new MessageCenterPfConnection
                    {
                        ListenerGuid = log.Listener.ToString(),
                        TalkerGuid = log.Talker.ToString(),
                        ConnectionState = (int) connectionState,
                    },
                    Type = MessageCenterNotificationType.PfEntityConnectionTalkerOnline,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
            }
        );

        // Stream names are copied into a new repeated field through a collection expression; a
        // record with no streams still yields a notification, with an empty list.
        var messageCenterLogWithListenerPlayNotActives =
            SystemEvents.Instance.GetAndClearListenerPlayNotActives().Select(
                log => (new MessageCenterNotification
                {
                    EntityListenerPlayNotActive = new MessageCenterLogEntityListenerPlayStateNotActive
                    {
                        EntityId = log.SpecificEntity.ToString() ?? throw new InvalidOperationException(
                            "the compiler can't deduce this isn't null"),
                        StreamNames = [ .. log.StreamNames.Select(x => x.ToString())],
                    },
                    Type = MessageCenterNotificationType.ListenerPlayNotActive,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );

        // Converts each record from GetAndClearTalkerStoppedRuns; the payload field is named
        // StreamNames but is filled from StreamIDs converted to strings.
        var messageCenterLogWithTalkerStoppedRunnings =
            SystemEvents.Instance.GetAndClearTalkerStoppedRuns().Select(
                log => (new MessageCenterNotification
                {
                    EntityTalkerStoppedRun = new MessageCenterLogEntityTalkerRunStateStoppedRun
                    {
                        EntityId = log.SpecificEntity.ToString() ?? throw new InvalidOperationException("the compiler can't deduce this isn't null"),
                        StreamNames = [.. log.StreamIDs.Select(x => x.ToString())],
                    },
                    Type = MessageCenterNotificationType.TalkerStoppedRunning,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                }));

        // The grandleader id is passed through unchanged, while entity and Crf input ids are
        // converted to strings and appended to the repeated fields through the collection
        // initializers.
        var messageCenterLogWithRedundancySameGptpGrandleaders =
            SystemEvents.Instance.CurrentRedundancySameGptpGrandleaders.Select(
                log => (new MessageCenterNotification
                {
                    RedundancySameGptpGrandleader = new MessageCenterLogRedundancySameGptpGrandleader
                    {
                        GptpGrandleaderId = log.GptpGrandleaderId,
                        EntityIds = { log.EntityIds.Select(x => x.ToString()) },
                        CrfInputIds = { log.CrfInputIds.Select(x => x.ToString()) }
                    },
                    Type = MessageCenterNotificationType.RedundancySameGptpGrandleader,
                    LogLevel = MessageCenterNotificationLogLevel.Warn
                })
            );
        // The cleared notification carries only the grandleader id, so a client matches it against
        // an earlier set notification by that id.
        var messageCenterLogWithRedundancySameGptpGrandleadersCleared =
            SystemEvents.Instance.GetAndClearRedundancySameGptpGrandleaderCleareds().Select(
                log => (new MessageCenterNotification
                {
                    RedundancySameGptpGrandleaderCleared = new MessageCenterLogRedundancySameGptpGrandleaderCleared
                    {
                        GptpGrandleaderId = log.GptpGrandleaderId
                    },
                    Type = MessageCenterNotificationType.RedundancySameGptpGrandleaderCleared,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // The error code is sent as the integer value of log.Code and the text as log.Message,
        // unchanged.
        var messageCenterLogWithStreamInputMsrpErrorSets =
            SystemEvents.Instance.CurrentStreamInputMsrpErrorSets.Select(
                log => (new MessageCenterNotification
                {
                    StreamInputMsrpError = new MessageCenterLogStreamInputMsrpError
                    {
                        StreamInputId = log.StreamInput.ToString(),
                        StreamGuid = log.StreamId.ToString(),
                        EntityGuid = log.SourceEntity.ToString(),
                        ErrorCode = (int)log.Code,
                        Error = log.Message
                    },
                    Type = MessageCenterNotificationType.StreamInputErrorSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );
        // Only the stream input id is sent for a cleared error; a client pairs it with the earlier
        // error set on that id.
        var messageCenterLogWithStreamInputMsrpErrorClears =
            SystemEvents.Instance.GetAndClearStreamInputMsrpErrorCleareds().Select(
                log => (new MessageCenterNotification
                {
                    StreamInputMsrpErrorCleared = new MessageCenterLogStreamInputMsrpErrorCleared
                    {
                        StreamInputId = log.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.StreamInputErrorClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // Sends both the stream input that is not locked and the stream input it is locked
        // against, together with the stream GUID.
        var messageCenterLogWithStreamInputNotLockedSets =
            SystemEvents.Instance.CurrentStreamInputNotLockeds.Select(
                log => (new MessageCenterNotification
                {
                    StreamInputNotLocked = new MessageCenterLogStreamInputNotLocked
                    {
                        StreamInputId = log.StreamInput.ToString(),
                        LockingStreamInputId = log.LockingStreamInput.ToString(),
                        StreamGuid = log.StreamId.ToString(),
                    },
                    Type = MessageCenterNotificationType.StreamInputNotLockedSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );

        // Clear entry for the not-locked state, keyed by stream input id only and sent at Info.
        var messageCenterLogWithStreamInputNotLockedClears =
            SystemEvents.Instance.GetAndClearStreamInputNotLockedCleareds().Select(
                log => (new MessageCenterNotification
                {
                    StreamInputNotLockedCleared = new MessageCenterLogStreamInputNotLockedCleared
                    {
                        StreamInputId = log.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.StreamInputNotLockedClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // Each lost-talker set carries link and VLAN; the listener GUID comes from the record's
        // SourceEntity.
        var messageCenterLogWithListenerConnectionLostTalkerSets =
            SystemEvents.Instance.CurrentLinksConnectionLostTalkerSets.Select(
                log => (new MessageCenterNotification
                {
                    ListenerConnectionLostTalkerSet = new MessageCenterLogListenerConnectionLostTalkerSet
                    {
                        StreamInputId = log.StreamInput.ToString(),
                        StreamGuid = log.StreamId.ToString(),
                        ListenerEntityGuid = log.SourceEntity.ToString(),
                        Link = log.Link.ToString(),
                        VLAN = log.VlanID
                    },
                    Type = MessageCenterNotificationType.ListenerConnectionLostTalkerSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );

        // Clear counterpart, sent at Info with only the stream input id.
        var messageCenterLogWithListenerConnectionLostTalkerClears =
            SystemEvents.Instance.GetAndClearLinksConnectionLostTalkerClears().Select(
                log => (new MessageCenterNotification
                {
                    ListenerConnectionLostTalkerCleared = new MessageCenterLogListenerConnectionLostTalkerCleared
                    {
                        StreamInputId = log.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.ListenerConnectionLostTalkerClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // Differs from the non-redundant set above in one field: the listener GUID is read from
        // StreamInput.Listener rather than a separate source entity.
        var messageCenterLogWithListenerRedundantConnectionLostTalkerSets =
            SystemEvents.Instance.CurrentRedundantConnectionLostTalkerSets.Select(
                log => (new MessageCenterNotification
                {
                    ListenerRedundantConnectionLostTalkerSet = new MessageCenterLogListenerRedundantConnectionLostTalkerSet
                    {
                        StreamInputId = log.StreamInput.ToString(),
                        StreamGuid = log.StreamId.ToString(),
                        ListenerEntityGuid = log.StreamInput.Listener.ToString(),
                        Link = log.Link.ToString(),
                        VLAN = log.VlanID
                    },
                    Type = MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );

        // Clear counterpart for the redundant case, again keyed only by stream input id.
        var messageCenterLogWithListenerRedundantConnectionLostTalkerClears =
            SystemEvents.Instance.GetAndClearRedundantConnectionLostTalkerClears().Select(
                log => (new MessageCenterNotification
                {
                    ListenerRedundantConnectionLostTalkerCleared = new MessageCenterLogListenerRedundantConnectionLostTalkerCleared
                    {
                        StreamInputId = log.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // The version is copied through as is.
        var messageCenterLogWithCaptureLibraryVersions =
            SystemEvents.Instance.CurrentCaptureLibraryVersions.Select(
                log => (new MessageCenterNotification
                {
                    CaptureLibraryVersion = new MessageCenterLogCaptureLibraryVersion
                    {
                        Version = log.Version
                    },
                    Type = MessageCenterNotificationType.CaptureLibraryVersionSet,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // Sent at Debug; both interface ids are turned into strings and the up flag is copied
        // unchanged.
        var messageCenterLogWithNetworkInterfaces =
            SystemEvents.Instance.CurrentNetworkInterfaces.Select(
                log => (new MessageCenterNotification
                {
                    NetworkInterface = new MessageCenterLogNetworkInterface
                    {
                        Networkinterfaceid1 = log.NetworkInterfaceId1.ToString(),
                        Networkinterfaceid2 = log.NetworkInterfaceId2.ToString(),
                        Isup = log.IsUp
                    },
                    Type = MessageCenterNotificationType.NetworkInterfaceSet,
                    LogLevel = MessageCenterNotificationLogLevel.Debug
                })
            );

        // One Error notification per downgraded entity, carrying only its id.
        var messageCenterLogWithEntityDowngradedToNonMilan =
            SystemEvents.Instance.CurrentEntityDowngradedsToNonMilan.Select(
                log => (new MessageCenterNotification
                {
                    EntityDowngraded = new MessageCenterLogEntityDowngradedToNonMilan
                    {
                        EntityId = log.EntityId.ToString()
                    },
                    Type = MessageCenterNotificationType.EntityDowngradedToNonMilan,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );

        // Type and parameters are copied verbatim at Debug level.
        var messageCenterLogWithDebugSystem =
            SystemEvents.Instance.CurrentDebugSystems.Select(
                log => (new MessageCenterNotification
                {
                    DebugSystem = new MessageCenterLogDebugSystem
                    {
                        SystemType = log.SystemType,
                        SystemParameters = log.SystemParameters
                    },
                    Type = MessageCenterNotificationType.DebugSystem,
                    LogLevel = MessageCenterNotificationLogLevel.Debug
                })
            );

        // Select(x => x) passes the indices through unchanged; the initializer appends them to the
        // repeated field in the record's order.
        var messageCenterLogWithMultipleClockDomainsError =
            SystemEvents.Instance.CurrentMultipleClockDomainsErrors.Select(
                log => (new MessageCenterNotification
                {
                    MultipleClockDomainsError = new MessageCenterLogMultipleClockDomainsError
                    {
                        ClockDomainIndices = { log.ClockDomainIndices.Select(x => x) }
                    },
                    Type = MessageCenterNotificationType.MultipleClockDomainsError,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                })
            );
        // The records' contents are not read (the parameter is discarded); each one yields an
        // empty cleared payload, so a client gets one cleared notification per record.
        var messageCenterLogWithMultipleClockDomainsErrorCleared =
            SystemEvents.Instance.GetAndClearMultipleClockDomainsErrorCleareds().Select(
                _ => (new MessageCenterNotification
                {
                    MultipleClockDomainsErrorCleared = new MessageCenterLogMultipleClockDomainsErrorCleared(),
                    Type = MessageCenterNotificationType.MultipleClockDomainsErrorCleared,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // Validity flag, grandleader id and domain number are copied straight through.
        var messageCenterLogWithGptpGrandleaderChanged =
            SystemEvents.Instance.CurrentGptpGrandleaderChangeds.Select(
                log => (new MessageCenterNotification
                {
                    GptpGrandleaderChanged = new MessageCenterLogGptpGrandleaderChanged
                    {
                        IsValid = log.IsValid,
                        GptpGrandleaderId = log.GptpGrandleaderId,
                        GptpDomainNumber = log.GptpDomainNumber
                    },
                    Type = MessageCenterNotificationType.GptpGrandleaderChanged,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // The collection initializer appends every id from log.GptpGrandleaderIds to the repeated
        // field in one call, next to the single GptpGrandleaderId.
        var messageCenterLogWithMultipleGptpGrandleaderSets =
            SystemEvents.Instance.CurrentMultipleGptpGrandleaderSets.Select(
                log => (new MessageCenterNotification
                {
                    MultipleGptpGrandleaders = new MessageCenterLogMultipleGptpGrandleaders
                    {
                        GptpGrandleaderId = log.GptpGrandleaderId,
                        GptpGrandleaderIds = { log.GptpGrandleaderIds }
                    },
                    Type = MessageCenterNotificationType.MultipleGptpGrandleadersSet,
                    LogLevel = MessageCenterNotificationLogLevel.Warn
                })
            );
        // As with the clock-domain clears, record contents are ignored and each record yields one
        // empty cleared payload.
        var messageCenterLogWithMultipleGptpGrandleaderClears =
            SystemEvents.Instance.GetAndClearMultipleGptpGrandleaderClears().Select(
                _ => (new MessageCenterNotification
                {
                    MultipleGptpGrandleadersCleared = new MessageCenterLogMultipleGptpGrandleadersCleared(),
                    Type = MessageCenterNotificationType.MultipleGptpGrandleadersCleared,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                })
            );

        // Copies the five verbosity fields one to one at Warn.
        var messageCenterLogWithGptpGrandleaderNotStables =
            SystemEvents.Instance.GetAndClearGptpGrandleaderNotStables().Select(
                log => (new MessageCenterNotification
                {
                    GptpGrandleaderNotStable = new MessageCenterLogGptpGrandleaderNotStable
                    {
                        VerbosityLevel = log.VerbosityLevel,
                        VerbosityLevelStatusTransmit = log.VerbosityLevelStatusTransmit,
                        VerbosityLevelStatusReceive = log.VerbosityLevelStatusReceive,
                        VerbosityLevelStatusClockIdentity = log.VerbosityLevelStatusClockIdentity,
                        VerbosityLevelStatusInfo = log.VerbosityLevelStatusInfo
                    },
                    Type = MessageCenterNotificationType.GptpGrandleaderNotStable,
                    LogLevel = MessageCenterNotificationLogLevel.Warn
                })
            );

        // Set entries go through CreateMessageCenterLogWithCrfListener at Error level.
        var messageCenterLogWithPacketsStoppedArrivingSets =
            SystemEvents.Instance.PacketsStoppedArrivingSets.Select(
                log => CreateMessageCenterLogWithCrfListener(
                    log,
                    MessageCenterNotificationType.PacketsStoppedArrivingSet,
                    MessageCenterNotificationLogLevel.Error
                )
            );
        // Clear entries use the same Crf listener payload at Info.
        var messageCenterLogWithPacketsStoppedArrivingClears =
            SystemEvents.Instance.GetAndClearPacketsStoppedArrivingClears().Select(
                log => CreateMessageCenterLogWithCrfListener(
                    log,
                    MessageCenterNotificationType.PacketsStoppedArrivingClear,
                    MessageCenterNotificationLogLevel.Info
                )
            );

        // Added after every other group, so these online records reach the client after the full
        // snapshot of entity, stream and clock state.
        var messageCenterLogWithControllerOnline =
            SystemEvents.Instance.GetAndSetControllerOnline().Select(
                log => CreateMessageCenterLogWithController(
                    log,
                    MessageCenterNotificationType.ControllerOnline,
                    MessageCenterNotificationLogLevel.Info
                )
            );
        // Offline records come last of all, after the online records from the line above.
        var messageCenterLogWithControllerOffline =
            SystemEvents.Instance.GetAndSetControllerOffline().Select(
                log => CreateMessageCenterLogWithController(
                    log,
                    MessageCenterNotificationType.ControllerOffline,
                    MessageCenterNotificationLogLevel.Info
                )
            );

        // The spreads enumerate each sequence now, in the order written, so this list is the
        // publish order and the point where every projection above runs; sources with no entries
        // add nothing. For example, a controller record plus two entity-online records and nothing
        // else gives three notifications: ControllerOnline first, then the two entity-online ones.
        List<MessageCenterNotification> notifications = [
            ..messageCenterLogWithController,

            ..messageCenterLogWithConnection,
            ..messageCenterLogWithConnectionClear,
            ..messageCenterLogWithConnectedTalker,
            ..messageCenterLogWithConnectFailures,

            ..messageCenterLogWithEntityDiscovered,
            ..messageCenterLogWithEntityOnlines,
            ..messageCenterLogWithEntityPortOnlines,
            ..messageCenterLogWithEntityOfflines,

            ..messageCenterLogWithEntityOfflinesActiveCrflisteners,

            ..messageCenterLogPfWithConnectionOnlines,

            ..messageCenterLogWithListenerPlayNotActives,

            ..messageCenterLogWithTalkerStoppedRunnings,

            ..messageCenterLogWithRedundancySameGptpGrandleaders,
            ..messageCenterLogWithRedundancySameGptpGrandleadersCleared,

            ..messageCenterLogWithStreamInputMsrpErrorSets,
            ..messageCenterLogWithStreamInputMsrpErrorClears,

            ..messageCenterLogWithStreamInputNotLockedSets,
            ..messageCenterLogWithStreamInputNotLockedClears,

            ..messageCenterLogWithListenerConnectionLostTalkerSets,
            ..messageCenterLogWithListenerConnectionLostTalkerClears,

            ..messageCenterLogWithListenerRedundantConnectionLostTalkerSets,
            ..messageCenterLogWithListenerRedundantConnectionLostTalkerClears,

            ..messageCenterLogWithCaptureLibraryVersions,

            ..messageCenterLogWithNetworkInterfaces,

            ..messageCenterLogWithEntityDowngradedToNonMilan,

            ..messageCenterLogWithDebugSystem,

            ..messageCenterLogWithMultipleClockDomainsError,
            ..messageCenterLogWithMultipleClockDomainsErrorCleared,

            ..messageCenterLogWithGptpGrandleaderChanged,

            ..messageCenterLogWithMultipleGptpGrandleaderSets,
            ..messageCenterLogWithMultipleGptpGrandleaderClears,

            ..messageCenterLogWithGptpGrandleaderNotStables,

            ..messageCenterLogWithPacketsStoppedArrivingSets,
            ..messageCenterLogWithPacketsStoppedArrivingClears,

            ..messageCenterLogWithControllerOnline,
            ..messageCenterLogWithControllerOffline,
        ];

        // Read once so every notification in this snapshot gets the same instant; with ten entries
        // all ten have equal timestamps, and only the publish order separates them.
        var now = DateTimeOffset.UtcNow;
        foreach (var notification in notifications)
        {
            // Converts the UTC DateTimeOffset to a protobuf Timestamp; this must happen before
            // publishing so no notification leaves without one.
            notification.Timestamp = Timestamp.FromDateTimeOffset(now);
        }

        // Done as a second pass so that every timestamp is set before the first event goes to the
        // publisher.
        foreach (var notification in notifications)
        {
            // The observer is passed with each event, unlike InternalPublish, which builds its
            // events without one.
            _publisher.Publish(new PublishEvent<MessageCenterNotification>(observer, notification));
        }

        // Returns the same instances that were published, with timestamps already set.
        return notifications;
    }

    /// <summary>
    /// Wraps a controller record's id as a string in a Controller payload; PostInitialNotifications
    /// and the ControllerOnline and ControllerOffline cases of InternalPublish share it so both
    /// paths give the same shape.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterLogWithController(
        MessageCenterLogController log,
        MessageCenterNotificationType type,
        MessageCenterNotificationLogLevel logLevel)
        => new()
        {
            Controller = new MessageCenterLogWithController
            {
                ControllerId = log.ControllerId.ToString()
            },
            Type = type,
            LogLevel = logLevel
        };

    /// <summary>
    /// Maps a connection record to the four-GUID Connection payload: SourceEntity becomes the
    /// listener GUID and TargetEntity the talker GUID, followed by the stream input and stream ids.
    /// Type and level come from the caller, so one helper serves set, clear, connect, failure,
    /// online and offline records.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterLogWithConnection(
        MessageCenterLogConnection log,
        MessageCenterNotificationType type,
        MessageCenterNotificationLogLevel logLevel)
        => new()
        {
            Connection = new MessageCenterLogWithConnectionGuid
            {
                ListenerEntityGuid = log.SourceEntity.ToString(),
                TalkerEntityGuid = log.TargetEntity.ToString(),
                StreamInputGuid = log.StreamInput.ToString(),
                StreamGuid = log.StreamId.ToString()
            },
            Type = type,
            LogLevel = logLevel
        };

    /// <summary>
    /// Builds the Crf listener payload from listener entity, Crf listener and Crf talker ids; used
    /// for both the set and the clear form of packets stopped arriving.
    /// </summary>
    private MessageCenterNotification CreateMessageCenterLogWithCrfListener(
        MessageCenterLogCrfListener log,
        MessageCenterNotificationType type,
        MessageCenterNotificationLogLevel logLevel)
        => new()
        {
            CrflistenerConnection = new MessageCenterLogCrflistenerConnection
            {
                ListenerEntityGuid = log.ListenerEntity.ToString(),
                CrflistenerId = log.Crflistener.ToString(),
                CrfTalkerId = log.CrfTalker.ToString(),
            },
            Type = type,
            LogLevel = logLevel
        };

    /// <summary>
    /// Converts one live MessageCenterLog into a notification and publishes it with no target
    /// observer. The switch picks the case from log.Type and casts log to the matching record
    /// class, so a log whose runtime class does not match its Type throws InvalidCastException.
    /// Types without a case fall through the switch and nothing is published.
    /// </summary>
    public void InternalPublish(MessageCenterLog log)
    {
        // No default branch: connection-style types handled in PostInitialNotifications, such as
        // talker connects or entity online, are not matched here.
        switch (log.Type)
        {
            // The only case that copies Type and LogLevel from the incoming log instead of fixing
            // them, so the level a caller sets on an EntityDiscoveredLog is the level sent.
            case MessageCenterNotificationType.EntityDiscovered:
                // Explicit cast; it throws if the log tagged EntityDiscovered is not an
                // EntityDiscoveredLog.
                var entityDiscoveredLog = (EntityDiscoveredLog)log;
                var newMessageCenterLog = new MessageCenterNotification
                {
                    EntityDiscovered = new MessageCenterLogEntityDiscovered
                    {
                        ConnectedController = entityDiscoveredLog.SourceController.ToString(),
                        EntityId = entityDiscoveredLog.SourceEntity.ToString()
                    },
                    Type = log.Type,
                    LogLevel = log.LogLevel
                };
                // No Timestamp is set here, unlike the snapshot path.
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(newMessageCenterLog));
                break;

            // Conversion is delegated to Build with the type and Error level fixed.
            case MessageCenterNotificationType.EntityWithActiveCrflistenersOffline:
                var entityOfflineLog = (EntityOfflineLog)log;
                _publisher.Publish(
                    new PublishEvent<MessageCenterNotification>(
                        Build(
                            entityOfflineLog,
                            MessageCenterNotificationType.EntityWithActiveCrflistenersOffline,
                            MessageCenterNotificationLogLevel.Error
                        )));
                break;

            // Same mapping as the snapshot version: ids converted to strings, grandleader id
            // copied, level fixed at Warn.
            case MessageCenterNotificationType.RedundancySameGptpGrandleader:
                var redundancySameGptpGrandleaderLog = (RedundancySameGptpGrandleaderLog)log;
                var messageCenterNotificationRedundancySameGptpGrandleader = new MessageCenterNotification
                {
                    RedundancySameGptpGrandleader = new MessageCenterLogRedundancySameGptpGrandleader
                    {
                        GptpGrandleaderId = redundancySameGptpGrandleaderLog.GptpGrandleaderId,
                        EntityIds = { redundancySameGptpGrandleaderLog.EntityIds.Select(x => x.ToString()) },
                        CrfInputIds = { redundancySameGptpGrandleaderLog.CrfInputIds.Select(x => x.ToString()) }
                    },
                    Type = MessageCenterNotificationType.RedundancySameGptpGrandleader,
                    LogLevel = MessageCenterNotificationLogLevel.Warn
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationRedundancySameGptpGrandleader));
                break;

            // Only the grandleader id is sent, at Info.
            case MessageCenterNotificationType.RedundancySameGptpGrandleaderCleared:
                var redundancySameGptpGrandleaderClearedLog = (RedundancySameGptpGrandleaderClearedLog)log;
                var messageCenterNotificationRedundancySameGptpGrandleaderCleared = new MessageCenterNotification
                {
                    RedundancySameGptpGrandleaderCleared = new MessageCenterLogRedundancySameGptpGrandleaderCleared
                    {
                        GptpGrandleaderId = redundancySameGptpGrandleaderClearedLog.GptpGrandleaderId
                    },
                    Type = MessageCenterNotificationType.RedundancySameGptpGrandleaderCleared,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationRedundancySameGptpGrandleaderCleared));
                break;

            // Mirrors the snapshot conversion: the error code is the integer value of Code and the
            // message is copied.
            case MessageCenterNotificationType.StreamInputErrorSet:
                var streamInputMsrpErrorSetLog = (StreamInputMsrpErrorSetLog)log;
                var messageCenterNotificationStreamInputMsrpError = new MessageCenterNotification
                {
                    StreamInputMsrpError = new MessageCenterLogStreamInputMsrpError
                    {
                        StreamInputId = streamInputMsrpErrorSetLog.StreamInput.ToString(),
                        StreamGuid = streamInputMsrpErrorSetLog.StreamId.ToString(),
                        EntityGuid = streamInputMsrpErrorSetLog.SourceEntity.ToString(),
                        ErrorCode = (int)streamInputMsrpErrorSetLog.Code,
                        Error = streamInputMsrpErrorSetLog.Message
                    },
                    Type = MessageCenterNotificationType.StreamInputErrorSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationStreamInputMsrpError));
                break;

            // Cleared error keyed by stream input id only.
            case MessageCenterNotificationType.StreamInputErrorClear:
                var streamInputMsrpErrorClearedLog = (StreamInputMsrpErrorClearedLog)log;
                var messageCenterNotificationStreamInputMsrpErrorCleared = new MessageCenterNotification
                {
                    StreamInputMsrpErrorCleared = new MessageCenterLogStreamInputMsrpErrorCleared
                    {
                        StreamInputId = streamInputMsrpErrorClearedLog.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.StreamInputErrorClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationStreamInputMsrpErrorCleared));
                break;

            // Sends the unlocked stream input, the stream input it is locked against and the
            // stream GUID, at Error.
            case MessageCenterNotificationType.StreamInputNotLockedSet:
                var streamInputNotLockedSetLog = (StreamInputNotLockedSetLog)log;
                var messageCenterNotificationStreamInputNotLocked = new MessageCenterNotification
                {
                    StreamInputNotLocked = new MessageCenterLogStreamInputNotLocked
                    {
                        StreamInputId = streamInputNotLockedSetLog.StreamInput.ToString(),
                        LockingStreamInputId = streamInputNotLockedSetLog.LockingStreamInput.ToString(),
                        StreamGuid = streamInputNotLockedSetLog.StreamId.ToString(),
                    },
                    Type = MessageCenterNotificationType.StreamInputNotLockedSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationStreamInputNotLocked));
                break;

            // Clear counterpart at Info with just the stream input id.
            case MessageCenterNotificationType.StreamInputNotLockedClear:
                var streamInputNotLockedClearedLog = (StreamInputNotLockedClearedLog)log;
                var messageCenterNotificationStreamInputNotLockedCleared = new MessageCenterNotification
                {
                    StreamInputNotLockedCleared = new MessageCenterLogStreamInputNotLockedCleared
                    {
                        StreamInputId = streamInputNotLockedClearedLog.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.StreamInputNotLockedClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationStreamInputNotLockedCleared));
                break;

            // Listener GUID from SourceEntity, plus link and VLAN, at Error.
            case MessageCenterNotificationType.ListenerConnectionLostTalkerSet:
                var listenerConnectionLostTalkerSetLog = (ListenerConnectionLostTalkerSetLog)log;
                var messageCenterNotificationListenerConnectionLostTalkerSet = new MessageCenterNotification
                {
                    ListenerConnectionLostTalkerSet = new MessageCenterLogListenerConnectionLostTalkerSet
                    {
                        StreamInputId = listenerConnectionLostTalkerSetLog.StreamInput.ToString(),
                        StreamGuid = listenerConnectionLostTalkerSetLog.StreamId.ToString(),
                        ListenerEntityGuid = listenerConnectionLostTalkerSetLog.SourceEntity.ToString(),
                        Link = listenerConnectionLostTalkerSetLog.Link.ToString(),
                        VLAN = listenerConnectionLostTalkerSetLog.VlanID
                    },
                    Type = MessageCenterNotificationType.ListenerConnectionLostTalkerSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationListenerConnectionLostTalkerSet));
                break;

            // Clear counterpart, keyed by stream input id.
            case MessageCenterNotificationType.ListenerConnectionLostTalkerClear:
                var listenerConnectionLostTalkerClearLog = (ListenerConnectionLostTalkerClearLog)log;
                var messageCenterNotificationListenerConnectionLostTalkerCleared = new MessageCenterNotification
                {
                    ListenerConnectionLostTalkerCleared = new MessageCenterLogListenerConnectionLostTalkerCleared
                    {
                        StreamInputId = listenerConnectionLostTalkerClearLog.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.ListenerConnectionLostTalkerClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationListenerConnectionLostTalkerCleared));
                break;

            // As in the snapshot path, the listener GUID comes from StreamInput.Listener rather
            // than a source entity field.
            case MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet:
                var listenerRedundantConnectionLostTalkerSetLog = (ListenerRedundantConnectionLostTalkerSetLog)log;
                var messageCenterNotificationListenerRedundantConnectionLostTalkerSet = new MessageCenterNotification
                {
                    ListenerRedundantConnectionLostTalkerSet = new MessageCenterLogListenerRedundantConnectionLostTalkerSet
                    {
                        StreamInputId = listenerRedundantConnectionLostTalkerSetLog.StreamInput.ToString(),
                        StreamGuid = listenerRedundantConnectionLostTalkerSetLog.StreamId.ToString(),
                        ListenerEntityGuid = listenerRedundantConnectionLostTalkerSetLog.StreamInput.Listener.ToString(),
                        Link = listenerRedundantConnectionLostTalkerSetLog.Link.ToString(),
                        VLAN = listenerRedundantConnectionLostTalkerSetLog.VlanID
                    },
                    Type = MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationListenerRedundantConnectionLostTalkerSet));
                break;

            // Clear counterpart for the redundant connection, at Info.
            case MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerClear:
                var listenerRedundantConnectionLostTalkerClearLog = (ListenerRedundantConnectionLostTalkerClearLog)log;
                var messageCenterNotificationListenerRedundantConnectionLostTalkerCleared = new MessageCenterNotification
                {
                    ListenerRedundantConnectionLostTalkerCleared = new MessageCenterLogListenerRedundantConnectionLostTalkerCleared
                    {
                        StreamInputId = listenerRedundantConnectionLostTalkerClearLog.StreamInput.ToString()
                    },
                    Type = MessageCenterNotificationType.ListenerRedundantConnectionLostTalkerClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationListenerRedundantConnectionLostTalkerCleared));
                break;

            // Version string copied through at Info.
            case MessageCenterNotificationType.CaptureLibraryVersionSet:
                var captureLibraryVersionLog = (CaptureLibraryVersionLog)log;
                var messageCenterNotificationCaptureLibraryVersion = new MessageCenterNotification
                {
                    CaptureLibraryVersion = new MessageCenterLogCaptureLibraryVersion
                    {
                        Version = captureLibraryVersionLog.Version
                    },
                    Type = MessageCenterNotificationType.CaptureLibraryVersionSet,
                    LogLevel = MessageCenterNotificationLogLevel.Info,
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationCaptureLibraryVersion));
                break;

            // Debug-level interface state; both ids are converted with ToString.
            case MessageCenterNotificationType.NetworkInterfaceSet:
                var networkInterfaceLog = (NetworkInterfaceLog)log;
                var messageCenterNotificationNetworkInterface = new MessageCenterNotification
                {
                    NetworkInterface = new MessageCenterLogNetworkInterface
                    {
                        Networkinterfaceid1 = networkInterfaceLog.NetworkInterfaceId1.ToString(),
                        Networkinterfaceid2 = networkInterfaceLog.NetworkInterfaceId2.ToString(),
                        Isup = networkInterfaceLog.IsUp
                    },
                    Type = MessageCenterNotificationType.NetworkInterfaceSet,
                    LogLevel = MessageCenterNotificationLogLevel.Debug
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationNetworkInterface));
                break;

            // Only the entity id is sent, at Error.
            case MessageCenterNotificationType.EntityDowngradedToNonMilan:
                var entityDowngradedLog = (EntityDowngradedToNonMilanLog)log;
                var messageCenterNotificationEntityDowngraded = new MessageCenterNotification
                {
                    EntityDowngraded = new MessageCenterLogEntityDowngradedToNonMilan
                    {
                        EntityId = entityDowngradedLog.EntityId.ToString()
                    },
                    Type = MessageCenterNotificationType.EntityDowngradedToNonMilan,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationEntityDowngraded));
                break;

            // Type and parameters are copied verbatim at Debug.
            case MessageCenterNotificationType.DebugSystem:
                var debugSystemLog = (DebugSystemLog)log;
                var messageCenterNotificationDebugSystem = new MessageCenterNotification
                {
                    DebugSystem = new MessageCenterLogDebugSystem
                    {
                        SystemType = debugSystemLog.SystemType,
                        SystemParameters = debugSystemLog.SystemParameters
                    },
                    Type = MessageCenterNotificationType.DebugSystem,
                    LogLevel = MessageCenterNotificationLogLevel.Debug
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationDebugSystem));
                break;

            // Casts to MultipleClockDomainsError and appends its indices unchanged to the repeated
            // field.
            case MessageCenterNotificationType.MultipleClockDomainsError:
                var multipleClockDomainsErrorLog = (MultipleClockDomainsError)log;
                var messageCenterNotificationMultipleClockDomainsError = new MessageCenterNotification
                {
                    MultipleClockDomainsError = new MessageCenterLogMultipleClockDomainsError
                    {
                        ClockDomainIndices = { multipleClockDomainsErrorLog.ClockDomainIndices.Select(x => x) }
                    },
                    Type = MessageCenterNotificationType.MultipleClockDomainsError,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationMultipleClockDomainsError));
                break;
            // No cast and no fields are read: the log's contents do not affect the empty cleared
            // payload.
            case MessageCenterNotificationType.MultipleClockDomainsErrorCleared:
                var messageCenterNotificationMultipleClockDomainsErrorCleared = new MessageCenterNotification
                {
                    MultipleClockDomainsErrorCleared = new MessageCenterLogMultipleClockDomainsErrorCleared(),
                    Type = MessageCenterNotificationType.MultipleClockDomainsErrorCleared,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationMultipleClockDomainsErrorCleared));
                break;

            // Casts to GPTPGrandleaderChanged and copies validity, id and domain number.
            case MessageCenterNotificationType.GptpGrandleaderChanged:
                var gptpGrandleaderChangedLog = (GPTPGrandleaderChanged)log;
                var messageCenterNotificationGptpGrandleaderChanged = new MessageCenterNotification
                {
                    GptpGrandleaderChanged = new MessageCenterLogGptpGrandleaderChanged
                    {
                        IsValid = gptpGrandleaderChangedLog.IsValid,
                        GptpGrandleaderId = gptpGrandleaderChangedLog.GptpGrandleaderId,
                        GptpDomainNumber = gptpGrandleaderChangedLog.GptpDomainNumber
                    },
                    Type = MessageCenterNotificationType.GptpGrandleaderChanged,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationGptpGrandleaderChanged));
                break;

            // Appends every id from the log to the repeated field next to the single
            // GptpGrandleaderId, at Warn.
            case MessageCenterNotificationType.MultipleGptpGrandleadersSet:
                var multipleGptpGrandleadersSetLog = (MultipleGPTPGrandleadersSet)log;
                var messageCenterNotificationMultipleGptpGrandleader = new MessageCenterNotification
                {
                    MultipleGptpGrandleaders = new MessageCenterLogMultipleGptpGrandleaders
                    {
                        GptpGrandleaderId = multipleGptpGrandleadersSetLog.GptpGrandleaderId,
                        GptpGrandleaderIds = { multipleGptpGrandleadersSetLog.GptpGrandleaderIds }
                    },
                    Type = MessageCenterNotificationType.MultipleGptpGrandleadersSet,
                    LogLevel = MessageCenterNotificationLogLevel.Warn
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationMultipleGptpGrandleader));
                break;
            // Like the clock-domain clear, this publishes an empty payload without reading the
            // log.
            case MessageCenterNotificationType.MultipleGptpGrandleadersCleared:
                var messageCenterNotificationMultipleGptpGrandleaderCleared = new MessageCenterNotification
                {
                    MultipleGptpGrandleadersCleared = new MessageCenterLogMultipleGptpGrandleadersCleared(),
                    Type = MessageCenterNotificationType.MultipleGptpGrandleadersCleared,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationMultipleGptpGrandleaderCleared));
                break;

            // Casts to GPTPGrandleaderIsNotStable and copies the five verbosity fields.
            case MessageCenterNotificationType.GptpGrandleaderNotStable:
                var gptpGrandleaderNotStableLog = (GPTPGrandleaderIsNotStable)log;
                var messageCenterNotificationGptpGrandleaderNotStable = new MessageCenterNotification
                {
                    GptpGrandleaderNotStable = new MessageCenterLogGptpGrandleaderNotStable
                    {
                        VerbosityLevel = gptpGrandleaderNotStableLog.VerbosityLevel,
                        VerbosityLevelStatusTransmit = gptpGrandleaderNotStableLog.VerbosityLevelStatusTransmit,
                        VerbosityLevelStatusReceive = gptpGrandleaderNotStableLog.VerbosityLevelStatusReceive,
                        VerbosityLevelStatusClockIdentity = gptpGrandleaderNotStableLog.VerbosityLevelStatusClockIdentity,
                        VerbosityLevelStatusInfo = gptpGrandleaderNotStableLog.VerbosityLevelStatusInfo
                    },
                    Type = MessageCenterNotificationType.GptpGrandleaderNotStable,
                    LogLevel = MessageCenterNotificationLogLevel.Warn,
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationGptpGrandleaderNotStable));
                break;

            // Builds the Crf listener payload inline with the same three ids
            // CreateMessageCenterLogWithCrfListener uses, at Error.
            case MessageCenterNotificationType.PacketsStoppedArrivingSet:
                var packetsStoppedArrivingSetLog = (PacketsStoppedArrivingSetLog)log;
                var messageCenterNotificationPacketsStoppedArrivingSet = new MessageCenterNotification
                {
                    CrflistenerConnection = new MessageCenterLogCrflistenerConnection
                    {
                        ListenerEntityGuid = packetsStoppedArrivingSetLog.ListenerEntity.ToString(),
                        CrflistenerId = packetsStoppedArrivingSetLog.Crflistener.ToString(),
                        CrfTalkerId = packetsStoppedArrivingSetLog.CrfTalker.ToString(),
                    },
                    Type = MessageCenterNotificationType.PacketsStoppedArrivingSet,
                    LogLevel = MessageCenterNotificationLogLevel.Error
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationPacketsStoppedArrivingSet));
                break;

            // Same payload at Info for the clear.
            case MessageCenterNotificationType.PacketsStoppedArrivingClear:
                var packetsStoppedArrivingClearLog = (PacketsStoppedArrivingClearLog)log;
                var messageCenterNotificationPacketsStoppedArrivingClear = new MessageCenterNotification
                {
                    CrflistenerConnection = new MessageCenterLogCrflistenerConnection
                    {
                        ListenerEntityGuid = packetsStoppedArrivingClearLog.ListenerEntity.ToString(),
                        CrflistenerId = packetsStoppedArrivingClearLog.Crflistener.ToString(),
                        CrfTalkerId = packetsStoppedArrivingClearLog.CrfTalker.ToString(),
                    },
                    Type = MessageCenterNotificationType.PacketsStoppedArrivingClear,
                    LogLevel = MessageCenterNotificationLogLevel.Info
                };
                _publisher.Publish(new PublishEvent<MessageCenterNotification>(messageCenterNotificationPacketsStoppedArrivingClear));
                break;

            // Goes through the shared controller helper, so a live online event matches the
            // snapshot form.
            case MessageCenterNotificationType.ControllerOnline:
                var controllerOnlineLog = (ControllerOnlineLog)log;
                _publisher.Publish(
                    new PublishEvent<MessageCenterNotification>(
                        CreateMessageCenterLogWithController(
                            controllerOnlineLog,
                            MessageCenterNotificationType.ControllerOnline,
                            MessageCenterNotificationLogLevel.Info
                        )));
                break;
            // Offline uses the same helper and Info level as online; only Type differs.
            case MessageCenterNotificationType.ControllerOffline:
                var controllerOfflineLog = (ControllerOfflineLog)log;
                _publisher.Publish(
                    new PublishEvent<MessageCenterNotification>(
                        CreateMessageCenterLogWithController(
                            controllerOfflineLog,
                            MessageCenterNotificationType.ControllerOffline,
                            MessageCenterNotificationLogLevel.Info
                        )));
                break;
        }
    }

    /// <summary>
    /// Runs once, before the first use of MessageCenterService, so the switch is applied at most
    /// once per process and only when configuration enables it.
    /// </summary>
    static MessageCenterService()
    {
        // https://learn.microsoft.com/en-us/aspnet/core/grpc/performance
        // to support a high number of streaming RPC calls from a single .NET gRPC client, enable SocketsHttpHandler.EnableMultipleHttp2Connections:
        // multiple HTTP/2 connections should be opened when the connection limit has been reached
        if (Config.Config.Instance.grpc.enableMultipleHttp2Connections)
        {
            // An AppContext switch is process-wide: it affects every SocketsHttpHandler the
            // process creates, not just this service.
            AppContext.SetSwitch("System.Net.SocketsHttpHandler.EnableMultipleHttp2Connections", true);
        }
    }

    /// <summary>
    /// Per-call sink handed to the publisher; it keeps the call's response stream and
    /// ServerCallContext through the primary constructor and writes notifications to that one
    /// client.
    /// </summary>
    internal class MessageCenterObserverContext(IServerStreamWriter<MessageCenterNotification> responseStream, ServerCallContext context) : IMessageCenterObserverContext<MessageCenterNotification>
    {
        /// <summary>
        /// Copies the enclosing class's Logger once per instance; all write and failure messages
        /// for this stream go through it.
        /// </summary>
        private readonly ILogger _logger = Logger;
        /// <summary>
        /// Computed once at construction from the call context and used to tag every log line for
        /// this stream.
        /// </summary>
        public string Id { get; } = GetGUID(context);
        /// <summary>
        /// Writes one notification to this client's stream if it passes the checks below; every
        /// exception from the write is caught here and only logged, so the caller's await completes
        /// normally.
        /// </summary>
        public async Task WriteAsync(MessageCenterNotification @event)
        {
            // For all other types the event is stored in lastNotifications under its Type: the add
            // delegate stores @event, and the update delegate keeps the stored value only when it
            // is already this same instance, otherwise it replaces it with @event. For example,
            // ControllerOnline event A followed by ControllerOnline event B leaves B stored and
            // returns B.
            var currentNotification = @event.Type switch
            {
                // the spec requires that each notification be sent only once
                MessageCenterNotificationType.EntityDiscovered or MessageCenterNotificationType.EntityWithActiveCrflistenersOffline => @event,
                _ => lastNotifications.AddOrUpdate(
                    @event.Type,
                    _ => @event,
                    (_, value) => ReferenceEquals(value, @event) ? value : @event
                ),
            };
            // Writes only when the value returned above is this exact instance, the writer exists
            // and the client has not cancelled; a cancelled call skips the write with no log
            // entry.
            if (
                ReferenceEquals(currentNotification, @event)
                && responseStream is not null
                && !context.CancellationToken.IsCancellationRequested)
            {
                // Errors from a stream that has gone away are caught so one failing client does
                // not break publishing to the others.
                try
                {
                    // Logged at Info before each write, with the stream Id, type and level.
                    _logger.Info($"Send notification with id {Id}: [type={@event.Type} logLevel={@event.LogLevel}]");
                    // A gRPC server stream writer can throw if a write is started while another is
                    // still pending or after the call has ended, which is why
                    // InvalidOperationException is among the exceptions handled below.
                    await responseStream.WriteAsync(@event);
                }
                catch (Exception ex)
                {
                    // Splits exceptions into stream-closure kinds, which may set a call status,
                    // and anything else, which is only logged.
                    switch (ex)
                    {
                        // ObjectDisposedException, InvalidOperationException and RpcException
                        // share one handler through the stacked labels.
                        case ObjectDisposedException:
                        case InvalidOperationException:
                        case RpcException:
                            {
                                _logger.Error(ex);
                                // Distinguishes a normal client cancellation from a stream that
                                // failed while the call was still live.
                                if (context.CancellationToken.IsCancellationRequested)
                                {
                                    _logger.Info("stream {Id} was cancelled", Id);
                                }
                                else
                                {
                                    // The stream broke although the client did not cancel.
                                    _logger.Warn("stream {Id} was closed prematurely: {Message}", Id, ex.Message);
                                    // Sets the status gRPC returns when this call finishes to
                                    // Aborted, with the exception's message as detail, so the
                                    // client sees why the stream ended.
                                    context.Status = new Status(StatusCode.Aborted, ex.Message);
                                }
                            }
                            break;
                        // Any other exception is logged with the stream Id and swallowed; the call
                        // status is left untouched.
                        default:
                            _logger.Error("stream: {Id} {Exception}", Id, ex);
                            break;
                    }
                }
            }
        }
    }
}
