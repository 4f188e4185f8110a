/*
 * Keeps a shared, replaceable dictionary of symbol maps and answers queries over it: the distinct
 * symbol set names, the newest or a named version of a set, each set's categories, and symbols
 * found by set, category, text, ID or XAML style. Assigning SymbolMaps drops the two lazily built
 * caches, so they are rebuilt from the new maps on the next call. Both caches fill only once every
 * dictionary value is non-null. Most queries return null when no maps are assigned or a required
 * argument is empty.
 */
using System.Collections.Generic;
using System.Linq;
using System;

namespace Valrotia.DataHubWebView {

    /// <summary>
    ///  Data and methods needed to allow clients of DataHub Web View to be aware of symbol map files and allow on outside
    ///  client to view the symbols.
    /// </summary>
    public static class SymbolMapHelper
    {
        /// <summary>
        /// Holds the current maps by key; a null value counts as a map that has not loaded yet.
        /// </summary>
        private static IDictionary<string, SymbolMap> m_SymbolMaps;
        public static IDictionary<string, SymbolMap> SymbolMaps
        {
            get
            {
                return m_SymbolMaps;
            }

            set
            {
                // Clears the cached set names and categories so that they are not served from the
                // previous maps.
                m_ListOfSymbolSets = null;
                m_SymbolSetCategories = null;
                m_SymbolMaps = value;
            }
        }

        private static IList<string> m_ListOfSymbolSets = null;
        public static IList<string> GetSymbolSets()
        {
            // Builds the cache only when every map is loaded; until then this returns null and
            // later calls try again.
            if (m_ListOfSymbolSets == null && AreAllSymbolMapsLoaded())
            {
                // Example: maps with sets "X", "X" and "Y" give the list ["X", "Y"].
                m_ListOfSymbolSets = (from sm in SymbolMaps.Values
                                      where sm != null
                                      select sm.SymbolSet).Distinct().ToList();
            }

            return m_ListOfSymbolSets;
        }

        private static bool AreAllSymbolMapsLoaded()
        {
            if (SymbolMaps != null)
            {
                // True only when no key maps to null; an empty dictionary therefore also counts as
                // fully loaded.
                return (from e in SymbolMaps.Keys where SymbolMaps[e] == null select e).ToArray().Length == 0;
            }

            return false;
        }

        public static SymbolMap GetSymbolMapBySymbolSet(string symbolSet, string version = null)
        {
            if (AreAllSymbolMapsLoaded())
            {
                // Set names match exactly and are case-sensitive; no null check is needed because
                // AreAllSymbolMapsLoaded has ruled out null maps.
                var symbolMaps = from sm in m_SymbolMaps.Values where sm.SymbolSet == symbolSet select sm;
                if (version != null)
                {
                    // Compares the version's string form with the argument, so "2" matches a
                    // version whose ToString gives "2" but not "2.0".
                    return symbolMaps.Where(i => i.SymbolSetVersion.ToString() == version).FirstOrDefault();
                }
                else
                {
                    // With no version given, picks the highest SymbolSetVersion among the matching
                    // maps; with no matching map, returns null.
                    return symbolMaps.OrderByDescending(i => i.SymbolSetVersion).FirstOrDefault();
                }
            }
            return null;
        }

        /// <summary>
        /// Defaults to true.
        /// </summary>
        private static bool m_AutoVersionUpgradeIsEnabled = true;
        public static bool AutoVersionUpgradeIsEnabled
        {
            get
            {
                return m_AutoVersionUpgradeIsEnabled;
            }

            set
            {
                m_AutoVersionUpgradeIsEnabled = value;
            }
        }

        private static IDictionary<string, IList<string>> m_SymbolSetCategories = null;
        public static IList<string> GetSymbolCategoriesBySymbolSet(string symbolSet)
        {
            // GetSymbolSets returns null while some map is still unloaded, so the category cache
            // waits until all maps are present.
            if (m_SymbolSetCategories == null && SymbolMaps != null && GetSymbolSets() != null)
            {
                m_SymbolSetCategories = new Dictionary<string, IList<string>>();

                foreach (var ss in GetSymbolSets())
                {

                    // Merges the symbols of every map in the set, including every version, then
                    // keeps each category once, in sorted order.
                    var l = (from s in (from sm in m_SymbolMaps.Values where sm != null && sm.SymbolSet == ss select sm).SelectMany(i => i.Symbols) select s.Category).Distinct().OrderBy(c => c).ToList();
                    m_SymbolSetCategories.Add(ss, l);
                }
            }

            // Returns null for a set name that is not in the cache.
            if (m_SymbolSetCategories != null && m_SymbolSetCategories.ContainsKey(symbolSet))
            {
                return m_SymbolSetCategories[symbolSet];
            }

            return null;
        }

        public static IList<Symbol> GetSymbols(string symbolSet, string category, string searchText = null)
        {
            if (m_SymbolMaps == null || String.IsNullOrEmpty(symbolSet))
            {
                return null;
            }

            // With two arguments this resolves to the private overload, which filters by set and
            // category.
            IEnumerable<Symbol> ret = GetSymbols(symbolSet, category);

            if (!string.IsNullOrEmpty(searchText))
            {
                // Case-insensitive substring search that keeps a symbol if either its name or its
                // description contains the text; a symbol whose name and description are both
                // empty never matches.
                ret = from s in ret
                      where string.IsNullOrEmpty(s.Name) == false && s.Name.ToLower().Contains(searchText.ToLower()) ||
                               string.IsNullOrEmpty(s.Description) == false && s.Description.ToLower().Contains(searchText.ToLower())
                      select s;
            }

            // Removes duplicates as defined by SymbolComparer before copying to a list.
            return ret.Distinct(new SymbolComparer(false)).ToList();
        }

        public static IList<Symbol> GetSymbols(string symbolSet, string category, string name, string description)
        {
            if (m_SymbolMaps == null || String.IsNullOrEmpty(symbolSet))
            {
                return null;
            }

            IEnumerable<Symbol> symbols = GetSymbols(symbolSet, category);
            if (!string.IsNullOrEmpty(name))
            {
                // Name and description filters are applied one after the other, so a symbol must
                // pass both when both are given; an empty filter is skipped.
                symbols = (from s in symbols where string.IsNullOrEmpty(s.Name) == false && s.Name.ToLower().Contains(name.ToLower()) select s);
            }
            return (from s in (string.IsNullOrEmpty(description) ? symbols : from s in symbols where string.IsNullOrEmpty(s.Description) == false && s.Description.ToLower().Contains(description.ToLower()) select s) select s).Distinct(new SymbolComparer(false)).ToList();
        }

        private static IList<Symbol> GetSymbols(string symbolSet, string category)
        {
            if (m_SymbolMaps == null || String.IsNullOrEmpty(symbolSet))
            {
                return null;
            }

            var symbols = from sm in m_SymbolMaps.Values where sm != null select sm;
            // Set names match case-insensitively here, unlike the exact matches in the ID and XAML
            // lookups below.
            var symbolList = from s in (string.IsNullOrEmpty(symbolSet) ? symbols : from sm in symbols where sm.SymbolSet.ToLower() == symbolSet.ToLower() select sm).SelectMany(i => i.Symbols)
                             select s;

            // An empty category keeps the symbols of every category; otherwise the match ignores
            // case.
            var ret = from s in (string.IsNullOrEmpty(category) ? symbolList : from s in symbolList where s.Category.ToLower() == category.ToLower() select s )
                      select s;

            return ret.Distinct(new SymbolComparer(false)).ToList();
        }


        /// <summary>
        /// return null if symbol set is not specified returns all duplicate symbol ids
        /// in the specified symbol set
        /// </summary>
        public static IList<string> GetDuplicateSymbolIDs(string symbolSet, double symbolSetVersion)
        {
            if (m_SymbolMaps == null || String.IsNullOrEmpty(symbolSet))
            {
                return null;
            }

            var symbols = from sm in m_SymbolMaps.Values where sm != null select sm;
            // Only maps whose set name and version both match exactly are used; their symbols are
            // grouped by SymbolID. For example, IDs A, B, A give A a count of 2, so only A is
            // returned.
            var symbolList = (from g in (from s in (string.IsNullOrEmpty(symbolSet) ? symbols : from sm in symbols where sm != null && sm.SymbolSet == symbolSet && sm.SymbolSetVersion == symbolSetVersion select sm).SelectMany(i => i.Symbols)
                                         group s by s.SymbolID) select new { SymbolID = g.Key, SymbolCount = g.Count() } into d where d.SymbolCount > 1 select new { SymbolID = d.SymbolID, SymbolCount = d.SymbolCount });

            return symbolList.Select(i => i.SymbolID).ToList();
        }

        /// <summary>
        /// return null if symbol id is not specified returns all symbols
        /// in the specified symbol set with the specified id
        /// </summary>

        public static IList<Symbol> GetSymbolsByID(string symbolSet, string id)
        {
            if (m_SymbolMaps == null || String.IsNullOrEmpty(id))
            {
                return null;
            }

            var symbols = from sm in m_SymbolMaps.Values where sm != null select sm;
            // An empty symbol set searches every loaded map; the ID must match exactly, so the
            // result may be empty.
            var symbolList = (from s in (from sm in (string.IsNullOrEmpty(symbolSet) ? symbols : from sm in symbols where sm.SymbolSet == symbolSet select sm).SelectMany(i => i.Symbols) select sm) where s.SymbolID == id select s);

            return symbolList.ToList();

        }

        /// <summary>
        /// return null if symbol id is not specified returns  symbol
        /// in the specified symbol set with the specified id that occurs first in the list
        /// </summary>
        public static Symbol GetSymbolByID(string symbolSet, string id)
        {
            if (m_SymbolMaps == null || string.IsNullOrEmpty(id))
            {
                return null;
            }

            var symbols = from sm in m_SymbolMaps.Values where sm != null select sm;
            // The first match follows the order in which the dictionary yields its maps, then the
            // order of symbols within each map.
            var symbolList = (from s in (from sm in (string.IsNullOrEmpty(symbolSet) ? symbols : from sm in symbols where sm.SymbolSet == symbolSet select sm).SelectMany(i => i.Symbols) select sm) where s.SymbolID == id select s);

            return symbolList.FirstOrDefault();

        }

        /// <summary>
        /// return symbol with specified Xaml file name and Xaml Style that occurs first in the list
        /// </summary>
        public static Symbol GetSymbolByXamlStyle(string symbolSet, string xamlFilename, string xamlStyle)
        {
            if (m_SymbolMaps == null || string.IsNullOrEmpty(xamlFilename) || string.IsNullOrEmpty(xamlStyle))
            {
                return null;
            }

            var symbols = from sm in m_SymbolMaps.Values where sm != null select sm;
            // FileName needs only to contain the given name (case-sensitive), while Style must
            // match exactly.
            var symbolList = (from s in (from sm in (string.IsNullOrEmpty(symbolSet) ? symbols : from sm in symbols where sm.SymbolSet == symbolSet select sm).SelectMany(i => i.Symbols) select sm) where s.FileName.Contains(xamlFilename) && s.Style == xamlStyle select s);

            return symbolList.FirstOrDefault();

        }
    }
}
