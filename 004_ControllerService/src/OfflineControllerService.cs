using NLog;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;

namespace ControllerService
{
	/// <summary>
	/// Offline aggregator: exposes each data store and controller only through explicit interface
	/// members, so callers must hold an IControllerAgregator-side interface to reach them.
	/// </summary>
	public class OfflineControllerService : IControllerAgregator
	{
		private readonly Logger _logger;
		private readonly ushort _progId;
		private readonly IAvdeccEntitiesController _entitiesController;
		/// <summary>
		/// The same instance backs the redundant controller view; _entitiesController is kept
		/// separately and is not exposed by any member here.
		/// </summary>
		private readonly RedundantAvdeccEntitiesController _avdeccEntitiesController;
		private readonly MasterClockService _masterClockService;
		private readonly AvdeccConnectionsDataStore _avdeccConnectionsDataStore;
		private readonly IChannelMappingsDataStore _channelMappingsDataStore;
		private readonly AvdeccStreamInfoDataStore _streamInfoDataStore;
		private readonly IAudioClusterDataStore _audioClusterDataStore;
		private readonly IAvdeccCountersDataStore _countersDataStore;
		private readonly MessageCenterService _messageCenter;
		private readonly RedundantPendingOperationsDataStore _pendingOperationsDataStore;
		private readonly INetworkInterfacesDataStore _networkInterfacesDataStore;
		private readonly SystemIdController _systemIdController;
		private readonly IFeatureFlagsService _featureFlagsService;
		private readonly IAutomationLayer _automationLayer;
		/// <summary>
		/// Explicit implementations return the fields directly, so every caller shares these single
		/// instances rather than copies of the references' targets.
		/// </summary>
		IRedundantAvdeccEntitiesController IPrimaryControllerAggregator.AvdeccEntitiesController => _avdeccEntitiesController;
		IAvdeccConnectionsDataStore IPrimaryControllerAggregator.AvdeccConnectionsDataStore => _avdeccConnectionsDataStore;
		IAvdeccStreamInfoDataStore IPrimaryControllerAggregator.AvdeccStreamInfoDataStore => _streamInfoDataStore;
		ISystemIdController IPrimaryControllerAggregator.SystemIdController => _systemIdController;
		IAvdeccCountersDataStore IPrimaryControllerAggregator.CountersDataStore => _countersDataStore;
		IAudioClusterDataStore IPrimaryControllerAggregator.AudioClusterDataStore => _audioClusterDataStore;
		IFeatureFlagsService IPrimaryControllerAggregator.FeatureFlagsService => _featureFlagsService;
		IChannelMappingsDataStore IPrimaryControllerAggregator.ChannelMappingsDataStore => _channelMappingsDataStore;
		IMessageCenter IPrimaryControllerAggregator.MessageCenter => _messageCenter;
		IPendingOperationDataStore IPrimaryControllerAggregator.PendingOperationsDataStore => _pendingOperationsDataStore;
		INetworkInterfacesDataStore IPrimaryControllerAggregator.NetworkInterfacesDataStore => _networkInterfacesDataStore;
		/// <summary>
		/// ProgId is fixed for the object's lifetime because the backing field is readonly.
		/// </summary>
		ushort IAvdeccProtocolProvider.ProgId => _progId;
	}
}
