/*
 * Contract for going online on a given interface ID, going offline, and reporting the change.
 */
using System;

namespace ControllerService
{
	public interface IOnlineStatus
	{
		event EventHandler<OnlineStatusChangedEventArgs> OnlineStatusChanged;
		
		bool IsOnline
		{
			get;
		}
		
		void SetOnline(string interfaceId);
		
		void SetOffline();
	}
}
