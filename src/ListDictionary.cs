/*
 * Implements a dictionary on top of a list of key-value pairs, keeping pairs in insertion order
 * and finding keys by a linear scan that calls Equals on each stored key. Lookups, the indexer and
 * removal all stop at the first matching pair.
 */
using System;
using System.Collections.Generic;

namespace CALRIRIX.GeneralFunctionLibrary
{
    /// <summary>
    /// Add(K, V) and the inherited Add of a pair both append without checking for the key, so
    /// duplicate keys can be stored; only the first of them is then visible to lookups and the
    /// indexer.
    /// </summary>
    public class ListDictionary<K, V> : List<KeyValuePair<K, V>>, IDictionary<K, V>, ICloneable, IEquatable<ListDictionary<K, V>>
    {

        public ListDictionary() { }

        public ListDictionary(int capacity) : base(capacity) { }
       
        public ListDictionary(IEnumerable<KeyValuePair<K,V>> dictionary) : base(dictionary) { }
       

        #region IDictionary<K,V> Members



        public IEnumerable<K> Keys
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return base[i].Key;
                }
            }
        }


        public IEnumerable<V> Values
        {
            get
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return base[i].Value;
                }
            }
        }


        public bool ContainsKey(K key)
        {
            foreach (KeyValuePair<K, V> kv in this)
            {
                if (kv.Key.Equals(key))
                    return true;
            }
            return false;
        }


        public bool TryGetValue(K key, out V value)
        {
            foreach (KeyValuePair<K, V> kv in this)
            {
                if (kv.Key.Equals(key)) { value = kv.Value; return true; }
            }
            value = default(V);
            return false;
        }


        public object Clone()
        {
            // Copies the pairs into a new list; keys and values of reference type are shared with
            // the original.
            return new ListDictionary<K, V>(this);
        }


        #endregion

        #region ICollection<KeyValuePair<K,V>> Members


        public void Add(K key, V value)
        {
            Add(new KeyValuePair<K, V>(key, value));
        }


        public bool Remove(K key)
        {
            for (int i = 0; i < Count; i++)
            {
                if (base[i].Key.Equals(key))
                {
                    RemoveAt(i);
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// A missing key reads as default(V) instead of throwing, so for a value type a stored 0 or
        /// false cannot be told apart from absence.
        /// </summary>
        public V this[K key]
        {
            get
            {
                foreach (KeyValuePair<K, V> kv in this)
                {
                    if (kv.Key.Equals(key))
                        return kv.Value;
                }
                return default(V);
            }
            set
            {
                // Assigning to an existing key replaces the pair in place and keeps its position;
                // a new key is appended at the end.
                for (int i = 0; i < Count; i++)
                {
                    if (base[i].Key.Equals(key))
                    {
                        base[i] = new KeyValuePair<K, V>(key, value);
                        return;
                    }
                }
                Add(key, value);
            }
        }
        #endregion

        /// <summary>
        /// The interface views return new list snapshots, so later changes to the dictionary do not
        /// show in them.
        /// </summary>
        ICollection<K> IDictionary<K, V>.Keys
        {
            get
            {
                return new List<K>(Keys);
            }
        }
        ICollection<V> IDictionary<K, V>.Values
        {
            get
            {
                return new List<V>(Values);
            }
        }
        #region ICollection<KeyValuePair<K,V>> Members


        public bool IsReadOnly
        {
            get { return false; }
        }
        #endregion

        #region IEquatable Members

        public bool Equals(ListDictionary<K, V> other)
        {
            if (other == this)
                return true;
            if (other == null)
                return false;

            return CollectionUtils.CompareDictionary(this, other);
        }
        #endregion
    }
}
