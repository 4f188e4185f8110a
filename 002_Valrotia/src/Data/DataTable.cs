using System;
using System.Collections;
using System.ComponentModel;
using System.Xml.Linq;

namespace Valrotia.Data
{
    /// <summary>
    ///     Represents a table of in-memory data.
    /// </summary>
    public class DataTable : IDataSource, INotifyPropertyChanged
    {
        #region Static Fields

        /// <summary>
        ///     The XML schema namespace.
        /// </summary>
        private static XNamespace xs = "http://www.w3.org/2001/XMLSchema";

        #endregion

        #region Fields

        /// <summary>
        ///     The columns.
        /// </summary>
        private DataColumnCollection _columns;

        /// <summary>
        ///     The contain errors.
        /// </summary>
        private bool _hasErrors;

        /// <summary>
        ///     The rows.
        /// </summary>
        private DataRowCollection _rows;

        /// <summary>
        ///     The schema.
        /// </summary>
        private XElement _schema;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataTable" /> class.
        /// </summary>
        public DataTable()
        {
            // Column changes reach the schema and every row through this handler, so it must be
            // attached before any column is added, including the columns added by the schema
            // constructor and by Clone.
            this._columns = new DataColumnCollection();
            this._columns.SchemaChanged += this.DataColumnCollection_SchemaChanged;

            this._rows = new DataRowCollection(true);
            this._rows.AnotherRowWasSelected += this.DataRowCollection_AnotherRowWasSelected;
            this._rows.PropertyChanged += this.DataRowCollection_PropertyChanged;

            // Builds an empty element, complexType and sequence skeleton with an empty name
            // attribute. Name, TableName and RenameSchema all read that attribute, so it must
            // exist before the other constructors continue.
            this.CreateSchema();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataTable" /> class using the given name.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        public DataTable(string tableName)
            : this()
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            this.RenameSchema(tableName);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataTable" /> class.
        /// </summary>
        /// <param name="schema">The schema of the table.</param>
        internal DataTable(XElement schema)
            : this()
        {
            if (schema == null)
            {
                throw new ArgumentNullException("schema");
            }

            // Round-tripping through text gives this table its own element, so later schema edits
            // do not reach the caller's tree. It replaces the skeleton built by the chained
            // constructor.
            this._schema = XElement.Parse(schema.ToString());
            var index = 0;
            // Each column takes its Index from its position in the schema sequence. Adding a
            // column raises the "Add" schema change, which finds its element already present and
            // does not append it again. With no rows yet, no row fields are added.
            foreach (var columnSchema in DataSet.GetColumnSchemas(this._schema))
            {
                var column = new DataColumn(columnSchema) {Index = index};
                this._columns.Add(column);
                index++;
            }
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
        ///     Occurs when another data row was selected.
        /// </summary>
        internal event EventHandler<DataSetEventArgs> AnotherRowWasSelected;

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the collection of columns that belong to this table.
        /// </summary>
        public DataColumnCollection Columns
        {
            get
            {
                return this._columns;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether HasChanges is true.
        /// </summary>
        public bool HasChanges
        {
            // Scans every row on each read and stops at the first row with changes. An empty table
            // reports false.
            get
            {
                for (var index = 0; index < this._rows.Count; index++)
                {
                    if (this._rows[index].HasChanges)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        ///     Gets a value indicating whether there are any rows in error.
        /// </summary>
        public bool HasErrors
        {
            // Cached flag, updated by RecalculateErrors when a row reports an error change; it is
            // not recomputed on read.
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
                // Empty until a name is set, because the skeleton schema starts with an empty name
                // attribute.
                return this._schema.Attribute("name").Value;
            }
        }

        /// <summary>
        ///     Gets the collection of rows that belong to this table.
        /// </summary>
        public DataRowCollection Rows
        {
            get
            {
                return this._rows;
            }
        }

        /// <summary>
        ///     Gets the schema.
        /// </summary>
        internal XElement Schema
        {
            get
            {
                return this._schema;
            }
        }

        /// <summary>
        ///     Gets or sets the name of the table.
        /// </summary>
        public string TableName
        {
            get
            {
                return this._schema.Attribute("name").Value;
            }

            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                this.RenameSchema(value);
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Accepts the changes.
        /// </summary>
        public void AcceptChanges()
        {
            for (var index = 0; index < this._rows.Count; index++)
            {
                this._rows[index].AcceptChanges();
            }
        }

        /// <summary>
        /// Marks a row of this table as a child when it matches at least one master row on all key
        /// columns. Keys pair by position: PrimaryKey[i] on the master with ForeignKey[i] on the
        /// child. Flags are only ever set here, so the caller resets them first, and several
        /// relations combine as a union. A null master collection leaves every flag as it is.
        /// </summary>
        internal void ApplyDatarelationToDataTable(DataRowCollection masterDataRows, DataRelation dataRelation)
        {
            if (masterDataRows == null)
            {
                return;
            }

            foreach (var childRow in this._rows)
            {
                foreach (var masterRow in masterDataRows)
                {
                    var count = 0;
                    // Example: PrimaryKey (Id, Site) and ForeignKey (ParentId, ParentSite). A
                    // child holding (7, "A") matches a master holding (7, "A") with count 2, which
                    // equals the key length. With an empty key, count 0 always equals the length,
                    // so every row is marked once any master row exists.
                    for (var index = 0; index < dataRelation.PrimaryKey.Count; index++)
                    {
                        if (Equals(masterRow.ItemArray[dataRelation.PrimaryKey[index].ColumnName].Value,
                            childRow.ItemArray[dataRelation.ForeignKey[index].ColumnName].Value))
                        {
                            count++;
                        }
                    }

                    if (count == dataRelation.PrimaryKey.Count)
                    {
                        childRow.IsChildRow = true;
                    }
                }
            }
        }

        /// <summary>
        ///     Clones the specified add prefix.
        /// </summary>
        /// <param name="addPrefix">if set to <c>true</c> add prefix to the result.</param>
        /// <returns>The cloned DataTable.</returns>
        public DataTable Clone(bool addPrefix)
        {
            // Copies the name, columns and error flag, but no rows. Columns go through the
            // collection, so the schema-change handler rebuilds the clone's schema from them.
            var clone = new DataTable();
            clone._hasErrors = this._hasErrors;

            if (addPrefix)
            {
                clone.TableName = "CopyOf" + this.TableName;
            }
            else
            {
                // The setter rejects an empty name, so without the prefix this table must already
                // be named.
                clone.TableName = this.TableName;
            }

            for (var index = 0; index < this._columns.Count; index++)
            {
                clone._columns.Add(this._columns[index].Clone());
            }

            return clone;
        }

        /// <summary>
        ///     Copies the specified add prefix.
        /// </summary>
        /// <param name="addPrefix">if set to <c>true</c> add prefix to the result.</param>
        /// <returns>The copied DataTable.</returns>
        public IDataSource Copy(bool addPrefix)
        {
            var copy = this.Clone(addPrefix);
            for (var index = 0; index < this._rows.Count; index++)
            {
                // Each row is handed the copy, in index order.
                this._rows[index].Copy(copy);
            }

            return copy;
        }

        /// <summary>
        ///     Gets the bindable data.
        /// </summary>
        /// <param name="connector">The connector.</param>
        /// <returns>A list of objects prepared for binding.</returns>
        public IList GetBindableData(Connector connector)
        {
            var bindableDataObjectCollection = new BindableObjectCollection();
            for (var index = 0; index < this._rows.Count; index++)
            {
                bindableDataObjectCollection.Add(connector.GetBindableData(this._rows[index], false));
            }

            return bindableDataObjectCollection;
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void GetValue(int rowIndex, string columnName, out bool? value)
        {
            // Both bounds are checked before the row is touched, so a bad index fails with
            // ArgumentOutOfRangeException naming rowIndex. Every typed overload repeats these
            // checks.
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (rowIndex >= this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            this._rows[rowIndex].GetValue(columnName, out value);
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void GetValue(int rowIndex, string columnName, out DateTime? value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (rowIndex >= this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            this._rows[rowIndex].GetValue(columnName, out value);
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void GetValue(int rowIndex, string columnName, out decimal? value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (rowIndex >= this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            this._rows[rowIndex].GetValue(columnName, out value);
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void GetValue(int rowIndex, string columnName, out double? value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (rowIndex >= this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            this._rows[rowIndex].GetValue(columnName, out value);
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void GetValue(int rowIndex, string columnName, out int? value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (rowIndex >= this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            this._rows[rowIndex].GetValue(columnName, out value);
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void GetValue(int rowIndex, string columnName, out long? value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (rowIndex >= this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            this._rows[rowIndex].GetValue(columnName, out value);
        }

        /// <summary>
        ///     Gets the value.
        /// </summary>
        /// <param name="rowIndex">The row index.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void GetValue(int rowIndex, string columnName, out string value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (rowIndex >= this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            this._rows[rowIndex].GetValue(columnName, out value);
        }

        /// <summary>
        ///     Returns a new instance of <see cref="DataRow" />.
        /// </summary>
        /// <returns>A <see cref="DataRow" />.</returns>
        public DataRow NewRow()
        {
            return new DataRow(this);
        }

        /// <summary>
        ///     Rejects the changes.
        /// </summary>
        public void RejectChanges()
        {
            for (var index = 0; index < this._rows.Count; index++)
            {
                this._rows[index].RejectChanges();
            }
        }

        /// <summary>
        ///     Sets the child rows.
        /// </summary>
        /// <param name="value">if set to <c>true</c> the value.</param>
        internal void SetChildRows(bool value)
        {
            for (var index = 0; index < this._rows.Count; index++)
            {
                this._rows[index].IsChildRow = value;
            }
        }

        /// <summary>
        ///     Sets the value.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="value">The value.</param>
        internal void SetValue(int rowIndex, int columnIndex, object value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (this._columns[columnIndex] == null)
            {
                throw new ArgumentOutOfRangeException("columnIndex");
            }

            var creatingRow = false;
            DataRow dataRow = null;
            // On an empty table any non-negative rowIndex creates the first row, so rowIndex 5 on
            // an empty table fills row 0. Otherwise rowIndex equal to Count appends one row, and
            // anything larger throws.
            if (this._rows.Count == 0)
            {
                dataRow = this.NewRow();
                creatingRow = true;
            }
            else if (rowIndex == this._rows.Count)
            {
                dataRow = this.NewRow();
                creatingRow = true;
            }
            else if (rowIndex > this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }
            else
            {
                dataRow = this._rows[rowIndex];
            }

            // A null value leaves an existing field untouched. A row being created is still
            // appended, just without this field set.
            if (value != null)
            {
                dataRow.SetValue(columnIndex, value);
            }

            // The new row joins the collection only after its value is set, so collection
            // listeners see it already filled.
            if (creatingRow)
            {
                this._rows.Add(dataRow);
            }
        }

        /// <summary>
        ///     Sets the value.
        /// </summary>
        /// <param name="rowIndex">Index of the row.</param>
        /// <param name="columnName">Name of the column.</param>
        /// <param name="value">The value.</param>
        public void SetValue(int rowIndex, string columnName, object value)
        {
            if (rowIndex < 0)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }

            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }

            // An unknown column is created from the runtime type of value, so value must not be
            // null when the column does not exist yet. Adding the column raises the schema "Add"
            // change, which gives every existing row the new field.
            var dataColumn = this._columns[columnName];
            if (dataColumn == null)
            {
                dataColumn = new DataColumn(columnName, value.GetType());
                this._columns.Add(dataColumn);
            }

            var creatingRow = false;
            DataRow dataRow = null;
            if (this._rows.Count == 0)
            {
                dataRow = this.NewRow();
                creatingRow = true;
            }
            else if (rowIndex == this._rows.Count)
            {
                dataRow = this.NewRow();
                creatingRow = true;
            }
            else if (rowIndex > this._rows.Count)
            {
                throw new ArgumentOutOfRangeException("rowIndex");
            }
            else
            {
                dataRow = this.Rows[rowIndex];
            }

            dataRow.SetValue(columnName, value);
            if (creatingRow)
            {
                this._rows.Add(dataRow);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Creates the empty schema of the table.
        /// </summary>
        private void CreateSchema()
        {
            this._schema = new XElement(xs + "element");
            this._schema.Add(new XAttribute("name", string.Empty));
            var complexType = new XElement(xs + "complexType");
            this._schema.Add(complexType);
            var sequence = new XElement(xs + "sequence");
            complexType.Add(sequence);
        }

        /// <summary>
        ///     Called when the value of a property changes.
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
            // Stops at the first row in error. An empty table has no errors.
            var hasErrors = false;
            for (var index = 0; index < this._rows.Count; index++)
            {
                if (this._rows[index].HasErrors)
                {
                    hasErrors = true;
                    break;
                }
            }

            // Both properties are raised, and only when the flag actually flips, so bindings on
            // either name refresh without repeated notifications.
            if (this._hasErrors != hasErrors)
            {
                this._hasErrors = hasErrors;
                this.OnPropertyChanged("HasErrors");
                this.OnPropertyChanged("HasNoErrors");
            }
        }

        /// <summary>
        ///     Renames the schema.
        /// </summary>
        /// <param name="dataSetName">New name schema.</param>
        private void RenameSchema(string dataSetName)
        {
            this._schema.Attribute("name").Value = dataSetName;
        }

        /// <summary>
        ///     Datas the column collection_ schema changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataSetEventArgs" /> instance containing the event data.</param>
        private void DataColumnCollection_SchemaChanged(object sender, DataSetEventArgs e)
        {
            // Command strings must match exactly; any other command is ignored.
            switch (e.Command)
            {
                case "Add":
                    // A column whose element is already in the schema, as with the schema
                    // constructor, is not appended again. This keeps one element per column name.
                    if (DataSet.GetColumnSchema(this._schema, e.Column.ColumnName) == null)
                    {
                        this._schema.Element(xs + "complexType").Element(xs + "sequence").Add(e.Column.Schema);
                    }

                    for (var index = 0; index < this._rows.Count; index++)
                    {
                        // Existing rows get a field at the new column's Index, so Index must be
                        // set before the column is added.
                        this._rows[index].AddDataField(e.Column.Index);
                    }

                    break;

                case "ChangeType":
                    for (var index = 0; index < this._rows.Count; index++)
                    {
                        // Every row converts its field for this column to the proposed type.
                        this._rows[index].ItemArray[e.Column.ColumnName].ChangeType(e.ProposedValue);
                    }

                    break;

                case "NullValue":
                    for (var index = 0; index < this._rows.Count; index++)
                    {
                        this._rows[index].ItemArray[e.Column.ColumnName].RecalculateErrors();
                    }

                    break;

                case "Remove":
                    // Detaches the column's element from the table schema before the row fields
                    // are removed.
                    e.Column.Schema.Remove();
                    for (var index = 0; index < this._rows.Count; index++)
                    {
                        this._rows[index].Remove(e.Column.ColumnName);
                    }

                    break;
            }
        }

        /// <summary>
        ///     Datas the row collection_ another row was selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataSetEventArgs" /> instance containing the event data.</param>
        private void DataRowCollection_AnotherRowWasSelected(object sender, DataSetEventArgs e)
        {
            var collection = (DataRowCollection)sender;
            for (var index = 0; index < collection.Count; index++)
            {
                // Pending edits on any row are ended before the selection change travels on, so
                // edits are committed when another row becomes selected.
                if (collection[index].InEditMode)
                {
                    collection[index].EndEdit();
                }
            }

            if (this.AnotherRowWasSelected != null)
            {
                // The row collection, not the table, stays the sender when forwarded.
                this.AnotherRowWasSelected(sender, e);
            }
        }

        /// <summary>
        ///     Datas the row collection_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void DataRowCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any name containing "HasError" is absorbed here. The table recomputes its own flag
            // and raises HasErrors and HasNoErrors itself, only on a flip, instead of forwarding
            // each row's notice.
            if (e.PropertyName.Contains("HasError"))
            {
                this.RecalculateErrors();
                return;
            }

            if (this.PropertyChanged != null)
            {
                // Other changes are forwarded with the table as sender.
                this.PropertyChanged(this, e);
            }
        }

        #endregion
    }
}
