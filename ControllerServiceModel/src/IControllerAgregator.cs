/*
 * Gathers one controller set under a single object: the redundant entities controller, the data
 * stores it exposes, the message center, the system ID controller and the feature-flag service.
 */
using ControllerService;
using ControllerServiceModel.Datastore;

namespace ControllerServiceModel
{
	public interface IControllerAgregator
	{
		IRedundantAvdeccEntitiesController RedundantAvdeccEntitiesController
		{
			get;
		}
		
		IAvdeccConnectionsDataStore AvdeccConnectionsDataStore
		{
			get;
		}
		
		IChannelMappingsDataStore ChannelMappingsDataStore
		{
			get;
		}
		
		IAvdeccStreamInfoDataStore StreamInfoDataStore
		{
			get;
		}
		
		IMessageCenter MessageCenter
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
		
		IPendingOperationDataStore PendingOperationsDataStore
		{
			get;
		}
		
		INetworkInterfacesDataStore NetworkInterfacesDataStore
		{
			get;
		}
		
		ISystemIdController SystemIdController
		{
			get;
		}
		
		IFeatureFlagsService FeatureFlagsService
		{
			get;
		}
		
		/// <summary>
		/// Prog IDs are set and read per interface index.
		/// </summary>
		void SetProgId(uint index, ushort progId);
		
		ushort GetProgId(uint index);
		
		/// <summary>
		/// Stop acts on the whole set at once, not on one interface.
		/// </summary>
		void Stop();
	}
}
