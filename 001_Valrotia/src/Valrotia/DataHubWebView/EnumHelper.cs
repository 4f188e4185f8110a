using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;

using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Describes a single member of an enum: its boxed value, name, integer value and icon path.
    /// </summary>
    public class EnumValueDetail
    {
        private object m_EnumValue;

        private string m_Name;

        private int m_Value;

        private string m_IconPath;

        public object EnumValue
        {
            get { return m_EnumValue; }
            set { m_EnumValue = value; }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        public int Value
        {
            get { return m_Value; }
            set { m_Value = value; }
        }

        public string IconPath
        {
            get { return m_IconPath; }
            set { m_IconPath = value; }
        }
    }

    /// <summary>
    /// Marks an enum member so that the enumeration helpers can skip it or show its name with spaces instead of underscores.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumEnumeratorAnnotationAttribute : Attribute
    {
        public EnumEnumeratorAnnotationAttribute()
        {
        }

        public bool Ignore;

        public bool ReplaceUnderscores;
    }

    /// <summary>
    /// Provides static functions to obtain names and values of Enum type instances.
    /// </summary>
    public static class EnumHelper
    {
        private static IDictionary<string, Type> m_KnownTypes;

        private static IDictionary<string, IList<object>> m_CacheOfEnumNames;
        
        private static IDictionary<string, IList<string>> m_CacheOfEnumNamesAsStrings;
        
        private static IDictionary<string, IList<int>> m_CacheOfEnumValues;
        
        private static IDictionary<string, IList<EnumValueDetail>> m_CacheOfEnumValueDetails;

        static EnumHelper()
        {
            // Initialize.
            m_KnownTypes = new Dictionary<string, Type>();
            m_CacheOfEnumNames = new Dictionary<string, IList<object>>();
            m_CacheOfEnumNamesAsStrings = new Dictionary<string, IList<string>>();
            m_CacheOfEnumValues = new Dictionary<string, IList<int>>();
            m_CacheOfEnumValueDetails = new Dictionary<string, IList<EnumValueDetail>>();
        }

        /// <summary>
        /// Retrieves the names of the constant fields of an enum type.
        /// </summary>
        /// <typeparam name="T">An enum type.</typeparam>
        /// <returns>Returns an IList<string> containing the names of the enum members.</returns>
        public static IList<string> GetEnumNames<T>()
        {
            Type type = typeof(T);
            // Generic constraints cannot require an enum in this language version, so the check is
            // made at run time.
            if (!type.IsEnum)
            {
                throw new ArgumentException("Type '" + type.Name + "' is not an enum");
            }

            return type
                .GetFields(BindingFlags.Static | BindingFlags.Public)
                .Where(field => field.IsLiteral)
                .Select(field => field.Name)
                .ToList();
        }

        /// <summary>
        /// Retrieves the values of the constant fields of an enum type.
        /// </summary>
        /// <typeparam name="T">An enum type.</typeparam>
        /// <returns>Returns an IList<T> containing the values of the enum members.</returns>
        public static IList<T> GetEnumValues<T>()
        {
            Type type = typeof(T);
            if (!type.IsEnum)
            {
                throw new ArgumentException("Type '" + type.Name + "' is not an enum");
            }

            return type
                .GetFields(BindingFlags.Static | BindingFlags.Public)
                .Where(field => field.IsLiteral)
                .Select(field => (T)field.GetValue(type))
                .ToList();
        }

        /// <summary>
        /// Finds a loaded type by its full or short name, caching the result.
        /// </summary>
        /// <param name="typeName">The full or short name of the type.</param>
        /// <returns>The type, or null if it was not found.</returns>
        public static Type GetTypeFromTypeName(string typeName)
        {
            // Validate.
            if (string.IsNullOrEmpty(typeName))
            {
                Trace.TraceWarning("typeName can not be null.", true);
                return null;
            }

            // Attempt to get type from our cache.
            if (m_KnownTypes.ContainsKey(typeName))
            {
                return m_KnownTypes[typeName];
            }

            // Attempt to find type from fully qualified name.
            Type type = null;
            // A name containing a dot is matched only against FullName, so a partly qualified name
            // never falls back to a short-name match.
            if (typeName.Contains("."))
            {
                type = AssemblyHelper.AllTypes.FirstOrDefault(t => t.FullName == typeName);
            }
            else // Attempt to find type from non-qualified, short name.
            {
                // The first type with this short name wins when several loaded types share it.
                type = AssemblyHelper.AllTypes.FirstOrDefault(t => t.Name == typeName);
            }

            // Add to cache.
            if (type != null)
            {
                Trace.TraceVerbose(string.Format("Caching Type '{0}' in dictionary of known types.", typeName), true);
                // Both the check and the add use a plain Dictionary with no locking, so concurrent
                // first calls for the same name can throw on the duplicate Add.
                m_KnownTypes.Add(typeName, type);
            }
            else
            {
                Trace.TraceWarning(string.Format("Type not found from name '{0}'", typeName), true);
            }

            return type;
        }

        /// <summary>
        /// Enumerates the members of the type with the given name.
        /// </summary>
        /// <param name="enumTypeName">The full or short name of the type.</param>
        /// <returns>The members, or null if the type was not found.</returns>
        public static IList<object> GetNames(string enumTypeName)
        {
            Type type = GetTypeFromTypeName(enumTypeName);
            return type != null ? GetNames(type) : null; 
        }

        /// <summary>
        /// Enumerates all members of the enum type of the given value.
        /// </summary>
        /// <param name="e">Any value of the enum type.</param>
        /// <returns>Returns an IList of strongly typed objects.</returns>
        public static IList<object> GetNames(this System.Enum e)
        {
            return GetNames(e.GetType());
        }

        /// <summary>
        /// Enumerates the members of an enum, or the names of the public static properties of a class, caching the result.
        /// </summary>
        /// <param name="type">The type to enumerate.</param>
        /// <returns>Returns an IList of enum values or property names.</returns>
        public static IList<object> GetNames(Type type)
        {
            // The cache key uses the short type name only, so two types with the same short name
            // in different namespaces share one cached list, and whichever is enumerated first
            // wins.
            string key = "EnumNames_" + ((Type)type).Name;

            // Add key if needed
            if (!m_CacheOfEnumNames.ContainsKey(key))
            {
                // Members are read once per type; later changes to annotations or resources are
                // not seen until the application restarts, because cache entries are never
                // removed.
                IList<object> names = GetNamesFromMemberInfo(type);

                // Add them
                if(type.IsEnum)
                    Trace.TraceVerbose(string.Format("Caching enum names in Application Resources (Enum='{0}'; Key='{1}').", ((Type)type).Name, key), true);
                else
                    Trace.TraceVerbose(string.Format("Caching static fields in Application Resources (Class='{0}'; Key='{1}').", ((Type)type).Name, key), true);
                // The returned list is the cached instance itself, so a caller that modifies it
                // changes the result for every later caller.
                m_CacheOfEnumNames.Add(key, names);
            }

            // Return it
            return m_CacheOfEnumNames[key];
        }

        private static IList<object> GetNamesFromMemberInfo(Type type)
        {
            IList<object> names = new List<object>();

            // Add them
            if (type.IsEnum)
            {
                FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
                foreach (FieldInfo field in fields)
                {
                    bool ignore = false;

                    // Retrieve annoation, if present.
                    object[] annotations = field.GetCustomAttributes(typeof(EnumEnumeratorAnnotationAttribute), false);
                    if (annotations != null && annotations.Length > 0)
                    {
                        // Find the first property and use it to ignore.
                        ignore = (annotations[0] as EnumEnumeratorAnnotationAttribute).Ignore;
                    }

                    if (!ignore)
                    {
                        // Enum.Parse by field name returns the boxed enum value, not the name, so
                        // this list holds values of the enum type. For a non-enum type the branch
                        // below adds property names as strings instead.
                        names.Add(Enum.Parse(type, field.Name, false));
                    }
                }
            }
            else
            {
                // For a class, public static properties are listed by name, which lets a holder of
                // constants be enumerated like an enum.
                PropertyInfo[] props = type.GetProperties(BindingFlags.Static | BindingFlags.Public);
                foreach (PropertyInfo p in props)
                {
                    names.Add(p.Name);
                }
            }

            return names;
        }

        /// <summary>
        /// Enumerates the member names of the type with the given name.
        /// </summary>
        /// <param name="enumTypeName">The full or short name of the type.</param>
        /// <returns>The names, or null if the type was not found.</returns>
        public static IList<string> GetNamesAsStrings(string enumTypeName)
        {
            Type type = GetTypeFromTypeName(enumTypeName);
            return type != null ? GetNamesAsStrings(type) : null;
        }

        /// <summary>
        /// Enumerates the member names of the enum type of the given value.
        /// </summary>
        /// <param name="e">Any value of the enum type.</param>
        /// <returns>Returns an IList of names.</returns>
        public static IList<string> GetNamesAsStrings(this System.Enum e)
        {
            return GetNamesAsStrings(e.GetType());
        }

        /// <summary>
        /// Enumerates the member names of an enum, or the names of the public static properties of a class, caching the result.
        /// </summary>
        /// <param name="type">The type to enumerate.</param>
        /// <returns>Returns an IList of names.</returns>
        public static IList<string> GetNamesAsStrings(Type type)
        {
            // Same short-name key rule as the other caches: types with the same Name collide.
            string key = "EnumNamesAsStrings_" + ((Type)type).Name;

            // Add key if needed
            if (!m_CacheOfEnumNamesAsStrings.ContainsKey(key))
            {
                IList<string> names = new List<string>();

                MemberInfo[] mis;
                
                if(type.IsEnum)
                    mis = type.GetFields(BindingFlags.Static | BindingFlags.Public);
                else
                    mis = type.GetProperties(BindingFlags.Static | BindingFlags.Public);

                foreach (MemberInfo mi in mis)
                {
                    string name = mi.Name;
                    bool replaceUnderscores = false;

                    // Retrieve annoation, if present.
                    object[] annotations = mi.GetCustomAttributes(typeof(EnumEnumeratorAnnotationAttribute), false);
                    // Only the first annotation is read; members marked Ignore are skipped, as
                    // they are in GetNames.
                    if (annotations != null && annotations.Length > 0)
                    {
                        if ((annotations[0] as EnumEnumeratorAnnotationAttribute).Ignore)
                            continue;

                        // Find the first property and use it to replace underscores.
                        replaceUnderscores = (annotations[0] as EnumEnumeratorAnnotationAttribute).ReplaceUnderscores;
                    }

                    if (replaceUnderscores)
                    {
                        // For example, a member named "Not_Set" with ReplaceUnderscores becomes
                        // "Not Set".
                        name = name.Replace("_", " ");
                    }

                    names.Add(name);
                }

                // Add them
                if (type.IsEnum)
                    Trace.TraceVerbose(string.Format("Caching enum names as strings in Application Resources (Enum='{0}'; Key='{1}').", ((Type)type).Name, key), true);
                else
                    Trace.TraceVerbose(string.Format("Caching static fields as strings in Application Resources (Class='{0}'; Key='{1}').", ((Type)type).Name, key), true);
                m_CacheOfEnumNamesAsStrings.Add(key, names);
            }

            // Return it
            return m_CacheOfEnumNamesAsStrings[key];
        }

        /// <summary>
        /// Enumerates the integer values of the enum type with the given name.
        /// </summary>
        /// <param name="enumTypeName">The full or short name of the enum type.</param>
        /// <returns>Returns an IList of integers, or null if the type was not found.</returns>
        public static IList<int> GetValues(string enumTypeName)
        {
            Type type = GetTypeFromTypeName(enumTypeName);
            return type != null ? GetValues(type) : null;
        }

        /// <summary>
        /// Enumerates the integer values of the enum type of the given value.
        /// </summary>
        /// <param name="e">Any value of the enum type.</param>
        /// <returns>Returns an IList of integers.</returns>
        public static IList<int> GetValues(this System.Enum e)
        {
            return GetValues(e.GetType());
        }

        /// <summary>
        /// Enumerates the integer values of an enum type, caching the result.
        /// </summary>
        /// <param name="type">The enum type.</param>
        /// <returns>Returns an IList of integers, or null if the type is not an enum.</returns>
        public static IList<int> GetValues(Type type)
        {
            // A non-enum type is never cached, so each call for it logs an error again and returns
            // null.
            string key = "EnumValues_" +type.Name;

            // Add key if needed
            if (!m_CacheOfEnumValues.ContainsKey(key))
            {
                if (type.IsEnum)
                {
                    IList<int> values = new List<int>();
                    // Ignore annotations are not applied here, so the values include hidden
                    // members and need not line up with GetNames.
                    FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
                    foreach (FieldInfo field in fields)
                    {
                        // The parsed enum is converted to int, whatever its underlying type.
                        values.Add(Convert.ToInt32(Enum.Parse(type, field.Name, false)));
                    }

                    // Add them
                    Trace.TraceVerbose(string.Format("Caching enum values in Application Resources (Enum='{0}'; Key='{1}').", ((Type)type).Name, key), true);
                    m_CacheOfEnumValues.Add(key, values);
                }
                else
                {
                    Trace.TraceError(string.Format("Type '{0}' is not an Enum.", ((Type)type).Name), true);
                    return null;
                }
            }

            // Return it
            return m_CacheOfEnumValues[key];
        }

        /// <summary>
        /// Describes the members of the enum type with the given name.
        /// </summary>
        /// <param name="enumTypeName">The full or short name of the enum type.</param>
        /// <returns>The details, or null if the type was not found.</returns>
        public static IList<EnumValueDetail> GetDetails(string enumTypeName)
        {
            Type type = GetTypeFromTypeName(enumTypeName);
            return type != null ? GetDetails(type) : null;
        }

        /// <summary>
        /// Describes the members of the enum type of the given value.
        /// </summary>
        /// <param name="e">Any value of the enum type.</param>
        /// <returns>The details of each member.</returns>
        public static IList<EnumValueDetail> GetDetails(this System.Enum e)
        {
            return GetDetails(e.GetType());
        }

        /// <summary>
        /// Describes the members of an enum type, caching the result.
        /// </summary>
        /// <param name="type">The enum type.</param>
        /// <returns>The details of each member.</returns>
        public static IList<EnumValueDetail> GetDetails(Type type)
        {
            // There is no IsEnum check here: for a non-enum type, Enum.Parse throws on the first
            // public static field.
            string key = "EnumDetails_" + ((Type)type).Name;

            // Add key if needed
            if (!m_CacheOfEnumValueDetails.ContainsKey(key))
            {
                IList<EnumValueDetail> values = new List<EnumValueDetail>();
                FieldInfo[] fields = type.GetFields(BindingFlags.Static | BindingFlags.Public);
                foreach (FieldInfo field in fields)
                {
                    values.Add(new EnumValueDetail()
                        {
                            EnumValue = Enum.Parse(type, field.Name, false),
                            Value = Convert.ToInt32(Enum.Parse(type, field.Name, false)),
                            Name = field.Name,
                            IconPath = ResourceManagerHelper.GetIconPath(type.Name + "_" + field.Name.ToString(), 16)
                        });
                }
                
                // Add them
                m_CacheOfEnumValueDetails.Add(key, values);
            }

            // Return it
            return m_CacheOfEnumValueDetails[key];
        }

        /// <summary>
        /// Builds the resource key of the label text for an enum value.
        /// </summary>
        /// <typeparam name="T">The enum type.</typeparam>
        /// <param name="value">The enum value.</param>
        /// <returns>The resource key.</returns>
        public static string GetResourceTextKey<T>(object value)
        {
            Type type = typeof(T);
            if (!type.IsEnum)
            {
                throw new ArgumentException("Type '" + type.Name + "' is not an enum");
            }

            // For example, T = State and value Open gives "LABEL_State_Open". The value is not
            // checked to be of type T, and a null value throws NullReferenceException.
            return string.Format("LABEL_{0}_{1}", type.Name, value.ToString());
        }
    }
}
