/*
 * Event data handing listeners the adapter collection after a change, read-only; the reference
 * given to the constructor is stored and returned unchanged.
 */
using System;
using System.Collections.Generic;

namespace Model.NetworkInterfaces;

public class NetworkInterfaceCollectionChangedEventArgs : EventArgs
{
    private readonly IReadOnlyCollection<INetworkInterface> _newList;

    public NetworkInterfaceCollectionChangedEventArgs(IReadOnlyCollection<INetworkInterface> newList)
    {
        _newList = newList;
    }

    public IReadOnlyCollection<INetworkInterface> NewList => _newList;
}
