/*
 * Event data for a change to a connection list. It describes either a clear, made with Clear(), or
 * collections of added and removed connections set through init accessors.
 */
using System;
using System.Collections.Generic;

namespace ViewModels.Services.Interfaces;

public class RedundantConnectionsConnectionsListChangedEventArgs : EventArgs
{
    private bool _cleared;
    private readonly IReadOnlyCollection<ViewModels.CommonObservables.ConnectionData> _added;
    private readonly IReadOnlyCollection<ViewModels.CommonObservables.ConnectionData> _removed;

    public bool Cleared => _cleared;

    public IReadOnlyCollection<ViewModels.CommonObservables.ConnectionData> Added
    {
        get => _added;
        init => _added = value;
    }

    public IReadOnlyCollection<ViewModels.CommonObservables.ConnectionData> Removed
    {
        get => _removed;
        init => _removed = value;
    }

    /// <summary>
    /// Null collections count as empty. A Clear() instance sets neither, so it reports IsEmpty as
    /// true and Cleared has to be checked on its own.
    /// </summary>
    public bool IsEmpty => (Added?.Count ?? 0) == 0 && (Removed?.Count ?? 0) == 0;

    public static RedundantConnectionsConnectionsListChangedEventArgs Clear() =>
        new RedundantConnectionsConnectionsListChangedEventArgs
        {
            _cleared = true,
        };
}
