/*
 * Wraps one AVDECC controller for the rest of the program and fans its notifications out to a set
 * of data stores. The constructor creates the stores, registers each as an observer of the
 * serialising wrapper, and re-raises the store and online-status events with this object as
 * sender. Commands check the entity store first and are then handed to the wrapper. When an entity
 * loses its registration for unsolicited notifications, it is re-read after a delay. A 25 s
 * watchdog then checks the re-read and retries it once. Virtual entities get a simulated identify
 * and firmware upgrade. Dispose undoes the subscriptions and registrations before disposing the
 * wrapper.
 */
using ControllerService;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;
using System.Collections.ObjectModel;

namespace DrasaZa
{
    /// <summary>
    /// One AVDECC controller on one interface (or the virtual one) and the data stores fed by its
    /// observers; commands go through the serialising LaControllerSafe.
    /// </summary>
    public partial class LaAvdeccEntitiesController
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>How long a simulated lost registration lasts before the entity is read again.</summary>
        private static readonly TimeSpan _unsolicitedRecoveryDelay = TimeSpan.FromSeconds(5);

        public LaAvdeccEntitiesController(ILaController controller, ControllerInterface controllerInterface, IFeatureFlagsService featureFlagsService)
        {
            _controllerInterface = controllerInterface;
            // Only controllers that implement IOnlineStatus report online changes. The
            // subscription goes on the raw controller before it is wrapped, and the lambda
            // re-raises the change with this object as sender.
            if (controller is IOnlineStatus onlineStatus)
                onlineStatus.OnlineStatusChanged += (_, e) => _onlineStatusChanged?.Invoke(this, e);
            _controller = new LaControllerSafe(controller);

            _entitiesDataStore = new LaAvdeccEntitiesDataStore(featureFlagsService);
            _connectionsProvider = new LaAvdeccConnectionsProvider();
            _streamInfoProvider = new LaAvdeccStreamInfoProvider();
            _audioClusterDataStore = new LaAudioClusterDataStore();
            _countersDataStore = new LaAvdeccCountersDatastore();
            _channelMappingsDataStore = new LaAvdeccChannelMappingsDataStore();
            _avbInterfaceInfoProvider = new LaAvbInterfaceInfoProvider();
            _pendingOperationProvider = new PendingOperationProviderAgregator();

            // The store's events are passed on with this object as sender. Dispose removes these
            // same handlers.
            _entitiesDataStore.EntityDiscovered += OnEntityDiscovered;
            _entitiesDataStore.EntityOffline += OnEntityOffline;
            _entitiesDataStore.EntityUpdated += OnEntityUpdated;
            _entitiesDataStore.RemoteControllerOnline += OnRemoteControllerOnline;
            _entitiesDataStore.RemoteControllerOffline += OnRemoteControllerOffline;

            // The observers are kept in _observers so that Dispose can unregister them and the
            // watchdog can make each forget an entity. _pendingOperationProvider is not in this
            // array, so it is never registered here.
            foreach (ControllerObserver observer in new ControllerObserver[]
                     {
                         _entitiesDataStore, _connectionsProvider, _streamInfoProvider, _audioClusterDataStore,
                         _countersDataStore, _channelMappingsDataStore, _avbInterfaceInfoProvider,
                     })
            {
                _controller.RegisterObserver(observer);
                _observers.Add(observer);
            }
        }

        private void OnEntityDiscovered(object? sender, IAvdeccEntity entity) => _entityDiscovered?.Invoke(this, entity);

        private void OnEntityOffline(object? sender, EntityOfflineEventArgs e) => _entityOffline?.Invoke(this, e);

        private void OnRemoteControllerOnline(object? sender, AvdeccControllerEventArgs e) => _remoteControllerOnline?.Invoke(this, e);

        private void OnRemoteControllerOffline(object? sender, AvdeccControllerEventArgs e) => _remoteControllerOffline?.Invoke(this, e);

        /// <summary>
        /// Hands the update on; an entity that lost its registration for unsolicited notifications
        /// is read again: once 15 s have passed since its discovery, after 5 s when virtual, else at once.
        /// </summary>
        private void OnEntityUpdated(object? sender, EntityUpdatedEventArgs e)
        {
            // Subscribers see the update before any recovery is scheduled, and they see it even
            // for entities that are still registered.
            _entityUpdated?.Invoke(this, e);

            var entity = e.Entity;
            // Nothing more is done for a null entity or one that is still registered.
            if (entity == null || entity.UnsolicitedRegisterState == UnsolicitedRegisterState.Registered)
                return;

            // Example: an entity discovered at t=0 that reports a lost registration at t=4 s waits
            // about 11 s. One reporting at t=20 s is refreshed at once, or after 5 s if it is
            // virtual.
            var windowEnd = entity.TimeOfDiscovery.AddSeconds(15);
            if (windowEnd > DateTime.Now)
                Task.Delay(windowEnd - DateTime.Now).ContinueWith(_ => RefreshIfUnchanged(this, entity));
            else if (entity.IsVirtual)
                Task.Delay(_unsolicitedRecoveryDelay).ContinueWith(_ => RefreshIfUnchanged(this, entity));
            else
                RefreshEntity(entity);
        }

        /// <summary>Reads the entity again when the store still holds this same entity.</summary>
        private static void RefreshIfUnchanged(LaAvdeccEntitiesController owner, IAvdeccEntity entity)
        {
            // The check uses reference identity, not the id. If the entity went offline and came
            // back as a new object, or was removed, the delayed refresh does nothing.
            if (ReferenceEquals(owner._entitiesDataStore.GetEntity(entity.EntityId), entity))
                owner.RefreshEntity(entity);
        }

        /// <summary>
        /// Watchdog of a refresh: when the entity was not discovered again since the refresh began,
        /// every observer forgets it and it is read once more.
        /// </summary>
        private void RefreshIfNotRediscovered(IAvdeccEntity entity, AvdeccEntity avdeccEntity, DateTime lastDiscovery)
        {
            // The entity counts as rediscovered only if the store holds a newer TimeOfDiscovery
            // than the one captured when the refresh began. A missing entity (null) is treated as
            // not rediscovered.
            var current = GetEntity(entity.EntityId);
            if (current != null && current.TimeOfDiscovery > lastDiscovery)
                return;
            // This clears the flag that RefreshEntity set, so the entity is no longer shown as
            // enumerating while the retry runs.
            avdeccEntity.EnumerationInProgress = false;
            foreach (var observer in _observers)
                observer.ForgetEntity(avdeccEntity.EntityId, avdeccEntity);
            // The wrapper is called directly, not this.RefreshEntity, so no new watchdog is armed.
            // The refresh is retried at most once.
            _controller.RefreshEntity(avdeccEntity);
        }

        public ControllerInterface ControllerInterface => _controllerInterface;

        public ushort ProgId => _controller.ProgId;

        public ulong ControllerEntityId => _controller.ControllerEntityId;

        public la.avdecc.controller.Controller RawController => _controller.RawController;

        public bool IsOnline => _controller.IsOnline;

        public IAvdeccConnectionsProvider ConnectionProvider => _connectionsProvider;

        public IChannelMappingsDataStore ChannelMappingsDataStore => _channelMappingsDataStore;

        public IAvdeccStreamInfoProvider StreamInfoProvider => _streamInfoProvider;

        public IAudioClusterDataStore AudioClusterDataStore => _audioClusterDataStore;

        public IAvdeccCountersDataStore CountersDataStore => _countersDataStore;

        public IAvbInterfaceInfoProvider AvbInterfaceInfoProvider => _avbInterfaceInfoProvider;

        public IPendingOperationProvider PendingOperationProvider => _pendingOperationProvider;

        public event EventHandler<IAvdeccEntity> EntityDiscovered
        {
            add => _entityDiscovered += value;
            remove => _entityDiscovered -= value;
        }

        public event EventHandler<EntityOfflineEventArgs> EntityOffline
        {
            add => _entityOffline += value;
            remove => _entityOffline -= value;
        }

        public event EventHandler<EntityUpdatedEventArgs> EntityUpdated
        {
            add => _entityUpdated += value;
            remove => _entityUpdated -= value;
        }

        public event EventHandler<AvdeccControllerEventArgs> RemoteControllerOnline
        {
            add => _remoteControllerOnline += value;
            remove => _remoteControllerOnline -= value;
        }

        public event EventHandler<AvdeccControllerEventArgs> RemoteControllerOffline
        {
            add => _remoteControllerOffline += value;
            remove => _remoteControllerOffline -= value;
        }

        public event EventHandler<OnlineStatusChangedEventArgs> OnlineStatusChanged
        {
            add => _onlineStatusChanged += value;
            remove => _onlineStatusChanged -= value;
        }

        public void SetOnline(string interfaceId) => _controller.SetOnline(interfaceId);

        public void SetOffline() => _controller.SetOffline();

        public ReadOnlyDictionary<ulong, AvdeccController> GetRemoteControllers() => _entitiesDataStore.GetRemoteControllers();

        public ReadOnlyCollection<IAvdeccEntity> GetDiscoveredAvdeccEntities() => _entitiesDataStore.GetDiscoveredAvdeccEntities();

        public IAvdeccEntity? GetEntity(ulong entityId) => _entitiesDataStore.GetEntity(entityId);

        public void SetName(ulong entityId, string name)
        {
            // A name for an unknown entity is dropped without a call or an error.
            if (GetEntity(entityId) != null)
                _controller.SetName(entityId, name);
        }

        /// <summary>
        /// For an unknown entity these return false without reaching the controller.
        /// </summary>
        public bool Lock(ulong entityId) => GetEntity(entityId) != null && _controller.Lock(entityId);

        public bool Unlock(ulong entityId) => GetEntity(entityId) != null && _controller.Unlock(entityId);

        /// <summary>Virtual entities have no hardware to blink: the store also simulates the identify for the duration.</summary>
        public void Identify(ulong entityId, long durationMS)
        {
            var entity = GetEntity(entityId);
            if (entity == null)
                return;
            // The identify command is sent for virtual entities too, and the simulation runs
            // alongside it.
            _controller.Identify(entityId, durationMS);
            if (entity.IsVirtual && entity is AvdeccEntity avdeccEntity)
                _entitiesDataStore.TriggerMockIdentify(avdeccEntity, durationMS);
        }

        /// <summary>
        /// Unlike SetName, these stream renames skip the entity check and always reach the
        /// controller.
        /// </summary>
        public void SetInputStreamName(ulong entityId, ushort streamIndex, string name) => _controller.SetInputStreamName(entityId, streamIndex, name);

        public void SetOutputStreamName(ulong entityId, ushort streamIndex, string name) => _controller.SetOutputStreamName(entityId, streamIndex, name);

        /// <summary>The caller names the cluster by its global index; the controller addresses it by its AVB index.</summary>
        public void SetInputAudioClusterName(ulong entityId, ushort clusterIndex, string newName)
        {
            // Find returns null when no cluster has this global index, and the rename is then
            // skipped. Example: a cluster stored with GlobalIndex 3 is renamed under whatever
            // AvbIndex the store recorded for it.
            var cluster = _audioClusterDataStore.GetInputAudioClusterNames(entityId).Find(c => c.GlobalIndex == clusterIndex);
            if (cluster != null)
                _controller.SetAudioClusterName(entityId, cluster.AvbIndex, newName);
        }

        public void SetOutputAudioClusterName(ulong entityId, ushort clusterIndex, string newName)
        {
            var cluster = _audioClusterDataStore.GetOutputAudioClusterNames(entityId).Find(c => c.GlobalIndex == clusterIndex);
            if (cluster != null)
                _controller.SetAudioClusterName(entityId, cluster.AvbIndex, newName);
        }

        public VirtualEntityLoadResult LoadVirtualEntities(string path, bool binary) => _controller.LoadVirtualEntities(path, binary);

        public bool LoadVirtualEntity(string path, bool binary) => _controller.LoadVirtualEntity(path, binary);

        public void LoadEntityFromEntityModelFile(string fileName, ushort numberOfEntities, string entityName, uint configurationIndex, uint? startIndex) =>
            _controller.LoadEntityFromEntityModelFile(fileName, numberOfEntities, entityName, configurationIndex, startIndex);

        public void UnloadVirtualEntity(ulong entityId) => _controller.UnloadVirtualEntity(entityId);

        public bool ExportFullNetworkState(string path, bool binary) => _controller.ExportFullNetworkState(path, binary);

        public void SetClockSource(ulong entityId, ushort clockDomainIndex, ushort clockSourceIndex)
        {
            if (GetEntity(entityId) != null)
                _controller.SetClockSource(entityId, clockDomainIndex, clockSourceIndex);
        }

        public void SetConfiguration(ulong entityId, ushort configurationIndex)
        {
            var entity = GetEntity(entityId);
            if (entity == null)
                return;
            _logger.Info($"{entity.EntityIdStr}: set configuration {configurationIndex}");
            _controller.SetConfiguration(entityId, configurationIndex);
        }

        public IEnumerable<IAvdeccConnection> UnbindAllStreams(ulong entityId, bool waitForUnbind = true) => _controller.UnbindAllStreams(entityId, waitForUnbind);

        public void SetAudioUnitSamplingRate(ulong entityId, ushort audioUnitIndex, uint samplingRate) => _controller.SetAudioUnitSamplingRate(entityId, audioUnitIndex, samplingRate);

        public void SetOutputStreamFormat(ulong entityId, ushort index, ulong streamFormat) => _controller.SetOutputStreamFormat(entityId, index, streamFormat);

        public void SetInputStreamFormat(ulong entityId, ushort index, ulong streamFormat) => _controller.SetInputStreamFormat(entityId, index, streamFormat);

        /// <summary>Virtual entities have no firmware to write: they get the simulated upgrade.</summary>
        public Task PerformFirmwareUpgrade(ulong entityId, FirmwareUpgradeMemoryObject descriptor, byte[] bytes, IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken = default)
        {
            // An unknown entity yields null here, which is not true. So the request goes to the
            // real upgrade path, not the simulation.
            if (GetEntity(entityId)?.IsVirtual == true)
                return RunMockedFirmwareUpdate(progressHandle, cancellationToken);
            return _controller.PerformFirmwareUpgrade(entityId, descriptor, bytes, progressHandle, cancellationToken);
        }

        public void Reboot(ulong entityId) => _controller.Reboot(entityId);

        public void SetSystemId(ulong entityId, ulong newId, string newName) => _controller.SetSystemId(entityId, newId, newName);

        /// <summary>Reads the entity again; while it is being read, the store knows it as being enumerated.</summary>
        public void RefreshEntity(IAvdeccEntity entity)
        {
            // Entities of other types get no enumeration flag and no watchdog.
            if (entity is not AvdeccEntity avdeccEntity)
            {
                _controller.RefreshEntity(entity);
                return;
            }
            avdeccEntity.EnumerationInProgress = true;
            // The clock domain state is reset to unknown so stale leader information is not shown
            // while the entity is re-read.
            avdeccEntity.ClockDomainState = new ClockDomainState(string.Empty, ClockDomainLeaderState.Unknown, false);
            // The discovery time is captured before the request so the watchdog can tell whether a
            // rediscovery happened during the 25 s.
            var lastDiscovery = avdeccEntity.TimeOfDiscovery;
            // The watchdog fires 25 s later whatever the refresh outcome. It acts only if no newer
            // discovery was recorded.
            Task.Delay(25000).ContinueWith(_ => RefreshIfNotRediscovered(entity, avdeccEntity, lastDiscovery));
            _controller.RefreshEntity(entity);
        }

        /// <summary>
        /// Debug: the entity behaves as if it lost its registration for unsolicited notifications;
        /// it is read again after a while, when the store still holds it.
        /// </summary>
        public void SimulateLostUnsolicited(IAvdeccEntity entity)
        {
            if (entity is not IDebugAvdeccEntity debugEntity)
                return;
            // Entities that are not IDebugAvdeccEntity are ignored. The state is changed first so
            // that the reused update path below sees the entity as unregistered.
            debugEntity.SetUnsolicitedRegisterState(UnsolicitedRegisterState.UnregisteredByEntity);
            // This runs the same path as a real update: subscribers are notified and recovery is
            // scheduled according to the discovery window.
            OnEntityUpdated(this, new EntityUpdatedEventArgs(entity, string.Empty));
        }

        /// <summary>A simulated upgrade: uploading, then storing (one run in three fails there), then verifying.</summary>
        private static async Task RunMockedFirmwareUpdate(IProgress<FirmwareUpgradeProgressData> progressHandle, CancellationToken cancellationToken)
        {
            var stepDelay = TimeSpan.FromSeconds(1.0);
            var uploadingTime = TimeSpan.FromSeconds(20.0);
            var storingTime = TimeSpan.FromSeconds(10.0);

            // The loop runs from step 0 to 20 inclusive. That gives 21 reports from 0 % to 100 %
            // with a 1 s pause after each, about 21 s in all.
            for (var step = 0; step <= uploadingTime.TotalSeconds; step++)
            {
                // Cancellation is checked before each report. It is also observed by the delay, so
                // a cancelled token ends the task with an OperationCanceledException.
                cancellationToken.ThrowIfCancellationRequested();
                progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Uploading, Percent(step, uploadingTime)));
                await Task.Delay(stepDelay, cancellationToken);
            }

            // The outcome is drawn once per run, before storing begins. About one run in three
            // fails.
            var simulateFailure = Random.Shared.Next() % 3 == 0;
            // Steps 0 to 10 report storing progress in 10 % increments.
            for (var step = 0; step <= storingTime.TotalSeconds; step++)
            {
                cancellationToken.ThrowIfCancellationRequested();
                progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Storing, Percent(step, storingTime)));
                // A failing run reports 10 % storing, then StoreError at 0 %, then faults the
                // task. Verification and Complete are never reported.
                if (step == 1 && simulateFailure)
                {
                    progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.StoreError, 0f));
                    throw new ApplicationException("Simulated firmware store failure");
                }
                await Task.Delay(stepDelay, cancellationToken);
            }

            // Complete is reported only after both loops finish without cancellation or a
            // simulated failure.
            progressHandle.Report(new FirmwareUpgradeProgressData(FirmwareUpgradeProgressState.Complete, 100f));
        }

        /// <summary>
        /// Example: step 10 of 20 s gives 50. The Min keeps the result at or below 100 if a step
        /// ever passes the total.
        /// </summary>
        private static float Percent(int step, TimeSpan total) => (float)Math.Min(100.0, step * 100.0 / total.TotalSeconds);

        protected virtual void Dispose(bool disposing)
        {
            // A second call does nothing, so Dispose is safe to call more than once.
            if (_disposedValue)
                return;
            if (disposing)
            {
                // The store events are detached first so no notification is re-raised while the
                // observers and controller are torn down.
                _entitiesDataStore.EntityDiscovered -= OnEntityDiscovered;
                _entitiesDataStore.EntityOffline -= OnEntityOffline;
                _entitiesDataStore.EntityUpdated -= OnEntityUpdated;
                _entitiesDataStore.RemoteControllerOnline -= OnRemoteControllerOnline;
                _entitiesDataStore.RemoteControllerOffline -= OnRemoteControllerOffline;
                // Each observer is unregistered before the list is cleared and before the wrapper
                // that holds the registrations is disposed.
                foreach (var observer in _observers)
                    _controller.UnregisterObserver(observer);
                _observers.Clear();
                _controller.Dispose();
            }
            // When disposing is false, nothing is released; the object is only marked disposed.
            _disposedValue = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // Managed cleanup is already done, so the finalizer is suppressed.
            GC.SuppressFinalize(this);
        }
    }
}
