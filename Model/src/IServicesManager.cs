using System.Threading.Tasks;

namespace Model;

/// <summary>
/// Besides the start and stop from IStartableService, this adds an awaitable stop and start for the
/// services that reconnect to controllers.
/// </summary>
public interface IServicesManager : IStartableService
{
	/// <summary>
	/// Stops all services.
	/// Some services might not be able to stop instantly and complete their task beforehand if necessary. (i.e. save network state)
	/// Services that provide online functionalities will stop and prevent new connections to controllers
	/// </summary>
	/// <returns>A task for awaiting the task cancellation</returns>
	Task StopReconnectableServices();
	
	/// <summary>
	/// Starts all services.
	/// Live networks will be attempted to be reopened.
	/// </summary>
	/// <returns>A task for awaiting the task cancellation</returns>
	Task StartReconnectableServices();
}
