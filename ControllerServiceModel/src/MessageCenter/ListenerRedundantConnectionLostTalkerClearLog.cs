/*
 * Builds the entry that clears a remembered lost redundant connection on a listener stream. Init
 * scans a log list for the first ListenerRedundantConnectionLostTalkerSetLog that matches the
 * listener entity and any of the stream's indexes, its own first and then its redundant partners.
 * It copies the talker entity, talker stream index and AVB interface index from that set entry
 * into a new clear entry. FindLogsToClear applies the same index set to the stored listener stream
 * to select the set entries to remove. The static step methods split both paths into pieces that
 * share progress through ref state integers and ref locals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ControllerServiceModel.MessageCenter;

/// <summary>
/// Talker StreamInput has recovered from a lost connection with one of its Redundant stream sources.
/// </summary>
public partial class ListenerRedundantConnectionLostTalkerClearLog : MessageCenterLogWithConnectionClear<ListenerRedundantConnectionLostTalkerSetLog>
{
	/// <summary>
	/// Kept so FindLogsToClear can rebuild the whole index set, primary plus partners, at clear
	/// time; the base constructor only receives the primary index.
	/// </summary>
	private readonly Datastore.Model.IAvdeccStream _listenerStream;

	private static nint[] _stateTable;

	/// <summary>
	/// listenerStream must be non-null, because its Index is read while the base constructor
	/// arguments are built, before the field is set.
	/// </summary>
	public ListenerRedundantConnectionLostTalkerClearLog(ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream, ulong talkerEntityId, ushort talkerStreamIndex, ushort avbInterfaceIndex)
		: base(listenerEntityId, listenerStream.Index, talkerEntityId, talkerStreamIndex, avbInterfaceIndex)
	{
		_listenerStream = listenerStream;
	}

	/// <summary>
	/// The listener stream and its redundant partners: a lost connection remembered on any of them
	/// is cleared.
	/// </summary>
	private static List<ushort> StreamIndexes(Datastore.Model.IAvdeccStream listenerStream)
	{
		// The stream's own index always comes first and partners follow in their collection order;
		// for example, index 2 with partners {5, 7} gives [2, 5, 7].
		var streamIndexes = new List<ushort> { listenerStream.Index };
		streamIndexes.AddRange(listenerStream.RedundantStreamIndexes);
		return streamIndexes;
	}

	/// <summary>
	/// The clear entry for the first lost redundant connection remembered on the listener stream or
	/// its partners, or null when there is none (or no list).
	/// </summary>
	public static ListenerRedundantConnectionLostTalkerClearLog Init(IEnumerable<MessageCenterLog> list, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		// A null list gives null rather than throwing; an empty list reaches FirstOrDefault and
		// also gives null.
		if (list == null)
			return null;
		var setLog = FindLogsMatchingListener(list, listenerEntityId, StreamIndexes(listenerStream)).FirstOrDefault();
		if (setLog == null)
			return null;
		// The clear entry takes the set entry's ListenerStream, not the listenerStream argument,
		// so its later FindLogsToClear uses the partner set held by the set entry's stream.
		return new ListenerRedundantConnectionLostTalkerClearLog(listenerEntityId, setLog.ListenerStream, setLog.TalkerEntityId, setLog.TalkerStreamIndex, setLog.AvbInterfaceIndex);
	}

	public override IEnumerable<MessageCenterLog> FindLogsToClear(List<MessageCenterLog> list)
	{
		// The index set is rebuilt on each call from the stream stored at construction.
		return FindLogsMatchingListener(list, ListenerEntityId, StreamIndexes(_listenerStream));
	}


	/// <summary>
	/// Null-result step of the create path. It sets exitState to 12, the same exit code the build
	/// step sets, and returns null as Init does for a missing list or set entry.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepReturnNull(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		exitState = 12;
		return null;
	}

	/// <summary>
	/// Disposes the redundant-index enumerator and sets exitState to 15, the code CreateStepLeave
	/// also sets. indexEnumerator must be non-null here, which is the case
	/// CreateStepCheckEnumerator tells apart.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepDisposeEnumerator(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		indexEnumerator.Dispose();
		exitState = 15;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	/// <summary>
	/// Same construction as the end of Init. setLog must already hold the entry found by
	/// CreateStepFindSetLog, or reading its fields throws.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepBuildClearLog(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		ListenerRedundantConnectionLostTalkerClearLog clearLog = new ListenerRedundantConnectionLostTalkerClearLog(listenerEntityId, setLog.ListenerStream, setLog.TalkerEntityId, setLog.TalkerStreamIndex, setLog.AvbInterfaceIndex);
		exitState = 12;
		return clearLog;
	}

	/// <summary>
	/// Clear-path twin of CreateStepCollectIndexes that reads the entity and stream from clearLog
	/// instead of from parameters. It fills slot 0 with the primary index, opens the enumerator
	/// over the partners and sets nextState to 14. It assigns the ref list, span and enumerator
	/// that the move, copy and find steps read, so it has to run before them.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepCollectIndexes(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		IEnumerable<MessageCenterLog> allLogs = logs;
		searchLogs = allLogs;
		ulong entityId = clearLog.ListenerEntityId;
		searchEntityId = entityId;
		ushort index = clearLog._listenerStream.Index;
		primaryIndex = index;
		ICollection<ushort> redundant = clearLog._listenerStream.RedundantStreamIndexes;
		redundantIndexes = redundant;
		// One slot for the primary plus one per partner, so two partners give 3.
		int count = 1 + redundantIndexes.Count;
		indexCount = count;
		List<ushort> indexes = new List<ushort>(indexCount);
		streamIndexes = indexes;
		// SetCount makes the list hold indexCount default entries at once, so the span below can
		// be written by position instead of through Add. For example, a count of 3 gives [0, 0, 0]
		// until the slots are filled.
		System.Runtime.InteropServices.CollectionsMarshal.SetCount(streamIndexes, indexCount);
		// The span views the list's own storage and stays valid only while the list is not
		// resized.
		Span<ushort> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(streamIndexes);
		indexSpan = span;
		int position = 0;
		spanPosition = position;
		// Slot 0 holds the primary index before any partner is copied.
		indexSpan[spanPosition] = primaryIndex;
		position = spanPosition + 1;
		spanPosition = position;
		IEnumerator<ushort> enumerator = redundantIndexes.GetEnumerator();
		indexEnumerator = enumerator;
		nextState = 14;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// Picks nextState 1 for a non-null list and 11 for null (missing * 10 + 1); 11 is also the
	/// code CreateStepFindSetLog gives when no set entry is found.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepCheckLogs(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		int missing;
		if (logs != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		int state = missing * 10 + 1;
		nextState = state;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	private static IEnumerable<MessageCenterLog> ClearStepFindMatches(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		// Searches with the values saved by ClearStepCollectIndexes rather than with the logs and
		// clearLog parameters. The set-entry sequence is returned as the base sequence type, and
		// exitState is set to 0.
		IEnumerable<ListenerRedundantConnectionLostTalkerSetLog> matches = MessageCenterLogWithConnectionClear<ListenerRedundantConnectionLostTalkerSetLog>.FindLogsMatchingListener(searchLogs, searchEntityId, streamIndexes);
		exitState = 0;
		return matches;
	}

	/// <summary>
	/// Copies the enumerator's current partner index into the next span slot and then advances.
	/// Current is only meaningful after a MoveNext call that returned true.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepCopyIndex(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		ushort index = indexEnumerator.Current;
		currentIndex = index;
		indexSpan[spanPosition] = currentIndex;
		int position = spanPosition + 1;
		spanPosition = position;
		// A MoveNext of true gives 1 * -2 + 5 = 3 and false gives 5, the same pair
		// CreateStepMoveNext produces.
		int state = (indexEnumerator.MoveNext() ? 1 : 0) * -2 + 5;
		nextState = state;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	/// <summary>
	/// Sets only exitState, to 3, the code ClearStepDisposeEnumerator also sets.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepLeave(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		exitState = 3;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// Sets exitState to 17 and finallyState to 9 together; nextState is left unchanged.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepEnterFinally(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		exitState = 17;
		finallyState = 9;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	/// <summary>
	/// Advances the partner enumerator: true gives 1 * -2 + 17 = 15, and false gives 17.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepMoveNext(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		int state = (indexEnumerator.MoveNext() ? 1 : 0) * -2 + 17;
		nextState = state;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// Create-path counterpart, where true gives 3 and false gives 5. A stream with no partners
	/// yields 5 on the first call, which leaves only the primary index in the list.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepMoveNext(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		int state = (indexEnumerator.MoveNext() ? 1 : 0) * -2 + 5;
		nextState = state;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	/// <summary>
	/// Searches with the saved entity ID and the filled index list and keeps only the first match.
	/// A match gives nextState 10, and none gives 11 (missing * 1 + 10).
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepFindSetLog(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		ListenerRedundantConnectionLostTalkerSetLog found = MessageCenterLogWithConnectionClear<ListenerRedundantConnectionLostTalkerSetLog>.FindLogsMatchingListener(searchLogs, searchEntityId, streamIndexes).FirstOrDefault();
		setLog = found;
		int missing;
		if (setLog != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		int state = missing * 1 + 10;
		nextState = state;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	/// <summary>
	/// Sets only exitState, to 15.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepLeave(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		exitState = 15;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	/// <summary>
	/// Sets nextState to 16 without touching the other state.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepContinue(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		nextState = 16;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// Sets exitState to 5 and finallyState to 21 together.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepEnterFinally(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		exitState = 5;
		finallyState = 21;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// Same copy as CreateStepCopyIndex. spanPosition ends at indexCount once every partner is
	/// copied, for example 3 for two partners. The next state is 15 when another partner follows
	/// and 17 at the end.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepCopyIndex(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		ushort index = indexEnumerator.Current;
		currentIndex = index;
		indexSpan[spanPosition] = currentIndex;
		int position = spanPosition + 1;
		spanPosition = position;
		int state = (indexEnumerator.MoveNext() ? 1 : 0) * -2 + 17;
		nextState = state;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// nextState becomes 19 when an enumerator is held and 20 when it is null.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepCheckEnumerator(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		int missing;
		if (indexEnumerator != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		int state = missing * 1 + 19;
		nextState = state;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// Releases the enumerator and sets exitState to 3. A null enumerator would throw here, which
	/// is the case ClearStepCheckEnumerator tells apart.
	/// </summary>
	private static IEnumerable<MessageCenterLog> ClearStepDisposeEnumerator(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, List<MessageCenterLog> logs, ListenerRedundantConnectionLostTalkerClearLog clearLog)
	{
		indexEnumerator.Dispose();
		exitState = 3;
		IEnumerable<MessageCenterLog> result = default(IEnumerable<MessageCenterLog>);
		return result;
	}

	/// <summary>
	/// nextState becomes 7 when an enumerator is held and 8 when it is null (missing * 1 + 7).
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepCheckEnumerator(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		int missing;
		if (indexEnumerator != null)
			missing = 0;
		else
		{
			missing = 1;
		}
		int state = missing * 1 + 7;
		nextState = state;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	/// <summary>
	/// Builds the same primary-then-partners index list as StreamIndexes, but from the parameters
	/// and presized, with slots filled through a span. It saves the logs, entity ID, list, span and
	/// enumerator into ref slots for the later steps and sets nextState to 2.
	/// </summary>
	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepCollectIndexes(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		IEnumerable<MessageCenterLog> allLogs = logs;
		searchLogs = allLogs;
		ulong entityId = listenerEntityId;
		searchEntityId = entityId;
		ushort index = listenerStream.Index;
		primaryIndex = index;
		ICollection<ushort> redundant = listenerStream.RedundantStreamIndexes;
		redundantIndexes = redundant;
		int count = 1 + redundantIndexes.Count;
		indexCount = count;
		List<ushort> indexes = new List<ushort>(indexCount);
		streamIndexes = indexes;
		System.Runtime.InteropServices.CollectionsMarshal.SetCount(streamIndexes, indexCount);
		Span<ushort> span = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(streamIndexes);
		indexSpan = span;
		int position = 0;
		spanPosition = position;
		// Slot 0 always takes the primary index, and spanPosition moves to 1 so the first partner
		// lands in slot 1.
		indexSpan[spanPosition] = primaryIndex;
		position = spanPosition + 1;
		spanPosition = position;
		// Enumerating the partners is left to the move and copy steps; this step only opens the
		// enumerator.
		IEnumerator<ushort> enumerator = redundantIndexes.GetEnumerator();
		indexEnumerator = enumerator;
		nextState = 2;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}

	private static ListenerRedundantConnectionLostTalkerClearLog CreateStepContinue(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref IEnumerable<MessageCenterLog> searchLogs, ref ulong searchEntityId, ref ushort primaryIndex, ref ICollection<ushort> redundantIndexes, ref int indexCount, ref List<ushort> streamIndexes, ref Span<ushort> indexSpan, ref int spanPosition, ref IEnumerator<ushort> indexEnumerator, ref ushort currentIndex, ref ListenerRedundantConnectionLostTalkerSetLog setLog, IEnumerable<MessageCenterLog> logs, ulong listenerEntityId, Datastore.Model.IAvdeccStream listenerStream)
	{
		// Sets nextState to 4 and nothing else.
		nextState = 4;
		ListenerRedundantConnectionLostTalkerClearLog result = default(ListenerRedundantConnectionLostTalkerClearLog);
		return result;
	}
}
