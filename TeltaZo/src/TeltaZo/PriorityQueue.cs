/*
 * Keeps items in a linked list sorted by ascending integer level. Enqueue walks back from the tail
 * to find each item's place, and Dequeue removes the tail, which holds a highest-level item. The
 * ICollection members work on the same list: Add enqueues at level 5, while Contains and Remove
 * scan from the head with the default equality comparer. Enumeration and CopyTo yield items lowest
 * level first, the reverse of dequeue order.
 */
using System;
using System.Collections.Generic;

namespace TeltaZo
{
    public class PriorityQueue<T> : ICollection<T>
    {
        private LinkedList<QueueItem> theQueue = new LinkedList<QueueItem>();

        private class QueueItem
        {
            /// <summary>
            /// Priority of the item; larger values are dequeued sooner.
            /// </summary>
            public int dbLevel;
            public T item;
        }

        public PriorityQueue()
        {

        }

        public void Enqueue(T element, int Level = 5)
        {
            QueueItem eItem = new QueueItem();
            eItem.dbLevel = Level;
            eItem.item = element;

            if (theQueue.Count == 0)
            {
                LinkedListNode<QueueItem> createPointer = theQueue.AddLast(eItem);
                return;
            }

            // Iterate backwards to find insertion point
            LinkedListNode<QueueItem> _aWorker = theQueue.Last;
            // Steps back past every node whose level is greater and stops at the first one not
            // above the new level, so a new item goes after existing items of equal level.
            // Example: with levels [1, 5, 9], enqueuing at 5 skips 9, stops at 5 and gives [1, 5,
            // 5new, 9].
            while (_aWorker != null && _aWorker.Value.dbLevel > Level) { _aWorker = _aWorker.Previous; }

            // The walk went past the head, so every stored level is greater and the item becomes
            // the new lowest.
            if (_aWorker == null)
            {
                LinkedListNode<QueueItem> createPointer = theQueue.AddFirst(eItem);
            }
            else
            {
                LinkedListNode<QueueItem> createPointer = theQueue.AddAfter(_aWorker, eItem);
            }
        }

        public T Dequeue()
        {
            LinkedListNode<QueueItem> _aWorker;

            // Ties are stored in arrival order and the tail is taken, so among equal levels the
            // most recently enqueued item comes out first. An empty queue yields default(T).
            _aWorker = theQueue.Last;
            if (_aWorker != null)
            {
                theQueue.Remove(_aWorker);
                return _aWorker.Value.item;
            }
            else
            {
                return default(T);
            }

        }

        public void Add(T item)
        {
            this.Enqueue(item);
        }

        public void Clear()
        {
            theQueue.Clear();
        }

        public bool Contains(T item)
        {
            foreach (var member in theQueue)
            {
                if (EqualityComparer<T>.Default.Equals(member.item, item))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            if (array == null)
            {
                return;
            }
            // Copies head first, that is lowest level first. A null array is ignored, and the
            // array must have room from arrayIndex onward.
            foreach (var member in theQueue)
            {
                array[arrayIndex++] = member.item;
            }
        }

        public int Count
        {
            get { return theQueue.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(T item)
        {
            foreach (var member in theQueue)
            {
                if (EqualityComparer<T>.Default.Equals(member.item, item))
                {
                    // Removes the match and returns at once, so the foreach never continues over a
                    // changed list; only the first match from the head is removed.
                    theQueue.Remove(member);
                    return true;
                }
            }
            return false;
        }

        class EnumeratorForBlock : IEnumerator<T>
        {
            private PriorityQueue<T> parent;

            private bool mStart;
            private LinkedListNode<PriorityQueue<T>.QueueItem> _iWorker;

            public EnumeratorForBlock(PriorityQueue<T> parent)
            {
                this.mStart = true;
                this.parent = parent;
            }

            public T Current
            {
                get
                {
                    // Gives default(T) before the first MoveNext and once the end has been passed.
                    if (_iWorker == null) { return default(T); } else { return _iWorker.Value.item; }
                }
            }

            public void Dispose()
            {

            }

            object System.Collections.IEnumerator.Current
            {
                get { return this.Current; }
            }

            /// <summary>
            /// The first call after construction or Reset moves to the head. Later calls step to
            /// the next node and return false once past the tail.
            /// </summary>
            public bool MoveNext()
            {
                if (_iWorker == null)
                {
                    if (mStart)
                    {
                        mStart = false;
                        _iWorker = parent.theQueue.First;
                        if (_iWorker == null)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

                _iWorker = _iWorker.Next;

                if (_iWorker == null)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            public void Reset()
            {
                mStart = true;
                _iWorker = null;
            }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return new EnumeratorForBlock(this);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
