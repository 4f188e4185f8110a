/*
 * Holds a table of typed columns and rows and exposes it as a bindable, observable collection of
 * TableDynamicRow. Data can be loaded from an XML document, from a list of XML elements, from
 * tab-separated text pasted from Excel, or from a bracketed list of numbers. Each loader reuses
 * existing TableColumn and TableRow objects by position, reads or infers column types, and
 * converts cells through TableColumn.TranslateValue. It then trims any leftover columns and rows
 * and calls CopyTableDataIntoCollection. That method rebuilds the dynamic-row view and either
 * forwards per-item change events or sends one Reset. TableRow's name indexer resolves columns
 * through GetColumnIndex, so each row must be built after the column set is final.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Xml.Linq;


namespace Valrotia.DHWebViewNetAPI
{
    public class TableData :
        DependencyObject, 
        IEnumerable<TableDynamicRow>, 
        INotifyCollectionChanged,
        INotifyCollectionChangedSpecialReset,
        ITableDataUpdated,
        IDisposable
    {
        /// <summary>
        /// Columns and Rows live as dependency properties. The constructor assigns fresh
        /// collections, so both are non-null from then on unless a caller replaces them.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(nameof(Columns),
            typeof(ObservableCollectionWithHold<TableColumn>), typeof(TableData), null);
        public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(nameof(Rows),
            typeof(ObservableCollectionWithHold<TableRow>), typeof(TableData), null);
        
    
        public ObservableCollectionWithHold<TableColumn> Columns
        {
            get
            {
                return (ObservableCollectionWithHold<TableColumn>) GetValue(ColumnsProperty);
            }
            set
            {
                SetValue(ColumnsProperty, value);
            }
        }
        public ObservableCollectionWithHold<TableRow> Rows
        {
            get
            {
                return (ObservableCollectionWithHold<TableRow>)GetValue(RowsProperty);
            }
            set
            {
                SetValue(RowsProperty, value);
            }
        }


        /// <summary>
        /// TableColumn.TranslateValue, TableColumn.DefaultValue and CopyTableDataIntoCollection all
        /// match TypeName against these strings. Columns are only converted to typed values when
        /// their type name equals one of these exactly.
        /// </summary>
        public const string DoubleType = "double";
		public const string IntType = "int";
		public const string DateType = "datetime";
		public const string StringType = "varchar";
		public const string BoolType = "bool";

		/// <summary>
		/// FromArrayString uses these as its two fixed column names, and a one-column Excel paste
		/// with a header uses ItemColumn for the row-number column it adds.
		/// </summary>
		public const string ItemColumn = "Item";
		public const string ValueColumn = "Value";

        public TableData()
        {
            Columns = new ObservableCollectionWithHold<TableColumn>();
            Rows = new ObservableCollectionWithHold<TableRow>();
        }

        /// <summary>
        /// A name match wins over a numeric position. A column actually named "2" is returned
        /// before Columns[2], and a negative or out-of-range number gives null.
        /// </summary>
        public TableColumn GetColumn(string name)
        {
            // match by column name first
            foreach (TableColumn column in Columns)
                if (column.Name == name)
                    return column;

            // try column index
            int index = -1;
            if (int.TryParse(name, out index) && index >= 0 && index < Columns.Count)
                return Columns[index];

            // no matching column seen
            return null;
        }

        /// <summary>
        /// Follows the same rule as GetColumn but returns a position, or -1 when nothing matches.
        /// It scans the column list on every call, and TableRow's string indexer calls it for each
        /// named cell access.
        /// </summary>
        public int GetColumnIndex(string name)
        {
            // match by column name first
            int idx = 0;
            foreach (TableColumn column in Columns)
            {
                if (column.Name == name)
                    return idx;
                ++idx;
            }

            // try column index
            int index = -1;
            if (int.TryParse(name, out index) && index >= 0 && index < Columns.Count)
                return index;

            // no matching column seen
            return -1;
        }

        public static TableData Create(string xmlString)
        {
            TableData data = new TableData();
            // FromXml reports bad input by throwing FormatException rather than by returning
            // false.
            if (data.FromXml(xmlString))
                return data;
            
            // the input xml string is invalid or the format is not understood
            return null;
        }

        /// <summary>
        /// ODBC data types
        /// </summary>
        private enum OdbcTypes
        {
            SQL_NONE = 0,
            SQL_CHAR = 1,
            SQL_NUMERIC = 2,
            SQL_DECIMAL = 3,
            SQL_INTEGER = 4,
            SQL_SMALLINT = 5,
            SQL_FLOAT = 6,
            SQL_REAL = 7,
            SQL_DOUBLE = 8,
            SQL_DATETIME = 9,
            SQL_VARCHAR = 12,
            SQL_TYPE_DATE = 91,
            SQL_TYPE_TIME = 92,
            SQL_TYPE_TIMESTAMP = 93,
        }

        private OdbcTypes GetOdbcType(XAttribute x, OdbcTypes best)
        {
            return GetOdbcType(x.Value, best);
        }

        /// <summary>
        /// A node that is not an element, such as a text node, yields SQL_VARCHAR whatever the
        /// current best type is.
        /// </summary>
        private OdbcTypes GetOdbcType(XNode x, OdbcTypes best)
        {
            if (x is XElement)
                return GetOdbcType(((XElement)x).Value, best);
            return OdbcTypes.SQL_VARCHAR;
        }

        /// <summary>
        /// Widens a running best type with one more value. For example, starting at SQL_NONE, "1"
        /// gives SQL_INTEGER, then "2.5" fails int and passes double so gives SQL_FLOAT, then "abc"
        /// gives SQL_VARCHAR. Once the best type is SQL_VARCHAR, every later value also returns
        /// SQL_VARCHAR, because no branch accepts that best type. Numbers and dates are parsed with
        /// the current culture.
        /// </summary>
        private OdbcTypes GetOdbcType(string s, OdbcTypes best)
        {
            if (s != null)
            {
                int i;
                if (int.TryParse(s, out i))
                {
                    if (best == OdbcTypes.SQL_NONE || best == OdbcTypes.SQL_INTEGER)
                        return OdbcTypes.SQL_INTEGER;
                    if (best == OdbcTypes.SQL_FLOAT)
                        return OdbcTypes.SQL_FLOAT;
                }
                double d;
                if (double.TryParse(s, out d))
                {
                    switch (best)
                    {
                        case OdbcTypes.SQL_NONE:
                        case OdbcTypes.SQL_INTEGER:
                        case OdbcTypes.SQL_FLOAT:
                            return OdbcTypes.SQL_FLOAT;
                    }
                }
                DateTime dt;
                if (DateTime.TryParse(s, out dt))
                {
                    if (best == OdbcTypes.SQL_NONE || best == OdbcTypes.SQL_TYPE_TIMESTAMP)
                        return OdbcTypes.SQL_TYPE_TIMESTAMP;
                }
            }
            return OdbcTypes.SQL_VARCHAR;
        }

		/// <summary>
		/// Maps an ODBC code to one of the table's type-name strings. SQL_NONE, SQL_VARCHAR and any
		/// unlisted code give StringType.
		/// </summary>
		private string GetOdbcTypeName(OdbcTypes type)
		{
			switch(type)
			{
				case OdbcTypes.SQL_CHAR:
				case OdbcTypes.SQL_INTEGER:
				case OdbcTypes.SQL_SMALLINT:
					return IntType;
				case OdbcTypes.SQL_NUMERIC:
				case OdbcTypes.SQL_DECIMAL:
				case OdbcTypes.SQL_FLOAT:
				case OdbcTypes.SQL_REAL:
				case OdbcTypes.SQL_DOUBLE:
					return DoubleType;
				case OdbcTypes.SQL_TYPE_DATE:
				case OdbcTypes.SQL_TYPE_TIME:
				case OdbcTypes.SQL_TYPE_TIMESTAMP:
				case OdbcTypes.SQL_DATETIME:
					return DateType;
				default:
					return StringType;
			}
		}

        /// <summary>
        /// Used by the Distinct calls in FromXmlElementList so that attribute or element names
        /// repeated across rows collapse into one column candidate per local name.
        /// </summary>
        private class XAttributeComparer : IEqualityComparer<XAttribute>
        {
            public bool Equals(XAttribute x, XAttribute y)
            {
                return x.Name.LocalName == y.Name.LocalName;
            }

            public int GetHashCode(XAttribute obj)
            {
                return obj.Name.GetHashCode();
            }
        }

        private class XElementComparer : IEqualityComparer<XNode>
        {
            public bool Equals(XNode x, XNode y)
            {
                // Non-element nodes never compare equal, so text nodes survive Distinct
                // individually until the Where filter removes them.
                return x is XElement && y is XElement && (x as XElement).Name.LocalName == (y as XElement).Name.LocalName;
            }

            public int GetHashCode(XNode obj)
            {
                if (obj is XElement)
                    return ((XElement)obj).Name.GetHashCode();
                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// Treats each element as one row. The column candidates are every element name among all
        /// descendants of the rows, followed by every attribute name on the rows themselves. Each
        /// column's type is inferred across all rows with GetOdbcType. The method always returns
        /// true.
        /// </summary>
        public bool FromXmlElementList(IEnumerable<XElement> elements)
        {
            // pre-process a list of columns so that the list is distinct (appears to be no duplicates), then accumulate
            // into a set of TableColumn's
            IEnumerable<TableColumn> columns = elements.DescendantNodes().Distinct(new XElementComparer())
                .Where(x => x is XElement).Select(x => new TableColumn() { Name = ((XElement)x).Name.LocalName })
                .Concat(elements.Attributes().Distinct(new XAttributeComparer()).Select(x => new TableColumn() { Name = x.Name.LocalName }))
                .Distinct();

            // no parse the columns, determine the proper columns, their types, odbc types, etc...
            using (Columns.Held())
            {
                using (Rows.Held())
                {
                    int idx = 0;
                    foreach (TableColumn column in columns)
                    {
                        // An existing column at this position is reused and only renamed here. Its
                        // type and ODBC code are recalculated a few lines below.
                        if (Columns.Count > idx)
                        {
                            Columns[idx].Name = column.Name;
                        }
                        else
                        {
                            Columns.Add(column);
                        }

                        OdbcTypes best = OdbcTypes.SQL_NONE;
                        foreach (XElement e in elements)
                        {
                            // Only direct children and attributes are looked up, and a child
                            // element takes precedence over an attribute with the same name. A
                            // column taken from a deeper descendant finds no values, stays
                            // SQL_NONE, and so becomes StringType with ODBC code 0.
                            XElement x = e.Element(Columns[idx].Name);
                            if (x != null)
                                best = GetOdbcType(x.Value, best);
                            else
                            {
                                XAttribute a = e.Attribute(Columns[idx].Name);
                                if (a != null)
                                    best = GetOdbcType(a.Value, best);
                            }
                        }

                        Columns[idx].OdbcType = (int)best;
                        Columns[idx].TypeName = GetOdbcTypeName(best);
                        idx++;
                    }
                    while (Columns.Count > idx)
                        Columns.RemoveAt(Columns.Count - 1);
                    
                    // Rows are built only after the column list is final, so each new TableRow is
                    // seeded with exactly one default per remaining column.
                    idx = 0;
                    foreach (XElement element in elements)
                    {
                        TableRow row = new TableRow(this);
                        foreach (TableColumn column in Columns)
                        {
                            XElement x = element.Element(column.Name);
                            // A row lacking this column translates the empty string. That gives 0
                            // for numeric columns, DateTime.MinValue for dates, and "" for
                            // strings.
                            string val = string.Empty;
                            if (x != null)
                                val = x.Value;
                            else
                            {
                                XAttribute a = element.Attribute(column.Name);
                                if (a != null)
                                    val = a.Value;
                            }
                            row[column.Name] = column.TranslateValue(val);
                        }
                        if (Rows.Count > idx)
                        {
                            Rows[idx] = row;
                        }
                        else
                        {
                            Rows.Add(row);
                        }
                        idx++;
                    }
                    while (Rows.Count > idx)
                        Rows.RemoveAt(Rows.Count - 1);
                }
            }

            // This loader rebuilds the enumerable view with a single Reset.
            CopyTableDataIntoCollection(true);
            return true;
        }

		/// <summary>
		/// Expects a root element holding "column" elements, each with name, type and datatype
		/// attributes, followed by "row" elements whose children are named after the columns.
		/// Malformed XML, a missing attribute or a missing root all raise an exception, which is
		/// rethrown as FormatException. Otherwise the method returns true. hasChanged only records
		/// column differences, so a reload that changes only rows lets a small table send
		/// item-level events.
		/// </summary>
		public bool FromXml(string xmlString)
		{
            try
            {
                using (Columns.Held())
                {
                    using (Rows.Held())
                    {
                        int columnIdx = 0;
                        XDocument xml = XDocument.Load(new StringReader(xmlString));
                        IEnumerable<XElement> xcols = xml.Root.Elements("column");
                        bool hasChanged = false;
                        foreach (XElement xcol in xcols)
                        {
                            string columnName = xcol.Attribute("name").Value;
                            bool added = false;

                            // Columns are reused by position. hasChanged is set only when a field
                            // really differs or a column is appended.
                            TableColumn column = (Columns.Count > columnIdx) ? Columns[columnIdx] : null;
                            if (column == null)
                            {
                                column = new TableColumn();
                                added = true;
                            }

                            if (column.Name != xcol.Attribute("name").Value)
                            {
                                // The type attribute is copied verbatim, so only values spelled
                                // exactly like the type constants get typed conversion in
                                // TranslateValue.
                                column.Name = xcol.Attribute("name").Value;
                                hasChanged = true;
                            }
                            if (column.TypeName != xcol.Attribute("type").Value)
                            {
                                column.TypeName = xcol.Attribute("type").Value;
                                hasChanged = true;
                            }
                            int datatype = 0;
                            // A non-numeric datatype attribute leaves the ODBC code at 0.
                            int.TryParse(xcol.Attribute("datatype").Value, out datatype);
                            if (column.OdbcType != datatype)
                            {
                                column.OdbcType = datatype;
                                hasChanged = true;
                            }
                            if (added)
                            {
                                Columns.Add(column);
                                hasChanged = true;
                            }
                            ++columnIdx;
                        }
                        if (columnIdx < Columns.Count)
                        {
                            hasChanged = true;
                            while (columnIdx < Columns.Count)
                                Columns.RemoveAt(columnIdx);
                        }
                        
                        int rowIdx = 0;
                        IEnumerable<XElement> xrows = xml.Root.Elements("row");
                        foreach (XElement xrow in xrows)
                        {
                            TableRow row = new TableRow(this);
                            foreach (TableColumn column in Columns)
                            {
                                // A row with no child for a column keeps that column's
                                // DefaultValue in that cell.
                                XElement elem = xrow.Element(column.Name);
                                if (elem != null)
                                    row[column.Name] = column.TranslateValue(elem.Value);
                            }
                            if (rowIdx < Rows.Count)
                            {
                                // Existing rows are replaced unconditionally, whether or not their
                                // content changed.
                                Rows[rowIdx] = row;
                            }
                            else
                            {
                                Rows.Add(row);
                            }
                            ++rowIdx;
                        }
                        if (rowIdx < Rows.Count)
                        {
                            while (rowIdx < Rows.Count)
                                Rows.RemoveAt(rowIdx);
                        }

                        CopyTableDataIntoCollection(hasChanged);
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                throw new FormatException("Unable to parse TableData. Invalid xml format.", ex);
            }
        }

        /// <summary>
        /// Keeps names that already pass ValidateColumnName unchanged. Each altered name is given a
        /// numeric suffix until it clashes with no original name and no name already accepted. For
        /// example, ["Price($)", "Price___"] becomes ["Price___2", "Price___"].
        /// </summary>
        private static List<string> ValidateColumnNames(List<string> columnNames)
        {
            // The columns need to be validated so that they do not cause problems when attempting to 
            // generate a reflected class for use in binding/collection views

            List<string> columns = new List<string>();
            foreach (string name in columnNames)
            {
                string validName = ValidateColumnName(name);
                if (validName.Equals(name))
                {
                    columns.Add(name);
                    continue;
                }
                else
                {
                    // validation failed, so have to validate names to see if there is a collision
                    string requestedName = validName;
                    // tag is pre-incremented before use, so the first suffix tried is 2, then 3,
                    // and so on.
                    int tag = 1;
                    while (columnNames.Contains(requestedName) || columns.Contains(requestedName))
                        requestedName = validName + (++tag).ToString();

                    columns.Add(requestedName);
                }
            }

            return columns;
        }

        /// <summary>
        /// Returns a valid input unchanged. Otherwise it rebuilds the name character by character,
        /// so the result keeps the input's length, and a null or empty input becomes "_".
        /// </summary>
        public static string ValidateColumnName(string input)
        {
            // the only completly safe (reflected members) column names are the ASCII alphabet with "_" being also
            // allowed as the first character and/or the exact word "Item".  See the reference at 
            // https://msdn.microsoft.com/en-us/library/system.reflection.propertyinfo.setvalue.aspx

            Regex rgx = new Regex(@"^[a-zA-Z_][a-zA-Z0-9_]*$");
            if (input != null && rgx.IsMatch(input))
                return input;

            // the input does not match the required name format
            StringBuilder builder = new StringBuilder();
            if (string.IsNullOrEmpty(input))
            {
                builder.Append("_");
            }
            else
            {
                for (int idx = 0; idx < input.Length; ++idx)
                {
                    // The first character must be a letter or an underscore; later characters may
                    // also be digits or a space. Everything else becomes "_". For example, "1st
                    // col" becomes "_st col" and "Price($)" becomes "Price___".
                    string pattern = (idx == 0) ? "_|[a-z]|[A-Z]" : "_|[a-z]|[A-Z]|[0-9]| "; // note the last pattern with the blank space
                    string ch = input.Substring(idx, 1);
                    builder.Append((Regex.IsMatch(ch, pattern)) ? ch : "_");
                }
            }

            return builder.ToString();
        }

		/// <summary>
		/// Parses tab-separated lines, pads them to a common width, and decides whether the first
		/// line is a header. It adds an item-number column when the data is one column wide, then
		/// names and aligns the columns. It infers a type for each column from the cells, then
		/// builds the rows. Any exception is rethrown as FormatException.
		/// </summary>
		public bool FromExcelString(string s)
		{
            try
            {
                using (Columns.Held())
                {
                    using (Rows.Held())
                    {
                        int columnIndex = 0;
                        ObservableCollectionWithHold<TableColumn> columns = Columns;
                        ObservableCollectionWithHold<TableRow> rows = Rows;

                        // Both CRLF and bare LF end a line. The trailing empty entry left by a
                        // final newline is skipped below.
                        List<string> allRows = s.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();

                        List<string> names = null;
                        List<List<string>> values = new List<List<string>>();
                        for (int lineIdx = 0; lineIdx < allRows.Count; ++lineIdx)
                        {
                            string line = allRows[lineIdx];
                            List<string> singleRow = line.Split(new char[] { '\t' }).ToList();
                            // Only the last line is skipped when empty. An empty line in the
                            // middle becomes a one-cell row holding "", which is then padded with
                            // "0" cells.
                            if (!String.IsNullOrEmpty(line) || lineIdx < allRows.Count - 1)
                                values.Add(singleRow);

                            if (columnIndex < singleRow.Count)
                                columnIndex = singleRow.Count;
                        }

						foreach (List<string> singleRow in values)
						{
							// add a default item to ensure that all rows have the same number of columns (like excel)
							while (singleRow.Count < columnIndex)
								singleRow.Add("0");
						}

                        // validate columns and rows
                        if (values.Count > 1)
                        {
                            // determine column names, if any
                            names = values[0];
                            // The first row counts as a header only if there are at least two rows
                            // and none of its cells parses as a double. For example, "Name\tPrice"
                            // is a header, while "A\t5" is treated as data.
                            foreach (string name in names)
                            {
                                double val;
                                if (double.TryParse(name, out val))
                                {
                                    names = null;
                                    break;
                                }
                            }
                        }

                        // names refers to the same list as values[0], so inserting ItemColumn into
                        // the header row also puts it at the front of names. Without a header, the
                        // rows get item numbers 0, 1, 2 and so on. With a header, the header row
                        // takes ItemColumn and the data rows are numbered from 1.
                        if (columnIndex == 1)
                        {
                            // check to see if this table is transposed
                            int tag = 0;
                            foreach (List<string> singleRow in values)
                            {
                                if (names != null && tag == 0)
                                    singleRow.Insert(0, ItemColumn);
                                else
                                    singleRow.Insert(0, tag.ToString()); // item number

                                ++tag;
                            }
                            ++columnIndex;
                        }



                        // generate columns if necessary
                        if (names == null)
                        {
                            // Without a header, columns are named Column0, Column1 and so on, up
                            // to the final width.
                            names = new List<string>();
                            for (int idx = 0; idx < columnIndex; ++idx)
                                names.Add(string.Format("Column{0}", idx));
                        }
                        else
                            values.RemoveAt(0);

                        // bool only used to determine if the table has changed (i.e. changed column types)
                        bool hasChanged = false;


                        // remove columns if necessary
                        if (columnIndex < columns.Count)
                        {
                            // Surplus columns are removed from the end, before names are validated
                            // and the remaining columns are reused by position.
                            hasChanged = true;
                            while (columnIndex < columns.Count)
                                columns.RemoveAt(columns.Count - 1);
                        }

                        names = ValidateColumnNames(names);

                        // create/update the columns
                        columnIndex = 0;
                        foreach (string name in names)
                        {
                            bool added = false;

                            // A reused column is renamed in place. Either a rename or an appended
                            // column marks the structure as changed.
                            TableColumn column = (columns.Count > columnIndex) ? columns[columnIndex] : null;
                            if (column == null)
                            {
                                column = new TableColumn();
                                added = true;
                            }
                            else if (column.Name != name)
                            {
                                hasChanged = true;
                            }

                            column.Name = name;

                            if (added)
                            {
                                columns.Add(column);
                                hasChanged = true;
                            }

                            ++columnIndex;
                        }

                        // remove rows if necessary
                        while (values.Count < rows.Count)
                            rows.RemoveAt(rows.Count - 1);

                        // override the default column types, since the data is from paste-from-excel, the table column types are all naive
                        for (int columnIdx = 0; columnIdx < columns.Count; ++columnIdx)
                        {
                            // Every column starts as an int column and is adjusted row by row. For
                            // example, the cells "1", "2.5", "abc" go from int to double at "2.5"
                            // and to string at "abc". A date is accepted only in the first row; a
                            // date after numbers, or a number after dates, makes the column
                            // string. An int cell never narrows a double column.
                            TableColumn column = columns[columnIdx];
                            column.OdbcType = (int)OdbcTypes.SQL_INTEGER;
                            column.TypeName = IntType;
                            
                            int rowIdx = 0;
                            foreach (List<string> row in values)
                            {
                                // Each cell is classified on its own, starting from SQL_NONE. An
                                // empty cell is classified as SQL_VARCHAR and so turns the column
                                // into a string column, while the "0" padding cells stay numeric.
                                OdbcTypes odbcType = GetOdbcType(row[columnIdx], OdbcTypes.SQL_NONE);
                                string odbcTypeName = GetOdbcTypeName(odbcType);

                                bool updateTypes = false;
                                switch (odbcTypeName)
                                {
                                    case DateType:
                                        if (rowIdx == 0)
                                            updateTypes = true;
                                        else if (column.TypeName != DateType)
                                        {
                                            odbcType = OdbcTypes.SQL_VARCHAR;
                                            odbcTypeName = StringType;
                                            updateTypes = true;
                                        }
                                        break;

                                    case DoubleType:
                                    case IntType:
                                        // A number mixed with dates makes this a string column,
                                        // and a double widens an integer column.
                                        if (column.TypeName == DateType)
                                        {
                                            odbcType = OdbcTypes.SQL_VARCHAR;
                                            odbcTypeName = StringType;
                                            updateTypes = true;
                                        }
                                        else if (odbcTypeName == DoubleType && column.TypeName == IntType)
                                            updateTypes = true;
                                        break;
                                        
                                    case StringType:
                                        updateTypes = true;
                                        break;

                                    default:
                                        break;
                                }

                                if (updateTypes)
                                {
                                    column.OdbcType = (int)odbcType;
                                    column.TypeName = odbcTypeName;
                                }
                                
                                // A string column cannot change type again, so the remaining rows
                                // are not examined.
                                if (column.TypeName == StringType)
                                    break;

                                ++rowIdx;
                            }
                        }





                        // update the rows
                        int valuesIndex = 0;
                        foreach (List<string> line in values)
                        {
                            TableRow row = new TableRow(this);
                            int index = 0;
                            foreach (TableColumn column in columns)
                            {
                                // Cells are addressed by position, and every line was padded to
                                // the column count, so line[index] always exists.
                                row[index] = column.TranslateValue(line[index]);
                                ++index;
                            }
                            if (valuesIndex < rows.Count)
                            {
                                // Unchanged rows are left in place, so Rows raises no replace for
                                // them. CopyTableDataIntoCollection still rebuilds every dynamic
                                // row.
                                if (!row.Equals(rows[valuesIndex]))
                                {
                                    rows[valuesIndex] = row;
                                }
                            }
                            else
                            {
                                rows.Add(row);
                            }

                            ++valuesIndex;
                        }
                        CopyTableDataIntoCollection(hasChanged);
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                throw new FormatException("Unable to parse TableData. Invalid Excel string format.", ex);
            }
		}

        /// <summary>
        /// Turns a flat list of numbers into a two-column table. Each token becomes one row, with a
        /// 1-based Item label and a double Value. For example, "[1.5, x, 3]" gives rows ("1", 1.5),
        /// ("2", 0.0) and ("3", 3.0). Any exception is rethrown as FormatException.
        /// </summary>
        public bool FromArrayString(string s)
        {
            try
            {
                using (Columns.Held())
                {
                    using (Rows.Held())
                    {
                        int columnIndex = 2;
                        ObservableCollectionWithHold<TableColumn> columns = Columns;
                        ObservableCollectionWithHold<TableRow> rows = Rows;

                        // Commas, brackets, spaces and tabs all separate tokens, and empty entries
                        // are dropped, so "[]" yields no tokens and no rows.
                        string[] values = s.Split(new char[] { ',', '[', ']', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        bool hasChanged = false;

                        TableColumn itemColumn = (columns.Count > 0) ? columns[0] : null;
                        TableColumn xColumn = (columns.Count > 1) ? columns[1] : null;

                        bool itemAdded = false;
                        bool valueAdded = false;

                        if (itemColumn == null)
                        {
                            itemColumn = new TableColumn();
                            itemAdded = true;
                        }
                        else
                        {
                            if (itemColumn.Name != ItemColumn)
                                hasChanged = true;
                            if (itemColumn.TypeName != StringType)
                                hasChanged = true;
                        }

                        if (xColumn == null)
                        {
                            xColumn = new TableColumn();
                            valueAdded = true;
                        }
                        else
                        {
                            if (xColumn.Name != ValueColumn)
                                hasChanged = true;
                            if (xColumn.TypeName != DoubleType)
                                hasChanged = true;
                        }

                        // The first two existing columns are reused and forced to the Item/string
                        // and Value/double layout, both with ODBC code 0. hasChanged is only set
                        // when a name or type had to change or a column was added or removed.
                        itemColumn.Name = ItemColumn;
                        itemColumn.OdbcType = (int)OdbcTypes.SQL_NONE;
                        itemColumn.TypeName = StringType;

                        xColumn.Name = ValueColumn;
                        xColumn.OdbcType = (int)OdbcTypes.SQL_NONE;
                        xColumn.TypeName = DoubleType;

                        if (itemAdded)
                        {
                            columns.Add(itemColumn);
                            hasChanged = true;
                        }

                        if (valueAdded)
                        {
                            columns.Add(xColumn);
                            hasChanged = true;
                        }

                        // remove columns
                        if (columnIndex < columns.Count)
                        {
                            hasChanged = true;
                            while (columnIndex < columns.Count)
                                columns.RemoveAt(columnIndex);
                        }


                        // update and/or create rows
                        int index = 0;
                        foreach (string val in values)
                        {
                            TableRow row = new TableRow(this);
                            // The item label is stored as text, matching the string type of the
                            // Item column.
                            row[ItemColumn] = (index + 1).ToString();
                            // An unparsable token becomes 0.0 through the Value column's double
                            // conversion.
                            row[ValueColumn] = xColumn.TranslateValue(val);

                            if (index < rows.Count)
                            {
                                rows[index] = row;
                            }
                            else
                            {
                                rows.Add(row);
                            }

                            ++index;
                        }

                        // remove left-over rows
                        if (index < rows.Count)
                        {
                            while (index < rows.Count)
                                rows.RemoveAt(index);
                        }

                        CopyTableDataIntoCollection(hasChanged);
                        return true;
                    }
                }
            }
            catch(Exception ex)
            {
                throw new FormatException("Unable to parse TableData. Invalid array string format.", ex);
            }
        }

        /// <summary>
        /// Built on first access from "[]", giving the Item and Value columns and no rows. The same
        /// instance is returned on every later access.
        /// </summary>
        public static TableData Empty
        {
            get
            {
                if (_Empty == null)
                {
                    string arrayString = "[]";
                    TableData data = new TableData();
                    data.FromArrayString(arrayString);
                    _Empty = data;
                }
                return _Empty;
            }
        }
        private static TableData _Empty = null;

        #region Bindable Collection Code

        private object m_CopyTableDataLockObject = new object();
        /// <summary>
        /// Once the table has more rows than this, before or after an update, item-level change
        /// events are replaced by a single Reset.
        /// </summary>
        private int m_RowCountThreshholdForSuppression = 20;
        private ObservableCollection<TableDynamicRow> m_TableDataAsCollection;
        private bool m_SuppressCollectionChangedEvents = false;
        private NotifyCollectionChangedEventHandler m_CollectionChangedHandler;

        /// <summary>
        /// Re-raises each change of the internal collection with this TableData as the sender,
        /// unless suppression is on. Exceptions thrown by handlers are caught and discarded.
        /// </summary>
        private void m_TableDataAsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // pass through events to my ICollectionChanged event
            if (m_CollectionChangedHandler != null && !m_SuppressCollectionChangedEvents)
            {
                try
                {
                    m_CollectionChangedHandler((object)this, e);
                }
                catch { }
            }
        }

        /// <summary>
        /// Rebuilds the dynamic-row view from Rows and Columns under a lock. For example, reloading
        /// 25 rows sends one Reset, whereas reloading 5 rows with unchanged columns forwards each
        /// remove and replace. TableDataUpdated is raised at the end of every call, while the lock
        /// is still held.
        /// </summary>
        private void CopyTableDataIntoCollection(bool structureHasChanged)
        {
            lock (m_CopyTableDataLockObject)
            {
                // if true, then the columns have changed (i.e. some structure has changed), so the collection
                // must be rebuilt from scratch and a Reset event should be fired at the end of the update
                if (m_TableDataAsCollection == null)
                {
                    m_TableDataAsCollection = new ObservableCollection<TableDynamicRow>();
                    m_TableDataAsCollection.CollectionChanged += m_TableDataAsCollection_CollectionChanged;
                }
                // if there was a structure change or the number of rows is greater than the obscure @RowCountThreshoold, skip notification
                m_SuppressCollectionChangedEvents = structureHasChanged || Math.Max(Rows.Count, m_TableDataAsCollection.Count) > m_RowCountThreshholdForSuppression;

                // generate with all rows
                CustomTypeHelper<TableDynamicRow>.CustomPropertyCollection tdCols = new CustomTypeHelper<TableDynamicRow>.CustomPropertyCollection();
                foreach (TableColumn tcol in Columns)
                {
                    Type propertyType = null;
                    // The type name is lower-cased before matching. Unrecognised type names become
                    // string properties.
                    switch (tcol.TypeName.ToLower())
                    {
                        case IntType: propertyType = typeof(int); break;
                        case StringType: propertyType = typeof(string); break;
                        case DoubleType: propertyType = typeof(double); break;
                        case DateType: propertyType = typeof(DateTime); break;
                        case BoolType: propertyType = typeof(bool); break;
                        default: propertyType = typeof(string); break;
                    }
                    tdCols.AddProperty(tcol.Name, propertyType);
                }


                // start clearing out collection
                while (m_TableDataAsCollection.Count > Rows.Count)
                    m_TableDataAsCollection.RemoveAt(m_TableDataAsCollection.Count - 1);

                // Every position receives a new TableDynamicRow, so even unchanged rows produce a
                // replace on the internal collection.
                for (int rowIdx = 0; rowIdx < Rows.Count; ++rowIdx)
                {
                    var tr = Rows[rowIdx];
                    if (m_TableDataAsCollection.Count <= rowIdx)
                        m_TableDataAsCollection.Add(new TableDynamicRow(tdCols, tr));
                    else
                        m_TableDataAsCollection[rowIdx] = new TableDynamicRow(tdCols, tr);
                }


                // The flag is cleared after the Reset, so the next update starts with forwarding
                // enabled again.
                if (m_SuppressCollectionChangedEvents)
                {
                    OnCollectionChanged(NotifyCollectionChangedAction.Reset);
                    m_SuppressCollectionChangedEvents = false;
                }

                if (TableDataUpdated != null)
                    TableDataUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Both enumerators yield no rows until the first load has built the collection. The
        /// constructor alone does not create it.
        /// </summary>
        IEnumerator<TableDynamicRow> IEnumerable<TableDynamicRow>.GetEnumerator()
        {
            return (m_TableDataAsCollection ?? Enumerable.Empty<TableDynamicRow>()).GetEnumerator();
        }

        public IEnumerator GetEnumerator()
        {
            return (m_TableDataAsCollection ?? Enumerable.Empty<TableDynamicRow>()).GetEnumerator();
        }

        /// <summary>
        /// Subscribers are kept in m_CollectionChangedHandler, the same delegate used for forwarded
        /// item events and for Reset.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { m_CollectionChangedHandler += value; }
            remove { m_CollectionChangedHandler -= value; }
        }

        /// <summary>
        /// This event receives only the Reset raised by OnCollectionChanged, never item-level
        /// changes.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChangedSpecialReset;

        /// <summary>
        /// Only Reset does anything here; every other action is ignored. The Reset goes first to
        /// the CollectionChanged handlers and then to CollectionChangedSpecialReset.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, object item = null, object oldItem = null, int index = -1)
        {
            // this function should really only be used when resetting; cascading the events from the internal ObservableCollection<TableDynamicObject>
            
            if (action == NotifyCollectionChangedAction.Reset)
            {
                // attempt to use all observers of this event for resetting, but failing that, still notify those
                // that registered for the specialCollection event 

                var obj = new NotifyCollectionChangedEventArgs(action);

                try
                {
                    if (m_CollectionChangedHandler != null)
                        m_CollectionChangedHandler(this, obj);
                }
                catch { }

                // A separate try block means an exception from a CollectionChanged handler does
                // not stop the special-reset notification.
                try
                {
                    if (CollectionChangedSpecialReset != null)
                        CollectionChangedSpecialReset(this, obj);
                }
                catch { }

            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Only detaches the forwarding handler from the internal collection; the rows and columns
        /// stay in place. As an explicit interface member, it is reached only through IDisposable.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (m_TableDataAsCollection != null)
                m_TableDataAsCollection.CollectionChanged -= m_TableDataAsCollection_CollectionChanged;
        }

        #endregion

        /// <summary>
        /// Raised after every call to CopyTableDataIntoCollection, whether or not any collection
        /// events were sent.
        /// </summary>
        public event EventHandler<EventArgs> TableDataUpdated;

    }
}
