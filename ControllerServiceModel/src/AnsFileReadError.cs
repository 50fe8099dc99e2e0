namespace ControllerServiceModel
{
	/// <summary>
	/// Codes 0 to 13 describe problems with the file or its content. 98 and 99 are general
	/// failures.
	/// </summary>
	public enum AnsFileReadError
	{
		/// <summary>
		/// Non-standard value: No error.
		/// </summary>
		NoError = 0,
		/// <summary>
		/// Non-standard value: Access denied.
		/// </summary>
		AccessDenied = 1,
		/// <summary>
		/// Non-standard value: Error while reading ANS file.
		/// </summary>
		FileReadError = 2,
		/// <summary>
		/// Non-standard value: ANS file created with incompatible version of Network State Exporter software
		/// </summary>
		IncompatibleDumpVersion = 3,
		/// <summary>
		/// Non-standard value: Error when parsing ANS file.
		/// </summary>
		ParseError = 4,
		/// <summary>
		/// Non-standard value: Missing parameter while reading ANS file.
		/// </summary>
		MissingKey = 5,
		/// <summary>
		/// Non-standard value: Invalid key value while reading ANS file.
		/// </summary>
		InvalidKey = 6,
		/// <summary>
		/// Non-standard value: Invalid parameter value while reading ANS file.
		/// </summary>
		InvalidValue = 7,
		/// <summary>
		/// Non-standard value: Unknown error while reading ANS file.
		/// </summary>
		OtherError = 8,
		/// <summary>
		/// Non-standard value: One or more entities with the same ID found which is not supported.
		/// </summary>
		DuplicateEntityID = 9,
		/// <summary>
		/// Non-standard value: Non-compliant entity model data found (see AVNU AVDECC-Discovery Test Plan, Section 4.3.2.1).
		/// </summary>
		NotCompliant = 10,
		/// <summary>
		/// Non-standard value: Incomplete entity model data found.
		/// </summary>
		Incomplete = 11,
		/// <summary>
		/// Non-standard value: Required information not included or not clearly identified.
		/// </summary>
		MissingInformation = 12,
		/// <summary>
		/// Non-standard value: Entity version number in header greater than this controller supports.
		/// </summary>
		IncompatibleEntityModelVersion = 13,
		/// <summary>
		/// Non-standard value: The file holds no entity.
		/// </summary>
		FileEmpty = 14,
		/// <summary>
		/// Non-standard value: The load failed (the file may be in the other format).
		/// </summary>
		Failed = 97,
		/// <summary>
		/// Non-standard value: Not supported.
		/// </summary>
		NotSupported = 98,
		/// <summary>
		/// Non-standard value: Internal error.
		/// </summary>
		InternalError = 99,
		/// <summary>
		/// Non-standard value: Controller not online.
		/// </summary>
		ControllerNotOnline = 1789,
	}
}
