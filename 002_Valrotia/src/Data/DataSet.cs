/*
 * Keeps a group of tables, the views built over them and the relations between them, along with
 * one XML Schema element that describes every table, and turns all of it into an XML string or a
 * length-prefixed byte array and back. Events from the table collection keep that schema element
 * in step: adding a table puts its schema under the choice node, and removing one takes it out. A
 * changed row selection in a parent table reruns the views on its child tables. Error flags are
 * recomputed, and other property changes are passed on. ToXml first builds a copy marked with
 * RowIndex and RowState columns. FromXml rebuilds tables, keyref relations and annotation
 * relationships, then folds "CopyOf" tables back into their base tables.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Schema;
using System.Xml.Linq;

namespace Valrotia.Data
{
    /// <summary>
    /// Combines the table, view and relation collections with the schema element that mirrors them,
    /// and raises PropertyChanged for its own error properties and for ones passed on from the
    /// tables.
    /// </summary>
    public class DataSet : EventArgs, INotifyPropertyChanged
    {
        #region Static Fields

        private static DataSet dummy = new DataSet();
        /// <summary>
        /// Namespaces used to find schema nodes, such as xs:element, xs:keyref, xs:unique and
        /// msdata:Relationship, and attributes such as msdata:IsDataSet.
        /// </summary>
        private static XNamespace msdata = "urn:schemas-microsoft-com:xml-msdata";
        private static XNamespace xs = "http://www.w3.org/2001/XMLSchema";

        #endregion

        #region Public constructors

        /// <summary>
        /// The table handlers are attached before anything else can add a table, so every table
        /// added later reaches the schema. The schema is built here because DataSetName and
        /// RenameSchema both read it.
        /// </summary>
        public DataSet()
        {
            _timeStamp = DateTime.Now;

            _tables = new DataTableCollection();
            _tables.AnotherRowWasSelected += DataTableCollection_AnotherRowWasSelected;
            _tables.PropertyChanged += DataTableCollection_PropertyChanged;
            _tables.SchemaChanged += DataTableCollection_SchemaChanged;

            // Creates an empty schema whose id and top element are both named "DataSet", with an
            // empty choice node that SchemaChanged fills with table definitions.
            CreateSchema();

            _views = new DataViewCollection();
            // Views that need the selected rows of a master table get them from this set through
            // Views_MasterDataRowCollectionRequest.
            _views.MasterDataRowCollectionRequest += Views_MasterDataRowCollectionRequest;

            _relations = new DataRelationCollection();
        }

        /// <summary>
        /// Runs the parameterless constructor first so the schema exists before it is renamed; a
        /// null or empty name throws.
        /// </summary>
        public DataSet(string dataSetName) : this()
        {
            if (string.IsNullOrEmpty(dataSetName))
            {
                throw new ArgumentNullException("dataSetName");
            }

            RenameSchema(dataSetName);
        }

        #endregion

        #region Private Fields

        /// <summary>
        /// Stored without raising PropertyChanged, unlike the error properties.
        /// </summary>
        string _computerName;
        string _errorMessage;
        string _errorMessageDetails;
        bool _hasErrors;
        DataRelationCollection _relations;
        /// <summary>
        /// Root xs:schema element. Table definitions live under element/complexType/choice, and
        /// FromXml swaps in a schema parsed from the incoming XML.
        /// </summary>
        XElement _schema;
        DataTableCollection _tables;
        /// <summary>
        /// Local time at construction; nothing in this class changes it afterwards.
        /// </summary>
        DateTime _timeStamp;
        DataViewCollection _views;

        #endregion

        #region Public properties

        public string ComputerName
        {
            get
            {
                return _computerName;
            }
            set
            {
                _computerName = value;
            }
        }

        /// <summary>
        /// Reads the schema's id attribute, which is "DataSet" unless renamed. Setting it renames
        /// both that id and the name of the top xs:element, and rejects null or empty names.
        /// </summary>
        public string DataSetName
        {
            get
            {
                return _schema.Attribute("id").Value;
            }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    throw new ArgumentNullException("value");
                }

                RenameSchema(value);
            }
        }

        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            // Each set raises PropertyChanged even when the value is the same.
            set
            {
                _errorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }

        public string ErrorMessageDetails
        {
            get
            {
                return _errorMessageDetails;
            }
            set
            {
                _errorMessageDetails = value;
                OnPropertyChanged("ErrorMessageDetails");
            }
        }

        /// <summary>
        /// True as soon as any table reports changes; false for a set with no tables.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                for (int t = 0; t < _tables.Count; t++)
                {
                    if (_tables[t].HasChanges)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool HasErrors
        {
            get
            {
                return _hasErrors;
            }
            // Raises both HasErrors and HasNoErrors, because HasNoErrors is derived from the same
            // field.
            set
            {
                _hasErrors = value;
                OnPropertyChanged("HasErrors");
                OnPropertyChanged("HasNoErrors");
            }
        }

        public bool HasNoErrors
        {
            get
            {
                return !_hasErrors;
            }
        }

        public DataRelationCollection Relations
        {
            get
            {
                return _relations;
            }
        }

        public DataTableCollection Tables
        {
            get
            {
                return _tables;
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return _timeStamp;
            }
        }

        public DataViewCollection Views
        {
            get
            {
                return _views;
            }
        }

        #endregion

        #region Public indexers

        /// <summary>
        /// Looks names up without regard to case by upper-casing both sides with the invariant
        /// culture. Tables are searched before views, so a table wins over a view of the same name.
        /// Returns null when nothing matches, and a null name throws when there is at least one
        /// table or view to compare.
        /// </summary>
        public IDataSource this[string sourceName]
        {
            get
            {
                for (int t = 0; t < _tables.Count; t++)
                {
                    if (_tables[t].TableName.ToUpper(CultureInfo.InvariantCulture).Equals(sourceName.ToUpper(CultureInfo.InvariantCulture)))
                    {
                        return _tables[t];
                    }
                }

                for (int v = 0; v < _views.Count; v++)
                {
                    if (_views[v].ViewName.ToUpper(CultureInfo.InvariantCulture).Equals(sourceName.ToUpper(CultureInfo.InvariantCulture)))
                    {
                        return _views[v];
                    }
                }

                return null;
            }
        }

        #endregion

        #region Public events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Public methods

        /// <summary>
        /// Accepts changes in every table in turn; relations and views are not touched.
        /// </summary>
        public void AcceptChanges()
        {
            for (int t = 0; t < _tables.Count; t++)
            {
                _tables[t].AcceptChanges();
            }
        }

        /// <summary>
        /// Only tables and views are stored; any other IDataSource is ignored without error. A null
        /// source throws.
        /// </summary>
        public void Add(IDataSource dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            if (dataSource is DataTable)
            {
                _tables.Add((DataTable)dataSource);
            }

            if (dataSource is DataView)
            {
                _views.Add((DataView)dataSource);
            }
        }

        /// <summary>
        /// Builds a new set with the same name and a Clone(false) of each table. Relations and
        /// views are not carried over, and the new tables go through the new set's SchemaChanged
        /// handler so its schema lists them.
        /// </summary>
        public DataSet Clone()
        {
            DataSet ds = new DataSet(DataSetName);

            for (int t = 0; t < _tables.Count; t++)
            {
                ds._tables.Add(_tables[t].Clone(false));
            }

            return ds;
        }

        /// <summary>
        /// Same as Clone but uses Copy(false) for each table; relations and views are again left
        /// out.
        /// </summary>
        public DataSet Copy()
        {
            DataSet ds = new DataSet(DataSetName);

            for (int t = 0; t < _tables.Count; t++)
            {
                ds._tables.Add((DataTable)_tables[t].Copy(false));
            }

            return ds;
        }

        /// <summary>
        /// Starts from a fixed schema text in the ADO.NET style, marked with msdata:IsDataSet, that
        /// has no tables yet.
        /// </summary>
        void CreateSchema()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<xs:schema id=\"DataSet\" xmlns=\"\" xmlns:xs=\"http://www.w3.org/2001/XMLSchema\" xmlns:msdata=\"urn:schemas-microsoft-com:xml-msdata\">");
            sb.Append("<xs:element name=\"DataSet\" msdata:IsDataSet=\"true\" msdata:UseCurrentLocale=\"true\">");
            sb.Append("<xs:complexType>");
            sb.Append("<xs:choice minOccurs=\"0\" maxOccurs=\"unbounded\">");
            sb.Append("</xs:choice>");
            sb.Append("</xs:complexType>");
            sb.Append("</xs:element>");
            sb.Append("</xs:schema>");
            _schema = XElement.Parse(sb.ToString());
        }

        /// <summary>
        /// Standalone factory for a "UseCase" table with eight columns, where only UseCaseName
        /// disallows DBNull. The table is not added to any set.
        /// </summary>
        public static DataTable CreateUseCaseDataTable()
        {
            DataTable useCase = new DataTable("UseCase");

            DataColumn column = new DataColumn("UseCaseName", typeof(string));
            column.AllowDBNull = false;
            useCase.Columns.Add(column);

            column = new DataColumn("UseCaseStateName", typeof(string));
            useCase.Columns.Add(column);

            column = new DataColumn("UseCaseStepName", typeof(string));
            useCase.Columns.Add(column);

            column = new DataColumn("RequestDateTime", typeof(DateTime));
            useCase.Columns.Add(column);

            column = new DataColumn("RequestStatus", typeof(string));
            useCase.Columns.Add(column);

            column = new DataColumn("RequestStatusDetails", typeof(string));
            useCase.Columns.Add(column);

            column = new DataColumn("ComputerName", typeof(string));
            useCase.Columns.Add(column);

            column = new DataColumn("UserName", typeof(string));
            useCase.Columns.Add(column);

            return useCase;
        }

        /// <summary>
        /// Reads a single string with BinaryReader.ReadString, which expects the length prefix that
        /// BinaryWriter.Write(string) in ToArray puts in front of the UTF-8 text, and then loads it
        /// as XML.
        /// </summary>
        public void FromArray(byte[] data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            string xml = null;

            using (MemoryStream ms = new MemoryStream(data))
            {
                using (BinaryReader br = new BinaryReader(ms))
                {
                    xml = br.ReadString();
                }
            }

            FromXml(xml);
        }

        /// <summary>
        /// Null or empty input leaves the set unchanged. Tables already in the set stay and new
        /// ones are added next to them.
        /// </summary>
        public void FromXml(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // The root's first child must be the schema. A separate parse of it is kept in
            // incomingSh and, at the end, becomes the stored schema in place of the tree used
            // while loading.
            XElement incomingDs = XElement.Parse(data);
            XElement incomingSh = XElement.Parse(incomingDs.FirstNode.ToString());
            _schema = (XElement)incomingDs.FirstNode;
            bool compressed = false;
            // The element after the schema, or after an annotation if one follows the schema,
            // holds the row data. A name starting with "_" marks the compressed form, where rows
            // and fields are named by position.
            XElement data1 = (XElement)_schema.NextNode;
            if (data1.Name.LocalName == "annotation")
            {
                data1 = (XElement)data1.NextNode;
            }

            if (data1.Name.LocalName.StartsWith("_", StringComparison.Ordinal))
            {
                compressed = true;
            }

            // Tables are created in the order their definitions appear in the schema, and tp
            // counts that order so compressed rows named "_0", "_1" and so on reach the right
            // table.
            IEnumerable<XElement> tableSchemas = GetTableSchemas();
            int tp = 0;

            foreach (XElement tableSchema in tableSchemas)
            {
                DataTable table = new DataTable(tableSchema);
                Tables.Add(table);
                if (compressed)
                {
                    foreach (XElement data2 in GetRows(data1, tp))
                    {
                        DataRow row = table.NewRow();
                        foreach (XElement field in data2.Elements())
                        {
                            // A compressed field is named "_" followed by the column position. For
                            // example, "_2" gives cp = 2, and GetColumnName returns the name of
                            // the third xs:element under the table definition.
                            int cp = int.Parse(field.Name.LocalName.Substring(1), CultureInfo.InvariantCulture);
                            // Each field's text is assigned with UseCurrentCulture off. Once the
                            // row is filled, every field in it is switched back on, including
                            // fields that the XML did not contain.
                            row.ItemArray[cp].UseCurrentCulture = false;
                            row[GetColumnName(tableSchema, cp)] = field.Value;
                        }

                        for (int e = 0; e < row.ItemArray.Count; e++)
                        {
                            row.ItemArray[e].UseCurrentCulture = true;
                        }

                        table.Rows.Add(row);
                    }
                }
                else
                {
                    // Uncompressed rows carry the table's name, and their child elements are named
                    // after the columns.
                    foreach (XElement data2 in GetRows(data1, GetTableName(tableSchema)))
                    {
                        DataRow row = table.NewRow();
                        foreach (XElement field in data2.Elements())
                        {
                            row.ItemArray[field.Name.LocalName].UseCurrentCulture = false;
                            row[field.Name.LocalName] = field.Value;
                        }

                        for (int e = 0; e < row.ItemArray.Count; e++)
                        {
                            row.ItemArray[e].UseCurrentCulture = true;
                        }

                        table.Rows.Add(row);
                    }
                }

                tp++;
            }

            // Each xs:keyref becomes a relation. The selector xpath loses its first three
            // characters to give the table name, for example ".//Orders" becomes "Orders". Each
            // field xpath is taken as a column name as it stands.
            foreach (XElement foreignKeySchema in GetForeignKeySchemas())
            {
                string childTableName = foreignKeySchema.Element(xs + "selector").
                    Attribute("xpath").Value.Substring(3);
                DataColumnCollection childKeys = new DataColumnCollection();
                DataColumnCollection parentKeys;
                string parentTableName;
                foreach (XElement ck in GetKeyFieldSchemas(foreignKeySchema))
                {
                    childKeys.Add(Tables[childTableName].Columns[ck.Attribute("xpath").Value]);
                }

                // The keyref's refer attribute names an xs:unique; Single throws unless exactly
                // one unique element has that name.
                XElement pk = GetPrimaryKeySchema(foreignKeySchema.Attribute("refer").Value);
                {
                    parentKeys = new DataColumnCollection();
                    parentTableName = pk.Element(xs + "selector").
                        Attribute("xpath").Value.Substring(3);
                    foreach (XElement pkf in GetKeyFieldSchemas(pk))
                    {
                        parentKeys.Add(Tables[parentTableName].Columns[pkf.Attribute("xpath").Value]);
                    }

                    {
                        DataRelation dataRelation = new DataRelation(foreignKeySchema.Attribute("name").Value,
                            parentKeys, childKeys);
                        dataRelation.ParentTableName = parentTableName;
                        dataRelation.ChildTableName = childTableName;
                        _relations.Add(dataRelation);
                    }
                }
            }

            // Relationships are read only when the node after the schema is an annotation.
            // Otherwise GetRelationshipSchemas returns null and this step is skipped.
            IEnumerable<XElement> relationships = GetRelationshipSchemas((XElement)incomingDs.FirstNode.NextNode);
            if (relationships != null)
            {
                foreach (XElement relationship in relationships)
                {
                    string childTableName = relationship.Attribute(msdata + "child").Value;
                    DataColumnCollection childKeys = new DataColumnCollection();
                    // childkey and parentkey list their columns separated by single spaces, and
                    // each name must match a column in the named table.
                    string[] children = relationship.Attribute(msdata + "childkey").Value.Split(new char[] { ' ' });
                    for (int t = 0; t < children.Length; t++)
                    {
                        childKeys.Add(Tables[childTableName].Columns[children[t]]);
                    }

                    string parentTableName = relationship.Attribute(msdata + "parent").Value;
                    DataColumnCollection parentKeys = new DataColumnCollection();
                    string[] parents = relationship.Attribute(msdata + "parentkey").Value.Split(new char[] { ' ' });
                    for (int t = 0; t < parents.Length; t++)
                    {
                        parentKeys.Add(Tables[parentTableName].Columns[parents[t]]);
                    }

                    DataRelation dataRelation = new DataRelation(relationship.Attribute("name").Value,
                        parentKeys, childKeys);
                    dataRelation.ParentTableName = parentTableName;
                    dataRelation.ChildTableName = childTableName;
                    _relations.Add(dataRelation);
                }
            }

            // Empties the incoming root and puts the untouched schema copy back under it, then
            // stores that copy as this set's schema.
            incomingDs.RemoveNodes();
            incomingDs.Add(incomingSh);
            _schema = incomingSh;

            // Marks everything just loaded as unchanged, before the CopyOf rows are merged;
            // NormilizeDataSet accepts each merged field itself.
            AcceptChanges();

            NormilizeDataSet();
        }

        /// <summary>
        /// Maps each table name to that table's bindable list; two tables with the same name would
        /// make Dictionary.Add throw.
        /// </summary>
        public Dictionary<string, IList> GetBindableData(Connector connector)
        {
            Dictionary<string, IList> bindableData = new Dictionary<string, IList>();
            for (int t = 0; t < _tables.Count; t++)
            {
                bindableData.Add(_tables[t].TableName, _tables[t].GetBindableData(connector));
            }

            return bindableData;
        }

        /// <summary>
        /// Counts every xs:element below the table definition in document order and returns the
        /// name at the given position, or null when the position is past the end.
        /// </summary>
        static string GetColumnName(XElement schema, int columnPosition)
        {
            IEnumerable<XElement> columnSchemas = schema.Descendants(xs + "element").Select(Element => Element);
            int t = 0;
            foreach (XElement columnSchema in columnSchemas)
            {
                if (t == columnPosition)
                {
                    return columnSchema.Attribute("name").Value;
                }

                t++;
            }

            return null;
        }

        /// <summary>
        /// Copies the whole set, then deletes the Unchanged rows from each copied table. The loops
        /// run from the end, so removing row j does not shift rows still to be checked.
        /// </summary>
        public DataSet GetChanges()
        {
            DataSet ds = Copy();

            for (int i = ds._tables.Count - 1; i >= 0; i--)
            {
                DataTable dt = ds._tables[i];
                for (int j = dt.Rows.Count - 1; j >= 0; j--)
                {
                    if (dt.Rows[j].State == DataRowState.Unchanged)
                    {
                        dt.Rows[j].Delete(true);
                    }
                }
            }

            return ds;
        }

        /// <summary>
        /// Returns null when no column has that name, and Single throws when more than one does.
        /// </summary>
        internal static XElement GetColumnSchema(XElement tableSchema, string columnName)
        {
            IEnumerable<XElement> columnSchema = tableSchema.Descendants(xs + "element").
                Where(Element => Element.Attribute("name").Value == columnName);

            if (columnSchema.Count() == 0)
            {
                return null;
            }

            return columnSchema.Single();
        }

        internal static IEnumerable<XElement> GetColumnSchemas(XElement tableSchema)
        {
            return tableSchema.Descendants(xs + "element").Select(Element => Element);
        }

        /// <summary>
        /// Prepares the set that ToXml sends. Each table gets RowIndex and RowState columns filled
        /// for every row, and those fields are accepted so they do not count as edits. Tables with
        /// rows are then split in two: the original keeps Unchanged rows, Deleted rows and the
        /// pre-edit values of Modified rows, while a copy keeps Added rows and the edited values of
        /// Modified rows. Tables are visited from the end, so copies appended during the loop are
        /// never visited themselves.
        /// </summary>
        DataSet GetDataSetForSubmition(bool getChanges)
        {
            DataSet ds;

            if (getChanges)
            {
                ds = GetChanges();
            }
            else
            {
                ds = Copy();
            }

            for (int i = ds._tables.Count - 1; i >= 0; i--)
            {
                DataTable dt = ds._tables[i];
                DataColumn dc = new DataColumn("RowIndex", Type.GetType("System.Int32"));
                dt.Columns.Add(dc);
                dc = new DataColumn("RowState", Type.GetType("System.String"));
                dt.Columns.Add(dc);
                int j;
                for (j = dt.Rows.Count - 1; j >= 0; j--)
                {
                    DataRow dr = dt.Rows[j];
                    // The row is locked before its bookkeeping fields are written; EndEdit then
                    // finishes each row.
                    dr.Locked = true;
                    DataField df = dr.ItemArray["RowIndex"];
                    df.Value = dr.Index.ToString(CultureInfo.InvariantCulture);
                    df.AcceptChanges();
                    df = dr.ItemArray["RowState"];
                    df.Value = dr.State.ToString();
                    df.AcceptChanges();
                    dt.Rows[j].EndEdit();
                }

                if (dt.Rows.Count > 0)
                {
                    // The copy is taken before any deletion, so row j matches in both tables.
                    // Because the loop walks backwards, any row taken out at j only shifts rows
                    // that were already visited.
                    DataTable table = (DataTable)dt.Copy(true);
                    for (j = dt.Rows.Count - 1; j >= 0; j--)
                    {
                        DataRowState drs = dt.Rows[j].State;
                        switch (drs)
                        {
                            case DataRowState.Added:
                                {
                                    dt.Rows[j].Delete(true);
                                    continue;
                                }

                            case DataRowState.Deleted:
                                {
                                    table.Rows[j].Delete(true);
                                    continue;
                                }

                            // The original row goes back to its earlier values, but RowState is
                            // set to "Modified" again so the receiver can still tell it was
                            // edited.
                            case DataRowState.Modified:
                                {
                                    DataRow dr = dt.Rows[j];
                                    dr.RejectChanges();
                                    DataField df = dr.ItemArray["RowState"];
                                    df.Value = DataRowState.Modified.ToString();
                                    df.AcceptChanges();
                                    continue;
                                }

                            case DataRowState.Unchanged:
                                {
                                    table.Rows[j].Delete(true);
                                    continue;
                                }

                            default:
                                {
                                    continue;
                                }
                        }
                    }

                    // The copy is added only when it holds rows, for example when the table had at
                    // least one added or modified row.
                    if (table.Rows.Count > 0)
                    {
                        ds._tables.Add(table);
                    }
                }
                else if (getChanges)
                {
                    ds._tables.Remove(dt);
                }
            }

            return ds;
        }

        /// <summary>
        /// Looks the table up by name and passes it on; a null or empty name throws, and an unknown
        /// name makes the other overload return null.
        /// </summary>
        public DataView GetDataView(string dataRelationList, string orderByClosure,
            string tableName, string whereClosure, params object[] parameters)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            return GetDataView(dataRelationList, orderByClosure, table, whereClosure, parameters);
        }

        /// <summary>
        /// dataRelationList is split on commas and compared exactly, so "A, B" searches for " B"
        /// with the leading space. Only relations whose child is this table are used. The view is
        /// registered in Views before it runs From, Where and OrderBy, so later selection changes
        /// in a parent table rerun it.
        /// </summary>
        public DataView GetDataView(string dataRelationList, string orderByClosure,
            DataTable dataTable, string whereClosure, params object[] parameters)
        {
            if (dataTable == null)
            {
                return null;
            }

            DataRelationCollection drc = new DataRelationCollection();
            if (!string.IsNullOrEmpty(dataRelationList))
            {
                string[] dataRelationNames = dataRelationList.Split(new char[] { ',' });
                for (int t = 0; t < dataRelationNames.Length; t++)
                {
                    foreach (DataRelation dataRelation in _relations.Where(Element => (Element.ChildTableName == dataTable.TableName)
                        && (Element.RelationName == dataRelationNames[t])))
                    {
                        drc.Add(dataRelation);
                    }
                }
            }

            DataView dv = new DataView(dataTable, drc);
            _views.Add(dv);
            dv.From();
            dv.Where(whereClosure, parameters);
            dv.OrderBy(orderByClosure);

            return dv;
        }

        /// <summary>
        /// Returns the direct xs:field children of a key or keyref; each field's xpath is used as a
        /// column name.
        /// </summary>
        static IEnumerable<XElement> GetKeyFieldSchemas(XElement keySchema)
        {
            return keySchema.Elements(xs + "field");
        }

        /// <summary>
        /// Throws when no schema is set; otherwise returns every xs:keyref anywhere in the schema.
        /// </summary>
        IEnumerable<XElement> GetForeignKeySchemas()
        {
            if (_schema == null)
            {
                throw new InvalidOperationException("Schema is missing");
            }

            return _schema.Descendants(xs + "keyref").Select(Element => Element);
        }

        /// <summary>
        /// Finds the xs:unique with the given name; Single throws if there are none or several.
        /// </summary>
        XElement GetPrimaryKeySchema(string keyName)
        {
            if (_schema == null)
            {
                throw new InvalidOperationException("Schema is missing");
            }

            return _schema.Descendants(xs + "unique").Where(Element => (Element.Attribute("name").Value == keyName)).Single();
        }

        /// <summary>
        /// Returns the msdata:Relationship elements inside an annotation, or null when the node
        /// given is not an annotation.
        /// </summary>
        static IEnumerable<XElement> GetRelationshipSchemas(XElement annotation)
        {
            if (annotation.Name.LocalName == "annotation")
            {
                return annotation.Descendants(msdata + "Relationship").Select(Element => Element);
            }

            return null;
        }

        /// <summary>
        /// Rows in uncompressed data are child elements named exactly after the table.
        /// </summary>
        static IEnumerable<XElement> GetRows(XElement data, string tableName)
        {
            return data.Elements().Where(Element => (Element.Name == tableName));
        }

        /// <summary>
        /// Rows in compressed data are child elements named "_" followed by the table's position,
        /// for example "_0" for the first table.
        /// </summary>
        static IEnumerable<XElement> GetRows(XElement data, int tablePosition)
        {
            return data.Elements().Where(Element => (Element.Name == "_" + tablePosition.ToString(CultureInfo.InvariantCulture)));
        }

        internal static string GetTableName(XElement tableSchema)
        {
            return tableSchema.Attribute("name").Value;
        }

        /// <summary>
        /// A table definition is an xs:element with no type attribute and no msdata:IsDataSet. The
        /// match must be unique, or Single throws, and the method returns null when nothing
        /// matches; it throws when the name is empty or no schema is set.
        /// </summary>
        internal XElement GetTableSchema(string tableName)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            if (_schema == null)
            {
                throw new InvalidOperationException("Schema is missing");
            }

            IEnumerable<XElement> tableSchema = _schema.Descendants(xs + "element").
                Where(Element => (Element.Attribute("type") == null) &&
                (Element.Attribute(msdata + "IsDataSet") == null) &&
                (Element.Attribute("name").Value == tableName));

            if (tableSchema.Count() > 0)
            {
                return tableSchema.Single();
            }

            return null;
        }

        /// <summary>
        /// Uses the same test as GetTableSchema and returns the table definitions in document
        /// order; FromXml relies on that order for compressed positions.
        /// </summary>
        internal IEnumerable<XElement> GetTableSchemas()
        {
            if (_schema == null)
            {
                throw new InvalidOperationException("Schema is missing");
            }

            return _schema.Descendants(xs + "element").
                Where(Element => (Element.Attribute("type") == null) && (Element.Attribute(msdata + "IsDataSet") == null));
        }

        /// <summary>
        /// Each GetValue overload throws ArgumentNullException for an empty table name and
        /// ArgumentOutOfRangeException when no table has that name. Otherwise it hands off to the
        /// table's overload for the same out type.
        /// </summary>
        public void GetValue(string tableName, int rowIndex, string columnName, out bool? value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            table.GetValue(rowIndex, columnName, out value);
        }

        public void GetValue(string tableName, int rowIndex, string columnName, out DateTime? value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            table.GetValue(rowIndex, columnName, out value);
        }

        public void GetValue(string tableName, int rowIndex, string columnName, out double? value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            table.GetValue(rowIndex, columnName, out value);
        }

        public void GetValue(string tableName, int rowIndex, string columnName, out int? value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            table.GetValue(rowIndex, columnName, out value);
        }

        public void GetValue(string tableName, int rowIndex, string columnName, out long? value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            table.GetValue(rowIndex, columnName, out value);
        }

        public void GetValue(string tableName, int rowIndex, string columnName, out string value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            table.GetValue(rowIndex, columnName, out value);
        }

        /// <summary>
        /// Every table whose name starts with "CopyOf", compared without case, has its rows copied
        /// by position into new rows of the table named by the rest, for example "CopyOfOrders"
        /// into "Orders". Each copied field is accepted. A second backward pass then removes the
        /// CopyOf tables, so indexes still to be visited stay valid.
        /// </summary>
        void NormilizeDataSet()
        {
            for (int t = 0; t < _tables.Count; t++)
            {
                if (_tables[t].TableName.StartsWith("CopyOf", StringComparison.OrdinalIgnoreCase))
                {
                    DataTable ctable = _tables[t];
                    DataTable otable = _tables[ctable.TableName.Substring(6)];
                    for (int u = 0; u < ctable.Rows.Count; u++)
                    {
                        DataRow crow = ctable.Rows[u];
                        DataRow orow = otable.NewRow();
                        // Copies as many fields as the target row has, so the CopyOf row needs at
                        // least that many.
                        for (int v = 0; v < orow.ItemArray.Count; v++)
                        {
                            orow[v] = crow[v];
                            orow.ItemArray[v].AcceptChanges();
                        }

                        otable.Rows.Add(orow);
                    }
                }
            }

            for (int t = _tables.Count - 1; t >= 0; t--)
            {
                if (_tables[t].TableName.StartsWith("CopyOf", StringComparison.OrdinalIgnoreCase))
                {
                    _tables.Remove(_tables[t]);
                }
            }
        }

        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// For every relation whose parent is the given table, reruns From, Where, OrderBy and
        /// GetBindableData on each view whose table is that relation's child. A view reached
        /// through two such relations is rerun twice.
        /// </summary>
        void RecalculateDataViews(string parentTableName)
        {
            if (string.IsNullOrEmpty(parentTableName))
            {
                throw new ArgumentNullException("parentTableName");
            }

            foreach (DataRelation dataRelation in _relations.Where(Element => (Element.ParentTableName == parentTableName)))
            {
                foreach (DataView dataView in _views.Where(Element => (Element.Table.TableName == dataRelation.ChildTableName)))
                {
                    dataView.From();
                    dataView.Where();
                    dataView.OrderBy();
                    dataView.GetBindableData();
                }
            }
        }

        /// <summary>
        /// ORs HasErrors over all tables and raises HasErrors and HasNoErrors only when the result
        /// differs from the stored flag, unlike the HasErrors setter.
        /// </summary>
        void RecalculateErrors()
        {
            bool errors = false;
            for (int t = 0; t < _tables.Count; t++)
            {
                if (_tables[t].HasErrors)
                {
                    errors = true;
                }
            }

            if (_hasErrors != errors)
            {
                _hasErrors = errors;
                OnPropertyChanged("HasErrors");
                OnPropertyChanged("HasNoErrors");
            }
        }

        /// <summary>
        /// Rejects changes table by table; the schema, relations and views stay as they are.
        /// </summary>
        public void RejectChanges()
        {
            for (int t = 0; t < _tables.Count; t++)
            {
                _tables[t].RejectChanges();
            }
        }

        /// <summary>
        /// Like Add, this acts only on tables and views and ignores any other source type.
        /// </summary>
        public void Remove(IDataSource dataSource)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            if (dataSource is DataTable)
            {
                _tables.Remove((DataTable)dataSource);
            }

            if (dataSource is DataView)
            {
                _views.Remove((DataView)dataSource);
            }
        }

        /// <summary>
        /// Keeps the schema id and the top xs:element name the same, which DataSetName depends on.
        /// </summary>
        void RenameSchema(string dataSetName)
        {
            _schema.Attribute("id").Value = dataSetName;
            _schema.Element(xs + "element").Attribute("name").Value = dataSetName;
        }

        /// <summary>
        /// Addresses the column by position and throws when the table is missing; SetValues goes
        /// through here.
        /// </summary>
        internal void SetValue(string tableName, int rowIndex, int columnIndex, object value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                throw new ArgumentOutOfRangeException("tableName");
            }

            table.SetValue(rowIndex, columnIndex, value);
        }

        /// <summary>
        /// Unlike the position-based overload, this one creates and adds an empty table when none
        /// has the given name, which also adds that table to the schema.
        /// </summary>
        public void SetValue(string tableName, int rowIndex, string columnName, object value)
        {
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentNullException("tableName");
            }

            DataTable table = _tables[tableName];
            if (table == null)
            {
                table = new DataTable(tableName);
                _tables.Add(table);
            }

            table.SetValue(rowIndex, columnName, value);
        }

        /// <summary>
        /// Each value goes to the column at its array position, starting at 0, in the given row.
        /// </summary>
        public void SetValues(string tableName, int rowIndex, object[] values)
        {
            for (int t = 0; t < values.Length; t++)
            {
                SetValue(tableName, rowIndex, t, values[t]);
            }
        }

        /// <summary>
        /// Writes the XML as one length-prefixed string with BinaryWriter, the form that FromArray
        /// reads; the bytes are copied out before the writer is disposed.
        /// </summary>
        public byte[] ToArray(bool getChanges)
        {
            byte[] data = null;

            using (MemoryStream ms = new MemoryStream())
            {
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(ToXml(getChanges));
                    data = ms.ToArray();
                }
            }

            return data;
        }

        /// <summary>
        /// Uses the compressed form by default.
        /// </summary>
        public string ToXml(bool getChanges)
        {
            return ToXml(getChanges, true);
        }

        /// <summary>
        /// The root element is named after DataSetName, so the name must be a valid XML name. It
        /// holds the submission copy's schema and then each row's element in table order. The table
        /// position is passed so compressed rows can be named by index, and compression also puts
        /// "_" in front of the root name.
        /// </summary>
        public string ToXml(bool getChanges, bool compress)
        {
            DataSet ds = GetDataSetForSubmition(getChanges);
            XElement incomingDs = new XElement(DataSetName);

            incomingDs.Add(ds._schema);
            for (int t = 0; t < ds._tables.Count; t++)
            {
                for (int u = 0; u < ds._tables[t].Rows.Count; u++)
                {
                    DataRow row = ds._tables[t].Rows[u];
                    incomingDs.Add(row.GetXmlData(compress, t));
                }
            }

            if (compress)
            {
                incomingDs.Name = "_" + incomingDs.Name.LocalName;
            }

            return incomingDs.ToString();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// A table reports that another row was selected; its child views are recomputed against
        /// the new selection.
        /// </summary>
        void DataTableCollection_AnotherRowWasSelected(object sender, DataSetEventArgs e)
        {
            RecalculateDataViews(e.DataTableName);
        }

        /// <summary>
        /// Any property name containing "HasError" triggers a recompute of the set's own error
        /// flags instead of being passed on. All other changes are re-raised with this set as the
        /// sender.
        /// </summary>
        void DataTableCollection_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Contains("HasError"))
            {
                RecalculateErrors();
            }
            else
            {
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, e);
                }
            }
        }

        /// <summary>
        /// The sender is the table itself. On "Add", its schema goes under the choice node only
        /// when no definition of that name exists, so tables loaded from a schema that already
        /// lists them are not duplicated. On "Remove", a detached table schema is found by name and
        /// removed; otherwise the table's own element is removed from its parent.
        /// </summary>
        void DataTableCollection_SchemaChanged(object sender, DataSetEventArgs e)
        {
            DataTable dataTable = (DataTable)sender;
            switch (e.Command)
            {
                case "Add":
                    {
                        if (GetTableSchema(dataTable.TableName) == null)
                        {
                            _schema.Element(xs + "element").Element(xs + "complexType").
                                Element(xs + "choice").Add(dataTable.Schema);
                        }

                        break;
                    }

                case "Remove":
                    {
                        if (dataTable.Schema.Parent == null)
                        {
                            string tableName = GetTableName(dataTable.Schema);
                            GetTableSchema(tableName).Remove();
                        }
                        else
                        {
                            dataTable.Schema.Remove();
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Answers a view's request with the currently selected rows of the parent table named in
        /// the request's relation.
        /// </summary>
        void Views_MasterDataRowCollectionRequest(object sender, DataSetEventArgs e)
        {
            e.DataRowCollection = Tables[e.Relation.ParentTableName].Rows.SelectedRows;
        }

        #endregion
    }
}
