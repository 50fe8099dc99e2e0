/*
 * Publishes new log entries through NewLogEntry and returns the errors already recorded.
 */
using System;
using System.Collections.Generic;
using ControllerServiceModel.MessageCenter;

namespace ControllerServiceModel
{
	public interface IMessageCenter
	{
		event EventHandler<MessageCenterLog> NewLogEntry;
		
		void TriggerDummyNotificaitons(uint v);
		
		ICollection<MessageCenterLog> GetExistingErrors();
	}
}
