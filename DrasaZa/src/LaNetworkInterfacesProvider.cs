/*
 * Turns add, delete and state-change callbacks from the la networkInterface observer base into the
 * three NetworkInterface events of INetworkInterfacesProvider. Each callback builds a fresh
 * NetworkInterface snapshot through CreateNetworkInterface and raises the matching event only when
 * it has subscribers. The events are implemented explicitly, so handlers are attached through an
 * INetworkInterfacesProvider reference and stored in private delegate fields. Dispose does nothing
 * but call Close.
 */
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using la.networkInterface;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using ILaNetworkInterface = la.networkInterface.Interface;
using Interface = ControllerServiceModel.Datastore.Model.NetworkInterface.InterfaceType;
using NetworkInterface = ControllerServiceModel.Datastore.Model.NetworkInterface;

namespace DrasaZa
{
    public class LaNetworkInterfacesProvider : NetworkInterfaceHelper.Observer, INetworkInterfacesProvider
    {
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        private EventHandler<NetworkInterface> _networkInterfaceAdded;

        private EventHandler<NetworkInterface> _networkInterfaceRemoved;

        private EventHandler<NetworkInterface> _networkInterfaceStateChanged;

        /// <summary>
        /// Subscribers get a full new snapshot of the interface, not only the fields that changed.
        /// </summary>
        protected override void onStateChange(ILaNetworkInterface i) => _networkInterfaceStateChanged?.Invoke(this, CreateNetworkInterface(i));

        private NetworkInterface CreateNetworkInterface(ILaNetworkInterface networkInterface)
        {
            // BitConverter.ToString writes the MAC bytes as hyphen-separated uppercase hex pairs;
            // for example, bytes 0x00, 0x1A, 0xFF become "00-1A-FF".
            var iface = new NetworkInterface(networkInterface.id, networkInterface.isVirtual, BitConverter.ToString(networkInterface.macAddress.ToArray()), LaTypeToLocal(networkInterface.type), networkInterface.description);
            iface.Enabled = networkInterface.isEnabled;
            iface.Connected = networkInterface.isConnected;
            // Every address is turned into text with its own toString, and the list is wrapped
            // read-only so consumers cannot change the snapshot.
            iface.IPAddresses = networkInterface.ipAddressInfos.Select(i => i.address.toString()).ToList().AsReadOnly();
            iface.Alias = networkInterface.alias;
            return iface;
        }

        private Interface LaTypeToLocal(ILaNetworkInterface.Type type)
        {
            switch (type)
            {
                case ILaNetworkInterface.Type.loopback:
                    return Interface.Loopback;

                case ILaNetworkInterface.Type.ethernet:
                    return Interface.Ethernet;

                case ILaNetworkInterface.Type.wifi:
                    return Interface.WiFi;

                case ILaNetworkInterface.Type.awdl:
                    return Interface.AWDL;

                // Any la type other than loopback, ethernet, wifi or awdl maps to None.
                default:
                    return Interface.None;
            }
        }

        public void Dispose()
        {
            Close();
        }

        public override void onAdded(ILaNetworkInterface networkInterface) => _networkInterfaceAdded?.Invoke(this, CreateNetworkInterface(networkInterface));

        public override void onDeleted(ILaNetworkInterface networkInterface) => _networkInterfaceRemoved?.Invoke(this, CreateNetworkInterface(networkInterface));

        /// <summary>
        /// The explicit implementation keeps these events off the class's public surface.
        /// </summary>
        event EventHandler<NetworkInterface> INetworkInterfacesProvider.InterfaceAdded
        {
            add { _networkInterfaceAdded += value; }
            remove { _networkInterfaceAdded -= value; }
        }

        event EventHandler<NetworkInterface> INetworkInterfacesProvider.InterfaceRemoved
        {
            add { _networkInterfaceRemoved += value; }
            remove { _networkInterfaceRemoved -= value; }
        }

        event EventHandler<NetworkInterface> INetworkInterfacesProvider.InterfaceChanged
        {
            add { _networkInterfaceStateChanged += value; }
            remove { _networkInterfaceStateChanged -= value; }
        }
    }
}
