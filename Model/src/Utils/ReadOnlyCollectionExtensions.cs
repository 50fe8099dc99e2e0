namespace Model.Utils;

public static class ReadOnlyCollectionExtensions
{
  /// <summary>
  ///     Returns the index of the last occurrence of an item in the list, or -1 if it is not found.
  /// </summary>
  public static int LastIndexOf<T>(this IReadOnlyList<T> list, T item)
  {
    // List<T> has its own LastIndexOf, so that is used instead of the loop.
    if (list is List<T> listCasted)
      return listCasted.LastIndexOf(item);

    // Walking backwards returns the last match first; an empty list skips the loop and gives -1.
    for (int i = list.Count - 1; i >= 0; i--)
    {
      if (!Equals(list[i], item))
        continue;

      return i;
    }

    return -1;
  }
}
