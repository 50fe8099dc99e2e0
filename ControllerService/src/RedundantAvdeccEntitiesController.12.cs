/*
 * Forwards AVDECC registration and virtual-entity loading calls to per-channel controllers,
 * starting and stopping registrations on every controller but rebooting only through the master
 * channel's controller.
 */
using ControllerServiceModel;
using ControllerServiceModel.Datastore;
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Concurrent;

namespace ControllerService
{
	public partial class RedundantAvdeccEntitiesController : RedundantControllerOnlineStateManager, IRedundantAvdeccEntitiesController, IRedundantControllerOnlineStateManager, IAvdeccEntitiesDataStore, IPendingOperationDataStore
	{
		public event EventHandler<EntityUpdatedEventArgs> EntityUpdated;

		public bool LoadVirtualEntity(ushort channel, string fileName, bool peerOverwrite)
		{
			// The channel is used directly as an index into _controllers, so it must be a valid
			// index.
			return _controllers[channel].LoadVirtualEntity(fileName, peerOverwrite);
		}

		public void StartAvdeccRegistrations()
		{
			_controllers.ForEach(q => q.StartAvdeccRegistrations());
		}

		public void RebootAvdeccRegistrations()
		{
			// When CanWrite is false the reboot is skipped without any signal to the caller.
			if (CanWrite)
			{
				_controllers[(int)MasterChannel].RebootAvdeccRegistrations();
			}
		}

		public void StopAvdeccRegistrations()
		{
			_controllers.ForEach(q => q.StopAvdeccRegistrations());
		}
	}
}
