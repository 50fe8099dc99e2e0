using System.Collections.Concurrent;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using ControllerServiceModel.Exceptions;

namespace ControllerService;

/// <summary>
///     Represents a state machine to load data
/// </summary>
public partial class LoadEntityDataStateMachine : IPendingOperationDataStore
{
    private void UpdatePendingInformation()
    {
        bool bValue = false;

        // Anyone loading ?
        if (!bValue)
        {
            Processing = false;
        }
    }

    private async void ProcessNextStep(UInt64 entityId)
    {
        CancellationTokenSource cancellationTokenSource;

        bool mustReturn = false;
        LoadEntityState state;

        // The whole state check and the claim on ProcessingEntities happen under one lock, so two
        // events for the same entity cannot both create a token source and both start a step.
        lock (this)
        {
            // Check how it was updated
            if (_state.TryGetValue(entityId, out state))
            {
                switch (state)
                {
                    // From this state the entity is claimed, and the sampling rate is applied
                    // outside the lock.
                    case LoadEntityState.ApplyingAudioUnitSampleRateWaitForUnlock:
                        // Check if the entity is already locked
                        if (ProcessingEntities.TryGetValue(entityId, out cancellationTokenSource))
                        {
                            // Entity already locked, add it to waiting list
                            if (false == WaitingEntities.TryAdd(entityId, cancellationTokenSource))
                            {
                                // Already in waiting list
                                return;
                            }

                            // The entity is only queued here; no step runs until an unlock event
                            // calls this method again.
                            mustReturn = true;
                        }
                        else
                        {
                            // Create a new CancellationToken
                            cancellationTokenSource = new CancellationTokenSource();

                            // Add the entity to the collection of entities for processing
                            if (false == ProcessingEntities.TryAdd(entityId, cancellationTokenSource))
                            {
                                // Another caller claimed the entity between the lookup and the
                                // add, so that caller runs the step.
                                return;
                            }

                            // Update the current entity state
                            _state[entityId] = LoadEntityState.ApplyingAudioUnitSampleRate;

                            // Set the Processing flag
                            Processing = true;
                        }

                        break;

                    // The configuration step uses the same claim-or-queue pattern as the
                    // sampling-rate step.
                    case LoadEntityState.ApplyingConfiguration:
                        // Check if the entity is already locked
                        if (ProcessingEntities.TryGetValue(entityId, out cancellationTokenSource))
                        {
                            // Entity already locked, add it to waiting list
                            if (false == WaitingEntities.TryAdd(entityId, cancellationTokenSource))
                            {
                                // Already in waiting list
                                return;
                            }

                            mustReturn = true;
                        }
                        else
                        {
                            // Create a new CancellationToken
                            cancellationTokenSource = new CancellationTokenSource();

                            // Add the entity to the collection of entities for processing
                            if (false == ProcessingEntities.TryAdd(entityId, cancellationTokenSource))
                            {
                                return;
                            }

                            // Update the current entity state
                            _state[entityId] = LoadEntityState.ApplyingConfiguration;

                            // Set the Processing flag
                            Processing = true;
                        }

                        break;
                    default:
                        return;
                }
            }
            else
            {
                // Entity not found
                return;
            }
        } // lock(this)

        // The return is made outside the lock so that queued entities leave without starting a
        // task.
        if (mustReturn)
        {
            return;
        }

        // Execute the step
        if (_configurations.TryGetValue(entityId, out PreloadedEntityData? entityData) &&
            (_datastore.GetEntity(entityId) is {} entity))
        {
            switch (state)
            {
                case LoadEntityState.ApplyingAudioUnitSampleRateWaitForUnlock:
                    // The token only stops the task from starting; once running, the retry loop
                    // does not observe it, so cancelling from EntityOnline has no effect on a call
                    // already in flight.
                    await Task.Run(async () =>
                    {
                        bool isSuccess = false;
                        bool overrideSamplingRate = true;
                        // Any exception other than the two handled below ends the loop with
                        // isSuccess false, as does the entity being reported missing.
                        while (false == isSuccess)
                        {
                            try
                            {
                                await _controller.SetAudioUnitSamplingRate(entityId, entityData.Preview.CurrentSamplingRate);
                                // Continue in event

                                isSuccess = true;
                            }
                            catch (EntityLockedByOtherControllerException eLOOCe)
                            {
                                // Entity already locked by someone, need to wait for the end event before changing the sampling rate
                                overrideSamplingRate = false;
                                isSuccess = true;
                            }
                            catch (EntityNotFoundException enfe)
                            {
                                // Update state
                                _state[enfe.EntityId] = LoadEntityState.EntityOffline;

                                break;
                            }
                            catch (Exception ex)
                            {
                                break;
                            }
                        }

                        // When another controller holds the lock, this entity gives up its
                        // ProcessingEntities slot but stays in WaitingEntities, and EntityUnlocked
                        // later drives the next attempt.
                        if (isSuccess && overrideSamplingRate == false)
                        {
                            // Remove from ProcessingEntities, keep this entity in the WaitingEntities collection until the unlock event unlock it
                            _state[entityId] = LoadEntityState.ApplyingAudioUnitSampleRateWaitForUnlock;
                            WaitingEntities[entityId] = new CancellationTokenSource();
                            if (false == ProcessingEntities.TryRemove(entityId, out cancellationTokenSource))
                            {
                                return;
                            }

                            // The source has just been removed from ProcessingEntities;
                            // WaitingEntities holds its own source, whose token EntityUnlocked
                            // passes to Task.Delay.
                            cancellationTokenSource.Dispose();

                            // Continue when EntityUnlocked event is received
                            return;
                        }
                    }, cancellationTokenSource.Token);
                    break;

                case LoadEntityState.ApplyingConfiguration:

                    await Task.Run(async () =>
                    {
                        bool isSuccess = false;
                        bool overrideSamplingRate = true;
                        while (false == isSuccess)
                        {
                            try
                            {
                                // The stream sources are rebuilt on every retry, so each attempt
                                // writes the current bindings into the configuration before
                                // applying it.
                                var talkerStreamSources = PrepareEntityDataForControllerBindStream(entityData, entityId);

                                foreach (var talkerStreamSource in talkerStreamSources)
                                {
                                    if (entityData.EntityConfiguration is {} entityConfig)
                                    {
                                        entityConfig.TalkerConfiguration.StreamSources[talkerStreamSource.Key] = talkerStreamSource.Value;
                                    }
                                }

                                await _controller.ApplyConfiguration(entityData.EntityConfiguration);
                                // Continue in event

                                isSuccess = true;
                            }
                            catch (EntityNotFoundException enfe)
                            {
                                // Entity went offline - set the state to ConfigurationApplied to move to the next entity
                                _state[entityId] = LoadEntityState.ConfigurationApplied;
                                // Leaving by break rather than isSuccess skips the state update
                                // after the loop, which keeps ConfigurationApplied as set here.
                                break;
                            }
                            catch (Exception ex)
                            {
                                break;
                            }
                        }

                        // On success the state moves to ConfigurationApplied without waiting for
                        // the controller event.
                        if (isSuccess)
                        {
                            _state[entityId] = LoadEntityState.ConfigurationApplied;
                        }
                    }, cancellationTokenSource.Token);
                    break;
            }
        }
        else
        {
            // Remove from processing list
            ProcessingEntities.TryRemove(entityId, out _);

            // If no more to process, remove the pending operation
            if (ProcessingEntities.Count == 0)
            {
                UpdatePendingInformation();
            }
        }
    }

    private void EntityUnlocked(object? sender, EntityUpdatedEventArgs e)
    {
        // Check if in ProcessingEntities
        if (ProcessingEntities.TryGetValue(e.Entity.EntityId, out CancellationTokenSource? cancellationTokenSource))
        {
            // Wait a bit to give time to the controller
            _ = Task.Delay(50, cancellationTokenSource.Token).ContinueWith(t => ProcessNextStep(e.Entity.EntityId));
        }
        else if (WaitingEntities.TryGetValue(e.Entity.EntityId, out cancellationTokenSource))
        {
            // Wait a bit to give time to the controller
            _ = Task.Delay(50, cancellationTokenSource.Token).ContinueWith(t => ProcessNextStep(e.Entity.EntityId));
        }
    }

    private void EntityOnline(object? sender, EntityUpdatedEventArgs e)
    {
        // Resetting moves an interrupted step back to where it must start again once the entity is
        // unlocked.
        void ResetState(UInt64 entityId)
        {
            // Update Entity State
            if (_state.TryGetValue(entityId, out LoadEntityState state))
            {
                switch (state)
                {
                    case LoadEntityState.ApplyingAudioUnitSampleRate:
                    case LoadEntityState.ApplyingAudioUnitSampleRateWaitForUnlock:
                        // Move back to not loaded
                        _state[entityId] = LoadEntityState.NotLoaded;

                        // Update will be called when the entity is fully loaded
                        break;

                    // A configuration step that was interrupted repeats the sampling rate first,
                    // because the device may have lost it while offline.
                    case LoadEntityState.ApplyingConfiguration:
                        // Move back to sampling rate set not loaded
                        _state[entityId] = LoadEntityState.ApplyingAudioUnitSampleRateWaitForUnlock;

                        // Update will be called when the entity is fully loaded
                        break;
                }
            }
            else
            {
                // Should not happen
            }
        }

        // Check if entity is in ProcessingEntities
        if (ProcessingEntities.TryGetValue(e.Entity.EntityId, out CancellationTokenSource? cancellationTokenSource))
        {
            // Entity has returned online, but was processing a step, need to move it back to waiting step
            cancellationTokenSource.Cancel();

            ResetState(e.Entity.EntityId);

            // Move it to waiting entities, will continue processing when EntityUnlocked event is received
            if (false == WaitingEntities.TryAdd(e.Entity.EntityId, cancellationTokenSource))
            {
                // Already in ProcessingEntities, keep it there, just logging non critical error to say we could not move it to WaitingEntities
                return;
            }

            // Move out of processing entities
            if (false == ProcessingEntities.TryRemove(e.Entity.EntityId, out _))
            {
                return;
            }

            return;
        }
        // Check if entity is in WaitingEntities
        if (false == WaitingEntities.TryGetValue(e.Entity.EntityId, out cancellationTokenSource))
        {
            // Add to WaitingEntities
            cancellationTokenSource = new CancellationTokenSource();
            if (false == WaitingEntities.TryAdd(e.Entity.EntityId, cancellationTokenSource))
            {
                // If not found, add it at the end of the ProcessingEntities list, discard if the entity is not in ProcessingEntities or WaitingEntities
                if (false == ProcessingEntities.TryAdd(e.Entity.EntityId, cancellationTokenSource))
                {
                    return;
                }

                ResetState(e.Entity.EntityId);
            }
        }
        else
        {
            ResetState(e.Entity.EntityId);
        }
    }
}
