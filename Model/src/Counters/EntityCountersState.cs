/*
 * Tracks error counters per input stream for one entity and raises StateChanged when an error
 * appears, clears or is confirmed. UpdateInputStreamCounters feeds raw counter values in, keyed by
 * input id, error type and context, and the query methods read the error flags of the stored
 * CounterState objects across all inputs. The first value seen for a key only creates its
 * CounterState; events start from the second report. The Confirm methods act on the same stored
 * counters and report each confirmed type and context with an error number of 0.
 */
using System.Collections.Immutable;
using Communication.Dto.Counters;
using Model.Controller;

namespace Model.Counters;

public class EntityCountersState
{
    private readonly EntityId _entityId;
    public event EventHandler<EntityCountersStateChangedEventArgs>? StateChanged;

    /// <summary>
    /// Outer key is the input stream id and inner key is error type plus context; an input gets an
    /// entry only when its first counters arrive.
    /// </summary>
    private readonly Dictionary<ushort, Dictionary<ErrorTypeAndContext, CounterState>> _inputStreamsCounters = new();

    public EntityCountersState(EntityId entityId)
    {
        _entityId = entityId;
    }

    public bool HasAnyError()
    {
        // Checks every counter on every input; returns false when no counters have been received
        // yet.
        return _inputStreamsCounters.Values.SelectMany(counters => counters.Values)
            .Any(counter => counter.HasError);
    }

    public bool HasError(ErrorType errorType)
    {
        // Matches the error type in any context, on any input.
        return _inputStreamsCounters.Values.Any(counters =>
            counters.Any(pair => pair.Key.Type == errorType && pair.Value.HasError));
    }

    public bool HasError(ErrorType errorType, ErrorContext errorContext)
    {
        var key = new ErrorTypeAndContext(errorType, errorContext);
        return _inputStreamsCounters.Values.Any(counters =>
            counters.TryGetValue(key, out var counter) && counter.HasError);
    }

    /// <summary>
    /// Raises at most one event, however many inputs confirmed the key, and none when no counter
    /// reported a change.
    /// </summary>
    public void ConfirmErrorState(ErrorType errorType, ErrorContext errorContext)
    {
        var key = new ErrorTypeAndContext(errorType, errorContext);
        var confirmed = false;
        foreach (var counters in _inputStreamsCounters.Values)
        {
            if (counters.TryGetValue(key, out var counter))
            {
                confirmed |= counter.MarkWasSuccessful();
            }
        }

        if (confirmed)
        {
            StateChanged?.Invoke(this, new EntityCountersStateChangedEventArgs(_entityId, errorType, errorContext, 0, false, true));
        }
    }

    private void ConfirmErrorStateImpl(
        Dictionary<ErrorTypeAndContext, CounterState> errorCountersByContext,
        ErrorType errorType, HashSet<ErrorContext> context)
    {
        // Only counters whose MarkWasSuccessful returns true add their context to the shared set.
        foreach (var (key, counter) in errorCountersByContext.Where(pair => pair.Key.Type == errorType))
        {
            if (counter.MarkWasSuccessful())
            {
                context.Add(key.Context);
            }
        }
    }

    public void ConfirmErrorStateInAllContexts(ErrorType errorType)
    {
        // The set removes duplicates, so a context confirmed on several inputs is reported once.
        var errorContext = new HashSet<ErrorContext>();
        var errorStatesByContexts = _inputStreamsCounters.Values;
        foreach (var errorStatesByContext in errorStatesByContexts)
        {
            this.ConfirmErrorStateImpl(errorStatesByContext, errorType, errorContext);
        }

        foreach (var context in errorContext)
        {
            StateChanged?.Invoke(this, new EntityCountersStateChangedEventArgs(_entityId, errorType, context, 0, false, true));
        }
    }

    /// <summary>
    /// Any counter type not listed below throws ArgumentOutOfRangeException.
    /// </summary>
    private ErrorType MapType(InputStreamCountersType type)
    {
        ErrorType result;
        switch (type)
        {
            case InputStreamCountersType.SeqNumMismatch:
                result = ErrorType.InputStreamSeqNumMismatch;
                break;
            case InputStreamCountersType.LateTimestamp:
                result = ErrorType.InputStreamLateTimestamp;
                break;
            case InputStreamCountersType.EarlyTimestamp:
                result = ErrorType.InputStreamEarlyTimestamp;
                break;
            case InputStreamCountersType.UnsupportedFormat:
                result = ErrorType.InputStreamUnsupportedFormat;
                break;
            case InputStreamCountersType.StreamInterrupted:
                result = ErrorType.InputStreamInterrupted;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, $"Unsupported input stream counter type: {type}");
        }

        return result;
    }

    public void UpdateInputStreamCounters(ushort inputId, IReadOnlyDictionary<InputStreamCountersType, uint> counters,
        ErrorContext errorContext)
    {
        if (!_inputStreamsCounters.TryGetValue(inputId, out var streamCounters))
        {
            streamCounters = new();
            _inputStreamsCounters[inputId] = streamCounters;
        }

        // If MapType throws partway through, counters handled earlier in this loop stay applied.
        foreach (var (type, value) in counters)
        {
            UpdateStreamCounterState(streamCounters, MapType(type), errorContext, value);
        }
    }

    private void UpdateStreamCounterState(
        Dictionary<ErrorTypeAndContext, CounterState> startCountingErrorCounters,
        ErrorType errorType, ErrorContext errorContext, ulong data)
    {
        var key = new ErrorTypeAndContext(errorType, errorContext);
        if (startCountingErrorCounters.TryGetValue(key, out var counterState))
        {
            // The count is read before Update so the change it causes can be compared afterwards.
            var previousErrorNumber = GetErrorNumber(errorType, errorContext);
            var stateChanged = counterState.Update(data);
            if (!stateChanged)
                return;

            var errorNumber = GetErrorNumber(errorType, errorContext);
            bool errorNumberChanged;
            // The flag is true when the count was zero before, or when it drops to zero; for
            // example 2 to 1 gives false, while 1 to 0 gives true.
            if (previousErrorNumber != 0)
                errorNumberChanged = errorNumber == 0;
            else
                errorNumberChanged = true;

            this.StateChanged?.Invoke(this, new EntityCountersStateChangedEventArgs(_entityId, errorType, errorContext,
                errorNumber, counterState.HasError, errorNumberChanged));
        }
        else
        {
            // The first report for a key only stores a baseline and raises no event.
            startCountingErrorCounters[key] = new CounterState(data);
        }
    }

    public ulong GetErrorNumber(ErrorType errorType, ErrorContext errorContext)
    {
        ErrorTypeAndContext key = new(errorType, errorContext);
        // Counts inputs whose counter for this key has an error, not the errors themselves: three
        // inputs, two in error, gives 2.
        var result = _inputStreamsCounters.Values.Count(counters =>
            counters.TryGetValue(key, out var counter) && counter.HasError);
        return (ulong) result;
    }

    /// <summary>
    /// Record struct value equality lets the type and context pair serve as a dictionary key.
    /// </summary>
    private readonly record struct ErrorTypeAndContext(ErrorType Type, ErrorContext Context);
}
