/*
 * Keeps the audio cluster names of each AVDECC entity's input and output stream ports, and tells
 * subscribers when a name changes. When the controller reports an entity online, onEntityOnline
 * rebuilds both maps from the entity's current configuration and raises a name event for each
 * cluster. After that, onAudioClusterNameChanged keeps the names current, and onEntityOffline
 * drops the entity. The IAudioClusterDataStore lookups read the same two nested dictionaries,
 * either by cluster index or by the store's own running global index. Entities that
 * IsMilanTalkerOrListener rejects are not stored.
 */
#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.controller.model;
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using la.avdecc.entity.model;
using NLog;


namespace DrasaZa
{
	public class LaAudioClusterDataStore : ControllerObserver, IAudioClusterDataStore
	{
		private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

		private static NLog.Logger Logger => _logger;
  
		// Data / store
		private readonly Dictionary<UInt64, Dictionary<UInt16, AudioClusterDynamic>> _inputClusters =  new Dictionary<UInt64, Dictionary<UInt16, AudioClusterDynamic>>();
		/// <summary>
		/// Both maps are keyed by entity id and then by audio cluster descriptor index.
		/// onEntityOnline creates the two inner maps together, so an online entity has an entry in
		/// each, possibly empty.
		/// </summary>
		private readonly Dictionary<UInt64, Dictionary<UInt16, AudioClusterDynamic>> _outputClusters = new Dictionary<UInt64, Dictionary<UInt16, AudioClusterDynamic>>();

		/// <summary>
		/// Raised with the entity id and the cluster itself, once per cluster when an entity comes
		/// online, and again whenever a reported name differs from the stored one.
		/// </summary>
		public event EventHandler<AudioChannelNameChangedEvent>? InputAudioChannelNameChanged;
		public event EventHandler<AudioChannelNameChangedEvent>? OutputAudioChannelNameChanged;
  
		// IAudioClusterDataStore
		public AudioClusterDynamic? GetInputAudioClusterByGlobalIndex(UInt64 entityId, UInt32 globalIndex)
		{
			if (!_inputClusters.TryGetValue(entityId, out var clusters))
			{
				return null;
			}
			// Linear scan of the entity's clusters; the global indices in one direction's map are
			// distinct, so the first match is the only one. Returns null when nothing matches.
			var audioCluster = clusters.Values.FirstOrDefault(c => c.GlobalIndex == globalIndex);
			return audioCluster;
		}

		public AudioClusterDynamic? GetOutputAudioClusterByGlobalIndex(UInt64 entityId, UInt32 globalIndex)
		{
			if (!_outputClusters.TryGetValue(entityId, out var clusters))
			{
				return null;
			}
			var audioCluster = clusters.Values.FirstOrDefault(c => c.GlobalIndex == globalIndex);
			return audioCluster;
		}

		public bool GetInputCluster(UInt64 entityId, UInt16 audioClusterIndex, [NotNullWhen(true)] out AudioClusterDynamic? audioCluster)
		{
			// Set before the lookup so the out value is null whenever the method returns false.
			audioCluster = null;
			if (!_inputClusters.TryGetValue(entityId, out var clusters))
			{
				return false;
			}
			return clusters.TryGetValue(audioClusterIndex, out audioCluster);
		}

		public bool GetOutputCluster(UInt64 entityId, UInt16 audioClusterIndex, [NotNullWhen(true)] out AudioClusterDynamic? audioCluster)
		{
			audioCluster = null;
			if (!_outputClusters.TryGetValue(entityId, out var clusters))
			{
				return false;
			}
			return clusters.TryGetValue(audioClusterIndex, out audioCluster);
		}

		// Getters
		public IEnumerable<UInt64> EntityIds
		{
			get
			{
				// Builds a new set on each read, so callers get a snapshot listing entities
				// present in either map.
				HashSet<UInt64> entityIdsSet = new (_inputClusters.Keys);
				entityIdsSet.UnionWith(_outputClusters.Keys);
				return entityIdsSet;
			}
		}
		/// <summary>
		/// Returns a new list, or an empty one for an unknown entity, so changing the list does not
		/// change the store.
		/// </summary>
		public List<AudioClusterDynamic> GetInputAudioClusterNames(UInt64 entityId) => _inputClusters.TryGetValue(entityId, out var clusters) ? clusters.Values.ToList() : [];

		public List<AudioClusterDynamic> GetOutputAudioClusterNames(UInt64 entityId) => _outputClusters.TryGetValue(entityId, out var clusters) ? clusters.Values.ToList() : [];

		// Protocol event handlers
		public override void onAudioClusterNameChanged(Controller controller, la.avdecc.controller.ControlledEntity entity, UInt16 configurationIndex, UInt16 audioClusterIndex, AvdeccFixedString audioClusterName)
		{
			if (!IsMilanTalkerOrListener(entity))
			{
				return;
			}
			var entityId = GetEntityId(entity);

			// An empty reported name falls back to the localized description string when one is
			// valid; otherwise the empty name is stored.
			var newName = audioClusterName.toString();
			if (newName.Length == 0)
			{
				// Fall back to the localized description
				var currentConfigurationIndex = entity.getCurrentConfigurationIndex();
				var localizedDescription = entity.getAudioClusterNode(currentConfigurationIndex, audioClusterIndex).staticModel.localizedDescription;
				if (localizedDescription.isValid())
				{
					newName = entity.getLocalizedString(currentConfigurationIndex, localizedDescription).toString();
				}
			}

			// Both directions are checked, so an index present in both maps is renamed, with an
			// event, in each; an unchanged name raises nothing.
			if (GetInputCluster(entityId, audioClusterIndex, out var inputCluster) && inputCluster.Name != newName)
			{
				inputCluster.Name = newName;
				InputAudioChannelNameChanged?.Invoke(this, new AudioChannelNameChangedEvent(entityId, inputCluster));
			}

			if (GetOutputCluster(entityId, audioClusterIndex, out var outputCluster) && outputCluster.Name != newName)
			{
				outputCluster.Name = newName;
				OutputAudioChannelNameChanged?.Invoke(this, new AudioChannelNameChangedEvent(entityId, outputCluster));
			}
		}

		// Overrides
		public override void onEntityOnline(Controller controller, la.avdecc.controller.ControlledEntity entity)
		{
			if (!IsMilanTalkerOrListener(entity))
			{
				return;
			}
			var entityId = GetEntityId(entity);
			// Replacing the maps discards clusters kept from an earlier online report, so a
			// repeated report rebuilds the entity from scratch.
			_inputClusters[entityId] = new Dictionary<ushort, AudioClusterDynamic>();
			_outputClusters[entityId] = new Dictionary<ushort, AudioClusterDynamic>();

			// Reset value
			UInt32 inputGlobalIndex = 0;
			// Global indices count clusters across all stream ports of one direction in
			// enumeration order; with two input ports holding 2 and 3 clusters, they get 0, 1 and
			// then 2, 3, 4.
			UInt32 outputGlobalIndex = 0;
			// For each audio unit.
			var currentConfigurationNode = entity.getCurrentConfigurationNode();
			foreach (var (audioUnitIndex, audioUnitNode) in currentConfigurationNode.audioUnits)
			{
				// Only the first audio unit is handled
				if (audioUnitIndex != 0)
				{
					continue;
				}

				// Look for inputs
				foreach (var (streamPortIndex, streamPortInputNode) in audioUnitNode.streamPortInputs)
				{
					foreach (var (audioClusterIndex, audioClusterNode) in streamPortInputNode.audioClusters)
					{
						// Keyed only by cluster index, so a later port's cluster with the same
						// index replaces the earlier entry while the counter still advances.
						_inputClusters[entityId][audioClusterIndex] = new AudioClusterDynamic(inputGlobalIndex, audioClusterIndex, streamPortIndex, GetAudioClusterName(entity, audioClusterNode));
						inputGlobalIndex += 1;
					}
				}

				// Look for outputs
				foreach (var (streamPortIndex, streamPortOutputNode) in audioUnitNode.streamPortOutputs)
				{
					foreach (var (audioClusterIndex, audioClusterNode) in streamPortOutputNode.audioClusters)
					{
						_outputClusters[entityId][audioClusterIndex] = new AudioClusterDynamic(outputGlobalIndex, audioClusterIndex, streamPortIndex, GetAudioClusterName(entity, audioClusterNode));
						outputGlobalIndex += 1;
					}
				}
			}

			// Events are raised only after both maps are complete, so a handler can already query
			// any cluster of this entity.
			foreach (var inputCluster in GetInputAudioClusterNames(entityId))
			{
				InputAudioChannelNameChanged?.Invoke(this, new AudioChannelNameChangedEvent(entityId, inputCluster));
			}
			foreach (var outputCluster in GetOutputAudioClusterNames(entityId))
			{
				OutputAudioChannelNameChanged?.Invoke(this, new AudioChannelNameChangedEvent(entityId, outputCluster));
			}
		}

		public override void onEntityOffline(Controller controller, la.avdecc.controller.ControlledEntity entity)
		{
			if (IsMilanTalkerOrListener(entity))
			{
				// The clusters are dropped without raising any name event.
				RemoveEntity(GetEntityId(entity));
			}
		}

		public IEnumerable<UInt64> GetEntityIds() => EntityIds;

		public void RemoveEntity(UInt64 entityId)
		{
			_inputClusters.Remove(entityId);
			_outputClusters.Remove(entityId);
		}

		// Support function
		private string GetAudioClusterName(la.avdecc.controller.ControlledEntity entity, AudioClusterNode audioClusterNode)
		{
			// The dynamic object name is used first. When it is empty, the localized description
			// in the current configuration is used if valid; otherwise the empty string is
			// returned.
			var name = audioClusterNode.dynamicModel.objectName.toString();
			if (name.Length == 0)
			{
				var localizedDescription = audioClusterNode.staticModel.localizedDescription;
				if (localizedDescription.isValid())
				{
					name = entity.getLocalizedString(entity.getCurrentConfigurationIndex(), localizedDescription).toString();
				}
			}
			return name;
		}
	}
}
