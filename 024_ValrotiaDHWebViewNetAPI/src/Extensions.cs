using System;
using System.Windows;

namespace Valrotia.DHWebViewNetAPI
{
    /// <summary>
    /// Extension methods for common type conversions
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Returns true if an object is an integer
        /// </summary>
        /// <param name="obj">The object of interest</param>
        /// <returns>True if object is an integer</returns>
        public static bool IsInt(this object obj)
        {
            // A null value is neither int nor real, so IsNumber also returns false for null.
            if (obj == null)
            {
                return false;
            }

            Type t = obj.GetType();

            // Arrays are rejected before the type-code check.
            if (t.IsArray)
            {
                return false;
            }

            switch (Type.GetTypeCode(t))
            {
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Byte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                // Decimal and Char count as integers, so setValueFromObject converts them with
                // Convert.ToInt32; a decimal with a fraction is rounded, e.g. 2.5m becomes 2.
                case TypeCode.Decimal:
                case TypeCode.Char:
                    return true;
                case TypeCode.String:
                    long i;
                    // Uses the current culture; only whole numbers within long range match, so
                    // "12" passes but "1.5" and "1e3" do not.
                    if (long.TryParse((string)obj, out i))
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true if an object is a real number
        /// </summary>
        /// <param name="obj">The object of interest</param>
        /// <returns>True if object is a real number</returns>
        public static bool IsReal(this object obj)
        {
            if (obj == null)
            {
                return false;
            }
            Type t = obj.GetType();

            if (t.IsArray)
            {
                return false;
            }

            double d;

            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                case TypeCode.String:
                    // Uses invariant culture, so "1.5" is real everywhere and "1,5" never is; "12"
                    // also parses here, which makes numeric strings real before int.
                    if (Double.TryParse((string)obj, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out d))
                    {
                        return true;
                    }
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Return true if an object is a number
        /// </summary>
        /// <param name="obj">The object of interest</param>
        /// <returns>True if object is a number</returns>
        public static bool IsNumber(this object obj)
        {
            return obj.IsReal() || obj.IsInt();
        }

        /// <summary>
        /// Returns the TableData of the DataHubPoint
        /// </summary>
        /// <param name="point">the point of interest</param>
        /// <returns>the table data of the point</returns>
        public static TableData GetTableData(this DataHubPoint point)
        {
            return point.TableData;
        }
    }
}
