using System;
using System.Collections.Generic;

namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// Only Processing entries appear in GetPendingOperationStates; finished ones are dropped.
	/// </summary>
	public enum PendingOperationState
	{
		Finished,
		Processing,
	}

	public interface IPendingOperationDataStore
	{
		event EventHandler<PendingOperationStateChangeEvent> PendingOperationStateChanged;

		/// <returns> Only pendign operations that are still in progress. Evnents/operations that finished will not be present in the dictionary </returns>
		Dictionary<ulong, PendingOperationState> GetPendingOperationStates();
		PendingOperationState GetPendingOperationState(ulong id);
	}
}
