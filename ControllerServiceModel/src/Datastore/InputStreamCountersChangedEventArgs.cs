using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// New counter values of an input stream; ChangedCounters names the ones whose value changed.
	/// </summary>
	public class InputStreamCountersChangedEventArgs(ulong entityId, ushort streamIndex, Dictionary<StreamInputCountersType, uint> counters, ISet<StreamInputCountersType> changedCounters)
	{
		public ulong EntityId { get; } = entityId;

		public ushort StreamIndex { get; } = streamIndex;

		public Dictionary<StreamInputCountersType, uint> Counters { get; } = counters;

		public ISet<StreamInputCountersType> ChangedCounters { get; } = changedCounters;
	}
}
