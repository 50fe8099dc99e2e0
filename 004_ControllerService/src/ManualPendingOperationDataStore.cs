using System.Collections.Generic;
using ControllerServiceModel.Datastore;

namespace ControllerService
{
    internal class ManualPendingOperationDataStore :
        IPendingOperationDataStore,
        IManualPendigOperationDataStore
    {
        private System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> PendingManualEvent;
        private bool _isPending = false;

        /// <summary>
        /// When pending, this reports exactly one entry under key 0. Otherwise it returns an empty
        /// dictionary, never null. A new dictionary is built on every call, so callers cannot
        /// change the store's state through it.
        /// </summary>
        Dictionary<ulong, PendingOperationState> IPendingOperationDataStore.GetKeyedStates()
        {
            if (_isPending)
            {
                Dictionary<ulong, PendingOperationState> states = new Dictionary<ulong, PendingOperationState>();
                states.Add(0ul, PendingOperationState.IsPending);
                return states;
            }
            return new Dictionary<ulong, PendingOperationState>();
        }
        /// <summary>
        /// This is the same flag as IsOperationPending, mapped to an enum. Only IsPending or
        /// IsUpToDate is ever returned.
        /// </summary>
        PendingOperationState IPendingOperationDataStore.GetOperationState()
        {
            if (_isPending)
            {
                return PendingOperationState.IsPending;
            }
            return PendingOperationState.IsUpToDate;
        }
        bool IManualPendigOperationDataStore.IsOperationPending()
        {
            return _isPending;
        }
        event System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent>? IManualPendigOperationDataStore.PendingDataStoreOperationEvent
        {
            add
            {
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> handler = PendingManualEvent;
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> curHandler;
                do
                {
                    curHandler = handler;
                    System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> newHandler = (System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent>)System.Delegate.Combine(curHandler, value);
                    // If another thread replaced the field after it was read, CompareExchange
                    // returns that newer value and the loop retries with it. Without the loop,
                    // concurrent subscriptions could overwrite each other and handlers would be
                    // lost.
                    handler = System.Threading.Interlocked.CompareExchange(ref PendingManualEvent, newHandler, curHandler);
                } while (handler != curHandler);
            }
            remove
            {
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> handler = PendingManualEvent;
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> curHandler;
                do
                {
                    curHandler = handler;
                    // Removing a handler that is not subscribed leaves the list unchanged.
                    // Removing the last one leaves the field null.
                    System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> newHandler = (System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent>)System.Delegate.Remove(curHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PendingManualEvent, newHandler, curHandler);
                } while (handler != curHandler);
            }
        }
    }
}
