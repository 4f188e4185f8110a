using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace Valrotia.Data
{
    /// <summary>
    ///     Represents a collection of <see cref="DataView" />.
    /// </summary>
    public class DataViewCollection : Collection<DataView>
    {
        #region Events

        /// <summary>
        ///     Occurs when another master data row collection is requested.
        /// </summary>
        internal event EventHandler<DataSetEventArgs> MasterDataRowCollectionRequest;

        /// <summary>
        ///     Occurs when a property value changes.
        /// </summary>
        internal event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataViewCollection" /> class.
        /// </summary>
        internal DataViewCollection()
        {
        }

        #endregion

        #region Public Indexers

        /// <summary>
        ///     Gets a <see cref="DataView" /> by its name.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">name</exception>
        public DataView this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException("name");
                }

                // Matching ignores case by upper-casing both names with the invariant culture. The
                // first view with that name wins, and null means no match.
                var viewName = name.ToUpper(CultureInfo.InvariantCulture);
                foreach (var dataView in this)
                {
                    if (dataView.ViewName.ToUpper(CultureInfo.InvariantCulture).Equals(viewName))
                    {
                        return dataView;
                    }
                }

                return null;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Adds the specified data view.
        /// </summary>
        /// <param name="dataView">The data view.</param>
        /// <returns>The DataView.</returns>
        /// <exception cref="System.ArgumentNullException">dataView</exception>
        public DataView Add(DataView dataView)
        {
            // Hides Collection<DataView>.Add. A view added through a base-class or IList reference
            // gets no generated name and no subscriptions.
            if (dataView == null)
            {
                throw new ArgumentNullException("dataView");
            }

            if (string.IsNullOrEmpty(dataView.ViewName))
            {
                // Counts views, not free names. With three views present, a nameless one becomes
                // "View4", even if that name is taken.
                dataView.ViewName = "View" + (this.Count + 1);
            }

            dataView.MasterDataRowCollectionRequest += this.DataView_MasterDataRowRequest;
            dataView.PropertyChanged += this.DataView_PropertyChanged;

            base.Add(dataView);

            // A view already in error announces it once, since listeners otherwise hear only later
            // changes.
            if (dataView.HasErrors)
            {
                this.DataView_PropertyChanged(dataView, new PropertyChangedEventArgs("HasErrors"));
            }

            return dataView;
        }

        /// <summary>
        ///     Removes the specified data view.
        /// </summary>
        /// <param name="dataView">The data view.</param>
        /// <exception cref="System.ArgumentNullException">dataView</exception>
        public void Remove(DataView dataView)
        {
            if (dataView == null)
            {
                throw new ArgumentNullException("dataView");
            }

            dataView.MasterDataRowCollectionRequest -= this.DataView_MasterDataRowRequest;
            dataView.PropertyChanged -= this.DataView_PropertyChanged;

            base.Remove(dataView);
        }

        /// <summary>
        ///     Datas the view_ master data row request.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataSetEventArgs" /> instance containing the event data.</param>
        private void DataView_MasterDataRowRequest(object sender, DataSetEventArgs e)
        {
            if (this.MasterDataRowCollectionRequest != null)
            {
                // The original view stays the sender. The handler answers by filling
                // e.DataRowCollection, which DataView.From then reads.
                this.MasterDataRowCollectionRequest(sender, e);
            }
        }

        /// <summary>
        ///     Called when [property changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void DataView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                // Sent with the collection as sender.
                this.PropertyChanged(this, e);
            }
        }

        #endregion
    }
}
