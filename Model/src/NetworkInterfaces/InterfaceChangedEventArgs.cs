/*
 * Event data that pairs a network interface with its numeric interface index, both fixed at
 * construction and exposed through read-only properties.
 */
using System;

namespace Model.NetworkInterfaces
{
    public class InterfaceChangedEventArgs : EventArgs
    {
        private readonly uint _interfaceIndex;
        private readonly INetworkInterface _networkInterface;

        /// <summary>
        /// Neither argument is checked, so a null interface is stored and returned as given.
        /// </summary>
        public InterfaceChangedEventArgs(INetworkInterface networkInterface, uint interfaceIndex)
        {
            _networkInterface = networkInterface;
            _interfaceIndex = interfaceIndex;
        }

        public uint InterfaceIndex
        {
            get { return _interfaceIndex; }
        }

        public INetworkInterface NetworkInterface
        {
            get { return _networkInterface; }
        }
    }
}
