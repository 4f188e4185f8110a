/*
 * Provides helpers for Newtonsoft JSON trees and for slash-separated topic strings. The property
 * filters pick an object's direct children by value kind, and the name lists are built from those
 * filters. The date helpers turn a JSON value into a DateTime, and guess the unit of a number from
 * its size. Delete, Extract and Append edit topic segments split on '/'. JObjectEx wraps plain
 * values as tokens before adding them, and JsonParserData holds one parsed value and forwards path
 * lookups and date reads to these extensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Valrotia.DataHubAPI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Plugin_Mqtt
{
    public static class JsonExtensions
    {
        public static string FullName(this JProperty property, string baseName)
        {
            return baseName + "/" + property.Name;
        }

        /// <summary>
        /// Keeps only property children whose values are integer, string, float or boolean, so
        /// properties holding null, dates, objects or arrays are left out. A null object yields an
        /// empty list.
        /// </summary>
        public static List<JProperty> ScalarProperties(this JObject jObject)
        {
            List<JProperty> result = new List<JProperty>();
            if (jObject != null)
            {
                result = jObject.Children().Where(x => JsonParserData.IsTypeOf(x, JTokenType.Property) && JsonParserData.IsTypeOf((x as JProperty)?.Value, JTokenType.Integer, JTokenType.String, JTokenType.Float, JTokenType.Boolean)).Cast<JProperty>().ToList();
            }
            return result;
        }

        public static List<JProperty> ObjectProperties(this JObject jObject)
        {
            List<JProperty> result = new List<JProperty>();
            if (jObject != null)
            {
                result = jObject.Children().Where(x => JsonParserData.IsTypeOf(x, JTokenType.Property) && JsonParserData.IsTypeOf((x as JProperty)?.Value, JTokenType.Object)).Cast<JProperty>().ToList();
            }
            return result;
        }

        public static List<JProperty> ArrayProperties(this JObject jObject)
        {
            List<JProperty> result = new List<JProperty>();
            if (jObject != null)
            {
                result = jObject.Children().Where(x => JsonParserData.IsTypeOf(x, JTokenType.Property) && JsonParserData.IsTypeOf((x as JProperty)?.Value, JTokenType.Array)).Cast<JProperty>().ToList();
            }
            return result;
        }

        public static List<JProperty> AllProperties(this JObject jObject)
        {
            List<JProperty> result = new List<JProperty>();
            if (jObject != null)
            {
                result = jObject.Children().Where(x => JsonParserData.IsTypeOf(x, JTokenType.Property)).Cast<JProperty>().ToList();
            }
            return result;
        }

        public static List<string> ScalarNames(this JObject jObject)
        {
            return ((jObject.ScalarProperties()).Select(x => x.Name)).ToList();
        }

        public static List<string> ArrayNames(this JObject jObject)
        {
            return ((jObject.ArrayProperties()).Select(x => x.Name)).ToList();
        }

        public static List<string> ObjectNames(this JObject jObject)
        {
            return ((jObject.ObjectProperties()).Select(x => x.Name)).ToList();
        }

        /// <summary>
        /// Picks the unit by size. Above Int32.MaxValue*10 (about 2.1e10) the value is milliseconds
        /// since the Unix epoch. Above the largest OLE date (2958465, the end of year 9999) it is
        /// seconds since that epoch. Above 0 it is OLE Automation days. Anything else gives the
        /// epoch itself. So 1.5e12 is read as 1.5e9 seconds, and 45000 as days.
        /// </summary>
        static DateTime DoubleToDateTime(double value)
        {
            DateTime newDate = DateTime.UtcNow;

            if (value > (double)Int32.MaxValue * 10)
            {
                newDate = DateFromJsonTime(value);
            }
            else if (value > DateTime.MaxValue.ToOADate())
            {
                newDate = DateFromUnixTime(value);
            }
            else if (value > 0)
            {
                newDate = DateFromOADate(value);
            }
            else
            {
                newDate = DateFromUnixTime(0);
            }
            return newDate;
        }
        public static DateTime GetDate(this JToken jObject, string propName)
        {
            return GetDate(jObject[propName] as JValue);
        }
        /// <summary>
        /// JValue tokens are read by their token type, and other objects are read as a DateTime or
        /// as a number. A JValue of any other type, such as Null or Boolean, yields the current UTC
        /// time.
        /// </summary>
        public static DateTime GetDate(object jsonObject)
        {
            JValue value = jsonObject as JValue;
            DateTime newDate = DateTime.UtcNow;

            if (value != null)
            {
                switch (value.Type)
                {
                    case JTokenType.Date:
                        newDate = (DateTime)value;
                        break;
                    case JTokenType.Float:
                    case JTokenType.Integer:
                        // A number goes through the size-based unit guess, so 1.5e12 is read as
                        // milliseconds and 45000 as OLE days.
                        newDate = DoubleToDateTime((double)value);
                        break;
                    case JTokenType.String:
                        newDate = DateFromIsoString((string)value);
                        break;
                }
            }
            else if (jsonObject is DateTime)
            {
                newDate = (DateTime)jsonObject;
            }
            else if (jsonObject.IsNumeric())
            {
                newDate = DoubleToDateTime(Convert.ToDouble(jsonObject));
            }

            return newDate;
        }
        public static DateTime DateFromIsoString(string iso)
        {
            DateTime newDate = DateTime.Now;
            // On failure TryParse sets its out value to DateTime.MinValue, so the current local
            // time has to be written back here.
            if (!DateTime.TryParse(iso, out newDate))
            {
                newDate = DateTime.Now;
            }
            return newDate;
        }
        public static DateTime DateFromUnixTime(double unixTime)
        {
            return DateFromOADate(DataPointBase.UnixTimeToWindowsTime(unixTime));
        }
        public static DateTime DateFromJsonTime(double jsonTime)
        {
            // Dividing by 1000 turns milliseconds into seconds before the same conversion used for
            // Unix time.
            return DateFromOADate(DataPointBase.UnixTimeToWindowsTime(jsonTime / 1000.0));
        }
        public static DateTime DateFromOADate(double oaDate)
        {
            // Marks the result as UTC so callers can compare it directly with the UtcNow
            // fallbacks.
            return DateTime.SpecifyKind(DateTime.FromOADate(oaDate), DateTimeKind.Utc);
        }

        /// <summary>
        /// A property whose JSON value is null comes back as a Null-typed JValue rather than C#
        /// null, so the default is used only when the key is missing.
        /// </summary>
        public static object ValueOf(this JToken jObject, string path, object defaultValue = null)
        {
            object result = jObject[path];
            if (result == null)
            {
                result = defaultValue;
            }
            return result;
        }
        /// <summary>
        /// Removes nSegments segments starting at startSegment, where a negative start counts back
        /// from the end. For example, "a/b/c/d".Delete(-2, 1) gives "a/b/d". A count that runs past
        /// the end is clipped, and a start that still falls outside the segments leaves the topic
        /// unchanged.
        /// </summary>
        public static string Delete(this string topic, int startSegment, int nSegments)
        {
            string[] parts = topic.Split('/');

            if (startSegment < 0)
            {
                startSegment = parts.Length + startSegment;
            }

            if (startSegment + nSegments > parts.Length)
            {
                nSegments = parts.Length - startSegment;
            }

            if (nSegments > 0 && startSegment < parts.Length && startSegment >= 0)
            {

                parts = parts.Take(startSegment).Concat(parts.Skip(startSegment + nSegments)).ToArray();
            }

            return string.Join("/", parts);
        }

        /// <summary>
        /// Returns nSegments segments from startSegment, where a negative start counts back from
        /// the end. For example, "a/b/c/d".Extract(-3, 2) gives "b/c".
        /// </summary>
        public static string Extract(this string topic, int startSegment, int nSegments)
        {
            string[] parts = topic.Split('/');

            if (startSegment < 0)
            {
                startSegment = parts.Length + startSegment;
            }

            // A start before the first segment shortens the count by the overshoot. With 4
            // segments, a start of -6 becomes -2, so a count of 3 becomes 1 and the result is "a".
            if (startSegment < 0)
            {
                nSegments = nSegments + startSegment;
                startSegment = 0;
            }

            if (startSegment + nSegments > parts.Length)
            {
                nSegments = parts.Length - startSegment;
            }

            if (nSegments > 0)
            {
                parts = parts.Skip(startSegment).Take(nSegments).ToArray();
            }
            else
            {
                // A count of zero or less gives an empty string.
                parts = new string[] { };
            }

            return string.Join("/", parts);
        }

        public static string Append(this string topic, string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                // A '/' is inserted only when neither side already has one at the join, so both
                // "a" + "b" and "a/" + "b" give "a/b". A null or empty path returns the topic
                // unchanged.
                topic = topic + ((topic.EndsWith("/") || path.StartsWith("/")) ? "" : "/") + path;
            }
            return topic;
        }
    }

    public class JObjectEx:JObject
    {
        public void Add(string name, object value)
        {
            JToken newValue = null;

            // A .NET array is handed to a new JArray, and an existing token is added as it is.
            // Anything else, including null, becomes a JValue.
            if (value != null && value.GetType().IsArray)
            {
                newValue = new JArray(value);
            }
            else if (value is JToken)
            {
                newValue = value as JToken;
            }
            else
            {
                newValue = new JValue(value);
            }
            // JObject.Add throws if a property with this name already exists.
            base.Add(name, newValue);
        }
    }

    public class JsonParserData
    {
        public object Json { get; set; }
        public int Level { get; set; }
        public TopicData Data { get; set; }

        /// <summary>
        /// Returns true when the token's type matches any of the listed types. It returns false for
        /// a null token or for an empty type list.
        /// </summary>
        public static bool IsTypeOf(JToken token, params JTokenType[] tokenTypes)
        {
            if (token == null)
            {
                return false;
            }
            return tokenTypes.Any(x => token.Type == x);
        }

        public JsonParserData(object json)
        {
            Json = json;
        }

        public object ValueOf(string path, object defaultValue = null)
        {
            // Json must hold a JToken, otherwise this cast throws InvalidCastException. The same
            // applies to GetDate below.
            return ((JToken)Json).ValueOf(path, defaultValue);
        }

        public object GetDate(string path)
        {
            return ((JToken)Json).GetDate(path);
        }
    }
}
