/*
 * Reads and edits channel-level connections between talkers and listeners. It lists connections
 * for one listener or one talker, and creates connections from one talker to many listeners
 * through a map from listener clusters to talker clusters. It removes connections by cluster index
 * and announces each change through an event.
 */
using Model.Controller;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ViewModels.Services.Interfaces;

public interface IChannelBasedRoutingService
{
    IReadOnlyList<ChannelConnection> GetConnectionsForListener(EntityId listenerEntitiyId);
    /// <summary>
    /// Returns the channel connections that one talker feeds, to any listener.
    /// </summary>
    IReadOnlyList<ChannelConnection> GetConnectionsForTalker(EntityId talkerEntityId);
    public event EventHandler<ChannelConnectionsChangedEventArgs>? ChannelConnectionsChanged;
    Task CreateChannelConnections(EntityId talker, IEnumerable<EntityId> listeners, IDictionary<int, int> listenerClustersToTalkerClustersConnections);
    Task RemoveChannelConnections(IEnumerable<EntityId> listeners, IEnumerable<int> clusterIndexes);
}
