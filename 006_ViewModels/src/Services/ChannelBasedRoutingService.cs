using Model.Controller;
using Model.DynamicMappings;
using NLog;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public partial class ChannelBasedRoutingService : IChannelBasedRoutingService
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	private readonly IControllerService _controllerService;
	private readonly Dictionary<EntityId, HashSet<ChannelConnection>> _channelConnectionsForListeners = new();
	private readonly Dictionary<EntityId, Dictionary<uint, ConnectionData>> _connectionsForListeners = new();
	private readonly Dictionary<EntityId, HashSet<ConnectionData>> _connectionsForTalker = new();
	private readonly Dictionary<EntityId, ImmutableHashSet<ChannelMapping>> _inputMappings = new();
	private readonly Dictionary<EntityId, ImmutableHashSet<ChannelMapping>> _outputMappings = new();
	/// <summary>
	/// Guards all the dictionaries and sets above. The change event is raised outside it.
	/// </summary>
	private readonly object _lock = new();

	public event EventHandler<ChannelConnectionsChangedEventArgs>? ChannelConnectionsChanged;

	public ChannelBasedRoutingService(IControllerService controllerService, IRedundantConnectionsService redundantConnectionsService, IDynamicMappingsService dynamicMappingsService)
	{
		_controllerService = controllerService;
	}

	public IReadOnlyList<ChannelConnection> GetChannelConnectionsForListener(EntityId listenerId)
	{
		lock (_lock)
		{
			// A copy is returned so callers can enumerate it after the lock is released while
			// updates continue.
			return _channelConnectionsForListeners.TryGetValue(listenerId, out var channelConnections)
				? channelConnections.ToList()
				: [];
		}
	}

	/// <summary>
	/// Caller must hold _lock. The result is empty if either side's mappings are not cached yet.
	/// Output and input mappings are paired by equal StreamChannel. For example, output cluster 2
	/// on stream channel 5, with listener inputs on stream channel 5 for clusters 0 and 3, gives
	/// two channel connections. Mappings whose cluster index is missing from the device are
	/// skipped.
	/// </summary>
	private List<ChannelConnection> CreateChannelConnections(ConnectionData connection)
	{
		var channelConnections = new List<ChannelConnection>();

		if (!_outputMappings.TryGetValue(connection.Talker.EntityId, out var outputMappings))
			return channelConnections;

		if (!_inputMappings.TryGetValue(connection.Listener.EntityId, out var inputMappings))
			return channelConnections;

		foreach (var outputMapping in outputMappings)
		{
			if (!connection.Talker.OutputClusters.TryGetValue(outputMapping.ClusterIndex, out var outputCluster))
				continue;

			foreach (var inputMapping in inputMappings.Where(x => x.StreamChannel == outputMapping.StreamChannel))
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
			// The whole snapshot is replaced, not merged. Later pairing sees exactly the device's
			// current mappings.
			_outputMappings[e.EntityId] = ImmutableHashSet.Create(e.CurrentMappings.ToArray());

			if (!_connectionsForTalker.TryGetValue(e.EntityId, out var connections))
				connections = [];

			// Removed mappings are handled before added ones. If a mapping appears in both lists,
			// its channel connections are removed and then re-created, so they end up present.
			foreach (var removedMapping in e.RemovedMappings)
			foreach (var connection in connections)
			{
				if (!connection.Talker.OutputClusters.TryGetValue(removedMapping.ClusterIndex, out var outputCluster))
					continue;

				if (!_inputMappings.TryGetValue(connection.Listener.EntityId, out var inputMappings))
					continue;

				if (!_channelConnectionsForListeners.TryGetValue(connection.Listener.EntityId, out var channelConnections))
					continue;

				foreach (var inputMapping in inputMappings.Where(x => x.StreamChannel == removedMapping.StreamChannel))
				{
					if (!connection.Listener.InputClusters.TryGetValue(inputMapping.ClusterIndex, out var inputCluster))
						continue;

					var channelConnection = new ChannelConnection(inputCluster, outputCluster, connection, removedMapping.StreamChannel);
					// A freshly built ChannelConnection is used as the lookup key, so this relies
					// on value equality. Only connections that were actually tracked are reported
					// as removed.
					if (channelConnections.Remove(channelConnection))
						removedChannelConnections.Add(channelConnection);
				}
			}

			foreach (var addedMapping in e.AddedMappings)
			foreach (var connection in connections)
			{
				if (!connection.Talker.OutputClusters.TryGetValue(addedMapping.ClusterIndex, out var outputCluster))
					continue;

				if (!_inputMappings.TryGetValue(connection.Listener.EntityId, out var inputMappings))
					continue;

				// Created on demand. A talker's mapping change may reach a listener that has no
				// set yet.
				_channelConnectionsForListeners.TryAdd(connection.Listener.EntityId, []);
				var channelConnections = _channelConnectionsForListeners[connection.Listener.EntityId];

				foreach (var inputMapping in inputMappings.Where(x => x.StreamChannel == addedMapping.StreamChannel))
				{
					if (!connection.Listener.InputClusters.TryGetValue(inputMapping.ClusterIndex, out var inputCluster))
						continue;

					var channelConnection = new ChannelConnection(inputCluster, outputCluster, connection, addedMapping.StreamChannel);
					// HashSet.Add returns false for duplicates, so a channel connection that
					// already exists is never reported twice.
					if (channelConnections.Add(channelConnection))
						addedChannelConnections.Add(channelConnection);
				}
			}
		}

		// Listeners are notified outside the lock, only after all state changes for this update
		// are complete.
		OnChannelConnectionsChanged(addedChannelConnections, removedChannelConnections);
	}

	private void OnInputMappingsUpdated(DynamicMappingsUpdatedEventArgs e)
	{
		var addedChannelConnections = new List<ChannelConnection>();
		var removedChannelConnections = new List<ChannelConnection>();

		lock (_lock)
		{
			_inputMappings[e.EntityId] = ImmutableHashSet.Create(e.CurrentMappings.ToArray());

			// Connections are indexed by talker only, so finding the ones that end at this
			// listener needs a scan over every talker.
			var connections = _connectionsForTalker.Values.SelectMany(x => x).Where(x => x.Listener.EntityId == e.EntityId).ToList();

			// Ensures the listener's set exists, even when no connections match, so the loops can
			// add to it directly.
			_channelConnectionsForListeners.TryAdd(e.EntityId, []);
			var channelConnections = _channelConnectionsForListeners[e.EntityId];

			foreach (var removedMapping in e.RemovedMappings)
			foreach (var connection in connections)
			{
				if (!connection.Listener.InputClusters.TryGetValue(removedMapping.ClusterIndex, out var inputCluster))
					continue;

				if (!_outputMappings.TryGetValue(connection.Talker.EntityId, out var outputMapping))
					continue;

				var matchedOutputMappings = outputMapping.Where(x => x.StreamChannel == removedMapping.StreamChannel);
				if (!matchedOutputMappings.Any())
					continue;

				if (!connection.Talker.OutputClusters.TryGetValue(matchedOutputMappings.First().ClusterIndex, out var outputCluster))
					continue;

				var channelConnection = new ChannelConnection(inputCluster, outputCluster, connection, removedMapping.StreamChannel);
				if (channelConnections.Remove(channelConnection))
					removedChannelConnections.Add(channelConnection);
			}

			foreach (var addedMapping in e.AddedMappings)
			foreach (var connection in connections)
			{
				if (!connection.Listener.InputClusters.TryGetValue(addedMapping.ClusterIndex, out var inputCluster))
					continue;

				if (!_outputMappings.TryGetValue(connection.Talker.EntityId, out var outputMapping))
					continue;

				var matchedOutputMappings = outputMapping.Where(x => x.StreamChannel == addedMapping.StreamChannel);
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
			// Only one branch runs. If both AddedConnection and RemovedConnection are set, only
			// the addition is processed.
			switch (e)
			{
				case { AddedConnection: not null }:
				{
					// Single throws unless exactly one connected controller has this id, so both
					// endpoints must be connected when a connection is added.
					var listenerMappings = _controllerService.ConnectedControllers.Values.Single(x => x.Id == e.AddedConnection.Listener.EntityId).DynamicMappings;
					var talkerMappings = _controllerService.ConnectedControllers.Values.Single(x => x.Id == e.AddedConnection.Talker.EntityId).DynamicMappings;
					// The cached mappings are overwritten with the controller's current state, so
					// pairing uses up-to-date mappings even if no mapping event was seen for the
					// device.
					_inputMappings[e.AddedConnection.Listener.EntityId] = listenerMappings.CurrentInputMappings;
					_outputMappings[e.AddedConnection.Talker.EntityId] = talkerMappings.CurrentOutputMappings;

					_connectionsForTalker.TryAdd(e.AddedConnection.Talker.EntityId, []);
					_connectionsForTalker[e.AddedConnection.Talker.EntityId].Add(e.AddedConnection);

					_channelConnectionsForListeners.TryAdd(e.AddedConnection.Listener.EntityId, []);

					foreach (var channelConnection in CreateChannelConnections(e.AddedConnection))
					{
						if (_channelConnectionsForListeners[e.AddedConnection.Listener.EntityId].Add(channelConnection))
							addedChannelConnections.Add(channelConnection);
					}

					break;
				}
				case { RemovedConnection: not null }:
				{
					if (_channelConnectionsForListeners.TryGetValue(e.RemovedConnection.Listener.EntityId, out var channelConnections))
					{
						// Pairs are rebuilt from the currently cached mappings. Only channel
						// connections that match those mappings are removed from the listener's
						// set.
						foreach (var channelConnection in CreateChannelConnections(e.RemovedConnection))
						{
							if (channelConnections.Remove(channelConnection))
								removedChannelConnections.Add(channelConnection);
						}
					}

					if (_connectionsForTalker.TryGetValue(e.RemovedConnection.Talker.EntityId, out var talkerConnections))
						talkerConnections.Remove(e.RemovedConnection);

					break;
				}
			}
		}

		OnChannelConnectionsChanged(addedChannelConnections, removedChannelConnections);
	}

	private void OnChannelConnectionsChanged(List<ChannelConnection> addedChannelConnections, List<ChannelConnection> removedChannelConnections)
	{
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

		// Raised after the lock is released, so handlers can query this service without blocking
		// other updates. It is raised even when both lists are empty.
		ChannelConnectionsChanged?.Invoke(this, new ChannelConnectionsChangedEventArgs(addedChannelConnections, removedChannelConnections));
	}
}
