using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;

namespace Valrotia.Data
{
    /// <summary>
    ///     Represents a collection of <see cref="DataTable" />.
    /// </summary>
    public class DataTableCollection : Collection<DataTable>
    {
        #region Events

        /// <summary>
        ///     Occurs when another row was selected.
        /// </summary>
        internal event EventHandler<DataSetEventArgs> AnotherRowWasSelected;

        /// <summary>
        ///     Occurs when the schema structure is changed.
        /// </summary>
        internal event EventHandler<DataSetEventArgs> SchemaChanged;

        /// <summary>
        ///     Occurs when a property value changes.
        /// </summary>
        internal event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        ///     Initializes a new instance of the <see cref="DataTableCollection" /> class.
        /// </summary>
        internal DataTableCollection()
        {
        }

        #endregion

        #region Public Indexers

        /// <summary>
        ///     Gets a <see cref="DataTable" /> by its name.
        /// </summary>
        /// <exception cref="System.ArgumentNullException">name</exception>
        public DataTable this[string name]
        {
            // Lookup ignores case by upper-casing both names with the invariant culture. Names are
            // not unique, so the first match wins, and null is returned when nothing matches.
            get
            {
                if (string.IsNullOrEmpty(name))
                {
                    throw new ArgumentNullException("name");
                }

                var tableName = name.ToUpper(CultureInfo.InvariantCulture);
                foreach (var dataTable in this)
                {
                    if (dataTable.TableName.ToUpper(CultureInfo.InvariantCulture).Equals(tableName))
                    {
                        return dataTable;
                    }
                }

                return null;
            }   
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        ///     Adds the specified data table.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <returns>The DataTable.</returns>
        /// <exception cref="System.ArgumentNullException">dataTable</exception>
        public DataTable Add(DataTable dataTable)
        {
            // Hides Collection<DataTable>.Add. A table added through a base-class or IList
            // reference gets no generated name, no subscriptions and no SchemaChanged.
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            if (string.IsNullOrEmpty(dataTable.TableName))
            {
                // The generated name counts tables, not free names. With two tables present, a
                // nameless one becomes "Table3", even if a table already has that name.
                dataTable.TableName = "Table" + (this.Count + 1);
            }

            dataTable.AnotherRowWasSelected += this.DataTable_AnotherRowWasSelected;
            dataTable.PropertyChanged += this.DataTable_PropertyChanged;

            // SchemaChanged is raised before the table is stored, so listeners see it not yet in
            // the collection.
            var dataSetEventArgs = new DataSetEventArgs { Command = "Add" };
            this.OnSchemaChanged(dataTable, dataSetEventArgs);

            base.Add(dataTable);

            // Listeners only hear about later error changes, so a table that already has errors
            // announces them once after it is added.
            if (dataTable.HasErrors)
            {
                this.DataTable_PropertyChanged(dataTable, new PropertyChangedEventArgs("HasErrors"));
            }

            return dataTable;
        }

        /// <summary>
        ///     Called when the schema changed.
        /// </summary>
        /// <param name="dataTable">The data table.</param>
        /// <param name="dataSetEventArgs">The <see cref="DataSetEventArgs" /> instance containing the event data.</param>
        private void OnSchemaChanged(DataTable dataTable, DataSetEventArgs dataSetEventArgs)
        {
            if (this.SchemaChanged != null)
            {
                this.SchemaChanged(dataTable, dataSetEventArgs);
            }
        }

        /// <summary>
        ///     Removes the specified <see cref="DataTable" />.
        /// </summary>
        /// <param name="dataTable">The DataTable.</param>
        /// <exception cref="System.ArgumentNullException">dataTable</exception>
        public void Remove(DataTable dataTable)
        {
            if (dataTable == null)
            {
                throw new ArgumentNullException("dataTable");
            }

            var itaDataSetEventArgs = new DataSetEventArgs { Command = "Remove" };
            // Raised while the table is still in the collection and still subscribed.
            this.OnSchemaChanged(dataTable, itaDataSetEventArgs);

            dataTable.AnotherRowWasSelected -= this.DataTable_AnotherRowWasSelected;
            dataTable.PropertyChanged -= this.DataTable_PropertyChanged;

            base.Remove(dataTable);
        }

        /// <summary>
        ///     Datas the table_ another row was selected.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="DataSetEventArgs" /> instance containing the event data.</param>
        private void DataTable_AnotherRowWasSelected(object sender, DataSetEventArgs e)
        {
            if (this.AnotherRowWasSelected != null)
            {
                this.AnotherRowWasSelected(sender, e);
            }
        }

        /// <summary>
        ///     Datas the table_ property changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void DataTable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                // Forwarded with the collection as sender; the table that changed is not passed
                // on.
                this.PropertyChanged(this, e);
            }
        }

        #endregion
    }
}
