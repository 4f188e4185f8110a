namespace Valrotia.DHSilverlightAPI
{
	using System;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
    /// This class is a single column of a TableData class.
    /// </summary>
    public class TableColumn : DependencyObject
    {
	    /// <summary>
	    /// Registered with no metadata, so unset properties hold type defaults: Name and TypeName
	    /// null, OdbcType 0.
	    /// </summary>
	    public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(TableColumn), null);
		public string Name
		{
	    	get { return (string)GetValue(NameProperty); }
	    	set { SetValue(NameProperty, value); }
	    }

	    public static readonly DependencyProperty TypeNameProperty = DependencyProperty.Register("TypeName", typeof(string), typeof(TableColumn), null);
		public string TypeName
		{
	    	get { return (string)GetValue(TypeNameProperty); }
	    	set { SetValue(TypeNameProperty, value); }
	    }

	    public static readonly DependencyProperty OdbcTypeProperty = DependencyProperty.Register("OdbcType", typeof(Int32), typeof(TableColumn), null);
		public Int32 OdbcType
		{
	    	get { return (Int32)GetValue(OdbcTypeProperty); }
	    	set { SetValue(OdbcTypeProperty, value); }
	    }

		/// <summary>
        /// Constructor
        /// </summary>
	    public TableColumn()
	    {
	    }

		/// <summary>
        /// This method converts String parameter into the equivalent .NET object based on Table Column's type.
        /// </summary>
        /// <param name="value">String parameter to be converted.</param>
        /// <returns>.NET object that represents String parameter.</returns>
        public object TranslateValue(string value)
        {
            DateTime dateTimeValue = DateTime.Now;
			
			double doubleValue;
			Int32 intValue;
			object obj;
							
			string TypeOfValue = this.TypeName;
			
			// Matching is exact and case-sensitive, so "DateTime" or a null TypeName falls to the
			// default branch.
			switch (TypeOfValue)
			{
				case "datetime":
				{
					// On failure TryParse sets the out value to DateTime.MinValue, so unparsable
					// or null text yields MinValue rather than an exception.
					DateTime.TryParse(value, out dateTimeValue);
	                obj = dateTimeValue;
					break;
				}
				case "double":
				{
                    doubleValue = (double)0;
	                // Unparsable or null text yields 0; parsing follows the current culture.
	                double.TryParse(value, out doubleValue);
	                obj = doubleValue;
					break;
				}
				case "int":
				{
                    intValue = (Int32)0;
	                // Unparsable, null or out-of-range text such as "3000000000" yields 0.
	                Int32.TryParse(value, out intValue);
	                obj = intValue;
					break;
				}
				case "varchar":
				{
					// A null value stays null; any other string is returned unchanged.
					if (value == null)
						obj = null;
					else
						obj = value.ToString();
					break;
				}
				default:	// unknown data type: treat as a string
				{
					obj = value;
					break;
				}
			}
					
            return obj;
        }
		
		/// <summary>
        /// This method reads the TableColumn's TypeName, and based on that, will give back what would represent a blank cell.
        /// </summary>
        public object DefaultValue()
        {
			object value;
			
			string typeOfValue = this.TypeName;
											
			// These match what TranslateValue gives for unparsable input: MinValue, 0, 0 and null.
			switch (typeOfValue)
			{
				case "datetime":
				{
					DateTime _dt = default(DateTime);
                    value = _dt;
					break;
				}
				case "double":
				{
                    value = (double)0;
					break;
				}
				case "int":
				{
					value = (Int32)0;
					break;
				}
				case "varchar":
				{
					value = null;
					break;
				}
				default:
				{
					value = null;
					break;
				}
			}
			
			return value;
        }
		
		/// <summary>
        /// This method compares columns by name, type name and ODBC type. WPF seals
        /// DependencyObject.Equals, so it hides that method and is reached through a TableColumn.
        /// </summary>
        /// <param name="obj"> obj is the object to be compared</param>
        public new bool Equals(object obj)
        {
            // Because this hides rather than overrides, it runs only when the static type is
            // TableColumn; object.Equals and collections use reference equality. Name and TypeName
            // must be non-null here or the comparison throws NullReferenceException.
            if (obj is TableColumn)
            {
                TableColumn column = obj as TableColumn;
                // String comparison is ordinal and case-sensitive.
                if (Name.Equals(column.Name) && TypeName.Equals(column.TypeName))                     
                {
					Int32 hash = this.OdbcType;
                    return hash.Equals(column.OdbcType);
                }
                else
                    return false;								
            }
            else
                return base.Equals(obj);
        }
		
		/// <summary>
        /// This method hides the GetHashCode method of class Object (sealed in WPF's DependencyObject).
        /// It returnes the hash code of TableColumn which contains the Name of 
        /// tablecolumn followed by the datatype of the column..
        /// </summary>
        public new int GetHashCode()
        {
            // Equal columns give equal strings and so equal hashes; a null Name or TypeName
            // concatenates as empty.
            return (Name + TypeName + OdbcType.ToString()).GetHashCode();
        }
		
		/// <summary>
        /// This method overrides the ToString()
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
	}
}
