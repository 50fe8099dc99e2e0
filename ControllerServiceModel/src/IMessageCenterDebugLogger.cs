/*
 * Writes debug messages, either general ones or ones tied to an entity ID.
 */
namespace ControllerServiceModel
{
	public interface IMessageCenterDebugLogger
	{
		void DebugLog(string message);
		
		void DebugLog(ulong entityId, string message);
	}
}
