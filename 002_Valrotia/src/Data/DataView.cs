using System;
using System.Collections;
using System.ComponentModel;
using Valrotia.Data.SqlStatementEvaluator;

namespace Valrotia.Data
{
    /// <summary>
    ///     Represents a dataview that presented with SQL style.
    /// </summary>
    public class DataView : IDataSource, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        ///     The connector.
        /// </summary>
        private Connector _connector;

        /// <summary>
        /// The bindable object collection
        /// </summary>
        private BindableObjectCollection _bindableObjectCollection;

        /// <summary>
        ///     The contain errors.
        /// </summary>
        private bool _hasErrors;

        /// <summary>
        ///     The order by closure.
        /// </summary>
        private string _orderByClosure;

        /// <summary>
        ///     The parameters.
        /// </summary>
        private object[] _parameters;

        /// <summary>
        ///     The relations.
        /// </summary>
        private DataRelationCollection _relations;

        /// <summary>
        ///     The rows.
        /// </summary>
        private DataRowCollection _rows;

        /// <summary>
        ///     The table.
        /// </summary>
        private DataTable _table;

        /// <summary>
        ///     The view name.
        /// </summary>
        private string _viewName;

        /// <summary>
        ///     The where closure.
        /// </summary>
        private string _whereClosure;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataView" /> class.
        /// </summary>
        internal DataView()
        {
            // Every row this class or Evaluator adds here is a row of the underlying table; the
            // view keeps references to those rows.
            this._rows = new DataRowCollection(false);
            this._bindableObjectCollection = new BindableObjectCollection();
            // A record added from the bound UI creates a table row through this handler.
            this._bindableObjectCollection.AddRecord += this.BindableObjectCollection_AddRecord;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataView" /> class.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="relations">The relations.</param>
        /// <exception cref="System.ArgumentNullException">Thrown when value null is given for paraemter "table".</exception>
        internal DataView(DataTable table, DataRelationCollection relations)
            : this()
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            if (relations == null)
            {
                throw new ArgumentNullException("relations");
            }

            this._table = table;
            this._relations = relations;
        }

        #endregion

        #region Public Events

        /// <summary>
        ///     Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Events

        /// <summary>
        ///     Occurs when another master data row is requested.
        /// </summary>
        internal event EventHandler<DataSetEventArgs> MasterDataRowCollectionRequest;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets a value indicating whether there are any rows in error.
        /// </summary>
        public bool HasErrors
        {
            get
            {
                return this._hasErrors;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether there are no rows in error.
        /// </summary>
        public bool HasNoErrors
        {
            get
            {
                return !this._hasErrors;
            }
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name
        {
            get
            {
                return this._viewName;
            }
        }

        /// <summary>
        ///     Gets the rows.
        /// </summary>
        public DataRowCollection Rows
        {
            get
            {
                return this._rows;
            }
        }

        /// <summary>
        ///     Gets the table.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Is thrown when value is null.</exception>
        public DataTable Table
        {
            get
            {
                return this._table;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this._table = value;
            }
        }

        /// <summary>
        ///     Gets or sets the name of this view.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">Is thrown when value is null.</exception>
        public string ViewName
        {
            get
            {
                return this._viewName;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                this._viewName = value;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Clones the specified add prefix.
        /// </summary>
        /// <param name="addPrefix">if set to <c>true</c> add prefix.</param>
        /// <returns>DataView.</returns>
        public DataView Clone(bool addPrefix)
        {
            // Only the name and error flag carry over. The table, relations, filter and sort text
            // stay unset; Copy supplies the table.
            var clone = new DataView();
            clone._hasErrors = this._hasErrors;

            if (addPrefix)
            {
                clone.ViewName = "CopyOf" + this.ViewName;
            }
            else
            {
                clone.ViewName = this.ViewName;
            }

            return clone;
        }

        /// <summary>
        ///     Copies the specified add prefix.
        /// </summary>
        /// <param name="addPrefix">if set to <c>true</c> add prefix.</param>
        /// <returns>Returns the copied data view.</returns>
        public IDataSource Copy(bool addPrefix)
        {
            var copy = this.Clone(addPrefix);
            copy._table = (DataTable)this._table.Copy(addPrefix);
            // Each view row is found by reference in the source table and replaced by the row at
            // the same index in the copied table. This relies on the copy keeping the source row
            // order. View rows not found in the source table are dropped.
            for (var viewIndex = 0; viewIndex < this._rows.Count; viewIndex++)
            {
                for (var index = 0; index < this._table.Rows.Count; index++)
                {
                    if (this._rows[viewIndex] == this._table.Rows[index])
                    {
                        copy._rows.Add(copy._table.Rows[index]);
                        break;
                    }
                }
            }

            return copy;
        }

        /// <summary>
        ///     From this data view.
        /// </summary>
        internal void From()
        {
            // Rows are cleared only here. Where appends, so From must run before each Where, or
            // the view holds earlier rows twice.
            this._rows.Clear();
            if (this._relations.Count == 0)
            {
                // With no relations, every table row qualifies as a child row.
                this._table.SetChildRows(true);
                return;
            }

            // Flags are reset first because ApplyDatarelationToDataTable only sets them, so a row
            // becomes a child if it matches under any relation. Without a subscriber to the
            // request, no row is marked and the view stays empty.
            this._table.SetChildRows(false);
            foreach (var dataRelation in this._relations)
            {
                if (this.MasterDataRowCollectionRequest != null)
                {
                    var eventArgs = new DataSetEventArgs { Relation = dataRelation };
                    // The handler fills eventArgs.DataRowCollection with the master rows. A null
                    // result leaves this relation without effect.
                    this.MasterDataRowCollectionRequest(this, eventArgs);
                    this._table.ApplyDatarelationToDataTable(eventArgs.DataRowCollection, dataRelation);
                }
            }
        }

        /// <summary>
        ///     Gets the bindable data.
        /// </summary>
        /// <param name="connector">The conector.</param>
        /// <returns>A collection of the bindable data.</returns>
        public IList GetBindableData(Connector connector)
        {
            if (connector == null)
            {
                throw new ArgumentNullException("connector");
            }

            // Kept for BindableObjectCollection_AddRecord, which uses the connector from the most
            // recent call.
            this._connector = connector;
            this.GetBindableData();

            // The same collection instance is returned on every call and refilled in place, so an
            // existing binding keeps seeing the current rows.
            return this._bindableObjectCollection;
        }

        /// <summary>
        ///     Orders the specified order by closure.
        /// </summary>
        public void OrderBy()
        {
            // Null or empty sort text leaves the current order.
            if (string.IsNullOrEmpty(this._orderByClosure))
            {
                return;
            }

            Sorter.OrderBy(this._rows, this._orderByClosure);
        }

        /// <summary>
        ///     Orders the by.
        /// </summary>
        /// <param name="orderByClosure">The order by closure.</param>
        public void OrderBy(string orderByClosure)
        {
            // Stored so that a later OrderBy() repeats the same sort.
            this._orderByClosure = orderByClosure;
            this.OrderBy();
        }

        internal void Where()
        {
            if (string.IsNullOrEmpty(this._whereClosure))
            {
                // Without a filter, every child row is taken, in table order.
                for (var index = 0; index < this._table.Rows.Count; index++)
                {
                    if (this._table.Rows[index].IsChildRow)
                    {
                        this._rows.Add(this._table.Rows[index]);
                    }
                }

                this.RecalculateErrors();
                return;
            }

            Evaluator.Where(this, this._whereClosure, this._parameters);
            this.RecalculateErrors();
        }

        /// <summary>
        ///     Wheres the specified where closure.
        /// </summary>
        /// <param name="whereClosure">The where closure.</param>
        /// <param name="parameters">The parameters.</param>
        internal void Where(string whereClosure, params object[] parameters)
        {
            // Text and parameters are stored so Where() can reapply them after From refreshes the
            // rows.
            this._whereClosure = whereClosure;
            this._parameters = parameters;
            this.Where();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the bindable data.
        /// </summary>
        internal void GetBindableData()
        {
            // Cleared and refilled in view row order, so it matches Rows after sorting.
            this._bindableObjectCollection.Clear();
            for (var index = 0; index < this._rows.Count; index++)
            {
                this._bindableObjectCollection.Add(this._connector.GetBindableData(this._rows[index], false));
            }
        }

        /// <summary>
        ///     Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        ///     Recalculates the errors.
        /// </summary>
        private void RecalculateErrors()
        {
            var hasErrors = false;
            for (var index = 0; index < this._rows.Count; index++)
            {
                if (this._rows[index].HasErrors)
                {
                    hasErrors = true;
                    break;
                }
            }

            if (this._hasErrors != hasErrors)
            {
                this._hasErrors = hasErrors;
                this.OnPropertyChanged("HasErrors");
                this.OnPropertyChanged("HasNoErrors");
            }
        }

        /// <summary>
        ///     Bindeables the object collection_ add record.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        private void BindableObjectCollection_AddRecord(object sender, EventArgs e)
        {
            // The new row is added to the table only, not to this view's Rows.
            var dataRow = this._table.NewRow();
            this._table.Rows.Add(dataRow);

            var bindableObject = (BindableObject)dataRow.GetBindableData(this._connector);
            this._bindableObjectCollection.Add(bindableObject);
        }
        #endregion
    }
}
