/*
 * Manages named systems, kept as a read-only map from id to name, and raises added and removed
 * events. Add and Replace return the resulting id. Entities are assigned to systems in bulk.
 */
using ControllerServiceModel.Datastore.Model;
using System;
using System.Collections.Generic;

namespace ControllerServiceModel
{
	public interface ISystemIdController
	{
		IReadOnlyDictionary<ulong, string> Systems { get; }

		event EventHandler<SystemIdAddedEventArgs> SystemIDAdded;
		event EventHandler<SystemIdRemovedEventArgs> SystemIDRemoved;

		ulong AddSystem(string name);
		void RemoveSystem(ulong systemId);
		ulong ReplaceSystem(ulong idToReplace, string newName);
		void SetSystemForEntities(Dictionary<ulong, SystemId> systemPerEntity);
	}
}
