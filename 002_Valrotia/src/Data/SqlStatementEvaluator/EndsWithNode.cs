/*
 * Handles LIKE '%text': the stored value drops its leading character, and a row matches when its
 * upper-cased column text ends with the upper-cased value, compared ordinally.
 */
using System;
using System.Data;
using System.Globalization;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class EndsWithNode:ComparisonNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            if (dataRow.Table.Columns[FieldName] == null)
            {
                throw new InvalidOperationException("Unrecognized DataColumn: " + FieldName);
            }

            // DBNull is not null, so such a cell goes on to the suffix test using its string form.
            if (dataRow[FieldName] == null)
            {
                return false;
            }

            // NewRow gives a row with this table's schema that is never added to the table; it
            // only converts the value through the column.
            var dataRow2 = dataRow.Table.NewRow();

            if (Parameter == null)
            {
                throw new InvalidOperationException("Parameter cannot be null for LIKE operation");
            }

            dataRow2[FieldName] = Parameter.ToString();

            if (dataRow[FieldName].ToString().ToUpper(CultureInfo.InvariantCulture).EndsWith(dataRow2[FieldName].ToString().ToUpper(CultureInfo.InvariantCulture), StringComparison.Ordinal))
            {
                return true;
            }
            return false;
        }

        public override void ProcessStringPart(StringPart stringPart)
        {
            FieldName = stringPart.FieldName;

            var parameter = stringPart.Parameter.ToString();
            // '%AB' becomes 'AB'.
            Parameter = parameter.Substring(1);
        }
    }
}
