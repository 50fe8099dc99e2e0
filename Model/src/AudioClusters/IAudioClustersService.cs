/*
 * Startable service contract for reading and renaming audio clusters, with mirrored input and
 * output sides. Each side has a getter keyed by entity and cluster index, an async setter, and a
 * name-updated event.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Model.Controller;

namespace Model.AudioClusters;

public interface IAudioClustersService : IStartableService
{
	event EventHandler<AudioClusterNameUpdatedEventArgs> InputAudioClusterNameUpdated;
	event EventHandler<AudioClusterNameUpdatedEventArgs> OutputAudioClusterNameUpdated;
	
	string GetInputAudioClusterName(EntityId entityId, ushort audioClusterIndex);
	string GetOutputAudioClusterName(EntityId entityId, ushort audioClusterIndex);

	/// <summary>
	/// A single call applies one name to the cluster at audioClusterIndex on every entity in the
	/// list.
	/// </summary>
	Task SetInputAudioClusterName(IEnumerable<EntityId> entityIdList, ushort audioClusterIndex, string name);
	Task SetOutputAudioClusterName(IEnumerable<EntityId> entityIdList, ushort audioClusterIndex, string name);
}
