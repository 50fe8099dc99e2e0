/*
 * Mirrors the interfaces reported by another provider into a locked dictionary keyed by Id,
 * keeping only allowed types. It re-raises its own added, changed and removed events, so it can
 * itself serve as a provider. The constructor subscribes to the source provider's events, which
 * then drive add, remove and update. Update drops an interface that no longer qualifies, copies
 * fresh fields into the stored object, or falls back to add. Every event is raised while the lock
 * is held.
 */
using System.Collections.ObjectModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService;

public class NetworkInterfacesDataStore : INetworkInterfacesDataStore, INetworkInterfacesProvider
{
    private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

    private readonly Dictionary<string, NetworkInterface> _interfaces = new Dictionary<string, NetworkInterface>();

    private readonly NetworkInterface.InterfaceType[] _allowedTypes = new[] {
        NetworkInterface.InterfaceType.Ethernet,
    };

    /// <summary>
    /// Ethernet interfaces are always listed; the additional types (from the command line in debug
    /// runs) are listed beside them.
    /// </summary>
    public NetworkInterfacesDataStore(INetworkInterfacesProvider provider, NetworkInterface.InterfaceType[]? additionalInterfaceTypes = null)
    {
        provider.InterfaceAdded += (_, networkInterface) => add(networkInterface);
        provider.InterfaceRemoved += (_, networkInterface) => remove(networkInterface);
        provider.InterfaceChanged += (_, networkInterface) => update(networkInterface);
        // A null argument becomes empty, and Distinct means passing Ethernet again still yields a
        // single Ethernet entry.
        _allowedTypes = _allowedTypes.Concat(additionalInterfaceTypes ?? []).Distinct().ToArray();
    }

    public event EventHandler<NetworkInterface>? InterfaceAdded;
    public event EventHandler<NetworkInterface>? InterfaceChanged;
    public event EventHandler<NetworkInterface>? InterfaceRemoved;

    public ReadOnlyCollection<NetworkInterface> GetInterfaces()
    {
        lock (_interfaces)
        {
            // Callers get a snapshot list that later adds and removes do not alter, but the
            // interface objects are shared and update changes them in place.
            return _interfaces.Values.ToList().AsReadOnly();
        }
    }

    public NetworkInterface? GetInterface(string id)
    {
        // Reads under the same lock as the mutating methods.
        lock (_interfaces)
        {
            _interfaces.TryGetValue(id, out var networkInterface);
            return networkInterface;
        }
    }

    public void add(NetworkInterface networkInterface)
    {
        lock (_interfaces)
        {
            var shouldBeAdded = NetworkShouldBeAdded(networkInterface);
            if (shouldBeAdded)
            {
                _logger.Debug($"Network interface added: {networkInterface.Id}");
                // Dictionary.Add throws if the Id is already stored; update only reaches add after
                // finding no entry.
                _interfaces.Add(networkInterface.Id, networkInterface);
                InterfaceAdded?.Invoke(this, networkInterface);
            }
        }
    }

    public void remove(NetworkInterface networkInterface)
    {
        lock (_interfaces)
        {
            _logger.Debug($"Network interface removed: {networkInterface.Id}");
            // Removing an unknown Id is a no-op, but InterfaceRemoved is still raised.
            _interfaces.Remove(networkInterface.Id);
            InterfaceRemoved?.Invoke(this, networkInterface);
        }
    }

    public void update(NetworkInterface networkInterface)
    {
        lock (_interfaces)
        {
            // A non-qualifying interface that was never stored falls through here, and add then
            // rejects it, so nothing is raised.
            if (!NetworkShouldBeAdded(networkInterface) && _interfaces.Remove(networkInterface.Id, out var removedNetworkInterface))
            {
                InterfaceRemoved?.Invoke(this, removedNetworkInterface);
                return;
            }
        }

        lock (_interfaces)
        {
            // Only these four fields are copied, so Type and IsVirtual keep their first-seen
            // values, and references handed out earlier see the new values.
            if (_interfaces.TryGetValue(networkInterface.Id, out var storedNetworkInterface))
            {
                storedNetworkInterface.Enabled = networkInterface.Enabled;
                storedNetworkInterface.IPAddresses = networkInterface.IPAddresses;
                storedNetworkInterface.Connected = networkInterface.Connected;
                storedNetworkInterface.Alias = networkInterface.Alias;
                InterfaceChanged?.Invoke(this, storedNetworkInterface);
            }
            else
            {
                // The lock is reentrant, so add can take it again and check qualification itself.
                add(networkInterface);
            }
        }
    }
    
    /// <summary>
    /// With only Ethernet allowed, a virtual Ethernet adapter passes; an additional type passes
    /// only when it is not virtual.
    /// </summary>
    private bool NetworkShouldBeAdded(NetworkInterface networkInterface)
    {
        var isAllowed = _allowedTypes.Contains(networkInterface.Type);
        if (!isAllowed)
        {
            return false;
        }

        // Ethernet adapters are kept even when virtual; adapters of the additional types are
        // rejected for being virtual.
        return networkInterface.Type == NetworkInterface.InterfaceType.Ethernet
               || !networkInterface.IsVirtual;
    }
}
