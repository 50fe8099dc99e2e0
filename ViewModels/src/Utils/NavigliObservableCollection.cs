/*
 * Adds range operations to an observable collection: inserts, removals, full resets, and set-style
 * updates from a new list of values. Reset and each removed run raise one collection notice,
 * together with the Count and indexer property notices. UpdateWith opens an internal aggregation
 * scope while it works. When that scope is disposed, its container's gathered notices are consumed
 * and raised once through the base class.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ViewModels.Utils;

/// <summary>
/// Range inserts and removals, updates and resets of the range-aware observable collection; the
/// notices of one update are gathered into one.
/// </summary>
public partial class NavigliObservableCollection<T>
{
    public NavigliObservableCollection()
    {
    }

    public NavigliObservableCollection(IEnumerable<T> items) : base(items)
    {
    }

    public void InsertRange(int index, IEnumerable<T> items)
    {
        InsertItemRangeCore(index, items);
    }

    public void RemoveRange(IEnumerable<T> items, IEqualityComparer<T>? equalityComparer = null)
    {
        RemoveItemRangeCore(items.ToList(), equalityComparer ?? EqualityComparer<T>.Default);
    }

    public void Reset(IEnumerable<T> items)
    {
        // The values are copied before Items is cleared, so passing this collection or a query
        // over it still yields the old items.
        var list = items.ToList();
        Items.Clear();
        InsertRangeIntoList(Items, 0, list);
        PostChangeEvent(_notifyCollectionChangedEventArgsReset);
    }

    public void UpdateWith(IEnumerable<T> values, out IEnumerable<T> added, out IEnumerable<T> removed, bool keepOrder = false, IEqualityComparer<T>? equalityComparer = null)
    {
        equalityComparer ??= EqualityComparer<T>.Default;
        var valuesList = values.ToList();
        // These are the current items that the comparer finds nowhere in values. Contains scans
        // the whole list for each item, so 1,000 items against 1,000 values can take up to a
        // million comparisons.
        var itemsToRemove = Items.Where(item => !valuesList.Contains(item, equalityComparer)).ToList();

        CollectionUpdateResult result;
        // The removals and inserts of one update are gathered, so a remove and an add that amount
        // to a move or a replace reach listeners as one notice.
        using (BeginInternalAggregation())
        {
            result = keepOrder
                ? OrderedUpdateWithCore(valuesList, itemsToRemove, equalityComparer)
                : UnorderedUpdateWithCore(valuesList, itemsToRemove, equalityComparer);
        }

        (added, removed) = result;
    }

    private IDisposable BeginInternalAggregation()
    {
        if (_activeAggregation is not null)
        {
            // A nested call joins the aggregation that is already open and gets the shared
            // _dummyDisposable instead. Only the outermost scope's container therefore reaches
            // OnInternalAggregationDisposed and raises the gathered notice.
            return _dummyDisposable;
        }

        var aggregation = new InternalAggregatedUpdatesContainer(OnInternalAggregationDisposed);
        _activeAggregation = aggregation;
        return aggregation;
    }

    private void OnInternalAggregationDisposed(InternalAggregatedUpdatesContainer aggregation)
    {
        // The field is cleared before the notice is raised, so a handler that changes the
        // collection again starts a fresh aggregation instead of joining the consumed one.
        _activeAggregation = null;
        var args = aggregation.Consume();
        if (args is not null)
        {
            base.OnCollectionChanged(args);
        }
    }

    private void PostChangeEvent(NotifyCollectionChangedEventArgs args)
    {
        if (HasCountChangedFor(args))
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
        }

        OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
        OnCollectionChanged(args);
    }

    private static void InsertRangeIntoList(IList<T> src, int index, IEnumerable<T> items)
    {
        foreach (var item in items)
        {
            // The index advances with each item so the items keep their order: inserting a and b
            // at 2 puts a at 2 and b at 3.
            src.Insert(index++, item);
        }
    }

    private List<T> RemoveIndexRangesCore(IEnumerable<IGrouping<int, int>> ranges)
    {
        var removed = new List<T>();
        // The runs ascend, so they are removed from the last one back and the earlier indexes stay
        // valid.
        foreach (var range in ranges.Reverse())
        {
            var startIndex = range.First();
            // Each run is taken from its first index for range.Count() items. With runs {1,2} and
            // {5}, the item at 5 is removed first, then the items at 1 and 2. Each run is put in
            // front of removed, so removed ends up in the order 1, 2, 5.
            var rangeItems = Items.Skip(startIndex).Take(range.Count()).ToList();
            RemoveRangeFromList(Items, startIndex, rangeItems.Count);
            PostChangeEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, rangeItems, startIndex));
            removed.InsertRange(0, rangeItems);
        }

        return removed;
    }

    private sealed partial class PublicAggregatedUpdatesContainer
    {
        public NotifyCollectionChangedEventArgs? Consume()
        {
            if (_consumed || !_hasAtLeastOneEvent)
            {
                return null;
            }

            _consumed = true;
            // Only the first call after at least one event returns anything. It returns the
            // captured event, or a reset when none was captured.
            return _capturedChangeEvent ?? _notifyCollectionChangedEventArgsReset;
        }
    }

    private sealed partial class InternalAggregatedUpdatesContainer
    {
        public InternalAggregatedUpdatesContainer(Action<InternalAggregatedUpdatesContainer> onDispose)
        {
            _onDispose = onDispose;
            _aggregated = new List<NotifyCollectionChangedEventArgs>();
        }

        public NotifyCollectionChangedEventArgs? Consume()
        {
            if (_consumed || _aggregated.Count is 0)
            {
                return null;
            }

            _consumed = true;
            if (_aggregated.Count is 1)
            {
                return _aggregated[0];
            }

            // Two or more notices become one move or replace when HasMoveOrReplace finds one;
            // otherwise they become a single reset.
            return HasMoveOrReplace(out var args) ? args : _notifyCollectionChangedEventArgsReset;
        }
    }
}
