namespace ControllerService
{
	/// <summary>
	/// Online state of the controller on the interface at Index (0 primary, 1 secondary).
	/// </summary>
	public class ControllerOnlineStatusState
	{
		public uint Index { get; init; }

		public bool IsOnline { get; init; }
	}
}
