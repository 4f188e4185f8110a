/*
 * Lazily yields each element whose key has not been seen before, keeping the first of any
 * duplicates in source order. Keys are compared with the default equality comparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Valrotia.DataHub.Extensions
{
    public static class LinqExtensions
    {
        public static IEnumerable<TSource> DistinctBy<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            var seenKeys = new HashSet<TKey>();
            foreach (var element in source)
            {
                if (seenKeys.Add(keySelector(element)))
                {
                    yield return element;
                }
            }
        }
    }
}
