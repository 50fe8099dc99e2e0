/*
 * Exposes AVDECC connection state through connect, disconnect and update events that each carry an
 * IAvdeccConnection. A single connection is looked up by listener entity and stream index, and the
 * lookup's nullable return covers a missing connection.
 */
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore
{
	public interface IAvdeccConnectionsDataStore
	{
		event EventHandler<IAvdeccConnection> AvdeccConnected;
		event EventHandler<IAvdeccConnection> AvdeccDisconnected;
		event EventHandler<IAvdeccConnection> AvdeccConnectionUpdated;

		/// <returns> Only avdecc connections </returns>
		ICollection<IAvdeccConnection> GetConnections();
		/// <summary>
		/// avdecc or virtual connections
		/// </summary>
		IAvdeccConnection? GetConnection(ulong listenerEntityId, uint listenerStreamIndex);
	}
}
