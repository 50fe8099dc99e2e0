namespace ControllerServiceModel.MessageCenter;

/// <summary>
/// Listener StreamInput has failed to register an MRP StreamInput for the requested Talker Stream.
/// </summary>
public partial class StreamInputMsrpErrorSetLog : MessageCenterLogWithConnection
{
	private static nint[] _stateTable;

	public StreamInputMsrpErrorSetLog(Datastore.Model.IAvdeccConnection connection, ushort? avbInterfaceIndex)
		: base(connection, avbInterfaceIndex)
	{
	}

	public override bool IsRemembered => true;

	/// <summary>
	/// Returns true: this entry marks a fault being set.
	/// </summary>
	private static bool GetFlagStep(ref int nextState, ref int exitState, ref int finallyState)
	{
		bool result = true;
		exitState = 0;
		return result;
	}
}
