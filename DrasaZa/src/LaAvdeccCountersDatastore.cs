/*
 * Tracks the latest counters of entities that pass IsMilanTalkerOrListener, from controller
 * observer callbacks, and raises an event when they change. It keeps per-stream input counters and
 * entity-level counters: AECP timeout, AECP retry and gPTP grandmaster changes.
 * onExecutionPerformed resets an entity's entries and replays its current counters through the
 * same callbacks, so later notifications are compared against that baseline. An entity's entries
 * are dropped on a GetMilanInfo error or through ForgetEntity. The two nested dictionaries are the
 * only state, shared between the callbacks and the public getters.
 */
using System.Collections.Concurrent;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using la.avdecc;
using la.avdecc.controller;
using la.avdecc.entity;
using la.avdecc.entity.model;
using NLog;

namespace DrasaZa;

public class LaAvdeccCountersDatastore : ControllerObserver, IAvdeccCountersDataStore
{
    /// <summary>
    /// Maps entity id to stream index to counter type to the last value seen.
    /// </summary>
    private readonly Dictionary<UInt64, Dictionary<ushort, Dictionary<StreamInputCountersType, UInt32>>> _inputStreamCounters = new();

    /// <summary>
    /// Maps entity id to counter type to the last value seen, held as 64-bit values.
    /// </summary>
    private readonly Dictionary<UInt64, Dictionary<EntityCountersType, UInt64>> _entityCounters = new();

    public event EventHandler<InputStreamCountersChangedEventArgs>? InputStreamCountersChanged;
    public event EventHandler<EntityCountersChangedEventArgs>? EntityCountersChanged;

    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    
    private static readonly HashSet<StreamInputCountersType> _notPrintedCountersType = new HashSet<StreamInputCountersType>
    {
        StreamInputCountersType.FramesRx, StreamInputCountersType.UnsupportedFormat
    };

    public override void onAecpTimeoutCounterChanged(Controller controller, ControlledEntity entity, UInt64 timeoutCounter)
    {
        if (IsMilanTalkerOrListener(entity))
        {
            HandleUpdateOfEntityCounter(GetEntityId(entity), EntityCountersType.AecpTimeout, timeoutCounter);
        }
    }

    public override void onAecpRetryCounterChanged(Controller controller, ControlledEntity entity, UInt64 retryCounter)
    {
        if (IsMilanTalkerOrListener(entity))
        {
            HandleUpdateOfEntityCounter(GetEntityId(entity), EntityCountersType.AecpRetry, retryCounter);
        }
    }

    public override void onGetMilanInfoError(Controller controller, ControlledEntity entity, Controller.GetMilanInfoError error)
    {
        // Clear counters. We don't need to keep then in our DB as we can't get an update of object that keeps getting removed.
        if (IsMilanTalkerOrListener(entity))
        {
            _entityCounters.Remove(GetEntityId(entity));
            _inputStreamCounters.Remove(GetEntityId(entity));
        }
    }

    public override void onExecutionPerformed(Controller controller, ControlledEntity entity)
    {
        if (IsMilanTalkerOrListener(entity))
        {
            var entityId = GetEntityId(entity);
            // Replacing both maps before the replay means every counter is missing at first, so
            // the replay reports each mapped counter as changed.
            _inputStreamCounters[entityId] = new Dictionary<ushort, Dictionary<StreamInputCountersType, uint>>();
            _entityCounters[entityId] = new();
            
            // Feeds each stream input's counters from the current configuration's dynamic model
            // into the normal change handler.
            foreach (var streamInputNode in entity.getCurrentConfigurationNode().streamInputs)
            {
                onStreamInputCountersChanged(controller, entity, streamInputNode.Key, streamInputNode.Value.dynamicModel.counters);
            }

            onAecpTimeoutCounterChanged(controller, entity, entity.getAecpTimeoutCounter());
            onAecpRetryCounterChanged(controller, entity, entity.getAecpRetryCounter());
        }
    }

    public override void onStreamInputCountersChanged(Controller controller, ControlledEntity entity, ushort streamIndex, StreamInputCounters? counters)
    {
        if (!IsMilanTalkerOrListener(entity))
        {
            return;
        }

        if (counters == null)
        {
            return;
        }

        var entityId = GetEntityId(entity);
        
        Dictionary<StreamInputCountersType, uint> streamInputCounters;
        
        var receivedCounterTypes = new HashSet<StreamInputCountersType>();
        
        // For an entity with no entry this returns a new detached dictionary, so values are
        // reported in the event but not kept until onExecutionPerformed has created the entry.
        var inputStreamCountersForEntity = GetInputStreamCountersForEntity(entityId);

        if (!inputStreamCountersForEntity.TryGetValue(streamIndex, out streamInputCounters))
        {
            streamInputCounters = new Dictionary<StreamInputCountersType, uint>();
            inputStreamCountersForEntity.Add(streamIndex, streamInputCounters);
        }
        
        foreach (var streamInput in counters)
        {
            // Flags with no mapping are skipped.
            var mappedCounterType = MapStreamInputCountersType(streamInput.Key);
            var value = streamInput.Value;

            if (!mappedCounterType.HasValue)
            {
                continue;
            }

            var counterType = mappedCounterType.Value;

            // Only new or changed values reach receivedCounterTypes. For example, if MediaLocked
            // is stored as 3, an incoming 3 is skipped and an incoming 4 is recorded.
            if (streamInputCounters.ContainsKey(counterType) && streamInputCounters[counterType] == value)
            {
                continue;
            }
            
            receivedCounterTypes.Add(counterType);
            
            streamInputCounters[counterType] = value;
        }
        
        // Raised even when receivedCounterTypes is empty. The args carry the stored dictionary
        // holding every counter of that stream, not just the changed ones.
        InputStreamCountersChanged?.Invoke(this, new InputStreamCountersChangedEventArgs(entityId, streamIndex, streamInputCounters, receivedCounterTypes));
    }
    
    public override void onAvbInterfaceInfoChanged(Controller controller, ControlledEntity entity, AvbInterfaceClient.AvbInterfaceInfo avbInfo)
    {
        if(ControllerObserver.IsMilanTalkerOrListener(entity))
        {
            HandleUpdateOfEntityCounter(GetEntityId(entity), EntityCountersType.GptpGrandmasterChanged, avbInfo.gptpGrandmasterChangedCounter);
        }
    }

    public IEnumerable<ulong> GetEntityIds()
    {
        // Lists only entities that have stream counters, which onExecutionPerformed creates.
        return _inputStreamCounters.Keys;
    }

    /// <summary>
    /// Returns the stored dictionary itself, so a caller's edits change the datastore. An unknown
    /// id gets an empty dictionary that is not stored.
    /// </summary>
    public Dictionary<ushort, Dictionary<StreamInputCountersType, uint>> GetInputStreamCountersForEntity(UInt64 entityId)
    {
        _inputStreamCounters.TryGetValue(entityId, out var counters);

        if (counters == null)
        {
            return new Dictionary<ushort, Dictionary<StreamInputCountersType, uint>>();
        }
        
        return counters;
    }

    /// <summary>
    /// Same lookup as for stream counters: the live stored map, or a new empty one that is not
    /// stored.
    /// </summary>
    public Dictionary<EntityCountersType, UInt64> GetEntityCounters(ulong entityId)
    {
        _entityCounters.TryGetValue(entityId, out var counters);

        if (counters == null)
        {
            return new Dictionary<EntityCountersType, ulong>();
        }
        
        return counters;
    }

    /// <summary>
    /// Unlike the stream path, this creates the entity's map on demand. A counter seen for the
    /// first time always counts as updated, even at 0. For example, stored AecpRetry 5 followed by
    /// an incoming 5 raises no event, but an incoming 6 does.
    /// </summary>
    private void HandleUpdateOfEntityCounter(UInt64 entityId, EntityCountersType counterType, UInt64 counterValue)
    {
        var updated = false;
        
        Dictionary<EntityCountersType, UInt64>? counters;
        
        if (!_entityCounters.TryGetValue(entityId, out counters))
        {
            counters = new Dictionary<EntityCountersType, ulong>();
            _entityCounters.Add(entityId, counters);
        }

        if (!counters.TryGetValue(counterType, out var currentValue))
        {
            updated = true;
            currentValue = 0;
        }

        if (counterValue != currentValue)
        {
            updated = true;
        }

        // The value is written whether or not it changed.
        counters[counterType] = counterValue; 
            
        if (!updated)
        {
            return;
        }
            
        // Passes the entity's whole stored counter map, not only the changed entry.
        EntityCountersChanged?.Invoke(this, new EntityCountersChangedEventArgs(entityId, counters));
    }

    public void ForgetEntity(UInt64 entityId)
    {
        _entityCounters.Remove(entityId);
        _inputStreamCounters.Remove(entityId);
    }

    /// <summary>
    /// Maps eight valid flags one to one to counter types and returns null for any other flag.
    /// </summary>
    public StreamInputCountersType? MapStreamInputCountersType(StreamInputCounterValidFlag validFlag)
    {
        return validFlag switch
        {
            StreamInputCounterValidFlag.MediaLocked => StreamInputCountersType.MediaLocked,
            StreamInputCounterValidFlag.MediaUnlocked => StreamInputCountersType.MediaUnlocked,
            StreamInputCounterValidFlag.StreamInterrupted => StreamInputCountersType.StreamInterrupted,
            StreamInputCounterValidFlag.SeqNumMismatch => StreamInputCountersType.SeqNumMismatch,
            StreamInputCounterValidFlag.UnsupportedFormat => StreamInputCountersType.UnsupportedFormat,
            StreamInputCounterValidFlag.LateTimestamp => StreamInputCountersType.LateTimestamp,
            StreamInputCounterValidFlag.EarlyTimestamp => StreamInputCountersType.EarlyTimestamp,
            StreamInputCounterValidFlag.FramesRx => StreamInputCountersType.FramesRx,
            _ => null
        };
    }
}
