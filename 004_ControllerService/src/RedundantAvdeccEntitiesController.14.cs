using System.Collections.Immutable;
using System.Collections.ObjectModel;

using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;

using Sentry;

namespace ControllerService;

public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController
{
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
    {
        _loadEntityDataStateMachine = new LoadEntityDataStateMachine(this);
        // Forwards state-machine events so subscribers of this controller see them with the
        // original sender.
        _loadEntityDataStateMachine.PendingOperationStateChanged += (sender, operationEvent) =>
            PendingOperationStateChanged?.Invoke(sender, operationEvent);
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

    ///<inheritdoc/>
    public void PerformActionForDiscoveredEntity(ulong entityId, Action<IAvdeccEntitiesController, IAvdeccEntity> action)
    {
        // Both controllers are first checked for loaded details without waiting, so a fully loaded
        // entity on the right side wins over a left side that only knows of it through discovery.
        var result = _controllers[0].GetEntityDetails(entityId);
        if (result != null)
        {
            action(_controllers[0], result);
            return;
        }

        result = _controllers[1].GetEntityDetails(entityId);
        if (result != null)
        {
            action(_controllers[1], result);
            return;
        }

        // Neither controller has full details yet, so wait up to two seconds on each in turn; a
        // missing entity can block for about four seconds before the timeout exception.
        result = _controllers[0].TryGetDiscoveredEntity(entityId, TimeSpan.FromSeconds(2));
        if (result != null)
        {
            action(_controllers[0], result);
            return;
        }

        result = _controllers[1].TryGetDiscoveredEntity(entityId, TimeSpan.FromSeconds(2));
        if (result != null)
        {
            action(_controllers[1], result);
            return;
        }

        throw new AvdeccOperationTimeoutException(entityId);
    }

    ///<inheritdoc/>
    public uint PerformActionForDiscoveredEntity(ulong entityId, Func<IAvdeccEntitiesController, IAvdeccEntity, uint> action)
    {
        var result = _controllers[0].GetEntityDetails(entityId);
        if (result != null)
        {
            return action(_controllers[0], result);
        }

        result = _controllers[1].GetEntityDetails(entityId);
        if (result != null)
        {
            return action(_controllers[1], result);
        }


        // Same lookup order as the void overload, but a missing entity throws
        // EntityNotFoundException here rather than a timeout exception.
        result = _controllers[0].TryGetDiscoveredEntity(entityId, TimeSpan.FromSeconds(2));
        if (result != null)
        {
            return action(_controllers[0], result);
        }

        result = _controllers[1].TryGetDiscoveredEntity(entityId, TimeSpan.FromSeconds(2));
        if (result != null)
        {
            return action(_controllers[1], result);
        }

        throw new EntityNotFoundException(entityId);
    }

    ///<inheritdoc/>
    public IAvdeccEntity? GetEntity(ulong entityId)
    {
        switch (Status)
        {
            case ControllerOnlineStatusState.AllOffline:
                return null;
            case ControllerOnlineStatusState.RightOnline:
            {
                // TimeSpan.Zero makes the discovery lookup non-blocking, so GetEntity never waits
                // for an entity to appear.
                var result = _controllers[1].GetEntityDetails(entityId) ?? _controllers[1].TryGetDiscoveredEntity(entityId, TimeSpan.Zero);
                return result;
            }
            case ControllerOnlineStatusState.LeftOnline:
            {
                var result = _controllers[0].GetEntityDetails(entityId) ?? _controllers[0].TryGetDiscoveredEntity(entityId, TimeSpan.Zero);
                return result;
            }
            case ControllerOnlineStatusState.RedundantOnline:
            {
                // With both sides online the right controller is asked first, unlike the action
                // methods which start with the left one.
                var result = _controllers[1].GetEntityDetails(entityId) ?? _controllers[1].TryGetDiscoveredEntity(entityId, TimeSpan.Zero);
                return result ?? _controllers[0].GetEntityDetails(entityId) ?? _controllers[0].TryGetDiscoveredEntity(entityId, TimeSpan.Zero);
            }
        }

        // Reached only for a status value not covered above.
        return null;
    }

    #endregion //IAvdeccEntitiesDataStore

    #region IPendingOperationDataStore

    ///<inheritdoc/>
    public PendingOperationState GetEntityPendingOperationState(ulong entityId)
    {
        // Any pending operation for the entity marks it as reloading, whatever state that
        // operation itself reports.
        return _pendingOperations.Any(entityPendingOperation => entityPendingOperation.EntityId == entityId)
            ? PendingOperationState.Reloading
            : PendingOperationState.UpToDate;
    }

    ///<inheritdoc/>
    public Dictionary<ulong, PendingOperationState> GetEntitiesPendingOperations()
    {
        var pendingOperations = new Dictionary<ulong, PendingOperationState>(_pendingOperations.Count);
        foreach (var (entityId, operationState) in _pendingOperations)
        {
            // The operation's own state is ignored and every entity with a pending entry is
            // reported as reloading; the indexer collapses duplicate entity ids into one entry.
            pendingOperations[entityId] = PendingOperationState.Reloading;
        }

        return pendingOperations;
    }

    #endregion //IPendingOperationDataStore
}
