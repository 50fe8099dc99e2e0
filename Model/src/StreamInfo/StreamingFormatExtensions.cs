/*
 * Reduces a sequence of format comparison results to the one lowest in enum order, starting from
 * FormatMismatch, which stands when no lower value appears. The private static helpers are steps
 * of the same reduction over a nullable enumerator. They share the running best, the current and
 * candidate values, the result and the enumerator through ref parameters. Each picks the following
 * step by writing a number into nextState, or sets exitState and finallyState when leaving.
 * CheckEqual and TakeEqual also single out Equal, whereas MinDiff only compares values.
 */
namespace Model.StreamInfo;
public static class StreamingFormatExtensions {
    /// <summary>
    /// The smallest difference among the results (Equal is the smallest, FormatMismatch the
    /// largest); no result at all is a format mismatch.
    /// </summary>
    public static FormatComparisonResult MinDiff(this IEnumerable<FormatComparisonResult> results) {
        var best = FormatComparisonResult.FormatMismatch;
        // Every element is read. The test is strictly less, so a tie keeps the earlier value,
        // which is the same enum value anyway, so input order never changes the result.
        foreach (var result in results) {
            if (result < best)
                best = result;
        }
        return best;
    }

    /// <summary>
    /// Writes 9 to nextState when the enumerator is non-null and 10 when it is null.
    /// </summary>
    private static FormatComparisonResult CheckEnumerator(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        nextState = (enumerator != null ? 0 : 1) * 1 + 9;
        return default;
    }
    /// <summary>
    /// Copies current into candidate and best into bestValue, then writes 5 when candidate is lower
    /// and 6 otherwise. A null candidate makes the lifted &lt; false, so it also gives 6.
    /// </summary>
    private static FormatComparisonResult CompareWithBest(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        candidate = current;
        bestValue = best;
        nextState = (candidate < bestValue ? 0 : 1) * 1 + 5;
        return default;
    }
    /// <summary>
    /// Writes 3 when the current value equals Equal and 4 otherwise; the lifted == gives false for
    /// null, so null also gives 4.
    /// </summary>
    private static FormatComparisonResult CheckEqual(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        candidate = current;
        result = FormatComparisonResult.Equal;
        nextState = (candidate == result ? 0 : 1) * 1 + 3;
        return default;
    }
    /// <summary>
    /// Casts each element to a nullable so that ReadCurrent can test Current with HasValue. Seeds
    /// best with FormatMismatch, as MinDiff does, and moves to step 1.
    /// </summary>
    private static FormatComparisonResult StartEnumeration(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        best = FormatComparisonResult.FormatMismatch;
        enumerator = results.Cast<FormatComparisonResult?>().GetEnumerator();
        nextState = 1;
        return default;
    }
    /// <summary>
    /// Returns the stored result and sets exitState to 12; no other helper here returns anything
    /// but the default.
    /// </summary>
    private static FormatComparisonResult ReturnResult(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        FormatComparisonResult value = result;
        exitState = 12;
        return value;
    }
    /// <summary>
    /// Fixes the outcome to the running best and sets exitState 16 and finallyState 11 together;
    /// TakeEqual does the same with Equal.
    /// </summary>
    private static FormatComparisonResult TakeBest(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        result = best;
        exitState = 16;
        finallyState = 11;
        return default;
    }
    /// <summary>
    /// Sets the same exitState, 15, as DisposeEnumerator but leaves the enumerator alone, so it
    /// also works when the enumerator is null.
    /// </summary>
    private static FormatComparisonResult LeaveFinally(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        exitState = 15;
        return default;
    }
    /// <summary>
    /// Calls Dispose on the enumerator, so it needs a non-null enumerator; CheckEnumerator tells
    /// the two cases apart.
    /// </summary>
    private static FormatComparisonResult DisposeEnumerator(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        enumerator.Dispose();
        exitState = 15;
        return default;
    }
    private static FormatComparisonResult TakeEqual(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        result = FormatComparisonResult.Equal;
        exitState = 16;
        finallyState = 11;
        return default;
    }
    /// <summary>
    /// Makes current.Value the running best, which throws InvalidOperationException if current is
    /// null, and then advances. A successful MoveNext writes 1 and an exhausted enumerator writes
    /// 7, because the 1-or-0 flag times -6 is added to 7.
    /// </summary>
    private static FormatComparisonResult StoreCurrentAndMoveNext(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        best = current.Value;
        nextState = (enumerator.MoveNext() ? 1 : 0) * -6 + 7;
        return default;
    }
    /// <summary>
    /// Advances without updating best: 1 * -6 + 7 = 1 loops back, and 0 * -6 + 7 = 7 once the
    /// sequence is exhausted.
    /// </summary>
    private static FormatComparisonResult MoveNext(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        nextState = (enumerator.MoveNext() ? 1 : 0) * -6 + 7;
        return default;
    }
    /// <summary>
    /// Reads the current element; a value leads to step 2 and a null to step 6, because the 0-or-1
    /// flag is multiplied by 4 and added to 2.
    /// </summary>
    private static FormatComparisonResult ReadCurrent(ref int nextState, ref int exitState, ref int finallyState, Exception exception, ref FormatComparisonResult best, ref IEnumerator<FormatComparisonResult?> enumerator, ref FormatComparisonResult? current, ref FormatComparisonResult? candidate, ref FormatComparisonResult result, ref FormatComparisonResult bestValue, IEnumerable<FormatComparisonResult> results) {
        current = enumerator.Current;
        nextState = (current.HasValue ? 0 : 1) * 4 + 2;
        return default;
    }
}
