using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ControllerService.Internal;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using NLog;

namespace ControllerService;

public partial class AvdeccConnectionsDataStore : IInternalSingleAvdeccConnectionsDataStore
{

	#region Public Getters Fonctions 

	/// <summary>
	/// Get a copy fo the connections list for a specified listener streamInput
	/// </summary>
	/// <param name="listenerId"></param>
	/// <returns></returns>
	public ICollection<IAvdeccConnection>GetConnectionsForListener(ulong listenerId)
	{
		// Returns a new list, so callers can modify it without touching the stored connections; an
		// unknown listener gives an empty list, never null.
		var connections = new List<IAvdeccConnection>();
		if (_listenerConnections.TryGetValue(listenerId, out var list))
			connections.AddRange(list.Where(connection => connection.TalkerEntityId != 0));
		return connections;
	}

	#endregion


	#region Global Datastore Management

	public void SetConnectionsProvider(IAvdeccConnectionsProvider connectionsProvider)
	{
		// Unsubscribe from the previous provider so its events stop reaching this store; without
		// this, both providers would feed connection changes.
		if (_connectionsProvider != null)
		{
			_connectionsProvider.InputStreamConnected -= OnInputStreamConnected;
			_connectionsProvider.InputStreamDisconnected -= OnInputStreamDisconnected;
		}

		_connectionsProvider = connectionsProvider;
		connectionsProvider.InputStreamConnected += OnInputStreamConnected;
		connectionsProvider.InputStreamDisconnected += OnInputStreamDisconnected;
	}

	// Called by entitiesDataStore when an entity went offline
	// Remove it from our table if it is a listener
	// If it is a talker, we receive disconnected events and mark connections as not valid
	// 
	/// <summary>
	/// Mark connections as LISTENER_UNKNOWN if the listenerEntity Id went offline.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void OnEntityOffline(object? sender, EntityOfflineEventArgs e)
	{
		// Removing first means the event carries the listener's connections as they were at
		// removal, and an empty list when the entity was not a listener.
		_listenerConnections.TryRemove(e.EntityId, out var removedConnections);
		_entityOffline?.Invoke(this, new ConnectionDataStoreEntityOfflineEventArgs(e.EntityId, e.WillReboot, removedConnections ?? new List<AvdeccConnection>()));
		UpdateConnectionStatusForListeners(e.EntityId);
	}

	private void Dispose(bool disposing)
	{
		if (!_disposedValue)
		{
			if (disposing)
			{
				// Detaching the handler lets the counters store stop referencing this instance;
				// this runs only once because the flag below is set.
				_countersDataStore.InputStreamCountersChanged -= OnInputStreamCountersChanged;
				_countersDataStore = null!;
			}

			_disposedValue = true;
		}
	}

	public void Dispose()
	{
		// Ne changez pas ce code. Placez le code de nettoyage dans la méthode 'Dispose(bool disposing)'
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	#endregion
}
