/*
 * Immutable event data holding a numeric interface id and its enabled flag, both fixed at
 * construction and exposed as read-only properties.
 */
using System;

namespace Model.NetworkInterfaces;

public class InterfaceStatusChangedEventArgs : EventArgs
{
    private readonly uint _networkInterfaceId;
    private readonly bool _isEnabled;

    public InterfaceStatusChangedEventArgs(uint networkInterfaceId, bool isEnabled)
    {
        _networkInterfaceId = networkInterfaceId;
        _isEnabled = isEnabled;
    }

    public uint NetworkInterfaceId => _networkInterfaceId;

    public bool IsEnabled => _isEnabled;
}
