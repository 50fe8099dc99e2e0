namespace Communication.Dto.Controller;

/// <summary>ClockDomainLeaderStateDto.</summary>
public enum ClockDomainLeaderStateDto
{
	/// <summary>Unknown.</summary>
	Unknown,

	/// <summary>IsGlobalLeader.</summary>
	IsGlobalLeader,
	
	/// <summary>IsOneOfALeader.</summary>
	IsOneOfALeader,
	
	/// <summary>CanBeALeader.</summary>
	CanBeALeader,
	
	/// <summary>CannotBeALeader.</summary>
	CannotBeALeader,
}
