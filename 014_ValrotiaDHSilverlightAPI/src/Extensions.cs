/*
 * Classifies arbitrary objects as integer-like or real-like values, and holds callback
 * registrations that pair a point name or a regular expression with a change delegate and caller
 * data. IsInt and IsReal each check the runtime type code, parse strings, and return false for
 * null and arrays; IsNumber accepts whatever either one accepts. PointBinding wraps its delegate
 * and user data in a BindingData, together with a name and an index. RegexBinding builds its
 * pattern once in the constructor, collects PointBindings added later, and tests point names
 * against the pattern through IsMatch.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Windows.Ink;
using System.Windows.Controls;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Valrotia.DHSilverlightAPI
{
    public static class Extensions
    {
[MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInt(this Object obj)
        {
            // The loop body runs only once, because every path in it breaks or returns, so null
            // and any unlisted type code end at the final false.
            while (true) { if (obj == null) { break; }
Type t = obj.GetType(); if (t.IsArray) { return false;}
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.String:
                        // A string counts only if it parses as a signed 64-bit value in the
                        // current culture: "42" and "-7" pass, while "4.0" and
                        // "9223372036854775808" (beyond Int64 range) fail.
                        if (Int64.TryParse(obj as string, out long res)) { return true; }
                        else { return false; }
                    case TypeCode.Char:
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    // Decimal and Char count as integers whatever their value, so 1.5m returns
                    // true.
                    case TypeCode.Decimal:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:
                        return true;
                    // Floating-point types return false even when they hold a whole value such as
                    // 3.0.
                    case TypeCode.Single:
                    case TypeCode.Double:
                    case TypeCode.Empty:
                    case TypeCode.Object:
                    case TypeCode.Boolean:
                    case TypeCode.DBNull:
                    case TypeCode.DateTime:
                    default:
                        break;
                        // do nothing.
                }
                break; }
            return false;
        }
[MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsReal(this Object obj)
        {
            // Unlike IsInt, null returns at once, with the same false result.
            while (true) { if (obj == null) { return false;}
Type t = obj.GetType(); if (t.IsArray) { return false;}
                switch (Type.GetTypeCode(t))
                {
                    case TypeCode.String:
                        // Parsing uses the invariant culture with a point decimal separator and
                        // exponents but no thousands separators, so "1.5e3" and "42" pass and
                        // "1,500" fails; a whole-number string is therefore both real and int.
                        if (Double.TryParse((String)obj,NumberStyles.Integer | NumberStyles.AllowDecimalPoint | NumberStyles.AllowExponent,CultureInfo.InvariantCulture.NumberFormat, out double res)) { return true; }
                        else { return false; }
                    case TypeCode.Single:
                    case TypeCode.Double:
                        return true;
                    // Integral and decimal types return false here, so IsReal(5) is false.
                    case TypeCode.SByte:
                    case TypeCode.Byte:
                    case TypeCode.Int16:
                    case TypeCode.Int32:
                    case TypeCode.Int64:
                    case TypeCode.Decimal:
                    case TypeCode.UInt16:
                    case TypeCode.UInt32:
                    case TypeCode.UInt64:
                    case TypeCode.Empty:
                    case TypeCode.Object:
                    case TypeCode.Boolean:
                    case TypeCode.Char:
                    case TypeCode.DBNull:
                    case TypeCode.DateTime:
                    default:
                        break;
                        // do nothing.
                }
                break; }
            return false;
        }
[MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsNumber(this Object obj)
        {
            // IsNumber("12") is true through IsReal, IsNumber(5) is true through IsInt, and
            // IsNumber(true) is false from both.
            return IsReal(obj) || IsInt(obj);
        }
    }

/// <summary>
/// Pairs a change delegate with opaque user data; both are fixed at construction because the
/// setters are private.
/// </summary>
public class BindingData
    {
        public DataHubPoint.PointChangedDelegate m_delegate { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public Object m_userdata { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public BindingData(DataHubPoint.PointChangedDelegate ev, Object userdata)
        {
            m_delegate = ev;
            m_userdata = userdata;
        }
    }
public class PointBinding
    {
        public String m_name { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public BindingData m_data { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public int m_index { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        public PointBinding(String name, DataHubPoint.PointChangedDelegate ev, Object userdata, int index)
        {
            m_name = name;
            // Each binding gets its own new BindingData, even when callers pass the same delegate
            // and data.
            m_data = new BindingData(ev, userdata);
            m_index = index;
        }
    }

    /// <summary>
    /// Binding for Regex Expression Bindings.
    /// </summary>

    public class RegexBinding
    {
        public List<PointBinding> PointBindings { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public String Expression { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public DataHubPoint.PointChangedDelegate Event { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public Object Userdata { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        private Regex MyRegex;

        public RegexBinding(String regex, DataHubPoint.PointChangedDelegate ev, Object userdata)
        {
            PointBindings = new List<PointBinding>();
            Expression = regex;
            Event = ev;
            Userdata = userdata;
            // The pattern is built once here, so an invalid pattern throws ArgumentException and a
            // null one throws ArgumentNullException at construction.
            MyRegex = new Regex(regex);
        }

[MethodImpl(MethodImplOptions.NoInlining)]
        public void AddPointBinding(PointBinding binding)
        {
            // No duplicate check is made, so the same binding can be added more than once.
            PointBindings.Add(binding);
        }

[MethodImpl(MethodImplOptions.NoInlining)]
        public Boolean IsMatch(string pointname)
        {
            // The match is unanchored, so the pattern "Temp" matches "RoomTemp1" unless the
            // expression uses ^ and $.
            return MyRegex.IsMatch(pointname);
        }
    }
}
