/*
 * Keeps one AutomationController per registered LaAvdeccEntitiesController and sends entity
 * configurations to the automation whose controller sees the entities involved. Each automation
 * has an observer. Its blocked and status events pass through the two handlers, and its
 * pending-operation events through a lambda; all are re-raised from this class with itself as
 * sender. The last requested configuration of each entity is stored so it can be reapplied in
 * three cases: on rediscovery on the primary interface, when mirroring onto an online secondary
 * interface, or on retry once missing talkers appear. It is dropped on reset, on some time-outs,
 * and when an entity leaves a non-secondary controller and the secondary one does not see it.
 * Preloading reads a saved network state file into preview data and converted configurations.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ControllerService;
using la;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity.model;
using la.avdecc.entity.model.jsonSerializer;
using la.atdeccAutomation;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;
using System;

namespace DrasaZa {

/// @brief Configuration manager class
public class LaAutomationLayer : IAutomationLayer, IPendingOperationProvider, IDisposable {

	private NLog.Logger _logger;

    public LaAutomationLayer()
    {

		this._ctrlToAutomation				= new Dictionary<LaAvdeccEntitiesController, AutomationController>();
		this._configurationObservers		= new Dictionary<LaAutomationControllerObserver, AutomationController>();

		this._lastConfiguration = new Dictionary<ulong, IEntityConfiguration>();
		this._configurationAppliedCallbacks = new ConcurrentDictionary<ulong, Action>();

	}

	/// <summary>
	/// Returns the automation of the first controller, in dictionary enumeration order, that
	/// currently sees every listed id. An empty list matches the first registered controller, and
	/// null means no controller sees them all.
	/// </summary>
	public AutomationController? FindAutomationControllerForAllEntities(IEnumerable<ulong> controllerLists)
	{
		foreach (var (ctrl, value) in this._ctrlToAutomation)
		{
			if (controllerLists.All(id => ctrl.GetEntity(id) != null))
				return value;
		}

		return null;
	}

	public void RegisterControllers(IReadOnlyList<IAvdeccEntitiesController> controllers)
	{
		foreach (var controller in controllers)
		{
			this.AddController(controller);
		}
	}

	/// <summary>
	/// Controllers of any other type are ignored. The observer and the controller both map to the
	/// same automation through the two dictionaries, which RemoveController and Dispose use to find
	/// and detach them.
	/// </summary>
	public void AddController(IAvdeccEntitiesController controller)
	{
		if (controller is not LaAvdeccEntitiesController laCtrl)
			return;

		var obs = this.CreateObserver(laCtrl.ControllerInterface);
		var automation = AutomationController.create();
		this._configurationObservers[obs] = automation;

		this._ctrlToAutomation[laCtrl] = automation;
		this._ctrlToAutomation[laCtrl].registerObserver(obs, false); //It's never promiscuous

		laCtrl.OnlineStatusChanged += OnControllerOnlineStatusState;

		// The handler subscribed above only acts on later status changes, so a controller that is
		// already online gets its automation started here.
		if (laCtrl.IsOnline)
		{
			this._ctrlToAutomation[laCtrl].setOnline(laCtrl.RawController);
		}

		// Rediscovery on the primary interface reapplies the stored configuration. The TryGetValue
		// makes the handler do nothing once the controller is no longer in the map.
		laCtrl.EntityDiscovered += (s, e) => 
		{
			if (laCtrl.ControllerInterface == ControllerInterface.Primary && _lastConfiguration.TryGetValue(e.EntityId, out var config) &&
				this._ctrlToAutomation.TryGetValue(laCtrl, out var ownAutomation))
			{
				ownAutomation.setEntityConfiguration(new la.avdecc.UniqueIdentifier(e.EntityId), ConfigurationConverter.Convert(config));
			}
		};

		// The offline controller has no secondary either: an entity unloaded there takes its
		// configuration with it, so a reload of the same entity keeps the state it is loaded with.
		if (laCtrl.ControllerInterface != ControllerInterface.Secondary)
		{
			laCtrl.EntityOffline += (s, eventArg) => 
			{
				if (!_ctrlToAutomation.ContainsKey(laCtrl))
					return;

				// Only one secondary controller is looked up; if several are registered, the first
				// found is used.
				LaAvdeccEntitiesController? secondaryController = _ctrlToAutomation.Keys
					.FirstOrDefault(ctrl => ctrl.ControllerInterface == ControllerInterface.Secondary);

				// Moves the entity's stored configuration onto the secondary interface when that
				// interface is online and still sees the entity.
				if (secondaryController != null && secondaryController.IsOnline && secondaryController.GetEntity(eventArg.EntityId) != null &&
					_lastConfiguration.TryGetValue(eventArg.EntityId, out var newConfig))
				{
					_ctrlToAutomation[secondaryController].setEntityConfiguration(new la.avdecc.UniqueIdentifier(eventArg.EntityId), ConfigurationConverter.Convert(newConfig));
				}

				// The stored configuration is kept only while the secondary still sees the entity;
				// with no secondary controller at all it is always dropped.
				if (secondaryController?.GetEntity(eventArg.EntityId) == null)
				{
					_lastConfiguration.Remove(eventArg.EntityId);
				}

				// Removal from this controller's automation runs on a worker task and re-checks
				// the map, since the controller may have been removed by then.
				Task.Run(() =>
				{
					if (this._ctrlToAutomation.TryGetValue(laCtrl, out var ownAutomation))
						ownAutomation.removeEntityConfiguration(new la.avdecc.UniqueIdentifier(eventArg.EntityId));
				});
			};
		}
	}

	public void RemoveController(IAvdeccEntitiesController controller)
	{
		if (controller is not LaAvdeccEntitiesController laCtrl)
			return;

		// The indexer throws if the controller was never added. The automation is taken offline
		// before handlers are detached and it is disposed.
		var automationController = this._ctrlToAutomation[laCtrl];
		automationController.setOffline();
		controller.OnlineStatusChanged -= OnControllerOnlineStatusState;

		this._ctrlToAutomation.Remove(laCtrl);

		// The observer is found by its automation value, since the observer map is keyed by
		// observer.
		var obs = this._configurationObservers.FirstOrDefault(pair => ((object)pair.Value).Equals(automationController)).Key;
		this._configurationObservers.Remove(obs);

		obs.EntityConfigurationBlockedStateChanged -= HandleEntityConfigurationBlockedStateChanged;
		obs.EntityConfigurationStatusChanged -= HandleEntityConfigurationStatusChanged;

		automationController.Dispose();
	}

	public void UnregisterControllers(IReadOnlyList<IAvdeccEntitiesController> controllers)
	{
		foreach (var controller in controllers)
		{
			this.RemoveController(controller);
		}
	}

	/// <summary>
	/// Senders that are not registered controllers are ignored, so status events arriving after
	/// removal have no effect.
	/// </summary>
	void OnControllerOnlineStatusState(object? sender, ControllerService.OnlineStatusChangedEventArgs e)
	{
		if (sender == null)
			return;

		if (sender is not LaAvdeccEntitiesController controller)
			return;

		if (!_ctrlToAutomation.TryGetValue(controller, out var automation))
			return;

		if (e.IsOnline)
		{
			automation.setOnline(controller.RawController);
		} else {
			automation.setOffline();
		}
	}

	private void HandleEntityConfigurationBlockedStateChanged(object? sender, EntityConfigurationBlockedEvent e)
	{
		var laObserver = sender as LaAutomationControllerObserver;
		// A sender of another type leaves automationLayer null, so only the retry through another
		// controller and the re-raise can still act.
		AutomationController? automationLayer = laObserver != null ? this._configurationObservers[laObserver] : null;

		// Waiting for entities: the configuration is retried on one controller that sees the
		// entity and every pending entity. If none does, the configuration is applied without the
		// connections to the missing talkers on the controller that reported the block; the stored
		// configuration keeps them.
		if (e.Reason == EntityConfigurationBlockedReason.WaitingForEntities && _lastConfiguration.TryGetValue(e.EntityId, out var config))
		{
			// For entity 0x10 waiting on talkers 0x20 and 0x30 the list is [0x10, 0x20, 0x30], and
			// only a controller seeing all three qualifies.
			List<ulong> entitiesInvolved = new List<ulong>() { e.EntityId };
			entitiesInvolved.AddRange(e.PendingReasonEntities);

			var automationForAllEntities = FindAutomationControllerForAllEntities(entitiesInvolved);
			if (automationForAllEntities != null)
			{
				automationForAllEntities.setEntityConfiguration(new la.avdecc.UniqueIdentifier(e.EntityId), ConfigurationConverter.Convert(config));
			}
			else if (config.ListenerConfiguration != null)
			{
				// Picks connections fed by a pending talker, e.g. listener stream 2 from talker
				// 0x20, so key 2 is removed below.
				var connections = new List<IAvdeccConnection>(config.ListenerConfiguration.Connections.Where((connection) => {
					return e.PendingReasonEntities.Contains(connection.TalkerEntityId);
				}));

				var configuration = ConfigurationConverter.Convert(config);
				foreach (var connection in connections) 
				{
					// Left out of the converted copy only, so the last known configuration keeps
					// the connections for when those talkers return.
					configuration.listenerConfiguration?.talkerIdentifications.Remove(connection.ListenerStreamIndex);
				}

				// Applied on the reporting observer's automation, on a worker task.
				Task.Run(() => automationLayer?.setEntityConfiguration(new la.avdecc.UniqueIdentifier(e.EntityId), configuration));
			}
		}

		// A timed-out entity is cleared only from the reporting automation; the stored
		// configuration is left to the status handler.
		if (e.Reason == EntityConfigurationBlockedReason.EntityTimedOut)
		{
			automationLayer?.removeEntityConfiguration(new la.avdecc.UniqueIdentifier(e.EntityId));
		}

		// Re-raised with this layer as sender whichever branch ran.
		this.EntityConfigurationBlockedStateChanged?.Invoke(this, e);
	}

    private void HandleEntityConfigurationStatusChanged(object? sender, EntityConfigurationStatusChanged e)
    {
		IEntityConfiguration? config = null;

		// Holds the first secondary controller, or null when none is registered.
		var laController = this._ctrlToAutomation.Keys.FirstOrDefault(ctrl => ctrl.ControllerInterface == ControllerInterface.Secondary);

		if (sender is LaAutomationControllerObserver observer)
		{
			// A time-out on the primary, or on any interface when no secondary is online, forgets
			// the stored configuration; a time-out on an online secondary keeps it.
			if (e.status == EntityConfigurationStatus.TimedOut &&
				(observer.ControllerInterface == ControllerInterface.Primary || laController == null || !laController.IsOnline))
			{
				_lastConfiguration.Remove(e.EntityId);
			}
			else if (e.status == EntityConfigurationStatus.Error &&
				observer.ControllerInterface == ControllerInterface.Primary && laController != null && laController.IsOnline &&
				_lastConfiguration.TryGetValue(e.EntityId, out config))
			{
				this._ctrlToAutomation[laController].setEntityConfiguration(new la.avdecc.UniqueIdentifier(e.EntityId), ConfigurationConverter.Convert(config));
			}
			else if (e.status == EntityConfigurationStatus.Applied &&
				observer.ControllerInterface == ControllerInterface.Primary && laController != null && laController.IsOnline &&
				_lastConfiguration.TryGetValue(e.EntityId, out config))
			{
				this._ctrlToAutomation[laController].setEntityConfiguration(new la.avdecc.UniqueIdentifier(e.EntityId), ConfigurationConverter.Convert(config));
			}
		}

		// The callback fires once, on the first Applied status for the entity from any interface;
		// TryRemove keeps later Applied reports from invoking it again.
		if (e.status == EntityConfigurationStatus.Applied && _configurationAppliedCallbacks.TryRemove(e.EntityId, out var callback))
		{
			callback?.Invoke();
		}

		EntityConfigurationStatusChanged?.Invoke(this, e);
	}

	/// <summary>
	/// Forgets the entity and clears it from every automation, so neither rediscovery nor failover
	/// reapplies it.
	/// </summary>
	public void ResetEntityConfiguration(ulong entityId)
	{
		this._lastConfiguration.Remove(entityId);

		foreach (var automation in this._ctrlToAutomation.Values)
		{
			automation.removeEntityConfiguration(new la.avdecc.UniqueIdentifier(entityId));
		}
	}

    /// <summary>
    /// The configuration is stored before routing, so it is kept even when no controller sees the
    /// entity yet and can be reapplied on primary rediscovery. TryAdd keeps an earlier pending
    /// callback for the same entity and drops the new one.
    /// </summary>
    public void SetEntityConfiguration(ulong entityId, IEntityConfiguration config, List<ulong>? entitiesInvolved, Action? callback)
	{
		this._lastConfiguration[entityId] = config;

		if (callback != null)
			this._configurationAppliedCallbacks.TryAdd(entityId, callback);

		// Without involved entities, the first controller that sees the entity gets the
		// configuration; if none does, nothing is applied now.
		if (entitiesInvolved == null)
		{
			foreach (var (ctrl, automation) in this._ctrlToAutomation)
			{
				if (ctrl.GetEntity(entityId) != null)
				{
					automation.setEntityConfiguration(new la.avdecc.UniqueIdentifier(entityId), ConfigurationConverter.Convert(config));
					return;
				}
			}
			return;
		}

		// When no single controller sees every involved entity, the null path is used; its TryAdd
		// finds the key already present and leaves the callback unchanged.
		var automationLayer = FindAutomationControllerForAllEntities(entitiesInvolved);
		if (automationLayer == null) {
			this.SetEntityConfiguration(entityId, config, null, callback);
			return;
		}

		automationLayer.setEntityConfiguration(new la.avdecc.UniqueIdentifier(entityId), ConfigurationConverter.Convert(config));
	}

	public IEntityConfiguration? GetLastKnownConfiguration(ulong entityId)
	{

		// Returns null when no configuration is stored for the entity.
		this._lastConfiguration.TryGetValue(entityId, out var result);
	
		return result;
	
	}

	public PreloadEntitiesResult PreloadEntities(string path)
	{

		// Parsing uses the first registered automation.
		AutomationController controller = this._ctrlToAutomation.Values.FirstOrDefault();
		var result = atdeccAutomation.getAnsFileInfoFromJsonNetworkState(controller, path, GetJsonSerializerFlags(true), true);

		// The file is read first with BinaryFormat set and read again without it only on a parse
		// error.
		if (result.error == la.avdecc.entity.model.jsonSerializer.DeserializationError.ParseError)
		{
			result = atdeccAutomation.getAnsFileInfoFromJsonNetworkState(controller, path, GetJsonSerializerFlags(false), true);
		}

		if (result.error != la.avdecc.entity.model.jsonSerializer.DeserializationError.NoError)
		{
			// Any other error gives an empty result, with the error cast by numeric value to
			// AnsFileReadError, so the two enums must keep matching values.
			return new PreloadEntitiesResult(new Dictionary<ulong, PreloadedEntityData>(), (ControllerServiceModel.AnsFileReadError)result.error, result.errorMessage);
		}

		var stateEntities = result.fileInfos.ToDictionary(
							kvp => kvp.Key.getValue(),
							kvp => {
								return GetPreloadedEntityDataFromAnsFileInfo(kvp.Key.getValue(), kvp.Value);
							}
						);

		// A file that parses but holds no entities reports FileEmpty.
		return new PreloadEntitiesResult(stateEntities, stateEntities.Count > 0 ? ControllerServiceModel.AnsFileReadError.NoError : ControllerServiceModel.AnsFileReadError.FileEmpty, null);	}

    /// <summary>
    /// Builds the preview of one saved entity and keeps the converted configuration beside it.
    /// </summary>
    private PreloadedEntityData GetPreloadedEntityDataFromAnsFileInfo(ulong entityId, AnsFileInfo ansFileInfo)
    {

				IEntityConfiguration? entityConfiguration = ConfigurationConverter.Convert(entityId, ansFileInfo.entityConfiguration);

				var preview = new ControllerServiceModel.Datastore.Model.PreloadEntityPreview();
				preview.EntityId = entityId;
				preview.EntityModelId = ansFileInfo.entityModelID.getValue();
				preview.Name = ansFileInfo.entityName;
				preview.VendorName = ansFileInfo.vendorName ?? string.Empty;
				preview.ModelType = ansFileInfo.modelName ?? string.Empty;
				preview.MacAddress = MacAddressUtil.MacAddressToUInt64(ansFileInfo.macAddress);
				preview.IsMilanCompilant = ansFileInfo.isMilanCompliant;
				preview.CurrentConfigurationIndex = ansFileInfo.currentConfigurationIndex;
				preview.CurrentSamplingRate = ansFileInfo.currentSamplingRate.getValue();
				preview.IsRedundant = ansFileInfo.isMilanRedundant;

				var boundTalkers = new HashSet<ulong>();

				// Bound talkers are the distinct nonzero talker ids of the listener connections; a
				// missing listener configuration yields an empty set.
				var boundTalkerEntityIds = entityConfiguration?.ListenerConfiguration?.Connections
					?.Select(c => c.TalkerEntityId)
					?.Where(id => id > 0);

				if (boundTalkerEntityIds == null)
					boundTalkerEntityIds = Array.Empty<ulong>();

				foreach (var id in boundTalkerEntityIds)
				{
					boundTalkers.Add(id);
				}

				preview.BoundTalkers = boundTalkers;
				preview.InputClusterIndexes = new HashSet<ushort>(ansFileInfo.inputClusterIndexes);
				preview.OutputClusterIndexes = new HashSet<ushort>(ansFileInfo.outputClusterIndexes);
				preview.InputStreamInfos = MapStreamInputInfos(ansFileInfo.streamInputInfos);
				preview.OutputStreamInfos = MapStreamOutputInfos(ansFileInfo.streamOutputInfos);
				// Expects the conversion above to return a configuration; a null listener
				// configuration gives an empty connection map.
				preview.Connections = MapConnections(entityConfiguration!.ListenerConfiguration);

				return new ControllerServiceModel.Datastore.Model.PreloadedEntityData(preview)
				{
					EntityConfiguration = entityConfiguration
				};
	}

	/// <summary>
	/// Everything adds BinaryFormat to the same base set of options.
	/// </summary>
	private Flags GetJsonSerializerFlags(bool Everything = false)
	{
		var flags = new Flags();
		flags.set(Flag.OptionMilanInfo);
		flags.set(Flag.OptionStaticModel);
		flags.set(Flag.OptionDynamicModel);
		flags.set(Flag.OptionDynamicInfo);
		flags.set(Flag.OptionInformation);
		flags.set(Flag.OptionStatistics);
		flags.set(Flag.SerializeLocalizedStrings);
		flags.set(Flag.ExcludeStreamIdentification);

		if (Everything)
			flags.set(Flag.BinaryFormat);

		return flags;
	}

	public event EventHandler<PendingOperationEvent>? PendingOperationStateChanged;
	public event EventHandler<EntityConfigurationStatusChanged>? EntityConfigurationStatusChanged;
    public event EventHandler<EntityConfigurationBlockedEvent>? EntityConfigurationBlockedStateChanged;

    /// <summary>
    /// The cleanup runs once; a call with disposing false only sets the flag. Observers are
    /// detached and unregistered before each automation is taken offline and disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
					foreach (var (observer, automation) in this._configurationObservers)
					{
						observer.EntityConfigurationBlockedStateChanged -= HandleEntityConfigurationBlockedStateChanged;
						observer.EntityConfigurationStatusChanged -= HandleEntityConfigurationStatusChanged;
						automation.unregisterObserver(observer);
					}

					this._configurationObservers.Clear();

					foreach (var (_, automation) in this._ctrlToAutomation)
					{
						automation.setOffline();
						automation.Dispose();
					}

					this._ctrlToAutomation.Clear();
				}

                _disposedValue = true;
            }
        }

        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

		private bool _disposedValue;

	private IMessageCenterDebugLogger? _debugLogger;

	/// <summary>
	/// The logger is kept for observers created later and pushed to existing ones; a null here
	/// clears it on existing observers, while CreateObserver skips a null logger.
	/// </summary>
	public void SetDebugLogger(IMessageCenterDebugLogger? debugLogger)
	{
		this._debugLogger = debugLogger;

		foreach (var cfgObs in this._configurationObservers.Keys)
		{
			cfgObs.SetDebugLogger(this._debugLogger);
		}
	}


	/// <summary>
	/// Each registered controller maps to its automation; _configurationObservers maps that
	/// controller's observer to the same automation.
	/// </summary>
	private readonly Dictionary<LaAvdeccEntitiesController, AutomationController> _ctrlToAutomation;
	private readonly Dictionary<LaAutomationControllerObserver, AutomationController> _configurationObservers;

	/// <summary>
	/// Last configuration requested per entity, kept apart from the automations so it can be
	/// reapplied on rediscovery, failover or retry.
	/// </summary>
	private readonly Dictionary<ulong, IEntityConfiguration> _lastConfiguration;
	/// <summary>
	/// At most one pending callback per entity, removed when it fires on Applied.
	/// </summary>
	private readonly ConcurrentDictionary<ulong, Action> _configurationAppliedCallbacks;

    /// <summary>
    /// Subscribes the two handlers and re-raises pending-operation events with this layer as
    /// sender.
    /// </summary>
    LaAutomationControllerObserver CreateObserver(ControllerService.ControllerInterface controllerInterface)
    {
        var observer = new LaAutomationControllerObserver(controllerInterface);

		if (this._debugLogger != null)
			observer.SetDebugLogger(this._debugLogger);

		observer.EntityConfigurationBlockedStateChanged += HandleEntityConfigurationBlockedStateChanged;
		observer.EntityConfigurationStatusChanged += HandleEntityConfigurationStatusChanged;
        observer.PendingOperationStateChanged += (sender, operationEvent) => 
        {
			this.PendingOperationStateChanged?.Invoke(this, operationEvent);
        };
		
		return observer;
	}

	/// <summary>
	/// Fast connections are skipped; the rest are keyed by listener stream index, and ToDictionary
	/// throws on a repeated index.
	/// </summary>
	private Dictionary<ushort, ControllerServiceModel.Datastore.Model.PreloadTalkerStream> MapConnections(ControllerServiceModel.Datastore.Model.IListenerConfiguration? preloadEntityLeafInfo)
	{
		var connections = preloadEntityLeafInfo?.Connections
			.Where(c => c.ConnectionType != AvdeccConnectionType.Fast) // Filter
			.ToDictionary(
				c => c.ListenerStreamIndex, // Key
				c => new ControllerServiceModel.Datastore.Model.PreloadTalkerStream
				{
					EntityId = c.TalkerEntityId,
					StreamIndex = c.TalkerStreamIndex
				} // Value
			);

		return connections ?? new Dictionary<ushort, ControllerServiceModel.Datastore.Model.PreloadTalkerStream>();
	}

	/// <summary>
	/// Keyed by input stream index; the output mapping below has the same shape.
	/// </summary>
	private Dictionary<ushort, ControllerServiceModel.Datastore.Model.PreloadEntityInputStreamInfo> MapStreamInputInfos(AnsStreamInputInfos streamInputInfos)
	{
		return streamInputInfos.ToDictionary(
			entry => entry.Key,
			entry => new ControllerServiceModel.Datastore.Model.PreloadEntityInputStreamInfo
			{
				CurrentFormat = entry.Value.streamFormat.getValue(),
				AvbInterfaceIndex = entry.Value.avbInterfaceIndex,
				RedundantStreamIndexes = entry.Value.redundantStreams.ToHashSet()
			}
		);
	}

	private Dictionary<ushort, ControllerServiceModel.Datastore.Model.PreloadEntityOutputStreamInfo> MapStreamOutputInfos(AnsStreamOutputInfos streamOutputInfos)
	{
		return streamOutputInfos.ToDictionary(
			entry => entry.Key,
			entry => new ControllerServiceModel.Datastore.Model.PreloadEntityOutputStreamInfo
			{
				CurrentFormat = entry.Value.streamFormat.getValue(),
				AvbInterfaceIndex = entry.Value.avbInterfaceIndex,
				RedundantStreamIndexes = entry.Value.redundantStreams.ToHashSet()
			}
		);
	}
}
}
