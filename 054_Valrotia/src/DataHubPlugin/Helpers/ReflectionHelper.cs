/*
 * Two reflection utilities: one lists an assembly's types and tolerates those that fail to load,
 * the other fills a dictionary by pairing same-named public static fields of two types.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace DataHubPlugin.Helpers
{
    public class ReflectionHelper
    {
        /// <summary>
        /// The assembly's types that load: where some cannot (the assembly of a base type is
        /// absent, as WPF's is under Mono), the others are still given.
        /// </summary>
        public static Type[] LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // Types that failed to load appear as null entries in ex.Types and are dropped.
                return ex.Types.Where(t => t != null).ToArray();
            }
        }

        /// <summary>
        /// Each public static field declared on keyLiteralType (constants included) supplies a
        /// string key, and the same-named field on targetLiteralType supplies the value. For
        /// example, K.A = "x" and T.A = 5 add dict["x"] = 5. A field is skipped if its key is not a
        /// string or its target is missing or not a TValue. Two keys with the same text make
        /// dict.Add throw.
        /// </summary>
        public static void AssociateLiterals<TValue>(IDictionary<string, TValue> dict, Type keyLiteralType, Type targetLiteralType)
        {
            var keyLiteralFields = keyLiteralType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

            foreach (var fieldInfo in keyLiteralFields)
            {
                var targetTypeInfo = targetLiteralType.GetField(fieldInfo.Name,
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                // For a static field the argument to GetValue is ignored, so passing the Type
                // object works.
                var literalKey = fieldInfo?.GetValue(keyLiteralType) as string;

                var literalTarget = targetTypeInfo?.GetValue(targetLiteralType);
                if (literalKey == null || !(literalTarget is TValue) )
                    continue;

                var typedLiteral = (TValue)literalTarget;
                dict.Add(literalKey, typedLiteral);
            }
        }
    }
}
