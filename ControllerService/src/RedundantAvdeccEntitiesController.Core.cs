using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Collections.ObjectModel;

using ControllerService.ChannelBased;
using ControllerService.Internal;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;

using NLog;
using Sentry;

namespace ControllerService;

public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IPendingOperationDataStore
{
    private readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// One controller per network interface: the primary first, then the secondary. An offline
    /// controller has just one.
    /// </summary>
    private readonly List<IAvdeccEntitiesController> _controllers;

    private IInternalAvdeccConnectionsDataStore _connectionsDataStore;
    private IChannelMappingsDataStore? _channelMappingsDataStore;
    private readonly IAvdeccStreamInfoDataStore _streamInfoDataStore;
    private readonly INetworkInterfacesDataStore _networkInterfacesDataStore;
    private readonly IAudioClusterDataStore _audioClusterDataStore;
    private readonly IFeatureFlagsService _featureFlagsService;
    private readonly IAutomationLayer? _automationLayer;

    /// <summary>
    /// Names of the operations still running, per entity.
    /// </summary>
    private readonly ConcurrentDictionary<ulong, PendingOperationState> _pendingOperations = new();
    private readonly ConcurrentDictionary<ulong, HashSet<string>> _pendingOperationNames = new();

    /// <summary>
    /// How long a command waits for an entity that is not yet discovered.
    /// </summary>
    private static readonly TimeSpan _discoveryTimeout = TimeSpan.FromSeconds(2);

    public event EventHandler<IAvdeccEntity>? EntityDiscovered;
    public event EventHandler<EntityOfflineEventArgs>? EntityOffline;
    public event EventHandler<EntityUpdatedEventArgs>? EntityUpdated;
    public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOnline;
    public event EventHandler<AvdeccControllerEventArgs>? RemoteControllerOffline;
    public event EventHandler<PendingOperationStateChangeEvent>? PendingOperationStateChanged;

    #region Constructors

    /// <summary>
    /// This class has controllers going all the way down. We are going to have a controller that handles all supporting functions, there is one per actual
    /// AVB network. That controller will have a controller per physical NIC on that network. The NIC controller will have a CLIB and OpenAvnu Controller.
    /// Essentially, it is a big chain of command.
    /// </summary>
    public RedundantAvdeccEntitiesController(INetworkInterfacesDataStore networkInterfacesDataStore, Internal.IInternalAvdeccConnectionsDataStore connectionsDataStore,
        IAvdeccStreamInfoDataStore streamInfoDataStore, IAudioClusterDataStore audioClusterDataStore,
        IFeatureFlagsService featureFlagsService, List<IAvdeccEntitiesController> localInterfaces, string? _useController = null,
        IAutomationLayer? _automationLayer = null)
        : base(localInterfaces.Select(controller => (IControllerOnlineStateManager)new ControllerOnlineStateManager(controller, string.Empty, networkInterfacesDataStore)).ToList())
    {
        _networkInterfacesDataStore = networkInterfacesDataStore;
        _connectionsDataStore = connectionsDataStore;
        _streamInfoDataStore = streamInfoDataStore;
        _audioClusterDataStore = audioClusterDataStore;
        _featureFlagsService = featureFlagsService;
        _controllers = localInterfaces;
        this._automationLayer = _automationLayer;

        foreach (var controller in _controllers)
        {
            SubscribeToControllerEvents(controller);
        }

        if (this._automationLayer is not null)
        {
            this._automationLayer.PendingOperationStateChanged += (_, pendingOperation) => SetPendingOperation(pendingOperation);
        }
    }

    #endregion //Constructors

    #region IAvdeccEntitiesDataStore

    public ReadOnlyDictionary<ulong, AvdeccController> GetRemoteControllers()
    {
        var result = new Dictionary<ulong, AvdeccController>();
        foreach (var controller in _controllers)
        {
            foreach (var kvp in controller.GetRemoteControllers())
            {
                // TryAdd keeps the first controller's entry when both report the same remote
                // controller id, so the earlier controller in the list takes precedence on
                // duplicates.
                result.TryAdd(kvp.Key, kvp.Value);
            }
        }

        // Callers get a read-only view over a freshly built dictionary, so later discovery changes
        // are not reflected in it.
        return result.AsReadOnly();
    }

    /// <summary>
    /// Entities seen by any controller, each once; the first controller that sees an entity
    /// gives its view of it.
    /// </summary>
    public ReadOnlyCollection<IAvdeccEntity> GetDiscoveredAvdeccEntities()
    {
        var entities = new Dictionary<ulong, IAvdeccEntity>();
        foreach (var controller in _controllers)
        {
            foreach (var entity in controller.GetDiscoveredAvdeccEntities())
            {
                entities.TryAdd(entity.EntityId, entity);
            }
        }

        return entities.Values.ToList().AsReadOnly();
    }

    ///<inheritdoc/>
    public void PerformActionForDiscoveredEntity(ulong entityId, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
        {
            action(controller, entity);
            return 0u;
        });
    }

    ///<inheritdoc/>
    public uint PerformActionForDiscoveredEntity(ulong entityId, Func<IAvdeccEntitiesController, IAvdeccEntity, uint> action)
    {
        // All controllers are first checked without waiting, so an entity already seen on the
        // secondary side wins over waiting for it on the primary side.
        foreach (var controller in _controllers)
        {
            var result = controller.GetEntity(entityId);
            if (result != null)
            {
                return action(controller, result);
            }
        }

        // No controller knows the entity yet, so wait a little on each in turn; a missing entity
        // blocks for about two seconds a controller before the exception.
        foreach (var controller in _controllers)
        {
            var result = TryGetDiscoveredEntity(controller, entityId, _discoveryTimeout);
            if (result != null)
            {
                return action(controller, result);
            }
        }

        throw new EntityNotFoundException(entityId);
    }

    ///<inheritdoc/>
    public IAvdeccEntity? GetEntity(ulong entityId)
    {
        // The primary controller is asked first; the secondary answers for entities that only it
        // sees.
        foreach (var controller in _controllers)
        {
            var result = controller.GetEntity(entityId);
            if (result != null)
            {
                return result;
            }
        }

        return null;
    }

    /// <summary>
    /// The controller of one interface is replaced, as when its program id changes; the entities
    /// it saw are seen again by the new one.
    /// </summary>
    internal void ReplaceController(int index, IAvdeccEntitiesController controller)
    {
        var oldController = _controllers[index];
        UnsubscribeFromControllerEvents(oldController);
        _controllers[index] = controller;
        SubscribeToControllerEvents(controller);
        ReplaceController(index, new ControllerOnlineStateManager(controller, string.Empty, _networkInterfacesDataStore));
    }

    private static IAvdeccEntity? TryGetDiscoveredEntity(IAvdeccEntitiesController controller, ulong entityId, TimeSpan timeout)
    {
        var deadline = DateTime.UtcNow + timeout;
        IAvdeccEntity? entity;
        while ((entity = controller.GetEntity(entityId)) == null && DateTime.UtcNow < deadline)
        {
            Thread.Sleep(50);
        }

        return entity;
    }

    private void SubscribeToControllerEvents(IAvdeccEntitiesController controller)
    {
        // Mirrors UnsubscribeFromControllerEvents.
        controller.EntityDiscovered += OnEntityDiscovered;
        controller.EntityUpdated += OnEntityUpdated;
        controller.EntityOffline += OnEntityOffline;
        controller.RemoteControllerOnline += OnRemoteControllerOnline;
        controller.RemoteControllerOffline += OnRemoteControllerOffline;
        controller.PendingOperationProvider.PendingOperationStateChanged += (_, pendingOperation) => SetPendingOperation(pendingOperation);
    }

    /// <summary>
    /// An entity seen on a second interface is not new: it is reported as updated.
    /// </summary>
    private void OnEntityDiscovered(object? sender, IAvdeccEntity entity)
    {
        if (_controllers.Any(controller => controller != sender && controller.GetEntity(entity.EntityId) != null))
        {
            EntityUpdated?.Invoke(this, new EntityUpdatedEventArgs(entity, string.Empty));
            return;
        }

        EntityDiscovered?.Invoke(this, entity);
    }

    private void OnEntityUpdated(object? sender, EntityUpdatedEventArgs e)
    {
        EntityUpdated?.Invoke(this, e);
    }

    /// <summary>
    /// An entity goes offline only when no interface sees it any more.
    /// </summary>
    private void OnEntityOffline(object? sender, EntityOfflineEventArgs e)
    {
        var remaining = _controllers.Where(controller => controller != sender)
            .Select(controller => controller.GetEntity(e.EntityId))
            .FirstOrDefault(entity => entity != null);
        if (remaining != null)
        {
            EntityUpdated?.Invoke(this, new EntityUpdatedEventArgs(remaining, string.Empty));
            return;
        }

        _pendingOperationNames.TryRemove(e.EntityId, out _);
        // The entity's pending operations end with it; their end is told now, as their own
        // Finished (a configuration change takes the entity offline and back) no longer is.
        if (_pendingOperations.TryRemove(e.EntityId, out _))
            PendingOperationStateChanged?.Invoke(this, new PendingOperationStateChangeEvent(GetPendingOperationStates(), new PendingOperationEvent(e.EntityId, nameof(EntityOffline), PendingOperationState.Finished)));
        EntityOffline?.Invoke(this, e);
    }

    private void OnRemoteControllerOnline(object? sender, AvdeccControllerEventArgs e)
        => RemoteControllerOnline?.Invoke(this, e);

    private void OnRemoteControllerOffline(object? sender, AvdeccControllerEventArgs e)
        => RemoteControllerOffline?.Invoke(this, e);

    /// <summary>
    /// A discovery request: every entity the controllers see is announced again as updated, so
    /// that subscribers read its current state (cluster names among it).
    /// </summary>
    public void DiscoverRemoteEntities()
    {
        foreach (var entity in GetDiscoveredAvdeccEntities())
        {
            EntityUpdated?.Invoke(this, new EntityUpdatedEventArgs(entity, string.Empty));
        }
    }

    #endregion //IAvdeccEntitiesDataStore

    #region IPendingOperationDataStore

    ///<inheritdoc/>
    public PendingOperationState GetPendingOperationState(ulong entityId)
    {
        // Any pending operation for the entity marks it as processing, whatever state that
        // operation itself reports.
        return _pendingOperations.ContainsKey(entityId)
            ? PendingOperationState.Processing
            : PendingOperationState.Finished;
    }

    ///<inheritdoc/>
    public Dictionary<ulong, PendingOperationState> GetPendingOperationStates()
    {
        var pendingOperations = new Dictionary<ulong, PendingOperationState>(_pendingOperations.Count);
        foreach (var (entityId, operationState) in _pendingOperations)
        {
            // The operation's own state is ignored and every entity with a pending entry is
            // reported as processing; the indexer collapses duplicate entity ids into one entry.
            pendingOperations[entityId] = PendingOperationState.Processing;
        }

        return pendingOperations;
    }

    /// <summary>
    /// An entity is processing from its first running operation until its last one finishes;
    /// only those two changes are reported.
    /// </summary>
    private void SetPendingOperation(PendingOperationEvent pendingOperation)
    {
        var names = _pendingOperationNames.GetOrAdd(pendingOperation.EntityId, _ => new HashSet<string>());
        bool changed;
        lock (names)
        {
            if (pendingOperation.State == PendingOperationState.Processing)
            {
                changed = names.Add(pendingOperation.Name) && names.Count == 1;
                _pendingOperations[pendingOperation.EntityId] = PendingOperationState.Processing;
            }
            else
            {
                changed = names.Remove(pendingOperation.Name) && names.Count == 0;
                if (names.Count == 0)
                    _pendingOperations.TryRemove(pendingOperation.EntityId, out _);
            }
        }

        if (changed)
        {
            PendingOperationStateChanged?.Invoke(this, new PendingOperationStateChangeEvent(GetPendingOperationStates(), pendingOperation));
        }
    }

    /// <summary>
    /// Runs an operation of this controller on the entity, shown as pending while it runs.
    /// </summary>
    private void RunPendingOperation(ulong entityId, string name, Action operation)
    {
        SetPendingOperation(new PendingOperationEvent(entityId, name, PendingOperationState.Processing));
        try
        {
            operation();
        }
        finally
        {
            SetPendingOperation(new PendingOperationEvent(entityId, name, PendingOperationState.Finished));
        }
    }

    #endregion //IPendingOperationDataStore

    #region Data stores

    internal void SetChannelMappingsDataStore(IChannelMappingsDataStore channelMappingsDataStore)
    {
        _channelMappingsDataStore = channelMappingsDataStore;
    }

    #endregion

    #region Entity commands

    public void SetName(ulong entityId, string name)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetName(entityId, name));
    }

    public void Identify(List<ulong> entityIdList, long durationMS)
    {
        foreach (var entityId in entityIdList)
        {
            PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.Identify(entityId, durationMS));
        }
    }

    /// <summary>
    /// The redundant partners of the stream take the same name when updateRedundant is set.
    /// </summary>
    public void SetInputStreamName(ulong entityId, ushort streamIndex, string name, bool updateRedundant)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
        {
            var stream = entity.InputStreams.FirstOrDefault(s => s.Index == streamIndex) ?? throw new StreamNotFoundException();
            foreach (var index in StreamWithPartners(stream, updateRedundant))
            {
                controller.SetInputStreamName(entityId, index, name);
            }
        });
    }

    public void SetOutputStreamName(ulong entityId, ushort streamIndex, string name, bool updateRedundant)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
        {
            var stream = entity.OutputStreams.FirstOrDefault(s => s.Index == streamIndex) ?? throw new StreamNotFoundException();
            foreach (var index in StreamWithPartners(stream, updateRedundant))
            {
                controller.SetOutputStreamName(entityId, index, name);
            }
        });
    }

    private static IEnumerable<ushort> StreamWithPartners(IAvdeccStream stream, bool withPartners)
    {
        yield return stream.Index;
        if (!withPartners)
            yield break;
        foreach (var index in stream.RedundantStreamIndexes)
            yield return index;
    }

    public void SetInputAudioClusterName(List<ulong> entityIdList, ushort clusterIndex, string newName)
    {
        foreach (var entityId in entityIdList)
        {
            PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetInputAudioClusterName(entityId, clusterIndex, newName));
        }
    }

    public void SetOutputAudioClusterName(List<ulong> entityIdList, ushort clusterIndex, string newName)
    {
        foreach (var entityId in entityIdList)
        {
            PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetOutputAudioClusterName(entityId, clusterIndex, newName));
        }
    }

    public void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetClockSource(entityId, clockDomainIndex, clockSourceIndex));
    }

    public void SetConfiguration(ulong entityId, ushort configurationIndex)
    {
        RunPendingOperation(entityId, nameof(SetConfiguration), () =>
            PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetConfiguration(entityId, configurationIndex)));
    }

    public void RequestExclusiveAccess(ulong entityId)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
        {
            if (!controller.Lock(entityId))
                throw new EntityLockedByOtherControllerException(entityId);
        });
    }

    public void ReleaseExclusiveAccess(ulong entityId)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.Unlock(entityId));
    }

    /// <summary>
    /// Every audio unit of every listed entity takes the sampling rate.
    /// </summary>
    public void SetSamplingRate(uint samplingRate, IEnumerable<ulong> entityIdList)
    {
        foreach (var entityId in entityIdList)
        {
            RunPendingOperation(entityId, nameof(SetSamplingRate), () =>
                PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
                {
                    foreach (var audioUnit in entity.AudioUnits.Values)
                    {
                        controller.SetAudioUnitSamplingRate(entityId, audioUnit.Index, samplingRate);
                    }
                }));
        }
    }

    /// <summary>
    /// With restoreConnections, the listener configuration an entity had before the change is
    /// applied again once its rate is set, so its connections come back.
    /// </summary>
    public void SetSampligRates(Dictionary<ulong, uint> samplingRates, bool restoreConnections)
    {
        foreach (var (entityId, samplingRate) in samplingRates)
        {
            var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
            var configuration = restoreConnections ? GetCurrentEntityConfiguration(entity) : null;
            SetSamplingRate(samplingRate, [entityId]);
            if (configuration is not null)
            {
                // Only what the entity listens to is restored; its talker streams keep the
                // formats of the new rate.
                configuration.TalkerConfiguration = null;
                SetEntityConfiguration(entityId, configuration);
            }
        }
    }

    public void SetInputStreamFormat(ulong entityId, ushort streamIndex, ulong streamFormat)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetInputStreamFormat(entityId, streamIndex, streamFormat));
    }

    public void SetOutputStreamFormat(ulong entityId, ushort streamIndex, ulong streamFormat)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetOutputStreamFormat(entityId, streamIndex, streamFormat));
    }

    public void SetOutputStreamPresentationTime(ulong entityId, ushort streamIndex, uint presentationTime)
    {
        var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
        if (entity.OutputStreams.All(stream => stream.Index != streamIndex))
            throw new StreamNotFoundException();

        var configuration = GetCurrentEntityConfiguration(entity);
        configuration.TalkerConfiguration ??= NewTalkerConfiguration();
        configuration.TalkerConfiguration.PresentationTimes[streamIndex] = presentationTime;
        SetEntityConfiguration(entityId, configuration);
    }

    public Task PerformFirmwareUpgrade(ulong entityId, byte[] bytes, IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken = default)
    {
        Task? upgrade = null;
        PerformActionForDiscoveredEntity(entityId, (controller, entity) =>
            upgrade = controller.PerformFirmwareUpgrade(entityId, entity.FirmwareUpgrade, bytes, progressHandle, cancellationToken));
        return upgrade!;
    }

    public void Reboot(ulong entityId)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.Reboot(entityId));
    }

    public void UpdateClockDomainState(IAvdeccEntity d, ClockDomainState clockDomainState)
    {
        if (d.ClockDomainState == clockDomainState)
            return;

        d.ClockDomainState = clockDomainState;
        // Named, unlike a device's own update: the clock service recalculates on those only, so
        // its own result would otherwise start the next recalculation, without end.
        EntityUpdated?.Invoke(this, new EntityUpdatedEventArgs(d, nameof(IAvdeccEntity.ClockDomainState)));
    }

    public void SetNonMilan(ulong entityId)
    {
        var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
        if (entity is IDebugAvdeccEntity debugEntity)
        {
            debugEntity.SetMilanNonCompilant();
            EntityUpdated?.Invoke(this, new EntityUpdatedEventArgs(entity, string.Empty));
        }
    }

    public void SimulateLostUnsolicited(ulong entityId)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SimulateLostUnsolicited(entity));
    }

    public void SetSystemId(ulong entityId, ulong newId, string newName)
    {
        PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.SetSystemId(entityId, newId, newName));
    }

    #endregion //Entity commands

    #region Virtual entities and network state

    public bool LoadVirtualEntity(ushort index, string path, bool binary)
    {
        return _controllers[index].LoadVirtualEntity(path, binary);
    }

    public void UnloadVirtualEntities(ushort index, List<ulong> entityIdList, bool unbindAllStreams)
    {
        var controller = _controllers[index];
        foreach (var entityId in entityIdList)
        {
            if (unbindAllStreams)
            {
                controller.UnbindAllStreams(entityId);
            }
            controller.UnloadVirtualEntity(entityId);
        }
    }

    public bool ExportFullNetworkState(ushort index, string path, bool binary)
    {
        return _controllers[index].ExportFullNetworkState(path, binary);
    }

    /// <summary>
    /// First stage of loading a saved state: reads the file into a preview, applies nothing.
    /// </summary>
    public PreloadEntitiesResult PreloadNetworkState(ushort interfaceIndex, string tempPath)
    {
        return AutomationLayer.PreloadEntities(tempPath);
    }

    /// <summary>
    /// Second stage: each live entity takes the configuration saved for the entity it is matched
    /// with, its connections pointed at the live talkers.
    /// </summary>
    public void SubmitLoadNetworkState(int interfaceIndex, string tempPath, Dictionary<ulong, ulong> entityIdToConfigurationEntityId)
    {
        var preloaded = AutomationLayer.PreloadEntities(tempPath);
        var savedToLive = new Dictionary<ulong, ulong>();
        foreach (var (liveEntityId, savedEntityId) in entityIdToConfigurationEntityId)
        {
            savedToLive[savedEntityId] = liveEntityId;
        }

        foreach (var (liveEntityId, savedEntityId) in entityIdToConfigurationEntityId)
        {
            if (!preloaded.PreloadedEntities.TryGetValue(savedEntityId, out var data))
                continue;

            var configuration = data.EntityConfiguration;
            // Talkers that were not matched keep their saved ids.
            var map = new Dictionary<ulong, ulong>(savedToLive);
            foreach (var connection in configuration.ListenerConfiguration?.Connections ?? [])
            {
                map.TryAdd(connection.TalkerEntityId, connection.TalkerEntityId);
            }
            configuration.ListenerConfiguration?.ReplaceListeners(map);
            SetEntityConfiguration(liveEntityId, configuration, data.EntityConfigurationAppliedCallback);
        }
    }

    #endregion //Virtual entities and network state

    #region Entity configurations

    private IAutomationLayer AutomationLayer => _automationLayer ?? throw new InvalidOperationException("No automation layer");

    private static TalkerConfiguration NewTalkerConfiguration() => new()
    {
        ChannelMappings = new List<ChannelMapping>(),
        PresentationTimes = new Dictionary<ushort, uint>(),
        StreamNames = new Dictionary<ushort, string>(),
        StreamFormats = new Dictionary<ushort, ulong>(),
    };

    private static ListenerConfiguration NewListenerConfiguration(IEnumerable<IAvdeccConnection> connections, IEnumerable<ChannelMapping> mappings, Dictionary<ushort, string> streamNames) => new(
        connections.Select(connection => (IAvdeccConnection)new AvdeccConnection(connection)).ToList(),
        mappings.ToList())
    {
        StreamNames = streamNames,
        DisconnectedStreamFormats = new Dictionary<ushort, ulong>(),
    };

    /// <summary>
    /// The configuration the entity has now, built from the data stores: name, clock source,
    /// cluster names and system, the connections and input mappings of a listener, the output
    /// mappings, stream names, formats and presentation times of a talker.
    /// </summary>
    public EntityConfiguration GetCurrentEntityConfiguration(IAvdeccEntity entity)
    {
        var entityId = entity.EntityId;
        var clusterNames = new Dictionary<ushort, string>();
        foreach (var cluster in _audioClusterDataStore.GetInputAudioClusterNames(entityId).Concat(_audioClusterDataStore.GetOutputAudioClusterNames(entityId)))
        {
            clusterNames[cluster.AvbIndex] = cluster.Name;
        }

        var configuration = new EntityConfiguration(null, null)
        {
            EntityName = entity.Name,
            ClockSource = entity.ClockDomains.FirstOrDefault()?.SelectedClockSource!,
            ClusterNames = clusterNames,
            // A system the entity has not told yet is not part of its configuration.
            DeviceSystemId = entity.SystemId?.SystemId.HasValue == true ? entity.SystemId : null!,
        };

        if (entity.IsListener)
        {
            configuration.ListenerConfiguration = NewListenerConfiguration(
                _connectionsDataStore.GetListenerConnections(entityId),
                _channelMappingsDataStore?.GetInputMappingsForEntity(entityId) ?? [],
                new Dictionary<ushort, string>(_streamInfoDataStore.GetInputStreamNames(entityId)));
        }

        if (entity.IsTalker)
        {
            var talkerConfiguration = NewTalkerConfiguration();
            talkerConfiguration.ChannelMappings = (_channelMappingsDataStore?.GetOutputMappingsForEntity(entityId) ?? []).ToList();
            talkerConfiguration.StreamNames = new Dictionary<ushort, string>(_streamInfoDataStore.GetOutputStreamNames(entityId));
            talkerConfiguration.StreamFormats = new Dictionary<ushort, ulong>(_streamInfoDataStore.GetOutputStreamFormats(entityId));
            configuration.TalkerConfiguration = talkerConfiguration;
        }

        return configuration;
    }

    public void SetEntityConfiguration(ulong entityId, IEntityConfiguration entityConfiguration, Action? appliedCallback = null)
    {
        AutomationLayer.SetEntityConfiguration(entityId, entityConfiguration, null, appliedCallback);
    }

    private void SetEntityConfiguration(ulong entityId, IEntityConfiguration entityConfiguration, List<ulong> relatedEntities)
    {
        AutomationLayer.SetEntityConfiguration(entityId, entityConfiguration, relatedEntities);
    }

    public void ResetEntityConfiguration(ulong entityId)
    {
        AutomationLayer.ResetEntityConfiguration(entityId);
    }

    /// <summary>
    /// Every stream of the entities is unbound and each takes the reset configuration that
    /// PreloadEntityDataFactory builds for it with the options (the name too, when asked).
    /// </summary>
    public void ResetMilanConfiguration(IEnumerable<ulong> entitiesId, ResetPreloadEntityDataOptions resetOptions)
    {
        foreach (var entityId in entitiesId)
        {
            PerformActionForDiscoveredEntity(entityId, (controller, entity) => controller.UnbindAllStreams(entityId));
            var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
            SetEntityConfiguration(entityId, PreloadEntityDataFactory.GetResetPreloadEntityData(entity, resetOptions, _audioClusterDataStore, null).EntityConfiguration);
        }
    }

    #endregion //Entity configurations

    #region Connections

    /// <summary>
    /// Each listener keeps its other connections and takes the new ones, replacing what its
    /// streams were connected to.
    /// </summary>
    public void Bind(List<IAvdeccConnection> avdeccConnections)
    {
        foreach (var listenerConnections in avdeccConnections.GroupBy(connection => connection.ListenerEntityId))
        {
            var listenerEntityId = listenerConnections.Key;
            var listener = GetEntity(listenerEntityId) ?? throw new EntityNotFoundException(listenerEntityId);
            var configuration = GetCurrentEntityConfiguration(listener);
            var listenerConfiguration = configuration.ListenerConfiguration ?? NewListenerConfiguration([], [], new Dictionary<ushort, string>());
            configuration.ListenerConfiguration = listenerConfiguration;

            foreach (var connection in listenerConnections)
            {
                if (listener.InputStreams.All(stream => stream.Index != connection.ListenerStreamIndex))
                    throw new StreamNotFoundException();

                foreach (var existing in listenerConfiguration.Connections.Where(c => c.ListenerStreamIndex == connection.ListenerStreamIndex).ToList())
                {
                    listenerConfiguration.Connections.Remove(existing);
                }
                listenerConfiguration.Connections.Add(new AvdeccConnection(connection));
            }

            var related = listenerConnections.Select(connection => connection.TalkerEntityId).Prepend(listenerEntityId).Distinct().ToList();
            SetEntityConfiguration(listenerEntityId, configuration, related);
        }
    }

    /// <summary>
    /// The talker stream goes to the lowest input stream index that every listener has on its
    /// primary interface.
    /// </summary>
    public void BindFirstCommonStreamOfListeners(List<ulong> listenerEntitiesId, ulong talkerEntityId, ushort talkerStreamIndex)
    {
        var talker = GetEntity(talkerEntityId) ?? throw new EntityNotFoundException(talkerEntityId);
        var talkerStream = talker.OutputStreams.FirstOrDefault(stream => stream.Index == talkerStreamIndex) ?? throw new StreamNotFoundException();

        HashSet<ushort>? commonIndexes = null;
        foreach (var listenerEntityId in listenerEntitiesId)
        {
            var listener = GetEntity(listenerEntityId) ?? throw new EntityNotFoundException(listenerEntityId);
            var indexes = listener.InputStreams
                .Where(stream => stream.AvbInterfaceIndex == talkerStream.AvbInterfaceIndex)
                .Where(stream => StreamFormatHelper.IsCRFStream(stream) == StreamFormatHelper.IsCRFStream(talkerStream))
                .Select(stream => stream.Index);
            if (commonIndexes is null)
                commonIndexes = indexes.ToHashSet();
            else
                commonIndexes.IntersectWith(indexes);
        }

        if (commonIndexes is null || commonIndexes.Count == 0)
            throw new StreamNotFoundException();

        var listenerStreamIndex = commonIndexes.Min();
        var connectionType = StreamFormatHelper.IsCRFStream(talkerStream) ? AvdeccConnectionType.CRF : AvdeccConnectionType.Audio;
        Bind(listenerEntitiesId
            .Select(listenerEntityId => (IAvdeccConnection)new AvdeccConnection(listenerEntityId, listenerStreamIndex, talkerEntityId, talkerStreamIndex, connectionType))
            .ToList());
    }

    public void UnbindListener(ulong entityId, ushort streamIndex)
    {
        UnbindListeners(new Dictionary<ulong, List<uint>> { { entityId, [streamIndex] } });
    }

    /// <summary>
    /// The listed listener streams, and their redundant partners, are marked to unbind in each
    /// listener's configuration.
    /// </summary>
    public void UnbindListeners(Dictionary<ulong, List<uint>> listenersWithStreamIndexes)
    {
        foreach (var (listenerEntityId, streamIndexes) in listenersWithStreamIndexes)
        {
            var listener = GetEntity(listenerEntityId) ?? throw new EntityNotFoundException(listenerEntityId);
            var configuration = GetCurrentEntityConfiguration(listener);
            if (configuration.ListenerConfiguration is not ListenerConfiguration listenerConfiguration)
                continue;

            foreach (var streamIndex in streamIndexes)
            {
                var stream = listener.InputStreams.FirstOrDefault(s => s.Index == streamIndex) ?? throw new StreamNotFoundException();
                foreach (var index in StreamWithPartners(stream, true))
                {
                    listenerConfiguration.MarkToUnbind(listenerEntityId, index);
                }
            }

            SetEntityConfiguration(listenerEntityId, configuration);
        }
    }

    /// <summary>
    /// Each listener drops the mappings of the given channels, and the streams no channel uses
    /// any more.
    /// </summary>
    public void DisconnectListenersChannels(IEnumerable<ulong> entitiesId, IEnumerable<uint> listenerChannels)
    {
        foreach (var listenerEntityId in entitiesId)
        {
            var listener = GetEntity(listenerEntityId) ?? throw new EntityNotFoundException(listenerEntityId);
            var configuration = GetCurrentEntityConfiguration(listener);
            if (configuration.ListenerConfiguration is not ListenerConfiguration listenerConfiguration)
                continue;

            listenerConfiguration.DisconnectChannels(listenerChannels, listener);
            SetEntityConfiguration(listenerEntityId, configuration);
        }
    }

    /// <summary>
    /// Every listener takes the same stream connections, input mappings and formats of its not
    /// connected streams.
    /// </summary>
    public void SetListenersState(IEnumerable<ulong> listenerEntityIds, ListenerStateConfiguration configuration)
    {
        foreach (var listenerEntityId in listenerEntityIds)
        {
            var listener = GetEntity(listenerEntityId) ?? throw new EntityNotFoundException(listenerEntityId);
            var entityConfiguration = GetCurrentEntityConfiguration(listener);
            var previous = entityConfiguration.ListenerConfiguration;

            var listenerConfiguration = NewListenerConfiguration([], configuration.Mappings.Select(mapping => ToChannelMapping(listener, mapping, true)), previous?.StreamNames ?? new Dictionary<ushort, string>());
            foreach (var stream in listener.InputStreams)
            {
                if (configuration.StreamConnections.TryGetValue(stream.Index, out var talkerStream))
                {
                    listenerConfiguration.Connections.Add(new AvdeccConnection(listenerEntityId, stream.Index, talkerStream.EntityId, talkerStream.StreamIndex, StreamFormatHelper.IsCRFStream(stream) ? AvdeccConnectionType.CRF : AvdeccConnectionType.Audio));
                }
                else if (previous?.Connections.Any(connection => connection.ListenerStreamIndex == stream.Index) == true)
                {
                    listenerConfiguration.Connections.Add(previous.Connections.First(connection => connection.ListenerStreamIndex == stream.Index));
                    listenerConfiguration.MarkToUnbind(listenerEntityId, stream.Index);
                }
            }
            listenerConfiguration.DisconnectedStreamFormats = new Dictionary<ushort, ulong>(configuration.NotConnectedStreamFormats);
            entityConfiguration.ListenerConfiguration = listenerConfiguration;

            var related = configuration.StreamConnections.Values.Select(talkerStream => talkerStream.EntityId).Prepend(listenerEntityId).Distinct().ToList();
            SetEntityConfiguration(listenerEntityId, entityConfiguration, related);
        }
    }

    #endregion //Connections

    #region Mappings

    /// <summary>
    /// A relative mapping names the cluster by its global index; the configuration carries the
    /// cluster's descriptor index as well.
    /// </summary>
    private ChannelMapping ToChannelMapping(IAvdeccEntity entity, RelativeChannelMapping mapping, bool input)
    {
        var clusters = input ? entity.InputAudioClusters : entity.OutputAudioClusters;
        var avbIndex = clusters.FirstOrDefault(cluster => cluster.GlobalIndex == mapping.ClusterIndex)?.AvbIndex ?? mapping.ClusterIndex;
        return new ChannelMapping(mapping, avbIndex);
    }

    public void AddStreamPortInputAudioMappings(List<ulong> entityIdList, List<RelativeChannelMapping> mappings)
    {
        foreach (var entityId in entityIdList)
        {
            var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
            var configuration = GetCurrentEntityConfiguration(entity);
            var listenerConfiguration = configuration.ListenerConfiguration ?? throw new InvalidOperationException($"Entity 0x{entityId:X16} is not a listener");
            foreach (var mapping in mappings)
            {
                listenerConfiguration.AddChannelMapping(ToChannelMapping(entity, mapping, true), out _);
            }
            SetEntityConfiguration(entityId, configuration);
        }
    }

    public void RemoveStreamPortInputAudioMappings(List<ulong> entityIdList, List<RelativeChannelMapping> mappings)
    {
        foreach (var entityId in entityIdList)
        {
            var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
            var configuration = GetCurrentEntityConfiguration(entity);
            var listenerConfiguration = configuration.ListenerConfiguration ?? throw new InvalidOperationException($"Entity 0x{entityId:X16} is not a listener");
            foreach (var mapping in mappings)
            {
                var channelMapping = ToChannelMapping(entity, mapping, true);
                foreach (var existing in listenerConfiguration.ChannelMappings
                             .Where(m => m.StreamIndex == channelMapping.StreamIndex && m.StreamChannel == channelMapping.StreamChannel && m.AvbClusterIndex == channelMapping.AvbClusterIndex)
                             .ToList())
                {
                    listenerConfiguration.ChannelMappings.Remove(existing);
                }
            }
            SetEntityConfiguration(entityId, configuration);
        }
    }

    /// <summary>
    /// The talker's output mappings are replaced by the given ones.
    /// </summary>
    public void SetStreamPortOutputAudioMappings(ulong entityId, IEnumerable<RelativeChannelMapping> mappings)
    {
        var entity = GetEntity(entityId) ?? throw new EntityNotFoundException(entityId);
        var configuration = GetCurrentEntityConfiguration(entity);
        configuration.TalkerConfiguration ??= NewTalkerConfiguration();
        configuration.TalkerConfiguration.ChannelMappings = mappings.Select(mapping => ToChannelMapping(entity, mapping, false)).ToList();
        SetEntityConfiguration(entityId, configuration);
    }

    #endregion //Mappings

    #region Clock domains

    /// <summary>
    /// The reference entity runs on its internal clock; each follower listens to the reference's
    /// CRF stream (or to its first stream when it has no CRF stream) and takes that input stream
    /// as its clock source.
    /// </summary>
    public void SelectClockDomainReference(ulong referenceEntityId, ushort domainIndex, List<ulong> followersEntityId, ClockSourceFreq clockSourceFreq)
    {
        var reference = GetEntity(referenceEntityId) ?? throw new EntityNotFoundException(referenceEntityId);
        var referenceDomain = reference.ClockDomains.FirstOrDefault(domain => domain.Index == domainIndex) ?? reference.ClockDomains.First();
        var internalSource = referenceDomain.ClockSources.OfType<InternalClockSource>().FirstOrDefault();
        if (internalSource is not null)
        {
            SetClockSource(referenceEntityId, referenceDomain.Index, internalSource.Index);
        }

        var referenceStream = reference.OutputStreams.FirstOrDefault(StreamFormatHelper.IsCRFStream) ?? reference.OutputStreams.FirstOrDefault();
        if (referenceStream is null)
            return;

        foreach (var followerEntityId in followersEntityId.Where(id => id != referenceEntityId))
        {
            var follower = GetEntity(followerEntityId) ?? throw new EntityNotFoundException(followerEntityId);
            var followerStream = follower.InputStreams.FirstOrDefault(stream => StreamFormatHelper.IsCRFStream(stream) == StreamFormatHelper.IsCRFStream(referenceStream));
            if (followerStream is null)
                continue;

            var connectionType = StreamFormatHelper.IsCRFStream(referenceStream) ? AvdeccConnectionType.CRF : AvdeccConnectionType.Audio;
            Bind([new AvdeccConnection(followerEntityId, followerStream.Index, referenceEntityId, referenceStream.Index, connectionType)]);

            var followerDomain = follower.ClockDomains.FirstOrDefault();
            var streamSource = followerDomain?.ClockSources.OfType<StreamClockSource>().FirstOrDefault(source => source.StreamIndex == followerStream.Index);
            if (followerDomain is not null && streamSource is not null)
            {
                SetClockSource(followerEntityId, followerDomain.Index, streamSource.Index);
            }
        }
    }

    #endregion //Clock domains

    #region Channel-based connections

    /// <summary>
    /// Routes each listener cluster to its talker cluster: the talker cluster is mapped onto a
    /// free channel of a talker stream (or keeps the channel it has), the listener connects an
    /// input stream to that talker stream (or keeps the one already connected to it) and maps the
    /// channel onto its cluster.
    /// </summary>
    public void ConnectChannelBased(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerToTalkerClusterIndexes)
    {
        var plan = PlanChannelBasedConnection(talkerEntityId, listenerEntityIds, listenerToTalkerClusterIndexes);
        if (plan.TalkerChanged)
        {
            SetEntityConfiguration(talkerEntityId, plan.TalkerConfiguration);
        }

        foreach (var (listenerEntityId, configuration) in plan.ListenerConfigurations)
        {
            SetEntityConfiguration(listenerEntityId, configuration, [listenerEntityId, talkerEntityId]);
        }
    }

    /// <summary>
    /// The same plan as ConnectChannelBased, applied to nothing: which clusters cannot be routed,
    /// and whether a listener stream that carries audio now would be connected elsewhere.
    /// </summary>
    public PreviewConnectChannelBasedResult PreviewConnectChannelBased(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerToTalkerClusterIndexes)
    {
        var plan = PlanChannelBasedConnection(talkerEntityId, listenerEntityIds, listenerToTalkerClusterIndexes);
        return new PreviewConnectChannelBasedResult(plan.NotPossible, plan.StreamInterruption);
    }

    private sealed record ChannelBasedPlan(
        EntityConfiguration TalkerConfiguration,
        bool TalkerChanged,
        Dictionary<ulong, IEntityConfiguration> ListenerConfigurations,
        List<ChannelConnection> NotPossible,
        bool StreamInterruption);

    /// <summary>
    /// The channel-based strategies, tried in this order for each cluster to route: a listener
    /// mapping on a connection that already carries the talker cluster, a talker mapping on a
    /// stream the listener already receives, a listener connection to a talker stream that already
    /// carries the cluster, and last a new talker mapping with a new connection.
    /// </summary>
    private List<IConnectChannelsStrategy> ChannelBasedStrategies() =>
    [
        new CreateListenerInputMappingStrategy(_audioClusterDataStore),
        new CreateTalkerMappingToExistingConnectionStrategy(this, _audioClusterDataStore),
        new CreateListenerConnectionToExistingTalkerMappingStrategy(this, _audioClusterDataStore),
        new CreateTalkerMappingAndConnectionStrategy(this, _audioClusterDataStore),
    ];

    private ChannelBasedPlan PlanChannelBasedConnection(ulong talkerEntityId, IEnumerable<ulong> listenerEntityIds, IDictionary<uint, uint> listenerToTalkerClusterIndexes)
    {
        var talker = GetEntity(talkerEntityId) ?? throw new EntityNotFoundException(talkerEntityId);
        var talkerConfiguration = GetCurrentEntityConfiguration(talker);
        talkerConfiguration.TalkerConfiguration ??= NewTalkerConfiguration();
        var talkerConnections = _connectionsDataStore.GetTalkersStreamConnections(talkerEntityId);
        var talkerState = new TalkerState(talker, talkerConfiguration, talkerConnections, _audioClusterDataStore, talkerConfiguration.TalkerConfiguration.ChannelMappings.ToList());
        var strategies = ChannelBasedStrategies();
        var notPossible = new List<ChannelConnection>();
        var configurations = new Dictionary<IAvdeccEntity, IEntityConfiguration>();

        foreach (var listenerEntityId in listenerEntityIds)
        {
            var listener = GetEntity(listenerEntityId) ?? throw new EntityNotFoundException(listenerEntityId);
            var configuration = GetCurrentEntityConfiguration(listener);
            configuration.ListenerConfiguration ??= NewListenerConfiguration([], [], new Dictionary<ushort, string>());
            configurations[listener] = configuration;

            foreach (var (listenerCluster, talkerCluster) in listenerToTalkerClusterIndexes)
            {
                var target = new ChannelConnection(talkerCluster, listenerCluster) { talker = talker, listener = listener };
                if (!strategies.Any(strategy => strategy.Connect(target, talkerState, configurations)))
                {
                    notPossible.Add(target);
                }
            }
        }

        // As for the talker: the audio of its connected streams is interrupted when their
        // mappings change.
        var streamInterruption = talkerConnections.Any() && talkerState.MappingsChanged;
        var listenerConfigurations = configurations.ToDictionary(kvp => kvp.Key.EntityId, kvp => kvp.Value);
        return new ChannelBasedPlan(talkerConfiguration, talkerState.WasModified, listenerConfigurations, notPossible, streamInterruption);
    }

    /// <summary>
    /// The listener configuration with the connection bound: whatever the listener stream was
    /// connected to is replaced.
    /// </summary>
    public IListenerConfiguration CreateBindListenerConfiguration(IListenerConfiguration listenerConfiguration, IAvdeccConnection connection)
    {
        foreach (var existing in listenerConfiguration.Connections.Where(c => c.ListenerStreamIndex == connection.ListenerStreamIndex).ToList())
        {
            listenerConfiguration.Connections.Remove(existing);
        }
        listenerConfiguration.Connections.Add(new AvdeccConnection(connection));
        return listenerConfiguration;
    }

    #endregion //Channel-based connections
}
