using System;

namespace ControllerService
{
	/// <summary>
	/// Raised when a controller goes online or offline.
	/// </summary>
	public class OnlineStatusChangedEventArgs : EventArgs
	{
		public bool IsOnline { get; init; }
	}
}
