/*
 * Keeps a per-listener cache of channel connections, each pairing a listener input cluster with a
 * talker output cluster that carry the same stream channel over one stream connection. The cache
 * is updated incrementally from three event sources: stream connection list changes, input mapping
 * updates and output mapping updates. Each handler works under one lock that guards all the
 * dictionaries, collects the pairs it added and removed, and only after leaving the lock logs them
 * and raises ChannelConnectionsChanged. Creating and removing channel connections is passed
 * straight to the controller service, and those pass-through methods do not touch the cache
 * themselves.
 */
using Model.Controller;
using Model.DynamicMappings;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	private readonly IControllerService _controllerService;
	private readonly IDynamicMappingsService _dynamicMappingsService;
	/// <summary>
	/// Cache read by the query methods: listener entity id to the set of channel connections
	/// currently resolved for that listener.
	/// </summary>
	private readonly Dictionary<EntityId, HashSet<ChannelConnection>> _channelConnectionsForListeners = new();
	private readonly Dictionary<EntityId, Dictionary<uint, ConnectionData>> _connectionsForListeners = new();
	/// <summary>
	/// Talker entity id to the stream connections it sources; the mapping handlers use it to find
	/// which connections a mapping change affects.
	/// </summary>
	private readonly Dictionary<EntityId, HashSet<ConnectionData>> _connectionsForTalker = new();
	/// <summary>
	/// Latest dynamic mapping sets per device, kept so that pairs can be rebuilt or matched without
	/// querying the mappings service on every event.
	/// </summary>
	private readonly Dictionary<EntityId, ImmutableHashSet<ChannelMapping>> _inputMappings = new();
	private readonly Dictionary<EntityId, ImmutableHashSet<ChannelMapping>> _outputMappings = new();
	/// <summary>
	/// Guards every dictionary above; events are raised only after it is released, so subscribers
	/// never run while holding it.
	/// </summary>
	private readonly object _lock = new();

	public event EventHandler<ChannelConnectionsChangedEventArgs>? ChannelConnectionsChanged;

	public ChannelBasedRoutingService(IControllerService controllerService, IRedundantConnectionsService redundantConnectionsService, IDynamicMappingsService dynamicMappingsService)
	{
		_controllerService = controllerService;
		_dynamicMappingsService = dynamicMappingsService;
		// Handlers are attached before the initial snapshot is read, so changes arriving meanwhile
		// are not lost; any pair seen twice is absorbed by the set's Add returning false.
		redundantConnectionsService.ConnectionsChanged += (_, e) => OnConnectionsListChanged(e);
		dynamicMappingsService.InputMappingsUpdated += (_, e) => OnInputMappingsUpdated(e);
		dynamicMappingsService.OutputMappingsUpdated += (_, e) => OnOutputMappingsUpdated(e);
		// Connections already known when the service is built are taken in as added.
		OnConnectionsListChanged(new RedundantConnectionsConnectionsListChangedEventArgs { Added = redundantConnectionsService.Connections.ToList(), Removed = [] });
	}

	/// <summary>
	/// The int cluster indexes are converted to uint keys and values for the controller call.
	/// </summary>
	public Task CreateChannelConnections(EntityId talker, IEnumerable<EntityId> listeners, IDictionary<int, int> listenerClustersToTalkerClustersConnections) =>
		_controllerService.CreateChannelConnections(talker, listeners, listenerClustersToTalkerClustersConnections.ToDictionary(x => (uint)x.Key, x => (uint)x.Value));

	/// <summary>
	/// Negative cluster indexes are dropped before the uint conversion, so [-1, 2] is sent as [2].
	/// </summary>
	public Task RemoveChannelConnections(IEnumerable<EntityId> listeners, IEnumerable<int> clusterIndexes) =>
		_controllerService.RemoveChannelConnections(listeners, clusterIndexes.Where(x => x >= 0).Select(x => (uint)x));

	public IReadOnlyList<ChannelConnection> GetConnectionsForListener(EntityId listenerId)
	{
		lock (_lock)
		{
			// Returns a copy, so callers can enumerate it outside the lock; an unknown listener
			// gives an empty list.
			return _channelConnectionsForListeners.TryGetValue(listenerId, out var channelConnections)
				? channelConnections.ToList()
				: [];
		}
	}

	public IReadOnlyList<ChannelConnection> GetConnectionsForTalker(EntityId talkerId)
	{
		lock (_lock)
		{
			// No talker-keyed cache of channel connections exists, so this scans every listener's
			// set, at a cost proportional to all cached pairs.
			return _channelConnectionsForListeners.Values.SelectMany(c => c).Where(c => c.Connection.Talker.EntityId == talkerId).ToList();
		}
	}

	/// <summary>
	/// Builds the pairs for one stream connection from the cached mappings. Example: talker mapping
	/// stream 0, channel 3, cluster 5 and listener mapping stream 1, channel 3, cluster 2 on a
	/// connection from talker stream 0 to listener stream 1 yield listener cluster 2 fed by talker
	/// cluster 5 on channel 3. Mappings whose cluster index is absent from the device's clusters
	/// are skipped.
	/// </summary>
	private List<ChannelConnection> CreateChannelConnections(ConnectionData connection)
	{
		var channelConnections = new List<ChannelConnection>();

		// Without mappings for either device there is nothing to pair, so the result is empty.
		if (!_outputMappings.TryGetValue(connection.Talker.EntityId, out var outputMappings))
			return channelConnections;

		if (!_inputMappings.TryGetValue(connection.Listener.EntityId, out var inputMappings))
			return channelConnections;

		foreach (var outputMapping in outputMappings.Where(x => x.StreamIndex == connection.TalkerStream.Index))
		{
			if (!connection.Talker.OutputClusters.TryGetValue(outputMapping.ClusterIndex, out var outputCluster))
				continue;

			foreach (var inputMapping in inputMappings.Where(x => x.StreamIndex == connection.ListenerStream.Index && x.StreamChannel == outputMapping.StreamChannel))
			{
				if (!connection.Listener.InputClusters.TryGetValue(inputMapping.ClusterIndex, out var inputCluster))
					continue;

				channelConnections.Add(new ChannelConnection(inputCluster, outputCluster, connection, outputMapping.StreamChannel));
			}
		}

		return channelConnections;
	}

	private void OnOutputMappingsUpdated(DynamicMappingsUpdatedEventArgs e)
	{
		var addedChannelConnections = new List<ChannelConnection>();
		var removedChannelConnections = new List<ChannelConnection>();

		lock (_lock)
		{
			// The event's mappings replace the stored set wholesale and are diffed against the old
			// one: old {A, B} and new {B, C} remove A's pairs and add C's.
			var previousMappings = _outputMappings.GetValueOrDefault(e.EntityId, ImmutableHashSet<ChannelMapping>.Empty);
			_outputMappings[e.EntityId] = ImmutableHashSet.Create(e.ChangedMappings.ToArray());

			// A talker with no known connections still has its mappings stored, and later
			// connections will pair against them.
			if (!_connectionsForTalker.TryGetValue(e.EntityId, out var connections))
				connections = [];

			foreach (var removedMapping in previousMappings.Except(e.ChangedMappings))
			foreach (var connection in connections.Where(x => x.TalkerStream.Index == removedMapping.StreamIndex))
			{
				if (!connection.Talker.OutputClusters.TryGetValue(removedMapping.ClusterIndex, out var outputCluster))
					continue;

				if (!_inputMappings.TryGetValue(connection.Listener.EntityId, out var inputMappings))
					continue;

				// A listener with no cached set has no pairs to remove.
				if (!_channelConnectionsForListeners.TryGetValue(connection.Listener.EntityId, out var channelConnections))
					continue;

				foreach (var inputMapping in inputMappings.Where(x => x.StreamIndex == connection.ListenerStream.Index && x.StreamChannel == removedMapping.StreamChannel))
				{
					if (!connection.Listener.InputClusters.TryGetValue(inputMapping.ClusterIndex, out var inputCluster))
						continue;

					// Removal rebuilds the pair from the same four values and removes it by
					// equality from the listener's set; only pairs actually present are reported.
					var channelConnection = new ChannelConnection(inputCluster, outputCluster, connection, removedMapping.StreamChannel);
					if (channelConnections.Remove(channelConnection))
						removedChannelConnections.Add(channelConnection);
				}
			}

			foreach (var addedMapping in e.ChangedMappings.Except(previousMappings))
			foreach (var connection in connections.Where(x => x.TalkerStream.Index == addedMapping.StreamIndex))
			{
				if (!connection.Talker.OutputClusters.TryGetValue(addedMapping.ClusterIndex, out var outputCluster))
					continue;

				if (!_inputMappings.TryGetValue(connection.Listener.EntityId, out var inputMappings))
					continue;

				// The listener's set is created on demand, since a mapping can arrive before that
				// listener has any cached pairs.
				_channelConnectionsForListeners.TryAdd(connection.Listener.EntityId, []);
				var channelConnections = _channelConnectionsForListeners[connection.Listener.EntityId];

				foreach (var inputMapping in inputMappings.Where(x => x.StreamIndex == connection.ListenerStream.Index && x.StreamChannel == addedMapping.StreamChannel))
				{
					if (!connection.Listener.InputClusters.TryGetValue(inputMapping.ClusterIndex, out var inputCluster))
						continue;

					var channelConnection = new ChannelConnection(inputCluster, outputCluster, connection, addedMapping.StreamChannel);
					if (channelConnections.Add(channelConnection))
						addedChannelConnections.Add(channelConnection);
				}
			}
		}

		OnChannelConnectionsChanged(addedChannelConnections, removedChannelConnections);
	}

	private void OnInputMappingsUpdated(DynamicMappingsUpdatedEventArgs e)
	{
		var addedChannelConnections = new List<ChannelConnection>();
		var removedChannelConnections = new List<ChannelConnection>();

		lock (_lock)
		{
			var previousMappings = _inputMappings.GetValueOrDefault(e.EntityId, ImmutableHashSet<ChannelMapping>.Empty);
			_inputMappings[e.EntityId] = ImmutableHashSet.Create(e.ChangedMappings.ToArray());

			// Connections are indexed by talker, so those ending at this listener are found by
			// scanning every talker's set.
			var connections = _connectionsForTalker.Values.SelectMany(x => x).Where(x => x.Listener.EntityId == e.EntityId).ToList();

			// Created up front, so the listener has an entry even when no pair results.
			_channelConnectionsForListeners.TryAdd(e.EntityId, []);
			var channelConnections = _channelConnectionsForListeners[e.EntityId];

			foreach (var removedMapping in previousMappings.Except(e.ChangedMappings))
			foreach (var connection in connections.Where(x => x.ListenerStream.Index == removedMapping.StreamIndex))
			{
				if (!connection.Listener.InputClusters.TryGetValue(removedMapping.ClusterIndex, out var inputCluster))
					continue;

				if (!_outputMappings.TryGetValue(connection.Talker.EntityId, out var outputMapping))
					continue;

				// The input mapping fixes the stream channel; the talker side is resolved through
				// the first output mapping on the connection's talker stream that carries that
				// channel.
				var matchedOutputMappings = outputMapping.Where(x => x.StreamIndex == connection.TalkerStream.Index && x.StreamChannel == removedMapping.StreamChannel);
				if (!matchedOutputMappings.Any())
					continue;

				if (!connection.Talker.OutputClusters.TryGetValue(matchedOutputMappings.First().ClusterIndex, out var outputCluster))
					continue;

				var channelConnection = new ChannelConnection(inputCluster, outputCluster, connection, removedMapping.StreamChannel);
				if (channelConnections.Remove(channelConnection))
					removedChannelConnections.Add(channelConnection);
			}

			// Added input mappings are paired the same way; an addition only counts when the pair
			// was not already in the set.
			foreach (var addedMapping in e.ChangedMappings.Except(previousMappings))
			foreach (var connection in connections.Where(x => x.ListenerStream.Index == addedMapping.StreamIndex))
			{
				if (!connection.Listener.InputClusters.TryGetValue(addedMapping.ClusterIndex, out var inputCluster))
					continue;

				if (!_outputMappings.TryGetValue(connection.Talker.EntityId, out var outputMapping))
					continue;

				var matchedOutputMappings = outputMapping.Where(x => x.StreamIndex == connection.TalkerStream.Index && x.StreamChannel == addedMapping.StreamChannel);
				if (!matchedOutputMappings.Any())
					continue;

				if (!connection.Talker.OutputClusters.TryGetValue(matchedOutputMappings.First().ClusterIndex, out var outputCluster))
					continue;

				var channelConnection = new ChannelConnection(inputCluster, outputCluster, connection, addedMapping.StreamChannel);
				if (channelConnections.Add(channelConnection))
					addedChannelConnections.Add(channelConnection);
			}
		}

		OnChannelConnectionsChanged(addedChannelConnections, removedChannelConnections);
	}

	private void OnConnectionsListChanged(RedundantConnectionsConnectionsListChangedEventArgs e)
	{
		var addedChannelConnections = new List<ChannelConnection>();
		var removedChannelConnections = new List<ChannelConnection>();

		lock (_lock)
		{
			// A cleared list drops every channel connection.
			if (e.Cleared)
			{
				// Every cached pair is reported as removed before the caches are emptied; the
				// stored mapping sets are kept.
				removedChannelConnections.AddRange(_channelConnectionsForListeners.Values.SelectMany(x => x));
				_channelConnectionsForListeners.Clear();
				_connectionsForTalker.Clear();
			}

			// Removals are handled before additions, so a connection whose state changed (removed
			// in its old state, added in its new one) ends up present.
			foreach (var removedConnection in e.Removed ?? [])
			{
				if (_channelConnectionsForListeners.TryGetValue(removedConnection.Listener.EntityId, out var channelConnections))
				{
					// The pairs to remove are recomputed from the connection and the cached
					// mappings rather than looked up directly.
					foreach (var channelConnection in CreateChannelConnections(removedConnection))
					{
						if (channelConnections.Remove(channelConnection))
							removedChannelConnections.Add(channelConnection);
					}
				}

				// The connection is also dropped from its talker's set, so later mapping updates
				// no longer consider it.
				if (_connectionsForTalker.TryGetValue(removedConnection.Talker.EntityId, out var talkerConnections))
					talkerConnections.Remove(removedConnection);
			}

			foreach (var addedConnection in e.Added ?? [])
			{
				// The cached mappings are overwritten with the model's current state, so
				// pairing uses up-to-date mappings even if no mapping event was seen for the
				// device.
				_inputMappings[addedConnection.Listener.EntityId] = _dynamicMappingsService.GetDynamicInputMappings(addedConnection.Listener.EntityId).ToImmutableHashSet();
				_outputMappings[addedConnection.Talker.EntityId] = _dynamicMappingsService.GetDynamicOutputMappings(addedConnection.Talker.EntityId).ToImmutableHashSet();

				// Registered under its talker so that later output or input mapping updates can
				// reach this connection.
				_connectionsForTalker.TryAdd(addedConnection.Talker.EntityId, []);
				_connectionsForTalker[addedConnection.Talker.EntityId].Add(addedConnection);

				// Ensures the indexer below finds a set even when the listener was never seen
				// before.
				_channelConnectionsForListeners.TryAdd(addedConnection.Listener.EntityId, []);

				foreach (var channelConnection in CreateChannelConnections(addedConnection))
				{
					if (_channelConnectionsForListeners[addedConnection.Listener.EntityId].Add(channelConnection))
						addedChannelConnections.Add(channelConnection);
				}
			}
		}

		OnChannelConnectionsChanged(addedChannelConnections, removedChannelConnections);
	}

	private void OnChannelConnectionsChanged(List<ChannelConnection> addedChannelConnections, List<ChannelConnection> removedChannelConnections)
	{
		// Each changed pair is logged at debug level; removals are logged first, matching the
		// order the handlers applied them.
		if (removedChannelConnections.Count > 0)
		{
			foreach (var channelConnection in removedChannelConnections)
				_logger.Debug($"Channel connection removed: {channelConnection}");
		}

		if (addedChannelConnections.Count > 0)
		{
			foreach (var channelConnection in addedChannelConnections)
				_logger.Debug($"Channel connection added: {channelConnection}");
		}

		// The event is raised even when both lists are empty, so subscribers receive a
		// notification for every handled update.
		ChannelConnectionsChanged?.Invoke(this, new ChannelConnectionsChangedEventArgs(addedChannelConnections, removedChannelConnections));
	}
}
