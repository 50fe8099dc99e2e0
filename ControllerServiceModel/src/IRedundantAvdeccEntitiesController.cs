/*
 * Declares the command surface of a controller over AVDECC entities, on top of the discovery
 * events and queries it inherits from IAvdeccEntitiesDataStore. Most commands take entity ids plus
 * stream, cluster, domain or configuration indexes and return nothing. Their effects are therefore
 * seen through the inherited events and queries. The exceptions are the loaders and exporter,
 * which return results or flags, the channel-based preview, and the firmware upgrade, which is the
 * only awaitable member declared here.
 */
using ControllerService;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ControllerServiceModel
{
	public interface IRedundantAvdeccEntitiesController : IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore
	{
		/// <summary>
		/// Bind takes whole connection objects. BindFirstCommonStreamOfListeners takes only a
		/// talker stream and the listener ids, so choosing the listener stream is left to the
		/// implementation.
		/// </summary>
		void Bind(List<IAvdeccConnection> avdeccConnections);
		void BindFirstCommonStreamOfListeners(List<ulong> listenerEntitiesId, ulong talkerEntityId, ushort talkerStreamIndex);
		/// <summary>
		/// UnbindListener drops one listener stream. UnbindListeners takes a map from listener
		/// entity id to the stream indexes to drop, given as uint.
		/// </summary>
		void UnbindListener(ulong entityId, ushort streamIndex);
		void UnbindListeners(Dictionary<ulong, List<uint>> listenersWithStreamIndexes);

		void Identify(List<ulong> entityIdList, long durationMS);
		void SetName(ulong entityId, string name);

		void SetInputStreamName(ulong entityId, ushort streamIndex, string name, bool updateRedundant);
		void SetOutputStreamName(ulong entityId, ushort streamIndex, string name, bool updateRedundant);

		void SetInputAudioClusterName(List<ulong> entityIdList, ushort clusterIndex, string newName);
		void SetOutputAudioClusterName(List<ulong> entityIdList, ushort clusterIndex, string newName);

		void RemoveStreamPortInputAudioMappings(List<ulong> entityIdList, List<RelativeChannelMapping> mappings);
		void AddStreamPortInputAudioMappings(List<ulong> entityIdList, List<RelativeChannelMapping> mappings);
		void SetStreamPortOutputAudioMappings(ulong entityId, IEnumerable<RelativeChannelMapping> mappings);
		void SelectClockDomainReference(ulong referenceEntityId, ushort domainIndex, List<ulong> followersEntityId, ClockSourceFreq clockSourceFreq);
		VirtualEntityLoadResult LoadVirtualEntities(ushort interfaceIndex, string path, bool binary);
		bool LoadVirtualEntity(ushort index, string path, bool binary);
		void LoadEntityFromEntityModelFile(string fileName, ushort numberOfEntities, string entityName, uint configurationIndex, uint? startIndex);
		void UnloadVirtualEntities(ushort index, List<ulong> entityIdList, bool unbindAllStreams);
		bool ExportFullNetworkState(ushort index, string path, bool binary);
		/// <summary>
		/// Both network-state calls take a temp path. Preload returns a PreloadEntitiesResult,
		/// while submit returns nothing and adds a map from entity id to configuration entity id.
		/// </summary>
		PreloadEntitiesResult PreloadNetworkState(ushort interfaceIndex, string tempPath);
		void SubmitLoadNetworkState(int interfaceIndex, string tempPath, Dictionary<ulong, ulong> entityIdToConfigurationEntityId);
		void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex);
		void SetConfiguration(ulong entityId, ushort configurationIndex);
		void RequestExclusiveAccess(ulong entityId);
		void ReleaseExclusiveAccess(ulong entityId);
		void SetSamplingRate(uint samplingRate, IEnumerable<ulong> entityIdList);
		void SetOutputStreamPresentationTime(ulong entityId, ushort streamIndex, uint presentationTime);
		/// <summary>
		/// Progress is pushed through progressHandle. The default token is never cancelled.
		/// </summary>
		Task PerformFirmwareUpgrade(ulong entityId, byte[] bytes, IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken = default);
		void Reboot(ulong entityId);
		void UpdateClockDomainState(IAvdeccEntity d, ClockDomainState clockDomainState);
		void SetSampligRates(Dictionary<ulong, uint> samplingRates, bool restoreConnections);
		void SetEntityConfiguration(ulong entityId, IEntityConfiguration entityConfiguration, Action? appliedCallback = null);
		void ResetEntityConfiguration(ulong entityId);
		void ResetMilanConfiguration(IEnumerable<ulong> entitiesId, ResetPreloadEntityDataOptions resetOptions);
		void SetNonMilan(ulong entityId);
		void DisconnectListenersChannels(IEnumerable<ulong> entitiesId, IEnumerable<uint> listenerChannels);
		void ConnectChannelBased(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerToTalkerClusterIndexes);
		/// <summary>
		/// Takes the same arguments as ConnectChannelBased but returns a
		/// PreviewConnectChannelBasedResult, so both signatures must change together.
		/// </summary>
		PreviewConnectChannelBasedResult PreviewConnectChannelBased(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerToTalkerClusterIndexes);
		void SimulateLostUnsolicited(ulong entityId);
		void SetListenersState(IEnumerable<ulong> listenerEntityIds, ListenerStateConfiguration configuration);
		/// <summary>
		/// Asks the network again for the entities and their names.
		/// </summary>
		void DiscoverRemoteEntities();
		void SetInputStreamFormat(ulong entityId, ushort streamIndex, ulong streamFormat);
		void SetOutputStreamFormat(ulong entityId, ushort streamIndex, ulong streamFormat);
	}
}
