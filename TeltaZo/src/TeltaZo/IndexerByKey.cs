/*
 * Exposes caller-supplied delegates through indexer syntax: IndexerReadOnly forwards reads to a
 * get delegate, Indexer adds a set delegate, and IndexerList adds delegates that list all values
 * and remove by key. The objects keep no data of their own, and the delegates can be replaced at
 * any time through the constructors or the write-only properties. Without a get delegate, reads
 * return default(TElement), and without a set delegate, writes do nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace TeltaZo
{
    public class IndexerReadOnly<TKey, TElement>
    {
        private Func<TKey, TElement> getFunc;

        public IndexerReadOnly(){ }

        public IndexerReadOnly(Func<TKey, TElement> get)
        {
            this.get = get;
        }

        /// <summary>
        /// The getter is private, so callers can assign the delegate but only the indexer can call
        /// it. Inside the class, get names this property, not the accessor keyword.
        /// </summary>
        public Func<TKey, TElement> get { private get { return getFunc; } set { getFunc = value; } }

        public TElement this[TKey index]
        {
            get
            {
                if (get == null) return default(TElement);
                return get(index);
            }
        }
    }

    public class Indexer<TKey, TElement>
    {
        private Func<TKey, TElement> getFunc;
        private Action<TKey, TElement> setAction;

        public Indexer(){ }

        public Indexer(Func<TKey, TElement> get, Action<TKey, TElement> set)
        {
            this.get = get;
            this.set = set;
        }

        public Func<TKey, TElement> get { private get { return getFunc; } set { getFunc = value; } }
        public Action<TKey, TElement> set { private get { return setAction; } set { setAction = value; } }

        public TElement GetOrDefault(TKey key)
        {
            return this[key];
        }

        public TElement this[TKey key]
        {
            get
            {
                if (get == null) return default(TElement);

                return get(key);
            }
            set
            {
                if (set == null) return;

                set(key, value);
            }
        }
    }

    public class IndexerList<TKey, TElement> : Indexer<TKey, TElement>
    {
        private Func<IEnumerable<TElement>> valuesFunc;
        private Func<TKey, bool> tryToRemoveFunc;

        public IndexerList(){ }

        public IndexerList(Func<TKey, TElement> get, Action<TKey, TElement> set, Func<IEnumerable<TElement>> values)
            :base(get, set)
        {
            valuesDef = values;
        }

        public IndexerList(Func<TKey, TElement> get, Action<TKey, TElement> set, Func<IEnumerable<TElement>> values, Func<TKey, bool> tryToRemove)
            :this(get, set, values)
        {
            tryToRemoveDef = tryToRemove;
        }

        public Func<IEnumerable<TElement>> valuesDef { private get { return valuesFunc; } set { valuesFunc = value; } }
        public Func<TKey, bool> tryToRemoveDef { private get { return tryToRemoveFunc; } set { tryToRemoveFunc = value; } }

        /// <summary>
        /// Calls valuesDef on every read, so the sequence reflects the source at that moment.
        /// Unlike get and set, valuesDef has no null check, so it must be set first.
        /// </summary>
        public IEnumerable<TElement> values { get { return valuesDef(); } }

        /// <summary>
        /// Returns whatever the remove delegate reports. tryToRemoveDef is set only by the
        /// four-argument constructor or by the property.
        /// </summary>
        public bool Remove(TKey key)
        {
            return tryToRemoveDef(key);
        }
    }
}
