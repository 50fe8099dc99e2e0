/*
 * Primary and secondary connection states with optional errors, compared by value.
 */
using Model;

namespace ViewModels.CommonObservables;

public readonly record struct RedundantConnectionState(
    ConnectionState Primary,
    StreamConnectionErrorType? PrimaryError,
    ConnectionState Secondary,
    StreamConnectionErrorType? SecondaryError);
