using ControllerService;

namespace ControllerServiceModel
{
	/// <summary>
	/// Factory for the avdecc entity controllers.
	/// </summary>
	public interface IAvdeccEntitiesControllerFactory
	{
		/// <summary>
		/// Create automation layer object
		/// </summary>
		IAutomationLayer CreateAutomationLayer();
		
		/// <summary>
		/// Create online avdecc entity controllers.
		/// </summary>
		/// <returns>Avdecc entities controller object</returns>
		IAvdeccEntitiesController CreateAvdeccEntitiesController(ushort progId, ControllerInterface ctrlInterface);
		
		/// <summary>
		/// Create offline avdecc entity controller.
		/// </summary>
		/// <returns>Avdecc entities controller object</returns>
		IAvdeccEntitiesController CreateOfflineAvdeccEntitiesController(ushort progId);
	}
}
