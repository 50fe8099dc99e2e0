/*
 * Builds the entry that clears remembered not-locked entries for a stream input; it is not
 * remembered itself and carries the stream key string. FindLogsToClear selects every
 * StreamInputNotLockedSetLog with the same entity ID and stream key. The static match steps split
 * that test into a cast, an entity ID compare and a stream key compare, and they signal the next
 * step through ref state integers.
 */
using System.Linq;

namespace ControllerServiceModel.MessageCenter;

/// <summary>
/// StreamInput has successfully locked to the specified talker stream.
/// Note: This is only valid if a previous StreamInput NotLocked MessageCenterLog was emitted.
/// </summary>
public partial class StreamInputNotLockedClearedLog : MessageCenterLogWithStreamIndex
{
	private readonly string _detail;

	private static nint[] _stateTable;

	public StreamInputNotLockedClearedLog(ulong entityId, ushort streamIndex, string streamKey)
		: base(entityId, streamIndex)
	{
		// The stream key is stored as given, null included; a null key matches only set entries
		// whose key is also null.
		_detail = streamKey;
	}

	public string StreamKey => _detail;

	/// <summary>
	/// Clears the not-locked entries of the same entity and stream key.
	/// </summary>
	public override System.Collections.Generic.IEnumerable<MessageCenterLog> FindLogsToClear(System.Collections.Generic.List<MessageCenterLog> list)
	{
		int nextState = 0, exitState = 0, finallyState = 0;
		return ClearStepFilterLogs(ref nextState, ref exitState, ref finallyState, list, this);
	}

	public override bool IsRemembered => false;

	private static bool MatchStepNoMatch(ref int nextState, ref int exitState, ref int finallyState, ref StreamInputNotLockedSetLog setLog, MessageCenterLog candidate, StreamInputNotLockedClearedLog clearLog)
	{
		bool result = false;
		exitState = 0;
		return result;
	}

	private static bool MatchStepCompareStreamKey(ref int nextState, ref int exitState, ref int finallyState, ref StreamInputNotLockedSetLog setLog, MessageCenterLog candidate, StreamInputNotLockedClearedLog clearLog)
	{
		bool result = setLog.StreamKey == clearLog.StreamKey;
		exitState = 0;
		return result;
	}

	private static string GetDetailStep(ref int nextState, ref int exitState, ref int finallyState, StreamInputNotLockedClearedLog log)
	{
		string detail = log._detail;
		exitState = 2;
		return detail;
	}

	private static bool GetFlagStep(ref int nextState, ref int exitState, ref int finallyState)
	{
		bool result = false;
		exitState = 0;
		return result;
	}

	private static bool MatchStepCastLog(ref int nextState, ref int exitState, ref int finallyState, ref StreamInputNotLockedSetLog setLog, MessageCenterLog candidate, StreamInputNotLockedClearedLog clearLog)
	{
		StreamInputNotLockedSetLog asSetLog = candidate as StreamInputNotLockedSetLog;
		setLog = asSetLog;
		int missing;
		if (setLog != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		// A successful cast gives 5, and a failed one gives 1 * 2 + 5 = 7.
		int state = missing * 2 + 5;
		nextState = state;
		bool result = default(bool);
		return result;
	}

	private static bool MatchStepCompareEntityId(ref int nextState, ref int exitState, ref int finallyState, ref StreamInputNotLockedSetLog setLog, MessageCenterLog candidate, StreamInputNotLockedClearedLog clearLog)
	{
		// Equal IDs give (1 - 1) * -1 + 6 = 6. Different IDs give (0 - 1) * -1 + 6 = 7, the same
		// code as a failed cast.
		int state = ((setLog.EntityId == clearLog.EntityId ? 1 : 0) + -1) * -1 * 1 + 6;
		nextState = state;
		bool result = default(bool);
		return result;
	}

	private static System.Collections.Generic.IEnumerable<MessageCenterLog> ClearStepFilterLogs(ref int nextState, ref int exitState, ref int finallyState, System.Collections.Generic.List<MessageCenterLog> logs, StreamInputNotLockedClearedLog clearLog)
	{
		// String == compares by value, so keys built separately still match. Only the entity ID
		// and the key are compared, not the stream index. The query is lazy and scans the list
		// each time it is enumerated.
		System.Collections.Generic.IEnumerable<MessageCenterLog> matches = System.Linq.Enumerable.Where(logs, candidate => candidate is StreamInputNotLockedSetLog setLog && setLog.EntityId == clearLog.EntityId && setLog.StreamKey == clearLog.StreamKey);
		exitState = 0;
		return matches;
	}
}
