using System;
using System.Globalization;
using Nancy;

namespace IO.Swagger.config.Utils
{
    /// <summary>
    /// Reads a request parameter by name and converts it to the type the route wants.
    /// </summary>
    internal static class Parameters
    {
        /// <summary>
        /// A parameter that is absent or empty gives default(T), so null for string and for
        /// nullable types. bool takes "true"/"false" (any case) or a number, where non-zero is
        /// true; numbers and enum names are read in the invariant culture. A value that does not
        /// convert throws ArgumentException naming the parameter.
        /// </summary>
        internal static T ValueOf<T>(dynamic parameters, Request request, string name, ParameterType parameterType)
        {
            string text;
            switch (parameterType)
            {
                case ParameterType.Query:
                    text = ((DynamicDictionary)request.Query)[name].ToString();
                    break;
                case ParameterType.Path:
                    text = ((DynamicDictionary)parameters)[name].ToString();
                    break;
                case ParameterType.Header:
                    text = string.Join(",", request.Headers[name]);
                    break;
                default:
                    throw new ArgumentException("Unknown parameter type " + parameterType + " for parameter '" + name + "'");
            }
            if (string.IsNullOrEmpty(text)) {
                return default(T);
            }
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            try
            {
                if (type == typeof(string)) {
                    return (T)(object)text;
                }
                if (type == typeof(bool)) {
                    bool flag;
                    long number;
                    if (bool.TryParse(text, out flag)) {
                        return (T)(object)flag;
                    }
                    if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) {
                        return (T)(object)(number != 0);
                    }
                    throw new FormatException();
                }
                if (type.IsEnum) {
                    return (T)Enum.Parse(type, text, true);
                }
                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException)
            {
                throw new ArgumentException("Invalid value '" + text + "' for parameter '" + name + "'");
            }
        }
    }
}
