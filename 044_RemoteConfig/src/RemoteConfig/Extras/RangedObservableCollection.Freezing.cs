/*
 * Adds nestable notification freezing and batch removal to RangedObservableCollection. Freeze and
 * Thaw keep a shared depth counter. Only the outermost Thaw, when the counter drops back to zero,
 * raises a single Reset in place of the individual changes. ObservableCollectionFreezer wraps one
 * Freeze/Thaw pair in a using block, and RemoveRange relies on it so that a batch of removals ends
 * in one notice.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// Implementation of a observable collection that allows for range changes to be made and 1 notice to be sent from the collection
    /// </summary>
    /// <remarks>
    /// The constructors, the AddRange batch and OnCollectionChanged (which also holds notices back
    /// while frozen) are in RangedObservableCollection.cs.
    /// </remarks>
    public partial class RangedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Holds the current freeze depth; zero means notices flow normally.
        /// </summary>
        private int _suppressNotification = 0;

        public ObservableCollectionFreezer Freezer ( )
        {
            return new ObservableCollectionFreezer ( this );
        }

        /// <summary>
        /// Returns true only for the outermost freeze, when the depth goes from 0 to 1.
        /// </summary>
        public bool Freeze ( )
        {
            return _suppressNotification++ == 0;
        }

        /// <summary>
        /// A Thaw with no freeze active does nothing and returns false. A Thaw that brings the
        /// depth to zero sends one Reset and returns true.
        /// </summary>
        public bool Thaw ( )
        {
            if ( _suppressNotification > 0 )
                if ( --_suppressNotification == 0 ) {
                    OnCollectionChanged ( new NotifyCollectionChangedEventArgs ( NotifyCollectionChangedAction.Reset ) );
                    return true;
                }
            return false;
        }

        /// <summary>
        /// For each distinct value, only its first occurrence in the collection is removed, and
        /// repeated entries in the list count once. For example, [a, b, a, null] minus [a, a, null]
        /// maps a to 0 and the first null to 3, removes indices 3 and 0, and leaves [b, a]. A null
        /// comparer uses the default equality for T.
        /// </summary>
        public void RemoveRange ( IEnumerable<T> list, IEqualityComparer<T> comparer = null )
        {
            if ( list == null )
                throw new ArgumentNullException ( "list" );

            using ( new ObservableCollectionFreezer ( this ) ) {
                Dictionary<T, int> indexList;
                if ( comparer == null ) {
                    indexList = new Dictionary<T, int> ( );
                } else {
                    indexList = new Dictionary<T, int> ( comparer );
                }
                int ctr = 0;
                int nullIndex = -1;
                // generate index list
                foreach ( var i in this ) {
                    // Nulls cannot be dictionary keys, so the first null's index is tracked
                    // separately.
                    if ( i == null ) {
                        if ( nullIndex < 0 )
                            nullIndex = ctr;
                    } else if ( ! indexList.ContainsKey ( i ) ) {
                        indexList.Add ( i, ctr );
                    }
                    ctr++;
                }

                // figure out which we need to remove
                List<int> removals = new List<int> ( );
                foreach ( var i in list ) {
                    int index;
                    if ( i == null )
                        index = nullIndex;
                    else if ( ! indexList.TryGetValue ( i, out index ) )
                        index = -1;
                    if ( index >= 0 && ! removals.Contains ( index ) ) {
                        removals.Add ( index );
                    }
                }

                // sort the index list
                removals.Sort ( );
                // remove!
                for ( ctr = removals.Count - 1; ctr >= 0; ctr-- ) {
                    RemoveAt ( removals[ ctr ] );
                }
            }
        }

        /// <summary>
        /// Each instance freezes in its constructor and thaws in Dispose, so a using block gives
        /// exactly one Freeze/Thaw pair.
        /// </summary>
        public class ObservableCollectionFreezer : IDisposable
        {
            private RangedObservableCollection<T> Parent;

            public ObservableCollectionFreezer ( RangedObservableCollection<T> roc )
            {
                Parent = roc;
                Parent.Freeze ( );
            }

            public void Dispose ( )
            {
                Parent.Thaw ( );
            }
        }
    }
}
