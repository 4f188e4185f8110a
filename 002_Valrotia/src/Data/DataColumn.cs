using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Xml.Linq;

namespace Valrotia.Data
{
    /// <summary>
    /// A column and its xs:element in the table schema. Changing the type or the null rule is
    /// announced through SchemaChanged ("ChangeType", "NullValue") so the table updates its rows.
    /// </summary>
    public class DataColumn
    {
        private static XNamespace xs = "http://www.w3.org/2001/XMLSchema";

        private bool _allowDBNull = true;
        private Type _dataType;
        private object _defaultValue;
        private XElement _schema;

        public DataColumn(string columnName, Type dataType)
        {
            if (string.IsNullOrEmpty(columnName))
            {
                throw new ArgumentNullException("columnName");
            }

            if (dataType == null)
            {
                throw new ArgumentNullException("dataType");
            }

            Index = -1;
            _dataType = dataType;
            _schema = new XElement(xs + "element", new XAttribute("name", columnName),
                new XAttribute("type", ToSchemaType(dataType)), new XAttribute("minOccurs", "0"));
        }

        /// <summary>
        /// Reads name, type, minOccurs and default from the column's element, which stays the
        /// column's schema.
        /// </summary>
        internal DataColumn(XElement schema)
        {
            Index = -1;
            _schema = schema;
            _dataType = FromSchemaType((string)schema.Attribute("type"));
            _allowDBNull = (string)schema.Attribute("minOccurs") == "0";
            var defaultValue = (string)schema.Attribute("default");
            if (defaultValue != null)
            {
                _defaultValue = Convert.ChangeType(defaultValue, _dataType, CultureInfo.InvariantCulture);
            }
        }

        internal event EventHandler<DataSetEventArgs> SchemaChanged;

        public bool AllowDBNull
        {
            get { return _allowDBNull; }
            set
            {
                _allowDBNull = value;
                _schema.SetAttributeValue("minOccurs", value ? "0" : null);
                OnSchemaChanged(new DataSetEventArgs { Command = "NullValue", Column = this });
            }
        }

        public string ColumnName
        {
            get { return _schema.Attribute("name").Value; }
        }

        public Type DataType
        {
            get { return _dataType; }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // The rows convert their values while the column still has the old type.
                OnSchemaChanged(new DataSetEventArgs { Command = "ChangeType", Column = this, ProposedValue = value });
                _dataType = value;
                _schema.SetAttributeValue("type", ToSchemaType(value));
            }
        }

        public object DefaultValue
        {
            get { return _defaultValue; }
            set
            {
                _defaultValue = value;
                _schema.SetAttributeValue("default", value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// The column's position in its table; -1 until a table's collection takes it.
        /// </summary>
        internal int Index { get; set; }

        internal XElement Schema
        {
            get { return _schema; }
        }

        public DataColumn Clone()
        {
            return new DataColumn(ColumnName, _dataType) { _allowDBNull = _allowDBNull, DefaultValue = _defaultValue };
        }

        private void OnSchemaChanged(DataSetEventArgs e)
        {
            if (SchemaChanged != null)
            {
                SchemaChanged(this, e);
            }
        }

        private static string ToSchemaType(Type type)
        {
            switch (type.Name)
            {
                case "Boolean": return "xs:boolean";
                case "Byte": return "xs:unsignedByte";
                case "DateTime": return "xs:dateTime";
                case "Decimal": return "xs:decimal";
                case "Double": return "xs:double";
                case "Int16": return "xs:short";
                case "Int32": return "xs:int";
                case "Int64": return "xs:long";
                default: return "xs:string";
            }
        }

        private static Type FromSchemaType(string schemaType)
        {
            switch (schemaType)
            {
                case "xs:boolean": return typeof(bool);
                case "xs:unsignedByte": return typeof(byte);
                case "xs:dateTime": return typeof(DateTime);
                case "xs:decimal": return typeof(decimal);
                case "xs:double": return typeof(double);
                case "xs:short": return typeof(short);
                case "xs:int": return typeof(int);
                case "xs:long": return typeof(long);
                default: return typeof(string);
            }
        }
    }

    /// <summary>
    /// The columns of a table, or the key columns of a relation. Names are matched ignoring case,
    /// as the SQL text arrives upper-cased.
    /// </summary>
    public class DataColumnCollection : Collection<DataColumn>
    {
        internal event EventHandler<DataSetEventArgs> SchemaChanged;

        public DataColumn this[string columnName]
        {
            get
            {
                foreach (var column in this)
                {
                    if (string.Equals(column.ColumnName, columnName, StringComparison.OrdinalIgnoreCase))
                    {
                        return column;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// A column without a position gets the next one. "Add" is raised once the column is in
        /// the collection, because the rows then look it up by its Index.
        /// </summary>
        public new DataColumn Add(DataColumn column)
        {
            if (column == null)
            {
                throw new ArgumentNullException("column");
            }

            if (column.Index < 0)
            {
                column.Index = Count;
            }

            base.Add(column);
            column.SchemaChanged += Column_SchemaChanged;
            Column_SchemaChanged(column, new DataSetEventArgs { Command = "Add", Column = column });
            return column;
        }

        private void Column_SchemaChanged(object sender, DataSetEventArgs e)
        {
            if (SchemaChanged != null)
            {
                SchemaChanged(this, e);
            }
        }
    }
}
