using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace Valrotia.Data
{
    /// <summary>
    /// One value of a row, held as its column's type in three versions: Original (last accepted),
    /// Current (last ended edit) and Proposed (the edit in progress). A value set as text is
    /// converted to the column's type, with the current culture or, while UseCurrentCulture is
    /// off, the invariant one; an empty text reads as null for columns that are not strings.
    /// </summary>
    public class DataField : INotifyPropertyChanged
    {
        private bool _hasError;
        private bool _inEditMode;
        private int _index;
        private object _currentValue;
        private object _originalValue;
        private object _proposedValue;
        private DataRow _row;
        private bool _useCurrentCulture = true;

        internal DataField(int index, DataRow row)
        {
            _index = index;
            _row = row;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        internal event EventHandler<DataSetEventArgs> FieldValueChanging;

        public string ColumnName
        {
            get { return Column.ColumnName; }
        }

        public object CurrentValue
        {
            get { return _currentValue; }
        }

        public bool HasError
        {
            get { return _hasError; }
        }

        internal int Index
        {
            get { return _index; }
        }

        internal bool InEditMode
        {
            get { return _inEditMode; }
        }

        public object OriginalValue
        {
            get { return _originalValue; }
        }

        public object ProposedValue
        {
            get { return _proposedValue; }
        }

        /// <summary>
        /// The name of the column's type, such as "Int32" or "String".
        /// </summary>
        public string TypeName
        {
            get { return Column.DataType.Name; }
        }

        internal bool UseCurrentCulture
        {
            get { return _useCurrentCulture; }
            set { _useCurrentCulture = value; }
        }

        /// <summary>
        /// While UseCurrentCulture is off the value reads as invariant text, the form the XML
        /// holds.
        /// </summary>
        public object Value
        {
            get
            {
                var value = _inEditMode ? _proposedValue : _currentValue;
                if (_useCurrentCulture || value == null)
                {
                    return value;
                }

                if (value is DateTime)
                {
                    return ((DateTime)value).ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                }

                return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            set
            {
                var converted = Convert(value, Column.DataType);
                if (FieldValueChanging != null)
                {
                    FieldValueChanging(this, new DataSetEventArgs { Column = Column, ProposedValue = converted });
                }

                _inEditMode = true;
                _proposedValue = converted;
                OnPropertyChanged("Value");
                RecalculateErrors();
            }
        }

        private DataColumn Column
        {
            get { return _row.Table.Columns[_index]; }
        }

        public void AcceptChanges()
        {
            EndEdit();
            _originalValue = _currentValue;
        }

        public void CancelEdit()
        {
            _proposedValue = _currentValue;
            _inEditMode = false;
        }

        /// <summary>
        /// Converts every version of the value to the column's new type.
        /// </summary>
        internal void ChangeType(object proposedType)
        {
            var type = (Type)proposedType;
            _originalValue = Convert(_originalValue, type);
            _currentValue = Convert(_currentValue, type);
            _proposedValue = Convert(_proposedValue, type);
        }

        internal void Copy(DataField target)
        {
            target._originalValue = _originalValue;
            target._currentValue = _currentValue;
            target._proposedValue = _proposedValue;
            target._inEditMode = _inEditMode;
            target._hasError = _hasError;
        }

        public void EndEdit()
        {
            if (_inEditMode)
            {
                _currentValue = _proposedValue;
                _inEditMode = false;
            }
        }

        /// <summary>
        /// A field is in error while it holds null in a column that does not allow it.
        /// </summary>
        internal void RecalculateErrors()
        {
            var hasError = Value == null && !Column.AllowDBNull;
            if (hasError != _hasError)
            {
                _hasError = hasError;
                OnPropertyChanged("HasError");
            }
        }

        public void RejectChanges()
        {
            _currentValue = _originalValue;
            _proposedValue = _originalValue;
            _inEditMode = false;
            RecalculateErrors();
        }

        private object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
            {
                return value;
            }

            var culture = _useCurrentCulture ? CultureInfo.CurrentCulture : CultureInfo.InvariantCulture;
            if (value is string && ((string)value).Length == 0 && type != typeof(string))
            {
                return null;
            }

            return System.Convert.ChangeType(value, type, culture);
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// The fields of a row in column order. Names are matched ignoring case; an unknown name gives
    /// null.
    /// </summary>
    public class DataFieldCollection : Collection<DataField>
    {
        internal event EventHandler<DataSetEventArgs> FieldValueChanging;

        internal event PropertyChangedEventHandler PropertyChanged;

        public DataField this[string columnName]
        {
            get
            {
                foreach (var field in this)
                {
                    if (string.Equals(field.ColumnName, columnName, StringComparison.OrdinalIgnoreCase))
                    {
                        return field;
                    }
                }

                return null;
            }
        }

        internal new DataField Add(DataField field)
        {
            field.FieldValueChanging += Field_FieldValueChanging;
            field.PropertyChanged += Field_PropertyChanged;
            base.Add(field);
            return field;
        }

        internal void Remove(string fieldName)
        {
            var field = this[fieldName];
            if (field == null)
            {
                return;
            }

            field.FieldValueChanging -= Field_FieldValueChanging;
            field.PropertyChanged -= Field_PropertyChanged;
            base.Remove(field);
        }

        private void Field_FieldValueChanging(object sender, DataSetEventArgs e)
        {
            if (FieldValueChanging != null)
            {
                FieldValueChanging(sender, e);
            }
        }

        private void Field_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(sender, e);
            }
        }
    }
}
