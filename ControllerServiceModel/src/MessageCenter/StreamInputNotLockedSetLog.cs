namespace ControllerServiceModel.MessageCenter;

/// <summary>
/// StreamInput could not lock to the specified talker stream.
/// </summary>
public partial class StreamInputNotLockedSetLog : MessageCenterLogWithStreamIndex
{
	private readonly string _detail;

	private static nint[] _stateTable;

	public StreamInputNotLockedSetLog(ulong entityId, ushort streamIndex, string streamKey)
		: base(entityId, streamIndex)
	{
		_detail = streamKey;
	}

	/// <summary>
	/// Key of the listener stream (entity id and stream index) that could not lock.
	/// </summary>
	public string StreamKey => _detail;

	public override bool IsRemembered => true;

	/// <summary>
	/// Returns the free-text detail stored when the entry was built.
	/// </summary>
	private static string GetDetailStep(ref int nextState, ref int exitState, ref int finallyState, StreamInputNotLockedSetLog log)
	{
		string detail = log._detail;
		exitState = 1;
		return detail;
	}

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
