using System.Collections.Generic;

namespace Model.Controller;

/// <summary>
/// Description of the AVB network interface on an entity
/// </summary>
public interface IAvbInterface
{
	/// <summary>
	/// MAC address (EUI-48, aka hardware address) of the interface
	/// </summary>
	MacAddress MacAddress { get; }
	
	/// <summary>
	/// This entity's id (EUI-48, aka hardware address) assumed for the gPTP communication
	/// </summary>
	ClockId ClockIdentity { get; }

	/// <summary>
	/// Time elapsed since last announce message from a directly connected neighbour
	/// </summary>
	uint PropagationDelay  { get; }

	/// <summary>
	/// List of ids of all bridges (all switches and the device themselves) between the device and the current network clock source
	/// </summary>
	List<ClockId> AsPath  { get; }

	/// <summary>
	/// Id of a grandmaster for this interface
	/// </summary>
	ClockId GptpGrandLeader  { get; }
	
	/// <summary>
	/// Flag that signals BMCA was unable to compute path cost properly. This should never happen, but here we are 
	/// </summary>
	bool IncorrectInformationWarning { get; }
}
