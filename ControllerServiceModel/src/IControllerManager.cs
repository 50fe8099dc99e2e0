/*
 * Exposes the online controller set and creates or removes offline ones by prog ID.
 */
namespace ControllerServiceModel
{
	public interface IControllerManager
	{
		IControllerAgregator OnlineController
		{
			get;
		}
		
		IControllerAgregator CreateOfflineController();
		
		void RemoveOfflineController(ushort progId);
	}
}
