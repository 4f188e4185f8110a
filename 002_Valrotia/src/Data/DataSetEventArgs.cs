using System;

namespace Valrotia.Data
{
    /// <summary>
    /// Carries a schema command ("Add", "Remove", "ChangeType", "NullValue") with its column, a
    /// selection notice with its table name, or a view's request for the master rows of a relation,
    /// which the handler answers by filling DataRowCollection.
    /// </summary>
    public class DataSetEventArgs : EventArgs
    {
        public string Command { get; set; }

        public DataColumn Column { get; set; }

        public object ProposedValue { get; set; }

        public string DataTableName { get; set; }

        public DataRelation Relation { get; set; }

        public DataRowCollection DataRowCollection { get; set; }
    }
}
