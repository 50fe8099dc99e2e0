/*
 * Startable service listing the available network interfaces, finding one by its string id, and
 * raising events when the collection or a single interface changes.
 */
using System;
using System.Collections.Generic;

namespace Model.NetworkInterfaces
{
    public interface INetworkInterfaceService : IStartableService
    {
        IReadOnlyList<INetworkInterface> AvailableInterfaces { get; }
        event EventHandler<NetworkInterfaceCollectionChangedEventArgs> InterfaceCollectionChanged;
        event EventHandler<InterfaceUpdatedEventArgs> InterfaceUpdated;
        INetworkInterface GetInterfaceById(string id);
    }
}
