/*
 * Keeps the redundant-connections service's talker list and connection snapshot, and exposes its
 * two change events through explicit interface accessors. Adding an offline talker first drops any
 * talker with the same entity id, then stores the new device, queues a device-list change and
 * refreshes connections for that talker. Device-list changes go into _pendingEvents instead of
 * being raised at once, while Clear raises the connections-list event straight away.
 */
using System.Collections.Concurrent;
using Model;
using Model.StreamConnections;
using Model.Controller;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using NLog;

namespace ViewModels.Services;

public partial class RedundantConnectionsService : IRedundantConnectionsService, IRedundantConnectionsServiceTestHelper
{
    event EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? IRedundantConnectionsService.DeviceListChanged
    {
        add
        {
            // Lock-free subscribe: read the current delegate, build the combined one, and swap it
            // in only if aia still holds what was read; if another thread changed it first, retry
            // with the newly observed value so no handler is lost.
            EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? observed = aia;
            EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? expected;
            do
            {
                expected = observed;
                observed = Interlocked.CompareExchange(ref aia, (EventHandler<RedundantConnectionsDeviceListChangedEventArgs>?)Delegate.Combine(expected, value), expected);
            }
            while (observed != expected);
        }
        remove
        {
            EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? observed = aia;
            EventHandler<RedundantConnectionsDeviceListChangedEventArgs>? expected;
            do
            {
                expected = observed;
                observed = Interlocked.CompareExchange(ref aia, (EventHandler<RedundantConnectionsDeviceListChangedEventArgs>?)Delegate.Remove(expected, value), expected);
            }
            while (observed != expected);
        }
    }

    event EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? IRedundantConnectionsService.ConnectionsListChanged
    {
        add
        {
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? observed = aib;
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? expected;
            do
            {
                expected = observed;
                observed = Interlocked.CompareExchange(ref aib, (EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>?)Delegate.Combine(expected, value), expected);
            }
            while (observed != expected);
        }
        remove
        {
            // Same compare-exchange retry as the other accessors, applied to aib with
            // Delegate.Remove.
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? observed = aib;
            EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>? expected;
            do
            {
                expected = observed;
                observed = Interlocked.CompareExchange(ref aib, (EventHandler<RedundantConnectionsConnectionsListChangedEventArgs>?)Delegate.Remove(expected, value), expected);
            }
            while (observed != expected);
        }
    }

    /// <summary>
    /// Builds a new list from the dictionary's values on every access, so callers get a snapshot
    /// that later changes don't alter, at the cost of one copy per call.
    /// </summary>
    public IReadOnlyCollection<ConnectionData> Connections => _connections.Values.ToList().AsReadOnly();

    private void AddOfflineTalker(EntityId talkerEntityId, Dictionary<int, InterfaceType> interfaces)
    {
        // Interface types are cast to their int values for the offline device's map.
        ObservableDevice offlineTalkerDevice = new(new OfflineTalkerDevice(talkerEntityId, interfaces.ToDictionary(pair => pair.Key, pair => (int)pair.Value)));
        // Removing first queues a removal for any existing talker with this id before the
        // addition, and frees the key so the TryAdd below can succeed.
        RemoveTalker(talkerEntityId);
        _talkers.TryAdd(offlineTalkerDevice.EntityId, offlineTalkerDevice);
        EnqueueDeviceCollectionChangedEvent(new RedundantConnectionsDeviceListChangedEventArgs() { AddedTalkers = new SingleEnumerable<ObservableDevice>(offlineTalkerDevice) });
        RefreshConnectionsForNewTalker(offlineTalkerDevice.EntityId);
    }

    void IRedundantConnectionsService.RemoveTalker(IDevice talker)
    {
        RemoveTalker(talker.EntityId);
    }

    void IRedundantConnectionsService.Clear()
    {
        _connections.Clear();
        // Raised immediately and only when someone has subscribed, unlike device-list changes,
        // which are queued.
        aib?.Invoke(this, RedundantConnectionsConnectionsListChangedEventArgs.Clear);
    }

    private ConnectionData? FindConnection(EntityId listenerEntityId, int listenerStreamIndex, EntityId talkerEntityId, int talkerStreamIndex)
    {
        // A match needs all four fields equal; if none match the result is null, and if several
        // match the first in the snapshot wins.
        return Connections.FirstOrDefault((ConnectionData cd) => cd.AsStreamConnection.ListenerEntityId == listenerEntityId && cd.AsStreamConnection.ListenerStreamIndex == listenerStreamIndex && cd.AsStreamConnection.TalkerEntityId == talkerEntityId && cd.AsStreamConnection.TalkerStreamIndex == talkerStreamIndex);
    }

    private void RemoveTalker(EntityId talkerEntityId)
    {
        // An unknown id is ignored, and no removal event is queued.
        if (!_talkers.TryRemove(talkerEntityId, out var removedTalker))
        {
            return;
        }
        EnqueueDeviceCollectionChangedEvent(new RedundantConnectionsDeviceListChangedEventArgs() { RemovedTalkers = new SingleEnumerable<ObservableDevice>(removedTalker) });
    }

    private void EnqueueDeviceCollectionChangedEvent(RedundantConnectionsDeviceListChangedEventArgs e)
    {
        // Only queued here, so no subscriber runs inside this call.
        _pendingEvents.Add(e);
    }
}
