namespace CALRIRIX.GeneralFunctionLibrary

{
	/// <summary>
	/// Keeps entries in a ListDictionary while small and moves them to a hashed Dictionary once Add
	/// finds 20 or more. Only Add checks this; the indexer setter, Remove and Clear never change
	/// the backing store, so it never switches back.
	/// </summary>
	public class HybridDictionary<K, V> : System.Collections.Generic.IDictionary<K, V>, System.Collections.Generic.ICollection<System.Collections.Generic.KeyValuePair<K, V>>, System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<K, V>>, System.Collections.IEnumerable, System.ICloneable, System.IEquatable<System.Collections.Generic.IDictionary<K, V>>
	{
		private System.Collections.Generic.IDictionary<K, V> _dictionary;

		public System.Collections.Generic.IEnumerable<K> Keys
		{
			get
			{
				foreach (System.Collections.Generic.KeyValuePair<K, V> current in this)
				{
					yield return current.Key;
				}
				yield break;
			}
		}

		public System.Collections.Generic.IEnumerable<V> Values
		{
			get
			{
				foreach (System.Collections.Generic.KeyValuePair<K, V> current in this)
				{
					yield return current.Value;
				}
				yield break;
			}
		}

		public HybridDictionary()
		{
			this._dictionary = new ListDictionary<K, V>();
		}

		public HybridDictionary(int capacity)
		{
			// Exactly 20 still starts list-backed, and 21 or more starts hashed.
			if (capacity > 20)
			{
				this._dictionary = new System.Collections.Generic.Dictionary<K, V>(capacity);
				return;
			}
			this._dictionary = new ListDictionary<K, V>(capacity);
		}

		public HybridDictionary(System.Collections.Generic.IDictionary<K, V> dictionary)
		{
			if (dictionary.Count > 20)
			{
				this._dictionary = new System.Collections.Generic.Dictionary<K, V>(dictionary);
				return;
			}
			this._dictionary = new ListDictionary<K, V>((System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<K, V>>)dictionary);
		}

		/// <summary>
		/// Scans every entry with the stored key's Equals rather than the backing lookup, so cost
		/// grows with Count even when hashed.
		/// </summary>
		public bool ContainsKey(K key)
		{
			foreach (System.Collections.Generic.KeyValuePair<K, V> current in this)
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
			foreach (System.Collections.Generic.KeyValuePair<K, V> current in this)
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
			// Shallow copy: a new backing store holding the same key and value objects, its kind
			// chosen by Count.
			return new HybridDictionary<K, V>(this);
		}

		public void Add(K key, V value)
		{
			// Checked before adding. With 20 entries in the list, the 21st Add first copies all 20
			// into a Dictionary and then adds.
			if (this._dictionary.Count >= 20 && this._dictionary is ListDictionary<K, V>)
			{
				this._dictionary = new System.Collections.Generic.Dictionary<K, V>(this._dictionary);
			}
			this._dictionary.Add(new System.Collections.Generic.KeyValuePair<K, V>(key, value));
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

		/// <summary>
		/// Returns a snapshot list, so later changes to the dictionary are not reflected in it.
		/// </summary>
		System.Collections.Generic.ICollection<K> System.Collections.Generic.IDictionary<K, V>.Keys
		{
			get
			{
				return new System.Collections.Generic.List<K>(this.Keys);
			}
		}

		System.Collections.Generic.ICollection<V> System.Collections.Generic.IDictionary<K, V>.Values
		{
			get
			{
				return new System.Collections.Generic.List<V>(this.Values);
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public bool Equals(System.Collections.Generic.IDictionary<K, V> other)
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

		public void Add(System.Collections.Generic.KeyValuePair<K, V> item)
		{
			this.Add(item.Key, item.Value);
		}

		public void Clear()
		{
			this._dictionary.Clear();
		}

		public bool Contains(System.Collections.Generic.KeyValuePair<K, V> item)
		{
			return this._dictionary.Contains(item);
		}

		public void CopyTo(System.Collections.Generic.KeyValuePair<K, V>[] array, int arrayIndex)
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

		public bool Remove(System.Collections.Generic.KeyValuePair<K, V> item)
		{
			return this._dictionary.Remove(item);
		}

		public System.Collections.Generic.IEnumerator<System.Collections.Generic.KeyValuePair<K, V>> GetEnumerator()
		{
			return this._dictionary.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this._dictionary.GetEnumerator();
		}
	}
}
