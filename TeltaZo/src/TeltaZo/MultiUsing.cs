/*
 * Lets one using statement release several disposables. The constructors take up to five objects
 * or an array and skip null entries, and Add appends more. The objects property yields them in
 * stored order, and Dispose calls Dispose on each in the order they were added.
 */
using System;
using System.Collections.Generic;

namespace TeltaZo
{
    public class MultiUsing : IDisposable
    {
        List<IDisposable> _lock = new List<IDisposable>();

        public MultiUsing(System.IDisposable o)
        {
            if (o != null) _lock.Add(o);
        }

        /// <summary>
        /// Chains to the shorter constructor, so o1 is stored first and argument order is kept; the
        /// three- to five-argument forms chain the same way.
        /// </summary>
        public MultiUsing(IDisposable o1, IDisposable o2) : this(o1)
        {
            if (o2 != null) _lock.Add(o2);
        }

        public MultiUsing(IDisposable o1, IDisposable o2, IDisposable o3) : this(o1, o2)
        {
            if (o3 != null) _lock.Add(o3);
        }

        public MultiUsing(IDisposable o1, IDisposable o2, IDisposable o3, IDisposable o4) : this(o1, o2, o3)
        {
            if (o4 != null) _lock.Add(o4);
        }

        public MultiUsing(IDisposable o1, IDisposable o2, IDisposable o3, IDisposable o4, IDisposable o5) : this(o1, o2, o3, o4)
        {
            if (o5 != null) _lock.Add(o5);
        }

        /// <summary>
        /// A null array leaves the list empty instead of throwing.
        /// </summary>
        public MultiUsing(IDisposable[] vObjects)
        {
            if (vObjects == null)
            {
                return;
            }
            foreach (IDisposable o in vObjects)
            {
                if (o != null) _lock.Add(o);
            }
        }

        public void Add(IDisposable o)
        {
            _lock.Add(o);
        }

        public IEnumerable<IDisposable> objects
        {
            get
            {
                foreach (IDisposable o in _lock)
                {
                    yield return o;
                }
            }
        }

        public void Dispose()
        {
            foreach (IDisposable o in _lock)
            {
                o.Dispose();
            }
        }
    }
}
