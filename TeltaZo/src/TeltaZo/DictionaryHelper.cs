/*
 * Adapts a set of delegates into a full IDictionary<TKey, TValue>, so the backing store can be
 * anything that can count, test, get, add, remove and list keys. Key listing comes either from an
 * ICollection delegate or from a plain IEnumerable delegate, and members use whichever one was
 * set. Enumeration, Contains, TryGetValue and CopyTo are built on containsKey and get, not on
 * delegates of their own.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;


namespace TeltaZo
{
	/// <summary>
	/// This class contains the common core functionalities of dictionaries.
	/// The dictionary operations are provided by delegates passed to the constructor.
	/// </summary>	
	public class DictionaryHelper<TKey, TValue> : IDictionary<TKey, TValue>
	{				
		protected Func<int> count;

		protected Func<TKey, bool> containsKey;
		protected Func<TKey, TValue> get;
		protected Action<TKey, TValue> add;
		protected Action<TKey> remove;
		protected Func<IEnumerable<TKey>> keysEnumerable;
		protected Func<ICollection<TKey>> keys;
		protected Func<ICollection<TValue>> values;

		protected Action clear;

		/// <summary>
		/// Leaves every delegate null, so a derived class must assign the protected fields itself
		/// before any member is used.
		/// </summary>
		protected DictionaryHelper() {}

		public DictionaryHelper(Func<int> count, Func<TKey, bool> containsKey, Func<TKey, TValue> get, Action<TKey, TValue> add, Action<TKey> remove, Func<ICollection<TKey>> keys, Func<ICollection<TValue>> values, Action clear)
		{
			this.count=count;

			this.containsKey=containsKey;
			this.get=get;
			this.add=add;
			this.remove=remove;
			this.keys=keys;
			this.values=values;
			this.clear=clear;
		}

		/// <summary>
		/// Same as the previous constructor except that keys arrive as an IEnumerable; they are
		/// stored in keysEnumerable and keys stays null.
		/// </summary>
		public DictionaryHelper(Func<int> count, Func<TKey, bool> containsKey, Func<TKey, TValue> get, Action<TKey, TValue> add, Action<TKey> remove, Func<IEnumerable<TKey>> keys, Func<ICollection<TValue>> values, Action clear)
		{
			this.count=count;

			this.containsKey=containsKey;
			this.get=get;
			this.add=add;
			this.remove=remove;
			this.keysEnumerable=keys;
			this.values=values;
			this.clear=clear;
		}
		
		/// <summary>
		/// Read-only variant without add, remove and clear operations.
		/// </summary>
		public DictionaryHelper(Func<int> count, Func<TKey, bool> containsKey, Func<TKey, TValue> get, Func<ICollection<TKey>> keys, Func<ICollection<TValue>> values)
		{
			// add, remove, clear and keysEnumerable stay null here, so IsReadOnly reports true and
			// the indexer setter does nothing.
			this.count=count;

			this.containsKey=containsKey;
			this.get=get;
			this.keys=keys;
			this.values=values;
		}

		// IDictionary<TKey, TValue>

		#region IDictionary<TKey, TValue> Members

		public bool ContainsKey(TKey key)
		{
			return containsKey(key);
		}

		public void Add(TKey key, TValue value)
		{
			add(key, value); 
		}

		public bool Remove(TKey key)
		{
			// Testing first means remove is only invoked for keys that are present, and a missing
			// key gives false without calling it.
			if (containsKey(key))
			{
				remove(key);
				return true;
			}
			else
				return false;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			// Two delegate calls per lookup: containsKey decides, then get fetches the value; a
			// missing key yields default(TValue).
			if (containsKey(key))
			{
				value=get(key);
				return true;
			}
			else
			{
				value=default(TValue);
				return false;
			}
		}

		public TValue this[TKey key]
		{
			get 
			{ 
				return get(key); 
			}

			set
			{
				// Setting goes through add, so for an existing key the result depends on how the
				// add delegate treats duplicates; with the read-only constructor add is null and
				// the assignment is dropped.
				if (add!=null)
					add(key, value);
			}
		}


		ICollection<TKey> IDictionary<TKey, TValue>.Keys
		{
			get 
			{
				// When only an enumerable was supplied, ToList builds a new list on each call, so
				// the returned collection is a snapshot.
				if (keys!=null)
					return keys();
				else
					return keysEnumerable().ToList();
			}
		}

		public IEnumerable<TKey> Keys
		{
			get
			{
				if (keys!=null)
				{
					return keys();
				} 
				else				
					return keysEnumerable();
			}
		}

		public ICollection<TValue> Values
		{
			get
			{
				return values();
			}
		}

		#endregion

		// ICollection<KeyValuePair<TKey, TValue>>

		#region ICollection<KeyValuePair<TKey, TValue>> Members

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			clear();
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			if (containsKey(item.Key))
			{
				TValue value=get(item.Key);
				return EqualityComparer<TValue>.Default.Equals(value, item.Value);
			}
			else
				return false;
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			// Walks this dictionary's own enumerator, writing pairs in key order from arrayIndex
			// onward.
			foreach (var item in this)
				array[arrayIndex++]=item;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			if (!Contains(item))
				return false;

			remove(item.Key);
			return true;
		}

		public int Count
		{
			get { return count(); }
		}

		public bool IsReadOnly
		{
			// True whenever get, clear or add is missing; remove is not part of the test.
			get { return !((get!=null) && (clear!=null) && (add!=null)); }
		}

		#endregion

		// IEnumerable<KeyValuePair<TKey, TValue>>

		#region IEnumerable<KeyValuePair<TKey, TValue>> Members

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			// Pairs are built lazily: get is called for each key only as the enumerator advances.
			foreach (var key in Keys)
				yield return new KeyValuePair<TKey, TValue>(key, this.get(key));
		}

		#endregion

		// IEnumerable

		#region IEnumerable Members

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach (var key in Keys)
				yield return new KeyValuePair<TKey, TValue>(key, this.get(key));
		}

		#endregion
	}
}
