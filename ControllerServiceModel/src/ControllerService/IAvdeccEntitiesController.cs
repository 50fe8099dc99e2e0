using System;
using System.Threading;
using System.Threading.Tasks;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;

namespace ControllerService
{
	/// <summary>
	/// One controller bound to one interface. Its online state, entity data and disposal come from
	/// the base interfaces.
	/// </summary>
	public interface IAvdeccEntitiesController : IOnlineStatus, IAvdeccEntitiesDataStore, IDisposable
	{
		ControllerInterface ControllerInterface
		{
			get;
		}
		
		ushort ProgId
		{
			get;
		}
		
		ulong ControllerEntityId
		{
			get;
		}
		
		void SetName(ulong entityId, string name);
		
		/// <summary>
		/// Returns whether the lock request succeeded. Unlock works the same way.
		/// </summary>
		bool Lock(ulong entityId);
		
		bool Unlock(ulong entityId);
		
		/// <summary>
		/// The duration is given in milliseconds.
		/// </summary>
		void Identify(ulong entityId, long durationMS);
		
		void SetInputStreamName(ulong entityId, ushort streamIndex, string name);
		
		void SetOutputStreamName(ulong entityId, ushort streamIndex, string name);
		
		void SetInputAudioClusterName(ulong entityId, ushort clusterIndex, string newName);
		
		void SetOutputAudioClusterName(ulong entityId, ushort clusterIndex, string newName);
		
		/// <summary>
		/// Loads many entities and returns a detailed result. LoadVirtualEntity below reports only
		/// success or failure.
		/// </summary>
		VirtualEntityLoadResult LoadVirtualEntities(string path, bool binary);
		
		bool LoadVirtualEntity(string path, bool binary);
		
		/// <summary>
		/// If startIndex is null, the implementation chooses where numbering begins.
		/// </summary>
		void LoadEntityFromEntityModelFile(string fileName, ushort numberOfEntities, string entityName, uint configurationIndex, uint? startIndex);
		
		void UnloadVirtualEntity(ulong entityId);
		
		bool ExportFullNetworkState(string path, bool binary);

		void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex);

		void SetConfiguration(ulong entityId, ushort configurationIndex);

		/// <summary>
		/// Unbinds all streams of an entity (both associated talker and listener streams).
		/// </summary>
		System.Collections.Generic.IEnumerable<IAvdeccConnection> UnbindAllStreams(ulong entityId, bool waitForUnbind = true);
		
		/// <summary>
		/// Sets the sampling rate of an audio unit.
		/// </summary>
		void SetAudioUnitSamplingRate(ulong entityId, ushort audioUnitIndex, uint samplingRate);

		/// <summary>
		/// Change the stream format of an output stream.
		/// </summary>
		void SetOutputStreamFormat(ulong entityId, ushort index, ulong streamFormat);

		/// <summary>
		/// Change the stream format of an input stream.
		/// </summary>
		void SetInputStreamFormat(ulong entityId, ushort index, ulong streamFormat);
		
		IAvdeccConnectionsProvider ConnectionProvider
		{
			get;
		}
		
		IChannelMappingsDataStore ChannelMappingsDataStore
		{
			get;
		}
		
		IAvdeccStreamInfoProvider StreamInfoProvider
		{
			get;
		}
		
		IAudioClusterDataStore AudioClusterDataStore
		{
			get;
		}
		
		IAvdeccCountersDataStore CountersDataStore
		{
			get;
		}
		
		IAvbInterfaceInfoProvider AvbInterfaceInfoProvider
		{
			get;
		}
		
		IPendingOperationProvider PendingOperationProvider
		{
			get;
		}
		
		/// <summary>
		/// Perform an upgrade of an entity firmware.
		/// </summary>
		Task PerformFirmwareUpgrade(ulong entityId, FirmwareUpgradeMemoryObject descriptor, byte[] bytes, IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken = default);
		
		/// <summary>
		/// Trigger a reboot of an entity.
		/// </summary>
		void Reboot(ulong entityId);
		
		void SetSystemId(ulong entityId, ulong newId, string newName);
		
		void SimulateLostUnsolicited(IAvdeccEntity entity);
	}
}
