/*
 * Builds the offline entry for an AVDECC controller. The entry is not remembered, and its
 * FindLogsToClear picks out of a log list each ControllerOnlineLog whose controller has the same
 * entity ID. FindLogsToClear hands the list to a static filter step. The other static steps split
 * the same match into a cast, an entity ID compare and a fixed no-match result, and they pass
 * progress through ref state integers.
 */
using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter;

public partial class ControllerOfflineLog : MessageCenterLogWithController
{
	private static nint[] _stateTable;

	public ControllerOfflineLog(Datastore.Model.AvdeccController controller, int controllersCount)
		: base(controller, controllersCount)
	{
	}

	/// <summary>
	/// Clears the online entries of the same controller.
	/// </summary>
	public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
	{
		int nextState = 0, exitState = 0, finallyState = 0;
		// The filter step writes only exitState, so these zero-initialised counters are discarded
		// once the call returns.
		return ClearStepFilterLogs(ref nextState, ref exitState, ref finallyState, list, this);
	}

	public override bool IsRemembered => false;

	private static bool MatchStepCompareEntityId(ref int nextState, ref int exitState, ref int finallyState, ref ControllerOnlineLog onlineLog, MessageCenterLog candidate, ControllerOfflineLog offlineLog)
	{
		bool result = onlineLog.Controller.EntityId == offlineLog.Controller.EntityId;
		exitState = 0;
		return result;
	}

	private static bool MatchStepNoMatch(ref int nextState, ref int exitState, ref int finallyState, ref ControllerOnlineLog onlineLog, MessageCenterLog candidate, ControllerOfflineLog offlineLog)
	{
		bool result = false;
		exitState = 0;
		return result;
	}

	private static IEnumerable<MessageCenterLog> ClearStepFilterLogs(ref int nextState, ref int exitState, ref int finallyState, List<MessageCenterLog> logs, ControllerOfflineLog offlineLog)
	{
		// Where is lazy: the list is scanned each time the result is enumerated, so entries added
		// before enumeration are seen. Entries of any other type fail the pattern test and are
		// skipped.
		IEnumerable<MessageCenterLog> matches = System.Linq.Enumerable.Where(logs, candidate => candidate is ControllerOnlineLog onlineLog && onlineLog.Controller.EntityId == offlineLog.Controller.EntityId);
		exitState = 0;
		return matches;
	}

	private static bool GetFlagStep(ref int nextState, ref int exitState, ref int finallyState)
	{
		bool result = false;
		exitState = 0;
		return result;
	}

	private static bool MatchStepCastLog(ref int nextState, ref int exitState, ref int finallyState, ref ControllerOnlineLog onlineLog, MessageCenterLog candidate, ControllerOfflineLog offlineLog)
	{
		ControllerOnlineLog asOnlineLog = candidate as ControllerOnlineLog;
		onlineLog = asOnlineLog;
		int missing;
		if (onlineLog != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		// A failed cast gives 1 * 1 + 4 = 5; a successful one gives 4.
		int state = missing * 1 + 4;
		nextState = state;
		bool result = default(bool);
		return result;
	}
}
