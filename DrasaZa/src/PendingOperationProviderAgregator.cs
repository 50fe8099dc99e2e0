namespace DrasaZa
{
	using System;
	using ControllerServiceModel.Datastore;
	using NLog;

	/// <summary>
	/// Agregation of pending operations.
	/// </summary>
	public class PendingOperationProviderAgregator : IPendingOperationProvider
	{
		public event EventHandler<PendingOperationEvent> PendingOperationStateChanged;

		/// <summary>
		/// Starts forwarding the pending operations of a provider.
		/// </summary>
		/// <param name="provider">The provider to listen to.</param>
		public void AddProvider(IPendingOperationProvider provider)
		{
			// Adding the same provider twice subscribes twice and duplicates every forwarded
			// event.
			provider.PendingOperationStateChanged += this.HandlePendingOperationStateChanged;
		}

		/// <summary>
		/// Stops forwarding the pending operations of a provider.
		/// </summary>
		/// <param name="provider">The provider to stop listening to.</param>
		public void RemoveProvider(IPendingOperationProvider provider)
		{
			provider.PendingOperationStateChanged -= this.HandlePendingOperationStateChanged;
		}

		/// <summary>
		/// Runs an operation, signaling its start and its end.
		/// </summary>
		/// <param name="entityId">The entity the operation applies to.</param>
		/// <param name="operationName">The name of the operation.</param>
		/// <param name="operation">The operation to run.</param>
		public void RunPendingOperation(ulong entityId, string operationName, Action operation)
		{
			// A null operation still raises Started and Finished before the call fails.
			this.PendingOperationStateChanged?.Invoke(this, new PendingOperationEvent(entityId, operationName, PendingOperationState.Processing));
			try
			{
				operation();
			}
			finally
			{
				// Finished is raised in finally, so listeners always get a matching end notice
				// even when the operation throws; the exception still propagates.
				this.PendingOperationStateChanged?.Invoke(this, new PendingOperationEvent(entityId, operationName, PendingOperationState.Finished));
			}
		}

		private void HandlePendingOperationStateChanged(object sender, PendingOperationEvent e)
		{
			// Forwarded events carry this aggregator as sender, not the original provider.
			this.PendingOperationStateChanged?.Invoke(this, e);
		}
	}
}
