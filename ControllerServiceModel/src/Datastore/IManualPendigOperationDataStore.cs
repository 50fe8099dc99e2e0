namespace ControllerServiceModel.Datastore
{
	/// <summary>
	/// Lets a caller hold the pending flag itself while a parent operation runs.
	/// </summary>
	public interface IManualPendigOperationDataStore
	{
		/// <summary>
		/// In cases where the controller initiates a pending operation it is possible to manually
		/// override the Datastore Is Pending flag (<see cref="IPendingOperationDataStore.GetPendingOperationState" />)
		/// In some cases we want to retain the pending state until parent operation calls pending = false
		/// </summary>
		bool IsPending { get; set; }
	}
}
