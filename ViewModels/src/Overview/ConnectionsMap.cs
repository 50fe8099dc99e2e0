/*
 * Holds the current state of each redundant stream connection, keyed by its listener stream and
 * talker stream pair, and answers connection queries for the view. The map is refreshed only
 * through OnRedundantConnectionsListChanged, which applies clears, removals and additions and then
 * raises ConnectionsChanged. The header queries gather every stored connection that matches a
 * talker stream, a listener stream or a whole listener and talker pair. SelectHeaderState then
 * reduces them to the worst primary and worst secondary state.
 */
using Model.Controller;
using Model.StreamConnections;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ViewModels.Overview
{
    public class ConnectionsMap
    {
        /// <summary>
        /// One entry per connected stream pair; a pair with no entry is treated as having no
        /// connection.
        /// </summary>
        private readonly Dictionary<StreamConnectionId, RedundantConnectionState> _dictionary;

        public ConnectionsMap()
        {
            _dictionary = new Dictionary<StreamConnectionId, RedundantConnectionState>();
        }

        /// <summary>
        /// Converts the two positions in ViewStreams into the streams' own Index values before
        /// building the key, so the positions must lie within each ViewStreams list.
        /// </summary>
        public bool RetrieveConnection(ViewListener listener, ViewTalker talker, int listenerStreamIndex, int talkerStreamIndex, out RedundantConnectionState state)
        {
            StreamConnectionId streamConnectionId = new StreamConnectionId(
                new ListenerStreamId(listener.EntityId, listener.ViewStreams[listenerStreamIndex].Index),
                new TalkerStreamId(talker.EntityId, talker.ViewStreams[talkerStreamIndex].Index));

            if (_dictionary.TryGetValue(streamConnectionId, out var primaryState))
            {
                state = primaryState;
                return true;
            }
            else
            {
                // For a missing pair, the default state has both sides Disconnected (the first
                // enum member) and no errors, so callers must rely on the return value rather than
                // the state.
                state = default;
                return false;
            }
        }

        /// <summary>
        /// Combines the connections from every listener stream to the one given talker stream;
        /// returns false when none of them is stored.
        /// </summary>
        public bool TryGetHeaderStateForTalkerStream(ViewListener listener, ViewTalker talker, int talkerStreamIndex, out RedundantConnectionState state)
        {
            List<RedundantConnectionState> headerStates = new List<RedundantConnectionState>();
            for (int listenerStreamIndex = 0; listenerStreamIndex < listener.ViewStreams.Count; listenerStreamIndex++)
            {
                if (RetrieveConnection(listener, talker, listenerStreamIndex, talkerStreamIndex, out var connectionState))
                {
                    headerStates.Add(connectionState);
                }
            }

            RedundantConnectionState? headerState = SelectHeaderState(headerStates);
            state = headerState.GetValueOrDefault();
            return headerState.HasValue;
        }

        /// <summary>
        /// Same as the talker-stream form, but walks every talker stream for one fixed listener
        /// stream.
        /// </summary>
        public bool TryGetHeaderStateForListenerStream(ViewListener listener, ViewTalker talker, int listenerStreamIndex, out RedundantConnectionState state)
        {
            List<RedundantConnectionState> headerStates = new List<RedundantConnectionState>();
            for (int talkerStreamIndex = 0; talkerStreamIndex < talker.ViewStreams.Count; talkerStreamIndex++)
            {
                if (RetrieveConnection(listener, talker, listenerStreamIndex, talkerStreamIndex, out var connectionState))
                {
                    headerStates.Add(connectionState);
                }
            }

            RedundantConnectionState? headerState = SelectHeaderState(headerStates);
            state = headerState.GetValueOrDefault();
            return headerState.HasValue;
        }

        /// <summary>
        /// Checks every listener stream against every talker stream, so a listener with 2 streams
        /// and a talker with 3 costs 6 lookups.
        /// </summary>
        public bool TryGetHeaderState(ViewListener listener, ViewTalker talker, out RedundantConnectionState state)
        {
            List<RedundantConnectionState> headerStates = new List<RedundantConnectionState>();
            for (int listenerStreamIndex = 0; listenerStreamIndex < listener.ViewStreams.Count; listenerStreamIndex++)
            {
                for (int talkerStreamIndex = 0; talkerStreamIndex < talker.ViewStreams.Count; talkerStreamIndex++)
                {
                    if (RetrieveConnection(listener, talker, listenerStreamIndex, talkerStreamIndex, out var connectionState))
                    {
                        headerStates.Add(connectionState);
                    }
                }
            }

            RedundantConnectionState? headerState = SelectHeaderState(headerStates);
            state = headerState.GetValueOrDefault();
            return headerState.HasValue;
        }

        /// <summary>
        /// Returns null for no states; otherwise each side gets the highest priority seen, so the
        /// worst state wins. Example: primaries Connected (0) and Error (3) give Error, and
        /// secondaries Connected (0) and Unavailable (1) give Unavailable.
        /// </summary>
        public RedundantConnectionState? SelectHeaderState(IEnumerable<RedundantConnectionState> headerStates)
        {
            if (!headerStates.Any())
            {
                return null;
            }

            int primaryPriority = 0;
            int secondaryPriority = 0;
            foreach (var headerState in headerStates)
            {
                primaryPriority = Math.Max(GetPriorityValueForInterfaceState(headerState.Primary), primaryPriority);
                secondaryPriority = Math.Max(GetPriorityValueForInterfaceState(headerState.Secondary), secondaryPriority);
            }

            // Errors are carried over only when exactly one connection contributed; with several,
            // both errors are null even if some inputs had one.
            if (headerStates.Count() == 1)
            {
                return new RedundantConnectionState(
                    GetInterfaceStateFromPriority(primaryPriority), headerStates.First().PrimaryError,
                    GetInterfaceStateFromPriority(secondaryPriority), headerStates.First().SecondaryError);
            }

            return new RedundantConnectionState(
                GetInterfaceStateFromPriority(primaryPriority), null,
                GetInterfaceStateFromPriority(secondaryPriority), null);
        }

        public bool ListenerIsConnected(ViewListener listener)
        {
            return ListenerIsConnected(listener.EntityId);
        }

        public bool TalkerIsConnected(ViewTalker talker)
        {
            return TalkerIsConnected(talker.EntityId);
        }

        /// <summary>
        /// True when the entity appears on either side of any stored key, whatever that
        /// connection's state, Error included.
        /// </summary>
        public bool IsConnected(EntityId entityId)
        {
            return ListenerIsConnected(entityId) || TalkerIsConnected(entityId);
        }

        public bool ListenerIsConnected(EntityId listenerEntityId)
        {
            return _dictionary.Keys.Any(sc => sc.Listener.EntityId == listenerEntityId);
        }

        public bool TalkerIsConnected(EntityId talkerEnitytId)
        {
            return _dictionary.Keys.Any(sc => sc.Talker.EntityId == talkerEnitytId);
        }

        /// <summary>
        /// Ranks states from best to worst: Connected, Unavailable, Disconnected, Error. It must
        /// stay the exact inverse of GetInterfaceStateFromPriority, and a new ConnectionState
        /// member needs a case in both or it throws.
        /// </summary>
        private int GetPriorityValueForInterfaceState(ConnectionState state)
        {
            return state switch
            {
                ConnectionState.Connected => 0,
                ConnectionState.Unavailable => 1,
                ConnectionState.Disconnected => 2,
                ConnectionState.Error => 3,
                _ => throw new ArgumentOutOfRangeException(nameof(state))
            };
        }

        private ConnectionState GetInterfaceStateFromPriority(int priority)
        {
            return priority switch
            {
                0 => ConnectionState.Connected,
                1 => ConnectionState.Unavailable,
                2 => ConnectionState.Disconnected,
                3 => ConnectionState.Error,
                _ => throw new ArgumentOutOfRangeException(nameof(priority))
            };
        }

        /// <summary>
        /// Applies the clear first, then removals, then additions, so a key both removed and added
        /// ends up present with its new state. Additions use the indexer, which overwrites an
        /// existing entry instead of throwing on a duplicate, and removing an absent key does
        /// nothing.
        /// </summary>
        public void OnRedundantConnectionsListChanged(object sender, RedundantConnectionsConnectionsListChangedEventArgs e)
        {
            if (e.Cleared)
            {
                _dictionary.Clear();
            }

            if (e.Removed.Count > 0)
            {
                foreach (var connectionData in e.Removed)
                {
                    _dictionary.Remove(connectionData.AsStreamConnectionId);
                }
            }

            if (e.Added.Count > 0)
            {
                foreach (var connectionData in e.Added)
                {
                    _dictionary[connectionData.AsStreamConnectionId] = connectionData.State;
                }
            }

            // Copies the delegate so an unsubscribe between the null check and the call cannot
            // leave it null; the event fires after every update, even one that changed nothing.
            var handler = ConnectionsChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        public event EventHandler ConnectionsChanged;
    }
}
