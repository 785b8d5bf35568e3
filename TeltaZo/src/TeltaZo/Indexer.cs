/*
 * Exposes an int-keyed indexer that forwards reads and writes to delegates assigned through the
 * get and set properties. Their getters are private, so only the indexer can call them. Reads
 * return default(T) when no getter delegate is set, and writes are ignored when no setter delegate
 * is set.
 */
using System;
namespace TeltaZo
{
    public class Indexer<T>
    {
        Func<int, T> _get;
        Action<int, T> _set;

        public Indexer() { }

        public Func<int, T> get
        {
            private get
            {
                return _get;
            }
            set
            {
                _get = value;
            }
        }
        public Action<int, T> set
        {
            private get
            {
                return _set;
            }
            set
            {
                _set = value;
            }
        }


        public T this[int index]
        {
            get
            {
                if (get == null)
                    return default(T);
                return get(index);
            }

            set
            {
                if (set == null) return;
                set(index, value);
            }
        }
    }
}
