/*
 * Supplies an equality comparer for key/set pairs, so dictionary entries compare by key and set
 * contents instead of by set reference.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;


namespace Model.Utils {


    public static class EqualityComparers {

        public static IEqualityComparer<KeyValuePair<K, IReadOnlySet<V>>> DictonaryOfSetsComparer<K,V>() where K : notnull {
            return new DictOfSetsComparerImpl<K, V>();
        }

        private class DictOfSetsComparerImpl<K, V> : IEqualityComparer<KeyValuePair<K, IReadOnlySet<V>>> where K : notnull {
            public int GetHashCode(KeyValuePair<K, IReadOnlySet<V>> obj) {
                // Hashing only the count stays consistent with Equals, because equal sets have
                // equal counts.
                return HashCode.Combine(obj.Key, obj.Value.Count);
            }
            public bool Equals(KeyValuePair<K, IReadOnlySet<V>> x, KeyValuePair<K, IReadOnlySet<V>> y) {
                return object.Equals(x.Key,y.Key) && x.Value.SetEquals(y.Value);
            }
        }
    }
}
