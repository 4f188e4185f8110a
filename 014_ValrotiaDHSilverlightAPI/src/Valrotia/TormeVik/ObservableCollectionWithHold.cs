/*
 * Adds a hold to ObservableCollection: while any hold is open, collection and property
 * notifications are queued instead of raised, and the last release replays them. Hold and Release
 * keep a nesting count, HoldChanged reports entering and leaving the held state, and HoldHelper
 * pairs the two calls for a using block. A separate collection keeps items sorted by inserting
 * each at its binary-search position.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Specialized;

namespace Valrotia.TormeVik
{
    public partial class CollectionHoldChangedEventArgs : EventArgs
    {
        public Boolean IsHeld {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
        }

        public Int32 HoldCount {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
        }

        public CollectionHoldChangedEventArgs(Int32 holdCount, Boolean isHeld)
        {
            HoldCount = holdCount;
            IsHeld = isHeld;
        }
    }
	
	public partial class ObservableCollectionWithHold<T> : ObservableCollection<T>
	{
        /// <summary>
        /// Queued collection-change arguments in arrival order; each pending store is locked while
        /// read or written.
        /// </summary>
        private List<EventArgs> PendingChanges;
        /// <summary>
        /// Queued property changes keyed by property name, so each name is raised at most once per
        /// flush.
        /// </summary>
        private Dictionary<string, System.ComponentModel.PropertyChangedEventArgs> PendingProperties;

        /// <summary>
        /// Number of open holds; IsHeld is true whenever it is above zero.
        /// </summary>
        public Int32 HoldCount
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
        }
        public Boolean IsHeld { [MethodImpl(MethodImplOptions.NoInlining)] get { return HoldCount > 0; } }
        public event EventHandler<CollectionHoldChangedEventArgs> HoldChanged;

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		{
			if (IsHeld)
			{
				lock (PendingChanges)
				{
					// A Reset makes earlier queued changes moot, so they are dropped and only the
					// Reset and later changes replay.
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (IsHeld)
			{
				lock (PendingProperties)
				{
					// The first queued event for a name is kept; later ones with the same name are
					// dropped.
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

        #region HOLD_MANAGEMENT
        [MethodImpl(MethodImplOptions.NoInlining)]
		public Int32 Hold()
		{
			int newCount = HoldCount + 1;
			HoldCount = newCount;
			// Fires only on the 0 to 1 transition: three nested Hold calls return 1, 2, 3 but
			// raise one event.
			if (newCount == 1 && HoldChanged != null)
			{
				HoldChanged.Invoke(this, new CollectionHoldChangedEventArgs(HoldCount, IsHeld));
			}
			return HoldCount;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void EmitPendingChanges()
		{
			EventArgs[] changes;
			// Snapshot and clear under the lock so handlers run without holding it.
			lock (PendingChanges)
			{
				changes = PendingChanges.ToArray();
				PendingChanges.Clear();
			}

			for (int i = 0; i < changes.Length; i++)
			{
				EventArgs change = changes[i];
				// A handler exception is caught and ignored so the remaining queued changes are
				// still raised.
				try
				{
					if (change is NotifyCollectionChangedEventArgs)
					{
						base.OnCollectionChanged(change as NotifyCollectionChangedEventArgs);
					}
					else
					{
						base.OnPropertyChanged(change as System.ComponentModel.PropertyChangedEventArgs);
					}
				}
				catch (Exception)
				{
				}
			}

			List<System.ComponentModel.PropertyChangedEventArgs> properties;
			lock (PendingProperties)
			{
				properties = new List<System.ComponentModel.PropertyChangedEventArgs>(PendingProperties.Values);
				PendingProperties.Clear();
			}

			// Property notifications go out after all collection changes.
			foreach (System.ComponentModel.PropertyChangedEventArgs property in properties)
			{
				base.OnPropertyChanged(property);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Int32 Release()
		{
			// Release without a matching Hold throws instead of driving the count negative.
			if (HoldCount <= 0)
			{
				throw new IndexOutOfRangeException("Release called on ObservableCollectionEx without matching Hold");
			}
			HoldCount = HoldCount - 1;
			// HoldChanged is raised before the flush, so its handlers see IsHeld false while
			// queued changes are still pending.
			if (HoldCount == 0)
			{
				if (HoldChanged != null)
				{
					HoldChanged.Invoke(this, new CollectionHoldChangedEventArgs(HoldCount, IsHeld));
				}
				EmitPendingChanges();
			}
			return HoldCount;
		}

		#pragma warning disable 1591
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HoldHelper Held()
        {
            return new HoldHelper(this);
        }
		
		/// <summary>
		/// Construction calls Hold and disposal calls Release.
		/// </summary>
		public class HoldHelper : System.IDisposable
		{
            private ObservableCollectionWithHold<T> Parent;
			
			[MethodImpl(MethodImplOptions.NoInlining)]
            public HoldHelper(ObservableCollectionWithHold<T> parent)
            {
                Parent = parent;
				Parent.Hold();
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
            public void Dispose()
            {
				if (Parent != null)
				{
					Parent.Release();
				}
				// Clearing Parent makes a second Dispose a no-op, so one helper never releases
				// twice.
				Parent = null;
            }
		}
		
        #endregion
	}

    public class SortedObservableCollection<T> : ObservableCollection<T>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void InsertItem(int index, T item)
        {
            // The given index is ignored; a binary search over the current items picks the slot,
            // relying on them being sorted and on T being comparable by the default comparer. A
            // miss returns the complement of the insertion point: inserting 4 into 1, 3, 5 gives
            // ~2, and ~(~2) = 2 puts it between 3 and 5.
            index = Array.BinarySearch(this.Items.ToArray(), item);
            if (index >= 0)
                throw new ArgumentException("Cannot insert duplicate items");
            base.InsertItem(~index, item);
        }

        #pragma warning restore 1591

		#region Constructors

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SortedObservableCollection()
			: base()
        {
		}

		#endregion
    }
}
