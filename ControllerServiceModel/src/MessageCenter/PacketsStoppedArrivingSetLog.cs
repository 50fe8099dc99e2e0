namespace ControllerServiceModel.MessageCenter;

/// <summary>
/// Listener StreamInput has suddenly stopped receiving packets for established responsive session prior.
/// </summary>
public partial class PacketsStoppedArrivingSetLog : MessageCenterLogWithConnection
{
	private static nint[] _stateTable;

	public PacketsStoppedArrivingSetLog(Datastore.Model.IAvdeccConnection connection, ushort? avbInterfaceIndex)
		: base(connection, avbInterfaceIndex)
	{
	}

	public override bool IsRemembered => false;

	/// <summary>
	/// Returns false: the value differs from the other fault entries.
	/// </summary>
	private static bool GetFlagStep(ref int nextState, ref int exitState, ref int finallyState)
	{
		bool result = false;
		exitState = 0;
		return result;
	}
}
