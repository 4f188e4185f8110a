using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace RemoteConfig.Extras
{
    public partial class RangedObservableCollection<T> : ObservableCollection<T>
    {
        private bool _supressNotification;

        // default constructors
        public RangedObservableCollection() : base() { }
        public RangedObservableCollection(List<T> l) : base(l) { }
        public RangedObservableCollection(IEnumerable<T> col) : base(col) { }

        /// <summary>
        /// Adds an array of items to the end of the collection.
        /// </summary>
        /// <param name="items">Items to add.</param>
        public void AddRange(IEnumerable<T> items)
        {
            // Per-item Add notifications are held back; clearing the flag afterwards raises one
            // Reset for the whole batch.
            SuppressNotification = true;
            foreach (var item in items)
            {
                Add(item);
            }
            SuppressNotification = false;
        }

        /// <summary>
        /// Removes an array of items from the collection.  Maintains list sort order.
        /// </summary>
        /// <param name="items">Items to remove.</param>
        /// <param name="lastItemIndex">index of the last item in the list; not needed, as removal keeps the order</param>
        public void RemoveRange(IEnumerable<T> items, int? lastItemIndex)
        {
            SuppressNotification = true;

            // Removing items keeps the order of the others, so a sorted list stays sorted.
            foreach (var item in items)
            {
                Remove(item);
            }

            SuppressNotification = false;
        }

        /// <summary>
        /// Gets/sets the supression notification flag. When set to true, observers are not notified when changes occur in the collection.
        /// </summary>
        public bool SuppressNotification
        {
            get => _supressNotification;
            set
            {
                // Only the true-to-false transition raises Reset, so setting false twice notifies
                // once and setting true never notifies.
                if (_supressNotification && !value) // if the notification is changing from on to off, i.e. a batch update was completed
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }

                _supressNotification = value;
            }
        }

        /// <summary>
        /// Predicate that looks at the current value versus the passed values and decides whether the item should be inserted before the current collection item.
        /// </summary>
        public Func<T, T, bool?> InsertionSort { get; set; } = null;


        /// <summary>
        /// Overloaded. Notifies observers of a changed item and only if the notification flag is not supressed. 
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Held back while a batch runs (SuppressNotification) or while frozen (Freeze/Thaw).
            if (!_supressNotification && _suppressNotification == 0)
            {
                base.OnCollectionChanged(e);
            }
        }

        /// <summary>
        /// Overloaded. Forces this type of collection to insert an item in sort order.
        /// </summary>
        protected override void InsertItem(int index, T item)
        {
            var insertItem = false;

            // Scans from the end: a false result inserts after that item, true and null keep
            // scanning; the passed index is ignored.
            if (InsertionSort != null)
            {
                
                for (int i = Count - 1; i >= 0; i--)
                {
                    var insert = InsertionSort(this[i], item);

                    if (insert == false)
                    {
                        base.InsertItem(i + 1, item);
                        insertItem = true;
                        break;
                    }
                }
                // Reached when no predicate answered false, so the item then goes to the front.
                if (!insertItem)
                {
                    base.InsertItem(0, item);
                }
            }
            else
            {
                base.InsertItem(index, item);
            }
        }
    }
}
