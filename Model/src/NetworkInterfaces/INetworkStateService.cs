/*
 * Startable service tracking a primary and a secondary network interface and whether each is
 * online. SetNetworkInterfaces assigns both together, and separate events report interface changes
 * and status changes.
 */
using System;

namespace Model.NetworkInterfaces
{
    public interface INetworkStateService : IStartableService
    {
        bool IsPrimaryInterfaceOnline { get; }
        bool IsSecondaryInterfaceOnline { get; }
        INetworkInterface PrimaryInterface { get; }
        INetworkInterface SecondaryInterface { get; }
        event EventHandler<InterfaceChangedEventArgs> InterfaceChanged;
        event EventHandler<InterfaceStatusChangedEventArgs> InterfaceStatusChanged;
        void SetNetworkInterfaces(INetworkInterface primaryInterface, INetworkInterface secondaryInterface);
    }
}
