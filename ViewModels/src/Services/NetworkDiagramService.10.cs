/*
 * Fills the primary and secondary diagram device collections and links a device path into a chain
 * of diagram nodes. ResolveDiagramDevice starts at a path position and recurses toward position
 * zero, setting each entity's Peer to the node resolved one step earlier. Identifiers missing from
 * the dictionary are replaced by one obtained through a MAC ping.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Model.Controller;
using ViewModels.Network.Diagram;
using ViewModels.Services.Interfaces;
using ViewModels.Network;
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;


namespace ViewModels.Services
{
	/// <summary>
	/// Class to manage the ViewModel for all current devices known to me. 
	/// </summary>
	public partial class NetworkDiagramService : ObservableObject, INetworkDiagramService
	{
		public async Task GeneratePrimaryDiagramDevices()
		{
			PrimaryDiagramDevices = await GenerateDiagramEntities(0);
		}

		[RelayCommand]
		[Obsolete]
		public async Task GetPaths()
		{
			SecondaryDiagramDevices = await GenerateDiagramEntities();
		}
		
		/// <summary>
		/// Example: for path [A, B, C] and index 2, C's Peer becomes B and B's Peer becomes A, and
		/// C is returned. Index 0 returns A unchanged. Recursion depth equals index.
		/// </summary>
		protected async Task<DiagramDevice> ResolveDiagramDevice(List<ClockId> asPath, Dictionary<ClockId, DiagramDevice> devices, int index)
		{
			// Only negative values are rejected here; an index at or past the path length throws
			// from the list indexer.
			if (index < 0)
				throw new ArgumentOutOfRangeException(nameof(index));
			var peerId = asPath[index];
			DiagramDevice? diagramDevice;
			if (devices.TryGetValue(peerId, out diagramDevice)) {
				if (index == 0)
					return diagramDevice;
				var entity = diagramDevice as DiagramEntity;
				if (entity != null) {
					var peer = await ResolveDiagramDevice(asPath, devices, index - 1);
					entity.Peer = peer;
					return entity;
				}
				return diagramDevice;
			}

			// Fallback for an unknown identifier: take a device with a single-entry path whose
			// peers include this identifier, matching on Id only.
			var tmpDevice = devices.Where(x => x.Value.asPath.Count == 1 && x.Value.peers.Any(y => y?.Key.Id == peerId.Id))
				.Select(x => x.Value)
				.FirstOrDefault();
			if (tmpDevice == null)
				return diagramDevice!;
			
			var tmpPeerId = tmpDevice.asPath.Last();
			// The ping target is the first key of the peer entry that matches the fallback
			// device's last path identifier.
			var tmpIp = tmpDevice.peers.First(x => x?.Key.Id == tmpPeerId.Id)!.Value.First().Key;
			var response = await pingService.RequestPingMac(tmpIp, 3);
			if (!response.IsSuccess || response.Data == null || response.Data[0] == null)
				throw new NullReferenceException("Unable to get ARP data for " + tmpIp);
			
			if (response.Data[0]!.MacDoubles == null || response.Data[0]!.MacDoubles!.Length == 0)
				throw new ArgumentException($"No MacDoubles within MacReply for {tmpIp}");
			
			var macReply = response.Data[0]!;
			// The first MacDoubles entry replaces the unresolved identifier and must be a
			// dictionary key, or resolution throws.
			peerId = macReply.MacDoubles![0];
			if (!devices.TryGetValue(peerId, out diagramDevice))
				throw new ArgumentException("Unable to resolve DiagramDevice for " + tmpIp);
			if (index == 0)
				return diagramDevice;
			var tmpEntity = diagramDevice as DiagramEntity;
			if (tmpEntity == null)
				throw new Exception("Unable to cast DiagramDevice to DiagramEntity for " + tmpIp);
			var tmpPPeer = await ResolveDiagramDevice(asPath, devices, index - 1);
			tmpEntity.Peer = tmpPPeer;
			return tmpEntity;
		}
	}
}
