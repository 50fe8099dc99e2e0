/*
 * Builds the online entry for an AVDECC controller; it is remembered, so a later
 * ControllerOfflineLog with the same controller entity ID selects it for clearing.
 */
namespace ControllerServiceModel.MessageCenter;

public partial class ControllerOnlineLog : MessageCenterLogWithController
{
	private static nint[] _stateTable;

	public ControllerOnlineLog(Datastore.Model.AvdeccController controller, int controllersCount)
		: base(controller, controllersCount)
	{
	}

	public override bool IsRemembered => true;

	private static bool GetFlagStep(ref int nextState, ref int exitState, ref int finallyState)
	{
		bool result = true;
		exitState = 0;
		return result;
	}
}
