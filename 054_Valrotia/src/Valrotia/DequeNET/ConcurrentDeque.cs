using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Valrotia.DequeNET
{
    /// <summary>
    /// A double-ended queue that many threads may use at once; every operation takes one lock.
    /// Enumerating works on a snapshot.
    /// </summary>
    public class ConcurrentDeque<T> : IEnumerable<T>
    {
        private readonly LinkedList<T> items = new LinkedList<T>();

        public ConcurrentDeque()
        {
        }

        public ConcurrentDeque(IEnumerable<T> collection)
        {
            foreach (T item in collection) {
                items.AddLast(item);
            }
        }

        public int Count
        {
            get { lock (items) { return items.Count; } }
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        public void PushLeft(T item)
        {
            lock (items) { items.AddFirst(item); }
        }

        public void PushRight(T item)
        {
            lock (items) { items.AddLast(item); }
        }

        public bool TryPopLeft(out T item)
        {
            lock (items)
            {
                if (TryPeekLeft(out item)) {
                    items.RemoveFirst();
                    return true;
                }
                return false;
            }
        }

        public bool TryPeekLeft(out T item)
        {
            lock (items)
            {
                item = items.Count > 0 ? items.First.Value : default(T);
                return items.Count > 0;
            }
        }

        public bool TryPeekRight(out T item)
        {
            lock (items)
            {
                item = items.Count > 0 ? items.Last.Value : default(T);
                return items.Count > 0;
            }
        }

        public void Clear()
        {
            lock (items) { items.Clear(); }
        }

        /// <summary>
        /// The items from left to right.
        /// </summary>
        public T[] ToArray()
        {
            lock (items) { return items.ToArray(); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)ToArray()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
