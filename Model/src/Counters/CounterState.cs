/*
 * Compares a counter's latest value with the last confirmed one: Update sets HasError while they
 * differ and returns true when that flag flips or the value went down, and MarkWasSuccessful
 * confirms the latest value.
 */
using System.Runtime.CompilerServices;

namespace Model.Counters;

public class CounterState {
    private ulong _current;
    ulong Confirmed { get; set; }
    public bool HasError { get; private set; }

    /// <summary>
    /// The first value seen seeds the counter: it counts as confirmed, so it is no error.
    /// </summary>
    public CounterState(ulong initialValue) {
        _current = initialValue;
        Confirmed = initialValue;
    }

    public bool Update(ulong currentValue) {
        var hadError = HasError;
        // Zero resets both values and clears the error, so it returns true only if an error was
        // pending.
        if (currentValue == 0) {
            _current = 0;
            Confirmed = 0;
            HasError = false;
            return hadError != HasError;
        }
        var wasReset = _current > currentValue;
        _current = currentValue;
        HasError = !(Current == Confirmed);
        if (wasReset) {
            return true;
        }
        return hadError != HasError;
    }

    private ulong Current => _current;

    /// <summary>
    /// Clamped at zero, e.g. after a drop to current 3 with confirmed 5 the result is 0.
    /// </summary>
    public ulong Difference => Current > Confirmed ? Current - Confirmed : 0;

    /// <summary>
    /// Returns whether an error was pending before this confirmation.
    /// </summary>
    public bool MarkWasSuccessful() {
        var wasSuccessful = HasError;
        Confirmed = _current;
        HasError = false;
        return wasSuccessful;
    }
}
