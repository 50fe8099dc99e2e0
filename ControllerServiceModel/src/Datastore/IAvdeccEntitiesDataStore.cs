/*
 * Tracks discovered AVDECC entities and remote controllers through discovery, offline and update
 * events, and through read-only snapshots. Remote controllers are keyed by entity id. GetEntity's
 * return type is nullable, so callers must handle an id that is not known.
 */
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ControllerServiceModel.Datastore
{
	public interface IAvdeccEntitiesDataStore
	{
		event EventHandler<IAvdeccEntity> EntityDiscovered;
		event EventHandler<EntityOfflineEventArgs> EntityOffline;
		event EventHandler<EntityUpdatedEventArgs> EntityUpdated;

		event EventHandler<AvdeccControllerEventArgs> RemoteControllerOnline;
		event EventHandler<AvdeccControllerEventArgs> RemoteControllerOffline;

		ReadOnlyDictionary<ulong, AvdeccController> GetRemoteControllers();
		
		/// <returns> List of all the discovered avdecc entities </returns>
		ReadOnlyCollection<IAvdeccEntity> GetDiscoveredAvdeccEntities();
		IAvdeccEntity? GetEntity(ulong entityId);
	}
}
