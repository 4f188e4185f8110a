using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;

namespace Valrotia.DataHub.Serialization
{
    /// <summary>
    /// Looks up public static string fields of a type by name, ignoring case, and caches the
    /// results per type.
    /// </summary>
    public static class ReflectionHelper
    {
        private static ConcurrentDictionary<Type, ConcurrentDictionary<string, object>> m_LiteralValues;

        /// <summary>
        /// Returns default(T) when the literal is unknown or its value is not a T. The lazy cache
        /// creation is not atomic, so two first calls at once can each create a dictionary and one
        /// is discarded.
        /// </summary>
        public static T GetLiteralValue<T>(Type type, string literal)
        {
            // ensure cache is there
            if (m_LiteralValues == null)
            {
                m_LiteralValues = new ConcurrentDictionary<Type,ConcurrentDictionary<string,object>>();
            }

            // ensure the type details are there
            if (!m_LiteralValues.ContainsKey(type))
            {
                // create the string comparison dictionary
                m_LiteralValues.TryAdd(type, new ConcurrentDictionary<string,object>( StringComparer.InvariantCultureIgnoreCase ));

                // get the fields
                var constants = type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Static | BindingFlags.Public);

                // add them to the hash
                foreach (var c in constants)
                {
                    // Only string fields are cached, so asking for any other T yields default(T)
                    // unless T accepts a string.
                    if (c.FieldType.Equals(typeof(String)))
                    {
                        // Inherited fields are excluded by DeclaredOnly; a constant declared on a
                        // base type is not found. TryAdd keeps the first of two names that differ
                        // only by case.
                        m_LiteralValues[type].TryAdd(c.Name, (c.GetValue(type) as string));
                    }
                }
            }

            // get the requested literal
            object o = default(T);
            if (m_LiteralValues.ContainsKey(type))
            {
                m_LiteralValues[type].TryGetValue( literal, out o );
            }

            // set the return value
            return ((o is T) ? (T)o : default(T));
        }
    }
}
