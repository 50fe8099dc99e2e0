// Stand-in for the AVDECC bindings' network interface helper (la.networkInterface), a native
// library that can't be had here. It lists this machine's interfaces through
// System.Net.NetworkInformation and tells the registered observers when they come, go or change.
using System.Net.NetworkInformation;
using MacAddress = la.avdecc.MacAddress;
using NetNetworkInterface = System.Net.NetworkInformation.NetworkInterface;

namespace la.networkInterface;

/// <summary>
/// A process-wide singleton, built on first use of getInstance, keeps a snapshot of the interfaces
/// keyed by id and reads them again whenever the platform reports an address or availability
/// change. Refresh compares the new read with the snapshot under the lock. Ids not seen before
/// count as added and ids now missing as deleted. Ids whose enabled, connected, alias or ordered
/// address list differ count as changed. It then swaps in the new snapshot and calls the observers
/// outside the lock, each getting all additions, then deletions, then changes. A newly registered
/// observer first gets onAdded for every interface already present, and registering the same
/// observer twice does nothing.
/// </summary>
public class IPAddress
{
    private readonly System.Net.IPAddress _address;

    public IPAddress(System.Net.IPAddress address) => _address = address;

    public string toString() => _address.ToString();

    public override string ToString() => toString();
}

public class IPAddressInfo
{
    public IPAddress address { get; init; } = new(System.Net.IPAddress.None);
    public IPAddress netmask { get; init; } = new(System.Net.IPAddress.None);
}

/// <summary>One network interface of this machine.</summary>
public class Interface
{
    public enum Type
    {
        None = 0,
        loopback = 1,
        ethernet = 2,
        wifi = 3,
        awdl = 4,
    }

    public string id { get; init; } = "";
    public string description { get; init; } = "";
    public string alias { get; init; } = "";
    public MacAddress macAddress { get; init; } = new();
    public List<IPAddressInfo> ipAddressInfos { get; init; } = new();
    public List<IPAddress> gateways { get; init; } = new();
    public Type type { get; init; }
    public bool isEnabled { get; init; }
    public bool isConnected { get; init; }
    public bool isVirtual { get; init; }

    internal bool SameState(Interface other) =>
        isEnabled == other.isEnabled && isConnected == other.isConnected && alias == other.alias
        && ipAddressInfos.Select(i => i.address.toString()).SequenceEqual(other.ipAddressInfos.Select(i => i.address.toString()));
}

/// <summary>Lists the interfaces of this machine and watches them for changes.</summary>
public sealed class NetworkInterfaceHelper
{
    /// <summary>Told of each interface that appears, disappears or changes state.</summary>
    public abstract class Observer
    {
        public virtual void onAdded(Interface networkInterface) { }

        public virtual void onDeleted(Interface networkInterface) { }

        protected internal virtual void onStateChange(Interface networkInterface) { }

        /// <summary>Stops the notifications to this observer.</summary>
        public void Close() => getInstance().unregisterObserver(this);
    }

    private static readonly Lazy<NetworkInterfaceHelper> _instance = new(() => new NetworkInterfaceHelper());
    private readonly object _lock = new();
    private readonly List<Observer> _observers = new();
    private Dictionary<string, Interface> _interfaces = new();

    private NetworkInterfaceHelper()
    {
        _interfaces = ReadInterfaces();
        NetworkChange.NetworkAddressChanged += (_, _) => Refresh();
        NetworkChange.NetworkAvailabilityChanged += (_, _) => Refresh();
    }

    public static NetworkInterfaceHelper getInstance() => _instance.Value;

    /// <summary>Registers an observer; it is told at once of every interface present.</summary>
    public void registerObserver(Observer observer)
    {
        List<Interface> present;
        lock (_lock)
        {
            if (_observers.Contains(observer))
                return;
            _observers.Add(observer);
            present = _interfaces.Values.ToList();
        }
        foreach (var networkInterface in present)
            observer.onAdded(networkInterface);
    }

    public void unregisterObserver(Observer observer)
    {
        lock (_lock)
            _observers.Remove(observer);
    }

    /// <summary>Reads the interfaces again and tells the observers of each difference.</summary>
    private void Refresh()
    {
        List<Observer> observers;
        var added = new List<Interface>();
        var removed = new List<Interface>();
        var changed = new List<Interface>();
        lock (_lock)
        {
            var current = ReadInterfaces();
            foreach (var (id, networkInterface) in current)
            {
                if (!_interfaces.TryGetValue(id, out var previous))
                    added.Add(networkInterface);
                else if (!previous.SameState(networkInterface))
                    changed.Add(networkInterface);
            }
            removed.AddRange(_interfaces.Where(pair => !current.ContainsKey(pair.Key)).Select(pair => pair.Value));
            _interfaces = current;
            observers = _observers.ToList();
        }
        foreach (var observer in observers)
        {
            added.ForEach(observer.onAdded);
            removed.ForEach(observer.onDeleted);
            changed.ForEach(observer.onStateChange);
        }
    }

    private static Dictionary<string, Interface> ReadInterfaces()
    {
        var result = new Dictionary<string, Interface>();
        NetNetworkInterface[] interfaces;
        try
        {
            interfaces = NetNetworkInterface.GetAllNetworkInterfaces();
        }
        catch (NetworkInformationException)
        {
            return result;
        }
        foreach (var networkInterface in interfaces)
        {
            var properties = networkInterface.GetIPProperties();
            var type = networkInterface.NetworkInterfaceType switch
            {
                NetworkInterfaceType.Loopback => Interface.Type.loopback,
                NetworkInterfaceType.Wireless80211 => Interface.Type.wifi,
                NetworkInterfaceType.Ethernet or NetworkInterfaceType.Ethernet3Megabit or NetworkInterfaceType.FastEthernetT
                    or NetworkInterfaceType.FastEthernetFx or NetworkInterfaceType.GigabitEthernet => Interface.Type.ethernet,
                _ => Interface.Type.None,
            };
            if (type == Interface.Type.None && networkInterface.Name.StartsWith("awdl", StringComparison.Ordinal))
                type = Interface.Type.awdl;
            var mac = networkInterface.GetPhysicalAddress().GetAddressBytes();
            result[networkInterface.Id] = new Interface
            {
                id = networkInterface.Id,
                description = networkInterface.Description,
                alias = networkInterface.Name,
                macAddress = new MacAddress(mac),
                type = type,
                isEnabled = networkInterface.OperationalStatus != OperationalStatus.NotPresent,
                isConnected = networkInterface.OperationalStatus == OperationalStatus.Up,
                // A virtual interface has no hardware address of its own or is a tunnel.
                isVirtual = type != Interface.Type.loopback && (mac.Length == 0 || networkInterface.NetworkInterfaceType == NetworkInterfaceType.Tunnel),
                ipAddressInfos = properties.UnicastAddresses
                    .Select(a => new IPAddressInfo { address = new IPAddress(a.Address), netmask = new IPAddress(a.IPv4Mask) }).ToList(),
                gateways = properties.GatewayAddresses.Select(g => new IPAddress(g.Address)).ToList(),
            };
        }
        return result;
    }
}
