using System.Collections.ObjectModel;

namespace ViewModels.Utils;

public static partial class ObservableCollectionExtensions
{
    [Obsolete("Use native TorvimexObservableCollection impl")]
    public static void RemoveRange<T>(this TorvimexObservableCollection<T> collection, IEnumerable<T> values)
    {
        // Binds to the collection's own RemoveRange, because C# prefers an instance method over an
        // extension method with a matching signature.
        collection.RemoveRange(values);
    }
    
    [Obsolete("Use native TorvimexObservableCollection impl")]
    public static void UpdateWith<T>(this TorvimexObservableCollection<T> collection, IEnumerable<T> values, bool keepOrder = false)
    {
        collection.UpdateWith(values, keepOrder);
    }
    
    public static void UpdateWith<T>(this ObservableCollection<T> collection,
        IEnumerable<T> values, bool keepOrder = false)
    {
        // Both out results are discarded; callers needing them use the longer overload directly.
        UpdateWith(collection, values, out _, out _, keepOrder);
    }
    
    [Obsolete("Use native TorvimexObservableCollection impl")]
    public static void AddRange<T>(this TorvimexObservableCollection<T> collection, IEnumerable<T> values)
    {
        collection.AddRange(values);
    }
    
}
