/*
 * Classifies values as integer, floating or numeric by their runtime type code, and counts strings
 * when they parse. A null value has type code Empty and so is never numeric.
 */
using System;

namespace Valrotia.DataHubAPI
{
  /// <summary>
  /// Helper methods for classifying the numeric type of arbitrary values.
  /// </summary>
  public class Extensions
  {
    public static bool IsInteger(object obj)
    {
      // Char and Decimal count as integers here. A string counts if Int64.TryParse accepts it, so
      // "42" passes and "4.2" does not.
      switch (Type.GetTypeCode(obj?.GetType()))
      {
        case TypeCode.Char:
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Decimal:
          return (true);
        case TypeCode.String:
          if (Int64.TryParse((string) obj, out _))
            return (true);
          else
            return (false);
        default:
          return (false);
      }
    }

    public static bool IsFloat(object obj)
    {
      switch (Type.GetTypeCode(obj?.GetType()))
      {
        case TypeCode.Double:
        case TypeCode.Single:
          return (true);
        // Strings qualify when Double.TryParse succeeds, so "42" is both a float and an integer
        // under these checks.
        case TypeCode.String:
          if (Double.TryParse((string) obj, out _))
            return (true);
          else
            return (false);
        default:
          return (false);
      }
    }

    public static bool IsIndeterminateFloat(object obj)
    {
      if (IsFloat(obj))
      {
        double d = Convert.ToDouble(obj);
        if ((Double.IsNaN(d) || Double.IsInfinity(d)))
          return (true);
      }
      return (false);
    }

    public static bool IsNan(object obj)
    {

      if (IsFloat(obj))
      {
        if (Double.IsNaN(Convert.ToDouble(obj)))
        {
          return (true);
        }
      }
      return (false);
    }

    public static bool IsInfinity(object obj, int sign = 0)
    {

      if (IsFloat(obj))
      {
        double value = Convert.ToDouble(obj);
        // A sign of 0 matches either infinity, a positive sign matches only positive infinity, and
        // a negative sign matches only negative infinity.
        if (((sign == 0) && Double.IsInfinity(value))
          || ((sign > 0) && Double.IsPositiveInfinity(value))
          || ((sign < 0) && Double.IsNegativeInfinity(value)))
        {
          return (true);
        }
      }

      return (false);
    }

    public static bool IsNumeric(object obj)
    {
      var result = (IsFloat(obj) || IsInteger(obj));
      return (result);
    }
  }
}
