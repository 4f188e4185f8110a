/*
 * Sorts a DataRowCollection in place according to an order-by clause. OrderBy parses the clause
 * into field parts, each with an Asc or Desc direction. It then moves every row, last to first,
 * into a temporary collection, keeping that collection sorted by insertion, and copies the result
 * back. Compare decides each pairwise order for one field. Compare folds the direction into its
 * result, so -1 always means "place before" for the requested direction, and OrderBy never checks
 * the direction itself.
 */
using System;
using System.Globalization;
using Valrotia.Data.SqlStatementEvaluator;

namespace Valrotia.Data
{
    /// <summary>
    ///     Represents a sorter.
    /// </summary>
    public static class Sorter
    {
        #region Methods

        /// <summary>
        ///     Orders the specified rows.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="orderByClosure">The order by closure.</param>
        public static void OrderBy(DataRowCollection rows, string orderByClosure)
        {
            // return here if no need to ordering.
            if (rows.Count < 2)
            {
                return;
            }

            // The clause is parsed as an order-by part with no parameters. Each resulting part
            // names one field and its direction, and the parts come in priority order.
            var stringAnalizer = new StringAnalizer(orderByClosure, SqlStatementPartEnum.OrderBy, new object[0]);
            var stringParts = stringAnalizer.Analize();

            // return here if without order by clause.
            if (stringParts.Count == 0)
            {
                return;
            }

            // resultRows stays sorted after every insertion, and each row lands before the first
            // element it must precede.
            var resultRows = new DataRowCollection(false);
            // Walking from the end lets each row be removed without shifting the indices still to
            // be visited. Because rows are taken in reverse, rows with equal keys come out in
            // reverse of their original order: [A=1, B=1] yields [B, A].
            for (var index = rows.Count - 1; index >= 0; index--)
            {
                var dataRow = rows[index];
                rows.Remove(dataRow);

                var added = false;
                // Scans the already sorted rows for the first one that dataRow must precede.
                for (var resultIndex = 0; resultIndex < resultRows.Count; resultIndex++)
                {
                    var targetDataRow = resultRows[resultIndex];
                    var compareNext = true;
                    // Fields are compared in priority order, and a later field is consulted only
                    // while every earlier field ties.
                    for (var orderPartIndex = 0; compareNext && orderPartIndex < stringParts.Count; orderPartIndex++)
                    {
                        var stringPart = stringParts[orderPartIndex];

                        // The type name comes from the row being inserted, and it selects how both
                        // values are converted in Compare.
                        var result = Compare(
                            dataRow[stringPart.FieldName],
                            targetDataRow[stringPart.FieldName],
                            dataRow.ItemArray[stringPart.FieldName].TypeName,
                            stringPart.Type);

                        switch (result)
                        {
                            // A tie on this field leaves compareNext true, so the loop moves on to
                            // the next field. If every field ties, the row is not placed here and
                            // the scan continues past this target.
                            case 0:

                                // we need to compare next field
                                break;

                            // Here dataRow belongs before targetDataRow in the requested
                            // direction. Both branches insert at the same index because Compare
                            // has already applied the direction.
                            case -1:

                                // no need to compare next field.
                                compareNext = false;

                                // for asc type
                                if (stringPart.Type == StringPartType.Asc)
                                {
                                    resultRows.Insert(resultIndex, dataRow);
                                    added = true;
                                    break;
                                }

                                // and for desc type
                                resultRows.Insert(resultIndex, dataRow);
                                added = true;
                                break;

                            // A result of 1 means dataRow goes after this target. Comparing
                            // further fields would not change that, so the scan tries the next
                            // target.
                            default:

                                // no need to compare next field.
                                compareNext = false;
                                break;
                        }
                    }

                    // Once the row is placed, the remaining targets are skipped.
                    if (added)
                    {
                        break;
                    }
                }

                // No target must follow dataRow, so it goes last. Sorting [5, 2, 8] ascending: 8
                // gives [8]; 2 is compared with 8, gets -1 and is inserted at 0, giving [2, 8]; 5
                // gets 1 against 2 and -1 against 8, giving [2, 5, 8].
                if (added == false)
                {
                    resultRows.Add(dataRow);
                }
            }

            // rows is empty at this point, because every row was removed above. Inserting each
            // result at position 0, from last to first, rebuilds rows in resultRows order: 8, then
            // 5 ahead of it, then 2 ahead of both, gives [2, 5, 8].
            for (var resultIndex = resultRows.Count - 1; resultIndex >= 0; resultIndex--)
            {
                var resultRow = resultRows[resultIndex];
                resultRows.Remove(resultRow);
                rows.Insert(0, resultRow);
            }
        }

        /// <summary>
        ///     Compares the specified value1.
        /// </summary>
        /// <param name="value1">The value1.</param>
        /// <param name="value2">The value2.</param>
        /// <param name="dataTypeName">Name of the data type.</param>
        /// <param name="stringPartType">Type of the string part.</param>
        /// <returns>1 if "value1" shall be ordered after "value2", -1 if "value1" shall be ordered before "value2", 0 if order of both can be eqaul.</returns>
        /// <exception cref="System.InvalidOperationException">Unrecognized data type:  + dataTypeName</exception>
        private static int Compare(object value1, object value2, string dataTypeName, StringPartType stringPartType)
        {
            // A null reference and an empty string both count as a missing value, so neither
            // reaches the type conversion below.
            var value1IsNull = false;
            var value2IsNull = false;

            if (value1 == null)
            {
                value1IsNull = true;
            }
            else if (value1 is string && string.IsNullOrEmpty(value1 as string))
            {
                value1IsNull = true;
            }

            if (value2 == null)
            {
                value2IsNull = true;
            }
            else if (value2 is string && string.IsNullOrEmpty(value2 as string))
            {
                value2IsNull = true;
            }

            // Two missing values tie, so the next order-by field decides.
            if (value1IsNull & value2IsNull)
            {
                return 0;
            }

            // A missing value sorts first when ascending and last when descending.
            if (value1IsNull)
            {
                // for asc type
                if (stringPartType == StringPartType.Asc)
                {
                    return -1;
                }

                // and for desc type.
                return 1;
            }

            // This mirrors the case above: a missing value2 means value1 goes after it when
            // ascending and before it when descending.
            if (value2IsNull)
            {
                // for asc type
                if (stringPartType == StringPartType.Asc)
                {
                    return 1;
                }

                // and for desc type
                return -1;
            }

            // Both values are converted with Convert.ChangeType under the invariant culture, so a
            // stored value such as the string "12" is compared as the number 12 in an Int32
            // column. A value that cannot be converted makes Convert throw. For Int32 values 3 and
            // 7, ascending returns -1 and descending returns 1.
            switch (dataTypeName)
            {
                // Ascending puts false before true, and descending puts true first.
                case "Boolean":
                    var boolValue1 = (bool)Convert.ChangeType(value1, typeof(bool), CultureInfo.InvariantCulture);
                    var boolValue2 = (bool)Convert.ChangeType(value2, typeof(bool), CultureInfo.InvariantCulture);
                    if (boolValue1 == boolValue2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (boolValue1 == false)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (boolValue1 == false)
                    {
                        return 1;
                    }

                    return -1;

                // Byte values are compared numerically after conversion, and equal values tie.
                case "Byte":
                    var byteValue1 = (byte)Convert.ChangeType(value1, typeof(byte), CultureInfo.InvariantCulture);
                    var byteValue2 = (byte)Convert.ChangeType(value2, typeof(byte), CultureInfo.InvariantCulture);
                    if (byteValue1 == byteValue2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (byteValue1 < byteValue2)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (byteValue1 < byteValue2)
                    {
                        return 1;
                    }

                    return -1;

                // DateTime values are compared by their full value after conversion, so two values
                // on the same day but at different times do not tie.
                case "DateTime":
                    var dateTimeValue1 = (DateTime)Convert.ChangeType(value1, typeof(DateTime), CultureInfo.InvariantCulture);
                    var dateTimeValue2 = (DateTime)Convert.ChangeType(value2, typeof(DateTime), CultureInfo.InvariantCulture);
                    if (dateTimeValue1 == dateTimeValue2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (dateTimeValue1 < dateTimeValue2)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (dateTimeValue1 < dateTimeValue2)
                    {
                        return 1;
                    }

                    return -1;

                case "Decimal":
                    var decimalValue1 = (decimal)Convert.ChangeType(value1, typeof(decimal), CultureInfo.InvariantCulture);
                    var decimalValue2 = (decimal)Convert.ChangeType(value2, typeof(decimal), CultureInfo.InvariantCulture);
                    if (decimalValue1 == decimalValue2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (decimalValue1 < decimalValue2)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (decimalValue1 < decimalValue2)
                    {
                        return 1;
                    }

                    return -1;

                // Double values are compared with == and <, and descending swaps the sign of the
                // ascending result.
                case "Double":
                    var doubleValue1 = (double)Convert.ChangeType(value1, typeof(double), CultureInfo.InvariantCulture);
                    var doubleValue2 = (double)Convert.ChangeType(value2, typeof(double), CultureInfo.InvariantCulture);
                    if (doubleValue1 == doubleValue2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (doubleValue1 < doubleValue2)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (doubleValue1 < doubleValue2)
                    {
                        return 1;
                    }

                    return -1;

                case "Int16":
                    var int16Value1 = (short)Convert.ChangeType(value1, typeof(short), CultureInfo.InvariantCulture);
                    var int16Value2 = (short)Convert.ChangeType(value2, typeof(short), CultureInfo.InvariantCulture);
                    if (int16Value1 == int16Value2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (int16Value1 < int16Value2)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (int16Value1 < int16Value2)
                    {
                        return 1;
                    }

                    return -1;

                // For Int32 values 10 and 4, ascending returns 1, so the row holding 10 is placed
                // after the row holding 4.
                case "Int32":
                    var int32Value1 = (int)Convert.ChangeType(value1, typeof(int), CultureInfo.InvariantCulture);
                    var int32Value2 = (int)Convert.ChangeType(value2, typeof(int), CultureInfo.InvariantCulture);
                    if (int32Value1 == int32Value2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (int32Value1 < int32Value2)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (int32Value1 < int32Value2)
                    {
                        return 1;
                    }

                    return -1;

                case "Int64":
                    var int64Value1 = (long)Convert.ChangeType(value1, typeof(long), CultureInfo.InvariantCulture);
                    var int64Value2 = (long)Convert.ChangeType(value2, typeof(long), CultureInfo.InvariantCulture);
                    if (int64Value1 == int64Value2)
                    {
                        return 0;
                    }

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        if (int64Value1 < int64Value2)
                        {
                            return -1;
                        }

                        return 1;
                    }

                    // and for desc type
                    if (int64Value1 < int64Value2)
                    {
                        return 1;
                    }

                    return -1;

                // String values are not converted. Each value's ToString result is compared
                // ordinally, and the empty string was already treated as missing above.
                case "String":

                    // for asc type
                    if (stringPartType == StringPartType.Asc)
                    {
                        // Ordinal comparison orders by character code, so "Z" sorts before "a". Its
                        // result is a character difference, brought to -1, 0 or 1.
                        return Math.Sign(string.Compare(value1.ToString(), value2.ToString(), StringComparison.Ordinal));
                    }

                    // and for desc type
                    // the negative is used to reverse the result.
                    return -1 * Math.Sign(string.Compare(value1.ToString(), value2.ToString(), StringComparison.Ordinal));
            }

            // Any other type name ends up here, including one whose case differs from the names
            // above, because the switch matches names exactly.
            throw new InvalidOperationException("Unrecognized data type: " + dataTypeName);
        }

        #endregion
    }
}
