/*
 * Answers read-only queries over a concurrent map from entity ID to connection lists, plus two
 * connection events. Each query builds new collections with List.ConvertAll or ToList, so callers
 * never hold the stored lists. Listener lookups read one key, while talker lookups scan every
 * stored list.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System;
using NLog;

namespace ControllerService;

public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore, IInternalAvdeccConnectionsDataStore, IAvdeccConnectionsDataStore, IDisposable
{
    /// <summary>
    /// Keyed by the entity ID that GetListenerConnections looks up; each value is that entity's
    /// connection list.
    /// </summary>
    private readonly ConcurrentDictionary<ulong, List<AvdeccConnection>> _listenerConnections;
    private IAvdeccStreamInfoDataStore? _streamInfoDataStore;
    private IAvbInterfaceInfoProvider? _avbInterfaceInfoProvider;
    private IAvdeccCountersDataStore? _countersDataStore;
    
    #region IAvdeccConnectionsDataStore Methods
    public IReadOnlyDictionary<ulong, IReadOnlyCollection<IAvdeccConnection>> GetAllListenerConnections() => 
        _listenerConnections.ToDictionary(kvp => kvp.Key, kvp => (IReadOnlyCollection<IAvdeccConnection>)kvp.Value.ConvertAll(input => input as IAvdeccConnection));

    /// <summary>
    /// Both branches return a list, so an unknown entity ID yields an empty collection rather than
    /// null.
    /// </summary>
    public ICollection<IAvdeccConnection>? GetListenerConnections(ulong entityId) =>
        _listenerConnections.TryGetValue(entityId,
            out var value)
            ? value.ConvertAll(input => input as IAvdeccConnection)
            : new List<IAvdeccConnection>();
    
    public event EventHandler<IAvdeccConnection>? ConnectionAdded;

    public event EventHandler<IAvdeccConnection>? AvdeccDisconnected;

    /// <summary>
    /// With eID 5 and sIdx 0, a connection from talker 5 stream 1 is skipped, and all matches are
    /// flattened into one list.
    /// </summary>
    public ICollection<IAvdeccConnection> GetTalkersStreamConnections(ulong eID, ushort sIdx)
    {
        // Find all connections matching eID and sIdx
        return
            _listenerConnections.Values
                .SelectMany(connections => connections
                    .Where(listeningConnection => listeningConnection.TalkerEntityId == eID && listeningConnection.TalkerStreamIndex == sIdx))
                .ToList<IAvdeccConnection>();
    }
    #endregion
    
}
