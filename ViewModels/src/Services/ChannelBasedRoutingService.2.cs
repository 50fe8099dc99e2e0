/*
 * Keeps per-listener sets of channel connections and per-entity input mappings in step with
 * connection removals and dynamic mapping updates. RemoveChannelConnections drops the channel
 * connections of each removed connection and reports those that belong to the listener.
 * OnDynamicMappingsUpdated stores the entity's current mappings, removes connections hit by
 * removed mappings, then applies each added mapping to one existing connection. The listener
 * dictionary is read and written under a lock on _channelConnectionsForListeners.
 */
using System.Collections.Concurrent;
using System.Collections.Immutable;
using Model.Controller;
using Model.DynamicMappings;
using Model.Utils;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services
{
    public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
    {
        /// <summary>
        /// Removal runs before the lock is taken. For example, if {A, B} were removed and the
        /// listener's set holds {B, C}, the result is {B}.
        /// </summary>
        public IReadOnlyList<ChannelConnection> RemoveChannelConnections(RedundantConnectionsConnectionsListChangedEventArgs e)
        {
            List<ChannelConnection> removedConnections = new(); 
            foreach (ConnectionData data in e.Removed)
            {
                removedConnections.AddRange(RemoveChannelConnectionForConnectionData(data));
            }

            lock (_channelConnectionsForListeners)
            {
                IReadOnlyList<ChannelConnection> result;
                // With no entry for the listener, every removed connection is returned unfiltered.
                if (!_channelConnectionsForListeners.TryGetValue(e.ListenerId, out HashSet<ChannelConnection>? channelConnectionsForListener))
                {
                    result = removedConnections;
                }
                else
                {
                    result = channelConnectionsForListener.Where(connection => removedConnections.Contains(connection)).ToList();
                }

                return result;
            }
        }

        public void OnDynamicMappingsUpdated(DynamicMappingsUpdatedEventArgs e)
        {
            lock (_channelConnectionsForListeners)
            {
                // The stored set is replaced wholesale from CurrentMappings, so it reflects the
                // event's full state before any removal or addition below is processed.
                _inputMappings[e.EntityId] = ImmutableHashSet.Create(e.CurrentMappings.ToArray());
                HashSet<ChannelConnection> connectionsForListener =
                    _channelConnectionsForListeners.GetOrCreate(e.EntityId);
                foreach (ChannelMapping changedMapping in e.RemovedMappings)
                {
                    // Property patterns are tested in order, so a mapping flagged both ways takes
                    // the talker branch, and a mapping flagged neither way is ignored.
                    switch (changedMapping)
                    {
                        case { StreamToTalker: true }:
                        {
                            // Matches connections whose talker stream index equals the mapping's
                            // stream channel and whose talker is the mapping target.
                            foreach (ConnectionData connectionData in ConnectionDataRepository.Data.Values.Where(data =>
                                         data.TalkerStream.Index == (int)changedMapping.StreamChannel &&
                                         data.TalkerStream.Talker.EntityId ==
                                         changedMapping.MappingTarget.EntityId))
                            {
                                RemoveChannelConnectionForConnectionData(
                                    connectionData);
                            }

                            break;
                        }
                        case { StreamFromTalker: true }:
                            // Same match as above, but on the listener side: listener stream index
                            // and listener entity.
                            foreach (ConnectionData connectionData in ConnectionDataRepository.Data.Values.Where(data =>
                                         data.ListenerStream.Index == (int)changedMapping.StreamChannel &&
                                         data.ListenerStream.Listener.EntityId ==
                                         changedMapping.MappingTarget.EntityId))
                            {
                                RemoveChannelConnectionForConnectionData(
                                    connectionData);
                            }

                            break;
                    }
                }

                foreach (ChannelMapping addedMapping in e.AddedMappings)
                {
                    // Each added mapping is applied only to the first connection whose listener is
                    // this entity; with no such connection the mapping is skipped.
                    if (connectionsForListener.FirstOrDefault(channelConnection =>
                            channelConnection.Connection.ListenerStream.Listener.EntityId == e.EntityId) is not { } existingConnection)
                    {
                        continue;
                    }

                    ConnectionData connection = existingConnection.Connection;
                    // For a known talker, the listener stream index is changed first, using the
                    // stream channel of this entity's touch; First throws
                    // InvalidOperationException if no touch has this entity.
                    if (connection.Talker.IsKnown)
                    {
                        if (TryChangeListenerStreamIndexOfChannelConnection(
                                existingConnection,
                                (int)existingConnection.Touches.First(touch => touch.EntityId == e.EntityId).StreamChannel,
                                addedMapping))
                        {
                            // no need to handle offline talkers here, since no information about that talker is supposed changed
                        }
                        else
                        {
                            // Runs only when the index change reports failure: the mapping is set
                            // directly on the channel connection.
                            TrySetChannelMapping(existingConnection, addedMapping);
                            // since the one and only listener changed, the connection data itself has to be updated
                            ActionBroker.CommunicationClient.ConnectListener(
                                connection);
                        }
                    }
                    else
                    {
                        // For an offline talker, candidate mappings come from the talker stream
                        // index and the added mapping's channel; only the first is applied, and
                        // none when there are no candidates.
                        lock (_inputMappings)
                        {
                            // The collection expression materializes the sequence, so Any and
                            // First do not enumerate MappingForOfflineTalker twice.
                            IEnumerable<ChannelMapping> offlineMappings =
                            [
                                .. MappingForOfflineTalker(
                                    connection.TalkerStream.Index,
                                    (int)addedMapping.StreamChannel)
                            ];

                            if (offlineMappings.Any())
                            {
                                TrySetChannelMapping(existingConnection,
                                    offlineMappings
                                        .First());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate it while the set changes. An
        /// unknown id yields an empty list.
        /// </summary>
        private IReadOnlyList<ChannelConnection> GetConnectionsForListener(EntityId id)
        {
            lock (_channelConnectionsForListeners)
            {
                if (_channelConnectionsForListeners.TryGetValue(id, out HashSet<ChannelConnection>? result))
                {
                    return result.ToList();
                }
            }

            return new List<ChannelConnection>();
        }
    }
}
