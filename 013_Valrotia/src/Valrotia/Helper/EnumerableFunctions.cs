/*
 * Extension methods that return the largest or smallest element of a value-type sequence, or null
 * when the sequence is empty.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using System.Runtime.CompilerServices;

namespace Valrotia.Helper
{
    public static class EnumerableFunctions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T? MaxOrNullable<T>(this IEnumerable<T> that) where T : struct, IComparable
        {
            // Max throws on an empty non-nullable sequence, hence the Any() check. For example,
            // {3, 7} yields 7 and {} yields null.
            return (that.Any() ? that.Max() : (T?)null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T? MinOrNullable<T>(this IEnumerable<T> that) where T : struct, IComparable
        {
            return (that.Any() ? that.Min() : (T?)null);
        }
    }
}
