using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;
using System.Windows;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Valrotia.DHWebViewNetAPI
{
    /// <summary>
    /// Contains information for the HoldChanged event
    /// </summary>
    public class CollectionHoldChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Whether the collection is being held
        /// </summary>
        public bool IsHeld {get; private set;}

        /// <summary>
        /// The number of objects that are holding the collection
        /// </summary>
        public int HoldCount { get; private set; }

        /// <summary>
        /// Constructs a new instance
        /// </summary>
        /// <param name="holdCount">the number of objects that are holding the collection</param>
        /// <param name="isHeld">Whether the collection is being held</param>
        public CollectionHoldChangedEventArgs(int holdCount, bool isHeld)
        {
            HoldCount = holdCount;
            IsHeld = isHeld;
        }
    }

    /// <summary>
    /// A collection that can be held preventing it from emitting changes.
    /// The this class inherits from ObservableCollection<T>, so all the normal collection functions will work
    /// </summary>
    /// <typeparam name="T">the item type of the collection</typeparam>
    public class ObservableCollectionWithHold<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Returns the number of items holding the collection from broadcasting changes
        /// </summary>
        public int HoldCount { get; private set; }

        /// <summary>
        /// Returns whether the collection is held
        /// </summary>
        public bool IsHeld { get { return HoldCount != 0; } }

        /// <summary>
        /// Occurs when the collection is held or released.
        /// </summary>
        public event EventHandler<CollectionHoldChangedEventArgs> HoldChanged;

        /// <summary>
        /// Holds collection-change events in the order they arrived until the last hold is
        /// released.
        /// </summary>
        private List<EventArgs> PendingChanges;
        /// <summary>
        /// Keeps one pending event per property name; later duplicates are dropped.
        /// </summary>
        private Dictionary<string, PropertyChangedEventArgs> PendingProperties;

        /// <summary>
        /// Construcst a new instance of the class
        /// </summary>
        public ObservableCollectionWithHold()
            : base()
        {
            PendingChanges = new List<EventArgs>();
            PendingProperties = new Dictionary<string, PropertyChangedEventArgs>();
        }

        /// <summary>
        /// Raises the ObservableCollection.CollectionChanged event
        /// </summary>
        /// <param name="e">The event data to report in the ObservableCollection.CollectionChanged event</param>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (IsHeld)
            {
                lock (PendingChanges)
                {
                    // A Reset supersedes every earlier change, so those are discarded and only the
                    // Reset is queued.
                    if (e.Action == NotifyCollectionChangedAction.Reset)
                    {
                        PendingChanges.Clear();
                    }
                    PendingChanges.Add(e);
                }
            }
            else
            {
                base.OnCollectionChanged(e);
            }
        }

        /// <summary>
        /// Raises the ObservableCollection.PropertyChanged event
        /// </summary>
        /// <param name="e">The event data to report in the ObservableCollection.PropertyChanged event</param>
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // While held, each property name is queued once, whatever the number of changes.
            if (IsHeld)
            {
                lock (PendingProperties)
                {
                    if (!PendingProperties.ContainsKey(e.PropertyName))
                    {
                        PendingProperties.Add(e.PropertyName, e);
                    }
                }
            }
            else
            {
                base.OnPropertyChanged(e);
            }
        }

        /// <summary>
        /// Hold the collection so that it does not emit changes
        /// </summary>
        /// <returns>the hold count after this function is called</returns>
        public int Hold()
        {
            // HoldChanged fires only on the transition from not held to held, not on nested holds.
            int ret = ++HoldCount;
            if (ret == 1 && HoldChanged != null)
            {
                HoldChanged(this, new CollectionHoldChangedEventArgs(HoldCount, IsHeld));
            }
            return HoldCount;
        }

        private void EmitPendingChanges()
        {
            EventArgs[] args;
            lock (PendingChanges)
            {
                // The queue is copied and cleared under the lock, then raised outside it so
                // handlers can change the collection again.
                args = PendingChanges.ToArray();
                PendingChanges.Clear();
            }
            foreach (EventArgs arg in args)
            {
                // An exception from one handler is swallowed so later queued events are still
                // raised.
                try
                {
                    if (arg is NotifyCollectionChangedEventArgs)
                    {
                        base.OnCollectionChanged(arg as NotifyCollectionChangedEventArgs);
                    }
                    else
                    {
                        base.OnPropertyChanged(arg as PropertyChangedEventArgs);
                    }
                }
                catch (Exception) { }
            }
            // Property events are raised after all collection events, once per property name.
            List<PropertyChangedEventArgs> propertyArgs;
            lock (PendingProperties)
            {
                propertyArgs = new List<PropertyChangedEventArgs>(PendingProperties.Values);
                PendingProperties.Clear();
            }
            foreach (PropertyChangedEventArgs arg in propertyArgs)
            {
                // Unlike the collection events above, an exception here stops the remaining
                // property events.
                base.OnPropertyChanged(arg);
            }
        }

        /// <summary>
        /// Release the hold on the collection allowing it to emit changes
        /// </summary>
        public int Release()
        {
            if (HoldCount > 0)
            {
                HoldCount--;
            }
            else
            {
                // Calling Release more times than Hold throws and leaves the count at zero.
                throw new IndexOutOfRangeException("Release called on ObservableCollectionEx without matching Hold");
            }
            // Pending events are raised only when the last hold is released, after HoldChanged
            // reports the release.
            if (HoldCount == 0)
            {
                if (HoldChanged != null)
                {
                    HoldChanged(this, new CollectionHoldChangedEventArgs(HoldCount, IsHeld));
                }
                EmitPendingChanges();
            }
            return HoldCount;
        }

        /// <summary>
        /// Returns a helper object for holding that uses scope and IDisposable to determine when to release
        /// </summary>
        /// <returns>A HoldHelper class that will use IDisposable to release the hold</returns>
        /// <example>
        /// using (collection.Held())
        /// {
        ///     collection.Add("Item1");
        ///     collection.Add("Item2");
        ///     collection.Add("Item3");
        /// }
        /// </example>
        public HoldHelper Held()
        {
            // The hold starts when this is called; disposing the returned object releases it.
            return new HoldHelper(this);
        }
        /// <summary>
        /// Helper class to automatically hold and release an observable collection on construction and destruction
        /// </summary>
        public class HoldHelper : IDisposable
        {
            ObservableCollectionWithHold<T> Parent;

            /// <summary>
            /// Constructs a HoldHelper
            /// </summary>
            /// <param name="parent">The parent collection that will be held and released</param>
            public HoldHelper(ObservableCollectionWithHold<T> parent)
            {
                Parent = parent;
                Parent.Hold();
            }

            /// <summary>
            /// Releases the hold on the Parent collection
            /// </summary>
            public void Dispose()
            {
                if (Parent != null)
                {
                    Parent.Release();
                }
                // Clearing Parent makes a second Dispose do nothing, so the hold is released only
                // once.
                Parent = null;
            }
        }
    }
}
