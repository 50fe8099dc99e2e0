namespace ViewModels;

public static class EnumerableExtensions
{
    /// <summary>
    /// True when no two items differ, which holds for an empty sequence too.
    /// </summary>
    public static bool AreAllEqual<T>(this IEnumerable<T> source)
    {
        using var enumerator = source.GetEnumerator();
        if (!enumerator.MoveNext())
        {
            return true;
        }

        var first = enumerator.Current;
        while (enumerator.MoveNext())
        {
            if (!EqualityComparer<T>.Default.Equals(first, enumerator.Current))
            {
                return false;
            }
        }

        return true;
    }
}
