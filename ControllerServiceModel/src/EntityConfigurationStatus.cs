namespace ControllerServiceModel
{
	/// <summary>
	/// The steps run from Pending through Processing to Applied, or end in Conflict or Error.
	/// </summary>
	public enum EntityConfigurationStatus
	{
		None = 0,
		Paused = 1,
		Pending = 2,
		Processing = 3,
		Applied = 4,
		Conflict = 5,
		Error = 6,
		/// <summary>
		/// The configuration could not be applied in time.
		/// </summary>
		TimedOut = 7,
	}
}
