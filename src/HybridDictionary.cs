/*
 * Stores key-value pairs in a ListDictionary while small and in a Dictionary once larger, keeping
 * one inner store in _dictionary that the other members delegate to. Constructors pick the store
 * from the capacity or source count, with 20 as the threshold. Add promotes a ListDictionary to a
 * Dictionary once it already holds 20 entries. ContainsKey and TryGetValue scan the pairs linearly
 * with Equals instead of using the inner store's lookup.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CALRIRIX.GeneralFunctionLibrary

{
	public class HybridDictionary<K, V> : IDictionary<K, V>, ICollection<KeyValuePair<K, V>>, IEnumerable<KeyValuePair<K, V>>, IEnumerable, ICloneable, IEquatable<IDictionary<K, V>>
	{
		/// <summary>
		/// Holds either a ListDictionary or a Dictionary; Add replaces it with a Dictionary copy on
		/// promotion.
		/// </summary>
		private IDictionary<K, V> _dictionary;

		/// <summary>
		/// Lazy iterator: keys are read from the current store each time the sequence is
		/// enumerated.
		/// </summary>
		public IEnumerable<K> Keys
		{
			get
			{
				foreach (KeyValuePair<K, V> current in this)
				{
					yield return current.Key;
				}
			}
		}

		public IEnumerable<V> Values
		{
			get
			{
				foreach (KeyValuePair<K, V> current in this)
				{
					yield return current.Value;
				}
			}
		}

		public HybridDictionary()
		{
			this._dictionary = new ListDictionary<K, V>();
		}

		public HybridDictionary(int capacity)
		{
			// For example, capacity 21 gets a Dictionary, while capacity 20 or less gets a
			// ListDictionary.
			if (capacity > 20)
			{
				this._dictionary = new Dictionary<K, V>(capacity);
				return;
			}
			this._dictionary = new ListDictionary<K, V>(capacity);
		}

		public HybridDictionary(IDictionary<K, V> dictionary)
		{
			if (dictionary.Count > 20)
			{
				this._dictionary = new Dictionary<K, V>(dictionary);
				return;
			}
			this._dictionary = new ListDictionary<K, V>(dictionary);
		}

		public bool ContainsKey(K key)
		{
			foreach (KeyValuePair<K, V> current in this)
			{
				if (current.Key.Equals(key))
				{
					return true;
				}
			}
			return false;
		}

		public bool TryGetValue(K key, out V value)
		{
			foreach (KeyValuePair<K, V> current in this)
			{
				if (current.Key.Equals(key))
				{
					value = current.Value;
					return true;
				}
			}
			value = default(V);
			return false;
		}

		public object Clone()
		{
			// The copy constructor picks the inner store from this instance's Count, so a clone of
			// 25 entries starts as a Dictionary.
			return new HybridDictionary<K, V>(this);
		}

		public void Add(K key, V value)
		{
			// With 20 entries in a ListDictionary, adding a 21st first copies them all into a
			// Dictionary, matching the constructors' more-than-20 rule.
			if (this._dictionary.Count >= 20 && this._dictionary is ListDictionary<K, V>)
			{
				this._dictionary = new Dictionary<K, V>(this._dictionary);
			}
			this._dictionary.Add(new KeyValuePair<K, V>(key, value));
		}

		public bool Remove(K key)
		{
			return this._dictionary.Remove(key);
		}

		public V this[K key]
		{
			get
			{
				return this._dictionary[key];
			}
			set
			{
				this._dictionary[key] = value;
			}
		}

		ICollection<K> IDictionary<K, V>.Keys
		{
			get
			{
				// Snapshot copy, so later changes to the dictionary don't appear in the returned
				// list.
				return new List<K>(this.Keys);
			}
		}

		ICollection<V> IDictionary<K, V>.Values
		{
			get
			{
				return new List<V>(this.Values);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Equals(IDictionary<K, V> other)
		{
			if (other == this)
			{
				return true;
			}
			if (other == null)
			{
				return false;
			}
			return CollectionUtils.CompareDictionary<K, V>(this, other);
		}

		public void Add(KeyValuePair<K, V> item)
		{
			this.Add(item.Key, item.Value);
		}

		public void Clear()
		{
			this._dictionary.Clear();
		}

		public bool Contains(KeyValuePair<K, V> item)
		{
			return this._dictionary.Contains(item);
		}

		public void CopyTo(KeyValuePair<K, V>[] array, int arrayIndex)
		{
			this._dictionary.CopyTo(array, arrayIndex);
		}

		public int Count
		{
			get
			{
				return this._dictionary.Count;
			}
		}

		public bool Remove(KeyValuePair<K, V> item)
		{
			return this._dictionary.Remove(item);
		}

		public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
		{
			return this._dictionary.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this._dictionary.GetEnumerator();
		}
	}
}
