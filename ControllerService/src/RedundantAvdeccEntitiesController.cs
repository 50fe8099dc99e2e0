using ControllerServiceModel;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Exceptions;
using System.Collections.ObjectModel;
using NLog;
using System.Text.Json;
using ControllerService.Internal;
using System.Collections.Concurrent;
using System.Diagnostics;

namespace ControllerService
{
    /// <summary>
    /// IAvdeccEntitiesController implementation with redundancy management
    /// </summary>
    public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IAvdeccEntitiesDataStore, IPendingOperationDataStore
    {
        #region Private members

        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private static readonly object _lockObject = new();

        private static string _performOnLockedPendingOperationName = "PerformOnLocked";
        private static string _performUnloadVirtualDevicesOperationName = "UnloadVirtualDevices";

        private IInternalAvdeccConnectionsDataStore _connectionsDataStore = default!;
        private IChannelMappingsDataStore _channelMappingsDataStore = default!;

        private IMessageCenterDebugLogger _debugLogger = default!;

        private readonly HashSet<EntityPendingOperation> _pendingOperations = new();

        private readonly IAvdeccStreamInfoDataStore _streamInfoDataStore;
        private readonly INetworkInterfacesDataStore _networkInterfacesDataStore;
        private readonly IAudioClusterDataStore _audioClusterDataStore;
        private readonly IFeatureFlagsService _featureFlagsService;
        private readonly List<IAvdeccEntitiesController> _controllers;

        private readonly IAutomationLayer _automationLayer;

        private readonly Dictionary<ulong, IAvdeccEntitiesController> _lockingControllersForEntity = new(); // Maintain dictionary of which controllers are locking which entity (entity ID )

        // The load entity data state machine is used to track the state of loading entity data in order to propagate it to the partner controller
        private readonly LoadEntityDataStateMachine _loadEntityDataStateMachine = new();
        private readonly Dictionary<ulong, IEntityConfiguration> _lastUsedEntityConfiguration = new();

        #endregion


        #region IAvdeccEntitiesController implementation

        public event EventHandler<IAvdeccEntity>? EntityAdded;
        public event EventHandler<EntityOfflineEventArgs>? EntityOffline;
        public event EventHandler<EntityUpdatedEventArgs>? EntityUpdated;
        public event EventHandler<PendingOperationStateChangeEvent>? PendingOperationStateChange;
        public event EventHandler<AvdeccControllerEventArgs>? DisableVirtualDeviceReceived;
        public event EventHandler<AvdeccControllerEventArgs>? EnableVirtualDeviceReceived;
        #endregion

        #region Constructor

        public RedundantAvdeccEntitiesController(string identifier, ulong entityId, ControllerService.State state, IAutomationLayer automationLayer) : base(identifier, entityId, state)
        {
            // Creates network interface data store locally since this is the first instance of a controller to be created
            _networkInterfacesDataStore = new NetworkInterfacesDataStore(automationLayer);

            // Creates stream Info data store locally since this is the first instance of a controller to be created
            _streamInfoDataStore = new AvdeccStreamInfoDataStore(_networkInterfacesDataStore);

            // Creates audio cluster data store locally since this is the first instance of a controller to be created
            _audioClusterDataStore = new AudioClusterDataStore();

            // Creates feature flags service instance
            _featureFlagsService = new FeatureFlagsService(_networkInterfacesDataStore, identifier);

            // Creates Controllers list so that it is maintained from anywhere inside this controller
            _controllers = new List<IAvdeccEntitiesController>();

            // Register to failover events
            ControllerService.Instance.FindAvdeccController(GetPartnerControllersForEntityId(entityId)).StateChanged += RedundantController_StateChanged;

            _automationLayer = automationLayer;

            // Register as a state change to the automation service in order to run services as needed
            RedundantControllerStateChanged += RedundantController_AutomationLayerRedundantControllerStateChanged;
        }
        #endregion

        #region IAvdeccEntitiesController implementation

        /// <summary>
        /// Returns all entities that are identified by the redundant AVDECC controller instance.
        /// </summary>
        /// <returns>Collection of entities found</returns>
        public ReadOnlyCollection<IAvdeccEntity> GetEntities()
        {
            var allEntities = new Dictionary<string, IAvdeccEntity>();
            lock (m_mutex)
            {
                foreach (var controller in _controllers)
                {
                    try
                    {
                        // Keep as Internal Controller Call to avoid lock dependencies
                        var controllerEntities = controller.GetEntities();
                        foreach (var entity in controllerEntities)
                        {
                            if (!allEntities.ContainsKey(entity.Id.ToString()))
                            {
                                allEntities.Add(entity.Id.ToString(), entity);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        _logger.Error(ex, $"Error retrieving entities from controller {controller.Identifier}");
                    }
                }
            }

            return new ReadOnlyCollection<IAvdeccEntity>(allEntities.Values.ToList());
        }

        /// <summary>
        /// Returns IAvdeccEntity with specified Entity ID.
        /// </summary>
        /// <param name="entityId">ID of the entity to retrieve</param>
        /// <returns>Entity found; null if entity is not found</returns>
        public IAvdeccEntity? GetEntity(ulong entityId)
        {
            if (entityId == 0)
            {
                return null;
            }

            var entities = new List<IAvdeccEntity>();
            List<IAvdeccEntitiesController> controllers;
            lock (m_mutex)
            {
                controllers = new List<IAvdeccEntitiesController>(_controllers);
            }
            foreach (var controller in controllers)
            {
                try
                {
                    if (controller.GetEntity(entityId) is { } entity)
                    {
                        entities.Add(entity);
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "");
                }
            }

            return entities.OrderByDescending(x => x.EntityModelData).FirstOrDefault();
        }

        /// <summary>
        /// Returns true if the entity is locked by the given controller (we have the entity locked).
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="controller"></param>
        /// <returns>True when entity is locked by the given controller</returns>
        public bool IsLocked(ulong entityId, IAvdeccEntitiesController controller)
        {

            HashSet<IAvdeccEntitiesController> controllerSet;
            lock (m_mutex)
            {
                controllerSet = new HashSet<IAvdeccEntitiesController>(_controllers);
                // Only a lock recorded here for this exact controller counts as held locally; any
                // other owner falls through to asking the other controllers.
                if (_lockingControllersForEntity.ContainsKey(entityId) && _lockingControllersForEntity[entityId] is IAvdeccEntitiesController lockingController && lockingController == controller)
                {
                    return true;
                }
            }

            // VELBEVAN-89: Be sure the lock was not acquired by a remote controller.
            controllerSet.RemoveWhere((c) => c.Identifier == controller.Identifier);
            foreach (var c in controllerSet)
            {
                try
                {
                    // An exception from one controller is logged and the loop moves on, so one
                    // unreachable controller never hides a lock seen by another.
                    if (c.IsLocked(entityId, c))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"Error when calling IsLocked on controller {c.Identifier}");
                }
            }

            return false;
        }

        /// <summary>
        /// Locks the specified entity (on controller hosting the entity)
        /// </summary>
        /// <param name="entityId">ID of the entity to lock/unlock</param>
        /// <param name="duration">Duration for the lock</param>
        public void Lock(ulong entityId, uint duration)
        {

            IAvdeccEntity? entity;
            IAvdeccEntitiesController? lockingController;
            List<IAvdeccEntitiesController> controllerList;

            lock (m_mutex)
            {
                controllerList = new List<IAvdeccEntitiesController>(_controllers);
            }

            // 1. Find next non-failed controller, through redundancy priority
            IAvdeccEntitiesController host;
            if (IsCurrentControllerOnline)
            {
                host = this;
            }
            else if (RedundantControllerPartner != null)
            {
                host = RedundantControllerPartner;
            }
            else
            {

                // This is the fallback for when neither this controller nor a partner is online.
                // Controllers are ordered by redundancy index, and the first one that can see the
                // entity is chosen. If none can, host is null and the method throws below.
                host = controllerList
                                .OrderBy(item => item.GetRedundantIndexForEntity(entityId))
                                .Where(item => item.GetEntity(entityId) != null)
                                .OfType<IAvdeccEntitiesController>()
                                .FirstOrDefault()!;
            }
            if (host is null)
            {
                throw new EntityNotFoundException(entityId);
            }

            // 2. Find the actual entity and set it on its controller
            {
                lock (m_mutex)
                {
                    // The entity may not have been discovered on the host yet. At most 5 lookups
                    // are retried, each 1000 ms apart, so a missing entity blocks for about 5
                    // seconds while m_mutex is held.
                    const int maxRetries = 5;
                    var retries = 0;
                    while (host.GetEntity(entityId) is not IAvdeccEntity _e && retries < maxRetries)
                    {
                        _logger.Debug($"Entity {entityId} not found on controller {host.Identifier}. Retrying {retries} of {maxRetries}.");
                        retries++;
                        Thread.Sleep(1000);
                    }
                    entity = host.GetEntity(entityId);
                    _lockingControllersForEntity.TryGetValue(entityId, out lockingController);
                }
                if (entity is null)
                {
                    throw new EntityNotFoundException(entityId, controllerId: host.EntityId);
                }

                // 3. Check if entity is already locked by another controller
                if (lockingController is not null)
                {
                    // if duration=0 (UNLOCK), then if unlocking entity is a partner redundant entity, just make current controller handle the lock
                    if (duration == 0)
                    {
                         _logger.Debug($"Lock/Unlock Entity {entityId} on {Identifier} with duration = {duration}");

                        if (IsRedundantControllerEntity(entityId))
                        {
                            lockingController = host; // Fallback to the first one in case we have multiple
                        }
                        else
                        {
                            throw new EntityLockedException(entityId, lockingController.Identifier);
                        }
                    }
                    else // First acquire on this entity (By the moment)
                    {
                        lockingController = host; // Fallback to the first one in case we have multiple
                    }
                }

                // When no owner is recorded, or a null was recorded by a previous unlock, the host
                // performs the lock.
                lockingController ??= host;

                // Call the selected AvdeccController LockExecuteAndRegisterCallback method to handle entityId lock\unlock.
                var err = lockingController.LockExecuteAndRegisterCallback(entityId,
                    duration,
                    (status, __) =>
                   {
                       // This callback runs only on Success. It records this redundant controller
                       // as the owner, or null on unlock, so later lock checks treat the entity as
                       // held by this node whichever inner controller answered.
                       if (status is ControllerServiceModel.AECPResponseStatus.Success)
                       {
                          // Lock the entity in the current controller (even if it was already locked by another controller)
                          lock (m_mutex)
                          {
                              _lockingControllersForEntity[entityId] = duration > 0 ? this : null!; // NOTE: It is recommended to prevent this instantly in the controller with the LockInfo of the AddressAccess class
                          }
                       }
                   });

                // If the lock call fails, the failure is logged and a lock is not written below, so
                // the map never shows a lock that the device did not confirm. An unlock is written
                // either way.
                if (err != ControllerStatus.Success)
                {
                    _logger.Error($"Failed to call LockExecuteAndRegisterCallback on controller {Identifier}. LockingController : {lockingController.Identifier} on the entity {entityId:X16}");
                }

                // On unlock the entry is set to null rather than removed. Readers must therefore
                // treat a present key with a null value as unlocked; the ContainsKey checks in
                // PerformOnLocked still count it as locked.
                if (err == ControllerStatus.Success || duration == 0)
                {
                    lock (m_mutex)
                    {
                        _lockingControllersForEntity[entityId] = duration > 0 ? lockingController : null!; // NOTE: It is recommended to prevent this instantly in the controller with the LockInfo of the AddressAccess class
                    }
                }
            }
        }

        /// <summary>
        /// Ensures that the entity is not locked by another controller. 
        /// This method should be called before any operation that requires the ownership of the entity.
        /// </summary>
        public void CheckEntityLock(ulong entityId)
        {
            IAvdeccEntitiesController? lockingController;
            IReadOnlyList<IAvdeccEntitiesController> controllers;
            lock (m_mutex)
            {
                controllers = _controllers;
                // The locking controller is read under the mutex but only used outside it. An
                // owner equal to this controller is ignored, because holding our own lock needs no
                // takeover.
                lockingController = _lockingControllersForEntity.TryGetValue(entityId, out var entityLockingController)
                                && entityLockingController is not null
                                && entityLockingController != this
                                    ? entityLockingController : null;
            }

            // May not be known because entity can have its lock acquired by a partner redundant controller, we just need to broadcast the lock
            var foundLockingController = controllers.FirstOrDefault(c => c.IsLocked(entityId, c));

            if (lockingController is not null && lockingController != this)
            {
                _logger.Warn($"CheckEntityLock : TAKE OVER LOCK {lockingController.Identifier} by {Identifier} on entity 0x{entityId:X16}");
                // Duration 0 is passed, so the takeover ends with the local entry set to null and
                // each controller told to take over with zero duration.
                TakeOverLock(entityId, 0);
            }
            else if (foundLockingController is not null)
            {
                _logger.Warn($"CheckEntityLock : TAKE OVER REMOTE LOCK {foundLockingController.Identifier} by {Identifier} on entity 0x{entityId:X16}");
                TakeOverLock(entityId, 0);
            }
        }

        /// <summary>
        /// Unlocks (release lock) any entity locked by the controller.
        /// </summary>
        /// <remarks>
        /// This is a best-effort operation, in case the controller host falls offline. Any further state detection must be handled differently.
        /// </remarks>
        public override void UnlockAll()
        {
            List<ulong> locksToRelease;
            lock (m_mutex)
            {
                // Only entries owned by this instance are released. Entries owned by inner
                // controllers or set to null are left alone. The list is copied under the mutex
                // because Lock writes to the dictionary.
                locksToRelease = _lockingControllersForEntity
                    .Where(lockingEntry => lockingEntry.Value?.Identifier == this.Identifier)
                    .Select(lockEntry => lockEntry.Key)
                    .ToList();
            }

            foreach (var entityId in locksToRelease)
            {
                try
                {
                    // Each release goes through Lock with duration 0. A failure on one entity is
                    // logged and does not stop the others from being released.
                    Lock(entityId, 0);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"Error unlocking entity {entityId}");
                }
            }
        }

        /// <summary>
        /// Acquires a lock on the given entity. Generates a TakeOverLock to all entities controller
        /// </summary>
        /// <param name="entityId">ID of the entity</param>
        /// <param name="duration">Duration for the lock in ms</param>
        public void TakeOverLock(ulong entityId, uint duration)
        {
            List<IAvdeccEntitiesController> controllers;
            lock (m_mutex)
            {
                controllers = new List<IAvdeccEntitiesController>(_controllers);

                // Just update the locking controller to use this controller
                _lockingControllersForEntity[entityId] = duration > 0 ? this : null!;
            }
            // The notification runs outside m_mutex on a snapshot of the controllers, so a
            // callback that re-enters this class cannot deadlock on the mutex.
            controllers.ForEach(c => c.TakeOverLock(entityId, duration));
        }

        #endregion

        #region Pending Operation implementation

        /// <summary>
        /// Returns all pending operations (on entities) that are identified by the redundant AVDECC controller instance or associated virtual devices.
        /// </summary>
        /// <returns>Collection of entities found</returns>
        public ReadOnlyCollection<EntityPendingOperation> GetPendingOperations()
        {
            var operations = new Dictionary<Guid, EntityPendingOperation>();

            lock (m_mutex)
            {
                // Collect all pending operations
                foreach (var op in _pendingOperations)
                {
                    if (!operations.ContainsKey(op.Id))
                    {
                        operations.Add(op.Id, op);
                    }
                }

                // Do the same for all virtual device controllers
                var controllers = new List<IAvdeccEntitiesController>(_controllers);
                foreach (var controller in controllers)
                {
                    if (controller is not RedundantAvdeccEntitiesController redundantController)
                    {
                        continue;
                    }

                    var vdevOperations = redundantController.GetPendingOperations();
                    foreach (var op in vdevOperations)
                    {
                        if (!operations.ContainsKey(op.Id))
                        {
                            operations.Add(op.Id, op);
                        }
                    }
                }
            }

            // Per-entity child operations created for PerformOnLocked are hidden, so callers only
            // see the parent operations. The name match is a substring match.
            return new ReadOnlyCollection<EntityPendingOperation>(operations.Values.Where(_ => !_.Name.Contains(_performOnLockedPendingOperationName)).ToList());
        }

        /// <summary>
        /// Returns pending operation identified by specified ID
        /// </summary>
        /// <param name="operationId">ID of the pending operation to retrieve</param>
        /// <returns>Operation object with status updated right before returning; null if operation is not found</returns>
        public EntityPendingOperation? GetPendingOperation(Guid operationId)
        {
            EntityPendingOperation? foundOp;
            lock (m_mutex)
            {
                // First, search in operations created by this redundant controller
                foundOp =_pendingOperations.FirstOrDefault(op => op.Id == operationId);
                if (foundOp != null)
                {
                    return foundOp;
                }

                // Operation not found, search in operations created by the virtual devices
                var controllers = new List<IAvdeccEntitiesController>(_controllers);
                foreach (var controller in controllers)
                {
                    if (controller is not RedundantAvdeccEntitiesController redundantController)
                    {
                        continue;
                    }

                    foundOp = redundantController.GetPendingOperation(operationId);
                    if (foundOp != null)
                    {
                        return foundOp;
                    }
                }
            }

            return foundOp;
        }

        /// <summary>
        /// Requests cancellation for specified operation
        /// </summary>
        /// <param name="operationId">ID of the pending operation to cancel</param>
        public void CancelPendingOperation(Guid operationId)
        {
            EntityPendingOperation? pendingOp;
            lock (m_mutex)
            {
                pendingOp = _pendingOperations.FirstOrDefault(op => op.Id == operationId);
            }

            if (pendingOp != null)
            {
                // Cancel the operation
                pendingOp.CancelRequest();

                // Prevent the global operation PerformOnLocked to update the Progress information of the current operation
                GetPendingOperation(pendingOp.TaskId)?.ResetProgressInformation();
            }
        }

        /// <summary>
        /// Checks if the operation is locked by another controller or virtual device.
        /// </summary>
        /// <param name="operationId">ID of the pending operation to check</param>
        /// <returns>True if the operation is locked by another controller or virtual device, false otherwise</returns>
        public bool IsOperationLockedElsewhere(Guid operationId)
        {
            // Find the pending operation in the current data stores
            var pendingOp = _pendingOperations.FirstOrDefault(op => op.Id == operationId);
            if (pendingOp == null)
            {
                return false;
            }

            // Check if the entity is locked by another controller or virtual device
            return _lockingControllersForEntity.TryGetValue(pendingOp.EntityId, out var lockingController)
                && (lockingController is not null && lockingController != this);
        }

        /// <summary>
        /// Retrieves the name of the controller that has taken over the pending operation.
        /// </summary>
        /// <param name="operationId">ID of the pending operation</param>
        /// <returns>Name of the controller or virtual device that has taken over the pending operation, null if no controller inside this node has taken over the pending operation</returns>
        public string GetControllerOwnerIdentifierForPendingOperation(Guid operationId)
        {
            // An empty string, not null, is returned when the operation is unknown or is held by
            // this controller.
            if (_pendingOperations.FirstOrDefault(op => op.Id == operationId) is { } pendingOp)
            {
                lock (m_mutex)
                {
                    if (_lockingControllersForEntity.TryGetValue(pendingOp.EntityId, out var lockingController)
                        && lockingController is not null && lockingController != this)
                    {
                        return lockingController.Identifier;
                    }
                }
            }

            // No controller inside this node had taken over the pending operation
            return "";
        }
        #endregion

        #region Async Operations for Aquiring Entities

        /// <summary>
        /// Performs backup operation asynchronously using entities that should be locked at the beginning of the backup.
        /// Entities are locked first and then, backup operation is performed: if any locking fails or is cancelled,
        /// the error is reported immediately (EntityPendingOperationStatus.EntityLockFailed/EntityPendingOperationStatus.OperationCancelled status is assigned to the operation.)
        /// When the locking is completed, BackupRestoreSource.LoadFromBackup method is invoked and if it gets completed successfully
        /// an EntityPendingOperationStatus.Completed status is assigned to the operation, otherwise status is set
        /// to EntityPendingOperationStatus.CompletedWithErrors.
        /// 
        /// The locking the protocol to be used is determined automatically.
        /// 
        /// </summary>
        /// <param name="operationName">String</param>
        /// <param name="entityIds">IEnumerable<ulong></param>
        /// <param name="stepId">String</param>
        /// <param name="backupSource">BackupRestoreSource</param>
        /// <returns>EntityPendingOperation</returns>
        public EntityPendingOperation BackupEntities(string operationName, IEnumerable<ulong> entityIds, string stepId, EntityPendingOperationExecutor<String> backupSource)
        {
            var operation = GetOperationOnLockedEntityAsync(operationName, entityIds, stepId, (status, entity) =>
            {
                if (status == EntityPendingOperationStatus.Completed)
                {
                    // Locking done successfully, let's backup
                    var backupXmlText = backupSource(operationName, status, entity);
                    return backupXmlText is not null ? EntityPendingOperationResult<string>.Success(backupXmlText) : EntityPendingOperationResult<string>.Failure(EntityPendingOperationStatus.CompletedWithErrors, backupXmlText);

                    // NOTE: Lock/Unlock will be done by RestoreCoreAsync/BackupCoreAsync
                }

                return EntityPendingOperationResult<string>.Failure(status, "");
            });

            return operation;
        }

        /// <summary>
        /// Performs restore operation asynchronously using entities that should be locked at the beginning of the restore.
        /// Entities are locked first and then, restore operation is performed: if any locking fails or is cancelled,
        /// the error is reported immediately (EntityLockFailed/OperationCancelled status is assigned to the operation.)
        /// When the locking is completed, BackupRestoreSource.RestoreFromBackup method is invoked and if it gets completed successfully
        /// a Completed status is assigned to the operation, otherwise status is set
        /// to CompletedWithErrors.
        /// 
        /// The locking the protocol to be used is determined automatically.
        /// 
        /// </summary>
        /// <param name="operationName">String</param>
        /// <param name="entityIds">IEnumerable<ulong></param>
        /// <param name="stepId">String</param>
        /// <param name="restoreSource">BackupRestoreSource</param>
        /// <returns>EntityPendingOperation</returns>
        public EntityPendingOperation RestoreEntities<T>(string operationName, IEnumerable<ulong> entityIds, string stepId, EntityPendingOperationExecutor<T> restoreSource)
        {
            var operation = GetOperationOnLockedEntityAsync<T>(operationName, entityIds, stepId, (status, entity) =>
            {
                if (status == EntityPendingOperationStatus.Completed)
                {
                    // Locking done successfully, let's backup
                    var typedResult = restoreSource(operationName, status, entity);
                    return typedResult is not null ? EntityPendingOperationResult<T>.Success(typedResult) : EntityPendingOperationResult<T>.Failure(EntityPendingOperationStatus.CompletedWithErrors);

                    // NOTE: Lock/Unlock will be done by RestoreCoreAsync/BackupCoreAsync
                }

                return EntityPendingOperationResult<T>.Failure(status);
            });

            return operation;
        }

        /// <summary>
        /// Performs an operation asynchronously using entities that should be locked at the beginning of the operation.
        /// Entities are locked first and then, the given operation is performed: if any locking fails or is cancelled,
        /// the error is reported immediately (EntityLockFailed/OperationCancelled status is assigned to the operation.)
        /// When the locking is completed, Operation.PerformOnLocked method is invoked and if it gets completed successfully
        /// a Completed status is assigned to the operation, otherwise status is set
        /// to CompletedWithErrors.
        /// 
        /// The locking the protocol to be used is determined automatically.
        /// 
        /// </summary>
        protected EntityPendingOperation GetOperationOnLockedEntityAsync(string operationName, IEnumerable<ulong> entityIds, string stepId, EntityPendingOperationExecutor operation)
        {
            var result = GetOperationOnLockedEntityAsync<DBNull>(operationName, entityIds, stepId, (status, entity) =>
            {
                if (status == EntityPendingOperationStatus.Completed)
                {
                    // Locking done successfully, let's execute
                    return operation(operationName, status, entity) ? EntityPendingOperationResult<DBNull>.Success(DBNull.Value) : EntityPendingOperationResult<DBNull>.Failure(EntityPendingOperationStatus.CompletedWithErrors);
                }

                return EntityPendingOperationResult<DBNull>.Failure(status);
            });

            return result;
        }

        /// <summary>
        /// Performs an operation asynchronously using entities that should be locked at the beginning of the operation.
        /// Entities are locked first and then, the given operation is performed: if any locking fails or is cancelled,
        /// the error is reported immediately (EntityLockFailed/OperationCancelled status is assigned to the operation.)
        /// When the locking is completed, Operation.PerformOnLocked method is invoked and if it gets completed successfully
        /// a Completed status is assigned to the operation, otherwise status is set
        /// to CompletedWithErrors.
        /// 
        /// The locking the protocol to be used is determined automatically.
        /// 
        /// </summary>
        /// <returns></returns>
        protected EntityPendingOperation GetOperationOnLockedEntityAsync<T>(string operationName, IEnumerable<ulong> entityIds, string stepId, Func<EntityPendingOperationStatus, IAvdeccEntity?, EntityPendingOperationResult<T>> operation)
        {
            IAvdeccEntitiesController[] entityControllers;
            EntityPendingOperation? currentOperation = null;
            EntityPendingOperation? pendingOperationTask = null;
            lock (m_mutex)
            {
                // Get current operation 
                currentOperation = _pendingOperations.FirstOrDefault(op => op.Name == operationName && 
                                                                           op.EntityId == entityIds.First() && 
                                                                           op.Status == EntityPendingOperationStatus.Running);
                // When the operation is reused, the callback is run synchronously, under m_mutex,
                // with the existing operation's status. Only its lock-failure result is inspected.
                if (currentOperation is not null && 
                    operation(currentOperation.Status, currentOperation.Entity) is var result)
                {
                    IsPendingOperationResult(result);
                    return currentOperation;
                }

                // The ids are materialised once, so the entity sequence is not enumerated again
                // inside the background task.
                var entityIdsAsArray = entityIds as ulong[] ?? entityIds.ToArray();
                // Step 1. Find controllers having the locks (or the ones which are up) on entity specified
                entityControllers = _controllers
                                        .OrderByDescending(c => entityIdsAsArray.Max(id => IsCurrentControllerOnline ? c.GetRedundantIndexForEntity(id) : ~c.GetRedundantIndexForEntity(id)))
                                        .ToArray();

                // Create a new pending operation
                var cancellation = new CancellationTokenSource();
                // AddPendingOperation may hand back an existing Initialised operation with the
                // same name instead of creating a new one.
                pendingOperationTask = AddPendingOperation(operationName, entityIdsAsArray.First(), stepId, cancellation);

                // Run performOnLocked pending operation on Entity
                if (pendingOperationTask is not null && currentOperation is null)
                {
                    // Execute the operation
                    var task = Task.Run(() =>
                    {
                        // A separate token source is used for the child operations, so the
                        // caller's source cancels only the parent while the children are checked
                        // through their own tokens.
                        CancellationTokenSource? operationLockedCancellation = new();

                        // Step 2.1. Create a new pending operation
                        var currentTaskId = pendingOperationTask?.Id.ToString() ?? Guid.NewGuid().ToString();
                        // Children are tagged with the parent Id as their stepId.
                        // CancelPendingOperation and the progress reset in PerformOnLocked use
                        // this to find the parent.
                        var pendingOperations = entityIdsAsArray.Select(id => AddPendingOperation(_performOnLockedPendingOperationName, id, currentTaskId, operationLockedCancellation)).ToArray();

                        // Step 2.1. Perform the operation on the given the list of entity (taking the lock if needed) 
                        var result = PerformOnLocked(entityControllers, entityIdsAsArray, pendingOperations, (status, entity) =>
                        {
                            if (status == EntityPendingOperationStatus.Completed)
                            {
                                return operation(status, entity);
                            }
                            return EntityPendingOperationResult<T>.Failure(status);
                        });

                        // Step 3. Finalize
                        {
                            // Operation state should be set before setting entities offline
                            if (!cancellation.IsCancellationRequested)
                            {
                                if (result.IsSuccessful)
                                {
                                    pendingOperationTask.WriteDataPoint(new { Status = "Operation success" });
                                    pendingOperationTask.SetStatus(EntityPendingOperationStatus.Completed, string.Empty);
                                }
                                else
                                {
                                    pendingOperationTask.WriteDataPoint(new { Status = "Operation error", Error = $"{result.Exception?.Message}" });
                                    pendingOperationTask.SetStatus(result.Status ?? EntityPendingOperationStatus.CompletedWithErrors, $"{result.Exception?.Message}");
                                }
                            }
                            else
                            {
                                pendingOperationTask.WriteDataPoint(new { Status = "Operation cancelled" });
                            }

                            _logger.Info($"GetOperationOnLockedEntityAsync(taskName={operationName}, stepId={stepId}): completed task status {pendingOperationTask.Status}");

                            // Inform entity that pending operation has been completed
                            pendingOperationTask.ReportProgress(pendingOperationTask.Progress, performOfflineState: true);
                        }

                        // Operation state should be set before setting entities offline
                        operationLockedCancellation = null;
                        entityIdsAsArray = null!;
                    }, cancellation.Token);
                }
            }

            // Return operation with updated status
            return pendingOperationTask!;
        }

        /// <summary>
        /// Wait for the controllers offline events for the given entities (locks will be kept until completion).
        /// </summary>
        /// <param name="entityIds"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        private EntityPendingOperationResult<T> PerformOnLocked<T>(IAvdeccEntitiesController[] controllerList, IEnumerable<ulong> entityIds, IEnumerable<EntityPendingOperation> pendingOperations, Func<EntityPendingOperationStatus, IAvdeccEntity?, EntityPendingOperationResult<T>> operation)
        {
            Dictionary<ulong, IAvdeccEntity?> entities = new();
            Dictionary<ulong, IAvdeccEntitiesController> controllers = new();
            Dictionary<ulong, EntityPendingOperation> pendingOperationsByEntity = new();

            foreach (var entityId in entityIds)
            {
                // Each entity is bound to the first controller in priority order that can see it.
                // Otherwise controllerList[0] is used, and the entity value may then be null.
                var entityController = controllerList.FirstOrDefault(c => c.GetEntity(entityId) is not null) ?? controllerList[0];
                controllers[entityId] = entityController;
                entities[entityId] = entityController.GetEntity(entityId);
            }

            foreach (var entityOperation in pendingOperations)
            {
                pendingOperationsByEntity[entityOperation.EntityId] = entityOperation;
            }

            var cancellationTokens = pendingOperations.Select(op => op.CancellationToken);
            CancellationTokenSource? cancellationSource = null;
            // The linked source fires when any child operation's token is cancelled. The first
            // token is required, so an empty operation list throws here.
            cancellationSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationTokens.First(), cancellationTokens.Skip(1).ToArray());

            // This check runs from the token registration. It throws when a controller has
            // stopped, when an entity's lock entry is missing, or when cancellation is pending.
            var action = () =>
            {
                HashSet<ulong> lockedEntities;
                lock (m_mutex)
                {
                    lockedEntities = new HashSet<ulong>();
                    foreach (var entityId in entityIds)
                    {
                        if (_lockingControllersForEntity.ContainsKey(entityId))
                        {
                            lockedEntities.Add(entityId);
                        }
                    }
                }

                if (controllers.Values.Any(c => !c.IsRunning))
                {
                    throw new IOException("A controller is stopped"); // New Entities Offline
                }

                // An entry that exists but holds null still counts as locked, because only the key
                // is checked.
                if (lockedEntities.Count() < entityIds.Count())
                {
                    throw new IOException($"Dependent entities have been unlocked (and have been made unavailable) - {entityIds.Count()} entitiy(s) in total"); // New Entities Offline
                }

                if (pendingOperations.Any(op => op.CancellationPending))
                {
                    throw new OperationCanceledException("Pending operation cancelled");
                }
            };
            var registry = cancellationSource!.Token.Register(action);

            // The first controller in priority order is watched for OfflineAll. The handler is
            // detached in finally, so it never outlives this call.
            IAvdeccEntitiesController? adpController = controllerList[0]; // NOTE: Work with at least one controller, NOTE: Should OfflineAll if no adpController
            adpController.OfflineAll += AdpController_OfflineAll;
            // The operation runs only once, on the first entity found. Other entity ids only
            // affect locking and progress, not execution.
            Task<EntityPendingOperationResult<T>> task = Task.Factory.StartNew(() => operation(EntityPendingOperationStatus.Completed, entities.Values.FirstOrDefault()));

            try
            {
                //Task has been scheduled
                if (task.Exception is null)
                {
                    // The '|' does not short-circuit, so both sides are evaluated on each spin. A
                    // token that cannot be cancelled ends the spin at once, and Wait then blocks.
                    SpinWait.SpinUntil(() => !registry.Token.CanBeCanceled | task.IsCompleted);
                    // Waiting on the linked token makes cancellation surface as
                    // OperationCanceledException. That exception is not caught here, so it escapes
                    // after the finally block runs.
                    task.Wait(cancellationSource.Token);
                    if (task.Status == TaskStatus.RanToCompletion)
                    {
                        if (task.Result.Exception is not null)
                        {
                            _logger.Error($"PerformOnLocked failed: {task.Result.Exception}");
                        }

                        return task.Result;
                    }
                }
                else
                {
                    // Database should be considered as offline
                    Operation_Offline(pendingOperations, "Task scheduling failed");
                    return EntityPendingOperationResult<T>.Failure(EntityPendingOperationStatus.CompletedWithErrors, "Can not wait for controller unlock with an error on task scheduling");
                }
            }
            catch (AggregateException aggregateException)
            {
                foreach (var ex in aggregateException.Flatten().InnerExceptions)
                {
                    _logger.Warn(ex, $"{GetType().Name}.PerformOnLocked failed. [EntityOwner: {controllerList.First().Identifier}]");
                }

                // Database should be considered as offline
                Operation_Offline(pendingOperations, "Operation with error on controller unlock");
                return EntityPendingOperationResult<T>.Failure(EntityPendingOperationStatus.CompletedWithErrors, "Can not wait for controller unlock with an error on controller unlock");
            }
            finally
            {
                adpController.OfflineAll -= AdpController_OfflineAll;

                try
                {
                    registry.Unregister();
                }
                catch (Exception ex)
                {
                    _logger.Debug($"Failed to unregister cancellationSource.Token for {controllerList.First().Identifier}; {ex}");
                }

                entities = null!;
                controllers = null!;

                // Restore progress information to all the entity pending operations (EP)
                foreach (var op in pendingOperations)
                {
                    var parentOp = pendingOperationsByEntity.FirstOrDefault(p => p.Value.Id.ToString() == op.TaskId.ToString()).Value;
                    if (parentOp is not null)
                    {
                        // This weights parent progress by the number of children. For example, 60
                        // percent over 3 children gives each child 20.
                        double weightedProgress = parentOp.Progress * (1f / pendingOperations.Count());

                        op.ResetProgressInformation(weightedProgress);
                    }

                    // Inform entity that pending operation has been completed
                    op.ReportProgress(op.Progress, performOfflineState: true);
                    // The entry is removed after it is used, so a parent shared with a later
                    // operation is only applied once.
                    pendingOperationsByEntity.Remove(op.EntityId);
                }
            }

            // This is reached only when the task did not finish with RanToCompletion. Waiting
            // again rethrows the task's fault to the caller.
            task.Wait();
            Debug.Assert(!cancellationSource.Token.IsCancellationRequested);
            return task.Result;

        }

        #endregion

        #region Entity Load/Offline

        /// <summary>
        /// Loads the given entity/entities (downloading descriptor data model from devices) and registers callback to obtain operation progression and completion status.
        /// </summary>
        /// <param name="entityId">Entity ID/MAC address to load.</param>
        public void LoadEntityData(ulong entityId)
        {
            lock (m_mutex)
            {
                // The partner load state is reset on every call, so a previous secondary load
                // never carries over to a new request.
                _loadEntityDataStateMachine.IsSecondaryLoadEntityDataPermitted = EntityDataLoadState.NotStarted;

                // Check for partner controller availability. If not available, load entity data from current controller
                if (RedundantControllerPartner is null || !GetPartnerControllersForEntityId(entityId).Any())
                {
                    // Without a partner, only the local load runs and no configuration is shared.
                    _loadEntityDataStateMachine.CurrentControllerLoadEntityTask = LoadDeviceData(entityId);
                    return;
                }

                // Get the partner controller state outside of the lock to avoid deadlocks between controllers
                var isPartnerControllerOnline = RedundantControllerPartner.IsCurrentControllerOnline;
                var currentEntityConfiguration = GetEntityConfiguration(entityId);

                Task<EntityPendingOperation>? primaryLoadEntityTask, secondaryLoadEntityTask;

                // Load entity data on the primary controller
                primaryLoadEntityTask = _loadEntityDataStateMachine.PrimaryLoadEntityDataTask;

                // Load entity data on the other controller associated with the entity configuration id (typically, the same entity ID but on the second controller)
                if (isPartnerControllerOnline && _lastUsedEntityConfiguration.TryGetValue(entityId, out var lastEntityConfiguration)) // If partner controller is online, and it has been loaded before, share the entity configuration data since we need to wait completion of this task for the connection list
                {
                    // Wait for completion of the entity configuration data load task
                    if (!_loadEntityDataStateMachine.IsEntityConfigurationFullyLoaded)
                    {
                        // Blocking here holds m_mutex until the primary load finishes. Other
                        // callers of this controller wait for that whole time.
                        primaryLoadEntityTask.Wait();
                    }

                    _loadEntityDataStateMachine.IsSecondaryLoadEntityDataPermitted = EntityDataLoadState.Started;
                    secondaryLoadEntityTask = RedundantControllerPartner.LoadDeviceData(entityId);
                    _loadEntityDataStateMachine.SecondaryLoadEntityDataTask = secondaryLoadEntityTask;
                    _loadEntityDataStateMachine.IsEntityConfigurationFullyLoaded = false;
                }
                else
                {
                    // Wait for previous pending operation to complete to avoid conflicts with loading the same entity configuration data (VELBEVAN-1291)
                    if (!_loadEntityDataStateMachine.IsEntityConfigurationFullyLoaded)
                    {
                        // The primary task may be null when nothing has started it yet, and the
                        // null check on it skips the wait.
                        primaryLoadEntityTask?.Wait();
                    }

                    secondaryLoadEntityTask = RedundantControllerPartner.LoadDeviceData(entityId);
                    _loadEntityDataStateMachine.SecondaryLoadEntityDataTask = secondaryLoadEntityTask;
                }

                if (isPartnerControllerOnline)
                {
                    RemoteEntityConfigurationChanged(entityId, loadDataOnly: true);
                }
            }
        }

        /// <summary>
        /// Tries to get given entity offline (without removing descriptor data).
        /// Entity is considered as offline followed by removed from device list.
        /// </summary>
        /// <param name="entityId">Entity ID / MAC address of the entity to get offline.</param>
        public void Offline(ulong entityId)
        {
            var entity = GetEntity(entityId);

            // Keep previous entity descriptor data model for partner controller
            if (entity is AvdeccEntity modifiableLocalEntity)
            {
                // Close may clear ParentEntity, so the parent is saved first and restored
                // afterwards. The configuration is cached for LoadEntityData on the partner.
                var parentEntity = modifiableLocalEntity.ParentEntity;
                modifiableLocalEntity.Close();
                _lastUsedEntityConfiguration[entityId] = modifiableLocalEntity.Configuration; // Backup last entity data
                modifiableLocalEntity.ParentEntity = parentEntity; // Restore parent entity
            }

            // Offline
            IAvdeccEntitiesController? controller;
            lock (m_mutex)
            {
                controller = _controllers.FirstOrDefault(controller => controller.GetEntity(entityId) is not null);
            }

            controller?.Offline(entityId);
        }

        /// <summary>
        /// Unloads all virtual devices on this controller and removes the virtual devices from this controller.
        /// </summary>
        public void UnloadVirtualDevices()
        {
            // Create a new pending operation
            var taskId = Guid.NewGuid().ToString();
            // The operation is created with entity id 0. It reports progress as a percentage; for
            // example, 2 of 4 devices gives 50.
            var pendingOperations = AddPendingOperation(_performUnloadVirtualDevicesOperationName, 0, taskId, new CancellationTokenSource());
            lock (m_mutex)
            {
                var controllerList = new List<IAvdeccEntitiesController>(_controllers);
                var virtualDevices = controllerList.Where(x => x.RedundantControllerState == RedundancyState.VirtualDevice).ToArray();
                var numVdevs = virtualDevices.Length;
                if (numVdevs == 0)
                {
                    _logger.Warn($"No virtual devices to unload on controller {Identifier}");
                    // With no devices the operation is completed at once, and the loop below does
                    // nothing.
                    pendingOperations.SetStatus(EntityPendingOperationStatus.Completed, String.Empty);
                }

                for (var index = 0; index < numVdevs; ++index)
                {
                    var vdev = virtualDevices[index];
                    _logger.Info($"Unloading virtual device {vdev.EntityId.ToString("X16")} on controller {Identifier}");
                    vdev.Offline(vdev.EntityId);
                    // Removal from _controllers is done under m_mutex, while the loop walks a
                    // separate array copy, so removing is safe during iteration.
                    _controllers.Remove(vdev);
                    pendingOperations.ReportProgress((int)(((index + 1) / (float)numVdevs) * 100));
                }

                if (numVdevs != 0)
                {
                    pendingOperations.SetStatus(EntityPendingOperationStatus.Completed, String.Empty);
                }


            }
            GetPendingOperation(pendingOperations.Id);
        }

        /// <summary>
        /// Triggered automatically from reporrted errors. To investigate on the issue.
        /// </summary>
        /// <param name="reason">Defines the reason for the endpoint to be off.</param>
        public override bool CheckAndSetOfflineIfNoReason(string reason)
        {
            // Check if the reason for the endpoint to be offline is normal
            var condition = IsLockingRelated(reason) || reason.Contains("category : End of Sleep");
            var state = !condition ? base.CheckAndSetOfflineIfNoReason(reason) : IsActive;

            // 1. Call mother class which will handle the state and will offline the whole node
            {
                if (state && !condition)
                {
                    _logger.Warn($"Major non-lock error on controller {Identifier}");
                }
            }

            // 2. Make sure pending operations are internally updated
            // If all endpoints are reported offline, then all pending
            // tasks should stop and Pending Operation Entity removed.
            {
                // Behavior to retrive the BackupError / RestoreError, this step is mandatory in order to have access to other events 
                // if all entities are removed because an error has been reported by one entity the other tasks cannot retrieve this error
                var entities = GetEntities();
                // While entities exist, each one is taken offline through the controller that sees
                // it, so its pending operations can still read the error reason.
                if (entities.Count > 0)
                {
                    foreach (var entity in entities)
                    {
                        // NOTE: Offline will be trigered from controller -> Handle Packet -> Controller ErrorMessage -> Offline
                        // NOTE: Disconnect could occur because of REAL disconnection or veriable user selection (commands)
                        IAvdeccEntitiesController? controller;
                        lock (m_mutex)
                        {
                            controller = _controllers.FirstOrDefault(controller => controller.GetEntity(entity.Id) is not null);
                        }

                        controller?.Offline(entity.Id, reason);
                    }
                }
                else
                {
                    lock (m_mutex)
                    {
                        // All entities are offline but Pending operations are still running/waiting
                        foreach (var op in _pendingOperations)
                        {
                            op.WriteDataPoint(new { Status = "Disconnect entity", Error = $"{reason}" });
                            op.Disconnect(op.Id, reason, removeEntityFromAvailableList: true);
                        }

                        // Call internal close to signal it on both controller and if not redundant controller let's trigger EntityOffline event to the UI
                        var errorMessage = reason.Substring(0, reason.LastIndexOf('.') + 1);
                        DispatchToAvdeccEntitiesController(cocoa =>
                        {
                            cocoa.Close($"Error message reported from MSI device : {errorMessage} :  treated as a fail device");
                        });
                    }
                }
            }

            // 3. Inform the controller of reported errors, also the ip interface failures are implicitly included.
            // Z-Link is set to inactive only in case of ip interface / network hardware failures. This is to not keep
            // false-state and to make sure our share of failures is handled.
            if (!condition && CurrentConnectionController is ZLinkAvdeccEntitiesController clinkConnController)
            {
                // Only a real failure (not a lock-related or end-of-sleep reason) deactivates and
                // disposes the current Z-Link connection controller.
                clinkConnController.IsActive = false;
                clinkConnController.BeginDispose();
            }

            // Return state
            return state;
        }
        #endregion

        #region IDisposable  implementation

        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                return;
            }

            RedundantControllerStateChanged -= RedundantController_AutomationLayerRedundantControllerStateChanged;
            // This detaches the handler attached in the constructor. The partner is resolved again
            // from the current _controllers list, so it must resolve to the same controller as it
            // did then.
            ControllerService.Instance.FindAvdeccController(GetPartnerControllersForEntityId(m_entityId)).StateChanged -= RedundantController_StateChanged;

            base.Dispose(disposing);
        }

        #endregion

        #region Private methods

        // Trigger events related to entity updates and reloads
        ushort LoadDeviceData(IAvdeccEntity entity, ulong entityId, bool manualReload = false)
        {
            ushort error;
            lock (m_mutex)
            {
                // Load entity information
                error = LoadDeviceData(entityId, manualReload);
                // The entity parameter is assigned only locally, so the caller's reference is
                // unchanged.
                entity = GetEntity(entityId)!;
            }

            return error;
        }

        // Trigger events related to entity updates and reloads
        ushort LoadDeviceData(IAvdeccEntity entity, ulong entityId, CancellationToken cancellationToken, bool manualReload = false)
        {
            ushort error;
            lock (m_mutex)
            {
                // Load entity information
                error = LoadDeviceData(entityId, cancellationToken, manualReload);
                entity = GetEntity(entityId)!;
            }
            return error;
        }

        // Overrides the internal LoadDeviceData from parent class, in order to perform a check and load data from the virtual device instead, if available
        private ushort LoadDeviceData(ulong entityId, CancellationToken cancellationToken, bool manualReload = false)
        {
            ushort error;
            lock (m_mutex)
            {
                IAvdeccEntitiesController? virtualDevice = GetVirtualDeviceForController(entityId);
                // The cancellation token is not passed on. The virtual device path always loads
                // with manualReload false.
                error = virtualDevice is not null ? virtualDevice.LoadDeviceData(entityId, false) : this.LoadDeviceData(entityId, manualReload);
            }
            return error;
        }

        // Overrides the internal LoadDeviceData from parent class, in order to perform a check and load data from the virtual device to the requester instead, if available
        private ushort LoadDeviceData(ulong entityId, bool manualReload = false)
        {
            ushort error;
            lock (m_mutex)
            {
                IAvdeccEntitiesController? virtualDevice = GetVirtualDeviceForController(entityId);
                if (virtualDevice is not null)
                {
                    virtualDevice.LoadDeviceData(entityId, manualReload);
                    // When a virtual device serves the load, its result is discarded and
                    // ushort.MaxValue is returned. Callers must not read that value as a real load
                    // error.
                    error = ushort.MaxValue;
                }
                else
                {
                    error = base.LoadDeviceData(entityId, manualReload);
                }
            }
            return error;
        }

        // Trigger events related to entity updates and reloads
        void ReportChange(EntityUpdatedEventArgs args)
        {
            EntityUpdated?.Invoke(this, args);
        }

        // Get the mapping for controllers
        IEnumerable<String> GetPartnerControllersForEntityId(ulong entityID)
        {
            List<IAvdeccEntitiesController> controllerList;
            lock (m_mutex)
            {
                controllerList = new List<IAvdeccEntitiesController>(_controllers);
            }
            return controllerList.Select(controller => controller.Identifier).Where(controllerID => this.Identifier != controllerID);
        }

        // Get the mapping for controllers
        IAvdeccEntitiesController? GetPartnerControllerForEntity(ulong entityID)
        {
            lock (m_mutex)
            {
                IEnumerable<String> partnerControllerIDs = GetPartnerControllersForEntityId(entityID);
                // This returns the first controller whose identifier differs from this one. The
                // entity id does not affect the choice.
                return _controllers.FirstOrDefault(controller => partnerControllerIDs.Any(id => id == controller.Identifier));
            }
        }

        /// <summary>
        /// Registers a pending operation/task in _pendingOperations data store and returns it
        /// if operation with same name was not present in the data store: otherwise new operation
        /// is not registered and operation with specified name is returned instead.
        /// </summary>
        /// <param name="operationName">Name of the operation</param>
        /// <param name="cancellationSource">Cancellation token source associated with the operation</param>
        /// <returns>Pending operation associated with given name</returns>
        EntityPendingOperation? AddPendingOperation(String operationName, ulong entityId, String stepId, CancellationTokenSource cancellationSource)
        {
            lock (m_mutex)
            {
                // An Initialised operation with the same name is reused and switched to Running,
                // whatever its entity. A source that is already cancelled always gets a new
                // operation.
                foreach (var operation in _pendingOperations)
                    if (operation.Name == operationName && operation.Status == EntityPendingOperationStatus.Initialised &&
                        !cancellationSource.IsCancellationRequested)
                    {
                        operation.SetStatus(EntityPendingOperationStatus.Running);
                        return operation;
                    }

                var pendingOperation = new EntityPendingOperation(operationName, entityId, cancellationSource, stepId);
                pendingOperation.EntityOffline += PendingOperation_EntityOffline;
                pendingOperation.StatusChanged += PendingOperation_StatusChanged;
                pendingOperation.ProgressChanged += PendingOperation_ProgressChanged;

                // Operations are only ever added to this set here. Nothing in this class removes
                // them, so completed operations stay visible to the lookups.
                _pendingOperations.Add(pendingOperation);
                pendingOperation.SetStatus(EntityPendingOperationStatus.Running);
                return pendingOperation;
            }
        }

        /// <summary>
        /// Updates the status of matching (name and status) pending operations to given status.
        /// </summary>
        /// <param name="operationName">Name of the operation to update the status of</param>
        /// <param name="operationStatus">Status to set to matching operations</param>
        void UpdatePendingOperations(String operationName, EntityPendingOperationStatus operationStatus)
        {
            lock (m_mutex)
            {
                var pendingOperations = _pendingOperations.Where(operation => operation.Status == EntityPendingOperationStatus.Running &&
                                                                              operation.Name == operationName);

                foreach (var operation in pendingOperations)
                    operation.SetStatus(operationStatus);
            }
        }

        /// <summary>
        /// Checks if  result is a pendg operation and takes an action response
        /// </summary>
        private void IsPendingOperationResult<T>(EntityPendingOperationResult<T> result)
        {
            // Only a failure with EntityLockFailed is examined. The branches below just read
            // EntityId and have no further effect.
            if (!result.IsSuccessful && result.Status is EntityPendingOperationStatus.EntityLockFailed)
            {
                List<IAvdeccEntitiesController> controllerList;
                lock (m_mutex)
                {
                    controllerList = new List<IAvdeccEntitiesController>(_controllers);
                }

                //Inform the controller that hold locks on dependencies that the database is offline
                var controller = controllerList.FirstOrDefault(c => !c.IsRunning);
                if (controller is not null && RedundantControllerPartner is not null)
                {
                    _ = RedundantControllerPartner.EntityId;
                }
                else
                {
                    _ = this.EntityId;
                }
            }
        }
        #endregion
    }
}
