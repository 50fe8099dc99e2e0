/*
 * Exposes counter snapshots per entity. Input stream counters come as a nested map from a ushort
 * index to uint counts per StreamInputCountersType, and entity counters as ulong counts per
 * EntityCountersType.
 */
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore
{
	public interface IAvdeccCountersDataStore
	{
		event EventHandler<InputStreamCountersChangedEventArgs>? InputStreamCountersChanged;
		event EventHandler<EntityCountersChangedEventArgs>? EntityCountersChanged;

		IEnumerable<ulong> GetEntityIds();

		Dictionary<ushort, Dictionary<StreamInputCountersType, uint>> GetInputStreamCountersForEntity(ulong entityId);
		Dictionary<EntityCountersType, ulong> GetEntityCounters(ulong entityId);
	}
}
