using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Utility for converting from a string to a xaml property type.
    /// </summary>
    /// <remarks>This is a singleton class which wraps up all of the requirements
    /// and operation of the general xaml converter.</remarks>
    public static class GeneralXAMLConverter
    {
        /// <summary>
        /// Xml namespace attribute for declaring the presentation schema in an xaml document.
        /// </summary>
        /// <remarks>Designed to be plugged into the partial xaml doc in a general conversion
        /// ie. GeneralXAMLConverter.Schema + string)</remarks>
        public static string Schema = "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"";


        /// <summary>
        /// Converts a string to a target object type using convention based and 
        /// xaml parsing
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="targetType">Type or new object to return.</param>
        /// <param name="XamlString">String to parse by the control.</param>
        /// <returns>
        /// Requested object type instance from target.
        /// </returns>
        /// <remarks>This method will return a target type object as read from the input.
        /// Eg. Input: Red, targetType: Color; - Returns Color.Red.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Convert(object input, Type targetType, string XamlString)
        {
            // Stays null when parsing fails, so callers treat a null result as "no conversion"
            // rather than catching an exception.
            object result = null;

            // Only the parse is guarded; a null input or targetType would still throw inside the
            // catch when building the warning text.
            try
            {
                //Use the XMLReader to load this into the xaml
                result = Convert(XamlString);
            }
            catch (Exception ex)
            {
                //Non-fatal failure - just write to the debug
                Trace.TraceWarning(string.Format("General conversion failed (value='{0}', targetType='{1}'): {2}", input.ToString(), targetType.ToString(), ex.Message), true);
            }

            // Null here means either a parse failure or markup that loaded as null; the two cases
            // look the same to the caller.
            return result;
        }

        /// <summary>
        /// Converts a string to an object .
        /// </summary>
        /// <param name="XamlString">The xaml string.</param>
        /// <returns>An object as defined from the string.</returns>
        /// <remarks>Calls the underlying WPF XamlReader</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Convert(string XamlString)
        {
            // The string must be a complete element carrying the presentation xmlns, or the reader
            // cannot resolve the element name.
            return XamlReader.Parse(XamlString);
        }

        /// <summary>
        /// Tries the convert an object to the target type if possible.
        /// </summary>
        /// <param name="input">The input .</param>
        /// <param name="targetType">Target type.</param>
        /// <param name="result">Converted object.</param>
        /// <returns>True if success else fatal.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryConvert(object input, Type targetType, out object result)
        {
            result = null;
            // Throws for a null input before the try block, so TryConvert does not return false
            // for null.
            Type type = input.GetType();
            bool flag = false;

            try
            {
                // An exact type or subclass match is passed through unchanged, with no copy made.
                if ((type != null) && (targetType != null) && ((type == targetType) || type.IsSubclassOf(targetType)))
                {
                    flag = true;
                    result = input;
                }
                else if (input is string)
                {
                    object obj2 = null;
                    // Geometry text is handed back as the raw string rather than parsed, so the
                    // caller receives a string, not a Geometry, for these two targets.
                    if ((targetType == typeof(Geometry)) || (targetType == typeof(PathGeometry)))
                        obj2 = input;
                    else
                        obj2 = Convert(input, targetType);
                    // A failed parse comes back as null from Convert and leaves the flag false.
                    if (obj2 != null)
                    {
                        result = obj2;
                        flag = true;
                    }
                }
                else if ((targetType == typeof(System.Windows.Shapes.Path)) && ((type == typeof(PathGeometry)) || (type == typeof(Geometry))))
                {
                    Path shape = new Path();
                    // The geometry is deep-copied so the new Path does not share it with the
                    // source; a plain Geometry that is not a PathGeometry makes the cast yield
                    // null and the exception lands in the empty catch.
                    shape.Data = (Geometry)(input as PathGeometry).DeepCopy<PathGeometry>();
                    flag = true;
                    result = shape;
                }
                else if (((targetType == typeof(Geometry)) || (targetType == typeof(PathGeometry))) && (type == typeof(Path)))
                {
                    // The Path's own Data object is returned, not a copy, so edits to it change
                    // the original shape.
                    result = ((Path)input).Data;
                    flag = true;
                }
                else
                {
                    // The flag is set even when the conversion yields null, so true here does not
                    // promise a non-null result.
                    result = Convert(input, targetType);
                    flag = true;
                }
            }
            catch { }
            // Any exception is swallowed and reported only as false.
            return flag;
        }

        /// <summary>
        /// Converts a string to the target type .
        /// </summary>
        /// <param name="input">The input .</param>
        /// <param name="targetType">Target type.</param>
        /// <returns>
        /// Object converted from string.
        /// </returns>
        /// <remarks>This method should be tried first before resorting to a per type basis.
        /// It works on a convention which assumes the following conditions for applicability:
        /// 1. The Xmlns is the most common for the targetType. Eg. If targetType is a Brush or a Geometry it will
        /// use the presentation Xmlns definition.
        /// 1. Have the type as defined in the reflection metadata.
        /// 3. An empty constructor
        /// Under these conditions most xaml types will apply such as Geographic points, Brushes, Color, Geometry Objects.</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Convert(object input, Type targetType)
        {
            //Get the string representation of the input item, as element text content
            string value = EscapeXmlText(input.ToStringCultureInvariant());

            //Convention based general schema for a single string value conversion
            string xamlstr = string.Format("<{0} {1}>{2}</{0}>"
                                            , targetType.Name //Class name
                                            , Schema //schema
                                            , value //value
                                            );

            //Return the general conversion of input xaml to the obj
            return Convert(input, targetType, xamlstr);
        }

        /// <summary>
        /// Encodes the xml special characters of a text for use as element content.
        /// </summary>
        /// <param name="text">The text to encode.</param>
        /// <returns>The encoded text.</returns>
        private static string EscapeXmlText(string text)
        {
            // Null and empty text pass through unchanged.
            if (string.IsNullOrEmpty(text))
                return text;
            // The ampersand must be replaced first; otherwise the entities added for the angle
            // brackets would be escaped again. For example, "a<b" becomes "a&lt;b".
            return text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }
    }
}
