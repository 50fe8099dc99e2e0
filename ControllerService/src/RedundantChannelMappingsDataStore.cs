/*
 * Merges the channel mappings and online state reported by several underlying mapping stores into
 * one store. Each store's change and offline events are handled here: a mapping update is cached
 * per entity and forwarded only when it differs from the cached set. An offline report is
 * forwarded only once no store still reports the entity online. Stores can be swapped by position,
 * which moves the event subscriptions from the old store to the new one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService
{
    /// <summary>
    /// Composite feeds for configuration changes to subordinate drivers.
    /// </summary>
    /// <remarks>
    /// By keeping a list of the IChannelMappingsDataStores we mostly don't have to
    /// worry about the configuration changing since specifying a new IChannelMappingsDataStore
    /// sets us up to survey the new one.
    ///
    /// We allow setting of the IChannelMappingsDataStores to allow for reconfiguration.
    /// An entity is only reported offline once none of the IChannelMappingsDataStores
    /// reports it online.
    /// </remarks>
    public class RedundantChannelMappingsDataStore : IChannelMappingsDataStore
    {
        /// <summary>
        /// Order follows the constructor arguments; SetDataStore replaces entries by position, so
        /// the count never changes after construction.
        /// </summary>
        private readonly List<IChannelMappingsDataStore> _dataStores;
        /// <summary>
        /// Per entity id, the last input mapping set forwarded from any store; an entry is dropped
        /// only by an offline report that no store contradicts.
        /// </summary>
        private readonly ConcurrentDictionary<ulong, HashSet<ChannelMapping>> _inputChannelMappings;
        private readonly ConcurrentDictionary<ulong, HashSet<ChannelMapping>> _outputChannelMappings;

        public event EventHandler<IChannelMappingsDataStore.ChannelMappingsChangedEvent>? InputMappingsChanged;
        public event EventHandler<IChannelMappingsDataStore.ChannelMappingsChangedEvent>? OutputMappingsChanged;
        public event EventHandler<EntityOfflineEventArgs>? EntityOffline;

        /// <summary>
        /// Every store is subscribed at once; with no stores, no events arrive and IsEntityOnline
        /// always returns false.
        /// </summary>
        public RedundantChannelMappingsDataStore(params IChannelMappingsDataStore[] dataStores)
        {
            _dataStores = [.. dataStores];
            _inputChannelMappings = new();
            _outputChannelMappings = new();
            foreach (var dataStore in _dataStores)
                SubscribeController(dataStore);
        }

        public IReadOnlyCollection<ChannelMapping> GetOutputMappingsForEntity(ulong entityId)
        {
            // An unknown entity gets an empty set added to the map, so a query alone creates an
            // entry; the stored set itself is returned, not a copy.
            return _outputChannelMappings.GetOrAdd(entityId, static _ => []);
        }

        public IReadOnlyCollection<ChannelMapping> GetInputMappingsForEntity(ulong entityId)
        {
            return _inputChannelMappings.GetOrAdd(entityId, static _ => []);
        }

        public IDictionary<ulong, IReadOnlyCollection<ChannelMapping>> GetOutputMappings()
        {
            // The outer dictionary is a new snapshot, but its values are the cached sets
            // themselves.
            return _outputChannelMappings.ToDictionary(keySelector: static kvp => kvp.Key,
                elementSelector: static kvp => (IReadOnlyCollection<ChannelMapping>)kvp.Value);
        }

        public IDictionary<ulong, IReadOnlyCollection<ChannelMapping>> GetInputMappings()
        {
            return _inputChannelMappings.ToDictionary(keySelector: static kvp => kvp.Key,
                elementSelector: static kvp => (IReadOnlyCollection<ChannelMapping>)kvp.Value);
        }

        public bool IsEntityOnline(ulong entityId)
        {
            return _dataStores.Any(dataStore => dataStore.IsEntityOnline(entityId));
        }

        private void OnEntityOffline(object sender, EntityOfflineEventArgs e)
        {
            // If any store still reports the entity online, its cached mappings are kept and
            // nothing is raised, so one redundant store dropping it goes unnoticed.
            foreach (var dataStore in _dataStores)
            {
                if (dataStore.IsEntityOnline(e.EntityId))
                    return;
            }

            _inputChannelMappings.Remove(e.EntityId, out _);
            _outputChannelMappings.Remove(e.EntityId, out _);
            EntityOffline?.Invoke(this, e);
        }


        private void OnInputMappingsChanged(object? sender, IChannelMappingsDataStore.ChannelMappingsChangedEvent e)
        {
            // Copying into a fresh set drops duplicate mappings and keeps the caller's collection
            // separate from the cache.
            var mappings = new HashSet<ChannelMapping>(e.Mappings);
            var existing = GetInputMappingsForEntity(e.EntityId);
            // Identical updates from redundant stores are swallowed, but the Count check lets
            // empty updates through: for a new entity the lookup above adds an empty set, an empty
            // report equals it, yet it is still stored and raised.
            if (mappings.SetEquals(existing) && existing.Count != 0)
                return;

            _inputChannelMappings[e.EntityId] = mappings;
            InputMappingsChanged?.Invoke(this, new IChannelMappingsDataStore.ChannelMappingsChangedEvent(e.EntityId, mappings));
        }

        private void OnOutputMappingsChanged(object? sender, IChannelMappingsDataStore.ChannelMappingsChangedEvent e)
        {
            // Same rule as for input mappings, applied to output mappings.
            var mappings = new HashSet<ChannelMapping>(e.Mappings);
            var existing = GetOutputMappingsForEntity(e.EntityId);
            if (mappings.SetEquals(existing) && existing.Count != 0)
                return;

            _outputChannelMappings[e.EntityId] = mappings;
            OutputMappingsChanged?.Invoke(this, new IChannelMappingsDataStore.ChannelMappingsChangedEvent(e.EntityId, mappings));
        }

        private void SubscribeController(IChannelMappingsDataStore dataStore)
        {
            dataStore.InputMappingsChanged += OnInputMappingsChanged;
            dataStore.OutputMappingsChanged += OnOutputMappingsChanged;
            dataStore.EntityOffline += OnEntityOffline;
        }

        private void UnsubscribeController(IChannelMappingsDataStore dataStore)
        {
            dataStore.InputMappingsChanged -= OnInputMappingsChanged;
            dataStore.OutputMappingsChanged -= OnOutputMappingsChanged;
            dataStore.EntityOffline -= OnEntityOffline;
        }

        /// <summary>
        /// Unsubscribing first stops the replaced store's events from reaching this instance;
        /// mappings it supplied stay cached until another update or an offline report changes them.
        /// An index outside the list throws before anything changes.
        /// </summary>
        public void SetDataStore(int index, IChannelMappingsDataStore dataStore)
        {
            var previous = _dataStores[index];
            UnsubscribeController(previous);
            _dataStores[index] = dataStore;
            SubscribeController(dataStore);
        }
    }
}
