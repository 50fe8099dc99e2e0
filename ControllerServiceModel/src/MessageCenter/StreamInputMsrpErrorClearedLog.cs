/*
 * Builds the entry that clears a remembered MSRP registration error on one listener stream. Init
 * looks up the first StreamInputMsrpErrorSetLog for the listener entity and that single stream
 * index. It copies the set entry's talker entity, talker stream index and AVB interface index into
 * the new clear entry. The static step methods split the same lookup into null-check, search,
 * build and null-return pieces, which signal the next piece through ref state integers.
 */
using System.Linq;

namespace ControllerServiceModel.MessageCenter;

/// <summary>
/// Listener StreamInput has registered an MRP StreamInput for the requested Talker Stream.
/// Note: This is only valid if a previous StreamInput MrpErrorLog was emitted.
/// </summary>
public partial class StreamInputMsrpErrorClearedLog : MessageCenterLogWithConnectionClear<StreamInputMsrpErrorSetLog>
{
	private static nint[] _stateTable;

	public StreamInputMsrpErrorClearedLog(ulong listenerEntityId, ushort listenerStreamIndex, ulong talkerEntityId, ushort talkerStreamIndex, ushort avbInterfaceIndex)
		: base(listenerEntityId, listenerStreamIndex, talkerEntityId, talkerStreamIndex, avbInterfaceIndex)
	{
	}

	/// <summary>
	/// The clear entry for the MSRP error remembered on this listener stream, or null when there is
	/// none (or no list).
	/// </summary>
	public static StreamInputMsrpErrorClearedLog Init(System.Collections.Generic.IEnumerable<MessageCenterLog> list, ulong listenerEntityId, ushort listenerStreamIndex)
	{
		// A null list gives null, and so does a list with no set entry for this stream, so a clear
		// entry exists only when a matching error is remembered.
		if (list == null)
			return null;
		// Only the given stream index is searched, unlike the redundant clear entry, which adds
		// partner indexes.
		var setLog = FindLogsMatchingListener(list, listenerEntityId, new System.Collections.Generic.List<ushort> { listenerStreamIndex }).FirstOrDefault();
		if (setLog == null)
			return null;
		// The listener fields come from the arguments and the talker fields come from the set
		// entry.
		return new StreamInputMsrpErrorClearedLog(listenerEntityId, listenerStreamIndex, setLog.TalkerEntityId, setLog.TalkerStreamIndex, setLog.AvbInterfaceIndex);
	}


	/// <summary>
	/// setLog must hold the match found by CreateStepFindSetLog. exitState 4 is shared with
	/// CreateStepReturnNull, so both steps set the same exit code.
	/// </summary>
	private static StreamInputMsrpErrorClearedLog CreateStepBuildClearLog(ref int nextState, ref int exitState, ref int finallyState, ref int indexCount, ref System.Span<ushort> indexSpan, ref StreamInputMsrpErrorSetLog setLog, System.Collections.Generic.IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, ushort listenerStreamIndex)
	{
		StreamInputMsrpErrorClearedLog clearLog = new StreamInputMsrpErrorClearedLog(listenerEntityId, listenerStreamIndex, setLog.TalkerEntityId, setLog.TalkerStreamIndex, setLog.AvbInterfaceIndex);
		exitState = 4;
		return clearLog;
	}

	private static StreamInputMsrpErrorClearedLog CreateStepFindSetLog(ref int nextState, ref int exitState, ref int finallyState, ref int indexCount, ref System.Span<ushort> indexSpan, ref StreamInputMsrpErrorSetLog setLog, System.Collections.Generic.IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, ushort listenerStreamIndex)
	{
		System.Collections.Generic.IEnumerable<MessageCenterLog> searchLogs = logs;
		ulong searchEntityId = listenerEntityId;
		int count = 1;
		indexCount = count;
		System.Collections.Generic.List<ushort> streamIndexes = new System.Collections.Generic.List<ushort>(indexCount);
		// The list is presized to one slot and written through a span, which gives exactly
		// [listenerStreamIndex].
		System.Runtime.InteropServices.CollectionsMarshal.SetCount(streamIndexes, indexCount);
		System.Span<ushort> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(streamIndexes);
		indexSpan = span;
		indexSpan[0] = listenerStreamIndex;
		StreamInputMsrpErrorSetLog found = MessageCenterLogWithConnectionClear<StreamInputMsrpErrorSetLog>.FindLogsMatchingListener(searchLogs, searchEntityId, streamIndexes).FirstOrDefault();
		setLog = found;
		int missing;
		if (setLog != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		// A match gives 0 * 1 + 2 = 2, and no match gives 3.
		int state = missing * 1 + 2;
		nextState = state;
		StreamInputMsrpErrorClearedLog result = default(StreamInputMsrpErrorClearedLog);
		return result;
	}

	private static StreamInputMsrpErrorClearedLog CreateStepCheckLogs(ref int nextState, ref int exitState, ref int finallyState, ref int indexCount, ref System.Span<ushort> indexSpan, ref StreamInputMsrpErrorSetLog setLog, System.Collections.Generic.IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, ushort listenerStreamIndex)
	{
		int missing;
		if (logs != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		// A non-null list gives 0 * 2 + 1 = 1; null gives 3, the same code as a missing set entry.
		int state = missing * 2 + 1;
		nextState = state;
		StreamInputMsrpErrorClearedLog result = default(StreamInputMsrpErrorClearedLog);
		return result;
	}

	private static StreamInputMsrpErrorClearedLog CreateStepReturnNull(ref int nextState, ref int exitState, ref int finallyState, ref int indexCount, ref System.Span<ushort> indexSpan, ref StreamInputMsrpErrorSetLog setLog, System.Collections.Generic.IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, ushort listenerStreamIndex)
	{
		exitState = 4;
		return null;
	}
}
