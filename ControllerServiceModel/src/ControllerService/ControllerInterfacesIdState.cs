namespace ControllerService
{
	/// <summary>
	/// Network interface id chosen for the controller at Index (0 primary, 1 secondary).
	/// </summary>
	public class ControllerInterfacesIdState
	{
		public uint Index { get; init; }

		public string InterfaceId { get; init; } = string.Empty;
	}
}
