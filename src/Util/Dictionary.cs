/*
 * Wraps the framework Dictionary and SortedList so that each Add also appends the key and value as
 * a pair to a public List, which keeps insertion order available by index alongside keyed lookup.
 * GetPairByIndex reads that list and returns a pair of default values for an out-of-range index
 * instead of throwing. Add, Remove and Clear are hidden with `new`, not overridden, so the list
 * follows the base collection only when callers use these derived types; a call through a
 * base-typed reference changes the base collection alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

namespace Util {
    public class Dictionary<TKey, TValue> : System.Collections.Generic.Dictionary<TKey, TValue> where TKey : new() {
        public List<UIPair<TKey, TValue>> List = new List<UIPair<TKey, TValue>>();

        public UIPair<TKey, TValue> GetPairByIndex(int i) {
            if(i < 0 || i >= List.Count) {
                return UIPair<TKey, TValue>.NULL;
            }

            return List[i];
        }

        /// <summary>
        /// The struct local is filled field by field; C# allows it to be used once every field has
        /// been assigned.
        /// </summary>
        new public void Add(TKey key, TValue value) {
            UIPair<TKey, TValue> uiPair;
            uiPair.key = key;
            uiPair.value = value;
            List.Add(uiPair);
            base.Add(key, value);
        }

        /// <summary>
        /// Removes the first list entry whose key matches by object.Equals and then the base entry;
        /// a key that is absent leaves both collections unchanged.
        /// </summary>
        new public void Remove(TKey key) {
            for(int i = 0; i < List.Count; i++) {
                if (!object.Equals(List[i].key, key)) {
                    continue;
                }

                List.Remove(List[i]);
                break;
            }
            base.Remove(key);
        }

        new public void Clear() {
            List.Clear();
            base.Clear();
        }
    }

    public struct UIPair<TKey, TValue> {
        public TKey key;
        public TValue value;

        public UIPair(TKey key, TValue value) {
            this.key = key;
            this.value = value;
        }

        /// <summary>
        /// Both fields hold their type's default, for example null for reference types and 0 for
        /// numbers.
        /// </summary>
        public static UIPair<TKey, TValue> NULL = new UIPair<TKey, TValue>(default(TKey), default(TValue));
    }

    public class SortedList<TKey, TValue> : System.Collections.Generic.SortedList<TKey, TValue> {
        public List<UIPair<TKey, TValue>> List = new List<UIPair<TKey, TValue>>();

        /// <summary>
        /// Indexes the insertion-order list, so index i need not match the i-th entry of the sorted
        /// base collection.
        /// </summary>
        public UIPair<TKey, TValue> GetPairByIndex(int i) {
            if (i < 0 || i >= List.Count) {
                return UIPair<TKey, TValue>.NULL;
            }

            return List[i];
        }

        new public void Add(TKey key, TValue value) {
            UIPair<TKey, TValue> uiPair;
            uiPair.key = key;
            uiPair.value = value;
            List.Add(uiPair);
            base.Add(key, value);
        }

        new public void Remove(TKey key) {
            for (int i = 0; i < List.Count; i++) {
                if (!object.Equals(List[i].key, key)) {
                    continue;
                }

                List.Remove(List[i]);
                break;
            }
            base.Remove(key);

        }

        new public void Clear() {
            List.Clear();
            base.Clear();
        }
    }
}
