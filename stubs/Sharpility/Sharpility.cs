// Stand-in for the Sharpility library (Sharpility.Base, Sharpility.Extensions, Sharpility.Util),
// which no registry serves: the precondition checks and the property listing that the REST
// configuration API (035) calls. The other classes are imported by the models but not called.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Sharpility.Base
{
    public static class Preconditions
    {
        /// <summary>
        /// Throws ArgumentNullException with the message when the value is null.
        /// </summary>
        public static void IsNotNull(object value, string message)
        {
            if (value == null) {
                throw new ArgumentNullException(null, message);
            }
        }

        /// <summary>
        /// Throws ArgumentException with the message when the condition does not hold.
        /// </summary>
        public static void Evaluate(bool condition, string message)
        {
            if (!condition) {
                throw new ArgumentException(message);
            }
        }
    }

    public static class Asserts
    {
    }
}

namespace Sharpility.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>
        /// The public instance properties as "Type{Name=value, ...}" (without the type name when
        /// withTypeName is false); lists show their items in brackets, null shows as "null".
        /// </summary>
        public static string PropertiesToString(this object obj, bool withTypeName = true)
        {
            if (obj == null) {
                return "null";
            }
            StringBuilder sb = new StringBuilder();
            if (withTypeName) {
                sb.Append(obj.GetType().Name);
            }
            sb.Append('{');
            PropertyInfo[] properties = obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToArray();
            for (int i = 0; i < properties.Length; i++) {
                if (i > 0) {
                    sb.Append(", ");
                }
                sb.Append(properties[i].Name).Append('=').Append(ValueToString(properties[i].GetValue(obj, null)));
            }
            return sb.Append('}').ToString();
        }

        static string ValueToString(object value)
        {
            if (value == null) {
                return "null";
            }
            if (value is IEnumerable && !(value is string)) {
                return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(ValueToString)) + "]";
            }
            return value.ToString();
        }
    }

    public static class StringExtensions
    {
    }
}

namespace Sharpility.Util
{
    /// <summary>
    /// Sharpility's utility namespace, imported by the models with no member called.
    /// </summary>
    internal static class UtilNamespace
    {
    }
}
