using System;

namespace Valrotia.Data
{
    /// <summary>
    /// A record of a bound list over one data row; its columns are reached by name.
    /// </summary>
    public class BindableObject
    {
        private DataRow _dataRow;
        private bool _isNewRecord;

        public BindableObject(DataRow dataRow, bool isNewRecord)
        {
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }

            _dataRow = dataRow;
            _isNewRecord = isNewRecord;
        }

        internal event EventHandler<EventArgs> DeleteFromCollection;

        internal event EventHandler<EventArgs> RemoveFromCollection;

        public object this[string columnName]
        {
            get { return _dataRow[columnName]; }
            set { _dataRow[columnName] = value; }
        }

        public bool GetSelected()
        {
            return _dataRow.Selected;
        }

        public void SetDeleted()
        {
            _dataRow.Delete();
        }

        /// <summary>
        /// A new record leaves its table and its list when rejected.
        /// </summary>
        public void RejectChanges()
        {
            _dataRow.RejectChanges();
            if (_isNewRecord)
            {
                _dataRow.Delete(true);
                if (RemoveFromCollection != null)
                {
                    RemoveFromCollection(this, EventArgs.Empty);
                }
            }
        }
    }
}
