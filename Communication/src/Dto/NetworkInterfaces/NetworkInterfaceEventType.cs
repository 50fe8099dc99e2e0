namespace Communication.Dto.NetworkInterfaces;

/// <summary>An enum of the different event types.</summary>
public enum NetworkInterfaceEventType
{
	/// <summary>No event.</summary>
	Unknown,

	/// <summary>An interface was added.</summary>
	InterfaceAdded,

	/// <summary>An interface was removed.</summary>
	InterfaceRemoved,

	/// <summary>An interface was updated.</summary>
	InterfaceUpdated,
}
