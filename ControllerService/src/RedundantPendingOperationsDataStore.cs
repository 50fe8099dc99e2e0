using System.Collections.Concurrent;
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using NLog;

namespace ControllerService;

/// <summary>
///  This datastore will not fullfill requests itself, but instead spend requests to other datstores
///  allowing redundancy and agregated simulation of one or more backend datastores.
/// </summary>
public class RedundantPendingOperationsDataStore : IPendingOperationDataStore, IManualPendigOperationDataStore
{
    private NLog.Logger _logger = LogManager.GetCurrentClassLogger();
    private EventHandler<PendingOperationStateChangeEvent>? _pendingOperationStateChanged;
    private List<IPendingOperationDataStore> _providers = [];
    /// <summary>
    /// Created after the subscriptions, so an event raised during construction cannot read it.
    /// </summary>
    private ManualPendingOperationDataStore _simulationPendingOperation;

    public RedundantPendingOperationsDataStore(List<IPendingOperationDataStore> providers, RedundantAvdeccEntitiesController avdeccController)
    {
        // The list is kept as passed, so later changes to it by the caller change which providers
        // are merged and checked.
        _providers = providers;
        // Each provider is subscribed once here; calling Subscribe again for the same provider
        // would make the handler run twice per event.
        foreach (IPendingOperationDataStore provider in _providers)
        {
            Subscribe(provider);
        }
        //Simulation stuff.
        _simulationPendingOperation = new ManualPendingOperationDataStore();
        _providers.Add(_simulationPendingOperation);
        Subscribe(_simulationPendingOperation);
    }

    public void SetPendingOperation(bool isPending)
    {
        // Only the manual simulation flag changes; provider states and the combined view are
        // untouched.
        _simulationPendingOperation.IsPending = isPending;
    }

    public bool GetPendingOperation()
    {
        return _simulationPendingOperation.IsPending;
    }

    public bool IsPending
    {
        get => GetPendingOperation();
        set => SetPendingOperation(value);
    }

    public void Subscribe(IPendingOperationDataStore provider)
    {
        provider.PendingOperationStateChanged += HandlePendingOperationStateChanged;
        _logger.Debug($"This Controller Pending operation data subscribed {provider.GetType().Name} state change event");
    }

    public void Unsubscribe(IPendingOperationDataStore provider)
    {
        provider.PendingOperationStateChanged -= HandlePendingOperationStateChanged;
        _logger.Debug($"This Controller Pending operation data UNSubscribed {provider.GetType().Name} state change event");
    }

    public event EventHandler<PendingOperationStateChangeEvent>? PendingOperationStateChanged
    {
        add => _pendingOperationStateChanged += value;
        remove => _pendingOperationStateChanged -= value;
    }

    public PendingOperationState GetPendingOperationState(ulong entityId)
    {
        // An entity no provider knows returns the default enum value.
        return GetPendingOperationStates().GetValueOrDefault(entityId);
    }

    public Dictionary<ulong, PendingOperationState> GetPendingOperationStates()
    {
        // When several providers report the same entity, DistinctBy keeps the first provider's
        // entry in list order, so provider order decides the merged state.
        return _providers.SelectMany(static z => z.GetPendingOperationStates()).DistinctBy(static z => z.Key).ToDictionary(static x => x.Key, static y => y.Value);
    }

    private void HandlePendingOperationStateChanged(object? sender, PendingOperationStateChangeEvent e)
    {
        // Determine if we ate aggregating. Agregation is logical AND. (only true if all targets are true)
        bool currentIntersect = false;
        // A change is forwarded only when no other provider still reports this entity Active; the
        // sender itself is skipped, so its own new state does not block its event.
        foreach (IPendingOperationDataStore otherProvider in _providers.Where(z => z != sender))
        {
            if (otherProvider.GetPendingOperationState(e.Change.EntityId) == PendingOperationState.Processing)
            {
                currentIntersect = true;
                break;
            }
        }

        if (currentIntersect == true)
        {
            //Another provider is still active, do not update the state.
            _logger.Debug($"Another provider is still active (state : {currentIntersect}). Not updating the state.");
            return;
        }

        //Determine if we are redundant. Redundant in logical OR. (true if any target are true)
        //Will not happen with pending operation sincee an operation hapen in the backend to set the state to false
        //if redundent we would need to compare the  LAST (in time ideally) state change event.

        _pendingOperationStateChanged?.Invoke(sender, e);
    }
}
