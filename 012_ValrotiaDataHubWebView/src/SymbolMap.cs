/*
 * Holds the metadata and symbol list of one symbol set, and prepares the symbols for use. Setting
 * FileName also sets Folder, which Symbol.FullPath later prefixes to each symbol's file name.
 * After Symbols is filled, Validate must be called. It drops extra symbols that share a SymbolID,
 * keeping the first in collection order. It then links each remaining symbol back to this map,
 * which makes their FullPath and AllowAutoVersionUpgrade usable.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Collections.ObjectModel;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    public class SymbolMap : DependencyObject
    {
        #region Private data members
        private string m_SymbolSet;
        private string m_Manufacturer;
        private string m_Copyright;
        private string m_License;
        private string m_Description;
        private double m_SymbolSetVersion;
        private string m_FileName;
        private string m_Folder;
        private ObservableCollection<Symbol> m_Symbols;
        #endregion

        #region Public properties
        public string SymbolSet
        {
            get { return m_SymbolSet; }
            set { m_SymbolSet = value; }
        }
        public string Manufacturer
        {
            get { return m_Manufacturer; }
            set { m_Manufacturer = value; }
        }
        public string Copyright
        {
            get { return m_Copyright; }
            set { m_Copyright = value; }
        }
        public string License
        {
            get { return m_License; }
            set { m_License = value; }
        }
        public string Description
        {
            get { return m_Description; }
            set { m_Description = value; }
        }
        public double SymbolSetVersion
        {
            get { return m_SymbolSetVersion; }
            // Round to 3 decimal places for consistency between .NET and Silverlight
            set { m_SymbolSetVersion = Math.Round(value, 3); }
        }
        public string FileName
        {
            get { return m_FileName; }
            set {
                // Folder is everything up to and including the last '/'. "lib/pumps/set.xml" gives
                // "lib/pumps/". A name with no '/' gives index -1 + 1 = 0, so Folder is empty. A
                // null value makes Substring throw.
                m_FileName = value; 
                // Use the forward slash, since it works on both .NET and Silverlight
                m_Folder = m_FileName.Substring(0, m_FileName.LastIndexOf('/') + 1);
            }
        }
        public string Folder
        {
            // Has no setter; it changes only when FileName is assigned.
            get { return m_Folder; }
        }

        public ObservableCollection<Symbol> Symbols
        {
            get { return m_Symbols; }
            set { m_Symbols = value; }
        }
        #endregion


        public bool AllowAutoVersionUpgrade
        {
            get
            {
                // Reads a single helper-wide setting, so every map returns the same value.
                return SymbolMapHelper.AutoVersionUpgradeIsEnabled;
            }
        }

        public void Validate()
        {
            // Duplicates are removed first, so only the surviving symbols receive the parent link
            // below. Symbols must not be null.
            RemoveDuplicateSymbols();

            foreach (Symbol symbol in Symbols)
            {
                symbol.ParentSymbolMap = this;
            }

        }

        private void RemoveDuplicateSymbols()
        {
            // Groups symbols by SymbolID and keeps only the IDs that occur more than once. The
            // query is deferred, so it is evaluated again on each Count call and in the foreach.
            var uses = (from sym in Symbols
                        group sym
                        by sym.SymbolID into g
                        select new { SymbolID = g.Key, SymbolCount = g.Count() })
                        .Where(sym => sym.SymbolCount > 1);
            if (uses.Count() > 0)
            {
                // The version is written with one decimal place here, even though it is stored
                // with three.
                Diagnostics.Trace.TraceInformation(String.Format("SymbolMap contains {0} duplicate SymbolIDs (SymbolSet '{1}', Version {2:F1}, File '{3}').",
                   uses.Count(), this.SymbolSet, this.SymbolSetVersion, this.FileName), true);
            }

            foreach (var symbolAndCount in uses)
            {
                // The list keeps collection order, so index 0 is the first occurrence. For IDs A,
                // B, A, A, the ID A has a count of 3, and the second and third A are removed,
                // leaving A, B.
                IList<Symbol> symbols = Symbols.Where(sym => sym.SymbolID == symbolAndCount.SymbolID).ToList<Symbol>();
                for (int i = 1; i < symbolAndCount.SymbolCount; i++)
                {
                    Diagnostics.Trace.TraceInformation(String.Format("Removing SymbolID {0} ('{1}' in Category '{2}').",
                        symbols[i].SymbolID, symbols[i].Name, symbols[i].Category), true);
                    Symbols.Remove(symbols[i]);
                }
            }
        }

    }
}
