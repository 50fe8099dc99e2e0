namespace Model.Controller;

/// <summary>
/// State of a Clock Domain Leader of a device or network
/// </summary>
public enum ClockDomainLeaderState
{
	/// <summary>
	/// Unknown comes first, so it is the default of the enum.
	/// </summary>
	Unknown,
	IsGlobalLeader,
	IsOneOfALeader,
	CanBeALeader,
	CannotBeALeader
}
