/*
 * Handles LIKE '%text%': the stored value loses its first and last characters, and a row matches
 * when its column text contains that value, both upper-cased so case is ignored.
 */
using System;
using System.Linq;
using System.Data;
using System.Globalization;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class ContainsNode:ComparisonNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            if (dataRow.Table.Columns[FieldName] == null)
            {
                throw new InvalidOperationException("Unrecognized DataColumn: " + FieldName);
            }

            // Only a null cell returns false here; DBNull continues and is compared as its string
            // form.
            if (dataRow[FieldName] == null)
            {
                return false;
            }

            var dataRow2 = dataRow.Table.NewRow();

            if (Parameter == null)
            {
                throw new InvalidOperationException("Parameter cannot be null for LIKE operation");
            }

            // Writing the value into a detached row of the same table converts it to the column's
            // type before both sides are turned back into strings.
            dataRow2[FieldName] = Parameter.ToString();

            if (dataRow[FieldName].ToString().ToUpper(CultureInfo.InvariantCulture).Contains(dataRow2[FieldName].ToString().ToUpper(CultureInfo.InvariantCulture)))
            {
                return true;
            }
            return false;
        }

        public override void ProcessStringPart(StringPart stringPart)
        {
            FieldName = stringPart.FieldName;

            var parameter = stringPart.Parameter.ToString();
            // '%AB%' becomes 'AB'.
            Parameter = parameter.Substring(1, parameter.Length - 2);
        }
    }
}
