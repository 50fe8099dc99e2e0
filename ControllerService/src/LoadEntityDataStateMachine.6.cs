namespace ControllerService
{
    using NLog;
    using ControllerServiceModel.Datastore;
    using ControllerServiceModel.Datastore.Model;
    using ControllerServiceModel.Exceptions;

    /// <summary>
    /// This class is the state machine that run either on a instance of an entity that
    /// is not this controller or on the local instance of this controller.
    /// </summary>
    public partial class LoadEntityDataStateMachine : IPendingOperationDataStore
    {
        /// <summary>
        /// Determines whether the audio unit sample rate can be applied on the entity.
        /// </summary>
        /// <param name="entityId">The entity identifier.</param>
        private bool CanProcessAudioUnitSampleRate(ulong entityId)
        {
            // True only when every other entity is already applied, waiting for unlock, or
            // offline; the entity given by entityId is excluded from the check, so its own state
            // never blocks it.
            return !AnyOtherNotInState(
                [
                    LoadEntityState.ConfigurationApplied,
                    LoadEntityState.ApplyingAudioUnitSampleRateWaitForUnlock,
                    LoadEntityState.EntityOffline
                ],
                entityId);
        }

        /// <inheritdoc/>
        event EventHandler<PendingOperationStateChangeEvent> IPendingOperationDataStore.PendingOperationStateChange
        {
            // Lock-free subscribe: retry until no other thread changed the backing delegate
            // between the read and the swap, so concurrent adds are never lost.
            add
            {
                EventHandler<PendingOperationStateChangeEvent> current = la;
                EventHandler<PendingOperationStateChangeEvent> comparand;

                do
                {
                    // Delegate.Combine returns a new delegate, so the read snapshot stays
                    // unchanged if the swap fails.
                    comparand = current;
                    var combined = (EventHandler<PendingOperationStateChangeEvent>)Delegate.Combine(comparand, value);
                    current = Interlocked.CompareExchange(ref la, combined, comparand);
                }
                while (current != comparand);
            }
            // Same retry loop as add; removing a handler that is not subscribed leaves the list
            // unchanged.
            remove
            {
                EventHandler<PendingOperationStateChangeEvent> current = la;
                EventHandler<PendingOperationStateChangeEvent> comparand;

                do
                {
                    comparand = current;
                    var combined = (EventHandler<PendingOperationStateChangeEvent>)Delegate.Remove(comparand, value);
                    current = Interlocked.CompareExchange(ref la, combined, comparand);
                }
                while (current != comparand);
            }
        }

        /// <summary>
        /// Always returns one fixed entry, key 0 in PreloadingConfiguration, whatever the tracked
        /// entities are.
        /// </summary>
        Dictionary<ulong, PendingOperationState> IPendingOperationDataStore.GetOngoingStates()
        {
            return new Dictionary<ulong, PendingOperationState>
            {
                { 0, PendingOperationState.PreloadingConfiguration }
            };
        }
    }
}
