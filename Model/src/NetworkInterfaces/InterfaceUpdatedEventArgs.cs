/*
 * Immutable event data wrapping one network interface; the reference passed in is stored and
 * returned as is.
 */
using System;

namespace Model.NetworkInterfaces;

public class InterfaceUpdatedEventArgs : EventArgs
{
    private readonly INetworkInterface _updatedInterface;

    public InterfaceUpdatedEventArgs(INetworkInterface updatedInterface)
    {
        _updatedInterface = updatedInterface;
    }

    public INetworkInterface UpdatedInterface => _updatedInterface;
}
