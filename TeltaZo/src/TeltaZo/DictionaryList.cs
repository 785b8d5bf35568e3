/*
 * Keeps key/value pairs in insertion order while still giving hashed lookup. keyL and valueL hold
 * the pairs side by side, and indexD maps each key to its position in both lists. Every write
 * keeps the three in step, shifting stored positions when entries are inserted or removed.
 * Positional access goes through the key and value indexers, and Read and Write serialize the
 * pairs as alternating k and v children.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;


namespace TeltaZo
{
	public class DictionaryList<TKey, TValue> : IDictionary<TKey, TValue>, ICloneable<DictionaryList<TKey, TValue>>, ISerializable
	{
		/// <summary>
		/// Invariant: for every key, keyL[indexD[key]] equals that key and valueL at the same
		/// position holds its value.
		/// </summary>
		private Dictionary<TKey, int> indexD; // index in lists
		private List<TKey> keyL;
		private List<TValue> valueL;

		private Indexer<TKey> _key;
		private Indexer<TValue> _value;

		public DictionaryList()
		{
			indexD=new Dictionary<TKey, int>(); 
			keyL=new List<TKey>(); 
			valueL=new List<TValue>(); 
		}


		// IDictionary<TKey, TValue>

		#region IDictionary<TKey, TValue> Members

		public TValue this[TKey key]
		{
			get
			{
				return valueL[indexD[key]];
			}

			set
			{
				Add(key, value);
			}
		}

		/// <summary>
		/// With optional secure access (used for unhandled prop configuration values)
		/// </summary>
		public TValue this[TKey key, bool secure]
		{
			get
			{
				// With secure set, a missing key falls back to the first stored value, or to
				// default(TValue) when the list is empty, instead of throwing; without it, a
				// missing key throws from indexD.
				if (!keyL.Contains(key) && secure)
				{
					if (valueL.Count==0)
						return default(TValue);
					else
						return valueL[0];		
				}

				return valueL[indexD[key]];
			}

			set
			{
				Add(key, value);
			}
		}

		public ICollection<TKey> Keys
		{
			// Returns the internal list itself; indexD follows only the changes made through this
			// class's methods.
			get { return keyL; }
		}

		public ICollection<TValue> Values
		{
			get { return valueL; }
		}

		#endregion

		// ICollection<KeyValuePair<TKey, TValue>>

		#region ICollection<KeyValuePair<TKey, TValue>> Members

		public int Count
		{
			get { return valueL.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		#endregion

		// write operations

		#region write operations

		public void Add(TKey key, TValue value)
		{
			// A new key gets the next free position, indexD.Count, and placeholder slots are
			// appended; an existing key keeps its position and only its value is replaced.
			// Example: adding a, b, c gives positions 0, 1, 2, and Add(b, x) overwrites slot 1.
			if (!indexD.ContainsKey(key))
			{
				indexD[key]=indexD.Count;
				keyL.Add(default(TKey));
				valueL.Add(default(TValue));
			}

			int index=indexD[key];

			keyL[index]=key;
			valueL[index]=value;
		}

		#endregion

		// ICollection

		#region ICollection Members

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			indexD.Clear(); 
			keyL.Clear(); 
			valueL.Clear(); 
		}

		#endregion

		// read operations

		#region read operations

		public DictionaryList<TKey, TValue> Clone()
		{
			return Clone(true);
		}

		public Indexer<TKey> key
		{
			get
			{
				// Created on first use and reused afterwards; reads go to KeyAt, so key[i] returns
				// the key at position i.
				if (_key==null)
				{
					_key=new Indexer<TKey>();
					_key.get=KeyAt;
				}

				return _key;
			}
		}

		public Indexer<TValue> value
		{
			get
			{
				if (_value==null)
				{
					_value=new Indexer<TValue>();
					_value.get=ValueAt;
				}

				return _value;
			}
		}

		public DictionaryList<TKey, TValue> Clone(bool cloneValues)
		{
			DictionaryList<TKey, TValue> target=new DictionaryList<TKey, TValue>();

			for (int i=0; i<keyL.Count; i++)
			{
				TKey key=keyL[i];
				TValue value=valueL[i];

				if (cloneValues)
				{
					// Values implementing ICloneable<TValue> clone themselves; others get a new
					// instance created by reflection, with their fields copied across. Keys are
					// never cloned.
					var vc=value as ICloneable<TValue>;
					if (vc!=null)
						value=vc.Clone();
					else
					{
						var clonedValue=(TValue)TeltaZo.ReflectUti.Create(typeof(TValue));
						TeltaZo.ReflectUti.CopyTo(value, clonedValue, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy, true, true, true, false);
						value=clonedValue;
					}
				}

				target.Add(key, value);
			}

			return target;
		}

		[Obsolete("Use .key[i] instead")]
		public TKey KeyAtIndex(int index)
		{
			return keyL[index];
		}
	
		[Obsolete("Use .value[i] instead")]
		public TValue ValueAtIndex(int index)
		{
			return valueL[index];
		}

		public void RemoveAt(int index)
		{
			indexD.Remove(keyL[index]);
			keyL.RemoveAt(index);
			valueL.RemoveAt(index);

			// adjust other indices for deletion
			foreach (TKey key in keyL)
			{
				// The removed key is already gone from indexD, so only later positions are shifted
				// down. Example: a, b, c at 0, 1, 2; RemoveAt(1) drops b and moves c from 2 to 1.
				if (indexD[key]>=index)
					indexD[key]-=1;
			}
		}

		public void Insert(int index, TKey key, TValue value)
		{
			if (keyL.Contains(key))
				throw new Exception(@"duplicated key");

			// make room for insertion
			foreach (var kp in indexD.ToList())
			{
				// ToList takes a snapshot because indexD is rewritten inside the loop. Example: a
				// at 0 and b at 1; Insert(1, x) moves b to 2 and puts x at 1.
				if (kp.Value>=index)
					indexD[kp.Key]=kp.Value+1;
			}

			indexD[key]=index;
			keyL.Insert(index, key);
			valueL.Insert(index, value);
		}

		public int IndexOf(TValue value)
		{
			// Linear search by value with the default comparer; returns the first matching
			// position, or -1 if none matches.
			return valueL.IndexOf(value);
		}

		public int IndexOfKey(TKey key)
		{
			return keyL.IndexOf(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			if (indexD.ContainsKey(item.Key))
			{
				var value=valueL[indexD[item.Key]];
				return EqualityComparer<TValue>.Default.Equals(value, item.Value);
			}
			else
				return false;
		}

		public bool ContainsKey(TKey key)
		{
			return indexD.ContainsKey(key);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			for (int i=0; i<keyL.Count; i++)
				array[arrayIndex+i]=new KeyValuePair<TKey, TValue>(keyL[i], valueL[i]);
		}

		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
		{
			for (int i=0; i<keyL.Count; i++)
				yield return new KeyValuePair<TKey, TValue>(keyL[i], valueL[i]);
		}

		public bool Remove(TKey key)
		{
			if (!indexD.ContainsKey(key))
				return false;

			this.RemoveAt(indexD[key]);
			return true;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			if (!indexD.ContainsKey(item.Key))
				return false;

			var index=indexD[item.Key];
			var value=valueL[index];
			if (!EqualityComparer<TValue>.Default.Equals(value, item.Value))
				return false;

			RemoveAt(index);
			return true;
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			value=default(TValue);
			if (!indexD.ContainsKey(key))
				return false;
					
			value=valueL[indexD[key]];
			return true;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			for (int i=0; i<keyL.Count; i++)
				yield return new KeyValuePair<TKey, TValue>(keyL[i], valueL[i]);
		}

		#endregion

		// ISerializable

		#region ISerializable Members

		public void Read(ISerializerReader reader)
		{
			this.Clear();

			// Clear first, so the result replaces the old content. Entries are expected as k
			// followed by v. A v with no preceding k is dropped.
			TKey key=default(TKey);
			bool hasKey=false;
			foreach (var child in reader.Children)
			{
				if (child.Name==@"k")
				{
					key=child.Read<TKey>();
					hasKey=true;
					continue;
				}

				if (child.Name==@"v")
				{
					var value=child.Read<TValue>();
					if (hasKey)
					{
						// The indexer goes through Add, so a repeated key overwrites its earlier
						// value and keeps its first position.
						this[key]=value;

						key=default(TKey);
						hasKey=false;
					}
				}
			}
		}

		public void Write(ISerializerWriter writer)
		{
			foreach (var key in this.Keys)
			{
				writer.Write(@"k", key, false);
				// Keys always pass false as the third argument; values pass true only when TValue
				// is not sealed and carries SerializeAttribute.
				writer.Write(@"v", this[key], !typeof(TValue).IsSealed && ReflectUti.HasAttribute<SerializeAttribute>(typeof(TValue)));
			}
		}

		#endregion

		private TKey KeyAt(int index) {return keyL[index];}

		private TValue ValueAt(int index) {return valueL[index];}
	}


}
