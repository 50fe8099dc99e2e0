/*
 * Raises an event whenever a pending operation changes state.
 */
using System;

namespace ControllerServiceModel.Datastore
{
	public interface IPendingOperationProvider
	{
		event EventHandler<PendingOperationEvent> PendingOperationStateChanged;
	}
}
