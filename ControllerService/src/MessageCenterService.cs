/*
 * Turns events from the entity, connection, stream, network-interface, clock and gPTP sources into
 * message-center log entries and raises each one through NewLogEntry. Every entry passes through
 * ProcessNotification. It asks the new entry which remembered entries it resolves, removes those
 * from the per-entity remembered lists, records their message ids on the new entry, stores the new
 * entry if it is itself remembered, and only then raises the event. Connection handling keeps a
 * set of listener streams that have reached the connected state, so later failures are reported
 * only for streams that once worked. It also keeps a per-connection 20-second timer that reports
 * packets stopping only if no other status cancels it first. The constructor wires the entity and
 * connection stores; the other Subscribe overloads must be called from outside to receive their
 * events.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.MessageCenter;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using ControllerService.MessageCenter;

namespace ControllerService
{
    public partial class MessageCenterService : IMessageCenter, IMessageCenterDebugLogger
    {
        /// <summary>
        /// Remembered entries are keyed by entity id, by listener entity id for connection entries,
        /// or by zero for entries with neither. Each list is guarded by locking the list object
        /// itself.
        /// </summary>
        readonly ConcurrentDictionary<ulong, List<MessageCenterLog>> _rememberedErrors = new();
        /// <summary>
        /// Used as a set of "listenerEntityId_streamIndex" keys of listener streams seen connected;
        /// the value is always true.
        /// </summary>
        readonly ConcurrentDictionary<string, bool> _everConnectedStream = new();
        /// <summary>
        /// Pending packets-stopped timers by connection id; cancelling a source drops its delayed
        /// report.
        /// </summary>
        readonly ConcurrentDictionary<AvdeccConnectionId, CancellationTokenSource> _connectionsWithStoppedCountersTimer = new();

        /// <summary>
        /// Raised synchronously on whichever thread produced the entry, which for packets-stopped
        /// reports is a thread-pool thread.
        /// </summary>
        public event EventHandler<MessageCenterLog>? NewLogEntry;

        private readonly IAvdeccEntitiesDataStore _entitiesDatastore;
        private readonly IAvdeccConnectionsDataStore _connectionsDatastore;
        private readonly ListenerNotLockedService _listenerNotLockedService;

        public MessageCenterService
        (
            IAvdeccEntitiesDataStore avdeccEntitiesDataStore,
            IAvdeccConnectionsDataStore avdeccConnectionsDataStore,
            ListenerNotLockedService listenerNotLockedService
        )
        {
            _entitiesDatastore = avdeccEntitiesDataStore;
            _connectionsDatastore = avdeccConnectionsDataStore;
            _listenerNotLockedService = listenerNotLockedService;

            // Only these two sources are attached here. Handlers are never detached, and calling a
            // Subscribe overload twice for one source attaches its handlers twice, so each event
            // would produce duplicate entries.
            Subscribe(_entitiesDatastore);
            Subscribe(_connectionsDatastore);
        }

        public void Subscribe(IAvdeccEntitiesDataStore entitiesDatastore)
        {
            entitiesDatastore.EntityDiscovered += OnEntityDiscovered;
            entitiesDatastore.EntityOffline += OnEntityOffline;
            entitiesDatastore.EntityUpdated += OnEntityUpdated;
            entitiesDatastore.RemoteControllerOnline += OnControllerOnline;
            entitiesDatastore.RemoteControllerOffline += OnControllerOffline;
        }

        public void Subscribe(IAvdeccConnectionsDataStore connectionsDatastore)
        {
            connectionsDatastore.AvdeccConnected += OnAvdeccConnected;
            connectionsDatastore.AvdeccConnectionUpdated += OnAvdeccConnectionStateChange;
            connectionsDatastore.AvdeccDisconnected += OnAvdeccConnectionDisconnected;
        }

        public void Subscribe(IAvdeccStreamInfoDataStore streamInfoDatastore)
        {
            streamInfoDatastore.InputStreamMSRPErrorChanged += OnInputStreamMSRPERrorChanged;
        }

        public void Subscribe(INetworkInterfacesDataStore networkInterfacesDatastore)
        {
            networkInterfacesDatastore.InterfaceAdded += OnNetworkInterfaceAdded;
        }

        public void Subscribe(MasterClockService masterClockService)
        {
            masterClockService.MultipleDomainsErrorStateChanged += OnMultipleDomainsErrorStateChanged;
        }

        public void Subscribe(GPTPGrandmasterMonitorService gptpGrandmasterMonitorService)
        {
            gptpGrandmasterMonitorService.GPTPGrandleaderChanged += OnGPTPGrandleaderChanged;
            gptpGrandmasterMonitorService.MultipleGPTPGrandleadersStateChanged += OnMultipleGPTPGrandleadersStateChanged;
            gptpGrandmasterMonitorService.GPTPGrandleaderQuicklyChanges += OnGPTPGrandleaderQuicklyChanges;
        }

        void OnNetworkInterfaceAdded(object? sender, NetworkInterface e)
        {
            DebugLog($"Network interface added: {e.Id}");
        }

        void OnGPTPGrandleaderChanged(object? sender, GPTPGrandleaderChangedEventArgs e)
        {
            ProcessNotification(new GPTPGrandleaderChanged(e.EntityId, e.AvbInterfaceIndex));
        }

        void OnMultipleGPTPGrandleadersStateChanged(object? sender, MultipleGPTPGrandleadersStateChangedEventArgs e)
        {
            MessageCenterLog messageCenterLog =
                e.HasMultipleGrandleaders
                ? new MultipleGPTPGrandleadersSet(e.AvbInterfaceIndex)
                : new MultipleGPTPGrandleadersClear(e.AvbInterfaceIndex);
            ProcessNotification(messageCenterLog);
        }

        void OnGPTPGrandleaderQuicklyChanges(object? sender, GPTPGrandleaderQuickChangeEventArgs e)
        {
            ProcessNotification(new GPTPGrandleaderIsNotStable(e.EntityId, e.AvbInterfaceIndex));
        }

        void OnMultipleDomainsErrorStateChanged(object? sender, MultipleDomainsErrorStateChangedEventArgs e)
        {
            MessageCenterLog messageCenterLog =
                e.HasError
                ? new MultipleClockDomainsError(e.SystemId, e.SystemName)
                : new MultipleClockDomainsErrorCleared(e.SystemId, e.SystemName);
            ProcessNotification(messageCenterLog);
        }

        void OnEntityDiscovered(object? sender, IAvdeccEntity e)
        {
            // The discovered entry is fully processed before the port-mismatch warning, so
            // whatever it clears is removed before the warning is remembered.
            ProcessNotification(new EntityDiscoveredLog(e.EntityId));
            if (e.HasRedundancyWarning)
            {
                ProcessNotification(new EntityRedundancyNumberOfPortMismatchLog(e.EntityId));
            }
        }

        void OnEntityUpdated(object? sender, EntityUpdatedEventArgs e)
        {
            // Raised on every update while the flag is set, not only when it changes, so repeated
            // updates give repeated warnings.
            if (e.Entity.HasRedundancyWarning)
            {
                ProcessNotification(new RedundancySameGptpGrandleaderLog(e.Entity.EntityId));
            }
            else if (_rememberedErrors.GetValueOrDefault(e.Entity.EntityId)?.OfType<RedundancySameGptpGrandleaderLog>().Any() == true)
            {
                // The clear is sent only while a remembered warning of the entity is there to clear.
                ProcessNotification(new RedundancySameGptpGrandleaderClearedLog(e.Entity.EntityId));
            }
            // Like the redundancy warning, this and the Milan entry below are raised on every
            // update that meets the condition.
            if (e.Entity.UnsolicitedRegisterState == UnsolicitedRegisterState.UnregisteredByEntity)
            {
                ProcessNotification(new EntitySubscribeToUnsolicitedResponsesFailedLog(e.Entity.EntityId));
            }
            if (e.Entity.Milan == MilanConformance.NotSupported)
            {
                ProcessNotification(new EntityDowngradedToNonMilanLog(e.Entity.EntityId));
            }
        }

        void OnEntityOffline(object? sender, EntityOfflineEventArgs e)
        {
            var entityId = e.EntityId;
            {
                // Connections where the entity is either side are selected, but only those where
                // it is the talker decide the two flags. For example, an entity that talked on one
                // audio connection and listened on a CRF connection gets WasStreamingAudio true
                // and WasStreamingCRF false.
                var liveStreamingOutputConnections =
                    _connectionsDatastore.GetConnections().Where(_ => _.TalkerEntityId == entityId || _.ListenerEntityId == entityId);
                var streamingConnections = liveStreamingOutputConnections.Where(_ => _.TalkerEntityId == entityId);
                bool doesStreamingAudio = streamingConnections.Any(_ => _.ConnectionType == AvdeccConnectionType.Audio);
                bool doesStreamingCrf = streamingConnections.Any(_ => _.ConnectionType == AvdeccConnectionType.CRF);
                var offlineMessage = new EntityOfflineLog(entityId) { WasStreamingAudio = doesStreamingAudio, WasStreamingCRF = doesStreamingCrf };
                // Processed before the entity's remembered list is dropped below, so the offline
                // entry can still clear entries held in it.
                ProcessNotification(offlineMessage);
            }
            // Dropping the whole list means entries remembered under this id can no longer be
            // cleared later. So for the two connection-lost kinds, a clear entry is built from
            // each removed entry and raised, letting receivers see them resolved.
            if (_rememberedErrors.Remove(entityId, out var removedLogs))
            {
                foreach (var removedLog in removedLogs)
                {
                    if (removedLog is ListenerConnectionLostTalkerSetLog listenerConnectionLostTalkerSetLog)
                    {
                        // Init is given only the one removed entry, so any clear it returns refers
                        // to that entry; a null result means no clear is raised.
                        ListenerConnectionLostTalkerClearLog? clearLog = ListenerConnectionLostTalkerClearLog.Init(new[] { removedLog }, listenerConnectionLostTalkerSetLog.ListenerEntityId, listenerConnectionLostTalkerSetLog.ListenerStreamIndex);
                        if (clearLog is not null)
                        {
                            ProcessNotification(clearLog);
                        }
                    }
                    else if (removedLog is ListenerRedundantConnectionLostTalkerSetLog listenerRedundantConnectionLostTalkerSetLog)
                    {
                        ListenerRedundantConnectionLostTalkerClearLog? redundantClearLog = ListenerRedundantConnectionLostTalkerClearLog.Init(new[] { removedLog }, listenerRedundantConnectionLostTalkerSetLog.ListenerEntityId, listenerRedundantConnectionLostTalkerSetLog.ListenerStream);
                        if (redundantClearLog is not null)
                        {
                            ProcessNotification(redundantClearLog);
                        }
                    }
                }
            }
            // Keys begin with the listener entity id, so only streams where this entity is the
            // listener are forgotten. The trailing underscore keeps entity 4660 from matching keys
            // of entity 46601. ToList snapshots the keys before any are removed.
            foreach (var cStream in _everConnectedStream.Keys.Where(_ => _.StartsWith($"{entityId}_")).ToList())
            {
                _everConnectedStream.TryRemove(cStream, out _);
            }
        }

        void OnControllerOnline(object? sender, AvdeccControllerEventArgs e)
        {
            ProcessNotification(new ControllerOnlineLog(e.Controller, e.ControllersCount));
        }

        void OnControllerOffline(object? sender, AvdeccControllerEventArgs e)
        {
            ProcessNotification(new ControllerOfflineLog(e.Controller, e.ControllersCount));
        }

        void OnAvdeccConnected(object? sender, IAvdeccConnection context)
        {
            // CRF connections take no part in the ever-connected set or in lost-talker reporting.
            if (context.ConnectionType == AvdeccConnectionType.CRF)
            {
                return;
            }

            // A connection that starts in another status is not marked here; it is marked when a
            // later update reports it connected.
            if (context.Status == IAvdeccConnection.AvdeccConnectionStatus.CONNECTED)
            {
                _everConnectedStream.TryAdd(GetEverConnectedKey(context), true);
            }
        }

        void OnAvdeccConnectionStateChange(object? sender, IAvdeccConnection context)
        {
            if (context.ConnectionType == AvdeccConnectionType.CRF)
            {
                return;
            }

            // Reaching connected resolves lost-talker entries and cancels a pending
            // packets-stopped report for the connection.
            if (context.Status == IAvdeccConnection.AvdeccConnectionStatus.CONNECTED)
            {
                _everConnectedStream.TryAdd(GetEverConnectedKey(context), true);
                ClearConnectionLostTalkerIfNeeded(context);
                StopConnectionWithStoppedCounterTimer(context);
                return;
            }

            // No packet arrived yet is a transient state. It neither raises a message nor stops a
            // pending timer.
            if (context.Status == IAvdeccConnection.AvdeccConnectionStatus.NO_PACKET_ARRIVED_TO_LISTENER)
            {
                return;
            }

            if (context.Status == IAvdeccConnection.AvdeccConnectionStatus.PACKETS_STOPPED_ARRIVING_TO_LISTENER)
            {
                // A new timer replaces any pending one for the same connection and cancels the old
                // one. Repeated packets-stopped updates therefore restart the 20-second wait
                // instead of stacking reports.
                var cancellationTokenSource = new CancellationTokenSource();
                _connectionsWithStoppedCountersTimer.AddOrUpdate(context.Id, cancellationTokenSource,
                    (_, existingCts) =>
                    {
                        existingCts.Cancel();
                        return cancellationTokenSource;
                    });
                // If the source is cancelled before or during the delay, the task ends cancelled
                // and nothing is raised. Otherwise the listener stream is looked up again after
                // the wait, and nothing is raised if the listener entity or stream is gone by
                // then.
                Task.Run(async () =>
                {
                    // 20 seconds timer
                    await Task.Delay(20000, cancellationTokenSource.Token);
                    if (GetAvbInterfaceIndexOfListener(context) is { } avbInterfaceIndex)
                    {
                        ProcessNotification(new PacketsStoppedArrivingSetLog(context, avbInterfaceIndex));
                    }
                }, cancellationTokenSource.Token);
                return;
            }

            // Any status other than connected, no packet yet or packets stopped ends a pending
            // packets-stopped timer.
            StopConnectionWithStoppedCounterTimer(context);
            // Failures are reported only for streams in the ever-connected set whose listener
            // entity and input stream are known; a stream that never connected raises nothing.
            if (_everConnectedStream.ContainsKey(GetEverConnectedKey(context))
                && GetAvdeccStreamOfListener(context) is { } stream)
            {
                if (context.Status == IAvdeccConnection.AvdeccConnectionStatus.TALKER_OFFLINE)
                {
                    // Removing the key when the talker went offline means further non-connected updates raise
                    // nothing more until the stream reconnects.
                    _everConnectedStream.TryRemove(GetEverConnectedKey(context), out _);
                }
                else
                {
                    // A remembered redundant-lost entry for this stream or any of its redundant
                    // partner indexes suppresses both entries below. For example, stream 0 with
                    // partner index 1 returns here when a redundant entry for index 1 is
                    // remembered.
                    IEnumerable<ListenerRedundantConnectionLostTalkerSetLog> remembered = CopyRememberedErrors(context.ListenerEntityId)?.OfType<ListenerRedundantConnectionLostTalkerSetLog>() ?? Array.Empty<ListenerRedundantConnectionLostTalkerSetLog>();
                    if (remembered.Count(_ => _.ListenerStreamIndex == stream.Index || stream.RedundantStreamIndexes.Contains(_.ListenerStreamIndex)) != 0)
                    {
                        return;
                    }
                }

                // Raised for TALKER_OFFLINE as well, after its key was removed above.
                ProcessNotification(new ListenerConnectionLostTalkerSetLog(context, stream.AvbInterfaceIndex));
                // Partner connections are looked up by the stream's redundant indexes, and indexes
                // with no connection are skipped. The redundant entry is raised when none of the
                // found partners has a status other than connected, which includes a stream with
                // no partners. For example, partner index 1 connected gives the entry; partner
                // index 1 talker-offline does not.
                if (!stream.RedundantStreamIndexes.Select(_ => _connectionsDatastore.GetConnection(context.ListenerEntityId, _)).OfType<IAvdeccConnection>().Any(_ => _.Status != IAvdeccConnection.AvdeccConnectionStatus.CONNECTED))
                {
                    ProcessNotification(new ListenerRedundantConnectionLostTalkerSetLog(context, stream));
                }
            }
        }

        void OnAvdeccConnectionDisconnected(object? sender, IAvdeccConnection context)
        {
            // Forgetting the stream means later failure updates raise nothing until it is
            // connected again.
            _everConnectedStream.TryRemove(GetEverConnectedKey(context), out _);
            StopConnectionWithStoppedCounterTimer(context);
            ClearConnectionLostTalkerIfNeeded(context);
        }

        void ClearConnectionLostTalkerIfNeeded(IAvdeccConnection context)
        {
            // One copy feeds both Init calls, so they see the same remembered entries; it is null
            // when the listener has none.
            var rememberedErrors = CopyRememberedErrors(context.ListenerEntityId);
            {
                var listenerConnectionLostTalkerClearLog = ListenerConnectionLostTalkerClearLog.Init(rememberedErrors!, context.ListenerEntityId, context.ListenerStreamIndex);
                if (listenerConnectionLostTalkerClearLog is not null)
                {
                    ProcessNotification(listenerConnectionLostTalkerClearLog);
                }
                // The redundant clear needs the listener's stream to learn its partner indexes, so
                // it is skipped when the listener entity or stream is unknown.
                if (GetAvdeccStreamOfListener(context) is { } stream)
                {
                    var listenerRedundantConnectionLostTalkerClearLog = ListenerRedundantConnectionLostTalkerClearLog.Init(rememberedErrors!, context.ListenerEntityId, stream);
                    if (listenerRedundantConnectionLostTalkerClearLog is not null)
                    {
                        ProcessNotification(listenerRedundantConnectionLostTalkerClearLog);
                    }
                }
            }
        }

        void OnInputStreamMSRPERrorChanged(object? sender, StreamMsrpLatencyErrorChangedEvent e)
        {
            if (e.HasError)
            {
                // The connection at this listener entity and stream index, and its stream's AVB
                // interface index, must both be found; otherwise the error raises nothing.
                if (_connectionsDatastore.GetConnection(e.EntityId, e.StreamIndex) is IAvdeccConnection connection
                    && GetAvbInterfaceIndexOfListener(connection) is { } avbInterfaceIndex)
                {
                    ProcessNotification(new StreamInputMsrpErrorSetLog(connection, avbInterfaceIndex));
                }
            }
            else
            {
                // The clear is built from the entity's remembered entries; a null result means
                // there is nothing to clear, and nothing is raised.
                var listenerStreamMsrpErrorClearedLog = StreamInputMsrpErrorClearedLog.Init(_rememberedErrors.GetValueOrDefault(e.EntityId)!, e.EntityId, e.StreamIndex);
                if (listenerStreamMsrpErrorClearedLog is not null)
                {
                    ProcessNotification(listenerStreamMsrpErrorClearedLog);
                }
            }
        }

        /// <summary>
        /// Lets other services push their own entries through the same clear, remember and raise
        /// path.
        /// </summary>
        public void Notify(MessageCenterLogWithStreamIndex messageCenterLogMessage)
        {
            ProcessNotification(messageCenterLogMessage);
        }

        public void DebugLog(string message)
        {
            ProcessNotification(new DebugSystemLog(message));
        }

        public void DebugLog(ulong entityId, string message)
        {
            ProcessNotification(new DebugSystemLog(entityId, message));
        }

        public void LogCaptureLibraryVersion(string? version)
        {
            // A null version raises nothing.
            if (version != null)
            {
                ProcessNotification(new CaptureLibraryVersionLog(version));
            }
        }

        public void TriggerDummyNotificaitons(uint count)
        {
            // Each random discovered entry goes through the full path, so it is remembered or
            // clears entries exactly like a real discovery.
            for (int i = 0; i < count; i++)
            {
                ulong entityId = (ulong)Math.Abs(Random.Shared.NextInt64());
                ProcessNotification(new EntityDiscoveredLog(entityId));
            }
        }

        #region NotificationCenterServiceType

        void ProcessNotification(MessageCenterLog messageCenterLogMessage)
        {
            List<MessageCenterLog> clearedLogs;
            // The key is the entity id, else the listener entity id, else zero; a type matching
            // both of the first two uses its entity id. The same order picks the storage key
            // below, so an entry is stored where later entries of its kind look for it.
            if (messageCenterLogMessage is MessageCenterLogWithEntity logMessageWithEntity)
            {
                clearedLogs = RemoveFromRemembered(logMessageWithEntity.EntityId, messageCenterLogMessage);
            }
            else if (messageCenterLogMessage is MessageCenterLogWithConnection logMessageWithListener)
            {
                clearedLogs = RemoveFromRemembered(logMessageWithListener.ListenerEntityId, messageCenterLogMessage);
            }
            else
            {
                clearedLogs = RemoveFromRemembered(0, messageCenterLogMessage);
            }
            // Clearing runs before the new entry is stored, so an entry never clears itself. The
            // cleared ids travel on the new entry to the event's receivers.
            messageCenterLogMessage.ClearedMessageIds.AddRange(clearedLogs.Select(_ => _.MessageId)); // signals to the user that the items were resolved

            // Entries that are not remembered still clear others and are still raised; they are
            // just not kept.
            if (messageCenterLogMessage.IsRemembered)
            {
                if (messageCenterLogMessage is MessageCenterLogWithEntity rememberedWithEntity)
                {
                    AddToRemembered(rememberedWithEntity.EntityId, messageCenterLogMessage);
                }
                else if (messageCenterLogMessage is MessageCenterLogWithConnection rememberedWithListener)
                {
                    AddToRemembered(rememberedWithListener.ListenerEntityId, messageCenterLogMessage);
                }
                else
                {
                    AddToRemembered(0, messageCenterLogMessage);
                }
            }
            NewLogEntry?.Invoke(this, messageCenterLogMessage);
        }

        private List<MessageCenterLog> RemoveFromRemembered(ulong entityId, MessageCenterLog messageCenterLogMessage)
        {
            // look at what should be cleared from a new message.
            // For example if I get a disconnect, it should clear Success connect
            if (_rememberedErrors.TryGetValue(entityId, out var rememberedErrors))
            {
                lock (rememberedErrors)
                {
                    // FindLogsToClear's result is copied first, because removing from the list
                    // while that result is still being read from it would fail.
                    var rememberedErrorsToClear = new List<MessageCenterLog>(messageCenterLogMessage.FindLogsToClear(rememberedErrors));
                    foreach (var logToClear in rememberedErrorsToClear)
                    {
                        rememberedErrors.Remove(logToClear);
                    }
                    return rememberedErrorsToClear;
                }
            }
            else
            {
                // No list for the key means nothing has been remembered there, so nothing is
                // cleared.
                return new List<MessageCenterLog>();
            }
        }

        private void AddToRemembered
        (
            ulong entityId,
            MessageCenterLog messageCenterLogMessage
        )
        {
            // Lists are created on first use and stay in the dictionary even when empty; only an
            // entity going offline removes one.
            List<MessageCenterLog> rememberedMessages = _rememberedErrors.GetOrAdd(entityId, new List<MessageCenterLog>());
            lock(rememberedMessages)
            {
                rememberedMessages.Add(messageCenterLogMessage);
            }
        }
        #endregion NotificationCenterServiceType

        /// <summary>
        /// A copy of the entity's remembered logs, taken under the lock that AddToRemembered and
        /// RemoveFromRemembered hold while they change the list; null when none are remembered.
        /// </summary>
        List<MessageCenterLog>? CopyRememberedErrors(ulong entityId)
        {
            if (_rememberedErrors.GetValueOrDefault(entityId) is not { } rememberedErrors)
            {
                return null;
            }
            lock (rememberedErrors)
            {
                // The copy lets callers read the entries after the lock is released while other
                // threads keep changing the list.
                return rememberedErrors.ToList();
            }
        }

        #region IMessageCenter conformance
        public ICollection<MessageCenterLog> GetExistingErrors()
        {
            var rememberedLogs = new List<MessageCenterLog>();
            // Each list is copied under its own lock, so the result is consistent per key but not
            // across keys read at different moments.
            foreach (var entityLogs in _rememberedErrors.Values)
            {
                lock (entityLogs)
                {
                    rememberedLogs.AddRange(entityLogs);
                }
            }
            return rememberedLogs;
        }

        #endregion IMessageCenter conformance

        void StopConnectionWithStoppedCounterTimer(IAvdeccConnection connection)
        {
            // TryRemove makes a second stop for the same connection a no-op.
            if (_connectionsWithStoppedCountersTimer.TryRemove(connection.Id, out var cancellationTokenSource))
            {
                cancellationTokenSource.Cancel();
            }
        }

        string GetEverConnectedKey(IAvdeccConnection context)
        {
            // For example, listener entity 4660 and stream index 2 give "4660_2". The talker is
            // not part of the key, so the mark survives a change of talker.
            return $"{context.ListenerEntityId}_{context.ListenerStreamIndex}";
        }

        IAvdeccStream? GetAvdeccStreamOfListener(IAvdeccConnection context)
        {
            // Null when the listener entity is unknown or has no input stream with this index;
            // callers then raise nothing.
            if (_entitiesDatastore.GetEntity(context.ListenerEntityId) is { } listener
                && listener.InputStreams.FirstOrDefault(_ => _.Index == context.ListenerStreamIndex) is { } stream)
            {
                return stream;
            }

            return null;
        }

        ushort? GetAvbInterfaceIndexOfListener(IAvdeccConnection connection)
        {
            // Null whenever the stream lookup is null, which callers treat as a reason to skip the
            // entry.
            return GetAvdeccStreamOfListener(connection)?.AvbInterfaceIndex;
        }
    }
}
