/*
 * Row and row-list types for an in-memory, table-shaped data model with change tracking and
 * validation. A DataRow owns one DataField per table column and listens to its field collection,
 * so value changes start edit mode and error changes rebuild its error list. The row state moves
 * among Detached, Added, Modified, Unchanged and Deleted as edits start, end, are accepted or
 * rejected. DataRowCollection stores rows, stamps their index and, when owned by a table, their
 * Added state, and relays deletion, selection and error notifications upward. Deleting an Added
 * row raises RowDeleted so its collection drops it, and selected rows are gathered in a second
 * collection created on demand.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;


namespace Valrotia.Data
{
    /// <summary>
    /// Holds one DataField per column of its table in column order, plus a row state and row
    /// version that HasChanges and the versioned indexers read. Unless Locked is set, field value
    /// events drive edit mode and field property events drive the error list.
    /// </summary>
    public class DataRow : INotifyPropertyChanged
    {
        private DataFieldCollection _fields;
        private int _index;
        private bool _inEditMode;
        private bool _isChildRow;
        /// <summary>
        /// Field whose edit is in progress. When a different field starts changing, this one is
        /// ended first, so the row's tracking leaves at most one field mid-edit.
        /// </summary>
        private DataField _lastEditedDataField;
        /// <summary>
        /// When true, the field-changing handler does nothing: no error recalculation, no BeginEdit
        /// and no last-field tracking.
        /// </summary>
        private bool _locked;
        /// <summary>
        /// Fields whose HasError is true, rebuilt in column order by RecalculateErrors.
        /// </summary>
        private ObservableCollection<DataField> _rowErrors;
        private DataRowState _state;
        private DataRowVersion _rowVersion;
        private bool _selected;
        private DataTable _table;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised when the row must be physically removed. DataRowCollection handles it by removing
        /// the row from itself.
        /// </summary>
        internal event EventHandler<EventArgs> RowDeleted;
        /// <summary>
        /// Raised on every Selected assignment, even when the value does not change.
        /// </summary>
        internal event EventHandler<EventArgs> RowSelected;

        /// <summary>
        /// A new row starts Detached with the Proposed version. The field collection's events are
        /// wired here, before any field exists.
        /// </summary>
        private DataRow()
        {
            _state = DataRowState.Detached;
            _rowVersion = DataRowVersion.Proposed;
            _fields = new DataFieldCollection();
            _fields.FieldValueChanging += new EventHandler<DataSetEventArgs>(DataFieldCollection_FieldValueChanging);
            _fields.PropertyChanged += new PropertyChangedEventHandler(DataFieldCollection_PropertyChanged);
            _rowErrors = new ObservableCollection<DataField>();
        }

        /// <summary>
        /// Adds one field per table column, so field i lines up with column i. Positional access
        /// and the required-column check in DataRowCollection.Add both depend on this.
        /// </summary>
        internal DataRow(DataTable table) : this()
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            _table = table;
            for (int i = 0; i < _table.Columns.Count; i++)
            {
                AddDataField(i);
            }
        }

        ~DataRow()
        {
            _fields = null;
            _rowErrors = null;
            _table = null;
        }

        /// <summary>
        /// True only for Added, Deleted and Modified. A Detached row, or an Unchanged one after
        /// AcceptChanges, reports no changes.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                if (((_state != DataRowState.Added) && (_state != DataRowState.Deleted)) && (_state != DataRowState.Modified))
                {
                    return false;
                }
                return true;
            }
        }

        public bool HasErrors
        {
            get
            {
                return (_rowErrors.Count > 0);
            }
        }

        /// <summary>
        /// Inverse of HasErrors for bindings. RecalculateErrors raises change notifications for
        /// both names together.
        /// </summary>
        public bool HasNoErrors
        {
            get
            {
                return (_rowErrors.Count == 0);
            }
        }

        /// <summary>
        /// Set by DataRowCollection.Add to that collection's count at the moment of adding.
        /// Negative values throw.
        /// </summary>
        internal int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                _index = value;
            }
        }

        internal bool InEditMode
        {
            get
            {
                return _inEditMode;
            }
        }

        internal bool IsChildRow
        {
            get
            {
                return _isChildRow;
            }
            set
            {
                _isChildRow = value;
            }
        }

        public DataFieldCollection ItemArray
        {
            get
            {
                return _fields;
            }
        }

        internal bool Locked
        {
            get
            {
                return _locked;
            }
            set
            {
                _locked = value;
            }
        }

        public ObservableCollection<DataField> RowErrors
        {
            get
            {
                return _rowErrors;
            }
        }

        internal DataRowState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
            }
        }

        internal DataRowVersion RowVersion
        {
            get
            {
                return _rowVersion;
            }
            set
            {
                _rowVersion = value;
            }
        }

        internal bool Selected
        {
            get
            {
                return _selected;
            }
            // Every assignment notifies RowSelected, and the owning collection adds the row to or
            // removes it from its selected rows.
            set
            {
                _selected = value;
                if (RowSelected != null)
                {
                    RowSelected(this, new EventArgs());
                }
            }
        }

        internal DataTable Table
        {
            get
            {
                return _table;
            }
        }

        /// <summary>
        /// Builds an id from the hash of the table name followed by every column name. A negative
        /// hash is made positive and prefixed "T0", and any other hash gets "T1", so hash -42 gives
        /// "T042" and 42 gives "T142".
        /// </summary>
        internal string TypeId
        {
            get
            {
                StringBuilder builder = new StringBuilder();
                builder.Append(_table.TableName);
                for (int i = 0; i < _fields.Count; i++)
                {
                    builder.Append(_fields[i].ColumnName);
                }
                int num2 = builder.ToString().GetHashCode();
                if (num2 < 0)
                {
                    num2 = -1 * num2;
                    return ("T0" + num2.ToString(CultureInfo.InvariantCulture));
                }
                return ("T1" + num2.ToString(CultureInfo.InvariantCulture));
            }
        }
        
        /// <summary>
        /// Reads and writes go straight to the field's Value at that position.
        /// </summary>
        public object this[int columnIndex]
        {
            get
            {
                return _fields[columnIndex].Value;
            }
            set
            {
                _fields[columnIndex].Value = value;
            }
        }

        /// <summary>
        /// Picks which of the field's stored values to return. Default resolves from the row state:
        /// Detached gives Proposed, Added and Modified give Current, Unchanged gives Original, and
        /// Deleted throws.
        /// </summary>
        public object this[int columnIndex, DataRowVersion version]
        {
            get
            {
                switch (version)
                {
                    case DataRowVersion.Original:
                        {
                            return _fields[columnIndex].OriginalValue;
                        }
                    case DataRowVersion.Current:
                        {
                            return _fields[columnIndex].CurrentValue;
                        }
                    case DataRowVersion.Proposed:
                        {
                            return _fields[columnIndex].ProposedValue;
                        }
                    case DataRowVersion.Default:
                        {
                            switch (_state)
                            {
                                case DataRowState.Detached:
                                    {
                                        return _fields[columnIndex].ProposedValue;
                                    }
                                case DataRowState.Added:
                                    {
                                        return _fields[columnIndex].CurrentValue;
                                    }
                                case DataRowState.Modified:
                                    {
                                        return _fields[columnIndex].CurrentValue;
                                    }
                                case DataRowState.Deleted:
                                    {
                                        throw new InvalidOperationException("Can't get value from deleted row");
                                    }
                                case DataRowState.Unchanged:
                                    {
                                        return _fields[columnIndex].OriginalValue;
                                    }
                            }
                            throw new InvalidOperationException("Unrecognized row state");
                        }
                }
                throw new InvalidOperationException("Unrecognized row version");
            }
        }

        /// <summary>
        /// Matches column names case-insensitively under the invariant culture, so "id" finds a
        /// column named "ID". The first match wins, and an unknown name throws.
        /// </summary>
        public object this[string columnName]
        {
            get
            {
                for (int i = 0; i < _fields.Count; i++)
                {
                    if (_fields[i].ColumnName.ToUpper(CultureInfo.InvariantCulture).Equals(columnName.ToUpper(CultureInfo.InvariantCulture)))
                    {
                        return _fields[i].Value;
                    }
                }
                throw new InvalidOperationException("Column doesn't exist");
            }
            set
            {
                for (int i = 0; i < _fields.Count; i++)
                {
                    if (_fields[i].ColumnName.ToUpper(CultureInfo.InvariantCulture).Equals(columnName.ToUpper(CultureInfo.InvariantCulture)))
                    {
                        _fields[i].Value = value;
                        return;
                    }
                }
                throw new InvalidOperationException("Column doesn't exist");
            }
        }

        /// <summary>
        /// Unlike the single-argument string indexer, this one compares names with == and is
        /// case-sensitive. Its Default mapping follows the same state rules as the integer version.
        /// </summary>
        public object this[string columnName, DataRowVersion version]
        {
            get
            {
                for (int i = 0; i < _fields.Count; i++)
                {
                    if (_fields[i].ColumnName == columnName)
                    {
                        switch (version)
                        {
                            case DataRowVersion.Original:
                                {
                                    return _fields[i].OriginalValue;
                                }
                            case DataRowVersion.Current:
                                {
                                    return _fields[i].CurrentValue;
                                }
                            case DataRowVersion.Proposed:
                                {
                                    return _fields[i].ProposedValue;
                                }
                            case DataRowVersion.Default:
                                switch (_state)
                                {
                                    case DataRowState.Detached:
                                        {
                                            return _fields[i].ProposedValue;
                                        }
                                    case DataRowState.Added:
                                        {
                                            return _fields[i].CurrentValue;
                                        }
                                    case DataRowState.Modified:
                                        {
                                            return _fields[i].CurrentValue;
                                        }
                                    case DataRowState.Deleted:
                                        {
                                            throw new InvalidOperationException("Can't get value from deleted row");
                                        }
                                    case DataRowState.Unchanged:
                                        {
                                            return _fields[i].OriginalValue;
                                        }
                                }
                                throw new InvalidOperationException("Unrecognized row state");
                            default:
                                throw new InvalidOperationException("Unrecognized row version");
                        }
                    }
                }
                throw new InvalidOperationException("Column doesn't exist");
            }
        }

        /// <summary>
        /// Commits the row: it becomes Unchanged with the Original version, leaves edit mode, and
        /// each field accepts its own changes.
        /// </summary>
        public void AcceptChanges()
        {
            _state = DataRowState.Unchanged;
            _rowVersion = DataRowVersion.Original;
            _inEditMode = false;
            for (int i = 0; i < _fields.Count; i++)
            {
                _fields[i].AcceptChanges();
            }
        }

        /// <summary>
        /// Requires _table to be set. It creates the field for column index and returns what the
        /// field collection's Add returns.
        /// </summary>
        internal DataField AddDataField(int index)
        {
            DataField field = new DataField(index, this);
            // A null column default is skipped, so the field keeps its initial value.
            if (_table.Columns[index].DefaultValue != null)
            {
                field.Value = _table.Columns[index].DefaultValue;
            }
            return _fields.Add(field);
        }

        /// <summary>
        /// Does nothing if the row is already in edit mode.
        /// </summary>
        public void BeginEdit()
        {
            if (!_inEditMode)
            {
                _inEditMode = true;
                // Only Unchanged rows become Modified. An Added or Detached row keeps its state,
                // so it is still treated as new.
                if (_state == DataRowState.Unchanged)
                {
                    SetModified();
                }
            }
        }

        /// <summary>
        /// Each field rolls back its pending edit, but a Modified state set by BeginEdit is left in
        /// place.
        /// </summary>
        public void CancelEdit()
        {
            for (int i = 0; i < _fields.Count; i++)
            {
                _fields[i].CancelEdit();
            }
            _inEditMode = false;
        }

        /// <summary>
        /// Clones this row into another table through table.NewRow and that table's Rows.Add.
        /// </summary>
        internal void Copy(DataTable table)
        {
            DataRow row = table.NewRow();
            for (int i = 0; i < _fields.Count; i++)
            {
                // Copies by position, so the target table's rows need at least as many fields as
                // this row has.
                _fields[i].Copy(row._fields[i]);
            }
            // Fields are filled before Add because Add rejects nulls in required columns. A
            // table-owned collection's Add also ends edit mode and forces Added/Current, so the
            // edit flag, last edited field, state and version are copied afterwards.
            table.Rows.Add(row);
            row._inEditMode = _inEditMode;
            row._lastEditedDataField = _lastEditedDataField;
            // Rebuilds the copy's error list from its copied fields.
            row.RecalculateErrors();
            row._state = _state;
            row._rowVersion = _rowVersion;
        }

        /// <summary>
        /// An Added row was never accepted, so it is removed outright through RowDeleted. Any other
        /// row stays in its collection and is marked Deleted.
        /// </summary>
        public void Delete()
        {
            if (_state == DataRowState.Added)
            {
                OnRowDeleted();
            }
            else
            {
                _state = DataRowState.Deleted;
            }
        }

        /// <summary>
        /// Lets the caller choose removal or marking, whatever the current state.
        /// </summary>
        internal void Delete(bool physicalDeletion)
        {
            if (physicalDeletion)
            {
                OnRowDeleted();
            }
            else
            {
                _state = DataRowState.Deleted;
            }
        }

        /// <summary>
        /// Each field commits its pending edit and the row leaves edit mode. The row state is not
        /// changed.
        /// </summary>
        public void EndEdit()
        {
            for (int i = 0; i < _fields.Count; i++)
            {
                _fields[i].EndEdit();
            }
            _inEditMode = false;
        }

        public object GetBindableData(Connector connector)
        {
             return connector.GetBindableData(this, true);
        }

        /// <summary>
        /// The typed readers share one pattern. The name must be non-empty and known to the table,
        /// an empty-string value reads as null, and anything else goes through Convert.ChangeType
        /// with the invariant culture. For example, "12.5" yields 12.5 as a decimal or double but
        /// throws FormatException as an int.
        /// </summary>
        public void GetValue(string columnName, out bool? value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (_table.Columns[columnName] == null)
            {
                throw new ArgumentOutOfRangeException("columnName");
            }
            // Only an empty string maps to null. A stored null reaches Convert.ChangeType, which
            // throws InvalidCastException for value types.
            if ((this[columnName] is string) && string.IsNullOrEmpty((string)this[columnName]))
            {
                value = null;
            }
            else
            {
                value = new bool?((bool)Convert.ChangeType(this[columnName], typeof(bool), CultureInfo.InvariantCulture));
            }
        }

        public void GetValue(string columnName, out decimal? value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (_table.Columns[columnName] == null)
            {
                throw new ArgumentOutOfRangeException("columnName");
            }
            if ((this[columnName] is string) && string.IsNullOrEmpty((string)this[columnName]))
            {
                value = null;
            }
            else
            {
                value = new decimal?((decimal)Convert.ChangeType(this[columnName], typeof(decimal), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Reads back the yyyy-MM-ddTHH:mm:ss text that SetValue stores for DateTime values.
        /// </summary>
        public void GetValue(string columnName, out DateTime? value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (_table.Columns[columnName] == null)
            {
                throw new ArgumentOutOfRangeException("columnName");
            }
            if ((this[columnName] is string) && string.IsNullOrEmpty((string)this[columnName]))
            {
                value = null;
            }
            else
            {
                value = new DateTime?((DateTime)Convert.ChangeType(this[columnName], typeof(DateTime), CultureInfo.InvariantCulture));
            }
        }

        public void GetValue(string columnName, out double? value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (_table.Columns[columnName] == null)
            {
                throw new ArgumentOutOfRangeException("columnName");
            }
            if ((this[columnName] is string) && string.IsNullOrEmpty((string)this[columnName]))
            {
                value = null;
            }
            else
            {
                value = new double?((double)Convert.ChangeType(this[columnName], typeof(double), CultureInfo.InvariantCulture));
            }
        }

        public void GetValue(string columnName, out int? value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (_table.Columns[columnName] == null)
            {
                throw new ArgumentOutOfRangeException("columnName");
            }
            if ((this[columnName] is string) && string.IsNullOrEmpty((string)this[columnName]))
            {
                value = null;
            }
            else
            {
                value = new int?((int)Convert.ChangeType(this[columnName], typeof(int), CultureInfo.InvariantCulture));
            }
        }

        public void GetValue(string columnName, out long? value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (_table.Columns[columnName] == null)
            {
                throw new ArgumentOutOfRangeException("columnName");
            }
            if ((this[columnName] is string) && string.IsNullOrEmpty((string)this[columnName]))
            {
                value = null;
            }
            else
            {
                value = new long?((long)Convert.ChangeType(this[columnName], typeof(long), CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Unlike the typed readers, an empty string comes back as is, and only null maps to null.
        /// </summary>
        public void GetValue(string columnName, out string value)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }
            if (_table.Columns[columnName] == null)
            {
                throw new ArgumentOutOfRangeException("columnName");
            }
            value = (this[columnName] == null) ? null : this[columnName].ToString();
        }

        /// <summary>
        /// Serializes the row as one XML element. Uncompressed output uses the table and column
        /// names; compressed output uses "_" plus the table position and "_" plus the column index.
        /// </summary>
        internal XElement GetXmlData(bool compressed, int tablePosition)
        {
            XElement element2;
            if (compressed)
            {
                element2 = new XElement("_" + tablePosition.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                element2 = new XElement(_table.TableName);
            }
            XElement content = null;
            for (int i = 0; i < _fields.Count; i++)
            {
                // Null fields are left out entirely, so compressed child names carry the column
                // index rather than the child's order. With table position 2 and values "a", null,
                // "c", the result is <_2><_0>a</_0><_2>c</_2></_2>.
                if (_fields[i].Value != null)
                {
                    if (compressed)
                    {
                        content = new XElement("_" + i.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        content = new XElement(_fields[i].ColumnName);
                    }
                    // The field's UseCurrentCulture flag is switched off while its Value is read
                    // for the text.
                    _fields[i].UseCurrentCulture = false;
                    content.Value = _fields[i].Value.ToString();
                    element2.Add(content);
                }
                // This runs for every field, including skipped null ones, so each field ends with
                // the flag set to true.
                _fields[i].UseCurrentCulture = true;
            }
            return element2;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnRowDeleted()
        {
            if (RowDeleted != null)
            {
                RowDeleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// Rebuilds the error list from scratch. Because the list is an ObservableCollection, the
        /// Clear and Add calls raise their own collection notifications.
        /// </summary>
        private void RecalculateErrors()
        {
            int count = _rowErrors.Count;
            _rowErrors.Clear();
            for (int i = 0; i < _fields.Count; i++)
            {
                if (_fields[i].HasError)
                {
                    _rowErrors.Add(_fields[i]);
                }
            }
            // Property notifications fire only when the count changes. Two errors replaced by two
            // different errors raise none.
            if (_rowErrors.Count != count)
            {
                OnPropertyChanged("HasErrors");
                OnPropertyChanged("HasNoErrors");
            }
        }

        /// <summary>
        /// Reverts only a Modified row to Unchanged; Added and Deleted rows keep their state. Then
        /// edit mode ends and every field rejects its pending changes.
        /// </summary>
        public void RejectChanges()
        {
            if (_state == DataRowState.Modified)
            {
                _state = DataRowState.Unchanged;
                // If the row has a field named "RowState", that field is set to the state's name
                // and accepted.
                DataField field = _fields["RowState"];
                if (field != null)
                {
                    field.Value = _state.ToString();
                    field.AcceptChanges();
                    // If writing the field raises FieldValueChanging, the handler's BeginEdit
                    // turns this Unchanged row back into Modified, so the state is set again after
                    // the write.
                    _state = DataRowState.Unchanged;
                }
                _rowVersion = DataRowVersion.Original;
            }
            _inEditMode = false;
            for (int i = 0; i < _fields.Count; i++)
            {
                _fields[i].RejectChanges();
            }
        }

        internal void Remove(string fieldName)
        {
            _fields.Remove(fieldName);
        }

        /// <summary>
        /// Marks the row Modified with the Current version, whatever its prior state. Added rows
        /// also go through this.
        /// </summary>
        public void SetModified()
        {
            _state = DataRowState.Modified;
            _rowVersion = DataRowVersion.Current;
        }

        /// <summary>
        /// Stores every value as text. Null stays null, DateTime values become yyyy-MM-ddTHH:mm:ss
        /// in the invariant culture, and other values use ToString().
        /// </summary>
        internal void SetValue(int columnIndex, object value)
        {
            if (value == null)
            {
                this[columnIndex] = null;
            }
            else if (value.GetType().FullName.Contains("DateTime"))
            {
                this[columnIndex] = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss}", new object[] { value });
            }
            else
            {
                this[columnIndex] = value.ToString();
            }
        }

        public void SetValue(string columnName, object value)
        {
            if (value == null)
            {
                this[columnName] = null;
            }
            else if (value.GetType().FullName.Contains("DateTime"))
            {
                this[columnName] = string.Format(CultureInfo.InvariantCulture, "{0:yyyy-MM-ddTHH:mm:ss}", new object[] { value });
            }
            else
            {
                this[columnName] = value.ToString();
            }
        }

        /// <summary>
        /// Reacts to a field about to change, unless the row is Locked. It rebuilds errors, enters
        /// edit mode (an Unchanged row becomes Modified) and tracks which field is being edited.
        /// </summary>
        private void DataFieldCollection_FieldValueChanging(object sender, DataSetEventArgs e)
        {
            if (!_locked)
            {
                RecalculateErrors();
                BeginEdit();
                DataField field = (DataField)sender;
                if (_lastEditedDataField == null)
                {
                    _lastEditedDataField = field;
                }
                else if (_lastEditedDataField.Index != field.Index)
                {
                    if (_lastEditedDataField.InEditMode)
                    {
                        _lastEditedDataField.EndEdit();
                    }
                    _lastEditedDataField = field;
                }
            }
        }

        /// <summary>
        /// Any property name containing "HasError" triggers an error rebuild. Every field property
        /// change is then re-raised with the row as sender.
        /// </summary>
        private void DataFieldCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Contains("HasError"))
            {
                RecalculateErrors();
            }
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
    }
    
    /// <summary>
    /// Row list used both as a table's rows and, with _ownerIsDataTable false, as the selected-rows
    /// list. Deletion, selection and error events from the rows it holds come back through it.
    /// </summary>
    public class DataRowCollection : Collection<DataRow>
    {
        /// <summary>
        /// When true, Add ends the row's edit and marks it Added/Current. The selected-rows list
        /// uses false, so selecting a row leaves its state alone.
        /// </summary>
        private bool _ownerIsDataTable;
        /// <summary>
        /// Null until the first RowSelected event arrives, then created lazily.
        /// </summary>
        private DataRowCollection _selectedRows;
        internal event EventHandler<DataSetEventArgs> AnotherRowWasSelected;
        internal event PropertyChangedEventHandler PropertyChanged;

        internal DataRowCollection(bool ownerIsDataTable)
        {
            _ownerIsDataTable = ownerIsDataTable;
        }

        internal DataRowCollection SelectedRows
        {
            get
            {
                return _selectedRows;
            }
        }

        /// <summary>
        /// Checks required columns, stamps the index, applies table-owner state, subscribes to the
        /// row's events and appends it.
        /// </summary>
        public DataRow Add(DataRow dataRow)
        {
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }
            // Walks the table's columns by position against the row's fields. A null value in a
            // column with AllowDBNull false throws before anything is changed.
            for (int i = 0; i < dataRow.Table.Columns.Count; i++)
            {
                if (!dataRow.Table.Columns[i].AllowDBNull && (dataRow.ItemArray[i].Value == null))
                {
                    throw new InvalidOperationException("Value cannot be null inside required \"" + dataRow.Table.Columns[i].ColumnName + "\" field");
                }
            }
            // The index is the count before appending, so rows added in turn get 0, 1, 2 and so
            // on.
            dataRow.Index = base.Count;
            if (_ownerIsDataTable)
            {
                dataRow.EndEdit();
                dataRow.State = DataRowState.Added;
                dataRow.RowVersion = DataRowVersion.Current;
            }
            // A row in the selected-rows list is also subscribed by that list, so a physical
            // delete removes it from both collections.
            dataRow.PropertyChanged += new PropertyChangedEventHandler(DataRow_PropertyChanged);
            dataRow.RowDeleted += new EventHandler<EventArgs>(DataRow_RowDeleted);
            dataRow.RowSelected += new EventHandler<EventArgs>(DataRow_RowSelected);
            base.Add(dataRow);
            // A row that already has errors is announced at once, so listeners need not wait for
            // the next change.
            if (dataRow.HasErrors)
            {
                DataRow_PropertyChanged(dataRow, new PropertyChangedEventArgs("HasErrors"));
            }
            return dataRow;
        }

        /// <summary>
        /// Unsubscribes from every row before clearing. Because this hides the base method instead
        /// of overriding it, it runs only when called through a DataRowCollection reference.
        /// </summary>
        public new void Clear()
        {
            for (int i = 0; i < base.Count; i++)
            {
                DataRow dataRow = base[i];
                this.PrepareForRemoving(dataRow);
            }
            base.Clear();
        }

        /// <summary>
        /// A freshly created delegate removes the earlier subscription because delegates compare
        /// equal when they share the same target and method.
        /// </summary>
        private void PrepareForRemoving(DataRow dataRow)
        {
            dataRow.RowDeleted -= new EventHandler<EventArgs>(DataRow_RowDeleted);
            dataRow.RowSelected -= new EventHandler<EventArgs>(DataRow_RowSelected);
            dataRow.PropertyChanged -= new PropertyChangedEventHandler(DataRow_PropertyChanged);
        }

        public new void Remove(DataRow dataRow)
        {
            this.PrepareForRemoving(dataRow);
            base.Remove(dataRow);
        }

        /// <summary>
        /// Reached from Delete on an Added row, or from Delete(true).
        /// </summary>
        private void DataRow_RowDeleted(object sender, EventArgs e)
        {
            Remove((DataRow)sender);
        }

        /// <summary>
        /// Only error-related names are forwarded, with the collection as sender.
        /// </summary>
        private void DataRow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((this.PropertyChanged != null) && e.PropertyName.Contains("HasError"))
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// The selected-rows list follows the row's Selected flag, adding the row when true and
        /// removing it when false.
        /// </summary>
        private void DataRow_RowSelected(object sender, EventArgs e)
        {
            if (_selectedRows == null)
            {
                _selectedRows = new DataRowCollection(false);
            }
            DataRow item = (DataRow)sender;
            if (item.Selected)
            {
                _selectedRows.Add(item);
            }
            else
            {
                _selectedRows.Remove(item);
            }
            // Fires only while at least one row remains selected, with the list as sender and the
            // first selected row's table name. Deselecting the last row raises nothing.
            if ((_selectedRows.Count > 0) && (AnotherRowWasSelected != null))
            {
                AnotherRowWasSelected(_selectedRows, new DataSetEventArgs
                {
                    DataTableName = _selectedRows[0].Table.TableName
                });
            }
        }
    }
}
