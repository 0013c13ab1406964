using UnityEngine;
using System.Collections.Generic;
using System;

namespace Talvolor
{
    /// <summary>
    /// Keys and values live in two parallel lists so Unity can serialize them. The key at
    /// indexer[i] belongs to dict[i], so every change must touch both lists.
    /// </summary>
    [Serializable]
    public class OrderedDictionary<TKey, TValue>
    {
        [SerializeField]
        List<TValue> dict = new List<TValue>();

        [SerializeField]
        List<TKey> indexer = new List<TKey>();

        /// <summary>
        /// Item Count
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get { return this.dict.Count; }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        /// <value>The <see cref="OrderedDictionary`2"/>.</value>
        public TValue this[int index]
        {
            get { return this.dict[index]; }
            // Replaces only the value; the key at that index stays.
            set { this.dict[index] = value; }
        }

        /// <summary>
        /// Add the specified key and value.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="value">Value.</param>
        public void Add(TKey key, TValue value)
        {
            // Duplicate keys are accepted, and lookups find the first one.
            this.dict.Add(value);
            this.indexer.Add(key);
        }

        /// <summary>
        /// Remove the specified value.
        /// </summary>
        /// <param name="value">Value.</param>
        public void Remove(TValue value)
        {
            // The index is read first because List.Remove drops the first equal value, which is
            // the same one IndexOf finds.
            var index = this.dict.IndexOf(value);
            if (this.dict.Remove(value))
            {
                this.indexer.RemoveAt(index);
            }
        }

        /// <summary>
        /// Removes at.
        /// </summary>
        /// <returns>The at.</returns>
        /// <param name="index">Index.</param>
        public void RemoveAt(int index)
        {
            this.dict.RemoveAt(index);
            this.indexer.RemoveAt(index);
        }

        /// <summary>
        /// Contains the key
        /// </summary>
        /// <returns>The key.</returns>
        /// <param name="key">Key.</param>
        public bool ContainsKey(TKey key)
        {
            return indexer.Contains(key);
        }

        /// <summary>
        /// Finds by key.
        /// </summary>
        /// <returns>The by key.</returns>
        /// <param name="key">Key.</param>
        public TValue FindByKey(TKey key)
        {
            // A missing key gives index -1, and the list throws ArgumentOutOfRangeException.
            var index = this.indexer.IndexOf(key);
            return this.dict[index];
        }
    }
}
