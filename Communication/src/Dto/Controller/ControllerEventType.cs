namespace Communication.Dto.Controller;

/// <summary>ControllerEventType.</summary>
public enum ControllerEventType
{
	/// <summary>No event.</summary>
	Unknown,
	
	/// <summary>SelectedInterfaceChanged.</summary>
	SelectedInterfaceChanged,
	
	/// <summary>OnlineStatusChanged.</summary>
	OnlineStatusChanged,
}
