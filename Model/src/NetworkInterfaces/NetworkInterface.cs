/*
 * Models one network adapter, built from an added-interface message and refreshed in place from
 * updated-interface messages, with PropertyChanged raised after each refresh. IP addresses arrive
 * as text in either message and are parsed into IPAddress values; entries that fail to parse are
 * dropped. Equality and hashing rest on the id, description, MAC, alias and the two status flags.
 * Ordering sorts by alias and puts the NotSelected placeholder first.
 */
using System;
using System.Collections.Generic;
using System.Net;
using Communication.Dto.NetworkInterfaces;
using Model.Controller;

namespace Model.NetworkInterfaces
{
    public class NetworkInterface : INetworkInterface, IComparable<INetworkInterface>
    {
        /// <summary>
        /// Shared placeholder for no adapter; CompareTo places it before every other adapter. Its
        /// id is the controller's id of no interface.
        /// </summary>
        public static readonly NetworkInterface NotSelected = new NetworkInterface(string.Empty, string.Empty,
            default, string.Empty, false, false, new List<IPAddress>());
        private readonly string _id;
        private string _description;
        private MacAddress _macAddress;
        private string _alias;
        private bool _isConnected;
        private bool _isEnabled;
        /// <summary>
        /// Update replaces this list with a new one rather than changing it, so a read-only view
        /// taken earlier keeps showing the old addresses.
        /// </summary>
        private List<IPAddress> _ipAddresses;

        public NetworkInterface(string id, string description, MacAddress macAddress, string alias, bool isConnected,
            bool isEnabled, List<IPAddress> ipAddresses)
        {
            _id = id;
            _description = description;
            _macAddress = macAddress;
            _alias = alias;
            _isConnected = isConnected;
            _isEnabled = isEnabled;
            _ipAddresses = ipAddresses;
        }

        public event EventHandler? PropertyChanged;

        /// <summary>
        /// A null address list in the message is treated as empty, so the new adapter holds a list,
        /// possibly empty, rather than null.
        /// </summary>
        public static NetworkInterface CreateFrom(InterfaceAddedEventDto eventDto)
        {
            return new NetworkInterface(eventDto.InterfaceId, eventDto.Description,
                MacAddress.FromString(eventDto.MacAddress), eventDto.Alias, eventDto.IsConnected, eventDto.IsEnabled,
                ParseIPAddresses(eventDto.IpAddresses ?? new List<string>()));
        }

        private static List<IPAddress> ParseIPAddresses(List<string> addresses)
        {
            var parsed = new List<IPAddress>();

            foreach (var address in addresses)
            {
                if (IPAddress.TryParse(address, out var parsedIpAddress))
                    parsed.Add(parsedIpAddress);
            }

            return parsed;
        }

        public string Id => _id;

        public string Description => _description;

        public MacAddress MacAddress => _macAddress;

        public string Alias => _alias;

        public bool IsConnected => _isConnected;

        public bool IsEnabled => _isEnabled;

        public IReadOnlyList<IPAddress> IpAddresses => _ipAddresses.AsReadOnly();

        /// <summary>
        /// Id stays as it was; every other field is overwritten before PropertyChanged fires, so
        /// handlers read the complete new state.
        /// </summary>
        public void Update(InterfaceUpdatedEventDto eventDto)
        {
            _description = eventDto.description;
            _macAddress = MacAddress.FromString(eventDto.macAddress);
            _alias = eventDto.alias;
            _isConnected = eventDto.isConnected;
            _isEnabled = eventDto.isEnabled;
            _ipAddresses = ParseIPAddresses(eventDto.ipAddresses ?? new List<string>());
            PropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        public override int GetHashCode()
        {
            // IP addresses are not combined in, so two adapters that differ only in their
            // addresses get the same hash and count as equal.
            return HashCode.Combine(Id, Description, MacAddress, Alias, IsConnected, IsEnabled);
        }

        public int CompareTo(INetworkInterface? other)
        {
            // The placeholder test on this instance runs before the null test, so the placeholder
            // sorts first even when compared with null.
            if (NotSelected.Equals(this))
                return -1;
            if (other == null)
                return 1;
            if (NotSelected.Equals(other))
                return 1;
            // Aliases are compared with string.CompareTo, which is culture-sensitive.
            return Alias.CompareTo(other.Alias);
        }

        public override bool Equals(object? obj)
        {
            // Equality is decided by hash codes alone, so it follows exactly the fields combined
            // in GetHashCode.
            return obj is NetworkInterface network && GetHashCode() == network.GetHashCode();
        }
    }
}
