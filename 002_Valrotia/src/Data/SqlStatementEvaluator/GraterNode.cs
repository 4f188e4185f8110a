/*
 * Tests whether a row's column value is greater than the stored parameter, for DateTime, Decimal,
 * Double, Int32 and Int64 columns. The parameter is written as a string into a detached row of the
 * same table, so the column converts it to its own type, and both sides are then compared as that
 * type.
 */
using System;
using System.Data;
using System.Globalization;

namespace Valrotia.Data.SqlStatementEvaluator
{
    internal class GraterNode:ComparisonNode
    {
        public override bool Evaluate(DataRow dataRow)
        {
            DataColumn dataColumn = dataRow.Table.Columns[FieldName]; 
            if (dataColumn == null)
            {
                throw new InvalidOperationException("Unrecognized DataColumn: " + FieldName);
            }

            // Null and DBNull cells never match; this check runs before the parameter check, so
            // such a row returns false even with no parameter.
            if (dataRow[FieldName] == null || dataRow[FieldName] == DBNull.Value)
            {
                return false;
            }

            // NewRow gives a row with this table's schema that is never added to the table; it
            // only serves to convert the parameter.
            var dataRow2 = dataRow.Table.NewRow();

            if (Parameter == null)
            {
                throw new InvalidOperationException("Parameter cannot be null for LIKE operation");
            }

            // For an Int32 column the string "42" is stored as 42; a value the column cannot
            // convert makes this assignment throw.
            dataRow2[FieldName] = Parameter.ToString();

            // Any other column type, String included, falls to default, so the node returns false
            // for every row.
            switch(dataColumn.DataType.FullName)
            {
                case "System.DateTime":
                    var val1 = (DateTime)Convert.ChangeType(dataRow[FieldName], typeof(DateTime), CultureInfo.InvariantCulture);
                    var val2 = (DateTime)Convert.ChangeType(dataRow2[FieldName], typeof(DateTime), CultureInfo.InvariantCulture);
                    if (val1 > val2)
                    {
                        return true;
                    }
                    break;
                case "System.Decimal":
                    var val3 = (decimal)Convert.ChangeType(dataRow[FieldName], typeof(decimal), CultureInfo.InvariantCulture);
                    var val4 = (decimal)Convert.ChangeType(dataRow2[FieldName], typeof(decimal), CultureInfo.InvariantCulture);
                    if (val3 > val4)
                    {
                        return true;
                    }
                    break;
                case "System.Double":
                    var val5 = (double)Convert.ChangeType(dataRow[FieldName], typeof(double), CultureInfo.InvariantCulture);
                    var val6 = (double)Convert.ChangeType(dataRow2[FieldName], typeof(double), CultureInfo.InvariantCulture);
                    if (val5 > val6)
                    {
                        return true;
                    }
                    break;
                // Example: a cell of 7 and parameter "5" give 7 > 5, true; equal values fall
                // through to false.
                case "System.Int32":
                    var val7 = (Int32)Convert.ChangeType(dataRow[FieldName], typeof(Int32), CultureInfo.InvariantCulture);
                    var val8 = (Int32)Convert.ChangeType(dataRow2[FieldName], typeof(Int32), CultureInfo.InvariantCulture);
                    if (val7 > val8)
                    {
                        return true;
                    }
                    break;
                case "System.Int64":
                    var val9 = (Int64)Convert.ChangeType(dataRow[FieldName], typeof(Int64), CultureInfo.InvariantCulture);
                    var val10 = (Int64)Convert.ChangeType(dataRow2[FieldName], typeof(Int64), CultureInfo.InvariantCulture);
                    if (val9 > val10)
                    {
                        return true;
                    }
                    break;
                default: 
                    break;
            }
            return false;
        }

    }
}
