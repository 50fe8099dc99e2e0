/*
 * Makes an ObservableCollection match a sequence by removing items absent from it, appending new
 * ones and optionally reordering them, reporting what was added and removed; the
 * NavigliObservableCollection overloads only pass their arguments on.
 */
using System.Collections.ObjectModel;

namespace ViewModels.Utils;

public static partial class ObservableCollectionExtensions
{
    [Obsolete("Use native NavigliObservableCollection impl")]
    public static void RemoveRange<T>(this NavigliObservableCollection<T> collection, IEnumerable<T> values)
    {
        collection.RemoveRange(values);
    }
    
    [Obsolete("Use native NavigliObservableCollection impl")]
    public static void UpdateWith<T>(this NavigliObservableCollection<T> collection, IEnumerable<T> values, bool keepOrder = false)
    {
        collection.UpdateWith(values, keepOrder);
    }
    
    public static void UpdateWith<T>(this ObservableCollection<T> collection,
        IEnumerable<T> values, bool keepOrder = false)
    {
        UpdateWith(collection, values, out _, out _, keepOrder);
    }
    
    [Obsolete("Use native NavigliObservableCollection impl")]
    public static void AddRange<T>(this NavigliObservableCollection<T> collection, IEnumerable<T> values)
    {
        collection.AddRange(values);
    }

    public static void UpdateWith<T>(this ObservableCollection<T> collection,
        IEnumerable<T> values, out IEnumerable<T> added, out IEnumerable<T> removed, bool keepOrder = false)
    {
        var valuesList = values.ToList();
        // Uses default equality, and the list is built first so the collection isn't changed while
        // being enumerated.
        var removedItems = collection.Where(item => !valuesList.Contains(item)).ToList();
        foreach (var item in removedItems)
        {
            collection.Remove(item);
        }

        // Computed after removals and before any add, so duplicate new values are each appended;
        // e.g. [a, b] with values [b, c] removes a and adds c.
        var addedItems = valuesList.Where(value => !collection.Contains(value)).ToList();
        foreach (var item in addedItems)
        {
            collection.Add(item);
        }

        if (keepOrder)
        {
            // Each value is moved to its index in values, so the collection ends in that order.
            for (var index = 0; index < valuesList.Count && index < collection.Count; index++)
            {
                // Every value is present by now, so IndexOf finds it; e.g. [b, c, a] toward [a, b,
                // c] moves a from 2 to 0.
                var currentIndex = collection.IndexOf(valuesList[index]);
                if (currentIndex != index)
                {
                    collection.Move(currentIndex, index);
                }
            }
        }

        added = addedItems;
        removed = removedItems;
    }
}
