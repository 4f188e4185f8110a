using System.Collections.ObjectModel;

namespace Valrotia.Data
{
    /// <summary>
    /// Links a parent table's key columns (PrimaryKey) to a child table's columns (ForeignKey),
    /// paired by position.
    /// </summary>
    public class DataRelation
    {
        public DataRelation(string relationName, DataColumnCollection parentKeys, DataColumnCollection childKeys)
        {
            RelationName = relationName;
            PrimaryKey = parentKeys;
            ForeignKey = childKeys;
        }

        public string RelationName { get; private set; }

        public DataColumnCollection PrimaryKey { get; private set; }

        public DataColumnCollection ForeignKey { get; private set; }

        public string ParentTableName { get; set; }

        public string ChildTableName { get; set; }
    }

    public class DataRelationCollection : Collection<DataRelation>
    {
    }
}
