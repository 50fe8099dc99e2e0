using System.Collections.Generic;
using ControllerServiceModel.Datastore;

namespace ControllerService
{
    /// <summary>
    /// Simulated pending-operation store that reports a single operation with id 0, whose state
    /// comes only from the IsPending flag rather than from any tracked work.
    /// </summary>
    internal class ManualPendingOperationDataStore :
        IPendingOperationDataStore,
        IManualPendigOperationDataStore
    {
        /// <summary>
        /// Backing delegate for PendingOperationStateChanged, raised only from the IsPending
        /// setter.
        /// </summary>
        private System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> PendingManualEvent;
        private bool _isPending = false;

        /// <summary>
        /// Builds a new dictionary on every call: when pending it holds one entry mapping 0 to
        /// Processing, otherwise it is empty, so no Finished entry is ever listed.
        /// </summary>
        public Dictionary<ulong, PendingOperationState> GetPendingOperationStates()
        {
            if (_isPending)
            {
                Dictionary<ulong, PendingOperationState> states = new Dictionary<ulong, PendingOperationState>();
                states.Add(0ul, PendingOperationState.Processing);
                return states;
            }
            return new Dictionary<ulong, PendingOperationState>();
        }
        /// <summary>
        /// The id is ignored, so any id reports the shared flag: Processing while pending, Finished
        /// otherwise.
        /// </summary>
        public PendingOperationState GetPendingOperationState(ulong id)
        {
            if (_isPending)
            {
                return PendingOperationState.Processing;
            }
            return PendingOperationState.Finished;
        }
        public bool IsPending
        {
            get => _isPending;
            set
            {
                // Setting the current value again returns here without raising the event, so
                // subscribers only see real transitions.
                if (_isPending == value)
                    return;
                _isPending = value;
                var state = value ? PendingOperationState.Processing : PendingOperationState.Finished;
                // The snapshot is taken after the flag changes, so going to true sends {0:
                // Processing} and going to false sends an empty dictionary, each with an event for
                // operation 0 in the new state.
                PendingManualEvent?.Invoke(this, new PendingOperationStateChangeEvent(GetPendingOperationStates(), new PendingOperationEvent(0ul, "Simulated", state)));
            }
        }
        public event System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent>? PendingOperationStateChanged
        {
            add
            {
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> handler = PendingManualEvent;
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> curHandler;
                // Combines the handler onto a snapshot and stores it only if the field still holds
                // that snapshot; otherwise CompareExchange returns the newer delegate and the loop
                // retries.
                do
                {
                    curHandler = handler;
                    System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> newHandler = (System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent>)System.Delegate.Combine(curHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PendingManualEvent, newHandler, curHandler);
                } while (handler != curHandler);
            }
            remove
            {
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> handler = PendingManualEvent;
                System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> curHandler;
                // Same retry loop as add, using Delegate.Remove; removing a handler that was never
                // added leaves the delegate unchanged.
                do
                {
                    curHandler = handler;
                    System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent> newHandler = (System.EventHandler<ControllerServiceModel.Datastore.PendingOperationStateChangeEvent>)System.Delegate.Remove(curHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PendingManualEvent, newHandler, curHandler);
                } while (handler != curHandler);
            }
        }
    }
}
