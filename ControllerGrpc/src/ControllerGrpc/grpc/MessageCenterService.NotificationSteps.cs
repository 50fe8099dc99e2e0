/*
 * Turns a single MessageCenterLog into a list of MessageCenterNotification objects, one small step
 * at a time. Each step method receives the same long set of ref variables (the log cast to each
 * subtype, a span per subtype, the shared notifications list, count, enumerator, timestamp and
 * three state integers), so a step can read what earlier steps stored and leave its own results
 * for the next one. Conversion steps fill `notifications` and write a new value into `state`;
 * their return value is always the default null list, so all output travels through the ref
 * parameters. The two Build helpers create a typed protobuf parameter message, pack it into Any,
 * pass it to `service.Build` and reset `exitState` to 0.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading.Tasks.Dataflow;
using ControllerServiceModel.MessageCenter;
using Google.Protobuf.WellKnownTypes;
using Grpc.Core;
using ElleLio.GRPC;
using NLog;
using static ElleLio.GRPC.MessageCenter;

namespace ControllerGrpc.grpc
{
    /// <summary>
    /// Service class to handle systems message center gRPC
    /// </summary>
    public partial class MessageCenterService : MessageCenterBase, IGrpcService
    {
        #region Static API functions

        /// <summary>
        /// Type-test step for the packets-stopped case. It reads only `log` and writes only
        /// `packetsStoppedLog` and `state`; every other ref parameter passes through untouched, so
        /// whatever earlier steps stored in them remains for the step chosen next.
        /// </summary>
        private static List<MessageCenterNotification> CheckPacketsStoppedLogStep(
             ref int                                                             state
           , ref int                                                             exitState
           , ref int                                                             resumeState
           ,     Exception                                                       exception
           , ref int                                                             count
           , ref Span<MessageCenterNotification>                                 span
           , ref List<MessageCenterNotification>                                 notifications
           , ref EntityDiscoveredLog                                             entityDiscoveredLog
           , ref Span<MessageCenterNotification>                                 entityDiscoveredSpan
           , ref EntityOfflineLog                                                entityOfflineLog
           , ref RedundancySameGptpGrandleaderLog                                sameGrandleaderLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderSpan
           , ref RedundancySameGptpGrandleaderClearedLog                         sameGrandleaderClearedLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderClearedSpan
           , ref StreamInputMsrpErrorSetLog                                      msrpErrorSetLog
           , ref Span<MessageCenterNotification>                                 msrpErrorSetSpan
           , ref StreamInputMsrpErrorClearedLog                                  msrpErrorClearedLog
           , ref Span<MessageCenterNotification>                                 msrpErrorClearedSpan
           , ref StreamInputNotLockedSetLog                                      notLockedSetLog
           , ref Span<MessageCenterNotification>                                 notLockedSetSpan
           , ref StreamInputNotLockedClearedLog                                  notLockedClearedLog
           , ref Span<MessageCenterNotification>                                 notLockedClearedSpan
           , ref ListenerConnectionLostTalkerSetLog                              connectionLostSetLog
           , ref Span<MessageCenterNotification>                                 connectionLostSetSpan
           , ref ListenerConnectionLostTalkerClearLog                            connectionLostClearLog
           , ref Span<MessageCenterNotification>                                 connectionLostClearSpan
           , ref ListenerRedundantConnectionLostTalkerSetLog                     redundantConnectionLostSetLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostSetSpan
           , ref ListenerRedundantConnectionLostTalkerClearLog                   redundantConnectionLostClearLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostClearSpan
           , ref CaptureLibraryVersionLog                                        captureLibraryVersionLog
           , ref Span<MessageCenterNotification>                                 captureLibraryVersionSpan
           , ref NetworkInterfaceLog                                             networkInterfaceLog
           , ref Span<MessageCenterNotification>                                 networkInterfaceSpan
           , ref EntityDowngradedToNonMilanLog                                   entityDowngradedLog
           , ref Span<MessageCenterNotification>                                 entityDowngradedSpan
           , ref DebugSystemLog                                                  debugSystemLog
           , ref Span<MessageCenterNotification>                                 debugSystemSpan
           , ref MultipleClockDomainsError                                       clockDomainsError
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorSpan
           , ref MultipleClockDomainsErrorCleared                                clockDomainsErrorCleared
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorClearedSpan
           , ref GPTPGrandleaderChanged                                          grandleaderChanged
           , ref Span<MessageCenterNotification>                                 grandleaderChangedSpan
           , ref MultipleGPTPGrandleadersSet                                     multipleGrandleadersSet
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersSetSpan
           , ref MultipleGPTPGrandleadersClear                                   multipleGrandleadersClear
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersClearSpan
           , ref GPTPGrandleaderIsNotStable                                      grandleaderNotStable
           , ref Span<MessageCenterNotification>                                 grandleaderNotStableSpan
           , ref PacketsStoppedArrivingSetLog                                    packetsStoppedLog
           , ref Span<MessageCenterNotification>                                 packetsStoppedSpan
           , ref ControllerOnlineLog                                             controllerOnlineLog
           , ref Span<MessageCenterNotification>                                 controllerOnlineSpan
           , ref ControllerOfflineLog                                            controllerOfflineLog
           , ref Span<MessageCenterNotification>                                 controllerOfflineSpan
           , ref object                                                          lockObject
           , ref List<MessageCenterNotification>.Enumerator                      enumerator
           , MessageCenterLog                                                    log
           , MessageCenterService                                                service
           , ref Nullable<DateTimeOffset>                                        timestamp
            )
        {
          // The `as` cast yields null instead of throwing when `log` is some other
          // MessageCenterLog subtype, or when `log` itself is null, so this line cannot fail on a
          // mismatched log.
          packetsStoppedLog = log as PacketsStoppedArrivingSetLog;
          // Picks the next state from the cast result: for example, a PacketsStoppedArrivingSetLog
          // gives 68, while an EntityOfflineLog or a null log gives 69. Because
          // `packetsStoppedLog` has already been stored, the step taken under 68 can use the typed
          // log without casting it again.
          state = packetsStoppedLog != null ? 68 : 69;
          // The return value carries no data; the decision lives entirely in `state`, so callers
          // must not treat this null list as an empty result.
          List<MessageCenterNotification> result = default;
          return result;
        }

        /// <summary>
        /// Builds the notification for logs that carry controller details. The filled parameter
        /// message goes back through the ref `parameters`, and the finished notification is the
        /// return value; `state` and `resumeState` are never changed here.
        /// </summary>
        private static MessageCenterNotification BuildControllerNotification(ref int state, ref int exitState, ref int resumeState, ref MessageCenterParametersController parameters, MessageCenterLogWithController log, MessageCenterService service, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level)
        {
          // Copies the controller's identity and the overall controller count into the parameter
          // message. Group and Name fall back to empty strings because generated protobuf string
          // properties throw on null, so a controller without a group or name still produces a
          // notification. Here `log.Controller` must not be null; EntityId is copied without a
          // check.
          var controllerParameters = new MessageCenterParametersController()                                                  {
              EntityId              = log.Controller.EntityId,
              Group                 = log.Controller.Group ?? string.Empty,
              Name                  = log.Controller.Name ?? string.Empty,
              TotalControllersCount = (uint)log.ControllersCount,
          };
          // Storing the message in the ref parameter lets the caller inspect or reuse exactly what
          // was packed into the notification.
          parameters = controllerParameters;
          // Any.Pack serializes the parameters together with their message type name, so a
          // receiver can unpack them as MessageCenterParametersController. `service.Build`
          // combines that payload with the log, the notification type and the level supplied by
          // the caller.
          MessageCenterNotification notification = service.Build(log, type, level, Any.Pack(parameters));
          // Resets `exitState` to 0 once the notification exists;
          // `SetOfflineEnumerationResumeStep` sets it to 2, so this marks that the build completed
          // rather than leaving a pending exit value.
          exitState = 0;
          return notification;
        }

        /// <summary>
        /// Conversion step for a MultipleGPTPGrandleadersClear log, which yields exactly one Info
        /// notification. It expects `multipleGrandleadersClear` to have been filled by an earlier
        /// type-test step; with a null value, reading AvbInterfaceIndex would throw.
        /// </summary>
        private static List<MessageCenterNotification> ConvertGrandleadersClearLogStep(
             ref int                                                             state
           , ref int                                                             exitState
           , ref int                                                             resumeState
           ,     Exception                                                       exception
           , ref int                                                             count
           , ref Span<MessageCenterNotification>                                 span
           , ref List<MessageCenterNotification>                                 notifications
           , ref EntityDiscoveredLog                                             entityDiscoveredLog
           , ref Span<MessageCenterNotification>                                 entityDiscoveredSpan
           , ref EntityOfflineLog                                                entityOfflineLog
           , ref RedundancySameGptpGrandleaderLog                                sameGrandleaderLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderSpan
           , ref RedundancySameGptpGrandleaderClearedLog                         sameGrandleaderClearedLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderClearedSpan
           , ref StreamInputMsrpErrorSetLog                                      msrpErrorSetLog
           , ref Span<MessageCenterNotification>                                 msrpErrorSetSpan
           , ref StreamInputMsrpErrorClearedLog                                  msrpErrorClearedLog
           , ref Span<MessageCenterNotification>                                 msrpErrorClearedSpan
           , ref StreamInputNotLockedSetLog                                      notLockedSetLog
           , ref Span<MessageCenterNotification>                                 notLockedSetSpan
           , ref StreamInputNotLockedClearedLog                                  notLockedClearedLog
           , ref Span<MessageCenterNotification>                                 notLockedClearedSpan
           , ref ListenerConnectionLostTalkerSetLog                              connectionLostSetLog
           , ref Span<MessageCenterNotification>                                 connectionLostSetSpan
           , ref ListenerConnectionLostTalkerClearLog                            connectionLostClearLog
           , ref Span<MessageCenterNotification>                                 connectionLostClearSpan
           , ref ListenerRedundantConnectionLostTalkerSetLog                     redundantConnectionLostSetLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostSetSpan
           , ref ListenerRedundantConnectionLostTalkerClearLog                   redundantConnectionLostClearLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostClearSpan
           , ref CaptureLibraryVersionLog                                        captureLibraryVersionLog
           , ref Span<MessageCenterNotification>                                 captureLibraryVersionSpan
           , ref NetworkInterfaceLog                                             networkInterfaceLog
           , ref Span<MessageCenterNotification>                                 networkInterfaceSpan
           , ref EntityDowngradedToNonMilanLog                                   entityDowngradedLog
           , ref Span<MessageCenterNotification>                                 entityDowngradedSpan
           , ref DebugSystemLog                                                  debugSystemLog
           , ref Span<MessageCenterNotification>                                 debugSystemSpan
           , ref MultipleClockDomainsError                                       clockDomainsError
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorSpan
           , ref MultipleClockDomainsErrorCleared                                clockDomainsErrorCleared
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorClearedSpan
           , ref GPTPGrandleaderChanged                                          grandleaderChanged
           , ref Span<MessageCenterNotification>                                 grandleaderChangedSpan
           , ref MultipleGPTPGrandleadersSet                                     multipleGrandleadersSet
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersSetSpan
           , ref MultipleGPTPGrandleadersClear                                   multipleGrandleadersClear
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersClearSpan
           , ref GPTPGrandleaderIsNotStable                                      grandleaderNotStable
           , ref Span<MessageCenterNotification>                                 grandleaderNotStableSpan
           , ref PacketsStoppedArrivingSetLog                                    packetsStoppedLog
           , ref Span<MessageCenterNotification>                                 packetsStoppedSpan
           , ref ControllerOnlineLog                                             controllerOnlineLog
           , ref Span<MessageCenterNotification>                                 controllerOnlineSpan
           , ref ControllerOfflineLog                                            controllerOfflineLog
           , ref Span<MessageCenterNotification>                                 controllerOfflineSpan
           , ref object                                                          lockObject
           , ref List<MessageCenterNotification>.Enumerator                      enumerator
           , MessageCenterLog                                                    log
           , MessageCenterService                                                service
           , ref Nullable<DateTimeOffset>                                        timestamp
            )
        {
          // Each clear log maps to exactly one notification, so the size is fixed at 1 and also
          // published through `count`.
          int capacity = 1;
          count = capacity;
          // Creating the list with capacity equal to `count` means the backing array already has
          // room for every item, so SetCount below does not need to reallocate.
          var list           = new List<MessageCenterNotification>(count);
          // SetCount raises Count from 0 to 1 without adding anything; the new slot holds null
          // until it is written. Example: capacity 1, then Count 1, so the span below has length 1
          // and index 0 is the only valid slot.
          CollectionsMarshal.SetCount(list, count);
          // AsSpan exposes the list's backing array directly, so writing `items[0]` changes the
          // list itself with no Add call. The span stays valid only while the list is not resized;
          // adding more items later would leave this span pointing at the old array.
          var items = CollectionsMarshal.AsSpan(list);
          // The span is also published through the ref parameter so the caller can reach the same
          // slot after the step returns.
          multipleGrandleadersClearSpan    = items;
          // The clear log is reported with its AVB interface index and a unique identifier of 0,
          // at Info level, through the shared AVB-index parameter path.
          items[0] = service.CreateMessageCenterPerametersAvbIndex(multipleGrandleadersClear, MessageCenterNotificationType.GptpmultipleGrandleadersClear, MessageCenterNotificationLogLevel.Info, multipleGrandleadersClear.AvbInterfaceIndex, 0UL);
          var built = list;
          // The one-item list becomes the shared result; whatever `notifications` held before is
          // replaced, not appended to.
          notifications = built;
          // 74 is the state written by each of the conversion steps here, after `notifications`
          // has been filled.
          state = 74;
          List<MessageCenterNotification> result = default;
          return result;
        }

        /// <summary>
        /// Conversion step for a MultipleClockDomainsErrorCleared log. It follows the same one-slot
        /// pattern as the grandleaders-clear step, but
        /// `service.CreateMultipleClockDomainsErrorCleared` builds the item, so the notification
        /// type, level and parameters are chosen there.
        /// </summary>
        private static List<MessageCenterNotification> ConvertClockDomainsErrorClearedLogStep(
             ref int                                                             state
           , ref int                                                             exitState
           , ref int                                                             resumeState
           ,     Exception                                                       exception
           , ref int                                                             count
           , ref Span<MessageCenterNotification>                                 span
           , ref List<MessageCenterNotification>                                 notifications
           , ref EntityDiscoveredLog                                             entityDiscoveredLog
           , ref Span<MessageCenterNotification>                                 entityDiscoveredSpan
           , ref EntityOfflineLog                                                entityOfflineLog
           , ref RedundancySameGptpGrandleaderLog                                sameGrandleaderLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderSpan
           , ref RedundancySameGptpGrandleaderClearedLog                         sameGrandleaderClearedLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderClearedSpan
           , ref StreamInputMsrpErrorSetLog                                      msrpErrorSetLog
           , ref Span<MessageCenterNotification>                                 msrpErrorSetSpan
           , ref StreamInputMsrpErrorClearedLog                                  msrpErrorClearedLog
           , ref Span<MessageCenterNotification>                                 msrpErrorClearedSpan
           , ref StreamInputNotLockedSetLog                                      notLockedSetLog
           , ref Span<MessageCenterNotification>                                 notLockedSetSpan
           , ref StreamInputNotLockedClearedLog                                  notLockedClearedLog
           , ref Span<MessageCenterNotification>                                 notLockedClearedSpan
           , ref ListenerConnectionLostTalkerSetLog                              connectionLostSetLog
           , ref Span<MessageCenterNotification>                                 connectionLostSetSpan
           , ref ListenerConnectionLostTalkerClearLog                            connectionLostClearLog
           , ref Span<MessageCenterNotification>                                 connectionLostClearSpan
           , ref ListenerRedundantConnectionLostTalkerSetLog                     redundantConnectionLostSetLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostSetSpan
           , ref ListenerRedundantConnectionLostTalkerClearLog                   redundantConnectionLostClearLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostClearSpan
           , ref CaptureLibraryVersionLog                                        captureLibraryVersionLog
           , ref Span<MessageCenterNotification>                                 captureLibraryVersionSpan
           , ref NetworkInterfaceLog                                             networkInterfaceLog
           , ref Span<MessageCenterNotification>                                 networkInterfaceSpan
           , ref EntityDowngradedToNonMilanLog                                   entityDowngradedLog
           , ref Span<MessageCenterNotification>                                 entityDowngradedSpan
           , ref DebugSystemLog                                                  debugSystemLog
           , ref Span<MessageCenterNotification>                                 debugSystemSpan
           , ref MultipleClockDomainsError                                       clockDomainsError
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorSpan
           , ref MultipleClockDomainsErrorCleared                                clockDomainsErrorCleared
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorClearedSpan
           , ref GPTPGrandleaderChanged                                          grandleaderChanged
           , ref Span<MessageCenterNotification>                                 grandleaderChangedSpan
           , ref MultipleGPTPGrandleadersSet                                     multipleGrandleadersSet
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersSetSpan
           , ref MultipleGPTPGrandleadersClear                                   multipleGrandleadersClear
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersClearSpan
           , ref GPTPGrandleaderIsNotStable                                      grandleaderNotStable
           , ref Span<MessageCenterNotification>                                 grandleaderNotStableSpan
           , ref PacketsStoppedArrivingSetLog                                    packetsStoppedLog
           , ref Span<MessageCenterNotification>                                 packetsStoppedSpan
           , ref ControllerOnlineLog                                             controllerOnlineLog
           , ref Span<MessageCenterNotification>                                 controllerOnlineSpan
           , ref ControllerOfflineLog                                            controllerOfflineLog
           , ref Span<MessageCenterNotification>                                 controllerOfflineSpan
           , ref object                                                          lockObject
           , ref List<MessageCenterNotification>.Enumerator                      enumerator
           , MessageCenterLog                                                    log
           , MessageCenterService                                                service
           , ref Nullable<DateTimeOffset>                                        timestamp
            )
        {
          // The cleared log always produces a single notification, so the list, `count` and the
          // span are all sized 1.
          int capacity = 1;
          count = capacity;
          var list           = new List<MessageCenterNotification>(count);
          // After SetCount, the list reports one element whose slot is still null; the write to
          // `items[0]` below must happen before the list is handed on, otherwise consumers would
          // see a null entry.
          CollectionsMarshal.SetCount(list, count);
          var items = CollectionsMarshal.AsSpan(list);
          // Publishing the span through the ref parameter gives the caller direct access to the
          // same backing slot that fills the list.
          clockDomainsErrorClearedSpan    = items;
          // `clockDomainsErrorCleared` must already hold the cast log from an earlier type-test
          // step; this step does not check it.
          items[0] = service.CreateMultipleClockDomainsErrorCleared(clockDomainsErrorCleared);
          var built = list;
          // Replaces the shared `notifications` reference with the new one-item list.
          notifications = built;
          // Moves to state 74, the same value the other conversion steps write.
          state = 74;
          List<MessageCenterNotification> result = default;
          return result;
        }

        /// <summary>
        /// Takes a narrower parameter list than the other steps: it touches only `exitState` and
        /// `resumeState`, leaving `state`, `notifications` and `enumerator` as they are. The values
        /// 2 and 108 are kept for the caller; nothing here acts on them.
        /// </summary>
        private static List<MessageCenterNotification> SetOfflineEnumerationResumeStep(ref int state, ref int exitState, ref int resumeState, Exception exception, ref List<MessageCenterNotification> notifications, ref List<MessageCenterNotification>.Enumerator enumerator, EntityOfflineLog entityOfflineLog, MessageCenterService service)
        {
          // 2 is the only non-zero `exitState` written here; the Build helpers set it back to 0.
          exitState = 2;
          // The resume value is stored alongside `exitState` and is not otherwise read in this
          // method.
          resumeState = 108;
          // Like the conversion steps, it returns the default null list; its effect comes only
          // from the two ref integers.
          List<MessageCenterNotification> result = default;
          return result;
        }

        /// <summary>
        /// Builds a notification whose payload is an AVB interface index plus a 64-bit unique
        /// identifier. It follows the same path as the controller helper: fill the parameter
        /// message, copy it to the ref `parameters`, pack it into Any, call `service.Build`, then
        /// clear `exitState`.
        /// </summary>
        private static MessageCenterNotification BuildAvbIndexNotification(ref int state, ref int exitState, ref int resumeState, ref MessageCenterPerametersAvbIndex parameters, ushort avbInterfaceIndex, ulong uniqueIdentifier, MessageCenterService service, MessageCenterLog log, MessageCenterNotificationType type, MessageCenterNotificationLogLevel level)
        {                   MessageCenterPerametersAvbIndex avbParameters = new MessageCenterPerametersAvbIndex()                         {
              AvbInterfaceIndex = avbInterfaceIndex,
              UniqueIdentifier = uniqueIdentifier,
          };
          // Passing the message back lets the caller see the exact index and identifier that were
          // packed.
          parameters = avbParameters;
          // The caller supplies `log`, `type` and `level`, so one helper serves every log kind
          // identified by an interface index and identifier. Any.Pack records the message type
          // name so a receiver can unpack it as MessageCenterPerametersAvbIndex.
          MessageCenterNotification notification = service.Build(log, type, level, Any.Pack(avbParameters));
          // Sets `exitState` to 0 once the notification has been built, matching the controller
          // helper.
          exitState = 0;
          return notification;
        }

        /// <summary>
        /// Conversion step for an EntityOfflineLog. Unlike the other conversion steps it does not
        /// pre-size a list or touch `count` or any span; the whole list comes from
        /// `service.CreateEntityOfflineNotifications`, so the number of items depends on that call.
        /// </summary>
        private static List<MessageCenterNotification> ConvertEntityOfflineLogStep(
             ref int                                                             state
           , ref int                                                             exitState
           , ref int                                                             resumeState
           ,     Exception                                                       exception
           , ref int                                                             count
           , ref Span<MessageCenterNotification>                                 span
           , ref List<MessageCenterNotification>                                 notifications
           , ref EntityDiscoveredLog                                             entityDiscoveredLog
           , ref Span<MessageCenterNotification>                                 entityDiscoveredSpan
           , ref EntityOfflineLog                                                entityOfflineLog
           , ref RedundancySameGptpGrandleaderLog                                sameGrandleaderLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderSpan
           , ref RedundancySameGptpGrandleaderClearedLog                         sameGrandleaderClearedLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderClearedSpan
           , ref StreamInputMsrpErrorSetLog                                      msrpErrorSetLog
           , ref Span<MessageCenterNotification>                                 msrpErrorSetSpan
           , ref StreamInputMsrpErrorClearedLog                                  msrpErrorClearedLog
           , ref Span<MessageCenterNotification>                                 msrpErrorClearedSpan
           , ref StreamInputNotLockedSetLog                                      notLockedSetLog
           , ref Span<MessageCenterNotification>                                 notLockedSetSpan
           , ref StreamInputNotLockedClearedLog                                  notLockedClearedLog
           , ref Span<MessageCenterNotification>                                 notLockedClearedSpan
           , ref ListenerConnectionLostTalkerSetLog                              connectionLostSetLog
           , ref Span<MessageCenterNotification>                                 connectionLostSetSpan
           , ref ListenerConnectionLostTalkerClearLog                            connectionLostClearLog
           , ref Span<MessageCenterNotification>                                 connectionLostClearSpan
           , ref ListenerRedundantConnectionLostTalkerSetLog                     redundantConnectionLostSetLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostSetSpan
           , ref ListenerRedundantConnectionLostTalkerClearLog                   redundantConnectionLostClearLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostClearSpan
           , ref CaptureLibraryVersionLog                                        captureLibraryVersionLog
           , ref Span<MessageCenterNotification>                                 captureLibraryVersionSpan
           , ref NetworkInterfaceLog                                             networkInterfaceLog
           , ref Span<MessageCenterNotification>                                 networkInterfaceSpan
           , ref EntityDowngradedToNonMilanLog                                   entityDowngradedLog
           , ref Span<MessageCenterNotification>                                 entityDowngradedSpan
           , ref DebugSystemLog                                                  debugSystemLog
           , ref Span<MessageCenterNotification>                                 debugSystemSpan
           , ref MultipleClockDomainsError                                       clockDomainsError
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorSpan
           , ref MultipleClockDomainsErrorCleared                                clockDomainsErrorCleared
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorClearedSpan
           , ref GPTPGrandleaderChanged                                          grandleaderChanged
           , ref Span<MessageCenterNotification>                                 grandleaderChangedSpan
           , ref MultipleGPTPGrandleadersSet                                     multipleGrandleadersSet
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersSetSpan
           , ref MultipleGPTPGrandleadersClear                                   multipleGrandleadersClear
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersClearSpan
           , ref GPTPGrandleaderIsNotStable                                      grandleaderNotStable
           , ref Span<MessageCenterNotification>                                 grandleaderNotStableSpan
           , ref PacketsStoppedArrivingSetLog                                    packetsStoppedLog
           , ref Span<MessageCenterNotification>                                 packetsStoppedSpan
           , ref ControllerOnlineLog                                             controllerOnlineLog
           , ref Span<MessageCenterNotification>                                 controllerOnlineSpan
           , ref ControllerOfflineLog                                            controllerOfflineLog
           , ref Span<MessageCenterNotification>                                 controllerOfflineSpan
           , ref object                                                          lockObject
           , ref List<MessageCenterNotification>.Enumerator                      enumerator
           , MessageCenterLog                                                    log
           , MessageCenterService                                                service
           , ref Nullable<DateTimeOffset>                                        timestamp
            )
        {
          // `entityOfflineLog` must already hold the cast log; the service call receives it as is,
          // with no null check here.
          List<MessageCenterNotification> offlineNotifications = service.CreateEntityOfflineNotifications(entityOfflineLog);
          // The list returned by the service becomes the shared result, replacing any earlier
          // `notifications` value; if the service returned null, `notifications` would be null as
          // well.
          notifications = offlineNotifications;
          // Moves to state 74, as the one-slot conversion steps do, so the next step sees the same
          // state whether one or several notifications were produced.
          state = 74;
          List<MessageCenterNotification> result = default;
          return result;
        }

        /// <summary>
        /// Conversion step for a StreamInputMsrpErrorClearedLog. It yields exactly one Info
        /// notification of type StreamInputMsrperrorCleared, built through the service's
        /// connection-based helper.
        /// </summary>
        private static List<MessageCenterNotification> ConvertMsrpErrorClearedLogStep(
             ref int                                                             state
           , ref int                                                             exitState
           , ref int                                                             resumeState
           ,     Exception                                                       exception
           , ref int                                                             count
           , ref Span<MessageCenterNotification>                                 span
           , ref List<MessageCenterNotification>                                 notifications
           , ref EntityDiscoveredLog                                             entityDiscoveredLog
           , ref Span<MessageCenterNotification>                                 entityDiscoveredSpan
           , ref EntityOfflineLog                                                entityOfflineLog
           , ref RedundancySameGptpGrandleaderLog                                sameGrandleaderLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderSpan
           , ref RedundancySameGptpGrandleaderClearedLog                         sameGrandleaderClearedLog
           , ref Span<MessageCenterNotification>                                 sameGrandleaderClearedSpan
           , ref StreamInputMsrpErrorSetLog                                      msrpErrorSetLog
           , ref Span<MessageCenterNotification>                                 msrpErrorSetSpan
           , ref StreamInputMsrpErrorClearedLog                                  msrpErrorClearedLog
           , ref Span<MessageCenterNotification>                                 msrpErrorClearedSpan
           , ref StreamInputNotLockedSetLog                                      notLockedSetLog
           , ref Span<MessageCenterNotification>                                 notLockedSetSpan
           , ref StreamInputNotLockedClearedLog                                  notLockedClearedLog
           , ref Span<MessageCenterNotification>                                 notLockedClearedSpan
           , ref ListenerConnectionLostTalkerSetLog                              connectionLostSetLog
           , ref Span<MessageCenterNotification>                                 connectionLostSetSpan
           , ref ListenerConnectionLostTalkerClearLog                            connectionLostClearLog
           , ref Span<MessageCenterNotification>                                 connectionLostClearSpan
           , ref ListenerRedundantConnectionLostTalkerSetLog                     redundantConnectionLostSetLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostSetSpan
           , ref ListenerRedundantConnectionLostTalkerClearLog                   redundantConnectionLostClearLog
           , ref Span<MessageCenterNotification>                                 redundantConnectionLostClearSpan
           , ref CaptureLibraryVersionLog                                        captureLibraryVersionLog
           , ref Span<MessageCenterNotification>                                 captureLibraryVersionSpan
           , ref NetworkInterfaceLog                                             networkInterfaceLog
           , ref Span<MessageCenterNotification>                                 networkInterfaceSpan
           , ref EntityDowngradedToNonMilanLog                                   entityDowngradedLog
           , ref Span<MessageCenterNotification>                                 entityDowngradedSpan
           , ref DebugSystemLog                                                  debugSystemLog
           , ref Span<MessageCenterNotification>                                 debugSystemSpan
           , ref MultipleClockDomainsError                                       clockDomainsError
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorSpan
           , ref MultipleClockDomainsErrorCleared                                clockDomainsErrorCleared
           , ref Span<MessageCenterNotification>                                 clockDomainsErrorClearedSpan
           , ref GPTPGrandleaderChanged                                          grandleaderChanged
           , ref Span<MessageCenterNotification>                                 grandleaderChangedSpan
           , ref MultipleGPTPGrandleadersSet                                     multipleGrandleadersSet
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersSetSpan
           , ref MultipleGPTPGrandleadersClear                                   multipleGrandleadersClear
           , ref Span<MessageCenterNotification>                                 multipleGrandleadersClearSpan
           , ref GPTPGrandleaderIsNotStable                                      grandleaderNotStable
           , ref Span<MessageCenterNotification>                                 grandleaderNotStableSpan
           , ref PacketsStoppedArrivingSetLog                                    packetsStoppedLog
           , ref Span<MessageCenterNotification>                                 packetsStoppedSpan
           , ref ControllerOnlineLog                                             controllerOnlineLog
           , ref Span<MessageCenterNotification>                                 controllerOnlineSpan
           , ref ControllerOfflineLog                                            controllerOfflineLog
           , ref Span<MessageCenterNotification>                                 controllerOfflineSpan
           , ref object                                                          lockObject
           , ref List<MessageCenterNotification>.Enumerator                      enumerator
           , MessageCenterLog                                                    log
           , MessageCenterService                                                service
           , ref Nullable<DateTimeOffset>                                        timestamp
            )
        {
          // One cleared MSRP error maps to one notification, so 1 is used for the capacity,
          // `count` and the span length.
          int capacity = 1;
          count = capacity;
          var list           = new List<MessageCenterNotification>(count);
          // SetCount makes the single slot visible with Count 1 while it still holds null; the
          // write below fills it.
          CollectionsMarshal.SetCount(list, count);
          // The span aliases the list's backing array, so assigning `items[0]` fills the list in
          // place; the list must not grow while the span is in use.
          var items = CollectionsMarshal.AsSpan(list);
          // The span is published through the ref parameter for this log kind, as each one-slot
          // step does with its own span.
          msrpErrorClearedSpan    = items;
          // `msrpErrorClearedLog` must have been set by an earlier type-test step. The
          // connection-based helper receives the log together with the fixed type and Info level.
          items[0] = service.CreateMessageCenterLogWithConnection(msrpErrorClearedLog, MessageCenterNotificationType.StreamInputMsrperrorCleared, MessageCenterNotificationLogLevel.Info);
          var built = list;
          // The finished one-item list replaces whatever `notifications` held.
          notifications = built;
          // Ends the step in state 74, the same value written by the other conversion steps.
          state = 74;
          List<MessageCenterNotification> result = default;
          return result;
        }


        #endregion
    }
}
