using Communication.Dto.Counters;
using Model.Controller;
using System;

namespace Model.Counters;

/// <summary>
/// Immutable payload describing one device fault; every value is fixed at construction and exposed
/// through get-only properties, so handlers cannot alter what other subscribers see.
/// </summary>
public class ErrorForEntityChangedEventArgs(
    EntityId entityId,
    ErrorType errorType,
    ErrorContext errorContext,
    ulong errorCount,
    bool isErrorSet,
    bool isErrorChanged) : EventArgs
{
    /// <summary>Gets the ID of the entity to which this error is pertinent (if any).</summary>
    public EntityId EntityId { get; } = entityId;

    /// <summary>Gets the type of error that was raised against the above-mentioned entity.</summary>
    public ErrorType ErrorType { get; } = errorType;

    /// <summary>Gets the context of the error raised against the above-mentioned entity.</summary>
    public ErrorContext ErrorContext { get; } = errorContext;

    /// <summary>Gets the time when the error event was raised.</summary>
    public ulong ErrorCount { get; } = errorCount;

    /// <summary>Gets a value indicating whether the error is required to be visible on all editions/products.</summary>
    public bool IsErrorSet { get; } = isErrorSet;

    /// <summary>Gets a value indicating whether the error is required to be visible on all output TSIDs.</summary>
    public bool IsErrorChanged { get; } = isErrorChanged;
}
