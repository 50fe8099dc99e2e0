/*
 * Carries one entity's error-counter state change as an EventArgs payload. The constructor stores
 * six values in readonly fields, and six read-only properties return them unchanged. Private
 * static getters read the same fields from a passed instance and set their second reference
 * argument to 0.
 */
using System;
using Model.Controller;

namespace Model.Counters;

public partial class EntityCountersStateChangedEventArgs : EventArgs
{
    /// <summary>
    /// These fields are readonly and set only in the constructor, so handlers of one event all see
    /// the same data.
    /// </summary>
    private readonly EntityId entityId;
    private readonly ErrorType errorType;
    private readonly ErrorContext errorContext;
    private readonly ulong counterValue;
    private readonly bool firstFlag;
    private readonly bool secondFlag;

    /// <summary>
    /// Arguments are stored as given, with no null or range checks. errorCount goes to
    /// counterValue, isErrorSet to firstFlag and isErrorChanged to secondFlag, so each property
    /// name differs from its field's name.
    /// </summary>
    public EntityCountersStateChangedEventArgs(EntityId entityId, ErrorType errorType, ErrorContext errorContext,
        ulong errorCount, bool isErrorSet, bool isErrorChanged)
    {
        this.entityId = entityId;
        this.errorType = errorType;
        this.errorContext = errorContext;
        counterValue = errorCount;
        firstFlag = isErrorSet;
        secondFlag = isErrorChanged;
    }

    public EntityId EntityId => entityId;
    public ErrorType ErrorType => errorType;
    public ErrorContext ErrorContext => errorContext;
    /// <summary>
    /// ulong, so the count is never negative.
    /// </summary>
    public ulong ErrorCount => counterValue;
    public bool IsErrorSet => firstFlag;
    public bool IsErrorChanged => secondFlag;

    /// <summary>
    /// Each static getter returns one field of args and always sets exitState to 0. The first and third
    /// parameters are never read or written, so exitState is the only argument a call changes.
    /// </summary>
    private static ErrorType GetErrorType(ref int nextState, ref int exitState, ref int finallyState, EntityCountersStateChangedEventArgs args)
    {
        var value = args.errorType;
        exitState = 0;
        return value;
    }

    /// <summary>
    /// Returns the field behind IsErrorChanged.
    /// </summary>
    private static bool GetSecondFlag(ref int nextState, ref int exitState, ref int finallyState, EntityCountersStateChangedEventArgs args)
    {
        var value = args.secondFlag;
        exitState = 0;
        return value;
    }

    private static EntityId GetEntityId(ref int nextState, ref int exitState, ref int finallyState, EntityCountersStateChangedEventArgs args)
    {
        var value = args.entityId;
        exitState = 0;
        return value;
    }

    /// <summary>
    /// Returns the field behind ErrorCount.
    /// </summary>
    private static ulong GetCounterValue(ref int nextState, ref int exitState, ref int finallyState, EntityCountersStateChangedEventArgs args)
    {
        var value = args.counterValue;
        exitState = 0;
        return value;
    }

    private static ErrorContext GetErrorContext(ref int nextState, ref int exitState, ref int finallyState, EntityCountersStateChangedEventArgs args)
    {
        var value = args.errorContext;
        exitState = 0;
        return value;
    }

    /// <summary>
    /// Returns the field behind IsErrorSet.
    /// </summary>
    private static bool GetFirstFlag(ref int nextState, ref int exitState, ref int finallyState, EntityCountersStateChangedEventArgs args)
    {
        var value = args.firstFlag;
        exitState = 0;
        return value;
    }

    /// <summary>
    /// Static, so one array is shared by every instance, not held per event.
    /// </summary>
    private static nint[] handles;
}
