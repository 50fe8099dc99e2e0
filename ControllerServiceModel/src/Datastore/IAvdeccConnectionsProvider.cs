/*
 * Raises events when an input stream is connected or disconnected.
 */
using System;

namespace ControllerServiceModel.Datastore
{
	public interface IAvdeccConnectionsProvider
	{
		event EventHandler<ConnectedEvent> InputStreamConnected;
		event EventHandler<DisconnectedEvent> InputStreamDisconnected;
	}
}
