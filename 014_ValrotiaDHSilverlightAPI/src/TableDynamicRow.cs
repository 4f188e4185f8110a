namespace Valrotia.DHSilverlightAPI
{
	using System;
	using System.ComponentModel;
	
	/// <summary>
    /// This class encodes a row in a Dynamic DataSet Hub table as a dynamic Type that wraps a TableRow.
    /// </summary>
	public class TableDynamicRow : CustomTypeHelper<TableDynamicRow>
	{
		protected TableRow Row;
		
		/// <summary>
        /// Constructor
        /// </summary>
        /// <param name="columns">The properties of the row.</param>
        /// <param name="row">The TableRow instance.</param>
		public TableDynamicRow(CustomPropertyCollection columns, TableRow row)
		{
            // Properties are declared before any value is set on them.
            SetProperties(columns);
            foreach (CustomPropertyInfoHelper column in columns)
			{
                // A name missing from the row throws IndexOutOfRangeException; that or any other
                // failure stores the column's default value instead.
                try { SetPropertyValue(column.Name, row[column.Name]); }
                catch { SetPropertyValue(column.Name, column.DefaultValue); }
			}
			// Row is assigned only after the loop, so the indexer cannot be used during
			// construction.
			Row = row;
		}		

		/// <summary>
		/// This method gets the value of the named column.
		/// </summary>
		/// <param name="name">The name of the column to be accessed.</param>
		[Scripting.SSharp.Runtime.Promote(true)]
        public object this[string name]
        {
            get
            {
                // Reads go straight to the live row, not to the values copied in the constructor.
                return Row[name];
            }
            set
            {
                // Writes go to the row; the values copied in the constructor are not updated here.
                Row[name] = value;
            }
        }
		
		/// <summary>
        /// This method overrides Equals method for TableDynamicRow class.
        /// </summary>
        /// <param name="obj">obj is an object to be compared with current TableDynamicRow instance.</param>
        public override bool Equals(object obj)
        {
            // Equality and hash delegate to Row, so two wrappers over equal rows are equal.
            if (obj is TableDynamicRow)
                return Row.Equals((obj as TableDynamicRow).Row);
            else
				return base.Equals(obj);
		}
		
		/// <summary>
        /// This method overrides GetHashCode method for TableDynamicRow class.
        /// </summary>
        public override int GetHashCode()
        {
            return Row.GetHashCode();
        }
		
		/// <summary>
        /// This method overrides ToString method for TableDynamicRow class.
        /// </summary>
        public override string ToString()
        {
			return Row.ToString();
		}
	}
}
