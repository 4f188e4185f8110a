using System;
using System.Collections.Generic;
using System.Reflection;

namespace DataHubPlugin.Helpers
{
    public class ReflectionHelper
    {

        /// <summary>
        /// Pairs each public static field declared on keyLiteralType with the same-named field on
        /// targetLiteralType. A pair is skipped if its key is not a string or its target is not a
        /// TValue; a repeated key makes Add throw.
        /// </summary>
        public static void AssociateLiterals<TValue>(IDictionary<string, TValue> dict, Type keyLiteralType, Type targetLiteralType)
        {
            var keyLiteralFields = keyLiteralType.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);

            foreach (var fieldInfo in keyLiteralFields)
            {
                var targetTypeInfo = targetLiteralType.GetField(fieldInfo.Name,
                    BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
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
