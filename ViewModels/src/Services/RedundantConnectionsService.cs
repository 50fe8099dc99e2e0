/*
 * Keeps a live view of the audio talkers, listeners and stream connections among the devices
 * online in the current system, and reports changes through device-list and connection-list
 * events. Device additions, removals and updates from the filtered devices service, and stream
 * connection updates, are each wrapped in a command queue run, so all changes to the three
 * dictionaries happen inside queued work. Adding a device registers it as a listener and/or talker
 * and pulls its available audio connections through SetNewConnectionState, which is where
 * connections are added or have their state changed. Removal runs in reverse: connections first,
 * then the device entry. Connection events raised while no handler is attached are buffered;
 * adding a handler to either event clears that buffer, and a new ConnectionsChanged handler first
 * receives the buffered connection events.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Model;
using Model.Controller;
using Model.StreamConnections;
using Model.Utils;
using NLog;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class RedundantConnectionsService : IRedundantConnectionsService, IRedundantConnectionsServiceTestHelper
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly IDevicesService _devicesService;

    /// <summary>
    /// The devices online in the current system: only these take part in the connections.
    /// </summary>
    private readonly IFilteredDevicesService _onlineDevicesService;

    /// <summary>
    /// Source of audio stream connections and their update events; it is queried per listener
    /// whenever a listener or a talker is added.
    /// </summary>
    private readonly IStreamConnectionsService _streamConnectionsService;

    /// <summary>
    /// All handler bodies and the initial load go through Run on this queue; WaitForWorkerTask
    /// casts it to ICommandQueueTestHelper to await its worker.
    /// </summary>
    private readonly ICommandQueue _commandQueue;

    /// <summary>
    /// Holds connection-list args raised while no ConnectionsChanged handler was attached;
    /// device-list args are never added here.
    /// </summary>
    private readonly List<EventArgs> _pendingEvents = [];
    /// <summary>
    /// Guards the two handler delegates' subscription and the pending list together, so a handler
    /// cannot be added between the null check and the buffering of an event.
    /// </summary>
    private readonly object _eventsLock = new();

    /// <summary>
    /// A device that is both listener and talker has an entry here and in _talkers, each its own
    /// ObservableDevice instance.
    /// </summary>
    private readonly ConcurrentDictionary<EntityId, ObservableDevice> _listeners = new();
    private readonly ConcurrentDictionary<EntityId, ObservableDevice> _talkers = new();
    /// <summary>
    /// Keyed by the listener stream plus talker stream pair; on a state change the ConnectionData
    /// is replaced by a new one, not altered.
    /// </summary>
    private readonly ConcurrentDictionary<StreamConnectionId, ConnectionData> _connections = new();
    
    /// <summary>
    /// Backing delegates for the custom event accessors below; they are raised only through the
    /// Enqueue methods.
    /// </summary>
    private EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? RedundantConnectionsDeviceListChanged;
    private EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? RedundantConnectionsConnectionsListChanged;

    public RedundantConnectionsService(
        IDevicesService devicesService,
        IStreamConnectionsService streamConnectionsService,
        ICommandQueue commandQueue)
    {
        _devicesService = devicesService;
        _streamConnectionsService = streamConnectionsService;
        _commandQueue = commandQueue;

        // Only devices passing the online-for-current-system filter are seen by the handlers
        // below.
        _onlineDevicesService = devicesService.CreateFilteredDevicesService(DevicesFilter.OnlineForCurrentSystem);

        // Every change is handled on the command queue, one at a time and in the order it came.
        _onlineDevicesService.DeviceCollectionChanged += (_, e) => _commandQueue.Run(() =>
        {
            // Removals run before additions within one change, so a device listed in both is taken
            // out before being added again.
            foreach (Model.IDevice device in e.RemovedDevices)
            {
                OnDeviceRemoved(this, device);
            }

            foreach (Model.IDevice device in e.AddedDevices)
            {
                OnNewDeviceAdded(this, device);
            }
        });
        _onlineDevicesService.DevicesUpdated += (_, e) => _commandQueue.Run(() =>
        {
            // Updates arrive grouped per entity; the groups are flattened and handled one after
            // another.
            foreach (DeviceUpdatedEventArgs update in e.EntityUpdatesDictionary.Values.SelectMany(updates => updates))
            {
                OnDeviceUpdated(this, update);
            }
        });
        _streamConnectionsService.StreamConnectionUpdated += (_, e) => _commandQueue.Run(() => OnStreamConnectionsUpdated(this, e));

        // The devices already online are taken in as if they had just come.
        _commandQueue.Run(() =>
        {
            foreach (Model.IDevice device in _onlineDevicesService.GetDevices())
            {
                OnNewDeviceAdded(this, device);
            }
        });
    }

    /// <summary>
    /// Each property copies the current values into a new list, so callers iterate a snapshot that
    /// later changes do not touch.
    /// </summary>
    public IReadOnlyCollection<ObservableDevice> Talkers => _talkers.Values.ToList().AsReadOnly();

    public IReadOnlyCollection<ObservableDevice> Listeners => _listeners.Values.ToList().AsReadOnly();

    public IReadOnlyCollection<ConnectionData> Connections => _connections.Values.ToList().AsReadOnly();

    public event EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? DevicesCollectionChanged
    {
        add
        {
            lock (_eventsLock)
            {
                RedundantConnectionsDeviceListChanged += value;
                // clear pending events that could be added before adding listener
                _pendingEvents.Clear();
            }
        }

        remove => RedundantConnectionsDeviceListChanged -= value;
    }

    public event EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? ConnectionsChanged
    {
        add
        {
            lock (_eventsLock)
            {
                RedundantConnectionsConnectionsListChanged += value;
                // pending events matter only for lister added at once
                foreach (EventArgs pendingEvent in _pendingEvents)
                {
                    if (pendingEvent is RedundantConnectionsConnectionsListChangedEventArgs pendingArgs)
                    {
                        // Buffered events go only to the handler being added, in the order they
                        // were raised, while the lock is held.
                        value?.Invoke(this, pendingArgs);
                    }
                }

                _pendingEvents.Clear();
            }
        }

        remove => RedundantConnectionsConnectionsListChanged -= value;
    }

    /// <summary>
    /// A null worker task is treated as having nothing left to run.
    /// </summary>
    public Task WaitForWorkerTask() => ((ICommandQueueTestHelper)(_commandQueue)).GetWorkerTask() ??
                                       Task.CompletedTask;

    public Task FlushAsync() => WaitForWorkerTask();

    /// <summary>
    /// Each input stream of the device with the talker stream that feeds it now, or null.
    /// </summary>
    public DeviceStreamConnectionsSnapshot GetConnectionsDefinition(ObservableDevice device)
    {
        // Only the primary state decides the feed: for example an input stream with index 2 whose
        // held connection has Primary == Connected maps to that connection's talker stream, while
        // a stream with only Error-state connections, or none, maps to null.
        ConnectionData[] connections = Connections.Where(c => c.Listener.EntityId == device.EntityId).ToArray();
        return new DeviceStreamConnectionsSnapshot(device, device.InputStreams.ToDictionary(
            stream => stream,
            stream => connections.FirstOrDefault(c => c.ListenerStream.Index == stream.Index && c.State.Primary == ConnectionState.Connected)?.TalkerStream!));
    }

    private void OnStreamConnectionsUpdated(object? sender, StreamConnectionUpdatedEventArgs args)
    {
        StreamConnection connection = args.StreamConnection;
        // Only audio connections are tracked; other stream types are ignored.
        if (connection.StreamType != StreamConnectionType.Audio)
        {
            return;
        }

        // A removed connection is reported as disconnected, which takes it out of the list.
        SetNewConnectionState(
            connection.ListenerEntityId,
            connection.ListenerStreamIndex,
            connection.TalkerEntityId,
            connection.TalkerStreamIndex,
            args.UpdatedPropertyType == StreamConnectionUpdatedType.Removed ? ConnectionState.Disconnected :
            connection.IsConnected ? ConnectionState.Connected :
                connection.Error == null ? ConnectionState.Disconnected : ConnectionState.Error,
            connection.Error);
    }

    private void AddListener(Model.IDevice device)
    {
        ObservableDevice listener = new(device);

        // TryAdd keeps any entry already held under this id.
        _listeners.TryAdd(listener.EntityId, listener);

        EnqueueDeviceCollectionChangedEvent(
            new RedundantConnectionsDeviceListChangedEventArgs([listener], [], [], []));

        // Connections whose talker is not held yet are dropped in AddConnectionState; they are
        // picked up later when that talker arrives and RefreshConnectionsForNewTalker scans the
        // listeners.
        foreach (StreamConnection availableConnection in
                 _streamConnectionsService.GetAvailableConnectionsForListener(device.EntityId, StreamConnectionType.Audio))
        {
            SetNewConnectionState(
                availableConnection.ListenerEntityId,
                availableConnection.ListenerStreamIndex,
                availableConnection.TalkerEntityId,
                availableConnection.TalkerStreamIndex,
                availableConnection.IsConnected
                    ? ConnectionState.Connected
                    : availableConnection.Error == null
                        ? ConnectionState.Disconnected
                        : ConnectionState.Error,
                availableConnection.Error);
        }
    }

    private ObservableDevice[] GetListeners() =>
        [.. _listeners.Values];

    private ObservableDevice[] GetTalkers() =>
        [.. _talkers.Values];

    private void AddTalker(Model.IDevice device)
    {
        // If the device is not yet a talker this removes nothing; if it is, its connections go
        // too, and for a device that is both, its listener entry as well.
        RemoveTalker(device.EntityId);

        ObservableDevice talker = new(device);

        _talkers.TryAdd(talker.EntityId, talker);

        EnqueueDeviceCollectionChangedEvent(
            new RedundantConnectionsDeviceListChangedEventArgs([], [], [talker], []));

        // Existing listeners are scanned again so connections fed by this talker get entries now
        // that its output streams can be resolved.
        RefreshConnectionsForNewTalker(talker.EntityId);
    }

    private void RemoveTalker(EntityId entityId)
    {
        // Connections fed by this talker are removed before its entry, so their Removed event
        // comes before the device-list event.
        RemoveTalkerConnection(entityId);

        if (_talkers.TryRemove(entityId, out ObservableDevice? talker))
        {
            // A device that is both talker and listener also loses its listener entry here, with
            // one Removed event for each of its connections; the list event names it as a
            // removed listener too.
            if (_listeners.TryRemove(entityId, out ObservableDevice? listener))
            {
                // Materialised before the loop so the removals below do not run while the sequence
                // is still being read.
                StreamConnection[] availableConnections =
                    _streamConnectionsService
                        .GetAvailableConnectionsForListener(entityId, StreamConnectionType.Audio)
                        .ToArray();

                foreach (StreamConnection availableConnection in availableConnections)
                {
                    // Only connections actually held produce an event, one event per connection
                    // rather than one batch.
                    if (_connections.TryRemove(availableConnection.Id, out ConnectionData? data))
                    {
                        EnqueueConnectionsChangedEvent(
                            new RedundantConnectionsConnectionsListChangedEventArgs { Added = [], Removed = [data] });
                    }
                }
            }

            RemoveTalkerConnection(entityId);

            EnqueueDeviceCollectionChangedEvent(
                new RedundantConnectionsDeviceListChangedEventArgs([], listener == null ? [] : [listener], [], [talker]));
        }
    }

    private void RemoveTalkerConnection(EntityId talkerId) => RemoveConnectionsWhere(connection => connection.Talker.EntityId == talkerId);

    /// <summary>
    /// Takes out the connections that match, with one Removed event for them all.
    /// </summary>
    private void RemoveConnectionsWhere(Func<ConnectionData, bool> predicate)
    {
        // The predicate runs over the Connections snapshot, so removing from the dictionary while
        // looping is not a problem.
        List<ConnectionData> removed = Connections.Where(predicate).ToList();

        if (removed.Count > 0)
        {
            foreach (ConnectionData data in removed)
            {
                _connections.TryRemove(data.AsStreamConnectionId, out _);
            }

            EnqueueConnectionsChangedEvent(
                new RedundantConnectionsConnectionsListChangedEventArgs { Added = [], Removed = removed });
        }
    }

    /// <summary>
    /// Mirror of RemoveTalker for the listener side: its connections go first, then its entry.
    /// </summary>
    private void RemoveListener(EntityId entityId)
    {
        // An id that is not a known listener produces no removal and no event.
        if (_listeners.TryRemove(entityId, out ObservableDevice? listener))
        {
            RemoveConnectionsWhere(connection => connection.Listener.EntityId == entityId);

            EnqueueDeviceCollectionChangedEvent(
                new RedundantConnectionsDeviceListChangedEventArgs([], [listener], [], []));
        }
    }

    private void OnDeviceRemoved(object? sender, Model.IDevice device)
    {
        // For a device that is both, RemoveTalker already drops the listener entry and names it in
        // its event, so RemoveListener then finds nothing and raises nothing.
        RemoveTalker(device.EntityId);

        RemoveListener(device.EntityId);
    }

    private void OnDeviceUpdated(object? sender, DeviceUpdatedEventArgs e)
    {
        Model.IDevice device = e.UpdatedDevice;

        // An ObservableDevice follows its device's values itself; its entries are rebuilt only
        // when the device's streams changed in number.
        ObservableDevice? known = _listeners.GetValueOrDefault(device.EntityId) ?? _talkers.GetValueOrDefault(device.EntityId);
        // Compares held stream counts with the device's audio stream counts: a known device
        // holding 2 inputs whose update reports 3 input audio streams is rebuilt; equal counts on
        // both sides return here.
        if (known == null
            || (known.InputStreams.Count == device.InputAudioStreams.Count && known.OutputStreams.Count == device.OutputAudioStreams.Count))
        {
            return;
        }

        // A device that is no longer online is not rebuilt here.
        if (_onlineDevicesService.GetDevice(device.EntityId) == null)
        {
            return;
        }

        // A known listener or talker is rebuilt by removal and re-adding, so its streams and
        // connections are read again from the updated device. Both roles are taken first:
        // removing the talker of a device that is both drops its listener entry too.
        bool isListener = _listeners.GetValueOrDefault(device.EntityId) != null;
        bool isTalker = _talkers.GetValueOrDefault(device.EntityId) != null;

        // The talker role is rebuilt first; AddTalker then rescans the other listeners for
        // connections from it.
        if (isTalker)
        {
            RemoveTalker(device.EntityId);

            AddTalker(device);
        }

        // The listener is removed and re-added so its input streams and its connections are read
        // again from the updated device.
        if (isListener)
        {
            RemoveListener(device.EntityId);

            AddListener(device);
        }
    }

    private void OnNewDeviceAdded(object? sender, Model.IDevice device)
    {
        // A device that the online filter does not currently report is skipped, even if an event
        // named it.
        if (_onlineDevicesService.GetDevice(device.EntityId) == null)
        {
            return;
        }

        // A device can take both roles and gets an entry in each dictionary.
        if (device.IsListener)
        {
            AddListener(device);
        }

        if (device.IsTalker)
        {
            AddTalker(device);
        }
    }

    private void RefreshConnectionsForNewTalker(EntityId talkerId)
    {
        // Iterates an array copy of the listeners, so changes made while handling connections do
        // not affect the loop.
        foreach (ObservableDevice listener in GetListeners())
        {
            // The talker's own listener entry is skipped.
            if (listener.EntityId != talkerId)
            {
                // A failure while reading one listener's connections is logged and the loop moves
                // on to the next listener.
                try
                {
                    IEnumerable<StreamConnection> connections =
                        _streamConnectionsService.GetAvailableConnectionsForListener(listener.EntityId,
                            StreamConnectionType.Audio);

                    foreach (StreamConnection connection in connections)
                    {
                        // Connected maps to Connected; not connected with no error maps to
                        // Disconnected, which drops the entry; not connected with an error maps to
                        // Error, which keeps an entry showing the fault.
                        ConnectionState state = connection.IsConnected
                            ? ConnectionState.Connected
                            : connection.Error == null
                                ? ConnectionState.Disconnected
                                : ConnectionState.Error;

                        SetNewConnectionState(listener.EntityId, connection.ListenerStreamIndex,
                            connection.TalkerEntityId, connection.TalkerStreamIndex, state, connection.Error);
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e);
                }
            }
        }
    }

    private void SetNewConnectionState(
        EntityId listenerId,
        ushort listenerStreamIndex,
        EntityId talkerId,
        ushort talkerStreamIndex,
        ConnectionState connectionState,
        StreamConnectionErrorType? streamConnectionError)
    {
        // Found by a linear scan of the Connections snapshot, comparing the full listener stream
        // plus talker stream id.
        ConnectionData? connection = Connections.FirstOrDefault(c => c.AsStreamConnectionId ==
                                                                     new StreamConnectionId(new ListenerStreamId(listenerId, listenerStreamIndex),
                                                                         new TalkerStreamId(talkerId, talkerStreamIndex)));

        if (connection == null)
        {
            // A connection that is gone (a removal reported for one not held) gets no entry.
            if (!ShouldRemoveConnection(connectionState, default))
            {
                // AddConnectionState may still add nothing if either device or either stream is
                // not known.
                AddConnectionState(listenerId, listenerStreamIndex, talkerId, talkerStreamIndex, connectionState,
                    streamConnectionError);
            }
        }
        else
        {
            // The new record reuses the held stream objects and takes only the new state and
            // error.
            ConnectionData changedConnection = new(
                connection.TalkerStream,
                connection.ListenerStream,
                connectionState,
                streamConnectionError);

            // A connection that becomes Disconnected leaves the list with a single Removed event.
            if (ShouldRemoveConnection(connectionState, connection.State))
            {
                _connections.TryRemove(connection.AsStreamConnectionId, out _);

                EnqueueConnectionsChangedEvent(
                    new RedundantConnectionsConnectionsListChangedEventArgs { Added = [], Removed = [connection] });
            }
            else
            {
                // Any other state change is reported as a Removed then Added pair: for example
                // Connected becoming Error raises Removed with the old Connected record, then
                // Added with the new Error record.
                _connections.TryRemove(connection.AsStreamConnectionId, out _);

                EnqueueConnectionsChangedEvent(
                    new RedundantConnectionsConnectionsListChangedEventArgs { Added = [], Removed = [connection] });

                _connections.TryAdd(changedConnection.AsStreamConnectionId, changedConnection);

                EnqueueConnectionsChangedEvent(
                    new RedundantConnectionsConnectionsListChangedEventArgs { Added = [changedConnection], Removed = [] });
            }
        }
    }

    /// <summary>
    /// A stream that is no longer connected and has no fault to show has no entry.
    /// </summary>
    private static bool ShouldRemoveConnection(ConnectionState newState, RedundantConnectionState oldState) =>
        newState == ConnectionState.Disconnected;

    private void AddConnectionState(
        EntityId listenerId, ushort listenerStreamIndex,
        EntityId talkerId, ushort talkerStreamIndex, ConnectionState state,
        StreamConnectionErrorType? streamConnectionError)
    {
        // This id is built only for the log message in the catch block.
        StreamConnectionId connectionLocalId = new(new ListenerStreamId(listenerId, listenerStreamIndex), new TalkerStreamId(talkerId, talkerStreamIndex));

        // If the listener or the talker is not held, the connection gets no entry and nothing is
        // logged.
        if (!_listeners.TryGetValue(listenerId, out ObservableDevice? listener))
        {
            return;
        }

        if (!_talkers.TryGetValue(talkerId, out ObservableDevice? talker))
        {
            return;
        }

        try
        {
            // Streams are matched by their Index value, not by their position in the collection.
            ObservableInputStream? listenerStream = listener.InputStreams.FirstOrDefault(stream => stream.Index == listenerStreamIndex);

            if (listenerStream != null)
            {
                ObservableOutputStream? talkerStream = talker.OutputStreams.FirstOrDefault(stream => stream.Index == talkerStreamIndex);

                // A missing talker output stream gives no entry and no log, unlike a missing
                // listener input stream.
                if (talkerStream != null)
                {
                    ConnectionData connection = new(talkerStream, listenerStream, state, streamConnectionError);

                    // The Added event is raised even if TryAdd finds an entry already held under
                    // this id.
                    _connections.TryAdd(connection.AsStreamConnectionId, connection);

                    EnqueueConnectionsChangedEvent(
                        new RedundantConnectionsConnectionsListChangedEventArgs { Added = [connection], Removed = [] });
                }
            }
            else
            {
                _logger.Error($"No input stream {listenerStreamIndex} on the listener " +
                              $"{listener.Name} for a " +
                              $"potentially new connection with talker {talker.Name}!");
            }
        }
        catch (Exception e)
        {
            _logger.Error(e, $"Could not get talker stream {talkerStreamIndex} " +
                             $"for connection {connectionLocalId}");
        }
    }

    private void EnqueueConnectionsChangedEvent(RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? copy;
        lock (_eventsLock)
        {
            // The delegate is read under the lock but invoked outside it, so handlers run without
            // holding _eventsLock; args are buffered only when no handler is attached.
            copy = RedundantConnectionsConnectionsListChanged;
            if (copy == null)
            {
                _pendingEvents.Add(args);
            }
        }

        copy?.Invoke(this, args);
    }

    private void EnqueueDeviceCollectionChangedEvent(RedundantConnectionsDeviceListChangedEventArgs args)
    {
        // Device-list events are not buffered: with no handler attached they are not delivered to
        // anyone.
        EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? copy = RedundantConnectionsDeviceListChanged;
        copy?.Invoke(this, args);
    }
}
