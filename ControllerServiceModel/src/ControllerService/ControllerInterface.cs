/*
 * Picks the network interface a controller uses, or Offline for none.
 */
namespace ControllerService
{
	public enum ControllerInterface
	{
		Primary = 0,
		Secondary = 1,
		Offline = 2,
	}
}
