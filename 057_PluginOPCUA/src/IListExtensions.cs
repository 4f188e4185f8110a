/*
 * Adds AddRange to any IList<T>, using List<T>.AddRange when the instance is a List<T> and
 * otherwise adding the items one at a time.
 */
using System;
using System.Collections.Generic;

namespace Plugin_OPCUA
{
    // List Extention
    public static class IListExtensions
    {
        /// <summary>
        /// ListかIListのインスタンスにRangeを追加する
        /// </summary>
        public static void AddRange<T>(this IList<T> source, IEnumerable<T> newList)
        {
            // Both arguments are checked before anything is added, so a null newList leaves source
            // unchanged.
            if (source == null)
                throw new ArgumentNullException("source");
            if (newList == null)
                throw new ArgumentNullException("newList");

            List<T> sourceList = source as List<T>;
            if (sourceList != null)
                sourceList.AddRange(newList);
            else
            {
                foreach (T newItem in newList)
                    source.Add(newItem);
            }
        }

    }
}
