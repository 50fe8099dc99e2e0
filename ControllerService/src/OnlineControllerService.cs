/*
 * Builds the online controller setup: the factory creates one AVDECC controller for the primary
 * interface and one for the secondary, and each kind of per-interface data is combined into a
 * redundant data store over both. The redundant entities controller is built on those stores, and
 * the pending operations, system id, master clock and grandmaster monitor services are built on it
 * in turn, so the construction order matters. The message center subscribes to several of these
 * sources and serves as the automation layer's debug logger. SetProgId swaps the controller on one
 * interface, and Stop takes both interfaces offline and releases them.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using NLog;

namespace ControllerService
{
	/// <summary>
	/// Online aggregator: one controller on the primary network interface and one on the
	/// secondary, merged by the redundant controller and the redundant data stores.
	/// </summary>
	public class OnlineControllerService : IControllerAgregator
	{
		private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
		private readonly IAvdeccEntitiesControllerFactory _controllerFactory;
		private readonly IAutomationLayer _automationLayer;
		/// <summary>
		/// Index 0 is the primary controller and index 1 the secondary; GetProgId, SetProgId and
		/// Stop all use this indexing.
		/// </summary>
		private readonly List<IAvdeccEntitiesController> _entitiesControllers;
		private readonly RedundantAvdeccEntitiesController _avdeccEntitiesController;
		private readonly RedundantAvdeccConnectionsDataStore _avdeccConnectionsDataStore;
		/// <summary>
		/// The per-interface connection stores, in the same primary and secondary order, which the
		/// redundant connections store combines.
		/// </summary>
		private readonly AvdeccConnectionsDataStore[] _interfaceConnectionsDataStores;
		private readonly RedundantChannelMappingsDataStore _channelMappingsDataStore;
		private readonly RedundantStreamInfoDataStore _streamInfoDataStore;
		private readonly RedundantAudioClusterDataStore _audioClusterDataStore;
		private readonly RedundantCountersDataStore _countersDataStore;
		private readonly MessageCenterService _messageCenter;
		private readonly RedundantPendingOperationsDataStore _pendingOperationsDataStore;
		private readonly NetworkInterfacesDataStore _networkInterfacesDataStore;
		private readonly SystemIdController _systemIdController;
		private readonly MasterClockService _masterClockService;
		private readonly GPTPGrandmasterMonitorService _gptpGrandmasterMonitorService;
		private readonly IFeatureFlagsService _featureFlagsService;

		public OnlineControllerService(ControllerServiceConfig config, IFeatureFlagsService featureFlagsService)
		{
			_controllerFactory = config.ControllerFactory;
			_featureFlagsService = featureFlagsService;
			_networkInterfacesDataStore = new NetworkInterfacesDataStore(config.NetworkInterfacesProvider, config.AdditionalInterfaceTypes);
			_automationLayer = _controllerFactory.CreateAutomationLayer();

			// Each interface starts with its default program id; SetProgId can change it later.
			var primary = _controllerFactory.CreateAvdeccEntitiesController(Consts.DEFAULT_PRIMARY_PROG_ID, ControllerInterface.Primary);
			var secondary = _controllerFactory.CreateAvdeccEntitiesController(Consts.DEFAULT_SECONDARY_PROG_ID, ControllerInterface.Secondary);
			_entitiesControllers = [primary, secondary];
			foreach (var controller in _entitiesControllers)
			{
				// Both controllers are registered with the automation layer; SetProgId keeps this
				// registration in step when a controller is replaced.
				_automationLayer.AddController(controller);
			}

			// The per-interface stream info stores are also handed to the matching connection
			// stores, so each interface reads its own stream data.
			var primaryStreamInfo = new AvdeccStreamInfoDataStore(primary.StreamInfoProvider);
			var secondaryStreamInfo = new AvdeccStreamInfoDataStore(secondary.StreamInfoProvider);
			_streamInfoDataStore = new RedundantStreamInfoDataStore(primaryStreamInfo, secondaryStreamInfo);
			_audioClusterDataStore = new RedundantAudioClusterDataStore(primary.AudioClusterDataStore, secondary.AudioClusterDataStore);
			_countersDataStore = new RedundantCountersDataStore(primary.CountersDataStore, secondary.CountersDataStore);
			_channelMappingsDataStore = new RedundantChannelMappingsDataStore(primary.ChannelMappingsDataStore, secondary.ChannelMappingsDataStore);

			_interfaceConnectionsDataStores = [CreateConnectionsDataStore(primary, primaryStreamInfo), CreateConnectionsDataStore(secondary, secondaryStreamInfo)];
			// The redundant store receives the primary store first and the secondary second, in
			// the same order as the controller list.
			_avdeccConnectionsDataStore = new RedundantAvdeccConnectionsDataStore(_interfaceConnectionsDataStores[0], _interfaceConnectionsDataStores[1]);

			_avdeccEntitiesController = new RedundantAvdeccEntitiesController(_networkInterfacesDataStore, _avdeccConnectionsDataStore, _streamInfoDataStore,
				_audioClusterDataStore, _featureFlagsService, _entitiesControllers, null, _automationLayer);
			// Channel mappings are supplied through this setter rather than the constructor.
			_avdeccEntitiesController.SetChannelMappingsDataStore(_channelMappingsDataStore);
			// Online status changes of the redundant controller are forwarded to the connections
			// store.
			_avdeccEntitiesController.OnlineStatusChanged += _avdeccConnectionsDataStore.OnOnlineStatusChanged;

			// The redundant controller is passed in both argument positions.
			_pendingOperationsDataStore = new RedundantPendingOperationsDataStore([_avdeccEntitiesController], _avdeccEntitiesController);
			_systemIdController = new SystemIdController(_avdeccEntitiesController, _avdeccEntitiesController, _networkInterfacesDataStore);
			_masterClockService = new MasterClockService(_avdeccEntitiesController, _systemIdController);
			_gptpGrandmasterMonitorService = new GPTPGrandmasterMonitorService(_avdeccEntitiesController);

			// The message center and its listener-not-locked service read the redundant
			// controller, connections and counters, so they are built after those.
			_messageCenter = new MessageCenterService(_avdeccEntitiesController, _avdeccConnectionsDataStore,
				new MessageCenter.ListenerNotLockedService(_avdeccEntitiesController, _avdeccConnectionsDataStore, _countersDataStore));
			_messageCenter.Subscribe(_streamInfoDataStore);
			_messageCenter.Subscribe(_networkInterfacesDataStore);
			_messageCenter.Subscribe(_masterClockService);
			_messageCenter.Subscribe(_gptpGrandmasterMonitorService);
			// Debug output of the automation layer is routed through the message center.
			_automationLayer.SetDebugLogger(_messageCenter);

			_logger.Info("Online controller service setup complete");
		}

		/// <summary>
		/// Each interface's connections come from its own controller.
		/// </summary>
		private AvdeccConnectionsDataStore CreateConnectionsDataStore(IAvdeccEntitiesController controller, IAvdeccStreamInfoDataStore streamInfoDataStore)
		{
			var connectionsDataStore = new AvdeccConnectionsDataStore(controller);
			connectionsDataStore.SetConnectionsProvider(controller.ConnectionProvider);
			connectionsDataStore.SetStreamInfoDataStore(streamInfoDataStore);
			connectionsDataStore.SetAvbInterfaceInfoProvider(controller.AvbInterfaceInfoProvider);
			connectionsDataStore.SetCountersDatastore(controller.CountersDataStore);
			return connectionsDataStore;
		}

		public IRedundantAvdeccEntitiesController RedundantAvdeccEntitiesController => _avdeccEntitiesController;
		public IAvdeccConnectionsDataStore AvdeccConnectionsDataStore => _avdeccConnectionsDataStore;
		public IChannelMappingsDataStore ChannelMappingsDataStore => _channelMappingsDataStore;
		public IAvdeccStreamInfoDataStore StreamInfoDataStore => _streamInfoDataStore;
		public IMessageCenter MessageCenter => _messageCenter;
		public IAudioClusterDataStore AudioClusterDataStore => _audioClusterDataStore;
		public IAvdeccCountersDataStore CountersDataStore => _countersDataStore;
		public IPendingOperationDataStore PendingOperationsDataStore => _pendingOperationsDataStore;
		public INetworkInterfacesDataStore NetworkInterfacesDataStore => _networkInterfacesDataStore;
		public ISystemIdController SystemIdController => _systemIdController;
		public IFeatureFlagsService FeatureFlagsService => _featureFlagsService;

		/// <summary>
		/// The index is cast to int for the list; an index past the two controllers throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public ushort GetProgId(uint index) => _entitiesControllers[(int)index].ProgId;

		/// <summary>
		/// A controller with another program id replaces the one on that interface, in the
		/// redundant controller and in every data store that the old one fed.
		/// </summary>
		public void SetProgId(uint index, ushort progId)
		{
			var oldController = _entitiesControllers[(int)index];
			// Asking for the current id does nothing: no controller is created or disposed.
			if (oldController.ProgId == progId)
				return;

			// The interface id is read before the swap, so the new controller can be put back on
			// the same interface afterwards.
			var interfaceId = _avdeccEntitiesController.GetInterfaceId(index);
			var controller = _controllerFactory.CreateAvdeccEntitiesController(progId, oldController.ControllerInterface);
			// The automation layer drops the old controller before the new one is added.
			_automationLayer.RemoveController(oldController);
			_automationLayer.AddController(controller);

			// The new controller takes the old one's place at the same index in the redundant
			// controller and in each per-interface slot that the old one supplied.
			_avdeccEntitiesController.ReplaceController((int)index, controller);
			_audioClusterDataStore.ReplaceDatastore((int)index, controller.AudioClusterDataStore);
			_countersDataStore.ReplaceDataStore((int)index, controller.CountersDataStore);
			_channelMappingsDataStore.SetDataStore((int)index, controller.ChannelMappingsDataStore);
			_avdeccConnectionsDataStore.SetConnectionsProvider((int)index, controller.ConnectionProvider);
			_avdeccConnectionsDataStore.SetAvbInterfaceInfoProvider((int)index, controller.AvbInterfaceInfoProvider);
			_avdeccConnectionsDataStore.SetCountersDatastore((int)index, controller.CountersDataStore);
			// The old controller is disposed only after nothing still points at it.
			oldController.Dispose();

			// The new controller goes online on the interface the old one used.
			_avdeccEntitiesController.SetInterfacesId(new Dictionary<uint, string> { { index, interfaceId } });
			// Example: SetProgId(1, 5) replaces the secondary controller and logs "Controller 1
			// now runs with program id 5".
			_logger.Info($"Controller {index} now runs with program id {progId}");
		}

		/// <summary>
		/// Both controllers go offline and are released with the automation layer.
		/// </summary>
		public void Stop()
		{
			// Every interface is set offline before any object is disposed.
			for (uint index = 0; index < _entitiesControllers.Count; index++)
			{
				_avdeccEntitiesController.SetOffline(index);
			}
			// Disposal goes from the redundant controller to the connections store and finally the
			// automation layer that the controllers were registered with.
			_avdeccEntitiesController.Dispose();
			_avdeccConnectionsDataStore.Dispose();
			_automationLayer.Dispose();
			_logger.Info("Online controller service stopped");
		}
	}
}
