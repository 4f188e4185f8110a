/*
 * Parses a delimited key=value string into a Dictionary<string,string> and writes a dictionary
 * back into that form, with the pair delimiter and url-encoding set by protected fields that a
 * subclass changes in its constructor. Convert splits the text on the delimiter, then splits each
 * pair on the assignment operator, trimming and optionally url-decoding the values. ConvertBack
 * joins the entries and optionally url-encodes the values. Running the base Convert and then the
 * url-encoded subclass's ConvertBack turns comma-separated data into url args, and the reverse
 * chain turns them back.
 */
using System;
using System.Windows.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace Valrotia.DataHubWebView.Controls.Helpers
{
    /// <summary>
    /// Supports conversion of string (that has key-value pair format) to IDictionary.
    /// </summary>
    public class KeyValuePairStringToIDictionaryConverter : IValueConverter
    {
        #region fields

        /// <summary>
        /// This class reads and writes comma-separated key=value pairs ("a=5,b=hello"), the form
        /// of page data and initialization strings; a subclass may set other separators and
        /// url-encoded values.
        /// </summary>
        protected string ASSIGNMENT_OPERATOR = "="; // '=' or ':' or other
        protected string PAIR_DELIMITER = ","; // ';' or ',' or '|' or other
        /// <summary>
        /// When true, Convert url-decodes each value after trimming and ConvertBack url-encodes
        /// each value; keys are never encoded or decoded.
        /// </summary>
        protected bool VALUE_MUST_BE_URL_ENCODED;
        #endregion fields

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                // Only these two target types are accepted and any other throws, while a null
                // value returns null before the type is checked.
                if (targetType == typeof(IDictionary<string, string>) || targetType == typeof(Dictionary<string,string>))
                {
                    // Empty entries are dropped, so "a=1,,b=2" and a trailing delimiter parse the
                    // same as "a=1,b=2".
                    string[] valuePairs = value.ToStringCultureInvariant().Split(new string[] { PAIR_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    foreach (string keyValuePairString in valuePairs)
                    {
                        string[] keyValuePairAssignment = keyValuePairString.Split(new string[] { ASSIGNMENT_OPERATOR }, StringSplitOptions.RemoveEmptyEntries);
                        // Empty parts are dropped here too, so "a=" or "=5" gives one part and
                        // "a=b=c" gives three; each of these throws, as does a repeated key at
                        // dict.Add.
                        if (keyValuePairAssignment.Length != 2)
                            throw new ArgumentException(string.Format("Invalid syntax with Key-Value pair ('{0}', in '{1}')",
                                                                      keyValuePairString, value.ToString()), "value");

                        // Key and value are trimmed, so "a = 5 " becomes key "a" with value "5".
                        string key = !string.IsNullOrEmpty(keyValuePairAssignment[0]) ? keyValuePairAssignment[0].Trim() : string.Empty;
                        string val = !string.IsNullOrEmpty(keyValuePairAssignment[1]) ? keyValuePairAssignment[1].Trim() : string.Empty;

                        if (VALUE_MUST_BE_URL_ENCODED)
                            val = System.Windows.Browser.HttpUtility.UrlDecode(val);

                        dict.Add(key, val);
                    }
                    return dict;
                }
                else
                    throw new ArgumentException(string.Format("Unsupported TargetType ({0}).", targetType.Name), "targetType");
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null)
            {
                if (value is IDictionary<string, string> && targetType == typeof(string))
                {
                    StringBuilder urlEncodedArgs = new StringBuilder();
                    // Pairs come out in the dictionary's enumeration order; an empty dictionary
                    // gives an empty string.
                    foreach (KeyValuePair<string, string>  kvp in value as IDictionary<string, string>)
                    {
                        if (urlEncodedArgs.Length > 0)
                            urlEncodedArgs.Append(PAIR_DELIMITER);
                        urlEncodedArgs.Append(kvp.Key);
                        urlEncodedArgs.Append(ASSIGNMENT_OPERATOR);                            
                        urlEncodedArgs.Append(VALUE_MUST_BE_URL_ENCODED ? System.Windows.Browser.HttpUtility.UrlEncode(kvp.Value) : kvp.Value);
                    }
                    return urlEncodedArgs.ToString();
                }
                else
                    throw new ArgumentException(string.Format("Only IDictionary to string is supported (value Type is {0}).", value.GetType().Name), "value");
            }

            return null;
        }

        #endregion IValueConverter Members
    }
    
    /// <summary>
    /// Url args: "a=5&amp;b=hello+world", values url-encoded.
    /// </summary>
    public class UrlEncodedKeyValuePairStringToIDictionaryConverter : KeyValuePairStringToIDictionaryConverter
    {
        /// <summary>
        /// Switches the inherited settings to "&amp;" between pairs with url-encoded values; the
        /// assignment operator stays "=".
        /// </summary>
        public UrlEncodedKeyValuePairStringToIDictionaryConverter()
        {
            PAIR_DELIMITER = "&";
            VALUE_MUST_BE_URL_ENCODED = true;
        }
    }
}
