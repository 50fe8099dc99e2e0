using System;
using System.Collections.Generic;

namespace ControllerService
{
	/// <summary>
	/// Interface of Entitites Controller online state manager with redundant connection.
	/// Manages Controller online state changes.
	/// </summary>
	public interface IRedundantControllerOnlineStateManager
	{
		event EventHandler<ControllerInterfacesIdState> InterfaceIdChanged;
		
		event EventHandler<ControllerOnlineStatusState> OnlineStatusChanged;
		
		/// <summary>
		/// Interfaces are addressed by a uint index from 0 to InterfacesCount - 1.
		/// </summary>
		int InterfacesCount
		{
			get;
		}
		
		string GetInterfaceId(uint index);
		
		bool IsInterfaceOnline(uint index);
		
		/// <summary>
		/// Keys are interface indices. The event reports the whole set of ids rather than one
		/// change.
		/// </summary>
		void SetInterfacesId(Dictionary<uint, string> interfacesId);
	}
}
