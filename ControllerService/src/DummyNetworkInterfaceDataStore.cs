/*
 * Keeps network interfaces in memory, keyed by name, and serves them through two interfaces whose
 * members funnel into the same virtual lookups and three protected events. Callers can subscribe
 * through the public event properties or the Register methods. Both paths reach the same delegate
 * list for each event, and each Register call returns a token that removes exactly that handler.
 */
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System.Collections.Immutable;
using System.Collections.ObjectModel;

namespace ControllerService
{
    public class DummyNetworkInterfaceDataStore : INetworkInterfacesDataStore, INetworkInterfacesProvider
    {

        /// <summary>
        /// Uses the default string comparer, which is ordinal and case-sensitive, so lookups must
        /// match the name exactly.
        /// </summary>
        private readonly Dictionary<string, NetworkInterface> _interfaces = new Dictionary<string, NetworkInterface>();

        protected event EventHandler<NetworkInterface>? NetworkAdapterAdded;
        protected event EventHandler<NetworkInterface>? NetworkAdapterRemoved;
        protected event EventHandler<NetworkInterface>? NetworkAdapterUpdate;

        public virtual NetworkInterface? GetNetworkInterfaceByName(string name)
        {
            // On a miss, TryGetValue sets the out value to null, and that null is returned. A null
            // name throws ArgumentNullException.
            this._interfaces.TryGetValue(name, out NetworkInterface? networkInterface);
            return networkInterface;
        }

        /// <summary>
        /// Copies the values into a snapshot, so later dictionary changes do not appear in a
        /// collection already returned. Order follows dictionary enumeration and is not guaranteed.
        /// </summary>
        public virtual ReadOnlyCollection<NetworkInterface> GetNetworkInterfaces() => this._interfaces.Values.ToImmutableList().AsReadOnly();

        /// <summary>
        /// Delegates to the virtual method, so a subclass override serves both interfaces.
        /// </summary>
        public ReadOnlyCollection<NetworkInterface> GetInterfaces() => GetNetworkInterfaces();

        public NetworkInterface? GetInterface(string id) => GetNetworkInterfaceByName(id);

        public event EventHandler<NetworkInterface>? InterfaceAdded
        {
            add => NetworkAdapterAdded += value;
            remove => NetworkAdapterAdded -= value;
        }

        public event EventHandler<NetworkInterface>? InterfaceRemoved
        {
            add => NetworkAdapterRemoved += value;
            remove => NetworkAdapterRemoved -= value;
        }

        public event EventHandler<NetworkInterface>? InterfaceChanged
        {
            add => NetworkAdapterUpdate += value;
            remove => NetworkAdapterUpdate -= value;
        }

        /// <summary>
        /// Registering the same handler twice subscribes it twice, and each token's callback
        /// removes one instance.
        /// </summary>
        public virtual EventHandlerToken RegisterAdapterAddedEvent(EventHandler<NetworkInterface> handler)
        {
            this.NetworkAdapterAdded += handler;
            return new EventHandlerToken(() => this.UnregisterAdapterAddedEvent(handler));
        }

        public virtual EventHandlerToken RegisterAdapterRemovedEvent(EventHandler<NetworkInterface> handler)
        {
            this.NetworkAdapterRemoved += handler;
            return new EventHandlerToken(() => this.UnregisterAdapterRemovedEvent(handler));
        }

        public virtual EventHandlerToken RegisterNetworkAdapterUpdateEvent(EventHandler<NetworkInterface> handler)
        {
            this.NetworkAdapterUpdate += handler;
            return new EventHandlerToken(() => this.UnregisterNetworkAdapterUpdateEvent(handler));
        }

        /// <summary>
        /// Removing a handler that is not subscribed leaves the list unchanged.
        /// </summary>
        private void UnregisterAdapterAddedEvent(EventHandler<NetworkInterface> eventHandler)
        {
            this.NetworkAdapterAdded -= eventHandler;
        }

        private void UnregisterAdapterRemovedEvent(EventHandler<NetworkInterface> eventHandler)
        {
            this.NetworkAdapterRemoved -= eventHandler;
        }

        private void UnregisterNetworkAdapterUpdateEvent(EventHandler<NetworkInterface> eventHandler)
        {
            this.NetworkAdapterUpdate -= eventHandler;
        }
    }
}
