namespace ControllerServiceModel
{
	/// <summary>
	/// None means configuration is not blocked. Each other value names the cause of the block.
	/// </summary>
	public enum EntityConfigurationBlockedReason
	{
		None = 0,
		Offline = 1,
		TalkerOffline = 2,
		AcquiredByOther = 3,
		BoundEntityAcquiredByOther = 4,
		TalkerConfigPending = 5,
		StreamIsRunning = 6,
		/// <summary>
		/// Entities the configuration names (its talkers) are not there yet.
		/// </summary>
		WaitingForEntities = 7,
		/// <summary>
		/// The entity did not answer in time.
		/// </summary>
		EntityTimedOut = 8,
	}
}
