/*
 * Tracks, for each entity id, the set of operation names still running on it, and raises a
 * state-change event when an entity goes from no running operations to some, or from some to none.
 * Subscribers live in one delegate field that is updated without locks by compare-exchange loops.
 * Each event carries a snapshot of all entities in progress plus the event that caused it.
 * Finished events are re-created under this store's own name.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ControllerServiceModel.Datastore;

namespace ControllerService;

public class PendingOperationsDataStore : IPendingOperationDataStore
{
    /// <summary>
    /// Backing multicast delegate for the event; null while nobody is subscribed.
    /// </summary>
    private EventHandler<PendingOperationStateChangeEvent> _pendingOperationStateChanged;
    
    /// <summary>
    /// Name given to the Finished events this store raises, in place of the name of the operation
    /// that finished.
    /// </summary>
    private readonly string _pendingOperationName;

    /// <summary>
    /// An entry exists only while its entity has at least one running name; emptied sets are
    /// removed.
    /// </summary>
    private ConcurrentDictionary<ulong, HashSet<string>> _pendingOperations = new();

    public PendingOperationsDataStore(string pendingOperationName)
    {
        _pendingOperationName = pendingOperationName;
    }

    public event EventHandler<PendingOperationStateChangeEvent> PendingOperationStateChanged
    {
        add => SubscribeToStateChange(value);
        remove => UnsubscribeToStateChange(value);
    }
    
    public Dictionary<ulong, PendingOperationState> GetPendingOperationStates()
    {
        // Every listed entity is reported as Processing, since finished entities have no entry.
        return _pendingOperations.ToDictionary(po => po.Key,
            po => PendingOperationState.Processing);
    }

    public void SubscribeToStateChange(EventHandler<PendingOperationStateChangeEvent> action)
    {
        EventHandler<PendingOperationStateChangeEvent> oldHandler;
        EventHandler<PendingOperationStateChangeEvent> newHandler;
        do
        {
            oldHandler = _pendingOperationStateChanged;
            newHandler = (EventHandler<PendingOperationStateChangeEvent>)Delegate.Combine(oldHandler, action);
        } while (Interlocked.CompareExchange(ref _pendingOperationStateChanged, newHandler, oldHandler) !=
                 oldHandler);
    }

    public void UnsubscribeToStateChange(EventHandler<PendingOperationStateChangeEvent> action)
    {
        EventHandler<PendingOperationStateChangeEvent> oldHandler;
        EventHandler<PendingOperationStateChangeEvent> newHandler;
        do
        {
            oldHandler = _pendingOperationStateChanged;
            // Removing a handler that was never added yields the same delegate, so the exchange
            // succeeds with no change.
            newHandler = (EventHandler<PendingOperationStateChangeEvent>)Delegate.Remove(oldHandler, action);
        } while (Interlocked.CompareExchange(ref _pendingOperationStateChanged, newHandler, oldHandler) !=
                 oldHandler);
    }

    public PendingOperationState GetPendingOperationState(ulong entityId)
    {
        // Ids never seen also read as Finished.
        return _pendingOperations.ContainsKey(entityId)
            ? PendingOperationState.Processing
            : PendingOperationState.Finished;
    }

    public void SetPendingOperationNotCompleted(PendingOperationEvent pendingOperation)
    {
        switch (pendingOperation.State)
        {
            case PendingOperationState.Processing:
                if (_pendingOperations.TryGetValue(pendingOperation.EntityId, out var operations) == false)
                    _pendingOperations[pendingOperation.EntityId] = operations = new HashSet<string>();

                operations.Add(pendingOperation.Name);
                
                // Only the first running name raises an event: Processing "scan" then "sync"
                // raises once, on "scan".
                if (operations.Count == 1)
                    OnStateChanged(pendingOperation);

                break;
            case PendingOperationState.Finished:
                // Finished for an unknown entity or an unknown name is ignored.
                if (_pendingOperations.TryGetValue(pendingOperation.EntityId, out operations) == false)
                    break;

                if (operations.Remove(pendingOperation.Name) == false)
                    break;

                // With {"scan","sync"}, finishing "scan" leaves one name and is silent; finishing
                // "sync" empties the set and raises.
                if (operations.Count == 0)
                {
                    // Removed before raising so the snapshot no longer lists this entity.
                    _pendingOperations.TryRemove(pendingOperation.EntityId, out _);
                    OnStateChanged(pendingOperation);
                }

                break;
        }
    }

    private void OnStateChanged(PendingOperationEvent pendingOperation)
    {
        if (pendingOperation.State == PendingOperationState.Processing)
        {
            _pendingOperationStateChanged?.Invoke(this,
                new PendingOperationStateChangeEvent(GetPendingOperationStates(), pendingOperation));

            return;
        }
        
        // States other than Processing and Finished raise nothing.
        if (pendingOperation.State == PendingOperationState.Finished)
        {
            _pendingOperationStateChanged?.Invoke(this,
                new PendingOperationStateChangeEvent(GetPendingOperationStates(),
                    new PendingOperationEvent(pendingOperation.EntityId, _pendingOperationName,
                        PendingOperationState.Finished)));
            return;
        }
    }

    public void RemovePendingOperation(PendingOperationEvent pendingOperation)
    {
        // Drops all running names at once, then raises Finished even if the entity had no entry.
        _pendingOperations.Remove(pendingOperation.EntityId, out _);
        
        _pendingOperationStateChanged?.Invoke(this,
            new PendingOperationStateChangeEvent(GetPendingOperationStates(),
                new PendingOperationEvent(pendingOperation.EntityId, _pendingOperationName,
                    PendingOperationState.Finished)));
    }
}
