/*
 * Keeps a live table of stream connections reported by the adapter, and a second table holding
 * only the connections whose talker and listener devices are both currently online. Adapter events
 * add, update or remove entries in the first table and keep the second table in step;
 * device-online changes add or drop entries in the second table only. Each change raises a
 * per-item event followed by a whole-collection snapshot event. Online changes also update
 * per-network maps from talker stream to its streaming listeners, and analytics receives the
 * talker count whenever a talker gains its first listener or loses its last. Start must run before
 * any events flow, and Stop clears all state and reports every entry as removed.
 */
using Communication.Dto.Controller;
using Communication.Dto.StreamConnection;
using Communication.Interfaces;
using Communication.Interfaces.Controller;
using Communication.Interfaces.StreamConnections;
using Model.Controller;
using Model.Utils;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using Model.Analytics;
using System.Linq;

namespace Model.StreamConnections
{
    public class StreamConnectionsService : IStreamConnectionsService, IStartableService
    {
        /// <summary>
        /// Every known connection, keyed by its listener/talker stream pair, whether or not its
        /// devices are online.
        /// </summary>
        private readonly ConcurrentDictionary<StreamConnectionId, StreamConnection> _streamConnections;
        /// <summary>
        /// Entries are only built from connections in _streamConnections, and only when both
        /// endpoint devices are found online.
        /// </summary>
        private readonly ConcurrentDictionary<StreamConnectionId, OnlineStreamConnection> _onlineStreamConnections;
        /// <summary>
        /// Held around compound updates of _onlineStreamConnections, around calls that change the
        /// talker maps, and while raising online events, so those events fire in the order the
        /// changes were made.
        /// </summary>
        private readonly object _onlineConnectionsLock;

        private readonly IStreamConnectionsAdapter _streamConnectionsAdapter;
        private readonly IFilteredDevicesService _onlineMilanDevicesService;
        private readonly IControllerService _controllerService;
        private readonly IAnalyticsService _analyticsService;

        // This dictionary maintains a count of how many stream connections are present for each primary network talker entity on this device
        private readonly ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>> _streamsOnPrimaryNetwork;
        // This dictionary maintains a count of how many stream connections are present for each secondary network talker entity on this device
        private readonly ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>> _streamsOnSecondaryNetwork;
        
        /// <summary>
        /// Carries a full snapshot of all connections; StreamConnectionUpdated reports the single
        /// item that changed.
        /// </summary>
        public event EventHandler<StreamConnectionsCollectionChangedEventArgs>? StreamConnectionsChanged;
        public event EventHandler<StreamConnectionUpdatedEventArgs>? StreamConnectionUpdated;

        public event EventHandler<OnlineStreamConnectionsCollectionChangedEventArgs>? OnlineStreamConnectionsChanged;
        public event EventHandler<OnlineStreamConnectionUpdatedEventArgs>? OnlineStreamConnectionUpdated;


        /// <summary>
        /// Only stores dependencies and creates empty tables; nothing is received until Start
        /// subscribes.
        /// </summary>
        public StreamConnectionsService(IStreamConnectionsAdapter streamConnectionsAdapter, IFilteredDevicesService onlineMilanDevicesService, IControllerService controllerService, IAnalyticsService analyticsService)
        {
            _streamConnectionsAdapter = streamConnectionsAdapter;
            _onlineMilanDevicesService = onlineMilanDevicesService;
            _controllerService = controllerService;
            _analyticsService = analyticsService;
            _streamConnections = new ConcurrentDictionary<StreamConnectionId, StreamConnection>();
            _onlineConnectionsLock = new object();
            _onlineStreamConnections = new ConcurrentDictionary<StreamConnectionId, OnlineStreamConnection>();
            _streamsOnPrimaryNetwork = new ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>>();
            _streamsOnSecondaryNetwork = new ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>>();
        }

        public void Start()
        {
            // Process new available connections
            _streamConnectionsAdapter.EventReceived += StreamConnectionEventReceived;
            // Adapter events are subscribed before listening starts, so events raised as soon as
            // listening begins are not lost.
            SafeAdapterStarter.StartListeningAndReportException(_streamConnectionsAdapter);

            // Process new milan devices coming online
            _onlineMilanDevicesService.DeviceCollectionChanged += OnlineMilanDevicesCollectionChanged;
        }

        public void Stop()
        {
            // Process new available connections
            _streamConnectionsAdapter.StopListening();
            _streamConnectionsAdapter.EventReceived -= StreamConnectionEventReceived;

            // Process new milan devices coming online
            _onlineMilanDevicesService.DeviceCollectionChanged -= OnlineMilanDevicesCollectionChanged;

            // Snapshots are taken before clearing, so the Removed events below can still name
            // every connection that existed.
            var currentConnections = GetAvailableConnections();
            var onlineConnections = GetOnlineStreamConnections();

            lock (_onlineConnectionsLock)
            {
                _streamConnections.Clear();
                _onlineStreamConnections.Clear();
            }

            // The talker maps are cleared without the lock, and no analytics count is sent for
            // this reset.
            _streamsOnPrimaryNetwork.Clear();
            _streamsOnSecondaryNetwork.Clear();

            foreach (var connection in currentConnections)
            {
                StreamConnectionUpdated?.Invoke(this, new StreamConnectionUpdatedEventArgs(connection, StreamConnectionUpdatedType.Removed));
            }

            // An empty array is sent as the new collection, because the tables were already
            // cleared above.
            StreamConnectionsChanged?.Invoke(this, new StreamConnectionsCollectionChangedEventArgs(Array.Empty<StreamConnection>()));

            lock (_onlineConnectionsLock)
            {
                foreach (var connection in onlineConnections)
                {
                    OnlineStreamConnectionUpdated?.Invoke(this, new OnlineStreamConnectionUpdatedEventArgs(connection, StreamConnectionUpdatedType.Removed));
                }

                OnlineStreamConnectionsChanged?.Invoke(this, new OnlineStreamConnectionsCollectionChangedEventArgs(Array.Empty<OnlineStreamConnection>()));
            }
        }

        public IReadOnlyCollection<StreamConnection> GetAvailableConnections()
        {
            // ToArray copies the values at call time, so callers get a fixed snapshot that later
            // adapter events do not change.
            return new ReadOnlyCollection<StreamConnection>(_streamConnections.Values.ToArray());
        }

        public IReadOnlyCollection<OnlineStreamConnection> GetOnlineStreamConnections()
        {
            return new ReadOnlyCollection<OnlineStreamConnection>(_onlineStreamConnections.Values.ToArray());
        }

        public bool HasAnyAudioConnection()
        {
            // Checks the whole table, including connections whose devices are offline.
            return _streamConnections.Any(x => x.Value.StreamType == StreamConnectionType.Audio);
        }
        
        public Task UnbindAllAudioConnections()
        {
            // This LINQ query is deferred, so it reads _streamConnections only when UnbindStreams
            // enumerates it, not at this call.
            var listenerStreamIds = _streamConnections
                .Where(x => x.Value.StreamType == StreamConnectionType.Audio)
                .Select(x => x.Key.Listener);
            return _controllerService.UnbindStreams(listenerStreamIds);
        }

        public bool HasAnyConnection(EntityId talkerEntityId, List<int> talkerStreamIndexes, EntityId listenerEntityId, List<int> listenerStreamIndexes)
        {
            // Tests every talker/listener index pair. For talker indexes [0,1] and listener index
            // [2], it looks up (talker 0 → listener 2) and (talker 1 → listener 2). If either list
            // is empty, the result is false.
            return talkerStreamIndexes.Any(talkerStreamIndex => listenerStreamIndexes.Any(listenerStreamIndex =>
                _streamConnections.ContainsKey(new StreamConnectionId(new ListenerStreamId(listenerEntityId, listenerStreamIndex), new TalkerStreamId(talkerEntityId, talkerStreamIndex)))));
        }

        public IReadOnlyCollection<StreamConnection> GetAvailableConnectionsForTalker(EntityId talkerEntityId, StreamConnectionType? type = null)
        {
            var streamConnections = new List<StreamConnection>();
            // A null type matches every stream type; a given type keeps only connections of that
            // type.
            streamConnections.AddRange(_streamConnections.Where(pair => pair.Key.Talker.EntityId == talkerEntityId && (!type.HasValue || pair.Value.StreamType == type)).Select(pair => pair.Value));
            return new ReadOnlyCollection<StreamConnection>(streamConnections);
        }

        public IReadOnlyCollection<StreamConnection> GetAvailableConnectionsForListener(EntityId listenerEntityId, StreamConnectionType? type = null)
        {
            var streamConnections = new List<StreamConnection>();
            streamConnections.AddRange(_streamConnections.Where(pair => pair.Key.Listener.EntityId == listenerEntityId && (!type.HasValue || pair.Value.StreamType == type)).Select(pair => pair.Value));
            return new ReadOnlyCollection<StreamConnection>(streamConnections);
        }

        private void StreamConnectionEventReceived(object? sender, StreamConnectionReceivedEventArgs e)
        {
            // The received connection is built before the switch, but only the default case stores
            // it; the other cases only use its Id.
            StreamConnection receivedStreamConnection = StreamConnection.FromDto(e.StreamConnectionDto, e.StreamConnectionEventType);
            StreamConnectionId streamConnectionId = receivedStreamConnection.Id;
            bool onlineConnectionsChanged = false;

            switch (e.StreamConnectionEventType)
            {
                case StreamConnectionEventType.Disconnected:
                    // A disconnect for an unknown id changes nothing here, but
                    // StreamConnectionsChanged below still fires with an unchanged snapshot.
                    if (_streamConnections.TryRemove(streamConnectionId, out var removedStreamConnection))
                    {
                        StreamConnectionUpdated?.Invoke(this, new StreamConnectionUpdatedEventArgs(removedStreamConnection, StreamConnectionUpdatedType.Removed));

                        lock (_onlineConnectionsLock)
                        {
                            // The online entry is removed only after its base entry, and under the
                            // lock, so the talker maps and online events stay in step with the
                            // table.
                            if (_onlineStreamConnections.TryRemove(streamConnectionId, out var removedOnlineStreamConnection))
                            {
                                OnOnlineStreamConnectionUpdated(removedOnlineStreamConnection, StreamConnectionUpdatedType.Removed);
                                onlineConnectionsChanged = true;
                            }
                        }
                    }
                    break;
                // This case is only reached for events that are not Disconnected. The guard sends
                // repeat events for a known id to a state update instead of adding the connection
                // again.
                case var _ when _streamConnections.ContainsKey(streamConnectionId):
                    // A status for a connection that is already known updates its state.
                    if (_streamConnections.TryGetValue(streamConnectionId, out var existingStreamConnection))
                    {
                        // Only the Error value of the stored object changes; the newly built
                        // receivedStreamConnection is dropped in this case.
                        existingStreamConnection.Error = StreamConnection.MapConnectionError(e.StreamConnectionEventType);
                        StreamConnectionUpdated?.Invoke(this, new StreamConnectionUpdatedEventArgs(existingStreamConnection, StreamConnectionUpdatedType.StateUpdated));

                        lock (_onlineConnectionsLock)
                        {
                            if (_onlineStreamConnections.TryGetValue(streamConnectionId, out var existingOnlineStreamConnection))
                            {
                                // The online entry is reported again as StateUpdated, so
                                // OnOnlineStreamConnectionUpdated recomputes its talker-map
                                // membership from IsStreaming.
                                OnOnlineStreamConnectionUpdated(existingOnlineStreamConnection, StreamConnectionUpdatedType.StateUpdated);
                                onlineConnectionsChanged = true;
                            }
                        }
                    }
                    break;
                default:
                    StreamConnection streamConnection = receivedStreamConnection;

                    // The indexer overwrites an entry that another thread may have added since the
                    // case guard ran.
                    _streamConnections[streamConnectionId] = streamConnection;
                    StreamConnectionUpdated?.Invoke(this, new StreamConnectionUpdatedEventArgs(streamConnection, StreamConnectionUpdatedType.Added));

                    lock (_onlineConnectionsLock)
                    {
                        // No online entry is made unless both devices are online now. Because
                        // TryAdd refuses an id that is already present, a race cannot raise Added
                        // twice.
                        if (TryBuildOnlineConnection(streamConnection) is OnlineStreamConnection newOnlineStreamConnection
                            && _onlineStreamConnections.TryAdd(streamConnectionId, newOnlineStreamConnection))
                        {
                            OnOnlineStreamConnectionUpdated(newOnlineStreamConnection, StreamConnectionUpdatedType.Added);
                            onlineConnectionsChanged = true;
                        }
                    }
                    break;
            }

            // Fires after every adapter event, whichever case ran.
            StreamConnectionsChanged?.Invoke(this, new StreamConnectionsCollectionChangedEventArgs(GetAvailableConnections()));

            if (onlineConnectionsChanged)
            {
                lock (_onlineConnectionsLock)
                {
                    // The online snapshot is sent only when an online entry was actually added,
                    // updated or removed above.
                    OnlineStreamConnectionsChanged?.Invoke(this, new OnlineStreamConnectionsCollectionChangedEventArgs(GetOnlineStreamConnections()));
                }
            }
        }

        private void OnOnlineStreamConnectionUpdated(OnlineStreamConnection connection, StreamConnectionUpdatedType type)
        {
            // Every call site already holds _onlineConnectionsLock, which is what guards the plain
            // HashSets in the talker maps.
            OnlineStreamConnectionUpdated?.Invoke(this, new OnlineStreamConnectionUpdatedEventArgs(connection, type));
            // Interface 0 is the primary network and 1 the secondary one; other interfaces are not
            // counted.
            if (connection.AvbInterface > 1)
            {
                return;
            }

            // Here AvbInterface is 0 or lower, or exactly 1; 0 picks the primary map and any other
            // value picks the secondary map.
            var streamsOnNetwork = connection.AvbInterface == 0 ? _streamsOnPrimaryNetwork : _streamsOnSecondaryNetwork;

            bool updated;
            // A connection counts only while it is streaming and being added or updated; a Removed
            // call, or an update showing it not streaming, takes it out.
            if (connection.IsStreaming && (type == StreamConnectionUpdatedType.Added || type == StreamConnectionUpdatedType.StateUpdated))
            {
                updated = AddValueAndKeyIfEmpty(streamsOnNetwork, connection.Core.Id);
            }
            else
            {
                updated = RemoveValueAndKeyIfEmpty(streamsOnNetwork, connection.Core.Id);
            }

            // Analytics hears only of changes in the number of talkers. For example, talker T
            // gaining listeners L1 then L2 reports once (on L1); losing L1 then L2 reports once
            // more (on L2, when T's set empties).
            if (!updated)
            {
                return;
            }

            if (connection.AvbInterface == 0)
            {
                _analyticsService.CollectPrimaryNetworkTalkerStreamCount(_streamsOnPrimaryNetwork.Count);
            }
            else
            {
                _analyticsService.CollectSecondaryNetworkTalkerStreamCount(_streamsOnSecondaryNetwork.Count);
            }
        }

        private void OnlineMilanDevicesCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
        {
            var newOnlineStreamConnections = new List<OnlineStreamConnection>();
            var removedOnlineStreamConnections = new List<OnlineStreamConnection>();

            lock (_onlineConnectionsLock)
            {
                // Added devices are handled before removed devices. A device that appears in both
                // lists therefore ends with its online entries removed, and both Added and Removed
                // events are raised for them.
                foreach (var device in e.AddedDevices)
                {
                    BuildMissingOnlineConnectionsForDevice(device, newOnlineStreamConnections);
                }

                foreach (var device in e.RemovedDevices)
                {
                    RemoveOnlineConnectionsForDevice(device, removedOnlineStreamConnections);
                }

                // Events are raised only after both tables are updated, so every handler sees the
                // final online table. All Added events come before all Removed events.
                if (newOnlineStreamConnections.Count > 0 || removedOnlineStreamConnections.Count > 0)
                {
                    foreach (var connection in newOnlineStreamConnections)
                    {
                        OnOnlineStreamConnectionUpdated(connection, StreamConnectionUpdatedType.Added);
                    }

                    foreach (var connection in removedOnlineStreamConnections)
                    {
                        OnOnlineStreamConnectionUpdated(connection, StreamConnectionUpdatedType.Removed);
                    }

                    OnlineStreamConnectionsChanged?.Invoke(this, new OnlineStreamConnectionsCollectionChangedEventArgs(GetOnlineStreamConnections()));
                }
            }
        }

        private OnlineStreamConnection? TryBuildOnlineConnection(StreamConnection connection)
        {
            // Monitor locks are re-entrant, so taking the lock again here is fine for callers that
            // already hold it.
            lock (_onlineConnectionsLock)
            {
                if (_onlineMilanDevicesService.GetDevice(connection.TalkerEntityId) is not IDevice talkerDevice)
                {
                    return null;
                }

                if (_onlineMilanDevicesService.GetDevice(connection.ListenerEntityId) is not IDevice listenerDevice)
                {
                    return null;
                }

                // Device lookups happen when the entry is built, so the entry keeps the device
                // objects returned at that moment.
                return new OnlineStreamConnection(connection, listenerDevice, talkerDevice);
            }
        }

        private void BuildMissingOnlineConnectionsForDevice(IDevice device, List<OnlineStreamConnection> newOnlineStreamConnections)
        {
            // Gets the ids of this device's connections that have no online entry yet, as a list
            // fixed before any adds.
            var streamsToAdd = _streamConnections.Keys.Where(x => x.ContainsDevice(device.EntityId))
                .Except(_onlineStreamConnections.Keys.Where(x => x.ContainsDevice(device.EntityId)))
                .ToList();

            foreach (var streamId in streamsToAdd)
            {
                // Each id is checked again because the concurrent tables may have changed since
                // the list was taken.
                if (_streamConnections.TryGetValue(streamId, out var streamConnection) && !_onlineStreamConnections.TryGetValue(streamId, out _))
                {
                    // The connection is skipped when its other endpoint is not online; it is added
                    // later, when that device comes online.
                    if (TryBuildOnlineConnection(streamConnection) is OnlineStreamConnection onlineStreamConnection
                        && _onlineStreamConnections.TryAdd(streamId, onlineStreamConnection))
                    {
                        newOnlineStreamConnections.Add(onlineStreamConnection);
                    }
                }
            }
        }

        private void RemoveOnlineConnectionsForDevice(IDevice device, List<OnlineStreamConnection> removedOnlineStreamConnections)
        {
            // ToList fixes the set of keys first, so removing entries does not change the sequence
            // being looped over.
            foreach (var streamId in _onlineStreamConnections.Keys.Where(x => x.ContainsDevice(device.EntityId)).ToList())
            {
                if (_onlineStreamConnections.TryRemove(streamId, out var removedStreamConnection))
                {
                    removedOnlineStreamConnections.Add(removedStreamConnection);
                }
            }
        }

        private static bool AddValueAndKeyIfEmpty(ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>> dictionary, StreamConnectionId connectionId)
        {
            return AddValueAndKeyIfEmpty(dictionary, connectionId.Talker, connectionId.Listener);
        }

        /// <summary>
        /// Returns true only when this call makes listenerId the first member of the talker's set,
        /// meaning the talker just became counted. Adding an id that is already present, or a
        /// second listener, returns false.
        /// </summary>
        private static bool AddValueAndKeyIfEmpty(ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>> dictionary, TalkerStreamId talkerId, ListenerStreamId listenerId)
        {
            // GetOrAdd creates an empty set for a talker seen for the first time; the set stays
            // even if the add below finds the listener already present.
            var listenerIds = dictionary.GetOrAdd(talkerId, _ => new HashSet<ListenerStreamId>());
            if (listenerIds.Add(listenerId))
            {
                return listenerIds.Count == 1;
            }

            return false;
        }

        private static bool RemoveValueAndKeyIfEmpty(ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>> dictionary, StreamConnectionId connectionId)
        {
            return RemoveValueAndKeyIfEmpty(dictionary, connectionId.Talker, connectionId.Listener);
        }

        /// <summary>
        /// Returns true only when this removal empties the talker's set, in which case the talker
        /// key is also dropped. An unknown talker, or a set that still has listeners, returns
        /// false.
        /// </summary>
        private static bool RemoveValueAndKeyIfEmpty(ConcurrentDictionary<TalkerStreamId, HashSet<ListenerStreamId>> dictionary, TalkerStreamId talkerId, ListenerStreamId listenerId)
        {
            if (dictionary.TryGetValue(talkerId, out var listenerIds))
            {
                // Removing a listener that is not in the set leaves the set as it is, but an
                // already-empty set would still be dropped and reported.
                listenerIds.Remove(listenerId);
                if (listenerIds.Count == 0)
                {
                    dictionary.Remove(talkerId, out var _);
                    return true;
                }
            }

            return false;
        }
    }
}
