/*
 * Merges the connection views of a primary and a secondary single-network store into one table
 * keyed by listener entity and stream index. The constructor hooks the same four handlers to both
 * stores; each handler updates the shared table and raises this object's own connected,
 * disconnected or updated event with this object as sender, so subscribers see one connection per
 * listener stream whichever network reported it. The setters and the online-status handler send
 * index 0 to the primary store and any other index to the secondary. Queries read the merged
 * table, and Dispose disposes both inner stores.
 */
using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace ControllerService;

public class RedundantAvdeccConnectionsDataStore : IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
{
    /// <summary>
    /// One entry per listener stream, written by handlers fed from both inner stores; a later
    /// report for the same key overwrites the earlier one.
    /// </summary>
    private readonly ConcurrentDictionary<StreamKey, IAvdeccConnection> _listenerConnections = new();
    private bool _disposedValue;

    internal RedundantAvdeccConnectionsDataStore(IInternalSingleAvdeccConnectionsDataStore primaryConnectionsDataStore, IInternalSingleAvdeccConnectionsDataStore secondaryConnectionsDataStore)
    {
        this.PrimaryConnectionsDataStore = primaryConnectionsDataStore;
        this.SecondaryConnectionsDataStore = secondaryConnectionsDataStore;
        // Both stores get identical handlers, so only the sender argument tells which network
        // reported; OnEntityOffline is the only handler that uses it.
        foreach (var dataStore in new[] { primaryConnectionsDataStore, secondaryConnectionsDataStore })
        {
            dataStore.AvdeccConnected += OnConnectionEstablished;
            dataStore.AvdeccDisconnected += OnConnectionRemoved;
            dataStore.AvdeccConnectionUpdated += OnConnectionChanged;
            dataStore.EntityOffline += OnEntityOffline;
        }
    }

    public event EventHandler<IAvdeccConnection>? AvdeccConnected;

    public event EventHandler<IAvdeccConnection>? AvdeccDisconnected;

    public event EventHandler<IAvdeccConnection>? AvdeccConnectionUpdated;

    private IInternalSingleAvdeccConnectionsDataStore PrimaryConnectionsDataStore { get; }

    private IInternalSingleAvdeccConnectionsDataStore SecondaryConnectionsDataStore { get; }

    private void OnConnectionEstablished(object? sender, IAvdeccConnection e)
    {
        // When no entry exists, TryGetValue leaves value null, so both checks below fall through
        // and AvdeccConnected is raised.
        StreamKey key = new(e.ListenerEntityId, e.ListenerStreamIndex);
        _listenerConnections.TryGetValue(key, out IAvdeccConnection? value);

        AvdeccConnection avdeccConnection = new(e);

        // Three outcomes. If primary first reports listener L stream 3 fed by talker T stream 1,
        // the entry is added and AvdeccConnected raised. An identical report from the secondary
        // returns here silently. A differing report that passes TalkerStreamEquals replaces the
        // entry and raises AvdeccConnectionUpdated instead.
        if (value != null && value.Equals(e))
        {
            return;
        }

        if (value != null && value.TalkerStreamEquals(e))
        {
            _listenerConnections[key] = avdeccConnection;
            this.AvdeccConnectionUpdated?.Invoke(this, avdeccConnection);
            return;
        }

        // A report that fails TalkerStreamEquals also overwrites the existing entry, and it is
        // raised as a new connection rather than as an update.
        _listenerConnections[key] = avdeccConnection;
        this.AvdeccConnected?.Invoke(this, avdeccConnection);
    }

    private void OnConnectionRemoved(object? sender, IAvdeccConnection e)
    {
        // Only a removal that actually took an entry raises AvdeccDisconnected, so a second removal
        // for the same listener stream stays silent.
        if (_listenerConnections.TryRemove(new StreamKey(e.ListenerEntityId, e.ListenerStreamIndex), out IAvdeccConnection? _))
        {
            // Subscribers receive the incoming connection object, not the entry that was removed
            // from the table.
            this.AvdeccDisconnected?.Invoke(this, e);
        }
    }

    /// <summary>
    /// A connection from the offline store is dropped only when the other store reports nothing for
    /// the same listener stream. If primary goes offline while secondary still holds L stream 2,
    /// that entry stays and no event is raised.
    /// </summary>
    private void OnEntityOffline(object? sender, ConnectionDataStoreEntityOfflineEventArgs e)
    {
        IInternalAvdeccConnectionsDataStore otherDataStore = GetOtherDataStore(sender);
        foreach (AvdeccConnection connection in e.Connections)
        {
            if (otherDataStore.GetConnection(connection.ListenerEntityId, connection.ListenerStreamIndex) == null)
            {
                _listenerConnections.Remove(new StreamKey(connection.ListenerEntityId, connection.ListenerStreamIndex), out IAvdeccConnection? _);
                // Raised for every connection the other store does not cover, whether or not the
                // removal found an entry.
                if (this.AvdeccDisconnected != null)
                {
                    this.AvdeccDisconnected(this, connection);
                }
            }
        }
    }

    private void OnConnectionChanged(object? sender, IAvdeccConnection e)
    {
        StreamKey key = new(e.ListenerEntityId, e.ListenerStreamIndex);
        this._listenerConnections.TryGetValue(key, out IAvdeccConnection? value);
        // An unchanged report is dropped. Otherwise the entry is stored or replaced and
        // AvdeccConnectionUpdated raised, even when no entry existed before, so this path never
        // raises AvdeccConnected.
        if (e.Equals(value))
        {
            return;
        }
        AvdeccConnection avdeccConnection = new(e);
        this._listenerConnections[key] = avdeccConnection;
        if (this.AvdeccConnectionUpdated != null)
        {
            this.AvdeccConnectionUpdated(this, avdeccConnection);
        }
    }

    public void OnOnlineStatusChanged(object sender, ControllerOnlineStatusState state)
    {
        // Index 0 selects the primary store; 1 or any other value selects the secondary.
        if (state.Index == 0)
        {
            this.PrimaryConnectionsDataStore.OnOnlineStatusChanged(sender, state.IsOnline);
        }
        else
        {
            this.SecondaryConnectionsDataStore.OnOnlineStatusChanged(sender, state.IsOnline);
        }
    }

    public ICollection<IAvdeccConnection> GetTalkersStreamConnections(ulong talkerEntityId, ushort streamIndex)
    {
        // Builds a new list on each call, filtered on both talker fields.
        return (from connection in this._listenerConnections.Values
                where connection.TalkerEntityId == talkerEntityId && connection.TalkerStreamIndex == streamIndex
                select connection).ToList();
    }

    public IAvdeccConnection? GetConnection(ulong listenerEntityId, uint listenerStreamIndex)
    {
        // Returns null when neither store currently has a connection recorded for this listener
        // stream.
        this._listenerConnections.TryGetValue(new StreamKey(listenerEntityId, (ushort)listenerStreamIndex), out var value);
        return value;
    }

    public ICollection<IAvdeccConnection> GetConnections()
    {
        return this._listenerConnections.Values;
    }

    private IInternalAvdeccConnectionsDataStore GetOtherDataStore(object? sender)
    {
        // Reference comparison; any sender other than the primary, including null, yields the
        // primary store.
        if (this.PrimaryConnectionsDataStore == sender)
        {
            return this.SecondaryConnectionsDataStore;
        }
        return this.PrimaryConnectionsDataStore;
    }

    public void SetStreamInfoDataStore(int index, IAvdeccStreamInfoDataStore store)
    {
        // Same routing as OnOnlineStatusChanged: index 0 goes to primary, any other value to
        // secondary.
        if (index == 0)
        {
            this.PrimaryConnectionsDataStore.SetStreamInfoDataStore(store);
        }
        else
        {
            this.SecondaryConnectionsDataStore.SetStreamInfoDataStore(store);
        }
    }

    public void SetAvbInterfaceInfoProvider(int index, IAvbInterfaceInfoProvider provider)
    {
        if (index == 0)
        {
            this.PrimaryConnectionsDataStore.SetAvbInterfaceInfoProvider(provider);
        }
        else
        {
            this.SecondaryConnectionsDataStore.SetAvbInterfaceInfoProvider(provider);
        }
    }

    public void SetCountersDatastore(int index, IAvdeccCountersDataStore store)
    {
        if (index == 0)
        {
            this.PrimaryConnectionsDataStore.SetCountersDatastore(store);
        }
        else
        {
            this.SecondaryConnectionsDataStore.SetCountersDatastore(store);
        }
    }

    public void SetConnectionsProvider(int index, IAvdeccConnectionsProvider store)
    {
        if (index == 0)
        {
            this.PrimaryConnectionsDataStore.SetConnectionsProvider(store);
        }
        else
        {
            this.SecondaryConnectionsDataStore.SetConnectionsProvider(store);
        }
    }

    public ICollection<IAvdeccConnection> GetTalkersStreamConnections(ulong talkerEntityId)
    {
        return (from connection in this._listenerConnections.Values
                where connection.TalkerEntityId == talkerEntityId
                select connection).ToList();
    }

    public ICollection<IAvdeccConnection> GetListenerConnections(ulong listenerEntityId)
    {
        return (from connection in this._listenerConnections.Values
                where connection.ListenerEntityId == listenerEntityId
                select connection).ToList();
    }

    protected virtual void Dispose(bool disposing)
    {
        // The flag makes a second call do nothing, so the inner stores are disposed at most once.
        if (!this._disposedValue)
        {
            if (disposing)
            {
                this.PrimaryConnectionsDataStore.Dispose();
                this.SecondaryConnectionsDataStore.Dispose();
            }
            this._disposedValue = true;
        }
    }
    public void Dispose()
    {
        this.Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Record value equality makes two keys with the same entity id and stream index hash and
    /// compare equal, which the dictionary lookups rely on.
    /// </summary>
    private record StreamKey(ulong EntityId, ushort StreamIndex);
}
