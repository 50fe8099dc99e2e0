/*
 * Holds the AVDECC controller and a count for controller-related entries, both fixed at
 * construction and exposed read-only. Derived controller entries pass their controllersCount as
 * the second constructor argument.
 */
using ControllerServiceModel.Datastore.Model;

namespace ControllerServiceModel.MessageCenter;

public abstract partial class MessageCenterLogWithController : MessageCenterLog
{
	private readonly AvdeccController _controller;

	private readonly int _index;

	private static nint[] _stateTable;

	protected MessageCenterLogWithController(AvdeccController controller, int index)
	{
		_controller = controller;
		_index = index;
	}

	public AvdeccController Controller => _controller;

	/// <summary>
	/// The number of controllers when the entry was built.
	/// </summary>
	public int ControllersCount => _index;


	/// <summary>
	/// Both step getters return the stored value unchanged and set exitState to 0.
	/// </summary>
	private static AvdeccController GetControllerStep(ref int nextState, ref int exitState, ref int finallyState, MessageCenterLogWithController log)
	{
		AvdeccController controller = log._controller;
		exitState = 0;
		return controller;
	}

	private static int GetIndexStep(ref int nextState, ref int exitState, ref int finallyState, MessageCenterLogWithController log)
	{
		int index = log._index;
		exitState = 0;
		return index;
	}
}
