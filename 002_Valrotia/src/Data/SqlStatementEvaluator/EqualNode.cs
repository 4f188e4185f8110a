/*
 * Tests one column for equality with the stored parameter, and also serves LIKE values with no
 * leading or trailing '%'.
 */
using System;
using System.Data;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class EqualNode : ComparisonNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            if (dataRow.Table.Columns[FieldName] == null)
            {
                throw new InvalidOperationException("Unrecognized DataColumn: " + FieldName);
            }

            var dataRow2 = dataRow.Table.NewRow();

            // A null parameter is written as an empty string rather than rejected.
            if (Parameter == null)
            {
                dataRow2[FieldName] = string.Empty;
            }
            else
            {
                dataRow2[FieldName] = Parameter.ToString();
            }

            // Both cells now hold the column's type, so Equals compares typed values: an Int32
            // cell 5 matches parameter "5", and string cells compare case-sensitively.
            if (Equals(dataRow[FieldName], dataRow2[FieldName]))
            {
                return true;
            }
            return false;
        }
    }
}
