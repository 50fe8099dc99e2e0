/*
 * Keeps the talker and listener registries and the talker-to-listener connection table behind a
 * redundant-connections view, and reports each change to them through DeviceListChanged and
 * ConnectionsListChanged. Stream connections from the devices service are mapped by
 * CreateOrUpdateConnectionData into ConnectionData with a primary and a secondary listener slot;
 * SetNewConnectionState later shifts states between those slots or drops the connection. Every
 * add, remove and clear goes through the two Enqueue methods, which raise the event at once only
 * when _pendingEvents is empty and otherwise append it there. The three maps are concurrent
 * dictionaries shared by all members.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using Model;
using Model.Controller;
using Model.StreamConnections;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class RedundantConnectionsService : IRedundantConnectionsService, IRedundantConnectionsServiceTestHelper
{
    /// <summary>
    /// Each of these three properties copies the current dictionary values into a new list, so
    /// callers get a snapshot that later adds and removes do not change.
    /// </summary>
    public IReadOnlyCollection<ObservableDevice> Listeners => _listeners.Values.ToList().AsReadOnly();
    public IReadOnlyCollection<ObservableDevice> Talkers => _talkers.Values.ToList().AsReadOnly();
    public IReadOnlyCollection<ConnectionData> Connections => _connections.Values.ToList().AsReadOnly();
    /// <summary>
    /// True only while no event is queued; once one event is queued, every later one is queued too,
    /// which keeps them in order behind it.
    /// </summary>
    public bool IsInitialized => _pendingEvents.Count == 0;

    public event EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? DeviceListChanged;

    public event EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? ConnectionsListChanged;

    public IReadOnlyCollection<StreamConnection> GetAvailableConnectionsForTalker(EntityId talker) => _devicesService.GetListenerTalkerConnections(talker);

    /// <summary>
    /// Wraps the device, registers it and raises AddedTalkers, then builds connection data for each
    /// stream connection the devices service already reports for this talker.
    /// </summary>
    public ObservableDevice AddObservableTalker(Model.IDevice talker)
    {
        var observableTalker = new ObservableDevice(talker);
        AddObservableTalker(observableTalker);
        RefreshConnectionsForNewTalker(observableTalker.EntityId);
        return observableTalker;
    }

    /// <summary>
    /// An offline talker is built only from its id and index-to-interface map; TryAdd leaves an
    /// existing entry in place, but the AddedTalkers event is queued either way.
    /// </summary>
    public void AddOfflineTalker(EntityId talkerId, Dictionary<int, InterfaceType> interfaces)
    {
        var observableTalker = new ObservableDevice(talkerId, interfaces);
        observableTalker.SetToDisplayOfflineDevice();
        _talkers.TryAdd(observableTalker.EntityId, observableTalker);
        EnqueueDeviceCollectionChangedEvent(new()
        {
            AddedTalkers = [observableTalker]
        });
    }

    public void RefreshConnectionsForNewTalker(EntityId talker)
    {
        var streamConnections = GetAvailableConnectionsForTalker(talker);
        foreach (var conn in streamConnections)
        {
            CreateOrUpdateConnectionData(conn);
        }
    }

    /// <summary>
    /// Looks the id up in the talker map only, and returns an empty map when it is not there.
    /// Otherwise it returns a one-entry map from the index to that stream's interface; First throws
    /// when the talker has no stream with that index.
    /// </summary>
    public Dictionary<int, InterfaceType> GetDeviceValueForConnection(EntityId id, ushort index)
    {
        var talker = _talkers.GetValueOrDefault(id);
        if (ReferenceEquals(talker, null)) return [];
        var interfaceType = talker.Streams.First(x => x.StreamIndex == index);
        return new() { { index, interfaceType.Interface } };
    }

    public void EnqueueDeviceCollectionChangedEvent(RedundantConnectionsDeviceListChangedEventArgs args)
    {
        if (IsInitialized)
        {
            DeviceListChanged?.Invoke(this, args);
            return;
        }

        _pendingEvents.Add(args);
    }

    public void EnqueueConnectionsChangedEvent(RedundantConnectionsConnectionsListChangedEventArgs args)
    {
        if (IsInitialized)
        {
            ConnectionsListChanged?.Invoke(this, args);
            return;
        }

        _pendingEvents.Add(args);
    }

    /// <summary>
    /// Queues the removal of a snapshot of all connections before clearing them, and resets each
    /// talker's exclusive and redundant streams; unlike ClearAllConnections, device stream lists
    /// are left as they are.
    /// </summary>
    public void ClearDisplayAllConnections()
    {
        EnqueueConnectionsChangedEvent(new (){ Removed = Connections });
        foreach (var talker in _talkers.Values)
        {
            talker.ExclusiveConnectionStream = ObservableInputStream.Default;
            talker.RedundantConnectionStream = ObservableInputStream.Default;
        }
        _connections.Clear();
    }

    /// <summary>
    /// The state here is only Error or Unavailable and never Redundant, so the overload below
    /// always takes its listener-slot branch for connections that come from the devices service.
    /// </summary>
    private void CreateOrUpdateConnectionData(Model.StreamConnection conn)
    {
        var listener = GetDeviceValueForConnection(conn.ListenerEntityId, conn.ListenerStreamIndex);
        var talker = GetDeviceValueForConnection(conn.TalkerEntityId, conn.TalkerStreamIndex);
        var state = conn.Error.HasValue
            ? ConnectionState.Error
            : ConnectionState.Unavailable;
        CreateOrUpdateConnectionData(listener, talker, conn, state);
    }

    /// <summary>
    /// Picks a primary and a secondary stream index, then either creates new connection data with
    /// only the primary slot or updates both slots of the existing entry. Finally it stores the
    /// listener, merging it with any registered instance. Every chosen index must be a key in the
    /// listeners map, and the talker stream index a key in the talkers map, or the lookups throw
    /// KeyNotFoundException.
    /// </summary>
    public void CreateOrUpdateConnectionData(Dictionary<int, InterfaceType> listeners, Dictionary<int, InterfaceType> talkers, Model.StreamConnection conn, ConnectionState composedState)
    {
        ObservableDevice? device = null;
        (ushort PrimaryIndex, ushort SecondaryIndex) indices;
        (ConnectionState PrimaryState, ConnectionState SecondaryState) states;
        (StreamConnectionErrorType? PrimaryError, StreamConnectionErrorType? SecondaryError) errors;
        if (composedState is ConnectionState.Redundant)
        {
            // Redundant case: the talker's own stream index becomes the primary, and its redundant
            // stream index the secondary, with states Valid and Unavailable. The indexer throws if
            // the talker is not registered.
            var value = _talkers[conn.TalkerEntityId];
            indices = (conn.TalkerStreamIndex, value.RedundantConnectionStreamIndex);
            states = (ConnectionState.Valid, ConnectionState.Unavailable);
            errors = (null, null);
        }
        else
        {
            // The registered listener is reused only when the devices service reports it as
            // Milan-verified; otherwise a temporary device is built from the passed interface map.
            device = _devicesService.GetDevice(conn.ListenerEntityId) is Model.IDevice listener && listener.MilanCompliance == MilanCompliance.Verified
                ? _listeners[conn.ListenerEntityId]
                : new(conn.ListenerEntityId, listeners);
            // Worked cases, with the connection's listener index 5: device exclusive index 0 gives
            // exclusive 5 and redundant 0, so indices (5, 0); exclusive 2 gives redundant 5, so
            // indices (5, 2); exclusive 5 gives redundant 0, so indices (5, 0).
            var exclusiveStreamIndex = device.ExclusiveConnectionStreamIndex == 0 ? conn.ListenerStreamIndex : device.ExclusiveConnectionStreamIndex;
            var redundantStreamIndex = exclusiveStreamIndex == conn.ListenerStreamIndex ? (ushort)0 : conn.ListenerStreamIndex;
            indices = redundantStreamIndex == 0 ? (exclusiveStreamIndex, 0) : (redundantStreamIndex, exclusiveStreamIndex);
            states = (conn.Error.HasValue ? ConnectionState.Error : ConnectionState.Unavailable, ConnectionState.Unavailable);
            errors = (conn.Error, null);
        }

        var connectionData = GetConnectionUsingSecondary(conn.ListenerEntityId, indices.PrimaryIndex, conn.TalkerEntityId, indices.SecondaryIndex);
        // A registered listener takes precedence over the device chosen above, so the streams
        // below are built against the stored instance whenever one exists.
        device = _listeners.GetValueOrDefault(conn.ListenerEntityId) ?? device! ?? new ObservableDevice(conn.ListenerEntityId, listeners);
        var primaryStream = new ObservableInputStream((StreamIndex)indices.PrimaryIndex, listeners[indices.PrimaryIndex]);
        // A secondary index of 0 means no second stream was chosen, so the listener's current
        // redundant stream is kept as the secondary.
        var secondaryStream = indices.SecondaryIndex == 0 ? device.RedundantConnectionStream : new ObservableInputStream((StreamIndex)indices.SecondaryIndex, listeners[indices.SecondaryIndex]);
        var talkerStream = new ObservableOutputStream((StreamIndex)conn.TalkerStreamIndex, talkers[conn.TalkerStreamIndex]);
        if (connectionData is null)
        {
            CreateNewConnectionData(primaryStream, talkerStream, indices.PrimaryIndex, states.PrimaryState, errors.PrimaryError);
        }
        else
        {
            TryUpdateConnectionData(connectionData, primaryStream, states.PrimaryState, errors.PrimaryError, connectionData.PrimaryStream, connectionData.PrimaryListenerConnectionState, connectionData.PrimaryErrorType);
            TryUpdateConnectionData(connectionData, secondaryStream, states.SecondaryState, errors.SecondaryError, connectionData.SecondaryStream, connectionData.SecondaryListenerConnectionState, connectionData.SecondaryErrorType);
        }

        // When the id already exists, the stored value is replaced by a new device constructed
        // from this one and the old one.
        _listeners.AddOrUpdate(device.EntityId, device, (_, old) => new ObservableDevice(device, old));
    }

    /// <summary>
    /// Does nothing for an unregistered listener. Without an existing talker-listener connection it
    /// creates one and returns. Otherwise it rebuilds both slot contexts, and it either removes the
    /// connection or applies the new state.
    /// </summary>
    public void SetNewConnectionState(EntityId listener, ushort listenerIndex, EntityId talker, ushort talkerIndex, ConnectionState state, Model.StreamConnectionErrorType? changedErrorType = null)
    {
        if (!_listeners.TryGetValue(listener, out var listenerDevice)) return;
        var connection = GetConnection(listener, talker);
        if (connection is null)
        {
            (ConnectionContext primaryContext, ConnectionContext secondaryContext) context;
            if (state is not ConnectionState.Redundant)
            {
                // A non-redundant state goes to the primary slot when the listener's redundant
                // stream index is 0, and to the secondary slot otherwise; the other slot is left
                // Unavailable at index 0.
                context = listenerDevice.RedundantConnectionStream is { StreamIndex: 0 } 
                    ? (new(listenerIndex, state, changedErrorType), new(0, ConnectionState.Unavailable))
                    : (new(0, ConnectionState.Unavailable), new(listenerIndex, state, changedErrorType));
            }
            else
            {
                context = (new(listenerIndex, ConnectionState.Valid), new(talkerIndex, ConnectionState.Unavailable));
            }
            CreateNewConnectionData(talker, listener, context.primaryContext, context.secondaryContext);
            return;
        }
        
        // Worked cases when TryMatchListenerStreamIndex(talkerIndex) is true and the state is
        // Error: primary becomes (talkerIndex, Error, error) and secondary becomes (listenerIndex,
        // the existing secondary state). When it is false and the state is Valid: primary becomes
        // (listenerIndex, Valid) and the old primary state moves to the secondary at talkerIndex.
        ConnectionContext matchingContext = state is ConnectionState.Redundant ? new(talkerIndex, ConnectionState.Unavailable) 
                                                                        : connection.TryMatchListenerStreamIndex(talkerIndex)
                                                                            ? new(talkerIndex, state, changedErrorType) 
                                                                            : new(talkerIndex, connection.PrimaryListenerConnectionState, connection.PrimaryErrorType);
        ConnectionContext differentContext = state is ConnectionState.Redundant ? new(talkerIndex, ConnectionState.Valid)
                                                                        : connection.TryMatchListenerStreamIndex(talkerIndex) 
                                                                            ? new(listenerIndex, connection.SecondaryListenerConnectionState, connection.SecondaryErrorType) 
                                                                            : new(listenerIndex, state, changedErrorType);
        var primaryContext = connection.TryMatchListenerStreamIndex(talkerIndex) ? matchingContext : differentContext;
        // For Redundant or Unavailable, the secondary slot is always replaced by index 0 in the
        // Redundant state.
        ConnectionContext secondaryContext = state is ConnectionState.Redundant or ConnectionState.Unavailable 
            ? new(0, ConnectionState.Redundant)
            : connection.TryMatchListenerStreamIndex(talkerIndex) 
                ? differentContext
                : matchingContext;
        
        var streamIndex = connection.TryMatchListenerStreamIndex(talkerIndex) ? talkerIndex : listenerIndex;
        // Removal happens only for Unavailable. The listener's stream at the chosen index is then
        // marked Unavailable, and First throws if the listener has no such stream.
        if (state is ConnectionState.Unavailable
            && ChangedConnectionShouldBeRemoved(talker, streamIndex))
        {
            RemoveConnectionAtStreamIndex(connection);
            listenerDevice.Streams.First(x => x.StreamIndex == streamIndex).ConnectionState = ConnectionState.Unavailable;
            return;
        }
        TryUpdateConnectionDataState(connection, talker, listener, primaryContext, secondaryContext);
    }

    public void EnableRedundantConnectionForListener(EntityId listener)
    {
        if(_listeners.TryGetValue(listener, out var device)) device.EnableRedundantConnection();
    }

    public void DisableRedundantConnectionForListener(EntityId listener)
    {
        if(_listeners.TryGetValue(listener, out var device)) device.DisableRedundantConnection();
    }

    /// <summary>
    /// Unlike ClearDisplayAllConnections, only entries this loop actually removes are reported, so
    /// an entry removed concurrently is not reported twice. Afterwards the stream list of each
    /// distinct listener and talker is emptied.
    /// </summary>
    public void ClearAllConnections()
    {
        foreach (var talker in _talkers.Values)
        {
            talker.ExclusiveConnectionStream = ObservableInputStream.Default;
            talker.RedundantConnectionStream = ObservableInputStream.Default;
        }
        List<ConnectionData> removedConnections = new();
        foreach (var connection in _connections.Values)
        {
            if (_connections.TryRemove(connection.AsStreamConnectionId, out _))
            {
                removedConnections.Add(connection);
            }
        }
        EnqueueConnectionsChangedEvent(new () {Removed = removedConnections} );
        
        // The set removes devices that appear in both maps, so each one is reset once.
        foreach (var observableDevice in new HashSet<ObservableDevice>([.._listeners.Values, .._talkers.Values]))
        {
            observableDevice.Streams = [];
        }
    }

    /// <summary>
    /// True when every connection either has no duplicates or belongs to this talker and has a
    /// talker stream at the index; with no connections at all, All returns true.
    /// </summary>
    private bool ChangedConnectionShouldBeRemoved(EntityId talkerId, ushort index)
    {
        var ret = _connections.Values.All(x => x.Duplicates.Count == 0 
                                               || x.Talker.EntityId == talkerId
                                               && x.Talker.Streams.Any(y => y.StreamIndex == index));
        return ret;
    }

    public IReadOnlyCollection<ConnectionData> GetAssociatedConnectionsForTalker(EntityId id)
    {
        return _connections.Values.Where(x => x.Talker.EntityId == id).ToList();
    }
    
    public IReadOnlyCollection<StreamConnection> GetAllStreamConnectionOfTalker(EntityId id) => _devicesService.GetAllConnectionsOfTalker(id);

    /// <summary>
    /// TryAdd keeps an existing entry with the same id, yet AddedTalkers still carries the passed
    /// instance.
    /// </summary>
    public void AddObservableTalker(ObservableDevice device)
    {
        _talkers.TryAdd(device.EntityId, device);
        EnqueueDeviceCollectionChangedEvent(new()
        {
            AddedTalkers = [device]
        });
    }

    /// <summary>
    /// Does nothing for an unknown id. Otherwise it switches the talker and the talker side of each
    /// of its connections to offline display. It queues RemovedTalkers with a new device built from
    /// the talker's streams, and only then drops the talker from the map. ToDictionary throws if
    /// two streams share an index.
    /// </summary>
    public void RemoveTalker(EntityId id)
    {
        var talker = _talkers.GetValueOrDefault(id);
        if (ReferenceEquals(talker, null)) return;
        foreach (var connection in _connections.Values)
        {
            if (connection.Talker.EntityId == id)
            {
                connection.Talker.SetToDisplayOfflineDevice();
            }
        }
        talker.SetToDisplayOfflineDevice();
        EnqueueDeviceCollectionChangedEvent(new()
        {
            RemovedTalkers = [new ObservableDevice(id, talker.Streams.ToDictionary(x => (int)x.StreamIndex, x => x.Interface))]
        });
        _talkers.Remove(id, out _);
    }
    
    /// <summary>
    /// The event entry is constructed from both the wrapper and the source device, not the wrapper
    /// alone that is stored.
    /// </summary>
    public void AddObservableListener(IDevice listener)
    {
        var device = new ObservableDevice(listener);
        _listeners.TryAdd(device.EntityId, device);
        EnqueueDeviceCollectionChangedEvent(new()
        {
            AddedListeners = [new(device, listener)]
        });
    }

    /// <summary>
    /// Unlike AddOfflineTalker, the new listener is not switched to offline display here.
    /// </summary>
    public void AddOfflineListener(EntityId listenerId, Dictionary<int, InterfaceType> ifaces)
    {
        var offlineListener = new ObservableDevice(listenerId, ifaces);
        _listeners.TryAdd(listenerId, offlineListener);
        EnqueueDeviceCollectionChangedEvent(new()
        {
            AddedListeners = [offlineListener]
        });
    }

    /// <summary>
    /// Switches the listener to offline display and removes it before queuing RemovedListeners,
    /// which is the reverse of the order RemoveTalker uses.
    /// </summary>
    public void RemoveListener(EntityId id)
    {
        if (_listeners.GetValueOrDefault(id) is not { } device) return;
        device.SetToDisplayOfflineDevice();
        _listeners.Remove(id, out _);
        EnqueueDeviceCollectionChangedEvent(new()
        {
            RemovedListeners = [device]
        });
    }
    
    /// <summary>
    /// Matches on the (talker, listener) tuple and returns the first such connection, or null.
    /// </summary>
    private ConnectionData? GetConnection(EntityId listenerId, EntityId talkerId) => _connections.Values.FirstOrDefault(x => x.TalkerListenerEntityIds == (talkerId, listenerId));
    
    /// <summary>
    /// Returns the first connection of this talker in which either slot is Valid or Unavailable, or
    /// null if none is.
    /// </summary>
    private ConnectionData? GetAvailableConnectionToUse(EntityId talkerId)
    {
        return _connections.Values.FirstOrDefault(x => x.TalkerListenerEntityIds.talker == talkerId
                                                       && (x.PrimaryListenerConnectionState is ConnectionState.Valid or ConnectionState.Unavailable
                                                           || x.SecondaryListenerConnectionState is ConnectionState.Valid or ConnectionState.Unavailable));
    }

    /// <summary>
    /// The removed dictionary value, or null if the id was absent, is passed on. A replacement at
    /// the given stream is created only when the connection had exactly one duplicate.
    /// </summary>
    public void RemoveRedundantConnection(ConnectionData connection, ObservableInputStream stream)
    {
        _connections.Remove(connection.AsStreamConnectionId, out var observableConnection);
        EnqueueConnectionsChangedEvent(new() { Removed = [connection] });
        if (connection.Duplicates.Count == 1)
        {
            CreateNewConnectionDataAtNewStreamIndex(observableConnection, stream, stream.Interface);
        }
    }

    /// <summary>
    /// An unavailable listener is switched to offline display before its connection is removed and
    /// the removal is queued.
    /// </summary>
    private void RemoveConnectionAtStreamIndex(ConnectionData connectionData)
    {
        var listener = connectionData.Listener;
        if (listener.IsUnavailable) listener.SetToDisplayOfflineDevice();
        _connections.Remove(connectionData.AsStreamConnectionId, out _);
        EnqueueConnectionsChangedEvent(new() { Removed = [connectionData] });
    }

    /// <summary>
    /// Scans a fresh snapshot of the listeners each time it is called.
    /// </summary>
    private bool HasId(StreamConnection conn)
        => Listeners.Select(x => x.EntityId).Contains(conn.ListenerEntityId);

    /// <summary>
    /// Removes the talker and listener of each connection from their maps and switches them to
    /// offline display. Each device is handled once per call, as the set is checked first. It
    /// returns the removed instances and clears every connection's duplicates along the way.
    /// </summary>
    private HashSet<ObservableDevice> GetDevicesForConnections(List<ConnectionData> connectionData)
    {
        HashSet<ObservableDevice> affectedDevices = [];
        foreach (var data in connectionData)
        {
            if (!affectedDevices.Contains(data.Talker)
                && _talkers.TryRemove(data.Talker.EntityId, out var talker))
            {
                data.Talker.SetToDisplayOfflineDevice();
                affectedDevices.Add(talker);
            }

            if (!affectedDevices.Contains(data.Listener)
                && _listeners.TryRemove(data.Listener.EntityId, out var listener))
            {
                data.Listener.SetToDisplayOfflineDevice();
                affectedDevices.Add(listener);
            }

            data.Duplicates.Clear();
        }

        return affectedDevices;
    }
}
