using System.Collections.Generic;

namespace Model.Controller;

/// <summary>
/// Description of a clock domain of a device
/// </summary>
public interface IClockDomain
{
	#region Properties

	/// <summary>
	/// Global index of the clock domain
	/// </summary>
	uint Index { get; }

	/// <summary>
	/// can be this clock domain is a master clock for given clock domain
	/// </summary>
	bool CanBeAClockSource { get; }

	/// <summary>
	/// Index of the descriptor for the master clock domain
	/// </summary>
	EntityId? MasterClockDomain { get; }

	/// <summary>
	/// Interfade to a collection of clock sources for this clock domain
	/// </summary>
	IEnumerable<ClockSource> ClockSources { get; }

	#endregion
}
