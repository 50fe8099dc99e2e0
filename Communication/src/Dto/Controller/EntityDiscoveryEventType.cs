/*
 * Kinds of entity discovery change; Unknown is zero, the default.
 */
namespace Communication.Dto.Controller
{
	public enum EntityDiscoveryEventType
	{
		Unknown = 0,
		EntityOnline,
		EntityUpdated,
		EntityOffline
	}
}
