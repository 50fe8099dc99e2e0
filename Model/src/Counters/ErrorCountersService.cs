/*
 * Keeps per-entity input-stream error counters and an index of which entities currently hold each
 * error, fed by counter events from the stream adapter and by changes in the online device set.
 * Each incoming event is mapped to a primary or secondary interface context through the device's
 * input stream AVB interface. Events whose stream can't be mapped yet are parked and replayed when
 * the device is added. Per-entity state objects are created lazily, and their change events update
 * the error index and raise ErrorForEntityChanged. Start subscribes and begins listening, while
 * Stop detaches and clears all three maps.
 */
using System.Collections.Concurrent;
using Communication.Dto.Counters;
using Communication.Interfaces.Counters;
using Model.Controller;
using Model.Utils;

namespace Model.Counters;

public class ErrorCountersService : IErrorCountersService, IStartableService, IErrorCountersServiceTestHelper
{
    private readonly IFilteredDevicesService _allOnlineDevicesService;
    private readonly IInputStreamCountersAdapter _inputStreamCountersAdapter;
    /// <summary>
    /// One state per entity, created on first use by GetCounterState and dropped when the device
    /// leaves the online set.
    /// </summary>
    private readonly ConcurrentDictionary<EntityId, EntityCountersState> _entitiesCounterState = new();
    /// <summary>
    /// Maps an error type and context to the entities flagged with it; the inner sets are plain
    /// HashSets changed in place.
    /// </summary>
    private readonly ConcurrentDictionary<ErrorTypeAndContext, HashSet<EntityId>> _entitiesWithError = new();
    /// <summary>
    /// Counter events that couldn't be mapped to a context, kept per entity in arrival order until
    /// resolved, superseded, discarded or the device is removed.
    /// </summary>
    private readonly ConcurrentDictionary<EntityId, List<PendingStreamEventData>> _unidentifiedEvents = new();
    public event EventHandler<ErrorForEntityChangedEventArgs>? ErrorForEntityChanged;

    public ErrorCountersService(IFilteredDevicesService allOnlineDevicesService, IInputStreamCountersAdapter inputStreamCountersAdapter)
    {
        _allOnlineDevicesService = allOnlineDevicesService;
        _inputStreamCountersAdapter = inputStreamCountersAdapter;
        // Subscribed in the constructor, so device changes are tracked even before Start is
        // called.
        _allOnlineDevicesService.DeviceCollectionChanged += OnDeviceCollectionChanged;
    }

    public void Start()
    {
        // The handler is attached before listening begins, so events that arrive right after start
        // are not lost.
        _inputStreamCountersAdapter.EventReceived += InputStreamCountersEventReceived;
        SafeAdapterStarter.StartListeningAndReportException(_inputStreamCountersAdapter);
    }

    public void Stop()
    {
        _inputStreamCountersAdapter.StopListening();
        _inputStreamCountersAdapter.EventReceived -= InputStreamCountersEventReceived;
        _entitiesCounterState.Clear();
        _entitiesWithError.Clear();
        _unidentifiedEvents.Clear();
    }

    public ulong GetErrorCounterForEntity(EntityId entityId, ErrorType errorType, ErrorContext errorContext)
    {
        // Querying an unknown entity creates and registers an empty state as a side effect.
        return GetCounterState(entityId).GetErrorNumber(errorType, errorContext);
    }

    public void ConfirmError(EntityId entityId, ErrorType errorType, ErrorContext errorContext)
    {
        GetCounterState(entityId).ConfirmErrorState(errorType, errorContext);
    }

    public void ConfirmErrorType(ErrorType errorType, ErrorContext errorContext)
    {
        foreach (var state in _entitiesCounterState.Values)
        {
            state.ConfirmErrorState(errorType, errorContext);
        }
    }

    public void ConfirmAllErrors()
    {
        // Parked events are dropped so they can't be replayed later as fresh errors.
        _unidentifiedEvents.Clear();
        // Confirms every ErrorType value in all contexts for every known entity.
        foreach (var errorType in Enum.GetValues<ErrorType>())
        {
            foreach (var state in _entitiesCounterState.Values)
            {
                state.ConfirmErrorStateInAllContexts(errorType);
            }
        }
    }

    public int GetNumberOfEntitiesWithError(ErrorType errorType, ErrorContext errorContext)
    {
        return _entitiesCounterState.Values.Count(s => s.HasError(errorType, errorContext));
    }

    public int GetNumberOfEntitiesWithError(ErrorType errorType, ErrorContext errorContext, ErrorContext altErrorContext)
    {
        // An entity with the error in both contexts is still counted once.
        return _entitiesCounterState.Values.Count(s => s.HasError(errorType, errorContext) || s.HasError(errorType, altErrorContext));
    }

    public int GetNumberOfEntitiesWithError(ErrorType errorType)
    {
        return _entitiesCounterState.Values.Count(s => s.HasError(errorType));
    }

    public bool HasAnyError()
    {
        return _entitiesCounterState.Values.Any(s => s.HasAnyError());
    }

    public ErrorContext? GetErrorContext(EntityId entityId, ushort streamIndex)
    {
        return GetErrorContext(_allOnlineDevicesService.GetDevice(entityId), streamIndex);
    }

    private static ErrorContext? GetErrorContext(IDevice? device, ushort streamIndex)
    {
        // A missing device or stream gives null here. Interface 0 maps to Primary, 1 maps to
        // Secondary, and any other value such as 2 maps to null.
        uint? avbInterface = device?.GetInputStream(streamIndex)?.AvbInterface;
        return avbInterface switch
        {
            0 => ErrorContext.PrimaryInterface,
            1 => ErrorContext.SecondaryInterface,
            _ => null
        };
    }

    private EntityCountersState GetCounterState(EntityId entityId)
    {
        if (_entitiesCounterState.TryGetValue(entityId, out var state))
            return state;

        state = new EntityCountersState(entityId);
        // The handler is attached before the state is stored, so its first change is already
        // reported.
        state.StateChanged += EntityCounterStateChanged;
        _entitiesCounterState[entityId] = state;
        return state;
    }

    private void EntityCounterStateChanged(object? sender, EntityCountersStateChangedEventArgs e)
    {
        if (e.IsErrorChanged)
        {
            if (e.IsErrorSet)
                SetEntityWithError(e.EntityId, e.ErrorType, e.ErrorContext);
            else
                RemoveErrorForEntity(e.EntityId, e.ErrorType, e.ErrorContext);
        }

        // Raised on every state change, including count-only updates where IsErrorChanged is
        // false.
        ErrorForEntityChanged?.Invoke(this, new ErrorForEntityChangedEventArgs(e.EntityId, e.ErrorType, e.ErrorContext, e.ErrorCount, e.IsErrorSet, e.IsErrorChanged));
    }

    private void SetEntityWithError(EntityId entityId, ErrorType errorType, ErrorContext errorContext)
    {
        var key = new ErrorTypeAndContext(errorType, errorContext);
        if (!_entitiesWithError.TryGetValue(key, out var entities))
        {
            entities = new HashSet<EntityId>();
            // The set is created on the first error for a key and is kept even after it empties.
            _entitiesWithError[key] = entities;
        }
        entities.Add(entityId);
    }

    private bool RemoveErrorForEntity(EntityId entityId, ErrorType errorType, ErrorContext errorContext)
    {
        if (_entitiesWithError.TryGetValue(new ErrorTypeAndContext(errorType, errorContext), out var entities))
            return entities.Remove(entityId);

        return false;
    }

    private void InputStreamCountersEventReceived(object? sender, InputStreamCountersReceivedEventArgs e)
    {
        var entityId = new EntityId(e.EntityId);
        var errorContext = GetErrorContext(entityId, e.StreamIndex);
        if (errorContext.HasValue)
        {
            // A resolvable event discards any earlier parked events for this entity without
            // replaying them.
            _unidentifiedEvents.TryRemove(entityId, out _);
            GetCounterState(entityId).UpdateInputStreamCounters(e.StreamIndex, e.ProvidedCounters, errorContext.Value);
        }
        else
        {
            var data = new PendingStreamEventData(e.StreamIndex, e.ProvidedCounters);
            // The first event starts a one-element list, and later ones are appended to the same
            // list.
            _unidentifiedEvents.AddOrUpdate(entityId, [data], (_, list) =>
            {
                list.Add(data);
                return list;
            });
        }
    }

    private void ResolvePendingStreamEvents(IEnumerable<IDevice> devices)
    {
        foreach (var device in devices)
        {
            // TryRemove takes the list so it is replayed at most once; events that still can't be
            // mapped are dropped.
            if (!_unidentifiedEvents.TryRemove(device.EntityId, out var events))
                continue;

            foreach (var data in events)
            {
                var errorContext = GetErrorContext(device, data.InputStreamIndex);
                if (errorContext.HasValue)
                {
                    GetCounterState(device.EntityId).UpdateInputStreamCounters(data.InputStreamIndex, data.Counters, errorContext.Value);
                }
            }
        }
    }

    private void OnDeviceCollectionChanged(object? sender, DeviceCollectionChangedEventArgs e)
    {
        foreach (var entityId in e.RemovedDevices.Select(d => d.EntityId))
        {
            _entitiesCounterState.Remove(entityId, out _);
            _unidentifiedEvents.Remove(entityId, out _);
            // Every key is checked, and a cleared event is raised only for those where this entity
            // was flagged.
            foreach (var (errorKey, _) in _entitiesWithError)
            {
                if (RemoveErrorForEntity(entityId, errorKey.Type, errorKey.Context))
                {
                    // Reported as cleared with count 0, IsErrorSet false and IsErrorChanged true.
                    ErrorForEntityChanged?.Invoke(this, new ErrorForEntityChangedEventArgs(entityId, errorKey.Type, errorKey.Context, 0, false, true));
                }
            }
        }

        // Removals are handled before added devices get their parked events replayed.
        ResolvePendingStreamEvents(e.AddedDevices);
    }

    #region Debug

    private ulong _lastDebugErrorCounter = ulong.MaxValue - 14;
    /// <summary>
    /// Starts 14 below the maximum. The first call sends MaxValue-14, the 15th sends MaxValue, and
    /// the 16th sends 0 if arithmetic is unchecked.
    /// </summary>
    private uint _lastDebugStreamErrorsCounter = uint.MaxValue - 14;

    public void EmitMockConnectionErrors(ListenerStreamId streamId)
    {
        var entityId = streamId.EntityId;
        // All four counters carry the same value, and the post-increment on the last one advances
        // the field once per call.
        var counters = new Dictionary<InputStreamCountersType, uint>
        {
            [InputStreamCountersType.StreamInterrupted] = _lastDebugStreamErrorsCounter,
            [InputStreamCountersType.LateTimestamp] = _lastDebugStreamErrorsCounter,
            [InputStreamCountersType.EarlyTimestamp] = _lastDebugStreamErrorsCounter,
            [InputStreamCountersType.SeqNumMismatch] = _lastDebugStreamErrorsCounter++
        };
        // Goes through the same handler as adapter events, so an unmappable stream parks this
        // event too.
        InputStreamCountersEventReceived(this, new InputStreamCountersReceivedEventArgs(entityId.Value, (ushort)streamId.StreamIndex, counters));
    }

    #endregion

    /// <summary>
    /// Holds the stream index and counters of a parked event until its context can be resolved.
    /// </summary>
    private record PendingStreamEventData(ushort InputStreamIndex, IReadOnlyDictionary<InputStreamCountersType, uint> Counters);

    /// <summary>
    /// A value-equality key, so separately built instances with the same type and context find the
    /// same set.
    /// </summary>
    private readonly record struct ErrorTypeAndContext(ErrorType Type, ErrorContext Context);
}
