using ControllerService.ChannelBased;
using ControllerService.Internal;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System.Collections.Immutable;

//@DependsOn(ControllerService/AecpSequences/InputStreamFormatWithChannelCountSetter.cs)
//@DependsOn(ControllerService/AecpSequences/OutputStreamFormatWithChannelCountSetter.cs)
//@DependsOn(ControllerService/AecpSequences/StreamFormatWithChannelCountSetter.cs)
//@DependsOn(ControllerService/AecpSequences/StreamFormatWithChannelDeduce.cs)
//@DependsOn(ControllerService/AecpSequences/StreamFormatWithChannelDeduce.ChannelRestricted.cs)
//@DependsOn(ControllerService/ChannelBased/ConnectChannelBasedUpperParentProviderStrategy.cs)
//@DependsOn(ControllerService/ChannelBased/ConnectChannelBasedParentProviderStrategy.cs)
//@DependsOn(ControllerService/ChannelBased/ConnectChannelBasedChannelListCountMatchingStrategy.cs)
//@DependsOn(ControllerService/ChannelBased/ConnectChannelBasedFirstChannelListAvdeccEntityStrategy.cs)
//@DependsOn(ControllerService/ChannelBased/IConnectChannelsStrategy.cs)
//@DependsOn(ControllerService/ChannelBased/ITalkerState.cs)
//@DependsOn(ControllerService/ChannelBased/TalkerState.cs)
//@DependsOn(ControllerService/Internal/IInternalAvdeccConnectionsDataStore.cs)
//@DependsOn(ControllerServiceModel/ChannelConnection.cs)

namespace ControllerService
{
	/// <summary>
	/// Provides functionality to connect channels between AVDECC entities in a channel-based audio system.
	/// </summary>
	public partial class ConnectChannelBasedOperation
	{
		/// <summary>
		/// This field is not read anywhere in this file.
		/// </summary>
		private static readonly bool _optimiseTalkerStreamUsage = false;
		private readonly RedundantAvdeccEntitiesController _redundantAvdeccEntitiesController;
		
		private readonly IInternalAvdeccConnectionsDataStore _connectionsDataStore;
		private readonly IAudioClusterDataStore _audioClusterDataStore;
		private readonly IChannelMappingsDataStore _channelMappingsDataStore;
		
		private readonly List<IConnectChannelsStrategy> _strategies = new List<IConnectChannelsStrategy>()
		{
			new ConnectChannelBasedFirstChannelListAvdeccEntityStrategy(),
			new ConnectChannelBasedChannelListCountMatchingStrategy(),
			new ConnectChannelBasedParentProviderStrategy(),
			new ConnectChannelBasedUpperParentProviderStrategy()
		};

		/// <summary>
		/// Generates a list of channel connections between AVDECC entities based on the provided channel-to-name mappings.
		/// </summary>
		/// <remarks>
		/// This method processes the connections for both listeners and talkers in redundant AVDECC setups.
		/// It may disconnect existing connections and create new connections to establish the desired channel-to-name linkage.
		/// The actions performed and detailed connection information are logged to aid in debugging and tracking.
		/// </remarks>
		public async Task<IReadOnlyList<ChannelConnection>> ChannelConnectByNameAsync(
			IReadOnlyCollection<ChannelMapping> channelMappings,
			bool allowPartialImplementation)
		{
			var channelConnections = new List<ChannelConnection>();

			// Get all entities from the data store (not just the filtered ones)
			// This is important because the orchestrator may have just replaced entities after detecting a redundant switch
			var avdeccEntities = _redundantAvdeccEntitiesController.GetAllAvdeccEntities().ToList();

			// Log all available mappings from the service's perspective
			NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation] Available mappings in service datastore ({channelMappings.Count} total):");
			// Mappings are logged before any are matched, so the log shows entries for entities
			// that may not be present.
			foreach (var mapping in channelMappings)
			{
				NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation]   - {mapping.Name}: {mapping.Direction} ch{mapping.BaseChannel} ({mapping.Count}) on {mapping.AudioUnitEntityId:X16}");
			}

			// FIRST: Create a dictionary mapping channel to name and map which name mappings map to which device channels
			var possibleDeviceChannelTargets = new Dictionary<ulong, Dictionary<ushort, ChannelMapping>>();
			// Every entity gets a map, even if it is empty, so the stream pass below can tell an
			// entity with no mappings from one that arrived during the redundancy step.
			foreach (var entity in avdeccEntities)
			{
				var entityChanMapping = new Dictionary<ushort, ChannelMapping>();
				foreach (var mapping in channelMappings)
				{
					if (entity.EntityId == mapping.AudioUnitEntityId)
					{
						// The bound is computed in int, so BaseChannel 10 with Count 4 covers
						// channels 10 to 13. A bound above 65535 would wrap the ushort counter and
						// never end the loop.
						for (ushort deviceIterator = mapping.BaseChannel; deviceIterator < (ushort)mapping.Count + (ushort)mapping.BaseChannel; deviceIterator++)
						{
							// TryAdd keeps the first mapping that claims a channel. A later
							// mapping that overlaps the same channel on the same entity is ignored
							// here, with no error.
							entityChanMapping.TryAdd(deviceIterator, mapping);
						}
					}
				}
				// Always add the entity to possibleDeviceChannelTargets, even if it has no mappings
				possibleDeviceChannelTargets.Add(entity.EntityId, entityChanMapping);
				
				NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation] Built channel map for entity {entity.EntityId:X16}: {entityChanMapping.Count} channels from mappings");
				foreach (var mapping in channelMappings.Where(m => m.AudioUnitEntityId == entity.EntityId))
				{
					NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation]   Mapping '{mapping.Name}' maps to entity {entity.EntityId:X16} channels {mapping.BaseChannel}-{mapping.BaseChannel + mapping.Count - 1}");
				}
			}

			// SECOND: Need to reestablish redundancy
			await _redundantAvdeccEntitiesController.ReestablishRedundancy();

			// The entity list is read again after redundancy has been restored, so the streams
			// walked below belong to the restored set. The channel maps above were keyed on the
			// list from before that step. An entity that appears only now has no map and gets no
			// connections.
			avdeccEntities = _redundantAvdeccEntitiesController.GetAllAvdeccEntities().ToList();

			// One counter runs across all entities and both directions. The position of a
			// connection therefore depends on the entity order, then on inputs before outputs,
			// then on stream order.
			int currentIndex = 0;

			NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation] Mapping Device to Stream to Channel");
			// THIRD: Map the Stream Inputs and Outputs to the Device Channel Mapping
			foreach (var avdeccEntity in avdeccEntities)
			{
				NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation] EntityId {avdeccEntity.EntityId:X16} Mapping to Channel");
				var streamInputConfigs = avdeccEntity.EntityModel.StreamInputConfigurations.Values.ToImmutableArray();
				int inputDeviceChannelStart = currentIndex;

				foreach (var streamInputConfig in streamInputConfigs)
				{
					// && binds tighter than ||, so every MMA_AM824 stream passes whatever its
					// subtype. Only CRF streams are held to the AAF or native subtype check.
					if (streamInputConfig.StreamFormatInfo.ChannelFormat == ChannelFormat.MMA_AM824
						|| streamInputConfig.StreamFormatInfo.ChannelFormat == ChannelFormat.CRF
						&& (streamInputConfig.StreamFormat.SubType == AvdeccFixedStrings.AafSubType || streamInputConfig.StreamFormat.SubType == AvdeccFixedStrings.NativeSubType))
					{
						// This lookup fails only for entities that were absent before redundancy
						// was restored. Entities with no mappings are still present here, with an
						// empty map.
						bool possibleDeviceChannelTargetsContainsAvdeccEntity = possibleDeviceChannelTargets.TryGetValue(avdeccEntity.EntityId, out var value);
						NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation] StreamInputConfig ch{service.GetChannelCount(streamInputConfig.StreamFormat)} with entityId {avdeccEntity.EntityId}: found in possibleDeviceChannelTargets: {possibleDeviceChannelTargetsContainsAvdeccEntity}");
						if (possibleDeviceChannelTargetsContainsAvdeccEntity)
						{
							int count = service.GetChannelCount(streamInputConfig.StreamFormat);
							// Inputs are tagged as listener, so their connections take
							// Direction.Input.
							int deviceChannelOffset = currentIndex - inputDeviceChannelStart;
							var streamMappings = value.Where(kv => kv.Key >= deviceChannelOffset).ToDictionary(kv => (ushort)(kv.Key - deviceChannelOffset), kv => kv.Value);
							currentIndex = AddChannelConnections(channelConnections, count, currentIndex, true, streamMappings, avdeccEntity.EntityId, streamInputConfig.StreamPortIndex);
						}
					}
				}

				var streamOutputConfigs = avdeccEntity.EntityModel.StreamOutputConfigurations.Values.ToImmutableArray();
				int outputDeviceChannelStart = currentIndex;

				foreach (var streamOutputConfig in streamOutputConfigs)
				{
					if (streamOutputConfig.StreamFormatInfo.ChannelFormat == ChannelFormat.MMA_AM824
						|| streamOutputConfig.StreamFormatInfo.ChannelFormat == ChannelFormat.CRF
						&& (streamOutputConfig.StreamFormat.SubType == AvdeccFixedStrings.AafSubType || streamOutputConfig.StreamFormat.SubType == AvdeccFixedStrings.NativeSubType))
					{
						bool possibleDeviceChannelTargetsContainsAvdeccEntity = possibleDeviceChannelTargets.TryGetValue(avdeccEntity.EntityId, out var value);
						NLog.LogManager.GetCurrentClassLogger().Info($"[ConnectChannelBasedOperation] StreamOutputConfig ch{service.GetChannelCount(streamOutputConfig.StreamFormat)} with entityId {avdeccEntity.EntityId}: found in possibleDeviceChannelTargets: {possibleDeviceChannelTargetsContainsAvdeccEntity}");
						if (possibleDeviceChannelTargetsContainsAvdeccEntity)
						{
							int count = service.GetChannelCount(streamOutputConfig.StreamFormat);
							// Outputs are passed as non-listener, so their connections take
							// Direction.Output.
							int deviceChannelOffset = currentIndex - outputDeviceChannelStart;
							var streamMappings = value.Where(kv => kv.Key >= deviceChannelOffset).ToDictionary(kv => (ushort)(kv.Key - deviceChannelOffset), kv => kv.Value);
							currentIndex = AddChannelConnections(channelConnections, count, currentIndex, false, streamMappings, avdeccEntity.EntityId, streamOutputConfig.StreamPortIndex);
						}
					}
				}
			}

			// The list is only built here. Nothing in this method applies a connection.
			return channelConnections;
		}

		/// <summary>
		/// Appends one connection per stream channel, from 0 to count - 1, and returns the next
		/// free running index. With currentIndex 8 and count 4, it adds indices 8 to 11 and returns
		/// 12. A count of zero or less adds nothing and returns currentIndex unchanged.
		/// </summary>
		private int AddChannelConnections(List<ChannelConnection> channelConnections, int count, int currentIndex, bool listener, Dictionary<ushort, ChannelMapping> possibleMappings, ulong entityId, uint streamIndex)
		{
			for (ushort audioClusterChannelIndex = 0; audioClusterChannelIndex < (ushort)count; audioClusterChannelIndex++)
			{
				// The caller passes mappings keyed relative to this stream's first device channel,
				// so the stream channel index is looked up directly.
				if (possibleMappings.TryGetValue(audioClusterChannelIndex, out var value))
				{
					channelConnections.Add(new ChannelConnection(currentIndex, new AvdeccEntityAndStreamAndStreamChannelAndNameTuple()
					{
						EntityId = entityId,
						StreamIndex = streamIndex,
						StreamChannelIndex = audioClusterChannelIndex,
						Name = value.Name,
						Direction = listener ? Direction.Input : Direction.Output
					}));
				}
				else
				{
					// Unmapped channels still get a connection without a name, so each channel
					// keeps its place in the running order.
					channelConnections.Add(new ChannelConnection(currentIndex, new AvdeccEntityAndStreamAndStreamChannelAndNameTuple()
					{
						EntityId = entityId,
						StreamIndex = streamIndex,
						StreamChannelIndex = audioClusterChannelIndex,
						Direction = listener ? Direction.Input : Direction.Output
					}));
				}
				currentIndex++;
			}
			return currentIndex;
		}
	}
}
