using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Model.Controller;

namespace Model.StreamConnections;

/// <summary>
/// Lists the possible and the live stream connections between talkers and listeners.
/// </summary>
public interface IStreamConnectionsService : IStartableService
{
    /// <summary>
    /// Connections that could be made, as opposed to those that are live.
    /// </summary>
    IReadOnlyCollection<StreamConnection> GetAvailableConnections();
    IReadOnlyCollection<OnlineStreamConnection> GetOnlineStreamConnections();

    event EventHandler<StreamConnectionsCollectionChangedEventArgs> StreamConnectionsChanged;
    event EventHandler<StreamConnectionUpdatedEventArgs> StreamConnectionUpdated;
    event EventHandler<OnlineStreamConnectionsCollectionChangedEventArgs> OnlineStreamConnectionsChanged;
    event EventHandler<OnlineStreamConnectionUpdatedEventArgs> OnlineStreamConnectionUpdated;

    /// <summary>
    /// When type is null, connections of every type are returned.
    /// </summary>
    IReadOnlyCollection<StreamConnection> GetAvailableConnectionsForListener(EntityId listenerEntityId,
        StreamConnectionType? type = null);

    IReadOnlyCollection<StreamConnection> GetAvailableConnectionsForTalker(EntityId talkerEntityId,
        StreamConnectionType? type = null);

    /// <summary>
    /// Returns true if there's one or more connections between any of the talkerStreamIndexes given of the given
    /// talkerEntityId and any of the listenerStreamIndexes of the listenerEntityId.
    /// </summary>
    bool HasAnyConnection(EntityId talkerEntityId, List<int> talkerStreamIndexes, EntityId listenerEntityId, List<int> listenerStreamIndexes);

    /// <summary>
    /// Returns true if there's one or more with audio connections between any of the talkers and listeners.
    /// This checks unidirectional connections but also all bidirectional streams independently.
    /// </summary>
    bool HasAnyAudioConnection();

    /// <summary>
    /// Disconnects all the device audio connections
    /// </summary>
    Task UnbindAllAudioConnections();
}

/// <summary>
/// Says what happened to a connection in an update event.
/// </summary>
public enum StreamConnectionUpdatedType
{
    Added,
    Removed,
    StateUpdated
}
