/*
 * Keeps an in-memory registry of network interfaces, keyed by interface id, that follows the
 * added, removed and updated events coming from an adapter. Start resets the registry to the
 * single not-selected entry, subscribes to the adapter and begins listening, while Stop stops
 * listening and unsubscribes. Additions and removals raise InterfaceCollectionChanged with a
 * freshly sorted snapshot, and in-place updates raise InterfaceUpdated for the one changed entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Communication.Dto.NetworkInterfaces;
using Communication.Interfaces.NetworkInterfaces;
using Model.Utils;

namespace Model.NetworkInterfaces;

public class NetworkInterfaceService : INetworkInterfaceService, IStartableService
{
    private readonly INetworkInterfaceAdapter _interfaceAdapter;
    private readonly ConcurrentDictionary<string, NetworkInterface> _interfaces;

    public NetworkInterfaceService(INetworkInterfaceAdapter interfaceAdapter)
    {
        _interfaceAdapter = interfaceAdapter;
        _interfaces = new ConcurrentDictionary<string, NetworkInterface>();
    }

    public event EventHandler<NetworkInterfaceCollectionChangedEventArgs>? InterfaceCollectionChanged;

    public event EventHandler<InterfaceUpdatedEventArgs>? InterfaceUpdated;

    /// <summary>
    /// Each read builds a new sorted list, so callers get a snapshot that later events do not
    /// alter; the order comes from the default comparer of NetworkInterface.
    /// </summary>
    public IReadOnlyList<INetworkInterface> AvailableInterfaces =>
        _interfaces.Values.OrderBy(networkInterface => networkInterface).ToList().AsReadOnly();

    public INetworkInterface? GetInterfaceById(string id)
    {
        NetworkInterface? addedInterface;
        // The result is null when the id is unknown.
        _interfaces.TryGetValue(id, out addedInterface);
        return addedInterface;
    }

    public void InterfaceAdapterEventReceived(object? sender, NetworkInterfaceEventReceivedEventArgs e)
    {
        switch (e.EventType)
        {
            case NetworkInterfaceEventType.InterfaceAdded:
            {
                // TryAdd ignores a duplicate id and keeps the existing entry, yet the
                // collection-changed event still fires.
                _interfaces.TryAdd(e.InterfaceAdded!.InterfaceId, NetworkInterface.CreateFrom(e.InterfaceAdded));

                var args = new NetworkInterfaceCollectionChangedEventArgs(AvailableInterfaces);
                var handler = InterfaceCollectionChanged;
                handler?.Invoke(this, args);
                break;
            }
            case NetworkInterfaceEventType.InterfaceRemoved:
            {
                // Removing an unknown id changes nothing but still raises the event.
                _interfaces.TryRemove(e.InterfaceRemoved!.InterfaceId, out NetworkInterface? _);

                var args = new NetworkInterfaceCollectionChangedEventArgs(AvailableInterfaces);
                var handler = InterfaceCollectionChanged;
                handler?.Invoke(this, args);
                break;
            }
            case NetworkInterfaceEventType.InterfaceUpdated:
            {
                // Updates for ids that are not in the registry are dropped without raising any
                // event.
                if (_interfaces.TryGetValue(e.InterfaceUpdated!.interfaceId, out var addedInterface) == false)
                {
                    return;
                }

                addedInterface.Update(e.InterfaceUpdated);
                var handler = InterfaceUpdated;
                handler?.Invoke(this, new InterfaceUpdatedEventArgs(addedInterface));
                break;
            }
        }
    }

    public void Start()
    {
        // Clearing before re-adding the not-selected entry lets Start run again after Stop without
        // keeping stale interfaces.
        _interfaces.Clear();
        _interfaces.TryAdd(NetworkInterface.NotSelected.Id, NetworkInterface.NotSelected);
        // The handler is attached before listening starts, so the first adapter events already
        // reach it.
        _interfaceAdapter.EventReceived += InterfaceAdapterEventReceived;
        SafeAdapterStarter.StartListeningAndReportException(_interfaceAdapter);
    }

    public void Stop()
    {
        _interfaceAdapter.StopListening();
        _interfaceAdapter.EventReceived -= InterfaceAdapterEventReceived;
    }
}
