/*
 * Reads per-entity audio cluster names as AudioClusterDynamic lists, or one cluster by global
 * index, and raises events when an input or output channel name changes. Input and output members
 * mirror each other.
 */
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore
{
	public interface IAudioClusterDataStore
	{
		event EventHandler<AudioChannelNameChangedEvent> InputAudioChannelNameChanged;
		event EventHandler<AudioChannelNameChangedEvent> OutputAudioChannelNameChanged;

		IEnumerable<ulong> GetEntityIds();

		List<AudioClusterDynamic> GetInputAudioClusterNames(ulong entityId);
		List<AudioClusterDynamic> GetOutputAudioClusterNames(ulong entityId);

		AudioClusterDynamic GetInputAudioClusterByGlobalIndex(ulong entityId, uint globalIndex);
		AudioClusterDynamic GetOutputAudioClusterByGlobalIndex(ulong entityId, uint globalIndex);
	}
}
