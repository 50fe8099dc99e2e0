using System;
using ControllerServiceModel.MessageCenter;

namespace ControllerService
{
	/// <summary>
	/// Interface of Entitites Controller online state manager.
	/// Manages Controller online state changes.
	/// </summary>
	public interface IControllerOnlineStateManager
	{
		/// <summary>
		/// This event carries a string, while OnlineStatusChanged in IOnlineStatus carries an
		/// event-args object.
		/// </summary>
		event EventHandler<string> InterfaceIdChanged;
		event EventHandler<bool> OnlineStatusChanged;
		
		/// <summary>
		/// The interface id can be set, but going offline is done only through SetOffline.
		/// </summary>
		string InterfaceId
		{
			get;
			set;
		}
		
		bool IsOnline
		{
			get;
		}
		
		/// <summary>
		/// Set controller state as online, on the interface id it has
		/// </summary>
		void SetOnline();

		/// <summary>
		/// Set controller state as offline
		/// </summary>
		void SetOffline();
	}
}
