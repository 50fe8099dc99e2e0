namespace Model;

/// <summary>
/// Entity's chatacteristic showing that it can use or not specific features to AVB protocol like MAAP or signaling
/// </summary>
public enum MilanCompliance
{
	/// <summary>
	/// Doesn't need any special controller processing
	/// </summary>
	NonMilan,

	/// <summary>
	/// Needs additional processing from the controller, but not exactly from Milan=certified module
	/// </summary>
	NotCertified,

	/// <summary>
	/// Needs additional processing from the corresponding controller module
	/// </summary>
	Certified
}
