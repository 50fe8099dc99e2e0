namespace ControllerServiceModel
{
	/// <summary>
	/// Values 0 to 12 match the wire status codes. The 99x values are never sent on the wire; they
	/// report local failures in the same field.
	/// </summary>
	public enum AemCommandStatus : ushort
	{
		Success = 0,
		NotImplemented = 1,
		NoSuchDescriptor = 2,
		LockedByOther = 3,
		AcquiredByOther = 4,
		NotAuthenticated = 5,
		AuthenticationDisabled = 6,
		BadArguments = 7,
		NoResources = 8,
		InProgress = 9,
		EntityMisbehaving = 10,
		NotSupported = 11,
		StreamIsRunning = 12,
		/// <summary>
		/// Non-standard value: Base protocol violation.
		/// </summary>
		BaseProtocolViolation = 991,
		/// <summary>
		/// Non-standard value: Partial implementation.
		/// </summary>
		PartialImplementation = 992,
		/// <summary>
		/// Non-standard value: Busy.
		/// </summary>
		Busy = 993,
		/// <summary>
		/// Non-standard value: Network error.
		/// </summary>
		NetworkError = 995,
		/// <summary>
		/// Non-standard value: Protocol error.
		/// </summary>
		ProtocolError = 996,
		/// <summary>
		/// Non-standard value: Timed out.
		/// </summary>
		TimedOut = 997,
		/// <summary>
		/// Non-standard value: Unknown entity.
		/// </summary>
		UnknownEntity = 998,
		/// <summary>
		/// Non-standard value: Internal error.
		/// </summary>
		InternalError = 999,
	}
}
