using System;
using System.Collections.Generic;
using System.Linq;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using EntityId = System.UInt64;

namespace ControllerService;

/// <summary>
/// Implementation of <see cref="IAvdeccCountersDataStore" /> that aggregates counters data from multiple datastores
/// (one per redundant path) and exposes them as a single unified datastore with coherent change notifications.
/// The datastore at index 0 is the preferred one.
/// </summary>
public class RedundantCountersDataStore : IAvdeccCountersDataStore
{
	/// <summary>
	/// The array always has exactly two slots. ReplaceDataStore swaps a slot but never adds one.
	/// </summary>
	private readonly IAvdeccCountersDataStore[] _dataStores;

	/// <summary>Event that is triggered when input stream counters change.</summary>
	public event EventHandler<InputStreamCountersChangedEventArgs>? InputStreamCountersChanged;

	/// <summary>Event that is triggered when entity counters change.</summary>
	public event EventHandler<EntityCountersChangedEventArgs>? EntityCountersChanged;

	public RedundantCountersDataStore(IAvdeccCountersDataStore preferredDataStore, IAvdeccCountersDataStore secondaryDataStore)
	{
		// The order sets the priority: index 0 is asked first by the getters, and its events are
		// never filtered.
		_dataStores = [preferredDataStore, secondaryDataStore];
		foreach (IAvdeccCountersDataStore dataStore in _dataStores)
		{
			SubscribeToDatastore(dataStore);
		}
	}

	/// <summary>
	/// Replaces the datastore at the given index and moves the event subscriptions to the new one.
	/// </summary>
	/// <param name="index">The index of the datastore to replace.</param>
	/// <param name="dataStore">The new datastore.</param>
	public void ReplaceDataStore(int index, IAvdeccCountersDataStore dataStore)
	{
		// Unsubscribing before the slot is overwritten detaches the handlers from the old store.
		// An out-of-range index throws here, before anything changes.
		IAvdeccCountersDataStore oldDataStore = _dataStores[index];
		UnsubscribeFromDatastore(oldDataStore);
		_dataStores[index] = dataStore;
		SubscribeToDatastore(dataStore);
	}

	public IEnumerable<EntityId> GetEntityIds()
	{
		// The set removes IDs that both paths report, so each entity appears only once.
		HashSet<EntityId> entityIds = [];
		foreach (IAvdeccCountersDataStore dataStore in _dataStores)
		{
			entityIds.UnionWith(dataStore.GetEntityIds());
		}
		return entityIds;
	}

	/// <summary>
	/// Returns the counters of the first datastore able to provide some.
	/// The preferred datastore (index 0) is asked first.
	/// </summary>
	/// <param name="entityId">The entity ID to get counters for.</param>
	/// <returns>The counters found, or an empty dictionary.</returns>
	public Dictionary<ushort, Dictionary<StreamInputCountersType, uint>> GetInputStreamCountersForEntity(EntityId entityId)
	{
		Dictionary<ushort, Dictionary<StreamInputCountersType, uint>> counters = [];
		foreach (IAvdeccCountersDataStore source in _dataStores)
		{
			// A store that knows the entity but returns an empty dictionary is passed over in the
			// same way as one that does not know it.
			counters = source.GetInputStreamCountersForEntity(entityId);
			if (counters.Count > 0)
			{
				// We're done once a dataStore has been able to provide some counters for this entity
				break;
			}
		}
		// When every store comes back empty, this is the last store's empty dictionary rather than
		// the one created above.
		return counters;
	}

	/// <summary>
	/// Returns the counters of the first datastore able to provide some.
	/// The preferred datastore (index 0) is asked first.
	/// </summary>
	/// <param name="entityId">The entity ID to get counters for.</param>
	/// <returns>The counters found, or an empty dictionary.</returns>
	public Dictionary<EntityCountersType, ulong> GetEntityCounters(EntityId entityId)
	{
		Dictionary<EntityCountersType, ulong> counters = [];
		foreach (IAvdeccCountersDataStore source in _dataStores)
		{
			// For example, if the preferred store returns {} and the secondary returns three
			// counters, the secondary's three counters are returned.
			counters = source.GetEntityCounters(entityId);
			if (counters.Count > 0)
			{
				// We're done once a dataStore has been able to provide some counters for this entity
				break;
			}
		}
		return counters;
	}

	/// <summary>
	/// Subscribes to events from the given datastore to forward counter changes.
	/// </summary>
	/// <param name="dataStore">The datastore to subscribe to.</param>
	private void SubscribeToDatastore(IAvdeccCountersDataStore dataStore)
	{
		dataStore.InputStreamCountersChanged += OnInputStreamCountersChanged;
		dataStore.EntityCountersChanged += OnEntityCountersChanged;
	}

	/// <summary>
	/// Unsubscribes from events of the given datastore.
	/// </summary>
	/// <param name="dataStore">The datastore to unsubscribe from.</param>
	private void UnsubscribeFromDatastore(IAvdeccCountersDataStore dataStore)
	{
		dataStore.InputStreamCountersChanged -= OnInputStreamCountersChanged;
		dataStore.EntityCountersChanged -= OnEntityCountersChanged;
	}

	private void OnInputStreamCountersChanged(object? sender, InputStreamCountersChangedEventArgs e)
	{
		// The sender is compared with whatever store sits at index 0 now, so after
		// ReplaceDataStore(0, ...) the new store becomes the one whose events are always
		// forwarded.
		if (ReferenceEquals(sender, _dataStores[0]))
		{
			// Simply forward the event when the preferred data store sends some event.
			// Events from the preferred data store should ALWAYS be preferred over events from other datastores.
			InputStreamCountersChanged?.Invoke(this, e);
			return;
		}

		// Some events sent by the preferred datastore may still need to be passed through if not already sent.
		// This happens when the preferred datastore is the one to send the first event, then for the same changed counters
		// another datastore sends the counter values that it detected.
		// It's important in this case to pass the event at least ONCE with the right final counter values.
		Dictionary<StreamInputCountersType, uint>? oldValues = _dataStores[0].GetInputStreamCountersForEntity(e.EntityId).GetValueOrDefault(e.StreamIndex);
		// If the preferred store has no counters for this stream, the event is forwarded. If even
		// one changed counter is missing there or holds a different value, the whole event is
		// forwarded, not just the differing counters.
		if (oldValues != null
			&& e.ChangedCounters.All(changedCounter => oldValues.TryGetValue(changedCounter, out uint oldValue) && e.Counters[changedCounter] == oldValue))
		{
			// We don't need to propagate this exact InputStreamCountersChanged message; the preferred datastore has already sent it with an identical payload.
			return;
		}

		InputStreamCountersChanged?.Invoke(this, e);
	}

	private void OnEntityCountersChanged(object? sender, EntityCountersChangedEventArgs e)
	{
		if (ReferenceEquals(sender, _dataStores[0]))
		{
			// Simply forward the event when the preferred data store sends some event.
			// Events from the preferred data store should ALWAYS be preferred over events from other datastores.
			EntityCountersChanged?.Invoke(this, e);
			return;
		}

		// Some events sent by the preferred datastore may still need to be passed through if not already sent.
		// This happens when the preferred datastore is the one to send the first event, then for the same changed counters
		// another datastore sends the counter values that it detected.
		// It's important in this case to pass the event at least ONCE with the right final counter values.
		// We need the detailed list of changed counters, which isn't provided through this event.
		// So we check if the counters are the same or not with our copy of the preferred datastore counters.
		Dictionary<EntityCountersType, ulong>? oldValues = _dataStores[0].GetEntityCounters(e.EntityId);
		// Every counter in the event is compared, because this event carries no list of changed
		// counters. If the preferred store has no counters for the entity, any non-empty event
		// fails the lookup and is forwarded. An event with no counters at all passes All() and is
		// dropped.
		if (oldValues != null
			&& e.Counters.Keys.All(changedCounter => oldValues.TryGetValue(changedCounter, out ulong oldValue) && e.Counters[changedCounter] == oldValue))
		{
			// We don't need to propagate this exact EntityCountersChanged message; the preferred datastore has already sent it with an identical payload.
			return;
		}

		EntityCountersChanged?.Invoke(this, e);
	}
}
