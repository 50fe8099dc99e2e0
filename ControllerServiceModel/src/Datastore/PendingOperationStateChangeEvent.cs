/*
 * Pairs a mutable dictionary of pending operation states, keyed by 64-bit id, with one change
 * event.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.Datastore;

/// <summary>
/// Record equality compares CurrentState by reference, not by contents.
/// </summary>
public record PendingOperationStateChangeEvent(
    Dictionary<UInt64, PendingOperationState> CurrentState,
    PendingOperationEvent Change);
