/*
 * Collects notifications from a message-center adapter into an in-memory log, raises
 * MessageReceived for each one kept, and can export the log to CSV. Start attaches the handler
 * before the adapter begins listening, and Stop reverses both steps. Each incoming notification
 * becomes a LogMessage and is routed by type. Stream-loss and redundant-connection error and
 * restore types pass through per listener/talker dictionaries, so repeated losses for a pair
 * appear once and the matching restore appears once. All other types go straight to AddMessage,
 * which drops Trace-level messages unless SetupDebugLogs enabled them.
 */
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Model.Analytics;
using Model.Controller;
using Model.SystemId;
using Model.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Model.MessageCenter
{
    public partial class MessageCenterService : IMessageCenterService, IStartableService
    {
        /// <summary>
        /// Registered in SaveMessages so EntityId members are written through EntityId.ToString; a
        /// zero id, or any value that is not an EntityId such as null, becomes an empty cell.
        /// </summary>
        private sealed class EntityIdConverter : DefaultTypeConverter
        {
            public override string? ConvertToString(object? value, IWriterRow row, MemberMapData memberMapData)
            {
                if (value is EntityId entityId && entityId.Value != 0)
                    return entityId.ToString();
                return string.Empty;
            }
        }
        /// <summary>
        /// As a record struct, two keys with the same listener and talker ids are equal and hash
        /// alike, so repeated errors for one pair land on the same dictionary entry.
        /// </summary>
        private record struct ListenerTalkerEntityIdKey(ulong listenerId, ulong talkerId)
        {
            public static ListenerTalkerEntityIdKey FromStreamConnectionDto(Communication.Dto.StreamConnection.StreamConnectionDto streamConnectionDto)
            {
                return new ListenerTalkerEntityIdKey(streamConnectionDto.listenerEntityId, streamConnectionDto.talkerEntityId);
            }
        }
        /// <summary>
        /// Holds, for one listener/talker pair, the id of every redundant-connection error received
        /// while the pair is in error, so the restore message can mark all of them as cleared.
        /// </summary>
        private sealed class RedundantConnectionsLostAggregatedState
        {
            private HashSet<Guid> _messageIds;

            /// <summary>
            /// A set, so reporting the same stream index twice stores it once.
            /// </summary>
            private HashSet<uint> _listenerStreamIndexesWithError;
            public RedundantConnectionsLostAggregatedState(LogMessage baseLogMessage)
            {
                // The state starts with the base message's own id.
                _messageIds = [baseLogMessage.MessageId];
                // Connection is asserted non-null; an error notification without a stream
                // connection would throw here.
                _listenerStreamIndexesWithError = [baseLogMessage.Connection!.ListenerStreamIndex];
            }

            public void AddLog(LogMessage logMessage)
            {
                _messageIds.Add(logMessage.MessageId);
                _listenerStreamIndexesWithError.Add(logMessage.Connection!.ListenerStreamIndex);
            }

            /// <summary>
            /// Returns the live set rather than a copy; the restore handler unions it into its own
            /// cleared ids.
            /// </summary>
            public HashSet<Guid> AggregatedMessageIds { get => _messageIds; }
            public void RemoveErrorConnectionStreamIndex(LogMessage logMessage)
            {
                _listenerStreamIndexesWithError.Remove(logMessage.Connection!.ListenerStreamIndex);
            }
            public bool HasConnectionStreamIndexAggregated { get => _listenerStreamIndexesWithError.Any(); }
        }

        private static NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set by SetupDebugLogs and read by AddMessage; it starts false, so Trace messages are
        /// dropped until it is enabled.
        /// </summary>
        private bool _processTraceLogs;

        private readonly Communication.Interfaces.MessageCenter.IMessageCenterAdapter _messageCenterAdapter;
        private readonly IAnalyticsService _countlyInfoService;
        public MessageCenterService(Communication.Interfaces.MessageCenter.IMessageCenterAdapter messageCenterAdapter, IAnalyticsService countlyInfoService)
        {
            _messageCenterAdapter = messageCenterAdapter;
            _countlyInfoService = countlyInfoService;
        }

        /// <summary>
        /// Shared between the adapter's event thread and readers; every access locks on this list,
        /// and outside readers only get arrays from SnapshotMessages.
        /// </summary>
        private readonly List<LogMessage> _messages = [];

        /// <summary>
        /// Key comes from GetListenerConnectionsLostTalkerAgregatedKey; the list holds the listener
        /// stream indexes still lost for that pair, and the entry is removed once the list empties.
        /// </summary>
        private readonly Dictionary<string, List<uint>> _listenerConnectionsLostTalkerAgregated = [];
        /// <summary>
        /// A pair has an entry only between its first error and its restore, which removes it.
        /// </summary>
        private readonly Dictionary<ListenerTalkerEntityIdKey, RedundantConnectionsLostAggregatedState> _listenerRedundantConnectionsLostTalkerAgregated = [];

        public async Task SaveMessages(Uri filePath)
        {
            // Only file URIs are written; any other URI returns without writing or reporting
            // analytics.
            if (!filePath.IsFile)
                return;

            // AbsolutePath keeps escapes such as %20, so it is unescaped to get the real path;
            // File.Create overwrites an existing file.
            using var writer = new StreamWriter(File.Create(Uri.UnescapeDataString(filePath.AbsolutePath)));
            using var csv = new CsvWriter(writer, CultureInfo.InvariantCulture, leaveOpen: false);

            // The converter has to be registered before records are written so EntityId members
            // use it.
            csv.Context.TypeConverterCache.AddConverter(typeof(EntityId), new EntityIdConverter());

            // Writes a copy of the list, so messages arriving during the await do not disturb it.
            await csv.WriteRecordsAsync(SnapshotMessages());

            // Reached only after the write completes; if writing throws, no analytics are
            // reported.
            _countlyInfoService.ReportSaveMessageLogs();
        }

        public Task SetupDebugLogs(bool processTraceLogs)
        {
            // The flag affects only messages added from now on; Trace messages already dropped are
            // not recovered.
            _processTraceLogs = processTraceLogs;
            return _messageCenterAdapter.SetupDebugLogs(processTraceLogs);
        }

        public event EventHandler<MessageCenterMessageReceivedEventArgs>? MessageReceived;

        public event EventHandler<EventArgs>? MessagesCleared;

        public void ClearMessages()
        {
            // Listeners of MessagesCleared are raised after the list is emptied.
            lock (_messages)
                _messages.Clear();
            MessagesCleared?.Invoke(this, new EventArgs());
            // Reported even when the list was already empty.
            _countlyInfoService.ReportClearMessageLogs();
        }

        public void AddSelectedNetworkInterfaceMessage(INetworkInterface networkInterface)
        {
            // Built locally rather than taken from the adapter, so it skips type routing, is
            // marked not countable, and goes straight to AddMessage.
            AddMessage(
                new LogMessage(
                    Guid.NewGuid(),
                    DateTimeOffset.Now,
                    Communication.Interfaces.MessageCenter.NotificationType.NetworkInterfaceChanged,
                    Communication.Interfaces.MessageCenter.NotificationLogLevel.Info,
                    new HashSet<Guid>())
                {
                    Text = networkInterface.Alias,
                    Countable = false,
                });
        }

        private void MessageCenterEventReceived(object? sender, Communication.Interfaces.MessageCenter.NotificationReceivedEventArgs args)
        {
            // Absent optional fields are normalized: null cleared ids and stream ids become empty
            // collections, null text becomes an empty string, and a missing master key, connection
            // or system id stays null.
            var logMessage = new LogMessage(
                args.Id,
                args.Timestamp,
                args.Type,
                args.LogLevel,
                new HashSet<Guid>(args.ClearedMessageIds ?? new List<Guid>()))
            {
                EntityId = args.MasterKey is { } entityId ? new EntityId(entityId) : null,
                StreamIndexes = args.StreamIds ?? new List<uint>(),
                Connection = args.StreamConnection is not null ? StreamConnection.FromDto(args.StreamConnection, null) : null,
                AvbInterfaceIndex = args.AvbInterfaceIndex,
                Text = args.Message ?? string.Empty,
                SystemId = args.SystemId is null ? null : DeviceSystem.FromDto(args.SystemId),
                ControllerName = args.ControllerName,
                ControllerGroup = args.ControllerGroup,
                ControllersCount = (int?)args.ControllerCount,
                Countable = ResolveCountable(args.Type),
            };

            // Only these four types go through the aggregation handlers, which may hold the
            // message back; every other type is added directly.
            switch (args.Type)
            {
                case Communication.Interfaces.MessageCenter.NotificationType.StreamListenerConnectionLost:
                    ProcessListenerConnectionLostTalkerSet(args, logMessage);
                    break;
                case Communication.Interfaces.MessageCenter.NotificationType.StreamListenerConnectionRestored:
                    ProcessListenerConnectionLostTalkerClear(args, logMessage);
                    break;
                case Communication.Interfaces.MessageCenter.NotificationType.ListenerTalkerRedundantConnectionError:
                    ProcessListenerRedundantConnectionLostTalkerSet(args, logMessage);
                    break;
                case Communication.Interfaces.MessageCenter.NotificationType.ListenerTalkerRedundantConnectionRestored:
                    ProcessListenerRedundantConnectionLostTalkerClear(args, logMessage);
                    break;
                default:
                    AddMessage(logMessage);
                    break;
            }
        }

        /// <summary>
        /// For example, GenericError gives false, while StreamListenerConnectionLost gives true, as
        /// does every type not listed here.
        /// </summary>
        private bool ResolveCountable(Communication.Interfaces.MessageCenter.NotificationType type)
        {
            switch (type)
            {
                case Communication.Interfaces.MessageCenter.NotificationType.ActivationNotAttempted:
                case Communication.Interfaces.MessageCenter.NotificationType.ActivationAttemptedButFailed:
                case Communication.Interfaces.MessageCenter.NotificationType.GenericError:
                    return false;
                default:
                    return true;
            }
        }

        private void ProcessListenerRedundantConnectionLostTalkerSet(Communication.Interfaces.MessageCenter.NotificationReceivedEventArgs args, LogMessage logMessage)
        {
            var talkerEntityIdsKey = GetListenerRedundantConnectionsLostTalkerAgregatedKey(args);
            // The first redundant-connection error for a listener/talker pair is logged and recorded;
            // later errors for the same pair only join that record.
            if (_listenerRedundantConnectionsLostTalkerAgregated.TryAdd(talkerEntityIdsKey, new RedundantConnectionsLostAggregatedState(logMessage)))
            {
                AddMessage(logMessage);
                return;
            }

            // The later error is not added to the log; its id is only recorded so the restore can
            // clear it.
            _listenerRedundantConnectionsLostTalkerAgregated[talkerEntityIdsKey].AddLog(logMessage);
        }

        private void ProcessListenerConnectionLostTalkerSet(Communication.Interfaces.MessageCenter.NotificationReceivedEventArgs args, LogMessage logMessage)
        {
            var talkerEntityIdsKey = GetListenerConnectionsLostTalkerAgregatedKey(args);
            // TryAdd seeds the list with the first lost index, and only that first loss per pair
            // is logged. For example, losses on indexes 0 then 2 for one pair log a single message
            // and leave the list as [0, 2].
            if (_listenerConnectionsLostTalkerAgregated.TryAdd(talkerEntityIdsKey, [args.StreamConnection!.listenerStreamIndex]))
            {
                AddMessage(logMessage);
                return;
            }

            // A list, not a set: a repeated loss on the same index adds it twice, and that index
            // then needs two restores.
            _listenerConnectionsLostTalkerAgregated[talkerEntityIdsKey].Add(args.StreamConnection!.listenerStreamIndex);
        }

        private void ProcessListenerRedundantConnectionLostTalkerClear(Communication.Interfaces.MessageCenter.NotificationReceivedEventArgs args, LogMessage logMessage)
        {
            var talkerEntityIdsKey = GetListenerRedundantConnectionsLostTalkerAgregatedKey(args);

            // A restore with no recorded error for the pair is dropped without being logged.
            if (!_listenerRedundantConnectionsLostTalkerAgregated.TryGetValue(talkerEntityIdsKey, out var state))
                return;

            var messageIds = state.AggregatedMessageIds;
            // The restore message lists the first error and every later one for the pair among its
            // cleared ids.
            logMessage.ClearedMessagesId.UnionWith(messageIds);
            AddMessage(logMessage);

            // Removing the entry means the next error for this pair starts a new group and is
            // logged again.
            _listenerRedundantConnectionsLostTalkerAgregated.Remove(talkerEntityIdsKey);
        }

        private void ProcessListenerConnectionLostTalkerClear(Communication.Interfaces.MessageCenter.NotificationReceivedEventArgs args, LogMessage logMessage)
        {
            var talkerEntityIdsKey = GetListenerConnectionsLostTalkerAgregatedKey(args);
            // A restore for a pair with no recorded loss is dropped.
            if (!_listenerConnectionsLostTalkerAgregated.TryGetValue(talkerEntityIdsKey, out var listenerStreamIndexes))
                return;

            // Remove drops one occurrence. Continuing the example, restoring index 0 leaves [2]
            // and logs nothing; restoring 2 empties the list, logs this restore and removes the
            // entry. Unlike the redundant path, its cleared ids are only those the notification
            // itself carried.
            listenerStreamIndexes.Remove(args.StreamConnection!.listenerStreamIndex);
            if (listenerStreamIndexes.Count == 0)
            {
                AddMessage(logMessage);
                _listenerConnectionsLostTalkerAgregated.Remove(talkerEntityIdsKey);
            }
        }

        /// <summary>
        /// Losses are grouped per listener and talker pair.
        /// </summary>
        private static string GetListenerConnectionsLostTalkerAgregatedKey(Communication.Interfaces.MessageCenter.NotificationReceivedEventArgs args) =>
            $"{args.StreamConnection!.listenerEntityId:X16}-{args.StreamConnection.talkerEntityId:X16}";

        /// <summary>
        /// Sends the messages logged since the given time again to MessageReceived listeners.
        /// </summary>
        public void RequestPrecedentLogs(DateTimeOffset allLogsSince)
        {
            // Iterates a snapshot, so messages arriving while handlers run are not replayed and no
            // lock is held during the calls. Every current subscriber receives the replay, not
            // only the caller.
            foreach (var message in SnapshotMessages().Where(message => message.Timestamp >= allLogsSince))
                MessageReceived?.Invoke(this, new MessageCenterMessageReceivedEventArgs(message));
        }

        /// <summary>
        /// Sends the last numberOfRequestingLogs messages again to MessageReceived listeners.
        /// </summary>
        public void RequestPrecedentLogs(int numberOfRequestingLogs)
        {
            // When the count exceeds the number of messages, all are replayed; when it is zero or
            // negative, none are.
            foreach (var message in SnapshotMessages().TakeLast(numberOfRequestingLogs))
                MessageReceived?.Invoke(this, new MessageCenterMessageReceivedEventArgs(message));
        }

        /// <summary>
        /// Identifies the same listener/talker pair as the string key, but as a value key.
        /// StreamConnection is not checked for null here.
        /// </summary>
        private static ListenerTalkerEntityIdKey GetListenerRedundantConnectionsLostTalkerAgregatedKey(Communication.Interfaces.MessageCenter.NotificationReceivedEventArgs args) => ListenerTalkerEntityIdKey.FromStreamConnectionDto(args.StreamConnection);

        /// <summary>
        /// Each read allocates a new array, so later additions never appear in a list already
        /// returned.
        /// </summary>
        public IReadOnlyList<LogMessage> Messages => SnapshotMessages();

        /// <summary>
        /// Messages arrive on the adapter's thread while the window reads them, so readers get a copy.
        /// </summary>
        private LogMessage[] SnapshotMessages()
        {
            lock (_messages)
                return _messages.ToArray();
        }

        public void AddMessage(LogMessage message)
        {
            // A dropped message is neither stored nor raised.
            if (message.Level == Communication.Interfaces.MessageCenter.NotificationLogLevel.Trace && !_processTraceLogs)
                return;

            lock (_messages)
                _messages.Add(message);

            // Raised after the lock is released, on the caller's thread, which for adapter
            // notifications is whichever thread raised EventReceived.
            MessageReceived?.Invoke(this, new MessageCenterMessageReceivedEventArgs(message));
        }

        public void Start()
        {
            // The handler is attached before listening starts, so notifications raised once
            // listening begins reach it.
            _messageCenterAdapter.EventReceived += MessageCenterEventReceived;
            _messageCenterAdapter.StartListeningAndReportException();
        }

        public void Stop()
        {
            // Listening stops before the handler is detached.
            _messageCenterAdapter.StopListening();
            _messageCenterAdapter.EventReceived -= MessageCenterEventReceived;
        }
    }
}
