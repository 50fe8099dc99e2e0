/*
 * Extends an observable collection with bulk updates that reconcile its contents against a new
 * sequence of values while raising as few change events as it can. An update first removes the
 * requested items as runs of consecutive indexes. It then either appends values not yet present
 * or, when order matters, tries in turn an in-order insertion, a full reversal, a single block
 * move, and finally a rebuild announced by one Reset. Lookups share an async-local offset, so a
 * list shifted by insertions or removals is matched without repeated full searches. While an
 * aggregation container is active, OnCollectionChanged pushes events into it instead of raising
 * them, and the containers fold several events into one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

namespace ViewModels.Utils;

public partial class NavigliObservableCollection<T> : ObservableCollection<T>
{
    /// <summary>
    /// A Reset event carries no items or indexes, so one instance serves every call.
    /// </summary>
    private static readonly NotifyCollectionChangedEventArgs _notifyCollectionChangedEventArgsReset = new (NotifyCollectionChangedAction.Reset);

    /// <summary>
    /// Offset between the hint and the index found by the last IndexOfWithHint miss in the current
    /// async flow. Being static, it carries over between calls and instances, but it is only a
    /// guess that is always checked with the comparer.
    /// </summary>
    private static readonly AsyncLocal<int> _indexOfWithHintMiss = new ();
    private static readonly DummyDisposable _dummyDisposable = new ();
    /// <summary>
    /// While non-null, OnCollectionChanged pushes events here instead of raising CollectionChanged.
    /// </summary>
    private IAggregatedUpdatesContainer? _activeAggregation;
    
    /// <summary>
    /// Rebuilds Items in the order of values, reusing the existing instance for each value that
    /// matches a current item, and returns the values that had no match. Current items with no
    /// matching value are dropped without being reported. Example: current [A,B,C] and values
    /// [C,X,A] give [C,X,A] with the old C and A, X returned as added, and one Reset.
    /// </summary>
    private List<T> MismatchOrderUpdateWith(IList<T> values, IEqualityComparer<T> equalityComparer)
    {
        // A pure block move needs no rebuild and adds nothing.
        if (TryPerformUpdateWithMove(values, equalityComparer))
        {
            return [];
        }

        // The snapshot is taken before Clear because lookups run against the old contents while
        // Items is refilled.
        var currentItems = Items.ToList();
        Items.Clear();
        var addedItems = new List<T>();
        var iterationIndex = 0;
        // The Select is lazy: lookups, the hint counter and addedItems only advance as the
        // insertion enumerates it, so addedItems is read only after InsertRangeIntoList.
        var resultList = values.Select(v =>
        {
            var indexInCurrent = IndexOfWithHint(currentItems, v, equalityComparer, iterationIndex++);
            if (indexInCurrent == -1)
            {
                addedItems.Add(v);
                return v;
            }
            return currentItems[indexInCurrent];
        });
        
        InsertRangeIntoList(Items, 0, resultList);
        PostChangeEvent(_notifyCollectionChangedEventArgsReset);
        return addedItems;
    }
    
    /// <summary>
    /// Succeeds without a rebuild when values hold exactly the current items, either in the same
    /// order or with two adjacent blocks swapped; the swap is done by moving one block and raising
    /// one Move event. Returns false for any other difference, including added, missing or repeated
    /// items.
    /// </summary>
    private bool TryPerformUpdateWithMove(IList<T> values, IEqualityComparer<T> equalityComparer)
    {
        if (Items.Count != values.Count)
            return false;
        var iterationIndex = 0;
        // newIndexes[i] is the position in values of the item now at position i.
        var newIndexes = Items.Select(v => IndexOfWithHint(values, v, equalityComparer, iterationIndex++)).ToList();
        // A missing item or two items mapped to the same position means values is not a reordering
        // of Items.
        if (newIndexes.Contains(-1) || newIndexes.Distinct().Count() != newIndexes.Count)
            return false;

        var indexGroupsOutOfOrder = GroupByStreaks(newIndexes).ToList();

        // n distinct positions within 0..n-1 forming one ascending run can only be 0..n-1, so the
        // order is unchanged.
        if (indexGroupsOutOfOrder.Count is 1)
        {
            return true;
        }
        
        // Drops runs whose starting target position already holds an item that belongs there.
        indexGroupsOutOfOrder = indexGroupsOutOfOrder.Where(group => group.Key != newIndexes[group.Key]).ToList();

        // Two runs where the second ends just before the first starts are two swapped blocks.
        // Example: current [A,B,C,D,E] and values [C,D,E,A,B] give newIndexes [3,4,0,1,2], runs
        // {3,4} and {0,1,2}, and 2+1 equals 3.
        if (indexGroupsOutOfOrder.Count is 2 && indexGroupsOutOfOrder[1].Last() + 1 == indexGroupsOutOfOrder[0].First())
        {
            // The moved block is never the longer one: the second run moves when the first is
            // longer, otherwise the first.
            if (indexGroupsOutOfOrder[0].Count() > indexGroupsOutOfOrder[1].Count())
            {
                var group = indexGroupsOutOfOrder[1];
                // fromIndex is the current position of the block's first item, toIndex its target.
                var fromIndex = newIndexes.IndexOf(group.Key);
                var toIndex = group.Key;
                var movedRange = Items.Skip(fromIndex).Take(group.Count()).ToList();
                RemoveRangeFromList(Items, fromIndex, movedRange.Count);
                InsertRangeIntoList(Items, toIndex, movedRange);
                PostChangeEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, movedRange, toIndex, fromIndex));
                return true;
            }
            else
            {
                // In the example {3,4} moves: fromIndex 0, toIndex 3, so [A,B] is removed to leave
                // [C,D,E] and reinserted at 3.
                var group = indexGroupsOutOfOrder[0];
                var fromIndex = newIndexes.IndexOf(group.Key);
                var toIndex = group.Key;
                var movedRange = Items.Skip(fromIndex).Take(group.Count()).ToList();
                RemoveRangeFromList(Items, fromIndex, movedRange.Count);
                InsertRangeIntoList(Items, toIndex, movedRange);
                PostChangeEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, movedRange, toIndex, fromIndex));
                return true;
            }
        }

        return false;
    }
    
    /// <summary>
    /// Copies values so the sequence is enumerated once; removal runs first so the ordering checks
    /// compare only kept items against values.
    /// </summary>
    private CollectionUpdateResult OrderedUpdateWithCore(IEnumerable<T> values, IEnumerable<T> itemsToRemove, IEqualityComparer<T> equalityComparer)
    {
        var valuesCopy = values.ToList();
        var removed = RemoveItemRangeCore(itemsToRemove, equalityComparer);

        // On success ProperOrderUpdateWith has already applied the change and set added.
        if (ProperOrderUpdateWith(valuesCopy, equalityComparer, out var added))
        {
            
        }
        else
        {
            added = MismatchOrderUpdateWith(valuesCopy, equalityComparer);
        }

        return new CollectionUpdateResult(added, removed);
    }

    /// <summary>
    /// Inserts each item at its index in list order, so indexes must be final positions in
    /// ascending order. Example: (B,1) and (D,3) turn [A,C] into [A,B,C,D].
    /// </summary>
    private List<T> InsertIndexedItemsCore(List<(T item, int index)> items)
    {
        if (items.Count is 0) return [];
        
        var result = items.Select(i => i.item).ToList();
        items.ForEach(t => Items.Insert(t.index, t.item));
        
        // One item gives one Add; indexes forming one run give one Add at the first index;
        // scattered indexes, like the runs {1} and {3} above, give a Reset.
        if (result.Count is 1)
        {
            PostChangeEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, items[0].item, items[0].index));
        }
        else if (GroupByStreaks(items.Select(i => i.index)).Count() is 1)
        {
            PostChangeEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, result, items[0].index));
        }
        else
        {
            PostChangeEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        return result;
    }
    
    /// <summary>
    /// Two items become one Move through the base Move method, which raises its own event; larger
    /// lists are rebuilt with one Reset.
    /// </summary>
    private void InvertListCore()
    {
        if (Items.Count == 1)
        {
            return;
        }
        
        if (Items.Count == 2)
        {
            Move(0, 1);
            return;
        }
        
        // The reversed copy is materialized before Clear, since it is read from Items.
        var oldList = Items.Reverse().ToList();
        Items.Clear();
        InsertRangeIntoList(Items, 0, oldList);
        PostChangeEvent(_notifyCollectionChangedEventArgsReset);
    }

    /// <summary>
    /// Removes at the same index repeatedly, because each removal shifts the following items down;
    /// no event is raised.
    /// </summary>
    private static void RemoveRangeFromList(IList<T> src, int index, int count)
    {
        int removed = 0;
        while (removed < count)
        {
            src.RemoveAt(index);
            removed++;
        }
    }
    
    /// <summary>
    /// Tries the hint, then the hint plus the offset stored by the previous miss, and only then a
    /// full search whose offset is stored. Example: looking up A, B, C in [X,A,B,C] with hints 0,
    /// 1, 2, A needs a full search (index 1, offset 1), then B and C hit at 2 and 3 through the
    /// offset.
    /// </summary>
    private static int IndexOfWithHint(IList<T> src, T item, IEqualityComparer<T>? equalityComparer, int indexHint)
    {
        equalityComparer ??= EqualityComparer<T>.Default;

        if (indexHint >= 0 && indexHint < src.Count && equalityComparer.Equals(item, src[indexHint]))
        {
            // A hit on the hint means the lists are aligned again, so the offset is cleared.
            _indexOfWithHintMiss.Value = 0;
            return indexHint;
        }
        
        if (_indexOfWithHintMiss.Value is not 0)
        {
            var miss = indexHint + _indexOfWithHintMiss.Value;
            if (miss >= 0 && miss < src.Count && equalityComparer.Equals(item, src[miss]))
            {
                // The offset is kept so the following lookups try the same shift.
                return miss;
            }
        }
        
        var resultIndex = IndexOfInList(src, item, equalityComparer);
        // For an absent item this stores -1 minus the hint, still checked before any later use.
        _indexOfWithHintMiss.Value = resultIndex - indexHint;
        return resultIndex;
    }

    /// <summary>
    /// Splits ints into runs of consecutive ascending values, each keyed by its first value;
    /// [3,4,0,1,2] gives {3,4} keyed 3 and {0,1,2} keyed 0.
    /// </summary>
    private static IEnumerable<IGrouping<int, int>> GroupByStreaks(IEnumerable<int> ints)
    {
        
        if (ints.Any() is false)
        {
            return [];
        }
        
        var streakStart = ints.First();
        var streakLength = 0;
        return ints.GroupBy(i =>
        {
            // The post-increment counts the value being tested, so a value continues the run when
            // it equals the start plus the values taken before it.
            if (streakStart + streakLength++ == i)
            {
                return streakStart;
            }
            else
            {
                streakStart = i;
                streakLength = 1;
                return i;
            }
        });
    }

    /// <summary>
    /// Discards the added and removed items reported by the fuller overload.
    /// </summary>
    public void UpdateWith(IEnumerable<T> values, bool keepOrder = false, IEqualityComparer<T>? equalityComparer = null)
    {
        UpdateWith(values, out _, out _, keepOrder, equalityComparer);
    }

    /// <summary>
    /// Except is a set operation, so a repeated value is appended once, and a value equal to an
    /// existing item is never appended.
    /// </summary>
    private CollectionUpdateResult UnorderedUpdateWithCore(IEnumerable<T> values, IEnumerable<T> itemsToRemove, IEqualityComparer<T> equalityComparer)
    {
        var removed = RemoveItemRangeCore(itemsToRemove, equalityComparer);
        var added = InsertItemRangeCore(Items.Count, values.Except(Items, equalityComparer));
        return new CollectionUpdateResult(added, removed);
    }
    
    public void AddRange(IEnumerable<T> items)
    {
        InsertRange(Items.Count, items);
    }
    
    /// <summary>
    /// Each distinct item claims as many of its earliest matching positions as it occurs in items,
    /// so extra copies are ignored. Example: src [A,B,A,C] and items [A,A,C] give indexes 0, 2, 3
    /// and runs {0} and {2,3}.
    /// </summary>
    private static IEnumerable<IGrouping<int, int>> CalculateRangesToRemove(IList<T> src, IEnumerable<T> items, IEqualityComparer<T> equalityComparer)
    {
        if (items.Any() is false)
        {
            return [];
        }
        
        var indexes = items
            .GroupBy(item => item, equalityComparer)
            .SelectMany(group => IndexesOfInList(src, group.Key, equalityComparer).Take(group.Count()))
            .Order()
            .ToList();

        // None of the items was found.
        if (indexes.Count is 0)
        {
            return [];
        }

        return GroupByStreaks(indexes);
    }

    /// <summary>
    /// Move never changes the count, Replace only when old and new item counts differ, and every
    /// other action, Reset included, counts as a change.
    /// </summary>
    private static bool HasCountChangedFor(NotifyCollectionChangedEventArgs args)
    {
        if (args.Action is NotifyCollectionChangedAction.Move)
            return false;
        if (args.Action is not NotifyCollectionChangedAction.Replace)
            return true;
        return args.OldItems?.Count != args.NewItems?.Count;
    }
    
    /// <summary>
    /// An empty sequence raises no event; otherwise one Add covers the whole block. items is
    /// enumerated by Any and again by ToList.
    /// </summary>
    private List<T> InsertItemRangeCore(int index, IEnumerable<T> items)
    {
        if (items.Any() is false)
        {
            return [];
        }
        var list = items.ToList();
        InsertRangeIntoList(Items, index, list);
        PostChangeEvent(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, list, index));
        return list;
    }
    
    /// <summary>
    /// Lazily yields matching indexes in ascending order; src must not change while the sequence is
    /// consumed.
    /// </summary>
    private static IEnumerable<int> IndexesOfInList(IList<T> src, T item, IEqualityComparer<T>? equalityComparer)
    {
        equalityComparer ??= EqualityComparer<T>.Default;
        for (var i = 0; i < src.Count; i++)
        {
            if (equalityComparer.Equals(src[i], item))
            {
                yield return i;
            }
        }
    }
    
    /// <summary>
    /// Covers the cases needing no rebuild: values keep the current items in their relative order
    /// and only add new ones, or values are the current list reversed. Otherwise returns false with
    /// nothing changed.
    /// </summary>
    private bool ProperOrderUpdateWith(List<T> values, IEqualityComparer<T> equalityComparer, out List<T> addedItems)
    {
        // Intersect keeps the order of values and drops repeats; Items [A,C] and values [A,B,C]
        // give [A,C].
        if (Enumerable.SequenceEqual(Items, values.Intersect(Items, equalityComparer), equalityComparer))
        {
            // All current items are present in order with no extra values, so values equal Items.
            if (values.Count == Items.Count)
            {
                //nothing has changed;
                addedItems = [];
                return true;
            }
            
            // Pairs each new value with its position in values; inserting them in that ascending
            // order around the kept items reproduces values. ExceptBy keeps only the first of
            // repeated new values.
            var indexedItems = values.Select((item, index) => (item, index)).ExceptBy(Items, indexedItem => indexedItem.item, equalityComparer).ToList();
            addedItems = InsertIndexedItemsCore(indexedItems);
            
            return true;
        }

        // Checked only after the in-order test fails.
        if (Enumerable.SequenceEqual(Items, Enumerable.Reverse(values), equalityComparer))
        {
            InvertListCore();
            addedItems = [];
            return true;
        }
        
        addedItems = [];
        return false;
    }

    protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
    {
        if (_activeAggregation is null)
        {
            base.OnCollectionChanged(e);
        }
        else
        {
            _activeAggregation.Push(e);
        }
    }

    public int IndexOf(T item, IEqualityComparer<T> equalityComparer)
    {
        return IndexOfInList(Items, item, equalityComparer);
    }
    
    /// <summary>
    /// Absent items, or no items at all, leave the list untouched and raise nothing.
    /// </summary>
    private List<T> RemoveItemRangeCore(IEnumerable<T> items, IEqualityComparer<T> equalityComparer)
    {
        if (items.Any() is false)
        {
            return [];
        }
        var  rangesToRemove = CalculateRangesToRemove(Items, items, equalityComparer);
        if (rangesToRemove.Any() is false)
        {
            return [];
        }
        return RemoveIndexRangesCore(rangesToRemove);
    }
    
    /// <summary>
    /// A null comparer uses the list's own IndexOf; otherwise counts the leading non-matching
    /// elements. Searching C in [A,B,C] counts 2; searching D counts 3, equal to Count, so -1.
    /// </summary>
    private static int IndexOfInList(IList<T> src, T item, IEqualityComparer<T>? equalityComparer)
    {
        if (equalityComparer is null)
        {
            return src.IndexOf(item);
        }
        
        var indexOf = src.TakeWhile(i => equalityComparer.Equals(i, item) is false).Count();
        if (indexOf == src.Count)
        {
            return -1;
        }

        return indexOf;
    }
    
    private sealed partial class PublicAggregatedUpdatesContainer : IAggregatedUpdatesContainer
    {
        private readonly NavigliObservableCollection<T> _source;
        private readonly Action<PublicAggregatedUpdatesContainer> _onDispose;
        /// <summary>
        /// Set by the first pushed event; IsEmpty is its negation.
        /// </summary>
        private bool _hasAtLeastOneEvent;
        private bool _disposed;
        private bool _consumed;
        private readonly NavigliObservableCollection<T> _originalList;
        /// <summary>
        /// Holds the single event pushed so far; a second pushed event sets it to null, and
        /// OriginalListCollectionChanged overwrites it.
        /// </summary>
        private NotifyCollectionChangedEventArgs? _capturedChangeEvent;

        public bool IsEmpty => !_hasAtLeastOneEvent;

        /// <summary>
        /// Repeated calls do nothing, so the callback runs once.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _onDispose(this);
        }

        private InternalAggregatedUpdatesContainer? _nestedAggregation;
        public InternalAggregatedUpdatesContainer? NestedAggregation
        {
            get => _nestedAggregation;
            set => _nestedAggregation = value;
        }

        private void OriginalListCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            _capturedChangeEvent = e;
        }

        /// <summary>
        /// While a nested container is set, events go to it and are not counted here.
        /// </summary>
        public void Push(NotifyCollectionChangedEventArgs args)
        {
            if (NestedAggregation is not null)
            {
                NestedAggregation.Push(args);
            }
            else if (_hasAtLeastOneEvent)
            { 
                _capturedChangeEvent = null;
            }
            else
            {
                _hasAtLeastOneEvent = true;
                _capturedChangeEvent = args;
            }
        }
    }

    private sealed partial class InternalAggregatedUpdatesContainer : IAggregatedUpdatesContainer
    {
        private Action<InternalAggregatedUpdatesContainer> _onDispose;
        /// <summary>
        /// Events in arrival order, or only the Reset once one arrives.
        /// </summary>
        private readonly List<NotifyCollectionChangedEventArgs> _aggregated;
        private bool _hasReset;
        private bool _disposed;
        private bool _consumed;

        /// <summary>
        /// Exactly a Remove followed by an Add become a Replace when they share a starting index,
        /// or a Move when their items are equal. Example: removing [X] at 2 then adding [X] at 0
        /// gives a Move of X from 2 to 0.
        /// </summary>
        private bool HasMoveOrReplace([NotNullWhen(true)] out NotifyCollectionChangedEventArgs? outArgs)
        {
            if (_aggregated.Count is 2 
                && _aggregated[0] is { Action: NotifyCollectionChangedAction.Remove, OldItems: not null } 
                && _aggregated[1] is { Action: NotifyCollectionChangedAction.Add, NewItems: not null })
            {
                if (_aggregated[0].OldStartingIndex == _aggregated[1].NewStartingIndex)
                {
                    outArgs = new NotifyCollectionChangedEventArgs(
                        NotifyCollectionChangedAction.Replace,
                        _aggregated[1].NewItems,
                        _aggregated[0].OldItems,
                        _aggregated[0].OldStartingIndex);
                    return true;
                }
                else if (ListsAreEqual(_aggregated[0].OldItems, _aggregated[1].NewItems))
                {
                    outArgs = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move,
                        _aggregated[1].NewItems, _aggregated[1].NewStartingIndex, _aggregated[0].OldStartingIndex);
                    return true;
                }
            }
            
            outArgs = null;
            return false;
        }
        
        /// <summary>
        /// Throws after disposal; a Reset drops earlier events and makes later ones ignored.
        /// </summary>
        public void Push(NotifyCollectionChangedEventArgs args)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            if (_hasReset)
                return;
            if (args.Action is NotifyCollectionChangedAction.Reset)
            {
                _hasReset = true;
                _aggregated.Clear();
                _aggregated.Add(args);
                return;
            }
            _aggregated.Add(args);
        }

        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            _onDispose(this);
        }

        /// <summary>
        /// Compares with object.Equals, not the collection's comparer; callers pass lists already
        /// checked non-null.
        /// </summary>
        private static bool ListsAreEqual(IList? first, IList? second)
        {
            if(first.Count != second.Count)
            {
                return false;
            }
            for (var i = 0; i < first.Count; i++)
            {
                if (!Equals(first[i], second[i]))
                {
                    return false;
                }
            }

            return true;
        }
    }

    /// <summary>
    /// Dispose does nothing.
    /// </summary>
    private sealed class DummyDisposable : IDisposable
    {
        public void Dispose()
        {
        }
    }
    
    private interface IAggregatedUpdatesContainer : IDisposable
    {
        void Push(NotifyCollectionChangedEventArgs args);
        /// <summary>
        /// Yields at most one event, or null.
        /// </summary>
        NotifyCollectionChangedEventArgs? Consume();
    }

    /// <summary>
    /// Equality compares the two sequence objects with their own Equals, which for lists means the
    /// same instances, not equal contents.
    /// </summary>
    private struct CollectionUpdateResult(IEnumerable<T> Added, IEnumerable<T> Removed) : IEquatable<CollectionUpdateResult>
    {
        public IEnumerable<T> Added { get; set; } = Added;
        public IEnumerable<T> Removed { get; set; } = Removed;

        public void Deconstruct(out IEnumerable<T> Added, out IEnumerable<T> Removed)
        {
            Added = this.Added;
            Removed = this.Removed;
        }

        public override bool Equals(object? obj)
        {
            return obj is CollectionUpdateResult other && Equals(other);
        }

        public static bool operator ==(CollectionUpdateResult left, CollectionUpdateResult right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(CollectionUpdateResult left, CollectionUpdateResult right)
        {
            return !(left == right);
        }

        public override int GetHashCode()
        {
            return (EqualityComparer<IEnumerable<T>>.Default.GetHashCode(Added) * -1521134295) + EqualityComparer<IEnumerable<T>>.Default.GetHashCode(Removed);
        }

        public bool Equals(CollectionUpdateResult other)
        {
            return EqualityComparer<IEnumerable<T>>.Default.Equals(Added, other.Added) && EqualityComparer<IEnumerable<T>>.Default.Equals(Removed, other.Removed);
        }
    }
}
