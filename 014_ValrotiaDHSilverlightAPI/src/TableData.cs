/*
 * Holds a table of named, typed columns and rows, and rebuilds it from one of three text forms: an
 * XML document with column and row elements, tab-separated lines, or a bracketed list of values.
 * Each import keeps Columns and Rows held for the whole rebuild, reuses existing column and row
 * slots by position, trims any surplus from the end, and then calls CopyTableDataIntoCollection.
 * That method rebuilds a private observable collection of TableDynamicRow objects, whose property
 * types come from each column's TypeName. The instance enumerates that collection and forwards its
 * change events. Large or structural rebuilds replace per-item events with one Reset, and
 * TableDataUpdated follows every rebuild.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Windows;
using System.Text;
using System.Windows.Controls;
using Valrotia.TormeVik;
using System.Text.RegularExpressions;
using System.Linq;

namespace Valrotia.DHSilverlightAPI
{
    /// <summary>
    /// Consumers enumerate and observe the instance itself. Both go through
    /// m_TableDataAsCollection, not through Rows directly.
    /// </summary>
    public class TableData : DependencyObject, IEnumerable, INotifyCollectionChanged, INotifyCollectionChangedSpecialReset, ITableDataUpdated, IDisposable
    {
        /// <summary>
        /// Raised at the end of every CopyTableDataIntoCollection call, after any Reset
        /// notification, whether or not the structure changed.
        /// </summary>
        public event EventHandler<EventArgs> TableDataUpdated;

        #region Dependency Properties

        /// <summary>
        /// Column order matters: the imports reuse column objects by position, and GetColumnIndex
        /// reports that position.
        /// </summary>
        public ObservableCollectionWithHold<TableColumn> Columns
        {
            get { return (ObservableCollectionWithHold<TableColumn>)GetValue(ColumnsProperty); }
            set { SetValue(ColumnsProperty, value); }
        }

        /// <summary>
        /// Registered without metadata, so setting the property runs no change callback.
        /// </summary>
        public static readonly DependencyProperty ColumnsProperty =
            DependencyProperty.Register("Columns", typeof(ObservableCollectionWithHold<TableColumn>), typeof(TableData), null);
        
        public ObservableCollectionWithHold<TableRow> Rows
        {
            get { return (ObservableCollectionWithHold<TableRow>)GetValue(RowsProperty); }
            set { SetValue(RowsProperty, value); }
        }

        public static readonly DependencyProperty RowsProperty =
            DependencyProperty.Register("Rows", typeof(ObservableCollectionWithHold<TableRow>), typeof(TableData), null);

        #endregion

        #region Constants

        /// <summary>
        /// These strings are stored in TableColumn.TypeName and matched, lower-cased, in
        /// CopyTableDataIntoCollection to pick each dynamic property's CLR type. BoolType is never
        /// produced by the type inference here; it can only arrive through the type attribute that
        /// FromXml reads.
        /// </summary>
        public const string DoubleType = "double";
        public const string IntType = "int";
        public const string DateType = "datetime";
        public const string StringType = "varchar";
        public const string BoolType = "bool";

        /// <summary>
        /// FromArrayString gives its two columns these fixed names. FromExcelString also uses
        /// ItemColumn as the header of the index column it inserts for single-column input.
        /// </summary>
        public const string ItemColumn = "Item";
        public const string ValueColumn = "Value";

        #endregion

        #region Column and Row Accessors

        /// <summary>
        /// Exact, case-sensitive name matches are tried before the string is read as an index, so a
        /// column named "0" wins over position 0. For example, with columns ["A", "0"],
        /// GetColumn("0") returns the second column.
        /// </summary>
        public TableColumn GetColumn(string name)
        {
            int idx;

            // By the name of the column

            foreach (TableColumn tableColumn in Columns)
            {
                if (tableColumn.Name == name)
                {
                    return tableColumn;
                }
            }
            
            // By the index of the column
            
            if (int.TryParse(name, out idx) && idx >= 0 && idx < Columns.Count)
            {
                return Columns[idx];
            }

            // If no column is found

            return null;
        }

        /// <summary>
        /// Gets the column index from its name or string parsed integral value.
        /// </summary>
        /// <returns>The column index.</returns>
        /// <param name="name">The name or string parsed integral value of the index.</param>
        public int GetColumnIndex(string name)
        {
            // Counts positions during the name scan. The result follows the same precedence as
            // GetColumn, but gives -1 where GetColumn gives null.
            int idx = 0;

            // First try by name

            foreach (TableColumn tableColumn in Columns)
            {
                if (tableColumn.Name == name)
                {
                    return idx;
                }

                idx++;
            }
            
            // If we haven't found the column, see if we can find it as an index

            int idxTmp;

            if (int.TryParse(name, out idxTmp) && idxTmp >= 0 && idxTmp < Columns.Count)
            {
                return idxTmp;
            }

            // Otherwise, return not found

            return -1;
        }

        #endregion

        #region Import Methods

        /// <summary>
        /// Create new TableData instance from xml string
        /// </summary>
        /// <param name="xmlString">Xml string</param>
        /// <returns>TableData instance</returns>
        public static TableData Create(string xmlString)
        {
            // FromXml as shown either returns true or throws FormatException, so parse failures
            // surface as that exception rather than as a null result.
            TableData tableData = new TableData();

            if (tableData.FromXml(xmlString))
                return tableData;
            else
                return null;
        }

        /// <summary>
        /// The values are the standard ODBC SQL type codes, and they are stored as ints in
        /// TableColumn.OdbcType. SQL_NONE (0) is the local "nothing seen yet" start value for type
        /// inference. Inference itself only produces NONE, INTEGER, FLOAT, TYPE_TIMESTAMP and
        /// VARCHAR.
        /// </summary>
        enum OdbcTypes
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
            SQL_TYPE_TIMESTAMP = 93
        };

        OdbcTypes GetOdbcType(XAttribute x, OdbcTypes best)
        {
            return GetOdbcType( x.Value, best );
        }

        /// <summary>
        /// Nodes that are not elements, such as text or comments, always yield VARCHAR whatever the
        /// running type is.
        /// </summary>
        OdbcTypes GetOdbcType(XNode x, OdbcTypes best)
        {
            if( x is XElement )
                return GetOdbcType( (x as XElement).Value, best );
            else
                return OdbcTypes.SQL_VARCHAR;
        }

        /// <summary>
        /// Folds one more value into the running type `best`, giving the narrowest of INTEGER,
        /// FLOAT or TIMESTAMP that fits both. Otherwise it gives VARCHAR, which is absorbing
        /// because no branch accepts VARCHAR as `best`. For example, NONE with "12" gives INTEGER,
        /// INTEGER with "1.5" gives FLOAT, FLOAT with "3" stays FLOAT, and INTEGER with "abc" gives
        /// VARCHAR. Null and empty strings parse as nothing, so they give VARCHAR. Parsing uses the
        /// current culture.
        /// </summary>
        OdbcTypes GetOdbcType(string s, OdbcTypes best)
        {
            if (s == null)
                return OdbcTypes.SQL_VARCHAR;
            
            int i;
            double d;
            DateTime date;

            // The integer test comes first so that integral strings stay INTEGER. A value beyond
            // int range, such as "3000000000", fails this test but passes the double test below,
            // and becomes FLOAT.
            if (int.TryParse(s, out i))
            {
                if( best == OdbcTypes.SQL_INTEGER || best == OdbcTypes.SQL_NONE )
                    return OdbcTypes.SQL_INTEGER;
                if( best == OdbcTypes.SQL_FLOAT )
                    return OdbcTypes.SQL_FLOAT;
            }

            if( double.TryParse(s, out d) )
            {
                if( best == OdbcTypes.SQL_FLOAT || best == OdbcTypes.SQL_NONE )
                    return OdbcTypes.SQL_FLOAT;
                if( best == OdbcTypes.SQL_INTEGER )
                    return OdbcTypes.SQL_FLOAT;
            }

            // Dates are only accepted when nothing else has been seen or the column is already
            // TIMESTAMP. A date following numbers falls through to VARCHAR.
            if( DateTime.TryParse(s, out date) )
            {
                if( best == OdbcTypes.SQL_TYPE_TIMESTAMP || best == OdbcTypes.SQL_NONE )
                    return OdbcTypes.SQL_TYPE_TIMESTAMP;
            }

            return OdbcTypes.SQL_VARCHAR;
        }

        /// <summary>
        /// Maps a code to one of the type-name constants. SQL_NONE, SQL_VARCHAR and any unlisted
        /// code fall through to StringType. So a column for which no value was ever seen is typed
        /// "varchar".
        /// </summary>
        string GetOdbcTypeName(OdbcTypes type)
        {
            switch( type )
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

                case OdbcTypes.SQL_DATETIME:
                case OdbcTypes.SQL_TYPE_DATE:
                case OdbcTypes.SQL_TYPE_TIME:
                case OdbcTypes.SQL_TYPE_TIMESTAMP:
                    return DateType;
            }
            
            return StringType;
        }

        /// <summary>
        /// Derives the columns from the data itself. Every distinct element name found at any depth
        /// below the given elements, plus each distinct attribute name on the elements themselves,
        /// becomes a column. Values are read only from a direct child element or an attribute of
        /// each element, and a child element takes precedence over an attribute with the same name.
        /// Names that occur only deeper down therefore become columns whose cells are translated
        /// from the empty string.
        /// </summary>
        public bool FromXmlElementList(IEnumerable<XElement> elements)
        {
            // A quick look at the whole dataset for Columns

            IEnumerable<XNode> descendants = elements.DescendantNodes().Distinct( new XElementComparer() );
            IEnumerable<XAttribute> attributes = elements.Attributes().Distinct( new XAttributeComparer() );

            IEnumerable<TableColumn> allcolumns = descendants.Where( x => x is XElement ).Select( x=> new TableColumn() { Name = (x as XElement).Name.LocalName } ).Concat( 
                                                    attributes.Select( x=> new TableColumn() { Name = x.Name.LocalName } ) ).Distinct();

            // Both collections stay held for the whole rebuild, and CopyTableDataIntoCollection
            // runs inside that scope.
            using (Columns.Held())
            {
                using (Rows.Held())
                {
                    // Create columns
                    int colidx = 0;

                    foreach( TableColumn allcol in allcolumns )
                    {
                        // An existing column object at this position is renamed rather than
                        // replaced. Its type fields are overwritten just below, so nothing from
                        // its old values carries over.
                        if (Columns.Count > colidx)
                        {
                            Columns[colidx].Name = allcol.Name;
                        }
                        else
                        {
                            Columns.Add(allcol);
                        }

                        OdbcTypes best = OdbcTypes.SQL_NONE;

                        foreach( XElement element in elements )
                        {
                            XElement elem = element.Element(Columns[colidx].Name);

                            if( elem != null )
                            {
                                // The running type carries across all elements. For example, the
                                // values "1", "2.5" and "x" move it from INTEGER to FLOAT to
                                // VARCHAR.
                                best = GetOdbcType( elem.Value, best );
                            }
                            else
                            {
                                XAttribute attr = element.Attribute(Columns[colidx].Name);

                                if( attr != null )
                                {
                                    best = GetOdbcType( attr.Value, best );
                                }
                            }
                        }

                        // The bound collection and the TableDataUpdated event are refreshed by
                        // CopyTableDataIntoCollection once all rows are built.
                        Columns[colidx].OdbcType = (int)best;
                        Columns[colidx].TypeName = GetOdbcTypeName(best);

                        colidx++;
                    }

                    // Columns beyond those found in this data are removed from the end.
                    while (Columns.Count > colidx)
                    {
                        Columns.RemoveAt(Columns.Count - 1);
                    }

                    // Create rows
                    int rowidx = 0;

                    foreach( XElement element in elements )
                    {
                        // Find cells
                        TableRow row = new TableRow(this);
                
                        foreach (TableColumn column in Columns)
                        {
                            XElement e = element.Element(column.Name);
                            string value = String.Empty;

                            if( e != null )
                            {
                                value = e.Value;
                            }
                            else
                            {
                                XAttribute a = element.Attribute(column.Name);

                                if( a != null )
                                {
                                    value = a.Value;
                                }
                            }

                            row[column.Name] = column.TranslateValue( value );
                        }

                        // Add the row
                        if (Rows.Count > rowidx)
                        {
                            Rows[rowidx] = row;
                        }
                        else
                        {
                            Rows.Add(row);
                        }

                        rowidx++;
                    }

                    while (Rows.Count > rowidx)
                    {
                        Rows.RemoveAt(Rows.Count - 1);
                    }

                    // Always passes true, so this import is treated as a structural change:
                    // per-item events are suppressed and a single Reset is sent.
                    CopyTableDataIntoCollection(true);
                }
            }
            
            return true;
        }

        /// <summary>
        /// Expects a root element holding "column" elements, each with name, type and datatype
        /// attributes, and "row" elements whose child element names match the column names. A
        /// missing attribute fails on .Value and, like malformed XML, ends up as the
        /// FormatException below. copyTableData records only column changes: a changed name, type
        /// or datatype, an added column or a removed column.
        /// </summary>
        public bool FromXml(string xmlString)
        {
            try
            {
                using (Columns.Held())
                {
                    using (Rows.Held())
                    {
                        int colIdx = 0;
                        XDocument xmlDoc = XDocument.Load(new StringReader(xmlString));

                        IEnumerable<XElement> columns = xmlDoc.Root.Elements("column");
                        bool copyTableData = false;

                        foreach (XElement xColumn in columns)
                        {
                            TableColumn tableColumn = null;

                            if (Columns.Count > colIdx)
                                tableColumn = Columns[colIdx];

                            bool colReplaced = (tableColumn == null); //Record if we have to replace this column

                            if (colReplaced)
                                tableColumn = new TableColumn();

                            // TypeName is taken verbatim from the XML, not inferred. It is
                            // lower-cased later, so "INT" still maps to int.
                            if (tableColumn.Name != xColumn.Attribute("name").Value)
                            {
                                tableColumn.Name = xColumn.Attribute("name").Value;
                                copyTableData = true;
                            }

                            if (tableColumn.TypeName != xColumn.Attribute("type").Value)
                            {
                                tableColumn.TypeName = xColumn.Attribute("type").Value;
                                copyTableData = true;
                            }

                            int type = 0;
                            // A datatype that is not an integer leaves type at 0, which is the
                            // SQL_NONE value.
                            int.TryParse(xColumn.Attribute("datatype").Value, out type);

                            if (tableColumn.OdbcType != type)
                            {
                                tableColumn.OdbcType = type;
                                copyTableData = true;
                            }

                            if (colReplaced)
                            {
                                Columns.Add(tableColumn);
                                copyTableData = true;
                            }

                            colIdx++;
                        }

                        if (colIdx < Columns.Count)
                        {
                            copyTableData = true;

                            // Removing at colIdx again and again drops the surplus tail one column
                            // at a time.
                            while (colIdx < Columns.Count)
                            {
                                Columns.RemoveAt(colIdx);
                            }
                        }

                        int rowIdx = 0;
                        foreach (XElement xRow in xmlDoc.Root.Elements("row"))
                        {
                            TableRow row = new TableRow(this);

                            // Columns that have no matching child element in this row are left
                            // unset, unlike FromXmlElementList, which fills them from the empty
                            // string.
                            foreach (TableColumn column in Columns)
                            {
                                XElement value = xRow.Element(column.Name);
                                
                                if (value != null)
                                {
                                    row[column.Name] = column.TranslateValue(value.Value);
                                }
                            }

                            if (rowIdx < Rows.Count)
                                Rows[rowIdx] = row;
                            else
                                Rows.Add(row);

                            rowIdx++;
                        }

                        if (rowIdx < Rows.Count)
                        {
                            while (rowIdx < Rows.Count)
                            {
                                Rows.RemoveAt(rowIdx);
                            }
                        }

                        // A change to row values alone passes false, so item events are forwarded
                        // unless the row count crosses the suppression threshold.
                        CopyTableDataIntoCollection(copyTableData);

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw new FormatException("Unable to parse TableData. Invalid xml format.", e);
            }
        }

        /// <summary>
        /// Parse an excel string i.e. Col1\tCol2\n9\t8\n 
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public bool FromExcelString(string s)
        {
            // The input is split into lines on CRLF or LF and into cells on tabs. Every row is
            // padded to the widest row's width, and a header row is detected. Single-column data
            // gets an index column. The column names are then validated, the columns are reused,
            // each column's type is inferred, and the rows are rebuilt. For example,
            // "A\tB\n1\t2\n" splits into "A\tB", "1\t2" and "". The final empty line is dropped,
            // leaving a header A, B and one data row 1, 2.
            try
            {
                using (Columns.Held())
                {
                    using (Rows.Held())
                    {
                        int numCols = 0;
                        var columns = Columns;
                        var rows = Rows;
                        List<string> lines = s.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None).ToList();
                        List<string> columnNames = null;
                        List<List<string>> rowValues = new List<List<string>>();

                        for (int i = 0; i < lines.Count; i++)
                        {
                            string line = lines[i];

                            List<string> segments = line.Split('\t').ToList();

                            //We allow the excel data to have a empty new line as the last line
                            //This fits with how we usually generate the table data
                            if (!string.IsNullOrEmpty(line) || i < (lines.Count - 1))
                                rowValues.Add(segments);

                            if (numCols < segments.Count)
                                numCols = segments.Count;
                        }

                        //Make sure all rows have the same number of columns
                        foreach (var row in rowValues)
                        {
                            // Short rows are padded with the text "0", which type inference later
                            // counts as an integer.
                            while (row.Count < numCols)
                                row.Add("0");
                        }

                        //Assume that the top row is the column row
                        if (rowValues.Count > 1)
                        {
                            columnNames = rowValues[0];

                            //If the columns names are numbers then assume there are no column names and that the data starts from the top
                            foreach (var columnName in columnNames)
                            {
                                double j;
                                if (double.TryParse(columnName, out j))
                                {
                                    columnNames = null;
                                    break;
                                }
                            }
                        }
                        
                        //If there is only one column then insert an Item column
                        if (numCols == 1)
                        {
                            int rowNum = 0;
                            foreach (var values in rowValues)
                            {
                                if (columnNames == null)
                                    //If there are not titles for each column, insert a row number for the first column
                                    values.Insert(0, rowNum.ToString());
                                else
                                {
                                    //Insert the Item column
                                    if (rowNum == 0)
                                        values.Insert(0, ItemColumn);
                                    else
                                        //Insert the row number
                                        values.Insert(0, rowNum.ToString());
                                }

                                rowNum++;
                            }

                            numCols++;
                        }

                        if (columnNames == null)
                        {
                            //If there are no titles for each column
                            columnNames = new List<string>();

                            // Generated names are Column0, Column1 and so on, one per column after
                            // any inserted index column.
                            for (int c = 0; c < numCols; c++)
                            {
                                columnNames.Add(string.Format("Column{0}", c));
                            }
                        }
                        else
                        {
                            //We are done with the first row with the column names, remove it
                            rowValues.RemoveAt(0);
                        }
                        
                        
                        //Update the columns
                        bool copyTableData = false;

                        // Surplus columns are trimmed from the end before renaming, comparing
                        // against the count that includes any inserted index column.
                        if (numCols < columns.Count)
                        {
                            copyTableData = true;

                            while (numCols < columns.Count)
                            {
                                columns.RemoveAt(columns.Count - 1);
                            }
                        }

                        // Invalid names may be rewritten here, so column names can differ from the
                        // header text. ValidateColumnNames shows how.
                        columnNames = ValidateColumnNames(columnNames);
                        // numCols is reused as a position counter, so each name lands on the
                        // existing column at the same index.
                        numCols = 0;
                        
                        foreach (var columnName in columnNames)
                        {
                            TableColumn tableColumn = null;

                            if (columns.Count > numCols)
                                tableColumn = columns[numCols];

                            bool colReplaced = (tableColumn == null); //Record if we have to replace this column

                            if (colReplaced)
                                tableColumn = new TableColumn();

                            if (tableColumn.Name != columnName)
                            {
                                tableColumn.Name = columnName;
                                copyTableData = true;
                            }

                            if (colReplaced)
                            {
                                columns.Add(tableColumn);
                                copyTableData = true;
                            }

                            numCols++;
                        }


                        //Update the rows
                        while (rows.Count > rowValues.Count)
                        {
                            rows.RemoveAt (rows.Count - 1);
                        }

                        //Get the column types
                        for (int j = 0; j < columns.Count; j++)
                        {
                            TableColumn col = columns[j];
                            col.OdbcType = (int)OdbcTypes.SQL_INTEGER;
                            col.TypeName = IntType;

                            int rowNum = 0;
                            foreach (var row in rowValues)
                            {
                                OdbcTypes newType = GetOdbcType(row[j], OdbcTypes.SQL_NONE);
                                string newTypeName = GetOdbcTypeName(newType);
                                bool changeType = false;

                                if (col.TypeName == DateType && (newTypeName == IntType || newTypeName == DoubleType))
                                {
                                    //A number mixed with dates makes this a string column
                                    newType = OdbcTypes.SQL_VARCHAR;
                                    newTypeName = StringType;
                                    changeType = true;
                                }
                                else if (newTypeName == DoubleType)
                                {
                                    //An integer column becomes a double column
                                    changeType = (col.TypeName == IntType);
                                }
                                else if (newTypeName == DateType)
                                {
                                    if (rowNum == 0)
                                        changeType = true;
                                    else if (col.TypeName != DateType)
                                    {
                                        //A date mixed with other values makes this a string column
                                        newType = OdbcTypes.SQL_VARCHAR;
                                        newTypeName = StringType;
                                        changeType = true;
                                    }
                                }
                                else if (newTypeName == StringType)
                                    changeType = true;

                                if (changeType)
                                {
                                    col.OdbcType = (int)newType;
                                    col.TypeName = newTypeName;

                                    //A string column can not change any more
                                    if (col.TypeName == StringType)
                                        break;
                                }

                                rowNum++;
                            }
                        }

                        int rowIdx = 0;
                        foreach (var valuesRow in rowValues)
                        {
                            TableRow xRow = new TableRow(this);

                            int colNum = 0;
                            // Cells are set by position rather than by name, which relies on every
                            // padded value row having exactly one entry per column.
                            foreach (TableColumn column in Columns)
                            {
                                xRow[colNum] = column.TranslateValue(valuesRow[colNum]);
                                colNum++;
                            }

                            //Insert our row in the row iterator
                            if (rowIdx < Rows.Count)
                            {
                                // A row that TableRow.Equals judges equal keeps its existing
                                // object, so unchanged rows are not replaced in Rows.
                                if (!xRow.Equals(Rows[rowIdx]))
                                    Rows[rowIdx] = xRow;
                            }
                            else
                                Rows.Add(xRow);

                            rowIdx++;
                        }

                        CopyTableDataIntoCollection(copyTableData);

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                throw new FormatException("Unable to parse TableData. Invalid Excel string format.", e);
            }
        }

        /// <summary>
        /// Parse an Mongodb array string i.e. [ [ { "Item": "Label of time value i.e. 2015M11D24 00:46:00UTC", "Value": "1234" }, ... ]
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public bool FromArrayString(string s)
        {
            // The input is split on commas, square brackets, spaces and tabs, with empty pieces
            // dropped, and every remaining token becomes one row. For example, "[1, 2.5, 3]"
            // yields three rows: Item "1", "2", "3", and Value set from "1", "2.5" and "3" through
            // the Value column's TranslateValue. Quotes, braces and keys are not interpreted, so
            // they become tokens like any other text.
            string[] vals;
            bool colsChanged = false;
            // The result always has exactly two columns, and any further existing columns are
            // removed below.
            int maxCols = 2;

            TableColumn xCol = null;
            bool xCreated = false;

            TableColumn yCol = null;
            bool yCreated = false;

            try
            {
                using (Columns.Held())
                {
                    using (Rows.Held())
                    {
                        ObservableCollectionWithHold<TableColumn> columns = Columns;
                        ObservableCollectionWithHold<TableRow> rows = Rows;

                        //Parse the input array string
                        vals = s.Split(new char[] { ',', '[', ']', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                        // The first two existing columns are reused as Item and Value. colsChanged
                        // is set only if either one had a different name or type, had to be
                        // created, or if extra columns were removed. OdbcType is reset below but
                        // is not compared.
                        if (columns.Count > 0)
                            xCol = columns[0];

                        if (columns.Count > 1)
                            yCol = columns[1];

                        //Make sure we have an item column, if there are no columns
                        if (xCol == null)
                        {
                            xCol = new TableColumn();
                            xCreated = true;
                        }
                        else if (xCol.Name != ItemColumn || xCol.TypeName != StringType)
                        {
                            //Or if our item column isn't named or typed correctly
                            colsChanged = true;
                        }

                        //Make sure we have a y column
                        if (yCol == null)
                        {
                            yCol = new TableColumn();
                            yCreated = true;
                        }
                        else if (yCol.Name != ValueColumn || yCol.TypeName != DoubleType)
                        {
                            //Or if our y column isn't named or typed correctly
                            colsChanged = true;
                        }

                        xCol.Name = ItemColumn;
                        xCol.OdbcType = (int)OdbcTypes.SQL_NONE;
                        xCol.TypeName = StringType;

                        yCol.Name = ValueColumn;
                        yCol.OdbcType = (int)OdbcTypes.SQL_NONE;
                        yCol.TypeName = DoubleType;

                        if (xCreated)
                        {
                            columns.Add(xCol);
                            colsChanged = true;
                        }

                        if (yCreated)
                        {
                            columns.Add(yCol);
                            colsChanged = true;
                        }

                        //Remove any extra columns
                        if (maxCols < columns.Count)
                        {
                            colsChanged = true;

                            while (maxCols < columns.Count)
                            {
                                columns.RemoveAt(maxCols);
                            }
                        }

                        //Update rows
                        int i = 0;
                        foreach (var val in vals)
                        {
                            TableRow row = new TableRow(this);

                            // Item holds the 1-based position of the token as text.
                            row[ItemColumn] = (i + 1).ToString();
                            row[ValueColumn] = yCol.TranslateValue(val);

                            if (i < rows.Count)
                                rows[i] = row;
                            else
                                rows.Add(row);

                            i++;
                        }

                        //Remove any extra rows
                        if (i < rows.Count)
                        {
                            while (i < rows.Count)
                            {
                                rows.RemoveAt(i);
                            }
                        }

                        CopyTableDataIntoCollection(colsChanged);
                    }
                }
            }
            catch (Exception e)
            {
                throw new FormatException("Unable to parse TableData. Invalid array string format.", e);
            }

            return true;
        }

        #endregion

        #region Empty Table Data

        /// <summary>
        /// Each access builds a new instance. Parsing "[]" yields no tokens, so the result has the
        /// Item and Value columns and zero rows.
        /// </summary>
        public static TableData Empty
        {
            get
            {
                string emptyJson = "[]";
                TableData tableData = new TableData();
                tableData.FromArrayString(emptyJson);
                return tableData;
            }
        }

        #endregion

        //Internal variables
        ObservableCollection<TableDynamicRow> m_TableDataAsCollection = null;

        /// <summary>
        /// Serialises calls to CopyTableDataIntoCollection on this instance.
        /// </summary>
        object m_CopyTableDataLockObject = new object();

        bool m_SuppressCollectionChangedEvents = false;
        /// <summary>
        /// For example, rebuilding 6000 rows would otherwise send one add or replace event per row.
        /// Above 5000 rows on either the old or the new size, forwarding stops and one Reset is
        /// sent instead.
        /// </summary>
        int m_RowCountThreshholdForSuppression = 5000;

        /// <summary>
        /// Forwards each change of the private collection to CollectionChanged subscribers, but not
        /// to CollectionChangedSpecialReset. Nothing is forwarded while a rebuild is suppressing
        /// events. Subscriber exceptions are swallowed, so they cannot interrupt a rebuild.
        /// </summary>
        void m_TableDataAsCollection_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (m_CollectionChangedHandler != null)
            {
                if (!m_SuppressCollectionChangedEvents)
                {
                    try
                    {
                        m_CollectionChangedHandler(this, e);
                    }
                    catch
                    {
                    }
                }
            }
        }        

        /// <summary>
        /// First builds one property descriptor per column. Then it sizes the private collection to
        /// match Rows and puts a new TableDynamicRow into every slot, even for unchanged rows, so
        /// each slot raises a replace event unless events are suppressed. For example, with no
        /// structural change, 12 cached entries and 10 rows, two removals and ten replacements are
        /// forwarded.
        /// </summary>
        void CopyTableDataIntoCollection(bool structureHasChanged)
        {
            lock (m_CopyTableDataLockObject)
            {                
                if (m_TableDataAsCollection == null)
                {
                    m_TableDataAsCollection = new ObservableCollection<TableDynamicRow>();
                    m_TableDataAsCollection.CollectionChanged += m_TableDataAsCollection_CollectionChanged;
                }

                // The larger of the old and new counts is used, so shrinking from 6000 rows to 10
                // still counts as large and is suppressed.
                m_SuppressCollectionChangedEvents = structureHasChanged || (Math.Max(Rows.Count, m_TableDataAsCollection.Count) > m_RowCountThreshholdForSuppression);

                CustomTypeHelper<TableDynamicRow>.CustomPropertyCollection properties = new CustomTypeHelper<TableDynamicRow>.CustomPropertyCollection();

                foreach (TableColumn column in Columns)
                {
                    Type type;

                    // The constants are all lower case, so matching is case-insensitive, and any
                    // unrecognised type name becomes string.
                    switch (column.TypeName.ToLower())
                    {
                        case IntType:
                            type = typeof(int);
                            break;
                        case DoubleType:
                            type = typeof(double);
                            break;
                        case DateType:
                            type = typeof(DateTime);
                            break;
                        case StringType:
                            type = typeof(string);
                            break;
                        case BoolType:
                            type = typeof(bool);
                            break;
                        default:
                            type = typeof(string);
                            break;
                    }

                    properties.AddProperty(column.Name, type);
                }

                // Entries are removed from the end so that the indices of the remaining entries
                // stay valid for the replacement loop.
                while (m_TableDataAsCollection.Count > Rows.Count)
                {
                    m_TableDataAsCollection.RemoveAt(m_TableDataAsCollection.Count - 1);
                }

                for (int rowIndex = 0; rowIndex < Rows.Count; ++rowIndex)
                {
                    TableRow row = Rows[rowIndex];

                    if (m_TableDataAsCollection.Count <= rowIndex)
                        m_TableDataAsCollection.Add(new TableDynamicRow(properties, row));
                    else
                        m_TableDataAsCollection[rowIndex] = new TableDynamicRow(properties, row);
                }

                // The Reset is sent only after the collection has its final contents. The flag is
                // then cleared so that later item changes are forwarded again.
                if (m_SuppressCollectionChangedEvents)
                {
                    OnCollectionChanged(NotifyCollectionChangedAction.Reset, null);
                    m_SuppressCollectionChangedEvents = false;
                }

                if (TableDataUpdated != null)
                    TableDataUpdated(this, EventArgs.Empty);
            }
        }

        #region IEnumerable Implementation

        /// <summary>
        /// Yields the TableDynamicRow wrappers built by the last rebuild, not the TableRow objects
        /// in Rows.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (IEnumerator)m_TableDataAsCollection.GetEnumerator();
        }

        #endregion

        #region INotifyCollectionChanged Implementation

        NotifyCollectionChangedEventHandler m_CollectionChangedHandler;

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add { m_CollectionChangedHandler += value; }
            remove { m_CollectionChangedHandler -= value; }
        }

        #endregion

        #region INotifyCollectionChangedSpecialReset Implementation

        NotifyCollectionChangedEventHandler notifyCollectionChangedSpecialResetEvent;

        /// <summary>
        /// Each add or remove re-reads the field and retries the compare-exchange until no other
        /// thread has changed the field in between, so concurrent subscriptions are not lost.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChangedSpecialReset
        {
            add
            {
                NotifyCollectionChangedEventHandler oldHandler;
                NotifyCollectionChangedEventHandler newHandler;
                do
                {
                    oldHandler = this.notifyCollectionChangedSpecialResetEvent;
                    newHandler = (NotifyCollectionChangedEventHandler)Delegate.Combine(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.notifyCollectionChangedSpecialResetEvent, newHandler, oldHandler) != oldHandler);
            }
            remove
            {
                NotifyCollectionChangedEventHandler oldHandler;
                NotifyCollectionChangedEventHandler newHandler;
                do
                {
                    oldHandler = notifyCollectionChangedSpecialResetEvent;
                    newHandler = (NotifyCollectionChangedEventHandler)Delegate.Remove(oldHandler, value);
                } while (System.Threading.Interlocked.CompareExchange(ref this.notifyCollectionChangedSpecialResetEvent, newHandler, oldHandler) != oldHandler);
            }
        }

        /// <summary>
        /// Only Reset actions do anything, and the item, old-item and index arguments are ignored.
        /// Exceptions from the two handler lists are swallowed separately, so a failing
        /// CollectionChanged subscriber does not stop the special-reset subscribers.
        /// </summary>
        protected void OnCollectionChanged(NotifyCollectionChangedAction action, object item = null, object oldItem = null, int index = -1)
        {
            if (action == NotifyCollectionChangedAction.Reset)
            {
                var ev = new NotifyCollectionChangedEventArgs(action);
                try
                {
                    if(m_CollectionChangedHandler != null)
                        m_CollectionChangedHandler(this, ev);
                }
                catch
                {
                }

                try
                {
                    if(notifyCollectionChangedSpecialResetEvent != null)
                        notifyCollectionChangedSpecialResetEvent(this, ev);
                }
                catch
                {
                }
            }                                   
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Only detaches the forwarding handler from the private collection. Subscribers and data
        /// are left in place.
        /// </summary>
        void IDisposable.Dispose()
        {
            if (m_TableDataAsCollection != null)
            {
                m_TableDataAsCollection.CollectionChanged -= m_TableDataAsCollection_CollectionChanged;
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Attributes count as equal when their local names match, whatever their namespaces.
        /// </summary>
        class XAttributeComparer : IEqualityComparer<XAttribute>
        {
            public bool Equals (XAttribute x, XAttribute y)
            {
                return x.Name.LocalName == y.Name.LocalName;
            }

            public int GetHashCode (XAttribute obj)
            {
                return obj.Name.GetHashCode ();
            }
        }

        /// <summary>
        /// Nodes that are not elements never compare equal and hash by identity, so Distinct keeps
        /// them all. FromXmlElementList filters them out afterwards.
        /// </summary>
        class XElementComparer : IEqualityComparer<XNode>
        {
            public bool Equals (XNode x, XNode y)
            {
                return x is XElement && y is XElement && (x as XElement).Name.LocalName == (y as XElement).Name.LocalName;
            }

            public int GetHashCode (XNode obj)
            {
                if (obj is XElement)
                    return (obj as XElement).Name.GetHashCode ();
                return obj.GetHashCode ();
            }
        }

        /// <summary>
        /// Validates a list of column names.
        /// 
        /// Names that have to be changed are given a number after them if they clash with another name, as such 1step => _step, _step2
        /// </summary>
        /// <returns>The modified name list.</returns>
        /// <param name="columnNames">Column names.</param>
        static List<string> ValidateColumnNames(List<string> columnNames)
        {
            List<string> validateColumnNames = new List<string>();

            foreach (string columnName in columnNames)
            {
                string validColumnName = ValidateColumnName(columnName);
                if (validColumnName.Equals(columnName))
                {
                    validateColumnNames.Add(columnName);
                    continue;
                }

                // As the column name has changed, we must must ensure that this new name doesn't already exist

                string newColumnName = validColumnName;

                // Checking the original list as well keeps a rewritten name from taking a name
                // that a later, already valid column will keep.
                for (int n = 1; columnNames.Contains(newColumnName) || validateColumnNames.Contains(newColumnName); n++)
                {
                    newColumnName = validColumnName + (n + 1).ToString();
                }

                validateColumnNames.Add(newColumnName);
            }

            return validateColumnNames;
        }

        public static string ValidateColumnName (string input)
        {
            // Names that match the identifier pattern are returned unchanged. Otherwise each
            // character is kept or turned into "_": at the first position only ASCII letters and
            // underscore are kept, and after it digits and spaces are kept too. For example,
            // "2nd-qtr" becomes "_nd_qtr". "my col" comes back unchanged, because a space is
            // allowed after the first character. An empty string gives "_".
            Regex expression = new Regex("^[a-zA-Z_][a-zA-Z0-9_]*$");

            if (expression.IsMatch(input))
            {
                return input;
            }

            StringBuilder validString = new StringBuilder();

            if (!String.IsNullOrEmpty(input))
            {
                for (int n = 0; n < input.Length; n++)
                {

                    string regEx;
                    
                    if (n == 0)
                    {
                        regEx = @"_|[a-z]|[A-Z]";
                    }
                    else
                    {
                        regEx = @"_|[a-z]|[A-Z]|[0-9]| ";
                    }

                    string newChar = input.Substring(n, 1);

                    validString.Append(Regex.IsMatch(newChar, regEx) ? newChar : "_");
                }
            }
            else
            {
                validString.Append("_");
            }

            return validString.ToString();
        }

        #endregion
    }
}
