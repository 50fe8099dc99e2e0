using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// The name of an audio cluster of the entity changed; the cluster's indexes come with it.
	/// </summary>
	public class AudioChannelNameChangedEvent(ulong entityId, AudioClusterDynamic cluster)
	{
		public ulong EntityId { get; } = entityId;

		public uint GlobalIndex { get; } = cluster.GlobalIndex;

		public ushort AvbIndex { get; } = cluster.AvbIndex;

		public ushort StreamPortIndex { get; } = cluster.StreamPortIndex;

		public string Name { get; } = cluster.Name;
	}
}
