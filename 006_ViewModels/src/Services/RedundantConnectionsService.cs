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

    private readonly IStreamConnectionsService _streamConnectionsService;

    private readonly ICommandQueue _commandQueue;

    private readonly List<EventArgs> _pendingEvents = [];

    private readonly ConcurrentDictionary<EntityId, ObservableDevice> _listeners = new();
    private readonly ConcurrentDictionary<EntityId, ObservableDevice> _talkers = new();
    private readonly ConcurrentDictionary<StreamConnectionId, ConnectionData> _connections = new();
    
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

        _streamConnectionsService.DevicesService.AvailableDeviceAdded += OnNewDeviceAdded;
        _streamConnectionsService.DevicesService.AvailableDeviceUpdated += OnDeviceUpdated;
        _streamConnectionsService.DevicesService.AvailableDeviceRemoved += OnDeviceRemoved;

        _streamConnectionsService.StreamConnectionUpdated += OnStreamConnectionsUpdated;
    }

    /// <summary>
    /// Each getter copies the values into a new list, so callers get a snapshot that later
    /// dictionary changes do not alter.
    /// </summary>
    public IReadOnlyCollection<ObservableDevice> Talkers => _talkers.Values.ToList().AsReadOnly();

    public IReadOnlyCollection<ObservableDevice> Listeners => _listeners.Values.ToList().AsReadOnly();

    public IReadOnlyCollection<ConnectionData> Connections => _connections.Values.ToList().AsReadOnly();

    public event EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? DevicesChanged
    {
        // Adding a device-list handler discards every held event, including held connection
        // events, and replays none of them. Device-list events are never held in the first place.
        add
        {
            RedundantConnectionsDeviceListChanged += value;
            // clear pending events that could be added before adding listener
            _pendingEvents.Clear();
        }

        remove => RedundantConnectionsDeviceListChanged -= value;
    }

    public event EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? ConnectionsChanged
    {
        // Held connection events are replayed only to the handler being added, not to handlers
        // already subscribed. The list is then emptied, so a later subscriber gets no replay.
        add
        {
            RedundantConnectionsConnectionsListChanged += value;
            // pending events matter only for lister added at once
            foreach (EventArgs pendingEvent in _pendingEvents)
            {
                if (pendingEvent is RedundantConnectionsConnectionsListChangedEventArgs pendingArgs)
                {
                    value?.Invoke(this, pendingArgs);
                }
            }

            _pendingEvents.Clear();
        }

        remove => RedundantConnectionsConnectionsListChanged -= value;
    }

    /// <summary>
    /// The command queue must also implement ICommandQueueTestHelper, or the cast throws. With no
    /// worker task, this returns an already completed task.
    /// </summary>
    public Task WaitForWorkerTask() => ((ICommandQueueTestHelper)(_commandQueue)).GetWorkerTask() ??
                                       Task.CompletedTask;

    /// <summary>
    /// Folds the update into one state: connected wins; otherwise no error means Disconnected and
    /// any error means Error.
    /// </summary>
    private void OnStreamConnectionsUpdated(object? sender, StreamConnectionUpdatedEventArgs args)
    {
        SetNewConnectionState(
            args.ListenerId,
            args.ListenerStreamIndex,
            args.TalkerId,
            args.TalkerStreamIndex,
            args.Connected ? ConnectionState.Connected :
                args.ConnectionError == null ? ConnectionState.Disconnected : ConnectionState.Error,
            args.ConnectionError);
    }

    /// <summary>
    /// The listener is stored before its connections are loaded, because AddConnectionState ignores
    /// any connection whose listener is not in _listeners.
    /// </summary>
    private void AddListener(Model.IDevice device)
    {
        ObservableDevice listener = new(device);

        _listeners.TryAdd(listener.EntityId, listener);

        foreach (StreamConnection availableConnection in
                 _streamConnectionsService.GetAvailableConnectionsForListener(device.EntityId, StreamConnectionType.Redundant))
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

    /// <summary>
    /// Removing first makes this a replace. Existing connections and the old entry are dropped, so
    /// TryAdd below cannot fail on a duplicate key.
    /// </summary>
    private void AddTalker(Model.IDevice device)
    {
        RemoveTalker(device.EntityId);

        ObservableDevice talker = new(device);

        _talkers.TryAdd(talker.EntityId, talker);

        EnqueueDeviceCollectionChangedEvent(
            new RedundantConnectionsDeviceListChangedEventArgs { AddedTalkers = [talker] });

        // Connections are re-read for every listener after the talker is stored. Those met while
        // the talker was unknown were skipped by AddConnectionState and would otherwise never
        // appear.
        RefreshConnectionsForNewTalker(talker.EntityId);
    }

    private void RemoveTalker(EntityId entityId)
    {
        // This runs before the talker check, so mappings and connections naming this id are
        // cleaned up even when it is not a tracked talker.
        RemoveTalkerConnection(entityId);

        if (_talkers.TryRemove(entityId, out ObservableDevice? talker))
        {
            // A device that is both talker and listener also loses its listener entry here. Its
            // redundant connections are removed from the stream connections service itself, with
            // one Removed event each.
            if (_listeners.TryRemove(entityId, out _))
            {
                StreamConnection[] availableConnections =
                    _streamConnectionsService
                        .GetAvailableConnectionsForListener(entityId, StreamConnectionType.Redundant)
                        .ToArray();

                foreach (StreamConnection availableConnection in availableConnections)
                {
                    _streamConnectionsService.RemoveConnection(availableConnection.ConnectionId);

                    _connections.TryRemove(availableConnection.ConnectionId, out ConnectionData? data);

                    EnqueueConnectionsChangedEvent(
                        new RedundantConnectionsConnectionsListChangedEventArgs { Removed = [data] });
                }
            }

            // This catches any connections for this talker that are still left after
            // RemoveTalkerConnection.
            ConnectionData[] removed = _connections.Values.Where(d => d.Talker.EntityId == entityId).ToArray();

            foreach (ConnectionData data in removed)
            {
                _connections.TryRemove(data.AsStreamConnectionId, out _);
            }

            if (removed.Length > 0)
            {
                EnqueueConnectionsChangedEvent(
                    new RedundantConnectionsConnectionsListChangedEventArgs { Removed = removed });
            }

            EnqueueDeviceCollectionChangedEvent(
                new RedundantConnectionsDeviceListChangedEventArgs { RemovedTalkers = [talker] });
        }
    }

    private void RemoveTalkerConnection(EntityId talkerId)
    {
        List<ConnectionData> removed = new();
        HashSet<ObservableDevice> updated = new();

        // This iterates a snapshot, so removing entries from _connections inside the loop is
        // allowed.
        foreach (ConnectionData connection in Connections)
        {
            if (connection.Talker.EntityId == talkerId)
            {
                removed.Add(connection);
            }
            else if (connection.ListenerStream.InterfaceIndexesMapping.ContainsValue(talkerId))
            {
                // The matching pairs are copied with ToArray first, because removing from the
                // mapping while enumerating it would throw.
                KeyValuePair<int, EntityId>[] mapping =
                    connection.ListenerStream.InterfaceIndexesMapping.Where(pair => pair.Value == talkerId).ToArray();

                foreach (KeyValuePair<int, EntityId> pair in mapping)
                {
                    connection.ListenerStream.InterfaceIndexesMapping.Remove(pair.Key);
                }

                // The listener is reported as updated only once no interface still maps to this
                // talker.
                if (!connection.ListenerStream.InterfaceIndexesMapping.ContainsValue(talkerId))
                {
                    updated.Add(connection.Listener);
                }
            }
            else if (connection.AllowedTalkers.Any(t => t.EntityId == talkerId))
            {
                updated.Add(connection.Listener);
            }
        }

        if (removed.Count > 0)
        {
            foreach (ConnectionData data in removed)
            {
                _connections.TryRemove(data.AsStreamConnectionId, out _);
            }

            EnqueueConnectionsChangedEvent(
                new RedundantConnectionsConnectionsListChangedEventArgs { Removed = removed });
        }

        // No Updated event is raised once every connection is gone.
        if (updated.Count > 0 && _connections.Count > 0)
        {
            EnqueueConnectionsChangedEvent(
                new RedundantConnectionsConnectionsListChangedEventArgs { Updated = [.. updated] });
        }
    }

    private void OnDeviceRemoved(object? sender, Model.IDevice device)
    {
        // The talker is removed before the listener, because RemoveTalker may already drop the
        // listener entry for a device that is both.
        RemoveTalker(device.EntityId);

        RemoveListener(device.EntityId);
    }

    private void OnDeviceUpdated(object? sender, DeviceUpdatedEventArgs e)
    {
        // Changes inside a device's collections do not rebuild its entries; only other change
        // types do.
        if (e.CollectionChangeType == CollectionChangeType.ChangesInCollection)
        {
            return;
        }

        // Updates for devices that are not online for the current system are ignored, so they are
        // neither re-added nor removed.
        if (_devicesService.GetDevice(e.Device.EntityId, DevicesFilter.OnlineForCurrentSystem) == null)
        {
            return;
        }

        // A known listener or talker is rebuilt by removal and re-adding, so its streams and
        // connections are read again from the updated device.
        if (_listeners.GetValueOrDefault(e.Device.EntityId) != null)
        {
            RemoveListener(e.Device.EntityId);

            AddListener(e.Device);
        }

        if (_talkers.GetValueOrDefault(e.Device.EntityId) != null)
        {
            RemoveTalker(e.Device.EntityId);

            AddTalker(e.Device);
        }
    }

    private void OnNewDeviceAdded(object? sender, Model.IDevice device)
    {
        if (_devicesService.GetDevice(device.EntityId, DevicesFilter.OnlineForCurrentSystem) == null)
        {
            return;
        }

        // The listener is added before the talker so that, for a device that is both, the talker's
        // connection refresh can find it.
        if (device.IsListener)
        {
            AddListener(device);
        }

        // A talker is tracked only when its AVS device exists and has at least one redundant
        // stream. A null AvsDevice makes the comparison false.
        if (device.IsTalker && device.AvsDevice?.Streams.Redundant.Values.Count > 0)
        {
            AddTalker(device);
        }
    }

    private void RefreshConnectionsForNewTalker(EntityId talkerId)
    {
        foreach (ObservableDevice listener in GetListeners())
        {
            // A device's own entry as listener is skipped when refreshing for it as talker.
            if (listener.EntityId != talkerId)
            {
                // The try sits per listener, so one listener that throws is logged and the rest
                // are still refreshed.
                try
                {
                    IEnumerable<StreamConnection> connections =
                        _streamConnectionsService.GetAvailableConnectionsForListener(listener.EntityId,
                            StreamConnectionType.Redundant);

                    foreach (StreamConnection connection in connections)
                    {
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

    /// <summary>
    /// An unknown connection is created, which requires both ends to be tracked. A known one is
    /// replaced, never changed in place.
    /// </summary>
    private void SetNewConnectionState(
        EntityId listenerId,
        ushort listenerStreamIndex,
        EntityId talkerId,
        ushort talkerStreamIndex,
        ConnectionState connectionState,
        StreamConnectionErrorType? streamConnectionError)
    {
        ConnectionData? connection = Connections.FirstOrDefault(c => c.AsStreamConnectionId ==
                                                                     new StreamConnectionId(listenerId,
                                                                         listenerStreamIndex,
                                                                         talkerId,
                                                                         talkerStreamIndex));

        if (connection == null)
        {
            AddConnectionState(listenerId, listenerStreamIndex, talkerId, talkerStreamIndex, connectionState,
                streamConnectionError);
        }
        else
        {
            // ConnectionData carries its state, so a state change builds a new object from the
            // same two streams.
            ConnectionData changedConnection = new(
                connection.TalkerStream,
                connection.ListenerStream,
                connectionState);

            if (ShouldRemoveConnection(connectionState, connection.State))
            {
                _connections.TryRemove(connection.AsStreamConnectionId, out _);

                EnqueueConnectionsChangedEvent(
                    new RedundantConnectionsConnectionsListChangedEventArgs { Removed = [connection] });
            }
            else
            {
                // Subscribers see Removed for the old object and then Added for the new one,
                // rather than an Updated event.
                _connections.TryRemove(connection.AsStreamConnectionId, out _);

                EnqueueConnectionsChangedEvent(
                    new RedundantConnectionsConnectionsListChangedEventArgs { Removed = [connection] });

                _connections.TryAdd(changedConnection.AsStreamConnectionId, changedConnection);

                EnqueueConnectionsChangedEvent(
                    new RedundantConnectionsConnectionsListChangedEventArgs { Added = [changedConnection] });
            }
        }
    }

    private void AddConnectionState(
        EntityId listenerId, ushort listenerStreamIndex,
        EntityId talkerId, ushort talkerStreamIndex, ConnectionState state,
        StreamConnectionErrorType? streamConnectionError)
    {
        StreamConnectionId connectionLocalId = new(listenerId, listenerStreamIndex, talkerId, talkerStreamIndex);

        // If either end is not tracked yet, the connection is dropped with no log. A later refresh
        // or device add brings it back.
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
            // An index outside the stream lists throws and is logged by the catch below. A null
            // talker stream is skipped silently.
            ObservableInputStream? listenerStream = listener.DataListenInputStreams?[listenerStreamIndex];

            if (listenerStream != null)
            {
                ObservableOutputStream? talkerStream = talker.AvsDeviceTalkerWrappers[StreamConnectionType.Redundant]?[talkerStreamIndex];

                if (talkerStream != null)
                {
                    ConnectionData connection = new(talkerStream, listenerStream, state);

                    _connections.TryAdd(connection.AsStreamConnectionId, connection);

                    EnqueueConnectionsChangedEvent(
                        new RedundantConnectionsConnectionsListChangedEventArgs { Added = [connection] });
                }
            }
            else
            {
                _logger.Error($"No input stream {listenerStreamIndex} on the listener " +
                              $"{listener.GetLoggableText()} for a " +
                              $"potentially new connection with talker {talker.GetLoggableText()}!");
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
        // The handler is copied to a local so that an unsubscribe between the null check and the
        // call cannot make it null.
        EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? copy = RedundantConnectionsConnectionsListChanged;
        if (copy == null)
        {
            // Events are held only while no connection handler is subscribed. They are delivered
            // when the next handler is added through ConnectionsChanged.
            _pendingEvents.Add(args);
        }
        else
        {
            copy(this, args);
        }
    }

    private void EnqueueDeviceCollectionChangedEvent(RedundantConnectionsDeviceListChangedEventArgs args)
    {
        EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? copy = RedundantConnectionsDeviceListChanged;
        // Unlike connection events, device-list events raised with no subscriber are dropped, not
        // held.
        copy?.Invoke(this, args);
    }
}
