/*
 * Parses a comma-separated list of key=value pairs into a string dictionary for WPF data binding,
 * and writes such a dictionary back in the same text form. Convert splits the text on commas, then
 * splits each pair on '=' and trims the key and value. Malformed pairs are reported through Trace
 * and skipped instead of failing the whole conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows;
using Valrotia.DataHubWebView.Diagnostics;
using System.Text;

namespace Valrotia.DataHubWebView.Controls.Helpers
{
    [Obsolete]
    /// <summary>
    /// Converter between an initialization string 'key=value,key=value,key=value' to
    /// <see cref="IDictionary&lt;string,string&gt;"/>.
    /// </summary>
    public class InitializationStringToIDictionaryConverter : IValueConverter
    {
        /// <summary>
        /// Convert from initialization string to <see cref="IDictionary&lt;string,string&gt;"/>.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only the IDictionary target does the parsing; a null value or any other target type
            // returns null. Example: 'a=1, b = 2,,c' splits into 'a=1', ' b = 2' and 'c'; the
            // empty piece is dropped, and 'c' has no second part and is warned about, leaving
            // {a:1, b:2}.
            if (value != null && targetType == typeof(IDictionary<string, string>))
            {
                string[] kvPairs = value.ToStringCultureInvariant().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                IDictionary<string, string> dict = new Dictionary<string, string>();
                foreach (string kvPair in kvPairs)
                {
                    // Empty parts are removed, so 'a=' yields one part and 'a=b=c' yields three;
                    // both fail the two-part check below.
                    string[] kv = kvPair.Split(new string[] { "=" }, StringSplitOptions.RemoveEmptyEntries);

                    // A key that appears twice makes Add throw ArgumentException, which is not
                    // caught here.
                    if (kv.Length == 2)
                        dict.Add(kv[0].Trim(), kv[1].Trim());
                    else
                        Trace.TraceWarning(string.Format("Invalid syntax with Key-Value pair ('{0}', in '{1}')", kvPair, value.ToString()), true);
                }
                return dict;
            }
            else if (value != null && targetType == typeof(Dictionary<string, string>))
            {
                // A concrete Dictionary target reuses the IDictionary path, whose result is
                // already a Dictionary instance.
                return this.Convert(value, typeof(IDictionary<string, string>), parameter, culture);
            }
            else if (value != null)
            {
                // Unsupported TargetType
                Trace.TraceError(string.Format("Unsupported TargetType ({0}).", targetType.Name), true);
            }
            return null;
        }

        /// <summary>
        /// Convert from <see cref="IDictionary&lt;string,string&gt;"/> to initialization string.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                if (value is IDictionary<string, string> && targetType == typeof(string))
                {
                    StringBuilder builder = new StringBuilder();
                    foreach (KeyValuePair<string, string> kvPair in value as IDictionary<string, string>)
                    {
                        // A separator goes before every entry but the first, so an empty
                        // dictionary yields an empty string.
                        if (builder.Length > 0)
                            builder.Append(",");
                        builder.Append(kvPair.Key);
                        builder.Append("=");
                        builder.Append(kvPair.Value);
                    }
                    return builder.ToString();
                }
                else
                {
                    // Only IDictionary to string conversions are supported.
                    Trace.TraceError(string.Format("Only IDictionary to string is supported (value Type is {0}).", value.GetType().Name), true);
                }
            }
            return null;
        }
    }
}
