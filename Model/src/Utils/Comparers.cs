/*
 * Builds comparers: null ordering, field-based ordering and equality, chaining, and natural string
 * sorting.
 */
namespace Model.Utils;

public static class Comparers
{
    /// <summary>
    /// Puts nulls after non-nulls and treats other pairs as equal: null vs value gives 1, both null
    /// gives 1 + -1 = 0.
    /// </summary>
    public static readonly IComparer<object> NotNullComparer = Comparer<object>.Create(
        (x, y) => (x == null ? 1 : 0) + (y == null ? -1 : 0));

    public static Comparer<T> CreateComparerOf<T>(Func<T, IComparable> getField)
        => Comparer<T>.Create((x, y) => getField(x).CompareTo(getField(y)));

    public static IComparer<T> Combine<T>(params IComparer<T>[] comparers)
        => new CombinedComparer<T>(comparers);

    static IComparer<string> GetNaturalSortComparer() => NaturalSortStringComparer.InvariantCultureIgnoreCaseComparer;

    public static readonly IComparer<string> NaturalSortComparer = GetNaturalSortComparer();

    /// <summary>
    /// A null item is never equal, even to another null; a null field hashes to 0.
    /// </summary>
    public static IEqualityComparer<T> CreateEqualityComparerOf<T>(Func<T, object?> getField)
        => EqualityComparer<T>.Create(
            (item1, item2) => item1 == null || item2 == null
                ? false
                : getField(item1)?.Equals(getField(item2)) ?? false,
            item => getField(item)?.GetHashCode() ?? 0);
}
