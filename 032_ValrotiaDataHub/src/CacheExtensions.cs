/*
 * Yields each element of a sequence once, keeping the first occurrence in input order, judged by a
 * given or default equality comparer.
 */
using System;
using System.Collections.Generic;

namespace Valrotia.DataHub
{
    internal static class CacheExtensions
    {
        public static IEnumerable<TSource> OrderedDistinct<TSource>(this IEnumerable<TSource> source)
        {
            return OrderedDistinct<TSource>(source, EqualityComparer<TSource>.Default);
        }

        // Inspired by the LINQ Distinct code
        public static IEnumerable<TSource> OrderedDistinct<TSource>(
            this IEnumerable<TSource> source,
            IEqualityComparer<TSource> comparer)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            // The null check above runs at call time because only DistinctImpl is a deferred
            // iterator; a null comparer falls back to the default.
            return DistinctImpl<TSource>(source, comparer ?? EqualityComparer<TSource>.Default);
        }

        private static IEnumerable<TSource> DistinctImpl<TSource>(
            IEnumerable<TSource> source, IEqualityComparer<TSource> comparer)
        {
            var seenElements = new HashSet<TSource>(comparer);

            foreach (TSource element in source)
            {
                // Add returns false for an element already seen, so [a, b, a, c] yields a, b, c.
                if (seenElements.Add(element))
                {
                    yield return element;
                }
            }
        }
    }
}
