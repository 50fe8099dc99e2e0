/*
 * Builds a controller service around one offline entities controller created by the factory, with
 * no network interface behind it. The constructor first registers that controller with an
 * automation layer, then wires the data stores, the redundant controller wrapper, pending
 * operations, system id, master clock and message center around it. Once everything is wired, it
 * brings the controller online under an empty interface name. Consumers reach these parts only
 * through the explicit IControllerAgregator members. Stop takes the controller offline and then
 * disposes the wrapper, the connections store and the automation layer, in that order.
 */
using NLog;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;

namespace ControllerService
{
	public class OfflineControllerService : IControllerAgregator
	{
		private readonly Logger _logger;
		private readonly ushort _progId;
		private readonly IAvdeccEntitiesController _entitiesController;
		/// <summary>
		/// Wrapper built over a one-element list that holds only _entitiesController, so every
		/// redundant call reaches that single controller.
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
		/// Steps run in order because each call uses objects built by earlier ones: the automation
		/// layer is created before the entities controller is added to it.
		/// </summary>
		public OfflineControllerService(IAvdeccEntitiesControllerFactory controllerFactory, ushort progId, IFeatureFlagsService featureFlagsService)
		{
			_logger = LogManager.GetCurrentClassLogger();
			_progId = progId;
			_featureFlagsService = featureFlagsService;
			_automationLayer = controllerFactory.CreateAutomationLayer();
			_entitiesController = controllerFactory.CreateOfflineAvdeccEntitiesController(progId);
			_automationLayer.AddController(_entitiesController);

			// An offline controller has no network interface.
			_networkInterfacesDataStore = new DummyNetworkInterfaceDataStore();
			// The stream info, audio cluster, counters and channel mapping stores are all taken
			// from the offline controller or built over it.
			_streamInfoDataStore = new AvdeccStreamInfoDataStore(_entitiesController.StreamInfoProvider);
			_audioClusterDataStore = _entitiesController.AudioClusterDataStore;
			_countersDataStore = _entitiesController.CountersDataStore;
			_channelMappingsDataStore = _entitiesController.ChannelMappingsDataStore;

			// The connections store gets all of its providers before the redundant controller is
			// built with it.
			_avdeccConnectionsDataStore = new AvdeccConnectionsDataStore(_entitiesController);
			_avdeccConnectionsDataStore.SetConnectionsProvider(_entitiesController.ConnectionProvider);
			_avdeccConnectionsDataStore.SetStreamInfoDataStore(_streamInfoDataStore);
			_avdeccConnectionsDataStore.SetAvbInterfaceInfoProvider(_entitiesController.AvbInterfaceInfoProvider);
			_avdeccConnectionsDataStore.SetCountersDatastore(_countersDataStore);

			_avdeccEntitiesController = new RedundantAvdeccEntitiesController(_networkInterfacesDataStore, _avdeccConnectionsDataStore, _streamInfoDataStore,
				_audioClusterDataStore, _featureFlagsService, [_entitiesController], null, _automationLayer);
			_avdeccEntitiesController.SetChannelMappingsDataStore(_channelMappingsDataStore);

			// The redundant controller is passed both as the single-element list and as the second
			// argument.
			_pendingOperationsDataStore = new RedundantPendingOperationsDataStore([_avdeccEntitiesController], _avdeccEntitiesController);
			_systemIdController = new SystemIdController(_avdeccEntitiesController, _avdeccEntitiesController, _networkInterfacesDataStore);
			_masterClockService = new MasterClockService(_avdeccEntitiesController, _systemIdController);
			// The stream info store and master clock service are subscribed right after the
			// message center is built, before the controller goes online.
			_messageCenter = new MessageCenterService(_avdeccEntitiesController, _avdeccConnectionsDataStore,
				new MessageCenter.ListenerNotLockedService(_avdeccEntitiesController, _avdeccConnectionsDataStore, _countersDataStore));
			_messageCenter.Subscribe(_streamInfoDataStore);
			_messageCenter.Subscribe(_masterClockService);
			// Makes the message center the automation layer's debug logger.
			_automationLayer.SetDebugLogger(_messageCenter);

			// The virtual entities of an offline controller are there without any interface.
			_entitiesController.SetOnline(string.Empty);
			_logger.Info($"Offline controller service {progId} setup complete");
		}

		IRedundantAvdeccEntitiesController IControllerAgregator.RedundantAvdeccEntitiesController => _avdeccEntitiesController;
		IAvdeccConnectionsDataStore IControllerAgregator.AvdeccConnectionsDataStore => _avdeccConnectionsDataStore;
		IAvdeccStreamInfoDataStore IControllerAgregator.StreamInfoDataStore => _streamInfoDataStore;
		ISystemIdController IControllerAgregator.SystemIdController => _systemIdController;
		IAvdeccCountersDataStore IControllerAgregator.CountersDataStore => _countersDataStore;
		IAudioClusterDataStore IControllerAgregator.AudioClusterDataStore => _audioClusterDataStore;
		IFeatureFlagsService IControllerAgregator.FeatureFlagsService => _featureFlagsService;
		IChannelMappingsDataStore IControllerAgregator.ChannelMappingsDataStore => _channelMappingsDataStore;
		IMessageCenter IControllerAgregator.MessageCenter => _messageCenter;
		IPendingOperationDataStore IControllerAgregator.PendingOperationsDataStore => _pendingOperationsDataStore;
		INetworkInterfacesDataStore IControllerAgregator.NetworkInterfacesDataStore => _networkInterfacesDataStore;
		/// <summary>
		/// ProgId is fixed for the object's lifetime because the backing field is readonly: the one
		/// controller keeps the program id it was created with.
		/// </summary>
		ushort IControllerAgregator.GetProgId(uint index) => _progId;

		/// <summary>
		/// The index is ignored. With _progId 3, SetProgId(0, 5) logs a warning and keeps 3, while
		/// SetProgId(7, 3) does nothing.
		/// </summary>
		void IControllerAgregator.SetProgId(uint index, ushort progId)
		{
			if (progId != _progId)
				_logger.Warn($"Offline controller {_progId} keeps its program id, {progId} is ignored");
		}

		/// <summary>
		/// Reverses the constructor's setup: the controller is set offline before any disposal, and
		/// the automation layer, which was created first, is disposed last.
		/// </summary>
		public void Stop()
		{
			_entitiesController.SetOffline();
			_avdeccEntitiesController.Dispose();
			_avdeccConnectionsDataStore.Dispose();
			_automationLayer.Dispose();
			_logger.Info($"Offline controller service {_progId} stopped");
		}
	}
}
