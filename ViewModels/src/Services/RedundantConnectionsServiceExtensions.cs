/*
 * Merges two change events into one, as a chain of small static steps that share the merge's
 * working variables through ref parameters. Each step either sets state to pick the next step, or
 * sets nextState and innerState to hand control back, and returns null until a final step returns
 * the merged event. The device merge runs eight loops in a fixed order: added listeners, removed
 * listeners, added talkers, then removed talkers, each time taking this event's list and then the
 * older event's list into one HashSet. The connection merge first tests the newer event's Cleared
 * flag. It then copies the older and newer added connections into one array and builds a set from
 * it, and does the same for removed connections. Each loop uses eight numbers above a base: it
 * opens at base + 1, collects or copies at base + 2, is entered at base + 3, exits at base + 4,
 * checks for null at base + 6 or base + 7, and leaves with inner code base + 8.
 */
using System.Collections.Generic;
using ViewModels.CommonObservables;
using ViewModels.Services.Interfaces;

namespace ViewModels.Services;

public static partial class RedundantConnectionsServiceExtensions {
    private static nint[] stateTable;
    /// <summary>
    /// Leaves state alone and sets only the two exit codes, so the caller, not this step, picks
    /// what runs next.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveNewerAddedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Exit code 69 ends each of the eight device loops, and only the inner code tells them
        // apart. Here that code is 8, the first loop's base of 0 plus 8.
        nextState = 69;
        // This inner code sits two above the states 6 and 7 that
        // CheckNewerAddedListenersEnumeratorStep chooses between, the same spacing every loop
        // keeps between its null check and its inner code.
        innerState = 8;
        // A null result means the merge is not finished yet. Only
        // CreateMergedDeviceListChangedArgsStep, CreateMergedConnectionsListChangedArgsStep and
        // ReturnClearStep return anything other than a literal null.
        return null;
    }

    /// <summary>
    /// Copies one connection into the merge buffer and moves on, for the loop whose exit state is
    /// 87.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CopyOlderRemovedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Current is read before the next MoveNext, so this step may only run after a MoveNext
        // that returned true, which is the case the value 85 marks.
        var current = enumerator.Current;
        connection = current;
        // The buffer was sized to hold both source collections, so index stays below its length as
        // long as each enumerator yields no more than its collection's Count.
        buffer[index] = connection;
        // TakeAddedConnectionsStep reset index to 0, so this loop fills slots 0 up to
        // other.Removed.Count - 1 and the newer loop carries on from there. With 2 older removals,
        // the newer loop's first write lands in slot 2.
        var nextIndex = index + 1;
        index = nextIndex;
        // Gives 85 while the enumerator has more items and 87 once it runs out; for example,
        // MoveNext true gives 1 * -2 + 87 = 85.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 87;
        // Writing state rather than nextState keeps control inside the merge. Only the Leave,
        // Dispose, Skip and final steps hand control back through nextState.
        state = next;
        return null;
    }

    /// <summary>
    /// Plain jump to state 94 for the last connection loop, whose base is 91: open 92, copy 93,
    /// entry 94, exit 95, null check 97 or 98, inner code 99.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs EnterNewerRemovedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Entering one below the exit rather than at the copy state 93 makes MoveNext run before
        // any Current is read, so an empty args.Removed never writes to the buffer.
        state = 94;
        return null;
    }

    /// <summary>
    /// Starts the merge of added connections: the older event's additions are copied first, then
    /// this event's.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs StartAddedConnectionsMergeStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Both Added collections are read through Count when the buffer is sized. Each event must
        // therefore carry a non-null Added collection, even an empty one; a null one throws
        // NullReferenceException in this step rather than later in the loops.
        var otherAdded = other.Added;
        var argsAdded = args.Added;
        // Keeps this event's additions so a later step can enumerate them into the same buffer
        // once the older ones are copied.
        collection = argsAdded;
        // index is shared by both added-connection copy loops. Only this step and
        // TakeAddedConnectionsStep set it back to 0.
        var start = 0;
        // The buffer fills from slot 0, and both copy loops advance this one index, so the second
        // loop writes after the first.
        index = start;
        // Exact room for both lists, for example 3 older plus 2 newer gives 5 slots; duplicates
        // are kept here and collapse later in the HashSet.
        buffer = new ConnectionData[otherAdded.Count + collection.Count];
        // The older event's additions are enumerated first, so they take the buffer's low slots.
        // With 3 older and 2 newer additions, slots 0 to 2 hold the older ones and slots 3 and 4
        // the newer ones.
        enumerator = otherAdded.GetEnumerator();
        // 68 opens the older-added loop, whose base is 67: entry 70, copy 69, exit 71, null check
        // 73 or 74.
        state = 68;
        return null;
    }

    /// <summary>
    /// Disposes the finished enumerator before handing control back with exit code 3.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs DisposeConnectionEnumeratorStep1(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Dispose is called with no null test of its own. The null check before it gives its lower
        // number only when an enumerator exists, and the Skip steps cover the null case.
        enumerator.Dispose();
        // Exit code 3 is set by all four connection dispose steps and all four connection skip
        // steps alike, so disposing and skipping leave the merge in the same place.
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Sets exit code 4 with inner code 91 and leaves state unchanged.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs LeaveOlderRemovedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // All four connection loops leave with exit code 4, just as all eight device loops leave
        // with 69; only the inner code differs.
        nextState = 4;
        // 91 is this loop's exit state 87 plus 4, two above the null-check states 89 and 90.
        innerState = 91;
        return null;
    }

    /// <summary>
    /// Gives 26 while more devices remain and 28 when the sequence is done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextOlderRemovedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 28 = 26; for false, 0 * -2 + 28 = 28. An empty other.RemovedListeners
        // makes the first call false, so the loop exits with nothing collected.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 28;
        state = next;
        return null;
    }

    /// <summary>
    /// Opens the second source, this event's collection, for the copy loop that follows at state
    /// 76.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs OpenNewerAddedConnectionsStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // StartAddedConnectionsMergeStep set collection to args.Added, so this enumerator walks
        // the same list whose Count helped size the buffer.
        var collectionEnumerator = collection.GetEnumerator();
        // The older-added enumerator in this ref slot is replaced here, so it has to be disposed
        // or skipped before this step runs.
        enumerator = collectionEnumerator;
        // 76 is base + 1 for the newer-added loop, whose base is 75: copy 77, entry 78, exit 79.
        state = 76;
        return null;
    }

    /// <summary>
    /// Sets exit code 69 with inner code 32; these pairs differ only in the inner code.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveOlderRemovedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 32 is the exit state 28 plus 4; this loop's null check gives 30 or 31.
        nextState = 69;
        innerState = 32;
        return null;
    }

    /// <summary>
    /// Leaves the newer removed-talkers loop with exit code 69 and inner code 56. That is its exit
    /// state 52 plus 4, two above its null-check states 54 and 55. State itself is left as it was.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveNewerRemovedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 69;
        innerState = 56;
        return null;
    }

    /// <summary>
    /// Turns the collected set into the merged added talkers.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs TakeAddedTalkersStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // devices is not copied: addedTalkers now refers to the very set that gathered both
        // events' added talkers, so the ExceptWith that follows edits that set in place.
        var collected = devices;
        // For example, newer added {A}, older added {B} and older removed {B} leave addedTalkers
        // as {A}.
        addedTalkers = collected;
        // Drops any talker the older event had removed, so it does not also show as added.
        addedTalkers.ExceptWith(other.RemovedTalkers);
        // A new set is needed because the old one now belongs to addedTalkers; reusing it would
        // mix removed talkers into the added ones.
        var fresh = new HashSet<ObservableDevice>();
        devices = fresh;
        // Starts collecting this event's removed talkers into the fresh set.
        var talkersEnumerator = args.RemovedTalkers.GetEnumerator();
        // args.RemovedTalkers is read first and other.RemovedTalkers later, the same
        // newer-then-older order used for every device pair.
        enumerator = talkersEnumerator;
        // 49 opens the loop with base 48: collect 50, entry 51, exit 52, null check 54 or 55.
        state = 49;
        return null;
    }

    /// <summary>
    /// Adds one device to the set being collected; HashSet.Add ignores a device that is already
    /// present, so a device listed in both events counts once.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectNewerRemovedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid here only because the MoveNext that gave 50 returned true.
        var current = enumerator.Current;
        device = current;
        // The bool that Add returns is dropped. With the set's default comparer, two devices count
        // as the same when their Equals and GetHashCode agree.
        devices.Add(device);
        // Gives 50 while more devices remain and 52 when done.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 52;
        // For false, 0 * -2 + 52 = 52, this loop's exit state; for true the result is 50 and the
        // next device is collected.
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 77 while more connections remain and 79 when done.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs MoveNextNewerAddedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // For an empty args.Added the first call gives 79 straight away, and the buffer then holds
        // only the older additions.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 79;
        state = next;
        return null;
    }

    /// <summary>
    /// Sets only exit code 68; state and inner code are not touched.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep1(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Runs instead of a dispose step when there is nothing to dispose. Because it sets the
        // same 68 as the dispose steps, a null enumerator ends the loop just as a disposed one
        // does.
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Like the other device skip steps, this sets exit code 68 without calling Dispose and touches
    /// neither state nor innerState.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep2(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Another device skip step: it sets exit code 68 and calls no Dispose, so the merge goes on
    /// exactly as after a dispose step.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep3(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Gives 54 when an enumerator exists and 55 when it is null, so disposal runs only on a real
    /// enumerator.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckNewerRemovedTalkersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // The multiplier 1 keeps the choice at 0 or 1. For a non-null enumerator 0 * 1 + 54 = 54;
        // for null 1 * 1 + 54 = 55.
        var next = (enumerator != null ? 0 : 1) * 1 + 54;
        state = next;
        return null;
    }

    /// <summary>
    /// Plain jump to state 78.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs EnterNewerAddedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // 78 is one below the exit 79 and one above the copy state 77, so the loop tests MoveNext
        // before copying anything.
        state = 78;
        return null;
    }

    /// <summary>
    /// Releases the enumerator before leaving with exit code 3.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs DisposeConnectionEnumeratorStep2(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // The enumerator slot still holds the disposed object afterwards until the next open step
        // overwrites it, so nothing should call Current or MoveNext on it in between.
        enumerator.Dispose();
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Sets exit code 3 without calling Dispose, the same code the connection dispose steps set, so
    /// a null enumerator leaves the loop the same way a disposed one does.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs SkipConnectionEnumeratorDisposeStep1(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Last step of the device merge: the collected set becomes the removed talkers and all four
    /// merged sets go into one new event.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CreateMergedDeviceListChangedArgsStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // This set is the union of both events' removed talkers. Unlike the added talkers, nothing
        // is subtracted from it.
        var collected = devices;
        removedTalkers = collected;
        // A new event object is built so neither input event is changed by the merge, though the
        // sets it holds are the ones collected here.
        var result = new RedundantConnectionsDeviceListChangedEventArgs(addedListeners, removedListeners, addedTalkers, removedTalkers);
        // Exit code 65 goes with the finished result; every other device step returns null.
        nextState = 65;
        // This is the only device step that returns a non-null value, and that ends the device
        // merge. The four sets it holds are the working sets themselves, not copies.
        return result;
    }

    /// <summary>
    /// Leaves the older added-listeners loop with exit code 69 and inner code 16. That is the exit
    /// state 12 plus 4, two above the null-check states 14 and 15. State is not changed.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveOlderAddedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 69;
        innerState = 16;
        return null;
    }

    /// <summary>
    /// Sets exit code 4 with inner code 75.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs LeaveOlderAddedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Same exit code 4 as the other connection loops; the inner code marks this one as the
        // older added loop.
        nextState = 4;
        // 75 is the exit state 71 plus 4; the null check for this loop gives 73 or 74.
        innerState = 75;
        return null;
    }

    /// <summary>
    /// Gives 14 when an enumerator exists and 15 when it is null.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckOlderAddedListenersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For a null enumerator 1 * 1 + 14 = 15; for a live one 0 * 1 + 14 = 14.
        var next = (enumerator != null ? 0 : 1) * 1 + 14;
        state = next;
        return null;
    }

    /// <summary>
    /// Plain jump to state 43.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterOlderAddedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 43 sits one below the exit 44 and one above 42, the state that collects a talker, so
        // MoveNext runs before the first Current is read.
        state = 43;
        return null;
    }

    /// <summary>
    /// Device skip step: it sets exit code 68 with no Dispose call and leaves state and innerState
    /// untouched.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep4(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Copies one connection into the merge buffer for the loop whose exit state is 95.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CopyNewerRemovedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Current is read before MoveNext, so this step relies on the previous MoveNext having
        // given 93.
        var current = enumerator.Current;
        connection = current;
        // index continues from the older removals. With 2 older and 3 newer removals, this loop
        // fills slots 2, 3 and 4 of a 5-slot buffer, and a sixth item would throw
        // IndexOutOfRangeException.
        buffer[index] = connection;
        var nextIndex = index + 1;
        index = nextIndex;
        // Gives 93 while more connections remain and 95 when done.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 95;
        state = next;
        return null;
    }

    /// <summary>
    /// Device skip step that sets exit code 68 and nothing else, as every device skip step does.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep5(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Gives 85 while more connections remain and 87 when done.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs MoveNextOlderRemovedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // An empty other.Removed gives 87 on the first call, so the newer loop starts writing at
        // slot 0.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 87;
        state = next;
        return null;
    }

    /// <summary>
    /// Checks for a clear first: a cleared event wipes all earlier changes, so the merge does not
    /// look at the older event's lists.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CheckClearedStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Gives 66 when the newer event is a clear and 67 otherwise.
        var next = (args.Cleared ? 0 : 1) * 1 + 66;
        // Only args.Cleared is read; none of these steps reads other.Cleared. An older clear
        // followed by an ordinary event is therefore merged as two ordinary change lists.
        state = next;
        return null;
    }

    /// <summary>
    /// Device skip step: it sets exit code 68 without Dispose, matching the dispose steps' exit
    /// code.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep6(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Sets exit code 69 with inner code 40.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveNewerAddedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 40 is the exit state 36 plus 4; this loop's null check gives 38 or 39.
        nextState = 69;
        innerState = 40;
        return null;
    }

    /// <summary>
    /// Plain jump to state 3.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterNewerAddedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 3 is one below this loop's exit 4 and one above the collect state 2, so the first
        // MoveNext runs before any device is read.
        state = 3;
        return null;
    }

    /// <summary>
    /// Gives 34 while more devices remain and 36 when done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextNewerAddedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 36 = 34. An empty args.AddedTalkers gives 36 at once, and the set
        // stays empty until the older talkers are added.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 36;
        state = next;
        return null;
    }

    /// <summary>
    /// Plain jump to state 70.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs EnterOlderAddedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // 70 is one below the exit 71 and one above the copy state 69; the loop base is 67.
        state = 70;
        return null;
    }

    /// <summary>
    /// Gives 18 while more devices remain and 20 when done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextNewerRemovedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 20 = 18. An empty args.RemovedListeners exits at once, and the set
        // then gets only the older removed listeners.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 20;
        state = next;
        return null;
    }

    /// <summary>
    /// Disposes the enumerator and leaves with exit code 68.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep1(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Dispose runs with no null test of its own, relying on the null check before it having
        // given its lower number.
        enumerator.Dispose();
        // 68 is the exit code shared by all eight device dispose steps and all eight device skip
        // steps.
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Device dispose step: it releases the enumerator and sets exit code 68. The slot keeps the
    /// disposed object until the next open step replaces it.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep2(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Plain jump to state 27.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterOlderRemovedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 27 is one below the exit 28 and one above the collect state 26; the loop base is 24.
        state = 27;
        return null;
    }

    /// <summary>
    /// Sets exit code 69 with inner code 48.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveOlderAddedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 48 is the exit state 44 plus 4; the null check for this loop gives 46 or 47.
        nextState = 69;
        innerState = 48;
        return null;
    }

    /// <summary>
    /// Connection dispose step: it releases the enumerator and sets exit code 3, the same code the
    /// skip steps set, leaving state and innerState unchanged.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs DisposeConnectionEnumeratorStep3(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Gives 46 when an enumerator exists and 47 when it is null.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckOlderAddedTalkersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For a live enumerator 0 * 1 + 46 = 46; for null 1 * 1 + 46 = 47.
        var next = (enumerator != null ? 0 : 1) * 1 + 46;
        state = next;
        return null;
    }

    /// <summary>
    /// Connection skip step: it sets exit code 3 without Dispose, for the case where there is no
    /// enumerator to release.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs SkipConnectionEnumeratorDisposeStep2(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Plain jump to state 11.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterOlderAddedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 11 is one below the exit 12 and one above the collect state 10; the loop base is 8.
        state = 11;
        return null;
    }

    /// <summary>
    /// Gives 2 while more devices remain and 4 when done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextNewerAddedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 4 = 2. An empty args.AddedListeners gives 4 straight away and the set
        // stays empty for now.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 4;
        state = next;
        return null;
    }

    /// <summary>
    /// Device dispose step: Dispose, then exit code 68. If Dispose throws, the exception propagates
    /// before nextState is set.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep3(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Device skip step: it sets only exit code 68.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep7(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Adds one device to the collected set, for the loop whose exit state is 36.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectNewerAddedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid here only after the MoveNext that gave 34.
        var current = enumerator.Current;
        device = current;
        // The set is the one TakeRemovedListenersStep created, so talkers never mix with the
        // listener sets.
        devices.Add(device);
        // Gives 34 while more devices remain and 36 when done.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 36;
        state = next;
        return null;
    }

    /// <summary>
    /// Leaves the newer removed-listeners loop with exit code 69 and inner code 24. That is its
    /// exit state 20 plus 4, two above its null-check states 22 and 23.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveNewerRemovedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 69;
        innerState = 24;
        return null;
    }

    /// <summary>
    /// Sets exit code 69 with inner code 64.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs LeaveOlderRemovedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 64 is the exit state 60 plus 4, the last device loop's inner code; its null check gives
        // 62 or 63.
        nextState = 69;
        innerState = 64;
        return null;
    }

    /// <summary>
    /// Device dispose step: Dispose, then exit code 68. The disposed enumerator stays in the ref
    /// slot.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep4(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Opens this event's collection for the second copy loop, entered at state 92.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs OpenNewerRemovedConnectionsStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // TakeAddedConnectionsStep set collection to args.Removed, the same list whose Count
        // helped size the removal buffer.
        var collectionEnumerator = collection.GetEnumerator();
        enumerator = collectionEnumerator;
        // 92 is base + 1 for the last connection loop, whose base is 91.
        state = 92;
        return null;
    }

    /// <summary>
    /// Plain jump to state 51.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterNewerRemovedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 51 is one below the exit 52 and one above the collect state 50; the loop base is 48.
        state = 51;
        return null;
    }

    /// <summary>
    /// Gives 30 when an enumerator exists and 31 when it is null.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckOlderRemovedListenersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For a live enumerator the result is 30; for null 1 * 1 + 30 = 31.
        var next = (enumerator != null ? 0 : 1) * 1 + 30;
        state = next;
        return null;
    }

    /// <summary>
    /// Collects the older event's removed listeners, which are merged with this event's removed
    /// listeners.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs OpenOlderRemovedListenersStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // other.RemovedListeners is read after args.RemovedListeners has been collected. For a
        // HashSet, that order has no effect on which devices end up in it.
        var listenersEnumerator = other.RemovedListeners.GetEnumerator();
        enumerator = listenersEnumerator;
        // 25 opens the loop with base 24: collect 26, entry 27, exit 28.
        state = 25;
        return null;
    }

    /// <summary>
    /// Connection skip step: it sets exit code 3 and calls no Dispose.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs SkipConnectionEnumeratorDisposeStep3(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Plain jump to state 59.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterOlderRemovedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 59 is one below the exit 60 and one above the collect state 58; the loop base is 56.
        state = 59;
        return null;
    }

    /// <summary>
    /// Adds one device to the collected set, for the loop whose exit state is 44.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectOlderAddedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 42.
        var current = enumerator.Current;
        device = current;
        // The set already holds the newer added talkers, so adding the older ones makes their
        // union; for example, {A} plus {A, B} gives {A, B}.
        devices.Add(device);
        // For false, 0 * -2 + 44 = 44, this loop's exit.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 44;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 97 when an enumerator exists and 98 when it is null.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CheckNewerRemovedConnectionsEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // For a live enumerator 0 * 1 + 97 = 97; for null the result is 98.
        var next = (enumerator != null ? 0 : 1) * 1 + 97;
        state = next;
        return null;
    }

    /// <summary>
    /// Adds one device to the collected set, for the loop whose exit state is 4.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectNewerAddedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 2.
        var current = enumerator.Current;
        device = current;
        // StartDeviceMergeStep created this set empty, so after this loop it holds exactly the
        // distinct newer added listeners.
        devices.Add(device);
        // 1 * -2 + 4 = 2 loops back to collect again; 4 leaves the loop.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 4;
        state = next;
        return null;
    }

    /// <summary>
    /// Adds one device to the collected set, for the loop whose exit state is 20.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectNewerRemovedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 18.
        var current = enumerator.Current;
        device = current;
        // TakeAddedListenersStep created this set, so removed listeners never land in the
        // added-listener set.
        devices.Add(device);
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 20;
        state = next;
        return null;
    }

    /// <summary>
    /// Connection skip step: only exit code 3 is set.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs SkipConnectionEnumeratorDisposeStep4(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Gives 50 while more devices remain and 52 when done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextNewerRemovedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 52 = 50; an empty args.RemovedTalkers gives 52 at once.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 52;
        state = next;
        return null;
    }

    /// <summary>
    /// Adds one device to the collected set, for the loop whose exit state is 12.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectOlderAddedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 10.
        var current = enumerator.Current;
        device = current;
        // Joins the older added listeners to the newer ones before TakeAddedListenersStep
        // subtracts other.RemovedListeners; for example, {A} plus {B} gives {A, B}.
        devices.Add(device);
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 12;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 38 when an enumerator exists and 39 when it is null.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckNewerAddedTalkersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For a live enumerator the result is 38; for null it is 39.
        var next = (enumerator != null ? 0 : 1) * 1 + 38;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 81 when an enumerator exists and 82 when it is null.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CheckNewerAddedConnectionsEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // For a live enumerator 0 * 1 + 81 = 81; for null 82.
        var next = (enumerator != null ? 0 : 1) * 1 + 81;
        state = next;
        return null;
    }

    /// <summary>
    /// Collects the older event's removed talkers, which are merged with this event's removed
    /// talkers.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs OpenOlderRemovedTalkersStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // TakeAddedTalkersStep already subtracted other.RemovedTalkers from addedTalkers. The same
        // list is now added to the removed set, so a talker listed there ends up only on the
        // removed side.
        var talkersEnumerator = other.RemovedTalkers.GetEnumerator();
        enumerator = talkersEnumerator;
        // 57 opens the last device loop, base 56: collect 58, entry 59, exit 60.
        state = 57;
        return null;
    }

    /// <summary>
    /// Plain jump to state 86.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs EnterOlderRemovedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // 86 is one below the exit 87 and one above the copy state 85; the loop base is 83.
        state = 86;
        return null;
    }

    /// <summary>
    /// Gives 58 while more devices remain and 60 when done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextOlderRemovedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 60 = 58. An empty other.RemovedTalkers gives 60 at once, and
        // removedTalkers keeps only the newer removals.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 60;
        state = next;
        return null;
    }

    /// <summary>
    /// Device dispose step: it releases the enumerator, then sets exit code 68.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep5(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 68;
        return null;
    }

    /// <summary>
    /// The older event's added listeners go into the same set as this event's, giving their union.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs OpenOlderAddedListenersStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // This follows the newer added-listeners loop, so the set already holds
        // args.AddedListeners when the older ones are added.
        var listenersEnumerator = other.AddedListeners.GetEnumerator();
        enumerator = listenersEnumerator;
        // 9 opens the loop with base 8: collect 10, entry 11, exit 12.
        state = 9;
        return null;
    }

    /// <summary>
    /// Plain jump to state 35, one below the exit 36 and one above the collect state 34, so the
    /// first MoveNext happens before any talker is read.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterNewerAddedTalkersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        state = 35;
        return null;
    }

    /// <summary>
    /// Sets exit code 4 with inner code 83.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs LeaveNewerAddedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // 83 is the exit state 79 plus 4; this loop's null check gives 81 or 82.
        nextState = 4;
        innerState = 83;
        return null;
    }

    /// <summary>
    /// Starts the device merge with an empty set and this event's added listeners.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs StartDeviceMergeStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Each of the four device lists gets its own new set; this first one becomes
        // addedListeners.
        var fresh = new HashSet<ObservableDevice>();
        devices = fresh;
        // The newer event's list is read first, then the older event's in
        // OpenOlderAddedListenersStep, giving their union.
        var listenersEnumerator = args.AddedListeners.GetEnumerator();
        enumerator = listenersEnumerator;
        // 1 is base + 1 for the first device loop, base 0: collect 2, entry 3, exit 4.
        state = 1;
        return null;
    }

    /// <summary>
    /// The collected union becomes the merged added listeners.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs TakeAddedListenersStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // addedListeners takes the set itself, not a copy, so the ExceptWith below changes the set
        // that the final event will hold.
        var collected = devices;
        addedListeners = collected;
        // Removes listeners the older event had removed, so one device is not reported as both
        // added and removed.
        addedListeners.ExceptWith(other.RemovedListeners);
        // A fresh set is needed because addedListeners now owns the old one.
        var fresh = new HashSet<ObservableDevice>();
        devices = fresh;
        // Starts the removed-listeners pair with the newer event's list.
        var listenersEnumerator = args.RemovedListeners.GetEnumerator();
        enumerator = listenersEnumerator;
        // 17 opens the loop with base 16: collect 18, entry 19, exit 20.
        state = 17;
        return null;
    }

    /// <summary>
    /// Gives 73 when an enumerator exists and 74 when it is null.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CheckOlderAddedConnectionsEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // For a live enumerator the result is 73; for null it is 74.
        var next = (enumerator != null ? 0 : 1) * 1 + 73;
        state = next;
        return null;
    }

    /// <summary>
    /// Sets exit code 4 with inner code 99.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs LeaveNewerRemovedConnectionsLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // 99 is the exit state 95 plus 4, the last connection loop's inner code; the null check
        // gives 97 or 98.
        nextState = 4;
        innerState = 99;
        return null;
    }

    /// <summary>
    /// Connection dispose step: Dispose, then exit code 3, with state and innerState untouched.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs DisposeConnectionEnumeratorStep4(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 3;
        return null;
    }

    /// <summary>
    /// Gives 22 when an enumerator exists and 23 when it is null.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckNewerRemovedListenersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For a live enumerator the result is 22; for null it is 23.
        var next = (enumerator != null ? 0 : 1) * 1 + 22;
        state = next;
        return null;
    }

    /// <summary>
    /// Final connection step: the buffer holds both events' removals, older first.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CreateMergedConnectionsListChangedArgsStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // StatelessComparer sets which connections count as the same, so duplicates from the two
        // events collapse by that rule, not by reference.
        var combined = new HashSet<ConnectionData>(buffer, ConnectionData.StatelessComparer);
        // With 2 older and 3 newer removals, five buffer entries become at most five set members,
        // fewer where StatelessComparer treats two as equal.
        removed = combined;
        // A connection this event adds back is not reported as removed; for example, removed {A,
        // B} and re-added {B} gives removed {A}.
        removed.ExceptWith(args.Added);
        // Both sets go into the new event by reference. The ExceptWith calls change only these
        // working sets; args.Added, args.Removed and the older event's lists are only read.
        var result = new RedundantConnectionsConnectionsListChangedEventArgs { Added = added, Removed = removed };
        // Exit code 0 goes with the finished connections result.
        nextState = 0;
        // Returning the non-null result ends the connection merge.
        return result;
    }

    private static RedundantConnectionsConnectionsListChangedEventArgs MoveNextOlderAddedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Gives 69 while more connections remain and 71 when done.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 71;
        // For true, 1 * -2 + 71 = 69. An empty other.Added gives 71 at once, and slot 0 then goes
        // to the newer additions.
        state = next;
        return null;
    }

    /// <summary>
    /// Adds one device to the collected set, for the loop whose exit state is 60.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectOlderRemovedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 58.
        var current = enumerator.Current;
        device = current;
        // Joins the older removed talkers to the newer ones already in the set; nothing is
        // subtracted afterwards.
        devices.Add(device);
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 60;
        state = next;
        return null;
    }

    /// <summary>
    /// Copies one connection into the merge buffer, for the loop whose exit state is 71.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CopyOlderAddedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 69.
        var current = enumerator.Current;
        connection = current;
        // StartAddedConnectionsMergeStep set index to 0, so with 3 older additions this loop
        // writes slots 0, 1 and 2.
        buffer[index] = connection;
        var nextIndex = index + 1;
        index = nextIndex;
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 71;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 10 while more devices remain and 12 when done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextOlderAddedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 12 = 10; an empty other.AddedListeners gives 12 at once.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 12;
        state = next;
        return null;
    }

    /// <summary>
    /// A cleared event makes earlier changes irrelevant, so the shared Clear value is returned as
    /// it is.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs ReturnClearStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Neither event's Added or Removed lists are read here, and no buffer or set is built.
        var result = RedundantConnectionsConnectionsListChangedEventArgs.Clear();
        // Exit code 0 is also what CreateMergedConnectionsListChangedArgsStep sets with its
        // result, so both ways of finishing look alike to the caller.
        nextState = 0;
        return result;
    }

    /// <summary>
    /// The buffer now holds both events' additions; the set built from it becomes the merged added
    /// connections.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs TakeAddedConnectionsStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // The set's comparer is StatelessComparer, so the ExceptWith that follows also matches
        // connections by that rule.
        var combined = new HashSet<ConnectionData>(buffer, ConnectionData.StatelessComparer);
        added = combined;
        // A connection that this event removes cancels its earlier addition; for example, added
        // {A, B} and removed {A} leaves added {B}.
        added.ExceptWith(args.Removed);
        // other.Removed is enumerated first into the new buffer, in the same older-then-newer
        // order as the additions.
        var otherRemoved = other.Removed;
        var argsRemoved = args.Removed;
        collection = argsRemoved;
        var start = 0;
        // index starts again at 0 for the removal buffer, so the older removals take the low
        // slots.
        index = start;
        // Reuses index and buffer for the removals, sized to both counts just as for the
        // additions.
        buffer = new ConnectionData[otherRemoved.Count + collection.Count];
        enumerator = otherRemoved.GetEnumerator();
        // 84 opens the older-removed loop, base 83: copy 85, entry 86, exit 87.
        state = 84;
        return null;
    }

    /// <summary>
    /// Gives 93 while more connections remain and 95 when done.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs MoveNextNewerRemovedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // For true, 1 * -2 + 95 = 93; an empty args.Removed gives 95 at once.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 95;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 62 when an enumerator exists and 63 when it is null.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckOlderRemovedTalkersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For a live enumerator the result is 62; for null it is 63.
        var next = (enumerator != null ? 0 : 1) * 1 + 62;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 42 while more devices remain and 44 when done.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs MoveNextOlderAddedTalkerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For true, 1 * -2 + 44 = 42; an empty other.AddedTalkers gives 44 at once.
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 44;
        state = next;
        return null;
    }

    /// <summary>
    /// Adds one device to the collected set, for the loop whose exit state is 28.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CollectOlderRemovedListenerStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 26.
        var current = enumerator.Current;
        device = current;
        // Joins the older removed listeners to the newer ones; nothing is later subtracted from
        // this set.
        devices.Add(device);
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 28;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 89 when an enumerator exists and 90 when it is null.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CheckOlderRemovedConnectionsEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // For a live enumerator the result is 89; for null it is 90.
        var next = (enumerator != null ? 0 : 1) * 1 + 89;
        state = next;
        return null;
    }

    /// <summary>
    /// Plain jump to state 19.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs EnterNewerRemovedListenersLoopStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // 19 is one below the exit 20 and one above the collect state 18; the loop base is 16.
        state = 19;
        return null;
    }

    /// <summary>
    /// Copies one connection into the merge buffer, for the loop whose exit state is 79.
    /// </summary>
    private static RedundantConnectionsConnectionsListChangedEventArgs CopyNewerAddedConnectionStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref IReadOnlyCollection<ConnectionData> collection, ref int index, ref ConnectionData[] buffer, ref IEnumerator<ConnectionData> enumerator, ref ConnectionData connection, ref HashSet<ConnectionData> added, ref HashSet<ConnectionData> removed, RedundantConnectionsConnectionsListChangedEventArgs args, RedundantConnectionsConnectionsListChangedEventArgs other) {
        // Current is valid only after the MoveNext that gave 77.
        var current = enumerator.Current;
        connection = current;
        // index carries on from the older additions. With 3 older and 2 newer additions, this loop
        // writes slots 3 and 4, and a third newer item would throw IndexOutOfRangeException.
        buffer[index] = connection;
        var nextIndex = index + 1;
        index = nextIndex;
        var next = (enumerator.MoveNext() ? 1 : 0) * -2 + 79;
        state = next;
        return null;
    }

    /// <summary>
    /// Gives 6 when an enumerator exists and 7 when it is null.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs CheckNewerAddedListenersEnumeratorStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // For a live enumerator 0 * 1 + 6 = 6; for null 7.
        var next = (enumerator != null ? 0 : 1) * 1 + 6;
        state = next;
        return null;
    }

    /// <summary>
    /// Device dispose step: it releases the enumerator, then sets exit code 68.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep6(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Device skip step: it sets exit code 68 and nothing else.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs SkipDeviceEnumeratorDisposeStep8(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Device dispose step: Dispose, then exit code 68, the same code the skip steps set.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep7(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 68;
        return null;
    }

    /// <summary>
    /// Device dispose step: it releases the enumerator and sets exit code 68; state and innerState
    /// are untouched.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs DisposeDeviceEnumeratorStep8(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        enumerator.Dispose();
        nextState = 68;
        return null;
    }

    /// <summary>
    /// The collected set is the union of both events' removed listeners, kept as the merged removed
    /// listeners.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs TakeRemovedListenersStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // removedListeners takes the union as it is. Unlike addedListeners, nothing is subtracted
        // from it, so a listener in either event's removals stays removed.
        var collected = devices;
        removedListeners = collected;
        // A fresh set is needed because removedListeners now owns the previous one.
        var fresh = new HashSet<ObservableDevice>();
        devices = fresh;
        // Moves on to talkers, starting with this event's added talkers.
        var talkersEnumerator = args.AddedTalkers.GetEnumerator();
        enumerator = talkersEnumerator;
        // 33 opens the loop with base 32: collect 34, entry 35, exit 36.
        state = 33;
        return null;
    }

    /// <summary>
    /// The older event's added talkers join the same set, giving the union before
    /// other.RemovedTalkers is taken out.
    /// </summary>
    private static RedundantConnectionsDeviceListChangedEventArgs OpenOlderAddedTalkersStep(ref int state, ref int nextState, ref int innerState, System.Exception exception, ref HashSet<ObservableDevice> devices, ref IEnumerator<ObservableDevice> enumerator, ref ObservableDevice device, ref HashSet<ObservableDevice> addedListeners, ref HashSet<ObservableDevice> removedListeners, ref HashSet<ObservableDevice> addedTalkers, ref HashSet<ObservableDevice> removedTalkers, RedundantConnectionsDeviceListChangedEventArgs args, RedundantConnectionsDeviceListChangedEventArgs other) {
        // This follows the newer added-talkers loop, so the set already holds args.AddedTalkers.
        var talkersEnumerator = other.AddedTalkers.GetEnumerator();
        enumerator = talkersEnumerator;
        // 41 opens the loop with base 40: collect 42, entry 43, exit 44.
        state = 41;
        return null;
    }

}
