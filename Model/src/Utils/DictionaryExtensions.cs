using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Model.Utils
{
    public static class DictionaryExtensions
    {
        /// <summary>
        /// Like TryGetvalue, but piggybacks on the valueFactory from GetOrAdd, to create a new item
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="valueFactory">function to create the new value if it doesn't exist</param>
        /// <returns></returns>
        public static V GetOrCreate<K, V>(this IDictionary<K, V> dictionary, K key, Func<K, V> valueFactory)
        {
            V value;
            // When the key exists the factory is never called and the dictionary is left
            // unchanged.
            if (dictionary.TryGetValue(key, out value))
            {
                return value;
            }
            // The factory runs before anything is stored; if it throws, no entry is added for the
            // key.
            value = valueFactory(key);
            dictionary[key] = value;
            return value;
        }

        /// <summary>
        /// Convenience method to create a value item that doesn't exist, for example, in a List<int>
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static V GetOrCreate<K, V>(this IDictionary<K, V> dictionary, K key) where V : new()
        {
            // Each missing key gets its own new instance, so entries never share a list.
            return dictionary.GetOrCreate(key, k => new V());
        }

        /// <summary>
        /// Put all values (without unique keys) into a ReadOnlyCollection
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TList"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="self"></param>
        /// <param name="includeDuplicates">If true, preserves duplicates in the source</param>
        /// <returns></returns>
        public static IReadOnlyCollection<TValue> FlattenValues<TKey, TList, TValue>(
          this IDictionary<TKey, TList> self, bool includeDuplicates = true)
          where TList : IList<TValue>
        {
            // With includeDuplicates false the values pass through a HashSet, so the result
            // follows the set's order rather than the order of keys and lists.
            return includeDuplicates
              ? self.SelectMany(x => x.Value).ToList().AsReadOnly()
              : new HashSet<TValue>(
                 self.SelectMany(kvp => kvp.Value)).ToList().AsReadOnly();
        }

        /// <summary>
        /// Convenience method for working with a dictionary of dictionaries, where the internal type is <K1, Dictionary<K2, T>>
        /// which is needed more often than you might think!
        /// </summary>
        /// <typeparam name="K1"></typeparam>
        /// <typeparam name="K2"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="innerKey"></param>
        /// <param name="defaultVal"></param>
        /// <returns></returns>
        public static V GetNestedValue<K1, K2, V>(this IDictionary<K1, Dictionary<K2, V>> dictionary, K1 key, K2 innerKey, V defaultVal = default(V))
        {
            V value = defaultVal;
            Dictionary<K2, V> innerDictionary;
            // Returns defaultVal when either the outer key or the inner key is missing; nothing is
            // added to either dictionary.
            return dictionary.TryGetValue(key, out innerDictionary) &&
              innerDictionary.TryGetValue(innerKey, out value)
                ? value
                : defaultVal;
        }

        /// <summary>
        /// Like GetOrCreate, but for use when the key in the dictionary is a list of items, where we want to add to that list
        /// without needing to create and verify the existence of the value
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TList"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="self"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <param name="allowDuplicates"></param>
        /// <returns>True if it the item was added, false if it's a duplicate </returns>
        public static bool AddToList<TKey, TList, TValue>(this IDictionary<TKey, TList> self, TKey key,
          TValue value, bool allowDuplicates = true) where TList : IList<TValue>, new()
        {
            TList list;
            if (self.TryGetValue(key, out list))
            {
                // The duplicate check applies only to an existing list; a new list is created
                // holding just this value.
                if (!allowDuplicates)
                {
                    // Contains is a linear scan, so each add with allowDuplicates false costs time
                    // in proportion to the list length.
                    if(list.Contains(value))
                    {
                        return false;
                    }
                    else
                    {
                        list.Add(value);
                        return true;
                    }
                }
                else
                {
                    list.Add(value);
                    return true;
                }
            }
            else
            {
              //create and add
              list = new TList();
              list.Add(value);
              self[key] = list;
              return true;
            }
        }

        /// <summary>
        /// The counterpart of AddToList: removes the value from the list of the key, and the key
        /// itself once its list is empty unless keepEmptyList is set.
        /// </summary>
        /// <returns>True if the value was in the list</returns>
        public static bool RemoveFromList<TKey, TList, TValue>(this IDictionary<TKey, TList> self, TKey key,
          TValue value, bool keepEmptyList) where TList : ICollection<TValue>
        {
            if (!self.TryGetValue(key, out var list) || !list.Remove(value))
            {
                return false;
            }

            if (list.Count == 0 && !keepEmptyList)
            {
                self.Remove(key);
            }

            return true;
        }

        /// <summary>
        /// Every key paired with each value of its list. With copy set the pairs are gathered
        /// first, so the dictionary may change while the caller walks them.
        /// </summary>
        public static IEnumerable<(TKey, TValue)> FlattenPairs<TKey, TValue>(this IDictionary<TKey, List<TValue>> self,
          bool copy)
        {
            var pairs = self.SelectMany(kvp => kvp.Value.Select(value => (kvp.Key, value)));
            return copy ? pairs.ToList() : pairs;
        }

        /// <summary>
        /// Adds if not present, replaces if already there
        /// If the item is already there, and the same as you're trying to add, returns false
        /// otherwise returns true on add
        /// </summary>
        /// <typeparam name="K"></typeparam>
        /// <typeparam name="V"></typeparam>
        /// <param name="dictionary"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool Replace<K, V>(this IDictionary<K, V> dictionary, K key, V value)
        {
            V obj;
            if (dictionary.TryGetValue(key, out obj))
            {
                // object.Equals treats two nulls as equal and otherwise uses the stored value's
                // own Equals.
                if(object.Equals(obj, value))
                {
                    // Returns false only when an equal value is already stored; the existing entry
                    // is left as it was.
                    return false;
                }
                else
                {
                    dictionary[key] = value;
                    return true;
                }
            }
            else
            {
                dictionary[key] = value;
                return true;
            }
        }
    }
}
